/*
 * Code-behind for a sensor panel driven by three dependency properties: Device, Wire and Sensor. A
 * sensor button puts their numbers into a script's placeholders, loads the script into the shared
 * LuaAdapter singleton together with the main window's transport and state, and starts it. The
 * calibration button finds the main window, opens a modal calibration dialog for this one sensor,
 * and saves the device profile when the dialog is confirmed. The Sensor setter keeps a
 * PropertyChanged subscription, so the output view is refreshed when measured parameters or the
 * data type change.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Scout.MT600.Configuration;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Windows;
using DelegateCommand = Telerik.Windows.Controls.DelegateCommand;

namespace ScoutConfig.ControlsExtensions.Views
{
    /// <summary>
    /// Interaction logic for SensorView.xaml
    /// </summary>
    public partial class SensorView
    {
        public static readonly DependencyProperty DeviceProperty =
            DependencyProperty.Register(@"Device", typeof (ScoutDevice), typeof (SensorView));

        public static readonly DependencyProperty WireProperty =
            DependencyProperty.Register(@"Wire", typeof (WireValues), typeof (SensorView));

        public static readonly DependencyProperty SensorProperty =
            DependencyProperty.Register(@"Sensor", typeof (Sensor), typeof (SensorView));

        public SensorView()
        {
            InitializeComponent();
            SensorButtonCommand = new DelegateCommand(OnSensorButtonClick);
        }

        /// <summary>
        /// Only a SensorButton parameter is handled. Each placeholder is replaced only when its
        /// property is set, using invariant digits. For example, a Device NetNumber of 3 turns
        /// "[$DEVICE]" into "3", while a null Wire leaves "[$WIRE]" in the script as written.
        /// </summary>
        private void OnSensorButtonClick(object b)
        {
            if (!(b is SensorButton)) return;
            var sensorButton = (SensorButton) b;
            var script = sensorButton.ScriptText;
            if (Device != null)
                script = script.Replace(@"[$DEVICE]", Device.NetNumber.ToString(CultureInfo.InvariantCulture));
            if (Wire != null)
                script = script.Replace(@"[$WIRE]", Wire.NetNumber.ToString(CultureInfo.InvariantCulture));
            if (Sensor != null)
                script = script.Replace(@"[$SENSOR]", Sensor.Number.ToString(CultureInfo.InvariantCulture));
            // Without a main window the script is never handed to the adapter; only a warning is
            // shown.
            var mainWindow = MainWindow.Instance;
            if (mainWindow == null)
            {
                MessageBox.Show(Properties.Resources.SensorView_OnSensorButtonClick_WindowException,
                    Properties.Resources.SensorView_OnSensorButtonClick_Caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The adapter is a shared singleton, so every field is set before Start, and each
            // click overwrites the previous run's settings.
            StandManagerPanel.LuaAdapter.Instance.ScriptText = script;
            StandManagerPanel.LuaAdapter.Instance.ConfigTransport = mainWindow.ConfigTransport;
            StandManagerPanel.LuaAdapter.Instance.DevicesInformation = mainWindow.ViewModel.DevicesInformation;
            StandManagerPanel.LuaAdapter.Instance.TerminalTasks = mainWindow.ViewModel.TerminalTasks;
            StandManagerPanel.LuaAdapter.Instance.Dispatcher = Dispatcher;
            // With no Device, the serial and terminal id from an earlier run stay on the
            // singleton.
            if (Device != null)
            {
                StandManagerPanel.LuaAdapter.Instance.LuaSetTerminalserialId(
                    Device.Identificator.SerialId, 14);
                StandManagerPanel.LuaAdapter.Instance.TerminalId = Device.Identificator;
            }
            StandManagerPanel.LuaAdapter.Instance.Start();
        }

        public DelegateCommand SensorButtonCommand { get; set; }

        public ScoutDevice Device
        {
            get { return (ScoutDevice) GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }

        public WireValues Wire
        {
            get { return (WireValues) GetValue(WireProperty); }
            set { SetValue(WireProperty, value); }
        }


        /// <summary>
        /// WPF bindings call SetValue directly, so this subscription logic runs only when code
        /// assigns the property. The old sensor is unsubscribed before the swap so it stops
        /// refreshing this view.
        /// </summary>
        public Sensor Sensor
        {
            get { return (Sensor) GetValue(SensorProperty); }
            set
            {
                if (Sensor != null)
                {
                    Sensor.PropertyChanged -= SensorPropertyChanged;
                }
                SetValue(SensorProperty, value);
                if (Sensor != null)
                    Sensor.PropertyChanged += SensorPropertyChanged;
            }
        }


        /// <summary>
        /// Only a MeasuredParameters change re-pushes the sensor to the output view.
        /// </summary>
        private void SensorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == @"MeasuredParameters")
            {
                sensorOutputView.Sensor = Sensor;
            }
        }

        /// <summary>
        /// Walks up through logical parents, falling back to Tag, until it reaches the MainWindow.
        /// If the walk runs out of parents, nothing happens.
        /// </summary>
        private void btnTarirovka_Click(object sender, RoutedEventArgs e)
        {
            FrameworkElement parent = this;
            while (parent != null)
            {
                // A Tag holding the MainWindow is a shortcut straight to it. Otherwise the walk
                // steps one level up and keeps looping until it lands on the MainWindow.
                if (parent.Tag as MainWindow == null)
                {
                    parent = parent.Parent as FrameworkElement ?? parent.Tag as FrameworkElement;
                    if (!(parent is MainWindow))
                    {
                        continue;
                    }
                }
                else
                {
                    parent = parent.Tag as FrameworkElement;
                }
                var mainWindow = (MainWindow) parent;
                if (mainWindow.CurrentDevice == null)
                {
                    MessageBox.Show(Properties.Resources.MainWindow_OnbtnCalibrationOne_Click_NoDeviceChecked,
                        Properties.Resources.MainWindow_Calibration, MessageBoxButton.OK, MessageBoxImage.Information);
                    break;
                }
                // The dialog works on the main window's current device, not on this view's Device,
                // and it is given only this view's wire and sensor pair.
                var calibrationWindow = new CalibrationWindow(mainWindow.CurrentDevice,
                    mainWindow.ConfigTransport);
                calibrationWindow.OnError += ErrorLogClass.OnGetError;
                calibrationWindow.Sensors =
                    new ObservableCollection<SensorAndItsWire>
                    {
                        new SensorAndItsWire(Wire, Sensor)
                    };
                var result = calibrationWindow.ShowDialog();
                // ShowDialog returns a nullable bool. Only true saves the profile; false or null
                // discards the result.
                if (result != null && (bool) result)
                {
                    SharedStaticClass.SaveDeviceProfile(mainWindow.CurrentDevice);
                }
                // The error handler is attached only for the dialog's lifetime.
                calibrationWindow.OnError -= ErrorLogClass.OnGetError;
                break;
            }
        }

        private void cmbDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            sensorOutputView.Sensor = Sensor;
        }

        /// <summary>
        /// Passes the current Wire and Device as they are, even when either one is null.
        /// </summary>
        private void buttonWriteExpModeSetting_Click(object sender, RoutedEventArgs e)
        {
            StandManagerPanel.LuaAdapter.Instance.WritePortPreferences(Wire, Device);
        }
    }
}
