/*
 * One-way WPF binding converter that shows VirtualWorkMode values as their localized text, passes
 * other values through ToString, and keeps null as null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(VirtualWorkMode), typeof(String))]
    public class WorkModeToStringConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is VirtualWorkMode) {
                return ((VirtualWorkMode)value).ToLocalizationString();
            }
            else return value == null ? null : value.ToString();
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Any binding that writes back through this converter throws here.
            throw new NotSupportedException();
        }
    }
}
