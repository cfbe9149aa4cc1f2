/*
 * Chooses one of five battery images from a DataPackExtension reading. The raw value is scaled by
 * the pack's data-type factor. The result is compared against rising voltage thresholds. Values
 * that are not a DataPackExtension give null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using ScoutConfig.SharedClasses;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(DataPackExtension), typeof(BitmapImage))]
    public class BattareiPowerImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DataPackExtension pack = value as DataPackExtension;
            if (pack != null)
            {
                Scout.Common.Enums.DataTypesWithCaption type_st = pack.Pack.DataType;
                // SourceValue is used first, then Value, then 0, and the result is multiplied by
                // Factor. With no reading at all the result is 0, which shows bat0.
                double val = (pack.SourceValue.HasValue ? pack.SourceValue.Value : pack.Value.HasValue ? pack.Value.Value : 0) * type_st.Factor;
                Uri uri;
                // The thresholds are 3.0, 3.4, 3.8 and 4.1, each one exclusive. A scaled value of
                // 3.7 is at least 3.4 but below 3.8, so it shows bat2. Exactly 4.1 shows bat4.
                if (val < 3.0) uri = new Uri("Resources/bat0.png", UriKind.Relative);
                else if (val < 3.4) uri = new Uri("Resources/bat1.png", UriKind.Relative);
                else if (val < 3.8) uri = new Uri("Resources/bat2.png", UriKind.Relative);
                else if (val < 4.1) uri = new Uri("Resources/bat3.png", UriKind.Relative);
                else uri = new Uri("Resources/bat4.png", UriKind.Relative);
                BitmapImage ret = new BitmapImage(uri);
                return ret;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
