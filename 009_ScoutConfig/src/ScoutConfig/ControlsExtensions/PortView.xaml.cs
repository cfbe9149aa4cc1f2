/*
 * Shows a port's wire and lets the user choose one of its sensors. Setting Source subscribes to
 * the wire's PropertyChanged and wraps the wire with its first sensor in a SensorAndItsWire, which
 * becomes both the Wire dependency property and the DataContext. SelectDefaultSensor then binds
 * sensorList to the wire's Sensors and subscribes to that collection. Any change to the Sensors
 * property or collection reruns SelectDefaultSensor, which puts the first sensor back in Wire,
 * while a choice in the list writes that sensor into Wire. Dispose drops both subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Scout.Common;
using Scout.MT600.Common.ErrorLog;
using System.Collections.ObjectModel;
using Scout.MT600.Configuration;
using System.Collections.Specialized;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions
{
    /// <summary>
    /// PortView control. Показ свойств порта.
    /// </summary>
    public partial class PortView : UserControl, IDisposable
    {
        /// <summary>
        /// Values set through SetValue or a binding bypass the Wire setter, so only assignments
        /// through the CLR property update DataContext.
        /// </summary>
        public static DependencyProperty WireProperty =
            DependencyProperty.Register("Wire", typeof(SensorAndItsWire), typeof(PortView));

        private WireValues _source;
        private ObservableCollection<Sensor> _sensors;
        /// <summary>
        /// Last sensor chosen in sensorList; it is read only when SelectDefaultSensor has to
        /// rebuild a missing Wire.
        /// </summary>
        private Sensor _currentSensor;

        public PortView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            if (_source != null)
            {
                _source.PropertyChanged -= WirePropertyChanged;
                _source = null;
            }
            if (_sensors != null)
            {
                _sensors.CollectionChanged -= SensorsCollectionChanged;
                _sensors = null;
            }
        }

        public WireValues Source
        {
            get { return _source; }
            set
            {
                // Detach from the old wire and its sensor collection first, so their later changes
                // no longer reach this control.
                if (_source != null)
                {
                    _source.PropertyChanged -= WirePropertyChanged;
                    if (_sensors != null)
                    {
                        _sensors.CollectionChanged -= SensorsCollectionChanged;
                        _sensors = null;
                    }
                }
                _source = value;
                if (_source != null)
                {
                    _source.PropertyChanged += WirePropertyChanged;
                }
                // With a null or empty Sensors list the wrapper starts with a null sensor.
                Wire = (value == null) ? null : new SensorAndItsWire(value, value.Sensors == null || value.Sensors.Count == 0 ? null : value.Sensors[0]);
                SelectDefaultSensor();
            }
        }

        public SensorAndItsWire Wire
        {
            get { return (SensorAndItsWire)GetValue(WireProperty); }
            set
            {
                SetValue(WireProperty, value);
                DataContext = value;
            }
        }

        private void SensorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SelectDefaultSensor();

        }

        private void SelectDefaultSensor()
        {
            // Wire is null here after the else branch cleared it for a null Sensors; when Sensors
            // later gets a value, Wire is rebuilt with the last chosen sensor.
            if (Wire == null && _source != null) { Wire = new SensorAndItsWire(_source, _currentSensor); }
            if (_source != null && _source.Sensors != null)
            {
                if (_source.Sensors.Count > 0)
                {
                    // A new wrapper is created only when the sensor differs: for Sensors [A, B]
                    // with Wire on B, Wire moves to A, and a Wire already on A is kept.
                    if (Wire != null &&Wire.Sensor != _source.Sensors[0])
                    {
                        Wire = new SensorAndItsWire(_source, _source.Sensors[0]);
                    }
                }
                sensorList.ItemsSource = _source.Sensors;

                // Hooked once per collection; a replaced collection is unhooked first.
                if (_sensors != _source.Sensors)
                {
                    if (_sensors != null) _sensors.CollectionChanged -= SensorsCollectionChanged;
                    _sensors = _source.Sensors;

                    _sensors.CollectionChanged += SensorsCollectionChanged;
                }

            }
            else
            {
                // With no sensor list, the display is cleared and the collection subscription is
                // dropped.
                Wire = null;
                sensorList.ItemsSource = null;

                if (_sensors != null)
                {
                    _sensors.CollectionChanged -= SensorsCollectionChanged;
                    _sensors = null;
                }

            }
        }

        private void WirePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Sensors":
                    SelectDefaultSensor();
                    break;
                default:
                    break;
            }


        }

        private void SensorListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
            if (e.AddedItems.Count > 0)
            {
                
                // Only the first added item is used, and an item that is not a Sensor gives null.
                _currentSensor = e.AddedItems[0] as Sensor;
                if (Wire != null)
                {
                    // The sensor is changed on the existing wrapper, so DataContext stays the same
                    // object.
                    Wire.Sensor = _currentSensor;
           
                }
            }
        }
    }
}
