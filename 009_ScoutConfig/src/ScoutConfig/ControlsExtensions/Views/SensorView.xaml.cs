using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using ScoutConfig.Common.MVVM;
using ScoutConfig.Main.Properties;
using Scout.Common.Enums;
using Scout.MT600.Configuration;
using ScoutConfig.Main.Windows;
using ScoutConfig.SharedClasses;
using ScoutConfig.StandManagerPanel;
using ScoutConfig.Terminal;
using Scout.MT600.Common.ErrorLog;
using ScoutConfig.Windows;

namespace ScoutConfig.ControlsExtensions.Views
{
    public partial class SensorView : UserControl
    {
        /// <summary>
        /// Device, Wire and Sensor supply the numbers put into button scripts and the sensor that
        /// calibration works on.
        /// </summary>
        public static DependencyProperty DeviceProperty = DependencyProperty.Register("Device", typeof(ScoutDevice), typeof(SensorView));
        public static DependencyProperty WireProperty = DependencyProperty.Register("Wire", typeof(WireValues), typeof(SensorView));
        public static DependencyProperty SensorProperty = DependencyProperty.Register("Sensor", typeof(Sensor), typeof(SensorView));
        private DelegateCommand<object> _sensorButtonCommand;
        public SensorView()
        {
            InitializeComponent();
            SensorButtonCommand = new DelegateCommand<object>(OnSensorButtonClick);
        }

