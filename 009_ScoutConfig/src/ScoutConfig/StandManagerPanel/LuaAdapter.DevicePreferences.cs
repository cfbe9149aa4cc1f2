/*
 * Exposes the current terminal's configuration to Lua scripts and sends it commands. Profile bytes
 * come from SharedStaticClass.WriteProfile: they are either hashed into a CRC table or collected
 * as snapshots while LuaGetDifferentDevicePreferences steps the device's wires through protocols,
 * sensors and parameter values. GetDevicePreferenceTable gives the matching per-port text form.
 * Command methods build a pack, clear _lastTasks, send it through _configTransport and return what
 * EnterTask reports. The terminal-list and memory-dump calls poll a flag or field in short sleeps,
 * up to a fixed count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using Microsoft.Win32;

using NLua;

using Scout.Common.Enums;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.Enums;

using ScoutConfig.Common;
using ScoutConfig.ConnectClasses;
using ScoutConfig.PetrolX;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Transport;
using DeviceInformation = ScoutConfig.Terminal.DeviceInformation;

namespace ScoutConfig.StandManagerPanel
{
    public partial class LuaAdapter
    {
        /// <summary>
        /// Builds the Lua CRC table from the current device's profile as serialized by
        /// SharedStaticClass.WriteProfile, so the result changes whenever any stored setting
        /// changes.
        /// </summary>
        public LuaTable LuaGetDeviceCrc()
        {
            // A missing or non-Scout device still yields a table, computed over zero bytes, rather
            // than null.
            if (!(GetCurrentDevice() is ScoutDevice))
            {
                return LuaGetCrcTableFromBytes(new byte[0]);
            }

            byte[] data;
            using (var stream = new MemoryStream())
            {
                using (var bw = new BinaryWriter(stream))
                {
                    SharedStaticClass.WriteProfile(bw, (ScoutDevice)GetCurrentDevice());
                    bw.Close();
                }
                // MemoryStream.ToArray still works after the writer has closed the stream, so the
                // bytes are taken after Close has flushed everything the writer buffered.
                data = stream.ToArray();
                stream.Close();
            }

            return LuaGetCrcTableFromBytes(data);
        }
        
        /// <summary>
        /// Produces one profile snapshot and one text table for each configuration it steps the
        /// device through, and stores them in the Lua global table GetDifferentDevicePreferences.
        /// The device's wires are rewritten in place, so after the call the device keeps the last
        /// configuration tried.
        /// </summary>
        public LuaTable LuaGetDifferentDevicePreferences()
        {
            DispatcherInvoke(() =>
            {
                // The table is recreated with empty defaults first, so the no-device path returns
                // HasValue false and no snapshots from an earlier call.
                Lua.NewTable("GetDifferentDevicePreferences");
                Lua["GetDifferentDevicePreferences.HasValue"] = false;
                Lua["GetDifferentDevicePreferences.PreferencesCount"] = 0;
                Lua["GetDifferentDevicePreferences.Preferences"] = null;
                Lua["GetDifferentDevicePreferences.PreferencesTable"] = null;
                Lua["GetDifferentDevicePreferences.WiresCount"] = 0;

                var currentDevice = GetCurrentDevice() as ScoutDevice;
                if (currentDevice == null)
                {
                    PrintErrorToLog("Не удалось найти устройство!");
                    return;
                }
                
                // Keyed by wire NetNumber: each wire gets one item per (protocol, supported
                // sensor) pair. A wire with protocols P1 (sensors A, B) and P2 (sensor C) gets
                // [P1/A, P1/B, P2/C], and a protocol with no sensors adds nothing.
                var protocolsByPorts = new Dictionary<byte, List<PortPreferenceItem>>();
                int max = 0;
                foreach (ScoutConfig.Terminal.WireValues wire in currentDevice.Wires)
                {
                    foreach (ProtocolCapabilities protocol in wire.SupportedProtocols)
                    {
                        foreach (SensorCapability sensorCap in protocol.SupportedSensors)
                        {
                            if (!protocolsByPorts.ContainsKey(wire.NetNumber))
                            {
                                protocolsByPorts.Add(wire.NetNumber, new List<PortPreferenceItem>() {new PortPreferenceItem(protocol, sensorCap)});
                            }
                            else
                            {
                                protocolsByPorts[wire.NetNumber].Add(new PortPreferenceItem(protocol, sensorCap));
                            }
                            // max is the longest list over all wires, and it sets how many rounds
                            // follow. With lists of length 3 and 1, round 0 sets both wires and
                            // rounds 1 and 2 change only the first.
                            if (max < protocolsByPorts[wire.NetNumber].Count)
                            {
                                max = protocolsByPorts[wire.NetNumber].Count;
                            }
                        }
                    }
                }

                var deviceConfigTables = new List<byte[]>();
                var preferenceTables = new List<string[]>();
                // Round i applies item i to every wire that has one. Wires whose list is shorter
                // keep whatever the previous round left on them.
                for (int i = 0; i < max; i++)
                {
                    foreach (ScoutConfig.Terminal.WireValues wire in currentDevice.Wires)
                    {
                        if (protocolsByPorts.ContainsKey(wire.NetNumber) && protocolsByPorts[wire.NetNumber].Count > i)
                        {
                            var preferenceItem = protocolsByPorts[wire.NetNumber][i];
                            wire.Protocol = preferenceItem.Protocol.ProtocolType;
                            wire.Sensors.Clear();
                            // The sensor count comes from wire.ProtocolCapability, read after the
                            // protocol has been assigned above.
                            for (int s = 0; s < wire.ProtocolCapability.MaxSensorCount; s++)
                            {
                                var deviceSensorCapabilities = preferenceItem.Protocol.SupportedSensors;
                                // When the protocol has a fixed sensor capability, slot 0 always
                                // holds that fixed sensor and every other slot may use any
                                // capability whose data type differs from it.
                                SensorCapability fixedSensor = deviceSensorCapabilities.FirstOrDefault(x => x.IsFixed);
                                if (fixedSensor != null)
                                {
                                    if (s == 0)
                                    {
                                        var sensor = new Sensor(new List<SensorCapability>() { fixedSensor }, fixedSensor.DataType);
                                        wire.Sensors.Add(sensor);
                                    }
                                    else
                                    {
                                        var tmpSensorCapabilities = new List<SensorCapability>();
                                        DataType? forNullValue = null;

                                        foreach (SensorCapability deviceSensorCap in deviceSensorCapabilities)
                                        {
                                            if (deviceSensorCap.DataType != fixedSensor.DataType)
                                            {
                                                if (forNullValue == null)
                                                {
                                                    forNullValue = deviceSensorCap.DataType;
                                                }
                                                tmpSensorCapabilities.Add(deviceSensorCap);
                                            }
                                        }

                                        // The starting data type of a non-fixed slot is the first
                                        // differing type found. Only when no such type exists does
                                        // it fall back to the current item's sensor type.
                                        var sensor = new Sensor(tmpSensorCapabilities, forNullValue ?? preferenceItem.SensorCap.DataType);
                                        wire.Sensors.Add(sensor);
                                    }
                                }
                                else
                                {
                                    // Without a fixed sensor, every slot gets all of the
                                    // protocol's sensor capabilities and starts with the data type
                                    // of this round's item.
                                    var sensor = new Sensor(protocolsByPorts[wire.NetNumber][i].Protocol.SupportedSensors, preferenceItem.SensorCap.DataType);
                                    wire.Sensors.Add(sensor);
                                }
                            }
                        }
                    }

                    // Starting values: an enumerated parameter takes its first allowable value,
                    // any other takes its DefaultValue. This gives the first snapshot of the round
                    // a known base.
                    foreach (ScoutConfig.Terminal.WireValues wire in currentDevice.Wires)
                    {
                        if (protocolsByPorts.ContainsKey(wire.NetNumber) && protocolsByPorts[wire.NetNumber].Count > i)
                        {
                            foreach (Sensor sensor in wire.Sensors)
                            {
                                foreach (Parameter parameter in sensor.Parameters)
                                {
                                    if (parameter.Type.AllowableValues.Count != 0)
                                    {
                                        parameter.Value = parameter.Type.AllowableValues[0].Value;
                                    }
                                    else
                                    {
                                        parameter.Value = parameter.Type.DefaultValue;
                                    }
                                }
                            }
                        }
                    }
                    // The check state restarts at Default for each round, because it is declared
                    // inside the for loop.
                    bool again;
                    var currentCheckType = CheckParameterStatusType.Default;
                    do
                    {
                        again = false;
                                
                        // A snapshot is taken before each stepping pass, so the starting values
                        // are recorded as well. The text table and the profile bytes stay
                        // index-aligned.
                        preferenceTables.Add( GetDevicePreferenceTable(currentDevice));
                        using (var stream = new MemoryStream())
                        {
                            using (var bw = new BinaryWriter(stream))
                            {
                                SharedStaticClass.WriteProfile(bw, currentDevice);
                                bw.Close();
                            }
                            deviceConfigTables.Add(stream.ToArray());
                            stream.Close();
                        }

                        // The pass changes only the wires set in this round. again turns true
                        // whenever any parameter changed, and the loop ends after a pass that
                        // changes nothing.
                        foreach (ScoutConfig.Terminal.WireValues wire in currentDevice.Wires)
                        {
                            if (protocolsByPorts.ContainsKey(wire.NetNumber) && protocolsByPorts[wire.NetNumber].Count > i)
                            {
                                foreach (Sensor sensor in wire.Sensors)
                                {
                                    foreach (Parameter parameter in sensor.Parameters)
                                    {
                                        if (parameter.Type.AllowableValues.Count != 0)
                                        {
                                            // An enumerated parameter moves one allowable value
                                            // forward per pass. With values [a, b, c] starting at
                                            // a, the snapshots show a, b, c, and then the last
                                            // index stops it. A value missing from the list is
                                            // never advanced, and all enumerated parameters
                                            // advance together, not in combinations.
                                            if (parameter.Type.AllowableValues.Exists(x => x.Value == parameter.Value))
                                            {
                                                ParameterValueAndCode first = parameter.Type.AllowableValues.First(x => x.Value == parameter.Value);
                                                int index = parameter.Type.AllowableValues.IndexOf(first);
                                                if (index < parameter.Type.AllowableValues.Count - 1)
                                                {
                                                    parameter.Value = parameter.Type.AllowableValues[index + 1].Value;
                                                    again = true;
                                                }
                                            }
                                        }
                                        else if (currentCheckType == CheckParameterStatusType.Default)
                                        {
                                            parameter.Value = parameter.Type.MinValue;
                                            again = true;
                                            currentCheckType = CheckParameterStatusType.MinValue;
                                        }
                                        else if (currentCheckType == CheckParameterStatusType.MinValue)
                                        {
                                            parameter.Value = parameter.Type.MaxValue;
                                            again = true;
                                            currentCheckType = CheckParameterStatusType.MaxValue;
                                        }
                                    }
                                }
                            }
                        }
                    } while (again);

                }

                //заполняем таблицу лов
                Lua["GetDifferentDevicePreferences.Preferences"] = deviceConfigTables.ToArray();
                // Snapshots are exported as parallel arrays, profile bytes in Preferences and text
                // tables in PreferencesTable, at matching indices.
                Lua["GetDifferentDevicePreferences.PreferencesTable"] = preferenceTables.ToArray();
                Lua["GetDifferentDevicePreferences.WiresCount"] = currentDevice.Wires.Count;
                // HasValue and PreferencesCount change only when at least one snapshot exists. A
                // device whose wires list no sensors leaves max at 0 and these at their defaults.
                if (preferenceTables.Count > 0)
                {
                    Lua["GetDifferentDevicePreferences.HasValue"] = true;
                    Lua["GetDifferentDevicePreferences.PreferencesCount"] = preferenceTables.Count;
                }


            });
            return Lua.GetTable("GetDifferentDevicePreferences");
        }

        /// <summary>
        /// Builds one text line per port, indexed by NetNumber, in the form Name:Value; for each
        /// port parameter, then the protocol, then each protocol parameter, then each sensor's data
        /// type followed by its parameters.
        /// </summary>
        private static string[] GetDevicePreferenceTable(ScoutDevice curDevice)
        {
            var deviceProtocolTable = new string[curDevice.Wires.Count];

            foreach (ScoutConfig.Terminal.WireValues wire in curDevice.Wires)
            {
                // The array length equals the wire count, so a NetNumber at or beyond it is
                // skipped. For wires numbered 0, 1 and 5, the array has length 3, wire 5 is
                // dropped and index 2 stays null.
                if (wire.NetNumber >= deviceProtocolTable.Length)
                {
                    continue;
                }
                foreach (Parameter parameter in wire.PortParameters)
                {
                    // An entry starts as null, and string concatenation treats null as empty, so
                    // the first append needs no initialisation.
                    deviceProtocolTable[wire.NetNumber] += parameter.Type.Name + ":" + parameter.Value + ";";
                }
                deviceProtocolTable[wire.NetNumber] += wire.Protocol + ";";
                foreach (Parameter parameter in wire.ProtocolParameters)
                {
                    deviceProtocolTable[wire.NetNumber] += parameter.Type.Name + ":" + parameter.Value + ";";
                }
                foreach (Sensor sensor in wire.Sensors)
                {
                    deviceProtocolTable[wire.NetNumber] += sensor.DataType + ";";
                    foreach (Parameter parameter in sensor.Parameters)
                    {
                        deviceProtocolTable[wire.NetNumber] += parameter.Type.Name + ":" + parameter.Value + ";";
                    }
                }
            }
            return deviceProtocolTable;
        }


        /// <summary>
        /// Runs directly on the calling thread, unlike LuaGetDifferentDevicePreferences, and
        /// returns the current settings as text without changing the device.
        /// </summary>
        public LuaTable LuaGetCurrentDevicePortPreferenceTable()
        {
            Lua.NewTable("GetCurrentDevicePortPreferenceTable");
            Lua["GetCurrentDevicePortPreferenceTable.HasValue"] = false;
            Lua["GetCurrentDevicePortPreferenceTable.PreferencesTable"] = null;
            Lua["GetCurrentDevicePortPreferenceTable.WiresCount"] = 0;

            var currentDevice = GetCurrentDevice() as ScoutDevice;
            if (currentDevice == null)
                return Lua.GetTable("GetCurrentDevicePortPreferenceTable");
            
            Lua["GetCurrentDevicePortPreferenceTable.HasValue"] = true;
            var paramTable = GetDevicePreferenceTable(currentDevice);
            
            Lua["GetCurrentDevicePortPreferenceTable.PreferencesTable"] = paramTable;
            // WiresCount is the array length, which equals the device's wire count, including any
            // null entries for unused NetNumbers.
            Lua["GetCurrentDevicePortPreferenceTable.WiresCount"] = paramTable.Length;
          
            return Lua.GetTable("GetCurrentDevicePortPreferenceTable");
        }
        /// <summary>
        /// Обновляет список терминалов
        /// </summary>
        /// <returns></returns>
        public bool LuaUpdateTerminalList()
        {
            // The device list is cleared even when there is no transport, so a false result also
            // leaves the list empty.
            LuaClearDeviceList();

            if (_configTransport == null)
                return false;

            // The flag is reset before the request, so only a true value set after this point ends
            // the wait early. This method never sets it to true itself.
            _getTerminalList = false;

            // Получаем список терминалов
            _configTransport.GetValidTerminals();

            //Таймаут на ответ
            var count = 120;
            // Polls 120 times with 100 ms sleeps, roughly 12 seconds at most, and blocks the
            // calling thread for the whole wait.
            do
            {
                count--;
                Thread.Sleep(100);
            } while (count > 0 && !_getTerminalList);

            if (!_getTerminalList)
            {
                PrintErrorToLog("Не удалось обновить список терминалов!");
                return false;
            }

            PrintSuccessToLog("Список терминалов обновлен");

            return true;
        }

        //Функция получения текущего пути к скрипту 
        public string LuaGetCurrentScriptPath()
        {
            DispatchState();

            return Path.GetDirectoryName(ScriptFileName);
        }

        /// <summary>
        /// Requests a memory block from the terminal, writes any bytes received to fileName, and
        /// returns how many bytes were received, or 0 on failure or timeout.
        /// </summary>
        public ushort LuaGetDeviceMemoryDump(string fileName, uint address, uint size) //Функция получения дампа памяти с устройства
        {
            DispatchState();

            byte[] retbuf = new byte[0];

            var pack = (MemoryDumpPack)((MemoryDumpPack)_factory.CreatePack(PackType.MemoryDump));
            pack.Address = address;
            // Only the low 16 bits of size reach the pack, because of the ushort cast.
            pack.DumpSize = (ushort)size;
            pack.Dump = new byte[0];

            _lastTasks.Clear();
            _configTransport.SendCommand(TerminalId, (ushort)pack.Type, pack.GetDataBytes().ToArray());

            if (EnterTask(ConfigurationTasksType.SendCommand, string.Format("Не удалось получить данные памяти по адресу {0}", address), string.Format("Значение памяти по адресу: {0} получено!", address)))
            {
                int count = 100;
                // Once EnterTask succeeds, waits up to 100 × 10 ms, about one second, for
                // _lastMemoryDumpPack to hold a non-empty dump. After the wait, whatever that
                // field holds is used.
                do
                {
                    System.Threading.Thread.Sleep(10);
                    --count;

                    if (_lastMemoryDumpPack != null && _lastMemoryDumpPack.Dump != null && _lastMemoryDumpPack.Dump.Length != 0)
                        break;
                } while (count > 0);

                MemoryDumpPack memoryDump = _lastMemoryDumpPack;
                if (memoryDump != null)
                    retbuf = memoryDump.Dump;
            }


            if (retbuf.Length > 0)
            {
                // An existing file gets the dump appended after its current contents, so repeated
                // calls with the same name build one file from several blocks.
                if (File.Exists(fileName))
                {
                    using (var fStream = File.Open(fileName, FileMode.Append))
                    {
                        using (var binWriter = new BinaryWriter(fStream))
                        {
                            binWriter.Write(retbuf);
                        }
                    }
                }
                else
                {
                    using (var fStream = File.Open(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        using (var binWriter = new BinaryWriter(fStream))
                        {
                            binWriter.Write(retbuf);
                        }
                    }
                }
            }

            return (ushort)retbuf.Length;


        }


        /// <summary>
        /// Sends a StartTest pack carrying testId to the current terminal. The return value comes
        /// from EnterTask, and false is returned when there is no Scout device or the factory
        /// returns no pack.
        /// </summary>
        public bool LuaStartTest(byte testId) //Функция для запуска тестов
        {
            if (GetCurrentDevice() is ScoutDevice)
            {
                var pack = (StartTestPack)PacksFactory.Instance.CreatePack(PackType.StartTest);
                if (pack == null) return false;

                pack.IsClearPack = false;
                pack.TestNumber = testId;

                List<byte> buf = new List<byte>();
                buf.AddRange(BitConverter.GetBytes((ushort)pack.Type));

                buf.AddRange(pack.GetDataBytes());

                // _lastTasks is cleared just before the send, ahead of the EnterTask call that
                // reports on this command.
                _lastTasks.Clear();
                _configTransport.SendCommand(TerminalId, (ushort)pack.Type, pack.GetDataBytes().ToArray());

                PrintSuccessToLog("Команда на запуск теста отправлена");

                return EnterTask(ConfigurationTasksType.SendCommand,
                    "Не удалось выполнить запуск теста",
                    "Успешено выполнен запуск теста");
            }

            PrintErrorToLog("Устройство не найдено");
            return false;
        }

        /// <summary>
        /// Same flow as LuaStartTest, but uses the StartTestV2 pack and sends it with an empty
        /// Parameters array.
        /// </summary>
        public bool LuaStartTestV2(byte testId)
        {
            if (GetCurrentDevice() is ScoutDevice)
            {
                var pack = PacksFactory.Instance.CreatePack(PackType.StartTestV2) as StartTestPackV2;
                if (pack == null) return false;

                pack.IsClearPack = false;
                pack.TestId = testId;
                pack.Parameters = new byte[0];

                List<byte> buf = new List<byte>();
                buf.AddRange(BitConverter.GetBytes((ushort)pack.Type));

                buf.AddRange(pack.GetDataBytes());

                _lastTasks.Clear();
                _configTransport.SendCommand(TerminalId, (ushort)pack.Type, pack.GetDataBytes().ToArray());

                PrintSuccessToLog("Команда на запуск теста отправлена");

                return EnterTask(ConfigurationTasksType.SendCommand,
                    "Не удалось выполнить запуск теста",
                    "Успешно выполнен запуск теста");
            }

            PrintErrorToLog("Устройство не найдено");
            return false;
        }


        /// <summary>
        /// Sends the device's configuration table for one wire as a LinuxPortConfig file-transfer
        /// pack and returns the EnterTask result.
        /// </summary>
        public bool WritePortPreferences(Wire wire, ScoutDevice device)
        {
            byte[] tmp = device.GetWireConfigTable(wire);

            var pack = PacksFactory.Instance.CreatePack(PackType.FileTransfer) as FileTransferPack;
            if (pack == null) return false;

            pack.IsClearPack = false;
            pack.FileType = TransferFileType.LinuxPortConfig;
            pack.Dump = tmp;
            pack.IsRequest = false;

            // Over a local connection, only the given device is addressed. Otherwise the same pack
            // bytes go to every entry in DevicesInformation marked IsChecked, and
            // device.Identificator is not used.
            if (_configTransport is LocalConnect)
            {
                _configTransport.SendCommand(device.Identificator, (ushort)pack.Type, pack.GetDataBytes().ToArray());
            }
            else
            {
                foreach (var deviceInformation in DevicesInformation)
                {
                    if (deviceInformation.IsChecked)
                    {
                        _configTransport.SendCommand(deviceInformation.Identificator, (ushort)pack.Type, pack.GetDataBytes().ToArray());
                    }
                }
            }

            // EnterTask is called once whatever number of terminals was addressed, including none
            // when no entry is checked.
            return EnterTask(ConfigurationTasksType.SendCommand, "Настройки порта не сохранились", "Настройки порта сохранились"); 
        }
    }
}
