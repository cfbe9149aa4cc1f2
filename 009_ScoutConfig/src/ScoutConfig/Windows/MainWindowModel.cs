using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using Microsoft.Win32;
using Scout.Common.Converting.Bytes;
using ScoutConfig.Common;
using ScoutConfig.Common.LoginWindow;
using ScoutConfig.Common.LoginWindow.Settings;
using ScoutConfig.Common.MVVM;
using ScoutConfig.Main.Windows;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.ConfigurationService;
using Scout.MT600.Common.ErrorLog;
using ErrorLogClass = Scout.MT600.Common.ErrorLog.ErrorLogClass;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.Main.Properties;
using ScoutConfig.Transport.Helpers;
using Scout.MT600.Configuration;

namespace ScoutConfig.Windows
{
    /// <summary>
    /// Describes one grid column. Every setter raises PropertyChanged, even when the value is
    /// unchanged.
    /// </summary>
    internal class ColumnSchema : INotifyPropertyChanged
    {
        #region поля

        /// <summary>
        ///     Имя колонки.
        /// </summary>
        private string _name;

        /// <summary>
        ///     Заголовок колонки.
        /// </summary>
        private string _header;

        /// <summary>
        ///     Видимость колонки.
        /// </summary>
        private bool _isVisible;

        #endregion

        public ColumnSchema(string name, string header, bool isVisible)
        {
            Name = name;
            Header = header;
            IsVisible = isVisible;
        }

