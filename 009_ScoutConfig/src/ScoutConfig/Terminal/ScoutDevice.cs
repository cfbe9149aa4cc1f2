/*
 * A configurable device built either from a DeviceCapability or from explicit type data. It holds
 * main preferences, wire settings, signature versions and per-sensor calibration tables, and turns
 * them into byte tables through DeviceSettings. With a Parent, its identificator takes the
 * parent's serial and protocol; for net number 8, several state setters copy their value to the
 * parent. Transferred file chunks are collected per file type in FilesInMemory. The static
 * AllWires is replaced by the first constructor and by every Wires assignment, so it points at the
 * wires of the device set most recently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;

namespace ScoutConfig.Terminal {
    public class ScoutDevice : DeviceInformation, ICloneable {
        #region Fileds

        /// <summary>
        /// Net number whose WorkMode, ConnectionSpan, CanConfig and DeviceType changes are copied
        /// to Parent.
        /// </summary>
        private const byte PrivaDorNumber = 8;

        private SignatureSection _signatureSettings;
        private List<MainPreference> _mainPreferences;
        private List<WireValues> _wires;
        private string _name;
        private string _tip;
        private uint _fwBlockSize;
        private int _maxSettingsLenght;
        private byte[] _passwordHash;

        #endregion

        #region Props

        public DeviceInformation Parent { get; set; }

        /// <summary>
        /// This is a new property, not an override, so the copy to Parent happens only when set
        /// through a ScoutDevice reference. The base class's own WorkMode changes during the time
        /// calculation skip it.
        /// </summary>
        public new VirtualWorkMode WorkMode {
            get => base.WorkMode;
            set {
                base.WorkMode = value;
                if(Parent == null || NetNumber != PrivaDorNumber) return;

                Parent.WorkMode = value;
            }
        }

        public new ushort ConnectionSpan {
            get => base.ConnectionSpan;
            set {
                base.ConnectionSpan = value;
                if(Parent == null || NetNumber != PrivaDorNumber) return;

                Parent.ConnectionSpan = value;
            }
        }

        public new bool CanConfig {
            get => base.CanConfig;
            set {
                base.CanConfig = value;
                if(Parent == null || NetNumber != PrivaDorNumber) return;

                Parent.CanConfig = value;
            }
        }

        /// <summary>
        /// Unlike the neighboring properties, this value is not copied to Parent.
        /// </summary>
        public new bool CanChangeMainPreferences {
            get => base.CanChangeMainPreferences;
            set { base.CanChangeMainPreferences = value; }
        }

        public new byte DeviceType {
            get => base.DeviceType;
            set {
                base.DeviceType = value;
                if(Parent == null || NetNumber != PrivaDorNumber) return;

                Parent.DeviceType = value;
            }
        }

        public string Name {
            get => _name;
            private set {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Tip {
            get => _tip;
            private set {
                _tip = value;
                OnPropertyChanged("Tip");
            }
        }

        public uint FwBlockSize {
            get => _fwBlockSize;
            private set {
                _fwBlockSize = value;
                OnPropertyChanged("FwBlockSize");
            }
        }

        public int MaxSettingsLenght {
            get => _maxSettingsLenght;
            private set {
                _maxSettingsLenght = value;
                OnPropertyChanged("MaxSettingsLenght");
            }
        }

        public byte[] PasswordHash {
            get => _passwordHash;
            set {
                _passwordHash = value;
                OnPropertyChanged("PasswordHash");
            }
        }

        public List<MainPreference> MainPreferences {
            get => _mainPreferences;
            set {
                _mainPreferences = value;
                OnPropertyChanged("MainPreferences");
            }
        }

        public List<WireValues> Wires {
            get => _wires;
            private set {
                _wires = value;
                OnPropertyChanged("Wires");
                // AllWires is static and shared by all instances, so each assignment here replaces
                // it for every device.
                AllWires = _wires;
            }
        }

        public SignatureSection SignatureSettings {
            get => _signatureSettings;
            set {
                _signatureSettings = value;
                OnPropertyChanged("SignatureSettings");
                OnPropertyChanged("TypeAndVerCaption");
                // The caption depends on the signature versions, so it is notified as well. The
                // identificator is rebuilt so that a Parent assigned since then is taken into
                // account.
                SetIdentificator();
            }
        }

        public string TypeAndVerCaption {
            get {
                return string.Format("{0} {1}.{2}.{3}.{4}", Tip, SignatureSettings.HardwareVersion, SignatureSettings.BootloaderVersion,
                    SignatureSettings.FirmwareVersion, SignatureSettings.BuildNum);
            }
        }

        public DeviceCapability Capability { get; set; }

        public static List<WireValues> AllWires;

        #endregion

        /// <summary>
        /// SerialId and NetNumber are set while Parent is still null, so the identificator uses the
        /// device's own serial. Assigning Parent later does not rebuild it; a later SerialId,
        /// NetNumber, DeviceType, ProtocolCode or SignatureSettings assignment does.
        /// </summary>
        public ScoutDevice(DeviceCapability capabilityDevice, string serialId, byte netNumber) {
            Capability = capabilityDevice;

            SerialId = serialId;
            NetNumber = netNumber;
            _signatureSettings = new SignatureSection {
                FirmwareVersion = capabilityDevice.FirmwareVersion,
                HardwareVersion = capabilityDevice.HardwareVersion,
                DeviceType = capabilityDevice.DeviceType,
            };
            DeviceType = capabilityDevice.DeviceType;
            FwBlockSize = capabilityDevice.FwBlockSize;

            MainPreferences = new List<MainPreference>();
            // Builds a new MainPreference from each capability entry, so adding or removing items
            // here leaves the capability's list unchanged.
            foreach(var pref in capabilityDevice.MainPreferences) {
                MainPreferences.Add(new MainPreference(pref));
            }

            Name = capabilityDevice.Name;
            Tip = capabilityDevice.Tip;

            MaxSettingsLenght = capabilityDevice.MaxSettingsLenght;
            _wires = new List<WireValues>();
            foreach(var wire in capabilityDevice.Wires) {
                _wires.Add(new WireValues(wire));
            }
            AllWires = _wires;
        }

        /// <summary>
        /// Uses serial "0", no wires and a maximum settings length of 0. Wires stays null until
        /// FillWiresValues creates it.
        /// </summary>
        public ScoutDevice(byte type, string name, string tip, uint fwBlockSize)
            : this(type, name, tip, fwBlockSize, "0", null, 0) {

        }

        public ScoutDevice(byte type, string name, string tip, uint fwBlockSize, string id)
            : this(type, name, tip, fwBlockSize, id, null, 0) {

        }

        /// <summary>
        /// Capability and MainPreferences stay null here. The config table methods then fall back
        /// to parser and firmware version 1, and FillMainPreferences creates the list.
        /// </summary>
        public ScoutDevice(byte type, string name, string tip, uint fwBlockSize, string id, List<WireValues> wires, int maxSettingsLenght) {
            Name = name;
            Tip = tip;
            _signatureSettings = new SignatureSection {
                DeviceType = type
            };
            DeviceType = type;
            FwBlockSize = fwBlockSize;
            Wires = wires;
            SerialId = id;
            MaxSettingsLenght = maxSettingsLenght;
        }

        public object Clone() {
            // The clone gets its own SignatureSection, but the same Wires list instance as this
            // device, so wire edits show on both. NetNumber, Parent, Capability, MainPreferences
            // and FilesInMemory are not carried over.
            return new ScoutDevice(SignatureSettings.DeviceType, Name, Tip, FwBlockSize, SerialId, Wires, MaxSettingsLenght) {
                SignatureSettings = new SignatureSection {
                    FirmwareVersion = _signatureSettings.FirmwareVersion,
                    BootloaderVersion = _signatureSettings.BootloaderVersion,
                    BuildNum = _signatureSettings.BuildNum,
                    DeviceType = _signatureSettings.DeviceType,
                    HardwareVersion = _signatureSettings.HardwareVersion
                },
                DeviceType = _signatureSettings.DeviceType
            };
        }

        /// <summary>
        /// The version bytes are written into the clone's section in place. That raises no caption
        /// change and no identificator rebuild, while the SerialId and NetNumber assignments do
        /// rebuild it.
        /// </summary>
        public object Clone(string id, byte netNum, byte hardware, byte bootloader, byte firmware, byte build) {
            var newDev = (ScoutDevice)Clone();
            newDev.SerialId = id;
            newDev.NetNumber = netNum;
            newDev.SignatureSettings.HardwareVersion = hardware;
            newDev.SignatureSettings.BootloaderVersion = bootloader;
            newDev.SignatureSettings.FirmwareVersion = firmware;
            newDev.SignatureSettings.BuildNum = build;
            return newDev;
        }

        public static ScoutDevice CreateScoutDevice(string id, byte netNum, byte hardware, byte bootloader, byte firmware, byte build, byte deviceType, string name, string tip, uint fwBlockSize, List<WireValues> wires, int maxSettingsLenght) {
            // The nested initializer fills the section the constructor created instead of
            // assigning a new one. The SignatureSettings setter, and with it the caption
            // notification, does not run.
            return new ScoutDevice(deviceType, name, tip, fwBlockSize, id, wires, maxSettingsLenght) {
                NetNumber = netNum,
                SignatureSettings = { HardwareVersion = hardware, BootloaderVersion = bootloader, FirmwareVersion = firmware, BuildNum = build }
            };
        }

        #region Public

        /// <summary>
        /// Matches entries by position. For example, 4 stored and 6 incoming entries refill the
        /// first 4 and append 2; 6 stored and 4 incoming refill the first 4 and keep the last 2.
        /// Creating the list goes through the Wires setter, which also replaces AllWires.
        /// </summary>
        public void FillWiresValues(List<Wire> wires) {
            if(Wires == null)
                Wires = new List<WireValues>();

            for(var i = 0; i < wires.Count; i++) {
                if(i >= Wires.Count) {
                    Wires.Add(new WireValues(wires[i]));
                }
                else {
                    Wires[i].FillFromWire(wires[i]);
                }
            }
        }

        /// <summary>
        /// Uses the same positional merge as FillWiresValues. Surplus stored preferences are kept,
        /// and missing ones are appended as new items that take the incoming type and value.
        /// </summary>
        public void FillMainPreferences(List<MainPreference> mainPreferences) {
            if(MainPreferences == null)
                MainPreferences = new List<MainPreference>();

            for(var i = 0; i < mainPreferences.Count; i++) {
                if(i >= MainPreferences.Count) {
                    MainPreferences.Add(new MainPreference(mainPreferences[i].Type){ Value = mainPreferences[i].Value });
                }
                else {
                    MainPreferences[i].Type = mainPreferences[i].Type;
                    MainPreferences[i].Value = mainPreferences[i].Value;
                }
            }
        }

        public byte[] GetConfigTable() {
            return DeviceSettings.GetConfigTable(MainPreferences, Capability);
        }

        public byte[] GetWireConfigTable() {
            var wires = Wires.Select(wire => wire as Wire).ToList();
            // Without a Capability, parser version and firmware version both default to 1.
            return DeviceSettings.GetWireConfigTable(wires, (byte)(Capability?.ParserVersion ?? 1), (byte)(Capability?.FirmwareVersion ?? 1), Capability);
        }

        public byte[] GetWireConfigTable(Wire wire) {
            var wire1 = wire;
            return DeviceSettings.GetOneWireParameters(wire1, (byte)(Capability?.FirmwareVersion ?? 1), Capability);
        }


        #endregion

        #region Protected

        /// <summary>
        /// With a Parent, the parent's serial is used unless it is null or empty, and the parent's
        /// protocol always replaces the device's own. Without a Parent it behaves like the base
        /// version.
        /// </summary>
        protected override void SetIdentificator() {
            Identificator = Parent != null ? new UniqueTerminalId {
                SerialId = string.IsNullOrEmpty(Parent.SerialId) ? SerialId : Parent.SerialId,
                NetNumber = NetNumber,
                ProtocolId = Parent.ProtocolCode
            } : new UniqueTerminalId {
                SerialId = SerialId ?? string.Empty,
                NetNumber = NetNumber,
                ProtocolId = ProtocolCode
            };
        }

        #endregion

        public override string ToString() {
            return $"{TypeAndVerCaption} ID: {Identificator.SerialId} ({Identificator.NetNumber})".Trim();
        }

        public CalibrationTable GetCalibrationTableFromWires() {
            // Stamps each collected table with its wire index as Port and its sensor index as
            // Sensor, changing the sensor's own table object. For example, wire 2, sensor 0 gives
            // Port 2, Sensor 0. Sensors whose data type has no calibration table, or whose table
            // is null, are skipped.
            var calTable = new CalibrationTable();
            for(var i = 0; i < Wires.Count; i++) {
                for(var j = 0; j < Wires[i].Sensors.Count; j++) {
                    if(Wires[i].Sensors[j].DataType.HaveCalibrationTable() && Wires[i].Sensors[j].SensorCalibrationTable != null) {
                        Wires[i].Sensors[j].SensorCalibrationTable.Port = (byte)i;
                        Wires[i].Sensors[j].SensorCalibrationTable.Sensor = (byte)j;
                        calTable.PortItems.Add(Wires[i].Sensors[j].SensorCalibrationTable);
                    }
                }
            }
            return calTable;
        }

        /// <summary>
        /// Parse errors are swallowed. Every sensor's table is then replaced by the matching port
        /// and sensor item, or by null, so null or unreadable data clears all tables.
        /// </summary>
        public void ReadCalibrationTable(byte[] data) {
            var calTable = new CalibrationTable();
            if(data != null) {
                try {
                    calTable.ReadFromStream(data);
                }
                catch(Exception) { }
            }
            for(var i = 0; i < Wires.Count; i++) {
                var wire = Wires[i];
                for(var j = 0; j < wire.Sensors.Count; j++) {
                    var number = j;
                    var number1 = i;
                    wire.Sensors[j].SensorCalibrationTable = calTable?.PortItems?.FirstOrDefault(x => x.Sensor == number && x.Port == number1);
                }
            }
        }





        /// <summary>
        /// Merges a chunk into that file type's buffer at the given offset. Listeners hear about
        /// FilesInMemory only when a null or empty chunk arrives, not for each data chunk.
        /// </summary>
        public void GetFileTransferData(TransferFileType fileType, uint offset, byte[] dump) {
            DeviceMemoryFile memFile;

            if(FilesInMemory.ContainsKey(fileType)) {
                memFile = FilesInMemory[fileType];
            }
            else {
                memFile = new DeviceMemoryFile {
                    FileType = fileType
                };
            }

            memFile.AddFileInfo(offset, dump);

            // Needed only for a newly created entry; an existing one is the same object that was
            // modified in place.
            FilesInMemory[fileType] = memFile;

            if(dump == null || dump.Length == 0)
                OnPropertyChanged("FilesInMemory");
        }

        public Dictionary<TransferFileType, DeviceMemoryFile> FilesInMemory = new Dictionary<TransferFileType, DeviceMemoryFile>();

        /// <summary>
        /// Unlike the byte-array version, read errors from the stream reach the caller, and the
        /// device's tables are then left unchanged.
        /// </summary>
        public void ReadCalibrationTable(System.IO.BinaryReader br) {
            var calTable = GetCalibrationTableFromStream(br);
            SetCalibrationTableToDevice(calTable);
        }

        /// <summary>
        /// Each sensor gets the item whose Port equals its wire index and whose Sensor equals its
        /// index, or null. The table must not be null.
        /// </summary>
        public void SetCalibrationTableToDevice(CalibrationTable calibrationTable) {
            for(var i = 0; i < Wires.Count; i++) {
                var wire = Wires[i];
                for(var j = 0; j < wire.Sensors.Count; j++) {
                    var number = j;
                    var number1 = i;
                    wire.Sensors[j].SensorCalibrationTable = calibrationTable.PortItems.FirstOrDefault(x => x.Sensor == number && x.Port == number1);
                }
            }
        }

        public CalibrationTable GetCalibrationTableFromStream(System.IO.BinaryReader br) {
            var calTable = new CalibrationTable();

            calTable.ReadFromStream(br);
            return calTable;
        }
    }
}
