/*
 * View model for the PetrolX settings screen. It exposes the model's calibration values and three
 * child settings view models for binding, and runs device operations as commands: writing
 * settings, updating firmware, setting the empty or full point, and opening calibration. Long
 * operations run on a background task and set IsOnTask, which makes every command's CanExecute
 * false. They report through the status panel while StartTaskWithProcess moves a time-based
 * progress bar. A CRC16 of the device's wire settings data is taken at construction and after each
 * successful write, and HasChanges compares the current data against it.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using ScoutConfig.Common.MVVM;
using ScoutConfig.PetrolX.Model;
using ScoutConfig.Transport.Transport;
using Microsoft.Win32;
using System.IO;
using ScoutConfig.Common;
using System.Threading.Tasks;
using Scout.MT600.Crc;
using Scout.MT600.Packs;

namespace ScoutConfig.PetrolX.Views
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class SettingsViewModel : ViewModelBase
    {
        private readonly PetrolXModel _model;
        private readonly FuelViewModel _fuelViewModel;
        private readonly IPetrolXSettingsService _petrolXSettingsService;
        private readonly IStatusPanel _statusPanel;
        private readonly IUpdateDevice _deviceController;
        private FrqSettingsViewModel _frqSettings;
        private PrivaDorViewModel _privaDorSettings;
        private OmnicommViewModel _omnicommViewModel;
        /// <summary>
        /// CRC16 of the wire settings data as of construction or the last successful write. It is
        /// the baseline for HasChanges.
        /// </summary>
        private ushort _settingsCrc;
        private bool _isOnTask;
        /// <summary>
        /// PrivaDor network number captured at construction. After a successful write, the current
        /// number is compared against it to decide whether to invoke the device controller's
        /// UpdateCommand.
        /// </summary>
        private byte _netNumber;

        /// <summary>
        /// Ошибки при записи настроек
        /// </summary>
        public ErrorViewModel ErrorViewModel { get; private set; }

        /// <summary>
        /// Идентификатор прибора
        /// </summary>
        public string DeviceIdCaption
        {
            get { return _model.DeviceId; }
        }

        /// <summary>
        /// Версия прошивки
        /// </summary>
        public string Firmware
        {
            get { return _model.DeviceVersion.ToString(); }
        }

        /// <summary>
        /// Пустое значение
        /// </summary>
        public long EmptyValue
        {
            get { return _model.EmptyValue; }
            set
            {
                _model.EmptyValue = value;
                OnPropertyChanged("EmptyValue");
            }
        }

        /// <summary>
        /// Полное значение
        /// </summary>
        public long FullValue
        {
            get { return _model.FullValue; }
            set
            {
                _model.FullValue = value;
                OnPropertyChanged("FullValue");
            }
        }

        /// <summary>
        /// Температура после калибровки
        /// </summary>
        public int FullTemperature
        {
            get { return _model.FullTemperatureValue; }
            set
            {
                _model.FullTemperatureValue = value;
                OnPropertyChanged("FullTemperature");
            }
        }

        /// <summary>
        /// Коэффициент фильтрации
        /// </summary>
        public float FiltrationValue
        {
            get { return _model.FiltrationValue; }
            set
            {
                _model.FiltrationValue = value;
                OnPropertyChanged("FiltrationValue");
            }
        }

        /// <summary>
        /// Настройки внешнего датчика
        /// </summary>
        public FrqSettingsViewModel FrqSettings
        {
            get { return _frqSettings; }
            set
            {
                _frqSettings = value;
                OnPropertyChanged("FrqSettings");
            }
        }

        /// <summary>
        /// Настройки вывода данных
        /// </summary>
        public PrivaDorViewModel PrivaDorSettings
        {
            get { return _privaDorSettings; }
            set
            {
                _privaDorSettings = value;
                OnPropertyChanged("PrivaDorSettings");
            }
        }

        /// <summary>
        /// Настройки омникомм
        /// </summary>
        public OmnicommViewModel OmnicommSettings
        {
            get { return _omnicommViewModel; }
            set
            {
                _omnicommViewModel = value;
                OnPropertyChanged("OmnicommSettings");
            }
        }

        /// <summary>
        /// Имеются ли не записанные параметры
        /// </summary>
        public bool HasChanges
        {
            // Recomputes the CRC over the current wire data on every read. Any edit not yet
            // written therefore yields true, unless it happens to produce the same 16-bit CRC.
            get { return _settingsCrc != Crc16.Calculate(_model.GetDevice().GetWireSettingsData()); }
        }

        /// <summary>
        /// Идет какая-либо операция с прибором
        /// </summary>
        public bool IsOnTask
        {
            get { return _isOnTask; }
            set
            {
                // All six command predicates read !IsOnTask, so each one is told to re-query
                // CanExecute whenever the flag changes.
                _isOnTask = value;
                NewCalibrationCommand.RaiseCanExecuteChanged();
                EditCalibrationCommand.RaiseCanExecuteChanged();
                SetEmptyCommand.RaiseCanExecuteChanged();
                SetFullCommand.RaiseCanExecuteChanged();
                WriteSettingsCommand.RaiseCanExecuteChanged();
                UpdateFirmwareCommand.RaiseCanExecuteChanged();

                OnPropertyChanged("IsOnTask");
            }
        }

        public DelegateCommand NewCalibrationCommand { get; private set; }

        public DelegateCommand EditCalibrationCommand { get; private set; }

        public DelegateCommand SetEmptyCommand { get; private set; }

        public DelegateCommand SetFullCommand { get; private set; }

        public DelegateCommand WriteSettingsCommand { get; private set; }

        public DelegateCommand UpdateFirmwareCommand { get; private set; }

        [SuppressMessage("Microsoft.Design", "CA1062:Проверка аргументов открытых методов")]
        public SettingsViewModel(PetrolXModel model, FuelViewModel fuelViewModel,
            IPetrolXSettingsService petrolXSettingsService, IStatusPanel statusPanel, IUpdateDevice deviceController)
        {
            if (model != null)
            {
                // Stores the network number as loaded, for comparison after a settings write.
                _netNumber = model.PrivaDorSettings.NetNumber;
            }
            _model = model;
            _fuelViewModel = fuelViewModel;
            _petrolXSettingsService = petrolXSettingsService;
            _statusPanel = statusPanel;
            _deviceController = deviceController;
            // Child view models are built over the model's own child settings objects.
            FrqSettings = new FrqSettingsViewModel(_model.FrqSettings);
            PrivaDorSettings = new PrivaDorViewModel(_model.PrivaDorSettings);
            OmnicommSettings = new OmnicommViewModel(_model.OmnicommSettings);
            NewCalibrationCommand = new DelegateCommand(NewCalibrationExecute, () => !IsOnTask);
            EditCalibrationCommand = new DelegateCommand(EditCalibrationExecute, () => !IsOnTask);
            SetEmptyCommand = new DelegateCommand(SetEmptyExecute, () => !IsOnTask);
            SetFullCommand = new DelegateCommand(SetFullExecute, () => !IsOnTask);
            UpdateFirmwareCommand = new DelegateCommand(UpdateFirmwareExecute, () => !IsOnTask);
            WriteSettingsCommand = new DelegateCommand(WriteSettingsExecute, () => !IsOnTask);
            // Must run after the three child view models exist, because it reads their empty and
            // full values.
            FillFuelLimitsFromSettings();
            // Takes the baseline CRC, so HasChanges starts false for unchanged data.
            SetSettingsCrc();
            ErrorViewModel = new ErrorViewModel();
        }

        /// <summary>
        /// Подсчитать контрольную сумму настроек
        /// </summary>
        private void SetSettingsCrc()
        {
            _settingsCrc = Crc16.Calculate(_model.GetDevice().GetWireSettingsData());
        }

        /// <summary>
        /// Метод обработки команды обновления прошивки
        /// </summary>
        private void UpdateFirmwareExecute()
        {
            // Without a settings service the command does nothing and no dialog is shown.
            if (_petrolXSettingsService == null) return;
            // Only *.fws files are offered, and FileName = null clears any preset name.
            var fileDialog = new OpenFileDialog { Filter = "Firmwire file, *.fws|*.fws", FileName = null };
            bool? result = fileDialog.ShowDialog();
            // A null dialog result counts as Cancel. A file that no longer exists also aborts the
            // update.
            if (!(result ?? false) || !File.Exists(fileDialog.FileName)) return;
            // Runs on a pool thread so the UI stays responsive. The chosen file name is captured
            // by the closure.
            Task.Factory.StartNew(() =>
            {
                IsOnTask = true;
                try
                {
                    _statusPanel.SetStatusText("Обновление прошивки", null);
                    var firmware = File.ReadAllBytes(fileDialog.FileName);
                    // The payload is two bytes longer than the file: bytes 0–1 hold the register
                    // address and the firmware starts at index 2. For example, a 1000-byte file
                    // gives a 1002-byte array with the firmware at indices 2..1001.
                    var fileBytes = new byte[firmware.Length + 2];
                    Array.Copy(firmware, 0, fileBytes, 2, firmware.Length);
                    //для петрола регистр WireType равен 0x100
                    var address = ExtensionsClass.ToByteArray((ushort)0x100);
                    fileBytes[0] = address[0];
                    fileBytes[1] = address[1];
                    // Allows 120 s. The same span is passed to UpdateFirmware and sets the
                    // progress bar's time scale, and the service also reports its own progress
                    // through the callback.
                    if (StartTaskWithProcess(TimeSpan.FromSeconds(120),
                                                            time =>
                                                            _petrolXSettingsService.UpdateFirmware(fileBytes, time,
                                                                                                   processState => _statusPanel
                                                                                                                   .
                                                                                                                   SetProgresBarValue
                                                                                                                   (
                                                                                                                       processState))))
                    {
                        _statusPanel.SetStatusText("Прошивка успешно обновлена", null);
                        _statusPanel.SetProgresBarValue(null);
                        // IsOnTask stays true during this 5 s pause, so all commands remain
                        // disabled.
                        Thread.Sleep(TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        _statusPanel.SetStatusText("Не удалось обновить прошивку", null);
                        _statusPanel.SetProgresBarValue(null);
                    }
                    // Runs after both success and failure. It invokes the device controller's
                    // UpdateCommand with the current PrivaDor network number, if the command can
                    // execute.
                    if (_deviceController.UpdateCommand.CanExecute(_model.PrivaDorSettings.NetNumber))
                        _deviceController.UpdateCommand.Execute(_model.PrivaDorSettings.NetNumber);
                }
                finally
                {
                    // The finally block re-enables the commands even if reading the file or the
                    // service call throws.
                    IsOnTask = false;
                }
            });
        }

        /// <summary>
        /// Метод обработки команды записи настроек
        /// </summary>
        private void WriteSettingsExecute()
        {
            // A full value below the empty value needs confirmation, while equal values pass
            // without a prompt. For example, Empty 500 and Full 300 trigger the prompt, and
            // answering No cancels the write.
            if (FullValue < EmptyValue &&
                MessageBox.Show("Установить значение полного бака меньше чем значение пустого?", "Запись настроек",
                                MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;
            Task.Factory.StartNew(() =>
            {
                IsOnTask = true;
                try
                {
                    _statusPanel.SetStatusText("Идет запись настроек", null);
                    // Five-second budget for the write. It also sets the progress bar's time
                    // scale.
                    var timeSpan = TimeSpan.FromSeconds(5);
                    if (StartTaskWithProcess(timeSpan, time => _petrolXSettingsService.WriteSettings(_model.GetDevice(), time)))
                    {
                        // The device update runs only when the PrivaDor network number differs
                        // from the one captured at construction, for example 1 changed to 5.
                        if (_netNumber != _model.PrivaDorSettings.NetNumber && _deviceController.UpdateCommand.CanExecute(_model.PrivaDorSettings.NetNumber))
                            _deviceController.UpdateCommand.Execute(_model.PrivaDorSettings.NetNumber);
                        // Limits and the CRC baseline are refreshed only after a successful write.
                        // A failed write leaves HasChanges true when settings were edited.
                        FillFuelLimitsFromSettings();
                        SetSettingsCrc();
                        _statusPanel.SetStatusText("Настройки успешно записаны", null);
                        _statusPanel.SetProgresBarValue(null);
                    }
                    else
                    {
                        _statusPanel.SetStatusText("Не удалось записать настройки", null);
                        _statusPanel.SetProgresBarValue(null);
                    }
                }
                finally
                {
                    IsOnTask = false;
                }
            });
        }

        /// <summary>
        /// Copies each child's empty and full values into the fuel view model's min and max limits.
        /// It reads the child view models, so they must already be assigned.
        /// </summary>
        public void FillFuelLimitsFromSettings()
        {
            _fuelViewModel.PrivaDorMinValue = _privaDorSettings.EmptyValue;
            _fuelViewModel.FrqMinValue = _frqSettings.EmptyValue;
            _fuelViewModel.LlsMinValue = _omnicommViewModel.EmptyValue;
            _fuelViewModel.PrivaDorMaxValue = _privaDorSettings.FullValue;
            _fuelViewModel.FrqMaxValue = _frqSettings.FullValue;
            _fuelViewModel.LlsMaxValue = _omnicommViewModel.FullValue;
        }


        /// <summary>
        /// Runs action synchronously on the calling thread while a companion task advances the
        /// progress bar from elapsed time. The action receives waitingTime, and its bool result is
        /// returned. The progress loop is cancelled once the action returns.
        /// </summary>
        private bool StartTaskWithProcess(TimeSpan waitingTime, Func<TimeSpan, bool> action)
        {
            var cancelTokenSource = new CancellationTokenSource();
            var token = cancelTokenSource.Token;
            Task.Factory.StartNew(() =>
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                while (!token.IsCancellationRequested)
                {
                    // Fraction of waitingTime elapsed: with 5 s, it is 0.5 after 2.5 s. When it
                    // reaches 1 the stopwatch restarts, so the bar wraps back to 0 instead of
                    // staying full while the action runs on.
                    double percentage = stopwatch.ElapsedMilliseconds / (waitingTime.TotalMilliseconds);
                    if (percentage < 1)
                        _statusPanel.SetProgresBarValue(percentage);
                    else
                    {
                        stopwatch.Reset();
                        stopwatch.Start();
                    }
                    // Updates about ten times a second. Cancellation is noticed within roughly 100
                    // ms.
                    Thread.Sleep(100);
                }
                stopwatch.Stop();
            }, token);
            var result = action(waitingTime);
            // The loop checks the token only at the top of each pass, so one more progress update
            // can still follow this call.
            cancelTokenSource.Cancel();
            return result;
        }

        /// <summary>
        /// Метод обработки команды перезаписи значения полного бака
        /// </summary>
        private void SetFullExecute()
        {
            // An unstable reading needs confirmation, while a stable reading is taken without
            // asking.
            if (!_fuelViewModel.IsStable &&
                MessageBox.Show("Значение не стабилизировано, запомнить значение полного бака?",
                                "Установка значения полного бака", MessageBoxButton.YesNo,
                                MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            // Records the current source value and temperature as the full-tank point. The setters
            // validate and raise PropertyChanged.
            FullValue = _fuelViewModel.SourceValue;
            FullTemperature = _fuelViewModel.Temperature;
            // The calibrate request starts on its own task and is not awaited, so it can overlap
            // the settings write started next.
            Task.Factory.StartNew(
                () => _petrolXSettingsService.CalibrateParameter(_model.GetDevice(), (byte) CalibrateParameterPack.CalibrationParameterType.FullFuelLever));
            // The write can still be cancelled by the full-below-empty prompt. By then the
            // calibrate task has started and FullValue has already changed in the model.
            WriteSettingsExecute();
        }

        /// <summary>
        /// Метод обработки команды перезаписи значения пустого бака
        /// </summary>
        private void SetEmptyExecute()
        {
            if (!_fuelViewModel.IsStable &&
                MessageBox.Show("Значение не стабилизировано, запомнить значение пустого бака?",
                                "Установка значения пустого бака", MessageBoxButton.YesNo,
                                MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            // Unlike the full point, no temperature is recorded for the empty point.
            EmptyValue = _fuelViewModel.SourceValue;
            Task.Factory.StartNew(
                () => _petrolXSettingsService.CalibrateParameter(_model.GetDevice(), (byte) CalibrateParameterPack.CalibrationParameterType.EmptyFuelLever));
            WriteSettingsExecute();
        }

        /// <summary>
        /// Метод обработки команды новой калибровки
        /// </summary>
        private void NewCalibrationExecute()
        {
            // Opens calibration as a modal window and blocks until it closes. The window receives
            // the shared fuel view model and the device id.
            new CalibrationWindow {ViewModel = new CalibrationViewModel(_fuelViewModel, _model.DeviceId)}.ShowDialog();
        }

        /// <summary>
        /// Метод обработки команды редактирования калибровки
        /// </summary>
        private void EditCalibrationExecute()
        {
            MessageBox.Show("Редактирование калибровки");
        }
    }
}
