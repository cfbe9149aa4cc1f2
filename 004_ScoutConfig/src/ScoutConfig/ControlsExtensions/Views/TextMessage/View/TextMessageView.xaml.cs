/*
 * A WPF user control that selects one sensor's entry from a dictionary of sensor values keyed by
 * sensor number and publishes it as SensorValue for its bindings. Sensor and SensorValues are
 * dependency properties whose change callbacks both end in UpdateSensorValue, which looks the
 * sensor's number up in the dictionary. Replacing the dictionary moves the CollectionChanged
 * handler from the old instance to the new one. After that, additions and replacements for the
 * shown sensor update SensorValue from the event's new items, and any other change triggers a full
 * lookup again. The property setters also raise PropertyChanged, but only when they are used from
 * code, since bindings write through SetValue.
 */
using Scout.MT600.Configuration;
using Scout.MT600.Packs.ConfigurationPacks;
using ScoutConfig.ControlsExtensions.Views.TextMessage.ViewModel;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ScoutConfig.ControlsExtensions.Views.TextMessage.View
{
    /// <summary>
    /// Interaction logic for TextMessageView.xaml
    /// </summary>
    public partial class TextMessageView : UserControl, INotifyPropertyChanged
    {
        public TextMessageViewModel ViewModel;

        public TextMessageView()
        {
            InitializeComponent();
            ViewModel = new TextMessageViewModel();
        }

        /// <summary>
        /// Starts as null. SensorValuesPropertyChanged runs on every change, including a change
        /// back to null.
        /// </summary>
        public static readonly DependencyProperty SensorValuesProperty = DependencyProperty.Register("SensorValues", typeof(ObservableDictionary<byte, SensorValues>), typeof(TextMessageView), new FrameworkPropertyMetadata((ObservableDictionary<byte, SensorValues>)null, SensorValuesPropertyChanged));

        public ObservableDictionary<byte, SensorValues> SensorValues
        {
            get { return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty); }
            set
            {
                this.SetValue(SensorValuesProperty, value);
                // This is raised only for assignments made in code. Binding updates reach the
                // change callback instead.
                OnPropertyChanged("SensorValues");
            }
        }

        /// <summary>
        /// Changing the sensor re-runs the lookup against the current dictionary, so switching from
        /// sensor 1 to sensor 2 shows entry 2, or null if the dictionary has no entry 2.
        /// </summary>
        public static readonly DependencyProperty SensorProperty = DependencyProperty.Register("Sensor", typeof(Sensor), typeof(TextMessageView), new FrameworkPropertyMetadata((Sensor)null, SensorPropertyChanged));

        public Sensor Sensor
        {
            get { return (Sensor)GetValue(SensorProperty); }
            set
            {
                this.SetValue(SensorProperty, value);
                OnPropertyChanged("Sensor");
            }

        }

        private static void SensorPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            TextMessageView sensorsView = (TextMessageView)o;
            sensorsView.UpdateSensorValue();
        }

        private static void SensorValuesPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            TextMessageView view = (TextMessageView)o;
            // Without this unhook, a dictionary that has been replaced would keep overwriting
            // SensorValue when its own contents change.
            var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
            if (oldValues != null)
                oldValues.CollectionChanged -= view.SensorValues_CollectionChanged;
            view.SensorValuesPropertyChanged();
        }


        protected void SensorValuesPropertyChanged()
        {
            if (SensorValues != null)
            {
                // Detaching first keeps a single subscription if the same dictionary is assigned
                // again.
                SensorValues.CollectionChanged -= new NotifyCollectionChangedEventHandler(SensorValues_CollectionChanged);
                SensorValues.CollectionChanged += new NotifyCollectionChangedEventHandler(SensorValues_CollectionChanged);
            }

            // The lookup also runs when SensorValues became null, which clears SensorValue.
            UpdateSensorValue();
        }

        /// <summary>
        /// Add and Replace actions are matched against the new items, as they are raised before
        /// the dictionary stores the value; removals and resets recompute SensorValue from the
        /// whole dictionary.
        /// </summary>
        void SensorValues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // No sensor means nothing to match, so any collection change clears the shown value.
            if (Sensor == null)
            {
                SensorValue = null;
                return;
            }

            // NewItems holds key/value pairs. A pair for another sensor number matches nothing,
            // and SensorValue is left as it was.
            if ((e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace) && e.NewItems != null)
            {
                // The first pair whose key equals the sensor's number is used. For example, with
                // Sensor.Number 5, a Replace carrying key 5 sets SensorValue to that pair's value.
                foreach (var newSensorValue in e.NewItems
                    .Cast<KeyValuePair<byte, SensorValues>>()
                    .Where(kvp => kvp.Key == Sensor.Number))
                {
                    SensorValue = newSensorValue.Value;
                    break;
                }
            }
            else
            {
                // Remove, Reset and Move carry no usable new item for this sensor, so the value is
                // looked up again from the whole dictionary.
                UpdateSensorValue();
            }
        }

        protected void UpdateSensorValue()
        {
            // Either input missing yields null, so the bound template shows no values.
            if (this.Sensor == null || SensorValues == null)
            {
                SensorValue = null;
                return;
            }

            // A number absent from the dictionary gives null rather than an indexer lookup on a
            // missing key.
            SensorValue = SensorValues.ContainsKey(this.Sensor.Number) ? SensorValues[this.Sensor.Number] : null;
        }

        public static readonly DependencyProperty SensorValueProperty = DependencyProperty.Register("SensorValue",
            typeof(SensorValues), typeof(TextMessageView));

        public SensorValues SensorValue
        {
            get
            {
                return (SensorValues)GetValue(SensorValueProperty);
            }
            set
            {
                // The notification goes out before SetValue runs, so a handler that reads
                // SensorValue still gets the old value.
                this.OnPropertyChanged("SensorValue");
                SetValue(SensorValueProperty, value);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps the null check and the invocation on the same delegate if a
            // subscriber detaches in between.
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }     
    }
}
