/*
 * Private helpers for the main window: small predicates that filter tasks, wire groups, sensors,
 * terminal records and device nodes, plus handlers that clear event, task and device state.
 * InitializeStandManagerPanel gives the stand manager view model the shared transport, device list
 * and task collection, and subscribes the window's clearing methods to its events.
 * OnMainViewModelPropertyChanged then keeps the stand panel's device list in step with the main
 * view model. Several helpers read CurrentDevice or _activeDevice, so those must be set before the
 * helpers are called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Scout.Common.Enums;
using Scout.MT600.Configuration;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Transport;

namespace ScoutConfig.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Private Methods

        private bool IsActiveDeviceTask(TaskInformation task)
        {
            // A task belongs to the active device when its signature's UniqueID equals the active
            // device's identifier, so _activeDevice must be set first.
            return task.TaskSignature.UniqueID.Equals(_activeDevice.Identificator);
        }

        private static bool IsFirstWireGroup(WireValues wire)
        {
            // Wire groups are told apart only by WireGroupId: 0 is the first group and 1 the
            // second, so any other id matches neither.
            return wire.WireGroupId == 0;
        }

        private static bool IsSecondWireGroup(WireValues wire)
        {
            return wire.WireGroupId == 1;
        }

        private void OnClearEventsClick(object sender, RoutedEventArgs e)
        {
            // The stored events are cleared only when a device is selected and has an entry, but
            // the log view is reset to null in every case, so the display empties even with no
            // device.
            if (CurrentDevice != null)
                if (TerminalEvents.ContainsKey(CurrentDevice.Identificator))
                {
                    TerminalEvents[CurrentDevice.Identificator].Clear();
                }
            eventLogView.ViewModel.Events = null;
        }

        private void InitializeStandManagerPanel()
        {
            // If the stand view or its view model does not exist yet, nothing is configured and no
            // handlers are attached.
            if (StandManagerView != null && StandManagerView.ViewModel != null)
            {
                StandManagerViewTab.Visibility = ViewModel.AppPreferences.IsStandPanelVisible ? Visibility.Visible : Visibility.Collapsed;
                StandManagerView.ViewModel.ConfigTransport = _configTransport;
                StandManagerView.ViewModel.DevicesInformation = ViewModel.DevicesInformation;
                // This keeps the panel in step when the main view model later assigns a new
                // DevicesInformation list.
                ViewModel.PropertyChanged += OnMainViewModelPropertyChanged;
                StandManagerView.ViewModel.TerminalTasks = ViewModel.TerminalTasks;
                // Both handlers run on ClearTasks, so a clear from the stand panel empties the
                // terminal tasks and the data log together.
                StandManagerView.ViewModel.ClearTasks += ClearTerminalTasks;
                StandManagerView.ViewModel.ClearTasks += DataLogItemsSource.Clear;
                StandManagerView.ViewModel.OwnerWindow = this;
                StandManagerView.ViewModel.ClearDeviceList += ClearDeviceList;
                StandManagerView.ViewModel.SetCurrentDevice += OnStandSetCurrentDevice;
                // The two visibilities are always set opposite: Profy stand mode shows script
                // text, and any other mode shows script buttons.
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
        }

        private void OnMainViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(52054))
            {
                // The sender is cast to MainWindowModel, so this handler must only be attached to
                // that view model.
                StandManagerView.ViewModel.DevicesInformation = ((MainWindowModel)sender).DevicesInformation;
            }
        }

        private void ClearTerminalTasks()
        {
            ViewModel.TerminalTasks.Clear();
        }

        private void ClearCurrentDeviceAndTerminals()
        {
            // The selection is reset first. The device list is then emptied in place, and the
            // last-fetched terminals become an empty array rather than null. A LocalConnect
            // transport also drops its own terminal list.
            CurrentDevice = null;
            if (ViewModel.DevicesInformation != null)
                ViewModel.DevicesInformation.Clear();
            if (ViewModel.TerminalsWeGetLastTime != null)
                ViewModel.TerminalsWeGetLastTime = new ConfigurationTerminalInfo[0];
            if (_configTransport != null)
                if (_configTransport is LocalConnect)
                {
                    ((LocalConnect)_configTransport).ClearTerminals();
                }
        }

        private static string FormatDeviceCapability(DeviceCapability capability)
        {
            // The device type, hardware version and firmware version fill the format string's
            // three placeholders in that order.
            return string.Format(jwdeUOMX0Jl2rl7tdh1.i9WckMM7FJWX767u1ZW.pUAoq95LOX(88520), capability.DeviceType, capability.HardwareVersion, capability.FirmwareVersion);
        }

        private void UpdateViewStateOnDispatcher()
        {
            DispatcherInvoke(new Action(UpdateViewState));
        }

        private static bool IsStringSensor(Sensor sensor)
        {
            return sensor.DataType == DataType.String;
        }

        private bool IsCurrentDeviceTerminalInfo(ConfigurationTerminalInfo terminalInfo)
        {
            // Only the serial ids are compared, and CurrentDevice must be non-null.
            return terminalInfo.SerialId == CurrentDevice.Identificator.SerialId;
        }

        private static bool HasNodes(DeviceInformation deviceInformation)
        {
            return deviceInformation.Nodes != null;
        }

        private static List<ScoutDevice> GetWaitingNodes(DeviceInformation deviceInformation)
        {
            ScoutDeviceList nodes = deviceInformation.Nodes;
            // Nodes must be non-null, which HasNodes checks. The result is a new list holding only
            // the nodes in WaitingConnection mode.
            return nodes.Where(IsWaitingConnection).ToList();
        }

        private static IEnumerable<ScoutDevice> SelectDevices(List<ScoutDevice> devices)
        {
            // The same list is returned as an IEnumerable, with no filtering or copying.
            return devices;
        }

        private static bool IsWaitingConnection(ScoutDevice device)
        {
            return device.WorkMode == VirtualWorkMode.WaitingConnection;
        }

        private static bool IsElementEnabled(ContentElement element)
        {
            return element.IsEnabled;
        }

        /// <summary>
        /// This is an empty completion callback, so any asynchronous call given it has its result
        /// ignored.
        /// </summary>
        private static void IgnoreAsyncResult(IAsyncResult result)
        {
        }

        #endregion Private Methods
    }
}
