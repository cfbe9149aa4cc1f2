/*
 * Receives callbacks from the configuration server and pushes their data into the main window, its
 * view model and its grids. Task callbacks find tasks by signature, update their state, comment or
 * presence, and on a Finished state run the actions queued through EnqueueOnTaskFinished.
 * Terminal-list and node-config callbacks create or update device entries, parsing settings, wires
 * and calibration tables from each node. AddedDataPacks sorts each batch of packs into log items,
 * per-type handlers and sensor data, which OnTerminalDataPacks files under wire and sensor. Most
 * callbacks return at once while MainWindowInstance is null and move UI work onto the window's
 * dispatcher. Errors go through HandleError, which prefers OnError subscribers over the error log.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.EventLog;
using Scout.MT600.EventLog.DebugData;
using Scout.MT600.PackTransport;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using Scout.MT600.ServerAdditionals;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Properties;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.InformatorService;
using ScoutConfig.Transport.Transport;
using Scout.Common.Protocols.Enums;
using System.Windows.Media;
using Scout.MT600.Configuration;
using ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel;
using TerminalServerConfiguration = Scout.MT600.ServerAdditionals.TerminalServerConfiguration;
using ScoutConfig.Windows;
using ScoutConfig.Transport.Informator;
using Scout.Common.Protocols;
using Telerik.Windows.Controls;


namespace ScoutConfig.ConnectClasses
{
	/// <summary>
	/// Singleton-класс для обмена данными с сервером
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
	public class ConfigurationClientService : IConfigurationClientService
	{
		/// <summary>
		/// Точка доступа к основному окну приложения
		/// </summary>
		public MainWindow MainWindowInstance { get;  set; }

	    /// <summary>
	    /// Held for the whole of AddedDataPacks, so pack batches arriving on several threads are
	    /// handled one at a time. That keeps their appends to the pack log file and the order of
	    /// the data handed to OnTerminalDataPacks from interleaving.
	    /// </summary>
	    private readonly object _lockNetData = new object();
        /// <summary>
        /// Объект, содержащий методы для обработки ошибок
        /// </summary>
	    private ErrorDelegate _notifyToErrorLog;

	    /// <summary>
        /// Событие OnError
        /// </summary>
        public event ErrorDelegate OnError
        {
            // Subscribers are combined into one multicast delegate. While at least one is
            // attached, HandleError hands every error to them and writes nothing to the error log
            // itself.
            add { _notifyToErrorLog += value; }
            remove { _notifyToErrorLog -= value; }
        }

		/// <summary>
		/// Поле, в котором хранится ссылка на экземпляр класса
		/// </summary>
        private static Lazy<ConfigurationClientService> _instance = new Lazy<ConfigurationClientService>(() => new ConfigurationClientService());

		/// <summary>
		/// Ссылка на экземпляр Singleton-класса
		/// </summary>
        public static ConfigurationClientService Instance
        {
            // The Lazy factory runs on the first read of Instance. Lazy's default thread-safe mode
            // builds a single object even when several threads read Instance at the same moment,
            // and the private constructor leaves no other way to create one.
            get
            {
                // Every later read returns the same object. Its state, including
                // MainWindowInstance and the action queues, is therefore shared by all callers.
                return _instance.Value;
            }
        }

		/// <summary>
		/// Конструктор класса
		/// </summary>
        private ConfigurationClientService()
	    {
	    }

        /// <summary>
        /// Holds, per task signature, the actions still waiting for that task to finish.
        /// EnqueueOnTaskFinished fills it and TaskStateChanged drains it. The lookup there uses a
        /// freshly built signature, so it only hits when the signature type treats copies with
        /// equal fields as the same key.
        /// </summary>
        readonly ConcurrentDictionary<ConfigurationTasksSignature, ConcurrentQueue<Action>> _onConfigurationTaskCompleteActionsQueue = new ConcurrentDictionary<ConfigurationTasksSignature, ConcurrentQueue<Action>>();

        #region task getinformation

        /// <summary>
		/// Метод обратного вызова. Вызывается сервером для сообщения об изменении статуса задания
		/// (то есть того, что нужно передать терминалу)
		/// </summary>
		public void TaskStateChanged(ConfigurationTaskState state, ConfigurationTasksSignature configurationTask)
		{
		    // Without a window or a task list the notification is dropped and nothing is kept for
		    // later, so a state change sent before the window is ready is lost.
		    if (MainWindowInstance == null || MainWindowInstance.ViewModel.TerminalTasks == null) return; 

            // Everything after this point touches bound collections and controls, so it runs
            // through the window's dispatcher. Errors inside are caught there, because the outer
            // method has no try block.
            MainWindowInstance.DispatcherInvoke(() =>
                    {
                        try
                        {
                        // A snapshot array is searched, so adding a task to the collection during
                        // the search does not break the enumeration.
                        var terminals = MainWindowInstance.ViewModel.TerminalTasks.ToArray();
                        // A task matches only when its type, creation date and unique ID all equal
                        // the incoming signature. If none matches, the update is ignored and no
                        // new task is created.
                        var task = terminals.FirstOrDefault(tsk => tsk.TaskSignature.ConfigurationTasksType == configurationTask.ConfigurationTasksType && 
                                                                   tsk.TaskSignature.CreateDate == configurationTask.CreateDate &&
                                                                   tsk.TaskSignature.UniqueID.Equals(configurationTask.UniqueID));
                        if (task == null) return;
                        bool taskStateUpdate=false;
                        // The first state received becomes the task's state object as is. Later
                        // updates copy four fields into that existing object instead of replacing
                        // it.
                        if (task.Task.State == null)
                        {
                            task.Task.State = state;
                        }
                        else
                        {
                            // Set only when the configuration stage actually changes, not for
                            // progress or retry updates, so the grid is not regrouped for every
                            // progress tick.
                            if (task.Task.State.ConfigurationState != state.ConfigurationState)
                            {
                                taskStateUpdate = true;
                            }
                            task.Task.State.ConfigurationState = state.ConfigurationState;
                            task.Task.State.TryCount = state.TryCount;
                            task.Task.State.LastFrameNumber = state.LastFrameNumber;
                            task.Task.State.ProcessState = state.ProcessState;
                        }
                        // In the Local form any task drives the status bar. Otherwise only a task
                        // whose serial equals the current device's serial does, so other
                        // terminals' progress does not overwrite it.
                        var isCurrentDevice = MainWindowInstance.CurrentDevice != null && MainWindowInstance.CurrentDevice.SerialId == task.TaskSignature.UniqueID.SerialId;
                        if (MainWindowInstance.FormType == MainWindowFormType.Local || isCurrentDevice)
                        {
                            MainWindowInstance.txtStatus.Text = task.ToString();
                            MainWindowInstance.ViewModel.MainStatusProgressBarVisibility = Visibility.Visible;
                            // ProcessState is shown directly as the progress bar value.
                            MainWindowInstance.ViewModel.MainStatusProgressBarValue = task.Task.State.ProcessState;

                        }
                        // A state change can move a task to another group, so the grid is rebound
                        // when grouping descriptors exist and the stage changed.
                        if (MainWindowInstance.rgvTasks.GroupDescriptors != null && taskStateUpdate)
                        {
                            MainWindowInstance.DispatcherInvoke(MainWindowInstance.rgvTasks.Rebind);
                        }
                        // A copy of the matched task's signature is used as the key for the queue
                        // of completion actions.
                        var signature = new ConfigurationTasksSignature
                        {
                            ConfigurationTasksType = task.TaskSignature.ConfigurationTasksType,
                            CreateDate = task.TaskSignature.CreateDate,
                            UniqueID = task.TaskSignature.UniqueID
                        };
                        // Finished is the only state that triggers any work here.
                        switch (task.Task.State.ConfigurationState) {
                            // Each queued action is dequeued and run once. A failing action is
                            // reported through HandleError and the loop continues with the next
                            // one. The emptied queue stays in the dictionary for later
                            // EnqueueOnTaskFinished calls.
                            case ConfigurationState.Finished:
                                {
                                    ConcurrentQueue<Action> actionsqueue;
                                    if (
                                        _onConfigurationTaskCompleteActionsQueue.TryGetValue(signature, out actionsqueue))
                                    {
                                        if (actionsqueue != null)
                                        {
                                            // Count is re-checked on each pass, so an action
                                            // enqueued for this signature while the loop runs is
                                            // also executed before the loop ends.
                                            while (actionsqueue.Count > 0)
                                            {
                                                Action onTaskFinishedAction;
                                                // A failed dequeue or a null entry is skipped
                                                // without stopping the drain.
                                                if (!actionsqueue.TryDequeue(out onTaskFinishedAction) ||
                                                    onTaskFinishedAction == null) continue;
                                                try
                                                {
                                                    onTaskFinishedAction();
                                                }catch (Exception ex)
                                                {
                                                    HandleError(ex);
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case ConfigurationState.Error:
                                break;
                        }
                        }
                        catch (Exception ex)
                        {
                            HandleError(ex);
                        }
                    });
		}

        /// <summary>
		/// Метод обратного вызова. Вызывается сервером для сообщения об изменении текстового комментария задания
		/// </summary>
		public void TaskCommentChanged(string comment, ConfigurationTasksSignature configurationTask)
		{
		    // Like TaskStateChanged, this drops the comment when the window or task list is not
		    // ready yet.
		    if (MainWindowInstance == null || MainWindowInstance.ViewModel.TerminalTasks == null) return;
			MainWindowInstance.DispatcherInvoke(
				() =>
				{
				    try
				    {
				    // The comment is matched with the same three signature fields as in
				    // TaskStateChanged, on a snapshot of the task list.
				    var terminals = MainWindowInstance.ViewModel.TerminalTasks.ToArray();
				    foreach (var configs in terminals.Where(tsk => tsk.TaskSignature.ConfigurationTasksType == configurationTask.ConfigurationTasksType &&
				                                   tsk.TaskSignature.CreateDate == configurationTask.CreateDate &&
				                                   tsk.TaskSignature.UniqueID.Equals(configurationTask.UniqueID)))
				    {
				        configs.Task.Comment = comment;
				        // Only the first matching task gets the comment, even if the list holds
				        // several matches.
				        break;
				    }
				    }
				    catch (Exception ex)
				    {
				        HandleError(ex);
				    }
				});
		}

		/// <summary>
		/// Метод обратного вызова. Вызывается сервером для сообщения о необходимости создания нового задания 
		/// </summary>
		public void ConfigurationTaskCreated(ConfigurationTasksSignature taskSignature)
		{
		    // Without a window or a task list the creation notice is ignored and no task is
		    // recorded.
		    if (MainWindowInstance == null || MainWindowInstance.ViewModel.TerminalTasks== null) return;

		    try
		    {
                // Off the UI thread the method calls itself again through a synchronous
                // Dispatcher.Invoke. The second call passes this check and does the work, and the
                // caller waits until it is done.
                if (MainWindowInstance.Dispatcher.Thread == Thread.CurrentThread)
                {
                    var terminals = MainWindowInstance.ViewModel.TerminalTasks.ToArray();
                    // A signature already in the list is ignored, so a repeated notice does not
                    // add a second row.
                    if (terminals.Any(tsk => tsk.TaskSignature.Equal(taskSignature)))
                    {
                        return;
                    }

                    // A new task starts in the ToSend stage with zero retries, frame number and
                    // progress until the server sends its first state change.
                    var configurationTask = new TaskInformation(
                        taskSignature, new ConfigurationTask
                        {
                            State =
                                new ConfigurationTaskState
                                {
                                    LastFrameNumber = 0,
                                    ProcessState = 0,
                                    TryCount = 0,
                                    ConfigurationState = ConfigurationState.ToSend
                                }
                        });
                    MainWindowInstance.ViewModel.TerminalTasks.Add(configurationTask);
                    // The status bar follows the same rule as in TaskStateChanged: any task in the
                    // Local form, otherwise only a task for the current device's serial.
                    if (MainWindowInstance.FormType == MainWindowFormType.Local ||
                    (MainWindowInstance.CurrentDevice != null && MainWindowInstance.CurrentDevice.SerialId == taskSignature.UniqueID.SerialId))
                    {
                        MainWindowInstance.txtStatus.Text = configurationTask.ToString();
                        MainWindowInstance.ViewModel.MainStatusProgressBarVisibility = Visibility.Visible;
                        MainWindowInstance.ViewModel.MainStatusProgressBarValue = configurationTask.Task.State.ProcessState;
                    }
                    // Rebinding is only needed while the task grid is grouped, that is, when at
                    // least one group descriptor exists.
                    if (MainWindowInstance.rgvTasks.GroupDescriptors != null && MainWindowInstance.rgvTasks.GroupDescriptors.Count != 0)
                    {
                        MainWindowInstance.rgvTasks.Rebind();
                    }
                }
                else
                    MainWindowInstance.Dispatcher.Invoke((Action<ConfigurationTasksSignature>)ConfigurationTaskCreated, taskSignature);
            }
		    catch (Exception ex)
		    {
                HandleError(ex);
		    }
		}

		/// <summary>
		/// Метод обратного вызова. Вызывается сервером для сообщения о необходимости удаления задания
		/// </summary>
		public void ConfigurationTaskRemoved(ConfigurationTasksSignature configurationTask)
		{
            // Same guard as the other task callbacks: without a window or task list the removal
            // notice is lost.
            if (MainWindowInstance == null || MainWindowInstance.ViewModel.TerminalTasks== null) return;

            try
            {
                // Marshals itself synchronously onto the UI thread, as ConfigurationTaskCreated
                // does.
                if (MainWindowInstance.Dispatcher.Thread == Thread.CurrentThread)
                {
                    var terminals = MainWindowInstance.ViewModel.TerminalTasks.ToArray();
                    // Matching uses the signature's Equal method here rather than the
                    // field-by-field comparison used in the state and comment callbacks.
                    var targetConfiguration = terminals.FirstOrDefault(tsk => tsk.TaskSignature.Equal(configurationTask));
                    if (targetConfiguration == null) return;

                    // The task is not taken out of the collection. It stays in the list with its
                    // stage set to Zero.
                    targetConfiguration.Task.State.ConfigurationState = ConfigurationState.Zero;

                    if (MainWindowInstance.ViewModel.DevicesInformation != null)
                    {
                        // The status is updated for the parent device of the task's unique ID, and
                        // only when a device list exists.
                        var device = MainWindowInstance.ViewModel.DevicesInformation.FindParentDeviceById(targetConfiguration.TaskSignature.UniqueID);
                        // In the Local form the status always changes. Otherwise the parent device
                        // must be found and either no filter is set on the terminals grid or the
                        // device passes the current filter.
                        if (MainWindowInstance.FormType == MainWindowFormType.Local || (device != null && (MainWindowInstance.rgvTerminals.Items.Filter == null || MainWindowInstance.rgvTerminals.Items.Filter(device))))
                        {
                            MainWindowInstance.ViewModel.Status = targetConfiguration.ToString();
                            // Unlike creation, removal hides the progress bar and writes the
                            // task's text to the view model's Status, not to txtStatus.
                            MainWindowInstance.ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
                        }
                    }

                    if (MainWindowInstance.rgvTasks.GroupDescriptors != null && MainWindowInstance.rgvTasks.GroupDescriptors.Count != 0)
                    {
                        MainWindowInstance.rgvTasks.Rebind();
                    }
                }
                else
                    MainWindowInstance.Dispatcher.Invoke((Action<ConfigurationTasksSignature>)ConfigurationTaskRemoved, configurationTask);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
		}

		/// <summary>
		/// Метод обратного вызова. Вызывается сервером для сообщения об изменении состояния сетевого соединения
		/// </summary>
		public void DeviceDisconnected(UniqueTerminalId terminalId)
		{
		    try
		    {
                // Runs on the calling thread with no dispatcher hop, unlike the task callbacks. An
                // unknown serial is ignored.
                if (MainWindowInstance == null || MainWindowInstance.ViewModel.DevicesInformation== null) return;
                var device = MainWindowInstance.ViewModel.DevicesInformation.FindBySerialId(terminalId.SerialId);
                if (device == null) return;
                device.WorkMode = VirtualWorkMode.WaitingConnection;
                // Besides the device found by serial, its node with net number 8 is also marked as
                // waiting for a connection.
                var parentDevice = device.FindNodeByNetNumber(8);
                if (parentDevice != null)
                {
                    parentDevice.WorkMode = VirtualWorkMode.WaitingConnection;
                }
                // The time of the last check is updated even though the device is now
                // disconnected.
                device.LastCheckedDateTime = DateTime.Now;
                
                // A disconnect line is logged only when the device is the one currently shown and
                // a data log exists.
                if (MainWindowInstance.CurrentDevice != null && (
                    MainWindowInstance.CurrentDevice.SerialId == terminalId.SerialId && MainWindowInstance.DataLogItemsSource != null))
                {
                    MainWindowInstance.DataLogItemsSource.Add(new DataLogItem(Resources.ConfigurationClientService_DeviceDisconnect, LogTypes.Disconnect));
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
		}

		/// <summary>
		/// Метод обратного вызова. Вызывается сервером для сообщения об изменении состояния сетевого соединения
		/// </summary>
		public void DeviceConnected(UniqueTerminalId terminalId)
		{
		    try
		    {
                // Mirrors DeviceDisconnected, on the calling thread. An unknown serial leaves
                // everything unchanged.
                if (MainWindowInstance == null || MainWindowInstance.ViewModel.DevicesInformation== null) return;
				var device = MainWindowInstance.ViewModel.DevicesInformation.FindBySerialId(terminalId.SerialId);
				if (device != null)
				{
				    // The device and its node with net number 8 both become Connected.
				    device.WorkMode = VirtualWorkMode.Connected;
				    var parent = device.FindNodeByNetNumber(8);
				    if (parent != null)
				    {
				        parent.WorkMode = VirtualWorkMode.Connected;
				    }
				    // The net number reported with this connection replaces the stored one.
				    device.NetNumber = terminalId.NetNumber;
					device.LastCheckedDateTime = DateTime.Now;
                    // Both the last-check and last-connection times are set to the current local
                    // time.
                    device.LastConnectionDateTime = DateTime.Now;
                    if (MainWindowInstance.CurrentDevice != null && 
						MainWindowInstance.CurrentDevice.SerialId == terminalId.SerialId && MainWindowInstance.DataLogItemsSource != null)
					{
						// The connect line goes to the data log only for the device currently
						// shown.
						MainWindowInstance.DataLogItemsSource.Add(new DataLogItem(Resources.ConfigurationClientService_DeviceConnect, LogTypes.Connect));
					}
				}
			}
            catch (Exception ex)
            {
                HandleError(ex);
            }
		}

		/// <summary>
		/// Вспомогательный метод.
		/// </summary>
	    private void GetNodeConfig(Scout.MT600.ServerAdditionals.Node node, ScoutConfig.Terminal.DeviceInformation curDeviceInformation)
	    {
	        // Merges one server node into the device entry: it finds or creates the matching
	        // ScoutDevice, fills its signature, settings, wires and calibration, then copies its
	        // type and version strings. Any exception is reported through HandleError and the
	        // merge stops at that point.
	        try
	        {
	            // A hardware version of 0 is looked up as 1, so a node reporting hardware 0 gets
	            // the capabilities listed for hardware 1. Without a capability list or a matching
	            // entry the node is skipped.
	            var capabilities = CapabilityDevicesList.Instance == null ? null : CapabilityDevicesList.Instance.GetDevice(node.DeviceType, node.FirmwareVersion, (byte)(node.HardwareVersion == 0 ? 1 : node.HardwareVersion));
                if(capabilities != null && curDeviceInformation != null)
                {
                    // These are the parent's current strings. They stay the defaults in the Local
                    // form and are replaced from the node's signature otherwise.
                    var deviceType = curDeviceInformation.Type;
                    var deviceVersion = curDeviceInformation.Version;
                    var deviceFirmware = curDeviceInformation.FirmwareVersion;
                    var deviceHardware = curDeviceInformation.HardwareVersion;
                    var deviceProtCode = curDeviceInformation.ProtocolCode;

                    var node1 = node;
                    // A node without its own serial uses the parent device's serial for a newly
                    // created ScoutDevice.
                    var device = string.IsNullOrEmpty(node1.SerialId) ? curDeviceInformation.SerialId : node.SerialId;

                    // An existing node with the same net number is reused, so repeated configs
                    // update one object instead of adding duplicates.
                    var scoutDevice = curDeviceInformation.Nodes.Where(curdevice => curdevice.NetNumber == node1.NetNumber).FirstOrDefault();
                    if (scoutDevice == null)
                    {
                        scoutDevice = new ScoutDevice(capabilities, device, node.NetNumber)
                            {
                                WorkMode = curDeviceInformation.WorkMode
                            };
                    }

                    // In the Local form a node whose capability object differs by reference from
                    // the newly looked-up one is replaced by a fresh ScoutDevice. Elsewhere the
                    // old node and its capability are kept.
                    if (scoutDevice.Capability != capabilities && MainWindowInstance.FormType == MainWindowFormType.Local)
                    {
                        scoutDevice = new ScoutDevice(capabilities, device, node.NetNumber)
                            {
                                WorkMode = curDeviceInformation.WorkMode
                            };
                    }

                    scoutDevice.Parent = curDeviceInformation;
                    
                    // Only the node with net number 8 takes the parent's protocol code, and only
                    // when that code is known.
                    if (scoutDevice.NetNumber == 8 && deviceProtCode != ProtocolCode.Unknown)
                    {
                        scoutDevice.ProtocolCode = deviceProtCode;
                    }

                    // A node serial, when present, overrides the one set at creation.
                    if (!string.IsNullOrEmpty(node.SerialId)) scoutDevice.SerialId = node.SerialId;
                    
                    scoutDevice.SignatureSettings = new SignatureSection
                        {
                            BootloaderVersion = node.BootloaderVersion,
                            BuildNum = node.BuildNumber,
                            DeviceType = node.DeviceType,
                            FirmwareVersion = node.FirmwareVersion,
                            HardwareVersion = node.HardwareVersion
                        };
                    
                    scoutDevice.DeviceType = node.DeviceType;

                    var canConfig = curDeviceInformation.CanConfig;

                    // Main preferences are parsed only when the node carries settings bytes. A
                    // parse error is reported, the result is still stored, and settings bytes of
                    // any kind make the node configurable.
                    if (node.Settings != null && node.Settings.Length > 0)
                    {
                        scoutDevice.MainPreferences = DeviceSettings.ReadMainPreferences(node.Settings,
                                                                                                scoutDevice.Capability,
                                                                                                out var exceptionMainpreferences);
                        if (exceptionMainpreferences != null)
                        {
                            HandleError(exceptionMainpreferences);
                        }
                        canConfig = true;
                    }
                    if (MainWindowInstance.FormType != MainWindowFormType.Local)
                    {
                        deviceType = scoutDevice.Tip;
                        deviceVersion =
                            $@"{scoutDevice.SignatureSettings.HardwareVersion}.{scoutDevice.SignatureSettings.BootloaderVersion}.{scoutDevice.SignatureSettings.FirmwareVersion}.{scoutDevice.SignatureSettings.BuildNum}";
                        deviceFirmware =
                            scoutDevice.SignatureSettings.FirmwareVersion.ToString();
                        deviceHardware =
                            scoutDevice.SignatureSettings.HardwareVersion.ToString();
                    }

                    // With wire bytes present, existing sensor values are cleared on the UI thread
                    // and the wires are parsed and filled in. A reported parse error or an
                    // exception is logged with the parent serial, and the node is marked
                    // configurable in all of these cases.
                    if (node.WireSettings != null && node.WireSettings.Length > 0)
                    {
                        if (scoutDevice.Wires != null)
                        {
                            MainWindowInstance.DispatcherInvoke(() =>
                                {
                                    foreach (var wire in scoutDevice.Wires)
                                    {
                                        wire.SensorValues.Clear();
                                    }

                                });
                        }

                        Exception exceptoionWireParameters;
                        try
                        {
                            var wires = DeviceSettings.ReadDeviceWireParameters(node.WireSettings,
                                                                                         scoutDevice.Capability,
                                                                                         out exceptoionWireParameters);
                            if (exceptoionWireParameters != null)
                            {
                                HandleError(new Exception($"Error reading DeviceWireParameters: {curDeviceInformation.SerialId}, with exception: {exceptoionWireParameters}"));
                            }
                            // Filling the wires is sent to the UI thread because wire objects hold
                            // bound sensor collections.
                            MainWindowInstance.DispatcherInvoke(()=>scoutDevice.FillWiresValues(wires));
                        }
                        catch (Exception exception)
                        {
                            exceptoionWireParameters = exception;
                            HandleError(new Exception($"Error reading DeviceWireParameters: {curDeviceInformation.SerialId}, with exception: {exceptoionWireParameters.Message}"));
                        }
                        canConfig = true;
                    }
                    else if(capabilities.IsFixed)
                    {
                        if (scoutDevice.Wires != null)
                        {
                            MainWindowInstance.DispatcherInvoke(() =>
                            {
                                foreach (var wire in scoutDevice.Wires)
                                {
                                    wire.SensorValues.Clear();
                                }

                            });

                            foreach (var wire in scoutDevice.Wires)
                            {
                                var portProtocolCapabilitiese = wire.SupportedProtocols.FirstOrDefault();
                                if(portProtocolCapabilitiese == null) continue;
                                wire.ProtocolCapability = portProtocolCapabilitiese;
                            }
                        }
                    }

                    // A new node is added to the parent's Nodes on the UI thread, only if no node
                    // with that net number is there yet.
                    if (!curDeviceInformation.Nodes.Exists(curdevice => curdevice.NetNumber == scoutDevice.NetNumber))
                    {
                        MainWindowInstance.DispatcherInvoke(() => curDeviceInformation.Nodes.Add(scoutDevice));
                    }
                    try
                    {
                        // The calibration table is read only for firmware above 4, or firmware 4
                        // with build 11 or later. For example 4.10 is skipped while 4.11 and 5.0
                        // are read. A failure is reported with the parent serial only.
                        if ((scoutDevice.SignatureSettings.FirmwareVersion > 4 || (scoutDevice.SignatureSettings.FirmwareVersion == 4 && scoutDevice.SignatureSettings.BuildNum >= 11)))
                        {
                            scoutDevice.ReadCalibrationTable(node.CalibrationTable);
                        }
                    }
                    catch
                    {
                        HandleError(new Exception($"Error reading CalibrationSettings: {curDeviceInformation.SerialId}."));
                    }
                    // ConnectionSpan is reset before parsing, so a node without that preference
                    // ends up with 0.
                    scoutDevice.ConnectionSpan = 0;
                    
                    if (scoutDevice.MainPreferences != null)
                    {
                        var connectionSpanPref = scoutDevice.MainPreferences.Find(a => a.Type.Name == "ConnectionSpan");
                        if (connectionSpanPref != null && connectionSpanPref.Value != null)
                        {
                            // The preference value is parsed as a ushort. For example "300" gives
                            // 300, while "70000" or a non-numeric value gives 0.
                            scoutDevice.ConnectionSpan = ushort.TryParse(connectionSpanPref.Value.ToString(), out var span) ? span : (ushort)0;
                        }
                    }
                    scoutDevice.LastCheckedDateTime = DateTime.Now;
                    scoutDevice.CanConfig = canConfig;
                    scoutDevice.Type = deviceType;
                    scoutDevice.Version = deviceVersion;
                    scoutDevice.FirmwareVersion = deviceFirmware;
                    scoutDevice.HardwareVersion = deviceHardware;
                    // The ability to change main preferences is always taken from the parent
                    // device.
                    scoutDevice.CanChangeMainPreferences = curDeviceInformation.CanChangeMainPreferences;
                    // The node with net number 8 also copies its type and version strings back to
                    // the parent device shown in the terminal grid.
                    if (node.NetNumber == 8)
                    {
                        curDeviceInformation.Type = deviceType;
                        curDeviceInformation.Version = deviceVersion;
                        curDeviceInformation.FirmwareVersion = deviceFirmware;
                        curDeviceInformation.HardwareVersion = deviceHardware;
                    }
                    
                    // With the ScoutAppServerConnect transport, a selected parent device is
                    // rebound, reselected and scrolled into view, so its refreshed values appear
                    // and the selection is kept.
                    if (MainWindowInstance.ConfigTransport is ScoutAppServerConnect)
                    {
                        MainWindowInstance.DispatcherInvoke(() => {
                            if (MainWindowInstance.rgvTerminals.SelectedItem == curDeviceInformation)
                            {
                                MainWindowInstance.rgvTerminals.Rebind();
                                MainWindowInstance.rgvTerminals.SelectedItem = curDeviceInformation;
                                MainWindowInstance.rgvTerminals.ScrollIntoView(curDeviceInformation);
                            }
                        });
                    }
                }
            }
            catch (Exception exception)
            {
                HandleError(exception);
            }
        }

		/// <summary>
		/// Метод обратного вызова. Вызывается сервером для передачи настроек терминала
		/// </summary>
		public void GetNodeConfig(UniqueTerminalId terminalId, Scout.MT600.ServerAdditionals.Node node)
		{
			// The device is looked up by serial. If none is found the helper receives null and
			// merges nothing.
			if (MainWindowInstance == null) return;
			var curDeviceInformation = MainWindowInstance.ViewModel.DevicesInformation.FindBySerialId(terminalId.SerialId);

		    GetNodeConfig(node, curDeviceInformation);

		    // In the Local form the terminal grid is rebound afterwards through a non-blocking
		    // BeginInvoke, so this callback does not wait for the UI.
		    if (MainWindowInstance.FormType == MainWindowFormType.Local){
				//Обновить список устройств
				MainWindowInstance.rgvTerminals.Dispatcher.BeginInvoke((Action)(() => MainWindowInstance.rgvTerminals.Rebind()));
			}
		}

		/// <summary>
		/// Метод обратного вызова. Вызывается сервером для уведомления о новом состоянии рабочего режима терминала
		/// </summary>
		public void WorkModeChanged(UniqueTerminalId terminalId, byte workMode)
		{
            // Ignored when there is no window or device list.
            if (MainWindowInstance == null || MainWindowInstance.ViewModel.DevicesInformation== null) return;
		    try
		    {
                // Off the UI thread this re-posts itself with BeginInvoke and returns at once,
                // unlike the task callbacks, which wait with Invoke.
                if (MainWindowInstance.Dispatcher.Thread == Thread.CurrentThread)
                {
                    var device = MainWindowInstance.ViewModel.DevicesInformation.FindById(terminalId) as ScoutDevice;
                    // Lookup by full terminal ID comes first. Only in the Local form does a miss
                    // fall back to a lookup by net number.
                    if(device == null && MainWindowInstance.FormType ==  MainWindowFormType.Local) device = MainWindowInstance.ViewModel.DevicesInformation.FindByNetNumber(terminalId.NetNumber) as ScoutDevice;
                    if (device == null) return;
                    var virtualWorkMode = (VirtualWorkMode) workMode;
                    // A raw mode of 0 is stored as WaitingConnection, and any other byte is cast
                    // straight to VirtualWorkMode. For example 0 becomes WaitingConnection and 3
                    // becomes (VirtualWorkMode)3.
                    device.WorkMode = (int)virtualWorkMode == 0 ? VirtualWorkMode.WaitingConnection : (VirtualWorkMode)virtualWorkMode;
                    device.LastCheckedDateTime = DateTime.Now;
                    if (MainWindowInstance.CurrentDevice != null && MainWindowInstance.CurrentDevice.Identificator.Equals(terminalId))
                    {
                        // The mode buttons get the raw byte cast, so 0 reaches them as
                        // (VirtualWorkMode)0, not as WaitingConnection.
                        MainWindowInstance.UpdateButtonChangeWorkModes((VirtualWorkMode)workMode);
                    }
                }
                else
                    MainWindowInstance.Dispatcher.BeginInvoke((Action<UniqueTerminalId, byte>)WorkModeChanged, terminalId, workMode);
            }
		    catch (Exception ex)
		    {
                HandleError(ex);
		    }
		}

        /// <summary>
        /// Turns one terminal-list answer into device entries and tasks. Devices are created or
        /// updated on the calling thread, tasks and new devices are added to the bound collections
        /// through the dispatcher, and the progress bar is driven along the way.
        /// </summary>
        private void processTerminalListAnswer(GetTerminalListEventArgs b)
	    {
			// The raw terminal array is kept even when null, so a null answer also clears what was
			// stored from the previous request.
			MainWindowInstance.ViewModel.TerminalsWeGetLastTime = b.Terminals; 
			if (b.Terminals == null)
			{
				return;
			}

            // Stays true only when every terminal has an empty Firm. It then shows a single
            // "getting terminal list" status and suppresses the per-item progress texts below. A
            // null Firm counts as non-empty.
            var isConfiguration = true;

		    foreach (var terminal in b.Terminals)
		    {
		        if (terminal.Firm != string.Empty)
		        {
		            isConfiguration = false;
		            break;
		        }
		    }

			if (isConfiguration)
				MainWindowInstance.ViewModel.Status = Resources.ConfigurationClientService_GetTerminalList_Получение_списка_терминалов;
			MainWindowInstance.ViewModel.MainStatusProgressBarVisibility = Visibility.Visible;
			MainWindowInstance.ViewModel.MainStatusProgressBarValue = 0;
			// HistoryDays limits which configuration requests become tasks.
			var historyDays = MainWindowInstance.ViewModel.AppPreferences.HistoryDays;
			var newDeviceInformations = new List<ScoutConfig.Terminal.DeviceInformation>();

            for (var i = 0; i < b.Terminals.Length; i++)
			{
				var tasks = new List<TaskInformation>();
				// The loop index is copied so each queued UI lambda reports its own terminal's
				// position.
				var index = i;
				var terminal = b.Terminals[i];
			
				if (terminal.TerminalConfigurationRequests != null)
				{
					// With 0 history days every request is kept. Otherwise the start date is local
					// midnight minus that many days, for example 3 days on the 10th keeps requests
					// created from the 7th at 00:00 onward.
					if (historyDays == 0)
						tasks.AddRange(terminal.TerminalConfigurationRequests.Select(
							conf => new TaskInformation(conf.Key, conf.Value)).ToList());
					else
					{
						var startDate = DateTime.Now.Date.AddDays(-1 * historyDays);
						tasks.AddRange(terminal.TerminalConfigurationRequests.Where(
							conf => conf.Key.CreateDate >= startDate).Select(
								conf => new TaskInformation(conf.Key, conf.Value)).ToList());
					}
				}
				//проверяем, есть ли терминал у нас на сборке
				var isNewTerminalFromServer = false;
				// A terminal already known by serial is updated in place. Otherwise a new entry
				// with net number 8 is built here and added to the device list only after the loop
				// ends.
				var curDeviceInformation = MainWindowInstance.ViewModel.DevicesInformation.FindBySerialId(terminal.SerialId);
				if (curDeviceInformation == null)
				{
					isNewTerminalFromServer = true;
					curDeviceInformation = new ScoutConfig.Terminal.DeviceInformation
					{
						CanConfig = false, 
						Firm = terminal.Firm,
						IsChecked = false,
						LastDateTime = terminal.LastData == null ? DateTime.MinValue : terminal.LastData.DateTime.ToLocalTime(),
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
						WorkMode = terminal.IsConnected ? (VirtualWorkMode)terminal.WorkMode : VirtualWorkMode.WaitingConnection,
						CanChangeMainPreferences = terminal.CanChangeMainPreferences
					};
				}
				else
				{
					curDeviceInformation.TerminalGroup = terminal.TerminalGroup;
					// A protocol code of 0 leaves the stored code unchanged.
					if (terminal.ProtocolCode != 0)
					{
						curDeviceInformation.ProtocolCode = (ProtocolCode)terminal.ProtocolCode;
					}
					// Firm, SIM number, plate number and type are filled in only when the local
					// value is empty and the server's is not, so values already set locally are
					// never overwritten.
					if (curDeviceInformation.Firm == string.Empty && terminal.Firm != string.Empty)
					{
						curDeviceInformation.Firm = terminal.Firm;
					}
					if (curDeviceInformation.SimNumber == string.Empty && terminal.SimNumber != string.Empty)
					{
						curDeviceInformation.SimNumber = terminal.SimNumber;
					}
					if (curDeviceInformation.GosNumber == string.Empty && terminal.GosNumber != string.Empty)
					{
						curDeviceInformation.GosNumber = terminal.GosNumber;
					}
					if (curDeviceInformation.Type == string.Empty && terminal.ProtocolName != string.Empty)
					{
						curDeviceInformation.Type = terminal.ProtocolName;
					}
					
					if (terminal.LastData != null) curDeviceInformation.LastDateTime = terminal.LastData.DateTime.ToLocalTime();
					// The last connection time only moves forward. An older server time leaves the
					// local value as it is.
					if (curDeviceInformation.LastConnectionDateTime < terminal.LastDateTime.ToLocalTime()) curDeviceInformation.LastConnectionDateTime = terminal.LastDateTime.ToLocalTime();
					// A known terminal is forced back to net number 8, the same as a new one.
					curDeviceInformation.NetNumber = 8;
					curDeviceInformation.WorkMode = terminal.IsConnected ? (VirtualWorkMode)terminal.WorkMode : VirtualWorkMode.WaitingConnection;
					curDeviceInformation.CanChangeMainPreferences = terminal.CanChangeMainPreferences;
				}
				if (terminal.Configuration != null)
				{
					TerminalServerConfiguration node = null;

					try
					{
					   // A configuration that fails to parse is written straight to the error log
					   // instead of HandleError, and that terminal's nodes are skipped while the
					   // loop goes on.
					   node = TerminalServerConfiguration.ReadFromByteArray(terminal.Configuration);
					}
					catch (Exception exception)
					{
						ErrorLogClass.WriteErrorLog(exception);
					}

				    if (node != null)
				    {
				        foreach (var x in node.Nodes)
				        {
				            // Each node of the parsed configuration is merged into the terminal's
				            // entry, updating or adding its nodes.
				            GetNodeConfig(x, curDeviceInformation);
				        }
				    }
				}
				if (isNewTerminalFromServer)
					newDeviceInformations.Add(curDeviceInformation);
				// Terminals without tasks cause no UI call, so the progress value only moves for
				// terminals that have tasks.
				if (tasks.Count != 0)
				{
					MainWindowInstance.DispatcherInvoke(() =>
						{
							// Progress is the terminal's index over the total, for example index 5
							// of 20 gives 0.25.
							MainWindowInstance.ViewModel.MainStatusProgressBarValue = (float)index / b.Terminals.Length;
							if (!isConfiguration)
							MainWindowInstance.ViewModel.Status = string.Format(Resources.ConfigurationClientService_GetTerminalList_Обработка_заданий__0__1_, index,
							                                                   b.Terminals.Length);
							foreach (var task in tasks)
							{
								// Tasks are appended without a duplicate check against the
								// existing task list.
								MainWindowInstance.ViewModel.TerminalTasks.Add(task);
							}
					    }
                        );
						
				}
			}
			// New devices are added on the UI thread after all terminals are processed. An empty
			// list is replaced by a new DeviceInformationList, otherwise they are added one by
			// one.
			MainWindowInstance.DispatcherInvoke(() =>
				{
					if (newDeviceInformations.Count != 0)
					{
						if (MainWindowInstance.ViewModel.DevicesInformation.Count == 0)
						{
							MainWindowInstance.ViewModel.DevicesInformation = new DeviceInformationList(newDeviceInformations);
						}
						else
						{
							for (var i = 0; i < newDeviceInformations.Count; i++)
							{
								var newDeviceInfo = newDeviceInformations[i];
								// The divisor is the total number of terminals, not the number of
								// new devices, so this progress stays below the share new devices
								// make up.
								MainWindowInstance.ViewModel.MainStatusProgressBarValue = (float)i / b.Terminals.Length;
								if(!isConfiguration)MainWindowInstance.ViewModel.Status = string.Format(Resources.ConfigurationClientService_GetTerminalList_Обработка_терминалов__0__1_, i, b.Terminals.Length);
								MainWindowInstance.ViewModel.DevicesInformation.Add(newDeviceInfo);
							}
						}
					}
					// The grid's ItemsSource is reassigned because DevicesInformation may have
					// just been replaced by a new list object.
					MainWindowInstance.rgvTerminals.ItemsSource = MainWindowInstance.ViewModel.DevicesInformation;
					if (MainWindowInstance.rgvTerminals.GroupDescriptors != null && MainWindowInstance.rgvTerminals.GroupDescriptors.Count != 0)
					{
						MainWindowInstance.rgvTerminals.Rebind();
					}
				});
			// Status and progress are reset on the calling thread once processing is done.
			MainWindowInstance.ViewModel.Status = string.Empty;
			MainWindowInstance.ViewModel.MainStatusProgressBarValue = 1;
			MainWindowInstance.ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
		}
		/// <summary>
		/// Метод обратного вызова. Вызывается сервером для передачи списка терминалов
		/// </summary>
		public void GetTerminalList(object sender, GetTerminalListEventArgs e)
		{
		    // Has an event-handler signature, so it can be subscribed directly to the transport's
		    // terminal-list event.
		    if (MainWindowInstance == null) { return; }

            try
            {
	            // Any exception during processing is reported through HandleError instead of
	            // reaching the caller.
	            processTerminalListAnswer(e);
            }
		    catch (Exception ex)
		    {
                HandleError(ex);
		    }
		}

		/// <summary>
		/// Метод обратного вызова. Вызывается сервером для передачи пакета строковой информации (лога работы) для отображения в окне лога
		/// </summary>
		public void GetLogString(string logString, LogTypes logType)
		{
			// Log lines are dropped until the window and its data log exist.
			if (MainWindowInstance == null || MainWindowInstance.DataLogItemsSource == null) return;
			MainWindowInstance.DataLogItemsSource.Add(new DataLogItem(logString, logType));
		}

		/// <summary>
		/// Сообщения об ошибках
		/// </summary>
		/// <param name="error"></param>
        private void HandleError(Exception error)
        {
            // With any OnError subscriber the error goes only to the subscribers. Otherwise it is
            // written to the error log.
            if (_notifyToErrorLog != null)
            {
                _notifyToErrorLog(error);
            }
            else
            {
                ErrorLogClass.WriteErrorLog(error);
            }
        }

        /// <summary>
		/// Функция-обработчик наличия пакетов данных в списке
		/// </summary>
		/// <param name="terminalId">уникальный ID сетевого устройства</param>
		/// <param name="packs">список пакетов</param>
		public void AddedDataPacks(UniqueTerminalId terminalId, List<BasePack> packs)
		{
		    // Runs a whole batch under _lockNetData. Each pack is logged, routed to a handler by
		    // type or kept as sensor data, and the kept data packs go to OnTerminalDataPacks once
		    // at the end.
		    if (MainWindowInstance == null || packs == null) return;
            try
            {
                lock (_lockNetData)
                {
                    //Local DATA for reports
                    TextWriter textWriter = null;
                    System.IO.BinaryWriter binaryWriter = null; 
                    FileStream fileStream = null;


                    // While pack logging is on, the log file is created if missing and opened for
                    // appending, and each pack's raw bytes are then written to it.
                    if (MainWindowInstance.IsWriteLogStarted)
                    {
                        var logFileName = $@"C:/ScoutReports/LogPack.txt";

                        if (!File.Exists(logFileName))
                        {
                            // File.Create returns an open stream, which is disposed at once so the
                            // following File.Open can open the file.
                            File.Create(logFileName).Dispose();
                        }
                        Thread.Sleep(100);
                        fileStream = File.Open(logFileName, FileMode.Append,
                            FileAccess.Write);
                        Thread.Sleep(100);
                        binaryWriter = new BinaryWriter(fileStream);
                    }

                    //DataProcessing
                    List<DataPack> dataPacks = new List<DataPack>();
                    foreach (var p in packs)
                    {
                        if (textWriter != null)
                        {
                            textWriter.WriteLine(p.ToString());
                        }

                        if (fileStream != null)
                        {
                            var rawData = p.ToByteArray();
                            binaryWriter.Write(rawData);
                        }

                        // Every pack, whatever its type, becomes its own list of log items,
                        // enqueued as one entry.
                        if (MainWindowInstance.DataLogItemsSource != null)
                        {
                            var list =
                                new List<DataLogItem>();
                            AddToDataLogItemsSource(list, p);
                            MainWindowInstance.DataLogItemsSource.Enqueue(list);
                            
                        }

                        // Types are tested in this order and the first match wins, so a pack that
                        // is an instance of several listed types goes only to the earliest branch.
                        if ((p as EventsLog1Pack) != null)
                        {
                            GetEventsLogPack(terminalId, p as EventsLog1Pack);
                        }
                        else if ((p as DebugDataPack) != null)
                        {
                            GetEventDataPack(terminalId, p as DebugDataPack);
                        }
                        else if ((p as DebugData1Pack) != null)
                        {
                            GetDebugData1Pack(terminalId, p as DebugData1Pack);
                        }
                        else if ((p as DebugInfoPack) != null)
                        {
                            GetDebugInfoPack(terminalId, p as DebugInfoPack);
                        }
                        else if ((p as AnswerPack) != null)
                        {
                            GetAnswerPack(terminalId, p as AnswerPack);
                        }
                        else if ((p as CalibrationTablePack) != null)
                        {
                            GetCalibrationTablePack(terminalId, p as CalibrationTablePack);
                        }
                        else if ((p as FileTransferPack) != null)
                        {
                            GetFileTransferPack(terminalId,p as FileTransferPack);
                        }
                        else if ((p as MultiPack) != null)
                        {
                            // Packs inside a MultiPack are kept as data unless their net number is
                            // 9. The continue skips the handlers below.
                            var mp = p as MultiPack;
                            dataPacks.AddRange(mp.Where(dp => dp.NetNumber != 9));
                            continue;
                        }
                        else if ((p as DataPack) != null)
                        {
                            var dp = p as DataPack;
                            // Plain data packs from local sender 9 are dropped as sensor data,
                            // although they were already logged above.
                            if (p.LocalSender == 9)
                            {
                                continue;
                            }
                            dataPacks.Add(dp);
                            continue;
                        }
                    }
                    // Called once per batch, even when no data pack was kept.
                    OnTerminalDataPacks(terminalId, dataPacks);
                    if (textWriter != null) textWriter.Close();
                    if (binaryWriter != null) binaryWriter.Close();
                    Thread.Sleep(100);
                    if (fileStream != null) { fileStream.Close(); fileStream.Dispose(); };
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
		}

        public void AddedNetDataPacks(List<BasePack> packs)
        {
            // Does nothing until the window has a network data log.
            if (MainWindowInstance == null || packs == null || MainWindowInstance.NetDataLogItemsSource == null) return;
            try
            {
                // Unlike AddedDataPacks, all packs of the batch go into one list, enqueued as a
                // single entry, with no lock and no file logging.
                var list =
                                new List<DataLogItem>();
                
                foreach (var p in packs)
                {
                    AddToDataLogItemsSource(list, p);
                }
                MainWindowInstance.NetDataLogItemsSource.Enqueue(list);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Files each data pack under its device, wire and sensor. This runs only on the UI thread
        /// because the sensor collections are bound.
        /// </summary>
        private void OnTerminalDataPacks(UniqueTerminalId terminalId, List<DataPack> dataPacks)
        {
            if (MainWindowInstance == null) return;
            // Packs are dropped while no devices are loaded.
            if (MainWindowInstance.ViewModel.DevicesInformation == null || MainWindowInstance.ViewModel.DevicesInformation.Count == 0) return;
            // Off the UI thread this re-posts itself at DataBind priority without waiting. The
            // list handed over is not touched by AddedDataPacks afterwards.
            if (MainWindowInstance.Dispatcher.Thread == Thread.CurrentThread)
            {
                foreach (var currentPack in dataPacks)
                {
                    // In the Local form the device is found by each pack's net number. Otherwise
                    // every pack in the batch goes to the device with the given terminal ID.
                    var device = MainWindowInstance.FormType == MainWindowFormType.Local ? MainWindowInstance.ViewModel.DevicesInformation.FindByNetNumber(currentPack.NetNumber) as ScoutDevice : MainWindowInstance.ViewModel.DevicesInformation.FindById(terminalId) as ScoutDevice;
                    if (device == null)
                    {
						continue;
					}
					// A pack whose port number is beyond the device's wire count is skipped.
					if (currentPack.NetPort >= device.Wires.Count) continue;
                    // A sensor's value holder is created on its first pack, and later packs for
                    // that sensor number append to it.
                    if (!device.Wires[currentPack.NetPort].SensorValues.ContainsKey(currentPack.SensorNumber))
                    {
                        device.Wires[currentPack.NetPort].SensorValues.Add(currentPack.SensorNumber, new SensorValues());
                    }
                    device.Wires[currentPack.NetPort].SensorValues[currentPack.SensorNumber].AddDataPack(currentPack);
                }
            }
            else
                MainWindowInstance.Dispatcher.BeginInvoke(
                    (Action<UniqueTerminalId, List<DataPack>>)OnTerminalDataPacks, DispatcherPriority.DataBind, terminalId,
                    dataPacks);
            
        }

		/// <summary>
		/// Turns one pack into log items with a log type. Debug data text is split into several
		/// items, while other packs become a single item chosen by sender and pack type.
		/// </summary>
		private static void AddToDataLogItemsSource(List<DataLogItem> observableCollectionOfDataLogItems, BasePack basePack)
		{
			var resultS = basePack.ToString();
			if (basePack is DebugDataPack)
			{
				// CR and LF are both turned into line breaks, then the text is split into lines
				// and empty lines are skipped.
				var stringTokens = resultS.Replace('\r', '\n').Split('\n');
				var stringsToAdd = new List<string>();
				var notYetSplittedString = "";
				foreach (var stringToken in stringTokens)
				{
					if(stringToken == string.Empty) continue;
					if (stringToken.Substring(stringToken.Length - 1) == ";")
					{
						if (notYetSplittedString.Length==0 || notYetSplittedString.Substring(notYetSplittedString.Length) == ";")
						{
							notYetSplittedString = notYetSplittedString + stringToken + "\r\n";
						}
						else
						{
							stringsToAdd.Add(notYetSplittedString);
							notYetSplittedString = stringToken + "\n";
						}
					}
					else if (notYetSplittedString.Length>2 && notYetSplittedString.Substring(notYetSplittedString.Length-2) == "\r\n")
					{
						stringsToAdd.Add(notYetSplittedString);
						notYetSplittedString = stringToken + "\n";
					}
					else notYetSplittedString = notYetSplittedString + stringToken + "\r\n";
				}
				// Any remaining text becomes the last item, with one trailing CR removed if
				// present.
				if(notYetSplittedString != string.Empty) stringsToAdd.Add(notYetSplittedString.Substring(notYetSplittedString.Length-1)=="\r"?notYetSplittedString.Substring(0,notYetSplittedString.Length-1):notYetSplittedString);
				
				foreach (var stringToAdd in stringsToAdd)
				{
					// A block containing "Metr" is logged as metrological, and every other block
					// as debug.
					if ((stringToAdd + "\r").Contains("Metr") || (stringToAdd + "\r\n").Contains("Metr1"))
					{
						observableCollectionOfDataLogItems.Add(new DataLogItem(stringToAdd, LogTypes.Metrological));
					}
					else
						if(basePack.IsClearPack)
							observableCollectionOfDataLogItems.Add(new DataLogItem(stringToAdd, LogTypes.Debug));
					else
						observableCollectionOfDataLogItems.Add(new DataLogItem(stringToAdd, LogTypes.Debug));
				}
			}
			else
			{
                // Packs from local sender 9 are always logged as debug, whatever their type.
                var localSender = basePack.LocalSender;
			    if(localSender == 9)
			    {
			        observableCollectionOfDataLogItems.Add(new DataLogItem(resultS, LogTypes.Debug));
			    }
			    else
			    switch (basePack.Type)
			    {
			        // These settings answers, counters and runtime exception packs are logged as
			        // info.
			        case PackType.FileSettingsPackInfo:
			        case PackType.FileTransferCntPack:
			        case PackType.EventClearSettingsAnswer:
			        case PackType.DebugSettingsAnswer:
			        case PackType.ResetSettingsAnswerPack:
			        case PackType.RuntimeExceptionPack:
                        observableCollectionOfDataLogItems.Add(new DataLogItem(resultS, LogTypes.Info));
						break;
			        case PackType.FlashWriteError:
						observableCollectionOfDataLogItems.Add(new DataLogItem(resultS, LogTypes.Warning));
			            break;
                    case PackType.Answer:
                        // An Answer-type pack is classed by its error code: NoError is complete,
                        // DeviceBusy is busy, and any other code is an error. A pack typed Answer
                        // that is not an AnswerPack gets the default item.
                        if (basePack is AnswerPack)
                        {
                            switch ((basePack as AnswerPack).ErrCode)
                            {
                                case AnswerErrorCodes.NoError:
                                    observableCollectionOfDataLogItems.Add(new DataLogItem(resultS, LogTypes.AnswerComplete));
                                    break;
                                case AnswerErrorCodes.DeviceBusy:
                                    observableCollectionOfDataLogItems.Add(new DataLogItem(resultS, LogTypes.AnswerBusy));
                                    break;
                                default:
                                    observableCollectionOfDataLogItems.Add(new DataLogItem(resultS, LogTypes.AnswerError));
                                    break;
                            }
                        }
                        else
						    observableCollectionOfDataLogItems.Add(new DataLogItem(resultS));
						break;
					case PackType.Empty:
						observableCollectionOfDataLogItems.Add(new DataLogItem(resultS));
						break;
					default:
						observableCollectionOfDataLogItems.Add(new DataLogItem(resultS));
						break;
				}
			}
		}

        #endregion

		/// <summary>
		/// Обработчик полученных пакетов, которые содержат в себе информацию о журнале событий
		/// </summary>
		public void GetEventsLogPack(UniqueTerminalId terminalId, EventsLog1Pack pack)
		{
			// Packs with no dump are ignored before the window is checked.
			if (pack.Dump == null || pack.Dump.Length == 0)
				return;

            if (MainWindowInstance == null) return;

			MainWindowInstance.DispatcherInvoke(() =>
				{
					// A terminal's event dictionary is created on its first event-log pack.
					if (!MainWindowInstance.TerminalEvents.ContainsKey(terminalId))
					{
						MainWindowInstance.TerminalEvents.Add(terminalId, new ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>());
					}
					var eventsInfo =  EventInfo.ReadEvents(pack.Dump);
					// Event entries are parsed from the dump and added only if no equal entry is
					// already a key, so a re-sent log does not duplicate them.
					foreach (var eventInfoEx in eventsInfo.Select(eventInfo => new EventInfoEx(eventInfo)).Where(eventInfoEx => !MainWindowInstance.TerminalEvents[terminalId].ContainsKey(eventInfoEx)))
					{
						MainWindowInstance.TerminalEvents[terminalId].Add(eventInfoEx, new ObservableCollection<EventData>());
					}
					// The event view is switched to this terminal's events only when it is the
					// current device. The grid is rebound either way.
					if (MainWindowInstance.CurrentDevice != null && MainWindowInstance.CurrentDevice.Identificator == terminalId)
					{
						MainWindowInstance.eventLogView.ViewModel.Events = MainWindowInstance.TerminalEvents[terminalId];
					}
					MainWindowInstance.eventLogView.rgvEvents.Rebind();
				}
			);
		}

		/// <summary>
		/// Входная точка передачи пакета с данными
		/// </summary>
		public void GetEventDataPack(UniqueTerminalId terminalId, DebugDataPack pack)
		{
			// Data packs with no dump or a zero dump size are ignored.
			if (pack.Dump == null || pack.DumpSize == 0)
				return;

            if (MainWindowInstance == null) return;

			// Events are decoded relative to the pack's address. An empty or null result ends
			// processing.
			var eventDatas = EventData.EventDataFromDump(pack.Dump, pack.Address);
			if (eventDatas == null || eventDatas.Count == 0) return;
			// Online events are converted to local time and appended right away to the online
			// event log, with a colour by state. States outside the five listed are not shown.
			if (pack.IsOnlineData)
			{
				foreach (var eventData in eventDatas)
				{
					eventData.Time = eventData.Time.ToLocalTime();
					var resultString = eventData.ToString();
					switch (eventData.State)
					{
						case EventErrorState.Violation:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Metrological));
							break;
						case EventErrorState.Ignore:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Event, Colors.BlueViolet));
							break;
						case EventErrorState.Warning:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Event, Colors.Yellow));
							break;
						case EventErrorState.Info:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Event, Colors.SlateBlue));
							break;
						case EventErrorState.Off:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Event, Colors.White));
							break;
					}
				}
			}
			else
			{
				// Stored events are attached on the UI thread to the terminal's event dictionary,
				// or to a new dictionary if the terminal has none yet.
				MainWindowInstance.DispatcherInvoke(() =>
				{
				var observableCollection = MainWindowInstance.TerminalEvents.ContainsKey(terminalId) ? MainWindowInstance.TerminalEvents[terminalId] : (new ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>());
				foreach (var targetData in eventDatas)
				{
					var data = targetData;
					// An event belongs to the entry whose range holds its address, with the start
					// included and the end excluded. For example an entry from 256 to 512 takes
					// 511 but not 512. Events outside every range are dropped.
					var info = observableCollection.FirstOrDefault(x => x.Key.StartAddress <= data.LogAddress && x.Key.EndAddress > data.LogAddress).Key;
					targetData.ParentTerminalEvent = info;
					if (targetData.ParentTerminalEvent != null)
					{
						// The matched entry is marked as having data, and its collection is
						// created if it is still null.
						info.IsHaveData = true;
						if (observableCollection[info] == null)
							observableCollection[info] = new ObservableCollection<EventData>();
						observableCollection[info].Add(targetData);
					}
				}
				// A new dictionary is stored only after it has been filled.
				if (!MainWindowInstance.TerminalEvents.ContainsKey(terminalId))
				{
					MainWindowInstance.TerminalEvents.Add(terminalId, observableCollection);
				}
				});
			}
		}

		/// <summary>
		/// Входная точка передачи пакета с отладочными данными
		/// </summary>
		public void GetDebugData1Pack(UniqueTerminalId terminalId, DebugData1Pack pack)
		{
            if (MainWindowInstance == null) return;

			// Online debug messages follow the same local-time and colour mapping as online events
			// and are added on the calling thread.
			if (pack.IsOnline)
			{
				foreach (var message in pack.DebugMessages)
				{
					message.Date = message.Date.ToLocalTime();
					var resultString = message.ToString();
					switch (message.Type)
					{
						case EventErrorState.Violation:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Metrological));
							break;
						case EventErrorState.Ignore:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Event, Colors.BlueViolet));
							break;
						case EventErrorState.Warning:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Event, Colors.Yellow));
							break;
						case EventErrorState.Info:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Event, Colors.SlateBlue));
							break;
						case EventErrorState.Off:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Event, Colors.White));
							break;
					}
				}
			}
			else
			{
				// An empty stored reply shows the "no entries" text in the debug view and adds
				// nothing.
				if (pack.DebugMessages.Count == 0)
				{
					DebugDataViewModel.Instance.MainInfo = Resources.ConfigurationClientService_NoEntries;
					return;
				}

				foreach (var message in pack.DebugMessages)
				{
					// Each message is added to the debug view through its own dispatcher call.
					MainWindowInstance.DispatcherInvoke(new Action(() => ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel.DebugDataViewModel.Instance.DebugMessages.Add(message)));
				}
			}
		}

		/// <summary>
		/// Входная точка передачи пакета с отладочными данными
		/// </summary>
		public void GetDebugInfoPack(UniqueTerminalId terminalId, DebugInfoPack pack)
		{
			if (MainWindowInstance == null) return;
			// Same handling as GetDebugData1Pack, except that an empty stored reply leaves the
			// debug view's main text unchanged.
			if (pack.IsOnline)
			{
				foreach (var message in pack.DebugMessages)
				{
					message.Date = message.Date.ToLocalTime();
					var resultString = message.ToString();
					switch (message.Type)
					{
						case EventErrorState.Violation:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Metrological));
							break;
						case EventErrorState.Ignore:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Event, Colors.BlueViolet));
							break;
						case EventErrorState.Warning:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Event, Colors.Yellow));
							break;
						case EventErrorState.Info:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Event, Colors.SlateBlue));
							break;
						case EventErrorState.Off:
							MainWindowInstance.OnlineEventSource.Add(new DataLogItem(resultString, LogTypes.Event, Colors.White));
							break;
					}
				}
			}
			else
			{
				foreach (var message in pack.DebugMessages)
				{
					MainWindowInstance.DispatcherInvoke(new Action(() => DebugDataViewModel.Instance.DebugMessages.Add(message)));
				}
			}
		}

		/// <summary>
		/// The answer's only effect is here: while debug info is being received, a DeviceBusy
		/// answer ends that reception and shows the "no entries" text. All other answers are
		/// ignored.
		/// </summary>
		public void GetAnswerPack(UniqueTerminalId terminalId, AnswerPack pack)
		{
			if (pack == null) return;
			if (DebugDataViewModel.Instance.IsDebugInfoReceivingNow)
			{
				if (pack.ErrCode == AnswerErrorCodes.DeviceBusy)
				{
					DebugDataViewModel.Instance.IsDebugInfoReceivingNow = false;
					DebugDataViewModel.Instance.MainInfo = ScoutConfig.Properties.Resources.ConfigurationClientService_NoEntries;
				}
			}
		}

		/// <summary>
		/// A calibration table pack is read into the device with the given terminal ID. Unknown IDs
		/// are ignored.
		/// </summary>
		public void GetCalibrationTablePack(UniqueTerminalId terminalId, CalibrationTablePack pack)
		{
            if (MainWindowInstance == null) return;
			var device = MainWindowInstance.ViewModel.DevicesInformation.FindById(terminalId) as ScoutDevice;
			if (device == null) return;
			device.ReadCalibrationTable(pack.Dump);
		}

		/// <summary>
		/// File transfer data is passed to the device with its file type, offset and dump, so the
		/// device places each piece itself.
		/// </summary>
		public void GetFileTransferPack(UniqueTerminalId terminalId, FileTransferPack pack)
		{
			if (MainWindowInstance == null) return;
			var device = MainWindowInstance.ViewModel.DevicesInformation.FindById(terminalId) as ScoutDevice;
			if (device == null) return;
			device.GetFileTransferData(pack.FileType, pack.Offset, pack.Dump);
		}

		/// <summary>
		/// Transport settings used by LogPackToFile to turn a data pack into raw bytes.
		/// </summary>
		private readonly LocalPackTransportInfo PackTransportInfo = new LocalPackTransportInfo(8, 9);

        /// <summary>
        /// Appends one serialized data pack to a .bin file named after the given name, creating the
        /// file with the first pack when it does not exist yet.
        /// </summary>
        private void LogPackToFile(string filename, DataPack p)
        {
            var fileName = $@"C:/ScoutReports/" + filename + ".bin";
            var rawData = PackTransport.PackToByteArray(p, PackTransportInfo);
            if (File.Exists(fileName))
            {
                using (var stream = File.Open(fileName, FileMode.Append))
                {
                    using (var writer = new BinaryWriter(stream))
                    {
                        writer.Write(rawData);
                    }
                }
            }
            else
            {
                File.WriteAllBytes(fileName, rawData);
            }
        }

        /// <summary>
        /// Registers an action to run once, on the UI thread, when TaskStateChanged next reports
        /// this task as Finished. Actions for the same signature run in the order they were added,
        /// and a null action is ignored.
        /// </summary>
        public void EnqueueOnTaskFinished(ConfigurationTasksSignature tasksSignature, Action onTaskFinished)
        {
            if(onTaskFinished == null) return;
            // A missing key gets a new queue holding just this action. An existing queue is
            // appended to, and a null one is replaced by a fresh queue.
            _onConfigurationTaskCompleteActionsQueue.AddOrUpdate(tasksSignature, new ConcurrentQueue<Action>(new []{onTaskFinished}), (signature, existingQueue) =>
                {
                    if (existingQueue == null)
                    {
                        return new ConcurrentQueue<Action>(new[] { onTaskFinished });
                    }
                    else
                    {
                        existingQueue.Enqueue(onTaskFinished); return existingQueue;
                    }
                });
        }
    }
}
