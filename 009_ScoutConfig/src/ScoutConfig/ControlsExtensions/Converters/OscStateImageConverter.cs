/*
 * Converts a state pack into an open-case icon for a WPF binding. A StateBytePack whose State byte
 * equals the Closed or Opened value of OcsPack.OpenCaseStates gets the matching image, any other
 * state byte gets the unknown image, and any value that is not a StateBytePack gives null.
 */
using Scout.MT600.Packs.DataPacks;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;


namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(OcsPack), typeof(BitmapImage))]
    public class OscStateImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var pack = value as StateBytePack;
            if (pack != null)
            {
                // The unknown image is the default and stays for any state byte that matches
                // neither case. The enum members are cast to byte so that they compare with the
                // State value.
                var imageUri = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/OcsUnknown.png");
                switch (pack.State)
                {
                    case (byte)OcsPack.OpenCaseStates.Closed:
                        imageUri = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/OcsClosed.png");
                        break;

                    case (byte)OcsPack.OpenCaseStates.Opened:
                        imageUri = new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/OcsOpened.png");
                        break;
                }
                return new BitmapImage(imageUri);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
 	        throw new NotImplementedException();
        }
    }
}
