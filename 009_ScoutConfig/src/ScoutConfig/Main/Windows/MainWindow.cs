namespace ScoutConfig.Main.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using Common;
    using Common.LoginWindow.Settings;
    using Common.Windows;
    using ConnectClasses;
    using ScoutConfig.ControlsExtensions;
    using ScoutConfig.ControlsExtensions.Converters;
    using ScoutConfig.ControlsExtensions.Views;
    using ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel;
    using ScoutConfig.ControlsExtensions.Views.MainPreferenceTable.View;
    using ScoutConfig.ControlsExtensions.Views.PortsView.View;
    using ScoutConfig.ControlsExtensions.Views.PortsView.ViewModel;
    using SharedClasses;
    using Terminal;
    using Transport.AppServer;
    using Transport.ConfigurationService;
    using Transport.Helpers;
    using Transport.Informator;
    using Transport.Transport;
    using Transport.Worker;
    using ScoutConfig.Windows;
    using Scout.Common.Converting.Bytes;
    using Scout.MT600;
    using Scout.Common.Protocols.Enums;
    using Scout.MT600.Common.ErrorLog;
    using ErrorLogClass = Scout.MT600.Common.ErrorLog.ErrorLogClass;
    using Scout.MT600.Configuration;
    using Scout.MT600.EventLog;
    using Scout.MT600.Packs;
    using Scout.MT600.Packs.Enums;
    using Scout.Common.Enums;
    using Scout.Common.Libraries.Data;
    using Microsoft.Win32;
    using Telerik.Windows;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.Docking;
    using Telerik.Windows.Controls.GridView;
    using Telerik.Windows.Data;
    using Application = System.Windows.Application;
    using Assembly = System.Reflection.Assembly;
    using Binding = System.Windows.Data.Binding;
    using Clipboard = System.Windows.Clipboard;
    using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;
    using MessageBox = System.Windows.MessageBox;
    using ScoutConfig.StandManagerPanel;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Версия лога отладки.
        /// </summary>
        private const Byte DebugInfoLogVersion = 2;

        /// <summary>
        /// Сетевой номер самого терминала.
        /// </summary>
        private const Byte TerminalNetNumber = 8;

        /// <summary>
        /// Сетевой номер виртуального устройства.
        /// </summary>
        private const Byte VirtualNetNumber = 9;

        /// <summary>
        /// Device type code compared with each firmware target; a match whose file passes
        /// PetrolX.Frimware.DutFirmware.Check goes through the version checks before the device is
        /// queued for the update.
        /// </summary>
        private const Byte PetrolXDeviceType = 26;

        /// <summary>
        /// Device type code used by the settings writes: when a target's ProtocolId is
        /// ProtocolCode.Undefined and CurrentDevice has this type, the device type itself is cast
        /// to ProtocolCode and sent as the protocol.
        /// </summary>
        private const Byte SatelitType = 45;

        /// <summary>
        /// Block size used for a firmware target whose ScoutDevice entry is not found in
        /// DevicesInformation; a found device supplies its own FwBlockSize. Each distinct block
        /// size gets its own SendUpdate call with the size placed before the file bytes.
        /// </summary>
        private const UInt16 DefaultFwBlockSize = 1024;

        /// <summary>
        /// Backing field for ConfigTransport; replace it through the property so event handlers are
        /// moved and the old transport is logged out and disposed.
        /// </summary>
        private IConfigurationTransport _configTransport;

        /// <summary>
        /// Compared in RgvTerminalsRowActivated so that activating the row recorded here does
        /// nothing.
        /// </summary>
        private GridViewRowItem _currentTerminalSelectedRow;

        /// <summary>
        /// Backing field for CurrentDevice; the setter compares against it to decide whether the
        /// data subscription, Lua terminal values and task status need to change.
        /// </summary>
        private ScoutDevice _currentDevice;

        /// <summary>
        /// Layout string captured from mainRadDocking in Window_Loaded before any saved layout file
        /// is applied, so the restore button and the load fallback go back to the layout the window
        /// started with.
        /// </summary>
        private String _defaultDockingPositions;

        /// <summary>
        /// Shared ConfigurationClientService whose handlers the ConfigTransport setter attaches to
        /// each transport's informator events; Window_Closed clears it only after the transport is
        /// released, because detaching builds delegates from it.
        /// </summary>
        private ConfigurationClientService _configClientService;

        /// <summary>
        /// Reads and writes the column state of rgvTerminals to a file named after FormType;
        /// created and loaded in Window_Loaded, saved in Window_Closed.
        /// </summary>
        private RadGridViewSettings _terminalGridViewSettings;

        /// <summary>
        /// Same as the terminal grid settings, for tasksView.rgvTasks, with its own FormType-based
        /// file name.
        /// </summary>
        private RadGridViewSettings _taskGridViewSettings;

        /// <summary>
        /// Разрешение ответа на ожидающее соединение 
        /// </summary>
        private ScoutWorker _keepTerminalInSlaveModeWorker;

        /// <summary>
        /// Собственно виртуальная машина окна.
        /// </summary>
        private MainWindowModel _viewModel;

        /// <summary>
        /// Culture of the UI thread captured in Window_Loaded before the connection thread starts;
        /// OpenConnection copies it onto that thread so resource strings and formatting there match
        /// the window.
        /// </summary>
        public CultureInfo _currentCulture;

        /// <summary>
        /// <para>Свойство-одиночка доступа к главному окну.</para>
        /// </summary>
        public static MainWindow Instance
        {
            // Assigned first in the constructor, before InitializeComponent, so it refers to the
            // most recently constructed window.
            get;
            private set;
        }

        /// <summary>
        /// Setting the model also makes it the window's DataContext, so bindings follow any
        /// replacement.
        /// </summary>
        public MainWindowModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;

                DataContext = value;
            }
        }

        /// <summary>
        /// Toggled by OnbtnOpenLogReport_Click, which writes StartLog and EndLog markers to
        /// TerminalLog.log when it flips.
        /// </summary>
        public Boolean IsWriteLogStarted
        {
            get;
            set;
        }

        /// <summary>
        /// Layout mode of the window. The constructor sets a first value from
        /// DefaultConnectionType, the ConfigTransport setter derives it again from the transport
        /// type, and FillVirtualDeviceList switches it to VirtualDevices; grid columns, row
        /// selection, target selection and settings file names depend on it.
        /// </summary>
        public MainWindowFormType FormType
        {
            get;
            private set;
        }

        /// <summary>
        /// Event cache keyed by terminal id, then by event kind, holding received event records.
        /// The CurrentDevice setter creates an empty entry for each selected device and hands it to
        /// eventLogView; the get, clear and save buttons work on the current device's entry.
        /// </summary>
        private readonly ObservableDictionary<UniqueTerminalId, ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>>
            _terminalEvents = new ObservableDictionary<UniqueTerminalId, ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>>();

        public ObservableDictionary<UniqueTerminalId, ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>> TerminalEvents
        {
            get
            {
                return _terminalEvents;
            }
        }

        public IConfigurationTransport ConfigTransport
        {
            get
            {
                return _configTransport;
            }
            set
            {
                // Assigned before the equality check, so tasksView receives the value even when
                // the transport is unchanged.
                tasksView.ConfigTransport = value;

                // Assigning the same transport again stops here without logging out, disposing or
                // re-subscribing.
                if (_configTransport == value)
                {
                    return;
                }

                // Teardown of the old transport: drop the current device's data subscription,
                // detach every handler attached below, then log out and dispose.
                if (_configTransport != null)
                {
                    if (CurrentDevice != null)
                    {
                        _configTransport.UnsubscribeTerminalToDataEvents(CurrentDevice.Identificator);
                    }

                    // Each removal mirrors an attachment further down; the method groups are built
                    // from _configClientService, so it must still be set here, which is why
                    // Window_Closed clears it afterwards.
                    _configTransport.TransportInformatorObj.OnAddedDataPacks -= _configClientService.AddedDataPacks;
                    _configTransport.TransportInformatorObj.OnDeviceConnect -= _configClientService.DeviceConnected;
                    _configTransport.TransportInformatorObj.OnDeviceDisconnect -= _configClientService.DeviceDisconnected;
                    _configTransport.TransportInformatorObj.OnGetNodeConfig -= _configClientService.GetNodeConfig;
                    _configTransport.TransportInformatorObj.OnGetLogString -= _configClientService.GetLogString;
                    _configTransport.TransportInformatorObj.OnConfigurationTaskRemoved -= _configClientService.ConfigurationTaskRemoved;
                    _configTransport.TransportInformatorObj.OnConfigurationTaskCreated -= _configClientService.ConfigurationTaskCreated;
                    _configTransport.TransportInformatorObj.OnTaskStateChanged -= _configClientService.TaskStateChanged;
                    _configTransport.TransportInformatorObj.OnTaskCommentChanged -= _configClientService.TaskCommentChanged;
                    _configTransport.TransportInformatorObj.OnWorkModeChanged -= _configClientService.WorkModeChanged;
                    _configTransport.TransportInformatorObj.OnGetTerminalList -= _configClientService.GetTerminalList;
                    _configTransport.TransportInformatorObj.OnNetAddedDataPacks -= _configClientService.AddedNetDataPacks;
                    _configTransport.TransportInformatorObj.OnError -= ErrorLogClass.OnGetError;
                    _configClientService.OnError -= Libraries_OnError;
                    _configTransport.OnError -= ErrorLogClass.OnGetError;
                    _configTransport.OnWarning -= ShowWarning;

                    // Logout, pause and disposal run on the caller's thread; an exception from any
                    // of them, including the InvalidCastException for a transport that is not
                    // IDisposable, goes to ErrorLogClass.OnGetError and the new value is still
                    // stored.
                    try
                    {
                        _configTransport.LogOut();

                        // Blocks the calling thread for one second between LogOut and Dispose.
                        Thread.Sleep(1000);

                        ((IDisposable) _configTransport).Dispose();
                    }
                    catch (Exception ex)
                    {
                        ErrorLogClass.OnGetError(ex);
                    }
                }

                _configTransport = value;

                // A null value leaves the window with no transport: the old one is released,
                // nothing is subscribed, and the task and terminal lists keep their content.
                if (_configTransport == null)
                {
                    return;
                }

                // Tasks belong to the previous connection, so the list is emptied before the new
                // transport reports any.
                ViewModel.TerminalTasks.Clear();

                // ServerConnect and ScoutAppServerConnect both give Server. LocalConnect gives
                // Local. Any other transport gives Emulator, which Window_Loaded uses to hide
                // the write and reset buttons.
                if (_configTransport is ServerConnect || _configTransport is ScoutAppServerConnect)
                {
                    FormType = MainWindowFormType.Server;
                }
                else if (_configTransport is LocalConnect)
                {
                    FormType = MainWindowFormType.Local;
                }
                else
                {
                    FormType = MainWindowFormType.Emulator;
                }

                // Rebuilds the grid columns and templates for the FormType just derived, before
                // the informator events of the new transport are attached.
                FillTerminalList();

                // From here each informator event is routed to ConfigurationClientService, and
                // transport errors and warnings to ErrorLogClass and ShowWarning; the removal
                // block above must list the same handlers.
                _configTransport.TransportInformatorObj.OnAddedDataPacks += _configClientService.AddedDataPacks;
                _configTransport.TransportInformatorObj.OnDeviceConnect += _configClientService.DeviceConnected;
                _configTransport.TransportInformatorObj.OnDeviceDisconnect += _configClientService.DeviceDisconnected;
                _configTransport.TransportInformatorObj.OnGetNodeConfig += _configClientService.GetNodeConfig;
                _configTransport.TransportInformatorObj.OnGetLogString += _configClientService.GetLogString;
                _configTransport.TransportInformatorObj.OnConfigurationTaskRemoved += _configClientService.ConfigurationTaskRemoved;
                _configTransport.TransportInformatorObj.OnConfigurationTaskCreated += _configClientService.ConfigurationTaskCreated;
                _configTransport.TransportInformatorObj.OnTaskStateChanged += _configClientService.TaskStateChanged;
                _configTransport.TransportInformatorObj.OnTaskCommentChanged += _configClientService.TaskCommentChanged;
                _configTransport.TransportInformatorObj.OnWorkModeChanged += _configClientService.WorkModeChanged;
                _configTransport.TransportInformatorObj.OnGetTerminalList += _configClientService.GetTerminalList;
                _configTransport.TransportInformatorObj.OnNetAddedDataPacks += _configClientService.AddedNetDataPacks;
                _configTransport.TransportInformatorObj.OnError += ErrorLogClass.OnGetError;
                _configTransport.OnError += ErrorLogClass.OnGetError;
                _configTransport.OnWarning += ShowWarning;

                if (ViewModel != null)
                {
                    // The refresh-state button is shown only for a ScoutAppServerConnect
                    // transport.
                    ViewModel.IsRefreshStateVisible = _configTransport is ScoutAppServerConnect;
                }

                // logicScriptView is a named control; the check covers a setter call made before
                // InitializeComponent has created it.
                if (logicScriptView != null)
                {
                    logicScriptView.Init(_configTransport);
                }
            }
        }

        /// <summary>
        /// Handler for the transport's OnWarning; shows the text in a modal message box on the
        /// calling thread.
        /// </summary>
        private void ShowWarning(String message)
        {
            MessageBox.Show(message);
        }

        /// <summary>
        /// Удерживает терминал в режиме ведомого, пока выбран один из его узлов.
        /// </summary>
        private void KeepTerminalInSlaveModelAction()
        {
            // Callback of the 20-second worker started in the constructor. It acts only for a
            // LocalConnect transport and a current device at net number 0 to 7; it then finds the
            // terminal entry at TerminalNetNumber and, unless the port's own serial id and device
            // name equal that entry's, sends SetWorkMode with mode 3 to it. The field is read once
            // into a local so the whole run works with one transport.
            var transport = _configTransport;

            if (transport == null)
            {
                return;
            }

            if (!(transport is LocalConnect))
            {
                return;
            }

            var device = CurrentDevice;

            var viewModel = ViewModel;

            if (device == null || viewModel == null || viewModel.DevicesInformation == null)
            {
                return;
            }

            // Only net numbers 0 to 7 go on; the entry at TerminalNetNumber (8) or
            // VirtualNetNumber (9) leaves the work mode alone.
            if (device.NetNumber >= 0 && device.NetNumber <= 7)
            {
                var terminal = viewModel.DevicesInformation.FindByNetNumber(TerminalNetNumber);

                var localConnect = transport as LocalConnect;

                if (terminal == null)
                {
                    return;
                }

                // Equal serial id and device name stop the run without sending a mode change.
                if (localConnect.GetSerialId() == terminal.SerialId && localConnect.GetDeviceName() == terminal.Type)
                {
                    return;
                }

                transport.SetWorkMode(terminal.Identificator, 3);
            }
        }

        public ScoutDevice CurrentDevice
        {
            get
            {
                return _currentDevice;
            }
            set
            {
                // Kept for the comparison further down: Lua values and task status change only
                // when another object is assigned, while panels are refilled on every assignment.
                var previousDevice = _currentDevice;

                if (ConfigTransport != null)
                {
                    // Subscriptions move only when the identifier changes or one side is null;
                    // assigning a device with an equal Identificator keeps the current
                    // subscription.
                    if (_currentDevice == null || value == null || !_currentDevice.Identificator.Equals(value.Identificator))
                    {
                        if (_currentDevice != null)
                        {
                            ConfigTransport.UnsubscribeTerminalToDataEvents(_currentDevice.Identificator);
                        }

                        if (value != null)
                        {
                            // On the app server, a node (net number other than TerminalNetNumber)
                            // that has a parent is subscribed through its parent's identifier;
                            // terminals and parentless nodes use their own.
                            if (ConfigTransport is ScoutAppServerConnect)
                            {
                                if (value.Identificator.NetNumber != TerminalNetNumber && value.Parent != null)
                                {
                                    ConfigTransport.SubscribeTerminalToDataEvents(value.Parent.Identificator);
                                }
                                else
                                {
                                    ConfigTransport.SubscribeTerminalToDataEvents(value.Identificator);
                                }
                            }
                            else
                            {
                                ConfigTransport.SubscribeTerminalToDataEvents(value.Identificator);
                            }

                            // Local connections get two extra steps: the online-check tab may be
                            // shown for certain device types, and an empty calibration table is
                            // sent to the newly selected device.
                            if (ConfigTransport is LocalConnect)
                            {
                                // The online-check tab changes only when the device type is in
                                // this fixed list; for other types it keeps its visibility.
                                if (new Byte[] { 23, 22, 24, 27, 33, 25, 41, 43, 44, 45, 47, 48 }.Contains(value.DeviceType))
                                {
                                    OnlineCheckTab.Visibility = ViewModel.AppPreferences.IsOnlineCheckVisible && FormType == MainWindowFormType.Local
                                        ? Visibility.Visible
                                        : Visibility.Collapsed;
                                }

                                // Sent with a zero-length table for each device newly selected
                                // over a local port.
                                _configTransport.SendCalibrationTable(value.Identificator, new Byte[0]);
                            }
                        }
                    }
                }

                // Stored only after the subscription work, so the comparisons above still see the
                // previous device.
                _currentDevice = value;

                ViewModel.CurrentDevice = value;

                // Selection flags are rebuilt across the whole list: a row is selected when it is
                // the current device, and in Server mode also when one of its nodes is. Example:
                // parent A with nodes n1 and n2, n2 chosen: Server marks A and n2, not n1; other
                // modes mark only n2.
                if (ViewModel.DevicesInformation != null)
                {
                    foreach (DeviceInformation information in ViewModel.DevicesInformation)
                    {
                        information.IsSelected = ReferenceEquals(information, _currentDevice);

                        if (information.Nodes != null)
                        {
                            foreach (var node in information.Nodes)
                            {
                                if (ReferenceEquals(node, _currentDevice))
                                {
                                    if (FormType == MainWindowFormType.Server)
                                    {
                                        information.IsSelected = true;
                                    }

                                    node.IsSelected = true;
                                }
                                else
                                {
                                    node.IsSelected = false;
                                }
                            }
                        }
                    }
                }

                if (_currentDevice != null)
                {
                    // Panel status shows the resource prefix followed by the device's text form.
                    UpdatePanelsStatusText(Properties.Resources.MainWindow_CurrentDevice_CheckedTerminalID + _currentDevice);

                    // Lua values, data log and task status change only when another object is
                    // assigned; assigning the same device again only refreshes the panels below.
                    if (!ReferenceEquals(previousDevice, _currentDevice))
                    {
                        // Outside local mode the data log is emptied and Lua gets serial id,
                        // protocol id and net number; in local mode only the net number is passed.
                        if (FormType != MainWindowFormType.Local)
                        {
                            DataLogItemsSource.Clear();

                            LuaAdapter.Instance.LuaSetTerminalserialId(_currentDevice.Identificator.SerialId, (int) _currentDevice.Identificator.ProtocolId);

                            LuaAdapter.Instance.LuaSetTerminalNetNumber(_currentDevice.NetNumber);
                        }
                        else
                        {
                            LuaAdapter.Instance.LuaSetTerminalNetNumber(_currentDevice.NetNumber);
                        }

                        // The last task in TerminalTasks whose signature id equals the device
                        // drives the status bar; ToArray takes a snapshot first. Example: tasks
                        // for X, Y, X with X selected show the second X task and its ProcessState
                        // as progress.
                        var lastTask = ViewModel.TerminalTasks.ToArray()
                            .Where(task => task.TaskSignature.UniqueID.Equals(_currentDevice.Identificator))
                            .LastOrDefault();

                        // No task for this device clears the status text and hides the progress
                        // bar.
                        if (lastTask == null)
                        {
                            ViewModel.Status = String.Empty;

                            ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
                        }
                        else
                        {
                            ViewModel.Status = lastTask.ToString();

                            ViewModel.MainStatusProgressBarVisibility = Visibility.Visible;

                            ViewModel.MainStatusProgressBarValue = lastTask.Task.State.ProcessState;
                        }
                    }

                    // The three settings panels show the work-mode button for the device's current
                    // WorkMode.
                    UpdateButtonChangeWorkModes(_currentDevice.WorkMode);

                    var terminalId = _currentDevice.Identificator;

                    // Each selected device gets its own cache entry, so eventLogView receives a
                    // non-null dictionary for any selected device.
                    if (!TerminalEvents.ContainsKey(terminalId))
                    {
                        TerminalEvents.Add(terminalId, new ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>());
                    }

                    eventLogView.ViewModel.Events = TerminalEvents[terminalId];

                    // With the event log panel enabled, DebugLogVersion 0 shows eventLogView and
                    // any other version shows debugDataView, one at a time.
                    if (ViewModel.AppPreferences.IsEventLogPanelVisible)
                    {
                        if (_currentDevice.Capability.DebugLogVersion == 0)
                        {
                            eventLogView.Visibility = Visibility.Visible;

                            debugDataView.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            eventLogView.Visibility = Visibility.Collapsed;

                            debugDataView.Visibility = Visibility.Visible;
                        }
                    }
                }
                else
                {
                    // Deselecting clears the panel status and unbinds the event view.
                    UpdatePanelsStatusText(String.Empty);

                    // The data log is emptied on deselect only outside local mode and only when a
                    // device was selected before.
                    if (FormType != MainWindowFormType.Local && previousDevice != null)
                    {
                        DataLogItemsSource.Clear();
                    }

                    eventLogView.ViewModel.Events = null;
                }

                // Runs for null too, so the preference table's DataContext follows the selection,
                // including clearing it.
                FillMainPreferencesList();

                // Both tile views are emptied and their port views disposed before any refill,
                // also when the new device is null or has no wires.
                ClearWireTileView(trvWires);

                ClearWireTileView(trvInputWires);

                if (_currentDevice != null && _currentDevice.Wires != null)
                {
                    // Wires with WireGroupId 0 fill the main port view and group 1 fills the input
                    // port view; wires of other groups appear in neither.
                    FillTileViewWires(trvWires, _currentDevice, _currentDevice.Wires.Where(x => x.WireGroupId == 0).ToList(), false);

                    var inputWires = _currentDevice.Wires.Where(x => x.WireGroupId == 1).ToList();

                    // No input wires hides the input pane; its earlier tiles were already cleared
                    // above.
                    if (inputWires.Count == 0)
                    {
                        dpInputWires.Visibility = Visibility.Collapsed;

                        return;
                    }

                    dpInputWires.Visibility = Visibility.Visible;

                    FillTileViewWires(trvInputWires, _currentDevice, inputWires, true);
                }
            }
        }

        /// <summary>
        /// Source of DataLogView when the data log panel is enabled; emptied when the terminal
        /// changes outside local mode and when the stand manager clears its tasks.
        /// </summary>
        public DataLogItems DataLogItemsSource = new DataLogItems(1000);

        /// <summary>
        /// Источник данных для лога событий на сервере
        /// </summary>
        public DataLogItems OnlineEventSource = new DataLogItems(1000);

        /// <summary>
        /// Source of NetDataLogView, bound in the constructor only when IsNetDataLogPanelVisible is
        /// set.
        /// </summary>
        public DataLogItems NetDataLogItemsSource = new DataLogItems(200);

        /// <summary>
        /// Builds the view model, wires panels and handlers and starts background activities: a
        /// 2-second dispatcher timer, a map-preferences thread and, in local mode, the worker that
        /// keeps the terminal in slave mode. The connection itself is opened later from
        /// Window_Loaded.
        /// </summary>
        public MainWindow(MainAppPreferences appPreferences)
        {
            // Set before InitializeComponent, so MainWindow.Instance refers to this window while
            // its controls are created.
            Instance = this;

            ViewModel = new MainWindowModel(appPreferences);

            ViewModel.Close += Close;
            
            // The error border starts hidden; BrdErrorMouseDown hides it again after the error log
            // is opened.
            ViewModel.ShowErrorBorder = Visibility.Collapsed;
            
            ViewModel.AppPreferences = appPreferences;

            // Replaces any earlier DebugDataViewModel.Instance; GetDebugMessages is attached to
            // this new instance further down.
            DebugDataViewModel.Instance = new DebugDataViewModel();

            // Provisional form type. The ConfigTransport setter derives it again from the
            // transport, and the ScoutAppServer connection type starts as VirtualDevices here.
            switch (appPreferences.DefaultConnectionType)
            {
                case ConnectionType.Local:
                {
                    FormType = MainWindowFormType.Local;

                    break;
                }
                case ConnectionType.Server:
                {
                    FormType = MainWindowFormType.Server;

                    break;
                }
                case ConnectionType.ScoutAppServer:
                {
                    FormType = MainWindowFormType.VirtualDevices;

                    break;
                }
            }

            // Detached again in Window_Closed; Libraries_OnError only acts once a transport is
            // set.
            ErrorLogClass.GetError += Libraries_OnError;

            // Named controls used below (DataLogView, eventLogView, StandManagerViewTab and
            // others) exist only after this call.
            InitializeComponent();

            // Entry assembly version for the title; OpenConnection replaces the title with one
            // that also names the connection.
            var applicationVersion = Assembly.GetEntryAssembly().GetName().Version;

            ViewModel.Title = String.Format("{0} ver. {1}", Properties.Resources.MainWindow_Title, applicationVersion);

            // A fresh task collection; the ConfigTransport setter clears it and OpenConnection
            // hands this same collection to the stand manager view.
            ViewModel.TerminalTasks = new ObservableCollection<TaskInformation>();

            // Если включена панель данных лога, то подключаем ее на вывод данных из лога
            if (ViewModel.AppPreferences.IsDataLogPanelVisible)
            {
                DataLogView.ViewModel.LogItems = DataLogItemsSource;
            }

            // Вывод событий на сервере
            OnlineEventLog.ViewModel.LogItems = OnlineEventSource;

            // Данные события на сервере показываются безусловно, чекбокса нет
            OnlineEventLog.chkShowOnlyData.Visibility = Visibility.Collapsed;

            // Включаем данные для данных по сети
            if (ViewModel.AppPreferences.IsNetDataLogPanelVisible)
            {
                NetDataLogView.ViewModel.LogItems = NetDataLogItemsSource;
                NetDataLogView.chkShowOnlyData.Visibility = Visibility.Collapsed;
            }

            // Stand manager tab and logic script panel follow their preferences; OpenConnection
            // applies the stand preference again when connecting.
            StandManagerViewTab.Visibility = ViewModel.AppPreferences.IsStandPanelVisible
                ? Visibility.Visible
                : Visibility.Collapsed;

            LogicScriptPanel.Visibility = ViewModel.AppPreferences.IsLogicScriptVisible
                ? Visibility.Visible
                : Visibility.Collapsed;
            // The shared client service is told which window it serves; its OnError goes to
            // ErrorLogClass.OnGetError.
            _configClientService = ConfigurationClientService.Instance;

            _configClientService.MainWindowInstance = this;
            _configClientService.OnError += ErrorLogClass.OnGetError;

            DebugDataViewModel.Instance.GetDebugMessages += GetDebugMessages;

            // eventLogView asks for event data through GetEventData, and its four buttons use
            // handlers of this window; the clear button empties the current device's cache and
            // unbinds the view.
            eventLogView.GetEventData += GetEventData;

            eventLogView.btnGetEventsLog.Click += OnbtnGetEventsLog_Click;
            eventLogView.btnRestoreEventLog.Click += OnbtnRestoreEventsLog_Click;
            eventLogView.btnSaveEventLog.Click += OnbtnSaveEventsLog_Click;
            eventLogView.btnClearEventLog.Click += (object sender, RoutedEventArgs e) =>
                {
                    if (CurrentDevice != null)
                    {
                        if (TerminalEvents.ContainsKey(CurrentDevice.Identificator))
                        {
                            TerminalEvents[CurrentDevice.Identificator].Clear();
                        }
                    }

                    eventLogView.ViewModel.Events = null;
                };

            // Инициализация таймера, который обновляет информацию о статусе устройства, находящегося в режиме "ожидает соединения"
            DispatcherTimer dt = new DispatcherTimer(
                                    TimeSpan.FromMilliseconds(2000),
                                    DispatcherPriority.DataBind,
                                    UpdateTerminalWaitingStatuses,
                                    Dispatcher);

            // The timer created above starts at once and stays referenced by its dispatcher, so
            // UpdateTerminalWaitingStatuses runs every 2000 ms at DataBind priority without a
            // field; map preferences are initialised on a separate thread that is not waited for.
            System.Threading.Thread timerThread = new System.Threading.Thread(SharedStaticClass.InitializeGMapPreferences);
            timerThread.Start();

            // The three settings panels share the view model's restore-profile command.
            myTermPanelWire.RestoreDeviceProfileComand = ViewModel.RestoreDeviceProfileCommand;
            myInputWiresPanel.RestoreDeviceProfileComand = ViewModel.RestoreDeviceProfileCommand;
            myTermPanelPref.RestoreDeviceProfileComand = ViewModel.RestoreDeviceProfileCommand;

            // Starting the keep-slave worker depends on FormType taken from DefaultConnectionType
            // here, not on the transport assigned later; KeepTerminalInSlaveModelAction checks for
            // LocalConnect on each run.
            if (FormType == MainWindowFormType.Local)
            {
                _keepTerminalInSlaveModeWorker = WorkerController.Instance.StartWorker(TimeSpan.FromSeconds(20), KeepTerminalInSlaveModelAction);
            }
        }

        /// <summary>
        /// Double-clicking a terminal row on the app server asks for its info only when the row is
        /// not yet configurable (CanConfig false); the request identifies it by serial id and
        /// protocol code.
        /// </summary>
        private void RgvTerminals_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(_configTransport is ScoutAppServerConnect))
            {
                return;
            }

            if (!(rgvTerminals.SelectedItem is DeviceInformation tmpDevice))
            {
                return;
            }

            if (tmpDevice.CanConfig)
            {
                return;
            }
            
            ((ScoutAppServerConnect) _configTransport).GetTerminalInfo(new DeviceId {SerialId = tmpDevice.SerialId, Protocol = (ObsoleteDeviceProtocolCode)tmpDevice.ProtocolCode});
        }

        /// <summary>
        ///     Открытие соединения в отдельном потоке.
        /// </summary>
        private void OpenConnection(object appPreferences)
        {
            // Entry of the thread started in Window_Loaded with the app preferences as argument;
            // it returns at once with no transport. Otherwise it binds the stand manager view on
            // the UI thread, then per transport type sets the title and progress, checks the
            // connection, logs in and requests the terminal list. A failed check or login sets
            // ConfigTransport to null, which logs out and disposes the transport; server progress
            // steps are 0, 0.1, 0.4 and 0.6.
            if (_configTransport == null)
            {
                return;
            }

            var version = Assembly.GetEntryAssembly().GetName().Version.ToString();

            // Используем культуру главного потока
            if (_currentCulture != null)
            {
                Thread.CurrentThread.CurrentCulture = _currentCulture;
                Thread.CurrentThread.CurrentUICulture = _currentCulture;
            }

            // DispatcherInvoke blocks this thread until the UI thread has wired the stand manager,
            // so those bindings exist before login begins.
            DispatcherInvoke(() =>
            {
                if (StandManagerView != null && StandManagerView.ViewModel != null)
                {
                    StandManagerViewTab.Visibility = ViewModel.AppPreferences.IsStandPanelVisible
                        ? Visibility.Visible
                        : Visibility.Collapsed;

                    StandManagerView.ViewModel.ConfigTransport = _configTransport;

                    StandManagerView.ViewModel.DevicesInformation = ViewModel.DevicesInformation;

                    // Keeps the stand manager's device list in step when the view model replaces
                    // DevicesInformation; another handler is added on each call of this method.
                    ViewModel.PropertyChanged += (o, e) =>
                    {
                        if (e.PropertyName == nameof(ViewModel.DevicesInformation))
                        {
                            StandManagerView.ViewModel.DevicesInformation = ((MainWindowModel) o).DevicesInformation;
                        }
                    };

                    StandManagerView.ViewModel.TerminalTasks = ViewModel.TerminalTasks;

                    // обработчик события при очистки задач
                    StandManagerView.ViewModel.ClearTasks += () => ViewModel.TerminalTasks.Clear();

                    // Обработчик события очиски лога 
                    StandManagerView.ViewModel.ClearTasks += DataLogItemsSource.Clear;
                    
                    StandManagerView.ViewModel.OwnerWindow = this;

                    // Событие, вызываемое при очиске списка устройств
                    StandManagerView.ViewModel.ClearDeviceList += ClearDeviceList;

                    // событие, устанавливающее конкретный терминал как тукущий в основном окне
                    StandManagerView.ViewModel.SetCurrentDevice += ViewModel_SetCurrentDevice;

                    // Если это ProfyStand
                    if (ViewModel.AppPreferences.IsProfyStandPanel)
                    {
                        StandManagerView.ViewModel.ScriptButtonsVisibility = Visibility.Collapsed;
                        StandManagerView.ViewModel.ScriptTextVisibility = Visibility.Visible;
                    }
                    else
                    {
                        StandManagerView.ViewModel.ScriptButtonsVisibility = Visibility.Visible;
                        StandManagerView.ViewModel.ScriptTextVisibility = Visibility.Collapsed;
                    }
                }
            });

            // Server branch: title with address and port, then connection check, login and
            // terminal list request, with the progress bar advancing through those stages.
            if (_configTransport is ServerConnect)
            {
                ViewModel.Title = String.Format("{0} ({1}:{2}) ver {3}", Properties.Resources.ConnectionTypeWindow_TerminalConfigurator, ((ServerConnect)_configTransport).ServerIp, 
                    ((ServerConnect) _configTransport).Port, version);

                ViewModel.Status = Properties.Resources.ConnectionTypeWindow_ConnectToServer;
                    
                ViewModel.MainStatusProgressBarVisibility = Visibility.Visible;
                    
                ViewModel.MainStatusProgressBarValue = 0;

                // IsConnected is checked before Login; an unreachable server gets a message box
                // and no login attempt.
                if (_configTransport.IsConnected == false)
                {
                    ConfigTransport = null;

                    MessageBox.Show(Properties.Resources.ConnectionTypeWindow_ServerConnectError,
                            Properties.Resources.ConnectionTypeWindow_ServerConnect, MessageBoxButton.OK,
                            MessageBoxImage.Asterisk);

                    ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;

                    return;
                }

                ViewModel.MainStatusProgressBarValue = 0.1;

                // Login reports its reason in message, which goes into the status text on failure.
                if (_configTransport.Login(out var message) == false)
                {
                    ConfigTransport = null;
                    
                    var status = String.Format("{0} ({1} {2} ver {3})", Properties.Resources.ConnectionTypeWindow_TerminalConfigurator, Properties.Resources.MainWindow_NoConnection, message, version);

                    ViewModel.Status = status;
                    
                    ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
                    
                    return;
                }

                ViewModel.MainStatusProgressBarValue = 0.4;
                    
                ViewModel.Status = "Запрос списка терминалов";
                    
                SendGetTerminalListToServer();
                    
                ViewModel.MainStatusProgressBarValue = 0.6;
            }
            else if (_configTransport is LocalConnect)
            {
                // Local branch: title with the port name, no connection check before Login, and a
                // terminal list request only when IsAutoRefreshLocalVersion is set.
                ViewModel.Title = String.Format("{0} ({1}) ver {2}", Properties.Resources.ConnectionTypeWindow_TerminalConfigurator, ((LocalConnect) _configTransport).PortName, version);

                if (_configTransport.Login(out var message) == false)
                {
                    ConfigTransport = null;
                    
                    ViewModel.Status = String.Format("{0} ver {3} ({1} {2})", Properties.Resources.ConnectionTypeWindow_TerminalConfigurator,
                            Properties.Resources.MainWindow_CantOpenComPort, message, version);
                    
                    ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
                    
                    return;
                }

                // The thread argument is the preferences object from Window_Loaded; any other or
                // null argument skips the automatic list request.
                var prefs = appPreferences as MainAppPreferences;
                
                if (prefs != null && prefs.IsAutoRefreshLocalVersion)
                {
                    SendGetTerminalListToServer();
                }
            }
            else if (_configTransport is ScoutAppServerConnect)
            {
                // Окно сервера терминалов
                if (((ScoutAppServerConnect) _configTransport).Port == "80")
                {
                    // Port "80" is left out of the title; other ports show as address:port.
                    ViewModel.Title = String.Format("{0} ({1}) ver {2}", Properties.Resources.ConnectionTypeWindow_TerminalConfigurator, ((ScoutAppServerConnect) _configTransport).ServerIp, version);
                }
                else
                {
                    ViewModel.Title = String.Format("{0} ({1}:{2}) ver {3}", Properties.Resources.ConnectionTypeWindow_TerminalConfigurator, ((ScoutAppServerConnect) _configTransport).ServerIp,
                        ((ScoutAppServerConnect) _configTransport).Port, version);
                }

                ViewModel.Status = Properties.Resources.ConnectionTypeWindow_ConnectToServer;
                    
                ViewModel.MainStatusProgressBarVisibility = Visibility.Visible;
                    
                ViewModel.MainStatusProgressBarValue = 0;

                if (_configTransport.IsConnected == false)
                {
                    ConfigTransport = null;

                    MessageBox.Show(Properties.Resources.ConnectionTypeWindow_ServerConnectError,
                            Properties.Resources.ConnectionTypeWindow_ServerConnect, MessageBoxButton.OK,
                            MessageBoxImage.Asterisk);

                    ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;

                    return;
                }

                ViewModel.MainStatusProgressBarValue = 0.1;

                if (_configTransport.Login(out var message) == false)
                {
                    ConfigTransport = null;

                    var status = String.Format("{0} ({1} {2} ver {3})", Properties.Resources.ConnectionTypeWindow_TerminalConfigurator, Properties.Resources.MainWindow_NoConnection, message, version);

                    ViewModel.Status = status;
                    
                    ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
                    
                    return;
                }

                ViewModel.MainStatusProgressBarValue = 0.4;
                    
                ViewModel.Status = "Запрос списка терминалов";
                    
                SendGetTerminalListToServer();
                    
                ViewModel.MainStatusProgressBarValue = 0.6;
            }
        }

        /// <summary>
        /// Clears the selection, the device list, the last terminal list reply and the
        /// LocalConnect's own terminal list, all on the UI thread; the stand manager calls it
        /// through its ClearDeviceList event.
        /// </summary>
        public void ClearDeviceList()
        {
            DispatcherInvoke(() =>
            {
                CurrentDevice = null;

                if (ViewModel.DevicesInformation != null)
                {
                    ViewModel.DevicesInformation.Clear();
                }

                // The last reply is replaced by an empty array only when it exists; a null value
                // stays null.
                if (ViewModel.TerminalsWeGetLastTime != null)
                {
                    ViewModel.TerminalsWeGetLastTime = new ConfigurationTerminalInfo[0];
                }

                if (_configTransport != null && _configTransport is LocalConnect)
                {
                    ((LocalConnect) _configTransport).ClearTerminals();
                }
            });
        }

        /// <summary>
        /// событие, устанавливающее конкретный терминал как тукущий в основном окне
        /// </summary>
        private void ViewModel_SetCurrentDevice(UniqueTerminalId terminalId)
        {
            // Local mode finds the device by net number only; other modes find it by full
            // identifier and then narrow rgvTerminals to rows whose SerialId equals the
            // terminal's, replacing any filter the user had set.
            DispatcherInvoke(() =>
            {
                if (FormType == MainWindowFormType.Local)
                {
                    if (ViewModel.DevicesInformation != null)
                    {
                        CurrentDevice = ViewModel.DevicesInformation.FindByNetNumber(terminalId.NetNumber) as ScoutDevice;
                    }
                }
                else
                {
                    if (ViewModel.DevicesInformation != null)
                    {
                        CurrentDevice = ViewModel.DevicesInformation.FindById(terminalId) as ScoutDevice;

                        if (CurrentDevice != null)
                        {
                            //Очищаем фильтр терминалов, так как обрабатывавем событие на вывод конкретного терминала 
                            rgvTerminals.Items.FilterDescriptors.Clear();

                            // The column is found by its binding path "SerialId"; without such a
                            // column the device is still selected but no filter is applied.
                            var serialColumn = rgvTerminals.Columns.OfType<GridViewDataColumn>().
                            Where(column => column.DataMemberBinding.Path.Path == "SerialId").FirstOrDefault();
                            
                            if (serialColumn != null)
                            {
                                // Both field filters and the distinct filter carry the same
                                // SerialId equality.
                                var descriptor = new ColumnFilterDescriptor(serialColumn);

                                descriptor.FieldFilter.Filter1.Member = "SerialId";
                                descriptor.FieldFilter.Filter1.Operator = FilterOperator.IsEqualTo;
                                descriptor.FieldFilter.Filter1.Value = terminalId.SerialId;
                                
                                descriptor.FieldFilter.Filter2.Member = "SerialId";
                                descriptor.FieldFilter.Filter2.Operator = FilterOperator.IsEqualTo;
                                descriptor.FieldFilter.Filter2.Value = terminalId.SerialId;

                                descriptor.DistinctFilter.FilterDescriptors.Add(new FilterDescriptor
                                {
                                    Operator = FilterOperator.IsEqualTo,
                                    Member = "SerialId",
                                    Value = terminalId.SerialId
                                });

                                rgvTerminals.FilterDescriptors.Add(descriptor);
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Rebinds the preference table and its warning label to CurrentDevice and removes the " *"
        /// marker that RgvMainPreferences_CellEditEnded adds. Exceptions, including the one thrown
        /// on purpose when the table control is missing, go to ErrorLogClass.OnGetError.
        /// </summary>
        private void FillMainPreferencesList()
        {
            try
            {
                if (rgvMainPreferences == null)
                {
                    throw new ArgumentNullException();
                }

                dpMainPreferences.Header = dpMainPreferences.Header.ToString().Replace(" *", "");

                rgvMainPreferences.DataContext = CurrentDevice;

                rgvMainPreferencesWarningLabel.DataContext = CurrentDevice;

                // Grouping by the preference type's group is added once; later calls find a
                // descriptor and leave the current grouping alone.
                if (rgvMainPreferences.GroupDescriptors != null && rgvMainPreferences.GroupDescriptors.Count == 0)
                {
                    GroupDescriptor descriptor = new GroupDescriptor
                    {
                        Member = "Type.Group.Tip",
                        SortDirection = ListSortDirection.Ascending,
                        DisplayContent = "Type.Group.Tip"
                    };

                    rgvMainPreferences.GroupDescriptors.Add(descriptor);
                }
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// After a committed edit with a non-null new value, appends " *" to the preference pane
        /// header and sets MainConfigChanged on the matching list row. Once the header contains
        /// '*', later edits change nothing until FillMainPreferencesList removes the marker.
        /// </summary>
        private void RgvMainPreferences_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            if (CurrentDevice == null)
            {
                return;
            }

            try
            {
                if (e.EditAction == GridViewEditAction.Commit && e.OldData != e.NewData && e.NewData != null &&
                    (dpMainPreferences.Header.ToString().Contains('*') == false))
                {
                    dpMainPreferences.Header = dpMainPreferences.Header + " *";

                    // The row is looked up by serial id, so the flag lands on the row with
                    // CurrentDevice's SerialId.
                    var dtInformation = ViewModel.DevicesInformation.FindBySerialId(CurrentDevice.SerialId);
                    
                    if (dtInformation != null)
                    {
                        dtInformation.MainConfigChanged = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// Keeps a tile's fluid content in step with the tile: a maximized tile shows the large
        /// content, minimized and restored tiles the small one.
        /// </summary>
        private static void RadTileView_TileStateChanged(object sender, RadRoutedEventArgs e)
        {
            try
            {
                var item = e.Source as RadTileViewItem;
                if (item != null)
                {
                    var control = item.ChildrenOfType<RadFluidContentControl>().FirstOrDefault();
                    if (control != null)
                    {
                        switch (item.TileState)
                        {
                            case TileViewItemState.Maximized:
                                {
                                    control.State = FluidContentControlState.Large;
                                    break;
                                }
                            case TileViewItemState.Minimized:
                                {
                                    control.State = FluidContentControlState.Small;
                                    break;
                                }

                            case TileViewItemState.Restored:
                                {
                                    control.State = FluidContentControlState.Small;
                                    break;
                                }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// The tile Tag holds "position:portNumber"; e.g. "3:5" sets Position 3 and shows the wire
        /// with NetNumber 5. Tags with fewer than two parts are ignored, and non-numeric parts make
        /// byte.Parse throw into the catch.
        /// </summary>
        private void RdContentStateChanged(object sender, FluidContentControlStateChangedEventArgs e)
        {
            try
            {
                var fluidContentControl = sender as RadFluidContentControl;
                if (fluidContentControl != null)
                {
                    var item = fluidContentControl.Parent as RadTileViewItem;
                    if (item != null)
                    {
                        var strings = item.Tag.ToString().Split(':');
                        if (strings.Length < 2)
                        {
                            return;
                        }

                        // Both values are parsed before the CurrentDevice check, so Position is
                        // updated even with no selected device.
                        var wirePortNumber = byte.Parse(strings[1]);
                        item.Position = byte.Parse(strings[0]);

                        if (CurrentDevice == null)
                        {
                            return;
                        }

                        // Only the three known content states go on; any other state leaves the
                        // small view as it is.
                        switch (e.NewState)
                        {
                            case FluidContentControlState.Small:
                            case FluidContentControlState.Normal:
                            case FluidContentControlState.Large:
                                {
                                    break;
                                }
                            default:
                                {
                                    return;
                                }
                        }

                        var contentControl = item.Content as RadFluidContentControl;
                        if (contentControl == null)
                        {
                            return;
                        }

                        var portView = contentControl.SmallContent as PortView;
                        if (portView == null)
                        {
                            return;
                        }

                        // Source goes through null before the wire is assigned, so the view
                        // receives two assignments even when the same wire is found.
                        portView.Source = null;

                        portView.Source = CurrentDevice.Wires.FirstOrDefault(x => x.NetNumber == wirePortNumber);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// Builds one PortItemViewModel per wire, each holding a LargePortView and a small
        /// PortView, and gives the list to portsView in one assignment. Each large view's
        /// OnCreateOutputPack goes to OutputProtocolViewOnCreatePack, which sends the pack over the
        /// transport. A null device or wire list leaves the view as ClearWireTileView left it.
        /// </summary>
        private void FillTileViewWires(PortsView portsView, ScoutDevice device, List<WireValues> wires, Boolean isInputPorts)
        {
            try
            {
                if ((device == null) || (wires == null))
                {
                    return;
                }

                // Tile columns come from the device capability's connector column count.
                portsView.rtv.MaxColumns = device.Capability.ConnectorColumnsCount;

                List<PortItemViewModel> tmpTileView = new List<PortItemViewModel>();
                
                for (var i = 0; i < wires.Count; i++)
                {
                    var portView = new LargePortView { Wire = wires[i], Device = device };

                    portView.OnCreateOutputPack += OutputProtocolViewOnCreatePack;

                    var defaultContent = new PortView { Source = wires[i] };

                    PortItemViewModel tmp = new PortItemViewModel(portView, defaultContent, wires[i]);

                    tmpTileView.Add(tmp);
                }

                portsView.Items = tmpTileView;

                // Blocking garbage collections of all generations plus a wait for pending
                // finalizers, run on the calling thread each time port views are rebuilt.
                GC.Collect(0);
                GC.Collect(1);
                GC.Collect(2);
                GC.Collect();
                GC.WaitForFullGCComplete();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                // Focus moves to the tile view once it is filled.
                portsView.rtv.Focus();
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// Disposes both views of each tile and drops the item list, so FillTileViewWires starts
        /// from an empty view. The theme is set on every call, also when there are no items.
        /// </summary>
        private void ClearWireTileView(PortsView portsView)
        {
            var rtv = portsView.rtv;

            StyleManager.SetTheme(rtv, new Office_BlueTheme());

            if (rtv.Items == null)
            {
                return;
            }

            // Only PortItemViewModel items are disposed; with zero items the Items property is
            // left untouched.
            if (rtv.Items.Count > 0)
            {
                foreach (var item in rtv.Items)
                {
                    var viewModel = item as PortItemViewModel;
                    if (viewModel != null)
                    {
                        viewModel.LargeContent.Dispose();

                        viewModel.LargeContent = null;
                        
                        viewModel.DefaultContent.Dispose();
                        
                        viewModel.DefaultContent = null;
                    }
                }
                
                portsView.Items = null;
            }
        }

        /// <summary>
        /// A left-button press with ClickCount 2 is handled as a double click on the tile.
        /// </summary>
        private static void TileViewItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                SmallPortViewMouseDoubleClick(sender, e);
            }
        }

        /// <summary>
        /// Maximizes the tile containing the clicked element: the element itself when it is a
        /// RadTileViewItem, otherwise the first one found walking up the logical Parent chain.
        /// Nothing happens when the chain ends without a tile.
        /// </summary>
        private static void SmallPortViewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            FrameworkElement element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }

            if (element is RadTileViewItem)
            {
                (element as RadTileViewItem).TileState = TileViewItemState.Maximized;

                return;
            }

            do
            {
                element = element.Parent as FrameworkElement;

                if ((element != null) && (element is RadTileViewItem))
                {
                    (element as RadTileViewItem).TileState = TileViewItemState.Maximized;

                    return;
                }
            } while (element != null);
        }
       
        /// <summary>
        /// Sends a pack built in a LargePortView as a raw command: the pack type as a 16-bit code
        /// plus its data bytes, to the device named in the event, which need not be CurrentDevice.
        /// Nothing is sent without a transport.
        /// </summary>
        private void OutputProtocolViewOnCreatePack(object sender, CreatePackDataEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (_configTransport != null)
            {
                _configTransport.SendCommand(e.Device.Identificator, (UInt16)e.Pack.Type, e.Pack.GetDataBytes().ToArray());
            }
        }

        /// <summary>
        /// Отправляет запрос на получение информации о терминалах серверу.
        /// </summary>
        private void SendGetTerminalListToServer()
        {
            // The reply is not awaited here; it arrives through the informator's
            // OnGetTerminalList, which the ConfigTransport setter routes to
            // ConfigurationClientService.
            if (_configTransport == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_NoConnection,
                        Properties.Resources.MainWindow_GetTerminalList, MessageBoxButton.OK, MessageBoxImage.Warning);

                return;
            }

            if (TryConnect())
            {
                _configTransport.GetValidTerminals();
            }
        }

        /// <summary>
        /// Returns true at once for a connected transport or one that is not LocalConnect. A
        /// disconnected local port gets one Login attempt with progress in the panel status text; a
        /// failed login returns false so no list request is sent.
        /// </summary>
        private Boolean TryConnect()
        {
            if ((_configTransport.IsConnected == false) && (_configTransport is LocalConnect))
            {
                UpdatePanelsStatusText("Подключаемся");

                String message;

                if (!((LocalConnect)_configTransport).Login(out message))
                {
                    UpdatePanelsStatusText("Не удалось открыть порт: " + message);

                    return false;
                }
                else
                {
                    UpdatePanelsStatusText("Порт подключен");
                }
            }

            return true;
        }


        /// <summary>
        /// Fills DevicesInformation with virtual entries from CapabilityDevicesList: one parent row
        /// per run of profiles with equal device type and hardware version, each profile becoming a
        /// ScoutDevice node under it. Then FormType becomes VirtualDevices and the grid is rebuilt;
        /// Window_Loaded calls it when no transport is set.
        /// </summary>
        private void FillVirtualDeviceList()
        {
            var capabilityDevices = CapabilityDevicesList.Instance;

            if (capabilityDevices == null)
            {
                return;
            }

            // The -1 values and null row make the first profile open a new group.
            var currentDeviceType = -1;
            
            var currentHardwareVersion = -1;

            DeviceInformation tempDevice = null;

            Byte tempDevIndex = 0;
            
            // Profiles are ordered by the text "type.hardware.firmware", so numbers compare as
            // strings: type 10 sorts before type 9 because '1' comes before '9'.
            foreach (var device in capabilityDevices.OrderBy(x => String.Format("{0}.{1}.{2}", x.DeviceType, x.HardwareVersion, x.FirmwareVersion)))
            {
                // A new group starts when type or hardware version differs from the previous
                // profile; the finished group row is added to the list first.
                if (tempDevice == null || currentDeviceType != device.DeviceType || currentHardwareVersion != device.HardwareVersion)
                {
                    if (tempDevice != null)
                    {
                        ViewModel.DevicesInformation.Add(tempDevice);
                    }

                    // Group rows carry VirtualNetNumber and WorkMode Off and can be configured;
                    // SerialId shows tip, hardware label and version, and TerminalGroup groups
                    // them by tip in the grid.
                    tempDevice = new DeviceInformation
                    {
                        CanConfig = true,
                        DeviceType = device.DeviceType,
                        NetNumber = VirtualNetNumber,
                        SerialId = String.Format("{0} {1}: {2}", device.Tip, Properties.Resources.MainWindow_HardwareVersion, device.HardwareVersion),
                        TerminalGroup = device.Tip,
                        Type = Properties.Resources.MainWindow_SendGetTerminalListToServer_Virtuals,
                        Version = "",
                        VScript = "",
                        WorkMode = VirtualWorkMode.Off
                    };

                    currentDeviceType = device.DeviceType;
                    
                    currentHardwareVersion = device.HardwareVersion;

                    tempDevIndex = 0;
                }

                // Each profile becomes a configurable node with the group's SerialId text and an
                // index counting from 0 within the group in sort order.
                var newProfileAsDevice = new ScoutDevice(device, tempDevice.SerialId, tempDevIndex)
                {
                    CanConfig = true,
                    CanChangeMainPreferences = true,
                };
                
                tempDevIndex++;

                // Each wire starts with its first supported protocol; a wire without any keeps its
                // ProtocolCapability.
                foreach (var dewWire in newProfileAsDevice.Wires)
                {
                    var firstProtocol = dewWire.SupportedProtocols.FirstOrDefault();

                    if (firstProtocol != null)
                    {
                        dewWire.ProtocolCapability = firstProtocol;
                    }
                }

                tempDevice.Nodes.Add(newProfileAsDevice);
            }

            // The last group is added after the loop; an empty capability list adds no rows but
            // still switches the form type.
            if (tempDevice != null)
            {
                ViewModel.DevicesInformation.Add(tempDevice);
            }

            // VirtualDevices makes FillTerminalList remove most columns and group rows by
            // TerminalGroup.
            FormType = MainWindowFormType.VirtualDevices;

            FillTerminalList();
        }

        #region Журналы событий и отладки

        /// <summary>
        ///     Получаем всю информацию по определенному типу события
        /// </summary>
        /// <param name="eventInfos"></param>
        private void GetEventData(List<EventInfoEx> eventInfos)
        {
            // Clears the cached records of each requested event kind and sends one GetDebugData
            // request for the address span covering all of them. Example: kinds spanning 100–200
            // and 50–120 give one request for 50 to 200. An empty list, or kinds whose end
            // addresses are all 0, sends nothing.
            if (ConfigTransport == null)
            {
                return;
            }

            // Starting at UInt32.MaxValue and 0 lets the first kind set both bounds.
            UInt32 startAddress = UInt32.MaxValue;
            UInt32 endAddress = 0;

            foreach (var eventInfo in eventInfos)
            {
                if ((TerminalEvents.ContainsKey(CurrentDevice.Identificator) && TerminalEvents[CurrentDevice.Identificator].ContainsKey(eventInfo)))
                {
                    TerminalEvents[CurrentDevice.Identificator][eventInfo].Clear();
                }

                if (endAddress < eventInfo.EndAddress)
                {
                    endAddress = eventInfo.EndAddress;
                }

                if (startAddress > eventInfo.StartAddress)
                {
                    startAddress = eventInfo.StartAddress;
                }
            }

            if (endAddress == 0)
            {
                return;
            }

            ConfigTransport.GetDebugData(CurrentDevice.Identificator, startAddress, endAddress);
        }

        /// <summary>
        /// Picks the debug log request by capability: DebugLogVersion equal to DebugInfoLogVersion
        /// (2) uses GetDebugInfo and marks the view model as receiving debug info; any other
        /// version uses GetDebugMessages and clears the mark. Both use the date range from the
        /// event args.
        /// </summary>
        private void GetDebugMessages(object sender, GetDebugMessagesEventArgs e)
        {
            // не найден терминал
            if (ConfigTransport == null || CurrentDevice == null || CurrentDevice.Capability == null)
            {
                return;
            }

            // проверка, на наличие нового лога отладки
            if (CurrentDevice.Capability.DebugLogVersion == DebugInfoLogVersion)
            {
                // запрос новых лог отладки
                ConfigTransport.GetDebugInfo(CurrentDevice.Identificator, e.DateFrom, e.DateTo);

                DebugDataViewModel.Instance.IsDebugInfoReceivingNow = true;

                return;
            }

            // запрос старого лога отладки
            ConfigTransport.GetDebugMessages(CurrentDevice.Identificator, e.DateFrom, e.DateTo);

            DebugDataViewModel.Instance.IsDebugInfoReceivingNow = false;
        }

        #endregion

        #region Кнопки
        /// <summary>
        /// Saves CurrentDevice's profile through SharedStaticClass; Ctrl+F5 in Window_KeyDown calls
        /// this handler too.
        /// </summary>
        private void OnbtnSaveDeviceProfile_Click(object sender, RoutedEventArgs e)
        {
            SharedStaticClass.SaveDeviceProfile(CurrentDevice);
        }

        /// <summary>
        /// Firmware update for the configurable targets from GetSelectedIdsWeCanConfig. After
        /// checks and confirmation the chosen file is read whole, targets are grouped by firmware
        /// block size, and each group gets one SendUpdate with the block size placed before the
        /// file bytes. Each task, once finished, triggers RefreshDeviceList on the UI thread.
        /// </summary>
        private void OnbtnUpdateFirmWare_Click(object sender, RoutedEventArgs e)
        {

            if (_configTransport == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_NoTransportToFwUpdate, Properties.Resources.MainWindow_UpdateFirmWare,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);

                return;
            }

            List<DeviceInformation> notConfigTerminals;
            var checkedIds = GetSelectedIdsWeCanConfig(out notConfigTerminals);

            #region Проверки

            if (checkedIds.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnUpdateFirmWare_NoTerminalsChecked,
                    Properties.Resources.MainWindow_UpdateFirmWare, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            String reallySameMessage;

            // All checked rows must share Type, Version and DeviceType; otherwise the returned
            // text is shown and nothing is sent.
            if (!SelectedDeviceAndFirmwareIsSame(out reallySameMessage))
            {
                MessageBox.Show(reallySameMessage, "Обновление прошивки", MessageBoxButton.OK);
                return;
            }

            String caption;
            String message;

            // One target names its id in question and caption; several show the count with the
            // unit text.
            if (checkedIds.Count == 1)
            {
                var id = checkedIds[0].ToString();

                message = Properties.Resources.MainWindow_OnbtnUpdateFirmWare_QuestionForOneDevice + id + "?";
                
                caption = " (" + id + ")";
            }
            else
            {
                message = Properties.Resources.MainWindow_OnbtnUpdateFirmWare_Click_QuestionForManyDevices + checkedIds.Count + Properties.Resources.MainWindow_MeashureValue;
                
                caption = " (" + checkedIds.Count + Properties.Resources.MainWindow_MeashureValue + ")";
            }

            // fc records that the user already confirmed the mixed selection, which then stands in
            // for the normal confirmation question.
            var fc = false;

            if (notConfigTerminals.Count != 0)
            {
                if (MessageBox.Show(Properties.Resources.MainWindow_OnbtnUpdateFirmWare_QuestionCanUpdate, Properties.Resources.MainWindow_UpdateFirmWare,
                        MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                {
                    return;
                }

                fc = true;

                // Unchecks the rows that cannot be configured; checkedIds was built before, so
                // this changes the grid, not the targets of this update.
                UnSelectAllNotConfigItems();
            }

            if (!fc)
            {
                if (MessageBox.Show(message, Properties.Resources.MainWindow_OnbtnUpdateFirmWareTitle + caption, MessageBoxButton.YesNo) !=
                    MessageBoxResult.Yes)
                {
                    return;
                }
            }

            #endregion

            try
            {
                var open = new OpenFileDialog
                {
                    Filter = Properties.Resources.MainWindow_UpdateFirmWareFileType,
                    FileName = null
                };

                var dlgResult = open.ShowDialog();

                // Cancelling the file dialog ends the update; a file that cannot be opened also
                // ends it without a message.
                if ((dlgResult == null) || (dlgResult != true))
                {
                    return;
                }

                FileStream stream;

                try
                {
                    stream = new FileStream(open.FileName, FileMode.Open, FileAccess.Read);
                }
                catch
                {
                    return;
                }

                // The whole file is held in memory; its length is cast to int.
                var fileLength = (int)stream.Length;
                
                var data = new Byte[fileLength];
                
                stream.Read(data, 0, fileLength);
                
                // Rewound so DutFirmware.Check below reads the file from its start.
                stream.Position = 0;

                var blockSizes = new Dictionary<UInt16, List<UniqueTerminalId>>();

                // Targets are grouped by block size: e.g. two devices with FwBlockSize 512 and one
                // without a list entry give 512 → two ids and 1024 → one id, so two SendUpdate
                // calls.
                foreach (var idWeCanConfig in checkedIds)
                {
                    // Если это новая прошивка PetrolX
                    if (idWeCanConfig.DeviceType == PetrolXDeviceType && PetrolX.Frimware.DutFirmware.Check(stream))
                    {
                        // Прочитать версию прошивки из файла прошивки 
                        float checkFirmware;

                        // File version and device version are both parsed as float with the
                        // thread's culture; a value that does not parse skips the device without a
                        // message.
                        if (!float.TryParse(PetrolX.Frimware.DutFirmware.GetVersion(open.FileName), out checkFirmware))
                        {
                            continue;
                        }

                        // Прочитать версию устройства
                        float deviceVersion;

                        var version = string.Empty;

                        var scoutDevice = idWeCanConfig as ScoutDevice;

                        if (scoutDevice != null)
                        {
                            // Device version text is "FirmwareVersion.BuildNum", e.g. 3 and 12
                            // give "3.12", parsed as 3.12; rows that are not ScoutDevice get no
                            // version text.
                            version = String.Format("{0}.{1}", scoutDevice.SignatureSettings.FirmwareVersion, scoutDevice.SignatureSettings.BuildNum);
                        }

                        if (!float.TryParse(version, out deviceVersion))
                        {
                            continue;
                        }

                        // A refused version only sets the status text; the remaining devices
                        // continue.
                        if (PetrolX.Frimware.DutFirmware.UpdateAllowed(deviceVersion, checkFirmware) == false)
                        {
                            ViewModel.Status = "Запрещено менять прошивку PetrolX на версию: " + checkFirmware;

                            continue;
                        }
                    }

                    // The block size comes from the device's list entry found by identifier,
                    // falling back to DefaultFwBlockSize when no ScoutDevice is found.
                    UInt16 blockSize = DefaultFwBlockSize;

                    var tmpDevice = ViewModel.DevicesInformation.FindById(idWeCanConfig.Identificator) as ScoutDevice;
                    
                    if (tmpDevice != null)
                    {
                        blockSize = (UInt16) tmpDevice.FwBlockSize;
                    }

                    if (blockSizes.ContainsKey(blockSize) == false)
                    {
                        blockSizes.Add(blockSize, new List<UniqueTerminalId>());
                    }

                    blockSizes[blockSize].Add(idWeCanConfig.Identificator);
                }

                foreach (var blockSize in blockSizes)
                {
                    // Payload is the block size converted by ByteArrayConverter followed by the
                    // file bytes; SendUpdate returns one task signature per target id.
                    var tmpData = ByteArrayConverter.ToByteArray(blockSize.Key).ToList();

                    tmpData.AddRange(data);

                    Dictionary<UniqueTerminalId, ConfigurationTasksSignature> tasksSignature;

                    _configTransport.SendUpdate(blockSize.Value.ToArray(), tmpData.ToArray(), out tasksSignature);

                    foreach (var task in tasksSignature)
                    {
                        var tmpSignature = task.Value;
                        
                        // Each finished task queues a refresh of the whole device list, one per
                        // target.
                        _configClientService.EnqueueOnTaskFinished(tmpSignature, () =>
                        {
                            DispatcherInvoke(RefreshDeviceList);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// Same as F5: clears selection and device list, then requests the terminal list again.
        /// </summary>
        private void OnbtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshDeviceList();
        }

        /// <summary>
        /// Asks the transport to refresh its state; with no transport nothing happens.
        /// </summary>
        private void OnbtnRefreshState_Click(object sender, RoutedEventArgs e)
        {
            _configTransport?.RefreshState();
        }

        private void OnbtnOnlineMode_Click(object sender, RoutedEventArgs e)
        {
            _configTransport?.ToggleOnlineMode();
        }

        /// <summary>
        /// Resets selection, list, last reply and tasks before the request, so the reply rebuilds
        /// everything from empty.
        /// </summary>
        private void RefreshDeviceList()
        {
            CurrentDevice = null;

            if (ViewModel.DevicesInformation != null)
            {
                ViewModel.DevicesInformation.Clear();
            }

            if (ViewModel.TerminalsWeGetLastTime != null)
            {
                ViewModel.TerminalsWeGetLastTime = new ConfigurationTerminalInfo[0];
            }
            
            ViewModel.TerminalTasks.Clear();

            SendGetTerminalListToServer();
        }

        /// <summary>
        /// The mode byte comes from the clicked button's Tag, so each work-mode button carries its
        /// own mode; a Tag that is not a byte number makes Byte.Parse throw. Ctrl+F7 passes
        /// myTermPanelWire.btnChangeWorkMode to reuse its Tag.
        /// </summary>
        private void OnbtnChangeWorkMode_Click(object sender, RoutedEventArgs e)
        {
            // Приборы не выделены
            if (CurrentDevice == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnChangeWorkModeNoDeviceQuestion,
                    Properties.Resources.MainWindow_OnbtnChangeWorkModeTitle, MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
                
                return;
            }

            if (_configTransport == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnChangeWorkModeNoConnection,
                    Properties.Resources.MainWindow_OnbtnChangeWorkModeTitle, MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
                
                return;
            }

            _configTransport.SetWorkMode(CurrentDevice.Identificator, Byte.Parse(((Button) sender).Tag.ToString()));
        }

        /// <summary>
        /// Writes CurrentDevice's wire table to each configurable target. A table within
        /// MaxSettingsLenght goes through SendWireConfig, a larger one is wrapped as a file and
        /// sent with TransferFile; either way a queued callback resets the terminal and refreshes
        /// the port tiles when its task finishes.
        /// </summary>
        private void OnbtnWriteWirePreferences_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentDevice == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnWriteWirePreferences_ConfigDeviceAtFirst,
                    Properties.Resources.MainWindow_OnbtnWriteWirePreferencesTitle, MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                return;
            }

            if (_configTransport == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_NoTransportToWirePreferences,
                    Properties.Resources.MainWindow_OnbtnWriteWirePreferencesTitle, MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                return;
            }

            #region Проверки

            List<DeviceInformation> notConfigTerminals;

            // The targets depend on FormType and selection, see GetSelectedIdsWeCanConfig; in
            // local mode with a selected device it is CurrentDevice alone.
            var checkedIds = GetSelectedIdsWeCanConfig(out notConfigTerminals);

            if (checkedIds.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnWriteWirePreferences_NoSelectDeviceInformation,
                    Properties.Resources.MainWindow_OnbtnWriteWirePreferencesTitle, MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                return;
            }

            String reallySameMessage;

            // The selection check runs on checked rows only, independent of the target list above.
            if (!SelectedDeviceAndFirmwareIsSame(out reallySameMessage))
            {
                MessageBox.Show(reallySameMessage, "Запись настроек", MessageBoxButton.OK);

                return;
            }

            string message;
            string caption;

            if (checkedIds.Count == 1)
            {
                message = Properties.Resources.MainWindow_OnbtnWriteWirePreferences_YouWantWritePortPreferencesQuestion +
                    checkedIds[0] + "?";
                
                caption = checkedIds[0].ToString();
            }
            else
            {
                message = Properties.Resources.MainWindow_OnbtnWriteWirePreferences_YoWantWritePortsPreferences + checkedIds.Count + Properties.Resources.MainWindow_MeashureValue;
                caption = " (" + checkedIds.Count + Properties.Resources.MainWindow_MeashureValue + ")";
            }

            var fc = false;

            // Non-configurable rows are mentioned once with Yes as default; answering yes unchecks
            // them and skips the normal question.
            if (notConfigTerminals.Count != 0)
            {
                var dlgResult = MessageBox.Show(Properties.Resources.MainWindow_FromSelectedDevicesNoAllDevicesCanConfig,
                    Properties.Resources.MainWindow_OnbtnWriteWirePreferencesTitle, MessageBoxButton.YesNo,
                    MessageBoxImage.Warning, MessageBoxResult.Yes);

                if (dlgResult != MessageBoxResult.Yes)
                {
                    return;
                }

                UnSelectAllNotConfigItems();

                fc = true;
            }

            if (!fc)
            {
                if (MessageBox.Show(message, Properties.Resources.MainWindow_OnbtnWriteWirePreferencesTitle + caption, MessageBoxButton.YesNo,
                        MessageBoxImage.Question, MessageBoxResult.Yes) != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            #endregion

            try
            {
                // One table built from CurrentDevice is reused for every target;
                // SelectedDeviceAndFirmwareIsSame above keeps the checked targets compatible with
                // it.
                var tmpData = CurrentDevice.GetWireConfigTable();

                // The length of the table alone decides between the direct write and the file
                // transfer.
                if (tmpData.Length <= CurrentDevice.MaxSettingsLenght)
                {
                    ConfigurationTasksSignature tasksSignature;

                    foreach (var idWeCanConfig in checkedIds)
                    {
                        var config = idWeCanConfig.Identificator;

                        // For a CurrentDevice of SatelitType with an undefined protocol, the id
                        // gets the device type as ProtocolCode before it is sent and reused in the
                        // reset callback.
                        if (config.ProtocolId == ProtocolCode.Undefined && CurrentDevice.DeviceType == SatelitType)
                        {
                            config.ProtocolId = (ProtocolCode)CurrentDevice.DeviceType;
                        }

                        _configTransport.SendWireConfig(config, tmpData, out tasksSignature);

                        // The lambda captures this iteration's config, so each finished task
                        // resets its own terminal.
                        _configClientService.EnqueueOnTaskFinished(tasksSignature, () =>
                        {
                            _configTransport.TerminalReset(config);

                            trvWires.Refresh();
                        });
                    }
                }
                else
                {
                    foreach (var idWeCanConfig in checkedIds)
                    {
                        var config = idWeCanConfig.Identificator;

                        if (config.ProtocolId == ProtocolCode.Undefined && CurrentDevice.DeviceType == SatelitType)
                        {
                            config.ProtocolId = (ProtocolCode)CurrentDevice.DeviceType;
                        }

                        Dictionary<UniqueTerminalId, ConfigurationTasksSignature> tasksSignature;

                        // File layout: MaxSettingsLenght as UInt16 bytes from ByteArrayConverter,
                        // then 2 and 0, then the wire table; the main settings write uses the same
                        // layout with 1 in place of 2.
                        var file = ByteArrayConverter.ToByteArray((UInt16) CurrentDevice.MaxSettingsLenght).ToList();
                        
                        file.Add(2);
                        
                        file.Add(0);
                        
                        file.AddRange(tmpData);

                        _configTransport.TransferFile(new[] { config }, file.ToArray(), out tasksSignature);

                        // TransferFile returns signatures keyed by target id; the one for this
                        // config is queued.
                        _configClientService.EnqueueOnTaskFinished(tasksSignature[config], () =>
                        {
                            _configTransport.TerminalReset(config);

                            trvWires.Refresh();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// Writes CurrentDevice's main settings table to each configurable target after asking for
        /// the device password. Each target gets a password hash from its own serial id followed by
        /// the table, sent through SendMainConfig or, when the table exceeds MaxSettingsLenght,
        /// through TransferFile with a type 1 header; the terminal is reset when its task ends.
        /// </summary>
        private void OnbtnWriteMainPreferences_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentDevice == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnWriteWirePreferences_ConfigDeviceAtFirst,
                    Properties.Resources.MainWindow_OnbtnWriteMainPreferencesTitle, MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                return;
            }

            if (_configTransport == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_NoTransportToMainPreferences,
                    Properties.Resources.MainWindow_OnbtnWriteMainPreferencesTitle, MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                return;
            }

            List<DeviceInformation> notConfigTerminals;

            // Same target rules as the other writes; an empty result shows a message and stops.
            var checkedIds = GetSelectedIdsWeCanConfig(out notConfigTerminals);

            if (checkedIds.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnWriteMainPreferences_NoTerminalsToWriteMainPreferences,
                    Properties.Resources.MainWindow_OnbtnWriteMainPreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                
                return;
            }

            String reallySameMessage;

            if (SelectedDeviceAndFirmwareIsSame(out reallySameMessage) == false)
            {
                MessageBox.Show(reallySameMessage, "Запись общих настроек", MessageBoxButton.OK);
                return;
            }

            // No confirmation question follows here; the password dialog comes next.
            if (notConfigTerminals.Count != 0)
            {
                if (MessageBox.Show(Properties.Resources.MainWindow_FromSelectedDevicesNoAllDevicesCanConfig,
                        Properties.Resources.MainWindow_OnbtnWriteMainPreferencesTitle, MessageBoxButton.YesNo,
                        MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    return;
                }

                UnSelectAllNotConfigItems();
            }

            #region Допрос пароля

            var window = new ToInputBoxWindow();

            var text = new List<String>
            {
                "",
                ""
            };

            window.Icon = (btnWriteMainPreferences.Content as Image).Source;

            window.Title = Properties.Resources.MainWindow_OnbtnWriteMainPreferencesTitle + " " +
                           (checkedIds.Count == 1 ? checkedIds[0].ToString() : (checkedIds.Count + Properties.Resources.MainWindow_MeashureValue)); 

            window.Text = text;
            
            // Password input is limited to 16 characters, the length it is padded to; the second
            // input pair is hidden.
            window.txtText1.MaxLength = 16;

            window.txtBlock1.Text = Properties.Resources.MainWindow_EnterDevicePassword;
            
            window.txtText2.Visibility = Visibility.Collapsed;
            
            window.txtBlock2.Visibility = Visibility.Collapsed;
            
            // Cancelling the dialog sends nothing.
            var result = window.ShowDialog();

            #endregion

            if ((result != null) && (result == true))
            {
                // Shorter passwords are padded with '\0' to exactly 16 characters.
                var password = text[0].PadRight(16, '\0');

                try
                {
                    // One config table from CurrentDevice serves all targets.
                    var tmp = CurrentDevice.GetConfigTable();

                    foreach (var config in checkedIds)
                    {
                        uint tmpSerialId = 0;
                        
                        // Nodes hash with their list row's SerialId, the terminal entry at
                        // TerminalNetNumber with the SerialId of its Identificator; text that does
                        // not parse leaves 0.
                        if (config.Identificator.NetNumber != TerminalNetNumber)
                        {
                            uint.TryParse(config.SerialId, out tmpSerialId);
                        }
                        else
                        {
                            uint.TryParse(config.Identificator.SerialId, out tmpSerialId);
                        }

                        var passwordHash = CryptoHelper.CreateDevicePasswordHash(password, tmpSerialId).ToList();

                        // Payload is the hash bytes followed by the config table; the size check
                        // below looks at the table alone.
                        passwordHash.AddRange(tmp);

                        var id = config.Identificator;
                        
                        if (id.ProtocolId == ProtocolCode.Undefined && CurrentDevice.DeviceType == SatelitType)
                        {
                            id.ProtocolId = (ProtocolCode) CurrentDevice.DeviceType;
                        }

                        #region Отправка задачи по передачи файла

                        if (tmp.Length <= CurrentDevice.MaxSettingsLenght)
                        {
                            ConfigurationTasksSignature tasksSignature;

                            _configTransport.SendMainConfig(id, passwordHash.ToArray(), out tasksSignature);
                            
                            // The reset waits for the write task and uses the id possibly changed
                            // by the SatelitType rule.
                            _configClientService.EnqueueOnTaskFinished(tasksSignature, () => { _configTransport.TerminalReset(id); });
                        }
                        else
                        {
                            Dictionary<UniqueTerminalId, ConfigurationTasksSignature> tasksSignature;

                            // Same header as the large wire write but with 1 as the type byte,
                            // followed by hash and table.
                            var file = ByteArrayConverter.ToByteArray((UInt16) CurrentDevice.MaxSettingsLenght).ToList();
                            
                            // Добавить тип  файла
                            file.Add(1);
                            
                            file.Add(0);
                            
                            file.AddRange(passwordHash);

                            _configTransport.TransferFile(new[] { id }, file.ToArray(), out tasksSignature);

                            _configClientService.EnqueueOnTaskFinished(tasksSignature[id], () => { _configTransport.TerminalReset(id); });
                        }

                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogClass.OnGetError(ex);
                }
            }
        }

        /// <summary>
        /// Writes the settings of one wire of device to each configurable target as a one-wire file
        /// pack, then resets each terminal and refreshes trvWires when its task finishes. Returns
        /// false when there is no target or the factory does not return a FileTransferPack, true
        /// once the requests are sent.
        /// </summary>
        public Boolean WritePortPreferences(Wire wire, ScoutDevice device)
        {
            List<DeviceInformation> notConfigTerminals;

            var checkedIds = GetSelectedIdsWeCanConfig(out notConfigTerminals);

            if (checkedIds.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnWriteMainPreferences_NoTerminalsToWriteMainPreferences,
                    Properties.Resources.MainWindow_OnbtnWriteMainPreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                
                return false;
            }

            var wireConfigTable = device.GetWireConfigTable(wire);

            // A TransferFile pack with OneWirePreferenceItem as file type and the wire table as
            // dump; SendOneWireConfig sends its data bytes under the pack type code.
            var file = PacksFactory.Instance.CreatePack(PackType.TransferFile) as FileTransferPack;

            if (file == null)
            {
                return false;
            }

            file.IsClearPack = false;

            file.FileType = TransferFileType.OneWirePreferenceItem;

            file.Dump = wireConfigTable;

            file.IsRequest = false;

            foreach (var idWeCanConfig in checkedIds)
            {
                var config = idWeCanConfig.Identificator;

                // The SatelitType check uses CurrentDevice, not the device argument.
                if (config.ProtocolId == ProtocolCode.Undefined && CurrentDevice.DeviceType == SatelitType)
                {
                    config.ProtocolId = (ProtocolCode)CurrentDevice.DeviceType;
                }

                ConfigurationTasksSignature tasksSignature;

                _configTransport.SendOneWireConfig(config, (UInt16) file.Type, file.GetDataBytes().ToArray(), out tasksSignature);

                _configClientService.EnqueueOnTaskFinished(tasksSignature, () =>
                {
                    _configTransport.TerminalReset(config);

                    trvWires.Refresh();
                });
            }

            return true;
        }

        /// <summary>
        ///     Смена пароля.
        /// </summary>
        private void OnbtnSetPassword_Click(object sender, RoutedEventArgs e)
        {
            // Changes the device password on each configurable target. Old and new passwords are
            // padded to 16 characters; the new value is encrypted once from both, while the old
            // password is hashed per target with that target's serial id. Errors while sending go
            // to ErrorLogClass.OnGetError.
            if (_configTransport == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_NoTransportToSetPassword, Properties.Resources.MainWindow_SetPassword,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            List<DeviceInformation> notConfigTerminals;

            var checkedIds = GetSelectedIdsWeCanConfig(out notConfigTerminals);

            if (checkedIds.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnSetPassword_Click_NoDeviceCheckedQuestion,
                    Properties.Resources.MainWindow_SetPassword, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            String caption;

            if (checkedIds.Count == 1)
            {
                caption = " (" + checkedIds[0] + ") ";
            }
            else
            {
                caption = " (" + checkedIds.Count + Properties.Resources.MainWindow_MeashureValue + ")";
            }

            // Non-configurable rows are confirmed and unchecked; otherwise the password dialog
            // follows without another question.
            if (notConfigTerminals.Count != 0)
            {
                if (MessageBox.Show(Properties.Resources.MainWindow_OnbtnSetPassword_Click_ChangeQuestion,
                        Properties.Resources.MainWindow_btnSetPasswordCaption, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) !=
                    MessageBoxResult.Yes)
                {
                    return;
                }

                UnSelectAllNotConfigItems();
            }

            #region Смена пароля

            var window = new ToInputBoxWindow();

            var text = new List<String>
            {
                "",
                ""
            };

            window.Icon = (btnSetPassword.Content as Image).Source;

            window.Text = text;

            window.Title = Properties.Resources.MainWindow_ChangeDevicePassword + caption;

            // Both password inputs are limited to the 16 characters they are padded to.
            window.txtText1.MaxLength = 16;

            window.txtText2.MaxLength = 16;

            window.txtBlock1.Text = Properties.Resources.MainWindow_EnterOldPassword;
            
            window.txtBlock2.Text = Properties.Resources.MainWindow_EnterNewPassword;
            
            var result = window.ShowDialog();
            #endregion

            if ((result != null) && (result == true))
            {
                var oldPassword = text[0].PadRight(16, '\0');
                
                var newPassword = text[1].PadRight(16, '\0');

                // Computed once before the loop, so every target receives the same encrypted new
                // password.
                var newPasswordHash = CryptoHelper.EncryptBytesWithAes(new Byte[16], oldPassword.ToByteArray(), newPassword.ToByteArray());

                try
                {
                    foreach (var config in checkedIds)
                    {
                        var nodeInfo = ViewModel.DevicesInformation.FindNodeById(config.Identificator);

                        uint tmpSerialId;

                        // Serial id from the target row, replaced by the node's SerialId when
                        // FindNodeById finds one; a failed parse sets 0, also over a value parsed
                        // from the row.
                        UInt32.TryParse(config.SerialId, out tmpSerialId);
                        
                        if (nodeInfo != null)
                        {
                            UInt32.TryParse(nodeInfo.SerialId, out tmpSerialId);
                        }

                        var oldPasswordHash = CryptoHelper.CreateDevicePasswordHash(oldPassword, tmpSerialId);

                        _configTransport.SetPassword(config.Identificator, oldPasswordHash, newPasswordHash);
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogClass.OnGetError(ex);
                }
            }
        }

        /// <summary>
        /// Sets a new numeric id on CurrentDevice only, not on checked rows. The password is padded
        /// to 16 characters and hashed with the device's serial id; the new id must parse as
        /// UInt32, and the 9-character limit keeps it at most 999,999,999.
        /// </summary>
        private void OnbtnSetIdClick(object sender, RoutedEventArgs e)
        {
            if (CurrentDevice == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnSetID_Click_NoDeviceChecked, 
                    Properties.Resources.MainWindow_SetIDTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            #region Допрос пароля

            var window = new ToInputBoxWindow();

            var text = new List<String>();

            text.Add("");
            
            text.Add("");

            var clickedButton = sender as Button;

            if (clickedButton != null)
                window.Icon = (clickedButton.Content as Image).Source;

            window.Title = Properties.Resources.MainWindow_SetIDTitle + Properties.Resources.MainWindow_OnbtnSetID_Click_Device + CurrentDevice.SerialId;

            window.Text = text;
            
            window.txtText1.MaxLength = 16;
            
            window.txtText2.MaxLength = 9;
            
            window.txtBlock1.Text = Properties.Resources.MainWindow_EnterDevicePassword;
            
            window.txtBlock2.Text = Properties.Resources.MainWindow_EnterNewDeviceID;
            
            var result = window.ShowDialog();

            #endregion

            if ((result != null) && (result == true))
            {
                var password = text[0].PadRight(16, '\0');

                UInt32 id;
                
                // A new id that does not parse shows a message and sends nothing.
                if (!UInt32.TryParse(text[1], out id))
                {
                    MessageBox.Show(Properties.Resources.MainWindow_OnbtnSetID_Click_WrongID, 
                        Properties.Resources.MainWindow_SetIDTitle + " " + CurrentDevice.SerialId, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    
                    return;
                }

                if (_configTransport != null)
                {
                    uint portASerialId;
                    
                    // A terminal entry at TerminalNetNumber with a parent and an empty SerialId
                    // hashes with the parent's serial id; unparsable text gives 0.
                    if (CurrentDevice.NetNumber == TerminalNetNumber && CurrentDevice.Parent != null && CurrentDevice.SerialId == String.Empty)
                    {
                        if (!UInt32.TryParse(CurrentDevice.Parent.SerialId, out portASerialId))
                        {
                            portASerialId = 0;
                        }
                    }
                    else if (!UInt32.TryParse(CurrentDevice.SerialId, out portASerialId))
                    {
                        portASerialId = 0;
                    }

                    var dictationPortASerial = CryptoHelper.CreateDevicePasswordHash(password, portASerialId);

                    _configTransport.SetId(CurrentDevice.Identificator, dictationPortASerial, id);
                }
            }
        }

        /// <summary>
        /// Requests CurrentDevice's event log for the chosen dates; the cached events are cleared
        /// first, even when the date check then stops the request.
        /// </summary>
        private void OnbtnGetEventsLog_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentDevice == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnGetEventsLog_Click_NoDeviceChecked, 
                    Properties.Resources.MainWindow_OnbtnGetEventsLogTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                
                return;
            }

            if (TerminalEvents.ContainsKey(CurrentDevice.Identificator))
            {
                TerminalEvents[CurrentDevice.Identificator].Clear();
            }

            if (!eventLogView.dpFrom.SelectedDate.HasValue || !eventLogView.dpTo.SelectedDate.HasValue)
            {
                MessageBox.Show("Введите дату!", 
                    Properties.Resources.MainWindow_OnbtnGetEventsLogTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                
                return;
            }

            // One day is added to the end date, so choosing day D as the end asks up to the start
            // of day D+1 and the whole day D is included. With no transport nothing is sent.
            _configTransport?.GetEventsLog
                (CurrentDevice.Identificator, eventLogView.dpFrom.SelectedDate.Value,
                 eventLogView.dpTo.SelectedDate.Value.AddDays(1));
        }

        /// <summary>
        /// Writes the current device's cached events to a binary file: an Int32 count of event
        /// kinds, then per kind its EventInfoEx, an Int32 record count and the records.
        /// OnbtnRestoreEventsLog_Click reads the same order.
        /// </summary>
        private void OnbtnSaveEventsLog_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentDevice == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnSaveEventsLog_Click_NoDeviceChecked, Properties.Resources.MainWindow_SaveEventsLogTitle,
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // A missing or empty cache shows a message instead of writing an empty file.
            if ((TerminalEvents == null) || !TerminalEvents.ContainsKey(CurrentDevice.Identificator) || (TerminalEvents[CurrentDevice.Identificator].Count == 0))
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnSaveEventsLog_Click_NoEventData, Properties.Resources.MainWindow_SaveEventsLogTitle,
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            var dialog = new SaveFileDialog
            {
                Title = Properties.Resources.MainWindow_SaveEventsLogTitle,
                Filter = Properties.Resources.MainWindow_DeviceEventLogFileType,
                FileName = null
            };

            var dlgResult = dialog.ShowDialog();

            if ((dlgResult == null) || (dlgResult != true))
            {
                return;
            }

            // An existing file is deleted first; a failed delete shows the exception text and
            // stops.
            if (File.Exists(dialog.FileName))
            {
                try
                {
                    File.Delete(dialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Properties.Resources.MainWindow_CantDeleteFile + ex.ToString() ?? String.Empty);

                    return;
                }
            }

            var terminalsEvents = TerminalEvents[CurrentDevice.Identificator];

            using (var stream = File.Create((dialog.FileName)))
            {
                using (var writer = new BinaryWriter(stream))
                {
                    writer.Write(terminalsEvents.Count);

                    foreach (var oneEventInfo in terminalsEvents)
                    {
                        oneEventInfo.Key.WriteToStream(writer);

                        writer.Write(oneEventInfo.Value.Count);

                        foreach (var oneEventData in oneEventInfo.Value)
                        {
                            oneEventData.WriteToStream(writer);
                        }
                    }

                    writer.Close();
                }

                stream.Close();
            }
        }

        /// <summary>
        /// Reads a file written by OnbtnSaveEventsLog_Click and shows it in eventLogView. The data
        /// goes only to the view, not into TerminalEvents, so the save button does not see it. Any
        /// read error shows one message.
        /// </summary>
        private void OnbtnRestoreEventsLog_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Title = Properties.Resources.MainWindow_RestoreEventsLogTitle,
                Filter = Properties.Resources.MainWindow_DeviceEventLogFileType,
                FileName = null
            };

            var dlgResult = dialog.ShowDialog();

            if ((dlgResult == null) || (dlgResult != true))
            {
                return;
            }

            if (!File.Exists(dialog.FileName))
            {
                MessageBox.Show(Properties.Resources.MainWindow_FileNotFound, Properties.Resources.MainWindow_RestoreEventsLogTitle,
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            
            try
            {
                var events = new ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>();
                using (var stream = File.OpenRead((dialog.FileName)))
                {
                    using (var reader = new BinaryReader(stream))
                    {
                        // читаем количество событий в логе
                        var eventInfoCount = reader.ReadInt32();

                        // читаем записи о сообщениях одного события
                        for (var i = 0; i < eventInfoCount; i++) 
                        {
                            // Kinds are read with EventInfo.ReadEvent and wrapped in EventInfoEx,
                            // matching what the save wrote.
                            var eventInfo = EventInfo.ReadEvent(reader);

                            // Читаем записи событий
                            var data = new ObservableCollection<EventData>();
                            
                            var eventCount = reader.ReadInt32();
                            
                            for (var j = 0; j < eventCount; j++)
                            {
                                data.Add(EventData.ReadFromStream(reader));
                            }

                            events.Add(new EventInfoEx(eventInfo), data);
                        }
                    }
                }

                // Assigned only after the whole file was read, so a failure part-way leaves the
                // previous view content.
                eventLogView.ViewModel.Events = events;
            }
            catch
            {
                MessageBox.Show(Properties.Resources.MainWindow_FileReadError, Properties.Resources.MainWindow_RestoreEventsLogTitle,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Opens the calibration dialog for CurrentDevice with every sensor whose data type has a
        /// calibration table, paired with its wire. An accepted dialog saves the device profile;
        /// the error handler is detached after the modal dialog closes.
        /// </summary>
        private void OnbtnCalibration_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentDevice == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnCalibrationOne_Click_NoDeviceChecked, Properties.Resources.MainWindow_Calibration,
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            if (CurrentDevice.Wires == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnCalibrationOne_Click_NoPortPrefrerences, Properties.Resources.MainWindow_Calibration,
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);

                return;
            }

            var calibrationWindow = new CalibrationWindow(CurrentDevice, ConfigTransport);
            
            calibrationWindow.OnError += ErrorLogClass.OnGetError;

            var sources = new ObservableCollection<SensorAndItsWire>();

            foreach (var wire in CurrentDevice.Wires)
            {
                foreach (var iSens in
                    wire.Sensors.Where(sensor => sensor.DataType.HaveCalibrationTable()))
                {
                    sources.Add(new SensorAndItsWire(wire, iSens));
                }
            }
            
            calibrationWindow.Sensors = sources;
            
            var calibrationResult = calibrationWindow.ShowDialog();
            
            if (calibrationResult != null && (Boolean) calibrationResult)
            {
                SharedStaticClass.SaveDeviceProfile(CurrentDevice);
            }

            calibrationWindow.OnError -= ErrorLogClass.OnGetError;
        }

        /// <summary>
        /// Resets each configurable target after the same selection checks and confirmation as the
        /// firmware update, then refreshes the port tiles once.
        /// </summary>
        private void OnbtnReset_Click(object sender, RoutedEventArgs e)
        {
            if (_configTransport == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_NoTransportToReset, Properties.Resources.MainWindow_TerminalReset,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                
                return;
            }

            List<DeviceInformation> notConfigTerminals;
            
            var checkedIds = GetSelectedIdsWeCanConfig(out notConfigTerminals);

            if (checkedIds.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnReset_Click_NoChecedTerminals, Properties.Resources.MainWindow_TerminalReset,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                
                return;
            }

            string message;
            string caption;

            if (checkedIds.Count == 1)
            {
                var id = checkedIds[0].ToString();
                
                message = Properties.Resources.MainWindow_OnbtnReset_Click_OneDeviceQuestion + id + "?";
                
                caption = " (" + id  + ")";
            }
            else
            {
                message = Properties.Resources.MainWindow_OnbtnReset_Click_ManyDeviceQuestion + checkedIds.Count + Properties.Resources.MainWindow_MeashureValue;
                
                caption = " (" + checkedIds.Count + Properties.Resources.MainWindow_MeashureValue + ")";
            }

            // fc: the mixed-selection question, once answered yes, replaces the normal
            // confirmation.
            var fc = false;

            if (notConfigTerminals.Count != 0)
            {
                if (MessageBox.Show(Properties.Resources.MainWindow_OnbtnReset_Click_HaveTerminalsNotBeResetQuestion, Properties.Resources.MainWindow_TerminalReset,
                        MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    return;
                }

                fc = true;

                UnSelectAllNotConfigItems();
            }
            
            if (!fc)
            {
                if (MessageBox.Show(message, Properties.Resources.MainWindow_TerminalReset + "!" + caption,
                        MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            try
            {
                // Resets are sent one after another without waiting for tasks; an exception stops
                // the loop and goes to ErrorLogClass.OnGetError.
                foreach (var config in checkedIds)
                {
                    _configTransport.TerminalReset(config.Identificator);
                }

                trvWires.Refresh();
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// Saves the current docking layout to a chosen XML file; an existing file is deleted
        /// first, so AppendAllText writes it fresh.
        /// </summary>
        private void OnbtnSaveDocking_Click(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog
            {
                Title = Properties.Resources.MainWindow_SaveDocking,
                Filter = Properties.Resources.MainWindow_XMLFileType,
                FileName = null
            };

            var sResult = saveFileDialog.ShowDialog();

            if ((sResult == null) || (sResult != true))
            {
                return;
            }

            if (File.Exists(saveFileDialog.FileName))
            {
                try
                {
                    File.Delete(saveFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Properties.Resources.MainWindow_CantDeleteFile + ex.ToString() ?? String.Empty);

                    return;
                }
            }

            var savePath = TelericDockingHelper.SaveLayoutAsString(mainRadDocking);

            File.AppendAllText(saveFileDialog.FileName, savePath);
        }

        /// <summary>
        /// Loads the layout captured in Window_Loaded, activates the main preferences pane and
        /// assigns CurrentDevice to itself; that re-runs the setter, which refills the panels
        /// without changing subscriptions.
        /// </summary>
        private void OnbtnRestoreDocking_Click(object sender, RoutedEventArgs e)
        {
            TelericDockingHelper.LoadLayoutFromString(mainRadDocking, _defaultDockingPositions);
            
            if (dpMainPreferences != null)
            {
                TelericDockingHelper.ActivatePane(dpMainPreferences);
            }
            
            CurrentDevice = CurrentDevice;
        }

        /// <summary>
        /// Records data packs and connect events into a PackLogger while a modal message box is
        /// open, then offers to save them. The terminal is looked up in the last terminal list
        /// reply by serial id; no match, no selection or no transport shows a message instead.
        /// </summary>
        private void OnbtnLogReportClick(object sender, RoutedEventArgs e)
        {
            var terminals = CurrentDevice == null || ViewModel.TerminalsWeGetLastTime == null
                ? new List<ConfigurationTerminalInfo>()
                : ViewModel.TerminalsWeGetLastTime.Where(term => term.SerialId == CurrentDevice.Identificator.SerialId).ToList();

            var terminal = terminals.Count != 0 ? terminals.First() : null;

            if ((CurrentDevice == null) || (terminal == null))
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnLogReport_Click_NoDeviceChecked, Properties.Resources.MainWindow_LogRecord, 
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            if (ConfigTransport == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnLogReport_Click_CantFindConnection, Properties.Resources.MainWindow_LogRecord, 
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            var logger = new PackLogger(terminal);

            // Recording spans the modal box below: handlers are attached here and removed once the
            // box is closed.
            OnLoggerStart(logger);

            MessageBox.Show(Properties.Resources.MainWindow_OnbtnLogReport_Click_ToStopRecordCaption, Properties.Resources.MainWindow_OnbtnLogReport_Click_RecordStateTitle, 
                MessageBoxButton.OK, MessageBoxImage.Hand);

            OnLoggerStop(logger);

            var saveFileDialog = new SaveFileDialog
            {
                Title = Properties.Resources.MainWindow_SaveDataLogFile,
                Filter = Properties.Resources.MainWindow_LogFileType,
                FileName = null,
                CheckPathExists = true,
            };

            var dlgResult = saveFileDialog.ShowDialog();

            if ((dlgResult == null) || (dlgResult != true))
            {
                return;
            }

            if (File.Exists(saveFileDialog.FileName))
            {
                try
                {
                    File.Delete(saveFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Properties.Resources.MainWindow_CantDeleteFile + ex.ToString() ?? "");

                    return;
                }
            }

            // Cancelling the save dialog discards the recording.
            logger.Save(saveFileDialog.FileName);
        }

        /// <summary>
        /// Attaches the logger to the transport's data-pack, connect and disconnect events;
        /// OnLoggerStop removes the same three and disposes the logger.
        /// </summary>
        private void OnLoggerStart(PackLogger logger)
        {
            if (ConfigTransport == null)
            {
                return;
            }
            
            ConfigTransport.TransportInformatorObj.OnAddedDataPacks += logger.Logger_OnAddedDataPacks;
            
            ConfigTransport.TransportInformatorObj.OnDeviceConnect += logger.Logger_OnDeviceConnect;
            
            ConfigTransport.TransportInformatorObj.OnDeviceDisconnect += logger.Logger_OnDeviceDisconnect;
        }

        private void OnLoggerStop(PackLogger logger)
        {
            if (ConfigTransport == null)
            {
                return;
            }
            
            ConfigTransport.TransportInformatorObj.OnAddedDataPacks -= logger.Logger_OnAddedDataPacks;
            
            ConfigTransport.TransportInformatorObj.OnDeviceConnect -= logger.Logger_OnDeviceConnect;
            
            ConfigTransport.TransportInformatorObj.OnDeviceDisconnect -= logger.Logger_OnDeviceDisconnect;

            logger.Dispose();
        }

        /// <summary>
        /// Toggles IsWriteLogStarted, writes a StartLog or EndLog line with the current time to
        /// TerminalLog.log in the working directory, and swaps the clicking button's image and
        /// tooltip to match the new state.
        /// </summary>
        private void OnbtnOpenLogReport_Click(object sender, RoutedEventArgs e)
        {
            if (IsWriteLogStarted == false)
            {
                var swerror = File.AppendText("TerminalLog.log");
                swerror.WriteLine("StartLog " + DateTime.Now);
                swerror.Close();
            }

            IsWriteLogStarted = !IsWriteLogStarted;

            if (IsWriteLogStarted == false)
            {
                var swerror = File.AppendText("TerminalLog.log");
                swerror.WriteLine("EndLog " + DateTime.Now);
                swerror.Close();
            }

            if (sender is Button)
            {
                var bi = new BitmapImage(IsWriteLogStarted
                    ? new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/stop-log.png")
                    : new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/Play-log.png"));

                var img = new Image {Source = bi};

                (sender as Button).Content = img;

                (sender as Button).ToolTip = IsWriteLogStarted
                    ? "Остановить запись лога"
                    : "Начать запись лога";
            }
        }

        /// <summary>
        /// Handles the activate button inside a terminal grid row: makes the row current and
        /// selected, runs the row activation logic, and for a ScoutDevice at TerminalNetNumber in
        /// Slave mode sends SetWorkMode with mode 2.
        /// </summary>
        private void OnAcivateTerminalButtonClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
            {
                return;
            }

            if (sender == null)
            {
                return;
            }

            var parentCell = button.Parent as GridViewCell;
            if (parentCell == null)
            {
                return;
            }

            // Делаем строку текущей
            parentCell.ParentRow.IsCurrent = true;

            var selectedCommand = RadGridViewCommands.SelectCurrentItem as RoutedCommand;

            // The select-current-item command is executed against the row so the grid's selection
            // follows.
            selectedCommand?.Execute(null, parentCell.ParentRow);

            // Выполняем event на выделение строки
            RgvTerminalsRowActivated(sender, new RowEventArgs(null, parentCell.ParentRow, parentCell.ParentRow));

            // The work-mode change needs the row item to be a ScoutDevice; other rows are only
            // selected.
            if (parentCell.ParentRow.Item is ScoutDevice)
            {
                var devinfo = parentCell.ParentRow.Item as DeviceInformation;

                // на терминале, находящемся в режиме ведомого, меняем режим работы
                if (devinfo != null && (devinfo.NetNumber == TerminalNetNumber) && (devinfo.WorkMode == VirtualWorkMode.Slave))
                {
                    _configTransport.SetWorkMode(devinfo.Identificator, 2);
                }
            }
        }

        #endregion

        #region События
        /// <summary>
        ///     Метод заполняет список устройств
        /// </summary>
        private void FillTerminalList()
        {
            // Configures rgvTerminals for the current FormType and binds it to DevicesInformation:
            // only Server mode allows row selection, the child template depends on local or not,
            // and columns are shown or removed per mode. Emulator mode keeps its columns as they
            // are; exceptions go to ErrorLogClass.OnGetError.
            tasksView.FillTasks();

            try
            {
                rgvTerminals.CanUserSelect = FormType == MainWindowFormType.Server;

                rgvTerminals.IsReadOnly = true;

                if (FormType == MainWindowFormType.Local)
                {
                    rgvTerminals.HierarchyChildTemplate = rgvTerminals.FindResource("LocalChildGridTemplate") as DataTemplate;
                }
                else
                {
                    rgvTerminals.HierarchyChildTemplate = rgvTerminals.FindResource("ServerChildGridTemplate") as DataTemplate;
                }

                // Формат локального подключения
                if (FormType == MainWindowFormType.Local)
                {
                    // Local mode: Type takes the remaining width with the net caption, and the
                    // columns for server data, selection and work mode are removed.
                    rgvTerminals.Columns["Type"].IsVisible = true;

                    rgvTerminals.Columns["Type"].Header = Properties.Resources.MainWindow_NetCaption;

                    rgvTerminals.Columns["Type"].Width = new GridViewLength(1, GridViewLengthUnitType.Star);

                    var removeColumns = new List<GridViewColumn>();

                    foreach (GridViewColumn column in rgvTerminals.Columns)
                    {
                        var uniqueName = column.UniqueName;
                        
                        switch (uniqueName)
                        {
                            case "SerialId":
                            case "TerminalGroup":
                            case "Firm":
                            case "LastConnectionDateTime":
                            case "WorkModeImage":
                            case "SelectColumn":
                            case "SelectButton":
                            case "WorkMode":
                            case "GosNumber":
                            case "SimNumber":
                                removeColumns.Add(column);
                                
                                break;
                        }
                    }

                    // Removed columns are gone from the grid for the rest of the window's life.
                    rgvTerminals.Columns.RemoveItems(removeColumns);
                }

                // Формат окна сервера
                else if (FormType == MainWindowFormType.Server)
                {
                    // Server mode: serial id and group lose their edit templates, firm and last
                    // connection become read-only, type and version are shown, and only the
                    // select-button column is removed.
                    rgvTerminals.Columns["SerialId"].CellEditTemplate = null;

                    rgvTerminals.Columns["TerminalGroup"].CellEditTemplate = null;

                    rgvTerminals.Columns["Firm"].IsReadOnly = true;
                    
                    rgvTerminals.Columns["Firm"].CellEditTemplate = null;
                    
                    rgvTerminals.Columns["LastConnectionDateTime"].IsReadOnly = true;
                    
                    rgvTerminals.Columns["LastConnectionDateTime"].CellEditTemplate = null;
                    
                    rgvTerminals.Columns["Type"].IsVisible = true;
                    
                    rgvTerminals.Columns["Version"].IsVisible = true;

                    var removeColumns = new List<GridViewColumn>();

                    foreach (GridViewColumn column in rgvTerminals.Columns)
                    {
                        var uniqueName = column.UniqueName;
                        
                        if (uniqueName == "SelectButton")
                        {
                            removeColumns.Add(column);
                        }
                    }

                    rgvTerminals.Columns.RemoveItems(removeColumns);
                }
                else if (FormType == MainWindowFormType.VirtualDevices)
                {
                    // Virtual devices: most columns are removed, SerialId is shown, and rows are
                    // grouped by TerminalGroup whose own column is hidden.
                    var removeColumns = new List<GridViewColumn>();

                    foreach (GridViewColumn column in rgvTerminals.Columns)
                    {
                        var uniqueName = column.UniqueName;
                        
                        switch (uniqueName)
                        {
                            case "SelectColumn":
                            case "SelectButton":
                            case "Firm":
                            case "LastConnectionDateTime":
                            case "Type":
                            case "Version":
                            case "WorkMode":
                            case "WorkModeImage":
                            case "GosNumber":
                            case "SimNumber":
                            case "VScript":
                                removeColumns.Add(column);
                                
                                break;
                            case "SerialId":
                                column.IsVisible = true;
                                
                                break;
                            case "TerminalGroup":
                            {
                                if (rgvTerminals.GroupDescriptors != null && rgvTerminals.GroupDescriptors.Count > 0)
                                {
                                    rgvTerminals.GroupDescriptors.Clear();
                                }

                                var descriptor = new GroupDescriptor {Member = "TerminalGroup", SortDirection = ListSortDirection.Ascending, DisplayContent = Properties.Resources.MainWindow_StateCaption};

                                rgvTerminals.GroupDescriptors?.Add(descriptor);

                                rgvTerminals.Columns["TerminalGroup"].IsVisible = false;
                                    
                                break;
                            }
                        }
                    }

                    rgvTerminals.Columns.RemoveItems(removeColumns);
                }
                
                // Bound last, after the columns for the mode are in place.
                rgvTerminals.ItemsSource = ViewModel.DevicesInformation;
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// Unchecks every top-level row that cannot be configured; nodes are not touched.
        /// </summary>
        private void UnSelectAllNotConfigItems()
        {
            if (ViewModel.DevicesInformation != null)
            {
                foreach (var info in ViewModel.DevicesInformation)
                {
                    if (info.CanConfig == false)
                    {
                        info.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        ///     Выбор терминала.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RgvTerminalsRowActivated(object sender, RowEventArgs e)
        {
            // Selects the device of an activated row. A node row selects its ScoutDevice; a
            // terminal row outside local mode selects the node sharing its net number, else its
            // only node, else nothing. Example: nodes at 8 and 3 under a terminal at 8 give node
            // 8, a single node 3 gives node 3, nodes 3 and 5 give null. The assignment is queued
            // with BeginInvoke, so CurrentDevice changes after this handler returns.
            if (e.Row == null)
            {
                return;
            }

            if (_currentTerminalSelectedRow == e.Row)
            {
                return;
            }

            var devNode = ((RadRowItem) e.Row).Item as ScoutDevice;

            if (devNode == null)
            {
                var dtInfo = ((RadRowItem) e.Row).Item as DeviceInformation;
                
                if (dtInfo != null)
                {
                    // Local terminal rows are ignored; local selection happens through node rows.
                    if (FormType == MainWindowFormType.Local)
                    {
                        return;
                    }

                    if (dtInfo.Nodes != null)
                    {
                        if (dtInfo.Nodes.Exists((ScoutDevice x) => x.NetNumber == dtInfo.NetNumber))
                        {
                            devNode = dtInfo.Nodes.Find((ScoutDevice x) => x.NetNumber == dtInfo.NetNumber);
                        }
                        else if (dtInfo.Nodes.Count == 1)
                        {
                            devNode = dtInfo.Nodes[0];
                        }
                    }
                }
            }

            Dispatcher.BeginInvoke((Action) delegate
            {
                CurrentDevice = devNode;

                if (_currentTerminalSelectedRow != null)
                {
                    _currentTerminalSelectedRow = e.Row;
                }
            });
        }

        /// <summary>
        /// Показывает колонку, когда она группируется
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RgvTerminalsGrouping(object sender, GridViewGroupingEventArgs e)
        {
            // Cancels grouping by the work-mode image, whether asked for by member name
            // "WorkModeImage" or by an image column; other grouping actions go to
            // SharedStaticClass.ShowCollapseColumnWhenGrouping with the member or column name.
            var gridView = sender as RadGridView;

            if (e.GroupDescriptor == null)
            {
                return;
            }

            // Если e.GroupDescriptor типа GroupDescriptor
            if (e.GroupDescriptor is GroupDescriptor)
            {
                // По колонке с картинкой не группируем
                if (e.Action == GroupingEventAction.Place)
                {
                    if ((e.GroupDescriptor as GroupDescriptor).Member == "WorkModeImage")
                    {
                        e.Cancel = true;

                        return;
                    }
                }

                SharedStaticClass.ShowCollapseColumnWhenGrouping(gridView, e.Action, (e.GroupDescriptor as GroupDescriptor).Member);
            }
            // Если e.GroupDescriptor типа ColumnGroupDescriptor.
            else if (e.GroupDescriptor is ColumnGroupDescriptor)
            {
                // По колонке с картинкой не группируем
                if (e.Action == GroupingEventAction.Place)
                {
                    if ((e.GroupDescriptor as ColumnGroupDescriptor).Column is GridViewImageColumn)
                    {
                        e.Cancel = true;

                        return;
                    }
                }

                SharedStaticClass.ShowCollapseColumnWhenGrouping(gridView, e.Action, (e.GroupDescriptor as ColumnGroupDescriptor).Column.UniqueName);
            }
        }

        /// <summary>
        /// Per loaded row: a tooltip bound through ToolTipConverter outside local mode, expandable
        /// only when the device has nodes, and expanded at once in local mode.
        /// </summary>
        private void RgvTerminalsRowLoaded1(object sender, RowLoadedEventArgs e)
        {
            try
            {
                // Получаем строку из события, что она загрузилась
                var row = e.Row as GridViewRow;
                
                var isExpandable = false;

                // Если строка не null.
                if (row != null)
                {
                    // Получаем информацию об устройстве по строке.
                    var devInfo = row.Item as DeviceInformation;
                    
                    // Если устройство получили, обработать его ноды.
                    if (devInfo != null || FormType == MainWindowFormType.Local)
                    {
                        if (devInfo != null)
                        {
                            // Привязать подсказку к строке
                            if (FormType != MainWindowFormType.Local)
                            {
                                var toolTipElement = new ToolTip();
                                
                                toolTipElement.SetBinding(ContentProperty, new Binding {Converter = new ToolTipConverter()});
                                
                                ToolTipService.SetToolTip(row, toolTipElement);
                            }

                            // Если нод нет, флаг - false
                            isExpandable = false;
                            
                            if (devInfo.Nodes.Count != 0)
                            {
                                isExpandable = true;
                            }
                        }
                    }

                    row.IsExpandable = isExpandable;

                    // Расширяем терминал в локальном режиме.
                    if (FormType == MainWindowFormType.Local)
                    {
                        row.IsExpanded = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// For rows of a child grid: attaches a tooltip using the MyToolTip template and binds the
        /// child grid to the parent row's Nodes, which every loaded row assigns again.
        /// </summary>
        private void RgvNodesRowLoaded(object sender, RowLoadedEventArgs e)
        {
            if ((e.Row.GridViewDataControl != null) && (e.Row.GridViewDataControl.ParentRow != null))
            {
                var parentRowValue = (e.Row.GridViewDataControl.ParentRow as GridViewRow).Item as DeviceInformation;

                if ((parentRowValue != null) && (parentRowValue.Nodes != null))
                {
                    var toolTip = new ToolTip
                    {
                        Content = e.Row.DataContext,
                        ContentTemplate = rgvTerminals.Resources["MyToolTip"] as DataTemplate
                    };

                    ToolTipService.SetToolTip(e.Row, toolTip);

                    var currentGridView = (RadGridView) sender;
                    currentGridView.ItemsSource = parentRowValue.Nodes;
                }
            }
        }

        /// <summary>
        /// Applies start-up preferences, hides write controls in Emulator mode, captures the
        /// default docking layout and loads the saved one, loads grid settings, captures the UI
        /// culture, then starts OpenConnection on a new thread. With no transport it fills the
        /// virtual device list.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel.AppPreferences.IsOpenedToFullScreenOnStart)
            {
                this.WindowState = WindowState.Maximized;
            }

            // The wires pane's Tag points back at this window.
            dpWires.Tag = this;
            
            if (FormType == MainWindowFormType.Emulator)
            {
                myTermPanelPref.Visibility = Visibility.Collapsed;
                
                myTermPanelWire.Visibility = Visibility.Collapsed;
                
                btnSetPassword.Visibility = Visibility.Collapsed;
                
                btnReset.Visibility = Visibility.Collapsed;
                
                btnWriteMainPreferences.Visibility = Visibility.Collapsed;
                
                btnWriteWirePreferences.Visibility = Visibility.Collapsed;
                
                btnUpdateFirmWare.Visibility = Visibility.Collapsed;
            }
            
            rpgRight.SelectedItem = dpWires;

            // Must stay before the saved layout is loaded: this string is the fallback for a bad
            // file and the target of the restore button.
            _defaultDockingPositions = TelericDockingHelper.SaveLayoutAsString(mainRadDocking);

            if (ViewModel.AppPreferences.IsPanelsFixed == false)
            {
                // One saved layout per mode: local uses DockingLocal.xml and every other mode
                // DockingServer.xml, both in the working directory; Window_Closed writes the same
                // name.
                var fileName = FormType == MainWindowFormType.Local ? "DockingLocal.xml" : "DockingServer.xml";

                if (File.Exists(fileName))
                {
                    try
                    {
                        var text = File.ReadAllText(fileName);
                        
                        TelericDockingHelper.LoadLayoutFromString(mainRadDocking, text);

                        // A layout that leaves the docking without items counts as invalid and the
                        // default is loaded again.
                        if (mainRadDocking.Items.Count == 0)
                        {
                            TelericDockingHelper.LoadLayoutFromString(mainRadDocking, _defaultDockingPositions);
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLogClass.OnGetError(ex);

                        // If loading the default also fails, the error goes to the error log and
                        // the window keeps whatever layout it has.
                        try
                        {
                            TelericDockingHelper.LoadLayoutFromString(mainRadDocking, _defaultDockingPositions);
                        }
                        catch (Exception exception)
                        {
                            ErrorLogClass.WriteErrorLog(exception);
                        }
                    }
                }
            }
            
            // Local mode expands groups, hides the group panel, disables filtering and shows the
            // net data tab by preference; other modes hide that tab.
            if (FormType == MainWindowFormType.Local)
            {
                rgvTerminals.AutoExpandGroups = true;
                
                rgvTerminals.ShowGroupPanel = false;
                
                rgvTerminals.IsFilteringAllowed = false;

                NetDataLogViewTab.Visibility = ViewModel.AppPreferences.IsNetDataLogPanelVisible
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
            else
            {
                NetDataLogViewTab.Visibility = Visibility.Collapsed;
            }

            eventLogView.Visibility = Visibility.Collapsed;

            DataLogViewTab.Visibility = ViewModel.AppPreferences.IsDataLogPanelVisible
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Загружаем настройки таблицы терминалов
            try
            {
                // Failures while loading either grid's settings are written to the error log and
                // loading continues.
                _terminalGridViewSettings = new RadGridViewSettings(rgvTerminals);
                
                _terminalGridViewSettings.DefaultConnectionType = this.ViewModel.AppPreferences.DefaultConnectionType;

                var fileName = GetTerminalGridViewSettingsFileName();

                _terminalGridViewSettings.LoadState(fileName);
            }
            catch (Exception exception)
            {
                ErrorLogClass.WriteErrorLog(exception);
            }

            // Загружаем настройки таблицы задач
            try
            {
                _taskGridViewSettings = new RadGridViewSettings(tasksView.rgvTasks);
                
                var fileName = GetTasksGridViewSettingsFileName();
                
                _taskGridViewSettings.LoadState(fileName);
            }
            catch (Exception exception)
            {
                ErrorLogClass.WriteErrorLog(exception);
            }

            // Captured before the thread starts so OpenConnection can copy it.
            _currentCulture = Thread.CurrentThread.CurrentCulture;

            // Перемещение колоночки в таблице
            if (FormType == MainWindowFormType.Server)
            {
                // Server mode moves the VScript column to display position 4 and gives the column
                // that held position 4 the value in scriptVersionIndex, which is VScript's old
                // position when VScript came earlier in column order and 0 otherwise.
                var scriptVersionIndex = 0;
                
                foreach (GridViewColumn column in rgvTerminals.Columns)
                {
                    if (column.UniqueName == "VScript")
                    {
                        scriptVersionIndex = column.DisplayIndex;
                        
                        column.DisplayIndex = 4;
                    }
                    else if (column.DisplayIndex == 4)
                    {
                        column.DisplayIndex = scriptVersionIndex;
                    }
                }
            }

            // The thread is started and not waited for; the window finishes loading while
            // OpenConnection logs in.
            var thread = new Thread(OpenConnection);
            
            thread.Start(ViewModel.AppPreferences);

            // With a transport set, the list comes from the connection; otherwise virtual devices
            // are shown.
            if (_configTransport != null)
            {
                return;
            }
            
            FillVirtualDeviceList();
        }

        /// <summary>
        /// File name includes FormType, e.g. "RgvTerminalState_Server.xml"; FormType is read on
        /// each call, so a window switched to VirtualDevices after loading saves under the
        /// VirtualDevices name.
        /// </summary>
        private String GetTerminalGridViewSettingsFileName()
        {
            return String.Format("RgvTerminalState_{0}.xml", FormType);
        }

        private String GetTasksGridViewSettingsFileName()
        {
            return String.Format("RgvTasksState_{0}.xml", FormType);
        }

        /// <summary>
        /// Tear-down in a fixed order: detach Close, release the transport through the setter, drop
        /// the client service, save layout and grid states, close the keep-slave worker and detach
        /// the error handler. Any exception writes the error log and skips the remaining steps.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                ViewModel.Close -= Close;

                if (_configTransport != null)
                {
                    // Must come before _configClientService is cleared, because the setter builds
                    // its unsubscribe delegates from that service.
                    ConfigTransport = null;
                }

                if (_configClientService != null)
                {
                    _configClientService = null;
                }

                if (ViewModel.AppPreferences.IsPanelsFixed == false)
                {
                    var fileName = FormType == MainWindowFormType.Local ? "DockingLocal.xml" : "DockingServer.xml";
                    
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                    
                    // The file is deleted and then appended to, so it holds only the current
                    // layout; skipped when panels are fixed.
                    File.AppendAllText(fileName, TelericDockingHelper.SaveLayoutAsString(mainRadDocking));
                }

                // Сохраняем настройки таблицы терминалов
                if (_terminalGridViewSettings != null)
                {
                    var fileName = GetTerminalGridViewSettingsFileName();

                    _terminalGridViewSettings.SaveState(fileName);
                }

                // Сохраняем настройки таблицы задач
                if (_taskGridViewSettings != null)
                {
                    var fileName = GetTasksGridViewSettingsFileName();

                    _taskGridViewSettings.SaveState(fileName);
                }

                // Reached also when the worker was never started outside local mode, in which case
                // the field is null.
                WorkerController.Instance.CloseWorker(_keepTerminalInSlaveModeWorker);

                ErrorLogClass.GetError -= Libraries_OnError;
            }
            catch (Exception ex)
            {
                ErrorLogClass.WriteErrorLog(ex);
            }
        }
       
        /// <summary>
        /// Pushes the work mode to the work-mode button of all three settings panels.
        /// </summary>
        public void UpdateButtonChangeWorkModes(VirtualWorkMode workMode)
        {
            myTermPanelPref.UpdateButtonChangeWorkMode(workMode);

            myTermPanelWire.UpdateButtonChangeWorkMode(workMode);

            myInputWiresPanel.UpdateButtonChangeWorkMode(workMode);
        }

        /// <summary>
        /// Same status text on the three settings panels and the event log view.
        /// </summary>
        private void UpdatePanelsStatusText(string status)
        {
            myTermPanelPref.Status = status;
            
            myTermPanelWire.Status = status;

            myInputWiresPanel.Status = status;

            eventLogView.ViewModel.MainInfo = status;
        }

        /// <summary>
        /// A double click opens ErrorLog.log from the working directory with the program registered
        /// for it and hides the error border; single clicks do nothing.
        /// </summary>
        private void BrdErrorMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 2)
            {
                return;
            }

            if (File.Exists("ErrorLog.log"))
            {
                System.Diagnostics.Process.Start("ErrorLog.log");
            }

            ViewModel.ShowErrorBorder = Visibility.Collapsed;
        }

        /// <summary>
        /// Decides the targets of write, reset, password and firmware commands. Local mode, or
        /// Server mode with a node (net number other than TerminalNetNumber) selected, returns
        /// CurrentDevice alone. Otherwise checked top-level rows go to the result when configurable
        /// or Ctrl is held, else to notConfigTerminals, each identifier once; with nothing checked,
        /// CurrentDevice is used unless it is at VirtualNetNumber. Example: Server, terminal row
        /// selected, A, B, C checked, C not configurable, Ctrl up → result A, B and
        /// notConfigTerminals C.
        /// </summary>
        private List<DeviceInformation> GetSelectedIdsWeCanConfig(out List<DeviceInformation> notConfigTerminals)
        {
            notConfigTerminals = new List<DeviceInformation>();
            var result = new List<DeviceInformation>();

            if (CurrentDevice != null)
            {
                if (FormType == MainWindowFormType.Local ||
                    (CurrentDevice.NetNumber != TerminalNetNumber && FormType == MainWindowFormType.Server))
                {
                    result.Add(CurrentDevice);

                    return result;
                }
            }

            if (ViewModel.DevicesInformation != null)
            {
                foreach (var item in ViewModel.DevicesInformation)
                {
                    DeviceInformation information;

                    if ((item != null) && (item.IsChecked))
                    {
                        information = item;

                        // CtrlIsPressed is set on each key press in Window_KeyDown, so Ctrl held
                        // at the last key press lets non-configurable rows in as targets.
                        if (information.CanConfig || ViewModel.CtrlIsPressed)
                        {
                            if (!result.Exists(x => x.Identificator.Equals(information.Identificator)))
                            {
                                result.Add(information);
                            }
                        }
                        else
                        {
                            if (!notConfigTerminals.Exists(x => x.Identificator.Equals(information.Identificator)))
                            {
                                notConfigTerminals.Add(information);
                            }
                        }
                    }
                }
            }

            // The fallback applies only when no row is checked at all; checked but
            // non-configurable rows keep it from applying.
            if (result.Count + notConfigTerminals.Count == 0)
            {
                if (CurrentDevice != null && CurrentDevice.NetNumber != VirtualNetNumber)
                {
                    if (CurrentDevice.CanConfig || ViewModel.CtrlIsPressed)
                    {
                        result.Add(CurrentDevice);
                    }
                    else
                    {
                        notConfigTerminals.Add(CurrentDevice);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Error hook from ErrorLogClass: when the transport reports itself disconnected, the panel
        /// status names the local port or says the server connection was lost.
        /// ScoutAppServerConnect and connected transports change nothing.
        /// </summary>
        private void Libraries_OnError(Exception ex)
        {
            if (_configTransport != null)
            {
                if (_configTransport.IsConnected == false)
                {
                    if (_configTransport is LocalConnect)
                    {
                        UpdatePanelsStatusText("Порт: " + ((LocalConnect) _configTransport).PortName + " не подключен");
                    }
                    else if (_configTransport is ServerConnect)
                    {
                        UpdatePanelsStatusText("Потеряно соединение с сервером");
                    }
                }
            }
        }
        
        /// <summary>
        /// Dispatcher timer tick every 2 s: stamps LastCheckedDateTime with the current time on
        /// each node in WaitingConnection, then moves the right pane group off a collapsed selected
        /// pane one step per tick. Example: selected index 3 collapsed moves to 2 on this tick; at
        /// index 0 it moves to 1.
        /// </summary>
        public void UpdateTerminalWaitingStatuses(object s, EventArgs e)
        {
            try
            {
                if (ViewModel.DevicesInformation == null)
                {
                    return;
                }

                var deviceNodesList = ViewModel.DevicesInformation.Where(x => x.Nodes != null)
                                                 .Select(x => x.Nodes.Where(node => node.WorkMode == VirtualWorkMode.WaitingConnection)
                                                               .ToList()).ToList().SelectMany(dnodelist => dnodelist).ToList();

                foreach (var item in deviceNodesList)
                {
                    item.LastCheckedDateTime = DateTime.Now;
                }

                if ((rpgRight.SelectedItem is Control) && ((rpgRight.SelectedItem as Control).Visibility == Visibility.Collapsed))
                {
                    if (rpgRight.SelectedIndex > 0)
                    {
                        rpgRight.SelectedIndex--;
                    }
                    else
                    {
                        rpgRight.SelectedIndex++;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// Updates the modifier state (Ctrl is stored in ViewModel.CtrlIsPressed for
        /// GetSelectedIdsWeCanConfig), then handles shortcuts: Ctrl+C and Ctrl+V copy and paste the
        /// device profile, Alt+Enter toggles maximize, and Ctrl+Shift, Ctrl and plain function keys
        /// call the matching commands and button handlers.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            bool isAltPressed;
            
            // Alt counts when the modifier flag is set or either Alt key is down; Ctrl and Shift
            // need both the flag and a physical key.
            if (((e.KeyboardDevice.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt) ||
                e.KeyboardDevice.IsKeyDown(Key.RightAlt) || e.KeyboardDevice.IsKeyDown(Key.LeftAlt))
            {
                isAltPressed = true;
            }
            else
            {
                isAltPressed = false;
            }

            if (((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) &&
                (e.KeyboardDevice.IsKeyDown(Key.RightCtrl) || e.KeyboardDevice.IsKeyDown(Key.LeftCtrl)))
            {
                ViewModel.CtrlIsPressed = true;
            }
            else
            {
                ViewModel.CtrlIsPressed = false;
            }

            bool isShiftPressed;
            
            if (((e.KeyboardDevice.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift) &&
                (e.KeyboardDevice.IsKeyDown(Key.RightShift) || e.KeyboardDevice.IsKeyDown(Key.LeftShift)))
            {
                isShiftPressed = true;
            }
            else
            {
                isShiftPressed = false;
            }

            // Копирование текущего профиля
            if (ViewModel.CtrlIsPressed && e.Key == Key.C)
            {
                if (CurrentDevice != null &&
                    (MessageBox.Show("Скопировать настройки в буфер обмена?", "Копирование настроек терминала", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes))
                {
                    // Profile bytes come from SharedStaticClass.WriteProfile and go to the
                    // clipboard as a byte array, the form Ctrl+V reads back.
                    var stream = new MemoryStream();

                    var writer = new BinaryWriter(stream);
                    
                    SharedStaticClass.WriteProfile(writer, CurrentDevice);
                    
                    Clipboard.SetDataObject(stream.ToArray());
                    
                    writer.Close();
                    
                    stream.Close();
                }
            }

            // Вставка текущего профиля
            if (ViewModel.CtrlIsPressed && e.Key == Key.V)
            {
                if (CurrentDevice != null && CurrentDevice.Capability != null)
                {
                    IDataObject iData = Clipboard.GetDataObject();

                    if (iData == null)
                    {
                        return;
                    }

                    if (MessageBox.Show("Применить настройки из буфера обмена?", 
                        "Применение настроек терминала",
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        try
                        {
                            // Clipboard data that is not a byte array makes the cast or the
                            // restore throw, which shows the read error message.
                            var data = (byte[])iData.GetData(typeof(byte[]));

                            // CtrlIsPressed is true inside this branch, so RestoreProfile receives
                            // true here.
                            ViewModel.RestoreProfile(data, ViewModel.CtrlIsPressed);
                        }
                        catch
                        {
                            MessageBox.Show("Не удалось прочитать настройки из буфера!", 
                                "Применение настроек терминала", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                }
            }

            // Переключение полноэкранного режима
            if ((e.Key == Key.Return || e.SystemKey == Key.Return) && isAltPressed)
            {
                // With Alt held WPF reports the key as System and puts it in SystemKey, hence both
                // checks; Ctrl or Shift held blocks the toggle.
                if (!ViewModel.CtrlIsPressed && !isShiftPressed)
                {
                    WindowState = (WindowState == System.Windows.WindowState.Maximized) ? System.Windows.WindowState.Normal : System.Windows.WindowState.Maximized;
                }
            }

            // Ctrl+Shift combinations take priority over plain Ctrl ones; the copy and paste
            // checks above run regardless.
            if (ViewModel.CtrlIsPressed && isShiftPressed)
            {
                switch (e.Key)
                {
                    case Key.R:
                    {
                        ViewModel.ExitCommand.Execute();
                        break;
                    }
                    // Turns a chosen XML file into a C++ source through
                    // ConfigurationCompressHelper.WriteCppFile, deleting an existing target file
                    // first.
                    case Key.F:
                    {
                        var fileOpenDialog = new OpenFileDialog
                        {
                            Title = "Создать cpp Файл",
                            Filter = "Xml файл, *.xml|*.xml",
                            FileName = null
                        };

                        var dlgResult = fileOpenDialog.ShowDialog();

                        if ((dlgResult == null) || (dlgResult != true))
                        {
                            return;
                        }

                        if (!File.Exists(fileOpenDialog.FileName))
                        {
                            MessageBox.Show(Properties.Resources.MainWindow_FileNotFound, fileOpenDialog.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            
                            return;
                        }

                        var fileSaveDialog = new SaveFileDialog
                        {
                            FileName = "xml.cpp",
                            Filter = "Cpp файл, *.Cpp|*.Cpp"
                        };

                        dlgResult = fileSaveDialog.ShowDialog();

                        if ((dlgResult == null) || (dlgResult != true))
                        {
                            return;
                        }

                        if (File.Exists(fileSaveDialog.FileName))
                        {
                            try
                            {
                                File.Delete(fileSaveDialog.FileName);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(Properties.Resources.MainWindow_CantDeleteFile + ex.ToString() ?? "");

                                return;
                            }
                        }

                        ConfigurationCompressHelper.WriteCppFile(fileSaveDialog.FileName, File.ReadAllBytes(fileOpenDialog.FileName));

                        break;
                    }
                    case Key.W:
                    {
                        // Only a LocalConnect handles this shortcut; the argument 8 is passed as
                        // is.
                        if ((ConfigTransport != null) && (ConfigTransport is LocalConnect))
                        {
                            ((LocalConnect) ConfigTransport).AskWorkMode(8);
                        }

                        break;
                    }
                }
            }
            else if (ViewModel.CtrlIsPressed)
            {
                // Ctrl+F5 saves the profile, Ctrl+F6 restores it, Ctrl+F7 changes the work mode
                // using the wire panel button's Tag, Ctrl+F9 sets the id.
                switch (e.Key)
                {
                    case Key.F5:
                    {
                        OnbtnSaveDeviceProfile_Click(this, new RoutedEventArgs());
                        
                        break;
                    }
                    case Key.F6:
                    {
                        ViewModel.RestoreDeviceProfile();
                        
                        break;
                    }
                    case Key.F7:
                    {
                        OnbtnChangeWorkMode_Click(myTermPanelWire.btnChangeWorkMode, new RoutedEventArgs());
                        
                        break;
                    }
                    case Key.F9:
                    {
                        OnbtnSetIdClick(this, new RoutedEventArgs());
                        
                        break;
                    }
                }
            }
            else
            {
                // F1 help, F5 refresh, F6 firmware, F7 main settings, F8 wire settings, F9
                // password, F11 reset, F12 online check when its command allows.
                switch (e.Key)
                {
                    case Key.F1:
                    {
                        ViewModel.HelpCommand.Execute();
                        
                        break;
                    }
                    case Key.F5:
                    {
                        OnbtnRefresh_Click(this, new RoutedEventArgs());
                        
                        break;
                    }
                    case Key.F6:
                    {
                        OnbtnUpdateFirmWare_Click(this, new RoutedEventArgs());
                        
                        break;
                    }
                    case Key.F7:
                    {
                        OnbtnWriteMainPreferences_Click(this, new RoutedEventArgs());
                        
                        break;
                    }
                    case Key.F8:
                    {
                        OnbtnWriteWirePreferences_Click(this, new RoutedEventArgs());
                        
                        break;
                    }
                    case Key.F9:
                    {
                        OnbtnSetPassword_Click(this, new RoutedEventArgs());
                        
                        break;
                    }
                    case Key.F11:
                    {
                        OnbtnReset_Click(this, new RoutedEventArgs());
                        
                        break;
                    }
                    case Key.F12:
                    {
                        if (OnlineCheckView.ViewModel.OnlineCheckCommand.CanExecute())
                        {
                            OnlineCheckView.ViewModel.OnlineCheckCommand.Execute();
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills a grid's context menu with that grid's enabled columns.
        /// </summary>
        private void RadContextMenuOpened(object sender, RoutedEventArgs e)
        {
            var senderAsRadContextMenu = sender as RadContextMenu;
            
            var senderAsRadGridView = e.Source as RadGridView;

            if (senderAsRadContextMenu != null && senderAsRadGridView != null)
            {
                senderAsRadContextMenu.ItemsSource = from ContentElement column in senderAsRadGridView.Columns.ToList() where column.IsEnabled select column;
            }
        }

        /// <summary>
        /// The header check box checks the rows that pass the grid's current filter and unchecks
        /// the rest; unchecking it clears all rows.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            foreach (DeviceInformation dinfo in ViewModel.DevicesInformation)
            {
                if ((rgvTerminals.Items.Filter == null) || rgvTerminals.Items.Filter(dinfo))
                {
                    dinfo.IsChecked = true;
                }
                else
                {
                    dinfo.IsChecked = false;
                }
            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (DeviceInformation dinfo in ViewModel.DevicesInformation)
            {
                dinfo.IsChecked = false;
            }
        }

        /// <summary>
        /// Writes both main and wire settings of CurrentDevice to each configurable target after
        /// one password prompt, and resets each terminal after both of its tasks finish. Checks and
        /// header layouts match the single writes.
        /// </summary>
        private void OnBtnWriteBothPreferencesClick(object sender, RoutedEventArgs e)
        {
            if (CurrentDevice == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnWriteBothPreferences_ConfigDeviceAtFirst,
                    Properties.Resources.MainWindow_OnbtnWriteBothPreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                
                return;
            }

            if (_configTransport == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_NoTransportToBothPreferences,
                    Properties.Resources.MainWindow_OnbtnWriteBothPreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                
                return;
            }

            List<DeviceInformation> notConfigTerminals;
            
            var checkedIds = GetSelectedIdsWeCanConfig(out notConfigTerminals);

            if (checkedIds.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MainWindow_NoTerminalsToWriteBothPreferences,
                    Properties.Resources.MainWindow_OnbtnWriteBothPreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                
                return;
            }

            String reallySameMessage;

            if (SelectedDeviceAndFirmwareIsSame(out reallySameMessage) == false)
            {
                MessageBox.Show(reallySameMessage, "Запись настроек", MessageBoxButton.OK);

                return;
            }

            if (notConfigTerminals.Count != 0)
            {
                if (MessageBox.Show(Properties.Resources.MainWindow_FromSelectedDevicesNoAllDevicesCanConfig,
                        Properties.Resources.MainWindow_OnbtnWriteBothPreferencesTitle, MessageBoxButton.YesNo,
                        MessageBoxImage.Warning) != MessageBoxResult.Yes)
                {
                    return;
                }

                UnSelectAllNotConfigItems();
            }

            #region Допрос пароля

            var window = new ToInputBoxWindow();

            var text = new List<String>
            {
                "",
                ""
            };

            window.Icon = (btnWriteBothPreferences.Content as Image).Source;

            window.Title = Properties.Resources.MainWindow_OnbtnWriteBothPreferencesTitle + " " +
                           (checkedIds.Count == 1 ? checkedIds[0].ToString() : (checkedIds.Count + Properties.Resources.MainWindow_MeashureValue));
            
            window.Text = text;
            
            window.txtText1.MaxLength = 16;
            
            window.txtBlock1.Text = Properties.Resources.MainWindow_EnterDevicePassword;
            
            window.txtText2.Visibility = Visibility.Collapsed;
            
            window.txtBlock2.Visibility = Visibility.Collapsed;
            
            var result = window.ShowDialog();

            #endregion

            if ((result != null) && result == true)
            {
                var password = text[0].PadRight(16, '\0');

                try
                {
                    // Both tables come from CurrentDevice once and serve every target.
                    var rawConfig = CurrentDevice.GetConfigTable();

                    var wireConfigTable = CurrentDevice.GetWireConfigTable();

                    foreach (var config in checkedIds)
                    {
                        uint tmpSerialId = 0;
                        
                        if (config.Identificator.NetNumber != TerminalNetNumber)
                        {
                            uint.TryParse(config.SerialId, out tmpSerialId);
                        }
                        else
                        {
                            uint.TryParse(config.Identificator.SerialId, out tmpSerialId);
                        }

                        var passwordHash = CryptoHelper.CreateDevicePasswordHash(password, tmpSerialId).ToList();

                        passwordHash.AddRange(rawConfig);

                        var id = config.Identificator;
                        
                        if (id.ProtocolId == ProtocolCode.Undefined && CurrentDevice.DeviceType == SatelitType)
                        {
                            id.ProtocolId = (ProtocolCode) CurrentDevice.DeviceType;
                        }

                        // A lock and flag per target: whichever of its two tasks finishes first
                        // only sets the flag, the second resets the terminal. Example: main
                        // finishes and sets the flag, then wire finishes and resets with a tile
                        // refresh; if wire finishes first, the main callback resets without the
                        // refresh.
                        var lockObject = new Object();
                        
                        var oneTaskFinished = false;

                        #region Отправка задачи по передачи файла

                        if (rawConfig.Length <= CurrentDevice.MaxSettingsLenght)
                        {
                            ConfigurationTasksSignature tasksSignature;

                            _configTransport.SendMainConfig(id, passwordHash.ToArray(), out tasksSignature);

                            _configClientService.EnqueueOnTaskFinished(tasksSignature, () =>
                            {
                                lock (lockObject)
                                {
                                    if (oneTaskFinished)
                                    {
                                        _configTransport.TerminalReset(id);
                                    }
                                    else
                                    {
                                        oneTaskFinished = true;
                                    }
                                }
                            });
                        }
                        else
                        {
                            Dictionary<UniqueTerminalId, ConfigurationTasksSignature> tasksSignature;

                            var file = ByteArrayConverter.ToByteArray((UInt16) CurrentDevice.MaxSettingsLenght).ToList();
                            
                            // Добавить тип  файла
                            file.Add(1);
                            
                            file.Add(0);
                            
                            file.AddRange(passwordHash);

                            _configTransport.TransferFile(new[] { id }, file.ToArray(), out tasksSignature);

                            _configClientService.EnqueueOnTaskFinished(tasksSignature[id], () =>
                            {
                                lock (lockObject)
                                {
                                    if (oneTaskFinished)
                                    {
                                        _configTransport.TerminalReset(id);
                                    }
                                    else
                                    {
                                        oneTaskFinished = true;
                                    }
                                }
                            });
                        }

                        #endregion

                        #region Отправка задачи по передачи файла

                        if (wireConfigTable.Length <= CurrentDevice.MaxSettingsLenght)
                        {
                            ConfigurationTasksSignature tasksSignature;

                            _configTransport.SendWireConfig(id, wireConfigTable, out tasksSignature);
                            
                            _configClientService.EnqueueOnTaskFinished(tasksSignature, () =>
                            {
                                lock (lockObject)
                                {
                                    if (oneTaskFinished)
                                    {
                                        _configTransport.TerminalReset(id);

                                        trvWires.Refresh();
                                    }
                                    else
                                    {
                                        oneTaskFinished = true;
                                    }
                                }
                            });
                        }
                        else
                        {
                            if (id.ProtocolId == ProtocolCode.Undefined && CurrentDevice.DeviceType == SatelitType)
                            {
                                id.ProtocolId = (ProtocolCode) CurrentDevice.DeviceType;
                            }

                            // A 150 ms pause on the calling thread before the large wire file is
                            // sent, once per target.
                            Thread.Sleep(150);

                            Dictionary<UniqueTerminalId, ConfigurationTasksSignature> tasksSignature;

                            var file = ByteArrayConverter.ToByteArray((UInt16) CurrentDevice.MaxSettingsLenght).ToList();
                            
                            file.Add(2);
                            
                            file.Add(0);
                            
                            file.AddRange(wireConfigTable);

                            _configTransport.TransferFile(new[] { id }, file.ToArray(), out tasksSignature);

                            _configClientService.EnqueueOnTaskFinished(tasksSignature[id], () =>
                            {
                                lock (lockObject)
                                {
                                    if (oneTaskFinished)
                                    {
                                        _configTransport.TerminalReset(id);

                                        trvWires.Refresh();
                                    }
                                    else
                                    {
                                        oneTaskFinished = true;
                                    }
                                }
                            });
                        }

                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogClass.OnGetError(ex);
                }
            }
        }

        /// <summary>
        /// Runs action on the UI thread and waits for it: inline when already there, otherwise
        /// through Dispatcher.Invoke.
        /// </summary>
        public void DispatcherInvoke(Action action)
        {
            if (Dispatcher.Thread == Thread.CurrentThread)
            {
                action();
                return;
            }

            Dispatcher.Invoke(action);
        }

        public void DispatcherBeginInvoke(Action action)
        {
            // On the UI thread the action runs on the thread pool (a delegate's BeginInvoke
            // throws on .NET).
            if (Dispatcher.Thread == Thread.CurrentThread)
            {
                System.Threading.Tasks.Task.Run(action);

                return;
            }

            // Off the UI thread the action is queued and the caller does not wait.
            Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Refreshes a port tile view when its pane becomes active.
        /// </summary>
        private void MainRadDockingActivePaneChanged(object sender, ActivePangeChangedEventArgs e)
        {
            if (Equals(e.NewPane, dpWires))
            {
                trvWires.Refresh();
            }
            else if (Equals(e.NewPane, dpInputWires))
            {
                trvInputWires.Refresh();
            }
        }

        /// <summary>
        /// Compares each checked row with the first one: Type, then Version, then DeviceType must
        /// match, and the first mismatch returns false with a message for the user. Zero or one
        /// checked rows return true with an empty message. Example: two rows of the same type with
        /// versions "1.2" and "1.3" give the firmware mismatch message.
        /// </summary>
        public Boolean SelectedDeviceAndFirmwareIsSame(out String info)

        {
            var selectedDeviceType = String.Empty;
            var softVersion = String.Empty;
            var checkDeviceType = 0;
            info = String.Empty;
            var firstDevice = true;

            if ((ViewModel.DevicesInformation != null) && (ViewModel.DevicesInformation.Any()))
                foreach (var device in ViewModel.DevicesInformation)
                {
                    if ((device != null) && (device.IsChecked))
                    {
                        if (firstDevice)
                        {
                            selectedDeviceType = device.Type;
                            softVersion = device.Version;
                            firstDevice = false;
                            checkDeviceType = device.DeviceType;
                            continue;
                        }

                        if ((device.Type != selectedDeviceType))
                        {
                            info = "Выделены терминалы разных исполнений, выполнение операции невозможно.";

                            return false;
                        }

                        if ((device.Version != softVersion))
                        {
                            info = "Выделены терминалы с разной прошивкой, выполнение операции невозможно.";

                            return false;
                        }

                        if ((device.DeviceType != checkDeviceType))
                        {
                            info = "Выделены терминалы разного исполнения, выполнение операции невозможно.";

                            return false;
                        }
                    }
                }

            return true;
        }

        /// <summary>
        /// With an input language other than en-US, marks as handled every key except top-row
        /// digits, keypad digits and Backspace in a cell whose preference type is ASCII with value
        /// type System.String, so only those keys reach such a cell. With en-US nothing is blocked.
        /// </summary>
        private void RgvMainPreferences_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (System.Windows.Forms.InputLanguage.CurrentInputLanguage.Culture.Name != "en-US")
            {
                var last = false;

                // Key.D0–D9 and Key.NumPad0–NumPad9 are contiguous enum ranges, so the two range
                // checks cover all ten digits of each row.
                if ((e.Key < Key.D0) || (e.Key > Key.D9))
                {
                    if ((e.Key < Key.NumPad0) || (e.Key > Key.NumPad9))
                    {
                        if (e.Key != Key.Back)
                        {
                            last = true;
                        }
                    }
                }

                if (last)
                {
                    var rgv = sender as MainPreferencesTableView;
                    
                    if (rgv != null)
                    {
                        var beginInitedRow = ((rgv.CurrentCell as GridViewCell).DataContext as MainPreference);
                        
                        if (beginInitedRow != null && beginInitedRow.Type.IsAscii && beginInitedRow.Type.Type.FullName == "System.String")
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
