using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using NLua;
using Scout.Common.Enums;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using ScoutConfig.Terminal;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Transport;
using FileInfo = Scout.MT600.Packs.FileInfo;

namespace ScoutConfig.StandManagerPanel
{
    /// <summary>
    /// Класс для работы с Lua 
    /// </summary>
    public partial class LuaAdapter
    {
        public bool LuaSetCanPortSpeed(int port, int speed)
        {
            DispatchState();

            ScoutDevice device = GetCurrentDevice() as ScoutDevice;
            if (device == null)
            {
                PrintErrorToLog("Не удалось найти устройство!");
                return false;
            }
            WireValues wireValue = device.Wires[port];
            if (wireValue.SupportedProtocols.Exists(x => x.ProtocolType == Protocols.J1939) == false)
            {
                PrintErrorToLog("Данный порт не поддерживает протокол: J1939!");
                return false;
            }
            DispatcherInvoke(() =>
                {
                    ProtocolCapabilities capabilities = wireValue.SupportedProtocols.Find(x => x.ProtocolType == Protocols.J1939);
                    wireValue.Protocol = Protocols.J1939;
                    wireValue.ProtocolParameters[0].Value = speed;
                    wireValue.ProtocolParameters[1].Value = 1;
                    // The old sensor list is replaced by one sensor for each data type the J1939
                    // capability lists.
                    wireValue.Sensors.Clear();
                    foreach (SensorCapability supportedSensor in capabilities.SupportedSensors)
                    {
                        wireValue.Sensors.Add(new Sensor(capabilities.SupportedSensors, supportedSensor.DataType));
                    }
                });
            // Logging is turned off only while the wire table is sent, then turned back on before
            // the result is returned.
            _isLogOutput = false;
            bool isResult = UpdateWireConfig(device.GetWireConfigTable());
            _isLogOutput = true;
            return isResult;
        }

        public bool LuaAddOmnicommSensors(int port, int sensorQuantity, int startLlsSensorNumber)
        {
            DispatchState();

            ScoutDevice device = GetCurrentDevice() as ScoutDevice;
            if (device == null)
            {
                PrintErrorToLog("Не удалось найти устройство!");
                return false;
            }
            WireValues wireValue = device.Wires[port];
            if (wireValue.SupportedProtocols.Exists(x => x.ProtocolType == Protocols.Omnicomm) == false)
            {
                PrintErrorToLog("Данный порт не поддерживает протокол: Omnicomm!");
                return false;
            }
            DispatcherInvoke(() =>
            {
                ProtocolCapabilities capabilities = wireValue.SupportedProtocols.Find(x => x.ProtocolType == Protocols.Omnicomm);
                wireValue.Protocol = Protocols.Omnicomm;
                wireValue.ProtocolParameters[0].Value = true;
                wireValue.Sensors.Clear();
                // Sensors are numbered in sequence from startLlsSensorNumber. For example, a
                // quantity of 3 starting at 5 gives numbers 5, 6 and 7. A quantity of zero or less
                // leaves the port with no sensors.
                for (int i = 0; i < sensorQuantity; i++)
                {
                    Sensor sensor = new Sensor(capabilities.SupportedSensors, capabilities.SupportedSensors[0].DataType);
                    sensor.Parameters[0].Value = startLlsSensorNumber + i;
                    wireValue.Sensors.Add(sensor);
                }
            });
            _isLogOutput = false;
            bool isResult = UpdateWireConfig(device.GetWireConfigTable());
            _isLogOutput = true;
            return isResult;
        }

