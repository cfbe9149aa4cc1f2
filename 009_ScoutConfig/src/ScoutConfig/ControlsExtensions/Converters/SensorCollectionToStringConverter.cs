/*
 * Shows the caption of one sensor's data type, or the captions of a sensor collection one per
 * line. Each DataType is looked up in DataTypesWithCaption.DataTypes. Null or any other value type
 * gives an empty string.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Globalization;

using Scout.MT600.Configuration;
using Scout.Common.Enums;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(ObservableCollection<Sensor>), typeof(string))]
    public class SensorCollectionToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var sensors = value as ObservableCollection<Sensor>;
            if (sensors == null)
            {
                var sensor = value as Sensor;
                if (sensor == null)
                {
                    return "";
                }

                // The first entry whose DataType matches the sensor's supplies the caption.
                return DataTypesWithCaption.DataTypes.Find(x => x.DataType == sensor.DataType).Caption;
            }

            // An empty collection gives an empty string. The aggregate below joins the captions
            // of all sensors, one per line.
            if (sensors.Count == 0)
                return "";

            string result = sensors.Aggregate("", (current, sensor) => current + (DataTypesWithCaption.DataTypes.Find(x => x.DataType == sensor.DataType).Caption + "\n"));
            // Drops the newline added after the last caption: captions A and B build "A\nB\n",
            // which becomes "A\nB".
            if (result.Length > 0)
                result = result.Substring(0, result.Length - 1);
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
