/*
 * Shows a Protocols value through its ToCaption extension and any other value through its own
 * ToString, for one-way WPF bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Scout.MT600.Configuration;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(Protocols), typeof(string))]
    public class ProtocolToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The is check matches a boxed Protocols value, so enum values bound directly get
            // their captions.
            if (value is Protocols)
            {
                return ((Protocols)value).ToCaption();
            }

            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
