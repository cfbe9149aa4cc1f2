using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NLua;
using Scout.Common.Converting.Bytes;
using Scout.Common.Enums;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.Configuration;
using Scout.MT600.Crc;
using Scout.MT600.PackTransport;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using ScoutConfig.Common;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Transport;
using DateTimePack = Scout.MT600.Packs.DataPacks.DateTimePack;
using ErrorFlagsPack = Scout.MT600.Packs.DataPacks.ErrorFlagsPack;
using ModemStatePack = Scout.MT600.Packs.DataPacks.ModemStatePack;
using NaviPack = Scout.MT600.Packs.DataPacks.NaviPack;
using RetransmitPack = Scout.MT600.Packs.DataPacks.RetransmitPack;
using SmsPack = Scout.MT600.Packs.DataPacks.SmsPack;
using StateBytePack = Scout.MT600.Packs.DataPacks.StateBytePack;
using StateFlagsPack = Scout.MT600.Packs.DataPacks.StateFlagsPack;
using StateIntPack = Scout.MT600.Packs.DataPacks.StateIntPack;
using StateShortPack = Scout.MT600.Packs.DataPacks.StateShortPack;
using StateUShortPack = Scout.MT600.Packs.DataPacks.StateUShortPack;
using StateUIntPack = Scout.MT600.Packs.DataPacks.StateUIntPack;
using StateSBytePack = Scout.MT600.Packs.DataPacks.StateSBytePack;
using StateFloatPack = Scout.MT600.Packs.DataPacks.StateFloatPack;
using TextMessagePack = Scout.MT600.Packs.DataPacks.TextMessagePack;

namespace ScoutConfig.StandManagerPanel
{
    public partial class LuaAdapter
    {
        public void LuaCreateSreenshot()
        {
            try
            {
                SсreenshotPack pack = new SсreenshotPack();
                pack.Type = PackType.CreateScreenshot;
                pack.CameraNumbers = CameraNumber.Camera1;
                // The screenshot time is set to ten minutes before the current UTC time.
                pack.DateTime = DateTime.UtcNow.AddMinutes(-10.0);
                _lastTasks.Clear();
                _configTransport.SendCommand(TerminalId, (ushort)pack.Type, pack.GetDataBytes().ToArray());
                EnterTask(ConfigurationTasksType.SendCommand, "Команда CreateSreenshot не отправлена!", "Команда CreateSreenshot отправлена!");
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so the script gets no failure signal from this call.
                PrintErrorToLog(ex);
            }
        }
        