        public bool LuaPrintFindSensorValues(int port)
        {
            bool isResult = false;
            DispatchState();

            ScoutDevice device = GetCurrentDevice() as ScoutDevice;
            if (device == null)
            {
                PrintErrorToLog("Не удалось найти устройство!");
                return false;
            }
            WireValues wireValue = device.Wires[port];

            // isResult is set inside the delegate and read after it. This relies on
            // DispatcherInvoke running the delegate to completion before returning.
            DispatcherInvoke(() =>
            {
                if (wireValue.Protocol == Protocols.Omnicomm)
                {
                    foreach (Sensor sensor in wireValue.Sensors)
                    {
                        // _lastPacks is shared, so every read of it here is made under the lock.
                        lock (_lastPacks)
                        {
                            // A sensor is matched by net number, port and sensor number. The last
                            // matching entry in _lastPacks is taken.
                            DataPack dataPack = _lastPacks.LastOrDefault(x => x.NetNumber == _netNumber && x.NetPort == port && x.SensorNumber == sensor.Number);
                            object sensorNumber = sensor.Parameters[0].Value;
                            if (dataPack == null)
                            {
                                PrintErrorToLog(string.Format("С датчика №{0} данных не получено!", sensorNumber));
                                continue;
                            }
                            Print(Color.Green, string.Format("С датчика №{0} поступают данные!", sensorNumber));
                            // One reporting sensor is enough for a true result. Silent sensors are
                            // only logged.
                            isResult = true;
                        }
                    }
                    // Returning here keeps Omnicomm sensors out of the data-type check below.
                    return;
                }

                foreach (Sensor sensor in wireValue.Sensors)
                {
                    lock (_lastPacks)
                    {
                        DataPack dataPack = _lastPacks.LastOrDefault(x => x.NetNumber == _netNumber && x.NetPort == port && x.SensorNumber == sensor.Number);
                        if (dataPack == null)
                        {
                            PrintErrorToLog(string.Format("Пакеты типа данных: {0} отсутствуют",
                                new DataTypesWithCaption(sensor.DataType).Caption));
                            continue;
                        }
                        // A pack of a different data type on the same sensor counts as no data for
                        // that sensor.
                        if (dataPack.DataType != sensor.DataType)
                        {
                            PrintErrorToLog(string.Format("Датчик настроен на тип данных:{0} А приходят пакеты типа данных: {1}",
                                new DataTypesWithCaption(sensor.DataType).Caption, 
                                new DataTypesWithCaption((DataType)dataPack.DataType).Caption));
                            continue;
                        }
                        Print(Color.Green, string.Format("Пакеты типа данных: {0} обнаружены", new DataTypesWithCaption(sensor.DataType).Caption));
                        isResult = true;
                    }
                }
            });
            return isResult;
        }
        /// <summary>
        /// Установить порт в дефолтное состояние 
        /// </summary>
        /// <param name="port">номер физического порта</param>
        /// <returns>Успех?</returns>
        public bool LuaSetPortDefaultPreferences(int port) 
        {
            DispatchState();

            ScoutDevice device = GetCurrentDevice() as ScoutDevice;
            if (device == null)
            {
                PrintErrorToLog("Не удалось найти устройство!");
                return false;
            }
            WireValues wireValue = device.Wires[port];

            DispatcherInvoke(() =>
            {
                if (wireValue.Protocol == Protocols.Omnicomm) //Omnicomm
                {
                    // Only Omnicomm sensors that have at least one pack in _lastPacks are kept.
                    // Sensors that never reported are dropped when the list is rebuilt.
                    List<int> sensorsNumbersOld = new List<int>();
                    foreach (Sensor sensor in wireValue.Sensors)
                    {
                        lock (_lastPacks)
                        {
                            DataPack dataPack = _lastPacks.LastOrDefault(x => x.NetNumber == _netNumber && x.NetPort == port && x.SensorNumber == sensor.Number);
                            object sensorNumber = sensor.Parameters[0].Value;
                            if (dataPack != null)
                            {
                                // Unboxing to int requires the stored parameter to be an int.
                                // LuaAddOmnicommSensors stores it that way.
                                sensorsNumbersOld.Add((int)sensorNumber);
                            }
                        }
                    }
                    ProtocolCapabilities capabilities = wireValue.SupportedProtocols.Find(x => x.ProtocolType == Protocols.Omnicomm);
                    wireValue.ProtocolParameters[0].Value = true;
                    wireValue.Sensors.Clear();
                    for (int i = 0; i < sensorsNumbersOld.Count; i++)
                    {
                        // Rebuilt sensors use the first supported sensor type and keep their
                        // previous numbers.
                        Sensor sensor = new Sensor(capabilities.SupportedSensors, capabilities.SupportedSensors[0].DataType);
                        sensor.Parameters[0].Value = sensorsNumbersOld[i];
                        wireValue.Sensors.Add(sensor);
                    }
                }
                else
                {
                    List<DataType> sensorsOld = new List<DataType>();
                    foreach (Sensor sensor in wireValue.Sensors)
                    {
                        lock (_lastPacks)
                        {
                            DataPack dataPack = _lastPacks.LastOrDefault(x => x.NetNumber == _netNumber && x.NetPort == port && x.SensorNumber == sensor.Number);
                            if (dataPack == null)
                            {
                                continue;
                            }
                            if (sensorsOld.Contains((DataType)dataPack.DataType) == false)
                            {
                                sensorsOld.Add((DataType)dataPack.DataType);
                            }
                        }
                    }
                    ProtocolCapabilities capabilities = wireValue.SupportedProtocols.Find(x => x.ProtocolType == wireValue.Protocol);
                    wireValue.Sensors.Clear();
                    foreach (DataType dataType in sensorsOld)
                    {
                        wireValue.Sensors.Add(new Sensor(capabilities.SupportedSensors, dataType));
                    }
                }

            });
            return UpdateWireConfig(device.GetWireConfigTable());
        }