        /// <summary>
        /// Runs a SensorButton's script on the terminal through the shared LuaAdapter; any other
        /// parameter is ignored.
        /// </summary>
        private void OnSensorButtonClick(object parameter)
        {
            if (!(parameter is SensorButton))
                return;

            // Placeholders are replaced as plain text with invariant-culture numbers; when Device
            // is 5, "@NetNumber" becomes "5". A placeholder whose source is null stays in the
            // script unchanged.
            string script = ((SensorButton)parameter).ScriptText;
            if (Device != null)
                script = script.Replace("@NetNumber", Device.NetNumber.ToString(CultureInfo.InvariantCulture));

            if (Wire != null)
                script = script.Replace("@PortNumber", Wire.NetNumber.ToString(CultureInfo.InvariantCulture));

            if (Sensor != null)
                script = script.Replace("@SensorNumber", Sensor.Number.ToString(CultureInfo.InvariantCulture));

            // The main window provides the transport and the view model data that the script
            // needs.
            var win = MainWindow.Instance;
            if (win == null)
            {
                MessageBox.Show(ScoutConfig.Main.Properties.Resources.SensorView_OnSensorButtonClick_WindowException,
                    ScoutConfig.Main.Properties.Resources.SensorView_OnSensorButtonClick_Caption, MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }

            // LuaAdapter is one shared instance, so every input for this run is set before Start.
            LuaAdapter.Instance.ScriptText = script;
            LuaAdapter.Instance.ConfigTransport = win.ConfigTransport;
            LuaAdapter.Instance.DevicesInformation = win.ViewModel.DevicesInformation;
            LuaAdapter.Instance.TerminalTasks = win.ViewModel.TerminalTasks;
            LuaAdapter.Instance.Dispatcher = Dispatcher;
            if (Device != null)
            {
                // CommandModesEnum belongs to another version; here the terminal's protocol is MT600.
#if OTHER_VERSION
                LuaAdapter.Instance.LuaSetTerminalserialId(Device.Identificator.SerialId, (int) CommandModesEnum.NextAt);
#else
                LuaAdapter.Instance.LuaSetTerminalserialId(Device.Identificator.SerialId, (int) Scout.Common.Protocols.Enums.ProtocolCode.MT600);
#endif
                LuaAdapter.Instance.TerminalId = Device.Identificator;
            }
            LuaAdapter.Instance.Start();
        }

        public DelegateCommand<object> SensorButtonCommand
        {
            get { return _sensorButtonCommand; }
            set { _sensorButtonCommand = value; }
        }

        public ScoutDevice Device
        {
            get { return (ScoutDevice)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }

        public WireValues Wire
        {
            get { return (WireValues)GetValue(WireProperty); }
            set { SetValue(WireProperty, value); }
        }

        /// <summary>
        /// Moves the PropertyChanged handler from the old sensor to the new one, so only the
        /// current sensor refreshes the output view.
        /// </summary>
        public Sensor Sensor
        {
            get
            {
                return (Sensor)GetValue(SensorProperty);
            }
            set
            {
                if (Sensor != null)
                    Sensor.PropertyChanged -= Sensor_PropertyChanged;

                SetValue(SensorProperty, value);

                if (Sensor != null)
                    Sensor.PropertyChanged += Sensor_PropertyChanged;
            }
        }

        /// <summary>
        /// A DataType change reassigns the output view's sensor so that view updates.
        /// </summary>
        private void Sensor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DataType")
            {
                sensorOutputView.Sensor = Sensor;
            }
        }

        /// <summary>
        /// Walks up through Parent, or Tag where there is no parent, until a MainWindow is found;
        /// the loop ends with nothing done when neither leads further.
        /// </summary>
        private void OnBtnTarirovkaClick(object sender, RoutedEventArgs e)
        {
            var currentElement = this as FrameworkElement;
            do
            {
                if (currentElement.Tag is MainWindow)
                    currentElement = currentElement.Tag as FrameworkElement;
                else
                {
                    currentElement = currentElement.Parent as FrameworkElement ?? currentElement.Tag as FrameworkElement;
                    if (!(currentElement is MainWindow))
                        continue;
                }

                var mainWindow = (MainWindow)currentElement;

                // With no device selected, calibration is not opened.
                if (mainWindow.CurrentDevice == null)
                {
                    MessageBox.Show(ScoutConfig.Main.Properties.Resources.MainWindow_OnbtnCalibrationOne_Click_NoDeviceChecked, ScoutConfig.Main.Properties.Resources.MainWindow_Calibration, MessageBoxButton.OK, MessageBoxImage.Information);

                    return;
                }
                
                    var calibrationWindow = new CalibrationWindow(mainWindow.CurrentDevice, mainWindow.ConfigTransport);

                    // The error handler is attached only while the dialog is open and detached
                    // afterwards.
                    calibrationWindow.OnError += Scout.MT600.Common.ErrorLog.ErrorLogClass.OnGetError;

                    // Calibration covers only this view's sensor, paired with its wire.
                    var newSensors = new ObservableCollection<SensorAndItsWire> { new SensorAndItsWire(Wire,Sensor) };
                    calibrationWindow.Sensors = newSensors;

                    // The profile is saved only when the dialog returns true; false or null skips
                    // saving.
                    if (calibrationWindow.ShowDialog().GetValueOrDefault())
                    {
                        SharedStaticClass.SaveDeviceProfile(mainWindow.CurrentDevice);
                    }

                    calibrationWindow.OnError -= Scout.MT600.Common.ErrorLog.ErrorLogClass.OnGetError;

                    return;
            } while (currentElement != null);
            
        }

        /// <summary>
        /// Keeps the output view, the template content and the combo's enabled state in step with
        /// the sensor's data type.
        /// </summary>
        private void CmbDataTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            sensorOutputView.Sensor = Sensor;

            if (Sensor != null)
            {
                GrupBoxTemplateSelector.Content = Sensor.DataType;

                if (Sensor.CurrentCapability != null)
                {

                    //if no data types or if in selected capability only one data type
                    if (Sensor.SensorCapabilities.Count < 2 || Sensor.CurrentCapability.IsFixed)
                    {
                        cmbDataType.IsEnabled = false;

                        return;
                    }
                    //if data types are many
                    cmbDataType.IsEnabled = true;
                    Sensor.SetNoFixedDataType();
                }
            }
        }

        /// <summary>
        /// Writes this wire's port settings for Device through the main window.
        /// </summary>
        private void OnBtnSaveOneWireOnClick(object sender, RoutedEventArgs e)
        {
            MainWindow.Instance.WritePortPreferences(Wire, Device);
        }
    }
}
