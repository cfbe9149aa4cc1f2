using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Media;
using System.Collections.Concurrent;
using System.Threading;
using System.Collections.ObjectModel;
using ScoutConfig.Common.Log.ViewModel;
using ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel;

using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600;
using Scout.MT600.Common;
using Scout.MT600.EventLog;
using Scout.MT600.EventLog.DebugData;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using Scout.MT600.ServerAdditionals;

using Telerik.Windows.Data;
using ScoutConfig.Main.Windows;
using ScoutConfig.Windows;
using ScoutConfig.Terminal;
using ScoutConfig.Common;
using ScoutConfig.Common.Log;
using ScoutConfig.SharedClasses;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Informator;
using ScoutConfig.Transport.Transport;
using WireCapabilities = Scout.MT600.Configuration.WireCapabilities;
using Scout.MT600.Configuration;

namespace ScoutConfig.ConnectClasses
{
    /// <summary>
    /// Used through its single Instance; the WCF service-behaviour attribute it carried (one
    /// instance per session) is server-side and not in .NET's WCF client packages.
    /// </summary>
    public class ConfigurationClientService : IConfigurationClientService
    {
        private MainWindow _mainWindow;
        private MainWindowModel _mainViewModel;

        /// <summary>
        /// Setting the window also caches its view model. The callbacks below dereference both
        /// without a null check, so this must be set before the first callback arrives.
        /// </summary>
        public MainWindow MainWindowInstance
        {
            get { return _mainWindow; }
            set 
            { 
                _mainWindow = value;
                _mainViewModel = value?.ViewModel;
            }
        }

        public event Scout.MT600.Common.ErrorLog.ErrorDelegate OnError;

        /// <summary>
        /// Lazy&lt;T&gt; is thread-safe by default, so only one instance is ever created.
        /// </summary>
        public static ConfigurationClientService Instance => InstanceFactory.Value;

        private readonly object _syncObject = new object();

        private static Lazy<ConfigurationClientService> InstanceFactory { get; set; }

        static ConfigurationClientService()
        {
            InstanceFactory = new Lazy<ConfigurationClientService>(() => new ConfigurationClientService());
        }

        private ConfigurationClientService()
        { }

        /// <summary>
        /// This holds the callbacks waiting for each task to finish. It is filled by
        /// EnqueueOnTaskFinished and drained in TaskStateChanged.
        /// </summary>
        private readonly ConcurrentDictionary<ConfigurationTasksSignature, ConcurrentQueue<Action>> _tasksOnFinishedQueues
            = new ConcurrentDictionary<ConfigurationTasksSignature, ConcurrentQueue<Action>>();

        public void TaskStateChanged(ConfigurationTaskState state, ConfigurationTasksSignature configurationTask)
        {
            // The collection is checked outside the UI thread; only the lookup and the updates run
            // inside DispatcherInvoke.
            if (_mainViewModel.TerminalTasks == null)
                return;

            _mainWindow.DispatcherInvoke(() =>
            {
                try
                {
                    // The match is on type, creation date and unique id. An unknown task is
                    // ignored.
                    var task = _mainViewModel.TerminalTasks.ToArray().FirstOrDefault(tsk =>
                        tsk.TaskSignature.ConfigurationTasksType == configurationTask.ConfigurationTasksType
                        && tsk.TaskSignature.CreateDate == configurationTask.CreateDate
                        && tsk.TaskSignature.UniqueID.Equals(configurationTask.UniqueID));

                    if (task == null)
                        return;

                    bool isRebindTasks = false;

                    // The first state object is kept by reference. Later states are copied field
                    // by field into that same instance, so bindings on it see the new values
                    // without the object being swapped.
                    if (task.Task.State == null)
                        task.Task.State = state;
                    else
                    {
                        // The grid is rebound only when ConfigurationState changes. Retry count,
                        // frame number and progress update in place.
                        if (task.Task.State.ConfigurationState != state.ConfigurationState)
                            isRebindTasks = true;
                        
                        task.Task.State.ConfigurationState = state.ConfigurationState;
                        task.Task.State.TryCount = state.TryCount;
                        task.Task.State.LastFrameNumber = state.LastFrameNumber;
                        task.Task.State.ProcessState = state.ProcessState;
                    }

                    var isConnectionStateChanged = _mainWindow.CurrentDevice != null
                        && _mainWindow.CurrentDevice.SerialId == task.TaskSignature.UniqueID.SerialId;

                    // Progress is shown in Server form or when the task belongs to the device
                    // currently shown.
                    if (_mainWindow.FormType == MainWindowFormType.Server || isConnectionStateChanged)
                    {
                        _mainViewModel.Status = task.ToString();
                        _mainViewModel.MainStatusProgressBarVisibility = Visibility.Visible;
                        _mainViewModel.MainStatusProgressBarValue = task.Task.State.ProcessState;
                    }

                    if (_mainWindow.tasksView.rgvTasks.GroupDescriptors != null && isRebindTasks)
                        _mainWindow.tasksView.rgvTasks.Rebind();

                    // The lookup key carries only type, creation date and unique id. An action
                    // therefore runs only if the signature given to EnqueueOnTaskFinished compares
                    // equal on these fields.
                    var configurationTasksSignature = new ConfigurationTasksSignature()
                    {
                        ConfigurationTasksType = task.TaskSignature.ConfigurationTasksType,
                        CreateDate = task.TaskSignature.CreateDate,
                        UniqueID = task.TaskSignature.UniqueID
                    };

                    switch (task.Task.State.ConfigurationState)
                    {
                        case ConfigurationState.Finished:
                            {
                                ConcurrentQueue<Action> finishedQueue;
                                // Actions are dequeued as they run, so each runs at most once; the
                                // queue entry stays in the dictionary, empty, and is reused if
                                // more actions are enqueued for the same signature.
                                if (_tasksOnFinishedQueues.TryGetValue(configurationTasksSignature, out finishedQueue) && finishedQueue != null)
                                    while (finishedQueue.Count > 0)
                                    {
                                        Action nextAction;
                                        if (finishedQueue.TryDequeue(out nextAction) && nextAction != null)
                                            try
                                            {
                                                // A failing action is reported and the remaining
                                                // actions in the queue still run.
                                                nextAction();
                                            }
                                            catch (Exception e)
                                            {
                                                GetError(e);
                                            }
                                    }
                                break;
                            }
                        case ConfigurationState.Aborted:
                            break;
                    }
                }
                catch (Exception e)
                {
                    GetError(e);
                }
            });
        }

