/*
 * Runs the main configurator window: the constructor wires preferences, logs, panels and timers,
 * and AppSettingsChanged opens the connection held in Ft2ovcNpGh and requests the terminal list.
 * Three connection kinds are handled: a server, a local port and an application server. The same
 * Ft2ovcNpGh object is later used by double-click terminal queries, by port views sending output
 * packs and by GetDevicesList, so most handlers return early while it is null. Editing the main
 * preferences grid marks its panel header with " *" and flags the device, and
 * FillMainPreferencesView removes that marker again. Port tiles are built per wire by
 * RefreshPortViewData and torn down by DisposePortViewData.
 */
#region Using directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.ServiceModel;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Threading;

    using GMap.NET.WindowsPresentation;

    using Scout.Client.Panels.Objects.ConfigProcess;
    using Scout.Client.Panels.Objects.Firmware.Scout48160;
    using Scout.Client.Panels.Objects.Scout485.Scout485Config;
    using Scout.Client.Panels.Objects.Scout6309.Scout6309Config;
    using Scout.Client.Panels.Objects.ScoutRetranslator.ScoutRetranslatorConfig;
    using Scout.Client.Panels.Objects.ScoutTs.ScoutTsConfig;
    using Scout.Common.Libraries.Data;
    using Scout.Common.Protocol.Scout24160.CmdPack;
    using Scout.Common.Protocol.Scout485.CmdPack;
    using Scout.Common.Protocol.ScoutETh.CmdPack;
    using Scout.Common.Protocol.ScoutGprs.CmdPack;
    using Scout.Common.Protocol.ScoutRetranslator.CmdPack;
    using Scout.Common.Protocol.ScoutTs.CmdPack;
    using Scout.Common.Utils;
    using Scout.MT600;
    using Scout.MT600.Crypt.Code.PseudoRandom;
    using Scout.MT600.Crypt.Code.Rsa;
    using Scout.MT600.Crypt.PublicApi;
    using Scout.MT600.Crypt.PublicApi.Config;
    using Scout.MT600.Crypt.Utils;
    using Scout.MT600.Ethernet;
    using Scout.MT600.EventLog;
    using Scout.MT600.Gprs;
    using Scout.MT600.Object;
    using Scout.MT600.X9_17;

    using ScoutComTranslatorCore;
    using ScoutConfig.Classes;
    using ScoutConfig.ControlsExtensions;
    using ScoutConfig.ControlsExtensions.Views;
    using ScoutConfig.ControlsExtensions.Views.DebugData.View;
    using ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel;
    using ScoutConfig.ControlsExtensions.Views.GraphView.ViewModel.Graph;
    using ScoutConfig.ControlsExtensions.Views.Log.View;
    using ScoutConfig.ControlsExtensions.Views.PortsView.View;
    using ScoutConfig.ControlsExtensions.Views.PortsView.ViewModel;
    using ScoutConfig.ControlsExtensions.Views.StandManagerView.View;
    using ScoutConfig.ControlsExtensions.Views.WebView.View;
    using ScoutConfig.ConnectClasses;
    using ScoutConfig.CryptoClasses;
    using ScoutConfig.Properties;
    using ScoutConfig.SharedClasses;
    using ScoutConfig.Terminal;
    using ScoutConfig.Transport;
    using ScoutConfig.Transport.AppServer;
    using ScoutConfig.Transport.Helpers;
    using ScoutConfig.Transport.Transport;
    using ScoutConfig.Transport.Worker;
    using ScoutConfig.Transport.Worker.Backup;
    using ScoutConfig.Transport.Worker.ThreadActions;
    using ScoutConfig.Transport.Worker.ThreadActions.Backup;
    using ScoutConfig.Transport.Worker.ThreadActions.EventBackup;
    using ScoutConfig.Transport.Worker.ThreadActions.Firmware;
    using ScoutConfig.Windows;

    using Telerik.Windows;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;
    using Telerik.Windows.Data;

    using DateTimeConverter = Scout.Common.Protocol.Scout24160.CmdPack.DateTimeConverter;
    using WiegandFormat = Scout.MT600.WiegandFormat;

