/*
 * Routes incoming terminal packs into shared fields, runs a Lua script on a thread-pool thread,
 * and gives that script helpers for configuration tasks, devices, wires and settings files.
 * AddedDataPacks passes each pack to AddPacks, which keeps the latest packs of interest and moves
 * rQbeqXgcGV forward through the modem states. Start, Pause and Stop change kmheQ9YDeg and signal
 * jUSeZwUsGu. The script thread checks both at each DispatchState call, either blocking or
 * unwinding with AbortException. terminalTasks_CollectionChanged fills d1PgGtpptL, which
 * WaitCheckPacket polls, so senders must clear that list before sending.
 */
#pragma warning disable 219
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.Linq;
using Scout.Common.Protocols.Enums;
using System.Threading;
using System.Windows.Forms;
using NLua;
using NLua.Exceptions;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols;
using Scout.MT600;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.ScoutManagerPanel;
using ScoutConfig.ScoutManagerPanel.Configurator;
using ScoutConfig.SharedClasses;
using ScoutConfig.StandManagerPanel.PluginsSupport;
using ScoutConfig.Terminal;
using ScoutConfig.Tracing;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Informator;
using ScoutConfig.Transport.Transport;
using Configuration = Scout.MT600.Configuration;
using Message = System.Windows.Forms.Message;