        /// <summary>
        /// Only the first matching task is updated, because of the break.
        /// </summary>
        public void TaskCommentChanged(string comment, ConfigurationTasksSignature configurationTask)
        {
            if (_mainViewModel.TerminalTasks == null)
                return;

            _mainWindow.DispatcherInvoke(() =>
            {
                try
                {
                    foreach(var tsk in _mainViewModel.TerminalTasks.ToArray().Where(tsk => tsk.TaskSignature.ConfigurationTasksType == configurationTask.ConfigurationTasksType
                        && tsk.TaskSignature.CreateDate == configurationTask.CreateDate
                        && tsk.TaskSignature.UniqueID.Equals(configurationTask.UniqueID)))
                    {
                        tsk.Task.Comment = comment;
                        break;
                    }
                }
                catch (Exception e)
                {
                    GetError(e);
                }
            });
        }

        /// <summary>
        /// A signature that already exists is ignored. A new task starts as Wait with zero progress
        /// and zero tries.
        /// </summary>
        public void ConfigurationTaskCreated(ConfigurationTasksSignature taskSignature)
        {
            if (_mainViewModel.TerminalTasks == null)
                return;
            try
            {
                _mainWindow.DispatcherInvoke(() =>
                {
                    var isContains = _mainViewModel.TerminalTasks.ToArray().Any(tsk => tsk.TaskSignature.Equal(taskSignature));

                    if (isContains)
                        return;
                    var newTsk = new TaskInformation(taskSignature, new ConfigurationTask()
                    {
                        State =
                        new ConfigurationTaskState()
                        {
                            LastFrameNumber = 0,
                            ProcessState = 0,
                            TryCount = 0,
                            ConfigurationState = ConfigurationState.Waiting
                        }
                    });
                    _mainViewModel.TerminalTasks.Add(newTsk);

                    if (_mainWindow.FormType == MainWindowFormType.Server || (_mainWindow.CurrentDevice != null && _mainWindow.CurrentDevice.SerialId == taskSignature.UniqueID.SerialId))
                    {
                        _mainViewModel.Status = newTsk.ToString();
                        _mainViewModel.MainStatusProgressBarVisibility = Visibility.Visible;
                        _mainViewModel.MainStatusProgressBarValue = newTsk.Task.State.ProcessState;
                    }

                    // Rebinding is needed only while grouping is active.
                    if (_mainWindow.tasksView.rgvTasks.GroupDescriptors != null && _mainWindow.tasksView.rgvTasks.GroupDescriptors.Count != 0)
                        _mainWindow.tasksView.rgvTasks.Rebind();
                });
            }
            catch (Exception e)
            {
                GetError(e);
            }
        }

        /// <summary>
        /// The task stays in the list; it is only marked Removed.
        /// </summary>
        public void ConfigurationTaskRemoved(ConfigurationTasksSignature configurationTask)
        {
            if (_mainViewModel.TerminalTasks == null)
                return;

            try
            {
                _mainWindow.DispatcherInvoke(() =>
                {
                    var task = _mainViewModel.TerminalTasks.ToArray()
                        .FirstOrDefault(tsk => tsk.TaskSignature.Equal(configurationTask));
                    if (task == null)
                        return;

                    task.Task.State.ConfigurationState = ConfigurationState.Aborted;

                    if (_mainViewModel.DevicesInformation != null)
                    {
                        DeviceInformation findDevice = _mainViewModel.DevicesInformation.FindParentDeviceById(task.TaskSignature.UniqueID);
                        // This reads as Server form OR (the device was found AND it passes the
                        // current grid filter, or no filter is set).
                        if (_mainWindow.FormType == MainWindowFormType.Server || findDevice != null && (_mainWindow.rgvTerminals.Items.Filter == null || _mainWindow.rgvTerminals.Items.Filter(findDevice)))
                        {
                            _mainViewModel.Status = task.ToString();
                            _mainViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
                        }
                    }

                    if (_mainWindow.tasksView.rgvTasks.GroupDescriptors != null && _mainWindow.tasksView.rgvTasks.GroupDescriptors.Count != 0)
                        _mainWindow.tasksView.rgvTasks.Rebind();
                });
            }
            catch (Exception e)
            {
                GetError(e);
            }
        }

        /// <summary>
        /// This runs on the calling thread, not through the dispatcher. An unknown serial id is
        /// ignored.
        /// </summary>
        public void DeviceDisconnected(UniqueTerminalId terminalId)
        {
            try
            {
                if (_mainViewModel.DevicesInformation == null)
                    return;
                DeviceInformation deviceInformation = _mainViewModel.DevicesInformation.FindBySerialId(terminalId.SerialId);
                if (deviceInformation == null)
                    return;

                // Both the terminal row and its node with net number 8 are switched, so they show
                // the same state.
                deviceInformation.WorkMode = VirtualWorkMode.WaitingConnection;
                DeviceInformation fdevice = deviceInformation.FindNodeByNetNumber(8);
                if (fdevice != null)
                    fdevice.WorkMode = VirtualWorkMode.WaitingConnection;
                deviceInformation.LastCheckedDateTime = DateTime.Now;

                if (_mainWindow.CurrentDevice != null && _mainWindow.CurrentDevice.SerialId == terminalId.SerialId)
                {
                    if (_mainWindow.DataLogItemsSource != null)
                        _mainWindow.DataLogItemsSource.Add(new DataLogItem(Main.Properties.Resources.ConfigurationClientService_DeviceDisconnect, LogTypes.DeviceDisconnect));
                }
            }
            catch (Exception e)
            {
                GetError(e);
            }
        }

