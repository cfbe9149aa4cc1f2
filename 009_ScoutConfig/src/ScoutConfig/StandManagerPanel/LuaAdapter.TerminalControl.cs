using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using NLua;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using ScoutConfig.Common;
using ScoutConfig.Main.StandManagerPanel.Cache;
using ScoutConfig.StandManagerPanel.Views;
using ScoutConfig.Terminal;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Transport;

namespace ScoutConfig.StandManagerPanel
{
    public partial class LuaAdapter
    {
        /// <summary>
        /// Sends the bind command and polls the Bluetooth packet queue for the terminal's answer.
        /// resultOperation ends as 1 when the terminal accepts, 2 when it rejects the parameters,
        /// and stays 0 when no answer arrives in time.
        /// </summary>
        private void BindDevice(BindBluetoothDevicePack bindBluetoothPack, bool isShowMessageBox = true)
        {
            _isSendBluetoothCommand = true;
            BasePack pack;
            // Drains packets left over from earlier traffic, so an old answer is not taken as the
            // reply to this command.
            while (_bluetoothDevicesPackets.TryDequeue(out pack)) { }
            try
            {
                _configTransport.SendCommand(TerminalId, (ushort)bindBluetoothPack.Type,
                                             bindBluetoothPack.GetDataBytes().ToArray());
                // 1500 polls of 10 ms each give about 15 seconds of waiting. A busy answer adds a
                // one-second pause on top, because that pause does not use up any polls.
                var attempts = 1500;
                byte resultOperation = 0;
                do
                {
                    Thread.Sleep(10);
                    attempts--;
                    while (_bluetoothDevicesPackets.TryDequeue(out pack))
                    {
                        // Packets that are not answers, and answers with any other error code, are
                        // skipped and polling continues.
                        if (pack is AnswerPack)
                        {
                            var answer = pack as AnswerPack;
                            if (answer.ErrCode == AnswerErrorCodes.Ok)
                            {
                                // On success the sensor's cache entry, keyed by the hex form of
                                // its MAC, is dropped.
                                BluetoothDeviceCache.Remove(HexStringConverter.ToHexString(bindBluetoothPack.MAC));
                                resultOperation = 1;
                                // This break leaves only the inner drain loop. The outer loop then
                                // stops because resultOperation is set.
                                break;
                            }
                            else if (answer.ErrCode == AnswerErrorCodes.CommandInProcessing)
                            {
                                // The terminal reported it is busy, so the same command is resent
                                // after a second. Polling then goes on, waiting for the answer to
                                // the resend.
                                Thread.Sleep(1000);
                                _lastTasks.Clear();
                                _configTransport.SendCommand(TerminalId, (ushort)bindBluetoothPack.Type,
                                                             bindBluetoothPack.GetDataBytes().ToArray());
                            }
                            else if (answer.ErrCode == AnswerErrorCodes.Invalidparams)
                            {
                                resultOperation = 2;
                                break;
                            }
                        }
                    }
                } while (resultOperation != 1 && resultOperation != 2 && attempts != 0);
                if (resultOperation == 1)
                {
                    // isShowMessageBox only suppresses the success box. Rejection and timeout
                    // always show a message box.
                    if (isShowMessageBox)
                    {
                        MessageBox.Show("Датчик привязан");
                    }
                }
                else if (resultOperation == 2)
                {
                    MessageBox.Show("Некрректные параметры, датчик не привязан");
                }
                else
                {
                    MessageBox.Show("Не дождались ответа от терминала");
                }
                _isSendBluetoothCommand = false;
            }
            catch (Exception ex)
            {
                // The flag is lowered on the exception path as well, so it is never left raised
                // after this method exits.
                _isSendBluetoothCommand = false;
                throw ex;
            }
        }

