/*
 * Turns a NaviPack's GPS state into a satellite-status icon for binding; anything that is not a
 * NaviPack, or a pack reporting no connection, yields null so no image shows.
 */
using System;
using System.Windows.Data;
using Scout.MT600.Packs.DataPacks;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Runtime.CompilerServices;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(byte), typeof(BitmapImage))]
    public class SattelitesImageConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var packet = value as NaviPack;
           
            Uri url = null;
            
            if (packet != null)
            {
                if (packet.IsNotConnected)
                    url = null;                
                else if (packet.NumOfSatellites == 0)
                    url = new Uri(@"/Images/sattelites-red.png", UriKind.Relative);
                else if (packet.NumOfSatellites <=4)
                    url = new Uri(@"/Images/sattelites-orange.png", UriKind.Relative);
                else
                    url = new Uri(@"/Images/sattelite-green.png", UriKind.Relative);
            }

            return url == null ? null : new BitmapImage(url);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
