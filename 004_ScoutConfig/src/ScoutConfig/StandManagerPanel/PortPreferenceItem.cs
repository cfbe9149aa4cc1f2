/*
 * Holds a protocol capability and a sensor capability fixed at construction, plus a settable
 * parameter-type list that is null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.MT600.Configuration;

namespace ScoutConfig.StandManagerPanel
{
  public class PortPreferenceItem
  {
    public PortPreferenceItem(ProtocolCapabilities protocol, SensorCapability dataType)
    {
      Protocol = protocol;
      SensorCap = dataType;
    }

    public ProtocolCapabilities Protocol { get; private set; }

    public SensorCapability SensorCap { get; private set; }

    public List<ParameterType> SenosorParameters { get; set; }
  }
}