        public bool LuaSetSensorValue(byte netPort, byte sensorNumber, string type, LuaTable table)
        {
            ushort dataTypeCode;

            DispatchState();

            DataTypesWithCaption dataTypeWithCaption;
            // The type may be given either as a numeric code or as a short unique name.
            if (ushort.TryParse(type, out dataTypeCode))
            {
                dataTypeWithCaption = DataTypesWithCaption.DataTypes.FirstOrDefault(x => (ushort) x.DataType == dataTypeCode);
            }
            else
            {
                dataTypeWithCaption = DataTypesWithCaption.GetDataTypeByShortUniqueName(type);
            }

            if (dataTypeWithCaption == null)
            {
                PrintErrorToLog("Не удалось определить тип пакета!");
                return false;
            }
            var p = _factory.CreatePack((PackType)dataTypeWithCaption.DataType) as DataPack;
            if (p == null)
            {
                return false;
            }

            p.DateTime = DateTime.Now;
            p.IsClearPack = false;
            p.IsSourceData = false;
            p.NetPort = netPort;
            p.SensorNumber = sensorNumber;
            p.NetNumber = _netNumber;

            // A missing Value becomes an empty string, which makes the numeric Parse calls below
            // throw FormatException.
            var strValue = table["Value"] == null
                               ? ""
                               : table["Value"].ToString();

            if (p is StateBytePack) ((StateBytePack)p).State = byte.Parse(strValue);
            else if (p is StateIntPack) ((StateIntPack)p).State = int.Parse(strValue);
            else if (p is StateSBytePack) ((StateSBytePack)p).State = sbyte.Parse(strValue);
            else if (p is StateUIntPack) ((StateUIntPack)p).State = uint.Parse(strValue);
            else if (p is StateUShortPack) ((StateUShortPack)p).State = ushort.Parse(strValue);
            else if (p is StateShortPack) ((StateShortPack)p).State = short.Parse(strValue);
            else if (p is StateFloatPack) ((StateFloatPack)p).State = float.Parse(strValue);
            else if (p is RetransmitPack)
            {
                ((RetransmitPack)p).Data = Encoding.GetEncoding(1251).GetBytes(strValue);

                List<Protocols> protocols = Enum.GetValues(typeof (Protocols)).Cast<Protocols>().ToList();

                ((RetransmitPack)p).Protocol = (protocols.Exists(x => x.ToString().ToUpper() == table["Protocol"].ToString()))
                                                   ? protocols.First(x => x.ToString().ToUpper() == table["Protocol"].ToString())
                                                   : Protocols.OFF;

                ((RetransmitPack)p).RetransmitPort = ushort.Parse(table["RetransmitPort"].ToString());
            }
            else if (p is StateFlagsPack)
            {
                // A flags pack is sent as a clear pack, and the script value is ignored.
                p.IsClearPack = true;
            }
            else if(p is IdAttachmentsPack)
            {
                ((IdAttachmentsPack) p).Id = HexStringConverter.FromHexString(strValue.Replace(" ", ""));
            }
            else if(p is IdDataPack)
            {
                ((IdDataPack) p).Data = HexStringConverter.FromHexString(strValue.Replace(" ", ""));
            }
            else if(p is SimpleIdDataPack)
            {
                ((SimpleIdDataPack)p).Data = HexStringConverter.FromHexString(strValue.Replace(" ", ""));
            }
            else if (p is SmsPack)
            {
                ((SmsPack)p).PhoneNumber = table["PhoneNumber"].ToString();
                ((SmsPack)p).Text = table["Text"].ToString();
            }
            else if (p is TextMessagePack)
            {
                ((TextMessagePack)p).Message = table["Text"].ToString();
            }
            else if (p is NaviPack)
            {
                var naviPack = (NaviPack) p;
                naviPack.Altitude = short.Parse(table["Altitude"].ToString());
                naviPack.Course = ushort.Parse(table["Course"].ToString());
                // Without a DateTime entry, the DateTime.Now assigned above is kept.
                if (table["DateTime"] is DateTime)
                {
                    naviPack.DateTime = (DateTime)table["DateTime"];
                }
                else if(table["DateTime"] != null)
                {
                    naviPack.DateTime = DateTime.Parse(table["DateTime"].ToString());
                }
                naviPack.Latitude = double.Parse(table["Latitude"].ToString());
                naviPack.Longitude = double.Parse(table["Longitude"].ToString());
                naviPack.NumOfSatellites = byte.Parse(table["NumOfSatellites"].ToString());
                naviPack.Speed = double.Parse(table["Speed"].ToString());
                naviPack.NavigationSystemTypes = new List<NaviType> { NaviType.Gps };
            }
            else
            {
                return false;
            }

            // Cleared before sending so that results of earlier commands are not left in the list.
            _lastTasks.Clear();

            try
            {
                _configTransport.SendCommand(TerminalId, (ushort) p.Type, p.GetDataBytes().ToArray());
            }
            catch (Exception)
            {
                // A failed send is only logged; EnterTask still runs, and its result is what the
                // script sees.
                PrintErrorToLog("Проверьте подключение терминала");
            }
            return EnterTask(ConfigurationTasksType.SendCommand, "Не удалось установить значение датчика", "Значение датчика установлено!");
        }

        public bool LuaSetCurrentTime()
        {
            DispatchState();

            var dateTimePack = ((DateTimePack)_factory.CreatePack(PackType.Dat));
            // Both timestamps are sent in UTC.
            dateTimePack.DateState = DateTime.Now.ToUniversalTime();
            dateTimePack.DateTime = DateTime.Now.ToUniversalTime();
            dateTimePack.IsClearPack = false;
            dateTimePack.IsSourceData = false;
            dateTimePack.NetNumber = _netNumber;
            dateTimePack.NetPort = 255;

            _lastTasks.Clear();
            _configTransport.SendCommand(TerminalId, (ushort)dateTimePack.Type, dateTimePack.GetDataBytes().ToArray());

            return EnterTask(ConfigurationTasksType.SendCommand, "Не удалось установить текущую дату", "Текущая дата установлена!");
        }

        public byte LuaModemState(bool getState)
        {
            DispatchState();
            // With getState false, the stored state is reset to NoData, and NoData is returned.
            if (getState) return (byte)_modemState;
            _modemState = ModemState.NoData;
            return (byte)_modemState;
        }

