/*
 * Handles the main window's events for configuring terminals: keyboard shortcuts, checking and
 * unchecking the terminal list, the task grid's context menu, refreshing docking panes, and
 * writing the current device's configuration to the chosen terminals. OnWindowPreviewKeyDown
 * stores the Ctrl state in ViewModel.CtrlIsPressed on every key press. GetCheckedTerminals then
 * reads that flag to let terminals with CanConfig false be configured anyway.
 * OnbtnWriteBothPreferences_Click uses GetCheckedTerminals and SelectedDeviceAndFirmwareIsSame,
 * which both read the IsChecked flags in ViewModel.DevicesInformation, to pick the targets and
 * warn the user before sending. For each target, the main and wire sends share one callback that
 * requests a reboot through DispatcherInvoke once both tasks have reported finishing.
 */
using System;
using System.Linq;
using Scout.MT600;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using ScoutConfig.Terminal;
using System.Windows.Forms.Integration;
using ScoutConfig.ControlsExtensions;
using ScoutConfig.AlgorithmClasses;
using ScoutConfig.ControlsExtensions.Views;
using Telerik.Windows.Controls;
using Microsoft.Win32;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.Docking;

namespace ScoutConfig.Windows
{
    public partial class MainWindow
    {

        /// <summary>
        /// Returns the terminals to configure and fills devicesCantConfig with checked terminals
        /// that are not configurable. It tries three sources in order. First, CurrentDevice alone,
        /// in Terminal form or in Server form when its NetNumber is not 8. Second, the checked
        /// entries of DevicesInformation, split by CanConfig. Third, if nothing is checked,
        /// CurrentDevice when its NetNumber is not 9. Example: with three checked entries, one of
        /// them with CanConfig false and Ctrl not held, it returns two and the out list holds one;
        /// with Ctrl held it returns all three.
        /// </summary>
        private List<DeviceInformation> GetCheckedTerminals(out List<DeviceInformation> devicesCantConfig)
        {
            devicesCantConfig = new List<DeviceInformation>();
            var devicesCanConfig = new List<DeviceInformation>();
            // Если выбран только 1 терминал и мы находимся в окне ТЕРМИНАЛА, то возвращаем этот терминал.
            if (CurrentDevice != null && (FormType == SharedClasses.MainWindowFormType.Terminal || CurrentDevice.NetNumber != 8 && FormType == SharedClasses.MainWindowFormType.Server))
            {
                // This early return skips the CanConfig test, so the current device is returned
                // even if it reports that it cannot be configured.
                devicesCanConfig.Add((DeviceInformation)CurrentDevice);
                return devicesCanConfig;
            }

            // Если есть хоть один терминал
            if (ViewModel.DevicesInformation != null)
            {
                foreach (var information in ViewModel.DevicesInformation)
                {
                    if (information == null || !information.IsChecked) continue;

                    // Holding Ctrl, as last recorded by OnWindowPreviewKeyDown, overrides
                    // CanConfig and moves the terminal into the configurable list.
                    if (information.CanConfig || ViewModel.CtrlIsPressed)
                    {
                        // The Exists check with == keeps an entry that appears twice in
                        // DevicesInformation from being added twice.
                        if (!devicesCanConfig.Exists(x => x == information)) devicesCanConfig.Add(information);
                    }
                    else
                    {
                        if (!devicesCantConfig.Exists(x => x == information)) devicesCantConfig.Add(information);
                    }
                }
            }

            // Если ничего не выбрано, но активен терминал в окне терминала - сопрягаем.
            if (devicesCanConfig.Count + devicesCantConfig.Count == 0 && CurrentDevice != null && CurrentDevice.NetNumber != 9)
            {
                if (CurrentDevice.CanConfig || ViewModel.CtrlIsPressed)
                    devicesCanConfig.Add((DeviceInformation)CurrentDevice);
                else
                    devicesCantConfig.Add((DeviceInformation)CurrentDevice);
            }

            // May be empty; callers must check Count before using the result.
            return devicesCanConfig;
        }

        /// <summary>
        /// Shows only the exception's Message in the window's error border; the exception itself is
        /// not logged here.
        /// </summary>
        private void Libraries_OnError(Exception ex)
        {
            ViewModel.ShowErrorBorder = Visibility.Visible;
            ViewModel.ErrorText = ex.Message;
        }

