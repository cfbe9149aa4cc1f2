/*
 * Builds the device list shown in the main window and handles its toolbar buttons: loading virtual
 * devices, showing terminal tasks, asking for debug data, and sending firmware, port settings or
 * main settings to the selected terminals. The write buttons share one flow: they check for a
 * current device and a transport in Ft2ovcNpGh, then collect the selection with
 * GetSelectedDeviceInformations. Next they confirm with the user and send one payload per target.
 * For each task they get back, they queue a follow-up call through ybaow3EfFH, which sends
 * IntrruptFirmwareUpdate to that terminal once the task finishes. Errors in the sending steps go
 * to ErrorLogClass rather than to the user.
 */
using Microsoft.Win32;
using Scout.Common.Libraries.Data;
using Scout.MT600.Configuration;
using ScoutConfig.ConnectClasses;
using ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Transport;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace ScoutConfig.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Конструктор главного окна

        /// <summary>
        /// Сформировать список виртуальных устройств
        /// </summary>
        private void SetVirtualDevicesList()
        {
            // Builds one DeviceInformation group per run of capabilities that share DeviceType and
            // HardwareVersion, and nests a ScoutDevice for each capability under it; if the
            // singleton is null nothing is added and the form type is left unchanged.
            CapabilityDevicesList list = CapabilityDevicesList.Instance;
            if (list == null)
                return;

            // The -1 starting values only matter together with the null currentDevice check, which
            // is what forces a new group on the first capability.
            int cDeviceType = -1;
            int cHardwareVersion = -1;
            DeviceInformation currentDevice = null;
            byte devNumber = 0;
            // Sorting is by Tip only, so a group closes whenever the next capability differs in
            // type or hardware version. For example, Tips A(type 1, hw 2), B(type 1, hw 2), C(type
            // 3, hw 1) give two groups: A and B as devices 0 and 1, then C as device 0.
            foreach (DeviceCapability capability in list.OrderBy(p => p.Tip))
            {
                if ((currentDevice == null) || (cDeviceType != capability.DeviceType) ||
                    (cHardwareVersion != capability.HardwareVersion))
                {
                    // A group is added to the list only when the next one starts, so the last open
                    // group has to be added after the loop.
                    if (currentDevice != null)
                    {
                        ViewModel.DevicesInformation.Add(currentDevice);
                    }
                    // The group's SerialId, "Tip HardwareVersion", is also passed to each nested
                    // ScoutDevice below, which ties the children to their group row.
                    currentDevice = new DeviceInformation
                    {
                        CanConfig = true,
                        DeviceType = capability.DeviceType,
                        NetNumber = 9,
                        SerialId = string.Format("{0} {1}", capability.Tip, capability.HardwareVersion),
                        TerminalGroup = capability.Tip,
                        Type = ScoutConfig.Properties.Resources.MainWindow_SendGetTerminalListToServer_Virtuals,
                        Version = "",
                        WorkMode = VirtualWorkMode.Off
                    };
                    cDeviceType = capability.DeviceType;
                    cHardwareVersion = capability.HardwareVersion;
                    // Device numbers restart at zero inside each group and are bytes, so they only
                    // count up within the current group.
                    devNumber = 0;
                }

                var device = new ScoutDevice(capability, currentDevice.SerialId, devNumber);
                device.CanConfig = true;
                device.CanChangeMainPreferences = true;
                devNumber++;

                // Each wire gets the first protocol it supports as its active protocol; wires with
                // no supported protocol keep whatever ProtocolCapability they already had.
                foreach (WireValues wireValue in device.Wires)
                {
                    var protocol = wireValue.SupportedProtocols.FirstOrDefault();
                    if (protocol == null)
                        continue;

                    wireValue.ProtocolCapability = protocol;
                }
                currentDevice.Nodes.Add(device);
            }
            // Covers the final group; when the capability list is empty currentDevice stays null
            // and no row is added.
            if (currentDevice != null)
            {
                ViewModel.DevicesInformation.Add(currentDevice);
            }
            // The form type is set before the grid refresh so the refresh runs in virtual-device
            // mode.
            FormType = MainWindowFormType.VirtualDevices;
            RefreshDevicesGrid();
        }

        /// <summary>
        /// Обработка выдачи/отмены выдачи задания
        /// </summary>
        private void RefreshTerminalTasks()
        {
            try
            {
                // Setting ItemsSource to null first forces the grid to rebind even when
                // TerminalTasks is the same collection instance as before.
                this.rgvTasks.ItemsSource = null;
                this.rgvTasks.ItemsSource = ViewModel.TerminalTasks;

                //группировка
                if (this.rgvTasks.GroupDescriptors != null && this.rgvTasks.GroupDescriptors.Count == 0)
                {
                    // The IsCompleted grouping is added only when the grid has no group
                    // descriptors, so repeated refreshes do not stack groups. Descending order
                    // lists the true (completed) group first.
                    this.rgvTasks.GroupDescriptors.Add(new ColumnGroupDescriptor { Column = this.rgvTasks.Columns["IsCompleted"], SortDirection = System.ComponentModel.ListSortDirection.Descending });

                    // The grouped column is hidden because its value already shows in the group
                    // header.
                    rgvTasks.Columns["IsCompleted"].IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure while rebinding is logged and the grid keeps whatever state it
                // reached.
                ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// Изменение режима отображения группировки по колонкам по наличию группировки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTasksTable_Grouping(object sender, GridViewGroupingEventArgs e)
        {
            var rgv = sender as RadGridView;

            // Grouping events without a descriptor carry no column to show or hide, so they are
            // ignored.
            if (e.GroupDescriptor == null)
                return;

            // The two descriptor kinds name their column differently: a GroupDescriptor by its
            // Member, a ColumnGroupDescriptor by the column's UniqueName. The helper receives that
            // name together with the grouping action.
            if (e.GroupDescriptor is GroupDescriptor)
                SharedStaticClass.ShowCollapseColumnWhenGrouping(rgv, e.Action, (e.GroupDescriptor as GroupDescriptor).Member);
            else if (e.GroupDescriptor is ColumnGroupDescriptor)
                SharedStaticClass.ShowCollapseColumnWhenGrouping(rgv, e.Action, (e.GroupDescriptor as ColumnGroupDescriptor).Column.UniqueName);
        }
        #endregion

        /// <summary>
        /// Обработчик запроса на получение событий терминала
        /// </summary>
        /// <param name="unitedEvents"></param>
        void OnRequireDebugData(List<EventInfoEx> unitedEvents)
        {
            // Without a transport there is nowhere to send the request, and the cached events are
            // left untouched.
            if (ConfigTransport == null)
                return;

            // The loop finds one address range that covers every requested event. Starting at
            // UInt32.MaxValue and 0 lets the first event set both bounds. For example, events
            // 100–200 and 50–150 give a single request for 50–200.
            UInt32 startAddress = UInt32.MaxValue;
            UInt32 endAddress = 0;
            foreach (var eventInfo in unitedEvents)
            {
                // Очищаем старые данные
                if (TerminalEvents.ContainsKey(CurrentDevice.Identificator) && TerminalEvents[CurrentDevice.Identificator].ContainsKey(eventInfo))
                {
                    // Cached events of the current device are emptied for each requested event
                    // type, so the reply replaces them instead of being appended.
                    TerminalEvents[CurrentDevice.Identificator][eventInfo].Clear();
                }

                if (endAddress < eventInfo.EndAddress)
                    endAddress = eventInfo.EndAddress;
                if (startAddress > eventInfo.StartAddress)
                    startAddress = eventInfo.StartAddress;
            }

            // Запрашиваем события
            if (endAddress != 0)
            {
                // A zero end address means the list was empty or every event ended at 0, and then
                // no request is sent.
                ConfigTransport.GetDebugData(CurrentDevice.Identificator, startAddress, endAddress);
            }
        }

        /// <summary>
        /// Запросить очередные события за указанный период
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="args">Аргументы</param>
        void OnRequireDebugMessages(object sender, GetDebugMessagesEventArgs args)
        {
            // Both request kinds need the device capability to pick the log format, so nothing is
            // sent without it.
            if (ConfigTransport == null || CurrentDevice == null || CurrentDevice.Capability == null)
                return;

            // Log version 2 uses the GetDebugInfo request; every other version uses
            // GetDebugMessages. The view model flag then tells it which reply format to expect.
            if (CurrentDevice.Capability.DebugLogVersion == 2)
            {
                ConfigTransport.GetDebugInfo(CurrentDevice.Identificator, args.DateFrom, args.DateTo);

                // установим флаг который говорит модели что идет запрос новой версии событий
                DebugDataViewModel.Instance.IsDebugInfoReceivingNow = true;
            }
            else
            {
                ConfigTransport.GetDebugMessages(CurrentDevice.Identificator, args.DateFrom, args.DateTo);

                // установим флаг который говорит модели что идет запрос старой версии событий
                DebugDataViewModel.Instance.IsDebugInfoReceivingNow = false;
            }
        }

        private void OnbtnSaveDeviceProfile_Click(object sender, RoutedEventArgs e)
        {
            // Saves the profile of CurrentDevice, whatever is selected in the grid.
            SharedStaticClass.SaveDeviceProfile(CurrentDevice);
        }

        #region Обработчики кнопок действий

        private void OnbtnUpdateFirmWare_Click(object sender, RoutedEventArgs e)
        {
            // Firmware is only sent through the transport in Ft2ovcNpGh, so without it the user is
            // warned and nothing else runs.
            if (Ft2ovcNpGh == null)
            {
                MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_NoTransportToFwUpdate, ScoutConfig.Properties.Resources.MainWindow_UpdateFirmWare, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            List<DeviceInformation> canResetDevices;
            // The list of all selected devices is the send target. canResetDevices is only checked
            // for being non-empty, which decides the kind of confirmation below.
            List<DeviceInformation> selectedDevicesIds = GetSelectedDeviceInformations(out canResetDevices);
            if (selectedDevicesIds.Count == 0)
            {
                MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_OnbtnUpdateFirmWare_NoTerminalsChecked, ScoutConfig.Properties.Resources.MainWindow_UpdateFirmWare, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            string question;
            // If the check reports a mismatch, its text is shown as a yes/no question, and No
            // cancels the update.
            if (!SelectedDeviceAndFirmwareIsSame(out question))
            {
                if (MessageBox.Show(question, "Вопрос",MessageBoxButton.YesNo) == MessageBoxResult.No)
                   return;
            }

            string question1;
            string question2;
            // The confirmation names the device when one is selected and shows a count otherwise;
            // question2 is added to the dialog title.
            if (selectedDevicesIds.Count == 1)
            {
                string uniqueId = selectedDevicesIds[0].ToString();
                question1 = ScoutConfig.Properties.Resources.MainWindow_OnbtnUpdateFirmWare_QuestionForOneDevice + uniqueId
                    + " " + ScoutConfig.Properties.Resources.MainWindowOnbtnUpdateFirmWare_IsFullyCorrect;
                question2 = " (" + uniqueId + ")";
            }
            else
            {
                question1 = ScoutConfig.Properties.Resources.MainWindow_OnbtnUpdateFirmWare_Click_QuestionForManyDevices + selectedDevicesIds.Count + ScoutConfig.Properties.Resources.MainWindow_MeashureValue;
                question2 = " (" + selectedDevicesIds.Count+ ScoutConfig.Properties.Resources.MainWindow_MeashureValue + ")";
            }

            bool firstTime = false;
            // When canResetDevices is not empty, this warning is the only confirmation: accepting
            // it calls ResetSelection and sets firstTime, which skips the normal question below.
            if (canResetDevices.Count != 0)
            {
                if (MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_OnbtnUpdateFirmWare_QuestionCanUpdate, ScoutConfig.Properties.Resources.MainWindow_UpdateFirmWare, MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                    return;
                firstTime = true;
                ResetSelection();
            }

            if (!firstTime && MessageBox.Show(question1, ScoutConfig.Properties.Resources.MainWindow_OnbtnUpdateFirmWareTitle + question2, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
               return;

            try
            {

                // The file is picked only after confirmation, and cancelling the dialog ends the
                // update without sending anything.
                OpenFileDialog openFileDialog1 = new OpenFileDialog();

                openFileDialog1.Filter = ScoutConfig.Properties.Resources.MainWindow_UpdateFirmWareFileType;

                openFileDialog1.FileName = null;

                if (openFileDialog1.ShowDialog() != true)
                    return;
                FileStream fs = null;
                try
                {
                    // A file that cannot be opened ends the update silently, with no message and
                    // no log entry.
                    fs = new FileStream(openFileDialog1.FileName, FileMode.Open, FileAccess.Read);
                }
                catch
                {
                    return;
                }
                // The whole firmware file is read into memory once and reused for every block-size
                // group.
                byte[] fwBytes = new byte[fs.Length];
                fs.Read(fwBytes, 0, (int)fs.Length);
                fs.Close();

                // Devices are grouped by firmware block size so that each group can be sent in one
                // SendUpdate call with one payload.
                Dictionary<UInt16, List<UniqueTerminalId>> blockAndIds = new Dictionary<UInt16, List<UniqueTerminalId>>();

                foreach (DeviceInformation device in selectedDevicesIds)
                {
                    // 1024 is used when the device is not found as a ScoutDevice in the list.
                    // Otherwise its FwBlockSize is cast to UInt16, so it has to fit in 16 bits.
                    UInt16 blockSize = 1024;
                    var scoutDevice = (ViewModel.DevicesInformation.FindById(device.Identificator) as ScoutDevice);
                    if (scoutDevice != null) blockSize = (UInt16)scoutDevice.FwBlockSize;
                    
                    if (!blockAndIds.ContainsKey(blockSize))
                    {
                        blockAndIds.Add(blockSize, new List<UniqueTerminalId>());
                    }
                    blockAndIds[blockSize].Add(device.Identificator);
                }
                foreach (var blcok in blockAndIds)
                {
                    // Each payload is the bytes that ToByteArray gives for the block size,
                    // followed by the firmware. For example, two devices with block size 512 and
                    // one with 1024 lead to two SendUpdate calls with different prefixes.
                    List<byte> bytesToSend = blcok.Key.ToByteArray().ToList();
                    bytesToSend.AddRange(fwBytes);
                    Dictionary<UniqueTerminalId, ConfigurationTasksSignature> tasks;
                    // SendUpdate returns one task signature per terminal it accepted, and the
                    // follow-up call is queued for each of those.
                    Ft2ovcNpGh.SendUpdate(blcok.Value.ToArray(), bytesToSend.ToArray(), out tasks);
                    foreach (KeyValuePair<UniqueTerminalId, ConfigurationTasksSignature> task in tasks)
                    {
                        var tas = task.Value;
                        // The key is copied into a local declared inside the loop body, so each
                        // queued lambda keeps its own terminal id.
                        var terminalId = task.Key;
                        // Each completed update task triggers a reboot of only its own terminal.
                        ybaow3EfFH.EnqueueOnTaskFinished(tas, () =>
                        {
                            // выдаем задание "перезагрузка"
                            Ft2ovcNpGh.IntrruptFirmwareUpdate(new UniqueTerminalId[] { terminalId });
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here stops the remaining groups; groups already sent stay sent, and
                // their follow-ups stay queued.
                ErrorLogClass.OnGetError(ex);
            }
        }

        private void OnbtnRefreshState_Click(object sender, RoutedEventArgs e)
        {
            if (Ft2ovcNpGh != null)
            {
                // RefreshState is only asked of the transport when one exists; otherwise the
                // button does nothing.
                Ft2ovcNpGh.RefreshState();
            }
        }

        private void OnbtnOnlineOffTransport_Click(object sender, RoutedEventArgs e)
        {
            if (Ft2ovcNpGh != null)
            {
                // Toggles the transport's online mode; with no transport the click is ignored.
                Ft2ovcNpGh.ToggleOnlineMode();
            }
        }

        private void OnbtnCloseFile_Click(object sender, RoutedEventArgs e)
        {
            CloseFile();
        }

        private void CloseFile()
        {
            // Clearing CurrentDevice first means RefreshView at the end sees no current device.
            CurrentDevice = null;
            if(ViewModel.DevicesInformation != null)
               ViewModel.DevicesInformation.Clear();
            // The terminal list from the last query is replaced by an empty array only when it was
            // set, so a null value stays null.
            if(ViewModel.TerminalsWeGetLastTime != null)
               ViewModel.TerminalsWeGetLastTime = new ConfigurationTerminalInfo[0];
            ViewModel.TerminalTasks.Clear();
            RefreshView();
        }

        private void OnbtnParametrizeDevices_Click(object sender, RoutedEventArgs e)
        {
            // The connection window is shown before this one closes, so a window stays open during
            // the switch.
            var mainWindow = new ConnectionTypeWindow();
            mainWindow.Show();
            Close();
        }

        private void OnbtnAbout_Click(object sender, RoutedEventArgs e)
        {
            var window = new AboutWindow();
            // The about window is modal and blocks the main window until it is closed.
            window.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Обработчик кнопок быстрой смены режима
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnbtnChangeWorkMode_Click(object sender, RoutedEventArgs e)
        {
            // Both checks come before the send because the mode is set on CurrentDevice's
            // identifier through Ft2ovcNpGh.
            if (CurrentDevice == null)
            {
                MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_OnbtnChangeWorkModeNoDeviceQuestion,
                    ScoutConfig.Properties.Resources.MainWindow_OnbtnChangeWorkModeTitle,
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (Ft2ovcNpGh == null)
            {
                MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_OnbtnChangeWorkModeNoConnection,
                    ScoutConfig.Properties.Resources.MainWindow_OnbtnChangeWorkModeTitle,
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // The new mode is the clicked button's Tag parsed as a byte, so Tag "2" sends mode 2.
            // A Tag that is not a whole number from 0 to 255 throws here, and this handler does
            // not catch it.
            Ft2ovcNpGh.SetWorkMode(CurrentDevice.Identificator, byte.Parse((sender as System.Windows.Controls.Button).Tag.ToString()));

        }

        /// <summary>
        /// Обработчик кнопки записи порт-картировки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnbtnWriteWirePreferences_Click(object sender, RoutedEventArgs e)
        {
            // The port table is taken from CurrentDevice, so a device must be open even though the
            // table is sent to the selected devices.
            if (CurrentDevice == null)
            {
                MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteWirePreferences_ConfigDeviceAtFirst, ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteWirePreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (Ft2ovcNpGh == null)
            {
                MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_NoTransportToWirePreferences, ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteWirePreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            List<DeviceInformation> canResetDevices;
            List<DeviceInformation> selectedDevicesIds = GetSelectedDeviceInformations(out canResetDevices);
            if (selectedDevicesIds.Count == 0)
            {
                MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteWirePreferences_NoSelectDeviceInformation, ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteWirePreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string question;
            // Same firmware mismatch check as the firmware update: answering No cancels the write.
            if (!SelectedDeviceAndFirmwareIsSame(out question))
            {
                if (MessageBox.Show(question, "Вопрос",MessageBoxButton.YesNo) == MessageBoxResult.No)
                    return;
            }

            string question1;
            string question2;

            // When one device is selected the title gets its id with no parentheses; when several
            // are selected it gets the count in parentheses.
            if (selectedDevicesIds.Count == 1)
            {
                question1 = ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteWirePreferences_YouWantWritePortPreferencesQuestion +
                    selectedDevicesIds[0] + ScoutConfig.Properties.Resources.MainWindowOnbtnUpdateFirmWare_IsFullyCorrect;

                question2 = selectedDevicesIds[0].ToString();
            }
            else
            {
                question1 = ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteWirePreferences_YoWantWritePortsPreferences +
                    selectedDevicesIds.Count + ScoutConfig.Properties.Resources.MainWindow_MeashureValue;
                question2 = " (" + selectedDevicesIds.Count + ScoutConfig.Properties.Resources.MainWindow_MeashureValue + ")";
            }

            bool firstQuestionAnswerIsYes = false;
            // When canResetDevices is not empty, this warning (default answer Yes) replaces the
            // normal confirmation. Accepting it calls ResetSelection and skips the question that
            // follows.
            if (canResetDevices.Count != 0)
            {
                if (!(MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_FromSelectedDevicesNoAllDevicesCanConfig,
                    ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteWirePreferencesTitle,
                    MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                    )
                {
                    return;
                }
                ResetSelection();
                firstQuestionAnswerIsYes = true;
            }
            if (!firstQuestionAnswerIsYes && (MessageBox.Show(question1,
                ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteWirePreferencesTitle + question2,
                MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) != MessageBoxResult.Yes))
               return;

            try
            {
                // The table is built once from CurrentDevice, and every selected device receives
                // the same bytes.
                byte[] tableConfigBytes = CurrentDevice.GetWireConfigTable();

                foreach (var device in selectedDevicesIds)
                {
                    ConfigurationTasksSignature tasksCreate;
                    var terminalId = device.Identificator;
                    // Each device gets its own SendWireConfig call and its own task signature, so
                    // each follow-up is tied to that one terminal.
                    Ft2ovcNpGh.SendWireConfig(terminalId, tableConfigBytes, out tasksCreate);
                    ybaow3EfFH.EnqueueOnTaskFinished(tasksCreate, () =>
                    {
                        // выдаем задание "перезагрузка"
                        Ft2ovcNpGh.IntrruptFirmwareUpdate(new UniqueTerminalId[] { terminalId });
                    });
                }
            }
            catch (Exception ex)
            {
                // A failure stops the loop; devices already sent keep their queued follow-ups.
                ErrorLogClass.OnGetError(ex);
            }

        }
        /// <summary>
        /// Обработчик кнопки записи главных предпочтений
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnbtnWriteMainPreferences_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentDevice == null)
            {
                MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteWirePreferences_ConfigDeviceAtFirst, ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteMainPreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The checks match the port-table write, but this handler asks for a password instead
            // of a second yes/no question.
            if (Ft2ovcNpGh == null)
            {
                MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_NoTransportToMainPreferences, ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteMainPreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            List<DeviceInformation> canResetDevices;
            List<DeviceInformation> selectedDevicesIds = GetSelectedDeviceInformations(out canResetDevices);
            if (selectedDevicesIds.Count == 0)
            {
                MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteMainPreferences_NoTerminalsToWriteMainPreferences, ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteMainPreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string question;
            if (!SelectedDeviceAndFirmwareIsSame(out question))
            {
                if (MessageBox.Show(question, "Вопрос",MessageBoxButton.YesNo) == MessageBoxResult.No)
                    return;
            }

            // This write has no separate confirmation question: accepting the warning calls
            // ResetSelection, and the password dialog that follows is the last step before
            // sending.
            if (canResetDevices.Count != 0)
            {
                if (!(MessageBox.Show(ScoutConfig.Properties.Resources.MainWindow_FromSelectedDevicesNoAllDevicesCanConfig, ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteMainPreferencesTitle,
                    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes))
                {
                    return;
                }
                ResetSelection();
            }

            var writeMainPreferencesDialog = new ToInputBoxWindow();
            // The list handed to the dialog as Text holds its two fields. Only the first field is
            // shown, and after the dialog closes the password is read from the list's first entry.
            List<string> yourValue = new List<string> { "", "" };
            writeMainPreferencesDialog.Icon = (btnWriteMainPreferences.Content as Image).Source;
            writeMainPreferencesDialog.Title = ScoutConfig.Properties.Resources.MainWindow_OnbtnWriteMainPreferencesTitle + " - " +
                (selectedDevicesIds.Count == 1 ? selectedDevicesIds[0].ToString() : selectedDevicesIds.Count + ScoutConfig.Properties.Resources.MainWindow_MeashureValue);
            writeMainPreferencesDialog.Text = yourValue;
            // A 16-character limit matches the padding below, so the password given to the hash is
            // always 16 characters long.
            writeMainPreferencesDialog.txtText1.MaxLength = 16;
            writeMainPreferencesDialog.txtBlock1.Text = ScoutConfig.Properties.Resources.MainWindow_EnterDevicePassword;
            writeMainPreferencesDialog.txtText2.Visibility = Visibility.Collapsed;
            writeMainPreferencesDialog.txtBlock2.Visibility = Visibility.Collapsed;
            var dialogResult = writeMainPreferencesDialog.ShowDialog();
            // Closing or cancelling the dialog (a false or null result) ends the handler without
            // sending.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // Введенный пароль
                string enteredPass = yourValue[0].PadRight(16, '\0');
                try
                {
                    // формируем конфигурацию устройства
                    byte[] tableConfigBytes = CurrentDevice.GetConfigTable();
                    foreach (var term in selectedDevicesIds)
                    {
                        UInt32 deviceID;
                        // The device number used for the hash is the serial id parsed as a UInt32:
                        // "12345" gives 12345, and any text that does not parse gives 0.
                        if (!UInt32.TryParse(term.Identificator.SerialId, out deviceID))
                        {
                            deviceID = 0;
                        }

                        // Each payload is the per-device hash bytes followed by the shared config
                        // table, so two devices with the same password get different prefixes when
                        // their serial ids differ.
                        List<Byte> bytes = Scout.MT600.CryptoHelper.CreateDevicePasswordHash(enteredPass, deviceID).ToList();

                        bytes.AddRange(tableConfigBytes);

                        ConfigurationTasksSignature tasksCreate;
                        var terminalId = term.Identificator;
                        // The send returns this terminal's task signature, and the follow-up is
                        // queued on it for that terminal only.
                        Ft2ovcNpGh.SendMainConfig(terminalId, bytes.ToArray(), out tasksCreate);
                        ybaow3EfFH.EnqueueOnTaskFinished(tasksCreate, () =>
                        {
                            // выдаем задание "перезагрузка"
                            Ft2ovcNpGh.IntrruptFirmwareUpdate(new UniqueTerminalId[] { terminalId });
                        });
                    }
                }
                catch (Exception ex)
                {
                    // A failure stops the loop; devices already sent keep their queued follow-ups.
                    ErrorLogClass.OnGetError(ex);
                }
            }
        }
    }

}
