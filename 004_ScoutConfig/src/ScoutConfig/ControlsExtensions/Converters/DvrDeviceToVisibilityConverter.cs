using System;
using System.Windows.Data;
using System.Windows;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class DvrDeviceToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any target type other than Visibility yields Collapsed. A null value converts to 0
            // and therefore also gives Collapsed.
            if (targetType != typeof(Visibility)) return Visibility.Collapsed;
            int dev = System.Convert.ToInt32(value);
            // Only the device code 45 makes the element visible.
            Visibility ret = dev == 45 ? Visibility.Visible : Visibility.Collapsed;
            return ret;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
