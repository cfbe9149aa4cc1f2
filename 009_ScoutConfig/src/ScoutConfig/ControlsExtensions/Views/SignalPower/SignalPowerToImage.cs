/*
 * Converts a StateShortPack, given directly or wrapped in a DataPackExtension, into a
 * signal-strength bitmap for WPF binding. Convert unwraps the value and passes its State to
 * GetImage, which chooses one of six images by numeric range. Any other input yields the plain
 * Signal.png. The conversion only works one way.
 */
using Scout.MT600.Packs.DataPacks;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Views.SignalPower
{
    /// <summary>
    /// The attribute records the source and target types for WPF, though Convert also accepts a
    /// DataPackExtension whose Pack is a StateShortPack.
    /// </summary>
    [ValueConversion(typeof(StateShortPack), typeof(BitmapImage))]
    public class SignalPowerToImage : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Null input and values of any other type fail both type checks and fall through to the
        /// default image.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is StateShortPack)
            {
                StateShortPack state = (StateShortPack)value;
                return GetImage(state.State);
            }
            if (value is DataPackExtension)
            {
                DataPackExtension packExt = (DataPackExtension)value;
                if (packExt.Pack is StateShortPack)
                {
                    StateShortPack state = (StateShortPack)packExt.Pack;
                    return GetImage(state.State);
                }
            }

            return new BitmapImage(new Uri(@"pack://application:,,,/ScoutConfig.Main;component/Images/Signal.png"));
        }

        private BitmapImage GetImage(short state)
        {
            // The plain Signal.png is kept for any state below -100, or 0 and above, because no
            // later range covers those values.
            Uri uri = new Uri(@"pack://application:,,,/ScoutConfig.Main;component/Images/Signal.png");
            if (state == 0 && state < -100)
            {
                uri = new Uri(@"pack://application:,,,/ScoutConfig.Main;component/Images/Signal.png");
            }
            else
                if (state >= -100 && state < -85)
                {
                    // Each band includes its lower bound and excludes its upper one. For example,
                    // -85 gives Signal 2, while -86 gives Signal 1.
                    uri = new Uri(@"pack://application:,,,/ScoutConfig.Main;component/Images/Signal 1.png");
                }
                else
                    if (state >= -85 && state < -75)
                    {
                        uri = new Uri(@"pack://application:,,,/ScoutConfig.Main;component/Images/Signal 2.png");
                    }
                    else
                        if (state >= -75 && state < -65)
                        {
                            uri = new Uri(@"pack://application:,,,/ScoutConfig.Main;component/Images/Signal 3.png");
                        }
                        else
                            if (state >= -65 && state < -50)
                            {
                                uri = new Uri(@"pack://application:,,,/ScoutConfig.Main;component/Images/Signal 4.png");
                            }
                            else
                                if (state >= -50 && state <= -1)
                                {
                                    // The top band is closed at -1, so every value from -50
                                    // through -1 shows Signal 5.
                                    uri = new Uri(@"pack://application:,,,/ScoutConfig.Main;component/Images/Signal 5.png");
                                }
            return new BitmapImage(uri);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding back from an image to a pack is not supported, so a two-way binding through
            // this converter throws.
            throw new NotSupportedException();
        }
    }
}