namespace ScoutConfig.StandManagerPanel
{
    public partial class LuaAdapter
    {
        /// <summary>
        /// Keeps the newest pack of each kind of interest in its own field. The first four checks
        /// accept packs from any sender; the NodePack and ModemStatePack cases run only for packs
        /// whose LocalSender equals uT7eCNfimF.
        /// </summary>
        void AddPacks(BasePack b)
        {
            if (b is WireSettingsDataPack) W0CeMRSo40 = (WireSettingsDataPack)b;
            if (b is MainSettingsDataPack) aPgeA6PFe0 = (MainSettingsDataPack)b;
            if (b is FileTransferPack && b.LocalSender != 9) exyeLZdgUc = (FileTransferPack)b;
            if (b is SetIdPack && !b.IsClearPack) EuweJmB2Gw.SerialId = ((SetIdPack)b).NewId.ToString();
            // Packs from any other sender stop here, so node and modem state come only from the
            // selected net number.
            if (b.LocalSender != uT7eCNfimF) return;
            if (b is NodePack && !b.IsClearPack)
            {
                S7Se4a0vkm = (NodePack)b;
            }

            // rQbeqXgcGV only moves forward: NoData, NoNetwork, SignalIsZero or NoConnection,
            // Connecting, Connected. For example, a Disconnected report while the state is
            // Connected or Connecting leaves it unchanged.
            if (b is ModemStatePack && !b.IsClearPack)
            {
                var mb = (ModemStatePack) b;
    
                switch ((int)mb.NetworkRegistration)
                {
                    // Unregistered moves the state only out of NoData. Any later state is kept
                    // even when registration is lost.
                    case 0: //Не зарегистрирован
                        //Осталось без изменений - Не зарегистрирован в GSM сети
                        
                        if (rQbeqXgcGV == ModemState.NoData)
                        {
                            rQbeqXgcGV = ModemState.NoNetwork;
                        }
                        
                        break;
                    case 1: //Зарегистрирован, домашняя сеть
                    case 2: //Зарегистрирован, роуминг
                        switch (mb.ServerConnect)
                        {
                            // SignalIsZero and NoConnection can swap with each other here,
                            // depending on SignalPower. Neither is entered once Connecting or
                            // Connected has been reached.
                            case ModemStatePack.ServerConnectState.Disconnected:
                                //Потеря соединения GSM или нулевой уровень сигнала как причина потери связи
                                if (mb.SignalPower == 0)
                                {
                                    switch (rQbeqXgcGV)
                                    {
                                        case ModemState.NoData:
                                        case ModemState.NoNetwork:
                                        case ModemState.NoConnection:
                                            rQbeqXgcGV = ModemState.SignalIsZero;
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (rQbeqXgcGV)
                                    {
                                        case ModemState.NoData:
                                        case ModemState.NoNetwork:
                                        case ModemState.SignalIsZero:
                                            rQbeqXgcGV = ModemState.NoConnection;
                                            break;
                                    }
                                }
                                break;
                            // Any state before Connecting moves to Connecting; Connected stays as
                            // it is.
                            case ModemStatePack.ServerConnectState.Connecting:
                                //Идёт GSM соединение с сервером
                                switch (rQbeqXgcGV)
                                {
                                    case ModemState.NoData:
                                    case ModemState.NoNetwork:
                                    case ModemState.SignalIsZero:
                                    case ModemState.NoConnection:
                                        rQbeqXgcGV = ModemState.Connecting;
                                        break;
                                }
                                break;
                            // Connected is final: every earlier state moves here, and no branch
                            // leaves it.
                            case ModemStatePack.ServerConnectState.Connected:
                                //Есть GSM соединение с сервером
                                switch (rQbeqXgcGV)
                                {
                                    case ModemState.NoData:
                                    case ModemState.NoNetwork:
                                    case ModemState.SignalIsZero:
                                    case ModemState.NoConnection:
                                    case ModemState.Connecting:
                                        rQbeqXgcGV = ModemState.Connected;
                                        break;
                                }
                                break;
                        }
                        break;
                }
            }
        }

        public event PrintLogDelegate OnPrintLog
        {
            add { o7mgSUyXxS += value; }
            remove { o7mgSUyXxS -= value; }
        }

        /// <summary>
        /// Output happens only when ow9ec8bv4r is true and at least one handler is subscribed to
        /// OnPrintLog; otherwise the message is dropped.
        /// </summary>
        void PrintLog(Color color,string msg)
        {
            if (!ow9ec8bv4r) return;
            if (o7mgSUyXxS != null) o7mgSUyXxS(color, msg);
        }

        /// <summary>
        /// Writes the short message first and then the full ToString text, which includes the stack
        /// trace, both in red.
        /// </summary>
        void PrintException(Exception ex)
        {   
            PrintLog(Color.Red, ex.Message);
            PrintLog(Color.Red, ex.ToString());
        }
        
        void PrintError(string msg)
        {
            PrintLog(Color.Red, msg);
        }

        void PrintSucess(string msg)
        {
            PrintLog(Color.Green, msg);
        }

        void PrintInfo(string msg)
        {
            PrintLog(Color.Blue, msg);
        }


        /// <summary>
        /// Reports task progress through AWkeiVVNma. It is gated by EnableLog, unlike PrintLog,
        /// which checks ow9ec8bv4r.
        /// </summary>
        void Print(double progress)
        {
            if (!EnableLog) return;
            if (AWkeiVVNma != null) AWkeiVVNma(progress);
        }

        #region Управление

        /// <summary>
        /// From Stopped, queues the script on the thread pool. From Pausing or Paused, resumes it.
        /// Running and Stopping are left alone.
        /// </summary>
        public void Start()
        {
            switch (kmheQ9YDeg)
            {
                case AdapterState.Stopping:
                    break;
                case AdapterState.Stopped:
                    // claimNewPackWireless runs on the caller's thread before the work item is
                    // queued. The state only becomes Running once ThreadPoolCallback starts.
                    claimNewPackWireless();
                    WaitCallback threadStart = ThreadPoolCallback;
                    ThreadPool.QueueUserWorkItem(threadStart);
                    break;
                case AdapterState.Running:
                    break;
                case AdapterState.Pausing:
                case AdapterState.Paused:
                    // The state is set to Running before the event is signalled, so the woken
                    // thread sees Running and does not pause again.
                    kmheQ9YDeg = AdapterState.Running;
                    jUSeZwUsGu.Set();
                    break;
            }
        }

        /// <summary>
        /// Works as a toggle. While Running, it resets the event first so the next DispatchState
        /// blocks; while Pausing or Paused, it resumes through Start.
        /// </summary>
        public void Pause()
        {
            if (kmheQ9YDeg == AdapterState.Running)
            {
                jUSeZwUsGu.Reset();
                kmheQ9YDeg = AdapterState.Pausing;
            }
            else if (kmheQ9YDeg == AdapterState.Paused || kmheQ9YDeg == AdapterState.Pausing)
            {
                Start();
            }
        }

        /// <summary>
        /// Only acts in the Running state. Setting the event releases any wait, and the worker's
        /// next DispatchState call throws AbortException.
        /// </summary>
        public void Stop()
        {
            if (kmheQ9YDeg == AdapterState.Running)
            {
                kmheQ9YDeg = AdapterState.Stopping;
                jUSeZwUsGu.Set();
            }
        }

        /// <summary>
        /// Checkpoint called from the script thread between steps; Start, Pause and Stop take
        /// effect only when the script reaches it.
        /// </summary>
        protected void DispatchState()
        {
            switch (kmheQ9YDeg)
            {
                case AdapterState.Stopping:
                    // Unwinds through the Lua call back to ThreadPoolCallback, unless an inner
                    // catch, such as the one in WaitCheckPacket, swallows it first.
                    throw new AbortException();
                case AdapterState.Pausing:
                    // Blocks the script thread until Start or Stop sets jUSeZwUsGu.
                    kmheQ9YDeg = AdapterState.Paused;
                    jUSeZwUsGu.WaitOne();
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Entry point of the work item queued by Start. It runs ScriptText synchronously and turns
        /// every failure into a log line.
        /// </summary>
        protected void ThreadPoolCallback(Object state)
        {
            try
            {
                kmheQ9YDeg = AdapterState.Running;

                // These globals are set before DoString so the script can read them from its first
                // line.
                Lua[Local_variable_script_processI] = Local_variable_script_run;
                Lua[Local_variable_script_filenameI] = "";


                Lua.DoString(ScriptText, Local_variableI);

            }
            catch (AbortException)
            {
                // A user stop is only logged. Unlike the transport, Lua and general cases, it does
                // not call LuaSetConfiguratorUnLock.
                PrintLog(Color.Red, "Обработка чтения истории прервана принудительно пользователем");
            }
            catch (TransportException texc)
            {
                PrintLog(Color.Red, "Critical error:");
                PrintLog(Color.OliveDrab, texc.Message);
                LuaSetConfiguratorUnLock();


            }
            catch (DbException dbexc)
            {
                PrintLog(Color.Red, "Cannot update data in database: " + dbexc.Message);
            }
            catch (LuaException exception)
            {
                PrintLog(Color.Red, "Lua execution error:");

                // When a LuaScriptException wraps a .NET exception raised by a host method, the
                // inner message is shown instead of the Lua wrapper text.
                LuaScriptException scriptException = exception as LuaScriptException;

                if (scriptException != null && scriptException.InnerException != null && scriptException.IsNetException)
                {
                    PrintLog(Color.OliveDrab, scriptException.InnerException.Message);
                }
                else
                {
                    PrintLog(Color.OliveDrab, exception.Message);
                }
                LuaSetConfiguratorUnLock();
            }
            catch (Exception exc)
            {
                PrintLog(Color.Red, "Cannot update data in database: " + exc.Message);
                LuaSetConfiguratorUnLock();
            }
            finally
            {
                // Runs on every exit path, so a later Start call can queue the script again.
                kmheQ9YDeg = AdapterState.Stopped;
            }
        }

        /// <summary>
        /// Returns true only if a task of tasksType appears in d1PgGtpptL and then ends with
        /// Success. For ScoutAppServerConnect, the task appearing is enough. An empty errMsg or
        /// sucsessMsg suppresses that message.
        /// </summary>
        bool WaitCheckPacket(ConfigurationTasksType tasksType, string errMsg, string sucsessMsg, int toutMs = 5000)
        {
            ScoutAppServerConnect scoutAppServerConnect = OsQeHdn2uK as ScoutAppServerConnect;

            Action ReadReady = null;
            if (scoutAppServerConnect != null)
            {
                ReadReady =
                    () => {
                    };
            }


            TaskInformation taskInformation = null;

            try
            {
                // The first loop runs toutMs / 5 passes of 5 ms each: 5000 gives 1000 passes,
                // about 5 s. Any value below 10 gives at most one pass, because the loop body
                // always runs once.
                int itersToDo = toutMs / 5;

                do
                {
                    if (ReadReady != null)
                    {
                        ReadReady();
                    }

                    itersToDo--;
                    Thread.Sleep(5);
                    DispatchState();
                    // Only the last task in the list is checked, so a newer task of another type
                    // hides an earlier match.
                    taskInformation = d1PgGtpptL.LastOrDefault();
                } while (itersToDo > 0 && (taskInformation == null || taskInformation.TaskSignature.ConfigurationTasksType != tasksType));

                // The loop ended with no task at all, meaning none arrived within the timeout.
                if (taskInformation == null)
                {
                    if (errMsg != "") PrintError(errMsg);
                    return false;
                }
                if (taskInformation.TaskSignature.ConfigurationTasksType != tasksType)
                {
                    if (errMsg != "") PrintError(string.Format("{0} (Другая задача )", errMsg));
                    return false;
                }

                // For this connection type, success means the task was registered; its state is
                // not followed.
                if (OsQeHdn2uK is ScoutAppServerConnect) {
                    return true;
                }

                // Waits for the task to leave NoState or Work, checking every 100 ms and reporting
                // progress. This loop has no timeout of its own; only Stop, through DispatchState,
                // ends it early.
                do
                {
                    DispatchState();

                    Print(taskInformation.Task.State.ProcessState);

                    Thread.Sleep(100);

                }
                while ((taskInformation.Task.State.ConfigurationState == ConfigurationState.NoState) || (taskInformation.Task.State.ConfigurationState == ConfigurationState.Work));

                // WaitStart, Abort and any other final state count as failure and print nothing.
                switch (taskInformation.Task.State.ConfigurationState)
                {
                    case ConfigurationState.EnumError:
                        if (errMsg != "") PrintError(string.Format("{0}\r\n{1}", errMsg, taskInformation.Task.Comment));
                        return false;
                    case ConfigurationState.Success:
                        if (sucsessMsg!="") PrintSucess(sucsessMsg);
                        return true;
                    case ConfigurationState.WaitStart:
                    case ConfigurationState.Work:
                    case ConfigurationState.Abort:
                        return false;
                    default:
                        return false;
                }

            }
            catch
            {
                // Any exception, including an AbortException from DispatchState, ends here. An
                // unfinished task is aborted on the connection and false is returned. The state
                // stays Stopping, so the script's next DispatchState throws again.
                if (taskInformation != null && taskInformation.Task.State.ConfigurationState != ConfigurationState.Success)
                {
                    OsQeHdn2uK.AbortTask(taskInformation.TaskSignature);
                }

                return false;
            }
        }


        /// <summary>
        /// Returns null whenever the device can't be resolved. For LocalConnect, the lookup uses
        /// net number uT7eCNfimF; for other connections, it uses TerminalId.
        /// </summary>
        public ScoutConfig.Terminal.DeviceInformation GetCurrentDevice()
        {
            ScoutConfig.Terminal.DeviceInformation dvi;
            if (OsQeHdn2uK is LocalConnect)
            {
                if (DevicesInformation != null)
                {
                    dvi = DevicesInformation.FindByNetNumber(uT7eCNfimF) as ScoutDevice;
                    if (dvi == null)
                    {
                        // S7Se4a0vkm is reset so that a non-null value afterwards shows AddPacks
                        // handled a NodePack from uT7eCNfimF after the reset. Without one, the
                        // device is treated as absent.
                        S7Se4a0vkm = null;
                        string version = LuaGetTerminalVersion();
                        if(S7Se4a0vkm == null){
                            return null;
                        }

                        var di = DevicesInformation.FindByNetNumber(uT7eCNfimF);
                        if (di == null)
                        {
                            PrintLog(Color.Red, "Not finded created testFakeDevice");
                        }
                        // The as cast yields null when the entry found is not a ScoutDevice.
                        dvi = di as ScoutDevice;
                    }
                }
                else
                {
                    S7Se4a0vkm = null;
                    string version = LuaGetTerminalVersion();
                    if (string.IsNullOrEmpty(version))
                    {
                        PrintLog(Color.Red, "Version is empty");
                    }
                    if (S7Se4a0vkm == null)
                    {
                        return null;
                    }
                    if (DevicesInformation == null)
                    {
                        return null;
                    }
                    dvi = DevicesInformation.FindByNetNumber(uT7eCNfimF) as ScoutDevice;
                }
            }
            else
            {
                if (DevicesInformation != null)
                {
                    dvi = DevicesInformation.FindById(TerminalId);
                    if (dvi == null)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }

            }
            return dvi;
        }

        /// <summary>
        /// Blocks until the SaveWireSettings task finishes or the 5 s wait for it to appear runs
        /// out.
        /// </summary>
        bool SendWireConfig(byte[] newWire)
        {
            if (OsQeHdn2uK is LocalConnect)
            {
               ((LocalConnect)OsQeHdn2uK).CancelGetTerminalListAfterUpdate();
            }
            // Clearing first means WaitCheckPacket can only match a task added after this send,
            // not an older SaveWireSettings entry.
            d1PgGtpptL.Clear();

            OsQeHdn2uK.SendWireConfig(TerminalId, newWire);
            return WaitCheckPacket(ConfigurationTasksType.SaveWireSettings, "Не удалось применить проводные настройки",
                (ow9ec8bv4r) ? "Проводные настройки отправлены успешно" : "", 5000);
        }

        public ObservableCollection<TaskInformation> TerminalTasks
        {
            get
            {
                return zXZgyESykS;
            }
            // Detaches from the old collection so its later changes stop feeding d1PgGtpptL. The
            // new value must not be null, because it is subscribed to right away.
            set
            {
                if (zXZgyESykS != null)
                {
                    zXZgyESykS.CollectionChanged -= terminalTasks_CollectionChanged;
                }

                zXZgyESykS = value;
                zXZgyESykS.CollectionChanged += terminalTasks_CollectionChanged;
            }
        }

        /// <summary>
        /// Only Add notifications are handled. Removals, replacements and resets leave d1PgGtpptL
        /// unchanged.
        /// </summary>
        void terminalTasks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var addedItem in e.NewItems)
                {
                    if (addedItem is TaskInformation)
                    {
                        var ti = (TaskInformation) addedItem;
                        // A task is skipped only when both serials are non-empty and the net
                        // number and serial pair differs. For example, if TerminalId.SerialId is
                        // empty, every added task is kept.
                        if (TerminalId.SerialId != "" &&
                            ti.TaskSignature.UniqueID.SerialId != string.Empty &&
                            !(ti.TaskSignature.UniqueID.NetNumber == TerminalId.NetNumber &&
                              ti.TaskSignature.UniqueID.SerialId == TerminalId.SerialId))
                            continue;

                        d1PgGtpptL.Add((TaskInformation)addedItem);
                    }
                }
            }
        }

