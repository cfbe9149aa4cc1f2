/*
 * Exposes device data and device-side operations to Lua scripts: the latest received sensor packs,
 * data pack sizes, profile CRCs, parameter lists, terminal list refreshes, memory dumps and test
 * starts. Sensor reads consume packs from the shared, locked collection uaHeYx1B5Z and return them
 * as freshly named Lua tables; the wait helpers poll those reads until data arrives or a timeout
 * passes. The CRC helpers all go through LuaGetCrcTableFromBytes, whether the bytes come from a
 * file or from the current device's serialized profile. Commands to the terminal go through
 * OsQeHdn2uK after d1PgGtpptL is cleared, and WaitForResult then decides success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using NLua;
using ScoutConfig.Terminal;
using ScoutConfig.SharedClasses;
using ScoutConfig.Transport.ConfigurationService;

using Scout.Common;
using Scout.Common.ChannelData;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.PackTransport;
using ScoutConfig.Transport.Transport;
using ScoutConfig.Transport.Helpers;
using Scout.MT600;


namespace ScoutConfig.StandManagerPanel
{
    public partial class LuaAdapter
    {
        /// <summary>
        /// Returns a table whose "result" is false and whose other fields hold defaults when no
        /// matching pack is queued; otherwise it fills the table from the newest matching pack and
        /// removes that pack from the queue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LuaTable LuaGetSensorValue(byte netPort, byte sensorNumber)
        {
            DataPack Last = null;

            // The counter F2qg1SIhyc makes every call create a distinct global table name, such as
            // t_data_0 and then t_data_1, so a table already handed to a script is not overwritten
            // by the next read.
            string luaTableName = "t_data_" + F2qg1SIhyc++;
            Lua.NewTable(luaTableName);
            TnDgV6kkPY = Lua.GetTable(luaTableName);
            LuaTable updateTableResult = TnDgV6kkPY;
            try
            {
                // Defaults are written before the lookup so the early return for "no pack" still
                // gives scripts every key, with result = false.
                updateTableResult[@"IsSourceData"] = false;
                updateTableResult[@"PackTypeStr"] = "";
                updateTableResult[@"packData"] = "";
                updateTableResult[@"packDataStr"] = "";
                updateTableResult[@"isClearPack"] = false;
                updateTableResult[@"result"] = false;       // false - default value

                updateTableResult[@"updateDT"] = DateTime.MinValue;

            }
            catch (Exception)
            {
                try
                {
                    updateTableResult[@"IsSourceData"] = false;  
                    updateTableResult[@"PackTypeStr"] = "";     
                    updateTableResult[@"packData"] = "";        
                    updateTableResult[@"packDataStr"] = "";   
                    updateTableResult[@"isClearPack"] = false; 
                    updateTableResult[@"result"] = false;

                    updateTableResult[@"updateDT"] = DateTime.MinValue;
                }
                catch (Exception exCatch)
                {
                    this.ToErrorLog(" При обработке сенсора LuaGetSensorValue " + exCatch.Message + " " +
                        exCatch.Source);

                    throw exCatch;
                }
            }

            // uaHeYx1B5Z is shared with whatever code adds packs, so the search and the removal
            // happen under one lock to keep another thread from changing the collection in
            // between.
            lock (this.uaHeYx1B5Z)
            {
                // LastOrDefault takes the last match in collection order. Because that pack is
                // removed, the next call returns the match before it, so repeated calls walk back
                // through older packs.
                Last = (from dp in this.uaHeYx1B5Z
                        where dp.DataType.ShortUniqueName == netPort
                              && ((byte)dp.SensorIdNumber) == sensorNumber
                        select dp).LastOrDefault();

                if (Last == null)
                {
                    return updateTableResult;
                }
                else
                    this.uaHeYx1B5Z.Remove(Last);

                // From here result is true, and packData is filled by the first type test below
                // that matches; types not listed fall through to ToShortString.
                updateTableResult[@"IsSourceData"] = Last.IsSourceData;
                updateTableResult[@"isClearPack"] = Last.IsClearPack;
                updateTableResult[@"updateDT"] = Last.DateTime;
                updateTableResult[@"result"] = true;
                updateTableResult[@"PackTypeStr"] = Last.DataType.ShortUniqueName;

                if (Last is StateUShortPack)
                {
                    updateTableResult[@"packData"] = ((StateUShortPack)Last).State;
                }
                else if (Last is StateUIntPack)
                {
                    // The uint state is cast to int; in an unchecked context values above
                    // int.MaxValue wrap, so 4294967295 becomes -1.
                    updateTableResult[@"packData"] = (int)((StateUIntPack)Last).State;
                }
                else if (Last is StateSBytePack)
                {
                    // The sign is dropped and the result is sent as a string. Because the negation
                    // is done in int, -128 becomes "128", not an overflow.
                    updateTableResult[@"packData"] = (((StateSBytePack)Last).State >= 0 ? ((StateSBytePack)Last).State : -1 * ((StateSBytePack)Last).State).ToString();
                }
                else if (Last is StateBytePack)
                {
                    updateTableResult[@"packData"] = (((StateBytePack)Last).State).ToString();
                }
                else if (Last is ModemStatePack)
                {
                    // packData carries ServerConnect, and the separate ModemStatePack_ keys expose
                    // each modem field on its own.
                    ModemStatePack dataPack = (ModemStatePack)Last;

                    updateTableResult[@"packData"] = (int)dataPack.ServerConnect;
                    updateTableResult[@"ModemStatePack_ServerConnect"] = (int)dataPack.ServerConnect;
                    updateTableResult[@"ModemStatePack_SignalPower"] = (int)dataPack.SignalPower;
                    updateTableResult[@"ModemStatePack_NetworkRegistration"] = (int)dataPack.NetworkRegistration;
                    updateTableResult[@"ModemStatePack_IsSmsNotAvalible"] = dataPack.IsSmsNotAvalible;
                }
                else if (Last is RetransmitPack)
                {
                    RetransmitPack packEx = (RetransmitPack)Last;
                    // packDataStr holds the protocol name. packData is text decoded with code page
                    // 1251 for Asci, and a hex string for Bin or any other protocol.
                    updateTableResult[@"packDataStr"] = packEx.Protocol.ToString();

                    switch (packEx.Protocol)
                    {
                        case Protocols.Asci:
                            updateTableResult[@"packData"] = Encoding.GetEncoding(1251).GetString(packEx.Data);
                            break;
                        case Protocols.Bin:
                            updateTableResult[@"packData"] = ((packEx.Data)).ToHexString();
                            break;
                        default:
                            updateTableResult[@"packData"] = ((packEx.Data)).ToHexString();
                            break;
                    }

                }
                else if (Last is StateFlagsPack)
                {
                    // packData concatenates each status flag's ToString with no separator;
                    // packDataStr holds the pack's short string.
                    StateFlagsPack packEx = (StateFlagsPack)Last;

                    updateTableResult[@"packDataStr"] = ((DataPack)packEx).ToShortString();
                    updateTableResult[@"packData"] = packEx.StatusFlags.Aggregate(
                        "", (current, next) => current + next.ToString());
                }
                else if (Last is NaviPack)
                {
                    // For navigation packs, packData is the IsNotConnected flag, and the position
                    // fields go into separate gpsData_ keys.
                    NaviPack packEx = (NaviPack)Last;

                    updateTableResult[@"packData"] = packEx.IsNotConnected;

                    updateTableResult[@"gpsData_altitude"] = packEx.Altitude;
                    updateTableResult[@"gpsData_course"] = packEx.Course;
                    updateTableResult[@"updateDT"] = ((DataPack)packEx).DateTime;
                    updateTableResult[@"gpsData_latitude"] = packEx.Latitude;
                    updateTableResult[@"gpsData_longitude"] = packEx.Longitude;
                    updateTableResult[@"gpsData_numOfSatellites"] = packEx.NumOfSatellites;
                    updateTableResult[@"gpsData_speed"] = packEx.Speed;
                }
                else
                {
                    updateTableResult[@"packData"] = Last.ToShortString();
                }

                return updateTableResult;
            }
        }

        /// <summary>
        /// Создает новую таблицу для передачи ее в функции Lua
        /// </summary>
        /// <param name="originalTable">Оригинальная таблица, значения которой копируются в таблицу-копию</param>
        /// <param name="tableName">Имя новой таблицы</param>
        /// <returns>Копия оригинальной таблицы</returns>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LuaTable LuaTableShallowCopy(LuaTable originalTable, string tableName)
        {
            // The shared counter is appended to the caller's prefix, so a prefix "copy" gives
            // names like copy7 and a repeated copy gets a new global table.
            string luaTableName = tableName + F2qg1SIhyc++;
            this.Lua.NewTable(luaTableName);
            LuaTable result = Lua.GetTable(luaTableName);

            IEnumerator keyEnumerator = originalTable.Keys.GetEnumerator();
            IEnumerator valueEnumerator = originalTable.Values.GetEnumerator();

            while (keyEnumerator.MoveNext() && valueEnumerator.MoveNext())
            {
                object key = keyEnumerator.Current;
                object value = valueEnumerator.Current;
                result[key] = value;
            }

            return result;
        }

        /// <summary>
        /// Sleeps 10 ms before each read, so even a timeout of 0 still makes one LuaGetPortValue
        /// call. It stops on the first value other than -1, or returns -1 once the elapsed time
        /// reaches the timeout.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int LuaWaitForPortValue(byte netPort, byte sensorNumber, int timeout)
        {
            int result;
            DateTime loadingStart = DateTime.Now;

            do
            {
                System.Threading.Thread.Sleep(10);
                result = LuaGetPortValue(netPort, sensorNumber);
            }
            while (result == -1 && (DateTime.Now - loadingStart).TotalMilliseconds < timeout);

            return result;
        }

        /// <summary>
        /// Polls LuaGetSensorValue every 100 ms until a table with result = true arrives or the
        /// timeout passes. Each failed attempt still creates a new t_data_ table, and a successful
        /// one consumes the pack it returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LuaTable LuaWaitForSensorValue(byte netPort, byte sensorNumber, int timeout)
        {
            LuaTable result;
            DateTime loadingStart = DateTime.Now;

            do
            {
                System.Threading.Thread.Sleep(100);
                result = LuaGetSensorValue(netPort, sensorNumber);
            }
            while (result[@"result"].Equals(false) && (DateTime.Now - loadingStart).TotalMilliseconds < timeout);

            return result;
        }

        /// <summary>
        /// The values are written as Lua globals named with the DataPackSizeTable_ prefix, next to
        /// a freshly created table of that name, which is what gets returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LuaTable LuaGetDataPacksSize()
        {
            this.Lua.NewTable(@"DataPackSizeTable");
            this.Lua[@"DataPackSizeTable_result"] = true;

            // Every queued pack in HBCe5Q8cGB gets the same server-request transport info before
            // GetBytes is called, so the byte count is taken with that setting applied.
            var transportInfo = new ServerPackTransportInfo(ExchangeModes.ServerRequest, string.Empty);

            foreach (var pack in this.HBCe5Q8cGB)
                pack.TransportInfo = transportInfo;
           
            // With no packs, DataPackSizeTable_sizeDataPacks is not assigned at all, while
            // allDataPacks is set to 0.
            if (this.HBCe5Q8cGB.Count > 0)
                this.Lua[@"DataPackSizeTable_sizeDataPacks"] = this.HBCe5Q8cGB.Sum(p => p.GetBytes().Count);

            this.Lua[@"DataPackSizeTable_allDataPacks"] = this.HBCe5Q8cGB.Count;

            return this.Lua.GetTable(@"DataPackSizeTable");
        }

        /// <summary>
        /// A missing file is logged and treated as empty input, which yields a table with result =
        /// false and zero CRCs instead of an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LuaTable LuaGetFileCrc(string fileName)
        {
            byte[] prefFileData;

            if (!System.IO.File.Exists(fileName))
            {
                this.ToErrorLog(@"File for CRC계산 pref.+mon. not Exists");
                prefFileData = new byte[0];
            }
            else
            {
                prefFileData = System.IO.File.ReadAllBytes(fileName);
            }

            return LuaGetCrcTableFromBytes(prefFileData);
        }

        /// <summary>
        /// Parses a profile image into a preferences block and a monitoring block. Defaults are set
        /// first, so empty input returns result = false. PerfCrcTable_pref_crc and
        /// PerfCrcTable_mon_crc stay 0 on every path; only the _full variants are computed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LuaTable LuaGetCrcTableFromBytes(byte[] prefFileData)
        {
            this.Lua.NewTable(@"PerfCrcTable");

            this.Lua[@"PerfCrcTable_result"] = false;
            this.Lua[@"PerfCrcTable_pref_data"] = new byte[0];
            this.Lua[@"PerfCrcTable_mon_data"] = new byte[0];
            this.Lua[@"PerfCrcTable_pref_crc_full"] = (int)0;
            this.Lua[@"PerfCrcTable_mon_crc_full"] = (int)0;
            this.Lua[@"PerfCrcTable_pref_crc"] = (int)0;
            this.Lua[@"PerfCrcTable_mon_crc"] = (int)0;

            // A non-empty input of 1 to 3 bytes makes BitConverter.ToInt32 throw, because it needs
            // four bytes from index 0.
            if (prefFileData.Length == 0) return this.Lua.GetTable(@"PerfCrcTable");
            else
            {
                using (var br = new Scout.Common.Converting.Bytes.BytesReader(prefFileData))
                {
                    #region pref
                    // The first four bytes are read without moving br. The value decides the
                    // header layout: when it equals 1, the reader skips that int plus three bytes
                    // and the preferences size starts at byte 7; otherwise it skips two bytes from
                    // the start and the size starts at byte 2.
                    int offset = BitConverter.ToInt32(prefFileData, 0);

                    if (offset == 1)
                    {
                        br.ReadInt32(); // readed offset
                        br.ReadByte();  // passwords size
                        br.ReadByte();  // terminal type
                        br.ReadByte(); // main pref size
                    }
                    else
                    {
                        br.ReadByte();  // passwords size
                        br.ReadByte();  // terminal type
                    }

                    // Each block is a 16-bit length followed by that many bytes: preferences
                    // first, then monitoring right after.
                    ushort prefSIZE = br.ReadUInt16();

                    var cb_pref = br.ReadBytes(prefSIZE);

                    #endregion

                    #region Мониторинг

                    ushort moSIZE = br.ReadUInt16();

                    var cb_mon = br.ReadBytes(moSIZE);
                    
                    #endregion

                    this.Lua[@"PerfCrcTable_result"] = true;
                    this.Lua[@"PerfCrcTable_pref_data"] = cb_pref;
                    this.Lua[@"PerfCrcTable_mon_data"] = cb_mon;

                    // The CRC covers each block minus its first four bytes, and only blocks longer
                    // than four bytes get one. A 10-byte block is hashed over 6 bytes, and a
                    // 4-byte block keeps 0.
                    if (cb_pref.Length > 4)
                        this.Lua[@"PerfCrcTable_pref_crc_full"] =
                            Crc16.Calculate(cb_pref.Skip(4).ToArray());

                    if (cb_mon.Length > 4)
                        this.Lua[@"PerfCrcTable_mon_crc_full"] =
                            Crc16.Calculate(cb_mon.Skip(4).ToArray());
                }

                return this.Lua.GetTable(@"PerfCrcTable");
            }
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LuaTable LuaGetDeviceCrc()
        {
            byte[] prefFileData;

            // If the current device is not a ScoutDevice, an empty array goes to the parser, so
            // the result is the default table with result = false.
            var terminal = this.GetCurrentDevice() as ScoutDevice;

            if (terminal != null)
            {
                using (var sStream = new System.IO.MemoryStream())
                {
                    using (var writer = new System.IO.BinaryWriter(sStream))
                    {
                        // The writer is closed before ToArray; a MemoryStream still returns its
                        // contents after being closed, so the full serialized profile reaches the
                        // CRC parser.
                        SharedStaticClass.WriteProfile(writer, terminal);
                        writer.Close();
                    }

                    prefFileData = sStream.ToArray();

                    sStream.Close();
                }
            }
            else
            {
                prefFileData = new byte[0];
            }

            return LuaGetCrcTableFromBytes(prefFileData);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LuaTable LuaGetDifferentDevicePreferences()
        {
            // The table is built inside ExecuteInUiThread, and its name is looked up again after
            // that call to return it. When there is no ScoutDevice, result stays false, data is
            // nil and count is 0.
            this.ExecuteInUiThread(() =>
            {
                this.Lua.NewTable(@"LuaGetDifferentDevicePreferences_table");
                this.Lua[@"LuaGetDifferentDevicePreferences_result"] = false;
                this.Lua[@"LuaGetDifferentDevicePreferences_data"] = null;
                this.Lua[@"LuaGetDifferentDevicePreferences_count"] = 0;

                var terminal = this.GetCurrentDevice() as ScoutDevice;

                if (terminal == null)
                {
                    return;
                }

                this.Lua[@"LuaGetDifferentDevicePreferences_result"] = true;

                string[] paramNames = this.FillTerminalParameters(terminal);

                this.Lua[@"LuaGetDifferentDevicePreferences_data"] = paramNames;
                this.Lua[@"LuaGetDifferentDevicePreferences_count"] = paramNames.Length;
            });

            return this.Lua.GetTable(@"LuaGetDifferentDevicePreferences_table");
        }

        /// <summary>
        /// Same pattern as the preference list but without the UI-thread hop: returns result =
        /// false with count 0 when no ScoutDevice is selected; otherwise returns the port
        /// preference names and their count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LuaTable LuaGetCurrentDevicePortPreferenceTable()
        {
            this.Lua.NewTable(@"LuaGetDifferentDevicePortPrefs");
            this.Lua[@"LuaGetDifferentDevicePortPrefs_result"] = false;
            this.Lua[@"LuaGetDifferentDevicePortPrefs_data"] = null;
            this.Lua[@"LuaGetDifferentDevicePortPrefs_count"] = 0;

            var terminal = this.GetCurrentDevice() as ScoutDevice;

            if (terminal == null)
            {
                return this.Lua.GetTable(@"LuaGetDifferentDevicePortPrefs");
            }

            this.Lua[@"LuaGetDifferentDevicePortPrefs_result"] = true;

            string[] paramNames = this.ScoutDevicePortsPreferencesEx(terminal);

            this.Lua[@"LuaGetDifferentDevicePortPrefs_data"] = paramNames;
            this.Lua[@"LuaGetDifferentDevicePortPrefs_count"] = paramNames.Length;

            return this.Lua.GetTable(@"LuaGetDifferentDevicePortPrefs");
        }

        /// <summary>
        /// The device list is cleared even when OsQeHdn2uK is null, in which case the method
        /// returns false without sending a request.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool LuaUpdateTerminalList()
        {
            this.LuaClearDeviceList();

            if (this.OsQeHdn2uK != null)
            {
                // The flag is reset before the request so only a completion signalled after this
                // point ends the wait.
                this.dHkgba9kiY = false;

                this.OsQeHdn2uK.GetValidTerminals();

                // 120 polls of 100 ms give about 12 seconds for dHkgba9kiY to become true before
                // the refresh is reported as failed.
                int timeOut = 120;

                do
                {
                    --timeOut;

                    System.Threading.Thread.Sleep(100);
                }
                while (timeOut > 0 && !this.dHkgba9kiY);

                if (!this.dHkgba9kiY)
                {
                    this.ToErrorLog("Не удалось обновить список терминалов");
                    return false;
                }
                else
                {
                    this.ToLog("Список терминалов обновлен");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Calls DispatchState first and then returns the folder of ScriptFileName.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string LuaGetCurrentScriptPath()
        {
            this.DispatchState();

            return System.IO.Path.GetDirectoryName(this.ScriptFileName);
        }

        /// <summary>
        /// Requests size bytes of device memory from address, appends any bytes received to
        /// fileName, and returns how many were written; 0 means nothing was received or saved.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ushort LuaGetDeviceMemoryDump(string fileName, uint address, ushort size)
        {
            this.DispatchState();

            byte[] data = new byte[0];
            var memoryDumpPack = (MemoryDumpPack)this.ya7exL7wje.CreatePack((Scout.MT600.Packs.Enums.PackType)SharedStaticClass.PACK_TYPE_FOR_MEMORY_DUMP);
            memoryDumpPack.Address = address;
            memoryDumpPack.DumpSize = size;
            memoryDumpPack.Dump = new byte[0];

            // d1PgGtpptL is cleared right before the command is sent, ahead of WaitForResult.
            this.d1PgGtpptL.Clear();

            this.OsQeHdn2uK.SendCommand(
                this.TerminalId,
                (ushort)memoryDumpPack.Type,
                memoryDumpPack.GetDataBytes().ToArray());

            // WaitForResult gets 5000 for the memory dump task; only if it succeeds does the code
            // poll eBfeNch6Cg for a non-empty dump, 100 times at 10 ms, for about one more second.
            if (this.WaitForResult(ScoutConfig.Transport.ConfigurationService.ConfigurationTasksType.MemoryDump,
                String.Format("Чтение памяти по адресу {0:x8}", address),
                String.Format("Не удалось прочитать память по адресу {0:x8}", address), 5000))
            {
                int timeOut = 100;

                do
                {
                    System.Threading.Thread.Sleep(10);
                    --timeOut;

                    if (this.eBfeNch6Cg != null && this.eBfeNch6Cg.Dump != null && this.eBfeNch6Cg.Dump.Length != 0)
                    {
                        break;
                    }
                }
                while (timeOut > 0);

                var dumpPack = this.eBfeNch6Cg;

                if (dumpPack != null)
                {
                    data = dumpPack.Dump;
                }
            }

            if (data.Length > 0)
            {
                // An existing file is opened in Append mode, so repeated calls with the same name
                // lay dumps end to end; otherwise the file is created and opened with read/write
                // sharing.
                if (System.IO.File.Exists(fileName))
                {
                    using (var fs = System.IO.File.Open(fileName, System.IO.FileMode.Append))
                    {
                        using (var bw = new System.IO.BinaryWriter(fs))
                        {
                            bw.Write(data);
                        }
                    }
                }
                else
                {
                    using (var fs = System.IO.File.Open(fileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
                    {
                        using (var bw = new System.IO.BinaryWriter(fs))
                        {
                            bw.Write(data);
                        }
                    }

                }

            }

            // The byte count is returned as ushort, matching the ushort size parameter used in the
            // request.
            return (ushort)data.Length;
        }

        /// <summary>
        /// Returns false without sending anything when no ScoutDevice is selected or the factory
        /// does not produce a StartTestPack; otherwise the result is WaitForResult's answer for the
        /// Test task.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool LuaStartTest(byte testId)
        {
            var terminal = this.GetCurrentDevice() as ScoutDevice;

            if (terminal != null)
            {
                var startTestPack = PacksFactory.Instance.CreatePack((Scout.MT600.Packs.Enums.PackType)SharedStaticClass.PACK_TYPE_FOR_START_TEST) as StartTestPack;

                if (startTestPack == null) return false;

                startTestPack.IsClearPack = false;
                startTestPack.TestNumber = testId;
                var allBytes = new List<byte>();

                allBytes.AddRange(BitConverter.GetBytes((ushort)startTestPack.Type));
                allBytes.AddRange(startTestPack.GetDataBytes());

                this.d1PgGtpptL.Clear();

                // The pack type is passed on its own, and only the data bytes are sent as the
                // payload.
                this.OsQeHdn2uK.SendCommand(
                    this.TerminalId,
                    (ushort)startTestPack.Type,
                    startTestPack.GetDataBytes().ToArray());

                this.ToLog("Старт тестирования");

                // Success depends on WaitForResult seeing the Test task finish within 5000; the
                // log line above is written before that outcome is known.
                return WaitForResult(ScoutConfig.Transport.ConfigurationService.ConfigurationTasksType.Test,
                    "Старт теста", "Не удалось запустить тест", 5000);

            }
            else
            {
                this.ToErrorLog("Не выбран терминал");
                return false;
            }
        }
    }
}