        public string LuaTerminalIdInfo(string serialId, string password)
        {
            DispatchState();
            if (!GetTerminalId())
            {
                PrintErrorToLog("Не удалось определить текущий ID !");
                return "";
            }

            uint newId;
            // A serialId that is not a valid uint turns the call into a query, and the current ID
            // is returned unchanged.
            if (!uint.TryParse(serialId, out newId))
            {
                PrintSuccessToLog("Получен ID: " + TerminalId.SerialId);
                return TerminalId.ToString();
            }

            // The payload is the password hash, salted with the current serial number, followed by
            // the new ID bytes. A non-numeric current SerialId makes uint.Parse throw.
            var passwordHash = CryptoHelper.CreateDevicePasswordHash(password, uint.Parse(TerminalId.SerialId));
            var data = new List<byte>();
            data.AddRange(passwordHash);
            data.AddRange(ByteArrayConverter.ToByteArray(newId));

            _lastTasks.Clear();
            ((LocalConnect)_configTransport).SendConfiguration(ConfigurationTasksType.SetId, TerminalId, data.ToArray());

            // Returns an empty string on failure and the requested ID on success.
            if (!EnterTask(ConfigurationTasksType.SetId, "Не удалось сменить ID терминала на : " + serialId, "Id успешно изменен на: " + serialId))
            {
                return "";
            }

            return serialId;
        }

        public void LuaClearDeviceList()
        {
            DispatchState();
            if (ClearDeviceList != null) ClearDeviceList();
        }

        public void LuaSetCurrentDevice()
        {
            DispatchState();
            if (SetCurrentDevice != null) SetCurrentDevice(TerminalId);
        }

        public void LuaClearPortValues()
        {
            DispatchState();
            lock (_lastPacks)
            {
                // _lastPacks is shared with the receiving side, so it is cleared under its lock;
                // _allDataPacks is cleared without one.
                _lastPacks.Clear();
            }
            _allDataPacks.Clear();
            LuaModemState(false);
        }

        public int LuaGetDataPacks(byte time)
        {
            DispatchState();
            lock (_lastPacks)
            {
                _lastPacks.Clear();
            }
            _allDataPacks.Clear();
            LuaModemState(false);

            var currentDevice = GetCurrentDevice();

            if(currentDevice == null)
            {
                PrintErrorToLog("Не выбрано устройство!");
                return 0;
            }

            var workMode = WorkModes.Wrk;
            if (currentDevice.WorkMode == VirtualWorkMode.Work) workMode = WorkModes.Wrk;
            else if (currentDevice.WorkMode == VirtualWorkMode.Slave) workMode = WorkModes.Slv;
            // Receiving happens in Default (normal work) mode; the previous mode is restored after
            // the wait.
            LuaChangeWorkMode((byte)WorkModes.Default);

            var timer = DateTime.Now;
            TimeSpan diff;
            // Sleeps in whole seconds, so the wait is at least time seconds. A time of 0 still
            // waits one second. The calling script is blocked for the whole wait.
            do
            {
                Thread.Sleep(1000);
                diff = DateTime.Now - timer;
            } while (diff.TotalSeconds < time);

            // Only LocalConnect returns to the mode derived from the device; every other transport
            // goes back to Wrk.
            workMode = (_configTransport is LocalConnect) ? workMode : WorkModes.Wrk;
            LuaChangeWorkMode((byte)workMode);
            lock (_lastPacks)
            {
                // The count covers only packs received during the wait, because both buffers were
                // emptied at the start.
                return _lastPacks.Count;
            }
        }

        public int LuaGetPortValue(byte netPort, byte sensorNumber)
        {
            lock (_lastPacks)
            {
                // Takes the newest matching pack and removes it, so each reading is consumed once.
                // Only source-data packs are considered here, unlike LuaGetSensorValue.
                var result = _lastPacks.LastOrDefault(x => x.NetNumber == _netNumber && x.NetPort == netPort && x.SensorNumber == sensorNumber && x.IsSourceData);
                if (result == null) return -1;

                _lastPacks.Remove(result);

                // Return codes: -1 means no matching pack and -2 means a pack type this method
                // does not convert. A negative sbyte is returned as its magnitude, so -5 gives 5.
                if (result is StateUShortPack)
                    return ((StateUShortPack)result).State;
                if (result is StateUIntPack)
                    return (int)((StateUIntPack)result).State;
                if (result is StateSBytePack)
                    return (((StateSBytePack)result).State < 0) ? -1 * ((StateSBytePack)result).State : ((StateSBytePack)result).State;
                if (result is StateBytePack)
                    return ((StateBytePack)result).State;
                // A disconnected receiver reports 0; otherwise the result is the satellite count.
                if (result is NaviPack)
                    return ((NaviPack)result).IsNotConnected ? 0 : ((NaviPack)result).NumOfSatellites;
                if (result is ModemStatePack)
                {
                    return (int)((ModemStatePack)result).ServerConnect;
                }
                return -2;
            }
        }