        public DeviceInformationList DevicesInformation { get { return IeSg8xlrMK; } set { IeSg8xlrMK = value; } }

        public event ErrorDelegate OnError
        {
            add { hk += value; }
            remove { hk -= value; }
        }

        public void InvokeOnError(Exception ex)
        {
            // Copying the delegate to a local first keeps the null check and the call on the same
            // delegate instance.
            ErrorDelegate handler = hk;
            if (handler != null) handler(ex);
        }

        /// <summary>
        /// Adds or overwrites the mode for this terminal. The byte is cast without a range check,
        /// so a value outside VirtualWorkMode is stored as it is.
        /// </summary>
        public void WorkModeChanged(UniqueTerminalId terminalId, byte workMode)
        {
            if (KbkgvVrIPF.ContainsKey(terminalId))
            {
                KbkgvVrIPF[terminalId] = (VirtualWorkMode)workMode;
            }
            else
            {
                KbkgvVrIPF.Add(terminalId, (VirtualWorkMode)workMode);
            }
        }

        /// <summary>
        /// Only raises the dHkgba9kiY flag; the event arguments are not read.
        /// </summary>
        public void GetTerminalList(object sender, GetTerminalListEventArgs e)
        {
            dHkgba9kiY = true;
        }

        public void GetLogString(string logString, LogTypes logType)
        {

        }

