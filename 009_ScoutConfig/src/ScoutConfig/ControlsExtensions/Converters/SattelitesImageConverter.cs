/*
 * Turns a navigation pack into a coloured ball image that rates satellite reception: zero
 * satellites give the red ball, one to four the yellow, and five or more the green.
 * NavigationPackExtValidFlag, NaviPackExt and NaviPack are tested in that order, and all three use
 * the same thresholds. A NaviPack that reports IsNotConnected gets no image at all. Any other
 * value, including null, leaves the URI unset, so the converter returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs;
using System.Windows.Media.Imaging;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(byte), typeof(BitmapImage))]
    public class SattelitesImageConverter : IValueConverter
    {
        /// <summary>
        /// Each branch only picks a pack URI, and the single BitmapImage is built at the end. A new
        /// threshold or colour must therefore be added to all three branches.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Uri uri = null;
            if (value is NavigationPackExtValidFlag)
            {
                var p = value as NavigationPackExtValidFlag;
                // Example: 3 satellites fail the zero test and pass the <= 4 test, giving yellow;
                // 5 satellites fall through to green.
                if (p.NumOfSatellites == 0)
                {
                    uri = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/ball_red.gif");
                }
                else if (p.NumOfSatellites <= 4)
                {
                    uri = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/ball_yellow.gif");
                }
                else
                {
                    uri = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/ball_green.gif");
                }
            }
            else if (value is NaviPackExt)
            {
                var p = value as NaviPackExt;
                if (p.NumOfSatellites == 0)
                {
                    uri = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/ball_red.gif");
                }
                else if (p.NumOfSatellites <= 4)
                {
                    uri = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/ball_yellow.gif");
                }
                else
                {
                    uri = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/ball_green.gif");
                }
            }
            else
            {
                var p = value as NaviPack;
                if (p != null)
                {
                    if (p.IsNotConnected)
                    {
                        // Disconnection is tested before the count, so a disconnected pack shows
                        // nothing whatever its satellite count.
                        uri = null;
                    }
                    else if (p.NumOfSatellites == 0)
                    {
                        uri = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/ball_red.gif");
                    }
                    else if (p.NumOfSatellites <= 4)
                    {
                        uri = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/ball_yellow.gif");
                    }
                    else
                    {
                        uri = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Sattelites/ball_green.gif");
                    }
                }
            }
            if (uri != null)
            {
                return new BitmapImage(uri);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