        public LuaTable LuaGetSensorValue(byte netPort, byte sensorNumber)
        {
            // The counter gives every call its own global table, so tables returned earlier are
            // not overwritten.
            var tableName = "GetSensorValueTable" + _currentTableNumber;
            _currentTableNumber++;
            Lua.NewTable(tableName);
            sensorValueTable = Lua.GetTable(tableName);

            var result = sensorValueTable;
            try
            {
                // Defaults returned when no matching pack exists: HasValue is false and DateTime
                // is DateTime.MinValue.
                result["HasValue"] = false;
                result["DataType"] = "";
                result["Value"] = "";
                result["AdditionalInfo"] = "";
                result["IsSource"] = false;
                result["IsClearPack"] = false;
                result["DateTime"] = DateTime.MinValue;
            }
            catch (Exception)
            {
                try
                {
                    result["HasValue"] = false;
                    result["DataType"] = "";
                    result["Value"] = "";
                    result["AdditionalInfo"] = "";
                    result["IsSource"] = false;
                    result["IsClearPack"] = false;
                    result["DateTime"] = DateTime.MinValue;
                }
                catch (Exception ex1)
                {
                    PrintErrorToLog("Message: " + ex1.Message + " Source: " + ex1.Source);
                    throw ex1;
                }
            }

            lock (_lastPacks)
            {
                // Unlike LuaGetPortValue, this also returns packs that are not source data.
                var packValue = _lastPacks.LastOrDefault(x => x.NetNumber == _netNumber && x.NetPort == netPort && x.SensorNumber == sensorNumber);

                if (packValue == null) return result;

                _lastPacks.Remove(packValue);

                result["IsSource"] = packValue.IsSourceData;
                result["IsClearPack"] = packValue.IsClearPack;
                result["DateTime"] = packValue.DateTimeFixed;

                result["HasValue"] = true;
                result["DataType"] = packValue.DataType.ShortUniqueName;

                if (packValue is StateUShortPack)
                    result["Value"] = ((StateUShortPack)packValue).State;
                else if (packValue is StateUIntPack)
                    result["Value"] = (int)((StateUIntPack)packValue).State;
                else if (packValue is StateSBytePack)
                    result["Value"] = (((StateSBytePack)packValue).State < 0) ? (-1 * ((StateSBytePack)packValue).State).ToString() : (((StateSBytePack)packValue).State).ToString();
                else if (packValue is StateBytePack)
                    result["Value"] = ((StateBytePack)packValue).State.ToString();
                else if (packValue is ModemStatePack)
                {
                    var modemPack = (ModemStatePack)packValue;
                    result["Value"] = (int) modemPack.ServerConnect;
                    result["ServerConnect"] = (int)modemPack.ServerConnect;
                    result["SignalPower"] = (int)modemPack.SignalPower;
                    result["NetworkRegistration"] = (int)modemPack.NetworkRegistration;
                    result["IsSmsNotAvalible"] = modemPack.IsSmsNotAvalible;
                }
                else if (packValue is RetransmitPack)
                {
                    var retransmitPack = (RetransmitPack) packValue;
                    result["AdditionalInfo"] = retransmitPack.Protocol.ToString();
                    // This Protocols has no Mifare or Umt4 (another protocol version): every protocol is shown as hex.
#if OTHER_VERSION
                    switch (retransmitPack.Protocol)
                    {
                        // Mifare data is decoded as code-page 1251 text; every other protocol is
                        // shown as hex.
                        case Protocols.Mifare:
                            result["Value"] = Encoding.GetEncoding(1251).GetString(retransmitPack.Data);
                            break;
                        case Protocols.Umt4:
                            result["Value"] = retransmitPack.Data.ToHexString();
                            break;
                        default:
                            result["Value"] = retransmitPack.Data.ToHexString();
                            break;
                    }
#else
                    result["Value"] = HexStringConverter.ToHexString(retransmitPack.Data);
#endif
                }
                else if (packValue is StateFlagsPack)
                {
                    var flagsPack = (StateFlagsPack)packValue;
                    result["AdditionalInfo"] = flagsPack.ToShortString();
                    // Each flag byte is followed by ';'. For example, flags 1 and 4 give "1;4;".
                    result["Value"] = flagsPack.StatusFlags.Aggregate("", (current, flag) => current + string.Format("{0};", (byte)flag));
                }
                else if (packValue is NaviPack)
                {
                    var navigationPack = (NaviPack) packValue;
                    // For NaviPack, Value holds the not-connected flag, and the satellite data
                    // goes into separate keys.
                    result["Value"] = navigationPack.IsNotConnected;
                    result["Altitude"] = navigationPack.Altitude;
                    result["Course"] = navigationPack.Course;
                    result["DateTime"] = navigationPack.DateTimeFixed;
                    result["Latitude"] = navigationPack.Latitude;
                    result["Longitude"] = navigationPack.Longitude;
                    result["NumOfSatellites"] = navigationPack.NumOfSatellites;
                    result["Speed"] = navigationPack.Speed;
                }
                else if (packValue is NaviPackExt)
                {
                    var navigationPack = (NaviPackExt)packValue;
                    result["Altitude"] = navigationPack.Altitude;
                    result["Course"] = navigationPack.Course;
                    result["DateTime"] = navigationPack.DateTimeFixed;
                    result["Latitude"] = navigationPack.Latitude;
                    result["Longitude"] = navigationPack.Longitude;
                    result["NumOfSatellites"] = navigationPack.NumOfSatellites;
                    result["Speed"] = navigationPack.Speed;
                }
                else if (packValue is NavigationPackExtValidFlag)
                {
                    var navigationPack = (NavigationPackExtValidFlag)packValue;
                    result["Altitude"] = navigationPack.Altitude;
                    result["Course"] = navigationPack.Course;
                    result["DateTime"] = navigationPack.DateTimeFixed;
                    result["Latitude"] = navigationPack.Latitude;
                    result["Longitude"] = navigationPack.Longitude;
                    result["NumOfSatellites"] = navigationPack.NumOfSatellites;
                    result["Speed"] = navigationPack.Speed;
                }
                else if (packValue is StateShortPack)
                    result["Value"] = ((StateShortPack)packValue).State;
                else if (packValue is ErrorFlagsPack)
                    result["Value"] = ((ErrorFlagsPack)packValue).FlagsValue;
                else
                    result["Value"] = packValue.ToShortString();

                return result;
            }
        }