        public void DeviceConnected(UniqueTerminalId terminalId)
        {
            try
            {
                if (_mainViewModel.DevicesInformation == null)
                    return;
                DeviceInformation deviceInformation = _mainViewModel.DevicesInformation.FindBySerialId(terminalId.SerialId);
                if (deviceInformation != null)
                {
                    deviceInformation.WorkMode = VirtualWorkMode.Connected;
                    DeviceInformation fdeviceInformation = deviceInformation.FindNodeByNetNumber(8);
                    if (fdeviceInformation != null)
                        fdeviceInformation.WorkMode = VirtualWorkMode.Connected;

                    // The net number is taken from the connection id.
                    deviceInformation.NetNumber = terminalId.NetNumber;
                    deviceInformation.LastCheckedDateTime = DateTime.Now;
                    deviceInformation.LastConnectionDateTime = DateTime.Now;

                    if (_mainWindow.CurrentDevice != null && _mainWindow.CurrentDevice.SerialId == terminalId.SerialId)
                    {
                        if (_mainWindow.DataLogItemsSource != null)
                            _mainWindow.DataLogItemsSource.Add(new DataLogItem(Main.Properties.Resources.ConfigurationClientService_DeviceConnect, LogTypes.DeviceConnect));
                    }
                }
            }
            catch (Exception e)
            {
                GetError(e);
            }
        }

        private void FillNode(Node node, DeviceInformation curDeviceInformation)
        {
            try
            {
                // A hardware version of 0 is looked up as 1. If no capability is found, or there
                // is no parent device, the node is ignored without a report.
                DeviceCapability capability = CapabilityDevicesList.Instance?
                    .GetDevice(node.DeviceType, node.FirmwareVersion, (node.HardwareVersion == 0 ? (byte) 1 : node.HardwareVersion));
                if (capability == null || curDeviceInformation == null)
                    return;
                string type = curDeviceInformation.Type;
                string version = curDeviceInformation.Version;
                string firmwareVersion = curDeviceInformation.FirmwareVersion;
                string hardwareVersion = curDeviceInformation.HardwareVersion;

                ProtocolCode protocolСode = curDeviceInformation.ProtocolCode;

                ScoutDevice device = curDeviceInformation.Nodes.Where(curdevice => curdevice.NetNumber == node.NetNumber)
                    .FirstOrDefault();

                // An empty node serial id falls back to the parent terminal's serial id.
                string serialId = String.IsNullOrEmpty(node.SerialId) ? curDeviceInformation.SerialId : node.SerialId;
                if (device == null)
                {
                    device = new ScoutDevice(capability, serialId, node.NetNumber);
                    device.WorkMode = curDeviceInformation.WorkMode;
                }

                // In Server form a node whose capability differs is rebuilt from the new
                // capability. Elsewhere the existing node keeps its old capability.
                if (device.Capability != capability && _mainWindow.FormType == MainWindowFormType.Server)
                {
                    device = new ScoutDevice(capability, serialId, node.NetNumber)
                    {
                        WorkMode = curDeviceInformation.WorkMode
                    };
                }

                device.Parent = curDeviceInformation;

                // The protocol code is copied only to the node with net number 8, and an Unknown
                // code never overwrites it.
                if (device.NetNumber == 8 && protocolСode != ProtocolCode.Unknown)
                    device.ProtocolCode = protocolСode;
                if (!String.IsNullOrEmpty(node.SerialId))
                    device.SerialId = node.SerialId;

                device.SignatureSettings = new SignatureSection()
                {
                    BootloaderVersion = node.BootloaderVersion,
                    BuildNum = node.BuildNumber,
                    DeviceType = node.DeviceType,
                    FirmwareVersion = node.FirmwareVersion,
                    HardwareVersion = node.HardwareVersion
                };
                device.DeviceType = node.DeviceType;

                var isConfigurationSupported = curDeviceInformation.CanConfig;

                if (node.Settings != null && node.Settings.Length > 0)
                {
                    // Preferences are assigned even when parsing reports an exception. The error
                    // is reported and processing continues.
                    device.MainPreferences = DeviceSettings.ReadMainPreferences(node.Settings, device.Capability, out Exception exception);
                    if (exception != null)
                        GetError(exception);

                    if (node.NetNumber == 8)
                    {
                        foreach (MainPreference mainPrefericy in device.MainPreferences)
                        {
                            if (mainPrefericy.Tip == "Используемый скрипт")
                                curDeviceInformation.VScript = mainPrefericy.Value.ToString();
                        }
                    }

                    // Configuration is marked as supported when the node carries settings or wire
                    // settings. Otherwise the parent's CanConfig value is used.
                    isConfigurationSupported = true;
                }
                
                if (_mainWindow.FormType != MainWindowFormType.Server)
                {
                    type = device.Tip;
                    version = $@"{device.SignatureSettings.HardwareVersion}.{device.SignatureSettings.BootloaderVersion}.{device.SignatureSettings.FirmwareVersion}.{device.SignatureSettings.BuildNum}";
                    firmwareVersion = device.SignatureSettings.FirmwareVersion.ToString();
                    hardwareVersion = device.SignatureSettings.HardwareVersion.ToString();
                }

                if (node.WireSettings != null && node.WireSettings.Length > 0)
                {
                    if (device.Wires != null)
                    {
                        // Sensor values are cleared on the UI thread before the new wire
                        // parameters are applied there, so old readings never mix with the new
                        // layout.
                        _mainWindow.DispatcherInvoke(() =>
                        {
                            foreach (var t in device.Wires)
                            {
                                t.SensorValues.Clear();
                            }
                        });
                    }

                    try
                    {
                        var wires = DeviceSettings.ReadDeviceWireParameters(node.WireSettings, device.Capability, out Exception exception);
                        if (exception != null)
                            GetError(new Exception($"{curDeviceInformation.SerialId} {exception}"));
                        _mainWindow.DispatcherInvoke(() => device.FillWiresValues(wires));
                    }
                    catch (Exception ex)
                    {
                        GetError(new Exception($"{curDeviceInformation.SerialId} {ex.Message}"));
                    }

                    isConfigurationSupported = true;
                }
                else if (capability.IsFixed && device.Wires != null)
                {
                    _mainWindow.DispatcherInvoke(() =>
                    {
                        foreach (WireValues wireValuese in device.Wires)
                        {
                            wireValuese.SensorValues.Clear();
                        }
                    });
                    foreach (var wireValuese in device.Wires)
                    {
                        var protocol = wireValuese.SupportedProtocols
                            .FirstOrDefault();
                        if (protocol != null)
                            wireValuese.ProtocolCapability = protocol;
                    }
                }
                // The node is added only when no node with this net number exists yet. The add
                // runs on the UI thread because Nodes is bound to the view.
                if (!curDeviceInformation.Nodes.Exists(x => x.NetNumber == device.NetNumber))
                    _mainWindow.DispatcherInvoke(() => curDeviceInformation.Nodes.Add(device));
                try
                {
                    // The calibration table is read only for firmware above 4, or firmware 4 with
                    // build 11 or later. For example, 4.10 is skipped, while 4.11 and 5.0 are
                    // read.
                    if (device.SignatureSettings.FirmwareVersion > 4
                        || (device.SignatureSettings.FirmwareVersion == 4 && device.SignatureSettings.BuildNum >= 11))
                    {
                        device.ReadCalibrationTable(node.CalibrationTable);
                    }
                }
                catch
                {
                    GetError(new Exception(string.Format("Не удалось прочитать таблицу калибровки в устройстве: {0}", curDeviceInformation.SerialId)));
                }
                device.ConnectionSpan = 0;
                if (device.MainPreferences != null)
                {
                    MainPreference par = device.MainPreferences.Find(x => x.Type.Name == "ConnectSpan");
                    if (par?.Value != null)
                    {
                        // ConnectionSpan was reset to 0 above, so a missing preference, a
                        // non-numeric value or one outside the ushort range leaves 0. For example,
                        // "70000" gives 0.
                        device.ConnectionSpan = ushort.TryParse(par.Value.ToString(), out var val) ? val : (ushort)0;
                    }
                }
                device.LastCheckedDateTime = DateTime.Now;
                device.CanConfig = isConfigurationSupported;
                device.Type = type;
                device.Version = version;
                device.FirmwareVersion = firmwareVersion;
                device.HardwareVersion = hardwareVersion;
                device.CanChangeMainPreferences = curDeviceInformation.CanChangeMainPreferences;

                if (node.NetNumber == 8)
                {
                    curDeviceInformation.Type = type;
                    curDeviceInformation.Version = version;
                    curDeviceInformation.FirmwareVersion = firmwareVersion;
                    curDeviceInformation.HardwareVersion = hardwareVersion;
                }

                if (_mainWindow.ConfigTransport is ScoutAppServerConnect)
                {
                    _mainWindow.DispatcherInvoke(() =>
                    {
                        // The rebind is done only for the selected terminal, and the selection and
                        // scroll position are restored afterwards because the rebind would
                        // otherwise lose them.
                        if (_mainWindow.rgvTerminals.SelectedItem != curDeviceInformation)
                            return;
                        _mainWindow.rgvTerminals.Rebind();
                        _mainWindow.rgvTerminals.SelectedItem = curDeviceInformation;
                        _mainWindow.rgvTerminals.ScrollIntoView(curDeviceInformation);
                    });
                }

                // In Server form the first node filled while nothing is selected becomes the
                // current device.
                if (_mainWindow.FormType == MainWindowFormType.Server && _mainWindow.CurrentDevice == null)
                {
                    _mainWindow.DispatcherInvoke(() => _mainWindow.CurrentDevice = device);
                }
            }
            catch (Exception e)
            {
                GetError(e);
            }
        }