        /// <summary>
        /// On a local connection this requests the wire settings and waits. On other transports it
        /// only reports the last stored pack. Either way the table reflects
        /// _lastWireSettingsDataPack after the wait, whatever EnterTask returned. "WiresConfig" is
        /// absent when no pack is stored.
        /// </summary>
        public LuaTable LuaGetWiresConfig()
        {
            _lastTasks.Clear();
            // The table is a Lua global of this name and is recreated on every call.
            Lua.NewTable("LuaGetWiresConfig");
            LuaTable wireConfigTable = Lua.GetTable("LuaGetWiresConfig");

            if (_configTransport is LocalConnect)
            {
                (_configTransport as LocalConnect).SendCommand(TerminalId,
                                                               (ushort)PackType.WiresSettings,
                                                               (new byte[] { }));
                EnterTask(ConfigurationTasksType.SendCommand, "", "");
            }

            WireSettingsDataPack wiresSettingsPack = null;
            wiresSettingsPack = _lastWireSettingsDataPack;
            if (wiresSettingsPack != null)
            {
                wireConfigTable["WiresConfig"] = wiresSettingsPack.GetDataBytes();
            }
            else
            {
                PrintErrorToLog("Ответ на запрос wiresSettingsPack не пришел");
            }
            return wireConfigTable;
        }

        /// <summary>
        /// Works like LuaGetWiresConfig. The fields are filled only when a NodePack is stored;
        /// otherwise the table comes back empty and an error is logged.
        /// </summary>
        public LuaTable LuaGetDeviceInfo()
        {
            _lastTasks.Clear();
            NodePack nodePack = null;
            Lua.NewTable("LuaGetDeviceInfo");
            LuaTable deviceinfoTable = Lua.GetTable("LuaGetDeviceInfo");

            if (_configTransport is LocalConnect)
            {
                (_configTransport as LocalConnect).SendConfiguration(ConfigurationTasksType.GetNodeInfo, TerminalId,
                                                                     (new byte[] { }));
                EnterTask(ConfigurationTasksType.GetNodeInfo, "", "");
            }

            nodePack = _lastNodePack;
            if (nodePack != null)
            {
                deviceinfoTable["BootloaderVersion"] = nodePack.BootloaderVersion;
                deviceinfoTable["BuildNumber"] = nodePack.BuildNumber;
                deviceinfoTable["CalibrationTableCrc"] = nodePack.CalibrationTableCrc;
                deviceinfoTable["DeviceType"] = nodePack.DeviceType;
                deviceinfoTable["FirmwareVersion"] = nodePack.FirmwareVersion;
                deviceinfoTable["HardwareVersion"] = nodePack.HardwareVersion;
                deviceinfoTable["NetNumber"] = nodePack.NetNumber;
                deviceinfoTable["SettingsCrc"] = nodePack.SettingsCrc;
                deviceinfoTable["WireSettingsCrc"] = nodePack.WireSettingsCrc;
            }
            else
            {
                PrintErrorToLog("Ответ на запрос NodePack не пришел");
            }
            return deviceinfoTable;
        }

        /// <summary>
        /// Only the net number is set in the requested id. Success is judged by whether any device
        /// is current afterwards, so with no handler attached the result reflects the previous
        /// selection.
        /// </summary>
        public bool LuaSelectDeviceByNetNumber(byte deviceNetNumber)
        {
            DispatchState();
            var setCurrentDevice = SetCurrentDevice;
            if (setCurrentDevice != null)
            {
                setCurrentDevice(new UniqueTerminalId { NetNumber = deviceNetNumber });
            }
            return GetCurrentDevice() != null;
        }

        /// <summary>
        /// Keys are "sensor_port", so sensor 3 on port 1 becomes "3_1", and its inner table is also
        /// a global named LuaGetSensorsPortTable3_1. Two packs for the same sensor and port produce
        /// one entry.
        /// </summary>
        public LuaTable LuaGetSensorsValuesTable()
        {
            Lua.NewTable("LuaGetSensorsValuesTable");
            LuaTable sensorsTable = Lua.GetTable("LuaGetSensorsValuesTable");

            lock (_lastPacks)
            {
                var tempLastPacks = new List<DataPack>();
                tempLastPacks.AddRange(_lastPacks);
                foreach (DataPack lastPack in tempLastPacks)
                {
                    object val = LuaGetSensorValue(lastPack.NetPort, lastPack.SensorNumber)["Value"];

                    string tableName = string.Format("LuaGetSensorsPortTable{0}_{1}", lastPack.SensorNumber,
                                                     lastPack.NetPort);
                    Lua.NewTable(tableName);
                    LuaTable portTable = Lua.GetTable(tableName);


                    portTable["SensorNumber"] = lastPack.SensorNumber;
                    portTable["PortNumber"] = lastPack.NetPort;
                    portTable["Value"] = val;


                    sensorsTable[string.Format("{0}_{1}", lastPack.SensorNumber, lastPack.NetPort)] = portTable;
                }
                // The packs are consumed: the next call sees only packs that arrived after this
                // one.
                _lastPacks.Clear();
            }
            return sensorsTable;
        }