        public LuaTable LuaTableShallowCopy(LuaTable originalTable, string tableName)
        {
            string newName = tableName + _currentTableNumber;
            Lua.NewTable(newName);
            LuaTable table = Lua.GetTable(newName);
            _currentTableNumber++;
            var enumerator0 = originalTable.Keys.GetEnumerator();
            var enumerator1 = originalTable.Values.GetEnumerator();
            // Pairs the n-th key with the n-th value and stops at the shorter of the two
            // sequences. Values are copied by reference, so nested tables are shared with the
            // original.
            while (enumerator0.MoveNext() && enumerator1.MoveNext())
            {
                object key = enumerator0.Current;
                object value = enumerator1.Current;
                table[key] = value;
            }
            return table;
        }

        public int LuaWaitForPortValue(byte netPort, byte sensorNumber, int timeout)
        {
            int result;
            var timer = DateTime.Now;
            TimeSpan diff;
            do
            {
                // Polls every 10 ms. At least one poll happens even with a timeout of 0. Any
                // result other than -1, including -2, ends the wait.
                Thread.Sleep(10);
                result = LuaGetPortValue(netPort, sensorNumber);
                if (result != -1) break;
                diff = DateTime.Now - timer;
            } while (diff.TotalMilliseconds < timeout);
            return result;
        }

        public LuaTable LuaWaitForSensorValue(byte netPort, byte sensorNumber, int timeout)
        {
            LuaTable result;
            var timer = DateTime.Now;
            TimeSpan diff;
            do
            {
                // Polls every 100 ms, and every poll creates a new numbered Lua table.
                Thread.Sleep(100);
                result = LuaGetSensorValue(netPort, sensorNumber);
                if ((bool)result["HasValue"]) break;
                diff = DateTime.Now - timer;
            } while (diff.TotalMilliseconds < timeout);
            return result;
        }

