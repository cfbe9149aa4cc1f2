/*
 * Lua-callable terminal operations that each build an MT600 pack, send it to the connected
 * terminal and wait for an acknowledgement, plus calls that collect incoming data packs and read
 * them back. Most methods share one sequence: DispatchState, create the pack through
 * ya7exL7wje.CreatePack, fill its fields, clear d1PgGtpptL, send through OsQeHdn2uK, then return
 * or use the outcome of WaitForTaskResult. LuaGetDataPacks empties the uaHeYx1B5Z list, lets the
 * terminal report for a while and returns how many packs arrived. LuaGetPortValue then removes
 * those packs one at a time, always under a lock on the same list. The snapshot methods catch and
 * log every exception; the other methods let parse and cast exceptions reach the Lua caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using NLua;
using LorlaTor.Terminal;
using LorlaTor.Transport.ConfigurationService;
using LorlaTor.Transport.Helpers;
using LorlaTor.Transport.Transport;
using Scout.Common.Converting.Bytes;
using Scout.Common.Enums;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using DateTimePack = Scout.MT600.Packs.DataPacks.DateTimePack;
using NaviPack = Scout.MT600.Packs.DataPacks.NaviPack;
using RetransmitPack = Scout.MT600.Packs.DataPacks.RetransmitPack;
using SmsPack = Scout.MT600.Packs.DataPacks.SmsPack;
using StateBytePack = Scout.MT600.Packs.DataPacks.StateBytePack;
using StateFlagsPack = Scout.MT600.Packs.DataPacks.StateFlagsPack;
using StateIntPack = Scout.MT600.Packs.DataPacks.StateIntPack;
using StateSBytePack = Scout.MT600.Packs.DataPacks.StateSBytePack;
using StateUIntPack = Scout.MT600.Packs.DataPacks.StateUIntPack;
using StateUShortPack = Scout.MT600.Packs.DataPacks.StateUShortPack;

namespace LorlaTor.StandManagerPanel
{
    public partial class LuaAdapter
    {
        /// <summary>
        /// Получение снимка с камеры по номеру порта.
        /// </summary>
        /// <param name="camNumber">Номер порта камеры.</param>
        /// <returns>Массив байтов снимка или пустой массив.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] LuaCreateAndGetSnapshot(byte camNumber)
        {
            // Any failure while creating, sending or waiting is logged, and the caller gets an
            // empty array rather than an exception. This includes an InvalidCastException if the
            // created pack is not a SnapshotPack.
            try
            {
                var snapshotPack = (SnapshotPack)ya7exL7wje.CreatePack(PackType.CamSnapshotStateV2);
                snapshotPack.CamMask = camNumber;
                snapshotPack.ImageResolution = 22;
                snapshotPack.CompressionRatio = 23;
                var bytes = new List<byte>();
                bytes.AddRange(BitConverter.GetBytes((ushort)snapshotPack.Type));
                bytes.AddRange(snapshotPack.GetDataBytes());
                // Cleared before SendCommand, so whatever it held from an earlier exchange is gone
                // before any reply to this command can arrive.
                d1PgGtpptL.Clear();
                OsQeHdn2uK.SendCommand(TerminalId, (ushort)snapshotPack.Type, snapshotPack.GetDataBytes().ToArray());
                // The boolean from the wait is ignored, so the snapshot is read whether or not the
                // acknowledgement came.
                WaitForTaskResult(ConfigurationTasksType.AckQuestion,
                    ProtectedStrings.Get(0x0000b274),
                    ProtectedStrings.Get(0x0000b2c4), 5000);
                // The snapshot is read after the acknowledgement wait, so it is the new one.
                var snapshot = LuaGetLastSnapshot();
                return snapshot;
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            return new byte[0];
        }

        /// <summary>
        /// Возвращает последний полученный снимок.
        /// </summary>
        /// <returns>Массив байт снимка или пустой массив.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] LuaGetLastSnapshot()
        {
            try
            {
                // FindSnapshot returning null means no snapshot is held; that case falls through
                // to the empty array below.
                var snapshot = FindSnapshot(12, null);
                if (snapshot != null)
                    return snapshot.GetImageBytes();
            }
            catch (Exception ex)
            {
                LogException(ex);
            }
            return new byte[0];
        }

        /// <summary>
        /// Создание и отправка пакета с данными, не раслылаемыми по устройству.
        /// </summary>
        /// <param name="netPort">Сетевой адрес порта передачи.</param>
        /// <param name="sensorNumber">Сетевой адрес датчика.</param>
        /// <param name="type">Строка, совпадающая с Caption-ом типа, или идентификатор типа в формате строки.</param>
        /// <param name="table">Таблица, содержащая значения полей для создаваемого пакета.</param>
        /// <returns>Результат операции.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaSetSensorValue(byte netPort, byte sensorNumber, string type, LuaTable table)
        {
            DispatchState();
            DataTypesWithCaption dataType;
            ushort dataTypeCode;
            // A numeric string is matched against the data type codes, for example "5" finds the
            // type whose Code is 5. Anything that fails ushort parsing, such as "-1" or "70000",
            // is looked up as a short unique name instead.
            if (ushort.TryParse(type, out dataTypeCode))
            {
                dataType = DataTypesWithCaption.DataTypes.FirstOrDefault(dt => dt.Code.Equals(dataTypeCode));
            }
            else
            {
                 dataType = DataTypesWithCaption.GetDataTypeByShortUniqueName(type);
            }

            if (dataType == null)
            {
                LogError(ProtectedStrings.Get(0x0000b108));
                return false;
            }

            // When the created pack is not a DataPack, the method returns false without logging
            // anything.
            var pack = ya7exL7wje.CreatePack(dataType.DataType) as DataPack;
            if (pack == null)
                return false;

            // Local time is used here, while LuaSetCurrentTime sends UTC. For NaviPack this value
            // remains only when the table has no date/time field.
            pack.DateTime = DateTime.Now;
            pack.IsClearPack = false;
            pack.IsSourceData = false;
            pack.NetPort = netPort;
            pack.SensorNumber = sensorNumber;
            pack.NetNumber = uT7eCNfimF;

            // A missing value key becomes an empty string. The numeric Parse calls below then
            // throw FormatException, while StateFlagsPack ignores the value and RetransmitPack
            // sends zero-length data.
            var value = table[ProtectedStrings.Get(0x000045e6)] == null
                ? ""
                : table[ProtectedStrings.Get(0x000045e6)].ToString();

            // The type checks run in order and the first match decides which fields are filled. A
            // pack type that matches none of them ends in return false, and nothing is sent.
            if (pack is StateBytePack)
                ((StateBytePack) pack).State = byte.Parse(value);
            else if (pack is StateIntPack)
                ((StateIntPack) pack).State = int.Parse(value);
            else if (pack is StateSBytePack)
                ((StateSBytePack) pack).State = sbyte.Parse(value);
            else if (pack is StateUIntPack)
                ((StateUIntPack) pack).State = uint.Parse(value);
            else if (pack is StateUShortPack)
                ((StateUShortPack) pack).State = ushort.Parse(value);
            else if (pack is RetransmitPack)
            {
                ((RetransmitPack) pack).Data = Encoding.GetEncoding(1251)
                    .GetBytes(value);
                // Code page 1251 (Windows Cyrillic) turns the value into bytes. Protocol becomes
                // MODBUS_ASCII when that member is among the enum's values, otherwise 0. The port
                // key is required: when it is missing, ToString on null throws
                // NullReferenceException.
                var protocols = Enum.GetValues(typeof (Protocols)).Cast<Protocols>().ToList();
                ((RetransmitPack) pack).Protocol = protocols.Exists(protocol => protocol == Protocols.MODBUS_ASCII) ? protocols.First(protocol => protocol == Protocols.MODBUS_ASCII):0;
                ((RetransmitPack) pack).RetransmitPort = ushort.Parse(table[ProtectedStrings.Get(0x0000b31c)].ToString());
            }
            else if (pack is StateFlagsPack)
            {
                // Flags packs take nothing from the table; they are sent with IsClearPack switched
                // on.
                pack.IsClearPack = true;
            }
            else if (pack is SmsPack)
            {
                ((SmsPack) pack).PhoneNumber = table[ProtectedStrings.Get(0x000051cc)].ToString();
                ((SmsPack) pack).Text = table[ProtectedStrings.Get(0x0000302e)].ToString();
            }
            else if (pack is NaviPack)
            {
                var naviPack = (NaviPack) pack;
                // Every navigation key read with ToString is required, so a missing one throws
                // NullReferenceException. The double.Parse calls use the thread's current culture,
                // so the expected decimal separator follows that culture.
                naviPack.Altitude = short.Parse(table[ProtectedStrings.Get(0x0000b33c)].ToString());
                naviPack.Course = ushort.Parse(table[ProtectedStrings.Get(0x0000b350)].ToString());
                
                // A DateTime value is used as is, and any other non-null value is parsed from its
                // string form. A null value keeps the DateTime.Now assigned before the type
                // checks.
                if (table[ProtectedStrings.Get(0x0000b360)] is DateTime)
                {   // Если таблица содержит поле типа Дата/Время, проставляем в пакете соответствующее значение
                    naviPack.DateTime = (DateTime)table[ProtectedStrings.Get(0x0000b360)];
                }
                else
                {
                    // Иначе приводим строковую дату к типу Дата/время.
                    if(table[ProtectedStrings.Get(0x0000b360)] != null)
                        naviPack.DateTime = DateTime.Parse(table[ProtectedStrings.Get(0x0000b360)].ToString());
                }
                
                
                naviPack.Latitude = double.Parse(table[ProtectedStrings.Get(0x0000b374)].ToString());
                naviPack.Longitude = double.Parse(table[ProtectedStrings.Get(0x0000b388)].ToString());
                naviPack.NumOfSatellites = byte.Parse(table[ProtectedStrings.Get(0x0000b39e)].ToString());
                naviPack.Speed = double.Parse(table[ProtectedStrings.Get(0x0000b3c0)].ToString());

                // The navigation system list is always set to GPS alone, whatever the table holds.
                naviPack.NavigationSystemTypes = new List<NaviType> {NaviType.GPS};
            }
            else
                return false;

            var data = new List<byte>();
            data.AddRange(BitConverter.GetBytes((ushort) pack.Type));
            data.AddRange(pack.GetDataBytes());
            // Cleared before sending for the same reason as in the snapshot call: stale content
            // must not remain when the reply comes back.
            d1PgGtpptL.Clear();

            OsQeHdn2uK.SendCommand(TerminalId, (ushort) pack.Type, pack.GetDataBytes().ToArray());

            // The acknowledgement outcome is the method's result.
            return WaitForTaskResult(ConfigurationTasksType.AckQuestion, ProtectedStrings.Get(0x0000b3ce),
                ProtectedStrings.Get(0x0000b41e), 5000);
        }

        /// <summary>
        /// Задание системного времени.
        /// </summary>
        /// <returns>Результат операции.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaSetCurrentTime()
        {
            DispatchState();
            // The direct cast throws InvalidCastException, uncaught here, if the created pack is
            // not a DateTimePack.
            var dateTimePack = (DateTimePack) ya7exL7wje.CreatePack(PackType.DateTimeState);
            dateTimePack.DateState = DateTime.Now.ToUniversalTime();
            // DateState and DateTime each read the clock separately, so the two may differ by a
            // few ticks.
            dateTimePack.DateTime = DateTime.Now.ToUniversalTime();
            dateTimePack.IsClearPack = false;
            dateTimePack.IsSourceData = false;
            dateTimePack.NetNumber = uT7eCNfimF;
            dateTimePack.NetPort = 255;

            var data = new List<byte>();
            data.AddRange(BitConverter.GetBytes((ushort) dateTimePack.Type));
            data.AddRange(dateTimePack.GetDataBytes());
            d1PgGtpptL.Clear();

            OsQeHdn2uK.SendCommand(TerminalId, (ushort) dateTimePack.Type, dateTimePack.GetDataBytes().ToArray());

            return WaitForTaskResult(ConfigurationTasksType.AckQuestion, ProtectedStrings.Get(0x0000b45c),
                ProtectedStrings.Get(0x0000b4a4), 5000);
        }

        /// <summary>
        /// Получение или сброс состояния модема.
        /// </summary>
        /// <param name="getState">True - получить состояние, false - сбросить его.</param>
        /// <returns> Состояние модема.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte LuaModemState(bool getState)
        {
            DispatchState();
            // With true the current state is only read. With false it is reset to NoData and that
            // reset value is returned as a byte.
            if (getState)
                return (byte) rQbeqXgcGV;

            rQbeqXgcGV = ModemState.NoData;
            return (byte) rQbeqXgcGV;
        }

        /// <summary>
        /// Задание серийного номера терминала.
        /// </summary>
        /// <param name="serialId">Серийный номер.</param>
        /// <param name="password">Пароль устройства.</param>
        /// <returns>Новый id устройства или пустая строка.</returns>
        /// <remarks>При невалидном серийном номере id не меняется и возвращается id терминала, указанный при подключении.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string LuaTerminalIdInfo(string serialId, string password)
        {
            DispatchState();
            uint newSerialId;
            // When the connection check fails, nothing is sent and an empty string is returned.
            var isConnected = CheckConnection();
            if (!isConnected)
            {
                LogError(ProtectedStrings.Get(0x0000b4da));
                return "";
            }

            // A serial id that does not parse as uint leaves the terminal unchanged and returns
            // the current TerminalId text, so callers can tell this case apart from a failed send.
            if (!uint.TryParse(serialId, out newSerialId))
            {
                LogWarning(ProtectedStrings.Get(0x0000b522) + TerminalId.SerialId);
                return TerminalId.ToString();
            }

            // The hash is built with the terminal's current serial id, not the new one. uint.Parse
            // throws if TerminalId.SerialId is not numeric.
            var passwordHash = CryptoHelper.CreateDevicePasswordHash(password, uint.Parse(TerminalId.SerialId));
            var data = new List<byte>();
            // The payload is the password hash bytes followed by the bytes of the new serial id.
            // The cast below throws InvalidCastException unless OsQeHdn2uK is a LocalConnect.
            data.AddRange(passwordHash);
            data.AddRange(ByteArrayConverter.ToByteArray(newSerialId));
            d1PgGtpptL.Clear();

            ((LocalConnect) OsQeHdn2uK).SendConfiguration(ConfigurationTasksType.TerminalIdInformation, TerminalId,
                data.ToArray());
            
            // On success the caller's string is returned as given; uint.TryParse accepts
            // surrounding whitespace, so " 123" comes back with its space. On failure the result
            // is an empty string.
            return WaitForTaskResult(ConfigurationTasksType.TerminalIdInformation,
                ProtectedStrings.Get(0x0000b53e) + serialId, ProtectedStrings.Get(0x0000b58c) + serialId, 5000) ? serialId : "";
        }

        /// <summary>
        /// Сбросить информацию о связанных устройствах.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaClearDeviceList()
        {
            DispatchState();
            // Copying the handler to a local means the null check and the call see the same
            // delegate, even if the field changes in between.
            var clearHandler = KaSez3mpLb;
            clearHandler?.Invoke();
        }

        /// <summary>
        /// Задать текущее устройство по идентификатору терминала.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaSetCurrentDevice()
        {
            DispatchState();
            // Same local-copy pattern; the handler receives the TerminalId this adapter works
            // with.
            var setDeviceHandler = A3LgTnD1wA;
            setDeviceHandler?.Invoke(TerminalId);
        }

        /// <summary>
        /// Отчищает аккумулирующую структуру в приложении.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaClearPortValues()
        {
            DispatchState();
            // The lock matches the one used by LuaGetDataPacks and LuaGetPortValue, so the list is
            // not read while it is being emptied.
            lock (uaHeYx1B5Z)
                uaHeYx1B5Z.Clear();

            HBCe5Q8cGB.Clear();
            // Resets the modem state to NoData; this goes through LuaModemState, so DispatchState
            // runs a second time.
            LuaModemState(false);
        }

        /// <summary>
        /// Отправка команды инициализации состояния устройства.
        /// </summary>
        /// <param name="time">Таймаут ожидания данных в [c].</param>
        /// <returns>Количество полученных данных.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int LuaGetDataPacks(byte time)
        {
            DispatchState();
            // Starts with the same reset as LuaClearPortValues, so the count returned at the end
            // covers only packs that arrive during this call.
            lock (uaHeYx1B5Z)
                uaHeYx1B5Z.Clear();

            HBCe5Q8cGB.Clear();
            LuaModemState(false);

            var device = GetCurrentDevice();
            // Without a current device the call logs an error and returns 0 without changing the
            // work mode.
            if (device == null)
            {
                LogError(ProtectedStrings.Get(0x0000b5be));
                return 0;
            }

            // The mode to restore afterwards is DeviceInfo for Work and for any other mode, and
            // Idle for Slave.
            var workMode = WorkModes.DeviceInfo;
            if (device.WorkMode == VirtualWorkMode.Work)
                workMode = WorkModes.DeviceInfo;
            else if (device.WorkMode == VirtualWorkMode.Slave)
                workMode = WorkModes.Idle;

            LuaChangeWorkMode((byte) WorkModes.DeviceStatus);

            // The do-while sleeps in one-second steps until at least time seconds have passed,
            // blocking the calling thread. For example, time 3 sleeps three times, and time 0
            // still sleeps once.
            var start = DateTime.Now;
            do
            {
                Thread.Sleep(1000);
            } while ((DateTime.Now - start).TotalSeconds < time);

            // On any connection other than LocalConnect, DeviceInfo is restored regardless of the
            // device's mode.
            workMode = OsQeHdn2uK is LocalConnect ? workMode : WorkModes.DeviceInfo;

            LuaChangeWorkMode((byte) workMode);

            lock (uaHeYx1B5Z)
                return uaHeYx1B5Z.Count;
        }

        /// <summary>
        /// Получает значение из филдов образовавшихся после ответа на команду инициализации состояния устройства.
        /// </summary>
        /// <param name="netPort">Сетевой номер порта/bus-а.</param>
        /// <param name="sensorNumber">Сетевой номер датчика.</param>
        /// <returns>Значение регистра.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int LuaGetPortValue(byte netPort, byte sensorNumber)
        {
            lock (uaHeYx1B5Z)
            {
                // The most recently added pack for this port and sensor is taken and removed, so
                // repeated calls walk back through older packs. The call returns -1 once none are
                // left.
                var portPack = uaHeYx1B5Z.LastOrDefault(
                    dataPack =>
                        dataPack.NetPort == netPort && dataPack.SensorNumber == sensorNumber);
                if (portPack == null)
                    return -1;
                
                uaHeYx1B5Z.Remove(portPack);

                if (portPack is StateUShortPack)
                    return ((StateUShortPack) portPack).State;

                // A State above int.MaxValue wraps to a negative int under the default unchecked
                // context, for example 4294967295 gives -1.
                if (portPack is StateUIntPack)
                    return (int) ((StateUIntPack) portPack).State;

                // A negative signed byte is returned as its magnitude, so -5 gives 5.
                if (portPack is StateSBytePack)
                    return ((StateSBytePack) portPack).State >= 0
                        ? ((StateSBytePack) portPack).State
                        : -1*((StateSBytePack) portPack).State;

                if (portPack is StateBytePack)
                    return ((StateBytePack) portPack).State;

                // A navigation pack gives 0 when it reports no connection, otherwise its satellite
                // count.
                if (portPack is NaviPack)
                    return ((NaviPack) portPack).IsNotConnected ? 0 : ((NaviPack) portPack).NumOfSatellites;

                if (portPack is ModemStatePack)
                    return (int)((ModemStatePack)portPack).ServerConnect;
            }
            // -2 means a pack was found but is of none of the types above. That pack has already
            // been removed from the list.
            return -2;
        }
    }
}
