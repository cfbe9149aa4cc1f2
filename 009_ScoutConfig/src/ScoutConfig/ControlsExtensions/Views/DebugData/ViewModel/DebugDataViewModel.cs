/*
 * View model for querying, viewing, saving and restoring device debug messages. The query command
 * only clears the list, posts a status text and raises GetDebugMessages with the selected date
 * range. Filling DebugMessages is left to whichever handler subscribes. Save writes a message
 * count and then each message's bytes to a file, and restore reads that same layout back into the
 * list. The view reads the static Instance when it is built, so it only binds to an object if
 * Instance has been assigned before then.
 */
#region Using directives

using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;
using Microsoft.Win32;
using ScoutConfig.Common.MVVM;
using ScoutConfig.Main.Properties;
using ScoutConfig.SharedClasses;
using Scout.MT600.EventLog.DebugData;
#endregion
namespace ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel
{
    #region -> Секция делигатов к событиям ранера
    /// <summary>
    /// Carries a copy of DateFrom and DateTo taken when the query command runs, so later edits in
    /// the UI do not change a request that has already been raised.
    /// </summary>
    public class GetDebugMessagesEventArgs : EventArgs
    {
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
    }
    #endregion


    public class DebugDataViewModel : ViewModelBase
    {
        /// <summary>
        /// Instance is not created on demand: it stays null until some code assigns it through the
        /// public setter.
        /// </summary>
        private static DebugDataViewModel _instance;      

        public static DebugDataViewModel Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }
        

        #region EventLog
        /// <summary>
        /// The field is readonly and is only ever cleared or appended to, so bindings to
        /// DebugMessages keep the same collection object across queries, saves and restores.
        /// </summary>
        private readonly ObservableCollectionEx<DebugMessage> _debugMessages;
        private DateTime _dateFrom;
        private DateTime _dateTo;    
        private string _mainInfo;
        public ObservableCollectionEx<DebugMessage> DebugMessages { get { return _debugMessages; } }

        public DateTime DateFrom
        {
            get { return _dateFrom; }
            set
            {
                _dateFrom = value;
                OnPropertyChanged("DateFrom");
            }
        }

        public DateTime DateTo
        {
            get { return _dateTo; }
            set
            {
                _dateTo = value;
                OnPropertyChanged("DateTo");
            }
        }

        public string MainInfo
        {
            get
            {
                return _mainInfo;
            }
            set
            {
                _mainInfo = value;
                OnPropertyChanged("MainInfo");
            }
        }

        #endregion
        #region Конструктор, деструктор
        public DebugDataViewModel()
        {
            // The default range covers the current day. For example, when created at 14:30 on day
            // D, DateFrom is D 00:00 and DateTo is D 23:59, which is next midnight minus one
            // minute.
            DateFrom = DateTime.Now.Date;
            DateTo = DateFrom.AddDays(1).AddMinutes(-1);
            _debugMessages = new ObservableCollectionEx<DebugMessage>();
        }

        
        #endregion
        
        #region Секция событий
        public event GetDebugMessagesDelegate GetDebugMessages;

