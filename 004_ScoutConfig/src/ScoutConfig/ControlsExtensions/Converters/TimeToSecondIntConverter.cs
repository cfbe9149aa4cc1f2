using System;
using System.Windows.Data;
using System.Globalization;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(DateTime), typeof(int))]
    public class TimeToSecondIntConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime))
                return 0;

            // Only the time of day is kept, as seconds since midnight; 01:02:03 gives 3723. The
            // result is an int, as declared above.
            return (int)((DateTime)value).TimeOfDay.TotalSeconds;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime)
                return value;
            // Anything that is neither a DateTime, an int nor a double becomes 0 seconds.
            int time = value is int ? (int)value : value is double ? (int)(double)value : 0;

            // The result is placed on the minimum date, so only its time of day is meaningful.
            return default(DateTime).AddSeconds(time);
        }

        #endregion
    }
}
