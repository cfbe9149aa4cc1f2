/*
 * Picks the icon for a start/stop toggle: false shows the play icon and true shows the stop icon,
 * each loaded as a relative pack resource.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media.Imaging;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(bool), typeof(BitmapImage))]
    public class StartStopBoleanToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Uri uri = new Uri("/ScoutConfig;component/Images/Icons/Play16.png", UriKind.Relative);
            // The unboxing cast throws for null or for any value that is not a bool.
            if ((bool)value)
                uri = new Uri("/ScoutConfig;component/Images/Icons/Stop16.png", UriKind.Relative);

            BitmapImage res = new BitmapImage(uri);
            return res;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
