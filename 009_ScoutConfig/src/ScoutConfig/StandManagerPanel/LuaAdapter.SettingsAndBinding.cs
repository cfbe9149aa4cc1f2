/*
 * Provides Lua-callable operations over the devices in DevicesInformation: listing and changing
 * main preferences, pushing main or wire configuration to a terminal and waiting on EnterTask,
 * selecting a device, and loading settings files or requesting main settings into Lua tables.
 * Wireless sensors and Bluetooth devices use a window-driven flow. A WPF view is built on the
 * dispatcher and filled from a cache or from a background two-phase scan, and its Finished event
 * starts a bind on a pool task. Commands clear _lastTasks before sending. The wireless and
 * Bluetooth exchanges drain and then poll their own packet queues while a busy flag is raised.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ScoutConfig.Main.StandManagerPanel.Cache;
using ScoutConfig.Main.StandManagerPanel.Models;
using ScoutConfig.Main.StandManagerPanel.ViewModels;
using ScoutConfig.Main.StandManagerPanel.Views;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Transport;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.Enums;
using System.IO;
using System.Linq;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using NLua;
using System.Collections.Concurrent;

namespace ScoutConfig.StandManagerPanel
{
    public partial class LuaAdapter
    {
        /// <summary>
        /// Возвращает информацию о параметрах для файла
        /// </summary>
        public string LuaGetMainSettingsParameters()
        {
            // Builds a tab-separated table with one header row. A device without preferences gets
            // a row of only its five device columns. Each preference of a device gets its own
            // eleven-column row ending in a ready Lua call.
            var sb = new StringBuilder();

            // When DevicesInformation is null, the result is an empty string with no header row
            // either.
            if (DevicesInformation != null)
            {
                sb.AppendLine("Устройство\tТипУстройства\tИсполнение\tСетевой номер\tВерсия прошивки\tGroupName\tGroupTip\tParameterName\tПараметр\tЗначениеПараметра\tscript");

                foreach (var deviceInfo in DevicesInformation)
                {
                    foreach (var scoutDevice in deviceInfo.Nodes)
                    {
                        // Null nodes are skipped and produce no row.
                        if (scoutDevice != null)
                        {
                            string stringInfo = string.Format("{0}\t{1}\t{2}\t{3}\t{4}",
                                    scoutDevice.SerialId, scoutDevice.ProtocolCode, scoutDevice.Type, scoutDevice.NetNumber, scoutDevice.Version);
                            if (scoutDevice.MainPreferences == null || scoutDevice.MainPreferences.Count == 0)
                            {
                                sb.AppendLine(stringInfo);
                            }
                            else
                            {
                                foreach (var preference in scoutDevice.MainPreferences)
                                {
                                    // Builds the script column as a call to copy and edit. For
                                    // serial 123, protocol SCOUT, group G and parameter P it gives
                                    // setmainsettingsparameter("123","SCOUT","G","P","newValue");
                                    // so only newValue needs replacing. String.Format renders the
                                    // protocol code the same way as ToString(), which is the text
                                    // LuaSetMainSettingsParameter compares deviceType against.
                                    string script = String.Format("setmainsettingsparameter(\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"newValue\");",
                                        scoutDevice.SerialId, scoutDevice.ProtocolCode, preference.Type.Group.Name, ((ParameterType)preference.Type).Name);
                                    // The trailing tab keeps the script in the last header column.
                                    // The order is five device fields, then group name, group tip,
                                    // parameter name, preference tip, value and script.
                                    sb.AppendLine(stringInfo + string.Format("\t{0}\t{1}\t{2}\t{3}\t{4}\t", preference.Type.Group.Name, preference.Type.Group.Tip,
                                        ((ParameterType)preference.Type).Name, preference.Tip, preference.Value) + script);

                                }
                            }
                        }
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Устанавливает значение для указанного параметра
        /// </summary>
        public bool LuaSetMainSettingsParameter(string serialId, string deviceType, string groupName, string parameterName, string value)
        {
            // Matches on serial and protocol-code text only; the net number plays no part here.
            // The first node that matches and also holds a preference with the given group and
            // parameter name gets the string value. Nodes before it without that preference are
            // passed over.
            if (DevicesInformation != null)
            {
                foreach (var deviceInfo in DevicesInformation)
                {
                    foreach (var scoutDevice in deviceInfo.Nodes)
                    {
                        if (scoutDevice != null && scoutDevice.SerialId == serialId)
                        {
                            if (scoutDevice.ProtocolCode.ToString() == deviceType)
                            {
                                foreach (var preference in scoutDevice.MainPreferences)
                                {
                                    if (preference.Type.Group.Name == groupName && ((ParameterType)preference.Type).Name == parameterName)
                                    {
                                        try
                                        {
                                            // If the setter throws, the exception text is printed
                                            // and false is returned. The exception does not leave
                                            // this method.
                                            preference.Value = value;
                                            return true;
                                        }
                                        catch (Exception ex)
                                        {
                                            LuaPrint(ex.ToString());
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // False means DevicesInformation was null or no node and preference matched.
            return false;
        }


        /// <summary>
        /// Выполняет запрос на обновление общей конфигурации на терминал и ожидает ответ терминала
        /// </summary>
        public bool LuaStartWriteMainConfigTask(string serialId, string deviceType, int netNumber, string password, int? timeout = null)
        {
            DispatchState();

            try
            {
                if (DevicesInformation != null)
                {
                    foreach (var deviceInfo in DevicesInformation)
                    {
                        foreach (var scoutDevice in deviceInfo.Nodes)
                        {
                            if (scoutDevice != null && scoutDevice.SerialId == serialId)
                            {
                                // Unlike the setter, this match also requires the net number,
                                // besides serial and protocol-code text.
                                if (scoutDevice.ProtocolCode.ToString() == deviceType && scoutDevice.NetNumber == netNumber)
                                {
                                    PrintInfoToLog("Обновление общих настроек");

                                    //конвертируем в пакет
                                    var pack = scoutDevice.GetConfigTable();

                                    // The payload is the password hash, made from the password and
                                    // the serial parsed as uint, followed by the config table
                                    // bytes. A serial that does not parse as uint throws, and the
                                    // catch below turns that into a logged error and false.
                                    var mainPack = CryptoHelper.CreateDevicePasswordHash(password, uint.Parse(serialId)).ToList();
                                    mainPack.AddRange(pack);

                                    // Earlier task records are cleared before the send, so the
                                    // wait that follows starts from an empty list.
                                    _lastTasks.Clear();
                                    // CancelGetTerminalListAfterUpdate is called only when the
                                    // transport is a LocalConnect; other transports go straight to
                                    // sending.
                                    if (_configTransport is LocalConnect)
                                    {
                                        ((LocalConnect)_configTransport).CancelGetTerminalListAfterUpdate();
                                    }
                                    //отправляем программу
                                    _configTransport.SendMainConfig(scoutDevice.Identificator, mainPack.ToArray());
                                    //отправка конфигурации окончена
                                    Thread.Sleep(200);

                                    // A null timeout falls back to _defaultTaskTimeOut; an
                                    // explicit value, zero included, is passed through unchanged.
                                    if (!timeout.HasValue)
                                    {
                                        timeout = _defaultTaskTimeOut;
                                    }
                                    // Returns EnterTask's result for UpdateMainConfig, so true
                                    // only when that wait reports success. The two strings are its
                                    // failure and success messages.
                                    return EnterTask(ConfigurationTasksType.UpdateMainConfig, "Не удалось обновить общие настройки устройства", "Общие настройки успешно обновлены!", timeout.Value);
                                }
                            }
                        }
                    }
                }
                // Reached when DevicesInformation is null or no node matched serial, protocol text
                // and net number.
                PrintErrorToLog("Не удалось найти устройство!");
                return false;
            }
            catch (Exception ex)
            {
                // Any exception from building, sending or waiting is logged and reported as false
                // rather than thrown to the script.
                PrintErrorToLog(ex);
                return false;
            }

        }

        /// <summary>
        /// Выполняет запрос на обновление конфигурации датчиков на терминал и ожидает ответ терминала
        /// </summary>
        public bool LuaStartWriteSensorConfigTask(string serialId, string deviceType, int netNumber, int? timeout = null)
        {
            DispatchState();

            try
            {
                if (DevicesInformation != null)
                {
                    foreach (var deviceInfo in DevicesInformation)
                    {
                        foreach (var scoutDevice in deviceInfo.Nodes)
                        {
                            if (scoutDevice != null && scoutDevice.SerialId == serialId)
                            {
                                // Uses the same device match as the main-config write. This path
                                // sends no password hash, only the wire config table. It is
                                // addressed by a UniqueTerminalId built from protocol code, net
                                // number and serial, in that order.
                                if (scoutDevice.ProtocolCode.ToString() == deviceType && scoutDevice.NetNumber == netNumber)
                                {
                                    PrintInfoToLog("Обновление настроек портов");
                                    if (_configTransport is LocalConnect)
                                    {
                                        ((LocalConnect)_configTransport).CancelGetTerminalListAfterUpdate();
                                    }
                                    //отправляем конфигурацию
                                    this._configTransport.SendWireConfig(new UniqueTerminalId(scoutDevice.ProtocolCode, scoutDevice.NetNumber, scoutDevice.SerialId),
                                        scoutDevice.GetWireConfigTable());
                                    //отправка конфигурации окончена
                                    Thread.Sleep(200);


                                    if (!timeout.HasValue)
                                    {
                                        timeout = _defaultTaskTimeOut;
                                    }
                                    // When _isLogOutput is false, an empty success message is
                                    // passed; the failure message is always given.
                                    return this.EnterTask(ConfigurationTasksType.UpdateWireConfig, "Не удалось обновить настройки портов!", _isLogOutput ? "Настройки портов успешно обновлены!" : "", timeout.Value);
                                }
                            }

                        }
                    }
                }
                PrintErrorToLog("Не удалось найти устройство!");
                return false;
            }
            catch (Exception ex)
            {
                PrintErrorToLog(ex);
                return false;
            }

        }

        /// <summary>
        /// Делает выбранным терминал по его ID
        /// </summary>
        public void LuaSelectDeviceById(string id)
        {
            // The id is combined with a fixed SCOUT protocol code and the constant 8. The 8 sits
            // in the net-number position, following the argument order of the wire-config
            // UniqueTerminalId.
            var selected = new UniqueTerminalId(Scout.Common.Protocols.Enums.ProtocolCode.SCOUT, 8, id);

            DispatchState();

            // The event is copied to a local before the null check, so a handler removed between
            // the check and the call cannot cause a null invocation.
            var del = SetCurrentDevice;
            if (del != null)
            {
                del.Invoke(selected);
            }
        }

        /// <summary>
        /// читает настройки из файла
        /// </summary>
        public LuaTable LuaReadWiresConfig(string filename)
        {
            // Lua.NewTable creates a global table under this name and GetTable fetches it back.
            // Each call therefore replaces that global, and the returned table is the one Lua also
            // sees by that name.
            Lua.NewTable("LuaReadWiresConfig");
            var table = Lua.GetTable("LuaReadWiresConfig");

            // A missing or empty path only logs an error. The empty table is still returned, so
            // the Lua caller has to check for a missing MainSettingsData key.
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
            {
                PrintErrorToLog("Файл не существует!");
            }
            else
            {
                byte[] array = File.ReadAllBytes(filename);
                // The whole file is stored as a byte array under the key MainSettingsData.
                table["MainSettingsData"] = array;
            }

            return table;
        }

        /// <summary>
        /// читает настройки из файла
        /// </summary>
        public LuaTable LuaReadMainSettings(string filename)
        {
            Lua.NewTable("LuaReadMainSettings");
            var table = Lua.GetTable("LuaReadMainSettings");

            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
            {
                PrintErrorToLog("Файл не существует!");
            }
            else
            {
                byte[] array = File.ReadAllBytes(filename);
                // Here the first 16 bytes of the file are dropped. Skip yields a lazy sequence
                // rather than an array, so the stored value is an enumerable of the remaining
                // bytes. A file of 16 bytes or fewer gives an empty sequence.
                table["MainSettingsData"] = array.Skip(16);
            }

            return table;
        }

        /// <summary>
        /// Возвращает настройки терминала
        /// </summary>
        public LuaTable LuaGetMainSettings()
        {
            // Task records are cleared before the request, as the other commands do before a wait.
            _lastTasks.Clear();
            Lua.NewTable("LuaGetMainSettings");
            var table = Lua.GetTable("LuaGetMainSettings");

            MainSettingsDataPack mainSettingsPack = null;

            //делаем запрос
            if (_configTransport is LocalConnect)
            {
                // The stored answer is reset before sending, so a pack left over from an earlier
                // request is not returned as this one's answer.
                _lastMainSettingsDataPack = null;
                ((LocalConnect)_configTransport).SendCommand(TerminalId, (ushort)PackType.Settings, new byte[0]);
                // The informator raises a batch's packs after its task states, so the answer may
                // be stored just after the task is seen finished: it is waited for as in GetFile.
                if (EnterTask(ConfigurationTasksType.SendCommand, "", ""))
                {
                    // Runs only when EnterTask returns true. It makes at most three checks 100 ms
                    // apart, about 300 ms, and stops as soon as the pack appears.
                    for (var wait = 0; wait < 3 && _lastMainSettingsDataPack == null; wait++)
                    {
                        Thread.Sleep(100);
                    }
                }
            }

            // With a transport other than LocalConnect, nothing is sent and nothing is reset.
            // Whatever _lastMainSettingsDataPack already holds is used.
            mainSettingsPack = _lastMainSettingsDataPack;

            if (mainSettingsPack != null)
            {
                //конвертируем
                table["SettingsData"] = mainSettingsPack.GetDataBytes();
            }
            else
            {
                // With no pack, the table is returned without a SettingsData key.
                PrintErrorToLog("Ответ на запрос GetMainSettings не пришел");
            }
            return table;
        }


        
          /// <summary>
          /// Shows the wireless-sensor window and fills it from WirelessSensorCache when the cache
          /// holds any sensors, otherwise from a background ScanSensors run. On Finished it binds
          /// the chosen sensor. The method returns once the window is shown and the scan started;
          /// the scan result and the bind arrive later.
          /// </summary>
          public void LuaScanSensors() {

            var wirelessSensorViewModel = new WirelessSensorViewModel();

            WirelessSensorView wirelessSensorView = null;

            try {

                // The view is created and shown through DispatcherInvoke because WPF windows
                // belong to the dispatcher thread. The scanning flag is raised before Show, so the
                // window opens in its busy state.
                DispatcherInvoke(() => {
                    //показываем форму
                    wirelessSensorView = new WirelessSensorView() {
                        ViewModel = wirelessSensorViewModel
                    };
                    wirelessSensorViewModel.IsScanningSensors = true;
                    wirelessSensorView.Show();
                });

                var cachedSensor = WirelessSensorCache.GetSensors();
                if (cachedSensor.Any()) {
                    // Cached sensors are used as they are, with no scan and no duplicate check.
                    wirelessSensorViewModel.WirelessSensors = cachedSensor;
                    DispatcherInvoke(() => {
                        wirelessSensorViewModel.IsScanningSensors = false;
                    });
                } else {
                    List<WirelessSensor> wirelessSensors = null;
                    // ScanSensors writes into this captured local through its out parameter, and
                    // the continuation reads it once the scan task has ended.
                    Task.Factory.StartNew(() => {
                        ScanSensors(out wirelessSensors); //фоном начинаем скан. датчиков
                    }).ContinueWith(t => {
                        // The continuation runs whether the scan finished or threw, so the busy
                        // flag is cleared either way. The list is applied only when the task did
                        // not fault.
                        wirelessSensorViewModel.IsScanningSensors = false;
                        if (!t.IsFaulted) {
                            wirelessSensorViewModel.WirelessSensors = wirelessSensors;

                            // Ids that occur more than once, such as two sensors both with Id 5,
                            // raise a warning, but the list is still shown and cached.
                            var hasDubleKeys = wirelessSensors.GroupBy(w => w.Id).Where(g => g.Count() > 1).Any();
                            if (hasDubleKeys)
                            {
                                MessageBox.Show("Обнаружено дублирование серийных номеров! Для устранения проблемы обратитесь в техподдержку ГК Ориентир");
                            }

                            // The scan result is cached, so the next call shows it without
                            // scanning.
                            WirelessSensorCache.AddRange(wirelessSensorViewModel.WirelessSensors);

                        }
                    });
                }

                // This handler runs whenever the view model raises Finished. The catch below
                // covers only the setup, not this later run.
                wirelessSensorViewModel.Finished += (o, e) => {
                    wirelessSensorView.Close();
                    // A cancelled dialog just closes. Otherwise the pack takes protocol, Id and
                    // IdExt from the selected sensor and the port from the static
                    // PortItemViewModel.CurrentPortNumber, read at the moment Finished fires.
                    if (!wirelessSensorViewModel.IsCancelled) {
                        var bindWirelessPack = new BindWirelessPack {
                            Protocol = wirelessSensorViewModel.SelectedSensor.ProtocolId,
                            Id = wirelessSensorViewModel.SelectedSensor.Id,
                            IdExt = wirelessSensorViewModel.SelectedSensor.IdExt,
                            Port = ScoutConfig.ControlsExtensions.Views.PortsView.ViewModel.PortItemViewModel.CurrentPortNumber,
                            UserComment = wirelessSensorViewModel.Comment,
                            Type = PackType.BindWirelessSensor
                        };
                        // Binding can block for about 15 s of polling, so it runs on a pool task
                        // instead of inside the handler.
                        Task.Factory.StartNew(() => {
                            BindWirelesSensor(bindWirelessPack);
                        });
                    }
                };

            } catch (Exception ex) {
                PrintErrorToLog(ex);
            }
        }

        /// <summary>
        /// Two-phase exchange. ScanWireless must be acknowledged with ErrCode 0, then GetWireless
        /// is polled until the terminal answers Ok. The queue is drained first so that packets
        /// left from an earlier command are not read as replies to this one.
        /// </summary>
        public void ScanSensors(out List<WirelessSensor> wirelessSensors) {

            //очищаем очередь
            BasePack pack;
            while (_wirelessSensorsPackets.TryDequeue(out pack)) ;

            try {
                var buffer = new byte[0];

                // Task records are cleared and _isSendWirelessCommand is raised before the send.
                // The flag is lowered again on each exit: success, timeout or exception.
                _lastTasks.Clear();
                _isSendWirelessCommand = true;
                _configTransport.SendCommand(TerminalId, (ushort)PackType.ScanWireless, buffer);

                wirelessSensors = new List<WirelessSensor>();

                // Phase one waits for an AnswerPack with ErrCode 0, for 700 ticks of 10 ms, about
                // 7 s. Any other packs dequeued meanwhile are discarded.
                var iterationCount = 700;
                var answerAccepted = false;
                do {
                    Thread.Sleep(10);
                    iterationCount--;
                    while (_wirelessSensorsPackets.TryDequeue(out pack)) {
                        if (pack is AnswerPack && (pack as AnswerPack).ErrCode == 0) {
                            answerAccepted = true;
                            break;
                        }
                    }
                } while (!answerAccepted && iterationCount != 0);

                // On timeout the user is told, and the out list stays empty.
                if (!answerAccepted) {
                    MessageBox.Show("Не дождались пакета AnswerPack от терминала");
                    _isSendWirelessCommand = false;
                    return;
                }
                answerAccepted = false;

                _lastTasks.Clear();
                _configTransport.SendCommand(TerminalId, (ushort)PackType.GetWireless, buffer);

                // Phase two polls for 2000 ticks of 10 ms, about 20 s, plus 1 s for each resend.
                iterationCount = 2000;
                do {
                    Thread.Sleep(10);
                    iterationCount--;
                    while (_wirelessSensorsPackets.TryDequeue(out pack)) {
                        // Each GetWirelessPack carries one batch of descriptors, and each batch is
                        // appended. After a 1 s pause GetWireless is requested again, so the
                        // terminal keeps being asked until it answers with an AnswerPack; continue
                        // moves on to the next queued pack.
                        if (pack is GetWirelessPack) {
                            foreach (var wirelessDescriptor in (pack as GetWirelessPack).Descriptors) {
                                wirelessSensors.Add(new WirelessSensor() {
                                    Id = wirelessDescriptor.Id,
                                    IdExt = wirelessDescriptor.IdExt,
                                    IdExtHex = ScoutConfig.Common.ExtensionsClass.ToHexString(wirelessDescriptor.IdExt),
                                    UserId = wirelessDescriptor.UserId,
                                    ProtocolId = wirelessDescriptor.Protocol,
                                    Rssi = wirelessDescriptor.Rssi,
                                });
                            }
                            Thread.Sleep(1000);
                            _lastTasks.Clear();
                            _configTransport.SendCommand(TerminalId, (ushort)PackType.GetWireless, buffer);
                            continue;
                        } else if (pack is AnswerPack) {
                            var answerPack = pack as AnswerPack;

                            // CommandInProcessing means the terminal is not ready yet, so the
                            // request is repeated after 1 s.
                            if (answerPack.ErrCode == AnswerErrorCodes.CommandInProcessing) {
                                Thread.Sleep(1000);
                                _lastTasks.Clear();
                                _configTransport.SendCommand(TerminalId, (ushort)PackType.GetWireless, buffer);
                                continue;
                            }                           

                            // Ok ends the exchange. Any other error code is ignored, and polling
                            // goes on until the countdown runs out.
                            if (answerPack.ErrCode == AnswerErrorCodes.Ok) {

                                if (wirelessSensors.Count > 0) {
                                    // Sensors whose protocol is LargePortView.CurrentProtocol come
                                    // first, in arrival order; the rest follow, ordered by
                                    // protocol id. With current protocol 2 and arrivals of
                                    // protocols 3, 2, 1, 2, the result is 2, 2, 1, 3.
                                    var firstSensors = wirelessSensors.Where(p => p.ProtocolId == (int)ScoutConfig.ControlsExtensions.Views.LargePortView.CurrentProtocol);
                                    var unavailableSensors = wirelessSensors
                                        .Where(p => p.ProtocolId != (int)ScoutConfig.ControlsExtensions.Views.LargePortView.CurrentProtocol)
                                        .OrderBy(p => p.ProtocolId);

                                    var systemSensors = new List<WirelessSensor>();
                                    systemSensors.AddRange(firstSensors);
                                    systemSensors.AddRange(unavailableSensors);

                                    wirelessSensors = systemSensors;
                                }

                                answerAccepted = true;
                                break;
                            }
                        }
                    }
                } while (!answerAccepted && iterationCount != 0);

                // If phase two times out without Ok, the batches that did arrive are returned and
                // no message is shown.
                _isSendWirelessCommand = false;
            } catch (Exception ex) {
                // The flag is lowered before rethrowing, so a failed scan does not leave it set.
                _isSendWirelessCommand = false;
                throw ex;
            }
        }


        /// <summary>
        /// Shows a manual-bind window. When it finishes, the entered protocol and sensor id are
        /// bound on a pool task with IdExt set to zero, and the window is closed afterwards.
        /// </summary>
        public void LuaBindSensor() {

            var manualBindWirelessSensorViewModel = new ManualBindWirelessSensorViewModel();
            ManualBindWirelessSensorView manualBindWirelessSensorView = null;

            try {

                DispatcherInvoke(() => {
                    manualBindWirelessSensorView = new ManualBindWirelessSensorView() {
                        ViewModel = manualBindWirelessSensorViewModel
                    };

                    manualBindWirelessSensorView.Show();
                    manualBindWirelessSensorViewModel.IsBindingSensor = false;
                });

                manualBindWirelessSensorViewModel.Finished += (o, e) => {
                    
                    Task.Factory
                    .StartNew(() => {

                     // The pack is built inside the task, so the view model's Protocol, SensorId
                     // and Comment are read when the task runs.
                     var bindWirelessPack = new BindWirelessPack {
                        Protocol = manualBindWirelessSensorViewModel.Protocol,
                            Id = manualBindWirelessSensorViewModel.SensorId,
                            IdExt = 0x0000,
                            Port = ScoutConfig.ControlsExtensions.Views.PortsView.ViewModel.PortItemViewModel.CurrentPortNumber,
                            UserComment = manualBindWirelessSensorViewModel.Comment,
                            Type = PackType.BindWirelessSensor
                        };
                        
                        BindWirelesSensor(bindWirelessPack);

                    })
                    .ContinueWith(t => {
                        // TaskScheduler.FromCurrentSynchronizationContext is taken when the
                        // Finished handler runs, so the view is closed on the context of the
                        // thread that raised Finished. The continuation also runs if the bind
                        // threw.
                        manualBindWirelessSensorViewModel.IsBindingSensor = false;
                        manualBindWirelessSensorView.Close();
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                };
            } catch (Exception ex) {
                // These resets run only if setup fails; failures inside the later bind task do not
                // reach here.
                manualBindWirelessSensorViewModel.IsBindingSensor = false;
                _isSendWirelessCommand = false;

                PrintErrorToLog(ex);
            }

        }

        /// <summary>
        /// Sends a BindWirelessPack, waits for the terminal's verdict, resends while it reports
        /// CommandInProcessing, then shows the outcome in a message box. Both bind paths call it on
        /// a pool thread, which it blocks for up to about 15 s of polling plus 1 s per resend.
        /// </summary>
        private void BindWirelesSensor(BindWirelessPack wirelessPack) {

            // The flag is raised before the queue is drained and lowered again on every exit.
            _isSendWirelessCommand = true;
            //очищаем очередь
            BasePack pack;
            while (_wirelessSensorsPackets.TryDequeue(out pack)) ;

            var sensorId = wirelessPack.Id;
            try {
                _configTransport.SendCommand(TerminalId, (ushort)wirelessPack.Type, wirelessPack.GetDataBytes().ToArray());

                var iterationCount = 1500;
                // The status stays 0 for error codes other than Ok, CommandInProcessing and
                // Invalidparams. Such answers are skipped until the countdown ends.
                var commandStatus = (byte)0; //0 - не обработана, 1 - устройство привязано, 2 – Некрректные параметры


                do {
                    Thread.Sleep(10);
                    iterationCount--;
                    while (_wirelessSensorsPackets.TryDequeue(out pack)) {
                        if (pack is AnswerPack) {
                            var answerPack = pack as AnswerPack;
                            if (answerPack.ErrCode == AnswerErrorCodes.Ok) {
                                // A bound sensor is removed from WirelessSensorCache by its IdExt,
                                // so it no longer appears among the cached sensors.
                                WirelessSensorCache.Remove(wirelessPack.IdExt);
                                commandStatus = 1;
                                break;
                            } else if (answerPack.ErrCode == AnswerErrorCodes.CommandInProcessing) {
                                // The same pack is resent after 1 s. The countdown keeps running,
                                // so resends still stop at the overall timeout.
                                Thread.Sleep(1000);
                                _lastTasks.Clear();
                                _configTransport.SendCommand(TerminalId, (ushort)wirelessPack.Type, wirelessPack.GetDataBytes().ToArray());
                                continue;
                            } else if (answerPack.ErrCode == AnswerErrorCodes.Invalidparams) {
                                commandStatus = 2;
                                break;
                            }
                        }
                    }
                } while (commandStatus != 1 && commandStatus != 2 && iterationCount != 0);

                if (commandStatus == 1) {
                    MessageBox.Show("Датчик привязан");
                } else if (commandStatus == 2) {
                    MessageBox.Show("Некрректные параметры, датчик не привязан");
                } else {
                    // Reached when the countdown ends with the status still 0.
                    MessageBox.Show("Не дождались ответа от терминала");
                }

                _isSendWirelessCommand = false;
            } catch (Exception ex) {
                _isSendWirelessCommand = false;
                throw ex;
            }
        }

        /// <summary>
        /// Builds the Bluetooth device window and fills it from BluetoothDeviceCache or from a
        /// cancellable background ScanDevices run, then shows it as a dialog. Choosing a device
        /// binds its MAC to the given port and sensor numbers.
        /// </summary>
        public void LuaScanDevices(byte portNum, byte sensorNum) {
          
            var bluetoothDeviceViewModel = new BluetoothDeviceViewModel();
            BluetoothDeviceView bluetoothDeviceView = null;

            try {

                DispatcherInvoke(() => {
                    bluetoothDeviceView = new BluetoothDeviceView() {
                        ViewModel = bluetoothDeviceViewModel
                    };
                    // Unlike the wireless view, the window is not shown here. It opens as a dialog
                    // at the end, once the scan and the Finished handler are in place.
                    bluetoothDeviceViewModel.IsScanningDevices = true;
                });

                var cachedSensor = BluetoothDeviceCache.GetSensors();
                if (cachedSensor.Any()) {
                    DispatcherInvoke(() => {
                        // Cached devices replace the list on the dispatcher, with no scan or
                        // duplicate check.
                        bluetoothDeviceViewModel.BluetoothDevices = cachedSensor;
                        bluetoothDeviceViewModel.IsScanningDevices = false;
                    });
                } else {
                    // The view model's token passed to StartNew only stops a task that has not
                    // started yet; the running scan checks the same token itself.
                    Task.Factory.StartNew(() => {
                        ScanDevices(bluetoothDeviceViewModel); //фоном начинаем скан. датчиков
                    }, bluetoothDeviceViewModel.CancellationToken.Token).ContinueWith(t => {
                        // The continuation runs after success, fault or cancellation and clears
                        // the busy flag through the dispatcher. A scan stopped by cancellation
                        // returns normally, so the devices found so far are still checked and
                        // cached; only a faulted task skips that.
                        DispatcherInvoke(() => {
                            bluetoothDeviceViewModel.IsScanningDevices = false;
                        });
                        if (!t.IsFaulted) {
                            // Devices that share a DeviceId trigger a warning but are still
                            // cached.
                            var hasDubleKeys = bluetoothDeviceViewModel.BluetoothDevices.GroupBy(w => w.DeviceId).Where(g => g.Count() > 1).Any();
                            if (hasDubleKeys) {
                                MessageBox.Show("Обнаружено дублирование серийных номеров! Для устранения проблемы обратитесь в техподдержку ГК Ориентир");
                            }

                            BluetoothDeviceCache.AddRange(bluetoothDeviceViewModel.BluetoothDevices);
                        }
                    });
                }

                bluetoothDeviceViewModel.Finished += (o, e) => {
                    bluetoothDeviceView.Close();

                    // From this path the bind always shows its message box; the bind itself runs
                    // on a pool task.
                    LuaBindDevice(portNum, sensorNum, bluetoothDeviceViewModel.SelectedBluetoothDevice.MACHex, true);
                   
                };
                DispatcherInvoke(() => {
                    // ShowDialog does not return until the dialog closes, so it is called last,
                    // after the scan and the Finished handler are set up.
                    bluetoothDeviceView.ShowDialog();
                });
            } catch (Exception ex) {
                PrintErrorToLog(ex);
            }

        }

        /// <summary>
        /// Follows the same two-phase exchange as ScanSensors, over _bluetoothDevicesPackets. Here
        /// each command is sent on its own pool task without waiting, and found devices go straight
        /// into the view model's collection through the dispatcher. The view model's token is
        /// checked on every tick and for every packet.
        /// </summary>
        public void ScanDevices(BluetoothDeviceViewModel viewModel) {

            //очищаем очередь
            BasePack pack;
            while (_bluetoothDevicesPackets.TryDequeue(out pack)) ;

            try {
                var emptyBytes = new byte[0];

                // _isSendBluetoothCommand is reset in the finally block, so every return clears
                // it, including cancellation and timeout.
                _lastTasks.Clear();
                _isSendBluetoothCommand = true;
                Task.Factory.StartNew(() => {
                    return _configTransport.SendCommand(TerminalId, (ushort)PackType.ScanWireless, emptyBytes);
                });

                // Phase one allows 1300 ticks of 10 ms, about 13 s, for an AnswerPack with ErrCode
                // 0.
                var iterationCount = 1300;
                var answerAccepted = false;
                do {
                    // Cancellation returns silently with no message, and the devices added so far
                    // stay in the view model.
                    if (viewModel.CancellationToken.IsCancellationRequested) {
                        return;
                    }
                    Thread.Sleep(10);
                    iterationCount--;
                    while (_bluetoothDevicesPackets.TryDequeue(out pack)) {
                        if (viewModel.CancellationToken.IsCancellationRequested) {
                            return;
                        }
                        if (pack is AnswerPack && (pack as AnswerPack).ErrCode == 0) {
                            answerAccepted = true;
                            break;
                        }
                    }
                } while (!answerAccepted && iterationCount != 0);

                // On timeout the user is told, and the device list is left as it is.
                if (!answerAccepted) {
                    MessageBox.Show("Не дождались пакета AnswerPack от терминала");
                    return;
                }
                answerAccepted = false;

                _lastTasks.Clear();
                Task.Factory.StartNew(() => {
                    return _configTransport.SendCommand(TerminalId, (ushort)PackType.GetBluetoothScan, emptyBytes);
                });

                // Phase two allows 4000 ticks, about 40 s, plus 1 s for each resend.
                iterationCount = 4000;
                do {
                    if (viewModel.CancellationToken.IsCancellationRequested) {
                        return;
                    }
                    Thread.Sleep(10);
                    iterationCount--;
                    while (_bluetoothDevicesPackets.TryDequeue(out pack)) {
                        if (viewModel.CancellationToken.IsCancellationRequested) {
                            return;
                        }
                        if (pack is ScanDataPack) {
                            var devices = (pack as ScanDataPack).Descriptors;
                            foreach (var descriptor in devices) {
                                DispatcherInvoke(() => {
                                    // Each descriptor is added through the dispatcher because the
                                    // collection belongs to the view. The MAC text joins its bytes
                                    // as two-digit uppercase hex with colons, so bytes 0A and FF
                                    // give 0A:FF. MACHex comes from HexStringConverter and is the
                                    // value the later bind reads.
                                    viewModel.BluetoothDevices.Add(new BluetoothDevice() {
                                        DeviceName = descriptor.DeviceName,
                                        MAC = string.Join(":", descriptor.MAC.Select(x => x.ToString("X2"))),
                                        MACHex = HexStringConverter.ToHexString(descriptor.MAC),
                                        DeviceId = descriptor.Tag,
                                        Rssi = descriptor.Rssi,
                                    });
                                });
                            }

                            // After each batch, the scan data is requested again after 1 s, until
                            // an AnswerPack arrives.
                            Thread.Sleep(1000);
                            _lastTasks.Clear();
                            Task.Factory.StartNew(() => {
                                return _configTransport.SendCommand(TerminalId, (ushort)PackType.GetBluetoothScan, emptyBytes);
                            });
                            continue;
                        }

                        if (pack is AnswerPack) {
                            var answerPack = pack as AnswerPack;

                            // CommandInProcessing repeats the request after 1 s; Ok ends the scan,
                            // and other codes are ignored until timeout.
                            if (answerPack.ErrCode == AnswerErrorCodes.CommandInProcessing) {
                                Thread.Sleep(1000);
                                _lastTasks.Clear();
                                Task.Factory.StartNew(() => {
                                    return _configTransport.SendCommand(TerminalId, (ushort)PackType.GetBluetoothScan, emptyBytes);
                                });
                                continue;
                            }
                            if (answerPack.ErrCode == AnswerErrorCodes.Ok) {

                                answerAccepted = true;
                                break;
                            }
                        }
                    }
                } while (!answerAccepted && iterationCount != 0);
            } catch (Exception ex) {
                throw ex;
            } finally {
                _isSendBluetoothCommand = false;
            }
        }

        /// <summary>
        /// Returns at once. The hex MAC is converted to bytes and packed with the port number, the
        /// sensor number and the byte length, then handed to BindDevice on a pool task.
        /// isShowMessageBox is passed on unchanged.
        /// </summary>
        public void LuaBindDevice(byte portNum, byte sensorNum, string macHex, bool isShowMessageBox = true) {

            Task.Factory
            .StartNew(() => {

                var MAC = HexStringConverter.FromHexString(macHex);
                // MacSize is taken from the decoded array's length, so it always agrees with MAC.
                var bindPack = new BindBluetoothDevicePack {
                    PortNum = (byte)portNum,
                    SensorNum = (byte)sensorNum,
                    MacSize = (byte)MAC.Length,
                    MAC = MAC,
                    Type = PackType.BindBluetoothDevice
                };
             
                BindDevice(bindPack, isShowMessageBox);
            });
        }
    }
}