        /// <summary>
        /// Sends to the selected ScoutDevice's Identificator and returns the transport's result
        /// without waiting for completion. The int is truncated to a byte, so 300 is sent as 44.
        /// </summary>
        public bool LuaSetWorkMode(int workMode)
        {
            var device = GetCurrentDevice() as ScoutDevice;
            if (device != null)
            {
                PrintSuccessToLog("Команда на изменение режима работы отправлена");
                return _configTransport.SetWorkMode(device.Identificator, (byte)workMode);
            }
            PrintErrorToLog("Устройство не найдено");
            return false;
        }

        /// <summary>
        /// Runs the file in this same Lua state after reading it as Windows-1251. Errors name the
        /// chunk "chunk" rather than the path.
        /// </summary>
        public object[] Dofile(string path)
        {
            var code = GetTextFromFile1251(path);
            return Lua.DoString(code, "chunk");
        }

        public string GetTextFromFile1251(string path)
        {
            Encoding encoding = Encoding.GetEncoding(1251);
            return File.ReadAllText(path, encoding);
        }


        /// <summary>
        /// items supplies the button titles in the table's enumeration order. A title gets a button
        /// only if the view has a matching btnMessageN. The returned table holds the pressed
        /// button's KeyNumber and the entered text.
        /// </summary>
        public LuaTable LuaMessagebox(string text, bool input, LuaTable items, string formCaption = " ", string defaultString = "")
        {
            DispatchState();
            int result = 0;
            string inputValue = "";
            DispatcherInvoke(new Action(() =>
                {
                    var buttonsTitle = new string[items.Values.Count];
                    var caption = string.IsNullOrEmpty(formCaption) ? string.Format(" ") : formCaption;
                    items.Values.CopyTo(buttonsTitle, 0);
                    var window = new LuaMessageBoxView
                    {
                        Height = 150,
                        Title = caption,
                        txbInfo = { Visibility = Visibility.Visible, Text = text },
                        txtInfo = { TextAlignment = input ? TextAlignment.Left : TextAlignment.Center, Visibility = input ? Visibility.Visible : Visibility.Collapsed }
                    };
                    for (int i = 0; i < buttonsTitle.Length; i++)
                    {
                        var button = window.FindName(string.Format("btnMessage{0}", i + 1)) as Button;
                        if (button != null)
                        {
                            button.Visibility = Visibility.Visible;
                            window.ViewModel.ButtonTitle[i] = buttonsTitle[i];
                        }
                    }

                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                    if (OwnerWindow != null)
                    {
                        // Centres the dialog over the owner. An owner 800 high at Top 100 and a
                        // dialog 150 high give Top = 100 + 325 = 425. When the dialog is larger
                        // than the owner, it aligns to the owner's edge.
                        window.Top = OwnerWindow.Top + (OwnerWindow.Height > window.Height ? (OwnerWindow.Height - window.Height) / 2 : 0);
                        window.Left = OwnerWindow.Left + (OwnerWindow.Width > window.Width ? (OwnerWindow.Width - window.Width) / 2 : 0);
                    }
                    window.ViewModel.Text = defaultString;
                    window.ShowDialog();
                    inputValue = window.ViewModel.Text;
                    result = window.ViewModel.KeyNumber;
                }));
            Lua.NewTable("__modalresult__");
            Lua["__modalresult__.button"] = result;
            Lua["__modalresult__.input"] = inputValue;
            return Lua.GetTable("__modalresult__");
        }

