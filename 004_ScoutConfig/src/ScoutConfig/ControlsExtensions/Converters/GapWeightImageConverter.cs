/*
 * Picks a kz image from a StateBytePack whose State byte is read as a GapWeightStates value. The
 * value must be the pack itself, not a DataPackExtension wrapper. Any other value gives null.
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
    public class GapWeightImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            StateBytePack pack = value as StateBytePack;
            if (pack != null)
            {
                byte val = pack.State;
                // This default covers every state byte that matches neither case. So only Off
                // shows kz_1, and On and all unknown bytes show kz_0.
                Uri uri = new Uri("Resources/kz_0.png", UriKind.Relative);

                switch ((GapWeightPack.GapWeightStates)val)
                {
                    case GapWeightPack.GapWeightStates.Off:
                        uri = new Uri("Resources/kz_1.png", UriKind.Relative);
                        break;
                    case GapWeightPack.GapWeightStates.On:
                        uri = new Uri("Resources/kz_0.png", UriKind.Relative);
                        break;
                }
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
