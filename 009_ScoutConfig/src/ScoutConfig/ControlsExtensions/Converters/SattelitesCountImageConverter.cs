/*
 * Maps a navigation pack to a satellite-count icon for a WPF binding. NavigationPackExtValidFlag
 * and NaviPackExt are checked first and chosen by satellite count alone. Any other value is cast
 * to NaviPack, and a null or not-connected result gives the no-connection image. In each branch a
 * count of zero or less gives the red ball, 1 to 11 give the numbered image, and any count above
 * 11 is capped at image 11.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;
using Scout.MT600.Packs.DataPacks;
using System.Windows.Media.Imaging;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(NaviPack), typeof(BitmapImage))]
    public class SattelitesCountImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Uri img = null;

            // The extended pack types are tested before the cast to NaviPack, so they never reach
            // the not-connected check.
            if (value is NavigationPackExtValidFlag)
            {
                var navPackV = value as NavigationPackExtValidFlag;

                // The file name is built from the count, so 7 satellites loads Sattelites7.png. An
                // image must therefore exist for each count from 1 to 11.
                if (navPackV.NumOfSatellites <= 0)
                    img = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/ball_red.gif");
                else if (navPackV.NumOfSatellites <= 11)
                    img = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/Sattelites" + navPackV.NumOfSatellites + ".png");
                else
                    img = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/Sattelites11.png");
            }
            else if (value is NaviPackExt)
            {
                var nv_v = value as NaviPackExt;
                
                if (nv_v.NumOfSatellites <= 0)
                    img = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/ball_red.gif");
                else if (nv_v.NumOfSatellites <= 11)
                    img = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/Sattelites" + nv_v.NumOfSatellites + ".png");
                else
                    img = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/Sattelites11.png");
            }
            else
            {
                // Any value that is not a NaviPack, null included, becomes null here and shows the
                // no-connection image.
                var nv = value as NaviPack;

                if (nv == null)
                    img = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/Sattelites_NoConnect.png");
                else if (nv.IsNotConnected)
                    img = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/Sattelites_NoConnect.png");
                else if (nv.NumOfSatellites <= 0)
                    img = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/ball_red.gif");
                else if (nv.NumOfSatellites <= 11)
                    img = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/Sattelites" + nv.NumOfSatellites + ".png");
                else
                    img = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/Sattelites11.png");
            }

            // Every branch assigns img, so a BitmapImage is always returned, even for null input.
            return new BitmapImage(img);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
