/*
 * Chooses a satellite status icon from a navigation pack by its connection state and satellite
 * count. No pack or a pack marked not connected, no satellites, 1 to 11 satellites, and 12 or more
 * each lead to a different image URI, which is loaded as a new BitmapImage.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using System.Windows;
using Scout.MT600.Packs.DataPacks;
namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(NaviPack), typeof(BitmapImage))]
    public class SattelitesCountImageConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SattelitesCountImageConverter()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            NaviPack naviPack = value as NaviPack;
            Uri uri = null;
            if (naviPack == null)
            {
                uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5922));
            }
            else
            {
                // A null pack and a pack marked not connected share the same image.
                if (naviPack.IsNotConnected)
                {
                    uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5922));
                }
                else
                {
                    // A count of zero or below selects the no-satellite image.
                    if (naviPack.NumOfSatellites <= 0)
                    {
                        uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(6084));
                    }
                    else
                    {
                        if (naviPack.NumOfSatellites <= 11)
                        {
                            // Counts from 1 to 11 build the URI from a prefix, the count and a
                            // suffix, so each count needs its own image at that location; for 7
                            // satellites, the number 7 sits between the two.
                            uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(6222) + naviPack.NumOfSatellites + jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(1548));
                        }
                        else
                        {
                            // From 12 satellites upward, one shared image is used.
                            uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(6356));
                        }
                    }
                }
            }
            BitmapImage bitmapImage = new BitmapImage(uri);
            return bitmapImage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
