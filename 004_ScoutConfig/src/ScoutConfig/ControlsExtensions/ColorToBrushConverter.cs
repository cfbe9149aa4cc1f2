/*
 * Turns a bound Color into a SolidColorBrush; ConvertBack hands values back unchanged.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace ScoutConfig.ControlsExtensions
{
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Non-Color input, null included, yields default(Color) with all channels zero, giving
            // a transparent brush.
            Color color = value is Color ? (Color)value : new Color();
            return new SolidColorBrush(color);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