        /// <summary>
        /// A serial id that is not found passes null, and FillNode then returns without changes. In
        /// Server form the rebind is queued asynchronously.
        /// </summary>
        public void GetNodeConfig(UniqueTerminalId terminalId, Node node)
        {
            DeviceInformation deviceInformation = _mainViewModel.DevicesInformation.FindBySerialId(terminalId.SerialId);
            FillNode(node, deviceInformation);

            if (_mainWindow.FormType == MainWindowFormType.Server)
                _mainWindow.rgvTerminals.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _mainWindow.rgvTerminals.Rebind();
                    }));
        }

        /// <summary>
        /// The device is looked up by id; in Server form it falls back to a lookup by net number.
        /// </summary>
        public void WorkModeChanged(UniqueTerminalId terminalId, byte workMode)
        {
            if (_mainViewModel.DevicesInformation == null)
                return;
            try
            {
                _mainWindow.DispatcherInvoke(() =>
                {

                    var device = _mainViewModel.DevicesInformation.FindById(terminalId) as ScoutDevice;
                    if (device == null && _mainWindow.FormType == MainWindowFormType.Server)
                        device = _mainViewModel.DevicesInformation.FindByNetNumber(terminalId.NetNumber) as ScoutDevice;
                    if (device == null)
                        return;
                    var curvmode = (VirtualWorkMode) workMode;
                    // Mode 0 is stored as WaitingConnection. The button update below still
                    // receives the raw value.
                    device.WorkMode = (int) curvmode == 0 ? VirtualWorkMode.WaitingConnection : curvmode;
                    device.LastCheckedDateTime = DateTime.Now;
                    if (_mainWindow.CurrentDevice != null && _mainWindow.CurrentDevice.Identificator.Equals(terminalId))
                    {
                        _mainWindow.UpdateButtonChangeWorkModes((VirtualWorkMode)workMode);
                    }
                });
            }
            catch (Exception e)
            {
                GetError(e);
            }
        }

        /// <summary>
        /// This merges the server's terminal list into the device list: existing rows are updated,
        /// new rows are collected and added at the end on the UI thread.
        /// </summary>
        private void FillTerminalList(GetTerminalListEventArgs e)
        {
            ConfigurationTerminalInfo[] terminals = e.Terminals;
            bool isConfiguration = true;
            // isConfiguration stays true only when every terminal's Firm is exactly string.Empty;
            // a null Firm counts as set. It is also true for an empty or null list.
            foreach (var terminal in terminals ?? new ConfigurationTerminalInfo[0])
            {
                if(terminal.Firm != string.Empty)
                {
                    isConfiguration = false;
                    break;
                }
            }
            // The last received array is stored even when it is null, before the null return
            // below.
            _mainViewModel.TerminalsWeGetLastTime = terminals;

            if (terminals == null)
                return;

            if (isConfiguration)
                _mainViewModel.Status = "Заполнение конфигураций терминалов";
            _mainViewModel.MainStatusProgressBarVisibility = Visibility.Visible;
            _mainViewModel.MainStatusProgressBarValue = 0;

            var historyDays = _mainViewModel.AppPreferences.HistoryDays;

            var newDeviceInformations = new List<DeviceInformation>();
            for (int terminalIndex = 0; terminalIndex < terminals.Length; terminalIndex++)
            {
                List<TaskInformation> tasks = new List<TaskInformation>();
                
                // The loop index is copied so that each queued UI callback sees its own value.
                int currentIndex = terminalIndex;
                var terminal = terminals[terminalIndex];
                if (terminal.TerminalConfigurationRequests != null)
                {
                    // A HistoryDays value of 0 loads all tasks. Otherwise tasks are loaded from
                    // midnight HistoryDays days back; for example, 3 on the 10th keeps tasks
                    // created from the 7th onwards.
                    if (historyDays == 0)
                        tasks.AddRange(terminal.TerminalConfigurationRequests
                            .Select(conf => new TaskInformation(conf.Key, conf.Value)).ToList());
                    else
                    {
                        DateTime startDate = DateTime.Now.Date.AddDays(-1 * historyDays);
                        tasks.AddRange(terminal.TerminalConfigurationRequests.Where(conf => conf.Key.CreateDate >= startDate)
                            .Select(conf => new TaskInformation(conf.Key, conf.Value)).ToList());
                    }
                }

                bool isNewDevice = false;
                var deviceInformation = _mainViewModel.DevicesInformation.FindBySerialId(terminal.SerialId);
                if (deviceInformation == null)
                {
                    isNewDevice = true;
                    deviceInformation = new DeviceInformation()
                    {
                        CanConfig = false,
                        Firm = terminal.Firm,
                        IsChecked = false,
                        LastDateTime = terminal.LastData != null ? terminal.LastData.DateTime.ToLocalTime() : DateTime.MinValue,
                        LastConnectionDateTime = terminal.LastDateTime.ToLocalTime(),
                        NetNumber = 8,
                        SerialId = terminal.SerialId,
                        TerminalGroup = terminal.TerminalGroup,
                        Type = terminal.ProtocolName,
                        Version = "",
                        HardwareVersion = "",
                        FirmwareVersion = "",
                        ConnectionSpan = 0,
                        GosNumber = terminal.GosNumber,
                        SimNumber = terminal.SimNumber,
                        ProtocolCode = (ProtocolCode)terminal.ProtocolCode,
                        WorkMode = (VirtualWorkMode)(terminal.IsConnected ? terminal.WorkMode : 0),
                        CanChangeMainPreferences = terminal.CanChangeMainPreferences,
                        VScript = "",
                    };

                    if (terminal is ConfigurationTerminalInfoExternal)
                        deviceInformation.FirmwareVersion =
                            ((ConfigurationTerminalInfoExternal)terminal).FirmwareVersion;
                }
                else
                {
                    deviceInformation.TerminalGroup = terminal.TerminalGroup;
                    if (terminal.ProtocolCode != (sbyte)ProtocolCode.Unknown)
                        deviceInformation.ProtocolCode = (ProtocolCode)terminal.ProtocolCode;
                    // Text fields are filled only while they are still string.Empty, so values
                    // already set locally are never overwritten by the server.
                    if (deviceInformation.Firm == string.Empty && terminal.Firm != string.Empty)
                        deviceInformation.Firm = terminal.Firm;
                    if (deviceInformation.SimNumber == string.Empty && terminal.SimNumber != string.Empty)
                        deviceInformation.SimNumber = terminal.SimNumber;
                    if (deviceInformation.GosNumber == string.Empty && terminal.GosNumber != string.Empty)
                        deviceInformation.GosNumber = terminal.GosNumber;
                    if (deviceInformation.Type == string.Empty && terminal.ProtocolName != string.Empty)
                        deviceInformation.Type = terminal.ProtocolName;

                    if (terminal.LastData != null)
                        deviceInformation.LastDateTime = terminal.LastData.DateTime.ToLocalTime();
                    // The last connection time only moves forward.
                    if (deviceInformation.LastConnectionDateTime < terminal.LastDateTime.ToLocalTime())
                        deviceInformation.LastConnectionDateTime = terminal.LastDateTime.ToLocalTime();
                    deviceInformation.NetNumber = 8;
                    // A terminal that is not connected gets work mode 0, whatever mode it reports.
                    deviceInformation.WorkMode = (VirtualWorkMode)(terminal.IsConnected ? terminal.WorkMode : 0);

                    deviceInformation.CanChangeMainPreferences = terminal.CanChangeMainPreferences;
                }

                if (terminal.Configuration != null)
                {
                    TerminalServerConfiguration terminalServerConfiguration = null;
                    try
                    {
                        terminalServerConfiguration =
                            TerminalServerConfiguration.ReadFromByteArray(terminal.Configuration);
                    }
                    catch (Exception ex)
                    {
                        Scout.MT600.Common.ErrorLog.ErrorLogClass.WriteErrorLog(ex);
                    }

                    if (terminalServerConfiguration != null)
                    {
                        foreach (Node node in terminalServerConfiguration.Nodes)
                            FillNode(node, deviceInformation);
                    }
                }

                if (isNewDevice)
                    newDeviceInformations.Add(deviceInformation);

                if (tasks.Count != 0)
                {
                    _mainWindow.DispatcherInvoke(() =>
                    {
                        _mainViewModel.MainStatusProgressBarValue = (double)currentIndex / terminals.Length;
                        if(!isConfiguration)
                            _mainViewModel.Status = $"Заполнение задач терминалов {currentIndex} / {terminals.Length}";
                        foreach (var task in tasks)
                        {
                            _mainViewModel.TerminalTasks.Add(task);
                        }
                    });
                }
            }

            _mainWindow.DispatcherInvoke(() =>
            {
                if(newDeviceInformations.Count > 0)
                {
                    // An empty list is replaced as a whole rather than filled item by item.
                    if (_mainViewModel.DevicesInformation.Count == 0)
                        _mainViewModel.DevicesInformation = new DeviceInformationList(newDeviceInformations);
                    else
                    {
                        for (int i = 0; i < newDeviceInformations.Count; i++)
                        {
                            var deviceInformation = newDeviceInformations[i];
                            // Progress is measured against all terminals, not just the new ones.
                            // For example, 5 new terminals out of 20 stop at 4/20 = 0.2.
                            _mainViewModel.MainStatusProgressBarValue = (double)i / terminals.Length;
                            if(!isConfiguration)
                                _mainViewModel.Status = $"Заполнение списка терминалов {i} / {terminals.Length}";
                            _mainViewModel.DevicesInformation.Add(deviceInformation);
                        }
                    }
                }

                _mainWindow.rgvTerminals.ItemsSource = _mainViewModel.DevicesInformation;

                if (_mainWindow.rgvTerminals.GroupDescriptors != null && _mainWindow.rgvTerminals.GroupDescriptors.Count != 0)
                    _mainWindow.rgvTerminals.Rebind();
            });
            
            // These resets run on the calling thread after the UI work has been queued.
            _mainViewModel.Status = "";
            _mainViewModel.MainStatusProgressBarValue = 1;
            _mainViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
        }

        public void GetTerminalList(object sender, GetTerminalListEventArgs e)
        {
            try
            {
                FillTerminalList(e);
            }
            catch (Exception ex)
            {
                GetError(ex);
            }
        }

        public void GetLogString(string logString, LogTypes logType)
        {
            if (_mainWindow.DataLogItemsSource == null)
                return;
            _mainWindow.DataLogItemsSource.Add(new DataLogItem(logString, logType));
        }

        /// <summary>
        /// When OnError has a subscriber, it replaces the file log and is not added to it.
        /// </summary>
        private void GetError(Exception ex)
        {
            if (OnError != null)
                OnError(ex);
            else
                Scout.MT600.Common.ErrorLog.ErrorLogClass.WriteErrorLog(ex);
        }

        /// <summary>
        /// The lock keeps concurrent callbacks from interleaving writes to the log file.
        /// </summary>
        public void AddedDataPacks(UniqueTerminalId terminalId, List<BasePack> packs)
        {
            if (packs == null)
                return;
            try
            {
                lock (_syncObject)
                {
                    BinaryWriter logWriter = null;
                    FileStream fstr = null;
                    if (_mainWindow.IsWriteLogStarted)
                    {
                        if (!File.Exists("TerminalLog.bin"))
                            File.Create("TerminalLog.bin").Dispose();

                        Thread.Sleep(100);
                        // The file is opened in append mode, so each call adds to what earlier
                        // sessions recorded.
                        fstr = File.Open("TerminalLog.bin", FileMode.Append, FileAccess.Write);
                        Thread.Sleep(100);

                        logWriter = new BinaryWriter(fstr);
                    }
                    var portdataPacks = new List<DataPack>();
                    foreach (var pack in packs)
                    {
                        if (fstr != null)
                        {

                            byte[] packBytes = pack.ToByteArray();
                            // BinaryWriter.Write(byte[]) writes raw bytes with no length prefix,
                            // so the file is a plain concatenation of packs.
                            logWriter.Write(packBytes);
                        }

                        if (_mainWindow.DataLogItemsSource != null)
                        {
                            List<DataLogItem> dataLogItems = new List<DataLogItem>();
                            dataLogItems.DataLogPartAndAddToBuilder(pack);
                            _mainWindow.DataLogItemsSource.Enqueue(dataLogItems);
                        }

                        // The chain takes the first matching type, so a type derived from DataPack
                        // must stay above the DataPack branch.
                        if (pack is EventsLog1Pack)
                        {
                            GetEventsLogPack(terminalId, (EventsLog1Pack)pack);
                        }
                        else if (pack is DebugDataPack)
                        {
                            GetEventDataPack(terminalId, (DebugDataPack)pack);
                        }
                        else if (pack is DebugData1Pack)
                        {
                            GetDebugData1Pack(terminalId, (DebugData1Pack)pack);
                        }
                        else if (pack is DebugInfoPack)
                        {
                            GetDebugInfoPack(terminalId, (DebugInfoPack)pack);
                        }
                        else if (pack is AnswerPack)
                        {
                            GetAnswerPack(terminalId, (AnswerPack)pack);
                        }
                        else if (pack is CalibrationTablePack)
                        {
                            GetCalibrationTablePack(terminalId, (CalibrationTablePack)pack);
                        }
                        else if (pack is FileTransferPack)
                        {
                            GetFileTransferPack(terminalId, (FileTransferPack)pack);
                        }
                        else if (pack is MultiPack)
                        {
                            MultiPack multiPack = pack as MultiPack;
                            // Packs with net number 9 are kept out of wire data.
                            portdataPacks.AddRange(multiPack.Where(dataPack => dataPack.NetNumber != 9));
                        }
                        else if (pack is DataPack)
                        {
                            DataPack dataPack = pack as DataPack;
                            if (pack.LocalSender.HasValue)
                                if (pack.LocalSender.Value == 9)
                                    continue;
                            portdataPacks.Add(dataPack);
                        }
                    }

                    AddDataPacksToWire(terminalId, portdataPacks);

                    // Closing the writer also closes the stream it wraps, so the later Close and
                    // Dispose calls find the stream already closed.
                    if (logWriter != null)
                        logWriter.Close();
                    Thread.Sleep(100);
                    if (fstr != null)
                    {
                        fstr.Close();
                        fstr.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                GetError(e);
            }
        }

        /// <summary>
        /// All packs are formatted into one list and queued as a single batch.
        /// </summary>
        public void AddedNetDataPacks(List<BasePack> packs)
        {
            if (packs == null || _mainWindow.NetDataLogItemsSource == null)
                return;
            try
            {
                List<DataLogItem> allDataLogItems = new List<DataLogItem>();
                foreach (var pack in packs)
                {
                    allDataLogItems.DataLogPartAndAddToBuilder(pack);
                }
                _mainWindow.NetDataLogItemsSource.Enqueue(allDataLogItems);

            }
            catch (Exception e)
            {
                GetError(e);
            }
        }

        private void AddDataPacksToWire(UniqueTerminalId terminalId, List<DataPack> portdataPacks)
        {
            if (_mainViewModel.DevicesInformation == null || _mainViewModel.DevicesInformation.Count == 0)
                return;
            _mainWindow.DispatcherInvoke(() =>
            {
                foreach (var dataPack in portdataPacks)
                {
                    // In Server form the device is found by the pack's net number; otherwise it is
                    // found by terminal id.
                    ScoutDevice device = _mainWindow.FormType == MainWindowFormType.Server ? 
                        _mainViewModel.DevicesInformation.FindByNetNumber(dataPack.NetNumber) as ScoutDevice
                      : _mainViewModel.DevicesInformation.FindById(terminalId) as ScoutDevice;
                    // A pack is dropped if its net number doesn't match or its port is beyond the
                    // device's wires.
                    if (device == null || device.NetNumber != dataPack.NetNumber || dataPack.NetPort >= device.Wires.Count)
                        continue;
                    // A sensor's collection is created when its first pack arrives.
                    if (!device.Wires[dataPack.NetPort].SensorValues.ContainsKey(dataPack.SensorNumber))
                        device.Wires[dataPack.NetPort].SensorValues.Add(dataPack.SensorNumber, new SensorValues());
                    device.Wires[dataPack.NetPort].SensorValues[dataPack.SensorNumber].AddDataPack(dataPack);
                }
            });
        }

        public void GetEventsLogPack(UniqueTerminalId terminalId, EventsLog1Pack pack)
        {
            if (pack.Dump == null || pack.Dump.Length == 0)
                return;
            _mainWindow.DispatcherInvoke(() =>
            {
                // Event descriptors already known for the terminal are not added again.
                if(!_mainWindow.TerminalEvents.ContainsKey(terminalId))
                    _mainWindow.TerminalEvents.Add(terminalId, new ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>());
                foreach (var eventInfoEx in EventInfo.ReadEvents(pack.Dump).Select(eventInfo => new EventInfoEx(eventInfo)).Where(eventInfoEx => !_mainWindow.TerminalEvents[terminalId].ContainsKey(eventInfoEx)))
                {
                    _mainWindow.TerminalEvents[terminalId].Add(eventInfoEx, new ObservableCollection<EventData>());
                }

                // The journal view is switched only when the pack is for the current device, but
                // it is rebound in every case.
                if (_mainWindow.CurrentDevice != null && _mainWindow.CurrentDevice.Identificator == terminalId)
                {
                    _mainWindow.eventLogView.ViewModel.Events = _mainWindow.TerminalEvents[terminalId];
                }
                _mainWindow.eventLogView.rgvEvents.Rebind();
            });
        }

        public void GetEventDataPack(UniqueTerminalId terminalId, DebugDataPack pack)
        {
            if (pack.Dump == null || pack.DumpSize == 0)
                return;
            List<EventData> eventsDatas = EventData.EventDataFromDump(pack.Dump, pack.Address);
            if (eventsDatas == null || eventsDatas.Count == 0)
                return;

            // Online events go to the live log, coloured by state, with their time converted to
            // local time before formatting.
            if (pack.IsOnlineData)
            {
                foreach (EventData eventData in eventsDatas)
                {
                    eventData.Time = eventData.Time.ToLocalTime();
                    string message = eventData.ToString();
                    switch (eventData.State)
                    {
                        case EventErrorState.Error:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Error));
                            break;
                        // These states and the Debug log type belong to another version of the event
                        // log; here every state but Error takes the default row.
#if OTHER_VERSION
                        case EventErrorState.Registered:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Debug, Colors.BlueViolet));
                            break;
                        case EventErrorState.Start:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Debug, Colors.Yellow));
                            break;
                        case EventErrorState.Technological:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Debug, Colors.SlateBlue));
                            break;
                        case EventErrorState.Unknown:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Debug, Colors.White));
                            break;