        void logger_ErrorOccured(Exception ex)
        {
            PrintException(ex);
        }

        /// <summary>
        /// A MultiPack goes into HBCe5Q8cGB as a whole, and its inner packs are handled one by one.
        /// The container itself is not passed to AddPacks.
        /// </summary>
        public void AddedDataPacks(UniqueTerminalId terminalId, List<BasePack> packs)
        {
            foreach (var b in packs)
            {
                if (b is MemoryDumpPack)
                {
                    eBfeNch6Cg = (MemoryDumpPack)b; ;
                }
                if (b is MultiPack)
                {
                    HBCe5Q8cGB.Add(b);
                    foreach (var datapack in ((MultiPack)b))
                    {
                        // Access to uaHeYx1B5Z is serialized with a lock on the list itself;
                        // HBCe5Q8cGB is added to without a lock.
                        lock (uaHeYx1B5Z)
                        {
                            uaHeYx1B5Z.Add(datapack);
                        }
                        AddPacks(datapack);
                    }
                }
                else
                {
                    // Every pack that is not a MultiPack reaches AddPacks, but only DataPack
                    // instances are recorded in the two lists.
                    if (b is DataPack)
                    {
                        lock (uaHeYx1B5Z)
                        {
                            uaHeYx1B5Z.Add((DataPack)b);
                        }
                        HBCe5Q8cGB.Add(b);
                    }
                    AddPacks(b);
                }
            }
        }



