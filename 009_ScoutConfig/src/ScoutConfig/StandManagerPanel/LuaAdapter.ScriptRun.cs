using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using NLua;
using NLua.Exceptions;
using Scout.Common;
using Scout.Common.Enums;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.Common;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using ScoutConfig.Main.Windows;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Informator;
using ScoutConfig.Transport.Transport;

namespace ScoutConfig.StandManagerPanel
{
    public partial class LuaAdapter
    {
        #region Properties

        /// <summary>
        /// Список устройств
        /// </summary>
        public DeviceInformationList DevicesInformation { get; set; }

        /// <summary>
        /// Коллекция задач терминала
        /// </summary>
        public ObservableCollection<TaskInformation> TerminalTasks
        {
            get
            {
                return _terminalTasks;
            }
            set
            {
                // Unsubscribing stops additions to the old collection from still reaching
                // _lastTasks. It also avoids a double subscription when the same collection is set
                // again.
                if (_terminalTasks != null)
                {
                    _terminalTasks.CollectionChanged -= TerminalTasksCollectionChanged;
                }

                _terminalTasks = value;
                // value must not be null; the subscription dereferences it.
                _terminalTasks.CollectionChanged += TerminalTasksCollectionChanged;
            }
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// Заполнить переменные о последних пакетах и состоянии модема
        /// </summary>
        private void FillTerminalStatusVariableFromPack(BasePack pack)
        {
            if (pack is WireSettingsDataPack)
            {
                _lastWireSettingsDataPack = (WireSettingsDataPack)pack;
            }

            if (pack is MainSettingsDataPack)
            {
                _lastMainSettingsDataPack = (MainSettingsDataPack)pack;
            }

            #region [Bluetooth]
            if (pack is AnswerPack)
            {
                _answerPack = pack as AnswerPack;
                // Answers are queued only while the matching command flag is set, and only for
                // Ok, NoData or CommandInProcessing; other codes are not queued. With both flags set,
                // the same answer goes to both queues.
                if (_isSendWirelessCommand && (_answerPack.ErrCode == Scout.MT600.Packs.Enums.AnswerErrorCodes.Ok))
                {
                    _wirelessSensorsPackets.Enqueue(pack);
                }
                else if (_isSendWirelessCommand && (_answerPack.ErrCode == Scout.MT600.Packs.Enums.AnswerErrorCodes.NoData))
                {
                    _wirelessSensorsPackets.Enqueue(pack);
                }
                else if (_isSendWirelessCommand && (_answerPack.ErrCode == Scout.MT600.Packs.Enums.AnswerErrorCodes.CommandInProcessing))
                {
                    _wirelessSensorsPackets.Enqueue(pack);
                }

                if (_isSendBluetoothCommand && (_answerPack.ErrCode == Scout.MT600.Packs.Enums.AnswerErrorCodes.Ok))
                {
                    _bluetoothDevicesPackets.Enqueue(pack);
                }
                else if (_isSendBluetoothCommand && (_answerPack.ErrCode == Scout.MT600.Packs.Enums.AnswerErrorCodes.NoData))
                {
                    _bluetoothDevicesPackets.Enqueue(pack);
                }
                else if (_isSendBluetoothCommand && (_answerPack.ErrCode == Scout.MT600.Packs.Enums.AnswerErrorCodes.CommandInProcessing))
                {
                    _bluetoothDevicesPackets.Enqueue(pack);
                }
            }
            if (pack is GetWirelessPack)
            {
                var packetToSave = pack as GetWirelessPack;
                // A list without Descriptors is not queued.
                if (packetToSave != null && packetToSave.Descriptors != null)
                {
                    _wirelessSensorsPackets.Enqueue(pack);
                }
            }
            
            if (pack is ScanDataPack)
            {
                var packetToSave = pack as ScanDataPack;
                if (packetToSave != null && packetToSave.Descriptors != null)
                {
                    _bluetoothDevicesPackets.Enqueue(pack);
                }
            }
            #endregion
            if (pack is FileTransferPack && pack.LocalSender != 9)
            {
                _lastFileTransferPack = (FileTransferPack)pack;
            }

            if (pack is FileInfoPack)
            {
                _lastFileInfoPack = (FileInfoPack)pack;
            }

            if (pack is FileByNamePack)
            {
                var fileByNamePack = (FileByNamePack)pack;

                // Only responses are collected. The first part for a file name becomes the entry,
                // and later parts are appended to it until IsCompleteFile. Once complete, further
                // parts for that name are dropped while the entry stays.
                if (!fileByNamePack.IsRequest)
                {
                    FileByNamePack packList;

                  
                    if (_lastFileByNamePacks.TryGetValue(fileByNamePack.FileName, out packList))
                    {
                        if (!packList.IsCompleteFile)
                        {
                            packList.AddFileByNamePack(fileByNamePack);                            
                        }
                    }
                    else
                    {
                        _lastFileByNamePacks[fileByNamePack.FileName] = fileByNamePack;                        
                    }
                }

            }

            // Runs before the sender filter, so a new id from any sender updates _terminalId.
            // Clear packs are ignored.
            if ((pack is SetIdPack) && (!pack.IsClearPack))
            {
                _terminalId.SerialId = ((SetIdPack)pack).NewId.ToString();
            }

            //отделяем ответы только с указанным номером сети
            if ((pack.LocalSender == null) || (pack.LocalSender != _netNumber))
            {
                // Everything above is kept for packs from any sender. Node and modem state below
                // only come from packs whose LocalSender equals _netNumber. A pack without
                // LocalSender stops here too.
                return;
            }

            #region [Фильтр устройства]
            if (pack is NodePack && (!pack.IsClearPack))
            {
                _lastNodePack = (NodePack)pack;
            }
            #endregion
            #region [_modemState]
            if ((pack is ModemStatePack) && (!pack.IsClearPack))
            {
                var msp = (ModemStatePack)pack;

                // The state only moves forward: NoData, NoNetwork, SignalIsZero or NoConnection,
                // Connecting, Connected. A pack never moves it back; after Connected, a
                // NoConnect report leaves it Connected. Other registration values leave it
                // unchanged.
                switch (msp.NetworkRegistration)
                {
                    //нет сети
                    case ModemStatePack.NetworkRegistrationState.NoRegistration:
                        // No network is recorded only before any other state has been seen.
                        if (_modemState == ModemState.NoData)
                        {
                            _modemState = ModemState.NoNetwork;
                        }
                        break;

                    // Home network and roaming are handled alike, by server connection state.
                    case ModemStatePack.NetworkRegistrationState.HomeNetwork:
                    //роуминг
                    case ModemStatePack.NetworkRegistrationState.Rouming:
                        switch (msp.ServerConnect)
                        {
                            //нет соединения
                            case ModemStatePack.ServerConnectState.NoConnect:

                                // SignalIsZero and NoConnection may replace each other as the
                                // signal power changes, but neither replaces Connecting or
                                // Connected.
                                if (msp.SignalPower == 0)
                                {
                                    if (_modemState == ModemState.NoData || _modemState == ModemState.NoNetwork ||
                                        _modemState == ModemState.NoConnection)
                                    {
                                        _modemState = ModemState.SignalIsZero;
                                    }
                                }
                                else
                                {
                                    if (_modemState == ModemState.NoData || _modemState == ModemState.NoNetwork ||
                                        _modemState == ModemState.SignalIsZero)
                                    {
                                        _modemState = ModemState.NoConnection;
                                    }
                                }

                                break;

                            //в процессе соединения
                            case ModemStatePack.ServerConnectState.Connecting:

                                if (_modemState == ModemState.NoData || _modemState == ModemState.NoNetwork ||
                                    _modemState == ModemState.SignalIsZero || _modemState == ModemState.NoConnection)
                                {
                                    _modemState = ModemState.Connecting;
                                }

                                break;

                            //есть соединение
                            case ModemStatePack.ServerConnectState.Connected:
                                if (_modemState == ModemState.NoData || _modemState == ModemState.NoNetwork ||
                                    _modemState == ModemState.SignalIsZero || _modemState == ModemState.NoConnection ||
                                    _modemState == ModemState.Connecting)
                                {
                                    _modemState = ModemState.Connected;
                                }
                                break;
                        }
                        break;
                }
            }
            #endregion
        }

        /// <summary>
        /// Добавление новых задач терминала в список последних задач
        /// </summary>
        private void TerminalTasksCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions count. Removals, replacements and resets leave _lastTasks as it is.
            if (e.Action != NotifyCollectionChangedAction.Add)
            {
                return;
            }

            foreach (var item in e.NewItems)
            {
                var task = item as TaskInformation;
                if (task == null)
                {
                    continue;
                }

                //отбрасываем задачи чужих терминалов
                if (TerminalId.SerialId != "" && task.TaskSignature.UniqueID.SerialId != string.Empty &&
                    (task.TaskSignature.UniqueID.NetNumber != TerminalId.NetNumber ||
                     task.TaskSignature.UniqueID.SerialId != TerminalId.SerialId))
                {
                    // Reached only when both our serial id and the task's are known and either the
                    // net number or the serial id differs. With either id empty the task is kept.
                    continue;
                }

                _lastTasks.Add(task);
            }
        }