#else
                        default:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message));
                            break;
#endif
                    }
                }
            }
            else
            {
                _mainWindow.DispatcherInvoke(() =>
                {
                var terminalEvents = _mainWindow.TerminalEvents.ContainsKey(terminalId)
                    ? _mainWindow.TerminalEvents[terminalId]
                    : new ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>();
                foreach (var eventData in eventsDatas)
                {
                    var data = eventData;
                    // An event is attached to the descriptor whose range contains its address:
                    // start inclusive, end exclusive. With start 0x100 and end 0x200, 0x1FF
                    // matches but 0x200 does not. Events with no matching descriptor are dropped.
                    EventInfoEx pair =
                        terminalEvents.FirstOrDefault(
                            x => (x.Key.StartAddress <= data.LogAddress) && (x.Key.EndAddress > data.LogAddress)).Key;
                    eventData.ParentTerminalEvent = pair;
                    if (eventData.ParentTerminalEvent != null)
                    {
                        pair.IsHaveData = true;
                        if (terminalEvents[pair] == null)
                            terminalEvents[pair] = new ObservableCollection<EventData>();
                        terminalEvents[pair].Add(eventData);
                    }
                }
                
                // A terminal seen for the first time is registered with an empty dictionary, so
                // none of its events were attached above.
                if (!_mainWindow.TerminalEvents.ContainsKey(terminalId))
                    _mainWindow.TerminalEvents.Add(terminalId, terminalEvents);
                });
            }
        }

        public void GetDebugData1Pack(UniqueTerminalId terminalId, DebugData1Pack pack)
        {
            if (pack.IsOnline)
            {
                foreach (DebugMessage debugMessage in pack.DebugMessages)
                {
                    debugMessage.Date = debugMessage.Date.ToLocalTime();
                    string message = debugMessage.ToString();
                    switch (debugMessage.Type)
                    {
                        case EventErrorState.Error:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Error));
                            break;
                        // These states and the Debug log type belong to another version of the event
                        // log; here every state but Error takes the default row.
#if OTHER_VERSION
                        case EventErrorState.Registered:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Debug, Colors.BlueViolet));
                            break;
                        case EventErrorState.Start:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Debug, Colors.Yellow));
                            break;
                        case EventErrorState.Technological:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Debug, Colors.SlateBlue));
                            break;
                        case EventErrorState.Unknown:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Debug, Colors.White));
                            break;
