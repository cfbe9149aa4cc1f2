/*
 * Main window code-behind that links a configuration transport to the view model, the terminal
 * selection and the side panels. Assigning ConfigTransport first detaches the old transport's
 * events from the client service and shuts that transport down. It then classifies the new
 * transport into a form type, reloads device information and attaches the same set of events.
 * Assigning CurrentDevice moves the per-terminal data subscription to the new selection and
 * mirrors it into the view model and into the IsSelected flags of terminals and nodes. It also
 * updates the Lua adapter, the status bar, the event or debug view and the wire panels. While no
 * transport is set, the device setter skips all subscription work.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Scout.Common.Libraries.Data;
using Scout.MT600.EventLog;
using ScoutConfig.ConnectClasses;
using ScoutConfig.ControlsExtensions;
using ScoutConfig.ControlsExtensions.Views;
using ScoutConfig.ControlsExtensions.Views.DebugData.View;
using ScoutConfig.ControlsExtensions.Views.Log.View;
using ScoutConfig.ControlsExtensions.Views.MainPreferenceTable.View;
using ScoutConfig.ControlsExtensions.Views.PortsView.View;
using ScoutConfig.LogicScriptPanel;
using ScoutConfig.SharedClasses;
using ScoutConfig.StandManagerPanel;
using ScoutConfig.StandManagerPanel.Views;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Helpers.MT600;
using ScoutConfig.Transport.Transport;
using ScoutConfig.Transport.Worker;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ScoutConfig.Windows
{
	public partial class MainWindow : System.Windows.Window
	{
		#region Static fields
		/// <summary>
		/// Window reference exposed statically; only this class can assign it.
		/// </summary>
		public static MainWindow Instance { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		#endregion
		#region Fields

		/// <summary>
		/// Backing field for ConfigTransport; the CurrentDevice setter reads it directly after
		/// checking the property for null.
		/// </summary>
		private IConfigurationTransport _configTransport;
		private GridViewRowItem _oldSelectedItem;

		private MainWindowModel _viewModel;

		private string _lastTab;

		private ConfigurationClientService _service;

		/// <summary>
		/// Event collections kept per terminal id, so switching terminals and switching back shows
		/// the same accumulated events.
		/// </summary>
		private readonly ObservableDictionary<UniqueTerminalId, ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>> _terminalEvents;
		#region Settings

		private ScoutConfig.ControlsExtensions.RadGridViewSettings _terminalViewSettings;
		private ScoutConfig.ControlsExtensions.RadGridViewSettings _taskViewSettings;
		public DataLogItems DataLogItemsSource;
		public DataLogItems OnlineEventSource;
		public DataLogItems NetDataLogItemsSource;
		#endregion

		private bool _isWriteLogStarted;
		private bool _isLoaded;
		private ScoutWorker _worker;

		/// <summary>
		/// Backing field for CurrentDevice; compared with the incoming value to detect a real
		/// change of selection.
		/// </summary>
		private ScoutDevice _currentDevice;
		#endregion
		#region Controls

		internal MainWindow mainWindow;
		internal Grid LayoutRoot;
		internal Border brdError;
		internal TextBlock txtErrorText;
		internal ProgressBar MainStatusProgressBar;
		internal TextBlock txtStatus;
		internal Border BorderAll;
		internal RadDocking mainRadDocking;
		internal RadPaneGroup rpgTerminalsAndTasks;
		internal ToolBarPanel tlbTerminalsFilter;
		internal Button btnRefresh;
		internal Button btnUpdateFirmWare;
		internal Button btnWriteMainPreferences;
		internal Button btnWriteWirePreferences;
		internal Button btnWriteBothPreferences;
		internal Button btnSetPassword;
		internal Button btnReset;
		internal Button btnCheckConnectType;
		internal Button btnHelp;
		internal Button btnRefreshState;
		internal Button btnOnlineMode;
		internal Border brdTerminals;
		internal RadGridView rgvTerminals;
		internal GridViewDataColumn SerialId;
		internal GridViewDataColumn Type;
		internal GridViewDataColumn Version;
		internal GridViewDataColumn HardwareVersion;
		internal GridViewDataColumn FirmwareVersion;
		internal GridViewDataColumn TerminalGroup;
		internal GridViewDataColumn Firm;
		internal GridViewDataColumn GosNumber;
		internal GridViewDataColumn SimNumber;
		internal GridViewDataColumn LastConnectionDateTime;
		internal GridViewImageColumn WorkModeImage;
		internal GridViewDataColumn CanConfig;
		internal GridViewDataColumn WorkMode;
		internal RadPane dpTasks;
		internal RadGridView rgvTasks;
		internal GridViewDataColumn ConfigurationTasksTypeCaption;
		internal GridViewDataColumn UniqueId;
		internal GridViewDataColumn CreateDate;
		internal GridViewDataColumn CreateTime;
		internal GridViewDataColumn CurrentStateCaption;
		internal GridViewDataColumn ProcessState;
		internal GridViewDataColumn TryCount;
		internal GridViewDataColumn Comment;
		internal RadPaneGroup rpgRight;
		internal RadPane dpWires;
		internal MyTerminalPanel myTermPanelWire;
		internal PortsView trvWires;
		internal RadPane dpInputWires;
		internal MyTerminalPanel myInputWiresPanel;
		internal PortsView trvInputWires;
		internal RadPane dpMainPreferences;
		internal MyTerminalPanel myTermPanelPref;
		internal TextBlock rgvMainPreferencesWarningLabel;
		internal MainPreferencesTableView rgvMainPreferences;
		internal RadPane DataLogViewTab;
		internal LogView DataLogView;
		internal RadPane OnlineEventLogTab;
		internal LogView OnlineEventLog;
		internal RadPane StandManagerViewTab;
		internal StandManagerView StandManagerView;
		internal RadPane NetDataLogViewTab;
		internal LogView NetDataLogView;
		internal RadPane DebugDataPanel;
		internal DebugDataView debugDataView;
		internal EventLogView eventLogView;
		internal RadPane DvrSettingsTab;
		internal RadPane OnlineCheckTab;
		internal RadPane LogicScriptPanel;
		internal LogicScriptView logicScriptView;
		#endregion
		#region Properties

		/// <summary>
		/// Assigning the model also makes it the window's DataContext, so bindings follow the new
		/// instance.
		/// </summary>
		public MainWindowModel ViewModel
		{
			get { return _viewModel; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_viewModel = value;
				DataContext = value;
			}
		}

		public bool IsWriteLogStarted
		{
			get { return _isWriteLogStarted; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _isWriteLogStarted = value; }
		}

		/// <summary>
		/// Set only by the ConfigTransport setter from the concrete transport type, and read later
		/// to choose selection and log behaviour.
		/// </summary>
		public MainWindowFormType FormType { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		/// <summary>
		/// Read-only access to the shared per-terminal event store that the CurrentDevice setter
		/// fills lazily.
		/// </summary>
		public ObservableDictionary<UniqueTerminalId, ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>> TerminalEvents
		{
			get { return _terminalEvents; }
		}

		public IConfigurationTransport ConfigTransport
		{
			get { return _configTransport; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Reassigning the same instance is a no-op, so handlers are never attached twice
				// to one transport.
				if (_configTransport != value)
				{
					if (_configTransport != null)
					{
						// The current device's data subscription is dropped while the old
						// transport is still alive.
						if (CurrentDevice != null)
						{
							_configTransport.UnsubscribeTerminalToDataEvents(CurrentDevice.Identificator);
						}

						// This list must mirror the attachments made below one for one; a handler
						// left attached would keep calling the service from the old transport.
						_configTransport.TransportInformatorObj.OnAddedDataPacks -= _service.AddedDataPacks;
						_configTransport.TransportInformatorObj.OnDeviceConnect -= _service.DeviceConnected;
						_configTransport.TransportInformatorObj.OnDeviceDisconnect -= _service.DeviceDisconnected;
						_configTransport.TransportInformatorObj.OnGetNodeConfig -= _service.GetNodeConfig;
						_configTransport.TransportInformatorObj.OnGetLogString -= _service.GetLogString;
						_configTransport.TransportInformatorObj.OnConfigurationTaskRemoved -= _service.ConfigurationTaskRemoved;
						_configTransport.TransportInformatorObj.OnConfigurationTaskCreated -= _service.ConfigurationTaskCreated;
						_configTransport.TransportInformatorObj.OnTaskStateChanged -= _service.TaskStateChanged;
						_configTransport.TransportInformatorObj.OnTaskCommentChanged -= _service.TaskCommentChanged;
						_configTransport.TransportInformatorObj.OnWorkModeChanged -= _service.WorkModeChanged;
						_configTransport.TransportInformatorObj.OnGetTerminalList -= _service.GetTerminalList;
						_configTransport.TransportInformatorObj.OnNetAddedDataPacks -= _service.AddedNetDataPacks;

						_configTransport.TransportInformatorObj.OnError -= ErrorLogClass.OnGetError;
						_configTransport.OnError -= ErrorLogClass.OnGetError;

						_configTransport.OnWarning -= OnWarning;
						// LogOut, a one-second pause on the calling thread, then Dispose; any
						// exception is logged and swallowed so the swap to the new transport still
						// happens.
						try
						{
							_configTransport.LogOut();
							Thread.Sleep(1000);
							_configTransport.Dispose();
						}
						catch (Exception ex)
						{
							ErrorLogClass.OnGetError(ex);
						}
					}
					_configTransport = value;

					if (_configTransport != null)
					{
						// Only when the automatic update helper is selected, its item list is
						// rebuilt from the new transport's MT600 update tasks, each marked Loaded.
						if (MT600AppUpdateHelper.SelectedHelper is AutoMt600AppUpdateHeper)
						{
							MT600AppUpdateHelper.SelectedHelper.UpdateItems.Clear();
							foreach (var task in _configTransport.TaskHelper.Tasks)
							{
								if (task is MT600AppUpdateHelper)
								{
									((MT600AppUpdateHelper)task).State = MT600AppUpdateHelper.UpdateState.Loaded;
									// For Protocol2 tasks the text "fw3" in the root directory is
									// replaced with "fw2" before the task is listed.
									if (((MT600AppUpdateHelper)task).ProtocolVersion == MT600AppUpdateHelper.MT600AppUpdateProtocolVersion.Protocol2)
									{
										((MT600AppUpdateHelper)task).RootDirectory = ((MT600AppUpdateHelper)task).RootDirectory.Replace("fw3", "fw2");
									}
									MT600AppUpdateHelper.SelectedHelper.UpdateItems.Add((MT600AppUpdateHelper)task);
								}
							}
						}
						ViewModel.TerminalTasks.Clear();
						// ServerConnect and ScoutAppServerConnect give Server, LocalConnect gives
						// Local, and any other transport type gives Emulator.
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

						// Device information is loaded after FormType is set and before the
						// service handlers are attached.
						LoadDeviceInformation();

						_configTransport.TransportInformatorObj.OnAddedDataPacks += _service.AddedDataPacks;
						_configTransport.TransportInformatorObj.OnDeviceConnect += _service.DeviceConnected;
						_configTransport.TransportInformatorObj.OnDeviceDisconnect += _service.DeviceDisconnected;
						_configTransport.TransportInformatorObj.OnGetNodeConfig += _service.GetNodeConfig;
						_configTransport.TransportInformatorObj.OnGetLogString += _service.GetLogString;
						_configTransport.TransportInformatorObj.OnConfigurationTaskRemoved += _service.ConfigurationTaskRemoved;
						_configTransport.TransportInformatorObj.OnConfigurationTaskCreated += _service.ConfigurationTaskCreated;
						_configTransport.TransportInformatorObj.OnTaskStateChanged += _service.TaskStateChanged;
						_configTransport.TransportInformatorObj.OnTaskCommentChanged += _service.TaskCommentChanged;
						_configTransport.TransportInformatorObj.OnWorkModeChanged += _service.WorkModeChanged;
						_configTransport.TransportInformatorObj.OnGetTerminalList += _service.GetTerminalList;
						_configTransport.TransportInformatorObj.OnNetAddedDataPacks += _service.AddedNetDataPacks;

						_configTransport.TransportInformatorObj.OnError += ErrorLogClass.OnGetError;
						_configTransport.OnError += ErrorLogClass.OnGetError;

						// Transport warnings surface as a message box through OnWarning.
						_configTransport.OnWarning += OnWarning;

						// The refresh-state button is shown only for ScoutAppServerConnect.
						if (ViewModel != null)
						{
							ViewModel.IsRefreshStateVisible = _configTransport is ScoutAppServerConnect;
						}
						if (logicScriptView != null)
							logicScriptView.Init(_configTransport);
					}
				}
			}
		}

		/// <summary>
		/// Shows the warning text in a modal message box.
		/// </summary>
		void OnWarning(string b)
		{
			System.Windows.MessageBox.Show(b);
		}

		/// <summary>
		/// Acts only for a LocalConnect transport with a selected device and loaded device
		/// information.
		/// </summary>
		private void SetMainTerminalWorkMode()
		{
			var transport = _configTransport;
			if (transport == null)
				return;
			if (!(transport is LocalConnect))
				return;
			var device = CurrentDevice;
			var model = ViewModel;
			if (device == null || model == null || model.DevicesInformation == null)
				return;
			// Example: selecting a device with net number 3 looks up the device with net number 8
			// and may change its work mode; net numbers outside 0 to 7 do nothing.
			if (device.NetNumber >= 0 && device.NetNumber <= 7)
			{
				var mainTerminal = model.DevicesInformation.FindByNetNumber(8);
				var localConnect = transport as LocalConnect;
				if (mainTerminal == null)
					return;
				// Nothing is sent when the local connection reports the same serial id and device
				// name as the terminal found at net number 8.
				if (localConnect.GetSerialId() == mainTerminal.SerialId && localConnect.GetDeviceName() == mainTerminal.Type)
					return;
				transport.SetWorkMode(mainTerminal.Identificator, 3);
			}
		}

		#region Terminals

		/// <summary>
		/// Вернет выделенный терминал в объектах типа ScoutDevice
		/// </summary>
		/// <returns>null если терминал не выделен</returns>
		public ScoutDevice CurrentDevice
		{
			get { return _currentDevice; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
		{
			// The previous selection is kept so the later blocks can tell a real change from
			// reassignment of the same device.
			var old = _currentDevice;
			if (ConfigTransport != null)
			{
				// Subscriptions move only when the terminal identity changes or either side is
				// null; reselecting the same terminal keeps the existing subscription.
				if (_currentDevice == null || value == null || !_currentDevice.Identificator.Equals(value.Identificator))
				{
					if (_currentDevice != null)
					{
						_configTransport.UnsubscribeTerminalToDataEvents(_currentDevice.Identificator);
					}
					if (value != null)
					{
						if (ConfigTransport is ScoutAppServerConnect)
						{
							// With ScoutAppServerConnect, a device whose net number is not 8 and
							// that has a parent subscribes through the parent; otherwise the
							// device itself is subscribed.
							if ((value.Identificator.NetNumber != 8) && (value.Parent != null))
							{
								_configTransport.SubscribeTerminalToDataEvents(value.Parent.Identificator);
							}
							else
							{
								_configTransport.SubscribeTerminalToDataEvents(value.Identificator);
							}
						}
						else
						{
							_configTransport.SubscribeTerminalToDataEvents(value.Identificator);
						}

						// For a local connection, selecting a terminal also sends it an empty
						// calibration table.
						if (ConfigTransport is LocalConnect)
						{
							_configTransport.SendCalibrationTable(value.Identificator, new byte[0]);
						}
					}
				}
			}

			// The field and the view model are updated even when no transport is set; only
			// subscription work depends on the transport.
			_currentDevice = value;

			ViewModel.CurrentDevice = value;

			#region Свойство IsSelected

			// Обрабатываем свойство IsSelected
			if (ViewModel.DevicesInformation != null)
			{
				// Every terminal and node flag is rewritten, so exactly the current device ends up
				// selected; in Server form its parent terminal is flagged as well.
				foreach (var dev in ViewModel.DevicesInformation)
				{
					// В терминале
					dev.IsSelected = dev == _currentDevice;
					// В нодах
					if (dev.Nodes != null)
					{
						foreach (var scoutDevice in dev.Nodes)
						{
							if (scoutDevice == _currentDevice)
							{
								if (FormType == MainWindowFormType.Server)
									dev.IsSelected = true;

								scoutDevice.IsSelected = true;
							}
							else
								scoutDevice.IsSelected = false;
						}
					}
				}
			}

			#endregion

			if (_currentDevice != null)
			{
				// The status text is the resource prefix followed by the device's string form.
				SetInfo(Properties.Resources.MainWindow_CurrentDevice_CheckedTerminalID + _currentDevice);

				// Если выбранный терминал изменился
				if (old != _currentDevice)
				{
					// Outside Local form a change of terminal clears the data log and passes
					// serial id, protocol id and net number to Lua; Local form passes only the net
					// number.
					if (FormType != MainWindowFormType.Local)
					{
						// Очищаем логи полученные с предыдущего терминала
						DataLogItemsSource.Clear();

						LuaAdapter.Instance.LuaSetTerminalserialId(_currentDevice.Identificator.SerialId, Convert.ToInt32(_currentDevice.Identificator.ProtocolId));

						LuaAdapter.Instance.LuaSetTerminalNetNumber(_currentDevice.NetNumber);
					}
					else
					{
						LuaAdapter.Instance.LuaSetTerminalNetNumber(_currentDevice.NetNumber);
					}

					// Запрашиваем выполняемые задания по этому терминалу
					var clone = _viewModel.TerminalTasks.ToArray();
					// Works on an array copy of all TerminalTasks and takes the last one not in
					// TransportDeclined state; with none, the status and progress bar are hidden.
					var taskInfo = clone.Where(i => 
						i.Task.ObjectState != TaskHelperBase.TaskState.TransportDeclined 
						).LastOrDefault();

					if (taskInfo == null)
					{
						ViewModel.Status = string.Empty;
						ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
					}
					else
					{
						var helper = taskInfo.Task;
						
						ViewModel.Status = taskInfo.ToString();
						ViewModel.MainStatusProgressBarVisibility = Visibility.Visible;
						ViewModel.MainStatusProgressBarValue = helper.State.ProcessState;
					}
				}
				// Work-mode buttons are refreshed on every assignment of a non-null device, even
				// when the selection has not changed.
				UpdateButtonChangeWorkModes(_currentDevice.WorkMode);

				var id = _currentDevice.Identificator; 
				
				// Creates the terminal's event dictionary on first selection; the event log view
				// then shows that same dictionary instance.
				if (!TerminalEvents.ContainsKey(id))
				{
					TerminalEvents.Add(id, new ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>());
				}
				eventLogView.ViewModel.Events = TerminalEvents[id];

				// When the event-log panel preference is on, DebugLogVersion 0 shows the event log
				// view and any other value shows the debug data view.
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
				SetInfo(String.Empty);
				// Clearing the selection outside Local form clears the data log only when a device
				// was selected before.
				if (FormType != MainWindowFormType.Local && old != null)
				{
					// Очищаем логи полученные с предыдущего терминала
					DataLogItemsSource.Clear();
				}
				// With no device, the event log view is given no event collection.
				eventLogView.ViewModel.Events = null;
			}

			// The terminal panel and both wire views are reset on every assignment before the
			// wires are filled again.
			SetTerminalPanel();
			RemoveDrag(trvWires);
			RemoveDrag(trvInputWires);

			if (_currentDevice != null && _currentDevice.Wires != null)
			{
				// Wires with address 0 or above go to the main wire view; negative addresses go to
				// the input wire pane.
				FillWires(trvWires, _currentDevice, _currentDevice.Wires.Where(p => p.Address >= 0).ToList());
				var inputWires = _currentDevice.Wires.Where(p => p.Address < 0).ToList();
				// The input wire pane is hidden when the device has no negative-address wires.
				if (inputWires.Count == 0)
					dpInputWires.Visibility = Visibility.Collapsed;
				else
				{
					dpInputWires.Visibility = Visibility.Visible;
					FillWires(trvInputWires, _currentDevice, inputWires, true);
				}
			}

		}
		}
		#endregion

		#endregion
	}
}