        /// <summary>
        /// At most one state window exists. Later calls only replace its text, switching to the
        /// window's thread when called from another thread.
        /// </summary>
        public void LuaShowStateWindow(string text)
        {
            DispatchState();
            if (_stateWindow != null)
            {
                if (_stateWindow.Dispatcher.Thread != Thread.CurrentThread)
                    _stateWindow.Dispatcher.Invoke(new Action(() =>
                        {
                            _stateWindow.txbInfo.Text = text;
                        }));
                else
                    _stateWindow.txbInfo.Text = text;
                return;
            }
            DispatcherInvoke(new Action(() =>
                {
                    var caption = string.Format(" ");

                    _stateWindow = new LuaStateWindowView
                    {
                        Title = caption,
                        txbInfo = { Visibility = Visibility.Visible, Text = text },
                        txtInfo = { TextAlignment = TextAlignment.Center, Visibility = Visibility.Hidden },
                        WindowStartupLocation = WindowStartupLocation.Manual
                    };
                    if (OwnerWindow != null)
                    {
                        _stateWindow.Top = OwnerWindow.Top + (OwnerWindow.Height > _stateWindow.Height ? (OwnerWindow.Height - _stateWindow.Height) / 2 : 0);
                        _stateWindow.Left = OwnerWindow.Left + (OwnerWindow.Width > _stateWindow.Width ? (OwnerWindow.Width - _stateWindow.Width) / 2 : 0);
                    }
                    _stateWindow.Show();
                    // Closing by the user runs StateWindowClosing; LuaHideStateWindow detaches
                    // this handler first.
                    _stateWindow.Closing += StateWindowClosing;
                }));
        }


        /// <summary>
        /// param.Info is required, because a missing value throws on ToString. ProgressBarValue is
        /// optional; without it the bar is hidden and reset to 0.
        /// </summary>
        public void LuaShowModernStateWindow(LuaTable param)
        {
            DispatchState();
            if (_stateWindow != null)
            {
                if (_stateWindow.Dispatcher.Thread != Thread.CurrentThread)
                    _stateWindow.Dispatcher.Invoke(new Action(() =>
                        {
                            _stateWindow.ViewModel.Info = ((object)param["Info"]).ToString();
                            if (param["ProgressBarValue"] != null)
                            {
                                _stateWindow.ViewModel.ProgressBarVisibility = Visibility.Visible;
                                // Goes through text using the current culture. A Lua number comes
                                // back unchanged, but a string must use the current culture's
                                // decimal separator.
                                _stateWindow.ViewModel.ProgressBarValue = double.Parse(((object)param["ProgressBarValue"]).ToString());
                            }
                            else
                            {
                                _stateWindow.ViewModel.ProgressBarVisibility = Visibility.Collapsed;
                                _stateWindow.ViewModel.ProgressBarValue = 0;
                            }
                        }));
                else
                {
                    _stateWindow.ViewModel.Info = ((object)param["Info"]).ToString();
                    if (param["ProgressBarValue"] != null)
                    {
                        _stateWindow.ViewModel.ProgressBarVisibility = Visibility.Visible;
                        _stateWindow.ViewModel.ProgressBarValue = double.Parse(((object)param["ProgressBarValue"]).ToString());
                    }
                    else
                    {
                        _stateWindow.ViewModel.ProgressBarVisibility = Visibility.Collapsed;
                        _stateWindow.ViewModel.ProgressBarValue = 0;
                    }
                }

                return;
            }
            DispatcherInvoke(new Action(() =>
            {
                var caption = string.Format(" ");

                _stateWindow = new LuaStateWindowView
                {
                    Title = caption,
                    txbInfo = { Visibility = Visibility.Visible },
                    txtInfo = { TextAlignment = TextAlignment.Center, Visibility = Visibility.Hidden },
                    WindowStartupLocation = WindowStartupLocation.Manual,
                    ViewModel = { Info = ((object)param["Info"]).ToString() }
                };
                
                if (param["ProgressBarValue"] != null)
                {
                    _stateWindow.ViewModel.ProgressBarVisibility = Visibility.Visible;
                    _stateWindow.ViewModel.ProgressBarValue = double.Parse(((object)param["ProgressBarValue"]).ToString());
                }
                else
                {
                    _stateWindow.ViewModel.ProgressBarVisibility = Visibility.Collapsed;
                    _stateWindow.ViewModel.ProgressBarValue = 0;
                }
                if (OwnerWindow != null)
                {
                    _stateWindow.Top = OwnerWindow.Top + (OwnerWindow.Height > _stateWindow.Height ? (OwnerWindow.Height - _stateWindow.Height) / 2 : 0);
                    _stateWindow.Left = OwnerWindow.Left + (OwnerWindow.Width > _stateWindow.Width ? (OwnerWindow.Width - _stateWindow.Width) / 2 : 0);
                }
                _stateWindow.Show();
                _stateWindow.Closing += StateWindowClosing;
            }));
        }


