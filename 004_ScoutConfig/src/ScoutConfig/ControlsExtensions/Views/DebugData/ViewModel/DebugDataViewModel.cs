/*
 * Holds the state behind the debug data view: a date range, a status text and an observable
 * collection of debug messages, reached by bindings through properties and commands. Fetching does
 * not read data itself; it clears the collection, sets the status text and raises GetDebugMessages
 * with the range, leaving a subscriber to fill DebugMessages. Saving writes the collection to a
 * binary file picked in a save dialog, and restoring rebuilds it from such a file, so the two
 * depend on one file layout. The view reaches a single shared object through the static Instance
 * property and uses it as its data context.
 */
namespace ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel
{
    using global::Scout.MT600.EventLog.DebugData;
    using global::ScoutConfig.MVVM;
    using global::ScoutConfig.SharedClasses;
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;

    public class DebugDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for Instance; it is null until a value is assigned through the Instance
        /// setter.
        /// </summary>
        static DebugDataViewModel Instance_db;

        public static DebugDataViewModel Instance {
            get{
                return Instance_db;
            }

            set{
                Instance_db = value;
            }
        }

        /// <summary>
        /// Created once in the constructor and never replaced; clearing and restoring change it in
        /// place, so bindings keep pointing at the same collection object.
        /// </summary>
        readonly ObservableCollectionEx<DebugMessage> DebugMessages_db;

        public ObservableCollectionEx<DebugMessage> DebugMessages { get{return DebugMessages_db;}}

        DateTime dateFromField;
        public DateTime DateFrom
        {
            get
            {
                return this.dateFromField;
            }

            set
            {
                this.dateFromField = value;

                OnPropertyChanged("DateFrom");
            }
        }

        DateTime dateToField;
        public DateTime DateTo
        {
            get
            {
                return this.dateToField;
            }

            set
            {
                this.dateToField = value;

                OnPropertyChanged("DateTo");
            }
        }
        
        string mainInfoField;
        public string MainInfo
        {
            get
            {
                return this.mainInfoField;
            }

            set
            {
                this.mainInfoField = value;

                OnPropertyChanged("MainInfo");
            }
        }

        public DebugDataViewModel()
            :base()
        {
            // DateFrom is midnight of the current day and DateTo is one minute before the next
            // midnight, giving 00:00 to 23:59 of today; DateTo is computed from DateFrom, so
            // DateFrom must be set first.
            DateFrom = DateTime.Now.Date;
            DateTo = DateFrom.AddDays(1).AddMinutes(-1);

            DebugMessages_db = new ObservableCollectionEx<DebugMessage>();
        }

        public event GetDebugMessagesDelegate GetDebugMessages;
        private void OnGetDebugMessages(GetDebugMessagesEventArgs args)
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the null check and the call cannot cause a null invocation.
            var handler = GetDebugMessages;
           
