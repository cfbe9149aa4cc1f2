/*
 * Backs a panel that keeps a list of Lua script files, edits and runs them through the shared
 * LuaAdapter, and shows the adapter's log. The list of file paths is stored in ScriptFiles.txt and
 * reloaded at construction and on refresh. Adapter events arrive on any thread and are posted to
 * the dispatcher of the thread that built the view model before they touch the log. The transport,
 * device list, task list and owner window set here are passed on to the adapter, so they must be
 * set before a script that needs them is started.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GMap.NET;
using Microsoft.Win32;
using Scout.MT600;
using ScoutConfig.Common.Windows;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.Helpers;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;

namespace ScoutConfig.StandManagerPanel.ViewModels
{
    using System.Text;

    using Scout.Common.Libraries.Data;
    using Common.MVVM;
    using Scout.MT600.Common.ErrorLog;
    using Main.Properties;
    using PetrolX;
    using Transport.AppServer;
    using Transport.Transport;
    using Environment = System.Environment;

    /// <summary>
    /// Commands are created lazily on first read and reused, so the view binds to one instance
    /// each.
    /// </summary>
    public class StandManagerViewModel : ViewModelBase
    {
        private RelayCommand _openScriptCommand;
        private RelayCommand _startScriptCommand;
        private RelayCommand _stopScriptCommand;
        private RelayCommand _deleteScriptCommand;
        private RelayCommand _pauseCommand;
        private RelayCommand _saveScriptsCommand;
        private RelayCommand _refreshScriptsCommand;
        private RelayCommand _scriptButtonCommand;
        /// <summary>
        /// The process-wide adapter instance. Script text, file name and settings are pushed into
        /// it from here, and its events are subscribed in the constructor.
        /// </summary>
        private readonly LuaAdapter _luaAdapter;
        private ScriptFile _currentScriptFile;
        /// <summary>
        /// Its order is the order written to the list file.
        /// </summary>
        private ObservableCollection<ScriptFile> _scriptFiles = new ObservableCollection<ScriptFile>();
        private string _scriptText;
        private RelayCommand _clearLogCommand;
        private IConfigurationTransport _configTransport;
        /// <summary>
        /// Every log update is made through the dispatcher, except LuaAdapterOnSaveReport, which
        /// reads it on the adapter's calling thread.
        /// </summary>
        private readonly DataLogItems _logItemsSource = new DataLogItems(10000);
        private System.Windows.Visibility _ScriptButtonsVisibility;
        private System.Windows.Visibility _ScriptTextVisibility;

        public System.Windows.Visibility ScriptButtonsVisibility
        {
            get { return this._ScriptButtonsVisibility; }
            set { this._ScriptButtonsVisibility = value; this.OnPropertyChanged("ScriptButtonsVisibility"); }
        }

        public System.Windows.Visibility ScriptTextVisibility
        {
            get { return this._ScriptTextVisibility; }
            set { this._ScriptTextVisibility = value; this.OnPropertyChanged("ScriptTextVisibility"); }
        }

        /// <summary>
        /// Write-only; the window is only passed on to the adapter and is not kept here.
        /// </summary>
        public Window OwnerWindow
        {
            set
            {
                if (this._luaAdapter != null)
                {
                    this._luaAdapter.OwnerWindow = value;
                }
            }
        }
        /// <summary>
        /// The Dispatcher property is initialised before this body runs, so the adapter receives it
        /// and refresh errors can already be logged. The scripts load last, from the stored list.
        /// </summary>
        public StandManagerViewModel()
        {
            _luaAdapter = LuaAdapter.Instance;
            LuaIsAvalible = _luaAdapter.LuaIsAvalible;
            _luaAdapter.OnPrintLog += LuaAdapterOnPrintLog;
            _luaAdapter.OnClearLog += LuaAdapterOnClearLog;
            _luaAdapter.OnPrintProcentState += LuaAdapterOnPrintProcentState;
            _luaAdapter.OnSaveReport += LuaAdapterOnSaveReport;
            _luaAdapter.ClearDeviceList += this.InvokeOnClearDeviceList;
            _luaAdapter.SetCurrentDevice += this.InvokeOnSetCurrentDevice;
            _luaAdapter.Dispatcher = Dispatcher;
            RefreshScripts();
        }

        public bool LuaIsAvalible { get; set; }

        /// <summary>
        /// The dispatcher of the thread that built the view model (the UI thread, where the view
        /// creates it); the log and the adapter hand their work to it.
        /// </summary>
        public Dispatcher Dispatcher { get; } = System.Windows.Threading.Dispatcher.CurrentDispatcher;

        public ObservableCollection<ScriptFile> ScriptFiles
        {
            get { return _scriptFiles; }
            set
            {
                _scriptFiles = value;
                OnPropertyChanged("ScriptFiles");
            }
        }

        public DataLogItems LogItemsSource
        {
            get { return this._logItemsSource; }
        }

        /// <summary>
        /// Setting a file copies its text into ScriptText, whose setter writes the same text back
        /// to the file and into the buffer. Setting null clears the editor to "". The ScriptText
        /// notification is raised twice, once by that setter and once here.
        /// </summary>
        public ScriptFile CurrentScriptFile
        {
            get { return _currentScriptFile; }
            set
            {
                _currentScriptFile = value;
                ScriptText = (_currentScriptFile == null)
                    ? ""
                    : _currentScriptFile.Text;
                OnPropertyChanged("CurrentScriptFile");
                OnPropertyChanged("ScriptText");
            }
        }

        /// <summary>
        /// With a file selected, the text lives in that file object. With none selected, it lives
        /// in _scriptText, which the setter also updates in both cases. Before any text or file is
        /// set, the getter returns null, not "".
        /// </summary>
        public string ScriptText
        {
            get
            {
                if (CurrentScriptFile == null) {
                    return this._scriptText;
                }
                return CurrentScriptFile.Text;
            }
            set
            {
                if (CurrentScriptFile != null) {
                    CurrentScriptFile.Text = value;
                }
                this._scriptText = value;
                OnPropertyChanged("ScriptText");
            }
        }

        /// <summary>
        /// Also handed to the adapter on each set, so scripts use whichever transport was set last.
        /// </summary>
        public IConfigurationTransport ConfigTransport
        {
            get { return this._configTransport; }
            set
            {
                this._configTransport = value;
                this._luaAdapter.ConfigTransport = this._configTransport;
                this.OnPropertyChanged("ConfigTransport");
            }
        }

        /// <summary>
        /// Does nothing when the log is empty. Otherwise any existing file is deleted, and the
        /// whole log text is written in the Windows-1251 code page.
        /// </summary>
        private void LuaAdapterOnSaveReport(string fileName)
        {
            if (this._logItemsSource == null || this._logItemsSource.Count == 0)
            {
                return;
            }
            if (System.IO.File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            string text = _logItemsSource.ToString();
            File.WriteAllText(fileName, text, Encoding.GetEncoding(1251));
        }

        /// <summary>
        /// Progress updates overwrite the last log line when it contains "%", so a run of progress
        /// values shows as one line. For example, "40%" followed by "41%" leaves a single line
        /// "41%". Any other last line gets a new entry.
        /// </summary>
        private void LuaAdapterOnPrintProcentState(double state)
        {
            Dispatcher.BeginInvoke(new Action(() => {
                string tstr = $"{state}%";
                if (this._logItemsSource.Count == 0) {
                    this._logItemsSource.Add(new DataLogItem(tstr));
                    return;
                }
                var array = this._logItemsSource.ToArray();
                if (array[array.Length - 1].LogString.Contains("%")) {
                    array[array.Length - 1].LogString = tstr;
                    return;
                }
                this._logItemsSource.Add(new DataLogItem(tstr));
            }));
        }


        /// <summary>
        /// Clearing the log also raises ClearTasks, and both happen on the dispatcher thread.
        /// </summary>
        private void LuaAdapterOnClearLog()
        {
            Dispatcher.BeginInvoke(
                new Action(() =>
                    {
                        _logItemsSource.Clear();
                        this.InvokeClearTasks();
                    }));
        }

        /// <summary>
        /// Converts the GDI+ color to a WPF color. Every line is logged as Default, whatever its
        /// color.
        /// </summary>
        private void LuaAdapterOnPrintLog(System.Drawing.Color color, string text)
        {
            // Lines are posted at Normal priority, so they reach the log in the order they were
            // sent.
            Dispatcher.BeginInvoke(
                new Action(() =>
                    {
                        this._logItemsSource.Add(
                            new DataLogItem(text, LogTypes.Default, System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B)));
                    }),
                DispatcherPriority.Normal);
        }

        //================================================================================
        /*
       Открыть скрипт
            Команда
            Метод     
        */

        public ICommand OpenScriptCommand
        {
            get
            {
                return _openScriptCommand ?? (_openScriptCommand = new RelayCommand(param =>
                {
                    OpenScriptFile();
                }));
            }
        }

        /// <summary>
        /// The chosen file is appended even if it is already in the list, and it becomes the
        /// current script. A read failure is recorded through ErrorLogClass and reported in a
        /// message box. The stored list changes only on the next save.
        /// </summary>
        private void OpenScriptFile()
        {
            var dialog = new OpenFileDialog
            {
                Title = Resources.MainWindow_OpenScriptFile,
                Filter = Resources.MainWindow_LuaFileFilter,
                FileName = null
            };
            var result = dialog.ShowDialog();
            if (result != true)
            {
                return;
            }
            if (!File.Exists(dialog.FileName))
            {
                MessageBox.Show(Resources.MainWindow_FileNotFound, Resources.MainWindow_OpenScriptFile,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
                return;
            }
            try
            {
                ScriptFiles.Add(new ScriptFile(dialog.FileName));
                CurrentScriptFile = ScriptFiles[ScriptFiles.Count - 1];
            }
            catch (Exception exception)
            {
                ErrorLogClass.OnGetError(exception);
                MessageBox.Show(Resources.MainWindow_FileReadError, Resources.MainWindow_OpenScriptFile,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
            }
        }

        //================================================================================
        /*
            Удаление скрипта 
                Команда
                Метод
        */
        public ICommand DeleteScriptCommand
        {
            get { return _deleteScriptCommand ?? (_deleteScriptCommand = new RelayCommand(param => { DeleteScript(); })); }
        }

        /// <summary>
        /// Removes the script only from the list, not from disk; the list file reflects this after
        /// the next save.
        /// </summary>
        private void DeleteScript()
        {
            if (CurrentScriptFile == null)
            {
                MessageBox.Show("Не выбран скрипт для удаления");
                return;
            }
            ScriptFiles.Remove(CurrentScriptFile);
            CurrentScriptFile = null;
        }

        //================================================================================
        /*
         * Сохранение всех файлов скриптов 
            Команда
            Метод        
         */
        public ICommand SaveScriptsCommand
        {
            get { return _saveScriptsCommand ?? (_saveScriptsCommand = new RelayCommand(param => { SaveScripts(); })); }
        }

        /// <summary>
        /// Runs in two phases. First, when no file is selected and there is free text, the user may
        /// save it as a new script file with a title and an optional image path. Second, every
        /// listed file is saved, and ScriptFiles.txt is rewritten with their paths. Cancelling the
        /// title box or the image dialog still leads to the second phase.
        /// </summary>
        private void SaveScripts()
        {
            var newScript = (ScriptFile)null;

            if (CurrentScriptFile == null && ScriptText != string.Empty)
            {
                if (MessageBox.Show("Сохранить написанный скрипт в файл?", "Сохранение скриптов", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    var sw = new ToInputBoxWindow();
                    // The dialog is handed this list, and the script title is read back from its
                    // first entry after OK.
                    var tempName = new List<string>() { "", "" };
                    sw.Title = "Сохранение скрипта";
                    sw.Text = tempName;
                    sw.txtText1.MaxLength = 50;
                    sw.txtBlock1.Text = "Наименование скрипта";
                    sw.txtText2.Visibility = Visibility.Collapsed;
                    sw.txtBlock2.Visibility = Visibility.Collapsed;
                    
                    var dlgBoolean = sw.ShowDialog();

                    if (dlgBoolean == true)
                    {
                        var title = tempName[0];
                        var imagePath = "";

                        SaveFileDialog dialog;
                        var image = new OpenFileDialog
                            {
                                Title = "Выберите изображение для скрипта",
                                Filter = Resources.ImageFileType,
                                FileName = null
                            };
                        // The image is optional; cancelling or picking a missing file leaves the
                        // path empty.
                        var result = image.ShowDialog();
                        if (result == true && File.Exists(image.FileName))
                        {
                            imagePath = image.FileName;
                        }
                        dialog = new SaveFileDialog
                                 {
                                     Title = "Выберите путь для сохранения",
                                     Filter = Resources.MainWindow_LuaFileFilter,
                                     FileName = null
                                 };
                        result = dialog.ShowDialog();
                        if (result != true)
                        {
                            // Cancelling the save path leaves the whole method, so the other
                            // scripts and the list file are not saved on this call.
                            return;
                        }
                        if (File.Exists(dialog.FileName))
                        {
                            try
                            {
                                File.Delete(dialog.FileName);
                            }
                            catch (Exception exception)
                            {
                                MessageBox.Show(Resources.MainWindow_CantDeleteFile + exception);
                                return;
                            }

                        }
                        // The title and image path go first as two Lua comment lines. For example,
                        // the title "Test" with no image gives "-- Test", then "-- ", then the
                        // script text.
                        var view = $"-- {title}\r\n-- {imagePath}\r\n{ScriptText}";
                        try
                        {
                            File.WriteAllText(dialog.FileName, view, Encoding.GetEncoding(1251));
                            newScript = new ScriptFile(dialog.FileName);
                        }
                        catch (Exception exception)
                        {
                            LuaAdapterOnPrintLog(System.Drawing.Color.Red, exception.ToString());
                        }
                    }
                }
            }

            // newScript is set only when both the write and the reload as a ScriptFile succeeded.
            if (newScript != null)
            {
                this.ScriptFiles.Add(newScript);
                this.CurrentScriptFile = newScript;
            }

            var fileNames = new List<string>();
            // Each file is saved on its own, so one failure is only logged. Its path is still
            // written to the list.
            foreach (var scriptFile in ScriptFiles)
            {
                try
                {
                    scriptFile.SaveChanges();
                }
                catch (Exception exception)
                {
                    LuaAdapterOnPrintLog(System.Drawing.Color.Red, exception.ToString());
                }
                fileNames.Add(scriptFile.FileName);
            }
            try
            {
                // One path per line, in the same Windows-1251 code page that RefreshScripts reads
                // with.
                if (File.Exists(StandScriptListFileName))
                {
                    File.Delete(StandScriptListFileName);
                }
                File.WriteAllLines(StandScriptListFileName, fileNames, Encoding.GetEncoding(1251));
            }
            catch (Exception exception)
            {
                LuaAdapterOnPrintLog(System.Drawing.Color.Red, exception.ToString());
            }
        }

        //================================================================================
        /*
         * Обновить список скриптов 
            Команда
            Метод
         */
        public ICommand RefreshScriptsCommand
        {
            get { return _refreshScriptsCommand ?? (_refreshScriptsCommand = new RelayCommand(param => { RefreshScripts(); })); }
        }

        /// <summary>
        /// The list is cleared first, so a missing list file leaves it empty. Blank lines and paths
        /// that no longer exist are skipped without a message. CurrentScriptFile is not reset here.
        /// </summary>
        private void RefreshScripts()
        {
            try
            {
                ScriptFiles.Clear();
                if (!File.Exists(StandScriptListFileName))
                {
                    return;
                }
                var file = File.ReadAllLines(StandScriptListFileName, Encoding.GetEncoding(1251));
                foreach (var fileName in file.Where(fileName => fileName != "").Where(File.Exists))
                {
                    ScriptFiles.Add(new ScriptFile(fileName));
                }
            }
            catch (Exception exception)
            {
                LuaAdapterOnPrintLog(System.Drawing.Color.Red, exception.ToString());
            }
        }

        public ICommand ScriptButtonCommand
        {
            get { 
                    return this._scriptButtonCommand ?? (this._scriptButtonCommand = new RelayCommand
                        (StartButtonScript));
                }
        }

        /// <summary>
        /// The command parameter must be a ScriptFile; any other type throws on the cast. A null
        /// parameter clears the text, so StartScriptFile only logs that there is nothing to run.
        /// </summary>
        private void StartButtonScript(object parametr)
        {
            this.CurrentScriptFile = (ScriptFile) parametr;
            this.StartScriptFile();
        }
        //================================================================================
        /*
         * Пауза в выполнении скрипта
            Команда
            Метод
         * 
         */
        public ICommand PauseCommand
        {
            get { return this._pauseCommand ?? (this._pauseCommand = new RelayCommand(param => { this.PauseScriptFile(); })); }
        }

        private void PauseScriptFile()
        {
            _luaAdapter.Pause();
        }

        //================================================================================
        /*
         * Старт выполнения скрипта
            Команда
            Метод        
         * 
         */     
        public ICommand StartCommand
        {
            get { return _startScriptCommand ?? (_startScriptCommand = new RelayCommand(param => { StartScriptFile(); })); }
        }

        /// <summary>
        /// Empty or null text is logged in red and nothing starts. The file name is passed on only
        /// when a file is selected; otherwise the adapter's ScriptFileName is left unchanged by
        /// this method.
        /// </summary>
        private void StartScriptFile()
        {
            if (string.IsNullOrEmpty(ScriptText))
            {
                LuaAdapterOnPrintLog(System.Drawing.Color.Red, "Отсутствует текст для выполнения скрипта");
                return;
            }
            _luaAdapter.ScriptText = ScriptText;
            if (CurrentScriptFile != null)
            {
                _luaAdapter.ScriptFileName = CurrentScriptFile.FileName;
            }
            _luaAdapter.Start();

            // ScriptText is not empty at this point, so the save runs only when the text area is
            // visible and a file is selected. Free text is therefore never offered for saving from
            // here.
            if (this.ScriptTextVisibility == System.Windows.Visibility.Visible)
            {
                if (CurrentScriptFile != null || ScriptText == string.Empty)
                {
                    this.SaveScripts();
                }
            }
        }

        //================================================================================
        /*
         * Завершить выполнение скрипта
            Команда
            Метод
         */
        public ICommand StopCommand
        {
            get
            {
                return this._stopScriptCommand ?? (this._stopScriptCommand = new RelayCommand(param =>
                {
                    this.StopScriptFile();
                }
                    ));
            }
        }

        private void StopScriptFile()
        {
            _luaAdapter.Stop();
        }

        //================================================================================
        /*
         * Очистить лог выполнения скрипта
            Команда
            Метод
         */

        public ICommand ClearLogCommand
        {
                get
                {
                    return this._clearLogCommand ?? (this._clearLogCommand = new RelayCommand(param =>
                    {
                        LuaAdapterOnClearLog();
                    }
                        ));
                }
        }
        

        #region Device List

        /// <summary>
        /// Forwards the adapter's event of the same name to the view; it is raised only when a
        /// handler is attached.
        /// </summary>
        public event LuaAdapter.ClearDelegate ClearDeviceList;
        private void InvokeOnClearDeviceList()
        {
            if (this.ClearDeviceList != null) {
                this.ClearDeviceList();
            }
        }

        public event LuaAdapter.SetDeviceDelegate SetCurrentDevice;
        private void InvokeOnSetCurrentDevice(UniqueTerminalId terminalId)
        {
            if (this.SetCurrentDevice != null) {
                this.SetCurrentDevice(terminalId);
            }
        }

        #endregion

        private DeviceInformationList _deviceInformations;

        /// <summary>
        /// Also handed to the adapter, so scripts see the same device list object.
        /// </summary>
        public DeviceInformationList DevicesInformation
        {
            get { return this._deviceInformations; }
            set
            {
                this._deviceInformations = value;
                this._luaAdapter.DevicesInformation = value;
                this.OnPropertyChanged("DevicesInformation");
            }
        }

        #region Task List

        private ObservableCollection<TaskInformation> _terminalTasks;

        /// <summary>
        /// Also handed to the adapter, which works on this same collection.
        /// </summary>
        public ObservableCollection<TaskInformation> TerminalTasks
        {
            get { return this._terminalTasks; }
            set
            {
                this._terminalTasks = value;
                this._luaAdapter.TerminalTasks = value;
                this.OnPropertyChanged("TerminalTasks");
            }
        }

        public delegate void ClearTasksDelegate();

        /// <summary>
        /// Raised after the log is cleared, whether by the command or by the adapter.
        /// </summary>
        public event ClearTasksDelegate ClearTasks;
        private void InvokeClearTasks()
        {
            if (this.ClearTasks != null) {
                ClearTasks();
            }
        }



        #endregion


        /// <summary>
        /// A relative path, so it is resolved against the process's current working directory.
        /// </summary>
        private const string StandScriptListFileName = "ScriptFiles.txt";
    }
}
