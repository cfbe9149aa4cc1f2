/*
 * Shows a grid only when the bound list has at least one entry. A null value, a value that is not
 * an IList, or an empty list gives Collapsed, and any non-empty list gives Visible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Collections;
using System.Windows;
using System.Globalization;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(IList), typeof(Visibility))]
    public class SensorParametersToGridVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is IList))
                return Visibility.Collapsed;

            var coll = (IList)value;

            // Collapsed rather than Hidden, so an empty grid takes no layout space.
            if (coll.Count == 0)
                return Visibility.Collapsed;
            else
                return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