            if (handler != null) handler(this, args);
        }

        RelayCommand getDebugMessagesCommand;
        /// <summary>
        /// The command is built on first access and the same instance is returned afterwards; the
        /// other commands follow the same pattern.
        /// </summary>
        public ICommand GetDebugMessagesCommand{get{return getDebugMessagesCommand ?? (getDebugMessagesCommand = new RelayCommand(GetDebugMessagesCommand_Execute));}}
        void GetDebugMessagesCommand_Execute(object obj)
        {
            btnGetEventsLog_Click();
        }

        void btnGetEventsLog_Click()
        {
            // The collection is emptied before the event is raised, so previous results are gone
            // even when no handler is attached.
            ClearLogCommand_Execute(null);

            // Status text shown while data is awaited; nothing in this class resets it afterwards.
            MainInfo = "Идет получение данных...";

            GetDebugMessagesEventArgs e = new GetDebugMessagesEventArgs();
            e.DateFrom = DateFrom;
            e.DateTo = DateTo;

            // The range goes into the event args as DateTime values, which are copied, so later
            // edits to DateFrom or DateTo do not change a request already raised.
            OnGetDebugMessages(e);
        }


        public bool IsDebugInfoReceivingNow { get; set; }

        RelayCommand saveLogCommand;
        public ICommand SaveLogCommand{get{return saveLogCommand ?? (saveLogCommand = new RelayCommand(SaveLogCommand_Execute));}}
        void SaveLogCommand_Execute(object obj)
        {
            SaveLog_btnSave_Click();
        }

        void SaveLog_btnSave_Click()
        {
            // With nothing to save, an information box is shown and no file dialog opens.
            if(DebugMessages.Count == 0)
            {
                MessageBox.Show(global::ScoutConfig.Properties.Resources.MainWindow_OnbtnSaveEventsLog_Click_NoEventData, global::ScoutConfig.Properties.Resources.MainWindow_SaveEventsLogTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                Title = global::ScoutConfig.Properties.Resources.MainWindow_SaveEventsLogTitle,
                Filter = global::ScoutConfig.Properties.Resources.MainWindow_DeviceEventLogFileType,
                FileName = null
            };

            var result = dlg.ShowDialog();
            // A cancelled or closed dialog returns false or null, and nothing is written.
            if(!result.GetValueOrDefault() || result == null)
            {
                return;
            }

            // An existing file is deleted first; if deletion throws, the exception text is shown
            // and the method returns without writing.
            if(File.Exists(dlg.FileName))
            {
                try
                {
                    File.Delete(dlg.FileName);
                }
                catch(Exception exc)
                {
                    MessageBox.Show(global::ScoutConfig.Properties.Resources.MainWindow_CantDeleteFile + exc);
                    return;
                }
            }

            using(var fs = File.Create(dlg.FileName))
            {
                using(var myFile = new BinaryWriter(fs))
                {
                    // File layout: a 4-byte Int32 count, then each message's GetDataBytes output
                    // back to back with no per-record length, e.g. three messages give the count 3
                    // followed by three records. Restoring reads each record with
                    // ReadFromBinaryReader, so that method has to consume exactly the bytes
                    // GetDataBytes produces.
                    myFile.Write(DebugMessages.Count);
                    foreach(var item in DebugMessages)
                    {
                        myFile.Write(item.GetDataBytes().ToArray());
                    }

                    myFile.Close();
                }

                fs.Close();
            }
        }

        RelayCommand restoreLogCommand;
        public ICommand RestoreLogCommand{get{return restoreLogCommand ?? (restoreLogCommand = new RelayCommand(RestoreLogCommand_Execute));}}
        void RestoreLogCommand_Execute(object obj)
        {
            btnRestoreEventLog_Click();
        }

        void btnRestoreEventLog_Click()
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                Title = global::ScoutConfig.Properties.Resources.MainWindow_RestoreEventsLogTitle,
                Filter = global::ScoutConfig.Properties.Resources.MainWindow_DeviceEventLogFileType,
                FileName = null
            };

            var result = dlg.ShowDialog();
            if(!result.GetValueOrDefault() || result == null)
            {
                return;
            }

            if(!File.Exists(dlg.FileName))
            {
                MessageBox.Show(global::ScoutConfig.Properties.Resources.MainWindow_FileNotFound, global::ScoutConfig.Properties.Resources.MainWindow_RestoreEventsLogTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            try
            {
                // The collection is cleared before reading, so if reading fails, the messages read
                // before the error remain in it.
                DebugMessages.Clear();

                using(var fs = File.OpenRead(dlg.FileName))
                {
                    using(var reader = new BinaryReader(fs))
                    {
                        // The stored count drives the loop; a count of zero or less leaves the
                        // collection empty.
                        int messagesCount = reader.ReadInt32();
                        for(int i = 0; i < messagesCount; i++)
                        {
                            var message = new DebugMessage();
                            message.ReadFromBinaryReader(reader);
                            DebugMessages.Add(message);
                        }
                    }
                }
            }
            catch
            {
                // Any exception thrown while opening the file or reading records ends up here and
                // is reported only as a read error.
                MessageBox.Show(global::ScoutConfig.Properties.Resources.MainWindow_FileReadError, global::ScoutConfig.Properties.Resources.MainWindow_RestoreEventsLogTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        RelayCommand clearLogCommand;
        public ICommand ClearLogCommand{get{return clearLogCommand ?? (clearLogCommand = new RelayCommand(ClearLogCommand_Execute));}}
        void ClearLogCommand_Execute(object obj)
        {
            btnClearEventLog_Click();
        }
        
        void btnClearEventLog_Click()
        {
            // Also called by the fetch command before it raises GetDebugMessages.
            DebugMessages.Clear();
        }
    }
}