        /// <summary>
        /// Detaches the closing handler before closing, so hiding from a script does not reach
        /// Stop.
        /// </summary>
        public void LuaHideStateWindow()
        {
            if (_stateWindow == null) return;
            DispatcherInvoke(new Action(() =>
            {
                _stateWindow.Closing -= StateWindowClosing;
                _stateWindow.Close();
                _stateWindow = null;
            }));
        }

        /// <summary>
        /// A manual close clears the reference, so the next show call builds a new window, and then
        /// calls Stop.
        /// </summary>
        void StateWindowClosing(object sender, CancelEventArgs e)
        {
            _stateWindow = null;
            Stop();
        }

        public void LuaSetPrintLogState(bool printLog)
        {
            _isLogOutput = printLog;
        }


        /// <summary>
        /// A null name throws to the script. Exceptions from the save handler are only logged, and
        /// nothing happens when no handler is attached.
        /// </summary>
        public void LuaSaveReportAs(string fileName)
        {
            DispatchState();
            if (fileName == null) throw new ArgumentNullException("fileName");
            try
            {
                var saveReports = OnSaveReport;
                if (saveReports != null)
                {
                    saveReports(fileName);
                }
            }
            catch (Exception e)
            {
                PrintErrorToLog("Не удалось сохранить отчет в файл" + e);
            }
        }

        /// <summary>
        /// Appends the text plus a newline, creating the file if needed. File.AppendAllText writes
        /// UTF-8 without a BOM here.
        /// </summary>
        public bool LuaWriteLog(string path, string text)
        {
            bool result = false;
            try
            {
                File.AppendAllText(path, string.Format("{0}{1}", text, Environment.NewLine));
                result = true;
            }
            catch (Exception e)
            {
                PrintErrorToLog(string.Format("Не удалось записать в лог {0}", e));
            }
            return result;

        }

        /// <summary>
        /// Whole seconds of local time since 0001-01-01, not since the Unix epoch. Differences give
        /// elapsed seconds but jump when the clock or daylight saving changes.
        /// </summary>
        public long LuaGetTime()
        {
            long result = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
            return result;
        }

        public void LuaSaveReport()
        {
            DispatchState();
            LuaSaveReportAs(LuaReportFileName);
        }


        /// <summary>
        /// Each component must be 0–255 or Color.FromArgb throws. Alpha is 255, so (255, 0, 0)
        /// returns 0xFFFF0000, which is -65536.
        /// </summary>
        public int LuaRgb(int red, int green, int blue)
        {
            DispatchState();
            return Color.FromArgb(red, green, blue).ToArgb();
        }
        public void LuaPrint(string data)
        {
            DispatchState();
            Print(Color.Black, data);
        }



        /// <summary>
        /// color is a packed ARGB value as returned by LuaRgb. A value with a zero top byte, such
        /// as 0xFF0000, yields a fully transparent colour.
        /// </summary>
        public void LuaCprintf(int color, string message)
        {
            DispatchState();
            Print(Color.FromArgb(color), message);
        }

        public void LuaClear()
        {
            DispatchState();
            var clearLog = OnClearLog;
            if (clearLog != null)
            {
                clearLog();
            }
        }

        /// <summary>
        /// timeout is in milliseconds and blocks the script's thread.
        /// </summary>
        public void LuaSleep(int timeout)
        {
            DispatchState();
            Thread.Sleep(timeout);
        }


