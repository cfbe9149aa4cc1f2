/*
 * Backs an on-site terminal check screen: form fields bound from the UI, validated through
 * IDataErrorInfo, seeded by Init from saved settings and the preferences of a connected device.
 * Init must run before a check, since it fills the two preference dictionaries and the terminal id
 * that OnlineCheck and the saved settings use. OnlineCheck copies any edited owner and vehicle
 * values back into the device's preference objects and writes them to the terminal after a
 * password prompt. It then saves the form to settings and runs a Lua script assembled from
 * embedded resources. LuaAdapter reports the resulting steps back through its SetSteps event, and
 * SendSms sends a short summary through the terminal's SMS wire.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using ScoutConfig.Transport.ConfigurationService;
using Scout.Common;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.Configuration;
using System.Windows;
using ScoutConfig;
using ScoutConfig.ConnectClasses;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.Settings;
using ScoutConfig.MVVM;
using ScoutConfig.SerializationTypes;
using ScoutConfig.SharedClasses;
using ScoutConfig.StandManagerPanel;
using ScoutConfig.Terminal;
using ScoutConfig.Windows;
using DataType = Scout.Common.Enums.DataType;

namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ViewModel
{
    /// <summary>
    /// View model for the online check view; IDataErrorInfo lets bindings ask the indexer below for
    /// a per-field error text.
    /// </summary>
    public class OnlineCheckViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Constructor
        /// <summary>
        /// Конструктор
        /// </summary>
        public OnlineCheckViewModel()
        {
            // Kept non-null so settings written before Init finds a device store an empty terminal
            // id.
            _terminalId = string.Empty;

            // Each command has a predicate; property setters call RaiseCanExecuteChanged so the UI
            // re-reads it after edits.
            OnlineCheckCommand = new DelegateCommand(OnlineCheck, CanOnlineCheck);
            SendSmsCommand = new DelegateCommand(SendSms, CanSendSms);

            Steps = new ObservableCollection<StepViewModel>();

            // Starts empty; Init replaces it with the allowed vehicle categories read from the
            // device.
            AllowableVehicleTypes = new SortedDictionary<int, string>();
            // Step results from the Lua run arrive through this event of the shared adapter
            // instance and are copied into Steps.
            LuaAdapter.Instance.SetSteps += CurrentSteps;
        }
        #endregion

        #region Command properties
        /// <summary>
        /// Команда для проверки оборудования
        /// </summary>
        public DelegateCommand OnlineCheckCommand { get; set; }
        /// <summary>
        /// Команда для отправки SMS
        /// </summary>
        public DelegateCommand SendSmsCommand { get; set; }
        #endregion

        #region Dictionary for Config

        /// <summary>
        /// Owning-company group parameters of the device, keyed by parameter name; the values are
        /// the device's own preference objects, so assigning Value through this dictionary changes
        /// the device's preferences.
        /// </summary>
        private Dictionary<string, MainPreference> _mainPreferencesDictionary;
        /// <summary>
        /// Main-preferences group parameters of the same device, used for the wake accelerometer
        /// flag and sleep threshold.
        /// </summary>
        private Dictionary<string, MainPreference> _mainMainPreferencesDoDictionary;

        #endregion

        #region AllowableCategoryTS

        public SortedDictionary<int, string> AllowableVehicleTypes { get; set; }

        /// <summary>
        /// Holds the integer value of the vehicle category parameter, not a position in a list.
        /// </summary>
        private int _selectedVehicleTypeIndex;
        public int SelectedVehicleTypeIndex
        {
            get => _selectedVehicleTypeIndex;
            set
            {
                _selectedVehicleTypeIndex = value;
                OnPropertyChanged(Vocabulary.SelectedVehicleTypeIndex);
            }
        }
        #endregion

        #region Init

        /// <summary>
        /// Init Сonfiguration
        /// </summary>
        public void Init()
        {
            // Field values are assigned to backing fields here, so no change notification fires
            // until RaiseAllPropertyChanged at the end. Any failure, including a duplicate
            // parameter name in ToDictionary or a failed cast below, is replaced by one generic
            // exception.
            try
            {
                // Settings saved by earlier checks or SMS sends; a null result leaves the personal
                // fields as they were.
                OnlineCheckSettings set = OnlineCheckSettingsSerializer.Read();
                if (set != null)
                {
                    _fullName = set.FullName;
                    PhoneNumber = set.PhoneNumber;
                    _performingСompany = set.PerformingСompany;
                    _simNumber = set.SimNumber;

                    // PhoneNumber goes through its setter first, so a non-empty number already
                    // starts with '+'; an empty or missing one is replaced by Vocabulary.ZeroRu,
                    // which also passes through the setter.
                    if (string.IsNullOrEmpty(PhoneNumber))
                        PhoneNumber = Vocabulary.ZeroRu;
                    else if (!PhoneNumber[0].Equals('+'))
                        PhoneNumber = Vocabulary.ZeroRu + PhoneNumber;
                }
                #region Initialization MainPreferences from terminal
                if (LuaAdapter.Instance.DevicesInformation != null)
                {
                    // Only a ScoutDevice found under this net number is used; otherwise both
                    // dictionaries keep their previous contents.
                    if (LuaAdapter.Instance.DevicesInformation.FindByNetNumber(8) is ScoutDevice device)
                    {
                        // Groups parameters by their group name; ToDictionary throws if two
                        // parameters in the group share a name.
                        _mainPreferencesDictionary = device.MainPreferences
                        .Where(b => b.Type.Group.Name == Vocabulary.OwningCompany)
                        .ToDictionary(b => ((ParameterType)b.Type).Name, b => b);
                        _terminalId = device.SerialId;

                        _mainMainPreferencesDoDictionary = device.MainPreferences
                            .Where(b => b.Type.Group.Name == Vocabulary.MainPreferences)
                            .ToDictionary(b => ((ParameterType)b.Type).Name, b => b);
                    }

                    // Each value read here is applied only when GetDictionaryValue returns
                    // non-null, so missing parameters keep the current field value.
                    if (_mainPreferencesDictionary != null)
                    {
                        string value = _mainPreferencesDictionary.GetDictionaryValue(Vocabulary.ITSOwner);
                        if (value != null)
                        {
                            _owningСompany = value;
                        }

                        string value1 = _mainPreferencesDictionary.GetDictionaryValue(Vocabulary.GovermentNumber);
                        if (value1 != null)
                        {
                            _gosNumber = value1;
                        }

                        string value2 = _mainPreferencesDictionary.GetDictionaryValue(Vocabulary.VehicleVendor);
                        if (value2 != null)
                        {
                            _brand = value2;
                        }

                        string value3 = _mainPreferencesDictionary.GetDictionaryValue(Vocabulary.VehicleModel);
                        if (value3 != null)
                        {
                            _model = value3;
                        }

                        // Rebuilds the category list from the parameter's allowable values, keyed
                        // by their integer value and showing their caption.
                        if (_mainPreferencesDictionary.ContainsKey(Vocabulary.VehicleCategoryTS))
                        {
                            SortedDictionary<int, string> collection = new SortedDictionary<int, string>();
                            foreach (var typeValue in ((ParameterType)_mainPreferencesDictionary[Vocabulary.VehicleCategoryTS].Type).AllowableValues)
                            {
                                // Allowable values that do not parse as int are skipped; a
                                // repeated key keeps the last caption.
                                if (int.TryParse(typeValue.Value.ToString(), out int key))
                                {
                                    collection[key] = typeValue.Caption;
                                }
                            }
                            AllowableVehicleTypes = collection;
                            // The stored value, e.g. "3", becomes the selection 3; a non-numeric
                            // value leaves the selection unchanged.
                            if (int.TryParse(_mainPreferencesDictionary[Vocabulary.VehicleCategoryTS].Value.ToString(), out int value4))
                            {
                                _selectedVehicleTypeIndex = value4;
                            }
                        }
                    }
                    if (_mainMainPreferencesDoDictionary != null)
                    {

                        if (_mainMainPreferencesDoDictionary.ContainsKey(Vocabulary.WakeAccelerometer))
                        {
                            // Unboxing casts: a parameter value of another type throws and ends in
                            // the generic exception below.
                            EnableEnergySave = (bool)_mainMainPreferencesDoDictionary[Vocabulary.WakeAccelerometer].Value;
                        }

                        if (_mainMainPreferencesDoDictionary.ContainsKey(Vocabulary.SleepThreshold))
                        {
                            SleepThreshold = (float)_mainMainPreferencesDoDictionary[Vocabulary.SleepThreshold].Value;
                        }
                    }
                    // Runs only when device information exists, refreshing bindings for the fields
                    // assigned directly above.
                    RaiseAllPropertyChanged();
                }
                #endregion
            }
            catch (Exception)
            {
                // The original exception is not attached; only this message reaches the caller.
                throw new Exception($"При инициализации возникли ошибки. {Environment.NewLine} Проверьте отображаемые параметры!");
            }
        }
        /// <summary>
        /// Handler for LuaAdapter.SetSteps. A new collection is assigned instead of clearing the
        /// old one, so the Steps setter raises a change notification for the whole list. The log is
        /// shown when at least one step arrives and is not hidden here.
        /// </summary>
        private void CurrentSteps(IEnumerable<StepViewModel> newSteps)
        {
            Steps = new ObservableCollection<StepViewModel>();
            foreach (var step in newSteps)
            {
                Steps.Add(step);
            }

            if (Steps.Count > 0)
            {
                IsVisibleLog = true;
            }
        }
        #endregion

        #region CheckTERMINAL
        /// <summary>
        /// id терминала
        /// </summary>
        private string _terminalId;
        /// <summary>
        /// флаг изменения файла конфигурации
        /// </summary>
        private bool _isConfigChanged;
        /// <summary>
        /// Проверить терминал
        /// </summary>
        private void OnlineCheck()
        {
            // The log panel is shown before any work, even if the script produces no steps.
            IsVisibleLog = true;
            // Without Init having found a device, no preferences are compared or written and only
            // the settings and script parts run.
            if (_mainPreferencesDictionary != null)
            {
                #region On MainPreference
                // Each owner field is compared by ToString with the bound value; a difference is
                // written into the device's preference object and marks the configuration as
                // changed.
                if (_mainPreferencesDictionary.ContainsKey(Vocabulary.ITSOwner))
                {
                    if (_mainPreferencesDictionary[Vocabulary.ITSOwner].Value.ToString() != OwningСompany)
                    {
                        _mainPreferencesDictionary[Vocabulary.ITSOwner].Value = OwningСompany;
                        _isConfigChanged = true;
                    }
                }
                if (_mainPreferencesDictionary.ContainsKey(Vocabulary.GovermentNumber))
                {
                    if (_mainPreferencesDictionary[Vocabulary.GovermentNumber].Value.ToString() != GosNumber)
                    {
                        _mainPreferencesDictionary[Vocabulary.GovermentNumber].Value = GosNumber;
                        _isConfigChanged = true;
                    }
                }
                if (_mainPreferencesDictionary.ContainsKey(Vocabulary.VehicleVendor))
                {
                    if (_mainPreferencesDictionary[Vocabulary.VehicleVendor].Value.ToString() != Brand)
                    {
                        _mainPreferencesDictionary[Vocabulary.VehicleVendor].Value = Brand;
                        _isConfigChanged = true;
                    }
                }
                if (_mainPreferencesDictionary.ContainsKey(Vocabulary.VehicleModel))
                {
                    if (_mainPreferencesDictionary[Vocabulary.VehicleModel].Value.ToString() != Model)
                    {
                        _mainPreferencesDictionary[Vocabulary.VehicleModel].Value = Model;
                        _isConfigChanged = true;
                    }
                }               
                // The category is written only when the stored value parses as int: stored "2"
                // with selection 5 sets Value to the int 5 and marks a change; a non-numeric
                // stored value is left alone.
                if (_mainPreferencesDictionary.ContainsKey(Vocabulary.VehicleCategoryTS))
                {
                    if (int.TryParse(_mainPreferencesDictionary[Vocabulary.VehicleCategoryTS].Value.ToString(), out int key))
                    {
                        if (key != SelectedVehicleTypeIndex)
                        {
                            _mainPreferencesDictionary[Vocabulary.VehicleCategoryTS].Value = SelectedVehicleTypeIndex;
                            _isConfigChanged = true;
                        }
                    }
                }
                // Nested inside the owner block, so these settings are only compared when the
                // owner dictionary exists; Init assigns both together.
                if (_mainMainPreferencesDoDictionary != null)
                {
                    if (_mainMainPreferencesDoDictionary.ContainsKey(Vocabulary.WakeAccelerometer))
                    {
                        if ((bool)_mainMainPreferencesDoDictionary[Vocabulary.WakeAccelerometer].Value != EnableEnergySave)
                        {
                            _mainMainPreferencesDoDictionary[Vocabulary.WakeAccelerometer].Value = EnableEnergySave;
                            _isConfigChanged = true;
                        }
                    }

                    if (_mainMainPreferencesDoDictionary.ContainsKey(Vocabulary.SleepThreshold))
                    {
                        // Single.Epsilon is the smallest positive float, so any non-zero
                        // difference counts: 0.5 against 0.5 gives 0 and nothing is written.
                        float i = Math.Abs((float)_mainMainPreferencesDoDictionary[Vocabulary.SleepThreshold].Value - SleepThreshold);
                        if (i > Single.Epsilon)
                        {
                            _mainMainPreferencesDoDictionary[Vocabulary.SleepThreshold].Value = SleepThreshold;
                            _isConfigChanged = true;
                        }
                    }
                }
                #endregion
                #region Save MainPreference if changed
                if(_isConfigChanged)
                {
                    // The flag stays set while the password dialog is cancelled or the write
                    // fails, so the next check writes the edits again.
                    if (EditDeviceConfig())
                        _isConfigChanged = false;
                }
                #endregion
            }

            // The form is saved before the script runs, so the entered data persists even if the
            // script fails.
            OnlineCheckSettings set = new OnlineCheckSettings()
            {
                FullName = FullName,
                PhoneNumber = PhoneNumber,
                PerformingСompany = PerformingСompany,
                SimNumber = SimNumber,
                WorkNumber = WorkNumber,
                TerminalId = _terminalId,
                Comment = Comment
            };
            OnlineCheckSettingsSerializer.Write(set);
            #region LUA Script
            try
            {

                // The script text is one concatenation of all step scripts followed by the main
                // check script, in this fixed order.
                StringBuilder fang = new StringBuilder();
                // Each resource loses its first three bytes before UTF-8 decoding.
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.devices.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.AccelStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.AlarmStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.CountStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.CrashSensorStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.DimmerBeamStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.DiscreteStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.DriveStyleStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.EngineSpeedStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.FinallyStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.FirmWareStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.FuelLevelStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.FuelRateStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.IdDataStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.IgnitionStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.MechanismPositionStateStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.NavigationMileageStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.SatellitesStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.SeatBeltStateStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.ServerConnectionStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.ServerPortStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.TahoStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.TemperatureStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.TotalFuelRateStep.ToList().Skip(3).ToArray()));
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.TotalRunStep.ToList().Skip(3).ToArray()));
                // The two placeholder assignment lines in the main script are replaced with "|"
                // before it is appended.
                fang.Append(Encoding.UTF8.GetString(Properties.Resources.onlineCheck.ToList().Skip(3).ToArray())
                    .Replace("local AllowableValuesCategorysApplianceTS = ${AllowableValuesCategorysApplianceTS}", "|")
                    .Replace("local AllowableValuesTypesApplianceTS = ${AllowableValuesTypesApplianceTS}", "|")
                    );

                // The adapter receives the complete text before Start.
                LuaAdapter.Instance.ScriptText = fang.ToString();

                // The adapter gets this view model's Dispatcher before starting.
                LuaAdapter.Instance.Dispatcher = Dispatcher;
                LuaAdapter.Instance.Start();
            }
            finally
            {
                // Stop runs whether Start returns or throws; an exception from Start still
                // propagates, as there is no catch.
                LuaAdapter.Instance.Stop();
            }
            #endregion
        }
        #endregion

        #region Sended SMS
        /// <summary>
        /// Метод для отправки SMS
        /// </summary>
        private void SendSms()
        {
            // Saved before the phone check, so an invalid number still leaves the form data in
            // settings.
            OnlineCheckSettings set = new OnlineCheckSettings()
            {
                FullName = FullName,
                PhoneNumber = PhoneNumber,
                PerformingСompany = PerformingСompany,
                SimNumber = SimNumber,
                WorkNumber = WorkNumber,
                TerminalId = _terminalId,
                Comment = Comment
            };
            OnlineCheckSettingsSerializer.Write(set);

            // Requires a leading '+'; the setter adds one to any non-empty number, so this rejects
            // mainly null or empty numbers.
            if (string.IsNullOrEmpty(PhoneNumber) || !PhoneNumber[0].Equals('+'))
            {
                MessageBox.Show("Некоректный номер телефона! Должен начинатся на '+' .");
                return;
            }

            // Uses the adapter's current device, which can differ from the one Init looked up by
            // net number.
            if (!(LuaAdapter.Instance.GetCurrentDevice() is ScoutDevice terminal))
            {
                MessageBox.Show("Терминал для SMS не обнаружен. Проверьте подключение.");
                return;
            }

            // The first wire with the SMS protocol is used; the first signed-byte sensor on it
            // selects the target for the send.
            WireValues smsWire =
                terminal.Wires.Where(b => b.Protocol == Protocols.SMS).FirstOrDefault();
            if (smsWire == null)
            {
                MessageBox.Show("Провод для SMS в терминале не обнаружен. Проверьте подключение.");
                return;
            }

            Sensor sensor =
                smsWire.Sensors.Where(b => b.DataType == DataType.SignedByte).FirstOrDefault();
            if (sensor == null)
            {
                MessageBox.Show("Датчик для SMS в терминале не обнаружен. Проверьте подключение.");
                return;
            }

            try
            {
                // Vocabulary.UserSmsConfiguration receives the serial id, plate number, owner and
                // at most the first 10 characters of the comment: "Engine bay check" becomes
                // "Engine bay".
                string message = string.Format
                    (Vocabulary.UserSmsConfiguration,
                    terminal.Identificator.SerialId,
                    GosNumber,
                    OwningСompany,
                    Comment != null ? new string(Comment.Take(10).ToArray()) : string.Empty);

                // Spaces, hyphens and dots are stripped: "+7900-123.45.67" becomes "+79001234567".
                string phonenum = PhoneNumber.Replace(" ", "").Replace("-", "").Replace(".", "");

                // Addressed by the wire, terminal and sensor numbers found above.
                LuaAdapter.Instance.LuaSendSms(smsWire.NetNumber, terminal.NetNumber, sensor.Number,
                    phonenum, message);
            }
            catch (Exception ex)
            {
                // The exception text is appended to the message box text.
                MessageBox.Show("Отправка SMS больше не поддерживается в конфигураторе." + ex);
            }
        }
        #endregion

        #region ConfigurationService
        /// <summary>
        /// Asks for the device password and sends the current config table to the terminal. Returns
        /// true only when the dialog was confirmed and SendMainConfig reported success;
        /// cancellation and exceptions return false, which keeps _isConfigChanged set in
        /// OnlineCheck.
        /// </summary>
        private bool EditDeviceConfig()
        {
            ScoutDevice dev = LuaAdapter.Instance.GetCurrentDevice() as ScoutDevice;
            ToInputBoxWindow rcf;

            rcf = new ToInputBoxWindow();
            // The dialog is handed this list; the password is read back from its first entry after
            // the dialog closes.
            List<string> texts = new List<string>()
                    {
                         string.Empty,
                         string.Empty
                    };
            rcf.Title = Properties.Resources.MainWindow_OnbtnWriteMainPreferencesTitle + Vocabulary.AutorizeExplaination + dev;
            rcf.Text = texts;
            // The password box is limited to 16 characters, matching the padding below; the second
            // field is hidden.
            rcf.txtText1.MaxLength = 16;
            rcf.txtBlock1.Text = Properties.Resources.MainWindow_EnterDevicePassword;
            rcf.txtText2.Visibility = Visibility.Collapsed;
            rcf.txtBlock2.Visibility = Visibility.Collapsed;
            // ShowDialog returns a nullable bool; only an explicit true proceeds.
            bool? res = rcf.ShowDialog();
            if (res.HasValue && res.Value)
            {
                // Pads to exactly 16 characters with NUL: "abc" becomes "abc" followed by 13 NUL
                // characters.
                string pass = texts[0].PadRight(16, (char)0);

                try
                {
                    byte[] configTable = dev.GetConfigTable();
                    UniqueTerminalId terminalId = dev.Identificator;

                    // A serial id that is not a valid uint falls back to 0 for the hash.
                    if (!uint.TryParse(dev.Identificator.SerialId, out var serId)) serId = 0;
                    // The payload is the password hash bytes followed directly by the raw config
                    // table.
                    var passwordsAndTable = CryptoHelper.CreateDevicePasswordHash(pass, serId).ToList();
                    passwordsAndTable.AddRange(configTable);
                    // SendMainConfig also returns the task signature that the reset below waits
                    // on.
                    bool sent = MainWindow.Instance.ConfigTransport.SendMainConfig(terminalId, passwordsAndTable.ToArray(), out ConfigurationTasksSignature tasks);
                    // The terminal reset is queued to run only after the configuration tasks
                    // finish, not immediately.
                    ConfigurationClientService.Instance.EnqueueOnTaskFinished(tasks, () =>
                    {
                        MainWindow.Instance.ConfigTransport.TerminalReset(terminalId);
                    });
                    return sent;
                }
                catch (Exception ex)
                {
                    // Errors are logged and the method falls through to return false.
                    ErrorLogClass.OnGetError(ex);
                }
            }
            return false;
        }
        #endregion

        #region CanExecute methods

        /// <summary>
        /// Определяет можно ли выполнить запрос к контроллеру основной конфигурации
        /// </summary>
        private bool CanOnlineCheck()
        {
            // Enabled only when every validation rule in the indexer passes.
            return IsValid;
        }
        /// <summary>
        /// Определяет можно ли выполнить отправку СМС
        /// </summary>
        private bool CanSendSms()
        {
            // Disabled for a null number or one containing Vocabulary.Space; the '+' rule is
            // checked later in SendSms.
            if (PhoneNumber != null && !PhoneNumber.Contains(Vocabulary.Space))
                return true;
            return false;
        }

        #endregion

        #region Properties for Control
        /// <summary>
        /// Replaced wholesale by CurrentSteps rather than edited in place.
        /// </summary>
        private ObservableCollection<StepViewModel> _steps;
        public ObservableCollection<StepViewModel> Steps
        {
            get => _steps;
            set
            {
                _steps = value;
                OnPropertyChanged(nameof(Steps));
            }
        }
        private bool _isVisibleLog;
        /// <summary>
        /// Set true by OnlineCheck and by CurrentSteps when steps arrive; nothing here sets it back
        /// to false.
        /// </summary>
        public bool IsVisibleLog
        {
            get => _isVisibleLog;
            set
            {
                _isVisibleLog = value;
                OnPropertyChanged(Vocabulary.IsVisibleLog);
            }
        }
        #endregion

        #region Properties to bind in GUI
        private string _fullName;
        /// <summary>
        /// Полное имя пользователя
        /// </summary>
        public string FullName
        {
            get => _fullName;
            set
            {
                _fullName = value;
                OnPropertyChanged(Vocabulary.FullName);
                // Fields that take part in validation refresh the check command; the
                // null-conditional covers calls while the command is still unassigned.
                OnlineCheckCommand?.RaiseCanExecuteChanged();
            }
        }

        private string _phoneNumber;
        /// <summary>
        /// Номер телефона
        /// </summary>
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                _phoneNumber = value;
                // A missing leading '+' is added: "79001234567" becomes "+79001234567". A null or
                // empty number is stored unchanged.
                if (_phoneNumber != null && _phoneNumber.Length > 0 && _phoneNumber[0] != '+')
                {
                    _phoneNumber = "+" + _phoneNumber;
                }
                OnPropertyChanged(Vocabulary.PhoneNumber);
                // The phone number only affects the SMS command's can-execute state.
                SendSmsCommand?.RaiseCanExecuteChanged();
            }
        }

        private string _performingСompany;
        /// <summary>
        /// Организация проводившая ТО
        /// </summary>
        public string PerformingСompany
        {
            get => _performingСompany;
            set
            {
                _performingСompany = value;
                OnPropertyChanged(Vocabulary.PerformingСompany);
                OnlineCheckCommand?.RaiseCanExecuteChanged();
            }
        }
        private string _owningСompany;
        /// <summary>
        /// Владелец ТС
        /// </summary>
        public string OwningСompany
        {
            get => _owningСompany;
            set
            {
                _owningСompany = value;
                // Raised under Vocabulary.HostName, the same name the indexer uses for the owner
                // rule, so binding and validation stay in step.
                OnPropertyChanged(Vocabulary.HostName);
                OnlineCheckCommand?.RaiseCanExecuteChanged();
            }
        }
        private string _workNumber;
        /// <summary>
        /// Рабочий номер
        /// </summary>
        public string WorkNumber
        {
            get => _workNumber;
            set
            {
                _workNumber = value;
                OnPropertyChanged(Vocabulary.WorkNumber);
                OnlineCheckCommand?.RaiseCanExecuteChanged();
            }
        }
        private string _gosNumber;
        /// <summary>
        /// ТС государственный номер
        /// </summary>
        public string GosNumber
        {
            get => _gosNumber;
            set
            {
                _gosNumber = value;
                OnPropertyChanged(nameof(GosNumber));
                OnlineCheckCommand?.RaiseCanExecuteChanged();
            }
        }
        private string _simNumber;
        /// <summary>
        /// SIM
        /// </summary>
        public string SimNumber
        {
            get => _simNumber;
            set
            {
                _simNumber = value;
                OnPropertyChanged(Vocabulary.SimNumber);
            }
        }
        private string _brand;
        /// <summary>
        /// Марка
        /// </summary>
        public string Brand
        {
            get => _brand;
            set
            {
                _brand = value;
                OnPropertyChanged(nameof(Brand));
            }
        }
        private string _model;
        /// <summary>
        /// Модель
        /// </summary>
        public string Model
        {
            get => _model;
            set
            {
                _model = value;
                OnPropertyChanged(nameof(Model));
            }
        }
        private string _type;
        /// <summary>
        /// Тип ТС
        /// </summary>
        public string Type
        {
            get => _type;
            set
            {
                _type = value;
                OnPropertyChanged(Vocabulary.TypeTS);
            }
        }
        private string _commentText;
        /// <summary>
        /// Комментарий
        /// </summary>
        public string Comment
        {
            get => _commentText;
            set
            {
                _commentText = value;
                OnPropertyChanged(Vocabulary.Comment);
                OnlineCheckCommand?.RaiseCanExecuteChanged();
            }
        }
        private bool _enableEnergySave;
        /// <summary>
        /// включить энергосбережение
        /// </summary>
        public bool EnableEnergySave
        {
            get => _enableEnergySave;
            set
            {
                _enableEnergySave = value;
                // Raised under the preference name Vocabulary.WakeAccelerometer rather than the
                // property name.
                OnPropertyChanged(Vocabulary.WakeAccelerometer);
            }
        }
        private float _sleepThreshold;
        /// <summary>
        /// Порог срабатывания акселерометра в состояние сна
        /// </summary>
        public float SleepThreshold
        {
            get => _sleepThreshold;
            set
            {
                _sleepThreshold = value;
                OnPropertyChanged(Vocabulary.SleepThreshold);
            }
        }

        /// <summary>
        /// Raises notifications for every bound field, used after Init fills backing fields
        /// directly. Only the check command is refreshed here, not the SMS command.
        /// </summary>
        public void RaiseAllPropertyChanged()
        {
            OnPropertyChanged(Vocabulary.FullName);
            OnPropertyChanged(Vocabulary.PhoneNumber);
            OnPropertyChanged(Vocabulary.PerformingСompany);
            OnPropertyChanged(Vocabulary.HostName);
            OnPropertyChanged(Vocabulary.WorkNumber);
            OnPropertyChanged(nameof(GosNumber));
            OnPropertyChanged(Vocabulary.SimNumber);
            OnPropertyChanged(nameof(Brand));
            OnPropertyChanged(nameof(Model));
            OnPropertyChanged(Vocabulary.TypeTS);
            OnPropertyChanged(Vocabulary.SelectedVehicleTypeIndex);
            OnPropertyChanged(Vocabulary.S1ControlDP);
            OnPropertyChanged(Vocabulary.WakeAccelerometer);
            OnPropertyChanged(Vocabulary.SleepThreshold);
            OnlineCheckCommand?.RaiseCanExecuteChanged();
        }
        #endregion

        #region Methods IDataErrorInfo

        /// <summary>
        /// Текст ошибки
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Метод проверки валидации
        /// </summary>
        /// <returns></returns>
        public bool IsValid
        {
            // An empty column name makes the indexer run every rule, so this is true only when no
            // field has an error.
            get { return string.IsNullOrEmpty(this[string.Empty]); }
        }

        /// <summary>
        /// Индексатор проверки валидации
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                // A named column checks only its own rule; an empty or null name checks all rules
                // in order and returns the first failure: full name, performing company, owner,
                // work number, plate number, comment.
                if (columnName == Vocabulary.FullName || string.IsNullOrEmpty(columnName))
                {
                    if (FullName != null)
                        if (FullName.Length > 100)
                        {
                            // Full name and performing company are required and limited to 100
                            // characters; null or empty gives ErrorEmptyData.
                            return Vocabulary.ErrorFullName;
                        }
                    if (string.IsNullOrEmpty(FullName))
                    {
                        return Vocabulary.ErrorEmptyData;
                    }
                }
                if (columnName == Vocabulary.PerformingСompany || string.IsNullOrEmpty(columnName))
                {
                    if (PerformingСompany != null)
                        if (PerformingСompany.Length > 100)
                        {
                            return Vocabulary.ErrorPerformingСompany;
                        }
                    if (string.IsNullOrEmpty(PerformingСompany))
                    {
                        return Vocabulary.ErrorEmptyData;
                    }
                }
                // Owner and work number are optional, limited to 50 characters when present.
                if (columnName == Vocabulary.HostName || string.IsNullOrEmpty(columnName))
                {
                    if (OwningСompany != null)
                        if (OwningСompany.Length > 50)
                        {
                            return Vocabulary.ErrorOwningСompany;
                        }
                }
                if (columnName == Vocabulary.WorkNumber || string.IsNullOrEmpty(columnName))
                {
                    if (WorkNumber != null)
                        if (WorkNumber.Length > 50)
                        {
                            return Vocabulary.ErrorWorkNumber;
                        }
                }
                // Plate number is optional and at most 9 characters; a 10-character value returns
                // ErrorGosNumber.
                if (columnName == nameof(GosNumber) || string.IsNullOrEmpty(columnName))
                {
                    if (GosNumber != null)
                        if (GosNumber.Length > 9)
                        {
                            return Vocabulary.ErrorGosNumber;
                        }
                }
                if (columnName == Vocabulary.Comment || string.IsNullOrEmpty(columnName))
                {
                    if (Comment != null)
                        if (Comment.Length > 255)
                        {
                            return Vocabulary.ErrorComment;
                        }
                }
                // An empty string means no error, which is what IsValid tests for.
                return string.Empty;
            }
        }
        #endregion
    }
}
