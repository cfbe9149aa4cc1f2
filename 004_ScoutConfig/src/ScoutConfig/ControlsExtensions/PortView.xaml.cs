/*
 * Code-behind for a view that shows one WireValues as a SensorAndItsWire plus a list of its
 * sensors. Setting Source swaps the PropertyChanged subscription and then runs the parameterless
 * OnWireValuesPropertyChanged. That method rebuilds Wire, points sensorList at the Sensors
 * collection and tracks that collection's CollectionChanged, and both events rerun it. Picking a
 * list item writes it into Wire.Sensor, and Dispose drops both subscriptions.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ScoutConfig.Terminal;
using Scout.MT600.Configuration;
using System.ComponentModel;
using System.Collections.Specialized;

namespace ScoutConfig.ControlsExtensions
{
    public partial class PortView : IDisposable
    {
        private WireValues wireValues;

        public PortView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean by unsubscribing events
        /// </summary>
        public void Dispose()
        {
            if (wireValues != null)
            {
                wireValues.PropertyChanged -= OnWireValuesPropertyChanged;
                wireValues = null;
            }
            if (this.sensors != null)
            {
                sensors.CollectionChanged -= OnSensorCollectionChanged;
                sensors = null;
            }
        }


        public WireValues Source
        {
            get { return wireValues; }
            set
            {
                // The old source is unsubscribed before replacement, and its sensors subscription
                // is dropped here too; OnWireValuesPropertyChanged later subscribes to the new
                // collection.
                if (wireValues != null)
                {
                    wireValues.PropertyChanged -= OnWireValuesPropertyChanged;
                    if (sensors != null)
                    {
                        sensors.CollectionChanged -= OnSensorCollectionChanged;
                        sensors = null;
                    }
                }
                wireValues = value;
                if (wireValues != null)
                {
                    wireValues.PropertyChanged += OnWireValuesPropertyChanged;
                }
                // Wire starts on the first sensor, or with a null sensor when Sensors is null or
                // empty.
                Wire = value == null ? null : new SensorAndItsWire(value, value.Sensors == null || value.Sensors.Count == 0 ? null : value.Sensors[0]);
                OnWireValuesPropertyChanged();
            }
        }

        public static DependencyProperty WireProperty = DependencyProperty.Register("Wire", typeof(SensorAndItsWire), typeof(PortView));

        public SensorAndItsWire Wire
        {
            get
            {
                return (SensorAndItsWire)this.GetValue(PortView.WireProperty);
            }
            set
            {
                this.SetValue(PortView.WireProperty, value);
                // DataContext follows Wire, so the view's bindings resolve against the current
                // SensorAndItsWire.
                this.DataContext = value;
            }
        }

        void OnSensorCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnWireValuesPropertyChanged();
        }

        private ObservableCollection<Sensor> sensors;

        private void OnWireValuesPropertyChanged()
        {
            // if sensor for selected wire is missing at the moment, add
            if (Wire == null)
            {
                // Once Wire has been cleared, it is rebuilt with the last sensor picked in the
                // list, which may be null.
                if (wireValues != null) Wire = new SensorAndItsWire(wireValues, selectedSensor);
            }
            if (wireValues != null && wireValues.Sensors != null)
            {
                if (wireValues.Sensors.Count > 0)
                {
                    // Whenever Sensors is non-empty, Wire is rebuilt if it points at any sensor
                    // but the first. For example, after picking the third sensor, the next add or
                    // remove in the collection resets Wire to Sensors[0].
                    if (Wire != null && Wire.Sensor != wireValues.Sensors[0])
                    {
                        Wire = new SensorAndItsWire(wireValues, wireValues.Sensors[0]);
                    }
                }
                sensorList.ItemsSource = wireValues.Sensors;
                // Resubscribing only when the collection instance changes keeps one
                // CollectionChanged handler per collection.
                if (sensors != wireValues.Sensors)
                {
                    if (sensors != null) sensors.CollectionChanged -= OnSensorCollectionChanged;
                    sensors = wireValues.Sensors;
                    sensors.CollectionChanged += OnSensorCollectionChanged;
                }
            }
            else
            {
                Wire = null;
                sensorList.ItemsSource = null;
                if (sensors != null)
                {
                    sensors.CollectionChanged -= OnSensorCollectionChanged;
                    sensors = null;
                }
            }
        }

        private void OnWireValuesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the Sensors property reruns the refresh; other property changes are
            // ignored.
            switch (e.PropertyName)
            {
                case "Sensors":
                    OnWireValuesPropertyChanged();
                    break;
            }
        }

        private Sensor selectedSensor;

        private void sensorList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Events that only remove items leave selectedSensor at its last value.
            if (e.AddedItems.Count > 0)
            {
                selectedSensor = e.AddedItems[0] as Sensor;
                if (Wire != null)
                {
                    Wire.Sensor = selectedSensor;
                }
            }
        }
    }
}
