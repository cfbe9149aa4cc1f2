// Stand-in for a PetrolX fuel-level sensor (device type 26) on a serial line. Like Mt600Terminal it
// opens one end of a pty pair and answers the local packs sent to its net number with the
// project's own pack classes. It holds its node info, its id, its main and wire settings (factory
// settings built from the capabilities database, then what it is sent), the readings of its wires
// (what it measures, given by the test), the calibration commands it was sent with the measured
// value at that moment, and the firmware blocks.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scout.MT600;
using Scout.MT600.Configuration;
using Scout.MT600.Crc;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;

namespace TerminalStandIn
{
    public class PetrolXSensor : LocalPackDevice
    {
        public const byte DeviceType = 26;

        private readonly MemoryStream _firmware = new MemoryStream();
        private readonly DeviceCapability _capability;

        /// <summary>
        /// The factory settings hold the net number in the sensor-bus output settings (PrivaDor).
        /// </summary>
        public PetrolXSensor(string portName, byte netNumber, uint id, byte firmwareVersion = 5, byte buildNumber = 25)
            : base(portName, netNumber)
        {
            Id = id;
            FirmwareVersion = firmwareVersion;
            BuildNumber = buildNumber;
            Mode = WorkModes.Default;
            _capability = CapabilityDevicesList.Instance.GetDevice(DeviceType, firmwareVersion, 1);
            var wires = _capability.Wires.Select(w => new Wire(w)).ToList();
            foreach (var wire in wires.Where(w => w.SupportedProtocols.Count > 0))
            {
                wire.Protocol = wire.SupportedProtocols[0].ProtocolType;
            }
            wires.Single(w => w.Name == "PrivaDor").PortParameters.Single(p => p.Type.Name == "NetNumber").Value = netNumber;
            WireSettings = DeviceSettings.GetWireConfigTable(wires, _capability.ParserVersion, firmwareVersion, _capability);
            Settings = DeviceSettings.GetConfigTable(new List<MainPreference>(), _capability);
        }

        public uint Id { get; private set; }
        public byte FirmwareVersion { get; private set; }
        public byte BuildNumber { get; private set; }
        public WorkModes Mode { get; private set; }
        public int Resets { get; private set; }
        public byte[] Settings { get; private set; }
        public byte[] WireSettings { get; private set; }

        /// <summary>
        /// The data requests (multi-packs) answered so far.
        /// </summary>
        public int Polls { get; private set; }

        /// <summary>
        /// What the sensor measures, by wire name (IntensityFuelLevel, Frequency, Temperature,
        /// IntensityLLS, Source, ErrorFlags); a data request is answered with one data pack for each.
        /// </summary>
        public ConcurrentDictionary<string, long> Readings { get; } = new ConcurrentDictionary<string, long>();

        /// <summary>
        /// The calibration commands received (CalibrateParameterPack byte), each with the Source
        /// reading at the time.
        /// </summary>
        public ConcurrentDictionary<byte, long> Calibrations { get; } = new ConcurrentDictionary<byte, long>();

        public byte[] Firmware
        {
            get { lock (_firmware) return _firmware.ToArray(); }
        }

        protected override BasePack Answer(BasePack request)
        {
            switch (request.Type)
            {
                case PackType.Node:
                    return new NodePack
                    {
                        Type = PackType.Node, NetNumber = NetNumber, DeviceType = DeviceType, HardwareVersion = 1,
                        BootloaderVersion = 1, FirmwareVersion = FirmwareVersion, BuildNumber = BuildNumber,
                        SettingsCrc = Crc16.Calculate(Settings), WireSettingsCrc = Crc16.Calculate(WireSettings),
                        CalibrationTableCrc = Crc16.Calculate(new byte[0])
                    };
                case PackType.SetWorkMode:
                    if (!request.IsClearPack)
                    {
                        Mode = ((SetWorkModePack)request).WorkMode;
                    }
                    return new SetWorkModePack { Type = PackType.SetWorkMode, WorkMode = Mode };
                case PackType.SetID:
                    // The id is only read; the sensor has no password to change it with.
                    return request.IsClearPack ? new SetIdPack { Type = PackType.SetID, PasswordHash = new byte[16], NewId = Id } : null;
                case PackType.Settings:
                    var settings = (MainSettingsDataPack)request;
                    return request.IsClearPack
                        ? new MainSettingsDataPack { Type = PackType.Settings, PasswordHash = new byte[16], Dump = Settings }
                        : Command(request, () => Settings = settings.Dump);
                case PackType.WiresSettings:
                    var wires = (WireSettingsDataPack)request;
                    return request.IsClearPack
                        ? new WireSettingsDataPack { Type = PackType.WiresSettings, Dump = WireSettings }
                        : Command(request, () => WireSettings = wires.Dump);
                case PackType.MLT:
                    Polls++;
                    return DataAnswer(((MultiPack)request).IsSnaphotPack);
                case PackType.CalibrateParameter:
                    long source;
                    Readings.TryGetValue("Source", out source);
                    Calibrations[((CalibrateParameterPack)request).CalibrationParameter] = source;
                    return Reply(request, AnswerErrorCodes.Ok);
                case PackType.FWBlock:
                    var block = (FwBlockPack)request;
                    return Command(request, () =>
                    {
                        lock (_firmware)
                        {
                            if (block.Address == 0)
                            {
                                _firmware.SetLength(0);
                            }
                            _firmware.Position = block.Address;
                            _firmware.Write(block.Dump, 0, block.Dump.Length);
                        }
                    });
                case PackType.FwUpdate:
                    return Command(request, null);
                case PackType.Reset:
                    Resets++;
                    Mode = WorkModes.Default;
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// One data pack per reading, on the data port that is the wire's number, of the data type
        /// of the wire's sensor.
        /// </summary>
        private MultiPack DataAnswer(bool snapshot)
        {
            var answer = new MultiPack { Type = PackType.MLT, IsSnaphotPack = snapshot };
            foreach (var wire in _capability.Wires)
            {
                long value;
                if (!Readings.TryGetValue(wire.Name, out value))
                {
                    continue;
                }
                var dataType = wire.SupportedProtocols[0].SupportedSensors[0].DataType.DataType;
                var pack = (DataPack)_factory.CreatePack((PackType)(ushort)dataType);
                pack.Type = (PackType)(ushort)dataType;
                pack.NetNumber = NetNumber;
                pack.NetPort = wire.NetNumber;
                pack.DateTime = DateTime.UtcNow;
                if (pack is StateUShortPack) ((StateUShortPack)pack).State = (ushort)value;
                if (pack is StateSBytePack) ((StateSBytePack)pack).State = (sbyte)value;
                if (pack is StateUIntPack) ((StateUIntPack)pack).State = (uint)value;
                if (pack is ErrorFlagsPack)
                {
                    ((ErrorFlagsPack)pack).ErrorFlags = Enumerable.Range(0, 32).Where(bit => (value >> bit & 1) != 0)
                        .Select(bit => (ErrorFlagsPack.ErrorType)bit).ToList();
                }
                answer.Add(pack);
            }
            return answer;
        }

        /// <summary>
        /// Writes are taken only in command mode, which the transport sets first.
        /// </summary>
        private AnswerPack Command(BasePack request, Action apply)
        {
            if (Mode != WorkModes.PackTransportMode)
            {
                return Reply(request, AnswerErrorCodes.UnknownState);
            }
            if (apply != null)
            {
                apply();
            }
            return Reply(request, AnswerErrorCodes.Ok);
        }
    }
}
