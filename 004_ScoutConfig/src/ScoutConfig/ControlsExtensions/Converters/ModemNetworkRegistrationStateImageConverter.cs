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
            // NoRegistration, so an unknown state looks unregistered.
            Uri uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(3940));
            switch (networkRegistrationState)
            {
                case ModemStatePack.NetworkRegistrationState.NoRegistration:
                    uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(3940));
                    break;
                // SEARCHING is a state of another version of the protocol; here a modem in
                // roaming is registered too and shows the registered icon.
#if OTHER_VERSION
                case ModemStatePack.NetworkRegistrationState.SEARCHING:
                    uri = new Uri(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(4080));
                    break;
#else
                case ModemStatePack.NetworkRegistrationState.Rouming:
#endif
                case ModemStatePack.NetworkRegistrationState.HomeNetwork:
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