        /// <summary>
        /// Смена режима работы терминала
        /// </summary>
        public void WorkModeChanged(UniqueTerminalId terminalId, byte workMode)
        {
            if (_terminalWorkmodes.ContainsKey(terminalId))
            {
                // The last reported mode for a terminal replaces the earlier one.
                _terminalWorkmodes[terminalId] = (VirtualWorkMode)workMode;
                return;
            }

            _terminalWorkmodes.Add(terminalId, (VirtualWorkMode)workMode);
        }

        /// <summary>
        /// Получен список терминалов
        /// </summary>
        public void GetTerminalList(object sender, GetTerminalListEventArgs e)
        {
            // Only records that a list arrived; the list itself is not kept.
            _getTerminalList = true;
        }

        /// <summary>
        /// Получена строка лога
        /// </summary>
        public void GetLogString(string logString, LogTypes logType)
        {
        }

        /// <summary>
        /// Получена ошибка
        /// </summary>
        private void GetError(Exception ex)
        {
            PrintErrorToLog(ex);
        }

        /// <summary>
        /// Поступили новые пакеты от терминала
        /// </summary>
        public void AddedDataPacks(UniqueTerminalId terminalId, List<BasePack> packs)
        {
            foreach (var pack in packs)
            {
                // Not exclusive: a memory dump pack still goes through the checks below.
                if (pack is MemoryDumpPack)
                {
                    _lastMemoryDumpPack = (MemoryDumpPack)pack;
                }

                // A multi pack is stored whole in _allDataPacks, while each inner pack goes to
                // _lastPacks and to status handling. The continue keeps the container itself out
                // of status handling.
                if (pack is MultiPack)
                {
                    _allDataPacks.Add(pack);
                    foreach (DataPack dataPack in (MultiPack)pack)
                    {
                        lock (_lastPacks)
                        {
                            _lastPacks.Add(dataPack);
                        }

                        FillTerminalStatusVariableFromPack(dataPack);
                    }
                    continue;
                }

                if (pack is DataPack)
                {
                    lock (_lastPacks)
                    {
                        _lastPacks.Add((DataPack)pack);
                    }

                    _allDataPacks.Add(pack);
                }

                FillTerminalStatusVariableFromPack(pack);
            }
        }