        /// <summary>
        /// Creates any missing directories. An existing file is truncated to zero length.
        /// </summary>
        public bool LuaCreateFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return false;
            }
            bool result = false;
            try
            {
                var directoryPath = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
                using (var stream = File.Create(filePath))
                {
                    if (File.Exists(filePath))
                    {
                        if (stream.CanWrite)
                        {
                            result = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PrintErrorToLog(string.Format("Не удалось создать файл \"{0}\"! ({1})", filePath, ex));
            }
            return result;
        }

        public string LuaGetUserName()
        {
            return Environment.UserName;
        }

        public string LuaGetDesktopPath()
        {
            var result = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // Forward slashes let scripts use the path in string literals and join it with "/"
            // without escaping.
            return result.Replace('\\', '/');
        }

        public bool LuaIsFileExists(string filePath)
        {
            return !string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath);
        }



        /// <summary>
        /// Only the locally held value changes; nothing is sent to the terminal, and the result is
        /// always true.
        /// </summary>
        public bool LuaSetTerminalNetNumber(byte netNumber)
        {
            DispatchState();
            if (_netNumber != netNumber)
            {
                PrintSuccessToLog("Номер узла изменен на:" + netNumber + "!");
                _netNumber = netNumber;
            }
            return true;
        }

        /// <summary>
        /// Also local only. protocolCode is cast to ProtocolCode without a range check.
        /// </summary>
        public bool LuaSetTerminalserialId(string serialId, int protocolCode = 14)
        {
            DispatchState();
            if (_serialId != serialId)
            {
                PrintSuccessToLog("Серийный номер изменен на:" + serialId + "!");
                _serialId = serialId;
            }

            var protocol = (ProtocolCode)protocolCode;
            if (_terminalId.ProtocolId != protocol)
            {
                _terminalId.ProtocolId = protocol;
                PrintSuccessToLog("Протокол изменен на:" + protocol + "!");
            }
            return true;
        }

        public byte LuaGetTerminalNetNumber()
        {
            DispatchState();
            return _netNumber;
        }



        /// <summary>
        /// Unlike LuaSetWorkMode, this addresses TerminalId and waits for completion through
        /// EnterTask.
        /// </summary>
        public bool LuaChangeWorkMode(byte workMode)
        {
            DispatchState();
            _lastTasks.Clear();
            _configTransport.SetWorkMode(TerminalId, workMode);
            return EnterTask(ConfigurationTasksType.SetWorkMode,
                             "Не удалось перевести терминал в режим работы:" + ((WorkModes)workMode).ToLocalizationString(),
                             string.Empty);
        }

        /// <summary>
        /// Returns 0 on failure and when no mode has been recorded for TerminalId. A script
        /// therefore cannot tell those cases apart from a stored mode whose value is 0.
        /// </summary>
        public byte LuaGetWorkMode()
        {
            DispatchState();
            if (_configTransport is LocalConnect)
            {
                var setWorkModePack = _factory.CreatePack(PackType.SetWorkMode) as SetWorkModePack;
                if (setWorkModePack == null) return 0;
                // This WorkModes has no "get" value: the clear SetWorkMode pack, sent without data, is the request.
#if OTHER_VERSION
                setWorkModePack.WorkMode = WorkModes.GET_WORK_MODE;
#endif
                setWorkModePack.IsClearPack = true;

                _lastTasks.Clear();
                _configTransport.SendCommand(TerminalId, (ushort)(setWorkModePack).Type,
                                             new byte[] { });
                bool taskResult = EnterTask(ConfigurationTasksType.SendCommand,
                                            "Не удалось получить режим работы", "Режим работы запрошен успешно");
                return taskResult ? (_terminalWorkmodes.ContainsKey(TerminalId) ? (byte)_terminalWorkmodes[TerminalId] : (byte)0)
                                                                                 : (byte)0;
            }

            // On other transports the mode comes from the selected DeviceInformation, falling back
            // to the per-terminal cache.
            var di = (GetCurrentDevice() as DeviceInformation);
            return di == null ? (_terminalWorkmodes.ContainsKey(TerminalId) ? (byte)_terminalWorkmodes[TerminalId] : (byte)0)
                                                                            : (byte)di.WorkMode;
        }



        /// <summary>
        /// timeout is given in seconds and converted to milliseconds; 0 is passed to EnterTask
        /// unchanged. The payload is the block size, as produced by ToByteArray, followed by the
        /// whole firmware image.
        /// </summary>
        public bool LuaUpdateFirmWare(string fileName, int timeout = 0)
        {
            DispatchState();
            if (timeout != 0) timeout *= 1000;
            if (!File.Exists(fileName))
            {
                PrintErrorToLog("Файл прошивки не существует!");
                return false;
            }

            try
            {
                PrintInfoToLog("Обновление файла прошивки");
                byte[] firmware;
                using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    firmware = new byte[fs.Length];
                    fs.Read(firmware, 0, (int)fs.Length);
                }

                ushort blockSize = 1024;
                var device = GetCurrentDevice() as ScoutDevice;
                if (device != null)
                {
                    // The block size comes from the selected device when it is a ScoutDevice;
                    // otherwise 1024 is used.
                    blockSize = (ushort)device.FwBlockSize;
                }
                var firmwareList = ScoutConfig.Common.ExtensionsClass.ToByteArray(blockSize).ToList();
                firmwareList.AddRange(firmware);

                if (_configTransport is LocalConnect)
                {
                    (_configTransport as LocalConnect).CancelGetTerminalListAfterUpdate();
                }

                _lastTasks.Clear();
                _configTransport.SendUpdate(new[] { TerminalId }, firmwareList.ToArray());
                var res = EnterTask(ConfigurationTasksType.UpdateFirmWare, 
                                    "Не удалось обновить прошивку!", 
                                    "Прошивка успешно обновлена!", 
                                    timeout);

                return res;
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
                return false;
            }
        }

