/*
 * Drives the calibration window: it builds a table of litre-to-reading rows, refreshes the newest
 * row from the FuelViewModel once a second, and exports the table to an .xlsx sheet. The
 * constructor seeds one empty row, selects it as both the selected and the edited item, and starts
 * the timer. Add, Remove and Clear each finish by reselecting the last row, so the timer writes
 * into the newest row. Export does nothing until the window hands over its grid through
 * SetItemsTable. CheckBeforeExit offers a save when rows were added since the last save attempt.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using Microsoft.Win32;
using OfficeOpenXml;
using ScoutConfig.Common.MVVM;
using Telerik.Windows.Controls;
using ScoutConfig.Common.LoginWindow;

namespace ScoutConfig.PetrolX.Views
{
    public class CalibrationViewModel : ViewModelBase
    {
        private readonly FuelViewModel _fuelViewModel;
        private CalibrationItem _selectedItem;
        private CalibrationItem _editedItem;
        /// <summary>
        /// This is a System.Timers.Timer, so Process runs on a thread-pool thread rather than the
        /// UI thread. The field is null while stopped.
        /// </summary>
        private Timer _timer;
        private bool _isStoped;
        private DateTime _sensorTime;
        private RadGridView _rgvItems;
        /// <summary>
        /// AddExecute sets this flag, and SaveExcelExecute clears it on any path past its grid
        /// check, including a cancelled dialog.
        /// </summary>
        private bool _needSave;
        /// <summary>
        /// The device id becomes the prefix of the default file name and part of the sheet name.
        /// </summary>
        private string _deviceId;

        public DelegateCommand AddCommand { get; private set; }
        public DelegateCommand RemoveCommand { get; private set; }
        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand ClearCommand { get; private set; }
        public DelegateCommand SaveExcelCommand { get; private set; }

        public DelegateCommand StopCommand { get; private set; }
        public DelegateCommand StartCommand { get; private set; }

        public event Action Close;

        public ObservableCollection<CalibrationItem> CalibrationTable { get; } =
            new ObservableCollection<CalibrationItem>();

        /// <summary>
        /// The default step is 5 litres per added row.
        /// </summary>
        private int _stepValue = 5;

        public CalibrationViewModel(FuelViewModel fuelViewModel, string deviceId)
        {
            _deviceId = deviceId;
            _fuelViewModel = fuelViewModel;
            AddCommand = new DelegateCommand(AddExecute);
            RemoveCommand = new DelegateCommand(RemoveExecute);
            CloseCommand = new DelegateCommand(CloseExecute);
            ClearCommand = new DelegateCommand(ClearExecute);
            SaveExcelCommand = new DelegateCommand(SaveExcelExecute);

            StopCommand = new DelegateCommand(StopProcess);
            StartCommand = new DelegateCommand(StartProcess);

            // The seed row has Litre 0, so the table is never empty when AddExecute takes its Max.
            CalibrationTable.Add(new CalibrationItem());
            SelectLastItem();

            StartProcess();
        }

        public bool IsStoped
        {
            get { return _isStoped; }
            set
            {
                _isStoped = value;
                OnPropertyChanged("IsStoped");
            }
        }

        private void StartProcess()
        {
            // Stopping first means a repeated Start replaces the timer instead of leaving two
            // timers firing Process.
            StopProcess();

            // The timer ticks every 1000 ms.
            _timer = new Timer(1000);
            _timer.Elapsed += Process;
            _timer.Start();

            IsStoped = false;
        }

        private void StopProcess()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Elapsed -= Process;
                _timer = null;
            }

            IsStoped = true;
        }

        /// <summary>
        /// SensorTime is copied on every tick even when no row is being edited. The readings and
        /// stable flags of all three channels then go into the edited row.
        /// </summary>
        private void Process(object sender, ElapsedEventArgs e)
        {
            SensorTime = _fuelViewModel.SensorTime;

            if (_editedItem == null)
                return;

            _editedItem.FrqValue = _fuelViewModel.FrqFuelLevelModel.Value;
            _editedItem.FrqStable = _fuelViewModel.FrqFuelLevelModel.IsStable;
            _editedItem.PrivaDorValue = _fuelViewModel.PrivaDorFuelLevelModel.Value;
            _editedItem.PrivaDorStable = _fuelViewModel.PrivaDorFuelLevelModel.IsStable;
            _editedItem.LlsValue = _fuelViewModel.LlsFuelLevelModel.Value;
            _editedItem.LlsStable = _fuelViewModel.LlsFuelLevelModel.IsStable;
        }

        public int StepValue
        {
            get { return _stepValue; }
            set
            {
                // The accepted range is 1 to 10000. An out-of-range value throws and leaves the
                // previous step in place.
                if(value <= 0)
                    throw new ValidationException("Значение не может быть меньше нуля");

                if(value > 10000)
                    throw new ValidationException("Значение не может быть больше 10000 литров");

                _stepValue = value;
                OnPropertyChanged("StepValue");
            }
        }

        public CalibrationItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public DateTime SensorTime
        {
            get { return _sensorTime; }
            set
            {
                _sensorTime = value;
                OnPropertyChanged("SensorTime");
            }
        }

        private void SaveExcelExecute()
        {
            if (_rgvItems == null)
                return;

            var exceldialog = "xlsx";
            var sfd = new SaveFileDialog
            {
                DefaultExt = exceldialog,
                Filter = String.Format(@"{1} files (*.{0})|*.{0}|All files (*.*)|*.*", exceldialog, "Excel"),
                FilterIndex = 1
            };
            
            // The suggested file name is the device id, an underscore and today's date in dd.MM.yy
            // form.
            sfd.FileName = _deviceId + "_" + DateTime.Today.ToString("dd.MM.yy");

            var showDialog = sfd.ShowDialog(); //указываем имя
            // если выбрали файл
            if (showDialog == true)
            {
                using (var fileStream = sfd.OpenFile())
                {
                    using (var package = new ExcelPackage(fileStream))
                    {
                        var sheetName = "ДУТ " + _deviceId + " таблица от " + DateTime.Now.ToString("dd.MM.yy HH-mm");
                        // Excel limits worksheet names to 31 characters, so a long device id gets
                        // cut off here.
                        if (sheetName.Length > 31)
                            sheetName = sheetName.Substring(0, 31);
                        var sheet =
                            package.Workbook.Worksheets.Add(sheetName);

                        // Row 1 holds the column captions and the data starts at row 2, in the
                        // order litres, PrivaDor, frequency, LLS.
                        int currentRow = 1;

                        WriteCalibrationInfo(sheet, currentRow, Properties.Resources.CalibrationView_LitreCaption,
                            Properties.Resources.CalibrationView_PrivaDorCaption,
                            Properties.Resources.CalibrationView_FrqCaption,
                            Properties.Resources.CalibrationView_LLSCaption);
                        currentRow++;

                        // Each table row is written to its own sheet row, starting at row 2.
                        foreach (var item in CalibrationTable)
                        {
                            WriteCalibrationInfo(sheet, currentRow, item.Litre, item.PrivaDorValue, item.FrqValue, item.LlsValue);
                            currentRow++;
                        }

                        package.Save();
                    }
                }

                System.Windows.MessageBox.Show("Файл тарировки сохранен!");
            }

            // This runs whether or not the user chose a file, so cancelling the dialog also drops
            // the pending-save prompt.
            _needSave = false;
        }

        /// <summary>
        /// This writes four cells into columns 1 to 4 of one row. The parameters are object so the
        /// same method writes both the caption strings and the numeric values.
        /// </summary>
        private void WriteCalibrationInfo(ExcelWorksheet sheet, int currentRow,
            object litreValue, object privaDorValue, object frqValue, object llsValue)
        {
            sheet.SetValue(currentRow, 1, litreValue);
            sheet.SetValue(currentRow, 2, privaDorValue);
            sheet.SetValue(currentRow, 3, frqValue);
            sheet.SetValue(currentRow, 4, llsValue);
        }

        /// <summary>
        /// Every row is replaced by one row at Litre 0 holding the current readings. This does not
        /// set _needSave.
        /// </summary>
        private void ClearExecute()
        {
            CalibrationTable.Clear();

            CalibrationTable.Add(new CalibrationItem
                                     {
                                         PrivaDorValue = _fuelViewModel.Value,
                                         FrqValue = _fuelViewModel.FrequencyValue,
                                         LlsValue = _fuelViewModel.LlsValue
                                     });

            SelectLastItem();
        }

        private void CloseExecute()
        {
            // The handler is copied to a local so a subscriber removed between the check and the
            // call cannot cause a null invocation.
            var handler = Close;
            if (handler != null)
                handler();
        }

        /// <summary>
        /// This is called from the window's Closing handler. It prompts only when rows were added
        /// since the last save attempt.
        /// </summary>
        public void CheckBeforeExit()
        {
            if(_needSave)
                if (System.Windows.MessageBox.Show("Сохранить файл тарировки перед выходом?", "Тарировка", System.Windows.MessageBoxButton.YesNo) ==
                    System.Windows.MessageBoxResult.Yes)
                    SaveExcelExecute();
        }

        private void RemoveExecute()
        {
            if (SelectedItem != null)
            {
                // The last remaining row is reset through ClearExecute instead of removed, so the
                // table never becomes empty.
                if (CalibrationTable.Count == 1)
                    ClearExecute();
                else
                    CalibrationTable.Remove(SelectedItem);
            }

            SelectLastItem();
        }

        private void AddExecute()
        {
            // Example: with rows at 0 and 10 litres and a step of 5, the new row gets 15. Max
            // cannot see an empty table because RemoveExecute and ClearExecute both leave one row.
            int litre = CalibrationTable.Max(x => x.Litre) + StepValue;

            CalibrationTable.Add(new CalibrationItem
            {
                Litre = litre,
                PrivaDorValue = _fuelViewModel.Value,
                FrqValue = _fuelViewModel.FrequencyValue,
                LlsValue = _fuelViewModel.LlsValue
            });

            SelectLastItem();

            _needSave = true;
        }

        /// <summary>
        /// Both the selected and the edited item point at the newest row. This makes the timer fill
        /// that row, and it undoes any selection the user made in the grid.
        /// </summary>
        private void SelectLastItem()
        {
            SelectedItem = CalibrationTable.LastOrDefault();
            _editedItem = CalibrationTable.LastOrDefault();
        }

        /// <summary>
        /// The grid is only stored, and SaveExcelExecute checks it for null before exporting.
        /// </summary>
        public void SetItemsTable(RadGridView rgvItems)
        {
            _rgvItems = rgvItems;
        }
    }
}
