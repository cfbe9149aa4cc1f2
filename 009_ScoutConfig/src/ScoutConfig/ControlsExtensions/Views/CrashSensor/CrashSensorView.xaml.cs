/*
 * Selects one entry, SensorValue, from a byte-keyed dictionary of sensor readings, using the bound
 * Sensor's Number as the key. Changing either dependency property, Sensor or SensorValues,
 * recomputes the selection through UpdateSensorValue. The control also listens to the dictionary's
 * CollectionChanged event, so added, replaced, removed or reset entries keep SensorValue current.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Scout.MT600.Configuration;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Views.CrashSensor
{
    /// <summary>
    /// Interaction logic for CrashSensorView.xaml
    /// </summary>
    public partial class CrashSensorView : UserControl, INotifyPropertyChanged
    {
        #region VIEWMODEL

        public CrashSensorViewModel ViewModel;

        public CrashSensorView()
        {

            InitializeComponent();

            ViewModel = new CrashSensorViewModel();

            // The control is its own DataContext, so bindings in its XAML resolve against these
            // dependency properties.
            this.DataContext = this;
        }

        public ObservableDictionary<byte, SensorValues> SensorValues
        {
            get { return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty); }
            // WPF bindings write through SetValue directly and skip this setter, so this
            // PropertyChanged event is raised only when code assigns the property.
            set
            {
                SetValue(SensorValuesProperty, value);
                OnPropertyChanged("SensorValues");
            }
        }

        public Scout.MT600.Configuration.Sensor Sensor
        {
            get { return (Scout.MT600.Configuration.Sensor)GetValue(SensorProperty); }
            set
            {
                SetValue(SensorProperty, value);
                OnPropertyChanged("Sensor");
            }
        }

        /// <summary>
        /// The change callback moves the CollectionChanged subscription from the old dictionary to
        /// the new one.
        /// </summary>
        public static DependencyProperty SensorValuesProperty = DependencyProperty.Register("SensorValues", typeof(ObservableDictionary<byte, SensorValues>),
            typeof(CrashSensorView),
            new FrameworkPropertyMetadata(default(ObservableDictionary<byte, SensorValues>),
                 OnSensorValuesPropertyChanged));

        public static DependencyProperty SensorProperty = DependencyProperty.Register("Sensor", typeof(Scout.MT600.Configuration.Sensor),
            typeof(CrashSensorView),
            new FrameworkPropertyMetadata(default(Scout.MT600.Configuration.Sensor), OnSensorPropertyChanged));

        private static void OnSensorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CrashSensorView instance = (CrashSensorView)d;
            instance.UpdateSensorValue();
        }

        private static void OnSensorValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CrashSensorView instance = (CrashSensorView)d;
            var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
            // Detaching from the replaced dictionary keeps its later edits from overwriting
            // SensorValue.
            if (oldValues != null)
                oldValues.CollectionChanged -= instance.SensorValuesCollectionChanged;
            instance.SensorValuesPropertyChanged();
        }

        protected void SensorValuesPropertyChanged()
        {
            if (SensorValues != null)
            {
                // Removing before adding leaves exactly one subscription, even if this runs twice
                // for the same dictionary, so each change is handled once.
                SensorValues.CollectionChanged -= SensorValuesCollectionChanged;
                SensorValues.CollectionChanged += SensorValuesCollectionChanged;
            }

            UpdateSensorValue();
        }

        /// <summary>
        /// Add and Replace notifications are matched for entries whose key equals Sensor.Number;
        /// removals and resets reselect SensorValue from the whole dictionary.
        /// </summary>
        private void SensorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Without a sensor there is no key to match, so the selection is cleared.
            if (Sensor == null)
            {
                SensorValue = null;
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {

                // Only the changed items are checked, and the first one whose key matches wins.
                // For example, with Sensor.Number 3, adding key 5 leaves SensorValue unchanged,
                // while adding key 3 selects its value. If nothing matches, the current selection
                // stays as it is.
                if (e.NewItems != null)
                    foreach (var item in e.NewItems.Cast<KeyValuePair<byte, SensorValues>>().
                        Where(item => item.Key == Sensor.Number))
                    {
                        SensorValue = item.Value;
                        return;
                    }
            }
            else
            {
                // Remove, Move and Reset rescan the whole dictionary, because the removed entry
                // may be the one currently selected.
                UpdateSensorValue();
            }
        }

        protected void UpdateSensorValue()
        {
            // If either input is null, the result is null rather than a stale value.
            if (Sensor == null || SensorValues == null)
            {
                SensorValue = null;
                return;
            }

            // The ContainsKey check avoids a KeyNotFoundException, and a sensor with no entry
            // yields null.
            SensorValue = SensorValues.ContainsKey(Sensor.Number) ? SensorValues[Sensor.Number] : null;
        }


        public SensorValues SensorValue
        {
            get { return (SensorValues)GetValue(SensorValueProperty); }
            set
            {
                OnPropertyChanged("SensorValue");
                SetValue(SensorValueProperty, value);
            }
        }

        /// <summary>
        /// No change callback is registered, so setting SensorValue triggers no further
        /// recomputation.
        /// </summary>
        public static DependencyProperty SensorValueProperty = DependencyProperty.Register("SensorValue", typeof(SensorValues),
            typeof(CrashSensorView));



        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means a subscriber detaching between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }


        #endregion VIEWMODEL

    }
}