        #region свойства

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Header
        {
            get { return _header; }
            set
            {
                _header = value;
                OnPropertyChanged("Header");
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        #endregion

        #region Реализация интерфейса INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

    /// <summary>
    /// View model of the main window: window state, preferences, the selected device, and the
    /// commands for help, exit and profile restore.
    /// </summary>
    public class MainWindowModel : ViewModelBase
    {
        #region поля

        private string _status = string.Empty;
        private Visibility _mainStatusProgressBarVisibility;
        private double _mainStatusProgressBarValue;
        private string _title = string.Empty;
        private string _errorText = string.Empty;
        private Visibility _showErrorBorder;
        private MainAppPreferences _appPreferences;
        private ConfigurationTerminalInfo[] _terminalsWeGetLastTime;
        private DeviceInformationList _devicesInformation = new DeviceInformationList();
        private ScoutDevice _currentDevice;
        private bool _ctrlIsPressed;
        private ObservableCollection<TaskInformation> _terminalTasks;
        private bool _isRefreshStateVisible;
        private bool _showGroupPanel;
        private bool _isTerminalPanelBusy;

        #endregion

        public MainWindowModel(MainAppPreferences appPreferences)
        {
            HelpCommand = new DelegateCommand(HelpExecute);
            // The command can always execute. The checks are made inside RestoreDeviceProfile, and
            // each failed check shows its own message.
            RestoreDeviceProfileCommand = new RelayCommand(obj => RestoreDeviceProfile(), obj => true);

            ExitCommand = new DelegateCommand(CloseCommandExecute);

            // AppPreferences must not be null, because the switch below reads from it.
            AppPreferences = appPreferences;

            // IsVisibleColumnScript becomes true only for Server. Connection types not listed
            // leave ShowGroupPanel and IsVisibleColumnScript false.
            switch (appPreferences.DefaultConnectionType)
            {
                // Engineering and USB are connection types of another version of the program;
                // their arms do what an unlisted type does.
#if OTHER_VERSION
                case ConnectionType.Engineering:
                    {
                        ShowGroupPanel = false;
                        break;
                    }
#endif
                case ConnectionType.Server:
                    {
                        ShowGroupPanel = true;
                        IsVisibleColumnScript = true;
                        break;
                    }
#if OTHER_VERSION
                case ConnectionType.USB:
                    {
                        ShowGroupPanel = false;
                        break;
                    }
#endif
            }
        }

        #region свойства

        public RelayCommand RestoreDeviceProfileCommand { get; set; }

        public DelegateCommand ExitCommand { get; private set; }

        public DelegateCommand HelpCommand { get; private set; }

        /// <summary>
        /// Статус окна.
        /// </summary>
        public string Status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Видимость полосы прогресса на строчке статуса.
        /// </summary>
        public Visibility MainStatusProgressBarVisibility
        {
            get { return _mainStatusProgressBarVisibility; }
            set
            {
                _mainStatusProgressBarVisibility = value;
                OnPropertyChanged("MainStatusProgressBarVisibility");
            }
        }

        /// <summary>
        /// Значение полосы прогресса на строчке статуса.
        /// </summary>
        public double MainStatusProgressBarValue
        {
            get { return _mainStatusProgressBarValue; }
            set
            {
                _mainStatusProgressBarValue = value;
                OnPropertyChanged("MainStatusProgressBarValue");
            }
        }

        /// <summary>
        /// Заголовок окна.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Текст ошибки.
        /// </summary>
        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                OnPropertyChanged("ErrorText");
            }
        }

        /// <summary>
        /// Видимость границы между окном и текстом ошибки.
        /// </summary>
        public Visibility ShowErrorBorder
        {
            get { return _showErrorBorder; }
            set
            {
                _showErrorBorder = value;
                OnPropertyChanged("ShowErrorBorder");
            }
        }

        /// <summary>
        /// Настройки приложения.
        /// </summary>
        public MainAppPreferences AppPreferences
        {
            get { return _appPreferences; }
            set
            {
                _appPreferences = value;
                OnPropertyChanged("AppPreferences");
            }
        }

        /// <summary>
        /// Информация об устройствах.
        /// </summary>
        public DeviceInformationList DevicesInformation
        {
            get { return _devicesInformation; }
            set
            {
                _devicesInformation = value;
                OnPropertyChanged("DevicesInformation");
            }
        }

        /// <summary>
        /// Терминалы для поиска в Сервере
        /// </summary>
        public ConfigurationTerminalInfo[] TerminalsWeGetLastTime
        {
            get { return _terminalsWeGetLastTime; }
            set
            {
                _terminalsWeGetLastTime = value;
                OnPropertyChanged("TerminalsWeGetLastTime");
            }
        }

        /// <summary>
        /// Текущий выбранный устройство. Null - если ни одно не выбрано.
        /// </summary>
        public ScoutDevice CurrentDevice
        {
            get { return _currentDevice; }
            // There is no equality check, so assigning the same device still raises
            // PropertyChanged. RestoreProfile assigns CurrentDevice to itself to make bindings
            // re-read the restored settings.
            set
            {
                _currentDevice = value;
                OnPropertyChanged("CurrentDevice");
            }
        }

        /// <summary>
        /// Нажата кнопка Ctrl
        /// </summary>
        public bool CtrlIsPressed
        {
            get { return _ctrlIsPressed; }
            set
            {
                _ctrlIsPressed = value;
                OnPropertyChanged("CtrlIsPressed");
            }
        }

        /// <summary>
        /// Коллекция задач на терминале
        /// </summary>
        public ObservableCollection<TaskInformation> TerminalTasks
        {
            get { return _terminalTasks; }
            set
            {
                _terminalTasks = value;
                OnPropertyChanged("TerminalTasks");
            }
        }

        /// <summary>
        /// Панель состояния терминала в процессе обновления информации
        /// </summary>
        public bool IsRefreshStateVisible
        {
            get { return _isRefreshStateVisible; }
            set
            {
                _isRefreshStateVisible = value;
                OnPropertyChanged("IsRefreshStateVisible");
            }
        }

        /// <summary>
        /// Видимость группы в сгруппированном rgv
        /// </summary>
        public bool ShowGroupPanel
        {
            get { return _showGroupPanel; }
            set
            {
                _showGroupPanel = value;
                OnPropertyChanged("ShowGroupPanel");
            }
        }

        /// <summary>
        /// Панель терминала занята операцие обновления
        /// </summary>
        public bool IsTerminalPanelBusy
        {
            get { return _isTerminalPanelBusy; }
            set
            {
                _isTerminalPanelBusy = value;
                OnPropertyChanged("IsTerminalPanelBusy");
            }
        }
        #endregion

        public event Action Close;

        /// <summary>
        /// Показывать колонку со скриптом
        /// </summary>
        public bool IsVisibleColumnScript
        {
            get
            {
                return _isVisibleColumnScript;
            }
            set
            {
                _isVisibleColumnScript = value;
                OnPropertyChanged("IsVisibleColumnScript");
            }
        }

        #region комманды

        /// <summary>
        /// Событие при нажатии на кнопку помощи.
        /// </summary>
        private void HelpExecute()
        {
            AboutWindow m = new AboutWindow();
            m.ShowDialog();
        }

        /// <summary>    
        /// Нажатие на кнопку закрыть окно.    
        /// </summary>
        private void CloseCommandExecute()
        {
            // The connection-type window is shown before Close is raised, so another window is
            // already open when the subscriber closes this one.
            var loginWindow = new ConnectionTypeWindow
            {
                Title = Resources.MainWindow_Title
            };

            loginWindow.Show();


            if (Close != null)
                Close();
        }


        /// <summary>
        /// Команда на восстановление профиля устройства.
        /// </summary>
        public void RestoreDeviceProfile()
        {
            // These three checks guard RestoreProfile, which dereferences CurrentDevice.Capability
            // without checking it. Any other caller of RestoreProfile must ensure the same
            // conditions.
            if (CurrentDevice == null)
            {
                MessageBox.Show(Resources.MainWindow_OnbtnRestoreDeviceProfile_Click_UnknownProfileDevice,
                    Resources.MainWindow_ProfileSave, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                return;
            }

            if (CurrentDevice.Capability == null)
            {
                MessageBox.Show(Resources.MainWindow_OnbtnRestoreDeviceProfile_Click_UnknownCapabilities,
                    Resources.MainWindow_ProfileSave, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (CurrentDevice.CanChangeMainPreferences == false)
            {
                MessageBox.Show(Resources.MainWindow_OnbtnRestoreDeviceProfile_Click_Forbidden,
                    Resources.MainWindow_ProfileSave, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                return;
            }

            var dialog = new OpenFileDialog
            {
                Title = Resources.MainWindow_RestoreDeviceProfile,
                Filter = Resources.MainWindow_DeviceProfileFile,
                FileName = null,
            };

            bool? result = dialog.ShowDialog();

            // ShowDialog returns false or null when the dialog is cancelled; only an explicit true
            // continues.
            if (result != true)
                return;

            if (!File.Exists(dialog.FileName))
            {
                MessageBox.Show(
                    Resources.MainWindow_FileNotFound,
                    Resources.MainWindow_RestoreDeviceProfile,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
                return;
            }

            // Any exception from reading the file or from RestoreProfile, including a profile that
            // ends too early, is logged and shown as a file-read error.
            try
            {
                var data = File.ReadAllBytes(dialog.FileName);
                // Whether Ctrl is held at this moment is passed as ignoreDeviceType.
                RestoreProfile(data, CtrlIsPressed);
            }
            catch (Exception ex)
            {
                ErrorLogClass.OnGetError(ex);

                MessageBox.Show(
                    Resources.MainWindow_FileReadError,
                    Resources.MainWindow_RestoreDeviceProfile,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }
        }

        /// <summary>
        /// Восстановить профиль терминала из данных файла.
        /// </summary>
        public void RestoreProfile(byte[] profileData, bool ignoreDeviceType)
        {
            // A profile needs at least five bytes. Shorter data is reported as a wrong device type
            // and is not parsed.
            if (profileData.Length <= 4)
            {
                MessageBox.Show(Resources.MainWindow_OnbtnRestoreDeviceProfile_Click_WrongDeviceType, Resources.MainWindow_RestoreDeviceProfile, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Profile layout as read below: an optional Int32 marker, the header bytes, two blocks
            // each prefixed by a UInt16 length (main preferences, then wires), and the calibration
            // table at the end. The reads must stay in this order because each one starts where
            // the previous one stopped.
            using (var bytesReader = new BytesReader(profileData))
            {
                // The marker is peeked from the array without moving the reader, so the unmarked
                // branch still reads the device type from byte 0. BitConverter uses machine byte
                // order; on little-endian Windows, leading bytes 01 00 00 00 give marker 1.
                var marker = BitConverter.ToInt32(profileData, 0);
                byte deviceType;
                byte hardwareVersion = 1; //для совместимости со старым профилем
                byte firmwareVersion;

                //совместимость со старым профилем
                if (marker == 1)
                {
                    // Marked layout: skip the marker that was just peeked, then read device type,
                    // hardware version and firmware version, one byte each.
                    bytesReader.ReadInt32();
                    deviceType = bytesReader.ReadByte();
                    hardwareVersion = bytesReader.ReadByte();
                    firmwareVersion = bytesReader.ReadByte();
                }
                else
                {
                    // The unmarked layout has no hardware byte, so the hardware version keeps the
                    // value 1 from its initializer.
                    deviceType = bytesReader.ReadByte();
                    firmwareVersion = bytesReader.ReadByte();
                }

                // The capability is looked up from the profile's own header, not from the
                // connected device. This lets the blocks below be parsed in the layout they were
                // written with.
                var profileDeviceCapability = CapabilityDevicesList.Instance.GetDevice(deviceType, firmwareVersion, hardwareVersion);

                bool incompatibleVersion = false;
                var sb = new StringBuilder();
                // Hardware version, device type and firmware version are all compared before any
                // message is shown, so every mismatch appears in one dialog.
                if (hardwareVersion != CurrentDevice.Capability.HardwareVersion)
                {
                    sb.AppendLine("Несоответствие версий железа!");
                    sb.AppendLine(string.Format("(версия железа терминала - \"{0}\", в профиле настроек - \"{1}\")", CurrentDevice.Capability.HardwareVersion, hardwareVersion));
                    sb.AppendLine();

                    incompatibleVersion = true;
                }
                if (deviceType != CurrentDevice.Capability.DeviceType)
                {
                    sb.AppendLine(Resources.MainWindow_OnbtnRestoreDeviceProfile_Click_WrongDeviceType);

                    incompatibleVersion = true;
                }
                if (firmwareVersion != CurrentDevice.Capability.FirmwareVersion)
                {
                    sb.AppendLine("Несоответствие версий прошивки!");
                    sb.AppendLine(string.Format("(версия прошивки терминала - \"{0}\", в профиле настроек - \"{1}\")", CurrentDevice.Capability.FirmwareVersion, firmwareVersion));
                    sb.AppendLine();

                    incompatibleVersion = true;
                }

                if (incompatibleVersion)
                {
                    sb.AppendLine("\nВыбранный профиль настроек несовместим с данным устройством!");

                    var result = MessageBox.Show(sb.ToString(), Resources.MainWindow_RestoreDeviceProfile,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    if(result == MessageBoxResult.OK)
                        return;
                }

                // Each block length is a UInt16, so a block holds at most 65535 bytes.
                var mainPreferenceProfileDataSize = bytesReader.ReadUInt16();
                byte[] mainPreferenceProfileData = bytesReader.ReadBytes(mainPreferenceProfileDataSize);

                var wiresProfileDataSize = bytesReader.ReadUInt16();
                byte[] wireProfileData = bytesReader.ReadBytes(wiresProfileDataSize);

                Exception exception;
                // A parse error is logged and shown, but the restore continues with whatever
                // ReadMainPreferences returned.
                var mainPreferences = DeviceSettings.ReadMainPreferences(mainPreferenceProfileData,
                                                                         profileDeviceCapability, out exception);
                if (exception != null)
                {
                    ErrorLogClass.OnGetError(exception);
                    MessageBox.Show("При чтении общих настроек из профиля произошла ошибка. Подробности в логе.", Resources.MainWindow_RestoreDeviceProfile);
                }

                // This follows the same rule as the main preferences: the error is logged and
                // shown, and the result is still used.
                var wireParameters = DeviceSettings.ReadDeviceWireParameters(wireProfileData, profileDeviceCapability, out exception);
                if (exception != null)
                {
                    ErrorLogClass.OnGetError(exception);
                    MessageBox.Show("При чтении настроек портов из профиля произошла ошибка. Подробности в логе.", Resources.MainWindow_RestoreDeviceProfile);
                }

                // The calibration table is read from the current reader position, after both
                // blocks, so it must be the last part of the file.
                var calibrationTable = new CalibrationTable();
                calibrationTable.ReadFromStream(bytesReader);

                if (incompatibleVersion)
                {
                    CurrentDevice.FillMainPreferences(DeviceSettings.ConvertMainPreferences(mainPreferences, profileDeviceCapability, CurrentDevice.Capability, out exception));
                    if (exception != null)
                        ErrorLogClass.OnGetError(exception);
                    
                    CurrentDevice.FillWiresValues(DeviceSettings.ConvertWireParameters(wireParameters, profileDeviceCapability, CurrentDevice.Capability, out exception));
                    if (exception != null)
                        ErrorLogClass.OnGetError(exception);
                }
                else
                {
                    // Versions match, so the parsed settings are applied without conversion.
                    CurrentDevice.FillMainPreferences(mainPreferences);
                    CurrentDevice.FillWiresValues(wireParameters);
                }

                // The grid is rebound so it shows the main preferences just filled in. The window
                // is reached through its static Instance.
                MainWindow.Instance.rgvMainPreferences.Rebind();

                CurrentDevice.SetCalibrationTableToDevice(calibrationTable);
            }
            //чтобы обновить представления
            CurrentDevice = CurrentDevice;
        }
        #endregion

        private bool _isVisibleColumnScript;

    }
}
