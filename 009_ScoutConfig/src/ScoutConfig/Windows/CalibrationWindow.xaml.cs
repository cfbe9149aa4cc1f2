/*
 * Runs a WPF dialog that builds volume-to-reading calibration tables for the chosen sensors of a
 * device. Start switches the device to calibration mode and subscribes to each selected sensor's
 * LastPack changes. FilterNewValue averages the last ten readings per sensor and writes them into
 * the open last row of the grid. Each Add records those averages in every sensor's calibration
 * table at the current volume, advances the volume by Step and opens a new row, while Stop records
 * one more level and drops the open row. FillParametersFromTable copies grid edits back into the
 * sensor tables, and closing can send the tables to the device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.Transport;
using Scout.MT600.Configuration;

namespace ScoutConfig.Windows
{
	/// <summary>
	/// Логика взаимодействия для CalibrationWindow.xaml
	/// </summary>
	public partial class CalibrationWindow
	{
		/// <summary>
		/// the sensors that will be calibrated
		/// </summary>
		public static DependencyProperty SensorsProperty = DependencyProperty.Register("Sensors",
		typeof(ObservableCollection<SensorAndItsWire>), typeof(CalibrationWindow));
		
		/// <summary>
		/// the sensors that will be calibrated
		/// </summary>
		public static DependencyProperty SelectedSensorsProperty = DependencyProperty.Register("SelectedSensors",
		typeof(ObservableCollection<SensorAndItsWire>), typeof(CalibrationWindow));
		
		/// <summary>
		/// Filled with an empty dictionary by the constructor; the readings themselves are kept in
		/// each sensor's calibration table and in the grid rows.
		/// </summary>
		public static DependencyProperty TarirovTableProperty = DependencyProperty.Register("TarirovTable",
		typeof(ObservableDictionary<Int32, List<Int32>>), typeof(CalibrationWindow));
		
		
		/// <summary>
		/// the step of level change. At the end of each level the values from the sensor will be added to the calibration table
		/// </summary>
		public Double Step
		{
			get
			{
				Double iValue;
				// Multiplies by ten and casts to ushort, which truncates to tenths: a text of 7
				// gives 70 tenths, about 7. Unparsable text, including the empty text left by
				// TxtDiffValueTextChanged, gives 5.
				return Double.TryParse(txtDiffValue.Text, out iValue) ? ((ushort)(iValue * 10)) * 0.1 : 5;
			}

		}
		
		/// <summary>
		/// the sensors that will be calibrated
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
		/// the sensors that will be calibrated
		/// </summary>
		public ObservableCollection<SensorAndItsWire> SelectedSensors
		{
			get
			{
				return (ObservableCollection<SensorAndItsWire>) GetValue(SelectedSensorsProperty);
			}

			set
			{
				SetValue(SelectedSensorsProperty, value);
			}
		}
		
		public ObservableDictionary<Int32, List<Int32>> TarirovTable
		{
			get
			{
				return (ObservableDictionary<Int32, List<Int32>>)GetValue(TarirovTableProperty);
			}
            
			set
			{
				SetValue(TarirovTableProperty, value);
			}
		}



		/// <summary>
		/// Reacts only to LastPack changes from SensorAndItsWire senders; it is subscribed for the
		/// selected sensors between Start and Stop or closing.
		/// </summary>
		private void SensorPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "LastPack")
			{
				return;
			}
			if (!(sender is SensorAndItsWire))
			{
				return;
			}

			var sw = (SensorAndItsWire)sender;
			FilterNewValue(sw);
		}

		/// <summary>
		/// method is used to eliminate impulse noise from outside
		/// </summary>
		/// <param name="wire">sensor and wire, where the sensor is located</param>
		private void FilterNewValue(SensorAndItsWire wire)
		{
			_lastPack = wire.LastPack;

			// Packs without a source value leave the filter and the grid unchanged.
			if (_lastPack.SourceValue == null)
			{
				return;
			}

			// Looks up the entry in Sensors by the same wire object and the sensor number carried
			// in the pack, so the key used below is that list entry rather than the sender itself.
			var item = Sensors
					.FirstOrDefault(x => ReferenceEquals(x.Wire, wire.Wire) && 
							 x.Sensor.Number == _lastPack.Pack.SensorNumber);

			if (item == null)
			{
				return;
			}

			// The same lock guards the dictionaries and rows in BtnAdd_Click, UpdateParametersGrid
			// and AddTempChangedValue, so a reading is not mixed into a row while a level is being
			// recorded.
			lock (_syncLock)
			{
				if (_lastInputValues.ContainsKey(item))
				{
					// Keeps a sliding window of at most FilterLenght raw values by dropping the
					// oldest before adding the new one.
					if (_lastInputValues[item].Count == FilterLenght)
					{
						_lastInputValues[item].RemoveAt(0);
					}

					_lastInputValues[item].Add(_lastPack.SourceValue.Value);
				}
				else
				{
					_lastInputValues.Add(item, new List<Double> { _lastPack.SourceValue.Value });
				}
				
				// Mean of the window: readings 100, 102 and 105 give 102.33, stored below as 102
				// after the ushort cast.
				var result = _lastInputValues[item].Sum() / _lastInputValues[item].Count;

				if (_lastInputValue.ContainsKey(item))
				{
					_lastInputValue[item] = (ushort)result;
				}
				else
				{
					_lastInputValue.Add(item, (ushort)result);
				}

				// The filtered value is kept even when not started, so BtnAdd_Click can use it for
				// manual rows; only the grid update needs a running calibration.
				if (!_started)
				{
					return;
				}

				if (_rows.Count <= 0)
				{
					return;
				}

				// A last row whose IsAdded cell is 0 has already been recorded and must not be
				// overwritten.
				if (_rows[_rows.Count - 1][1] == 0)
				{
					return;
				}

				if (!SelectedSensors.Contains(item))
				{
					return;
				}

				var index = SelectedSensors.IndexOf(item);
				
				// Stops here when the grid has no column for this sensor, as when
				// UpdateParametersGrid built only the fixed columns.
				if (_columns.Count < index + FixedColumnsCount + 1)
				{
					return;
				}

				// The offset 0 + 1 + 1 equals FixedColumnsCount, so the second selected sensor
				// writes into cell 3.
				_rows[_rows.Count - 1][index + VolumeColumnNumber + 1 + IsAddedColumnNumber] = result;

			}
		}

		


		/// <summary>
		/// Filtered (averaged and truncated) reading per sensor, read by BtnAdd_Click when a level
		/// is recorded.
		/// </summary>
		private readonly Dictionary<SensorAndItsWire, Int32> _lastInputValue = new Dictionary<SensorAndItsWire, Int32>();
		/// <summary>
		/// Raw readings still inside the averaging window, per sensor.
		/// </summary>
		private readonly Dictionary<SensorAndItsWire, List<Double>> _lastInputValues = new Dictionary<SensorAndItsWire, List<Double>>();
		private readonly List<ColumnSchema> _columns = new List<ColumnSchema>();
		/// <summary>
		/// Each row holds the volume at index 0, the IsAdded flag at index 1 and then one value per
		/// selected sensor in SelectedSensors order, matching _columns.
		/// </summary>
		private readonly ObservableCollection<ObservableCollection<Double>> _rows = new ObservableCollection<ObservableCollection<Double>>();
		private const Byte VolumeColumnNumber = 0;
		/// <summary>
		/// An IsAdded value of 1 marks a row that is still open: FilterNewValue fills it and Stop
		/// removes it; 0 marks a recorded row.
		/// </summary>
		private const Byte IsAddedColumnNumber = 1;
		private const Byte FixedColumnsCount = 2;
		/// <summary>
		/// Volume of the level being measured; reset to 0 on Start and raised by Step on each Add.
		/// </summary>
		private Double _currentVolume;

		private const Byte FilterLenght = 10;

		private readonly Object _syncLock = new Object();

		/// <summary>
		/// SelectedSensors must be created and hooked before anything adds to it, since every
		/// change rebuilds the grid and creates missing calibration tables.
		/// </summary>
		public CalibrationWindow(ScoutDevice deviceInfo, IConfigurationTransport configTransport)
		{
			InitializeComponent();
			Sensors = new ObservableCollection<SensorAndItsWire>();
			SelectedSensors = new ObservableCollection<SensorAndItsWire>();
			SelectedSensors.CollectionChanged += SelectedSensorsCollectionChanged;
			TarirovTable = new ObservableDictionary<Int32, List<Int32>>();
			_deviceInfo = deviceInfo;
			_configTransport = configTransport;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// With a single sensor the list is hidden and that sensor is selected, which through
			// SelectedSensorsCollectionChanged already builds the grid once.
			if (Sensors.Count == 1)
			{
				brdList.Visibility = Visibility.Collapsed;
				SelectedSensors.Add(Sensors[0]);
			}
			UpdateParametersGrid(false);
			FillCalibrationGrid();
		}
        
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing during a run returns the device to normal work mode and stops listening to
			// readings, without recording the open level.
			if (_started)
			{
				_started = false;

				if (_configTransport != null)
				{
					_configTransport.SetWorkMode(_deviceInfo.Identificator, (Byte)Scout.MT600.Packs.Enums.WorkModes.Wrk);
				}

				foreach (var wireSensor in SelectedSensors)
				{
					wireSensor.PropertyChanged -= SensorPropertyChanged;
				}
			}

			// Yes copies the grid into the sensor tables and sends the device's calibration table,
			// taken from its wires, as bytes.
			if (MessageBox.Show("Записать настройки в устройство?","",MessageBoxButton.YesNo,MessageBoxImage.Question)==MessageBoxResult.Yes)
			{
				FillParametersFromTable();

				if (_configTransport != null)
				{
					var calibrationTable = _deviceInfo.GetCalibrationTableFromWires();
					_configTransport.SendCalibrationTable(
							_deviceInfo.Identificator, calibrationTable.ToByteArray());
				}
			}
			
			// The dialog result comes from a second, separate question.
			DialogResult = MessageBox.Show(Main.Properties.Resources.CalibrationWindow_Window_Closing_SavePortConfigurationQuestion,
							Main.Properties.Resources.CalibrationWindow_Window_Closing, 
					MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
		}

		private void ChkBoxUnchecked(object sender, RoutedEventArgs e)
		{
			var chkBox = sender as CheckBox;
			if (chkBox == null)
			{
				return;
			}

			var wireSensor = chkBox.Content as SensorAndItsWire;
			if (wireSensor == null)
			{
				return;
			}

			if (SelectedSensors.Contains(wireSensor))
			{
				SelectedSensors.Remove(wireSensor);
			}
		}

		private void ChkBoxChecked(object sender, RoutedEventArgs e)
		{
			var chkBox = sender as CheckBox;
			if (chkBox == null)
			{
				return;
			}

			var wireSensor = chkBox.Content as SensorAndItsWire;
			if (wireSensor == null)
			{
				return;
			}

			SelectedSensors.Add(wireSensor);
		}

		private void SelectedSensorsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Every selected sensor needs a calibration table object before the grid or a run
			// touches its CalibrationTable, so one is created from the sensor number, wire net
			// number and data type.
			foreach (var tarirovWire in SelectedSensors.Where(wireSensor => wireSensor.Sensor.SensorCalibrationTable == null).Where(wireSensor => wireSensor.Sensor.SensorCalibrationTable == null))
			{
				tarirovWire.Sensor.SensorCalibrationTable = new CalibrationTableItem
				{
					Sensor =
					tarirovWire.Sensor.Number,
					Port = tarirovWire.Wire.NetNumber,
					DataType = tarirovWire.Sensor.DataType
				};
			}
			// Rebuilds columns and rows from the tables, then recreates the grid columns to match.
			UpdateParametersGrid(false);
			FillCalibrationGrid();
		}

		private void BtnStopClick(object sender, RoutedEventArgs e)
		{
			// Recording the current level first, while _started is still true, stores the last
			// measured volume; the new open row that call appends is then removed below.
			BtnAdd_Click(sender, e);

			if (_configTransport != null)
			{
				_configTransport.SetWorkMode(_deviceInfo.Identificator, (Byte)Scout.MT600.Packs.Enums.WorkModes.Wrk);
			}

			if (_rows.Count > 0 && _rows[_rows.Count - 1][IsAddedColumnNumber] == 1)
			{
				_rows.RemoveAt(_rows.Count - 1);
			}

			btnStart.Visibility = Visibility.Visible;
			btnStop.Visibility = Visibility.Collapsed;
			txtDiffValue.IsEnabled = true;
			btnRemove.Visibility = Visibility.Visible;
			btnRemove.IsEnabled = true;
			lstWires.IsEnabled = true;

			_started = false;

			foreach (var wireSensor in SelectedSensors)
			{
				wireSensor.PropertyChanged -= SensorPropertyChanged;
			}
		}
        
		private void BtnStartClick(object sender, RoutedEventArgs e)
		{
			// A run needs at least one sensor, since each gets its own grid column.
			if (SelectedSensors.Count == 0)
			{
				MessageBox.Show(Main.Properties.Resources.CalibrationWindow_CheckPortToCalibration,
						Main.Properties.Resources.CalibrationWindow_StartCalibration,
						MessageBoxButton.OK, MessageBoxImage.Information);
				return;
			}
			
			if (_configTransport != null)
			{
				_configTransport.SetWorkMode(_deviceInfo.Identificator, (Byte)Scout.MT600.Packs.Enums.WorkModes.Clb);
			}
            
			btnStart.Visibility = Visibility.Collapsed;
			btnStop.Visibility = Visibility.Visible;
			btnRemove.Visibility = Visibility.Collapsed;
			lstWires.IsEnabled = false;

			_started = true;

			_currentVolume = 0;

			foreach (var wireSensor in SelectedSensors)
			{
				// Starting discards any earlier table of the selected sensors, so the rebuilt grid
				// has sensor columns but no rows.
				wireSensor.Sensor.SensorCalibrationTable.CalibrationTable.Clear();
				wireSensor.PropertyChanged += SensorPropertyChanged;
			}

			// Order matters: the columns must exist before AddTempChangedValue, whose row length
			// and sensor cells come from _columns; it opens the first row at volume 0.
			UpdateParametersGrid(false);
			FillCalibrationGrid();
			AddTempChangedValue();
		}

		private void BtnAdd_Click(object sender, RoutedEventArgs e)
		{
			if (_started)
			{
				// Closes the open row so FilterNewValue no longer overwrites it.
				if (_rows.Count != 0)
				{
					_rows[_rows.Count - 1][IsAddedColumnNumber] = 0;
				}

				var iIndex = 0;
				foreach (var wireSensor in SelectedSensors)
				{
					lock (_syncLock)
					{
					// A sensor with no reading yet is recorded as 0; the filtered value is cast to
					// Int16.
					var value = !_lastInputValue.ContainsKey(wireSensor) ? (Int16)0 : 
							(Int16)_lastInputValue[wireSensor];
					var key = (Int32)_currentVolume;
					// A volume already in the table keeps its first value, e.g. when Step is 0 and
					// Add is pressed twice.
					if (!wireSensor.Sensor.SensorCalibrationTable.CalibrationTable.ContainsKey(key))
					{
						wireSensor.Sensor.SensorCalibrationTable.CalibrationTable.Add(key, value);
					}

					if (_rows.Count != 0)
					{
						_rows[_rows.Count - 1][iIndex + FixedColumnsCount] = value;
					}
					}
					iIndex++;
					
					lock (_syncLock)
					{
						// Clears the history of every sensor, not only this one, so averaging
						// restarts from the next readings for the new level.
						if (_lastInputValues.ContainsKey(wireSensor))
						{
							_lastInputValues.Clear();
						}
						
					}
				}

				// Rebuilds the grid from the tables if no row was there to receive the values.
				if (_rows.Count == 0)
				{
					UpdateParametersGrid(false);
				}

				// With Step 5, pressing Add at volume 10 records key 10 and opens a row at 15.
				_currentVolume += Step;
				AddTempChangedValue();
			}
			else
			{
				// Outside a run, Add appends a manual row at volume 0 with the current filtered
				// readings; it needs the sensor columns to exist.
				if (SelectedSensors.Count == 0 || _columns.Count < SelectedSensors.Count + FixedColumnsCount)
				{
					return;
				}
				
				var row = new ObservableCollection<Double>();

				foreach (var test in _columns)
				{
					row.Add(0);
				}

				row[VolumeColumnNumber] = 0;
				row[IsAddedColumnNumber] = 0;

				for (var i = 0; i < SelectedSensors.Count; i++) 
				{
					var sensor = SelectedSensors[i];
				    if (!_lastInputValue.ContainsKey(sensor))
				    {
				        continue;
				    }
					
					row[i + FixedColumnsCount] = _lastInputValue[sensor];
				}

				// Adding the row and then copying the grid into the tables makes the new row part
				// of each sensor's table unless volume 0 is already taken by an earlier row.
				_rows.Add(row);
				FillParametersFromTable();
			}
		}

		private void BtnRemoveClick(object sender, RoutedEventArgs e)
		{
			if (rgvCalibrationTable.SelectedItems == null || rgvCalibrationTable.SelectedItems.Count <= 0)
			{
				return;
			}
			
			// Walks from the end so indexes still to visit are not shifted if the selection
			// shrinks as rows go.
			for (var i = rgvCalibrationTable.SelectedItems.Count - 1; i >= 0; i--)
			{
				if (rgvCalibrationTable.SelectedItems[i] is ObservableCollection<Double>)
				{
					_rows.Remove((ObservableCollection<Double>) rgvCalibrationTable.SelectedItems[i]);
				}
			}
			FillParametersFromTable();
		}

		#region Методы для работы с таблицей

		private void FillCalibrationGrid()
		{
			rgvCalibrationTable.AutoGenerateColumns = true;
			rgvCalibrationTable.IsReadOnly = false;

			var rowsBinding = new Binding
			{
				Source = _rows
			};
			rgvCalibrationTable.SetBinding(Telerik.Windows.Controls.RadGridView.ItemsSourceProperty, rowsBinding);
			// Builds one column per _columns entry, each bound by indexer path to the same
			// position in the row, e.g. "[2]" for the first sensor; the IsAdded column is hidden.
			rgvCalibrationTable.Columns.Clear();
			var i = 0;
			foreach (var column in _columns)
			{
				var col = new Telerik.Windows.Controls.GridViewDataColumn
				{
					CellTemplate = new DataTemplate(typeof(String)),
					Name = column.Name,
					UniqueName = column.Name,
					DataMemberBinding = new Binding(String.Format("[{0}]",i++)),
					Width = new Telerik.Windows.Controls.GridViewLength(200, Telerik.Windows.Controls.GridViewLengthUnitType.SizeToHeader),
					Header = column.Header,
					IsVisible = column.IsVisible
				};
				rgvCalibrationTable.Columns.Add(col);
			}
		}

        /// <summary>
        /// Заполняет структуру для заполнения таблицы
        /// </summary>
        private void UpdateParametersGrid(Boolean bClearTable)
        {
			// Clearing first means an early return leaves an empty grid.
			_columns.Clear();
			_rows.Clear();

			if (SelectedSensors == null || SelectedSensors.Count == 0)
			{
				return;
			}
			
			try
			{
				lock (_syncLock)
				{
					var rowsCount = SelectedSensors[0].Sensor.SensorCalibrationTable.CalibrationTable.Count;
					var volumes = new List<Double>(SelectedSensors[0].Sensor.SensorCalibrationTable.CalibrationTable.Keys.Select(volume => volume).Select(dummy => (Double)dummy));

					// If the selected sensors have tables of different lengths, the grid stays
					// without any columns.
					if (SelectedSensors.Any(wire => wire.Sensor.SensorCalibrationTable.CalibrationTable.Count != rowsCount))
					{
						return;
					}
				
					_columns.Add(new ColumnSchema("Volume", "Литраж", true));
					_columns.Add(new ColumnSchema("IsAdded", "IsAdded", false));

					var keys = SelectedSensors[0].Sensor.SensorCalibrationTable.CalibrationTable.Keys;
					for (var i = 1; i < SelectedSensors.Count; i++)
					{
						var wire = SelectedSensors[i];
						if (wire.Sensor.SensorCalibrationTable.CalibrationTable.Keys.Count != keys.Count)
						{
							// Different volume keys leave only the two fixed columns and no rows.
							bClearTable = true;
							break;
						}
				
						if (keys.Any(key => !wire.Sensor.SensorCalibrationTable.CalibrationTable.ContainsKey(key)))
						{
							bClearTable = true;
							break;
						}
					}

					if (!bClearTable)
					{
						// Groups values by volume key in sensor order; for tables {0:100, 5:180}
						// and {0:90, 5:170} this gives rows [0, 1, 100, 90] and [5, 1, 180, 170].
						var tempDictionary = new Dictionary<Int32, List<Int32>>();

						for (var iIndex = 0; iIndex < SelectedSensors.Count; iIndex++)
						{
							var wr = SelectedSensors[iIndex];
							var calibrationTable = wr.Sensor.SensorCalibrationTable.CalibrationTable;
							
							foreach (var key in calibrationTable.Keys)
							{
								if (!tempDictionary.ContainsKey(key))
								{
									tempDictionary.Add(key, new List<Int32>());
								}

								tempDictionary[key].Add(calibrationTable[key]);
							}

							_columns.Add(new ColumnSchema(String.Format("Source{0}", iIndex), wr.ToString(), true));
						}


						foreach (var keyOfRow in tempDictionary.Keys)
						{
							var newRow = new ObservableCollection<Double>();

							for (var i = 0; i < _columns.Count; i++)
							{
								newRow.Add(0);
							}

							newRow[VolumeColumnNumber] = keyOfRow;
							// Rows loaded from stored tables are marked with IsAdded 1.
							newRow[IsAddedColumnNumber] = 1;
							for (Byte j = 0; j < tempDictionary[keyOfRow].Count; j++)
							{
								newRow[j + FixedColumnsCount] = tempDictionary[keyOfRow][j];
							}

							_rows.Add(newRow);
						}
					}
				}
			}
			catch (Exception ex)
			{
				GetError(ex);
			}
        }

		private void LstWiresSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count != 1)
			{
				return;
			}

			var chkBox = lstWires.SelectedValue as CheckBox; 

			if (chkBox == null)
			{
				return;
			}
		}

		private void AddTempChangedValue()
		{
			try
			{
				lock (_syncLock)
				{
					var row = new ObservableCollection<Double>();

					foreach (var column in _columns)
					{
						row.Add(0);
					}

					// The open row starts with zero readings at the current volume; FilterNewValue
					// fills it as packs arrive.
					row[VolumeColumnNumber] = _currentVolume;
					row[IsAddedColumnNumber] = 1;

					for (Byte i = 0; i < SelectedSensors.Count; i++)
					{
						row[i + FixedColumnsCount] = 0;
					}

					_rows.Add(row);
				}
			}
			catch (Exception ex)
			{
				GetError(ex);
			}

		}

		private void FillParametersFromTable()
		{
			// Nothing is copied while the grid lacks a column for each selected sensor.
			if (_columns.Count < SelectedSensors.Count + FixedColumnsCount)
			{
				return;
			}

			for (var iIndex = 0; iIndex < SelectedSensors.Count; iIndex++)
			{
				var wire = SelectedSensors[iIndex];
				// Each sensor's table is rebuilt from scratch from the rows.
				wire.Sensor.SensorCalibrationTable.CalibrationTable.Clear();

				foreach (var row in _rows)
				{
					var iVolume = (Int32)row[VolumeColumnNumber];
					// Volumes are truncated to Int32 keys and the first row for a volume wins, so
					// a later row with the same volume is ignored.
					if (!wire.Sensor.SensorCalibrationTable.CalibrationTable.ContainsKey(iVolume))
					{
						wire.Sensor.SensorCalibrationTable.CalibrationTable.Add(iVolume, (Int32)row[iIndex + FixedColumnsCount]);
					}
				}
			}
		}

		#endregion

		public Scout.MT600.Common.ErrorLog.ErrorDelegate OnError;

		private void GetError(Exception ex)
		{
			// Exceptions are passed to OnError when a handler is set and are otherwise dropped.
			if (OnError != null)
			{
				OnError(ex);
			}
		}
        
        #region grid

		private void RgvCalibrationTableCellEditEnded(object sender, Telerik.Windows.Controls.GridViewCellEditEndedEventArgs e)
		{
			try
			{
				if (e.NewData == e.OldData)
				{
					return;
				}

				// Any edited cell is pushed back into the sensor tables.
				FillParametersFromTable();
			}
			catch (Exception ex)
			{
				GetError(ex);
			}
		}

		private void RgvCalibrationTableCellValidating(object sender, Telerik.Windows.Controls.GridViewCellValidatingEventArgs e)
		{
			try
			{
				if (!(sender is Telerik.Windows.Controls.RadGridView))
				{
					return;
				}
                
				ushort uiNewValue;
				if (!ushort.TryParse(e.NewValue.ToString(), out uiNewValue))
				{
					e.IsValid = false;
					e.ErrorMessage = Main.Properties.Resources.EnterNumberCorrectly;
					return;
				}

				// Accepts only whole numbers from 0 to short.MaxValue (32767).
				if ((uiNewValue < ushort.MinValue) || (uiNewValue > short.MaxValue))
				{
					e.IsValid = false;
					e.ErrorMessage = String.Concat(Main.Properties.Resources.ValueNeddBeetween, short.MaxValue);
					return;
				}
				e.IsValid = true;
			}
			catch (Exception ex)
			{
				GetError(ex);
			}
		}

		private void RgvCalibrationTableSelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
		{
			if (rgvCalibrationTable.SelectedCells != null && rgvCalibrationTable.SelectedCells.Count > 0)
				btnRemove.IsEnabled = true;
            else
				btnRemove.IsEnabled = false;
		}
        
		private void RgvCalibrationTablePreparingCellForEdit(object sender, Telerik.Windows.Controls.GridViewPreparingCellForEditEventArgs e)
		{
		}

		private void RgvCalibrationTableBeginningEdit(object sender, Telerik.Windows.Controls.GridViewBeginningEditRoutedEventArgs e)
		{
		}
        #endregion
        
        #region text difference

		private void TxtDiffValuePreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Rejects typed text containing any non-digit, so decimal separators and signs cannot
			// be entered and Step is a whole number.
			if (!(e.Text.Any(ch => !Char.IsNumber(ch))))
			{
				return;
			}

			e.Handled = true;
		}
        
		private void TxtDiffValueTextChanged(object sender, TextChangedEventArgs e)
		{
			// Text with a non-digit, such as pasted text, is cleared, and Step then falls back to
			// 5.
			if (!(txtDiffValue.Text.Any(ch => !Char.IsNumber(ch))))
			{
				return;
			}

			e.Handled = true;
			txtDiffValue.Text = "";
		}

		#endregion

		private Boolean _started;

		private readonly ScoutDevice _deviceInfo;

		private readonly IConfigurationTransport _configTransport;

		private void BtnChangeWorkModeClick(object sender, RoutedEventArgs e)
		{
			if (_configTransport != null)
			{
				// Puts the device into calibration mode without starting a run or subscribing to
				// readings.
				_configTransport.SetWorkMode(_deviceInfo.Identificator, (Byte)Scout.MT600.Packs.Enums.WorkModes.Clb);
			}
		}

		private ScoutConfig.Terminal.DataPackExtension _lastPack;
	}
}
