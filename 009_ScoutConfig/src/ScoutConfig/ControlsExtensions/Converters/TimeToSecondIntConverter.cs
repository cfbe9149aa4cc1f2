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
            // The date part is dropped and whole seconds are returned as an int. For example,
            // 01:02:03.5 gives 3723.
            return (int)((DateTime)value).TimeOfDay.TotalSeconds;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime)
                return value;
            // A DateTime is passed through unchanged. A value that is neither an int nor a double
            // counts as 0 seconds, giving midnight of default(DateTime).
            int seconds = ((value is int) ? (int)value : (value is double) ? (int)(double)value : 0);
            DateTime result = default(DateTime);
            result = result.AddSeconds(seconds);
            return result;
        }
    }
}
