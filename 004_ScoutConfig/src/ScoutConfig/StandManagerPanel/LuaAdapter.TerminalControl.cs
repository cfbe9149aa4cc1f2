/*
 * Lets Lua scripts run through NLua read and change a terminal device's settings and drive the
 * host UI. Device requests share one pattern: clear _taskList, send a command through
 * _configurationTransport, then block in RunOperation with a 5000 timeout. Replies are then taken
 * from fields such as _mainSettingsDataPack, _wireSettingsDataPack, _nodePack and
 * _terminalToWorkMode, not from the send call. Most entry points call DispatchState first. A
 * single state window is shared through _stateWindowView, and when the user closes it, Stop() is
 * called on the adapter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using ReportExtensions;
using Scout.Common;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using ScoutConfig.SharedClasses;
using ScoutConfig.StandManagerPanel.Models;
using ScoutConfig.StandManagerPanel.Views;
using ScoutConfig.Terminal;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.ServiceObjects;
using ScoutConfig.Transport.Transport;
using NLua;

namespace ScoutConfig.StandManagerPanel
{
     public partial class LuaAdapter
    {
        /// <summary>
        /// Returns the global Lua table MainSettingsLUA, holding the main settings under the key
        /// RawBytes. The device is queried only when the transport is a LocalConnect. With any
        /// other transport, the method reports whatever _mainSettingsDataPack already holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public LuaTable LuaGetMainSettings()
        {
            // _taskList is emptied before each device request, as in every request method of this
            // class.
            _taskList.Clear();
            // NewTable assigns a fresh empty table to the global name, so no keys from an earlier
            // call survive in it.
            Lua.NewTable("MainSettingsLUA");
            var table = Lua.GetTable("MainSettingsLUA");
            MainSettingsDataPack configurationDataPack = null;
            if (_configurationTransport is LocalConnect)
            {
                ((LocalConnect)_configurationTransport).SendCommand(TerminalId, (ushort)PackType.GetMainSettings, new byte[0]);
                // RunOperation's result is ignored here. Success is judged only by whether
                // _mainSettingsDataPack is non-null afterwards.
                RunOperation(ConfigurationTasksType.GetTerminalList, "", "", 5000);
            }
            configurationDataPack = _mainSettingsDataPack;
            if (configurationDataPack != null)
            {
                table["RawBytes"] = configurationDataPack.GetDataBytes();
            }
            else
            {
                // When no settings exist, a message is printed and the empty table is still
                // returned, so the script must check for RawBytes itself.
                Print("Информация о параметрах устройства нет.");
            }

            return table;
        }

        /// <summary>
        /// Works the same way as LuaGetMainSettings, but for wire settings. It fills the global
        /// WireSettingsLUA from _wireSettingsDataPack under the key RawBytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LuaTable LuaGetWiresConfig()
        {
            _taskList.Clear();
            Lua.NewTable("WireSettingsLUA");
            var table = Lua.GetTable("WireSettingsLUA");
            WireSettingsDataPack wireSettingsDataPack = null;
            if (_configurationTransport is LocalConnect)
            {
                ((LocalConnect)_configurationTransport).SendCommand(TerminalId, (ushort)PackType.GetWireSettings, new byte[0]);
                RunOperation(ConfigurationTasksType.GetTerminalList, "", "", 5000);
            }

            wireSettingsDataPack = _wireSettingsDataPack;

            if (wireSettingsDataPack != null)
            {
                table["RawBytes"] = wireSettingsDataPack.GetDataBytes();
            }
            else
            {
                Print("Информация о настройках проводов отсутствует.");
            }
            return table;
        }


        /// <summary>
        /// Asks for terminal info with SendConfiguration rather than SendCommand. It then copies
        /// nine fields of _nodePack into the global table DeviceInfoLUA. The table stays empty when
        /// no node pack is present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LuaTable LuaGetDeviceInfo()
        {
            _taskList.Clear();
            NodePack nodePack = null;
            Lua.NewTable("DeviceInfoLUA");
            var table = Lua.GetTable("DeviceInfoLUA");
       
            if (_configurationTransport is LocalConnect)
            {
                ((LocalConnect)_configurationTransport).SendConfiguration(ConfigurationTasksType.GetTerminalInfo, TerminalId, new byte[0]);
                RunOperation(ConfigurationTasksType.GetTerminalInfo, "", "", 5000);
            }

            nodePack = _nodePack;

            if (nodePack != null)
            {
                table["BootloaderVersion"] = nodePack.BootloaderVersion;
                table["BuildNumber"] = nodePack.BuildNumber;
                table["CalibrationTableCrc"] = nodePack.CalibrationTableCrc;
                table["DeviceType"] = nodePack.DeviceType;
                table["FirmwareVersion"] = nodePack.FirmwareVersion;
                table["HardwareVersion"] = nodePack.HardwareVersion;
                table["NetNumber"] = nodePack.NetNumber;
                table["SettingsCrc"] = nodePack.SettingsCrc;
                table["WireSettingsCrc"] = nodePack.WireSettingsCrc;
            }
            else
            {
                Print("Информация о приборе отсутствует.");
            }
            return table;
        }

        /// <summary>
        /// Raises _changeDeviceEvent with an id holding only the net number. It returns true if
        /// GetCurrentDevice yields a device afterwards. With no subscriber, the result just
        /// reflects the device that was already current.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaSelectDeviceByNetNumber(byte deviceNetNumber)
        {
            DispatchState();
            _changeDeviceEvent?.Invoke(new UniqueTerminalId { NetNumber = deviceNetNumber});
            return GetCurrentDevice() != null;
        }

        /// <summary>
        /// Turns the pending sensor requests into a Lua table keyed "SensorNumber:NetPort". For
        /// example, sensor 3 on port 1 gets the key "3:1", and its entry is also kept as the global
        /// table "Sensor_3:1". If two requests share the same pair, the later one overwrites the
        /// earlier.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LuaTable LuaGetSensorsValuesTable()
        {
            Lua.NewTable("SensorsValues");
            var result = Lua.GetTable("SensorsValues");
            lock (_sensorUpdateRequest)
            {
                // The loop runs over a copy of the shared collection, taken while the lock is
                // held.
                var dataPacks = new List<DataPack>();
                dataPacks.AddRange(_sensorUpdateRequest); 
                foreach (DataPack dataPack in dataPacks)
                {
                    var valueLuaTable = LuaGetSensorValue(dataPack.NetPort, dataPack.SensorNumber);
                    var sensorValue = valueLuaTable["raw"];

                    var tableTemplate = $"Sensor_{dataPack.SensorNumber}:{dataPack.NetPort}";
                    Lua.NewTable(tableTemplate);
                    var sensorValueLuaTable = Lua.GetTable(tableTemplate);
                    sensorValueLuaTable["SensorNumber"] = dataPack.SensorNumber;
                    sensorValueLuaTable["NetPort"] = dataPack.NetPort;
                    sensorValueLuaTable["raw"] = sensorValue;
                    result[$"{dataPack.SensorNumber}:{dataPack.NetPort}"] = sensorValueLuaTable;
                }
                // The queue is cleared under the same lock, so each pending request is reported
                // once.
                _sensorUpdateRequest.Clear();
            }
            return result;
        }

        /// <summary>
        /// Sends the mode to the current ScoutDevice by its Identificator and returns the
        /// transport's answer. Unlike LuaChangeWorkMode, it does not wait in RunOperation. The
        /// int-to-byte cast keeps only the low byte, so 258 becomes 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaSetWorkMode(int workMode )
        {
            var device = GetCurrentDevice() as ScoutDevice;
            if (device != null)
            {
                StatusOut("Событие Режим работы будет изменен");
                return _configurationTransport.SetWorkMode(device.Identificator, (byte)workMode);
            }
            Print("Очередь работы с выбранным устройством пуста! Возможно, выбранно недоступное устройство. Продолжить работу.");
            return false;
        }

        /// <summary>
        /// Reads a script as Windows-1251 text and runs it with the chunk name "Lua.Dofile". It
        /// returns the values the chunk returns. File errors propagate to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object[] Dofile(string path)
        {
            var text = GetTextFromFile1251(path);
            return Lua.DoString(text, "Lua.Dofile");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetTextFromFile1251(string path)
        {
            var encoding = Encoding.GetEncoding(1251);
            return File.ReadAllText(path, encoding);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LuaTable LuaMessagebox(string text, bool input, LuaTable items, string formCaption = " ", string defaultString = "")
        {
            DispatchState();

            int result = 0;
            string inputValue = "";
            Invoke(()=>
            {
            });
            Lua.NewTable("MessageBRes");
            Lua["MessageBRes.result"] = result;
            Lua["MessageBRes.inputValue"] = inputValue;
            

            return Lua.GetTable("MessageBRes");
        }

        /// <summary>
        /// Called while a window is open, this only replaces its text. If the caller is not on the
        /// window's dispatcher thread, the change is marshalled there synchronously with
        /// Dispatcher.Invoke. With no window open, it creates one through Invoke and hooks
        /// OnViewClosing, so a user close will stop the script.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaShowStateWindow(string text)
        {
            DispatchState();
            if (_stateWindowView != null)
            {
                if (_stateWindowView.Dispatcher.Thread != Thread.CurrentThread)
                {
                    _stateWindowView.Dispatcher.Invoke(new Action(() =>
                    {
                        _stateWindowView.txbInfo.Text = text;
                    }));
                }
                else
                {
                    _stateWindowView.txbInfo.Text = text;
                }
            }
            else
            {
                Invoke(() =>
                {
                    _stateWindowView = new LuaStateWindowView(text);
                    _stateWindowView.Closing += OnViewClosing;
                    _stateWindowView.Show();
                });
            }
        }

        /// <summary>
        /// Same flow as LuaShowStateWindow, but driven by a table. The "message" key must be
        /// present, since ToString is called on it. A "progress" value is parsed with double.Parse
        /// in the current culture and shows the bar; for example, "40" sets the bar to 40. Leaving
        /// out "progress" hides the bar and resets it to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaShowModernStateWindow(LuaTable param)
        {
            DispatchState();
            if (_stateWindowView != null)
            {
                if (!ReferenceEquals(_stateWindowView.Dispatcher.Thread, Thread.CurrentThread))
                {
                    _stateWindowView.Dispatcher.Invoke(new Action(() =>
                    {
                        _stateWindowView.ViewModel.Info = param["message"].ToString();
                        if (param["progress"] != null)
                        {
                            _stateWindowView.ViewModel.ProgressBarVisibility = Visibility.Visible;
                            _stateWindowView.ViewModel.ProgressBarValue = double.Parse(param["progress"].ToString());
                        }
                        else
                        {
                            _stateWindowView.ViewModel.ProgressBarVisibility = Visibility.Collapsed;
                            _stateWindowView.ViewModel.ProgressBarValue = 0f;
                        }
                    }));
                }
                else
                {
                    _stateWindowView.ViewModel.Info = param["message"].ToString();
                    if (param["progress"] != null)
                    {
                        _stateWindowView.ViewModel.ProgressBarVisibility = Visibility.Visible;
                        _stateWindowView.ViewModel.ProgressBarValue = double.Parse(param["progress"].ToString());
                    }
                    else
                    {
                        _stateWindowView.ViewModel.ProgressBarVisibility = Visibility.Collapsed;
                        _stateWindowView.ViewModel.ProgressBarValue = 0f;
                    }
                }
            }
            else
            {
                Invoke(() =>
                {
                    _stateWindowView = new LuaStateWindowView(param);
                    _stateWindowView.Closing += OnViewClosing;
                    _stateWindowView.Show();
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaHideStateWindow()
        {
            // The window is captured in a local, so the queued close acts on this exact instance
            // even if the field changes.
            var w = _stateWindowView;
            if (w == default(LuaStateWindowView)) return;

            Invoke(() =>
            {
                // Unhooking OnViewClosing before Close means closing the window from code does not
                // call Stop().
                w.Closing -= OnViewClosing;
                w.Close();
                // The field is cleared only if it still refers to this window, so a window opened
                // in the meantime is kept.
                if (ReferenceEquals(_stateWindowView, w)) _stateWindowView = null;
            });
        }

        /// <summary>
        /// Runs when the user closes the state window: it forgets the window and calls Stop().
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnViewClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _stateWindowView = null;
            Stop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaSetPrintLogState(bool printLog)
        {
            _printLogState = printLog;
        }

        /// <summary>
        /// A null name throws ArgumentNullException straight to the script, because the check sits
        /// outside the try. Exceptions raised by the _luaSaveReportAs handler are caught and
        /// printed instead. With no handler attached, nothing happens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public void LuaSaveReportAs(string fileName)
        {
            DispatchState();

            if (fileName == null) throw new ArgumentNullException("fileName");

            try
            {
                _luaSaveReportAs?.Invoke(fileName);
            }
            catch (Exception e)
            {
                Print("Не удалось сохранить отчет: " + e);
            }
        }

        /// <summary>
        /// Whole seconds counted from DateTime's zero point in local time. For example, 25,000,000
        /// ticks divided by 10,000,000 ticks per second gives 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long LuaGetTime()
        {
            return DateTime.Now.Ticks / TimeSpan.TicksPerSecond;    //Мы не можем вернуть миллисекунды. В LUA нет Int64.
        }

        /// <summary>
        /// Uses the fixed relative name save_report.pdf, which resolves against the process's
        /// current directory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaSaveReport()
        {
            DispatchState();
            LuaSaveReportAs("save_report.pdf");
        }

        /// <summary>
        /// Alpha is fixed at 255, and any component outside 0 to 255 makes Color.FromArgb throw.
        /// For example, (255, 0, 0) gives 0xFFFF0000, which is -65536 as an int. LuaCprintf accepts
        /// this value back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int LuaRgb(int red, int green, int blue)
        {
            DispatchState();
            return Color.FromArgb(red, green, blue).ToArgb(); 
        }
             
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaPrint(string data)
        {
            DispatchState();
            Print(Color.Black, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaCprintf(int color, string message)
        {
            DispatchState();
            Print(Color.FromArgb(color), message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaClear()
        {
            DispatchState();
            _clear?.Invoke();
        }

        /// <summary>
        /// Blocks the calling thread for the given number of milliseconds. -1 waits forever, and
        /// other negative values throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LuaSleep(int timeout)
        {
            DispatchState();
            Thread.Sleep(timeout);
        }

        /// <summary>
        /// Only updates the stored _deviceNetNumber and reports a status line when the value
        /// changes. Nothing is sent to the device, and the result is always true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaSetTerminalNetNumber(byte netNumber)
        {
            DispatchState();

            if (_deviceNetNumber != netNumber)
            {
                StatusOut($"Событие Изменения NetNumber устройства. Будет изменен на = {netNumber.ToString()}");
                _deviceNetNumber = netNumber;
            }
            return true;
        }
        /// <summary>
        /// Stores the serial id and sets the protocol on _currentUniqueTerminalId. Each change is
        /// logged only when the value differs. protocolCode is cast to ProtocolCode without a range
        /// check and defaults to 14. The result is always true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaSetTerminalserialId(string serialId, int protocolCode = 14)
        {
            DispatchState();

            if (_deviceSerialId != serialId)
            {
                StatusOut($"Событие Изменения serialid устройства. Будет изменен на = {serialId}");
                _deviceSerialId = serialId;
            }
            var protocol = (ProtocolCode)protocolCode;

            if (_currentUniqueTerminalId.ProtocolId != protocol)
            {
                _currentUniqueTerminalId.ProtocolId = protocol;
                StatusOut($"Событие Изменения протокола устройства. Будет изменен на = {protocol}");
            }
 
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte LuaGetTerminalNetNumber()
        {
            DispatchState();
            return _deviceNetNumber;
        }

        /// <summary>
        /// The result of SetWorkMode is ignored. Success comes from RunOperation, whose caption
        /// includes the localized name of the requested mode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaChangeWorkMode(byte workMode)
        {
            DispatchState();
            _taskList.Clear();
            _configurationTransport.SetWorkMode(TerminalId, workMode);
            return RunOperation(ConfigurationTasksType.SetWorkMode, "Смена режима работы на " + ((WorkModes)workMode).ToLocalizationString(), "", 5000);
        }

        /// <summary>
        /// With a LocalConnect, this requests fresh data and reads the cached _terminalToWorkMode
        /// entry. It returns 0 if the pack factory does not yield a SetWorkModePack, if the wait
        /// fails, or if no entry exists. With other transports, it uses the current device's
        /// WorkMode, or the cache when no device is selected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte LuaGetWorkMode()
        {
            DispatchState();
            if (_configurationTransport is LocalConnect)
            {
                var packet = _packFactor.CreatePack(PackType.SetWorkMode) as SetWorkModePack;
                if (packet == null) return (byte)0;
                packet.WorkMode = default(WorkModes);
                packet.IsClearPack = true;
                _taskList.Clear();
                // Only the pack's Type goes out, as the command code, with an empty payload.
                _configurationTransport.SendCommand(TerminalId, (ushort)packet.Type, new byte[0]);
                var op = RunOperation(ConfigurationTasksType.GetTerminalList, "Обновление информации о терминалах", "", 5000);
                if (!op) return 0;

                if (!_terminalToWorkMode.ContainsKey(TerminalId)) return 0;
                return (byte)_terminalToWorkMode[TerminalId];
            }
            var dev = GetCurrentDevice();
            if (dev == null)
            {
                if (!_terminalToWorkMode.ContainsKey(TerminalId)) return 0;
                return (byte)_terminalToWorkMode[TerminalId];
            }

            return (byte)dev.WorkMode;
        }

        /// <summary>
        /// Reads the whole firmware file into memory and sends it to TerminalId. It returns
        /// RunOperation's result, or false if the file is missing or an error occurs. Every
        /// exception is passed to LuaErrorHandler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaUpdateFirmWare(string fileName)
        {
            DispatchState();
            if (!File.Exists(fileName))
            {
                Print("Ошибка считывания файла прошивки");
                return false;
            }
            try
            {
                LuaShowModernStateWindow("Загрузка файла прошивки");

                FileStream stream;
                try
                {
                    stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                }
                catch (Exception e)
                {
                    LuaErrorHandler(e);
                    return false;
                }
                var fwBytes = new byte[stream.Length];
                using (stream)
                    stream.Read(fwBytes, 0, (int)stream.Length);
                
                // The block size defaults to 1024, and a current ScoutDevice's FwBlockSize, cast
                // to ushort, replaces it.
                ushort blockSize = 1024;
                var device = GetCurrentDevice() as ScoutDevice;
                if(device!=null)
                    blockSize = (ushort)device.FwBlockSize;
                // The payload is the block size converted with ToByteArray, followed directly by
                // the file bytes.
                var send = blockSize.ToByteArray().ToList();
                send.AddRange(fwBytes);
                var cnfs = _configurationTransport as LocalConnect;
                // For a local connection, the terminal-list refresh after the update is cancelled
                // before the firmware is sent.
                if (cnfs != null)
                {
                    cnfs.CancelGetTerminalListAfterUpdate();
                }
                _taskList.Clear();
                _configurationTransport.SendUpdate(new[] { TerminalId }, send.ToArray());
                return RunOperation(ConfigurationTasksType.UpdateFirmware, "Обновление прошивки", "", 5000);
            }
            catch (Exception e)
            {
                LuaErrorHandler(e);
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaResetTerminal()
        {
            DispatchState();
            try
            {
                LuaShowModernStateWindow("Сброс параметров прибора");
                // A false return from TerminalReset is reported as a local TCP connection problem,
                // and the wait is skipped.
                if (!_configurationTransport.TerminalReset(TerminalId))
                {
                    Print("Проблемы с локальным TCP-подключением к локальному серверу. Перезапустите утилиту.");
                    return false;
                }
                return RunOperation(ConfigurationTasksType.TerminalReset, "Сброс параметров прибора", "", 5000);
            }
            catch (Exception e)
            {
                LuaErrorHandler(e);
                return false;
            }
        }

        /// <summary>
        /// Builds a main-config payload from a password hash followed by the settings block read
        /// from the file, then sends it and waits. It returns false when the file or device is
        /// missing, when the serial cannot be loaded, or when an exception occurs. Exceptions
        /// include a non-numeric serial failing UInt32.Parse or a file shorter than 4 bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LuaUpdateMainConfig(string fileName, string password)
        {
            DispatchState();

            if (!File.Exists(fileName))
            {
                Print("Ошибка считывания файла основных параметров");
                return false;
            }
            try
            {
                var dev = GetCurrentDevice();
                if (dev == null)
                {
                    Print("Устройство не доступно");
                    return false;
                }
                // An empty serial id is fetched first, because the password hash is keyed by the
                // serial parsed as UInt32.
                if (dev.SerialId == "")
                {
                    if (!GetSerialId())
                    {
                        Print("Не удалось загрузить серийный номер");
                        return false;
                    }
                }
                LuaShowModernStateWindow("Загрузка файла основных параметров");
                var settings = CryptoHelper.CreateDevicePasswordHash(password, UInt32.Parse(dev.SerialId)).ToList();
                var raw = File.ReadAllBytes(fileName);
                using (var reader = new BytesReader(raw))
                {
                    // The header length depends on the first four bytes. If they read as Int32 1,
                    // 7 bytes are skipped and the count follows at offset 7; otherwise it follows
                    // at offset 2.
                    if (BitConverter.ToInt32(raw, 0) == 1) { reader.ReadInt32(); reader.ReadByte();  reader.ReadByte();  reader.ReadByte(); }
                    else { reader.ReadByte(); reader.ReadByte();}
                    // The count says how many data bytes follow, and those bytes are appended
                    // after the hash.
                    var count = reader.ReadUInt16();
                    var data = reader.ReadBytes(count);
                    settings.AddRange(data);
                } 
                _taskList.Clear();
                if (_configurationTransport is LocalConnect)
                {
                    ((LocalConnect)_configurationTransport).CancelGetTerminalListAfterUpdate();
                }
                _configurationTransport.SendMainConfig(TerminalId, settings.ToArray());
                // There is a 200 ms pause between sending the config and starting the wait in
                // RunOperation.
                Thread.Sleep(200);
                return RunOperation(ConfigurationTasksType.SetMainConfig, "Загрузка на прибор основных параметов", "", 5000);
            }
            catch (Exception e)
            {
                LuaErrorHandler(e);
                return false;
            }
        }
    }
}
