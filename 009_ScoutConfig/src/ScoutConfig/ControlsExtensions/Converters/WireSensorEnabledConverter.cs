/*
 * Decides whether a sensor action on a wire is enabled, with the converter parameter parsed as a
 * byte to choose the rule. A parameter that does not parse as a byte gives false. So does a value
 * that is not a Wire, or a Wire lacking Sensors or ProtocolCapability.
 */
using System;
using System.Windows.Data;
using System.Globalization;

using Scout.MT600.Configuration;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(Wire), typeof(bool))]
    public class WireSensorEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            byte p;
            if (!byte.TryParse(parameter.ToString(), out p))
                return false;

            if ((value == null) || (!(value is Wire)))
                return false;

            var wire = (Wire)value;
            if ((wire.Sensors == null) || (wire.ProtocolCapability == null))
                return false;

            switch (p)
            {
                case 0:
                    // Rule 0 is true while another sensor still fits under MaxSensorCount.
                    return (wire.Sensors.Count < wire.ProtocolCapability.MaxSensorCount);
                case 1:
                    // Example: with 1 sensor this is true only when MaxSensorCount is 0. With 2 or
                    // more sensors it is always true, and with none it is false.
                    return wire.Sensors.Count != 0 && (wire.Sensors.Count != 1 || wire.ProtocolCapability.MaxSensorCount == 0);
                case 2:
                    return (wire.Sensors.Count > 1);
                default:
                    return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
