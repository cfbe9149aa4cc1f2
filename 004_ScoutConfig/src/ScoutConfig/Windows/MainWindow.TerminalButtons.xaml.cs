/*
 * Gives the main window's handlers for the terminal toolbar buttons. They change a terminal's
 * password or ID, reset terminals, fetch, save and reload event logs, open calibration, save and
 * restore the docking layout, and record data packs to a file. Most handlers first check
 * CurrentDevice or the transport objects and show a message box if one is missing. Then they
 * collect input through modal dialogs and pass the result to Ft2ovcNpGh or ConfigTransport. The
 * event log file is written by the save handler and read back by the restore handler, so both must
 * keep the same field order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Scout.Common.Converting.Bits;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.Configuration;
using Scout.MT600.EventLog;
using ScoutConfig.ControlsExtensions;
using ScoutConfig.Properties;
using ScoutConfig.ReversalService;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Informator;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ScoutConfig.Windows
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Changes the password on every checked terminal with one dialog. The old password is
        /// needed to build each terminal's hash, and the new one is sent encrypted.
        /// </summary>
        void OnbtnSetPassword_Click(object b, RoutedEventArgs c)
        {
            // Nothing can be sent without Ft2ovcNpGh, so the user is told before any dialog is
            // shown.
            if (Ft2ovcNpGh == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_NoTransportToSetPassword, Properties.Resources.MainWindow_SetPassword, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            List<DeviceInformation> unknownTerminals;
            // GetCheckedTerminals splits the checked rows into terminals that can be addressed and
            // unknownTerminals. Only the first list is used later.
            var terminals = GetCheckedTerminals(out unknownTerminals);
            if (terminals.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnSetPassword_Click_NoDeviceCheckedQuestion, Properties.Resources.MainWindow_SetPassword, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            string terminalsInfo;
            // The dialog title names the terminal when exactly one is checked. For two or more it
            // shows the count followed by the unit resource text.
            if (terminals.Count == 1)
                terminalsInfo = Properties.Resources.MainWindow_btnSetID_forOneTerminal1 + terminals[0] + Properties.Resources.MainWindow_btnSetID_forOneTerminal2;
            else
                terminalsInfo = Properties.Resources.MainWindow_btnSetID_forOneTerminal1 + terminals.Count + Properties.Resources.MainWindow_MeashureValue + Properties.Resources.MainWindow_btnSetID_forOneTerminal2;
            // If some checked entries are unknown, the user must agree to go on without them.
            // Answering anything but Yes cancels the whole operation.
            if (unknownTerminals.Count != 0)
            {
                if (MessageBox.Show(Properties.Resources.MainWindow_OnbtnSetPassword_Click_ChangeQuestion, Properties.Resources.MainWindow_btnSetPasswordCaption, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                    return;

                RemoveUnknownTerminals();
            }


            ToInputBoxWindow inputWindow = new ToInputBoxWindow();
            // The dialog writes both entered values back into this two-item list, so data[0] holds
            // the old password and data[1] the new one after it closes.
            List<string> data = new List<string> { "", "" };
            inputWindow.Icon = (btnSetPassword.Content as Image).Source;
            inputWindow.Text = data;
            inputWindow.Title = Properties.Resources.MainWindow_ChangeDevicePassword + terminalsInfo;
            // Both fields are limited to 16 characters, which matches the 16-character padding
            // applied below.
            inputWindow.txtText1.MaxLength = 16;
            inputWindow.txtText2.MaxLength = 16;
            inputWindow.txtBlock1.Text = Properties.Resources.MainWindow_EnterOldPassword;
            inputWindow.txtBlock2.Text = Properties.Resources.MainWindow_EnterNewPassword;
            bool? result = inputWindow.ShowDialog();
            // ShowDialog returns null or false when the dialog is cancelled; only an explicit true
            // goes on.
            if (result.HasValue && result.Value)
            {
                // Shorter passwords are padded with '\0' up to 16 characters. For example, "abc"
                // becomes "abc" followed by 13 null characters.
                string oldPass = data[0].PadRight(16, '\0');
                string newPass = data[1].PadRight(16, '\0');


                // The encrypted new password is computed once, before the loop, so every terminal
                // receives the same block.
                byte[] newpasswordNeed = CryptoHelper.EncryptBytesWithAes(new byte[16],
                                                                          ByteArrayConverter.ToByteArray(oldPass),
                                                                          ByteArrayConverter.ToByteArray(newPass));


                try
                {
                    // The catch sits outside this loop, so an exception for one terminal skips all
                    // terminals after it in the list.
                    foreach (var terminalInfo in terminals)
                    {
                        var terminal = ViewModel.DevicesInformation.FindNodeById(terminalInfo.Identificator);
                        uint serialID;
                        // The serial is first taken from the checked entry. If parsing fails,
                        // TryParse leaves 0.
                        uint.TryParse(terminalInfo.SerialId, out serialID);
                        if (terminal != null)
                        {
                            // When the terminal is also found in the device tree, the tree node's
                            // SerialId replaces the first value. If that string does not parse,
                            // the result is 0 even when the first parse succeeded.
                            uint.TryParse(terminal.SerialId, out serialID);
                        }
                        // The hash combines the padded old password with the serial, so each
                        // terminal gets its own hash even when the password is the same.
                        byte[] pHash = CryptoHelper.CreateDevicePasswordHash(oldPass, serialID);
                        Ft2ovcNpGh.SetPassword(terminalInfo.Identificator, pHash, newpasswordNeed);
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogClass.OnGetError(ex);
                }
            }
        }

        //Set ID of terminal
        void OnbtnSetIdClick(object sender, RoutedEventArgs e)
        {
            // Unlike the password handler, this one works only on CurrentDevice, not on the
            // checked terminals.
            if (CurrentDevice == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnSetID_Click_NoDeviceChecked, Properties.Resources.MainWindow_SetIDTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            ToInputBoxWindow inputWindow = new ToInputBoxWindow();
            List<string> data = new List<string> { "", "" };
            Button btn = sender as Button;
            if (btn == null) return;
            inputWindow.Icon = (btn.Content as Image).Source;
            inputWindow.Title = Properties.Resources.MainWindow_SetIDTitle+Properties.Resources.MainWindow_OnbtnSetID_Click_Device + CurrentDevice.SerialId; 
            inputWindow.Text = data;
            inputWindow.txtText1.MaxLength = 16;
            // The new ID field takes up to 9 characters, so any all-digit input fits in a uint.
            // 999999999 is well below 4294967295, so parsing fails only on empty or non-digit
            // input.
            inputWindow.txtText2.MaxLength = 9;
            inputWindow.txtBlock1.Text = Properties.Resources.MainWindow_EnterDevicePassword;
            inputWindow.txtBlock2.Text = Properties.Resources.MainWindow_EnterNewDeviceID;
            bool? result = inputWindow.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // The device password is padded to 16 characters with '\0', the same way as in the
                // password handler.
                string s = data[0].PadRight(16, '\0');
                uint newSerial;
                if (!uint.TryParse(data[1], out newSerial))
                {
                    MessageBox.Show(Properties.Resources.MainWindow_OnbtnSetID_Click_WrongID, Properties.Resources.MainWindow_SetIDTitle + Properties.Resources.MainWindow_OnBtnSetId_Click_SetSerialIdDeviceError + CurrentDevice.SerialId
                        , MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // A missing Ft2ovcNpGh at this point ends the handler silently, after the dialog
                // has already been filled in.
                if (Ft2ovcNpGh == null) return;
                uint serialId;
                // A device with NetNumber 8 that has a parent but an empty SerialId uses its
                // parent's serial for the hash.
                if(CurrentDevice.NetNumber==8 && CurrentDevice.Parent!=null && CurrentDevice.SerialId==string.Empty)
                {
                    if (!uint.TryParse(CurrentDevice.Parent.SerialId, out serialId))
                    {
                        // An unparsable parent serial gives 0 for the hash.
                        serialId = 0;
                    }
                }
                else
                {
                    // In every other case the device's own SerialId is used, falling back to 0
                    // when it does not parse.
                    if (!uint.TryParse(CurrentDevice.SerialId, out serialId))
                    {
                        serialId = 0;
                    }
                }
                byte[] passwordHash = CryptoHelper.CreateDevicePasswordHash(s, serialId);
                Ft2ovcNpGh.SetId(CurrentDevice.Identificator, passwordHash, newSerial);
            }
        }

        /// <summary>
        /// Asks the device for its events between the two dates chosen in the event log view.
        /// </summary>
        void OnbtnGetEventsLog_Click(object b, RoutedEventArgs c)
        {
            if (CurrentDevice == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnGetEventsLog_Click_NoDeviceChecked, Properties.Resources.MainWindow_OnbtnGetEventsLogTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (Ft2ovcNpGh == null) return;
            // The cached events for this device are cleared before the date check, so the list is
            // emptied even when a date is missing and no request is sent.
            if (TerminalEvents.ContainsKey(CurrentDevice.Identificator))
                TerminalEvents[CurrentDevice.Identificator].Clear();

            if (!eventLogView.dpFrom.SelectedDate.HasValue || !eventLogView.dpTo.SelectedDate.HasValue)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnGetEventsLog_Click_NoDatesError, Properties.Resources.MainWindow_OnbtnGetEventsLogTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
                Ft2ovcNpGh.GetEventsLog(CurrentDevice.Identificator, eventLogView.dpFrom.SelectedDate.Value, eventLogView.dpTo.SelectedDate.Value.AddDays(1));
        }

        /// <summary>
        /// Writes the current device's cached events to a binary file that the restore handler can
        /// read back.
        /// </summary>
        void OnbtnSaveEventsLog_Click(object b, RoutedEventArgs c)
        {
            if (CurrentDevice == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnSaveEventsLog_Click_NoDeviceChecked, Properties.Resources.MainWindow_SaveEventsLogTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // Saving stops with a message when there is no cache, no entry for this device, or an
            // empty entry.
            if (TerminalEvents == null || !TerminalEvents.ContainsKey(CurrentDevice.Identificator) || TerminalEvents[CurrentDevice.Identificator].Count == 0)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnSaveEventsLog_Click_NoEventData, Properties.Resources.MainWindow_SaveEventsLogTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            var saveFile = new SaveFileDialog { Title = Properties.Resources.MainWindow_SaveEventsLogTitle, Filter = Properties.Resources.MainWindow_DeviceEventLogFileType, FileName = null };
            bool? result = saveFile.ShowDialog();
            // A cancelled or closed dialog (null or false) saves nothing.
            if (result == null || (!(bool)result)) return;
            // Delete file if exist saveFile.SafeFileName;
            if (File.Exists(saveFile.FileName)) //Если есть такой файл - удалить его
            {
                try
                {
                    // If the old file cannot be deleted, the exception text is shown and nothing
                    // is written.
                    File.Delete(saveFile.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Properties.Resources.MainWindow_CantDeleteFile + ex);
                    return;
                }
            }
            ObservableDictionary<EventInfoEx, ObservableCollection<EventData>> eventTerminalId = TerminalEvents[CurrentDevice.Identificator];
            using (FileStream file = File.Create(saveFile.FileName))
            using (BinaryWriter writer = new BinaryWriter(file))
            {
                // The file layout is an Int32 count of event groups. Each group has its key
                // written by WriteToStream, an Int32 count of its data items, and then each item
                // written by WriteToStream.
                writer.Write(eventTerminalId.Count);
                foreach (KeyValuePair<EventInfoEx, ObservableCollection<EventData>> pair in eventTerminalId)
                {
                    pair.Key.WriteToStream(writer);
                    writer.Write(pair.Value.Count);
                    foreach (EventData pack in pair.Value)
                    {
                        pack.WriteToStream(writer);
                    }
                }
                writer.Close();
            }
        }

        /// <summary>
        /// Loads a file in the save handler's layout and shows it in the event log view. It does
        /// not add it to TerminalEvents.
        /// </summary>
        void OnbtnRestoreEventsLog_Click(object b, RoutedEventArgs c)
        {
            var restoreFile = new OpenFileDialog { Title = Properties.Resources.MainWindow_RestoreEventsLogTitle, Filter = Properties.Resources.MainWindow_DeviceEventLogFileType, FileName = null };
            bool? showDialog = restoreFile.ShowDialog();
            if (showDialog == null || (!(bool)showDialog)) return;
            if (!File.Exists(restoreFile.FileName))
            {
                MessageBox.Show(Properties.Resources.MainWindow_FileNotFound, Properties.Resources.MainWindow_RestoreEventsLogTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            try
            {
                var events = new ObservableDictionary<EventInfoEx, ObservableCollection<EventData>>();

                using (var file = File.OpenRead(restoreFile.FileName))
                {
                    using (BinaryReader reader = new BinaryReader(file))
                    {
                        // The outer Int32 is the number of event groups, read in the same order
                        // the save handler wrote them.
                        int c2 = reader.ReadInt32();
                        for (int i = 0; i < c2; i++)
                        {
                            // Each key is read as an EventInfo and wrapped in an EventInfoEx
                            // before it is added. This assumes EventInfoEx.WriteToStream produced
                            // a layout that EventInfo.ReadEvent accepts.
                            EventInfo eventData = EventInfo.ReadEvent(reader);
                            var packs = new ObservableCollection<EventData>();
                            int c3 = reader.ReadInt32();
                            for (int j = 0; j < c3; j++)
                            {
                                packs.Add(EventData.ReadFromStream(reader));
                            }
                            events.Add(new EventInfoEx(eventData), packs);

                        }
                    }
                }
                // The view's Events are replaced only after the whole file has been read, so a
                // read error leaves the current view unchanged.
                eventLogView.ViewModel.Events=events;
            }
            catch
            {
                MessageBox.Show(Properties.Resources.MainWindow_FileReadError, Properties.Resources.MainWindow_RestoreEventsLogTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

        }

        /// <summary>
        /// Opens the calibration window for the current device's eligible sensors and saves the
        /// device profile if the user confirms.
        /// </summary>
        void OnbtnCalibration_Click(object sender, RoutedEventArgs e)
        {
            if(CurrentDevice==null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnCalibrationOne_Click_NoDeviceChecked, Properties.Resources.MainWindow_Calibration, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (CurrentDevice.Wires == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnCalibrationOne_Click_NoPortPrefrerences, Properties.Resources.MainWindow_Calibration, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            var window = new CalibrationWindow(CurrentDevice, ConfigTransport);
            // The error handler is attached only while the modal window is open and is detached
            // after it closes.
            window.OnError += ErrorLogClass.OnGetError;
            ObservableCollection<SensorAndItsWire> sensors = new ObservableCollection<SensorAndItsWire>();
            foreach (var wire in CurrentDevice.Wires)
                foreach (var sensor in wire.Sensors.Where(a => a.HasCryptoKey && a.SensorStatusIndex > 0
                    && (a.Model == 0 || a.SensorType == SensorTypes.Digital)))
                {
                    // Each sensor is paired with its wire so the calibration window knows which
                    // wire the sensor is on.
                    sensors.Add(new SensorAndItsWire(wire, sensor));
                }

            window.Sensors = sensors;
            bool? result = window.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // The profile is saved only when the window closes with true; a cancelled
                // calibration leaves the stored profile unchanged.
                SharedStaticClass.SaveDeviceProfile(CurrentDevice);
            }
            window.OnError -= ErrorLogClass.OnGetError;
        }

        /// <summary>
        /// Resets every checked terminal after confirmation.
        /// </summary>
        void OnbtnReset_Click(object b, RoutedEventArgs c)
        {
            if (Ft2ovcNpGh == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_NoTransportToReset, Properties.Resources.MainWindow_TerminalReset, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            List<DeviceInformation> unknownTerminals;
            var terminals = GetCheckedTerminals(out unknownTerminals);
            if (terminals.Count == 0)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnReset_Click_NoChecedTerminals, Properties.Resources.MainWindow_TerminalReset, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            string terminalsMessage, terminalsMessageCaption;
            // The question and caption name the terminal for a single selection, or give the count
            // for several.
            if (terminals.Count == 1)
            {
                var terminal = terminals[0].ToString();
                terminalsMessage = Properties.Resources.MainWindow_OnbtnReset_Click_OneDeviceQuestion + terminal + Properties.Resources.MainWindow_OnbtnReset_Click_OneDeviceQuestion2;
                terminalsMessageCaption = Properties.Resources.MainWindow_btnSetID_forOneTerminal1 + terminal + Properties.Resources.MainWindow_btnSetID_forOneTerminal2;
            }
            else
            {
                terminalsMessage = Properties.Resources.MainWindow_OnbtnReset_Click_ManyDeviceQuestion + terminals.Count + Properties.Resources.MainWindow_MeashureValue;
                terminalsMessageCaption = Properties.Resources.MainWindow_btnSetID_forOneTerminal1 + terminals.Count + Properties.Resources.MainWindow_MeashureValue + Properties.Resources.MainWindow_btnSetID_forOneTerminal2;
            }
            // Once the user has agreed to go on without the unknown terminals, the second reset
            // question is not asked.
            bool skipQuestion = false;
            if (unknownTerminals.Count != 0)
            {
                if (MessageBox.Show(Properties.Resources.MainWindow_OnbtnReset_Click_HaveTerminalsNotBeResetQuestion, Properties.Resources.MainWindow_TerminalReset, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                    return;
                skipQuestion = true;
                RemoveUnknownTerminals();
            }
            // The reset question runs only when skipQuestion is false, because || short-circuits.
            if ((skipQuestion || MessageBox.Show(terminalsMessage, Properties.Resources.MainWindow_TerminalReset + Properties.Resources.MainWindow_TerminalReset_InTerminal + terminalsMessageCaption, MessageBoxButton.YesNo) == MessageBoxResult.Yes))
                try
                {
                    // As with the password handler, an exception for one terminal stops the resets
                    // of the rest.
                    foreach (var terminal in terminals)
                        Ft2ovcNpGh.TerminalReset(terminal.Identificator);
                }
                catch (Exception ex)
                {
                    ErrorLogClass.OnGetError(ex);
                }
        }

        #region rw manager layout
        /// <summary>
        /// Saves the docking layout as text to a file the user picks.
        /// </summary>
        void OnbtnSaveDocking_Click(object sender, RoutedEventArgs e)
        {
            var saveFile = new SaveFileDialog { Title = Properties.Resources.MainWindow_SaveDocking, Filter = Properties.Resources.MainWindow_XMLFileType, FileName = null };
            bool? result = saveFile.ShowDialog();
            if (result == null || (!(bool)result)) return;
            // Delete file if exist saveFile.SafeFileName;
            if (File.Exists(saveFile.FileName)) //Если есть такой файл - удалить его
            {
                try
                {
                    // The existing file is deleted first because the text is appended below.
                    // Without the delete, the new layout would be added after the old content.
                    File.Delete(saveFile.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Properties.Resources.MainWindow_CantDeleteFile + ex);
                    return;
                }
            }
            string layoutInformation = TelericDockingHelper.SaveLayoutAsString(mainRadDocking);
            File.AppendAllText(saveFile.FileName, layoutInformation);
        }

        /// <summary>
        /// Brings back the layout kept in O4Qo2B8I4I and reactivates the main preferences pane when
        /// it exists.
        /// </summary>
        void OnbtnRestoreDocking_Click(object sender, RoutedEventArgs e)
        {

            TelericDockingHelper.LoadLayoutFromString(mainRadDocking, O4Qo2B8I4I);
            if (dpMainPreferences != null)
                TelericDockingHelper.ActivatePane(dpMainPreferences);
            // Assigning the property to itself runs its setter again with the same device after
            // the panes are rebuilt.
            CurrentDevice = CurrentDevice;
        }
        #endregion

        /// <summary>
        /// Records data packs from the first terminal that was last seen as "Connected" and then
        /// saves them to a file.
        /// </summary>
        void OnbtnLogReportClick(object sender, RoutedEventArgs e)
        {
            // Only terminals whose ConfiguratorDeviceStatus is exactly "Connected" are considered;
            // if there are none, terminalForDataSave stays null.
            var connectedLastTime = ViewModel.TerminalsWeGetLastTime.Where(a => a.ConfiguratorDeviceStatus == "Connected").ToList();
            ConfigurationTerminalInfo terminalForDataSave = connectedLastTime.Count == 0 ? null : connectedLastTime.First();
            if ((CurrentDevice == null) || (terminalForDataSave == null))
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnLogReport_Click_NoDeviceChecked, Properties.Resources.MainWindow_LogRecord, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            if (ConfigTransport == null)
            {
                MessageBox.Show(Properties.Resources.MainWindow_OnbtnLogReport_Click_CantFindConnection, Properties.Resources.MainWindow_LogRecord, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            var packLogger = new PackLogger(terminalForDataSave);
            // Recording lasts while the following modal message box is open; closing it stops the
            // logger.
            StartLogger(packLogger);
            MessageBox.Show(Properties.Resources.MainWindow_OnbtnLogReport_Click_ToStopRecordCaption, Properties.Resources.MainWindow_OnbtnLogReport_Click_RecordStateTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
            // The logger is unsubscribed and disposed before the save dialog, so packs arriving
            // while the user picks a file are not recorded.
            StopLogger(packLogger);

            var saveFile = new SaveFileDialog { Title = Properties.Resources.MainWindow_SaveDataLogFile, Filter = Properties.Resources.MainWindow_LogFileType, FileName = null, CheckPathExists = true };
            bool? result = saveFile.ShowDialog();
            // If the save dialog is cancelled, the recorded packs are dropped.
            if (result == null || (!(bool)result)) return;
            if (File.Exists(saveFile.FileName)) //Если есть такой файл - удалить его
            {
                try
                {
                    File.Delete(saveFile.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Properties.Resources.MainWindow_CantDeleteFile + ex);
                    return;
                }
            }
            packLogger.Save(saveFile.FileName);
        }

        /// <summary>
        /// Connects the logger to three events of the transport informator: new data packs, device
        /// connects and device disconnects.
        /// </summary>
        void StartLogger(PackLogger logger)
        {
            // With no ConfigTransport the logger is not subscribed, and StopLogger will then
            // return without disposing it.
            if (ConfigTransport == null) return;
            ConfigTransport.TransportInformatorObj.OnAddedDataPacks += logger.Logger_OnAddedDataPacks;
            ConfigTransport.TransportInformatorObj.OnDeviceConnect += logger.Logger_OnDeviceConnect;
            ConfigTransport.TransportInformatorObj.OnDeviceDisconnect += logger.Logger_OnDeviceDisconnect;

        }
        /// <summary>
        /// Removes exactly the three handlers that StartLogger added and then disposes the logger,
        /// so the two methods must stay paired.
        /// </summary>
        void StopLogger(PackLogger logger)
        {
            if (ConfigTransport == null) return;
            ConfigTransport.TransportInformatorObj.OnAddedDataPacks -= logger.Logger_OnAddedDataPacks;
            ConfigTransport.TransportInformatorObj.OnDeviceConnect -= logger.Logger_OnDeviceConnect;
            ConfigTransport.TransportInformatorObj.OnDeviceDisconnect -= logger.Logger_OnDeviceDisconnect;
            logger.Dispose();

        }

        /// <summary>
        /// Toggles appending to the log file named by the LogFileName resource, writing a start or
        /// end marker with the current time.
        /// </summary>
        void OnbtnOpenLogReport_Click(object sender, RoutedEventArgs e)
        {
            TextWriter w;
            // The start marker is written before the flag flips, while recording is still off.
            if (!IsWriteLogStarted)
            {
                w = File.AppendText(Properties.Resources.LogFileName);
                w.WriteLine(Properties.Resources.MainWindow_OnbtnOpenLogReport_Click_Dataset + DateTime.Now);
                w.Close();
            }
            IsWriteLogStarted = !IsWriteLogStarted;
            // After the flip, a false flag means recording has just stopped, so the end marker is
            // written.
            if (!IsWriteLogStarted)
            {
                w = File.AppendText(Properties.Resources.LogFileName);
                w.WriteLine(Properties.Resources.MainWindow_OnbtnOpenLogReport_Click_DatasetEnd + DateTime.Now);
                w.Close();
            }
            var btn = sender as Button;
            if (btn != null)
            {
                // The button shows the stop image while recording is on and the start image while
                // it is off, and its tooltip is updated to match.
                var uriSource = IsWriteLogStarted ? new Uri("/Resources/StopImageLight.png", UriKind.Relative) : new Uri("/Resources/StartImageLight.png", UriKind.Relative);
                var bitmapImage = new System.Windows.Media.Imaging.BitmapImage(uriSource);
                var image = new Image { Source = bitmapImage };
                (sender as Button).Content = image;
                (sender as Button).ToolTip = IsWriteLogStarted ? Properties.Resources.MainWindow_OnbtnOpenLogReport_Click_DataSetStop : Properties.Resources.MainWindow_OnbtnOpenLogReport_Click_DataSetStart;
            }
        }

        /// <summary>
        /// Handles a button placed inside a grid cell. It makes that cell's row current and
        /// selected, then runs the row-activated handler as if the user had activated the row.
        /// </summary>
        void btnSetID_Click(object b, RoutedEventArgs c)
        {
            var btn = b as Button;
            if (btn == null) return;
            if (b == null) return;
            // The button's parent must be a GridViewCell; otherwise the click is ignored.
            var c1 = btn.Parent as GridViewCell;
            if (c1 == null) return;
            c1.ParentRow.IsCurrent = true;
            var routedCommand = (RadGridViewCommands.SelectCurrentItem as RoutedCommand);
            // The select command is executed with the row as its target so the grid's selection
            // follows the clicked row.
            if (routedCommand != null) routedCommand.Execute(null, c1.ParentRow);
            // The activated handler receives the clicked row as both its row arguments, with null
            // for the first argument.
            OnDevicesGridRowActivated(b, new RowEventArgs(null, c1.ParentRow, c1.ParentRow));
        }

    }
}
