/*
 * Hosts the NLua interpreter that runs stand scripts and connects it to the configurator's device
 * transport. The constructor builds the Lua state with a global device table and the view-model
 * dictionaries. InitializeLua then defines a few Lua-side wrapper functions and binds each global
 * script name to a public method of this class. Assigning ConfigTransport moves the adapter's
 * packet, work-mode, log, terminal-list and error handlers from the old transport to the new one.
 * TerminalId builds the address scripts talk to from the current net number and serial id, and one
 * shared adapter is reached through Instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using NLua;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.ViewModel;
using ScoutConfig.Main.Windows;
using ScoutConfig.StandManagerPanel.ViewModels;
using ScoutConfig.StandManagerPanel.Views;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Informator;
using ScoutConfig.Transport.Transport;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;

namespace ScoutConfig.StandManagerPanel
{
    public partial class LuaAdapter
    {
        /// <summary>
        /// Net number of the target terminal. The TerminalId getter copies it into _terminalId on
        /// every read, so changing this field retargets scripts without rebuilding the id. It
        /// starts at 8, matching the id built in the constructor.
        /// </summary>
        private byte _netNumber = 8;
        /// <summary>
        /// Serial id of the target terminal. The TerminalId getter copies it in unless the
        /// transport is a LocalConnect; it starts empty.
        /// </summary>
        private string _serialId = "";


        /// <summary>
        /// The Lua state is created here, but no functions are registered; InitializeLua must run
        /// afterwards before scripts can call into the adapter.
        /// </summary>
        public LuaAdapter()
        {
            // Log output starts enabled.
            _isLogOutput = true;

            // The terminal id starts from the default net number 8 and an empty serial id, under
            // the protocol code the serial transport gives local nodes (its work modes and tasks
            // are keyed by it).
            _terminalId = new UniqueTerminalId(ProtocolCode.Privador, _netNumber, _serialId);

            // Both dictionaries are created before the Lua state, so they exist even when Lua
            // creation fails.
            _onlineCheckMessageBoxViewModels =
                new ConcurrentDictionary<string, LuaOnlineCheckMessageBoxViewModel>();

            _stepViewModels = new ConcurrentDictionary<int, StepViewModel>();


            // Any exception while creating or preparing the Lua state is swallowed and only
            // recorded in LuaIsAvalible. Callers must check that flag, because the readonly Lua
            // field can then be null or only partly prepared.
            try
            {
                Lua = new Lua();
                // Texts cross to Lua as UTF-8 (NLua's default is ASCII, which turns Cyrillic into '?').
                Lua.State.Encoding = Encoding.UTF8;
                // Creates an empty global table named device in the Lua state, so scripts can
                // index device before anything fills it.
                Lua.NewTable("device");

                // Set only after the state, its encoding and the device table were all set up
                // without an exception.
                LuaIsAvalible = true;
            }
            catch
            {
                LuaIsAvalible = false;
            }

            // The adapter subscribes its own clearDeviceList handler, so raising ClearDeviceList
            // always runs it. It runs ahead of handlers added later, since a multicast delegate
            // calls them in subscription order.
            ClearDeviceList += clearDeviceList;

            // Captured once at construction; a later change of MainWindow.Instance is not seen
            // through _mainWindow.
            var mainWindow = ScoutConfig.Main.Windows.MainWindow.Instance;
            _mainWindow = mainWindow;
        }

        #region Свойства

        /// <summary>
        /// Default time limit for online mode: five minutes.
        /// </summary>
        private TimeSpan _onlineModeTimeout = TimeSpan.FromMinutes(5);

        public bool EnableLog { get; set; }

        private MainWindow _mainWindow;

        /// <summary>
        /// Concurrent queues, so packets can be added and taken from different threads without a
        /// lock; wireless sensor and Bluetooth packets are kept apart.
        /// </summary>
        private ConcurrentQueue<BasePack> _wirelessSensorsPackets = new ConcurrentQueue<BasePack>();

        private ConcurrentQueue<BasePack> _bluetoothDevicesPackets = new ConcurrentQueue<BasePack>();

        /// <summary>
        /// Holds at most one FileByNamePack per string key.
        /// </summary>
        private ConcurrentDictionary<string, FileByNamePack> _lastFileByNamePacks =
            new ConcurrentDictionary<string, FileByNamePack>();

        /// <summary>
        /// Readonly, so it is set only in the constructor; it is null if creating the state threw.
        /// </summary>
        protected readonly Lua Lua;

        /// <summary>
        /// Shared packs factory singleton, not owned by this adapter.
        /// </summary>
        private readonly PacksFactory _factory = PacksFactory.Instance;

        private IConfigurationTransport _configTransport;

        public string ScriptText { get; set; }

        public string ScriptFileName { get; set; }

        public bool LuaIsAvalible { get; set; }

        public Dispatcher Dispatcher { get; set; }

        private UniqueTerminalId _terminalId;

        /// <summary>
        /// The getter writes _netNumber, and for non-local transports _serialId, into the stored id
        /// before returning it. A value given to the setter therefore keeps its own numbers only
        /// until the next read. Example: after the net number becomes 12 and the serial id "A1"
        /// over a non-local transport, reading gives NetNumber 12 and SerialId "A1". Over
        /// LocalConnect, SerialId keeps whatever the stored id already held.
        /// </summary>
        public UniqueTerminalId TerminalId
        {
            get
            {
                _terminalId.NetNumber = _netNumber;

                // A null transport is not a LocalConnect, so with no transport set the serial id
                // is still copied.
                if (!(ConfigTransport is LocalConnect)) _terminalId.SerialId = _serialId;

                return _terminalId;
            }

            set { _terminalId = value; }
        }

        /// <summary>
        /// Moving event handlers on assignment keeps exactly one set of this adapter's handlers
        /// attached, and only to the current transport.
        /// </summary>
        public IConfigurationTransport ConfigTransport
        {
            get { return _configTransport; }
            set
            {
                // Reassigning the same transport returns early, so handlers are never attached
                // twice.
                if (_configTransport == value)
                {
                    return;
                }

                if (_configTransport != value)
                {
                    // Handlers are detached from the old transport and its informator before the
                    // switch, so the previous connection no longer calls into this adapter.
                    if (_configTransport != null)
                    {
                        if (_configTransport.TransportInformatorObj != null)
                        {
                            _configTransport.TransportInformatorObj.OnAddedDataPacks -= AddedDataPacks;
                            _configTransport.TransportInformatorObj.OnWorkModeChanged -= WorkModeChanged;
                            _configTransport.TransportInformatorObj.OnGetLogString -= GetLogString;
                            _configTransport.TransportInformatorObj.OnGetTerminalList -= GetTerminalList;
                            _configTransport.TransportInformatorObj.OnNetAddedDataPacks -= AddedNetDataPacks;
                            _configTransport.TransportInformatorObj.OnError -= PrintErrorToLog;
                        }

                        _configTransport.OnError -= PrintErrorToLog;
                    }

                    _configTransport = value;

                    // Assigning null leaves the adapter with no transport and no attached
                    // handlers.
                    if (_configTransport == null) return;

                    // The transport's own OnError is attached before the informator check, so its
                    // errors reach the log even when it has no informator.
                    _configTransport.OnError += PrintErrorToLog;

                    // Without an informator, only error events from the transport itself are
                    // received; no packet, work-mode, log or terminal-list events arrive.
                    if (_configTransport.TransportInformatorObj == null) return;

                    _configTransport.TransportInformatorObj.OnAddedDataPacks += AddedDataPacks;
                    _configTransport.TransportInformatorObj.OnGetLogString += GetLogString;
                    _configTransport.TransportInformatorObj.OnWorkModeChanged += WorkModeChanged;
                    _configTransport.TransportInformatorObj.OnGetTerminalList += GetTerminalList;
                    _configTransport.TransportInformatorObj.OnNetAddedDataPacks += AddedNetDataPacks;
                    _configTransport.TransportInformatorObj.OnError += PrintErrorToLog;
                }
            }
        }

        /// <summary>
        /// Plain lists, unlike the concurrent queues above; code that uses them from several
        /// threads has to synchronize by itself.
        /// </summary>
        private readonly List<DataPack> _lastPacks = new List<DataPack>();
        private readonly List<BasePack> _allDataPacks = new List<BasePack>();
        private readonly List<MemoryDumpPack> _allMemoryDumpPacks = new List<MemoryDumpPack>();

        /// <summary>
        /// Latest pack of each kind, one per field and null at start.
        /// </summary>
        private NodePack _lastNodePack;
        private WireSettingsDataPack _lastWireSettingsDataPack;
        private FileTransferPack _lastFileTransferPack;
        private FileInfoPack _lastFileInfoPack;
        private AnswerPack _answerPack;

        /// <summary>
        /// Flags for wireless and Bluetooth commands, false at start.
        /// </summary>
        private bool _isSendWirelessCommand;
        private bool _isSendBluetoothCommand;

        private MemoryDumpPack _lastMemoryDumpPack;
        private MainSettingsDataPack _lastMainSettingsDataPack;


        public Window OwnerWindow { get; set; }

        #endregion

        #region Локальные переменные

        /// <summary>
        /// The adapter's run state starts as Stopped.
        /// </summary>
        private AdapterState _state = AdapterState.Stopped;


        /// <summary>
        /// Created signaled, so a WaitOne on it passes at once until Reset is called; Set lets
        /// waiting threads go on again.
        /// </summary>
        private readonly ManualResetEvent _pauseEvent = new ManualResetEvent(true);

        private bool _isLogOutput;

        private ModemState _modemState;
        private readonly bool _isInitialize;
        private readonly List<TaskInformation> _lastTasks = new List<TaskInformation>();

        /// <summary>
        /// Work mode per terminal. Lookups rely on UniqueTerminalId's equality, and this is a plain
        /// Dictionary without locking.
        /// </summary>
        private readonly Dictionary<UniqueTerminalId, VirtualWorkMode> _terminalWorkmodes =
            new Dictionary<UniqueTerminalId, VirtualWorkMode>();

        #endregion

        #region События

        public event ClearDelegate OnClearLog;

        public event PrintProcentStateDelegate OnPrintProcentState;

        public event LuaSaveReportAsDelegate OnSaveReport;

        public event ClearDelegate ClearDeviceList;

        public event SetDeviceDelegate SetCurrentDevice;

        #endregion

        #region функции и хуйни для выполнения скриптов

        /// <summary>
        /// Defines three Lua-side wrappers and then binds every script-visible global to a public
        /// method of this adapter, with this instance as the call target. It needs the Lua state
        /// from the constructor and returns at once when _isInitialize is true.
        /// </summary>
        void InitializeLua()
        {
            if (_isInitialize)
            {
                return;
            }

            // messagebox collects up to ten button arguments into one Lua table for _mbox. The
            // branch is picked by the highest-numbered argument that is not nil or false. Example:
            // messagebox("Title", "Text", "Yes", "No") reaches the b2 branch and calls
            // _mbox("Title", "Text", {"Yes", "No"}).
            Lua.DoString(@" function messagebox(t, i, b1, b2, b3, b4, b5, b6, b7, b8, b9, b10) 
                            if b10 then return _mbox(t, i, {b1, b2, b3, b4, b5, b6, b7, b8, b9, b10})
                            elseif b9 then return _mbox(t, i, {b1, b2, b3, b4, b5, b6, b7, b8, b9})
                            elseif b8 then return _mbox(t, i, {b1, b2, b3, b4, b5, b6, b7, b8})
                            elseif b7 then return _mbox(t, i, {b1, b2, b3, b4, b5, b6, b7})
                            elseif b6 then return _mbox(t, i, {b1, b2, b3, b4, b5, b6})
                            elseif b5 then return _mbox(t, i, {b1, b2, b3, b4, b5})
                            elseif b4 then return _mbox(t, i, {b1, b2, b3, b4})
                            elseif b3 then return _mbox(t, i, {b1, b2, b3})
                            elseif b2 then return _mbox(t, i, {b1, b2})
                            else return _mbox(t, i, {b1})
                            end
                            end", "chunk");


            // Replaces Lua's built-in print and takes only two arguments. print(v) becomes
            // cprintf(0, v), and print(a, b) becomes cprintf(a, b). Any third argument is dropped.
            Lua.DoString(@" function print(v1, v2) 
                             if v2 then cprintf(v1, v2) 
                            else cprintf(0, v1) 
                            end 
                            end", "chunk"
                );

            // save_report("out.log") calls _save_report_as("out.log"). Called with no argument, it
            // falls back to _save_report.
            Lua.DoString(@" function save_report(fileName) 
                            if fileName then _save_report_as(fileName) 
                            else _save_report() 
                            end 
                            end", "chunk"
                );

            // Each binding looks up a method by name with Type.GetMethod(string). That lookup
            // finds only public methods and throws AmbiguousMatchException if a name is
            // overloaded. The Lua wrappers above can call _mbox, cprintf and the report functions
            // even though those are registered after them, because Lua resolves globals when a
            // call runs, not when a function is defined.
            Lua.RegisterFunction("clear", this, typeof(LuaAdapter).GetMethod("LuaClear"));
            Lua.RegisterFunction("sleep", this, typeof(LuaAdapter).GetMethod("LuaSleep"));
            Lua.RegisterFunction("rgb", this, typeof(LuaAdapter).GetMethod("LuaRgb"));
            Lua.RegisterFunction("cprintf", this, typeof(LuaAdapter).GetMethod("LuaCprintf"));
            Lua.RegisterFunction("_mbox", this, typeof(LuaAdapter).GetMethod("LuaMessagebox"));
            Lua.RegisterFunction("_save_report", this, typeof(LuaAdapter).GetMethod("LuaSaveReport"));
            Lua.RegisterFunction("_save_report_as", this, typeof(LuaAdapter).GetMethod("LuaSaveReportAs"));
            // Lua global names are case-sensitive; every name here is lowercase, so scripts must
            // call them exactly as written.
            Lua.RegisterFunction("changeworkmode", this, typeof(LuaAdapter).GetMethod("LuaChangeWorkMode"));
            Lua.RegisterFunction("updatefirmware", this, typeof(LuaAdapter).GetMethod("LuaUpdateFirmWare"));
            Lua.RegisterFunction("updatemainconfig", this, typeof(LuaAdapter).GetMethod("LuaUpdateMainConfig"));
            Lua.RegisterFunction("updatewireconfig", this, typeof(LuaAdapter).GetMethod("LuaUpdateWireConfig"));

            Lua.RegisterFunction("updatemainandwireconfig", this,
                typeof(LuaAdapter).GetMethod("LuaUpdateMainAndWireConfig"));

            Lua.RegisterFunction("updatewireconfigfrombytes", this,
                typeof(LuaAdapter).GetMethod("LuaUpdateWireConfigFromBytes"));

            Lua.RegisterFunction("checkterminalisconnected", this,
                typeof(LuaAdapter).GetMethod("LuaCheckTerminalIsConnected"));

            Lua.RegisterFunction("getdatapacks", this, typeof(LuaAdapter).GetMethod("LuaGetDataPacks"));
            Lua.RegisterFunction("getportvalue", this, typeof(LuaAdapter).GetMethod("LuaGetPortValue"));
            Lua.RegisterFunction("setdiscreteportvalue", this, typeof(LuaAdapter).GetMethod("LuaSetDiscretePortValue"));
            Lua.RegisterFunction("modemstate", this, typeof(LuaAdapter).GetMethod("LuaModemState"));
            Lua.RegisterFunction("setterminalnetnumber", this, typeof(LuaAdapter).GetMethod("LuaSetTerminalNetNumber"));
            Lua.RegisterFunction("getterminalversion", this, typeof(LuaAdapter).GetMethod("LuaGetTerminalVersion"));
            Lua.RegisterFunction("terminalidinfo", this, typeof(LuaAdapter).GetMethod("LuaTerminalIdInfo"));
            Lua.RegisterFunction("setportvalue", this, typeof(LuaAdapter).GetMethod("LuaSetPortValue"));
            Lua.RegisterFunction("setcurrenttime", this, typeof(LuaAdapter).GetMethod("LuaSetCurrentTime"));
            Lua.RegisterFunction("clearportvalues", this, typeof(LuaAdapter).GetMethod("LuaClearPortValues"));
            Lua.RegisterFunction("waitforportvalue", this, typeof(LuaAdapter).GetMethod("LuaWaitForPortValue"));
            Lua.RegisterFunction("resetterminal", this, typeof(LuaAdapter).GetMethod("LuaResetTerminal"));
            Lua.RegisterFunction("setcurentdevice", this, typeof(LuaAdapter).GetMethod("LuaSetCurrentDevice"));
            // Both setcurentdevice and setcurrentdevice reach LuaSetCurrentDevice, so scripts
            // using either spelling keep working.
            Lua.RegisterFunction("setcurrentdevice", this, typeof(LuaAdapter).GetMethod("LuaSetCurrentDevice"));
            Lua.RegisterFunction("cleardevicelist", this, typeof(LuaAdapter).GetMethod("LuaClearDeviceList"));
            Lua.RegisterFunction("clearmemory", this, typeof(LuaAdapter).GetMethod("LuaClearMemory"));
            Lua.RegisterFunction("setsensorvalue", this, typeof(LuaAdapter).GetMethod("LuaSetSensorValue"));
            Lua.RegisterFunction("setcanportspeed", this, typeof(LuaAdapter).GetMethod("LuaSetCanPortSpeed"));
            Lua.RegisterFunction("getsensorvalue", this, typeof(LuaAdapter).GetMethod("LuaGetSensorValue"));
            Lua.RegisterFunction("printfindsensorvalues", this, typeof(LuaAdapter).GetMethod("LuaPrintFindSensorValues"));
            Lua.RegisterFunction("setprintlogstate", this, typeof(LuaAdapter).GetMethod("LuaSetPrintLogState"));
            Lua.RegisterFunction("addomnicommsensors", this, typeof(LuaAdapter).GetMethod("LuaAddOmnicommSensors"));
            Lua.RegisterFunction("showstatewindow", this, typeof(LuaAdapter).GetMethod("LuaShowStateWindow"));
            Lua.RegisterFunction("hidestatewindow", this, typeof(LuaAdapter).GetMethod("LuaHideStateWindow"));
            Lua.RegisterFunction("setterminalserialid", this, typeof(LuaAdapter).GetMethod("LuaSetTerminalserialId"));
            Lua.RegisterFunction("getworkmode", this, typeof(LuaAdapter).GetMethod("LuaGetWorkMode"));
            Lua.RegisterFunction("waitforsensorvalue", this, typeof(LuaAdapter).GetMethod("LuaWaitForSensorValue"));
            Lua.RegisterFunction("getdatapackssize", this, typeof(LuaAdapter).GetMethod("LuaGetDataPacksSize"));
            Lua.RegisterFunction("getfilecrc", this, typeof(LuaAdapter).GetMethod("LuaGetFileCrc"));
            Lua.RegisterFunction("getdevicecrc", this, typeof(LuaAdapter).GetMethod("LuaGetDeviceCrc"));
            Lua.RegisterFunction("getdifferentdevicepreferences", this, typeof(LuaAdapter).GetMethod("LuaGetDifferentDevicePreferences"));
            Lua.RegisterFunction("getcrctablefrombytes", this, typeof(LuaAdapter).GetMethod("LuaGetCrcTableFromBytes"));
            Lua.RegisterFunction("getcurrentdeviceportpreferencestable", this, typeof(LuaAdapter).GetMethod("LuaGetCurrentDevicePortPreferenceTable"));
            Lua.RegisterFunction("updateterminallist", this, typeof(LuaAdapter).GetMethod("LuaUpdateTerminalList"));
            Lua.RegisterFunction("showmodernstatewindow", this, typeof(LuaAdapter).GetMethod("LuaShowModernStateWindow"));
            Lua.RegisterFunction("setportdefaultpreferences", this, typeof(LuaAdapter).GetMethod("LuaSetPortDefaultPreferences"));
            Lua.RegisterFunction("getcurrentscriptpath", this, typeof(LuaAdapter).GetMethod("LuaGetCurrentScriptPath"));
            Lua.RegisterFunction("getdevicememorydump", this, typeof(LuaAdapter).GetMethod("LuaGetDeviceMemoryDump"));
            Lua.RegisterFunction("setworkmode", this, typeof(LuaAdapter).GetMethod("LuaSetWorkMode"));
            Lua.RegisterFunction("getsensorsvaluestable", this, typeof(LuaAdapter).GetMethod("LuaGetSensorsValuesTable"));
            Lua.RegisterFunction("selectdevicebynetnumber", this, typeof(LuaAdapter).GetMethod("LuaSelectDeviceByNetNumber"));
            Lua.RegisterFunction("getdeviceinfo", this, typeof(LuaAdapter).GetMethod("LuaGetDeviceInfo"));
            Lua.RegisterFunction("getwiresconfig", this, typeof(LuaAdapter).GetMethod("LuaGetWiresConfig"));
            Lua.RegisterFunction("getmainsettings", this, typeof(LuaAdapter).GetMethod("LuaGetMainSettings"));
            Lua.RegisterFunction("readmainsettings", this, typeof(LuaAdapter).GetMethod("LuaReadMainSettings"));
            Lua.RegisterFunction("readwiresconfig", this, typeof(LuaAdapter).GetMethod("LuaReadWiresConfig"));
            Lua.RegisterFunction("clearscreen", this, typeof(LuaAdapter).GetMethod("LuaClearScreen"));
            Lua.RegisterFunction("createwiresconfigslist", this, typeof(LuaAdapter).GetMethod("LuaCreateWiresConfigsList"));
            Lua.RegisterFunction("getterminalnetnumber", this, typeof(LuaAdapter).GetMethod("LuaGetTerminalNetNumber"));
            Lua.RegisterFunction("starttest", this, typeof(LuaAdapter).GetMethod("LuaStartTest"));
            Lua.RegisterFunction("transferfile", this, typeof(LuaAdapter).GetMethod("LuaTransferFile"));
            Lua.RegisterFunction("openfiledialog", this, typeof(LuaAdapter).GetMethod("LuaOpenFileDialog"));
            Lua.RegisterFunction("getfile", this, typeof(LuaAdapter).GetMethod("LuaGetFile"));
            Lua.RegisterFunction("showfilewindow", this, typeof(LuaAdapter).GetMethod("LuaShowFileWindow"));
            Lua.RegisterFunction("savedatatofile", this, typeof(LuaAdapter).GetMethod("LuaSaveDataToFile"));
            Lua.RegisterFunction("savestringdatatofile", this, typeof(LuaAdapter).GetMethod("LuaSaveStringDataToFile"));
            Lua.RegisterFunction("setfuellevelempty", this, typeof(LuaAdapter).GetMethod("LuaSetFuelLevelEmpty"));
            Lua.RegisterFunction("setfuellevelfull", this, typeof(LuaAdapter).GetMethod("LuaSetFuelLevelFull"));
            Lua.RegisterFunction("calibrateparameter", this, typeof(LuaAdapter).GetMethod("LuaCalibrateParameter"));
            Lua.RegisterFunction("getconectiontype", this, typeof(LuaAdapter).GetMethod("LuaGetConectionType"));
            Lua.RegisterFunction("starttestv2", this, typeof(LuaAdapter).GetMethod("LuaStartTestV2"));
            // Registering dofile replaces Lua's built-in dofile with the adapter's Dofile method.
            Lua.RegisterFunction("dofile", this, typeof(LuaAdapter).GetMethod("Dofile"));
            Lua.RegisterFunction("createmilageinfo", this, typeof(LuaAdapter).GetMethod("LuaCreateMilageInfo"));
            Lua.RegisterFunction("openservicewindow", this, typeof(LuaAdapter).GetMethod("LuaOpenServiceWindow"));
            Lua.RegisterFunction("closeservicewindow", this, typeof(LuaAdapter).GetMethod("LuaCloseServiceWindow"));
            Lua.RegisterFunction("getservicewindowstate", this, typeof(LuaAdapter).GetMethod("LuaGetServiceWindowState"));

            Lua.RegisterFunction("getcurrentdevicemainpreferences", this,
                typeof(LuaAdapter).GetMethod("LuaGetCurrentDeviceMainPreferences"));

            Lua.RegisterFunction("getcurrentdevicewirepreferences", this,
                typeof(LuaAdapter).GetMethod("LuaGetCurrentDeviceWirePreferences"));

            Lua.RegisterFunction("setservicesteps", this, typeof(LuaAdapter).GetMethod("LuaSetServiceSteps"));
            Lua.RegisterFunction("setservicestepstatus", this, typeof(LuaAdapter).GetMethod("LuaSetServiceStepStatus"));
            Lua.RegisterFunction("getservicesteps", this, typeof(LuaAdapter).GetMethod("LuaGetServiceSteps"));
            Lua.RegisterFunction("getserviceinfo", this, typeof(LuaAdapter).GetMethod("LuaGetServiceInfo"));
            Lua.RegisterFunction("setservicewindowtext", this, typeof(LuaAdapter).GetMethod("LuaSetServiceWindowText"));
            // Exposes LuaGetTime to scripts as the global time.
            Lua.RegisterFunction("time", this, typeof(LuaAdapter).GetMethod("LuaGetTime"));
            Lua.RegisterFunction("setconfiguratorlock", this, typeof(LuaAdapter).GetMethod("LuaSetConfiguratorLock"));
            Lua.RegisterFunction("setconfiguratorunlock", this, typeof(LuaAdapter).GetMethod("LuaSetConfiguratorUnLock"));
            Lua.RegisterFunction("createservicereport", this, typeof(LuaAdapter).GetMethod("LuaCreateServiceReport"));
            Lua.RegisterFunction("beepon", this, typeof(LuaAdapter).GetMethod("LuaBeepOn"));
            Lua.RegisterFunction("istachograph", this, typeof(LuaAdapter).GetMethod("LuaIsTachograph"));
            Lua.RegisterFunction("sendsms", this, typeof(LuaAdapter).GetMethod("LuaSendSms"));
            Lua.RegisterFunction("onlinemode", this, typeof(LuaAdapter).GetMethod("LuaOnlineMode"));
            // Lua names and method names differ here: photo calls LuaFileListRequest and
            // screenshot calls LuaCreateSreenshot.
            Lua.RegisterFunction("photo", this, typeof(LuaAdapter).GetMethod("LuaFileListRequest"));
            Lua.RegisterFunction("snapshot", this, typeof(LuaAdapter).GetMethod("LuaCreateSnapshot"));
            Lua.RegisterFunction("screenshot", this, typeof(LuaAdapter).GetMethod("LuaCreateSreenshot"));
            Lua.RegisterFunction("getsensorparameters", this, typeof(LuaAdapter).GetMethod("LuaGetSensorParameters"));
            Lua.RegisterFunction("getmainsettoingsparameters", this, typeof(LuaAdapter).GetMethod("LuaGetMainSettingsParameters"));
            Lua.RegisterFunction("setmainsettingsparameter", this, typeof(LuaAdapter).GetMethod("LuaSetMainSettingsParameter"));
            Lua.RegisterFunction("startwritemainconfigtask", this, typeof(LuaAdapter).GetMethod("LuaStartWriteMainConfigTask"));
            Lua.RegisterFunction("setdefaulttasktimeout", this, typeof(LuaAdapter).GetMethod("LuaSetDefaultTaskTimeOut"));
            Lua.RegisterFunction("setsensorparameter", this, typeof(LuaAdapter).GetMethod("LuaSetSensorParameters"));
            Lua.RegisterFunction("startwritesensorconfigtask", this, typeof(LuaAdapter).GetMethod("LuaStartWriteSensorConfigTask"));
            Lua.RegisterFunction("beeponport", this, typeof(LuaAdapter).GetMethod("LuaBeepOnPort"));
            Lua.RegisterFunction("getsnapshot", this, typeof(LuaAdapter).GetMethod("LuaGetSnapshot"));
            Lua.RegisterFunction("scansensors", this, typeof(LuaAdapter).GetMethod("LuaScanSensors"));
            Lua.RegisterFunction("bindsensor", this, typeof(LuaAdapter).GetMethod("LuaBindSensor"));

            // scandevices and binddevice are the device counterparts of scansensors and
            // bindsensor.
            Lua.RegisterFunction("scandevices", this, typeof(LuaAdapter).GetMethod("LuaScanDevices"));
            Lua.RegisterFunction("binddevice", this, typeof(LuaAdapter).GetMethod("LuaBindDevice"));

            Lua.RegisterFunction("writelog", this, typeof(LuaAdapter).GetMethod("LuaWriteLog"));

            Lua.RegisterFunction("findmessage", this, typeof(LuaAdapter).GetMethod("LuaFindMessage"));
            Lua.RegisterFunction("clearlog", this, typeof(LuaAdapter).GetMethod("LuaClearLog"));
            Lua.RegisterFunction("sendtcpcommand", this, typeof(LuaAdapter).GetMethod("LuaSendTcpCommand"));

            Lua.RegisterFunction("changeterminalpassword", this,
                typeof(LuaAdapter).GetMethod("LuaChangeTerminalPassword"));

            Lua.RegisterFunction("createfile", this, typeof(LuaAdapter).GetMethod("LuaCreateFile"));

            Lua.RegisterFunction("isfileexists", this, typeof(LuaAdapter).GetMethod("LuaIsFileExists"));

            Lua.RegisterFunction("getusername", this, typeof(LuaAdapter).GetMethod("LuaGetUserName"));
            Lua.RegisterFunction("getdesktoppath", this, typeof(LuaAdapter).GetMethod("LuaGetDesktopPath"));
            
        }

        #endregion

        #region Lua функций

        private static LuaAdapter _instance;

        /// <summary>
        /// Lazily creates one shared adapter. The lock on SyncLuaAdapter keeps two threads from
        /// constructing it at the same time. The field is read again after the lock, and once set
        /// the getter never changes it.
        /// </summary>
        public static LuaAdapter Instance
        {
            get
            {
                lock (SyncLuaAdapter)
                {
                    if (_instance == null)
                    {
                        _instance = new LuaAdapter();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// State window shown to scripts, null until one is created.
        /// </summary>
        private LuaStateWindowView _stateWindow;
        /// <summary>
        /// Fixed name of the Lua report log file.
        /// </summary>
        private const string LuaReportFileName = "luaReport.log";
        private bool _getTerminalList;
        private ObservableCollection<TaskInformation> _terminalTasks;

        /// <summary>
        /// Counter and table used when building sensor-value tables for scripts; the table is null
        /// at start.
        /// </summary>
        private int _currentTableNumber;
        private LuaTable sensorValueTable;

        /// <summary>
        /// Online-check message box view models keyed by string, concurrent so that different
        /// threads can add and remove entries.
        /// </summary>
        private ConcurrentDictionary<string, LuaOnlineCheckMessageBoxViewModel> _onlineCheckMessageBoxViewModels;
        /// <summary>
        /// Step view models keyed by an integer step number.
        /// </summary>
        private ConcurrentDictionary<int, StepViewModel> _stepViewModels;

        #endregion
    }
}