#else
                        default:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message));
                            break;
#endif
                    }
                }
            }
            else
            {
                // An empty offline pack from the terminal marks the end of a debug data request;
                // the transport's own request (from address 9) is reported here too.
                if (pack.DebugMessages.Count == 0 && pack.LocalSender != 9)
                {
                    DebugDataViewModel.Instance.MainInfo = "Запрос данных завершен";
                    return;
                }
                foreach (DebugMessage debugMessage1 in pack.DebugMessages)
                {
                    DebugMessage message = debugMessage1;
                    _mainWindow.DispatcherInvoke(() =>
                    {
                        DebugDataViewModel.Instance.DebugMessages.Add(message);
                    });
                }
            }
        }

        public void GetDebugInfoPack(UniqueTerminalId terminalId, DebugInfoPack pack)
        {
            if (pack.IsOnline)
            {
                foreach (DebugMessage debugMessage in pack.DebugMessages)
                {
                    debugMessage.Date = debugMessage.Date.ToLocalTime();
                    string message = debugMessage.ToString();
                    switch (debugMessage.Type)
                    {
                        case EventErrorState.Error:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Error));
                            break;
                        // These states and the Debug log type belong to another version of the event
                        // log; here every state but Error takes the default row.
#if OTHER_VERSION
                        case EventErrorState.Registered:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Debug, Colors.BlueViolet));
                            break;
                        case EventErrorState.Start:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Debug, Colors.Yellow));
                            break;
                        case EventErrorState.Technological:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Debug, Colors.SlateBlue));
                            break;
                        case EventErrorState.Unknown:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message, LogTypes.Debug, Colors.White));
                            break;
