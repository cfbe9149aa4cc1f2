/*
 * Collapses a sensor parameter grid unless the bound value is a list holding at least one item.
 * Null, a non-list value or an empty list all give Collapsed, so an empty grid takes no layout
 * space.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

using Scout.MT600.Configuration;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(IList), typeof(Visibility))]
    public class SensorParametersToGridVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((value == null) || (!(value is IList))) return Visibility.Collapsed;
            if (((IList)value).Count == 0) return Visibility.Collapsed;
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