        private void InvokeGetDebugMessages(GetDebugMessagesEventArgs e)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a null invocation.
            var handler = GetDebugMessages;
            if (handler != null) handler(this, e);
        }
       

        #endregion

        #region Секция методов и комманд для управления Eventlog
        private RelayCommand _getDebugMessagesCommand;
        
        public ICommand GetDebugMessagesCommand
        {
            get
            {
                // The command is created on first read and then reused, so bindings always get the
                // same object. The other command properties follow the same pattern.
                return _getDebugMessagesCommand ??
                       (_getDebugMessagesCommand = new RelayCommand(param => GetDebugMessagesExecute()));
            }
        }
        private void GetDebugMessagesExecute()
        {
            // Old results are cleared before the request is raised, so the list shows only what
            // the handler delivers for the new range.
            ClearLog();
            MainInfo = "Идет запрос данных отладки...";
            InvokeGetDebugMessages(new GetDebugMessagesEventArgs { DateFrom = this.DateFrom, DateTo = this.DateTo });
        }
        /// <summary>
        /// Свойство, предотвращающее повторное нажатие кнопки получения данных отладки
        /// </summary>
        public bool IsDebugInfoReceivingNow { get; set; }


        private RelayCommand _saveLogCommand;
        public ICommand SaveLogCommand
        {
            get
            {
                return _saveLogCommand ??
                    (_saveLogCommand = new RelayCommand(param => SaveLog()));
            }
        }
        /// <summary>
        /// Сохранение журнала
        /// </summary>
        private void SaveLog()
        {
            // With no messages, no file dialog opens and nothing is written; the user only sees an
            // information box.
            if (DebugMessages.Count == 0)
            {
                MessageBox.Show(Resources.MainWindow_OnbtnSaveEventsLog_Click_NoEventData,
                    Resources.MainWindow_SaveEventsLogTitle, MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
                return;
            }
            var ofd = new SaveFileDialog()
            {
                Title = Resources.MainWindow_SaveEventsLogTitle,
                Filter = Resources.MainWindow_DeviceEventLogFileType,
                FileName = null
            };

            bool? result = ofd.ShowDialog();
            if (result != true) return;
            // An existing file is deleted first. If deletion fails, the exception text is appended
            // to the message and saving stops.
            if (File.Exists(ofd.FileName))
                try
                {
                    File.Delete(ofd.FileName);
                }
                catch (Exception e)
                {
                    MessageBox.Show(Resources.MainWindow_CantDeleteFile + e);
                    return;
                }
            using (FileStream fs = File.Create(ofd.FileName))
            {
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    // File layout: a 32-bit message count, then the bytes from GetDataBytes for
                    // each message in list order, with no per-message length prefix.
                    bw.Write(DebugMessages.Count);
                    foreach (DebugMessage dm in DebugMessages)
                    {
                        bw.Write(dm.GetDataBytes().ToArray());
                    }

                    bw.Close();
                }
                fs.Close();
            }
        }


        private RelayCommand _restoreLogCommand;
        public ICommand RestoreLogCommand
        {
            get
            {
                return _restoreLogCommand ??
                    (_restoreLogCommand = new RelayCommand(param => RestoreLog()));
            }
        }
        /// <summary>
        /// Восстановление из файла ЖС
        /// </summary>
        private void RestoreLog()
        {
            var ofd = new OpenFileDialog()
            {
                Title = Resources.MainWindow_RestoreEventsLogTitle,
                Filter = Resources.MainWindow_DeviceEventLogFileType,
                FileName = null
            };

            bool? result = ofd.ShowDialog();
            if (result != true) return;

            if (!File.Exists(ofd.FileName))
            {
                MessageBox.Show(Resources.MainWindow_FileNotFound, Resources.MainWindow_RestoreEventsLogTitle, MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
                return;
            }

            try
            {
                // The list is cleared before reading. If the file is corrupt, any messages added
                // before the exception stay in the list while the error box is shown.
                DebugMessages.Clear();
                using (FileStream fs = File.OpenRead(ofd.FileName))
                {
                    using (BinaryReader br = new BinaryReader(fs))
                    {
                        // Reads the count that SaveLog writes first. Each DebugMessage must then
                        // consume exactly its own bytes, so that the next one starts at the right
                        // position.
                        int bufCount = br.ReadInt32();
                        for (int i = 0; i < bufCount; i++)
                        {
                            DebugMessage dm = new DebugMessage();
                            dm.ReadFromBinaryReader(br);
                            DebugMessages.Add(dm);
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(Resources.MainWindow_FileReadError, Resources.MainWindow_RestoreEventsLogTitle, MessageBoxButton.OK,
                   MessageBoxImage.Exclamation);
                return;
            }
        }
        


        RelayCommand _clearLogCommand;
        public ICommand ClearLogCommand
        {
            get
            {
                return _clearLogCommand ?? (_clearLogCommand = new RelayCommand(param => this.ClearLog()));
            }
        }
        private void ClearLog()
        {          
            // Only the message list is emptied; DateFrom, DateTo and MainInfo keep their values.
            DebugMessages.Clear();            
        }
        #endregion
    }   
}
