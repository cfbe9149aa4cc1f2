/*
 * Picks an open-case icon from a state pack: the raw state byte is read from a StateBytePack, cast
 * to OcsPack.OpenCaseStates, mapped to a closed or open image and loaded as a BitmapImage.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using System.Windows;
using Scout.MT600.Packs.DataPacks;
namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(OcsPack), typeof(BitmapImage))]
    public class OscStateImageConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OscStateImageConverter()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any StateBytePack is accepted, not only an OcsPack; a null or any other value
            // returns null, which leaves the bound image empty.
            StateBytePack stateBytePack = value as StateBytePack;
            if (stateBytePack != null)
            {
                byte state = stateBytePack.State;
                // Byte values that match neither Close nor Open keep this default image, because
                // casting a byte to the enum does not check it.
                Uri uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5172));
                switch ((OcsPack.OpenCaseStates)state)
                {
                    case OcsPack.OpenCaseStates.Close:
                        uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5314));
                        break;
                    case OcsPack.OpenCaseStates.Open:
                        uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5454));
                        break;
                }
                BitmapImage bitmapImage = new BitmapImage(uri);
                return bitmapImage;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
