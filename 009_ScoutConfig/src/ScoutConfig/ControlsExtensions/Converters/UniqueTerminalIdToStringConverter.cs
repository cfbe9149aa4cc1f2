/*
 * Holds the conversion back from string to UniqueTerminalId for this partial converter; it always
 * throws, so bindings using it must stay one-way.
 */
using System;
using System.Windows.Data;
using System.Globalization;

using Scout.Common.Libraries.Data;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(UniqueTerminalId), typeof(string))]
    public partial class UniqueTerminalIdToStringConverter : IValueConverter
    {
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
