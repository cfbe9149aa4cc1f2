/*
 * Picks a zp image from a StateBytePack whose State byte is read as a ParkStates value. The pack
 * must arrive directly, not inside a DataPackExtension. Converting back always throws
 * NotSupportedException.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using ScoutConfig.SharedClasses;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(StateBytePack), typeof(BitmapImage))]
    public class MpsImageConverter : IValueConverter
    {
        /// <summary>
        /// Shows zp_1 only for Park. NotParck and every other state show zp_0. Values that are not a
        /// StateBytePack give null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            StateBytePack pack = value as StateBytePack;
            if (pack != null)
            {
            byte val = pack.State;
            // Setting the default before the switch means a byte that matches no case still gets
            // an image and never a null URI.
            Uri uri = new Uri("Resources/zp_0.png", UriKind.Relative);

            // Casting a byte to the enum never fails, even for values the enum does not define.
            // Such values fall through to the default.
            switch ((MechanizmParkState.ParkStates)val)
	            {
                    case MechanizmParkState.ParkStates.NotParck:
                        uri = new Uri("Resources/zp_0.png", UriKind.Relative);
                    break;
                    case MechanizmParkState.ParkStates.Park:
                        uri = new Uri("Resources/zp_1.png", UriKind.Relative);
                    break;
	            }
            // A new BitmapImage is built on every conversion from a URI relative to the
            // application.
            BitmapImage ret = new BitmapImage(uri);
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
