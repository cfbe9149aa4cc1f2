/*
 * Holds a lazily created singleton adapter for the stand manager panel that owns one NLua
 * interpreter, the current configuration transport, lists of packs and task information, and
 * per-terminal state. Assigning ConfigTransport moves the adapter's handlers for data packs,
 * work-mode changes, log strings, terminal lists and errors from the previous transport to the new
 * one, so transport traffic reaches this instance. The public events only forward subscriptions to
 * private delegate fields, which the class raises itself. Each read of TerminalId writes the
 * adapter's current net number, and for non-local transports its serial id, into the stored
 * identifier.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using NLua;
using NLua.Exceptions;
using Scout.Common.Helpers;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.DataPacks.SensorDataPack;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.Service;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.ViewModel;
using ScoutConfig.Terminal;
using ScoutConfig.StandManagerPanel.Commands;
using ScoutConfig.StandManagerPanel.Helpers;
using ScoutConfig.StandManagerPanel.Helpers.LuaAdapterModel;
using ScoutConfig.StandManagerPanel.Reports;
using ScoutConfig.StandManagerPanel.ViewModels;
using ScoutConfig.StandManagerPanel.Views;
using ScoutConfig.Transport.Transport;
using Telerik.Windows.Controls;

namespace ScoutConfig.StandManagerPanel
{
    public partial class LuaAdapter
    {
        /// <summary>
        /// Static so that the lock in Instance is shared by every caller, whichever thread first
        /// asks for the adapter.
        /// </summary>
        private static readonly object lockObject = new object();
        /// <summary>
        /// Null when the Lua constructor throws in the constructor; check LuaIsAvalible before
        /// using it.
        /// </summary>
        protected readonly Lua Lua;
        private IConfigurationTransport _configTransport;
        private UniqueTerminalId _uniqueTerminalId;
        private NodePack _nodePack;
        private WireSettingsDataPack wireSettingsDataPack;
        private FileTransferPack _fileTransferPack;
        private readonly PacksFactory _packsFactory;
        private byte terminalNetNumber;
        private string terminalSerialId;

        private readonly List<DataPack> _dataPacks;
        private readonly List<BasePack> _basePacks;
        private readonly List<MemoryDumpPack> _memoryDumpPacks;
        private MemoryDumpPack _memoryDumpPack;

        private MainSettingsDataPack _mainSettings;

        private AdapterState _state;

        /// <summary>
        /// Created signalled in the constructor, so anything waiting on it passes straight through
        /// until it is reset.
        /// </summary>
        private readonly ManualResetEvent _waitPause;

        private bool _waitLog;
        private ModemState _modemState;
        private readonly bool ACTIVE_LOG=false;
        
        private LuaStateWindowView _LuaStateWindowView;

        private static LuaAdapter _instance;

        public static LuaAdapter Instance
        {
            get
            {
                // Every read takes the lock, so two threads reading at once cannot both see null
                // and create two adapters.
                lock (lockObject)
                {
                    if (_instance == null)
                        _instance = new LuaAdapter();
                    return _instance;
                }
            }
        }

        private ClearDelegate _onClearLog;
        private PrintProcentStateDelegate _onPrintProcentState;
        private LuaSaveReportAsDelegate _onSaveReport;
        private ClearDelegate OnClearDeviceList;
        private SetDeviceDelegate OnSetCurrentDevice;
        private PrintLogDelegate OnPrintLog;

        private readonly List<ScoutConfig.Transport.Helpers.TaskInformation> _taskList;
        private ObservableCollection<ScoutConfig.Transport.Helpers.TaskInformation> _taskInformationList;
        private bool _refreshConfig;

        private readonly Dictionary<UniqueTerminalId, Terminal.VirtualWorkMode> _uniqueIdVirtualWorkMode;

        private ScoutConfig.SharedClasses.ErrorDelegate _errorHandler;

        /// <summary>
        /// Subscriptions go to the private OnClearDeviceList field, which lets this class invoke it
        /// directly; the other events follow the same pattern with their own fields.
        /// </summary>
        public event ClearDelegate ClearDeviceList
        {
            add { OnClearDeviceList += value; }
            remove { OnClearDeviceList -= value; }
        }

        public event SetDeviceDelegate SetCurrentDevice
        {
            add { OnSetCurrentDevice += value; }
            remove { OnSetCurrentDevice -= value; }
        }

        public event ClearDelegate OnClearLog
        {
            add { _onClearLog += value; }
            remove { _onClearLog -= value; }
        }

        public event PrintProcentStateDelegate OnPrintProcentState
        {
            add { _onPrintProcentState += value; }
            remove { _onPrintProcentState -= value; }
        }

        public event LuaSaveReportAsDelegate OnSaveReport
        {
            add { _onSaveReport += value; }
            remove { _onSaveReport -= value; }
        }

        public bool EnableLog { get; set; }

        public string ScriptText { get; set; }

        public string ScriptFileName { get; set; }

        public bool LuaIsAvalible { get; set; }
        public System.Windows.Threading.Dispatcher Dispatcher { get; set; }

        public UniqueTerminalId TerminalId
        {
            get
            {
                // The stored NetNumber is overwritten on every read. While terminalNetNumber keeps
                // its constructor value of 8, a TerminalId set with NetNumber 3 reads back with
                // NetNumber 8.
                _uniqueTerminalId.NetNumber = terminalNetNumber;
                // For a LocalConnect transport the stored SerialId is kept as set; for any other
                // transport, including null, it is replaced by terminalSerialId.
                if (!(ConfigTransport is LocalConnect))
                    _uniqueTerminalId.SerialId = terminalSerialId;

                return _uniqueTerminalId;
            }
            set
            {
                _uniqueTerminalId = value;
            }
        }

        private int _sournettSetupMode = 0;
        private LuaTable _luaTable;

        public IConfigurationTransport ConfigTransport
        {
            get
            {
                return _configTransport;
            }
            set
            {
                // Assigning the same transport again returns here, so its handlers are not
                // detached and attached a second time.
                if (_configTransport == value)
                    return;
                if (_configTransport != value)
                {
                    // The old transport's informator handlers are removed only if its
                    // TransportInformatorObj is non-null at the moment of the swap.
                    if (_configTransport != null)
                    {
                        if (_configTransport.TransportInformatorObj != null)
                        {
                            _configTransport.TransportInformatorObj.OnAddedDataPacks -= AddedDataPacks;
                            _configTransport.TransportInformatorObj.OnWorkModeChanged -= WorkModeChanged;
                            _configTransport.TransportInformatorObj.OnGetLogString -= GetLogString;
                            _configTransport.TransportInformatorObj.OnGetTerminalList -= GetTerminalList;
                            _configTransport.TransportInformatorObj.OnNetAddedDataPacks -= AddedNetDataPacks;
                            _configTransport.TransportInformatorObj.OnError -= TransportInformatoOnError;
                        }
                        // OnError is detached from the transport itself in every case, because it
                        // was attached to the transport before the informator null check.
                        _configTransport.OnError -= TransportInformatoOnError;
                    }

                    _configTransport = value;
                    // Assigning null leaves the adapter detached from every transport event.
                    if (_configTransport == null)
                        return;
                    _configTransport.OnError += TransportInformatoOnError;
                    // Without an informator only transport-level errors reach this adapter; data
                    // packs, log strings and terminal lists do not.
                    if (_configTransport.TransportInformatorObj == null)
                        return;
                    _configTransport.TransportInformatorObj.OnAddedDataPacks += AddedDataPacks;
                    _configTransport.TransportInformatorObj.OnGetLogString += GetLogString;
                    _configTransport.TransportInformatorObj.OnWorkModeChanged += WorkModeChanged;
                    _configTransport.TransportInformatorObj.OnGetTerminalList += GetTerminalList;
                    _configTransport.TransportInformatorObj.OnNetAddedDataPacks += AddedNetDataPacks;
                    _configTransport.TransportInformatorObj.OnError += TransportInformatoOnError;
                }
            }
        }

        private Window _ownerWindow;
        private DeviceInformationList _deviceInformationList;

        private ConcurrentDictionary<string, LuaOnlineCheckMessageBoxViewModel> lOnlineCheckMessageBoxViewModels = 
            new ConcurrentDictionary<string, LuaOnlineCheckMessageBoxViewModel>();
        private ConcurrentDictionary<int, StepViewModel> _stepViewModels = new ConcurrentDictionary<int, StepViewModel>();
        private Action<IEnumerable<StepViewModel>> _loadAction;

        public Window OwnerWindow
        {
            get { return _ownerWindow; }
            set { _ownerWindow = value; }
        }

        public LuaAdapter()
        {
            _packsFactory = PacksFactory.Instance;
            // Net number 8 and an empty serial id are the defaults that TerminalId reports until
            // they are changed.
            terminalNetNumber = 8;
            terminalSerialId = "";
            _dataPacks = new List<DataPack>();
            _basePacks = new List<BasePack>();
            _memoryDumpPacks = new List<MemoryDumpPack>();
            _state = AdapterState.Stopped;
            _waitPause = new ManualResetEvent(true);
            _taskList = new List<ScoutConfig.Transport.Helpers.TaskInformation>();
            _uniqueIdVirtualWorkMode = new Dictionary<UniqueTerminalId, Terminal.VirtualWorkMode>();
            _waitLog = true;
            // Built from the same defaults, so the stored identifier matches what the TerminalId
            // getter would write into it.
            _uniqueTerminalId = new UniqueTerminalId(ProtocolCode.Privador, terminalNetNumber, terminalSerialId);

            // If new Lua() throws, Lua stays null; if NewTable throws, Lua exists but
            // LuaIsAvalible is still false.
            try
            {
                Lua = new Lua();

                // Creates an empty global table named terminal in the interpreter.
                Lua.NewTable("terminal");
                LuaIsAvalible = true;
            }
            catch
            {
                // The exception is discarded, so LuaIsAvalible is the only sign that the
                // interpreter could not be set up.
                LuaIsAvalible = false;
            }

            // Subscribes AddDevice through the ClearDeviceList event, so raising OnClearDeviceList
            // also calls AddDevice.
            ClearDeviceList += AddDevice;
        }
    }
}