        public bool LuaCheckTerminalIsConnected()
        {
            DispatchState();

            // Pending tasks are cleared before each request, so EnterTask waits for the answer to
            // this request rather than an earlier one.
            _lastTasks.Clear();
            // Over a local connection the terminal is asked for its node information (its address)
            // and the reply decides the result. Other transports judge only from the device's work
            // mode.
            if (_configTransport is LocalConnect)
            {
                (_configTransport as LocalConnect).SendConfiguration(ConfigurationTasksType.GetNodeInfo, TerminalId, new byte[]{});
                return EnterTask(ConfigurationTasksType.GetNodeInfo);
            }
            DeviceInformation information = GetCurrentDevice();
            if (information != null)
            {
                switch (information.WorkMode)
                {
                    // Off and WaitingConnection count as not connected. A mode not listed here, or
                    // no device at all, also gives false.
                    case VirtualWorkMode.Off:
                    case VirtualWorkMode.WaitingConnection:
                        return false;
                    case VirtualWorkMode.Command:
                    case VirtualWorkMode.Work:
                    case VirtualWorkMode.Slave:
                    case VirtualWorkMode.Calibration:
                    case VirtualWorkMode.Connected:
                        return true;
                }
            }
            return false;
        }

        public string LuaGetTerminalVersion() 
        {
            DispatchState();

            _lastTasks.Clear();
            // Over a local connection the node information (address and version) is asked first,
            // then states and version where the protocol has such requests. The version text comes
            // from _lastNodePack, not from these calls' results.
            if (_configTransport is LocalConnect)
            {
                (_configTransport as LocalConnect).SendConfiguration(ConfigurationTasksType.GetNodeInfo, TerminalId, new byte[] { });
                if (EnterTask(ConfigurationTasksType.GetNodeInfo) == false)
                {
                    return "";
                }
                // This protocol has no stand state and version request packs; the node information above brings the NodePack.
#if OTHER_VERSION
                _lastTasks.Clear();
                (_configTransport as LocalConnect).SendCommand(TerminalId, (ushort)PackType.StandStatesRequestPack);
                EnterTask(ConfigurationTasksType.TerminalCommand);
                _lastTasks.Clear();
                (_configTransport as LocalConnect).SendCommand(TerminalId, (ushort)PackType.StandVersionRequestPack);
                EnterTask(ConfigurationTasksType.TerminalCommand);
#endif
            }
            else
            {
                DeviceInformation info = GetCurrentDevice();
                if (info == null)
                {
                    return "";
                }
                ScoutDevice scoutInfo = info as ScoutDevice;
                if (scoutInfo == null)
                {
                    return "";
                }
                // The format is device type followed by hardware.bootloader.firmware.build. Every
                // failure path returns an empty string.
                return string.Format("{0} {1}.{2}.{3}.{4}", scoutInfo.SignatureSettings.DeviceType,
                                                             scoutInfo.SignatureSettings.HardwareVersion,
                                                             scoutInfo.SignatureSettings.BootloaderVersion,
                                                             scoutInfo.SignatureSettings.FirmwareVersion,
                                                             scoutInfo.SignatureSettings.BuildNum);
            }
            if (_lastNodePack != null)
            {
                return string.Format("{0} {1}.{2}.{3}.{4}", _lastNodePack.DeviceType,
                                                            _lastNodePack.HardwareVersion,
                                                            _lastNodePack.BootloaderVersion,
                                                            _lastNodePack.FirmwareVersion,
                                                            _lastNodePack.BuildNumber);
            }
            return "";
        }