#else
                        default:
                            _mainWindow.OnlineEventSource.Add(new DataLogItem(message));
                            break;
#endif
                    }
                }
            }
            else
            {
                foreach (DebugMessage debugMessage1 in pack.DebugMessages)
                {
                    DebugMessage message = debugMessage1;
                    _mainWindow.DispatcherInvoke(() =>
                    {
                        DebugDataViewModel.Instance.DebugMessages.Add(message);
                    });
                }
            }
        }

        public void GetAnswerPack(UniqueTerminalId terminalId, AnswerPack pack)
        {
            if (pack == null)
                return;

            // An answer with NoData (nothing more to send) ends the request only while a debug request is in progress.
            if (DebugDataViewModel.Instance.IsDebugInfoReceivingNow
                && pack.ErrCode == AnswerErrorCodes.NoData)
            {
                DebugDataViewModel.Instance.IsDebugInfoReceivingNow = false;
                DebugDataViewModel.Instance.MainInfo = "Запрос данных завершен";
            }
        }

        /// <summary>
        /// The calibration dump is applied to the device found by terminal id; unknown terminals
        /// are ignored.
        /// </summary>
        public void GetCalibrationTablePack(UniqueTerminalId terminalId, CalibrationTablePack pack)
        {
            ScoutDevice device = _mainViewModel.DevicesInformation.FindById(terminalId) as ScoutDevice;
            if (device == null)
                return;
            device.ReadCalibrationTable(pack.Dump);
        }

        /// <summary>
        /// File transfer data is passed to the device found by terminal id, along with its type and
        /// offset.
        /// </summary>
        public void GetFileTransferPack(UniqueTerminalId terminalId, FileTransferPack pack)
        {
            ScoutDevice device = _mainViewModel.DevicesInformation.FindById(terminalId) as ScoutDevice;
            if (device == null)
                return;
            device.GetFileTransferData(pack.FileType, pack.Offset, pack.Dump);
        }

        /// <summary>
        /// Actions run only when a later TaskStateChanged call reports Finished for this signature;
        /// an action enqueued after that report waits for the next Finished report. Null actions
        /// are ignored, and actions for one signature run in the order they were enqueued.
        /// </summary>
        public void EnqueueOnTaskFinished(ConfigurationTasksSignature tasksSignature,
            Action onTaskFinished)
        {
            if (onTaskFinished == null)
                return;

            _tasksOnFinishedQueues.AddOrUpdate(tasksSignature,
                new ConcurrentQueue<Action>(new[] { onTaskFinished }),
                (signature, existingQueue) =>
                {
                    if (existingQueue == null)
                        return new ConcurrentQueue<Action>(new[] { onTaskFinished });

                    existingQueue.Enqueue(onTaskFinished);
                    return existingQueue;
                });
        }
    }
}
