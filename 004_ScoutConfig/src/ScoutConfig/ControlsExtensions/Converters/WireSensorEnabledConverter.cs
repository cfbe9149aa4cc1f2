/*
 * Tells a bound control whether a sensor action on a Wire is allowed. The converter parameter is
 * the action code, and the wire's sensor count is compared with its protocol's MaxSensorCount.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Scout.MT600.Configuration;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Converters
{
        [ValueConversion(typeof(Wire), typeof(Boolean))]
        public class WireSensorEnabledConverter : IValueConverter
        {
            /// <summary>
            /// 0 - AddSensor
            /// 1 - RemoveSensor
            /// 2 - ... вниз
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // A parameter that is not a whole number from 0 to 255 disables the action.
                byte paramValue; if (!byte.TryParse(parameter.ToString(), out paramValue))
                    { return false; }

                if (value == null || !(value is Wire)) return false;
                // A wire without a sensor list or a protocol capability never enables anything.
                Wire wire = (Wire)value; if (wire.Sensors == null || wire.ProtocolCapability == null) return false;

                switch (paramValue)
                {
                    // Example: 3 sensors with a limit of 4 allows adding; at 4 sensors it returns
                    // false.
                    case 0: return wire.Sensors.Count < wire.ProtocolCapability.MaxSensorCount;
                    // True with two or more sensors; with exactly one only when MaxSensorCount is
                    // 0; never with none.
                    case 1: return (wire.Sensors.Count > 0 && wire.Sensors.Count > 1 || (wire.Sensors.Count == 1 && wire.ProtocolCapability.MaxSensorCount == 0));
                    case 2: return wire.Sensors.Count > 1;                    
               }

                // Codes above 2 fall through to false.
                return false;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }
}
