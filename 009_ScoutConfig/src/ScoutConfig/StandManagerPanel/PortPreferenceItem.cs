using System.Collections.Generic;
using Scout.MT600.Configuration;

namespace ScoutConfig.StandManagerPanel
{
    /// <summary>
    /// Protocol and SensorCap are fixed at construction. SenosorParameters stays null until set,
    /// and null marks a free input port.
    /// </summary>
    public class PortPreferenceItem
    {
        public PortPreferenceItem(
            ProtocolCapabilities protocol,
            SensorCapability dataType)
        {
            this.Protocol = protocol;
            this.SensorCap = dataType;
        }

        public ProtocolCapabilities Protocol { get; private set; }
        public SensorCapability SensorCap { get; private set; }

        /// <summary>
        /// Фиксированные параметры сенсора.
        /// Если список равен null, то это свободный входной порт типа DiscertInputs, AnalogInputs
        /// </summary>
        public List<ParameterType> SenosorParameters { get; set; }

    }

}
