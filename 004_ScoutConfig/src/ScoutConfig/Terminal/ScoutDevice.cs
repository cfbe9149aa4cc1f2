/*
 * Models one configurable terminal, built either from a DeviceCapability description or from
 * explicit type, name and size values. It holds the device's main preferences, its wire list with
 * per-sensor calibration tables, its signature version numbers and the file chunks received from
 * device memory. Several hiding properties write to the base DeviceInformation and, for net number
 * 8 with a Parent set, also to the Parent. Wires and preferences are turned into byte tables
 * through DeviceSettings, and calibration tables move in both directions between the wires and a
 * CalibrationTable. ScoutDeviceList adds predicate lookups over an observable collection of these
 * devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Common.Libraries.Data;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;


namespace ScoutConfig.Terminal
{
    /// <summary>
    /// Класс настроек скаут-модема
    /// </summary>
    public class ScoutDevice : DeviceInformation, ICloneable
    {
        /// <summary>
        /// Backing fields for the notifying properties below; the constructors write
        /// signatureSettingsField and wiresField directly, so those assignments raise no change
        /// notification and do not run SetIdentificator.
        /// </summary>
        private SignatureSection signatureSettingsField;
        private List<MainPreference> mainPreferencesField;
        private List<WireValues> wiresField;
        private string nameField;
        private string tipField;
        private uint fwBlockSizeField;
        private int maxSettingsLenghtField;
        private byte[] passwordHashField;

        /// <summary>
        /// Устройство-обвязка данного устройства. NetNumber в этом устройстве будет ссылаться на порт на плате-обвязке. Если порт необходимо менять (релей), то вместо него создается виртуальное устройство BaseId - в этом случае настройка порта - первый виртуальный NetId (10), линка - второй (11)/
        /// </summary>
        public DeviceInformation Parent { get; set; }

        /// <summary>
        /// Рабочий режим
        /// </summary>
        public new VirtualWorkMode WorkMode
        {
            // Declared with new, so this accessor only runs when the object is used through a
            // ScoutDevice reference; a DeviceInformation reference reaches the base property and
            // skips the Parent mirroring.
            get { return base.WorkMode; }
            set
            {
                base.WorkMode = value;
                // Mirroring happens only when both conditions hold: with no Parent, or with a net
                // number other than 8, just this device's own value changes.
                if(Parent != null && NetNumber == 8)  
                    Parent.WorkMode = value;
            }
        }

        /// <summary>
        /// Интервал работы на линке (выхода на связь с сервером), сек. Для устройств 0-100. Для сверхнизкопотребляющих 0-60000
        /// </summary>
        public new ushort ConnectionSpan
        {
            get { return base.ConnectionSpan; }
            set
            {
                base.ConnectionSpan = value;
                // Same rule as WorkMode: the Parent receives the span only for net number 8.
                if (Parent != null && NetNumber == 8) 
                    Parent.ConnectionSpan = value;
            }
        }

        /// <summary>
        /// Нужно ли конфигурировать устройство (не нужно для простых устройств)
        /// </summary>
        public new bool CanConfig
        {
            get { return base.CanConfig; }
            set
            {
                base.CanConfig = value;
                // The Parent is updated only under the same net number 8 condition.
                if (Parent != null && NetNumber == 8) 
                    Parent.CanConfig = value;
            }
        }

        /// <summary>
        /// Можно ли изменять основные настройки устройства
        /// </summary>
        public new bool CanChangeMainPreferences
        {
            get { return base.CanChangeMainPreferences; }
            set
            {
                // Unlike the neighbouring properties, this value is never copied to the Parent.
                base.CanChangeMainPreferences = value;
            }
        }

        /// <summary>
        /// Тип устройства
        /// </summary>
        public new byte DeviceType
        {
            get { return base.DeviceType; }
            set
            {
                base.DeviceType = value;
                // The type is written to the base and, for net number 8 with a Parent, to the
                // Parent; the type stored in SignatureSettings is not touched here.
                if (Parent != null && NetNumber == 8) 
                    Parent.DeviceType = value;
            }
        }

        /// <summary>
        /// Имя устройства в ПО
        /// </summary>
        public string Name
        {
            get { return nameField; }
            private set
            {
                nameField = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Как отображать звание устройства для пользователя
        /// </summary>
        public string Tip
        {
            get { return tipField; }
            private set
            {
                tipField = value;
                OnPropertyChanged(nameof(Tip));
            }
        }

        /// <summary>
        /// Размер файла прошивки
        /// </summary>
        public uint FwBlockSize
        {
            get { return fwBlockSizeField; }
            private set
            {
                fwBlockSizeField = value;
                OnPropertyChanged(nameof(FwBlockSize));
            }
        }

        /// <summary>
        /// Размер памяти под таблицы конфигурации
        /// </summary>
        public int MaxSettingsLenght
        {
            get { return maxSettingsLenghtField; }
            private set
            {
                maxSettingsLenghtField = value;
                OnPropertyChanged(nameof(MaxSettingsLenght));
            }
        }

        /// <summary>
        /// Хэш пароля
        /// </summary>
        public byte[] PasswordHash
        {
            get { return passwordHashField; }
            set
            {
                passwordHashField = value;
                OnPropertyChanged(nameof(PasswordHash));
            }
        }
        
        /// <summary>
        /// Основные настройки
        /// </summary>
        public List<MainPreference> MainPreferences
        {
            get { return mainPreferencesField; }
            set
            {
                mainPreferencesField = value;
                OnPropertyChanged(nameof(MainPreferences));
            }
        }

        /// <summary>
        /// Проводимые устройства. Для запросной платы и булевой очереди.
        /// </summary>
        public List<WireValues> Wires
        {
            get { return wiresField; }
            private set
            {
                wiresField = value;
                OnPropertyChanged(nameof(Wires));
            }
        }

        /// <summary>
        /// Информация об устройстве.
        /// </summary>
        public SignatureSection SignatureSettings
        {
            get { return signatureSettingsField; }
            set
            {
                signatureSettingsField = value;
                // TypeAndVerCaption is built from this section, so its change is raised as well,
                // and the identificator is rebuilt from the current Parent, serial and net number.
                OnPropertyChanged("SignatureSettings");
                OnPropertyChanged("TypeAndVerCaption");
                SetIdentificator();
            }
        }

        /// <summary>
        /// Строка с информацией для отображения пользователю в интерфейсе.
        /// </summary>
        public string TypeAndVerCaption
        {
            get
            {
                return $"{Tip} {SignatureSettings.HardwareVersion}.{SignatureSettings.BootloaderVersion}.{SignatureSettings.FirmwareVersion}.{SignatureSettings.BuildNum}";
            }
        }

        /// <summary>
        /// Возможности обвязки аналогового терминала.
        /// </summary>
        public DeviceCapability Capability { get; set; }

        /// <summary>
        /// Память устройства.
        /// </summary>
        public Dictionary<TransferFileType, DeviceMemoryFile> FilesInMemory;

        /// <summary>
        /// Конструктор для создания скаут-модема на основе возможностей configFile.
        /// </summary>
        /// <param name="capabilityDevice"></param>
        /// <param name="serialId"></param>
        /// <param name="netNumber"></param>
        public ScoutDevice(DeviceCapability capabilityDevice, string serialId, byte netNumber)
        {
            // Creates one MainPreference per preference type and one WireValues per wire
            // capability, so the lists start out matching the capability description in count and
            // order; a null capabilityDevice fails on first dereference.
            FilesInMemory = new Dictionary<TransferFileType, DeviceMemoryFile>();
            Capability = capabilityDevice;
            SerialId = serialId;
            NetNumber = netNumber;
            // Only firmware, hardware and device type come from the capability; bootloader version
            // and build number keep their defaults until set later.
            signatureSettingsField = new SignatureSection()
            {
                FirmwareVersion = capabilityDevice.FirmwareVersion,
                HardwareVersion = capabilityDevice.HardwareVersion,
                DeviceType = capabilityDevice.DeviceType
            };
            DeviceType = capabilityDevice.DeviceType;
            FwBlockSize = capabilityDevice.FwBlockSize;

            MainPreferences = new List<MainPreference>();
            foreach (MainPreferenceType mainPref in capabilityDevice.MainPreferences)
            {
                MainPreferences.Add(new MainPreference(mainPref));
            }

            Name = capabilityDevice.Name;
            Tip = capabilityDevice.Tip;
            MaxSettingsLenght = capabilityDevice.MaxSettingsLenght;

            wiresField = new List<WireValues>();
            foreach (WireCapabilities wireCap in capabilityDevice.Wires)
            {
                wiresField.Add(new WireValues(wireCap));
            }
        }

        /// <summary>
        /// Конструктор для внутрисетевого порта
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <param name="tip"></param>
        /// <param name="fwBlockSize"></param>
        /// <param name="id"></param>
        public ScoutDevice(byte type, string name, string tip, uint fwBlockSize, string id) :
            this(type, name, tip, fwBlockSize, id, null, 0)
        {
        }

        /// <summary>
        /// Конструктор по умолчанию. Нужен для сервера - он автоматически составляет из возможностей устройства настройки.
        /// </summary>
        public ScoutDevice(byte type, string name, string tip, uint fwBlockSize, string id, List<WireValues> wires, int maxSettingsLenght)
        {
            // MainPreferences is left null and Capability unset by this constructor; Wires takes
            // the passed list reference as is, which may be null.
            FilesInMemory = new Dictionary<TransferFileType, DeviceMemoryFile>();
            Name = name;
            Tip = tip;
            this.signatureSettingsField = new SignatureSection()
            {
                DeviceType = type
            };
            DeviceType = type;
            FwBlockSize = fwBlockSize;
            Wires = wires;
            SerialId = id;
            MaxSettingsLenght = maxSettingsLenght;
        }

        /// <summary>
        /// Клонирование объекта
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The clone gets its own wire and main preference lists and shares Capability; Parent
            // and FilesInMemory are not carried over.
            var newDevice = new ScoutDevice(this.SignatureSettings.DeviceType, this.Name, this.Tip, this.FwBlockSize, this.SerialId, null, this.MaxSettingsLenght)
                            {
                                SignatureSettings = new SignatureSection()
                                {
                                    FirmwareVersion = this.SignatureSettings.FirmwareVersion,
                                    BootloaderVersion = this.SignatureSettings.BootloaderVersion,
                                    BuildNum = this.SignatureSettings.BuildNum,
                                    DeviceType = this.SignatureSettings.DeviceType,
                                    HardwareVersion = this.SignatureSettings.HardwareVersion                                    
                                },
                                DeviceType = this.SignatureSettings.DeviceType,
                                Capability = this.Capability,
                            };
            // The new device's Wires starts null, so FillWiresValues creates a fresh list and
            // appends a new WireValues for each source wire.
            if (this.Wires != null)
                newDevice.FillWiresValues(this.Wires.Select<WireValues, Scout.MT600.Configuration.Wire>(b => b).ToList());
            // Each preference is appended as a new MainPreference with the same Type and Value.
            if (this.MainPreferences != null)
                newDevice.FillMainPreferences(this.MainPreferences);

            return newDevice;
        }
        /// <summary>
        /// Клонирование объекта с изменением данных.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="netNum"></param>
        /// <param name="hardware"></param>
        /// <param name="bootloader"></param>
        /// <param name="firmware"></param>
        /// <param name="build"></param>
        /// <returns></returns>
        public object Clone(string id, byte netNum, byte hardware, byte bootloader, byte firmware, byte build)
        {
            // The versions are written into the clone's own SignatureSection, so the source device
            // keeps its values; these member writes bypass the SignatureSettings setter and raise
            // no TypeAndVerCaption notification from this class.
            ScoutDevice newDevice = (ScoutDevice)Clone();
                        newDevice.SerialId = id;
                        newDevice.NetNumber = netNum;
                        newDevice.SignatureSettings.HardwareVersion = hardware;
                        newDevice.SignatureSettings.BootloaderVersion = bootloader;
                        newDevice.SignatureSettings.FirmwareVersion = firmware;
                        newDevice.SignatureSettings.BuildNum = build;     

            return newDevice;
        }

        /// <summary>
        /// Builds through the seven-argument constructor, so the wires list is shared by reference
        /// with the caller rather than copied, MainPreferences stays null and Capability is unset.
        /// </summary>
        public static ScoutDevice CreateScoutDevice(string id, byte netNum, byte hardware, byte bootloader, byte firmware, byte build,
            byte deviceType, string name, string tip, uint fwBlockSize, List<WireValues> wires, int maxSettingsLenght)
        {
            ScoutDevice newDevice = new ScoutDevice(deviceType, name, tip, fwBlockSize, id, wires, maxSettingsLenght);
            newDevice.NetNumber = netNum;
            // Versions are set on the section the constructor created, without going through the
            // SignatureSettings setter.
            newDevice.SignatureSettings.HardwareVersion = hardware;
            newDevice.SignatureSettings.BootloaderVersion = bootloader;
            newDevice.SignatureSettings.FirmwareVersion = firmware;
            newDevice.SignatureSettings.BuildNum = build;

            return newDevice;
        }

        /// <summary>
        /// Заполняет значения проводимых устройства по возможностям.
        /// </summary>
        /// <param name="wires"></param>
        public void FillWiresValues(List<Scout.MT600.Configuration.Wire> wires)
        {
            // Merges by index: existing entries are refilled in place and missing ones appended,
            // e.g. 1 current and 3 source wires give 1 refilled and 2 added, while 3 current and 2
            // source leave the third untouched.
            if (Wires == null)
                Wires = new List<WireValues>();
            for (int i = 0; i < wires.Count; i++)
            {
                if (i >= Wires.Count)
                    Wires.Add(new WireValues(wires[i]));
                else
                {
                    Wires[i].FillFromWire(wires[i]);
                }
            }
        }

        /// <summary>
        /// Same index-wise merge as FillWiresValues: entries past the source count are kept, and
        /// existing entries get both Type and Value overwritten.
        /// </summary>
        public void FillMainPreferences(List<MainPreference> mainPreferences)
        {
            if (MainPreferences == null)
                MainPreferences = new List<MainPreference>();
            for (int i = 0; i < mainPreferences.Count; i++)
            {
                if (i >= MainPreferences.Count)
                    MainPreferences.Add(new MainPreference(mainPreferences[i].Type) { Value = mainPreferences[i].Value });
                else
                {
                    MainPreferences[i].Type = mainPreferences[i].Type;
                    MainPreferences[i].Value = mainPreferences[i].Value;
                }
            }
        }


        /// <summary>
        /// Конфигурационная таблица для отправки на устройство.
        /// </summary>
        /// <returns></returns>
        public byte[] GetConfigTable()
        {
            // Builds the table from the current main preference values, shaped by the capability
            // description.
            return DeviceSettings.GetConfigTable(MainPreferences, Capability);
        }

        /// <summary>
        /// Конфигурационная таблица для отправки на устройство.
        /// </summary>
        /// <returns></returns>
        public byte[] GetWireConfigTable()
        {
            // Wires must be non-null here; each WireValues is passed on as a Wire.
            List<Scout.MT600.Configuration.Wire> wires = Wires.Select<WireValues, Scout.MT600.Configuration.Wire>(b => b).ToList();
            // With no Capability, both the parser version and the firmware version default to 1.
            return DeviceSettings.GetWireConfigTable(wires, (byte) (Capability?.ParserVersion ?? 1), (byte) (Capability?.FirmwareVersion ?? 1), Capability);
        }

        /// <summary>
        /// Параметры проводимого устройства для отправки.
        /// </summary>
        /// <param name="wire"></param>
        /// <returns></returns>
        public byte[] GetWireConfigTable(Scout.MT600.Configuration.Wire wire)
        {
            Scout.MT600.Configuration.Wire w1 = wire;
            // Encodes a single wire, using firmware version 1 when there is no Capability.
            return DeviceSettings.GetOneWireParameters(w1, (byte) (Capability?.FirmwareVersion ?? 1), Capability);
        }

        protected override void SetIdentificator()
        {
            // A child device takes the Parent's serial and protocol but keeps its own net number,
            // e.g. Parent serial "A" with own net number 10 gives ("A", 10); an empty Parent
            // serial falls back to this device's serial.
            if (Parent != null)
            {
                var serial = string.IsNullOrEmpty(Parent.SerialId) ? SerialId : Parent.SerialId;
                Identificator = new UniqueTerminalId()
                {
                    SerialId = serial,
                    NetNumber = NetNumber,
                    ProtocolId = Parent.ProtocolCode

                };
            }
            else
            {
                 // Without a Parent, a null serial becomes an empty string and the device's own
                 // protocol code is used.
                 var serial = SerialId ?? "";
                Identificator = new UniqueTerminalId()
                {
                    SerialId = serial,
                    NetNumber = NetNumber,
                    ProtocolId = ProtocolCode

                };
            }
        }

        public override string ToString()
        {
            // Trim removes leading or trailing whitespace, such as the space left at the start
            // when Tip is empty.
            return $"{TypeAndVerCaption}\nSerial Num.: {Identificator.SerialId}\nNetwork Num.: {Identificator.NetNumber}".Trim();
        }

        /// <summary>
        /// Соберает таблицу калибровок
        /// </summary>
        /// <returns></returns>
        public CalibrationTable GetCalibrationTableFromWires()
        {
            CalibrationTable table = new CalibrationTable();
            // Walks every sensor of every wire; the loop indices become the port and sensor
            // numbers written into each table.
            for (int p = 0; p < Wires.Count; p++)
            {
                for (int s = 0; s < Wires[p].Sensors.Count; s++)
                {
                    // Sensors whose data type has no calibration, or that have no table yet,
                    // contribute nothing.
                    if (!CalibrationDataTypeCheck.HaveCalibrationTable(Wires[p].Sensors[s].DataType) ||
                        Wires[p].Sensors[s].SensorCalibrationTable == null)
                        continue;
                    // The same table object the sensor holds is stamped with its position and
                    // added, so the result shares objects with the sensors; e.g. the first sensor
                    // of the second wire gets Port 1, Sensor 0.
                    Wires[p].Sensors[s].SensorCalibrationTable.Port = (byte)p;
                    Wires[p].Sensors[s].SensorCalibrationTable.Sensor = (byte)s;
                    table.PortItems.Add(Wires[p].Sensors[s].SensorCalibrationTable);
                }
            }
            return table;
        }

        /// <summary>
        /// Считывает данные
        /// </summary>
        /// <param name="data"></param>
        public void ReadCalibrationTable(byte[] data)
        {
            // A null buffer leaves the table empty, so every sensor's calibration table ends up
            // null.
            CalibrationTable table = new CalibrationTable();
            if (data != null)
                table.ReadFromStream(data);

            for (int p = 0; p < Wires.Count; p++)
            {
                var wire = Wires[p];
                for (int s = 0; s < wire.Sensors.Count; s++)
                {
                    int number = s;
                    int number1 = p;
                    // Each sensor takes the first item whose port and sensor match its own
                    // indices, or null when none matches, so existing tables are always replaced.
                    wire.Sensors[s].SensorCalibrationTable =
                        table.PortItems.FirstOrDefault(x => x.Sensor == number && x.Port == number1);
                }
            }
        }

        /// <summary>
        /// Отправляет в интерфейс информацию о полученном файле.
        /// </summary>
        /// <param name="fileType"></param>
        /// <param name="offset"></param>
        /// <param name="dump"></param>
        public void GetFileTransferData(TransferFileType fileType, uint offset, byte[] dump)
        {
            // Chunks accumulate per file type in one DeviceMemoryFile, created on the first chunk
            // for that type.
            DeviceMemoryFile file = FilesInMemory.ContainsKey(fileType) ? FilesInMemory[fileType] : new DeviceMemoryFile() { FileType = fileType };
            file.AddFileInfo(offset, dump);
            FilesInMemory[fileType] = file;
            // Chunks with data are stored without notifying; a null or empty dump raises the
            // FilesInMemory change.
            if (dump == null || dump.Length == 0)
            {
                OnPropertyChanged("FilesInMemory");
            }
        }

        /// <summary>
        /// Считывает таблицу калибровок из потока
        /// </summary>
        /// <param name="br"></param>
        public void ReadCalibrationTable(System.IO.BinaryReader br)
        {
            // Parses the table from the reader, then assigns it to the sensors by port and sensor
            // index.
            var calibrationTable = GetCalibrationTableFromStream(br);
            SetCalibrationTableToDevice(calibrationTable);
        }

        /// <summary>
        /// Устанавливает таблицу калибровок в устройство
        /// </summary>
        /// <param name="calibrationTable"></param>
        public void SetCalibrationTableToDevice(CalibrationTable calibrationTable)
        {
            // Matching is the same as in ReadCalibrationTable(byte[]): sensors without a matching
            // item get null.
            for (int p = 0; p < Wires.Count; p++)
            {
                var wire = Wires[p];
                for (int s = 0; s < wire.Sensors.Count; s++)
                {
                    int number = s;
                    int number1 = p;
                    wire.Sensors[s].SensorCalibrationTable =
                        calibrationTable.PortItems.FirstOrDefault(x => x.Sensor == number && x.Port == number1);
                }
            }
        }

        /// <summary>
        /// Получает таблицу калибровок из потока
        /// </summary>
        /// <param name="br"></param>
        /// <returns></returns>
        public CalibrationTable GetCalibrationTableFromStream(System.IO.BinaryReader br)
        {
            var calibrationTable = new CalibrationTable();
            // The reader is consumed from its current position.
            calibrationTable.ReadFromStream(br);
            return calibrationTable;
        }
    }


    /// <summary>
    /// Список абонентов
    /// </summary>
    public class ScoutDeviceList : System.Collections.ObjectModel.ObservableCollection<ScoutDevice>
    {
        /// <summary>
        /// Определяет, содержит ли массив устройства, удовлетворяющие условиям, определенным в предикате.
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        public bool Exists(Predicate<ScoutDevice> match)
        {
            // Because FirstOrDefault returns null for no match, a null element that satisfies the
            // predicate is reported as not existing.
            return this.FirstOrDefault((device) => match(device)) != null;
        }

        /// <summary>
        /// Возвращает первое устройство, удовлетворяющее условиям, определенным в предикате.
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        public ScoutDevice Find(Predicate<ScoutDevice> match)
        {
            // Returns null when no device matches.
            return this.FirstOrDefault((device) => match(device));
        }
    }
}