        /// <summary>
        /// Its signature matches EventHandler, so it can be attached to a timer or other event.
        /// Each configurable entry in DevicesInformation stamps LastCheckedDateTime with local time
        /// on every device in ViewModel.Devices for which Equal returns true. Any exception is
        /// logged through ErrorLogClass instead of propagating to the event source.
        /// </summary>
        public void UpdateTerminalWaitingStatuses(object s, EventArgs e)
        {
            try
            {
                if (ViewModel.DevicesInformation == null) return;
                // Builds one inner list per configurable entry. An entry matching several devices
                // stamps all of them, and a device matched by several entries is stamped again on
                // each pass.
                var checkedDevices =
                    ViewModel.DevicesInformation.Where(di => di.CanConfig).Select(x => ViewModel.Devices.Where(d => x.Equal(d)).ToList()).ToList();
                foreach (var scoutDevices in checkedDevices)
                {
                    foreach (var device in scoutDevices)
                    {
                        device.LastCheckedDateTime = DateTime.Now;
                    }
                }
                // Если вкладка текущая скрылась, переключимся на ближайшую видимую.
                if (rpgRight.SelectedItem is Control && ((Control)rpgRight.SelectedItem).Visibility == Visibility.Collapsed)
                {
                    // Moves the selection one step toward the start, or to the second tab when the
                    // first is hidden. Only one step is taken per call, so if the neighbouring tab
                    // is also collapsed, a later call moves again.
                    if (rpgRight.SelectedIndex > 0)
                        rpgRight.SelectedIndex--;
                    else
                        rpgRight.SelectedIndex++;
                }
            }
            catch (Exception ex)
            {
                SharedClasses.ErrorLogClass.OnGetError(ex);
            }
        }