        /// <summary>
        /// Поступили новые сетевые пакеты
        /// </summary>
        public void AddedNetDataPacks(List<BasePack> packs)
        {
        }
        #endregion

        #region [Новый механизм обработки сообщений на основном окне]
        /// <summary> Вывод информационных сообщений пользователю и в лог </summary>
        public event PrintLogDelegate OnPrintLog;

        /// <summary> Вывод информационных сообщений пользователю и в лог </summary>
        private void Print(Color color, string text)
        {
            // With output off nothing is printed, errors included.
            if (!_isLogOutput)
            {
                return;
            }

            if (OnPrintLog != null)
            {
                OnPrintLog(color, text);
            }
        }
        #endregion

        #region [Обертки вывода сообщений их сценария]
        /// <summary> Вывод сообщения об ошибке пользователю и в лог </summary>
        private void PrintErrorToLog(Exception ex)
        {
            Print(Color.Red, ex.Message);
            Print(Color.Red, ex.ToString());
        }

        /// <summary> Вывод сообщения об ошибке пользователю и в лог </summary>
        private void PrintErrorToLog(string value)
        {
            Print(Color.Red, value);
        }

        /// <summary> Вывод сообщения об успешной операции пользователю и в лог </summary>
        private void PrintSuccessToLog(string value)
        {
            Print(Color.Green, value);
        }

        /// <summary> Вывод сообщения о результате пользователю и в лог</summary>
        private void PrintInfoToLog(string value)
        {
            Print(Color.Blue, value);
        }

        /// <summary>
        /// Вывести во вкладку состояние прогресса выполнения задачи
        /// </summary>
        /// <param name="state"></param>
        private void PrintProcentState(double state)
        {
            if (!EnableLog)
            {
                return;
            }

            if (OnPrintProcentState != null)
            {
                OnPrintProcentState(state);
            }
        }
        #endregion

        #region [Ошибки]
        /// <summary> Событие ошибки </summary>
        public event Scout.MT600.Common.ErrorLog.ErrorDelegate OnError;

