using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Scout.MT600.Configuration;
using ScoutConfig.Common.MVVM;
using ScoutConfig.ConnectClasses;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.Settings;
using ScoutConfig.Main.Properties;
using ScoutConfig.Main.Windows;
using ScoutConfig.Terminal;
using System.Collections.ObjectModel;
using ScoutConfig.StandManagerPanel;
using ScoutConfig.Common.Windows;
using System.Data;
using System.ServiceModel;
using System.Windows;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.Common.ErrorLog;
using ScoutConfig.Transport.ConfigurationService;

namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ViewModel
{
    /// <summary>
    /// View model for the online check. It loads installer details from saved settings and
    /// reference and energy settings from the device. It writes changes back under the device
    /// password, runs the combined Lua check and sends a summary SMS. Validation through
    /// IDataErrorInfo decides whether the check command can run.
    /// </summary>
    public class OnlineCheckViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Константы

        const string VehicleTypeName = "VehicleType";
        const string CompanyNameName = "CompanyName";
        const string RegistrationNumberName = "RegistrationNumber";
        const string VehicleBrandName = "VehicleBrand";
        const string VehicleModelName = "VehicleModel";
        /// <summary>
        /// These names are the device preference type names looked up in the reference and energy
        /// groups. EnableEnergySave and SleepThreshold also serve as the property names in change
        /// notifications, so those properties must keep matching names.
        /// </summary>
        const string EnableEnergySaveName = "EnableEnergySave";
        const string SleepThresholdName = "SleepThreshold";

        #endregion

        #region Приватные свойства

        /// <summary>
        /// The dispatcher of the thread that made this view model (the UI thread), as a
        /// DependencyObject has it; work from other threads reaches the view through it.
        /// </summary>
        private System.Windows.Threading.Dispatcher Dispatcher { get; } = System.Windows.Threading.Dispatcher.CurrentDispatcher;

        Dictionary<string, MainPreference> _referenceInfo;

        Dictionary<string, MainPreference> _energyInfo;

        private ObservableCollection<StepViewModel> _steps;

        private bool _isVisibleLog;

        private string _fullName;

        private string _phoneNumber { get; set; }

        private string _performingСompany;

        private string _owningСompany;

        private string _workNumber;

        private string _gosNumber;

        private string _simNumber;

        private string _brand { get; set; }

        private string _model;

        private string _type { get; set; }

        private string _comment;

        private bool _enableEnergySave;

        private float _sleepThreshold;

        #endregion

        #region Конструктор

        public OnlineCheckViewModel()
        {
            OnlineCheckCommand = new DelegateCommand(RunOnlineCheck, CanAddExecute);
            SendSmsCommand = new DelegateCommand(SendSms, CanSendSms);

            Steps = new ObservableCollection<StepViewModel>();

            AllowableVehicleTypes = new SortedDictionary<int, string>();

            // Step lists produced by the script arrive through this event.
            LuaAdapter.Instance.SetSteps += InstanceSetSteps;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Получение и передача списка актуальных значений типа ТС
        /// </summary>
        public SortedDictionary<int, string> AllowableVehicleTypes { get; set; }

        private int _selectedVehicleTypeIndex { get; set; }
        /// <summary>
        /// Получение и передача индекса типа ТС
        /// </summary>
        public int SelectedVehicleTypeIndex
        {
            get { return _selectedVehicleTypeIndex; }
            set
            {
                _selectedVehicleTypeIndex = value;
                OnPropertyChanged("SelectedVehicleTypeIndex");
            }
        }

        public DelegateCommand OnlineCheckCommand { get; set; }

        public DelegateCommand SendSmsCommand { get; set; }

        private string _terminalId = string.Empty;

        #endregion

        #region Инициализация

        public void Init()
        {
            try
            {
                OnlineCheckSettings onlineCheckSettings = OnlineCheckSettingsSerializer.Read();
                if (onlineCheckSettings != null)
                {
                    _fullName = onlineCheckSettings.FullName;
                    PhoneNumber = onlineCheckSettings.PhoneNumber;
                    _performingСompany = onlineCheckSettings.PerformingСompany;
                    _simNumber = onlineCheckSettings.SimNumber;
                    // The setter already adds a missing '+', e.g. "79211234567" becomes
                    // "+79211234567". This branch also turns an empty or absent number into "+",
                    // so the field starts with the prefix.
                    if (string.IsNullOrEmpty(_phoneNumber))
                    {
                        PhoneNumber = "+";
                    }
                    else if (_phoneNumber[0] != '+')
                    {
                        PhoneNumber = "+" + _phoneNumber;
                    }
                }
                if (LuaAdapter.Instance.DevicesInformation != null)
                {
                    ScoutDevice device =
                        LuaAdapter.Instance.DevicesInformation.FindByNetNumber(8) as ScoutDevice;
                    if (device != null)
                    {
                        // ToDictionary throws when two preferences of a group share a type name.
                        // Like any failure in this method, that ends in the generic exception
                        // below.
                        _referenceInfo = device.MainPreferences.Where(m => m.Type.Group.Name == "ReferenceInfo")
                            .ToDictionary(x => x.Type.Name, y => y);

                        _terminalId = device.SerialId;

                        _energyInfo = device.MainPreferences.Where(m => m.Type.Group.Name == "EnergySaveSettings")
                            .ToDictionary(x => x.Type.Name, y => y);
                    }
                    if (_referenceInfo != null)
                    {
                        string strCompanyName = _referenceInfo.GetDictionaryValue(CompanyNameName);
                        if (strCompanyName != null)
                        {
                            _owningСompany = strCompanyName;
                        }
                        string strRegistrationNumber = _referenceInfo.GetDictionaryValue(RegistrationNumberName);
                        if (strRegistrationNumber != null)
                        {
                            _gosNumber = strRegistrationNumber;
                        }
                        string strVehicleBrand = _referenceInfo.GetDictionaryValue(VehicleBrandName);
                        if (strVehicleBrand != null)
                        {
                            _brand = strVehicleBrand;
                        }
                        string strVehicleModel = _referenceInfo.GetDictionaryValue(VehicleModelName);
                        if (strVehicleModel != null)
                        {
                            _model = strVehicleModel;
                        }

                        if (_referenceInfo.ContainsKey(VehicleTypeName))
                        {
                            SortedDictionary<int, string> allowableVehicleTypes =
                                new SortedDictionary<int, string>();

                            // Values that do not parse as integers are skipped, and a repeated key
                            // keeps the last caption. The sorted dictionary lists types by
                            // ascending key.
                            foreach (ParameterValueAndCode item in
                                ((ParameterType)_referenceInfo[VehicleTypeName].Type).AllowableValues)
                            {
                                int newItemKey;
                                if (int.TryParse(item.Value.ToString(), out newItemKey))
                                {
                                    allowableVehicleTypes[newItemKey] = item.Caption;
                                }
                            }

                            AllowableVehicleTypes = allowableVehicleTypes;

                            int outIntType;

                            // The selection holds the parsed type value, a key of
                            // AllowableVehicleTypes, not a position in the list. It is set on the
                            // field, so only RaiseAllPropertyChanged below announces it.
                            if (Int32.TryParse(_referenceInfo[VehicleTypeName].Value.ToString(),
                                out outIntType))
                            {
                                _selectedVehicleTypeIndex = outIntType;
                            }
                        }
                    }
                    if (_energyInfo != null)
                    {
                        if (_energyInfo.ContainsKey(EnableEnergySaveName))
                        {
                            // Unboxing casts: the stored values must be exactly bool and float, or
                            // the whole load fails.
                            EnableEnergySave = (bool)_energyInfo[EnableEnergySaveName].Value;
                        }

                        if (_energyInfo.ContainsKey(SleepThresholdName))
                        {
                            SleepThreshold = (float)_energyInfo[SleepThresholdName].Value;
                        }
                    }
                    // The fields above were set directly, bypassing the setters, so their
                    // notifications and the command refresh happen here in one pass. This runs
                    // only when device information is present.
                    RaiseAllPropertyChanged();
                }
            }
            catch (Exception)
            {
                // The original exception is not kept; callers get only this message.
                throw new Exception("Ошибка при получении справочной информации");
            }
        }

        #endregion

        #region Приватные методы

        /// <summary>
        /// The collection is replaced rather than refilled, so bindings see a single Steps change.
        /// The log is shown when steps arrive but never hidden here.
        /// </summary>
        private void InstanceSetSteps(IEnumerable<StepViewModel> steps)
        {
            Steps = new ObservableCollection<StepViewModel>();
            foreach (StepViewModel item in steps)
            {
                Steps.Add(item);
            }

            if (_steps.Count > 0)
            {
                IsVisibleLog = true;
            }
        }

        private bool IsChanged { get; set; }

        private void RunOnlineCheck()
        {
            IsVisibleLog = true;
            if (_referenceInfo != null)
            {
                if (_referenceInfo.ContainsKey(CompanyNameName) &&
                    _referenceInfo[CompanyNameName].Value.ToString() != OwningСompany)
                {
                    _referenceInfo[CompanyNameName].Value = OwningСompany;
                    IsChanged = true;
                }
                if (_referenceInfo.ContainsKey(RegistrationNumberName) &&
                    _referenceInfo[RegistrationNumberName].Value.ToString() != GosNumber)
                {
                    _referenceInfo[RegistrationNumberName].Value = GosNumber;
                    IsChanged = true;
                }
                if (_referenceInfo.ContainsKey(VehicleBrandName) &&
                    _referenceInfo[VehicleBrandName].Value.ToString() != Brand)
                {
                    _referenceInfo[VehicleBrandName].Value = Brand;
                    IsChanged = true;
                }
                if (_referenceInfo.ContainsKey(VehicleModelName) &&
                    _referenceInfo[VehicleModelName].Value.ToString() != Model)
                {
                    _referenceInfo[VehicleModelName].Value = Model;
                    IsChanged = true;
                }
                int intVehicleType;
                if (_referenceInfo.ContainsKey(VehicleTypeName) &&
                    Int32.TryParse(_referenceInfo[VehicleTypeName].Value.ToString(),
                    out intVehicleType))
                {
                    // Compared only when the stored type parses as an integer; otherwise the
                    // selection is never written back. When written, it is stored as an int rather
                    // than as text.
                    if (intVehicleType != SelectedVehicleTypeIndex)
                    {
                        _referenceInfo[VehicleTypeName].Value = SelectedVehicleTypeIndex;
                        IsChanged = true;
                    }
                }
                if (_energyInfo != null)
                {
                    // The casts unbox the stored values, so these must hold exactly bool and
                    // float.
                    if (_energyInfo.ContainsKey(EnableEnergySaveName)
                        && (bool)_energyInfo[EnableEnergySaveName].Value != EnableEnergySave)
                    {
                        _energyInfo[EnableEnergySaveName].Value = EnableEnergySave;
                        IsChanged = true;
                    }
                    // float.Epsilon is the smallest positive float, so almost any difference
                    // counts as a change: 30.0 against 30.01 triggers a write.
                    if (_energyInfo.ContainsKey(SleepThresholdName)
                        && Math.Abs((float)_energyInfo[SleepThresholdName].Value - SleepThreshold) > float.Epsilon)
                    {
                        _energyInfo[SleepThresholdName].Value = SleepThreshold;
                        IsChanged = true;
                    }
                }
                // The device is written only when at least one value above differs from what was
                // read.
                if (IsChanged)
                {
                    // The flag stays set while the write is cancelled or fails, so the next run
                    // writes the edits again.
                    if (SaveReferenceInfoToDevice())
                        IsChanged = false;
                }
            }
            // The installer's details are saved on every run, whether or not device settings were
            // loaded.
            OnlineCheckSettingsSerializer.Write(new OnlineCheckSettings
            {
                FullName = FullName,
                PhoneNumber = PhoneNumber,
                PerformingСompany = PerformingСompany,
                SimNumber = SimNumber,
                WorkNumber = WorkNumber,
                TerminalId = _terminalId,
                Comment = Comment
            });

            try
            {
                StringBuilder builderScript = new StringBuilder();
                // Every resource drops its first three bytes before decoding, which fits files
                // that begin with the three-byte UTF-8 byte order mark. A resource saved without
                // that mark would lose its first three characters of script. The chunks are joined
                // in this order and run as one script.
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.devices.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.AccelStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.AlarmStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.BeeperStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.CountStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.CrashSensorStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.DimmerBeamStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.DiscreteStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.DriveStyleStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.EngineSpeedStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.FinallyStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.FirmWareStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.FuelLevelStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.FuelRateStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.IdDataStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.IgnitionStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.MechanismPositionStateStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.NavigationMileageStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.SatellitesStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.SeatBeltStateStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.ServerConnectionStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.ServerPortStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.TahoStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.TemperatureStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.TotalFuelRateStep.ToList().Skip(3).ToArray()));
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.TotalRunStep.ToList().Skip(3).ToArray()));
                // The main script goes last, so everything the earlier chunks define already
                // exists when its top-level code runs. Each occurrence of "dofile" or "Path"
                // becomes "--", which starts a Lua line comment, so the rest of that line is
                // skipped. The step chunks are already in the text, so nothing has to be loaded
                // from files. Any other line holding either word is also cut from that point, so
                // keep these words out of lines that must run.
                builderScript.Append(Encoding.UTF8.GetString(
                    Resources.onlineCheck.ToList().Skip(3).ToArray())
                    .Replace("dofile", "--")
                    .Replace("Path", "--"));
                LuaAdapter.Instance.ScriptText = builderScript.ToString();
                LuaAdapter.Instance.Dispatcher = Dispatcher;
                LuaAdapter.Instance.Start();
            }
            finally
            {
                // Stop runs even when decoding a resource or Start throws; the exception still
                // reaches the caller.
                LuaAdapter.Instance.Stop();
            }
        }

        private void SendSms()
        {
            // Entered details are saved before any check, so they persist even when sending stops
            // early.
            OnlineCheckSettingsSerializer.Write(new OnlineCheckSettings
            {
                FullName = FullName,
                PhoneNumber = PhoneNumber,
                PerformingСompany = PerformingСompany,
                SimNumber = SimNumber,
                WorkNumber = WorkNumber,
                TerminalId = _terminalId,
                Comment = Comment
            });
            if (PhoneNumber[0] != '+')
            {
                MessageBox.Show("Телефонный номер должен начинаться с +. Например +7(921)123-45-56");
                return;
            }
            ScoutDevice device = LuaAdapter.Instance.GetCurrentDevice() as ScoutDevice;
            if (device == null)
            {
                MessageBox.Show("Не удалось получить настройки текущего устройства");
                return;
            }
            // The message goes out through the first wire using the ModemGsm protocol, via the
            // first telemetry sensor on that wire. Telemetria is a data type of another version of
            // the protocol; here it is the first SMS sensor.
            WireValues modemWire = device.Wires
                .Where(w => w.Protocol == Protocols.ModemGsm)
                .FirstOrDefault();
            if (modemWire == null)
            {
                MessageBox.Show("Отсутствует внутрненний порт ModemGsm");
                return;
            }
#if OTHER_VERSION
            Sensor modemSensor = modemWire.Sensors
                .Where(s => s.DataType == Scout.Common.Enums.DataType.Telemetria)
                .FirstOrDefault();
#else
            Sensor modemSensor = modemWire.Sensors
                .Where(s => s.DataType == Scout.Common.Enums.DataType.Sms)
                .FirstOrDefault();
#endif
            if (modemSensor == null)
            {
                MessageBox.Show("Не найден датчик sms");
                return;
            }
            try
            {
                // The text is serial, registration number, owning company and at most the first 10
                // characters of the comment, e.g. "Installed under dash" gives "Installed ". A
                // missing comment leaves the last part empty.
                string smsText = string.Format("{0}, {1}, {2}, {3}",
                    device.Identificator.SerialId,
                    GosNumber,
                    OwningСompany,
                    Comment != null ? new string(Comment.Take(10).ToArray()) : string.Empty);
                // Brackets and dashes are removed before sending: "+7(921)123-45-56" is sent as
                // "+79211234556". Spaces are kept.
                string phoneNumber = PhoneNumber.Replace("(", "").Replace(")", "").Replace("-", "");
                LuaAdapter.Instance.LuaSendSms(
                    modemWire.NetNumber,
                    device.NetNumber,
                    modemSensor.Number,
                    phoneNumber,
                    smsText);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Не удалось отправить sms. Ошибка: " + ex.ToString());
            }
        }

        private bool SaveReferenceInfoToDevice()
        {
            ScoutDevice device = LuaAdapter.Instance.GetCurrentDevice() as ScoutDevice;
            ToInputBoxWindow toInputBoxWindow = new ToInputBoxWindow();
            // The dialog gets this list as its text, and the first entry is read back as the
            // password. The second input is collapsed, so only one value is asked for.
            List<string> Fields = new List<string> { string.Empty, string.Empty };
            toInputBoxWindow.Title =
                    Resources.MainWindow_OnbtnWriteMainPreferencesTitle + " " +
                    device;
            toInputBoxWindow.Text = Fields;
            toInputBoxWindow.txtText1.MaxLength = 16;
            toInputBoxWindow.txtBlock1.Text =
                Resources.MainWindow_EnterDevicePassword;

            toInputBoxWindow.txtText2.Visibility = Visibility.Collapsed;
            toInputBoxWindow.txtBlock2.Visibility = Visibility.Collapsed;

            bool? dialogResult = toInputBoxWindow.ShowDialog();

            // Cancelling or closing the dialog writes nothing.
            if (dialogResult.HasValue && dialogResult.Value == true)
            {
                // The dialog caps the input at 16 characters and the hash is built over exactly
                // 16, so shorter passwords are padded with NUL characters: "1234" becomes "1234"
                // followed by twelve of them.
                string inputPassword =
                    Fields[0].PadRight(16, '\x0000');
                try
                {
                    byte[] devicetable = device.GetConfigTable();
                    uint intId;
                    // A serial that does not parse as an unsigned 32-bit number is hashed with
                    // identifier 0.
                    if (!UInt32.TryParse(device.Identificator.SerialId, out intId))
                    {
                        intId = 0u;
                    }
                    // The message is the password hash followed by the whole configuration table,
                    // in that order.
                    List<byte> bufferSend =
                        Scout.MT600.CryptoHelper
                        .CreateDevicePasswordHash(inputPassword, intId).ToList();
                    bufferSend.AddRange(devicetable);

                    var terminalId = device.Identificator;

                    ConfigurationTasksSignature tasksSignature;
                    bool sent = MainWindow.Instance.ConfigTransport.SendMainConfig(
                        terminalId,
                        bufferSend.ToArray(),
                        out tasksSignature);

                    // The terminal reset waits until the configuration task named by the signature
                    // has finished, so the device restarts only after the new table is sent.
                    ConfigurationClientService.Instance.EnqueueOnTaskFinished(
                        tasksSignature,
                        delegate
                        {
                            MainWindow.Instance.ConfigTransport.TerminalReset(terminalId);
                        }
                    );
                    return sent;
                }
                catch (Exception ex)
                {
                    // Failures are logged and not rethrown, so the check run goes on after a
                    // failed write.
                    ErrorLogClass.OnGetError(ex);
                }
            }
            return false;
        }

        private bool CanAddExecute()
        {
            return IsValid;
        }

        private bool CanSendSms()
        {
            // Exactly 12 characters are required, as in "+79211234567". A number written with
            // brackets or dashes is longer and keeps the command disabled.
            if (PhoneNumber != null && PhoneNumber.Length == 12)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Реализация INotifyPropertyChanged

        public ObservableCollection<StepViewModel> Steps
        {
            get { return _steps; }
            set
            {
                _steps = value;
                OnPropertyChanged("Steps");
            }
        }

        public bool IsVisibleLog
        {
            get { return _isVisibleLog; }
            set
            {
                _isVisibleLog = value;
                OnPropertyChanged("IsVisibleLog");
            }
        }

        public string FullName
        {
            get { return _fullName; }
            set
            {
                _fullName = value;
                OnPropertyChanged("FullName");
                // Setters of validated fields refresh the check command, because its availability
                // follows IsValid.
                if (OnlineCheckCommand != null)
                {
                    OnlineCheckCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                // A missing leading '+' is added; null and empty values are stored as they are.
                if (!string.IsNullOrEmpty(value) && value[0] != '+')
                {
                    _phoneNumber = "+" + value;
                }
                else
                {
                    _phoneNumber = value;
                }
                OnPropertyChanged("PhoneNumber");
                if (SendSmsCommand != null)
                {
                    SendSmsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string PerformingСompany
        {
            get { return _performingСompany; }
            set
            {
                _performingСompany = value;
                OnPropertyChanged("PerformingСompany");
                if (OnlineCheckCommand != null)
                {
                    OnlineCheckCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string OwningСompany
        {
            get { return _owningСompany; }
            set
            {
                _owningСompany = value;
                OnPropertyChanged("OwningСompany");
                if (OnlineCheckCommand != null)
                {
                    OnlineCheckCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string WorkNumber
        {
            get { return _workNumber; }
            set
            {
                _workNumber = value;
                OnPropertyChanged("WorkNumber");
                if (OnlineCheckCommand != null)
                {
                    OnlineCheckCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string GosNumber
        {
            get { return _gosNumber; }
            set
            {
                // Stored upper-cased, with spaces trimmed from both ends: " a123bc78 " becomes
                // "A123BC78".
                _gosNumber = value.ToUpper().Trim(' ');
                OnPropertyChanged("GosNumber");
                if (OnlineCheckCommand != null)
                {
                    OnlineCheckCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string SimNumber
        {
            get { return _simNumber; }
            set
            {
                _simNumber = value;
                OnPropertyChanged("SimNumber");
            }
        }

        public string Brand
        {
            get { return _brand; }
            set
            {
                _brand = value;
                OnPropertyChanged("Brand");
            }
        }

        public string Model
        {
            get { return _model; }
            set
            {
                _model = value;
                OnPropertyChanged("Model");
            }
        }

        public string Type
        {
            get { return _type; }
            set
            {
                _type = value;
                OnPropertyChanged("Type");
            }
        }

        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                OnPropertyChanged("Comment");
                if (OnlineCheckCommand != null)
                {
                    OnlineCheckCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool EnableEnergySave
        {
            get { return _enableEnergySave; }
            set
            {
                _enableEnergySave = value;
                OnPropertyChanged(EnableEnergySaveName);
            }
        }

        public float SleepThreshold
        {
            get { return _sleepThreshold; }
            set
            {
                _sleepThreshold = value;
                OnPropertyChanged(SleepThresholdName);
            }
        }

        public void RaiseAllPropertyChanged()
        {
            OnPropertyChanged("FullName");
            OnPropertyChanged("PhoneNumber");
            OnPropertyChanged("PerformingСompany");
            OnPropertyChanged("OwningСompany");
            OnPropertyChanged("WorkNumber");
            OnPropertyChanged("GosNumber");
            OnPropertyChanged("SimNumber");

            OnPropertyChanged("Brand");
            OnPropertyChanged("Model");
            OnPropertyChanged("Type");
            OnPropertyChanged("SelectedVehicleTypeIndex");
            OnPropertyChanged("AllowableVehicleTypes");

            OnPropertyChanged(EnableEnergySaveName);
            OnPropertyChanged(SleepThresholdName);
            if (OnlineCheckCommand != null)
            {
                OnlineCheckCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region Реализация IDataErrorInfo

        public string Error { get; set; }

        public bool IsValid
        {
            get
            {
                // An empty column name runs every check, and the first failing message decides.
                return string.IsNullOrEmpty(this[string.Empty]);
            }
        }

        public string this[string columnName]
        {
            get
            {
                // Limits are inclusive: a full name of exactly 100 characters passes and 101
                // fails. Only the full name and the performing company are required; the other
                // fields may be empty.
                if (string.Equals(columnName, "FullName") || string.IsNullOrEmpty(columnName))
                {
                    if (!string.IsNullOrEmpty(FullName) && FullName.Length > 100)
                    {
                        return "ФИО должно быть меньше 100 символов";
                    }
                    if (string.IsNullOrEmpty(FullName))
                    {
                        return "ФИО не должно быть пустым";
                    }
                }
                if (string.Equals(columnName, "PerformingСompany") || string.IsNullOrEmpty(columnName))
                {
                    if (!string.IsNullOrEmpty(PerformingСompany) && PerformingСompany.Length > 100)
                    {
                        return "Компания-исполнитель работ должно быть меньше 100 символов";
                    }
                    if (string.IsNullOrEmpty(PerformingСompany))
                    {
                        return "Компания-исполнитель не должно быть пустым";
                    }
                }
                if (string.Equals(columnName, "OwningСompany") || string.IsNullOrEmpty(columnName))
                {
                    if (!string.IsNullOrEmpty(OwningСompany) && OwningСompany.Length > 50)
                    {
                        return "Компания-владелец ТС должно быть меньше 50 символов";
                    }
                }
                if (string.Equals(columnName, "WorkNumber") || string.IsNullOrEmpty(columnName))
                {
                    if (!string.IsNullOrEmpty(WorkNumber) && WorkNumber.Length > 50)
                    {
                        return "№ заявки/работы должно быть меньше 50 символов";
                    }
                }
                if (string.Equals(columnName, "GosNumber") || string.IsNullOrEmpty(columnName))
                {
                    // Checked after the setter has trimmed and upper-cased the value; nine
                    // characters pass and ten fail.
                    if (!string.IsNullOrEmpty(GosNumber) && GosNumber.Length > 9)
                    {
                        return "Гос. номер ТС должно быть меньше 9 символов";
                    }
                }
                if (string.Equals(columnName, "Comment") || string.IsNullOrEmpty(columnName))
                {
                    if (!string.IsNullOrEmpty(Comment) && Comment.Length > 255)
                    {
                        return "Общий комментарий по работе должно быть меньше 255 символов";
                    }
                }
                return string.Empty;
            }
        }

        #endregion
    }
}
