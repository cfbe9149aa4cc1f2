/*
 * Keeps a list of Lua script files, lets the user edit the selected script's text, and runs that
 * text through the shared LuaAdapter instance. The constructor subscribes to the adapter's events
 * and hands it this view model's Dispatcher. Log, progress and clear-log events are queued onto
 * that dispatcher and written into a bounded log collection. Device-list, current-device and task
 * events are raised again to the view's subscribers. The list of script paths is kept in a text
 * file named by a resource: RefreshScriptFiles reads it at construction and on command, and saving
 * rewrites it. The transport, device-list and task-collection setters pass each new value straight
 * into the adapter.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using LorlaTor.MVVM;
using LorlaTor.Properties;
using LorlaTor.SharedClasses;
using LorlaTor.Terminal;
using LorlaTor.Transport.Helpers;
using LorlaTor.Transport.Transport;
using LorlaTor.Windows;
using Drawing = System.Drawing;
using Scout.Common.Libraries.Data;
using System.Windows.Media;
using Scout.MT600;
#endregion

namespace LorlaTor.StandManagerPanel.ViewModels
{
    public class StandManagerViewModel : ViewModelBase
    {
        #region fields

        private RelayCommand _openScriptCommand;
        private RelayCommand _deleteScriptCommand;
        private RelayCommand _saveScriptsCommand;
        private RelayCommand _refreshScriptsCommand;
        private RelayCommand _scriptButtonCommand;

        private RelayCommand _startCommand;
        private RelayCommand _stopCommand;
        private RelayCommand _pauseCommand;
        private RelayCommand _clearLogCommand;

        /// <summary>
        /// Created with the field, so RefreshScriptFiles in the constructor can Clear and Add
        /// without a null check; the ScriptFiles setter can later swap in another collection.
        /// </summary>
        private ObservableCollection<ScriptFile> _scripts = new ObservableCollection<ScriptFile>();
        private ScriptFile _currentScriptFile;
        /// <summary>
        /// Holds the text when no file is selected. While a file is selected, ScriptText reads from
        /// and writes to that file object instead.
        /// </summary>
        private string _scriptText;
        
        private readonly LuaAdapter _luaAdapter;

        private IConfigurationTransport _configurationTransport;

        private Visibility _scriptButtonsVisibislity = Visibility.Visible;
        private Visibility _scriptTextVisibility = Visibility.Visible;
        
        /// <summary>
        /// Readonly and created first in the constructor, so the dispatcher callbacks below can use
        /// it without a null check.
        /// </summary>
        private readonly DataLogItems _logItemsSource;

        private DeviceInformationList _devicesInformation;
        private ObservableCollection<TaskInformation> _tasks;
        
        public event LuaAdapter.ClearDelegate ClearDeviceList;

        /// <summary>
        /// Raises the adapter's ClearDeviceList again to this view model's subscribers. The handler
        /// is copied to a local first, so an unsubscribe between the null check and the call cannot
        /// leave a null delegate.
        /// </summary>
        void _luaAdapter_ClearDeviceList()
        {
            var handle = ClearDeviceList;
            if (handle != null)
            {
                handle();
            }
        }

        public event LuaAdapter.SetDeviceDelegate SetCurrentDevice;

        /// <summary>
        /// Passes the adapter's terminal id unchanged to this view model's SetCurrentDevice
        /// subscribers, using the same local-copy pattern.
        /// </summary>
        void _luaAdapter_SetCurrentDevice(UniqueTerminalId terminalId)
        {
            var handle = SetCurrentDevice;
            if (handle != null)
            {
                handle(terminalId);
            }
        }

        #endregion // fields

        #region properties 

        public Visibility ScriptButtonsVisibility
        {
            get
            {
                return _scriptButtonsVisibislity;
            }
            set 
            {
                _scriptButtonsVisibislity = value;
                OnPropertyChanged(nameof(ScriptButtonsVisibility));
            }
        }

        public Visibility ScriptTextVisibility
        {
            get
            {
                return _scriptTextVisibility;
            }
            set
            {
                _scriptTextVisibility = value;
                OnPropertyChanged(nameof(ScriptTextVisibility));
            }
        }
        
        /// <summary>
        /// Write-only: the value goes to the adapter and is not stored here.
        /// </summary>
        public Window OwnerWindow
        {
            set
            {
                if (_luaAdapter != null)
                    _luaAdapter.OwnerWindow = value;
            }
        }

        public ObservableCollection<ScriptFile> ScriptFiles
        {
            get
            {
                return _scripts;
            }
            set
            {
                _scripts = value;
                OnPropertyChanged(nameof(ScriptFiles));
            }
        }
        public DataLogItems LogItemsSource
        {
            get
            {
                return _logItemsSource;
            }
        }
        
        public ScriptFile CurrentScriptFile
        {
            get
            {
                return _currentScriptFile;
            }
            set
            {
                _currentScriptFile = value;
                // Selecting a file pulls its text into the editor, and clearing the selection
                // empties it. Because _currentScriptFile is assigned first, the ScriptText setter
                // writes the file's own text back into it and also into _scriptText.
                ScriptText = (_currentScriptFile == null) ? "" : _currentScriptFile.Text;
                OnPropertyChanged(nameof(CurrentScriptFile));
                OnPropertyChanged(nameof(ScriptText));
            }
        }
        public string ScriptText
        {
            get
            {
                // With a file selected, _scriptText is ignored, so switching back to no selection
                // shows whatever the CurrentScriptFile setter last stored there.
                return (CurrentScriptFile != null) ? CurrentScriptFile.Text : _scriptText;
            }
            set
            {
                // Edits go straight into the selected file object. They reach the disk only when
                // SaveScriptsCommand calls SaveChanges.
                if (CurrentScriptFile != null) { CurrentScriptFile.Text = value; }
                _scriptText = value;
                OnPropertyChanged(nameof(ScriptText));
            }
        }

        public IConfigurationTransport ConfigTransport
        {
            get
            {
                return _configurationTransport;
            }
            set
            {
                _configurationTransport = value;
                // _luaAdapter is assigned in the constructor, so the forward never meets a null
                // adapter.
                _luaAdapter.ConfigTransport = _configurationTransport;
                OnPropertyChanged(nameof(ConfigTransport));
            }
        }

        public DeviceInformationList DevicesInformation
        {
            get { return _devicesInformation; }
            set
            {
                _devicesInformation = value;
                _luaAdapter.DevicesInformation = _devicesInformation;
                OnPropertyChanged(nameof(DevicesInformation));
            }
        }

        public ObservableCollection<TaskInformation> TerminalTasks
        {
            get
            {
                return _tasks;
            }
            set
            {
                _tasks = value;
                _luaAdapter.TerminalTasks = _tasks;
                OnPropertyChanged(nameof(TerminalTasks));
            }
        }
        
        public delegate void ClearTasksDelegate();

        public event ClearTasksDelegate ClearTasks;


        /// <summary>
        /// Raised from the clear-log dispatcher callback, so clearing the log also tells the view
        /// to clear its task list.
        /// </summary>
        void _luaAdapter_ClearTasks()
        {
            var handle = ClearTasks;
            if (handle != null)
            {
                handle();
            }
        }

        /// <summary>
        /// Copied once from the adapter in the constructor; nothing shown here refreshes it.
        /// </summary>
        public bool LuaIsAvalible { get; set; }
        #endregion //Properties

        #region logic methods

        public StandManagerViewModel()
        {
            // Created before the subscriptions and RefreshScriptFiles, because a read failure
            // there is logged through _luaAdapter_OnPrintLog, which writes into this collection.
            _logItemsSource = new DataLogItems(10000);
            _luaAdapter = LuaAdapter.Instance;
            LuaIsAvalible = _luaAdapter.LuaIsAvalible;

            _luaAdapter.OnPrintLog += _luaAdapter_OnPrintLog;
            _luaAdapter.OnClearLog += _luaAdapter_OnClearLog;
            _luaAdapter.OnPrintProcentState += _luaAdapter_OnPrintProcentState;
            _luaAdapter.OnSaveReport +=new LuaAdapter.LuaSaveReportAsDelegate(_luaAdapter_OnSaveReport);
            _luaAdapter.ClearDeviceList += new LuaAdapter.ClearDelegate(_luaAdapter_ClearDeviceList);
            _luaAdapter.SetCurrentDevice += new LuaAdapter.SetDeviceDelegate(_luaAdapter_SetCurrentDevice);
            _luaAdapter.Dispatcher = Dispatcher;
            // Loads the persisted path list so the panel starts with the saved scripts.
            RefreshScriptFiles();
        }

        void _luaAdapter_OnSaveReport(string path)
        {
            // An empty log writes nothing, and any existing file at the path is left in place.
            if (_logItemsSource == null || _logItemsSource.Count == 0)
                return;
            // An existing file is deleted first. Nothing here catches errors, so a failed delete
            // or write propagates to whoever raised OnSaveReport. The text comes from the log's
            // ToString and is written in code page 1251.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            var value = _logItemsSource.ToString();
            File.WriteAllText(path, value, System.Text.Encoding.GetEncoding(1251));
        }

        
        private void _luaAdapter_OnPrintProcentState(double state)
        {
            // Queued on the dispatcher because the log collection is bound to the UI.
            Dispatcher.BeginInvoke((Action) (() =>
                {
                    string str = string.Format(Resources.StandManagerViewModel_Proccent, state);
                    // Progress lines collapse into one entry. If the last entry contains the
                    // progress header, its LogString is rewritten instead of a new entry being
                    // added. For example, two progress reports in a row leave one entry showing
                    // the second value. A printed line between them makes the next report start a
                    // new entry.
                    if (_logItemsSource.Count == 0)
                    {
                        _logItemsSource.Add(new DataLogItem(str));
                    }
                    else
                    {
                        DataLogItem[] tmp = _logItemsSource.ToArray();
                        if (tmp[tmp.Length-1].LogString.Contains(Resources.StandManagerViewModel_Proccent_header))
                        {
                            tmp[tmp.Length - 1].LogString = str;
                        }
                        else
                        {
                            _logItemsSource.Add(new DataLogItem(str));
                        }
                    }

                }));
        }

        private void _luaAdapter_OnClearLog()
        {
            // The log clear and the ClearTasks event run together in the same dispatcher callback.
            Dispatcher.BeginInvoke((Action) (() =>
                {
                    _logItemsSource.Clear();
                    _luaAdapter_ClearTasks();
                }));
        }

        private void _luaAdapter_OnPrintLog(Drawing.Color color, string text)
        {
            // Converts the System.Drawing colour channel by channel into a WPF Color and tags the
            // entry as COMMUNICATION. The entry is queued at Normal priority, so entries appear in
            // call order relative to other Normal-priority work.
            Dispatcher.BeginInvoke((Action)(() => _logItemsSource.Add(new DataLogItem(text, LogTypes.COMMUNICATION,System.Windows.Media.Color.FromArgb(color.A,color.R,color.G,color.B)))), System.Windows.Threading.DispatcherPriority.Normal);
        }
        
        // calls if Open Script Command run
        public ICommand OpenScriptCommand
        {
            get
            {
                // Each command is created on first access and then cached, so bindings always get
                // the same instance.
                return _openScriptCommand ?? (_openScriptCommand = new RelayCommand(ExecuteOpenScriptCommand));
            }
        }

        private void ExecuteOpenScriptCommand(object obj)
        {
            OpenFileDialog dlg = new OpenFileDialog
                {
                    Title = Resources.MainWindow_OpenScriptFile,
                    Filter = Resources.MainWindow_LuaFileFilter,
                    FileName = null
                };
            
            // A cancelled dialog returns without touching the list.
            if (dlg.ShowDialog().GetValueOrDefault())
            {
                if (!File.Exists(dlg.FileName))
                    {
                        MessageBox.Show(Resources.MainWindow_FileNotFound,
                                        Resources.MainWindow_OpenScriptFile,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Information);
                    }
                    else
                    {
                        try
                        {
                            // The file is appended and selected, which loads its text into the
                            // editor. If the ScriptFile constructor throws, nothing is added; the
                            // error is logged and a warning shown. The persisted list changes only
                            // on the next save.
                            ScriptFiles.Add(new ScriptFile(dlg.FileName));
                            CurrentScriptFile = ScriptFiles[ScriptFiles.Count - 1];

                        }
                        catch (Exception ex)
                        {
                            ErrorLogClass.OnGetError(ex);
                            MessageBox.Show(Resources.MainWindow_FileReadError,
                                            Resources.MainWindow_OpenScriptFile,
                                            MessageBoxButton.OK,
                                            MessageBoxImage.Warning);
                        }
                    }
                    return;
                }
            
            }

        // calls if Delete Script Command run
        public ICommand DeleteScriptCommand
        {
            get
            {
                return _deleteScriptCommand ?? (_deleteScriptCommand = new RelayCommand(ExecuteDeleteScriptCommand));
            }
        }

        private void ExecuteDeleteScriptCommand(object obj)
        {
            if (CurrentScriptFile == null)
                {
                    MessageBox.Show("Скрипт не выбран!");
                }
                else
                {
                    // Removes the entry only from the in-memory list. The file on disk stays, and
                    // the path list file changes on the next save.
                    ScriptFiles.Remove(CurrentScriptFile);
                    CurrentScriptFile = null;                    
                }
                    
        }

        // calls if Save Scripts Command run
        public ICommand SaveScriptsCommand
        {
            get
            {
                return _saveScriptsCommand ?? (_saveScriptsCommand = new RelayCommand(ExecuteSaveScriptsCommand));
            }
        }

        private void ExecuteSaveScriptsCommand(object obj)
        {
            // Text typed with no file selected goes through three dialogs (name, optional icon,
            // save location) to become a new file. After that, in every case that does not return
            // early, each listed file is saved and the path list file is rewritten.
            ScriptFile savedScriptFile = null;
            //если выбранного файла нет и скрипт не пустой
            if (CurrentScriptFile == null &&  ScriptText != string.Empty)
            {
                //предлагаем сохранить скрипт в файл
                if (MessageBox.Show("Скрипт не сохранен в файл! Сохранить?", "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    ToInputBoxWindow newCommandDialog = new ToInputBoxWindow();
                    // description[0] is read after the dialog closes, so the name comes back only
                    // through this list instance assigned to Text.
                    List<string> description = new List<string>() { "", "" };
                    //запрашиваем описание
                    newCommandDialog.Title = "Сохранение нового скрипта";
                    newCommandDialog.Text = description;
                    newCommandDialog.txtText1.MaxLength = 50;
                    newCommandDialog.txtBlock1.Text = "Наименование скрипта (до 50-и символов)";
                    newCommandDialog.txtText2.Visibility = Visibility.Collapsed;
                    newCommandDialog.txtBlock2.Visibility = Visibility.Collapsed;
                    Nullable<bool> saveResult = newCommandDialog.ShowDialog();
                    if (saveResult != null && (saveResult == true))
                    {
                        //Get description
                        string description1 = description[0];
                        // Stays empty when the icon dialog is cancelled or the chosen file does
                        // not exist.
                        string description2 = "";

                        //запрашиваем иконку
                        OpenFileDialog iconDialog = new OpenFileDialog();
                        iconDialog.Title = "Выберите иконку для кнопки";
                        iconDialog.Filter = Resources.ImageFileType;
                        iconDialog.FileName = null;
                        if (iconDialog.ShowDialog() == true && System.IO.File.Exists(iconDialog.FileName))
                        {
                            description2 = iconDialog.FileName;
                        }
                        //запрашиваем место сохранения
                        SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                        saveFileDialog1.Title = "Выберите место сохранения файла скрипта";
                        saveFileDialog1.Filter = Resources.MainWindow_LuaFileFilter;
                        saveFileDialog1.FileName = null;

                        // Cancelling here returns from the whole method, so the other files are
                        // not saved and the path list is not rewritten either.
                        if (saveFileDialog1.ShowDialog() != true)
                            return;
                        //удаляем выбраный файл, если он существует
                        if (File.Exists(saveFileDialog1.FileName))
                        {
                            try
                            {
                                File.Delete(saveFileDialog1.FileName);
                            }
                            catch (Exception ex)
                            {

                                // A failed delete also aborts the whole save, including the loop
                                // below.
                                MessageBox.Show(Resources.MainWindow_CantDeleteFile + ex);
                                return;
                            }
                        }

                        try
                        {
                            // The first line is a Lua comment holding the name and icon path
                            // separated by a semicolon. For example, name Test with no icon gives
                            // "-- Test;" and then the script text. The new ScriptFile is then
                            // built by reading the written file back.
                            File.WriteAllText(saveFileDialog1.FileName, $"-- {description1};{description2}\r\n{this.ScriptText}", System.Text.Encoding.GetEncoding(1251));
                            savedScriptFile = new ScriptFile(saveFileDialog1.FileName);
                        }
                        catch (Exception ex)
                        {
                            // Write errors are only logged. savedScriptFile stays null, so nothing
                            // is added or selected.
                            _luaAdapter_OnPrintLog(Drawing.Color.Red, ex.ToString());
                        }
                    }
                }
            }
            if (savedScriptFile != null)
            {
                ScriptFiles.Add(savedScriptFile);
                CurrentScriptFile = savedScriptFile;
            }



            // A file whose SaveChanges throws is logged but still listed, so a failed save does
            // not drop it from the persisted list.
            List<string> filenames = new List<string>();
            foreach (ScriptFile file in ScriptFiles)
            {
                try
                {
                    file.SaveChanges();
                }
                catch (Exception ex)
                {
                    _luaAdapter_OnPrintLog(Drawing.Color.Red, ex.ToString());
                }
                filenames.Add(file.FileName);
            }
            try
            {
                // The old list file is deleted and all paths are written one per line in code page
                // 1251. Failures are only logged.
                if (File.Exists(Resources.MainWindow_FilesName))
                    File.Delete(Resources.MainWindow_FilesName);
                File.WriteAllLines(Resources.MainWindow_FilesName, filenames, System.Text.Encoding.GetEncoding(1251));
            }
            catch (Exception ex)
            {
                _luaAdapter_OnPrintLog(Drawing.Color.Red, ex.ToString());
            }
        }

        // calls if Refresh Scrips List Command run
        public ICommand RefreshScriptsCommand
        {
            get
            {
                return _refreshScriptsCommand ?? (_refreshScriptsCommand = new RelayCommand(ExecuteRefreshScriptsCommand));
            }
        }

        private void ExecuteRefreshScriptsCommand(object obj)
        {
            RefreshScriptFiles();
        }


        private void RefreshScriptFiles()
        {
            try
            {
                // The list is cleared first, so a missing or unreadable list file leaves the panel
                // empty. Blank lines and paths to missing files are skipped without notice, and a
                // duplicated path is added twice.
                ScriptFiles.Clear();
                if (!File.Exists(Resources.MainWindow_FilesName)) return;
                string[] result = File.ReadAllLines(Resources.MainWindow_FilesName, System.Text.Encoding.GetEncoding(1251));
                foreach (string file in result.Where(b => b != "").Where(File.Exists))
                {
                    ScriptFiles.Add(new ScriptFile(file));
                }
            }
            catch (Exception ex)
            {
                _luaAdapter_OnPrintLog(Drawing.Color.Red, ex.ToString());
            }
        }

        // calls if Script Button Scommand run

        public ICommand ScriptButtonCommand
        {
            get
            {
                return _scriptButtonCommand ?? (_scriptButtonCommand = new RelayCommand(ExecuteButtonScriptCommand));
            }
        }

        private void ExecuteButtonScriptCommand(object obj)
        {
            // The command parameter must be a ScriptFile: any other type makes the cast throw, and
            // null clears the selection, after which Start sees empty text. The selected script is
            // then run at once.
            CurrentScriptFile = (ScriptFile)obj;
            Start();
        }
        
        // calls if Pause Command run

        public ICommand PauseCommand
        {
            get
            {
                return _pauseCommand ?? (_pauseCommand = new RelayCommand(ExecutePauseCommand));
            }
        }

        private void ExecutePauseCommand(object obj)
        {
            // Pause and stop are handled entirely by the adapter.
            _luaAdapter.Pause();
        }

        // calls if Start Command run

        public ICommand StartCommand
        {
            get
            {
                return _startCommand ?? (_startCommand = new RelayCommand(ExecuteStartCommand));
            }
        }
        private void Start()
        {
            // Null or empty text is reported in red, and the adapter is not touched.
            if (String.IsNullOrEmpty(ScriptText))
            {
                _luaAdapter_OnPrintLog(Drawing.Color.Red, "Файл скрипта пуст! Нечего выполнять..");
                return;
            }
            // The file name is set only when a file is selected. Otherwise the adapter keeps
            // whatever name it had from an earlier run.
            _luaAdapter.ScriptText = ScriptText;
            if (CurrentScriptFile != null)
            {
                _luaAdapter.ScriptFileName = this.CurrentScriptFile.FileName;
            }
            _luaAdapter.Start(); //run the script
            // Once the run has started, with the editor visible and a file selected, the full save
            // runs: every listed file is saved and the path list is rewritten.
            if (ScriptTextVisibility == Visibility.Visible && (CurrentScriptFile != null || ScriptText == string.Empty))
            {
                ExecuteSaveScriptsCommand(null);
            }
        }
        private void ExecuteStartCommand(object obj)
        {
            Start();
        }
        
        // calls if Stop Command run

        public ICommand StopCommand
        {
            get
            {
                return _stopCommand ?? (_stopCommand = new RelayCommand(ExecuteStopCommand));
            }
        }

        private void ExecuteStopCommand(object obj)
        {
            _luaAdapter.Stop();
        }


        // calls if ClearLog Command run

        public ICommand ClearLogCommand
        {
            get
            {
                return _clearLogCommand ?? (_clearLogCommand = new RelayCommand(ExecuteClearLogCommand));
            }
        }

        private void ExecuteClearLogCommand(object obj)   
        {                     
            // Reuses the adapter's clear handler, so the command also raises ClearTasks on the
            // dispatcher.
            _luaAdapter_OnClearLog();
        }

        #endregion logic methods
    }
}