        /// <summary>
        /// A refusal from TerminalReset fails at once. Otherwise the result depends on waiting for
        /// the reset task.
        /// </summary>
        public bool LuaResetTerminal()
        {
            DispatchState();
            try
            {
                PrintInfoToLog("Перезагрузка");
                bool result = _configTransport.TerminalReset(TerminalId);
                if (!result)
                {
                    PrintErrorToLog("Не удалось перезагрузить устройство");
                    return false;
                }
                return EnterTask(ConfigurationTasksType.Reset, "Не удалось перезагрузить устройство!", "Устройство перезагружено!");
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
                return false;
            }
        }

        public bool LuaUpdateMainConfig(string fileName, string password)
        {
            DispatchState();
            if (!File.Exists(fileName))
            {
                PrintErrorToLog("Файл не существует!");
                return false;
            }

            try
            {
                var device = GetCurrentDevice();
                if (device == null)
                {
                    PrintErrorToLog("Не удалось получить информацию о типе устройства!");
                    return false;
                }
                if (device.SerialId == "" && !GetTerminalId())
                {
                    PrintErrorToLog("Не удалось получить Id Terminala!");
                    return false;
                }
                PrintInfoToLog("Обновление общих настроек");
                // SerialId must parse as an unsigned integer. Otherwise uint.Parse throws, and the
                // catch logs it and returns false.
                var hash = CryptoHelper.CreateDevicePasswordHash(password, uint.Parse(device.SerialId)).ToList();
                var fileData = File.ReadAllBytes(fileName);
                using (var br = new BytesReader(fileData))
                {
                    // The first four bytes are read as a little-endian Int32. For example, 01 00
                    // 00 00 gives 1 and selects the longer header of 4 + 3 bytes; any other value
                    // selects a 2-byte header. A file shorter than four bytes throws here, and the
                    // catch below logs it.
                    var firstTwoBytes = BitConverter.ToInt32(fileData, 0);
                    if (firstTwoBytes == 1)
                    {
                        br.ReadInt32();
                        br.ReadByte();
                        br.ReadByte();
                        br.ReadByte();
                    }
                    else
                    {
                        br.ReadByte();
                        br.ReadByte();
                    }

                    // After the header comes a UInt16 login length followed by that many login
                    // bytes. These bytes are appended to the password hash to form the payload.
                    var loginLenght = br.ReadUInt16();
                    var loginString = br.ReadBytes(loginLenght);
                    hash.AddRange(loginString);
                }

                _lastTasks.Clear();
                if(_configTransport is LocalConnect)
                {
                    (_configTransport as LocalConnect).CancelGetTerminalListAfterUpdate();
                } 
                _configTransport.SendMainConfig(TerminalId, hash.ToArray());
                Thread.Sleep(200);
                return EnterTask(ConfigurationTasksType.UpdateMainConfig, "Не удалось обновить общие настройки устройства", "Общие настройки успешно обновлены!");
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
                return false;
            }
        }

