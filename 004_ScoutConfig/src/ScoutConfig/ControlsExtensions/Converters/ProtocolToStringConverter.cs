/*
 * Shows a Protocols value by the caption from ToCaption, and any other bound value by its
 * ToString, for one-way display.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using Scout.MT600.Configuration;
namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(Protocols), typeof(string))]
    public class ProtocolToStringConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProtocolToStringConverter()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Protocols)
            {
                return ((Protocols)value).ToCaption();
            }
            // Values of any other type are passed through as their ToString text instead of being
            // rejected.
            return value.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way; a caption is never parsed back into a protocol.
            throw new NotSupportedException();
        }
    }
}
