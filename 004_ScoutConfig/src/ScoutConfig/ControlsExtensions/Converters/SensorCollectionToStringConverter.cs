/*
 * Turns a bound sensor, or a collection of sensors, into display text by looking up each sensor's
 * data type in the shared caption table Scout.Common.Enums.DataTypesWithCaption.DataTypes. A
 * single Sensor gives its own caption, a collection gives its captions joined in order, and any
 * other value gives an empty string.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Globalization;
using Scout.MT600.Configuration;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(ObservableCollection<Sensor>), typeof(String))]
    public class SensorCollectionToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is ObservableCollection<Sensor>))
            {
                if (!(value is Sensor))
                    return string.Empty;

                var sensor = value as Sensor;
                return sensor != null ? Scout.Common.Enums.DataTypesWithCaption.DataTypes.Find(x => x.DataType == sensor.DataType).Caption : "";
            }

            // An empty collection gives an empty string; otherwise every sensor's caption is
            // joined.
            var coll = value as ObservableCollection<Sensor>;
            if (coll.Count == 0)
                return "";

            // Each caption is appended followed by ", ", so before the trim below the string
            // always ends with that separator.
            var res = coll.Aggregate("", (b, c) => b + Scout.Common.Enums.DataTypesWithCaption.DataTypes.Find(x => x.DataType == c.DataType).Caption + ", ");

            // Only one character, the final space, is cut off.
            if (res.Length > 0)
                res = res.Substring(0, res.Length - 1);

            return res;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
