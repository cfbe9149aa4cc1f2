/*
 * Converts bound text to an int for the target, and converts the target's value back to text.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(string), typeof(int))]
    public class StringToIntConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return 0;

            int intValue;

            // Text that int.TryParse rejects, such as "3.5" or "12a", becomes 0; parsing uses the
            // current culture, not the culture passed in.
            if (!int.TryParse(value.ToString(), out intValue))
            {
                intValue = 0;
            }

            return intValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null target value becomes an empty string.
            if (value == null)
                return "";

            return value.ToString();
        }

        #endregion
    }
}