        public bool LuaUpdateMainAndWireConfig(string fileName, string password)
        {
            DispatchState();
            if (!File.Exists(fileName))
            {
                PrintErrorToLog("Файл не существует!");
                return false;
            }

            try
            {
                var device = GetCurrentDevice();
                if (device == null)
                {
                    PrintErrorToLog("Не удалось получить информацию о типе устройства!");
                    return false;
                }
                if (device.SerialId == "" && !GetTerminalId())
                {
                    PrintErrorToLog("Не удалось получить Id Terminala!");
                    return false;
                }

                PrintInfoToLog("Обновление общих настроек");
                var hash = CryptoHelper.CreateDevicePasswordHash(password, uint.Parse(device.SerialId)).ToList();
                byte[] wiresSettings;
                var fileData = File.ReadAllBytes(fileName);
                using (var br = new BytesReader(fileData))
                {
                    var firstTwoBytes = BitConverter.ToInt32(fileData, 0);
                    if (firstTwoBytes == 1)
                    {
                        br.ReadInt32();
                        br.ReadByte();
                        br.ReadByte();
                        br.ReadByte();
                    }
                    else
                    {
                        br.ReadByte();
                        br.ReadByte();
                    }
                    var loginLenght = br.ReadUInt16();
                    var loginString = br.ReadBytes(loginLenght);
                    hash.AddRange(loginString);

                    // The wire settings follow the login block as a UInt16 length and then the
                    // data bytes.
                    var networkSettingsLenght = br.ReadUInt16();
                    wiresSettings = br.ReadBytes(networkSettingsLenght);
                }
                _lastTasks.Clear();
                _configTransport.SendMainConfig(TerminalId, hash.ToArray());
                _configTransport.SendWireConfig(TerminalId, wiresSettings);
                return EnterTask(ConfigurationTasksType.UpdateWireConfig, "Не удалось обновить настройки устройства", "Настройки успешно обновлены!");
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
                return false;
            }
        }

        /// <summary>
        /// timeout is handed to UpdateWireConfig unchanged, without the seconds-to-milliseconds
        /// conversion that LuaUpdateFirmWare applies.
        /// </summary>
        public bool LuaUpdateWireConfig(string fileName, int timeout = 0)
        {
            DispatchState();
            if (!File.Exists(fileName))
            {
                PrintErrorToLog("Файл не существует!");
                return false;
            }

            try
            {
                var device = GetCurrentDevice();
                if (device == null)
                {
                    PrintErrorToLog("Не удалось получить информацию о типе устройства!");
                    return false;
                }
                PrintInfoToLog("Обновление настроек портов");

                var fileData = File.ReadAllBytes(fileName);
                byte[] wiresSettings;
                using (var br = new BytesReader(fileData))
                {
                    var firstTwoBytes = BitConverter.ToInt32(fileData, 0);
                    if (firstTwoBytes == 1)
                    {
                        br.ReadInt32();
                        br.ReadByte();
                        br.ReadByte();
                        br.ReadByte();
                    }
                    else
                    {
                        br.ReadByte();
                        br.ReadByte();
                    }
                    var loginLenght = br.ReadUInt16();
                    // The login block is read only to skip past it; only the wire section is sent.
                    br.ReadBytes(loginLenght);

                    var networkSettingsLenght = br.ReadUInt16();
                    wiresSettings = br.ReadBytes(networkSettingsLenght);
                }
                return UpdateWireConfig(wiresSettings, timeout);
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Parses the same layout as LuaUpdateWireConfig, but from a byte array. A null or
        /// too-short array throws inside the try and is logged as a failure.
        /// </summary>
        public bool LuaUpdateWireConfigFromBytes(byte[] fileData, int timeout = 0)
        {
            DispatchState();
            try
            {
                var device = GetCurrentDevice();
                if (device == null)
                {
                    PrintErrorToLog("Не удалось получить информацию о типе устройства!");
                    return false;
                }
                PrintInfoToLog("Обновление настроек портов");

                byte[] wiresSettings;
                using (var br = new BytesReader(fileData))
                {
                    var firstTwoBytes = BitConverter.ToInt32(fileData, 0);
                    if (firstTwoBytes == 1)
                    {
                        br.ReadInt32();
                        br.ReadByte();
                        br.ReadByte();
                        br.ReadByte();
                    }
                    else
                    {
                        br.ReadByte();
                        br.ReadByte();
                    }
                    var loginLenght = br.ReadUInt16();
                    br.ReadBytes(loginLenght);

                    var networkSettingsLenght = br.ReadUInt16();
                    wiresSettings = br.ReadBytes(networkSettingsLenght);
                }
                return UpdateWireConfig(wiresSettings, timeout);
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
                return false;
            }
        }
    }
}