        public void AddedNetDataPacks(List<BasePack> packs)
        {

        }

        #region Script

        /// <summary>
        /// The list is cleared on the Dispatcher's thread. A call from any other thread is
        /// marshalled there with Invoke and blocks until the clear has run.
        /// </summary>
        void ClearDevicesInformation()
        {
            if (Dispatcher.Thread == Thread.CurrentThread)
            {
                if (DevicesInformation != null) DevicesInformation.Clear();
            }
            else
            {
                Dispatcher.Invoke(new Action(() => DevicesInformation?.Clear()), new object[0]);
            }
        }

        public void LuaClearScreen()
        {
            LuaClear();
        }

        /// <summary>
        /// Builds a Lua table of the current device's wires, keyed 0 to n-1, each entry a table of
        /// name, net number, connector number and tip. With no ScoutDevice, the table is empty.
        /// </summary>
        public LuaTable LuaCreateWiresConfigsList()
        {
            Lua.NewTable(Local_variable_mL);

            LuaTable global_wires = Lua.GetTable(Local_variable_mL);

            ScoutDevice sd = GetCurrentDevice() as ScoutDevice;

            if (sd != null)
            {
                List<WireCapabilities> wires = sd.Capability.Wires;

                int in_i = 0;
                foreach (var wc in wires)
                {
                    // Each wire gets its own global table, named from Local_variable_wireI and its
                    // index, before it is stored in the outer table.
                    Lua.NewTable(Local_variable_wireI + in_i);
                    LuaTable local_wire = Lua.GetTable(Local_variable_wireI + in_i);

                    local_wire[Local_variable_nameI] = wc.Name;
                    local_wire[Local_variable_departureNumberI] = wc.NetNumber;
                    local_wire[Local_variable_physicalNumberI] = wc.NumberInConnector;
                    local_wire[Local_variable_tipI] = wc.Tip;

                    global_wires[in_i] = local_wire;

                    in_i++;
                }
            }

            return global_wires;
        }

