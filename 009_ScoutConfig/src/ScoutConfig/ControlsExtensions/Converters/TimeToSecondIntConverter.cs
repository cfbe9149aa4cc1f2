using System;
using System.Windows.Data;
using System.Globalization;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(DateTime), typeof(int))]
    public class TimeToSecondIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime))
                return 0;
            // The date part is dropped and a double is returned, so fractions of a second are
            // kept. For example, 01:02:03.5 gives 3723.5.
            return ((DateTime)value).TimeOfDay.TotalSeconds;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime)
                return value;
            // A DateTime is passed through unchanged. A non-int value counts as 0 seconds, giving
            // midnight of default(DateTime).
            int seconds = ((value is int) ? (int)value : 0);
            DateTime result = default(DateTime);
            result = result.AddSeconds(seconds);
            return result;
        }
    }
}
