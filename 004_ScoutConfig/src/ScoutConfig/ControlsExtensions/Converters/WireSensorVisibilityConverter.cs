/*
 * Maps a Wire, or a collection of sensors, plus a numeric converter parameter to Visible or
 * Collapsed for sensor-related controls. Codes 0 and 1 depend on the protocol allowing more than
 * one sensor. Code 2 also shows when the wire holds more than one sensor, and code 3 combines the
 * other three. Anything unparsable or unhandled collapses.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Scout.MT600.Configuration;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace ScoutConfig.ControlsExtensions.Converters
{
        [ValueConversion(typeof(Wire), typeof(System.Windows.Visibility))]
        public class WireSensorVisibilityConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // A non-numeric or out-of-byte-range parameter collapses the control.
                byte paramValue; if (!byte.TryParse(parameter.ToString(), out paramValue)) { return System.Windows.Visibility.Collapsed; }

                if (value == null) return System.Windows.Visibility.Collapsed;
                if (value is Wire)
                {
                    // Missing sensors or capability collapses every code for this wire.
                    Wire wire = (Wire)value; if (wire.Sensors == null || wire.ProtocolCapability == null) return System.Windows.Visibility.Collapsed;
                    switch (paramValue)
                    {
                        // Codes 0 and 1 share the same test: shown only when MaxSensorCount
                        // exceeds 1.
                        case 0: return wire.ProtocolCapability.MaxSensorCount > 1 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        case 1: return wire.ProtocolCapability.MaxSensorCount > 1 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        // Example: 2 sensors with MaxSensorCount 1 is still visible, because the
                        // sensor count alone exceeds 1.
                        case 2: return wire.Sensors.Count > 1 || wire.ProtocolCapability.MaxSensorCount > 1 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        // Calls Convert again with codes 0, 1 and 2 passed as bytes, whose
                        // ToString parses back; the result is Collapsed only when all three are
                        // Collapsed, so it is Visible if any one is.
                        case 3: return (System.Windows.Visibility)Convert(value, targetType, (byte)0, culture) == System.Windows.Visibility.Collapsed && (System.Windows.Visibility)Convert(value, targetType, (byte)1, culture) == System.Windows.Visibility.Collapsed && (System.Windows.Visibility)Convert(value, targetType, (byte)2, culture) == System.Windows.Visibility.Collapsed ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    }
                }
                else if (value is ObservableCollection<Sensor>)
                {
                    // For a bare sensor collection only code 2 is handled, and it tests the count
                    // alone because no protocol limit is available.
                    ObservableCollection<Sensor> sensors = (ObservableCollection<Sensor>)value;
                    switch (paramValue)
                    {
                        case 2: return sensors.Count > 1 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    }
                }
                    // Every unmatched code or value type ends here as Collapsed.
                    return System.Windows.Visibility.Collapsed;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }
}
