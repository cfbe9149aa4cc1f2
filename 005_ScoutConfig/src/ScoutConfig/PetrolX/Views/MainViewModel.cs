/*
 * Drives the main PetrolX window: it searches the port's net numbers for a sensor, builds a
 * SettingsViewModel for the sensor it finds, and polls live readings into FuelViewModel. The
 * constructor starts a full search and a background loop that runs once a second. That loop
 * reports connection state and copies wire values while a device is selected. Searches run on
 * worker tasks guarded by IsOnTask, so only one runs at a time, and they report progress through
 * the IStatusPanel methods at the end of the class. One CancellationTokenSource, cancelled in
 * Dispose, ends the poll loop and keeps searches that have not started from running.
 */
namespace ScoutConfig.PetrolX.Views
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    using ScoutConfig.Common;
    using ScoutConfig.Common.MVVM;
    using ScoutConfig.PetrolX.Model;
    using ScoutConfig.PetrolX.Properties;
    using ScoutConfig.Transport.Transport;

    public class MainViewModel : ViewModelBase, IStatusPanel, IUpdateDevice
    {
        #region Private fields

        /// <summary>
        /// Shared by the poll loop and every search task, and cancelled by Dispose.
        /// </summary>
        private readonly CancellationTokenSource _source = new CancellationTokenSource();
        private readonly PetrolXConnect _petrolXConnect;
        /// <summary>
        /// Holds the device found by the last search. It is null while a search runs or when no
        /// device answered. UpdateData polls only while it is set, and FindNext starts searching
        /// after its net number.
        /// </summary>
        private PetrolXDevice _petrolXDevice;
        private string _status;
        private bool _showProgressBar;
        private double _statusProgressBarValue;
        private bool _isConnected;
        private SettingsViewModel _settingsViewModel;
        private bool _isOnTask;
        /// <summary>
        /// Always this. Status calls go through the interface so the same panel can be handed to
        /// SettingsViewModel.
        /// </summary>
        private IStatusPanel _statusPanel;
        private bool _showStatusHelp;
        private HelpButtonViewModel _statusHelpButtonViewModel;
        private HelpPageType _statusHelpType = HelpPageType.ConnectionError;
        private bool _isOpened;
        private LoggerModel _logger;
        private Visibility _logVisibility;
        /// <summary>
        /// Set from outside through SetLogPanel. Until it is set, ShowLoggerCommand does nothing.
        /// </summary>
        private LogPanel _logPanel;
        #endregion

        public bool IsOnTask
        {
            get { return _isOnTask; }
            set
            {
                _isOnTask = value;
                OnPropertyChanged("IsOnTask");
                // Refresh and FindNext are disabled while a search runs, so their buttons must
                // re-query CanExecute whenever this flag changes.
                RefreshCommand.RaiseCanExecuteChanged();
                FindNextCommand.RaiseCanExecuteChanged();
            }
        }

        public LoggerModel Logger
        {
            get { return _logger; }
        }

        public string Title
        {
            get { return Resources.MainViewModel_Title; }
        }

        public double StatusProgressBarValue
        {
            get { return _statusProgressBarValue; }
            set
            {
                _statusProgressBarValue = value;
                OnPropertyChanged("StatusProgressBarValue");
            }
        }

        public bool ShowProgressBar
        {
            get { return _showProgressBar; }
            set
            {
                _showProgressBar = value;
                OnPropertyChanged("ShowProgressBar");
            }
        }

        public bool ShowStatusHelp
        {
            get { return _showStatusHelp; }
            set
            {
                _showStatusHelp = value;
                OnPropertyChanged("ShowStatusHelp");
            }
        }

        public HelpButtonViewModel StatusHelpButtonViewModel
        {
            get { return _statusHelpButtonViewModel; }
            set
            {
                _statusHelpButtonViewModel = value;
                OnPropertyChanged("StatusHelpButtonViewModel");
            }
        }

        public HelpPageType StatusHelpType
        {
            get { return _statusHelpType; }
            set
            {
                _statusHelpType = value;
                // Keeps the help button pointing at the same page as the status, once a button has
                // been assigned.
                if (StatusHelpButtonViewModel != null)
                {
                    StatusHelpButtonViewModel.PageType = value;
                }
                OnPropertyChanged("StatusHelpType");
            }
        }
        
        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        public event Action Close;

        public DelegateCommand ExitCommand
        {
            get; private set;
        }

        public DelegateCommand RefreshCommand
        {
            get; private set;
        }

        public DelegateCommand<byte> UpdateCommand
        {
            get; private set;
        }

        public DelegateCommand FindNextCommand
        {
            get; private set;
        }

        public DelegateCommand ShowLoggerCommand
        {
            get; private set;
        }
        
        public SettingsViewModel SettingsViewModel
        {
            get
            {
                return _settingsViewModel;
            }
            private set
            {
                _settingsViewModel = value;
                OnPropertyChanged("SettingsViewModel");
            }
        }

        public FuelViewModel FuelViewModel
        {
            get; private set;
        }

        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }

            set
            {
                _isConnected = value;
                OnPropertyChanged("IsConnected");
            }
        }

        public MainViewModel(PetrolXConnect petrolXConnect)
        {
            _isOpened = true;
            _statusPanel = this;
            _petrolXConnect = petrolXConnect;
            ExitCommand = new DelegateCommand(ExitCommandExecute, () => { return _isOpened; });
            RefreshCommand = new DelegateCommand(RefreshExecute, () => { return !IsOnTask; });
            UpdateCommand = new DelegateCommand<byte>(FindDevice, CanExecute);
            FindNextCommand = new DelegateCommand(FindNextExecute, () => { return !IsOnTask; });
            ShowLoggerCommand = new DelegateCommand(ShowLoggerExecute);
            FuelViewModel = new FuelViewModel(10000, 1000, 10000);
            // Queues the first full search and returns at once, before the logger exists. The poll
            // loop starts after it.
            RefreshCommand.Execute();
            _logger = new LoggerModel();
            // The poll loop runs until Dispose cancels _source. It checks the token only between
            // its one-second sleeps.
            Task.Factory.StartNew(UpdateData, _source.Token);
        }

        private void ShowLoggerExecute()
        {
            if (_logPanel != null)
            {
                _logPanel.OpenLogPanel();
                _logger.IsLoggerOn = true;
            }
        }

        /// <summary>
        /// Guard for UpdateCommand. The byte argument is ignored, so every net number is enabled or
        /// disabled together.
        /// </summary>
        private bool CanExecute(byte betNumber)
        {
            return !IsOnTask;
        }

        /// <summary>
        /// Searches only the given net number. The terminal is switched to slave mode here, and
        /// FindDevices switches it again after connecting.
        /// </summary>
        private void FindDevice(byte netNumber)
        {
            _petrolXConnect.SetTerminalToSlaveWorkMode();
            FindDevices(new[] { netNumber });
        }

        /// <summary>
        /// Runs on a worker thread. Each pass mirrors the port's connection state into IsConnected,
        /// but only a change from connected to disconnected posts a status message; a reconnection
        /// just updates the flag.
        /// </summary>
        private void UpdateData()
        {
            while (!_source.IsCancellationRequested)
            {
                if (IsConnected != _petrolXConnect.IsConnected)
                {
                    if (!_petrolXConnect.IsConnected)
                    {
                        _statusPanel.SetStatusText("Порт отключен", HelpPageType.GeneralError);
                    }
                }
                IsConnected = _petrolXConnect.IsConnected;
                // Readings are copied only when a device is selected and it has an
                // IntensityFuelLevel wire. The other wires are then read whether or not the device
                // lists them, and a null pack leaves the old value on screen.
                if (_petrolXDevice != null && (_petrolXDevice.GetWireByType(PetrolXWireType.IntensityFuelLevel) != null))
                {
                    var dataPack = _petrolXConnect.GetPortValue(PetrolXWireType.IntensityFuelLevel);
                    // Ends as the newest Time among the packs read, with ErrorFlags left out. For
                    // example, packs stamped t and t+2 s give t+2 s. If it stays MinValue, no pack
                    // arrived and SensorTime is left unchanged.
                    var time = DateTime.MinValue;
                    if (dataPack != null)
                    {
                        FuelViewModel.Value = (long)dataPack.GetFiltererOrSourceValue();
                        time = dataPack.Time;
                    }
                    dataPack = _petrolXConnect.GetPortValue(PetrolXWireType.Frequency);
                    if (dataPack != null)
                    {
                        FuelViewModel.FrequencyValue = (long)dataPack.GetFiltererOrSourceValue();
                        if (time < dataPack.Time)
                        {
                            time = dataPack.Time;
                        }
                    }

                    dataPack = _petrolXConnect.GetPortValue(PetrolXWireType.Temperature);
                    if (dataPack != null)
                    {
                        FuelViewModel.Temperature = (int)dataPack.GetFiltererOrSourceValue();
                        if (time < dataPack.Time)
                        {
                            time = dataPack.Time;
                        }
                    }

                    dataPack = _petrolXConnect.GetPortValue(PetrolXWireType.IntensityLLS);
                    if (dataPack != null)
                    {
                        FuelViewModel.LlsValue = (long)dataPack.GetFiltererOrSourceValue();
                        if (time < dataPack.Time)
                        {
                            time = dataPack.Time;
                        }
                    }

                    dataPack = _petrolXConnect.GetPortValue(PetrolXWireType.Source);
                    if (dataPack != null)
                    {
                        FuelViewModel.SourceValue = (long)dataPack.GetFiltererOrSourceValue();
                        if (time < dataPack.Time)
                        {
                            time = dataPack.Time;
                        }
                    }

                    dataPack = _petrolXConnect.GetPortValue(PetrolXWireType.ErrorFlags);
                    // Error flags go to the settings page only while one exists, that is, after a
                    // device was found.
                    if (dataPack != null && SettingsViewModel != null)
                    {
                        SettingsViewModel.ErrorViewModel.ErrorCode = (UInt32)dataPack.GetFiltererOrSourceValue();
                    }
                    
                    if (time != DateTime.MinValue)
                    {
                        FuelViewModel.SensorTime = time;
                    }
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// With a device selected, searches the net numbers starting just after its own. Without
        /// one, it falls back to a full search.
        /// </summary>
        private void FindNextExecute()
        {
            if (_petrolXDevice != null)
            {
                var netNumberor = GetNextNetNumbers(_petrolXConnect.GetAvaliableNetPorts(), _petrolXDevice.NetNumber);
                FindDevices(netNumberor);
            }
            else
            {
                RefreshExecute();
            }
        }

        /// <summary>
        /// Rotates the list so it starts right after searchCriteria and ends with it. For
        /// {0,1,2,3,4} and 2, the first copy puts {3,4} at the front and the second appends
        /// {0,1,2}, giving {3,4,0,1,2}. If the value is absent or already last, the array is
        /// returned unchanged.
        /// </summary>
        private byte[] GetNextNetNumbers(byte[] array, byte searchCriteria)
        {
            int pos = Array.IndexOf<byte>(array, searchCriteria);
            if (pos < 0 || pos == array.Length - 1)
            {
                return array;
            }
            byte[] result = new byte[array.Length];
            Array.Copy(array, pos + 1, result, 0, array.Length - pos - 1);
            Array.Copy(array, 0, result, array.Length - pos - 1, pos + 1);
            return result;
        }

        private void RefreshExecute()
        {
            FindDevices(_petrolXConnect.GetAvaliableNetPorts());
        }

        /// <summary>
        /// Opens the port only if it is closed and reports each step in the status bar. If opening
        /// fails, it returns false and shows the port error with a help link.
        /// </summary>
        private bool TryConnect()
        {
            if (!_petrolXConnect.IsConnected)
            {
                _statusPanel.SetStatusText("Подключаемся");
                string errorString;
                if (!_petrolXConnect.Connect(out errorString))
                {
                    _statusPanel.SetStatusText("Не удалось открыть порт: " + errorString, HelpPageType.GeneralError);
                    return false;
                }
                _statusPanel.SetStatusText("Порт подключен");
            }
            return true;
        }

        /// <summary>
        /// Probes the given net numbers in order on a worker task and stops at the first device
        /// that answers. Empty input, or a search already running, makes it a no-op and queues
        /// nothing.
        /// </summary>
        private void FindDevices(byte[] netNumbers)
        {
            if (netNumbers == null || netNumbers.Length == 0)
            {
                return;
            }
            if (IsOnTask) //занято поиском
            {
                return;
            }
            // Set on the calling thread before the task is queued, so a second call made right
            // after this one sees the flag and returns.
            IsOnTask = true;
            _statusPanel.SetStatusText(Resources.MainView_SearchDUT);
            // Drops the current device and its settings page before searching, so a failed search
            // leaves nothing selected.
            UpdateDeviceInfo(null);
            // The worker thread gets the caller's culture so that resource strings and number
            // formats match the UI.
            var cultureInfo = Thread.CurrentThread.CurrentCulture;

            Task.Factory.StartNew(
                () =>
                {
                    try
                    {
                        Thread.CurrentThread.CurrentCulture = cultureInfo;
                        Thread.CurrentThread.CurrentUICulture = cultureInfo;
                        // On failure TryConnect has already put the error in the status bar, so
                        // the task returns without clearing it.
                        if (!TryConnect())
                        {
                            return;
                        }

                        _statusPanel.SetStatusText(Resources.MainView_SearchDUT);
                        _statusPanel.SetProgresBarValue(0);

                        _petrolXConnect.SetTerminalToSlaveWorkMode();
                        for (int i = 0; i < netNumbers.Length; i++)
                        {
                            byte netNumber = netNumbers[i];
                            _statusPanel.SetStatusText(string.Format(Resources.MainView_SearchDUTNetNumber, netNumber));
                            // Progress is the fraction of numbers already tried. For example, the
                            // third of four numbers shows 2/4 = 0.5.
                            _statusPanel.SetProgresBarValue((double)i / netNumbers.Length);
                            var device = _petrolXConnect.FindPetrolXDevice(netNumber);
                            if (device != null)
                            {
                                // A hit moves the bar to 0.9 and ends the loop, so the remaining
                                // numbers are not probed.
                                _statusPanel.SetProgresBarValue(0.9);
                                UpdateDeviceInfo(device);
                                break;
                            }
                        }

                        _statusPanel.SetProgresBarValue(null);
                        _statusPanel.SetStatusText(string.Empty);
                    }
                    finally
                    {
                        // Runs even when connecting fails or a probe throws, so the commands are
                        // enabled again.
                        IsOnTask = false;
                    }
                },
                _source.Token);
        }

        /// <summary>
        /// Replaces the settings page with one built for the device, sharing FuelViewModel, the
        /// connection and this status panel. Null removes the page.
        /// </summary>
        private void UpdateDeviceInfo(PetrolXDevice device)
        {
            _petrolXDevice = device;

            if (device != null)
            {
                SettingsViewModel = new SettingsViewModel(new PetrolXModel(device), FuelViewModel, _petrolXConnect, _statusPanel, this);
            }
            else
            {
                SettingsViewModel = null;
            }
        }

        private void ExitCommandExecute()
        {
            // Confirmation is asked only when the settings page reports unsaved changes. Any
            // answer but Yes cancels the exit.
            if (SettingsViewModel != null && SettingsViewModel.HasChanges)
            {
                if (MessageBox.Show("Вы уверены, что хотите выйти без сохранения изменений?", "Выход", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            Window window;
            // Opens the connection-type window first, then raises Close so the owner can shut this
            // view.
            window = new Common.LoginWindow.ConnectionTypeWindow();
            window.Title = Title;
            window.Show();
            // Copied to a local so the handler cannot be removed between the null check and the
            // call.
            Action close = Close;
            if (close != null)
            {
                close();   
            }
        }


        public void Dispose()
        {
            // Marks the view closed for ExitCommand's guard. It then closes and releases the
            // connection, and cancels the token so the poll loop ends after its current sleep and
            // searches not yet started are skipped.
            _isOpened = false;
            _petrolXConnect.Disconnect();
            _petrolXConnect.Dispose();
            _source.Cancel();
            if (!_source.IsCancellationRequested)
            {
                _source.Cancel();
            }
        }

        /// <summary>
        /// A page type shows the help button for that page; null hides it.
        /// </summary>
        public void SetStatusText(string statusText, HelpPageType? pageType = null)
        {
            Status = statusText;
            if (pageType != null)
            {
                StatusHelpType = pageType.Value;
                ShowStatusHelp = true;
            }
            else
            {
                ShowStatusHelp = false;
            }
        }

        public void SetProgresBarValue(double? value)
        {
            // Null hides the bar. Any other value shows it, and searches pass fractions from 0 up
            // to 0.9.
            if (value == null)
            {
                ShowProgressBar = false;
            }
            else
            {
                ShowProgressBar = true;
                StatusProgressBarValue = value.Value;
            }
        }

        public void SetLogPanel(LogPanel logPanel)
        {
            _logPanel = logPanel;
        }
    }
}
