/*
 * Maps a modem signal level byte to a status icon for a one-way binding: levels 0 to 5 each select
 * their own image URI, and the chosen URI is loaded into a new BitmapImage on every call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using System.Windows;
using Scout.MT600.Packs.DataPacks;
namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(byte), typeof(BitmapImage))]
    public class ModemSignalPowerImageConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModemSignalPowerImageConverter()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing needs the boxed value to be exactly a byte, so a boxed int with the same
            // number, or a null, throws here.
            byte num = (byte)value;
            // Levels above 5 match no case and keep this default, which is the same image as level
            // 0; a level of 9, for example, shows the level 0 icon.
            Uri uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(4348));
            switch (num)
            {
                case 0:
                    uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(4348));
                    break;
                case 1:
                    uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(4482));
                    break;
                case 2:
                    uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(4620));
                    break;
                case 3:
                    uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(4758));
                    break;
                case 4:
                    uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(4896));
                    break;
                case 5:
                    uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(5034));
                    break;
            }
            BitmapImage bitmapImage = new BitmapImage(uri);
            return bitmapImage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding is one-way only; a bitmap cannot be turned back into a level.
            throw new NotSupportedException();
        }
    }
}