        private bool GetTerminalId()
        {
            _lastTasks.Clear();
            if (_configTransport is LocalConnect)
            {
                _lastTasks.Clear();
                (_configTransport as LocalConnect).SendConfiguration(ConfigurationTasksType.SetId, TerminalId, new byte[] { });
                return EnterTask(ConfigurationTasksType.SetId);
            }
            // Transports other than a local connection report success without sending a request.
            return true;
        }

        public bool LuaClearMemory(byte memoryType, string password)
        {
            DispatchState();

            ScoutDevice device = GetCurrentDevice() as ScoutDevice;
            if (device == null)
            {
                return false;
            }
            uint serialNumber;
            // The password hash is built from the serial number, so a serial that does not parse
            // as uint stops the call before anything is sent.
            if (uint.TryParse(device.SerialId, out serialNumber) == false)
            {
                Print(Color.Red, "Некорректный серийный номер: " + device.SerialId);
                return false;
            }
            byte[] passwordHash = CryptoHelper.CreateDevicePasswordHash(password, serialNumber);

            MemoryClearPack memoryPack = PacksFactory.Instance.CreatePack(PackType.MemoryClear) as MemoryClearPack;
            if (memoryPack == null)
            {
                return false;
            }
            memoryPack.IsClearPack = false;
            memoryPack.ClearType = (MemoryClearPack.MemoryClearType)memoryType;
            memoryPack.PasswordHash = passwordHash;

            List<byte> bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes((ushort)memoryPack.Type));
            bytes.AddRange(memoryPack.GetDataBytes());
            _lastTasks.Clear();
            // The pack type travels as its own argument, and the payload is only the data bytes.
            _configTransport.SendCommand(TerminalId, (ushort)memoryPack.Type, memoryPack.GetDataBytes().ToArray());
            return EnterTask(ConfigurationTasksType.SendCommand,
                             "Не удалось очистить память (" + memoryPack.ClearType.ToLozalizationString() + ")",
                             "Успешено выполнена задача очистки !(" + memoryPack.ClearType.ToLozalizationString() + ")");
        }

