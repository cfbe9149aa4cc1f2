/*
 * Backs the connection-choice dialog. It loads saved preferences, picks a UI culture, lists the
 * registered connection types and serial ports, and on confirmation stores the choice and opens
 * the matching window. Choosing a connection type decides which panels show, and showing the port
 * panel starts a background port scan. Changing the culture rewrites the saved culture name,
 * re-raises every localized label and rebuilds the type list. Cancel and every successful open end
 * in CloseExecute, which saves preferences in the background and raises Close for the owning
 * window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Scout.MT600.Common.ErrorLog;
using Scout.MT600.Configuration;
using ScoutConfig.Annotations;
using ScoutConfig.Common.LoginWindow.Settings;
using ScoutConfig.Common.MVVM;
using ScoutConfig.Common.Properties;

namespace ScoutConfig.Common.LoginWindow
{
    public class ConnectionTypeViewModel : ViewModelBase
    {
        #region fields

        #region private 

        /// <summary>
        /// Set while a background port scan runs, so the view can show that a scan is in progress.
        /// </summary>
        private bool _isPortSearching;

        private String _selectedPort;

        private List<string> _portList;

        /// <summary>
        /// Read once in the constructor. The same object is updated by OkExecute and by the culture
        /// setter, handed to the opened window and the settings dialog, and written out by
        /// CloseExecute.
        /// </summary>
        private readonly MainAppPreferences _appPreferences;

        private IConnectionTypeActivator _selectedConnectionType;

        private ComPortHandShakeInfo _selectedHandShake;

        private bool _isServerListVisible;

        private bool _isComportVisible;

        private bool _isHandShakeVisible;

        private bool _hasSettings;
        /// <summary>
        /// Replaced on every InitUI call with the types from the registry.
        /// </summary>
        private List<IConnectionTypeActivator> _connectionTypes;
        private CultureViewModel _selectedCulture;

        #endregion

        #endregion
        #region props



        public bool IsPortSearching
        {
            get { return _isPortSearching; }
            set
            {
                _isPortSearching = value;
                OnPropertyChanged("IsPortSearching");
            }
        }

        /// <summary>
        /// True only when the registered types include a Local one. It raises no change
        /// notification of its own.
        /// </summary>
        public bool HasSettings
        {
            get
            {
                if (ConnectionTypes == null)
                {
                    return false;
                }
                if (ConnectionTypes.FirstOrDefault(x => x.ConnectionType == ConnectionType.Local) != null)
                {
                    return true;
                }
                return false;
            }
        }

        public string SelectedPort
        {
            get { return _selectedPort; }
            set
            {
                _selectedPort = value;
                OnPropertyChanged("SelectedPort");
            }
        }

        public List<string> PortList
        {
            get { return _portList; }
            private set
            {
                _portList = value;
                OnPropertyChanged("PortList");
            }
        }

        public MainAppPreferences AppPreferences
        {
            get { return _appPreferences; }
        }




        public IConnectionTypeActivator SelectedConnectionType
        {
            get { return _selectedConnectionType; }
            set
            {
                _selectedConnectionType = value;
                // A null selection hides both the port panel and the server panel.
                if (_selectedConnectionType == null)
                {
                    IsComportVisible = false;
                    IsServerListVisible = false;
                }
                else
                {
                    // Each type decides which panels show, and Server and Virtual leave
                    // IsHandShakeVisible as it was. Turning the port panel on when it was off also
                    // starts a port scan through IsComportVisible.
                    switch (_selectedConnectionType.ConnectionType)
                    {
                        case ConnectionType.Local:
                            IsComportVisible = true;
                            IsServerListVisible = false;
                            IsHandShakeVisible = true;
                        break;
                        case ConnectionType.PetrolX:
                            IsComportVisible = true;
                            IsServerListVisible = false;
                            IsHandShakeVisible = false;
                        break;
                        case ConnectionType.Server:
                            IsComportVisible = false;
                            IsServerListVisible = true;
                        break;
                        case ConnectionType.Virtual:
                            IsComportVisible = false;
                            IsServerListVisible = false;
                        break;
                        default:
                            break;
                    }
                }

                OnPropertyChanged("SelectedConnectionType");
            }
        }


        public bool IsComportVisible
        {
            get { return _isComportVisible; }
            set
            {
                // Scans only when the panel goes from hidden to shown, so switching from Local to
                // PetrolX, which both show ports, does not rescan. The scan starts before the new
                // value is stored.
                if (!_isComportVisible && value)
                {
                    SearchPortExecute();
                }
                _isComportVisible = value;
                OnPropertyChanged("IsComportVisible");
            }
        }
        public bool IsServerListVisible
        {
            get { return _isServerListVisible; }
            set
            {
                _isServerListVisible = value;
                OnPropertyChanged("IsServerListVisible");
            }
        }

        public bool IsHandShakeVisible
        {
            get { return _isHandShakeVisible; }
            set
            {
                _isHandShakeVisible = value;
                OnPropertyChanged("IsHandShakeVisible");
            }
        }

        /// <summary>
        /// Filled by InitUI. Its setter is private and raises no notification, so InitUI announces
        /// the change itself.
        /// </summary>
        public List<ComPortHandShakeInfo> HandShakes { get; private set; }

        public ComPortHandShakeInfo SelectedHandShake
        {
            get { return _selectedHandShake; }
            set
            {
                _selectedHandShake = value;
                OnPropertyChanged("SelectedHandShake");
            }
        }
        public List<IConnectionTypeActivator> ConnectionTypes
        {
            get { return _connectionTypes; }
            set
            {
                _connectionTypes = value;
                OnPropertyChanged("ConnectionTypes");
            }
        }
        #endregion

        #region events

        public event Action Close;

        #endregion




        #region commands

        public DelegateCommand SearchPortCommand { get; private set; }

        public DelegateCommand OkCommand { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        public DelegateCommand SettingsCommand { get; private set; }

        [NotNull]
        public ObservableCollection<CultureViewModel> AvailableCultures { get; }

        public CultureViewModel SelectedCulture
        {
            get => _selectedCulture;
            set
            {
                // Returning on the same instance stops the loop this setter starts.
                // SetCurrentCulture assigns SelectedCulture again with the same entry, and that
                // second assignment ends at this check.
                if (_selectedCulture == value)
                {
                    return;
                }
                _selectedCulture = value;
                OnPropertyChanged(nameof(SelectedCulture));
                // The value must not be null, because its culture name is read here and stored as
                // the preferred culture before the thread culture is switched.
                _appPreferences.CultureName = _selectedCulture.CultureInfo.Name;
                SetCurrentCulture(_appPreferences.CultureName);
                _appPreferences.ChangeLanguageDefaultProfile();
                // The label getters read resources under the thread's UI culture, so raising these
                // names makes bindings fetch the text in the new language. InitUI then reloads the
                // connection types and handshakes.
                OnPropertyChanged("ConnectionTypeLabel");
                OnPropertyChanged("ChooseComPortTextBlock");
                OnPropertyChanged("ComPortLabel");
                OnPropertyChanged("UpdateComPortListTooltip");
                OnPropertyChanged("ServerPreferencesCaptionTextBlock");
                OnPropertyChanged("ServerProfiliesLabel");
                OnPropertyChanged("AppPreferencesCaptionButton");
                OnPropertyChanged("ConnectionTitle");
                OnPropertyChanged("LanguageLabel");
                InitUI();
            }
        }
        /// <summary>
        /// Each label property returns a localized resource string. Its setter ignores the value
        /// and only raises a change notification.
        /// </summary>
        public string ConnectionTypeLabel
        {
            get
            {
                return Resources.ConnectionTypeWindow_grbTypeOfConnectionCaption;
            }

            set
            {
                OnPropertyChanged("ConnectionTypeLabel");
            }
        }
        public string ChooseComPortTextBlock
        {
            get
            {
                return Resources.ConnectionTypeWindow_grbLocalPreferencesCaption;
            }

            set
            {
                OnPropertyChanged("ChooseComPortTextBlock");
            }
        }
        public string ComPortLabel
        {
            get
            {
                return Resources.ConnectionTypeWindow_lblComPortCaption;
            }

            set
            {
                OnPropertyChanged("ComPortLabel");
            }
        }
        public string UpdateComPortListTooltip
        {
            get
            {
                return Resources.ConnectionTypeWindow_btnUpdateComPortListTip;
            }

            set
            {
                OnPropertyChanged("UpdateComPortListTooltip");
            }
        }

        public string ServerPreferencesCaptionTextBlock
        {
            get
            {
                return Resources.ConnectionTypeWindow_grbServerPreferencesCaption;
            }

            set
            {
                OnPropertyChanged("ServerPreferencesCaptionTextBlock");
            }
        }

        public string ServerProfiliesLabel
        {
            get
            {
                return Resources.ConnectionTypeWindow_ServerProfilies;
            }

            set
            {
                OnPropertyChanged("ServerProfiliesLabel");
            }
        }

        public string AppPreferencesCaptionButton
        {
            get
            {
                return Resources.ConnectionTypeWindow_btnAppPreferencesCaption;
            }

            set
            {
                OnPropertyChanged("AppPreferencesCaptionButton");
            }
        }
        public string ConnectionTitle
        {
            get
            {
                return Resources.ConnectionWindow_Title;
            }

            set
            {
                OnPropertyChanged("ConnectionTitle");
            }
        }
        public string LanguageLabel
        {
            get
            {
                return Resources.ConnectionTypeWindow_LanguageLabel;
            }

            set
            {
                OnPropertyChanged("LanguageLabel");
            }
        }

        #endregion
        public ConnectionTypeViewModel()
        {

            // Built first because SetCurrentCulture indexes entries 0 and 1. Index 0 is the
            // Russian culture and index 1 is the English fallback.
            AvailableCultures = new ObservableCollection<CultureViewModel>
            {
                new CultureViewModel
                {
                    CultureInfo = CreateCultureInfo("ru-RU"), FlagImage = new BitmapImage(new Uri("/ScoutConfig.Common;component/Images/ru.png", UriKind.Relative)), Name = "Русский (Russian)"
                },
                new CultureViewModel
                {
                    CultureInfo = CreateCultureInfo("en-US"),FlagImage = new BitmapImage(new Uri("/ScoutConfig.Common;component/Images/us.png", UriKind.Relative)), Name = "English"
                }
            };

            // Preferences must be loaded before SetCurrentCulture. Its SelectedCulture assignment
            // writes the culture name into them and calls InitUI, which may start a port scan that
            // reads them.
            _appPreferences = MainAppPreferences.ReadFromDefaultFile();


            SetCurrentCulture(_appPreferences.CultureName);

            #region commands

            // Commands are created after the culture is set, and the InitUI run triggered by that
            // assignment does not use them.
            SearchPortCommand = new DelegateCommand(SearchPortExecute);
            OkCommand = new DelegateCommand(OkExecute);
            SettingsCommand = new DelegateCommand(SettingsExecute);
            CancelCommand = new DelegateCommand(CancelExecute);

            #endregion

            // Runs InitUI a second time, after the run triggered through SelectedCulture, so
            // connection types and handshakes are loaded again here.
            InitUI();

        }

        private void InitUI()
        {
            // With exactly one registered type, that type is selected outright. Otherwise the
            // saved default type is looked up, and a missing match gives null, which hides both
            // panels.
            ConnectionTypes = RegisteredConnectionTypes.Instance.GetConnectionTypes();
            if (ConnectionTypes.Count == 1)
            {
                SelectedConnectionType = ConnectionTypes.First();
            }
            else
            {
                SelectedConnectionType =
                    ConnectionTypes.FirstOrDefault(x => x.ConnectionType == AppPreferences.DefaultConnectionType);
            }
            // The first handshake becomes the selection, or null when the list is empty, and
            // OkExecute treats null as Rs_485.
            HandShakes = ComPortHandShakeInfo.GetAvaliableHandShakes();
            SelectedHandShake = HandShakes.FirstOrDefault();
            OnPropertyChanged("HandShakes");
        }

        /// <summary>
        /// Requires a non-null name. Any name starting with ru, such as ru-RU, selects entry 0, and
        /// everything else, for example de-DE, falls back to English at entry 1. Both the
        /// formatting culture and the UI culture of the calling thread are set.
        /// </summary>
        private void SetCurrentCulture(string cultureName)
        {
            if (cultureName.StartsWith("ru"))
            {
                SelectedCulture = AvailableCultures[0];
                Thread.CurrentThread.CurrentCulture = AvailableCultures[0].CultureInfo;
                Thread.CurrentThread.CurrentUICulture = AvailableCultures[0].CultureInfo;
            }
            else
            {
                SelectedCulture = AvailableCultures[1];
                Thread.CurrentThread.CurrentCulture = AvailableCultures[1].CultureInfo;
                Thread.CurrentThread.CurrentUICulture = AvailableCultures[1].CultureInfo;
            }
        }

        private void CancelExecute()
        {
            CloseExecute();
        }

        /// <summary>
        /// Runs on a thread-pool task, so the call returns at once and the properties below change
        /// from that background thread.
        /// </summary>
        private void SearchPortExecute()
        {
            Task.Factory.StartNew(() =>
                                 {
                                     try
                                     {
                                         IsPortSearching = true;
                                         // A non-empty saved default port takes priority over the
                                         // current selection.
                                         var comPortName = AppPreferences.DefaultComPort != string.Empty
                                                               ? AppPreferences.DefaultComPort
                                                               : SelectedPort;

                                         String[] portNames = SerialPort.GetPortNames();
                                         // Distinct drops repeated names from the port list.
                                         PortList = portNames.Distinct().ToList();

                                         // The name is kept only when the fresh list contains it,
                                         // compared ignoring case. A saved com3 matches COM3, and
                                         // SelectedPort keeps the saved spelling com3. A port that
                                         // has disappeared clears the selection.
                                         if (!string.IsNullOrEmpty(comPortName) &&
                                             PortList.Exists((x) => string.Equals(x, comPortName, StringComparison.CurrentCultureIgnoreCase)))
                                         {
                                             SelectedPort = comPortName;
                                         }
                                         else
                                         {
                                             SelectedPort = null;
                                         }
                                     }
                                     catch (Exception exception)
                                     {
                                         // Failures are logged, not rethrown, and the finally
                                         // block still clears the searching flag.
                                         ErrorLogClass.OnGetError(exception);
                                     }
                                     finally
                                     {
                                         IsPortSearching = false;
                                     }



                                 });
        }

        private void OkExecute()
        {
            // The chosen culture is applied to the calling thread and then copied into a pool task
            // before that task reads CapabilityDevicesList.Instance, so work done by that read
            // sees the same culture. The task is not awaited.
            Thread.CurrentThread.CurrentCulture = SelectedCulture.CultureInfo;
            Thread.CurrentThread.CurrentUICulture = SelectedCulture.CultureInfo;
            var currentCulture = Thread.CurrentThread.CurrentCulture;
            Task.Factory.StartNew(() => { Thread.CurrentThread.CurrentCulture = currentCulture;
                Thread.CurrentThread.CurrentUICulture = currentCulture;
                _ = CapabilityDevicesList.Instance;
            });
            
            
            // Without a selected type, nothing is saved or opened and the dialog stays open,
            // although the culture has already been applied.
            if (SelectedConnectionType == null)
            {
                return;
            }
            switch (SelectedConnectionType.ConnectionType)
            {
                case ConnectionType.Local:
                    {
                        // Port and type are stored in memory before the USB check, so they stay
                        // changed even when that check returns. They reach disk only through
                        // CloseExecute.
                        AppPreferences.DefaultComPort = SelectedPort;
                        AppPreferences.DefaultConnectionType = ConnectionType.Local;
                        // No selected handshake means Rs_485.
                        var handShake = SelectedHandShake == null ? ComPortHandShake.Rs_485 : SelectedHandShake.Id;

                        byte port;
                        // USB mode is refused for port numbers above 9. COM12 becomes com12 and
                        // then 12, which is over 9, so a message is shown and the dialog stays
                        // open. COM3 gives 3 and passes, and names with no number after com are
                        // not blocked.
                        if (handShake == ComPortHandShake.USB &&
                            byte.TryParse((SelectedPort ?? string.Empty).ToLower().Replace("com", ""), out port) && port > 9)
                        {
                            MessageBox.Show("Невозможно использовать режим подключения По-USB с портами с номерами больше 9",
                                            "Ошибка открытия COM-порта",
                                            MessageBoxButton.OK);
                            return;
                        }
                        // Only USB stores true, and every other handshake stores false.
                        AppPreferences.Handshake = handShake == ComPortHandShake.USB;


                        // The target window opens before this dialog closes and before preferences
                        // are saved.
                        SelectedConnectionType.OpenWindow(AppPreferences);
                        CloseExecute();
                    }
                    break;
                case ConnectionType.PetrolX:
                    {
                        AppPreferences.DefaultComPort = SelectedPort;
                        AppPreferences.DefaultConnectionType = ConnectionType.PetrolX;
                        SelectedConnectionType.OpenWindow(AppPreferences);
                        CloseExecute();
                    }
                    break;
                case ConnectionType.Server:
                    // A server connection needs a saved default profile. Without one, an
                    // information message is shown and nothing is opened.
                    if (AppPreferences.DefaultServerProfile == null)
                    {
                        MessageBox.Show("Выберите профиль сервера для подключения", "Подключение к серверу", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                    AppPreferences.DefaultConnectionType = ConnectionType.Server;
                    SelectedConnectionType.OpenWindow(AppPreferences);
                    CloseExecute();
                    break;

                case ConnectionType.Virtual:
                    {
                        AppPreferences.DefaultConnectionType = ConnectionType.Virtual;
                        SelectedConnectionType.OpenWindow(AppPreferences);
                        CloseExecute();
                    }
                    break;


                // Reached for any ConnectionType value not handled above. It shows a localized
                // notice and keeps the dialog open.
                default:
                    MessageBox.Show(Resources.ConnectionTypeWindow_CheckConnectionType, Resources.ConnectionTypeWindow_ConnectTypeChecking, MessageBoxButton.OK, MessageBoxImage.Information);
                    break;
            }

        }

        private void SettingsExecute()
        {
            // The dialog receives the shared preferences object, and ShowDialog blocks until it
            // closes.
            var appPreferencesWindow = new SettingsWindow(_appPreferences);
            appPreferencesWindow.ShowDialog();
        }

        private void CloseExecute()
        {
            // The save runs on a pool task that is not awaited, so Close fires without waiting for
            // the file write.
            Task.Factory.StartNew(() =>
                                      {
                                          _appPreferences.WriteToDefaultFile();
                                      });

            // When nothing is subscribed, Close is null and no event is raised.
            Close?.Invoke();
        }

        /// <summary>
        /// Both cultures use Monday as the first weekday and a week rule where week one is the
        /// first week with at least four days in the new year.
        /// </summary>
        private static CultureInfo CreateCultureInfo([NotNull] string name)
        {
            return new CultureInfo(name)
            {
                DateTimeFormat =
                {
                    FirstDayOfWeek = DayOfWeek.Monday,
                    CalendarWeekRule = CalendarWeekRule.FirstFourDayWeek
                }
            };
        }
    }
}