        public void LuaSelectDeviceById(string id)
        {
            // The terminal id is built with ProtocolCode.MT600, the value 8 and the script's id
            // string.
            UniqueTerminalId terminalId = new UniqueTerminalId(ProtocolCode.MT600, 8, id);

            // Honors a pending pause or stop before the selection callback A3LgTnD1wA runs.
            DispatchState();
            if (A3LgTnD1wA != null) A3LgTnD1wA(terminalId);
        }

        /// <summary>
        /// A missing file is logged and an empty table is returned. Otherwise, the whole file is
        /// stored under Local_variable_wiresBuffI.
        /// </summary>
        public LuaTable LuaReadWiresConfig(string filename)
        {
            Lua.NewTable(Local_variabe_wT);
            LuaTable wireTabel = Lua.GetTable(Local_variabe_wT);

            if (!File.Exists(filename))
            {
                PrintError("File is not exists !!!");
            }
            else
            {
                byte[] newWire = File.ReadAllBytes(filename);
                wireTabel[Local_variable_wiresBuffI] = newWire;
            }

            return wireTabel;
        }

        public LuaTable LuaReadMainSettings(string filename)
        {
            Lua.NewTable(Local_variable_msT);
            LuaTable mainSetingsTabel = Lua.GetTable(Local_variable_msT);

            if (!File.Exists(filename))
            {
                PrintError("File is not exists !!!");
            }
            else
            {
                byte[] newMainSettings = File.ReadAllBytes(filename);
                // Drops the first 16 bytes of the file and stores the rest under the same key as
                // the wire buffer. Skip gives a deferred byte sequence, not an array, and a file
                // shorter than 16 bytes gives an empty sequence.
                mainSetingsTabel[Local_variable_wiresBuffI] = newMainSettings.Skip(16);
            }

            return mainSetingsTabel;
        }

        #endregion
    }
}