        /// <summary> Вызов события ошибки </summary>
        public void InvokeOnError(Exception ex)
        {
            // Copying the handler first keeps an unsubscribe between the check and the call from
            // causing a NullReferenceException.
            var handler = OnError;
            if (handler != null)
            {
                handler(ex);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Запуск выполнения сценария в отдельном потоке ;)
        /// </summary>
        public void Start()
        {
            switch (_state)
            {
                case AdapterState.Paused:
                case AdapterState.Pausing:

                    // Resuming only changes state and releases the waiting thread. The Lua state
                    // and the running script are kept.
                    _state = AdapterState.Running;
                    _pauseEvent.Set();

                    break;

                case AdapterState.Stopping:
                // No-op in these states, so Start here never queues another script. A stopping
                // script can be started again only once ThreadPoolCallback has set Stopped.
                case AdapterState.Running:

                    break;

                case AdapterState.Stopped:

                    // A new Lua state is prepared for each run from Stopped. _state becomes
                    // Running only once the pool thread starts.
                    InitializeLua();
                    ThreadPool.QueueUserWorkItem(ThreadPoolCallback);

                    break;
            }
        }

        /// <summary>
        /// Пауза сценария
        /// </summary>
        public void Pause()
        {
            if (_state == AdapterState.Running)
            {
                // The event is reset before the state changes. If Pausing were visible first,
                // DispatchState could switch to Paused and pass WaitOne on a still-set event.
                _pauseEvent.Reset();
                _state = AdapterState.Pausing;
            }
            else if (_state == AdapterState.Paused || _state == AdapterState.Pausing)
            {
                // Pause toggles: calling it while paused or pausing resumes the script.
                Start();
            }
        }

        /// <summary>
        /// Остановка сценария
        /// </summary>
        public void Stop()
        {
            // Only a running script is stopped. From Paused or Pausing this does nothing until the
            // script is resumed.
            if (_state == AdapterState.Running)
            {
                _state = AdapterState.Stopping;
                // Set keeps the script thread from staying blocked on the pause event. The next
                // DispatchState call then throws AbortException.
                _pauseEvent.Set();
            }
        }
        #endregion
        #region Private/Protected Methods

        /// <summary>
        /// Диспетчеризация состояния
        /// </summary>
        protected void DispatchState()
        {
            // Called from the wait loops on the script thread. A stop is delivered as an exception
            // so it unwinds the script. A pause blocks here until Start sets the event; Pause
            // calls Start when already paused. Running and Paused pass through.
            switch (_state)
            {
                case AdapterState.Stopping:
                    throw new AbortException();

                case AdapterState.Pausing:
                    _state = AdapterState.Paused;
                    _pauseEvent.WaitOne();
                    break;
            }
        }

        /// <summary>
        /// Отработчик ошибок выполнения
        /// </summary>
        /// <param name="state"></param>
        protected void ThreadPoolCallback(Object state)
        {
            try
            {
                _state = AdapterState.Running;

                // Globals for the script: ln is a newline, fio starts empty.
                Lua["ln"] = "\n";
                Lua["fio"] = "";
                // The chunk name "chunk" appears in Lua error messages for this script.
                Lua.DoString(ScriptText, "chunk");

            }
            // NLua hands an exception thrown in a registered function back wrapped in a
            // LuaScriptException, so the stop from DispatchState arrives as its inner exception.
            catch (Exception ex) when (ex is AbortException || ex.InnerException is AbortException)
            {
                Print(Color.Red, "Прервано пользователем.");
            }
            catch (TransportException ex)
            {
                Print(Color.Red, "Ошибка передачи: ");
                Print(Color.OliveDrab, ex.Message);
                LuaSetConfiguratorUnLock();
            }
            catch (DbException ex)
            {
                Print(Color.Red, "Ошибка при работе с БД: " + ex.Message);
            }
            catch (LuaException ex)
            {
                Print(Color.Red, "Ошибка сценария: ");
                var luaScriptException = ex as LuaScriptException;
                // When the script error wraps a .NET exception, the inner message is the one
                // shown.
                if (luaScriptException != null && 
                    luaScriptException.InnerException != null &&
                    luaScriptException.IsNetException)
                {
                    Print(Color.OliveDrab, luaScriptException.InnerException.Message);
                }
                else
                {
                    Print(Color.OliveDrab, ex.Message);
                }

                LuaSetConfiguratorUnLock();
            }
            catch (Exception ex)
            {
                Print(Color.Red, "Внутренняя ошибка: " + ex.Message);
                LuaSetConfiguratorUnLock();
            }
            finally
            {
                // Always back to Stopped, whatever ended the script, so Start can launch a new
                // run.
                _state = AdapterState.Stopped;
            }
        }


        /// <summary>
        /// Опрос необходимости завершения задания без сообщений об ошибке и об успехе
        /// </summary>
        /// <returns></returns>
        private bool EnterTask(ConfigurationTasksType taskType)
        {
            return EnterTask(taskType, "", "");
        }

        /// <summary>
        /// Опрос необходимости завершения задания 
        /// </summary>
        /// <returns></returns>
        private bool EnterTask(ConfigurationTasksType taskType, string errorString, string successString)
        {
            int timeout = _defaultTaskTimeOut;
            return EnterTask(taskType, errorString, successString, timeout);
        }

        /// <summary>
        /// Опрос необходимости завершения задания 
        /// </summary>
        /// <returns></returns>
        private bool EnterTask(ConfigurationTasksType taskType, string errorString, string successString, int timeout)
        {
            bool rv = true;

            // A zero timeout changes the mode rather than the limit. The search still uses the
            // default. A server connection then returns as soon as the task is found. A local one
            // waits for the task to leave Waiting/Flashing with no time limit.
            if (timeout == 0)
            {
                rv = false;
                timeout = _defaultTaskTimeOut;
            }

            // Where the server connection takes a TerminalId, it is pushed to the connection on
            // every polling pass.
            var connect = _configTransport as ScoutAppServerConnect;
            Action ta = null;

            // This ScoutAppServerConnect has no TerminalId (it follows the terminal given to SubscribeTerminalToDataEvents).
#if OTHER_VERSION
            if (connect != null)
            {
                ta = () => connect.TerminalId = TerminalId;
            }
#endif

            TaskInformation task = null;

            try
            {
                // The search phase polls every 5 ms, so timeout / 5 passes give roughly timeout
                // milliseconds plus loop overhead. For example, 30000 gives 6000 passes, about 30
                // s. Below 10 ms only one pass is made.
                int waiterSleep = timeout / 5;

                do
                {
                    if (ta != null)
                    {
                        ta();
                    }

                    waiterSleep = waiterSleep - 1;
                    Thread.Sleep(5);
                    DispatchState();

                    //ищем последнюю задачу
                    task = _lastTasks.OrderBy(x => x.TaskSignature.CreateDate).LastOrDefault();

                    // Only the newest task by creation time is compared. An older task of the
                    // wanted type behind a newer one of another type is never matched. A task
                    // found on the last pass is still examined after the break.
                    if (waiterSleep <= 0)
                    {
                        break;
                    }
                    if (task != null && (task.TaskSignature.ConfigurationTasksType == taskType))
                    {
                        break;
                    }
                } while (true);

                if (task == null)
                {
                    if (errorString != "")
                    {
                        PrintErrorToLog(errorString);
                    }

                    return false;
                }

                if (task.TaskSignature.ConfigurationTasksType != taskType)
                {
                    if (errorString != "")
                    {
                        PrintErrorToLog(String.Format("{0} Не найдена задача", errorString));
                    }

                    return false;
                }

                int currentTimeout = 0;
                if (_configTransport is ScoutAppServerConnect)
                {
                    // обновление настроек будем только отображать, а не ждать результата
                    if (rv == false)
                    {
                        return true;
                    }

                    // Online mode is toggled 10 s before each _onlineModeTimeout period ends, then
                    // once per full period. With a 60 s period and 1 s steps the toggles fall at
                    // 51 s, 111 s and so on. The whole wait stays bounded by timeout.
                    int nextTimeout = (int)_onlineModeTimeout.TotalMilliseconds - 10000;
                    int message_time_wait = 1000;
                    do
                    {
                        currentTimeout = currentTimeout + message_time_wait;
                        Thread.Sleep(message_time_wait);
                        DispatchState();
                        PrintProcentState(task.Task.State.ProcessState);
                        if (task.Task.State.ConfigurationState != ConfigurationState.Waiting && task.Task.State.ConfigurationState != ConfigurationState.Flashing)
                        {
                            break;
                        }

                        if (currentTimeout > nextTimeout)
                        {
                            nextTimeout += (int)_onlineModeTimeout.TotalMilliseconds;
                            LuaOnlineMode();
                        }

                    } while (currentTimeout < timeout);
                }
                else
                {
                    // No time limit here: the loop ends only when the task leaves Waiting and
                    // Flashing.
                    if (!rv)
                    {
                        do
                        {
                            DispatchState();
                            PrintProcentState(task.Task.State.ProcessState);
                            Thread.Sleep(100);
                        } while (task.Task.State.ConfigurationState == ConfigurationState.Waiting || task.Task.State.ConfigurationState == ConfigurationState.Flashing);
                    }
                    else
                    {
                        // A timeout shorter than the default is raised to it; 5000 with a default
                        // of 30000 waits up to 30 s. Only sleep time is counted, so the real wait
                        // is somewhat longer.
                        int actualTimeout = Math.Max(timeout, _defaultTaskTimeOut);

                        int message_time_wait = 100;
                        do
                        {
                            DispatchState();
                            currentTimeout = currentTimeout + message_time_wait;
                            PrintProcentState(task.Task.State.ProcessState);
                            Thread.Sleep(message_time_wait);
                            if (task.Task.State.ConfigurationState != ConfigurationState.Waiting && task.Task.State.ConfigurationState != ConfigurationState.Flashing)
                            {
                                break;
                            }
                        } while (currentTimeout < actualTimeout);
                    }
                }

                switch (task.Task.State.ConfigurationState)
                {
                    case ConfigurationState.Finished:
                        if (successString != "")
                        {
                            PrintSuccessToLog(successString);
                        }

                        return true;

                    case ConfigurationState.Waiting:
                    case ConfigurationState.Flashing:
                    case ConfigurationState.Unavailable:

                        // Waiting, Flashing and Unavailable share the timeout message, printed whatever
                        // errorString holds. States not listed return false without a message.
                        PrintErrorToLog(
                          String.Format("Задача не выполнилась за таймаут в {0} сек", (timeout / 1000)));
                        return false;

                    case ConfigurationState.Aborted:
                        if (errorString != "")
                        {
                            PrintErrorToLog(String.Format("{0} Операция отменена ({1})", errorString, task.Task.Comment));
                        }

                        return false;
                }
                return false;
            }
            catch
            {
                // Any exception ends the wait here, including the AbortException from
                // DispatchState. It is not rethrown and the caller sees false. _state stays
                // Stopping, so the next DispatchState outside this method throws again. A task
                // that did not reach Finished is aborted on the transport.
                if (task != null)
                {
                    if (task.Task.State.ConfigurationState != ConfigurationState.Finished)
                    {
                        _configTransport.AbortTask(task.TaskSignature);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Получить текущий прибор
        /// </summary>
        /// <returns></returns>
        public DeviceInformation GetCurrentDevice()
        {
            if (_configTransport is LocalConnect)
            {
                //в локальном режиме найдем устройство по сетевому номеру
                if (DevicesInformation != null)
                {
                    var terminal = DevicesInformation.FindByNetNumber(_netNumber) as ScoutDevice;
                    if (terminal == null)
                    {
                        // Cleared before asking for the version so a NodePack from an earlier
                        // request is not taken as the reply.
                        _lastNodePack = null;

                        LuaGetTerminalVersion();

                        if (_lastNodePack == null)
                        {
                            return null;
                        }

                        DeviceInformation deviceInformation = DevicesInformation.FindByNetNumber(_netNumber);

                        if (deviceInformation == null)
                        {
                            // The error is printed, and null is still returned below.
                            PrintErrorToLog("Не удалось найти устройство по номеру сети");
                        }
                        terminal = deviceInformation as ScoutDevice;
                    }

                    return terminal;
                }
                else
                {
                    // Cleared for the same reason: only a NodePack arriving during this version
                    // request counts.
                    _lastNodePack = null;

                    if (String.IsNullOrEmpty(LuaGetTerminalVersion()))
                    {
                        PrintErrorToLog("Версию устройства получить не удалось");
                    }

                    if (_lastNodePack == null)
                    {
                        return null;
                    }

                    if (DevicesInformation == null)
                    {
                        return null;
                    }

                    return DevicesInformation.FindByNetNumber(_netNumber) as ScoutDevice;
                }
            }
            else
            {
                if (DevicesInformation != null)
                {
                    // Over a server connection the device is looked up by TerminalId, not by net
                    // number.
                    ScoutDevice terminal = DevicesInformation.FindById(TerminalId) as ScoutDevice;

                    if (terminal == null)
                    {
                        return null;
                    }

                    return terminal;
                }

                return null;
            }
        }

        /// <summary>
        /// Обновить настройки портов
        /// </summary>
        /// <param name="configWireTable">Таблица настроек портов</param>
        /// <param name="timeout">Таймаут в секундах, 0 - по умолчанию</param>
        /// <returns></returns>
        private bool UpdateWireConfig(byte[] configWireTable, int timeout = 0)
        {
            // timeout comes in seconds, so 30 becomes 30000. 0 takes _defaultTaskTimeOut, already
            // in milliseconds. EnterTask therefore never gets 0 here and always waits with a
            // bound.
            if (timeout == 0)
            {
                timeout = _defaultTaskTimeOut;
            }
            else
            {
                timeout *= 1000;
            }

            if (_configTransport is LocalConnect)
            {
                ((LocalConnect)_configTransport).CancelGetTerminalListAfterUpdate();
            }

            // Cleared before sending so EnterTask cannot pick up a wire config task left from an
            // earlier call.
            _lastTasks.Clear();
            _configTransport.SendWireConfig(TerminalId, configWireTable);
            // With output off the success text is empty, and EnterTask prints nothing on success.
            return EnterTask(ConfigurationTasksType.UpdateWireConfig, "Не удалось обновить настройки портов!",
                             _isLogOutput ? "Настройки портов успешно обновлены!" : "", timeout);
        }

        /// <summary>
        /// Очистить список устройств в потоке диспетчера
        /// </summary>
        private void clearDeviceList()
        {
            // The list is cleared on the dispatcher thread. Invoke waits for the call, so the list
            // is empty when this returns.
            if (Dispatcher.Thread == Thread.CurrentThread)
            {
                if (DevicesInformation != null)
                {
                    DevicesInformation.Clear();
                }
            }
            else
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    if (DevicesInformation != null)
                    {
                        DevicesInformation.Clear();
                    }
                }));
            }
        }
        #endregion

        #region [Функции сценария]
        /// <summary>
        /// Очистить экран
        /// </summary>
        public void LuaClearScreen()
        {
            LuaClear();
        }

        /// <summary>
        /// Переключить онлайн режим
        /// </summary>
        public void LuaOnlineMode()
        {
            ((ScoutAppServerConnect)_configTransport).ToggleOnlineMode();
        }

        /// <summary>
        /// Найти последнее сообщение с заданным текстом и/или временем
        /// </summary>
        /// <param name="sinceDateTimeMessage">Время в формате dd.MM.yyyy HH:mm:ss</param>
        /// <param name="message">Искомый текст</param>
        /// <returns></returns>
        public string LuaFindMessage(string sinceDateTimeMessage, string message)
        {
            DateTime sinceDateTime;
            if (String.IsNullOrEmpty(sinceDateTimeMessage))
            {
                sinceDateTime = DateTime.MinValue;
            }
            else if (!DateTime.TryParseExact(sinceDateTimeMessage, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture,
                                             DateTimeStyles.None, out sinceDateTime))
            {
                // An unparseable time gives the same empty result as no match.
                return string.Empty;
            }

            int count = _mainWindow.OnlineEventSource.Count;
            if (count < 1)
            {
                return string.Empty;
            }

            // Scans from the last item backwards and returns the first match, so the last matching
            // entry in the list wins. Count is read once before the scan.
            for (int i = count - 1; i >= 0; i--)
            {
                DataLogItem item = _mainWindow.OnlineEventSource[i];
                DateTime itemDateTime;

                // With text, any matching entry counts when no time is given, otherwise only one
                // whose time is at or after it; entries without a readable time are then skipped.
                // Without text, only an entry with exactly that time counts.
                if (!String.IsNullOrEmpty(message))
                {
                    if (!item.LogString.Contains(message))
                    {
                        continue;
                    }

                    if (sinceDateTime == DateTime.MinValue)
                    {
                        return item.LogString;
                    }

                    if (item.TryGetDateTime(out itemDateTime) && itemDateTime >= sinceDateTime)
                    {
                        return item.LogString;
                    }
                }
                else if (item.TryGetDateTime(out itemDateTime) && itemDateTime == sinceDateTime)
                {
                    return item.LogString;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Список портов текущего устройства
        /// </summary>
        /// <returns></returns>
        public LuaTable LuaCreateWiresConfigsList()
        {
            // The tables are named globals, so each call replaces the globals left by the previous
            // call.
            Lua.NewTable("LuaCreateWiresConfigsList");
            LuaTable wiresTable = Lua.GetTable("LuaCreateWiresConfigsList");

            var device = GetCurrentDevice() as ScoutDevice;
            if (device != null)
            {
                List<WireCapabilities> wires = device.Capability.Wires;
                int index = 0;
                foreach (WireCapabilities wire in wires)
                {
                    Lua.NewTable("LuaCreateWiresConfigsList_cap" + index);
                    LuaTable wireTable = Lua.GetTable("LuaCreateWiresConfigsList_cap" + index);
                    wireTable["Name"] = wire.Name;
                    wireTable["NetNumber"] = wire.NetNumber;
                    wireTable["NumberInConnector"] = wire.NumberInConnector;
                    wireTable["Tip"] = wire.Tip;
                    // Indices start at 0. ipairs starts at 1 and would skip the first port, so
                    // scripts need a numeric loop from 0 or pairs.
                    wiresTable[index] = wireTable;
                    index++;
                }
            }

            // Without a current device the table is empty rather than nil.
            return wiresTable;
        }

        /// <summary>
        /// Параметры портов, протоколов и датчиков всех устройств
        /// </summary>
        /// <returns></returns>
        public string LuaGetSensorParameters()
        {
            var builder = new StringBuilder();

            if (DevicesInformation != null)
            {
                // Tab-separated, eight columns. Port and protocol parameter lines fill columns 4
                // and 5. Sensor lines leave those empty and put data type, name and value in 6 to
                // 8. Without DevicesInformation the result is an empty string.
                builder.AppendLine("Устройство\tПорт\tПротокол\tПараметрПортаПротокола\tЗначениеПараметра\tТипДанных\tПараметрДатчика\tЗначениеПараметра");

                foreach (DeviceInformation deviceInformation in DevicesInformation)
                {
                    foreach (ScoutDevice node in deviceInformation.Nodes)
                    {
                        if (node == null)
                        {
                            continue;
                        }

                        // Serial id and protocol code share the first column, separated by a
                        // space. LuaSetSensorParameters takes them as separate arguments.
                        string device = node.SerialId + " " + node.ProtocolCode;
                        builder.AppendLine(device);

                        foreach (WireValues wire in node.Wires)
                        {
                            string wireName = ((WireCapabilities)wire).Name;
                            string wirePrefix = device + "\t" + wireName + "\t" + wire.Protocol;
                            builder.AppendLine(wirePrefix);

                            foreach (Parameter parameter in wire.PortParameters)
                            {
                                builder.AppendLine(wirePrefix + "\t" + parameter.ParameterName + "\t" + parameter.Value);
                            }

                            foreach (Parameter parameter in wire.ProtocolParameters)
                            {
                                builder.AppendLine(wirePrefix + "\t" + parameter.ParameterName + "\t" + parameter.Value);
                            }

                            foreach (Sensor sensor in wire.Sensors)
                            {
                                foreach (Parameter parameter in sensor.Parameters)
                                {
                                    builder.AppendLine(wirePrefix + "\t\t\t" + sensor.DataType + "\t" + parameter.ParameterName + "\t" + parameter.Value);
                                }
                            }
                        }
                    }
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Установить параметр датчика (0), порта (1) или протокола (2)
        /// </summary>
        /// <returns></returns>
        public bool LuaSetSensorParameters(string serialId, string deviceType, string wireName, byte parameterType, string dataType, string parameterName, string value)
        {
            if (DevicesInformation == null)
            {
                return false;
            }

            foreach (DeviceInformation deviceInformation in DevicesInformation)
            {
                foreach (ScoutDevice node in deviceInformation.Nodes)
                {
                    // deviceType and dataType are matched against the ToString forms, the same
                    // text LuaGetSensorParameters prints.
                    if (node == null || node.SerialId != serialId || node.ProtocolCode.ToString() != deviceType)
                    {
                        continue;
                    }

                    foreach (WireValues wire in node.Wires)
                    {
                        if (((WireCapabilities)wire).Name != wireName)
                        {
                            continue;
                        }

                        IEnumerable<Parameter> parameters = null;

                        // Within the wire, the first sensor of that data type that has the
                        // parameter is changed. Sensors of that type without it are skipped.
                        if (parameterType == 0)
                        {
                            foreach (Sensor sensor in wire.Sensors)
                            {
                                if (sensor.DataType.ToString() != dataType)
                                {
                                    continue;
                                }

                                Parameter sensorParameter = sensor.Parameters.FirstOrDefault(p => p.ParameterName == parameterName);
                                if (sensorParameter != null)
                                {
                                    return SetParameterValue(sensorParameter, value);
                                }
                            }
                            continue;
                        }

                        if (parameterType == 1)
                        {
                            parameters = wire.PortParameters;
                        }
                        else if (parameterType == 2)
                        {
                            parameters = wire.ProtocolParameters;
                        }

                        // Any parameterType other than 0, 1 or 2 matches nothing, so the call ends
                        // with false.
                        if (parameters == null)
                        {
                            continue;
                        }

                        Parameter parameter = parameters.FirstOrDefault(p => p.ParameterName == parameterName);
                        if (parameter != null)
                        {
                            // Only the first match across all devices is set.
                            return SetParameterValue(parameter, value);
                        }
                    }
                }
            }

            // Reached when no device, wire or parameter matched.
            return false;
        }

        /// <summary>
        /// Установить значение параметра с выводом ошибки
        /// </summary>
        private bool SetParameterValue(Parameter parameter, string value)
        {
            try
            {
                // If the setter throws, the exception text goes to the script output and the call
                // returns false.
                parameter.Value = value;
                return true;
            }
            catch (Exception ex)
            {
                LuaPrint(ex.ToString());
                return false;
            }
        }
        #endregion
    }
}
