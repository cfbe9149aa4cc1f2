using System.Collections.Generic;

namespace Scout.MT600.Configuration
{
    public partial class ProtocolCapabilities
    {
        /// <summary>
        /// A protocol to which no sensor can be attached.
        /// </summary>
        public ProtocolCapabilities(Protocols protocolType)
            : this(protocolType, new List<SensorCapability>())
        {
        }

        /// <summary>
        /// A protocol with one kind of sensor.
        /// </summary>
        public ProtocolCapabilities(Protocols protocolType, SensorCapability supportedSensor)
            : this(protocolType, new List<SensorCapability> { supportedSensor })
        {
        }
    }
}
