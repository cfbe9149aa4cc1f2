/*
 * Builds a network-status image path from any non-null value. The value's text is padded on the
 * left with zeros to at least two characters. Null gives null.
 */
using System;
using System.Windows.Data;
using System.Windows;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(DataPackExtension), typeof(System.Windows.Media.Imaging.BitmapImage))]
    public class OnlineCheckImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // A value of 5 becomes Configurator/net_05.png and 12 becomes net_12.png. A value
                // of 123 is not trimmed, so it becomes net_123.png.
                Uri uri = new Uri("Configurator/net_" + value.ToString().PadLeft(2, '0') + ".png", UriKind.Relative);
                System.Windows.Media.Imaging.BitmapImage ret = new System.Windows.Media.Imaging.BitmapImage(uri);
                return ret;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