        public LuaTable LuaGetDataPacksSize()
        {
            // Uses a fixed global name, so each call recreates the table under that name.
            Lua.NewTable("LuaGetDataPacksSize");
            Lua["LuaGetDataPacksSize.HasValue"] = true;

            var transport = new ServerPackTransportInfo(ExchangeModes.NotEncrypted, "");
            foreach (var packTemp in _allDataPacks)
            {
                // Every pack is stamped with the same NotEncrypted transport info before
                // ToByteArray, so the size reflects that framing.
                packTemp.TransportInfo = transport;
            }
            // Size is set only when packs exist; with none, the key is absent and only Count is 0.
            if (_allDataPacks.Count > 0) Lua["LuaGetDataPacksSize.Size"] = _allDataPacks.Sum(x => x.ToByteArray().Length);
            Lua["LuaGetDataPacksSize.Count"] = _allDataPacks.Count;
            return Lua.GetTable("LuaGetDataPacksSize");
        }

        public LuaTable LuaGetFileCrc(string fileName)
        {
            byte[] prefFileData;
            // A missing file is logged and treated as empty data, which yields HasValue false.
            if (!File.Exists(fileName))
            {
                PrintErrorToLog("Файл не существует!");
                prefFileData = new byte[] {};
            }
            else
            {
                prefFileData = File.ReadAllBytes(fileName);
            }

            return LuaGetCrcTableFromBytes(prefFileData);
        }

        public LuaTable LuaGetCrcTableFromBytes(byte[] prefFileData)
        {
            // Every key is set to a default first, so a script always sees the same fields even
            // for empty input.
            Lua.NewTable("LuaGetFileCrc");
            Lua["LuaGetFileCrc.HasValue"] = false;
            Lua["LuaGetFileCrc.MainSettings"] = new byte[] { };
            Lua["LuaGetFileCrc.WireSettings"] = new byte[] { };
            Lua["LuaGetFileCrc.MainCrc"] = 0;
            Lua["LuaGetFileCrc.WireCrc"] = 0;
            Lua["LuaGetFileCrc.MainNodeCrc"] = 0;
            Lua["LuaGetFileCrc.WireNodeCrc"] = 0;

            if (prefFileData.Length == 0)
            {
                return Lua.GetTable("LuaGetFileCrc");
            }

            byte[] secondSettings;

            using (var reader = new BytesReader(prefFileData))
            {
                // The first four bytes select the header layout: a leading Int32 of 1 means a
                // 7-byte header (Int32 plus three bytes), anything else means a 2-byte header. The
                // first length field therefore sits at offset 7 or offset 2. Data of one to three
                // bytes makes BitConverter.ToInt32 throw ArgumentException.
                var firstCorrection = BitConverter.ToInt32(prefFileData, 0);
                if (firstCorrection == 1)
                {
                    reader.ReadInt32();
                    reader.ReadByte();
                    reader.ReadByte();
                    reader.ReadByte();
                }
                else
                {
                    reader.ReadByte();
                    reader.ReadByte();
                }
                // Despite the name, this UInt16 is used as the byte length of the first settings
                // block. The second block's length follows straight after that block.
                var firstSettingChecksum = reader.ReadUInt16();
                var firstSettings = reader.ReadBytes(firstSettingChecksum);

                var secondSettingsChecksum = reader.ReadUInt16();
                secondSettings = reader.ReadBytes(secondSettingsChecksum);

                Lua["LuaGetFileCrc.HasValue"] = true;
                Lua["LuaGetFileCrc.MainSettings"] = firstSettings;
                Lua["LuaGetFileCrc.WireSettings"] = secondSettings;

                // The CRC covers the block minus its first four bytes. For example, a 10-byte
                // block is hashed over bytes 4..9. A block of four bytes or fewer leaves the CRC
                // at 0.
                if (firstSettings.Length > 4)
                    Lua["LuaGetFileCrc.MainCrc"] = Crc16.Calculate(firstSettings.Skip(4).ToArray());
                if (secondSettings.Length > 4)
                    Lua["LuaGetFileCrc.WireCrc"] = Crc16.Calculate(secondSettings.Skip(4).ToArray());
            }

            
            return Lua.GetTable("LuaGetFileCrc");
        }
    }
}
