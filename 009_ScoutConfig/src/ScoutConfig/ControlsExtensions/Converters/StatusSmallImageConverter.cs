/*
 * Small counterpart of the big status image converter: it takes the same inputs and extracts the
 * code the same way, but loads images from Images/Statuses instead of its Big subfolder. Null
 * returns no image.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Scout.MT600.Packs.DataPacks;
using System.Windows.Media.Imaging;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(byte), typeof(BitmapImage))]
    public class StatusSmallImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // A byte is used directly, and a StatusPack inside a DataPackExtension supplies its
            // ImageCode. Everything else becomes 0 and shows Status0.png.
            byte imageCode = value is byte
                             ? (byte)value
                             : value is ScoutConfig.Terminal.DataPackExtension
                                   ? ((ScoutConfig.Terminal.DataPackExtension)value).Pack is StatusPack
                                         ? ((StatusPack)((ScoutConfig.Terminal.DataPackExtension)value).Pack).ImageCode
                                         : (byte)0
                                   : (byte)0;


            // For example, code 3 resolves to Statuses/Status3.png.
            return new BitmapImage(new Uri(String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/Statuses/Status{0}.png", imageCode)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
