/*
 * Shows an accident state as text. It expects a DataPackExtension whose Pack is an
 * AccidentGostStatePack, and it returns that pack's ToString().
 */
using System;
using System.Windows.Data;
using ScoutConfig.SharedClasses;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(AccidentGostStatePack), typeof(string))]
    public class AccidentGostValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values of any other type give null, and so does a wrapper holding a different pack
            // type. Converting back throws.
            DataPackExtension pack = value as DataPackExtension;
            if (pack == null) return null;
            AccidentGostStatePack accident = pack.Pack as AccidentGostStatePack;
            if (accident == null) return null;
            return accident.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
