/*
 * Runs an interactive calibration of one or more sensors against a stepped counter, and keeps the
 * result both in a grid and in each sensor's calibration table. Each row of _tarirTable is a list
 * of doubles laid out as [counter key, open flag, one value per selected sensor in SelectedSensors
 * order], and CreteColumns binds grid column n to row element n using _columns. While calibrating,
 * OutValue changes on the sensors go through BufferingValue into fillValue, which averages recent
 * readings and writes the average into the last row while that row's flag is 1. btnAdd_Click
 * freezes that row, stores the averages under the current key and opens a new row one Step higher.
 * _buffer, _sensorAndPack and _tarirTable are shared between these paths under _locker, and
 * SetDataToRadGridView copies the grid into the sensors' tables before closing can send them to
 * the device in mode 2.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Scout.MT600;
using Scout.MT600.Configuration;
using ScoutConfig.Properties;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.Transport;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ScoutConfig.Windows
{
    public partial class CalibrationWindow
    {
        #region Поля

        /// <summary>
        /// True between Start and Stop or close. fillValue writes into the table only while it is
        /// set, and btnAdd_Click chooses its branch by it.
        /// </summary>
        private bool _start;
        public ErrorDelegate OnError;
        /// <summary>
        /// Counter for the row being filled. It is set to 0 on Start, grows by Step at each Add and
        /// is truncated to int when it becomes a calibration key.
        /// </summary>
        private double _tarirValue;
        /// <summary>
        /// Latest averaged reading per sensor, truncated to ushort and stored as int. btnAdd_Click
        /// reads it as the value to record, and it is not reset between points.
        /// </summary>
        private readonly Dictionary<SensorAndItsWire, int> _sensorAndPack = new Dictionary<SensorAndItsWire, int>();
        /// <summary>
        /// Sliding window of up to 10 recent raw SourceValue readings per sensor. It is emptied at
        /// each Add so the next point averages only new readings.
        /// </summary>
        private readonly Dictionary<SensorAndItsWire, List<double>> _buffer = new Dictionary<SensorAndItsWire, List<double>>();
        
        private readonly ScoutDevice _device;
        private readonly IConfigurationTransport _configTransport;

        /// <summary>
        /// Last pack taken from the wire that raised the change, overwritten on every reading.
        /// </summary>
        private DataPackExtension _unitaryPack;

        /// <summary>
        /// Column descriptions in row order: index 0 is the counter, index 1 the hidden open flag,
        /// and index i+2 the i-th selected sensor.
        /// </summary>
        private readonly List<ColumnInfo> _columns = new List<ColumnInfo>(); 
        /// <summary>
        /// Grid rows; StartInit and AddPackToTable give each inner collection one element per entry
        /// of _columns.
        /// </summary>
        private readonly ObservableCollection<ObservableCollection<double>> _tarirTable = new ObservableCollection<ObservableCollection<double>>();
        /// <summary>
        /// Guards _buffer, _sensorAndPack and _tarirTable, which fillValue and the button handlers
        /// all touch.
        /// </summary>
        private readonly object _locker = new object();



        /// <summary>
        /// Backing for Sensors, the candidate list the window chooses from.
        /// </summary>
        public static DependencyProperty SensorsProperty = DependencyProperty.Register("Sensors",
             typeof(ObservableCollection<SensorAndItsWire>),typeof(CalibrationWindow));
        
        public static DependencyProperty SelectedSensorsProperty = DependencyProperty.Register("SelectedSensors",
          typeof(ObservableCollection<SensorAndItsWire>),typeof(CalibrationWindow));

        public static DependencyProperty TarirovTableProperty = DependencyProperty.Register("TarirovTable",
             typeof(ObservableDictionary<int, List<int>>), typeof(CalibrationWindow));
        
        #endregion

        #region Свойства

        /// <summary>
        /// The text is parsed, multiplied by 10, truncated to ushort and scaled back, so "12" gives
        /// about 12.0. Empty or unparseable text gives 5.
        /// </summary>
        public double Step 
        {
            get
            {
                double val;
                //Пробуем  в double конвертнуть 
                if (double.TryParse(txtDiffValue.Text, out val))
	            {
	                return (ushort)(val*10)*0.1;
	            }
                return 5d;
            }
        }
        /// <summary>
        /// Список элементов, доступных для выбора в качестве источников
        /// </summary>
        public ObservableCollection<SensorAndItsWire> Sensors
        {
            get
            {
                return (ObservableCollection<SensorAndItsWire>)GetValue(SensorsProperty);
            }
            set
            {
                SetValue(SensorsProperty, value);
            }
        }

        /// <summary>
        /// Список выбранных источников
        /// </summary>
        public ObservableCollection<SensorAndItsWire> SelectedSensors
        {
            get
            {
                return (ObservableCollection<SensorAndItsWire>)GetValue(SelectedSensorsProperty);
            }
            set
            {
                SetValue(SelectedSensorsProperty, value);
            }
        }

        /// <summary>
        /// Тарировочная таблица
        /// </summary>
        public ObservableDictionary<int, List<int>> TarirovTable
        {
            get
            {
                return (ObservableDictionary<int, List<int>>)GetValue(TarirovTableProperty);
            }
            set
            {
                SetValue(TarirovTableProperty, value);
            }
        }

        #endregion
        
        #region Методы

        #region Общие методы

        /// <summary>
        /// Добавление сенсоров в буфер для отображения
        /// </summary>
        private void BufferingValue(object sender, PropertyChangedEventArgs args)
        {
            // Only OutValue changes carry a new reading, so other property notifications are
            // ignored.
            if (args.PropertyName != "OutValue") return;
            if(!(sender is SensorAndItsWire)) return;
            var wire =  (SensorAndItsWire)sender;
            fillValue(wire);
        }

        private void fillValue(SensorAndItsWire wire)
        {
           // wire.LastPack carries the raw reading; packs with no SourceValue are dropped before
           // anything is locked.
           _unitaryPack = wire.LastPack;
            if( !_unitaryPack.SourceValue.HasValue) return;
            //Избавляемся от "плавающих" значений
            var sensor = Sensors.FirstOrDefault(x => x.Wire == wire.Wire && x.Sensor.Number == _unitaryPack.Pack.SensorNumber);
            if (sensor == null) return;
            
            //Если все прошло о-кей пытаемся заблокировать доступ   
            var lockTaken = false;
            try
            {
                Monitor.Enter(_locker,ref lockTaken);
                if (_buffer.ContainsKey(sensor))
	            {
	                // Keeps at most 10 readings by dropping the oldest one before the new one is
	                // added.
	                if (_buffer[sensor].Count == 10)
	                {
	                    _buffer[sensor].RemoveAt(0);
	                }
                    _buffer[sensor].Add(_unitaryPack.SourceValue.Value);
	            }
                else
	            {
                    _buffer.Add(sensor, new List<double>{_unitaryPack.SourceValue.Value});
	            }

                // Mean of the window: readings 100, 102 and 104 give 102. The cast to ushort then
                // drops any fraction before storing.
                var val = _buffer[sensor].Sum()/_buffer[sensor].Count;
                //Если уже есть пытаемся сменить в нем значение значение
                if (_sensorAndPack.ContainsKey(sensor))
                {
                    _sensorAndPack[sensor] = (int)(ushort)val;
                }
                else
                {
                    _sensorAndPack.Add(sensor, (int)(ushort)val);
                }
                //Если не выполняем тарировку просто добавляем в список
                if (!_start) return;
                //Если же не пустой 
                if (!(_tarirTable.Count > 0)) return;
                // Flag 0 in element 1 means Add has frozen the last row, so it is left untouched.
                if (_tarirTable[_tarirTable.Count - 1][1] == 0) return;
                //Теперь проверяем выбран ли наш датчик
                if (!SelectedSensors.Contains(sensor)) return;
                // The sensor's position in SelectedSensors picks the row element: the first
                // selected sensor writes element 2.
                var index = SelectedSensors.IndexOf(sensor);
                // Skips the write when columns were not built for this many sensors, as after
                // StartInit stops on mismatched tables.
                if(_columns.Count < index + 2 + 1 ) return;
                // Writes the unrounded average, so the live row can show fractions while the value
                // Add stores is truncated.
                _tarirTable[_tarirTable.Count - 1][index + 2] = val;
            }
            finally
            {
                if (lockTaken) Monitor.Exit(_locker);
            }
        }
       
        /// <summary>
        /// Конструктор окна
        /// </summary>
        public CalibrationWindow(ScoutDevice deviceInfo, IConfigurationTransport configTransport)
        {
            InitializeComponent();
            Sensors = new ObservableCollection<SensorAndItsWire>();
            SelectedSensors = new ObservableCollection<SensorAndItsWire>();
            // Subscribing here makes every selection change rebuild the columns and rows through
            // StartInit and CreteColumns.
            SelectedSensors.CollectionChanged += SelectedSensors_CollectionChanged;
            TarirovTable = new ObservableDictionary<int, List<int>>();

            _device = deviceInfo;
            _configTransport = configTransport;
        }

        private void CalibrationWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // With a single sensor the list is hidden and that sensor is selected. The Add raises
            // CollectionChanged, which already rebuilds, and the two calls below rebuild once
            // more.
            if(Sensors.Count == 1)
            {
                brdList.Visibility = Visibility.Collapsed;
                SelectedSensors.Add(Sensors[0]);
            }
            StartInit(false);
            CreteColumns();
        }

        /// <summary>
        /// Добавление колонок в таблицу
        /// </summary>
        private void CreteColumns()
        {
            // 1. Устанавливаем флаг автоматической генерации столбцов
            rgvCalibrationTable.AutoGenerateColumns = true;
            // 2. Разрешаем редактирование таблицы
            rgvCalibrationTable.IsReadOnly = false;
            // 3. Устанавливаем привязку данных всей таблицы
            var binding = new Binding {Source = _tarirTable};
            // The source is the _tarirTable collection itself, so rows added or removed there
            // appear without rebinding.
            rgvCalibrationTable.SetBinding(RadGridView.ItemsSourceProperty, binding);
            // 4. Очищаем коллекцию столбцов, чтобы начать с пустой таблицей
            rgvCalibrationTable.Columns.Clear();
            // 5. В цикле заполняем таблицу столбцами.
            var index = 0;
            // Runs after StartInit has filled _columns. With no selection _columns is empty and
            // the grid is left with no columns.
            foreach (var column in _columns)
            {
                var colum = new GridViewDataColumn
                {
                    // Указываем тип используемого шаблона в ячейках для созданных столбцов
                    CellTemplate = new DataTemplate(typeof(string)),
                    Name = column.Name,
                    UniqueName = column.Name,
                    // Устанавливаем привязку данных для ячеек столбцов. Каждый следующий столбец привязан к следующему элементу строки по индексу.
                    DataMemberBinding = new Binding(string.Format("[{0}]", index++)),

                    // Устанавливаем ширину колонки по заголовку
                    Width = new GridViewLength(200, GridViewLengthUnitType.SizeToHeader),

                    // Задаем заголовок колонки
                    Header = column.Header,

                    // Определяем будет ли колонка видна
                    IsVisible = column.IsVisible
                };
                // Затем добавляем созданный столбец в коллекцию столбцов для того, чтобы таблица могла его отобразить
                rgvCalibrationTable.Columns.Add(colum);
            }
        }

        /// <summary>
        /// Rebuilds _columns and _tarirTable from the selected sensors' current calibration tables.
        /// With nothing selected, both stay empty.
        /// </summary>
        private void StartInit(bool increase)
        {
            _columns.Clear();
            _tarirTable.Clear();
            //Создаем маску
            if (SelectedSensors == null || SelectedSensors.Count == 0)
            {
                return;
            }
            try
            {
                var lockTaken = false;
                try
                {
                    Monitor.Enter(_locker, ref lockTaken);
                    //Сначала просто добавляем колонку на пульсацию
                    var temp = new List<double>();
                    // The first selected sensor sets the expected row count. Any sensor with a
                    // different count ends the rebuild before even the counter and flag columns
                    // are added.
                    var rowsCount = SelectedSensors[0].Sensor.SensorCalibrationTable.CalibrationTable.Count;
                    temp.AddRange(SelectedSensors[0].Sensor.SensorCalibrationTable.CalibrationTable.Keys.Select(i => (double)i));
                    //Если есть хоть один сенсор с некорректным калибровочным вазом - выходим нафик
                    if (SelectedSensors.Any(wire => wire.Sensor.SensorCalibrationTable.CalibrationTable.Count != rowsCount)) return;
                    _columns.Add(new ColumnInfo("0", "Пульсации насоса", true));
                    _columns.Add(new ColumnInfo("1", "1", false));
                    var keys = SelectedSensors[0].Sensor.SensorCalibrationTable.CalibrationTable.Keys;
                    // Every further sensor must have exactly the first sensor's keys. On a
                    // mismatch increase is set and no sensor columns or rows are built, leaving
                    // only the counter and flag columns.
                    for (var i = 1; i < SelectedSensors.Count; i++)
                    {
                        var wire = SelectedSensors[i];
                        if (wire.Sensor.SensorCalibrationTable.CalibrationTable.Keys.Count == keys.Count && !keys.Any(key => !wire.Sensor.SensorCalibrationTable.CalibrationTable.ContainsKey(key))) continue;
                        increase = true;
                        break;
                    }
                    if (!increase)
                    {
                        // Groups values by key in selection order, so list position i matches
                        // element i+2. Tables {0:10, 5:20} and {0:12, 5:25} give rows [0, 1, 10,
                        // 12] and [5, 1, 20, 25].
                        var commonTable = new Dictionary<int, List<int>>();
                        for (var i = 0; i < SelectedSensors.Count; i++)
                        {
                            var wire = SelectedSensors[i];
                            var calTable = wire.Sensor.SensorCalibrationTable.CalibrationTable;
                            foreach (var key in calTable.Keys)
                            {
                                var keyVal = key;
                                if (!commonTable.ContainsKey(keyVal))
                                {
                                    commonTable.Add(keyVal, new List<int>());
                                }
                                commonTable[keyVal].Add(calTable[keyVal]);
                            }
                            _columns.Add(new ColumnInfo("Column" + i, wire.ToString(), true));
                        }
                        foreach (var keyVal in commonTable.Keys)
                        {
                            var st = new ObservableCollection<double>();
                            for (var i = 0; i < _columns.Count; i++)
                            {
                                st.Add(0d);
                            }
                            // Rows loaded from stored tables carry flag 1, the same as a live row.
                            st[0] = keyVal;
                            st[1] = 1d;
                            for (byte i = 0; i < commonTable[keyVal].Count; i++)
                            {
                                st[i + 2] = commonTable[keyVal][i];
                            }
                            _tarirTable.Add(st);
                        }
                    }
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(_locker);
                }
                
            }
            catch (Exception exc)
            {
                InvokOnError(exc);
            }

        }

        /// <summary>
        /// Добавление строки в таблицу
        /// </summary>
        private void AddPackToTable()
        {
            try
            {
                var lockTaken = false;
                try
                {
                    Monitor.Enter(_locker, ref lockTaken);
                    // Opens a row keyed by the current counter with flag 1, so fillValue fills its
                    // sensor elements.
                    var temp = new ObservableCollection<double>();
                    for (var i = 0; i < _columns.Count; i++)
                    {
                        temp.Add(0d);
                    }
                    //Добавляляем значение счетчика
                    temp[0] = _tarirValue;
                    //Вкл\Выкл
                    temp[1] = 1;
                    //Добавялем занчения 
                    for (byte i = 0; i < SelectedSensors.Count; i++)
                    {
                        temp[i + 2] = 0;
                    }
                    _tarirTable.Add(temp);
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(_locker);
                }
               
            }
            catch (Exception exc)
            {
                InvokOnError(exc);
            }
        }


        /// <summary>
        /// Copies the grid into each selected sensor's calibration table, clearing the table first.
        /// It needs the counter and flag columns plus one column per sensor.
        /// </summary>
        private void SetDataToRadGridView()
        {
            if (_columns.Count < SelectedSensors.Count + 2) return;
            for (var i = 0; i < SelectedSensors.Count; i++)
            {
                var wire = SelectedSensors[i];
                wire.Sensor.SensorCalibrationTable.CalibrationTable.Clear();
                
                foreach (var calibrInfo in _tarirTable)
                {
                    // Keys are counters truncated to int, and the first row with a key wins. Rows
                    // added by Add outside calibration all have counter 0, so only the first of
                    // them is stored.
                    var key = (int)calibrInfo[0];
                    if (!wire.Sensor.SensorCalibrationTable.CalibrationTable.ContainsKey(key))
                    {
                        wire.Sensor.SensorCalibrationTable.CalibrationTable.Add(key, (int)calibrInfo[i + 2]);
                    }
                }
            }
        }
        #region Events

        /// <summary>
        /// Закрытие окна
        /// </summary>
        private void CalibrationWindow_Closing(object sender, CancelEventArgs e)
        {
            // Ends a running calibration as Stop does, with work mode 2 and the reading handler
            // detached, but no final point is recorded.
            if (_start)
            {
                _start = false;
                if (_configTransport != null) _configTransport.SetWorkMode(_device.Identificator, 2);
                foreach (var wire in SelectedSensors)
                {
                    wire.PropertyChanged -= BufferingValue;
                }
            }
            if (MessageBox.Show(Properties.Resources.CalibrationWindow_SendConfigQuestion, "", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {

                // Makes the sensors' tables match the grid, including manual edits, before the
                // configuration is built and sent as bytes.
                SetDataToRadGridView();
                if (_configTransport != null)
                {
                    //Записываем в прибор
                   
                       var configuration = _device.GetCalibrationTableFromWires();
                        _configTransport.SendCalibrationTable(_device.Identificator, configuration.ToByteArray());
                    
                }
            }

            // The answer to this second question becomes the dialog result for the caller,
            // independent of the first answer.
            DialogResult =
                MessageBox.Show(Properties.Resources.CalibrationWindow_Window_Closing_SavePortConfigurationQuestion,
                                Properties.Resources.CalibrationWindow_Window_Closing,
                                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
            
        }

        private void chkWire_Unchecked(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox == null) return;
            // The checkbox content is the SensorAndItsWire. Removing it raises CollectionChanged,
            // which rebuilds the table.
            var item = checkBox.Content as SensorAndItsWire;
            if (item == null) return;
            if(SelectedSensors.Contains(item)) SelectedSensors.Remove(item);
        }

        private void chkWire_Checked(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox == null) return;
            var item = checkBox.Content as SensorAndItsWire;
            if (item == null) return;
            // Adding raises CollectionChanged, which rebuilds the table for the new selection.
            SelectedSensors.Add(item);
        }

        private void lstWires_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }


        private void SelectedSensors_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Gives sensors without a calibration table an empty one tagged with their sensor
            // number, port and data type, before StartInit reads from it.
            foreach (var wire in SelectedSensors.Where(x => x.Sensor.SensorCalibrationTable == null).Where(x => x.Sensor.SensorCalibrationTable == null))
            {
                var sensor = wire.Sensor;
                sensor.SensorCalibrationTable = new CalibrationTableItem()
                                                    {
                                                        Sensor = wire.Sensor.Number,
                                                        Port = wire.Wire.NetNumber,
                                                        DataType = wire.Sensor.DataType
                                                    };
            }
            
            // Any change to the selection discards the current rows and rebuilds them from the
            // sensors' stored tables.
            StartInit(false);
            CreteColumns();
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            
            if (SelectedSensors.Count == 0)
            {
                MessageBox.Show(Properties.Resources.CalibrationWindow_CheckPortToCalibration, Properties.Resources.CalibrationWindow_StartCalibration,
                                MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            //Меняем режим работы
            if (_configTransport != null) _configTransport.SetWorkMode(_device.Identificator, 4);
            btnStart.Visibility = Visibility.Collapsed;
            btnStop.Visibility = Visibility.Visible;
            btnRemove.Visibility = Visibility.Collapsed;
            lstWires.IsEnabled = false;
            _start = true;
            _tarirValue = 0;
            foreach (var wire in SelectedSensors)
            {
                //Очищаем старую таблицу
                wire.Sensor.SensorCalibrationTable.CalibrationTable.Clear();
                // From here each OutValue change of a selected sensor reaches fillValue.
                wire.PropertyChanged += BufferingValue;
            }
            // Every table was just cleared, so all selected sensors share the same empty key set.
            // StartInit therefore builds one column per sensor and no rows, and AddPackToTable
            // opens the first row at counter 0.
            StartInit(false);
            CreteColumns();
            //Дабавляем одну строку
            AddPackToTable();
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            // Records the current point first. Add freezes the live row and opens a new one at the
            // next counter, and that new row is removed below because its flag is 1.
            btnAdd_Click(sender, e);
            if (_configTransport != null) _configTransport.SetWorkMode(_device.Identificator, 2);
            
            if (_tarirTable.Count > 0)
            {
                if (_tarirTable[_tarirTable.Count - 1][1] == 1)
                {
                    _tarirTable.RemoveAt(_tarirTable.Count - 1);
                }
            }
            btnStart.Visibility = Visibility.Visible;
            btnStop.Visibility = Visibility.Collapsed;
            txtDiffValue.IsEnabled = true;
            btnRemove.Visibility = Visibility.Visible;
            btnRemove.IsEnabled = true;
            lstWires.IsEnabled = true;
            _start = false;
            foreach (var wire in SelectedSensors)
            {
                wire.PropertyChanged -= BufferingValue;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // During calibration, Add freezes the live row, stores each sensor's current average
            // under the counter key, and opens the next row.
            if (_start)
            {
                if (_tarirTable.Count != 0)
                {
                    // Flag 0 stops fillValue from writing into this row.
                    _tarirTable[_tarirTable.Count - 1][1] = 0;
                }
                for (var i = 0; i < SelectedSensors.Count; i++)
                {
                    var wire = SelectedSensors[i];
                    lock (_locker)
                    {
                    short packVal;

                    if (!_sensorAndPack.ContainsKey(wire))
                    {
                        packVal = 0;
                    }
                    else
                    {
                        // Average from fillValue, or 0 if the sensor has reported nothing yet. A
                        // sensor that sent nothing since the last point repeats its previous
                        // value.
                        packVal = (short) _sensorAndPack[wire];
                    }
                    var key = (int)_tarirValue;
                    // An existing key is kept, so a counter that truncates to an earlier key does
                    // not overwrite it.
                    if (!wire.Sensor.SensorCalibrationTable.CalibrationTable.ContainsKey(key))
                        wire.Sensor.SensorCalibrationTable.CalibrationTable.Add(key, packVal);
                    if (_tarirTable.Count != 0)
                    {
                        _tarirTable[_tarirTable.Count - 1][i + 2] = packVal;
                    }
                    }
                    var lockTaken = false;
                    try
                    {
                        Monitor.Enter(_locker, ref lockTaken);
                        
                        if (_buffer.ContainsKey(wire))
                        {
                            // Clears the windows of all sensors, not just this one, once any
                            // selected sensor has readings. Later sensors in the loop then find no
                            // entry.
                            _buffer.Clear();
                        }
                    }
                    finally
                    {
                        if (lockTaken) Monitor.Exit(_locker);
                    }
                    
                }
                // If the table was emptied, it is rebuilt from the sensors' tables, which now
                // include the point just recorded.
                if (_tarirTable.Count == 0)
                {
                    StartInit(false);
                }
                //Счетчик прибавляем на шаг
                _tarirValue += Step;
                AddPackToTable();
            }
            else
            {
                // Outside calibration, Add appends a manual row with counter 0, flag 0 and each
                // sensor's latest average (0 if none). It then copies the grid into the sensors'
                // tables.
                if (SelectedSensors.Count != 0 && _columns.Count >= SelectedSensors.Count + 2)
                {
                    var temp = new ObservableCollection<double>();
                    foreach (var column in _columns)
                    {
                        temp.Add(0d);
                    }
                    temp[0] = 0;
                    temp[1] = 0;
                    for (var i = 0; i < SelectedSensors.Count; i++)
                    {
                        var wire = SelectedSensors[i];
                        if (_sensorAndPack.ContainsKey(wire)) temp[i + 2] = _sensorAndPack[wire];
                    }
                    _tarirTable.Add(temp);
                    SetDataToRadGridView();
                }
            }
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // Walks the selected items from the end and removes each row that is a table row. The
            // remaining rows are then copied into the sensors.
            if ((rgvCalibrationTable.SelectedItems == null) || (rgvCalibrationTable.SelectedItems.Count <= 0)) return;
            for (var i = rgvCalibrationTable.SelectedItems.Count - 1; i >= 0; i--)
            {
                if (!(rgvCalibrationTable.SelectedItems[i] is ObservableCollection<double>)) continue;
                _tarirTable.Remove((ObservableCollection<double>)rgvCalibrationTable.SelectedItems[i]);
            }
            SetDataToRadGridView();
        }
        #endregion

        #endregion

        #region Обработчики ошибок
        /// <summary>
        /// Обработка внутренних хибок
        /// </summary>
        private void InvokOnError(Exception exc)
        {
            // With no subscriber, exceptions caught in this window are dropped.
            if (OnError != null) OnError(exc);
        }
        #endregion

        #region Таблица

        private void rgvCalibrationTable_OnCellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            try
            {
                // Copies the grid into the sensors after an edit so their tables follow the edited
                // cell.
                if (!(e.NewData == e.OldData))
                {
                    SetDataToRadGridView();
                }
            }
            catch (Exception exp)
            {
                InvokOnError(exp);
            }
        }

        private void rgvCalibrationTable_OnCellValidating(object sender, GridViewCellValidatingEventArgs e)
        {
            try
            {
         
                                          var dg = sender as RadGridView;
                if (dg != null)
                {
                    ushort val;
                    // Parsing as ushort rejects negatives, fractions and text. The range check
                    // then allows only values that fit a signed 16-bit number, so 40000 parses but
                    // is rejected.
                    if (!ushort.TryParse(e.NewValue.ToString(), out val))
                    {
                        e.IsValid = false;
                        e.ErrorMessage = Properties.Resources.EnterNumberCorrectly;
                        return;
                    }
                    if (val < 0 || val > 32767)
                    {
                        e.IsValid = false;
                        e.ErrorMessage = Properties.Resources.ValueNeddBeetween + ((short) 32767);
                        return;
                    }
                    
                    e.IsValid = true;
                }
                
            }
            catch (Exception exp)
            {
                InvokOnError(exp);
            }
        }

        private void rgvCalibrationTable_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // Remove is enabled only while at least one cell is selected.
            if (rgvCalibrationTable.SelectedCells == null || rgvCalibrationTable.SelectedCells.Count <= 0)
            {
                btnRemove.IsEnabled = false;
            }
            else
            {
                btnRemove.IsEnabled = true;
            }
        }

        private void rgvCalibrationTable_OnPreparingCellForEdit(object sender, GridViewPreparingCellForEditEventArgs e)
        {
        }

        private void rgvCalibrationTable_OnBeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
        {
        }
        #endregion

        #region Edit

        private void TextBox_OnPreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            var str = e.Text;
          
            // Blocks any typed text that contains a non-digit, so a decimal separator or minus
            // sign cannot be typed into the step box.
            if (str.Any(b => !Char.IsNumber(b)))
            {
                e.Handled = true;
            }
        }

        private void TextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var str = txtDiffValue.Text;

            // Catches text that was not typed, such as pasted "2.5", by clearing the whole box;
            // Step then falls back to 5.
            if (str.Any(k => !Char.IsNumber(k)))
            {
                e.Handled = true;
                txtDiffValue.Text = "";
            }
        }
        #endregion

        private void btnChangeWorkMode_Click(object sender, RoutedEventArgs e)
        {
            // Switches the device to mode 4 without starting calibration. No reading handler is
            // attached, so _sensorAndPack is not updated by this alone.
            if (_configTransport != null) _configTransport.SetWorkMode(_device.Identificator, 4);
        }
        #endregion
    }
}
