using System;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using System.Windows;
using Scout.MT600.Packs.DataPacks;
namespace ScoutConfig.ControlsExtensions.Converters
{
    /// <summary>
    /// Maps the modem's registration state to a status icon; one-way only, used for display.
    /// </summary>
    [ValueConversion(typeof(ModemStatePack.NetworkRegistrationState), typeof(BitmapImage))]
    public class ModemNetworkRegistrationStateImageConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModemNetworkRegistrationStateImageConverter()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A direct cast, so a null or a value of another type throws here rather than yielding
            // a default icon.
            ModemStatePack.NetworkRegistrationState networkRegistrationState = (ModemStatePack.NetworkRegistrationState)value;
            // Any state not listed below keeps this initial icon, the same one used for
            // NOT_REGISTERED, so an unknown state looks unregistered.
            Uri uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(3940));
            switch (networkRegistrationState)
            {
                case ModemStatePack.NetworkRegistrationState.NOT_REGISTERED:
                    uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(3940));
                    break;
                case ModemStatePack.NetworkRegistrationState.SEARCHING:
                    uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(4080));
                    break;
                case ModemStatePack.NetworkRegistrationState.REGISTERED:
                    uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(4218));
                    break;
            }
            BitmapImage bitmapImage = new BitmapImage(uri);
            return bitmapImage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Display-only binding; writing an icon back to a state has no meaning.
            throw new NotSupportedException();
        }
    }
}