#endregion

namespace ScoutConfig.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Methods

        #region Construction and initializing

        /// <summary>
        /// Конструктор
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainWindow(MainAppPreferences appPreferences)
        {
            // The static Instance is set before anything else, so code reached later in this
            // constructor can already find the window through it.
            Instance = this;

            // The view model is created and filled before InitializeComponent, so XAML bindings
            // have a model and preferences once the window loads.
            this.ViewModel = new MainWindowModel();
            this.ViewModel.ShowErrorBorder = Visibility.Collapsed;
            this.ViewModel.AppPreferences = appPreferences;
            // A fresh DebugDataViewModel replaces the shared one; its GetDebugMessages event is
            // subscribed further down in this constructor.
            DebugDataViewModel.Instance = new DebugDataViewModel();

            // FormType follows the saved default connection type; if the type matches none of the
            // three branches, FormType keeps whatever value it already had.
            if (appPreferences.DefaultConnectionType == MainAppPreferences.ConnectionType.Local)
            {
                this.FormType = MainWindowFormType.Local;
            }
            else if (appPreferences.DefaultConnectionType == MainAppPreferences.ConnectionType.Server)
            {
                this.FormType = MainWindowFormType.Server;
            }
            else if (appPreferences.DefaultConnectionType == MainAppPreferences.ConnectionType.Virtual)
            {
                this.FormType = MainWindowFormType.VirtualDevices;
            }

            // Subscribing before InitializeComponent means errors reported through ErrorLogClass
            // while the XAML loads already reach Libraries_OnError.
            ErrorLogClass.GetError += Libraries_OnError;
            InitializeComponent();

            var assembly = Assembly.GetExecutingAssembly();
            var version = assembly.GetName().Version;
            // The title is the resource title followed by the full four-part assembly version.
            this.ViewModel.Title = string.Format("{0} {1}", Properties.Resources.MainWindow_Title, version);

            // The task list starts empty; entries are added elsewhere as terminal tasks are
            // tracked.
            this.ViewModel.TerminalTasks = new ObservableCollection<TaskInformation>();

            // The data log view is bound to its source only when the preference shows that panel,
            // so a hidden panel never gets items.
            if (this.ViewModel.AppPreferences.IsDataLogPanelVisible)
            {
                this.DataLogView.ViewModel.LogItems = this.DataLogItemsSource;
            }

            this.OnlineEventLog.ViewModel.LogItems = this.OnlineEventSource;
            // The online event log hides its "show only data" checkbox.
            this.OnlineEventLog.chkShowOnlyData.Visibility = Visibility.Hidden;

            if (this.ViewModel.AppPreferences.IsNetDataLogPanelVisible)
            {
                this.NetDataLogView.ViewModel.LogItems = this.NetDataLogItemsSource;
                this.NetDataLogView.chkShowOnlyData.Visibility = Visibility.Hidden;
            }

            // Each optional tab or panel is shown or collapsed from its preference flag; Collapsed
            // also removes it from the layout.
            this.StandManagerViewTab.Visibility = this.ViewModel.AppPreferences.IsStandPanelVisible
                ? Visibility.Visible
                : Visibility.Collapsed;
            this.LogicScriptPanel.Visibility = this.ViewModel.AppPreferences.IsLogicScriptVisible
                ? Visibility.Visible
                : Visibility.Collapsed;
            // The online check tab needs both its preference flag and a Local form type; in Server
            // or virtual mode it is always collapsed.
            this.OnlineCheckTab.Visibility = this.ViewModel.AppPreferences.IsOnlineCheckVisible
                                             && this.FormType == MainWindowFormType.Local
                ? Visibility.Visible
                : Visibility.Collapsed;

            // ybaow3EfFH keeps the shared ConfigurationClientService instance, which is given this
            // window and forwards its errors to ErrorLogClass.
            this.ybaow3EfFH = ConfigurationClientService.Instance;
            this.ybaow3EfFH.MainWindowInstance = this;
            this.ybaow3EfFH.OnError += ErrorLogClass.OnGetError;
            

            DebugDataViewModel.Instance.GetDebugMessages += Instance_GetDebugMessages;

            // The event log view's data request and its four buttons (get, restore, save, clear)
            // are routed to this window's handlers.
            this.eventLogView.GetEventData += eventLogView_GetEventData;
            this.eventLogView.btnGetEventsLog.Click += btnGetEventsLog_Click;
            this.eventLogView.btnRestoreEventLog.Click += btnRestoreEventLog_Click;
            this.eventLogView.btnSaveEventLog.Click += btnSaveEventLog_Click;
            this.eventLogView.btnClearEventLog.Click += btnClearEventLog_Click;

            // This DispatcherTimer overload takes a callback and starts the timer at once, so
            // UpdateTerminalWaitingStatuses runs every 2000 ms at DataBind priority on this
            // window's dispatcher, even though the timer is held only in a local variable.
            System.Windows.Threading.DispatcherTimer dispatcherTimer =
                new System.Windows.Threading.DispatcherTimer(
                    TimeSpan.FromMilliseconds(2000), DispatcherPriority.DataBind, UpdateTerminalWaitingStatuses,
                    this.Dispatcher);

            (
                new Thread(new ThreadStart(SharedStaticClass.InitializeGMapPreferences))
            ).Start();

            // All three panels share the view model's RestoreDeviceProfileCommand, so a restore
            // triggered from any of them runs the same command.
            myTermPanelWire.RestoreDeviceProfileComand = this.ViewModel.RestoreDeviceProfileCommand;
            myInputWiresPanel.RestoreDeviceProfileComand = this.ViewModel.RestoreDeviceProfileCommand;
            myTermPanelPref.RestoreDeviceProfileComand = this.ViewModel.RestoreDeviceProfileCommand;

            // Only the Local form type starts a background worker; it calls
            // LoadDevicesUnconfiguredPreferences every 20 seconds and its handle is kept in
            // EfcogTAgsg.
            if (this.FormType == MainWindowFormType.Local)
            {
                this.EfcogTAgsg = WorkerController.Instance.StartWorker(TimeSpan.FromSeconds(20), LoadDevicesUnconfiguredPreferences);
            }
        }

        /// <summary>
        /// A double-click on a terminal row asks the application server for that terminal's
        /// information.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void rgvTerminals_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Other connection kinds are ignored, because GetTerminalInfo exists only on
            // ScoutAppServerConnect.
            if (!(this.Ft2ovcNpGh is ScoutAppServerConnect))
                return;

            DeviceInformation info = rgvTerminals.SelectedItem as DeviceInformation;

            // Nothing is requested with no selected row or when the device can already be
            // configured; only devices with CanConfig false are queried.
            if (info == null || info.CanConfig)
                return;

            ScoutAppServerConnect connector = (ScoutAppServerConnect)this.Ft2ovcNpGh;
            // The device is identified by its serial id and by its protocol code narrowed to a
            // byte and cast to ObsoleteDeviceProtocolCode.
            connector.GetTerminalInfo(new DeviceId
            {
                SerialId = info.SerialId,
                Protocol = (ObsoleteDeviceProtocolCode)(byte)info.ProtocolCode
            });
        }

        /// <summary>
        /// Reconnects after the settings change and refreshes the title, status and progress bar;
        /// it does nothing while Ft2ovcNpGh is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AppSettingsChanged(object appPrefObject)
        {
            if (this.Ft2ovcNpGh == null)
                return;

            Assembly assembly = Assembly.GetExecutingAssembly();
            var version = assembly.GetName().Version;

            // The old terminal views are cleared through DispatcherInvoke before any new
            // connection attempt, so stale data is not shown while connecting.
            this.DispatcherInvoke(this.ClearViews);

            string result = string.Empty;

            // Server flow: progress goes from 0.0 to 0.1 after the connection check, 0.4 after
            // login and 0.6 after the list request; each failure clears ConfigTransport, hides the
            // bar and stops.
            if (this.Ft2ovcNpGh is ServerConnect)
            {
                this.ViewModel.Title = string.Format(
                    "{0} RFID {1}:{2} (v. {3})",
                    Properties.Resources.ConnectionTypeWindow_TerminalConfigurator,
                    ((ServerConnect)this.Ft2ovcNpGh).ServerIp,
                    ((ServerConnect)this.Ft2ovcNpGh).Port,
                    version);
                this.ViewModel.Status = Properties.Resources.ConnectionTypeWindow_ConnectToServer;
                this.ViewModel.MainStatusProgressBarVisibility = Visibility.Visible;
                this.ViewModel.MainStatusProgressBarValue = 0.0;

                // A server that is not connected is reported in a message box rather than in the
                // status line, and login is not attempted.
                if (!this.Ft2ovcNpGh.IsConnected)
                {
                    this.ConfigTransport = null;
                    MessageBox.Show(
                        Properties.Resources.ConnectionTypeWindow_ServerConnectError,
                        Properties.Resources.ConnectionTypeWindow_ServerConnect,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                    this.ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
                    return;
                }

                this.ViewModel.MainStatusProgressBarValue = 0.1;

                // Login returns the failure text in result, which goes into the status line
                // together with the version.
                if (!this.Ft2ovcNpGh.Login(out result))
                {
                    this.ConfigTransport = null;
                    this.ViewModel.Status = string.Format(
                        "{0} v. {2}: {1} : {3}",
                        Properties.Resources.ConnectionTypeWindow_TerminalConfigurator,
                        Properties.Resources.MainWindow_NoConnection,
                        result,
                        version);
                    this.ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
                    return;
                }

                this.ViewModel.MainStatusProgressBarValue = 0.4;
                this.ViewModel.Status = Properties.Resources.MainWindow_Connected;

                // The terminal list is requested only after a successful login.
                this.GetDevicesList();
                this.ViewModel.MainStatusProgressBarValue = 0.6;
            }
            else if (this.Ft2ovcNpGh is LocalConnect)
            {
                // Local flow: there is no IsConnected check and no progress steps; the title shows
                // the port name, and a failed login reports that the port could not be opened.
                this.ViewModel.Title = string.Format(
                    "{0} RFID {1} (v. {2})",
                    Properties.Resources.ConnectionTypeWindow_TerminalConfigurator,
                    ((LocalConnect)this.Ft2ovcNpGh).PortName,
                    version);

                if (!this.Ft2ovcNpGh.Login(out result))
                {
                    this.ConfigTransport = null;
                    this.ViewModel.Status = string.Format(
                        "{0} v. {2}: {1} : {3}",
                        Properties.Resources.ConnectionTypeWindow_TerminalConfigurator,
                        Properties.Resources.MainWindow_CantOpenComPort,
                        result,
                        version);
                    this.ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
                    return;
                }

                // For a local port the list is fetched only when the preferences object is a
                // MainAppPreferences with IsAutoRefreshLocalVersion set; otherwise the user must
                // request it.
                if (appPrefObject is MainAppPreferences && ((MainAppPreferences)appPrefObject).IsAutoRefreshLocalVersion)
                    this.GetDevicesList();
            }
            //Use app server
            else if (this.Ft2ovcNpGh is ScoutAppServerConnect)
            {
                // Application server flow: the same steps and progress values as the server
                // branch, but with ScoutAppServerConnect's address and port.
                this.ViewModel.Title = string.Format(
                    "{0} RFID {1}:{2} (v. {3})",
                    Properties.Resources.ConnectionTypeWindow_TerminalConfigurator,
                    ((ScoutAppServerConnect)this.Ft2ovcNpGh).ServerIp,
                    ((ScoutAppServerConnect)this.Ft2ovcNpGh).Port,
                    version);
                this.ViewModel.Status = Properties.Resources.ConnectionTypeWindow_ConnectToServer;
                this.ViewModel.MainStatusProgressBarVisibility = Visibility.Visible;
                this.ViewModel.MainStatusProgressBarValue = 0.0;

                if (!this.Ft2ovcNpGh.IsConnected)
                {
                    this.ConfigTransport = null;
                    MessageBox.Show(
                        Properties.Resources.ConnectionTypeWindow_ServerConnectError,
                        Properties.Resources.ConnectionTypeWindow_ServerConnect,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information);
                    this.ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
                    return;
                }

                this.ViewModel.MainStatusProgressBarValue = 0.1;

                if (!this.Ft2ovcNpGh.Login(out result))
                {
                    this.ConfigTransport = null;
                    this.ViewModel.Status = string.Format(
                        "{0} v. {2}: {1} : {3}",
                        Properties.Resources.ConnectionTypeWindow_TerminalConfigurator,
                        Properties.Resources.MainWindow_NoConnection,
                        result,
                        version);
                    this.ViewModel.MainStatusProgressBarVisibility = Visibility.Collapsed;
                    return;
                }

                this.ViewModel.MainStatusProgressBarValue = 0.4;
                this.ViewModel.Status = Properties.Resources.MainWindow_Connected;

                this.GetDevicesList();
                this.ViewModel.MainStatusProgressBarValue = 0.6;
            }
        }

        #region Update screen functions
        /// <summary>
        /// Очистка всех данных терминла
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearDeviceList()
        {
            // Runs the same ClearViews step that AppSettingsChanged runs before reconnecting, and
            // also through DispatcherInvoke.
            this.DispatcherInvoke(this.ClearViews);
        }

        /// <summary>
        /// Fills the tab views for the current device by running FillMainPreferencesView through
        /// DispatcherInvoke.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillTabViews(UniqueTerminalId terminalId)
        {
            //Заполняем данные в закладках
            this.DispatcherInvoke(() => this.FillMainPreferencesView());
        }

        /// <summary>
        /// Binds the main preferences grid and its warning label to CurrentDevice and clears the
        /// unsaved-changes marker from the panel header.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillMainPreferencesView()
        {
            try
            {
                // A missing grid is thrown as an exception and ends in the catch, so it is only
                // logged and nothing is bound.
                if (this.rgvMainPreferences == null)
                    throw new ArgumentNullException();

                // This removes the " *" that RgvMainPreferences_CellEditEnded appends, so after a
                // refill the header reads as unchanged.
                this.dpMainPreferences.Header = this.dpMainPreferences.Header.ToString().Replace(" *", "");
                this.rgvMainPreferences.DataContext = this.CurrentDevice;
                this.rgvMainPreferencesWarningLabel.DataContext = this.CurrentDevice;

                //Groups
                if (this.rgvMainPreferences.GroupDescriptors != null
                    && this.rgvMainPreferences.GroupDescriptors.Count == 0)
                {
                    GroupDescriptor descriptor;
                    // Grouping by GroupTitle, ascending, is added only while the grid has no group
                    // descriptors, so repeated fills do not add one more grouping each time.
                    var groupDescriptor =
                        new GroupDescriptor { Member = "GroupTitle", SortDirection = ListSortDirection.Ascending, DisplayContent = "GroupTitle" };
                    descriptor = groupDescriptor;

                    this.rgvMainPreferences.GroupDescriptors.Add(descriptor);
                }
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// After a committed edit, marks the main preferences as changed: " *" is added to the
        /// header and MainConfigChanged is set on the matching device entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RgvMainPreferences_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            if (this.CurrentDevice == null)
                return;

            try
            {
                if (e.EditAction == GridViewEditAction.Commit)
                {
                    // Cancelled edits and edits whose new value is null or not different from the
                    // old one are ignored.
                    if (e.OldData != e.NewData && e.NewData != null)
                    {
                        // The header check makes the marker appear only once; further edits leave
                        // both the header and the device flag as they are.
                        if (!this.dpMainPreferences.Header.ToString().Contains('*'))
                        {
                            this.dpMainPreferences.Header += " *";

                            // The device entry is looked up by CurrentDevice's serial id; if none
                            // is found, only the header shows the change.
                            var deviceInformation = this.ViewModel.DevicesInformation.FindBySerialId(this.CurrentDevice.SerialId);
                            if (deviceInformation != null)
                                deviceInformation.MainConfigChanged = true;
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
        /// Keeps the fluid content of a tile in step with the tile state: only Maximized gives
        /// Large content, and Minimized and every other state give Small.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnTileViewItemStateChanged(object s, RadRoutedEventArgs e)
        {
            try
            {
                RadTileViewItem tileViewItem = e.Source as RadTileViewItem;

                if (tileViewItem != null)
                {
                    // The first RadFluidContentControl among the tile's children is used; a tile
                    // without one is left unchanged.
                    RadFluidContentControl fluidContentControl =
                        tileViewItem.ChildrenOfType<RadFluidContentControl>().FirstOrDefault();

                    if (fluidContentControl != null)
                    {
                        switch (tileViewItem.TileState)
                        {
                            case TileViewItemState.Maximized:
                                fluidContentControl.State = FluidContentControlState.Large;
                                break;

                            case TileViewItemState.Minimized:
                                fluidContentControl.State = FluidContentControlState.Small;
                                break;

                            default:
                                fluidContentControl.State = FluidContentControlState.Small;
                                break;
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
        /// When a wire tile's content changes size, restores the tile position and binds its small
        /// port view to the matching wire of CurrentDevice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WireStateChanged(object s, FluidContentControlStateChangedEventArgs e)
        {
            try
            {
                if (!(s is RadFluidContentControl))
                    return;

                var radFluidContentControl = (RadFluidContentControl)s;
                RadTileViewItem radTileViewItem = radFluidContentControl.Parent as RadTileViewItem;
                if (radTileViewItem == null)
                    return;

                // The tile Tag holds "position:wire"; for example "3:12" sets Position to 3 and
                // looks up the wire with N equal to 12.
                string[] locationTagArray = radTileViewItem.Tag.ToString().Split(':');

                if (locationTagArray.Length < 2)
                    return;
                // A Tag part that is not a number from 0 to 255 makes byte.Parse throw, and the
                // catch only logs the error.
                byte wirePortNumber = byte.Parse(locationTagArray[1]);
                radTileViewItem.Position = byte.Parse(locationTagArray[0]);

                if (this.CurrentDevice == null)
                    return;

                // Large, Normal and Small states are all handled the same way; any other state
                // changes nothing.
                switch (e.NewState)
                {
                    case FluidContentControlState.Large:
                    case FluidContentControlState.Normal:
                    case FluidContentControlState.Small:
                        RadFluidContentControl smallRadFluidContentControl =
                            radTileViewItem.Content as RadFluidContentControl;
                        if (smallRadFluidContentControl == null)
                            return;

                        PortView smallPortView = smallRadFluidContentControl.SmallContent as PortView;

                        if (smallPortView == null)
                            return;

                        // Source is cleared and then set to the first wire whose N matches the
                        // tag; when no wire matches, it stays null.
                        smallPortView.Source = null;
                        smallPortView.Source =
                            this.CurrentDevice.Wires.FirstOrDefault(item => item.N == wirePortNumber);
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// Builds one tile item per wire value, each with a large view that can send output packs
        /// and a small view, then replaces the ports view items in one assignment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshPortViewData(PortsView portsView, ScoutDevice scoutDevice, List<WireValues> values, bool parsePreferences)
        {
            try
            {
                // A null device or value list leaves the current tiles in place.
                if (scoutDevice == null || values == null)
                    return;

                // The tile view gets as many columns as the device capability reports for its
                // connectors.
                portsView.rtv.MaxColumns = scoutDevice.Capability.ConnectorColumnsCount;
                List<PortItemViewModel> result = new List<PortItemViewModel>();

                for (int i = 0; i < values.Count; i++)
                {
                    LargePortView tempPortView = new LargePortView { Wire = values[i], Device = scoutDevice };

                    // Each large view's OnCreateOutputPack goes to
                    // tempPortView_OnCreateOutputPack, which sends the pack over the current
                    // connection.
                    tempPortView.OnCreateOutputPack += this.tempPortView_OnCreateOutputPack;

                    PortView tempSmallPortView = new PortView{ Source = values[i] };

                    var portItemViewModel = new PortItemViewModel(tempPortView, tempSmallPortView, values[i]);
                    result.Add(portItemViewModel);
                }

                // A new collection is assigned instead of adding items one at a time, so the view
                // is given the whole set of ports at once.
                portsView.Items = new ObservableCollection<PortItemViewModel>(result);
                GC.Collect(0, GCCollectionMode.Forced);
                GC.Collect(1, GCCollectionMode.Forced);
                GC.Collect(2, GCCollectionMode.Forced);
                GC.Collect();
                GC.WaitForFullGCComplete();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// Resets the tile view theme and disposes the large and default content of every port
        /// item, then clears the ports view items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisposePortViewData(PortsView portsView)
        {
            var radTileView = portsView.rtv;
            Telerik.Windows.Controls.StyleManager.SetTheme(radTileView, new Telerik.Windows.Controls.Office_BlueTheme());
            if (radTileView.Items != null)
            {
                if (radTileView.Items.Count > 0)
                {
                    // Items that are not PortItemViewModel are skipped and not disposed.
                    foreach (var item in radTileView.Items)
                    {
                        PortItemViewModel itemViewModel = item as PortItemViewModel;

                        if (itemViewModel != null)
                        {
                            itemViewModel.LargeContent.Dispose();
                            itemViewModel.LargeContent = null;

                            itemViewModel.DefaultContent.Dispose();
                            itemViewModel.DefaultContent = null;
                        }
                    }

                    // Items are cleared only when the tile view had at least one item; an empty or
                    // null item list leaves portsView.Items as it is.
                    portsView.Items = null;
                }
            }
        }

        /// <summary>
        /// A second click in a row (ClickCount 2) is passed on to the mouse-up handler, so a
        /// double-click maximizes the tile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RadTileView_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                RadTileView_OnMouseUp(sender, e);
            }
        }

        /// <summary>
        /// Maximizes the tile the click came from: the sender itself if it is a tile, otherwise the
        /// nearest RadTileViewItem up its logical parent chain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RadTileView_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException("There is no e value.");

            var elem = sender as FrameworkElement;

            if (elem == null)
                return;

            // A sender that is itself a tile is maximized at once, and no parents are searched.
            if (elem is RadTileViewItem)
            {
                var tileViewItem = (RadTileViewItem) elem;

                tileViewItem.TileState = TileViewItemState.Maximized;
                return;
            }

            // The walk stops at the first tile found or when Parent yields no FrameworkElement; if
            // no tile is found, nothing changes.
            do
            {
                elem = elem.Parent as FrameworkElement;

                if (elem == null || !(elem is RadTileViewItem))
                    continue;

                var tileViewItem = (RadTileViewItem)elem;

                tileViewItem.TileState = TileViewItemState.Maximized;
                break;
            }
            while (elem != null);
        }

        /// <summary>
        /// Sends the pack that a port view built to the device named in the event, using the pack
        /// type as a ushort command code and its data bytes as payload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tempPortView_OnCreateOutputPack(object s, CreatePackDataEventArgs e)
        {
            if (e == null)
                return;

            // Without a connection the pack is dropped silently.
            if (this.Ft2ovcNpGh != null)
            {
                this.Ft2ovcNpGh.SendCommand(e.Device.Identificator, (ushort)e.Pack.Type, e.Pack.GetDataBytes().ToArray());
            }
        }
        #endregion

        #region Requests to get data

        /// <summary>
        /// Получение списка доступных терминалов
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetDevicesList()
        {
            // Without a connection the user gets a message box and no request is sent.
            if (this.Ft2ovcNpGh == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_NoConnection, Properties.Resources.MainWindow_GetTerminalList,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            // Asks the connection for the terminals available to it; this is reached after a
            // server login, or after a local login when auto refresh is on.
            this.Ft2ovcNpGh.GetValidTerminals();

        }

        #endregion


    }
}
