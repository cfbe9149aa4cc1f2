/*
 * Picks the big status picture for a status image code. The code comes either from a byte or from
 * the StatusPack inside a DataPackExtension. Null returns no image.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Scout.MT600.Packs.DataPacks;
using System.Windows.Media.Imaging;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(byte),typeof(BitmapImage))]
    public class StatusImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // A DataPackExtension holding another kind of pack, or any other value type, falls
            // back to code 0.
            byte imageCode = value is byte
                             ? (byte) value
                             : value is ScoutConfig.Terminal.DataPackExtension
                                   ? ((ScoutConfig.Terminal.DataPackExtension) value).Pack is StatusPack
                                         ? ((StatusPack)((ScoutConfig.Terminal.DataPackExtension)value).Pack).ImageCode
                                         : (byte)0
                                   : (byte) 0;

            
            // The code is formatted into the file name, so 12 gives Big/Status12.png. Each code
            // that can arrive needs a matching resource image.
            return new BitmapImage(new Uri(String.Format("pack://application:,,,/ScoutConfig.Main;component/Images/Statuses/Big/Status{0}.png", imageCode)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