        /// <summary>
        /// Recomputes Ctrl on every key press and stores it in ViewModel.CtrlIsPressed, which other
        /// code reads later. The Ctrl+C, Ctrl+V and Alt+Enter checks are independent ifs. After
        /// them comes one three-way switch: Ctrl+Shift, Ctrl alone, or no Ctrl.
        /// </summary>
        private void OnWindowPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // A modifier counts only when its flag is set and a left or right key of that kind is
            // physically down. The same rule is applied to Ctrl and Shift below.
            var isAlt = (e.KeyboardDevice.Modifiers & System.Windows.Input.ModifierKeys.Alt) == System.Windows.Input.ModifierKeys.Alt &&
                    (e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.RightAlt) || e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.LeftAlt));

            if ((e.KeyboardDevice.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control &&
                (e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.RightCtrl) || e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.LeftCtrl)))
            {

                ViewModel.CtrlIsPressed = true;
            }
            else
            {
                ViewModel.CtrlIsPressed = false;
            }

            var isShift = (e.KeyboardDevice.Modifiers & System.Windows.Input.ModifierKeys.Shift) == System.Windows.Input.ModifierKeys.Shift &&
                    (e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.RightShift) || e.KeyboardDevice.IsKeyDown(System.Windows.Input.Key.LeftShift));

            // Ctrl+C copies the current device's profile, as written by WriteProfile, to the
            // clipboard as a raw byte array after confirmation. Shift is not checked, so
            // Ctrl+Shift+C does the same thing.
            if (ViewModel.CtrlIsPressed && e.Key == System.Windows.Input.Key.C)
            {
                if (CurrentDevice != null &&
                    MessageBox.Show("Подтвердите копирование профиля.\r\nПри этом содержимое буфера обмена будет перезаписано.",
                    "Копирование профиля", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    System.IO.MemoryStream mems = new System.IO.MemoryStream();
                    System.IO.BinaryWriter wr = new System.IO.BinaryWriter(mems);

                    SharedClasses.SharedStaticClass.WriteProfile(wr, CurrentDevice);

                    // The bytes are taken before the writer and stream are closed, since the
                    // stream's contents are needed for the clipboard.
                    var bytes = mems.ToArray();
                    // Stored as byte[] so that the Ctrl+V branch can read the data back with
                    // GetData(typeof(byte[])).
                    Clipboard.SetDataObject(bytes);

                    wr.Close();
                    mems.Close();
                }
            }

            // Ctrl+V pastes a profile only when the current device has a Capability. Returning on
            // an empty clipboard ends the whole handler, but no later branch handles V anyway.
            if (ViewModel.CtrlIsPressed && e.Key == System.Windows.Input.Key.V && CurrentDevice != null && CurrentDevice.Capability != null)
            {
                var iData = Clipboard.GetDataObject();
                if (iData == null) return;

                if (MessageBox.Show("Подтвердите вставку профиля.\r\nПри этом текущий профиль не будет сохранён.",
                    "Вставка профиля", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    try
                    {
                        // The second argument is always true here, because this branch requires
                        // CtrlIsPressed. Any exception from the cast or from RestoreProfile shows
                        // the message below instead of propagating.
                        byte[] bytes = (byte[])iData.GetData(typeof(byte[]));
                        ViewModel.RestoreProfile(bytes, ViewModel.CtrlIsPressed);
                    }
                    catch
                    {
                        MessageBox.Show("Данные, вставляемые в буфер обмена должны легитимно сгенерированы в этом приложении!",
                    "Вставка профиля", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }

            // While Alt is held, WPF reports the key as Key.System and puts the real key in
            // SystemKey, so both are checked to catch Alt+Enter.
            if (e.Key == System.Windows.Input.Key.Enter || e.SystemKey == System.Windows.Input.Key.Enter)
            {
                // Only a pure Alt+Enter toggles between maximized and normal; adding Ctrl or Shift
                // does nothing.
                if (isAlt && !(ViewModel.CtrlIsPressed) && !isShift)
                {
                    WindowState = (WindowState == WindowState.Maximized) ? WindowState.Normal : WindowState.Maximized;
                }
            }

            // регион Shift+Ctrl
            if (ViewModel.CtrlIsPressed && isShift)
            {
                // Ctrl+Shift shortcuts: W sends AskWorkMode(8) to a local transport, R reloads the
                // devices, and F converts a .bin file into a .cpp file.
                switch (e.Key)
                {
                    case System.Windows.Input.Key.W:
                        if (ConfigTransport != null)
                        {
                            // AskWorkMode exists only on LocalConnect; any other transport type
                            // ignores Ctrl+Shift+W.
                            if (ConfigTransport is Transport.Transport.LocalConnect)
                            {
                                ((Transport.Transport.LocalConnect)ConfigTransport).AskWorkMode(8);
                            }
                        }
                        break;

                    case System.Windows.Input.Key.R:
                        OnbtnReloadDevices_Click(this, new RoutedEventArgs());
                        break;

                    // Converts a firmware file in steps: pick a .bin source, pick a .cpp target,
                    // remove any existing target, then write it with
                    // ConfigurationCompressHelper.WriteCppFile. Cancelling either dialog ends the
                    // handler.
                    case System.Windows.Input.Key.F:
                        var openFileDlg = new OpenFileDialog()
                        {
                            Title = "Выберите файл с прошивкой",
                            Filter = "Bin-файлы (*.bin)|*.bin",
                            FileName = null
                        };

                        var result = openFileDlg.ShowDialog();
                        // ShowDialog returns bool?; both null and false mean the dialog was
                        // cancelled, so this is the same as result != true.
                        if (!result.HasValue || (result.HasValue && !result.Value)) return;

                        if (!System.IO.File.Exists(openFileDlg.FileName))
                        {
                            MessageBox.Show(Properties.Resources.MainWindow_FileNotFound,
                                openFileDlg.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            return;
                        }

                        SaveFileDialog saveFileDlg = new SaveFileDialog()
                        {
                            FileName = "ScoutGroup.bin.cpp",
                            Filter = "cpp-файлы (*.cpp)|*.cpp"
                        };
                        result = saveFileDlg.ShowDialog();
                        if (!result.HasValue || (result.HasValue && !result.Value)) return;

                        // An existing target is deleted first. If the delete fails, the message
                        // shows the exception text and nothing is written.
                        if (System.IO.File.Exists(saveFileDlg.FileName))
                        {
                            try
                            {
                                System.IO.File.Delete(saveFileDlg.FileName);
                            }
                            catch (Exception exx)
                            {
                                MessageBox.Show(Properties.Resources.MainWindow_CantDeleteFile + exx);
                                return;
                            }
                        }

                        // The whole .bin file is read into memory and passed as one array.
                        ConfigurationCompressHelper.WriteCppFile(saveFileDlg.FileName, System.IO.File.ReadAllBytes(openFileDlg.FileName));
                        break;


                    case System.Windows.Input.Key.G:
                        break;
                }
            }
            else // (ViewModel.CtrlIsPressed && isShift)
            {
                // Ctrl without Shift: F5 saves the profile, F6 restores it, F7 changes the work
                // mode, and F9 sets the ID.
                if (ViewModel.CtrlIsPressed)
                {
                    switch (e.Key)
                    {
                        case System.Windows.Input.Key.F5:
                            OnbtnSaveDeviceProfile_Click(this, new RoutedEventArgs());
                            break;
                        case System.Windows.Input.Key.F6:
                            ViewModel.RestoreDeviceProfile();
                            break;
                        case System.Windows.Input.Key.F7: // Меняем режим работы
                            // Unlike the other calls, this one passes the wire panel's button as
                            // the sender instead of the window.
                            OnbtnChangeWorkMode_Click(myTermPanelWire.btnChangeWorkMode, new RoutedEventArgs());
                            break;

                        case System.Windows.Input.Key.F8:
                            break;

                        case System.Windows.Input.Key.F9:
                            OnbtnSetIdClick(this, new RoutedEventArgs());
                            break;

                        case System.Windows.Input.Key.F11:
                            break;
                    }
                }
                else
                {
                    // No Ctrl. Shift alone also lands here, so Shift+F5 runs the same device
                    // search as F5.
                    switch (e.Key)
                    {
                        case System.Windows.Input.Key.F1:
                            OnmiInformationOnSelectedDevice_Click(this, new RoutedEventArgs());
                            break;
                        case System.Windows.Input.Key.F5: // Ищем все терминалы и сопрягаем
                            OnbtnFindDevices_Click(this, new RoutedEventArgs());
                            break;

                        case System.Windows.Input.Key.F6:
                            OnbtnConfigAndReboot_Click(this, new RoutedEventArgs());
                            break;

                        case System.Windows.Input.Key.F7:
                            OnbtnWritePreferences_Click(this, new RoutedEventArgs());
                            break;

                        case System.Windows.Input.Key.F8:
                            OnbtnCancelFind_Click(this, new RoutedEventArgs());
                            break;

                        case System.Windows.Input.Key.F9:
                            OnbtnUpdateAllTerminals_Click(this, new RoutedEventArgs());
                            break;

                        case System.Windows.Input.Key.F11:
                            OnbtnShowTerminalsTab_Click(this, new RoutedEventArgs());
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Gives every data row, but not the header or new-item row, the shared ctxTerminalsMenu
        /// from the grid's resources. A row that already has a menu keeps it. Each row opens the
        /// same menu instance, so click handlers find their row through PlacementTarget.
        /// </summary>
        private void rgvTasks_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            if (!(e.Row is GridViewHeaderRow) && !(e.Row is GridViewNewRow) && e.Row.ContextMenu == null)
            {
                e.Row.ContextMenu = (System.Windows.Controls.ContextMenu)rgvTasks.Resources["ctxTerminalsMenu"];
            }
        }

        /// <summary>
        /// Walks from the MenuItem to its ContextMenu, then to the row it opened on, then to that
        /// row's TaskInformation. It returns silently at any step of the wrong type, and otherwise
        /// aborts the task by its signature. It works only for items whose Parent is the
        /// ContextMenu itself.
        /// </summary>
        private void OnContexMenuAbortTaskClick(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as System.Windows.Controls.MenuItem;
            if (menuItem == null) return;

            var contextMenu = menuItem.Parent as System.Windows.Controls.ContextMenu;
            if (contextMenu == null) return;

            var row = contextMenu.PlacementTarget as GridViewRow;
            if (row == null) return;
            var taskInfo = row.Item as ScoutConfig.Transport.Helpers.TaskInformation;
            if (taskInfo == null) return;

            if (ConfigTransport != null)
                ConfigTransport.AbortTask(taskInfo.TaskSignature);
        }

        /// <summary>
        /// Fills the export/print menu with the grid's columns whose header text is not empty. The
        /// filter runs lazily over a snapshot list of the columns.
        /// </summary>
        private void terminalsTablesExportAndPrint_Loaded(object sender, RoutedEventArgs e)
        {
            RadContextMenu radContextMenu = sender as RadContextMenu;
            RadGridView radGridView = e.Source as RadGridView;
            if ((radContextMenu != null) && (radGridView != null))
                radContextMenu.ItemsSource = radGridView.Columns.ToList().Where(c => !String.IsNullOrEmpty(c.Header.ToString()));
        }

        /// <summary>
        /// Makes the checked set match the grid's current filter: entries that pass are checked and
        /// the rest are unchecked. With no filter, every entry is checked.
        /// </summary>
        private void btnSelectTerminalList_Click(object sender, RoutedEventArgs e)
        {
            foreach (var deviceInformation in ViewModel.DevicesInformation)
            {
                if (rgvTerminals.Items.Filter == null || rgvTerminals.Items.Filter(deviceInformation))
                    deviceInformation.IsChecked = true;
                else
                    deviceInformation.IsChecked = false;
            }
        }

        /// <summary>
        /// Unchecks every entry, whether or not it is visible under the current filter.
        /// </summary>
        private void btnUnselectTerminalList_Click(object sender, RoutedEventArgs e)
        {
            foreach (var deviceInformation in ViewModel.DevicesInformation)
            {
                deviceInformation.IsChecked = false;
            }
        }

        /// <summary>
        /// Writes the current device's main and wire configuration tables to every target from
        /// GetCheckedTerminals, with a password hash for each terminal. In order, it stops with a
        /// message when there is no current device, when Ft2ovcNpGh is null, or when there are no
        /// targets. It then asks for confirmation on a type or version mismatch and on
        /// unconfigurable selections, and finally asks for the password.
        /// </summary>
        private void OnbtnWriteBothPreferences_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentDevice == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnWriteBothPreferences_ConfigDeviceAtFirst,
                Properties.Resources.MainWindow_OnbtnWriteBothPreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (Ft2ovcNpGh == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_NoTransportToBothPreferences,
                Properties.Resources.MainWindow_OnbtnWriteBothPreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            List<DeviceInformation> devicesCantConfig;
            var term = GetCheckedTerminals(out devicesCantConfig);

            if (term.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MainWindow_NoTerminalsToWriteBothPreferences,
                Properties.Resources.MainWindow_OnbtnWriteBothPreferencesTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            string info;
            // If the user answers No to the mismatch warning, the write is abandoned; otherwise it
            // continues.
            if (!SelectedDeviceAndFirmwareIsSame(out info))
            {
                if (MessageBox.Show(info, "Внимание", MessageBoxButton.YesNo) == MessageBoxResult.No)
                    return;
            }

            if (devicesCantConfig.Count != 0)
            {
                if (MessageBox.Show(Properties.Resources.MainWindow_FromSelectedDevicesNoAllDevicesCanConfig,
                Properties.Resources.MainWindow_OnbtnWriteBothPreferencesTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                {
                    return;
                }
                else
                {
                    // term was already built above, so whatever this call changes in the list does
                    // not alter the targets written below.
                    UnselectTerminalList();
                }
            }

            // strs is handed to the dialog as Text and strs[0] is read after it closes, so the
            // password is expected to come back through this same list. Only the first field is
            // shown.
            ToInputBoxWindow inputBox = new ToInputBoxWindow();
            List<string> strs = new List<string>() { String.Empty, String.Empty };
            inputBox.Icon = ((System.Windows.Controls.Image)btnWriteBothPreferences.Content).Source;
            inputBox.Title = Properties.Resources.MainWindow_OnbtnWriteBothPreferencesTitle + ": " +
                (term.Count == 1 ? term[0].ToString() : term.Count + Properties.Resources.MainWindow_MeashureValue);
            inputBox.Text = strs;
            // The 16-character limit matches the padding below. For example, "abc" becomes abc
            // followed by 13 NUL characters, so every password reaches the hash as exactly 16
            // characters.
            inputBox.txtText1.MaxLength = 16;
            inputBox.txtBlock1.Text = Properties.Resources.MainWindow_EnterDevicePassword;
            inputBox.txtText2.Visibility = System.Windows.Visibility.Collapsed;
            inputBox.txtBlock2.Visibility = System.Windows.Visibility.Collapsed;

            bool? b = inputBox.ShowDialog();
            if (b.HasValue && b.Value == true)
            {
                String password = strs[0].PadRight(16, '\0');

                try
                {
                    // Both tables are read once from the current device and reused for every
                    // terminal; only the password hash differs between terminals.
                    byte[] configMainTable = CurrentDevice.GetConfigTable();
                    byte[] configWireTable = CurrentDevice.GetWireConfigTable();

                    foreach (var t in term)
                    {
                        uint sID;
                        // A serial ID that is not a valid uint is treated as 0 when the hash is
                        // computed.
                        if (!uint.TryParse(t.Identificator.SerialId, out sID))
                        {
                            sID = 0;
                        }
                        // The main payload is the hash bytes followed by the main table. The wire
                        // table is sent without a hash.
                        var passHash = CryptoHelper.CreateDevicePasswordHash(password, sID).ToList();
                        passHash.AddRange(configMainTable);

                        var terminalId = t.Identificator;
                        // The flag and lock are new for each terminal and are captured by that
                        // terminal's callback. The first task to report finishing sets the flag.
                        // The second resets it and requests the reboot on the UI thread. Example:
                        // main finishes, so the flag becomes true; wire finishes, so the flag
                        // becomes false and the reboot is requested. The lock keeps the two
                        // callbacks from both reading false.
                        bool oneTaskFinished = false;
                        object lockObject = new object();
                        Action deviceOnTaskFinished = () =>
                        {
                            lock (lockObject)
                            {
                                if (oneTaskFinished)
                                {
                                    oneTaskFinished = false;
                                    // terminalId is declared inside the loop, so each closure
                                    // reboots its own terminal and not the last one in the list.
                                    DispatcherInvoke(delegate { ViewModel.RebootDevice(terminalId); });
                                }
                                else
                                {
                                    oneTaskFinished = true;
                                }
                            }
                        };

                        ScoutConfig.Transport.ConfigurationService.ConfigurationTasksSignature id;
                        // The task signature returned through id is what links this send to its
                        // completion callback on ybaow3EfFH.
                        Ft2ovcNpGh.SendMainConfig(terminalId, passHash.ToArray(), out id);
                        ybaow3EfFH.EnqueueOnTaskFinished(id, deviceOnTaskFinished);

                        ScoutConfig.Transport.ConfigurationService.ConfigurationTasksSignature taskId1;
                        Ft2ovcNpGh.SendWireConfig(terminalId, configWireTable, out taskId1);
                        ybaow3EfFH.EnqueueOnTaskFinished(taskId1, deviceOnTaskFinished);

                    }
                }
                catch (Exception exx)
                {
                    // An exception ends the loop: terminals already processed keep their queued
                    // tasks, the remaining ones get nothing, and the error is only logged.
                    SharedClasses.ErrorLogClass.OnGetError(exx);
                }
            }
        }

        /// <summary>
        /// Выполнение действия с учётом рабочего потока владельца данного контрола
        /// </summary>
        /// <param name="action">Вызываемый экземпляр делегата</param>
        public void DispatcherInvoke(Action action)
        {
            // On the owner thread the action runs directly. From any other thread, Invoke blocks
            // the caller until the action has run on the UI thread.
            if (this.Dispatcher.Thread == System.Threading.Thread.CurrentThread)
            {
                action.Invoke();
            }
            else
            {
                this.Dispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// Асинхронно выполняет действие с учётом рабочего потока владельца данного контрола
        /// </summary>
        /// <param name="action">Вызываемый экземпляр делегата</param>
        public void DispatcherBeginInvoke(Action action)
        {
            // BeginInvoke queues the action and returns at once, even on the UI thread, so the
            // action runs only after the current dispatcher work finishes.
            if (this.Dispatcher.Thread == System.Threading.Thread.CurrentThread)
            {
                this.Dispatcher.BeginInvoke(action);
            }
            else
            {
                this.Dispatcher.BeginInvoke(action);
            }
        }

        private void radDockingMainWindow_ActivePangeChanged(object sender, ActivePangeChangedEventArgs e)
        {
            // Refreshes a wire tree only when its pane becomes active; other panes cause nothing.
            if (Object.Equals(e.NewPane, dpWires))
            {
                trvWires.Refresh();
            }
            else if (Object.Equals(e.NewPane, dpInputWires))
            {
                trvInputWires.Refresh();
            }
        }

        /// <summary>
        /// Проверят, что выбранные терминалы являются одного типа и имеют одинаковую версию прошивки.
        /// Параметр info содержит текстовое сообщение с информацией о несоответствии типов или версий.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool SelectedDeviceAndFirmwareIsSame(out string info)
        {
            string type = string.Empty;
            string version = string.Empty;
            info = string.Empty;
            // The first checked entry sets the reference type and version, and each later checked
            // entry is compared with them. The check reads the list's IsChecked flags, not the
            // result of GetCheckedTerminals. Type is tested before version, so when both differ
            // the message reports the type. Example: checked types A, A, B return false at the
            // third entry. With nothing checked, or an empty list, it returns true and info stays
            // empty.
            bool firstTime = true;

            if (ViewModel.DevicesInformation != null && ViewModel.DevicesInformation.Any())
            {
                foreach (var information in ViewModel.DevicesInformation)
                {
                    if (information == null || !information.IsChecked) continue;

                    if (firstTime)
                    {
                        type = information.Type;
                        version = information.Version;
                        firstTime = false;
                    }

                    if (information.Type != type)
                    {
                        info = "типы выбранных терминалов отличаются";
                        return false;
                    }

                    if (information.Version != version)
                    {
                        info = "версии прошивок выбранных терминалов отличаются";
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
