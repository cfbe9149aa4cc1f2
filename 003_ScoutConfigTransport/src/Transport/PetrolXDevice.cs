using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;

namespace ScoutConfig.Transport.Transport
{
    /// <summary>
    /// A fuel-level sensor found on the bus: its node info, its id and the settings read from it.
    /// The capability that describes the settings layout is looked up in the capabilities
    /// database from the type and versions.
    /// </summary>
    public class PetrolXDevice
    {
        public PetrolXDevice(byte netNumber, byte deviceType, byte hardwareVersion, byte bootloaderVersion,
                             byte firmwareVersion, byte buildNumber)
        {
            NetNumber = netNumber;
            DeviceType = deviceType;
            HardwareVersion = hardwareVersion;
            BootloaderVersion = bootloaderVersion;
            FirmwareVersion = firmwareVersion;
            BuildNumber = buildNumber;
        }

        /// <summary>
        /// Сетевой номер
        /// </summary>
        public byte NetNumber { get; private set; }

        public byte DeviceType { get; set; }

        public byte HardwareVersion { get; set; }

        public byte BootloaderVersion { get; set; }

        public byte FirmwareVersion { get; set; }

        public byte BuildNumber { get; set; }

        /// <summary>
        /// Идентификатор прибора; null until the device has reported it.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// The id tasks and subscriptions are addressed with. Like the port server's node ids, the
        /// serial part is the device id once known, and empty before.
        /// </summary>
        public UniqueTerminalId UniqueId
        {
            get { return new UniqueTerminalId(ProtocolCode.ProtocolPetrolX, NetNumber, DeviceId ?? string.Empty); }
        }

        /// <summary>
        /// The database's entry for the device (its default entry where it has none). A hardware
        /// version of 0 is looked up as 1, the version the database gives entries without one.
        /// </summary>
        public DeviceCapability DeviceCapability
        {
            get
            {
                return CapabilityDevicesList.Instance.GetDevice(DeviceType, FirmwareVersion,
                    HardwareVersion == 0 ? (byte)1 : HardwareVersion);
            }
        }

        /// <summary>
        /// Основные настройки
        /// </summary>
        public List<MainPreference> MainPreferences { get; set; }

        /// <summary>
        /// Настройки портов; null until the wire settings have been read.
        /// </summary>
        public List<Wire> Wires { get; set; }

        /// <summary>
        /// A copy whose settings can be edited without touching this device: preferences, wires,
        /// their parameters and sensors are copied with their values.
        /// </summary>
        public PetrolXDevice Clone()
        {
            var clone = new PetrolXDevice(NetNumber, DeviceType, HardwareVersion, BootloaderVersion, FirmwareVersion, BuildNumber);
            clone.DeviceId = DeviceId;
            if (MainPreferences != null)
            {
                clone.MainPreferences = MainPreferences.Select(preference => preference.Clone()).ToList();
            }
            if (Wires != null)
            {
                clone.Wires = Wires.Select(CloneWire).ToList();
            }
            return clone;
        }

        /// <summary>
        /// The wire settings table as the device takes it, built for the device's capability.
        /// Empty when the wires or the capability are unknown.
        /// </summary>
        public byte[] GetWireSettingsData()
        {
            var capability = DeviceCapability;
            if (Wires == null || capability == null)
            {
                return new byte[0];
            }
            return DeviceSettings.GetWireConfigTable(Wires, capability.ParserVersion, capability.FirmwareVersion, capability);
        }

        /// <summary>
        /// The data of the calibration command: the one byte of CalibrateParameterPack.
        /// </summary>
        public byte[] GetCalibrateParameterData(byte parameterType)
        {
            var pack = new CalibrateParameterPack { CalibrationParameter = parameterType };
            return pack.GetDataBytes().ToArray();
        }

        /// <summary>
        /// The type of the wire on the given port, or null when no wire is there or its name is
        /// not a PetrolXWireType.
        /// </summary>
        public PetrolXWireType? GetWireTypeByPortNumber(byte portNumber)
        {
            if (Wires == null)
            {
                return null;
            }
            var wire = Wires.FirstOrDefault(x => x.NetNumber == portNumber);
            if (wire == null)
            {
                return null;
            }
            return GetWireType(wire);
        }

        /// <summary>
        /// Null when the device has no wire of this type.
        /// </summary>
        public Wire GetWireByType(PetrolXWireType wireType)
        {
            if (Wires == null)
            {
                return null;
            }
            return Wires.FirstOrDefault(x => GetWireType(x) == wireType);
        }

        /// <summary>
        /// The value of the named parameter of the wire, or null when the device has no such
        /// parameter.
        /// </summary>
        public object GetParameterValue(PetrolXWireType wireType, string parameterName)
        {
            var parameter = FindParameter(wireType, parameterName);
            return parameter == null ? null : parameter.Value;
        }

        /// <summary>
        /// The parameter checks the value against its type and limits and throws when it does not
        /// fit, keeping the old value. A parameter the device does not have is ignored.
        /// </summary>
        public void SetParameterValue(PetrolXWireType wireType, string parameterName, object value)
        {
            var parameter = FindParameter(wireType, parameterName);
            if (parameter == null)
            {
                return;
            }
            parameter.Value = value;
        }

        /// <summary>
        /// Port parameters are searched first, then protocol parameters, then sensor parameters.
        /// </summary>
        private Parameter FindParameter(PetrolXWireType wireType, string parameterName)
        {
            var wire = GetWireByType(wireType);
            if (wire == null)
            {
                return null;
            }
            var parameters = new List<Parameter>();
            if (wire.PortParameters != null)
            {
                parameters.AddRange(wire.PortParameters);
            }
            if (wire.ProtocolParameters != null)
            {
                parameters.AddRange(wire.ProtocolParameters);
            }
            if (wire.Sensors != null)
            {
                parameters.AddRange(wire.Sensors.SelectMany(sensor => sensor.Parameters));
            }
            return parameters.FirstOrDefault(x => x.Type != null && x.Type.Name == parameterName);
        }

        /// <summary>
        /// The wire's name must equal a member name exactly.
        /// </summary>
        private static PetrolXWireType? GetWireType(Wire wire)
        {
            if (string.IsNullOrEmpty(wire.Name) || !Enum.IsDefined(typeof(PetrolXWireType), wire.Name))
            {
                return null;
            }
            return (PetrolXWireType)Enum.Parse(typeof(PetrolXWireType), wire.Name);
        }

        /// <summary>
        /// Wire.Clone resets the parameters to their defaults, so the parameters and sensors are
        /// copied here with their values, and the sensors keep their numbers.
        /// </summary>
        private static Wire CloneWire(Wire wire)
        {
            var clone = new Wire(wire);
            if (wire.ProtocolCapability != null)
            {
                clone.ProtocolCapability = wire.ProtocolCapability;
            }
            clone.PortParameters = new ObservableCollection<Parameter>(wire.PortParameters.Select(parameter => parameter.Clone()));
            clone.ProtocolParameters = new ObservableCollection<Parameter>(wire.ProtocolParameters.Select(parameter => parameter.Clone()));
            var sensors = new ObservableCollection<Sensor>();
            foreach (var sensor in wire.Sensors)
            {
                var sensorClone = sensor.Clone();
                sensorClone.Number = sensor.Number;
                sensors.Add(sensorClone);
            }
            clone.Sensors = sensors;
            return clone;
        }
    }
}
