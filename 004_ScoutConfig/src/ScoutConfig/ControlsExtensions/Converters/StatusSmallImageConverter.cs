/*
 * Picks a small status icon from an image code. A byte is used as it is. A DataPackExtension whose
 * Pack is a StatusPack gives its ImageCode. Every other non-null value uses code 0. Null gives
 * null.
 */
using System;
using System.Windows.Data;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.SharedClasses;
using System.Windows.Media.Imaging;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(Byte), typeof(BitmapImage))]
    public class StatusSmallImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return null;
            Byte code = value is Byte ? (Byte)value : value is DataPackExtension ? (((DataPackExtension)value).Pack is StatusPack ? ((StatusPack)((DataPackExtension)value).Pack).ImageCode : (Byte)0) : (Byte)0;
            // The code is written in decimal with no padding. A code of 7 gives
            // Resources/ico/small_7.png.
            return new BitmapImage(new Uri(String.Format("Resources/ico/small_{0}.png", code), UriKind.Relative));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
