/*
 * Decides whether sensor controls for a wire are shown, with the converter parameter parsed as a
 * byte to choose the rule. A Wire is judged by its sensor count and
 * ProtocolCapability.MaxSensorCount. A bare ObservableCollection<Sensor> only answers rule 2. Any
 * unhandled rule or value type, or a missing Sensors or ProtocolCapability, gives Collapsed.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Collections.ObjectModel;

using Scout.MT600.Configuration;

namespace ScoutConfig.ControlsExtensions.Converters
{
    [ValueConversion(typeof(Wire), typeof(Visibility))]
    public class WireSensorVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            byte p;
            if (!byte.TryParse(parameter.ToString(), out p))
                return Visibility.Collapsed;

            if (value == null) return Visibility.Collapsed;

            if (value is Wire)
            {
                var wire = (Wire)value;
                if ((wire.Sensors == null) || (wire.ProtocolCapability == null))
                    return Visibility.Collapsed;

                switch (p)
                {
                    case 0:
                        // Rules 0 and 1 are identical: visible only when the protocol allows more
                        // than one sensor.
                        return (wire.ProtocolCapability.MaxSensorCount > 1 ? Visibility.Visible : Visibility.Collapsed);
                    case 1:
                        return (wire.ProtocolCapability.MaxSensorCount > 1 ? Visibility.Visible : Visibility.Collapsed);
                    case 2:
                        return ((wire.Sensors.Count > 1) || (wire.ProtocolCapability.MaxSensorCount > 1) ? Visibility.Visible : Visibility.Collapsed);
                    case 3:
                        // Recurses with rules 0, 1 and 2 as boxed ints, whose ToString parses back
                        // to the same byte. The result is Visible if any of the three is, which
                        // works out to more than one sensor present or allowed.
                        return (((Visibility)Convert(value, targetType, 0, culture) == Visibility.Collapsed) && ((Visibility)Convert(value, targetType, 1, culture) == Visibility.Collapsed) && ((Visibility)Convert(value, targetType, 2, culture) == Visibility.Collapsed) ? Visibility.Collapsed : Visibility.Visible);
                }
            }
            else if (value is ObservableCollection<Sensor>)
            {
                var wire = (ObservableCollection<Sensor>)value;
                switch (p)
                {
                    case 2:
                        return (wire.Count > 1 ? Visibility.Visible : Visibility.Collapsed);

                }
            }
            return Visibility.Collapsed;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