        /// <summary>
        /// Установить значение порта
        /// </summary>
        /// <param name="netPort">номер порта в сети</param>
        /// <param name="sensorNumber">номер датчика</param>
        /// <param name="value">значение</param>
        public bool LuaSetDiscretePortValue(byte netPort, byte sensorNumber, bool value)
        {
            DispatchState();

            StateBytePack stateBytePack = PacksFactory.Instance.CreatePack(PackType.DST) as StateBytePack;
            if (stateBytePack == null)
            {
                return false;
            }
            stateBytePack.DateTime = DateTime.Now;
            stateBytePack.IsClearPack = false;
            stateBytePack.IsSourceData = false;
            stateBytePack.NetPort = netPort;
            stateBytePack.SensorNumber = sensorNumber;
            stateBytePack.NetNumber = _netNumber;
            // true is sent as state 1 and false as state 0.
            stateBytePack.State = (byte)(value ? 1 : 0);

            List<byte> bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes((ushort)stateBytePack.Type));
            bytes.AddRange(stateBytePack.GetDataBytes());
            _lastTasks.Clear();
            _configTransport.SendCommand(TerminalId, (ushort)stateBytePack.Type, stateBytePack.GetDataBytes().ToArray());
            return EnterTask(ConfigurationTasksType.SendCommand, "Не удалось установить значение выхода", "Значение выхода установлено!");
        }

        public bool LuaSetPortValue(byte netPort, byte sensorNumber, string type, string value)
        {
            DispatchState();

            // The type name is upper-cased first, so scripts may write it in any case.
            DataTypesWithCaption dataTypeWithCaption = DataTypesWithCaption.GetDataTypeByShortUniqueName(type.ToUpper());
            if (dataTypeWithCaption == null)
            {
                PrintErrorToLog("Не удалось определить тип пакета!");
                return false;
            }
            DataPack pack = _factory.CreatePack((PackType)dataTypeWithCaption.DataType) as DataPack;
            if (pack == null)
            {
                return false;
            }
            // The value is parsed with the type of the pack's State field. Text that does not
            // parse, or is out of range for that type, throws here, and this method does not catch
            // it. Pack types not listed here are sent without a value set.
            if (pack is StateBytePack)
            {
                (pack as StateBytePack).State = byte.Parse(value);
            }
            if (pack is StateIntPack)
            {
                (pack as StateIntPack).State = int.Parse(value);
            }
            if (pack is StateSBytePack)
            {
                (pack as StateSBytePack).State = sbyte.Parse(value);
            }
            if (pack is StateUIntPack)
            {
                (pack as StateUIntPack).State = uint.Parse(value);
            }
            if (pack is StateUShortPack)
            {
                (pack as StateUShortPack).State = ushort.Parse(value);
            }
            if (pack is RetransmitPack)
            {
                (pack as RetransmitPack).Data = Encoding.GetEncoding(1251).GetBytes(value);
            }
            // float.Parse uses the current culture, so the decimal separator follows the machine's
            // settings.
            if (pack is StateFloatPack)
            {
                (pack as StateFloatPack).State = float.Parse(value);
            }


            // Time stamps use local time, as in LuaSetDiscretePortValue.
            pack.DateTime = DateTime.Now;
            pack.IsClearPack = false;
            pack.IsSourceData = false;
            pack.NetPort = netPort;
            pack.SensorNumber = sensorNumber;
            pack.NetNumber = _netNumber;

            List<byte> bytes = new List<byte>();
            bytes.AddRange(BitConverter.GetBytes((ushort)pack.Type));
            bytes.AddRange(pack.GetDataBytes());
            _lastTasks.Clear();
            _configTransport.SendCommand(TerminalId, (ushort) pack.Type, pack.GetDataBytes().ToArray());
            return EnterTask(ConfigurationTasksType.SendCommand, "Не удалось установить значение выхода", "Значение выхода установлено!");
        }

        /// <summary>
        /// Sends fixed settings: two beeps on port 6. Errors are only logged, and the caller gets
        /// no result.
        /// </summary>
        public void LuaBeepOn()
        {
            try
            {
                BeepPack pack = (BeepPack) _factory.CreatePack(PackType.Beep);
                pack.BeepLength = 2000;
                pack.BeepsNumber = 2;
                pack.PauseLength = 1000;
                pack.Port = 6;

                _lastTasks.Clear();
                _configTransport.SendCommand(TerminalId, (ushort)pack.Type, pack.GetDataBytes().ToArray());
                EnterTask(ConfigurationTasksType.SendCommand, "Команда подачи звукового сигнала на зумер не отправлена!",
                          "Команда подачи звукового сигнала на зумер отправлена");
            }
            catch (Exception e)
            {
                PrintErrorToLog(e);
            }
        }

        public void LuaBeepOnPort(int beepLength, byte beepNumber, int pauseLength, int port)
        {
            try
            {
                BeepPack pack = (BeepPack)_factory.CreatePack(PackType.Beep);
                // The casts are unchecked by default, so values outside the target range wrap. For
                // example, a beepLength of 70000 becomes 4464.
                pack.BeepLength = (ushort)beepLength;
                pack.BeepsNumber = beepNumber;
                pack.PauseLength = (ushort)pauseLength;
                pack.Port = (byte)port;

                _lastTasks.Clear();
                _configTransport.SendCommand(TerminalId, (ushort)pack.Type, pack.GetDataBytes().ToArray());
                EnterTask(ConfigurationTasksType.SendCommand, "Команда подачи звукового сигнала на зумер не отправлена!",
                          "Команда подачи звукового сигнала на зумер отправлена");
            }
            catch (Exception e)
            {
                PrintErrorToLog(e);
            }
        }
        /// <summary>
        /// Unlike the port setters, the net number comes from the caller rather than _netNumber.
        /// </summary>
        public void LuaSendSms(byte netPort, byte netNumber, byte sensorNumber, string phoneNumber, string text)
        {
            try
            {
                SmsPack pack = (SmsPack) _factory.CreatePack(PackType.Sms);
                pack.IsClearPack = false;
                pack.IsSourceData = false;
                pack.NetPort = netPort;
                pack.NetNumber = netNumber;
                pack.SensorNumber = sensorNumber;
                pack.PhoneNumber = phoneNumber;
                pack.Text = text;
                pack.Status = SmsPack.SmsStatus.ReadyToSend;
                pack.SendDate = DateTime.Now;
                _lastTasks.Clear();
                _configTransport.SendCommand(TerminalId, (ushort)pack.Type, pack.GetDataBytes().ToArray());
                EnterTask(ConfigurationTasksType.SendCommand, "Смс не отправлена", "Смс отправлена");
            }
            catch (Exception e)
            {
                PrintErrorToLog(e);
            }
        }
        public void LuaFileListRequest()
        {
            try
            {
                FileListRequestPack pack = new FileListRequestPack();
                pack.Type = PackType.FileListRequestPack;
                pack.Begin = new DateTime(2017, 11, 1);
                pack.End = new DateTime(2017, 11, 30);
                // Camera mask 1 selects only the first camera.
                pack.CameraNumbers = (CameraNumber)1;
                // This FileTypeMask has no "all" value (the pack sends one file type); the "photo" function asks for images.
#if OTHER_VERSION
                pack.FileType = FileTypeMask.All;
#else
                pack.FileType = FileTypeMask.Image;
#endif

                _lastTasks.Clear();
                _configTransport.SendCommand(TerminalId, (ushort)pack.Type, pack.GetDataBytes().ToArray());
                EnterTask(ConfigurationTasksType.SendCommand, "Команда на создание списка файлов не отправлена!",
                          "Команда на создание списка файлов отправлена");
            }
            catch (Exception e)
            {
                PrintErrorToLog(e);
            }
        }
        public byte[] LuaGetSnapshot(int camNumber)
        {
            // Cleared first so that a completed file of the same name from an earlier snapshot is
            // not returned instead of the new one.
            _lastFileByNamePacks.Clear();
            try
            {
                // Cameras are numbered 1 to 4 for scripts, but the pack takes one bit per camera.
                // So 1 and 2 pass through unchanged, 3 becomes 4 and 4 becomes 8. Any other number
                // is refused before a request is sent.
                if (camNumber < 1 || camNumber > 4)
                {
                    PrintErrorToLog("Номер камеры должен быть от 1 до 4 включительно");
                    return new byte[] { };
                }
                byte camByte = (byte)camNumber;
                if (camNumber == 3)
                {
                    camByte = 4;
                }
                else if (camNumber == 4)
                {
                    camByte = 8;
                }
                // Reset before the request, so that a file list left over from an earlier call is
                // not taken as the answer to this one.
                _lastFileInfoPack = null;

                SnapshotPack pack = new SnapshotPack();
                pack.Type = PackType.CreateSnapshot;
                pack.CamMask = camByte;
                pack.ImageResolution = 0;
                pack.CompressionRatio = 80;

                _lastTasks.Clear();
                _configTransport.SendCommand(TerminalId, (ushort)pack.Type, pack.GetDataBytes().ToArray());
                EnterTask(ConfigurationTasksType.SendCommand,"Команда GetSnapshot не отправлена!",
                          "Команда GetSnapshot отправлена");
                // The poll allows 1200 steps of 100 ms, about 120 seconds, for a file list that
                // names a snapshot.
                int count = 1200;
                string fileName = string.Empty;
                do
                {
                    Thread.Sleep(100);
                    count--;
                    if (_lastFileInfoPack != null)
                    {
                        foreach (FileInfo item in _lastFileInfoPack.FileInfo)
                        {
                            // Only the first entry recorded on request (the snapshot) is used.
                            // Other entries in the same list are ignored.
                            if (item.RecordReason == RecordReason.OnRequest)
                            {
                                fileName = item.FileName;
                                break;
                            }
                        }
                    }
                } while (count != 0 && string.IsNullOrEmpty(fileName));

                // On timeout the caller gets an empty array, not null. Every failure path in this
                // method does the same.
                if (_lastFileInfoPack == null || string.IsNullOrEmpty(fileName)) 
                {
                    PrintErrorToLog("Не дождались пакета FileInfoPack от терминала");
                    return new byte[] { };
                }

                FileByNamePack filePack = new FileByNamePack();
                filePack.FileName = fileName;
                filePack.IsRequest = true;

                _lastTasks.Clear();
                // Bit 15 of the type word marks the request, as GetFile marks a FileTransferPack one.
                _configTransport.SendCommand(TerminalId, (ushort)((ushort)PackType.FileByNameRequestPack | 0x8000), filePack.GetDataBytes().ToArray());
                EnterTask(ConfigurationTasksType.SendCommand, "Команда GetFileByNamePack не отправлена!",
                          "Команда GetFileByNamePack отправлена", 400000);

                // The transfer wait allows 4000 steps of 100 ms, about 400 seconds, for the whole
                // file.
                count = 4000;
                FileByNamePack pack2;
                do
                {
                    Thread.Sleep(100);
                    count--;
                    // TryGetValue sets pack2 to null when the name is absent. A file that has only
                    // partly arrived keeps the loop waiting.
                    if (_lastFileByNamePacks.TryGetValue(fileName, out pack2))
                    {
                        if (pack2.IsCompleteFile)
                        {
                            break;
                        }
                    }
                }
                while (count != 0);
                // Only a file flagged complete is returned. A partial transfer at timeout yields
                // an empty array.
                if (pack2 != null && pack2.IsCompleteFile)
                {
                    return pack2.Data;
                }
            }
            catch (Exception e)
            {
                PrintErrorToLog(e);
            }
            return new byte[] { };
        }

        public void LuaCreateSnapshot()
        {
            try
            {
                SnapshotPack pack = new SnapshotPack();
                pack.Type = PackType.CreateSnapshot;
                // 0x0F sets all four camera bits (1, 2, 4 and 8), so every camera is asked for a
                // snapshot. Nothing waits here for the resulting files.
                pack.CamMask = 0x0F;
                pack.ImageResolution = 0;
                pack.CompressionRatio = 80;

                _lastTasks.Clear();
                _configTransport.SendCommand(TerminalId, (ushort)pack.Type, pack.GetDataBytes().ToArray());
                EnterTask(ConfigurationTasksType.SendCommand, "Команда CreateSnapshot не отправлена!",
                          "Команда CreateSnapshot отправлена");
            }
            catch (Exception e)
            {
                PrintErrorToLog(e);
            }
        }
    }
}
