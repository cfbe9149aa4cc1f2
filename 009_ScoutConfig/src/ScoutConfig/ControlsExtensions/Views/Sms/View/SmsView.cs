/*
 * Tracks, in SensorValue, the readings entry of SensorValues keyed by the number of the current
 * Sensor, for use by the SMS view's bindings. Assigning either input runs a change callback that
 * recomputes the selection. A new dictionary takes over the CollectionChanged subscription from
 * the old one, and later additions, replacements, removals and resets in it update SensorValue.
 * Setting a property through its CLR wrapper also raises PropertyChanged with the same name.
 * Construction builds a fresh SmsViewModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ScoutConfig.ControlsExtensions.Views.Sms.ViewModel;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using Scout.MT600.Configuration;

namespace ScoutConfig.ControlsExtensions.Views.Sms.View
{
    /// <summary>
    /// Interaction logic for SmsView.xaml
    /// </summary>
    public partial class SmsView : UserControl, INotifyPropertyChanged
    {
        public SmsViewModel ViewModel;

        /// <summary>
        /// With no dictionary supplied, the null default makes UpdateSensorValue report no reading.
        /// </summary>
        public static DependencyProperty SensorValuesProperty = DependencyProperty.Register("SensorValues", typeof(ObservableDictionary<byte, SensorValues>), typeof(SmsView), new FrameworkPropertyMetadata(null, OnSensorValuesPropertyChanged));
        public ObservableDictionary<byte, SensorValues> SensorValues { get { return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty); } set { SetValue(SensorValuesProperty, value); OnPropertyChanged("SensorValues"); } }

        public static DependencyProperty SensorProperty = DependencyProperty.Register("Sensor", typeof(Sensor), typeof(SmsView), new FrameworkPropertyMetadata(null, OnSensorPropertyChanged));
        public Sensor Sensor { get { return (Sensor)GetValue(SensorProperty); } set { SetValue(SensorProperty, value); OnPropertyChanged("Sensor"); } }
        private static void OnSensorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { ((SmsView)d).UpdateSensorValue(); }
        /// <summary>
        /// Without unhooking the old dictionary here, its later changes would keep overwriting
        /// SensorValue after a new dictionary was assigned.
        /// </summary>
        private static void OnSensorValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>; if (oldValues != null) oldValues.CollectionChanged -= ((SmsView)d).SensorValuesCollectionChanged; ((SmsView)d).SensorValuesPropertyChanged(); }
        protected void SensorValuesPropertyChanged()
        {
            if (SensorValues != null)
            {
                // The remove-then-add pair guarantees a single subscription to the current
                // dictionary, however many times this is called.
                SensorValues.CollectionChanged -= SensorValuesCollectionChanged;
                SensorValues.CollectionChanged += SensorValuesCollectionChanged;
            }

            UpdateSensorValue();
        }
        private void SensorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // With no sensor selected, any change to the dictionary clears the selection.
            if (Sensor == null)
            {
                SensorValue = null;
                return;
            }

            // Additions and replacements are matched, the first new entry keyed by the sensor
            // number winning; removals and resets reselect SensorValue from the current readings.
            if ((e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace) && e.NewItems != null)
            {
                // Only keys equal to Sensor.Number count. With Sensor.Number 5 and a Replace of
                // key 2, nothing matches and the current SensorValue stays.
                foreach (KeyValuePair<byte, SensorValues> item in e.NewItems.Cast<KeyValuePair<byte, SensorValues>>().Where(item => item.Key == Sensor.Number))
                { SensorValue = item.Value; return; }
            }
            else
                UpdateSensorValue();
        }
        /// <summary>
        /// Indexing is guarded by ContainsKey, so an absent sensor number yields null instead of a
        /// lookup failure.
        /// </summary>
        protected void UpdateSensorValue()
        {
            if (Sensor == null || SensorValues == null)
                SensorValue = null;
            else
                SensorValue = SensorValues.ContainsKey(Sensor.Number) ? SensorValues[Sensor.Number] : null;
        }

        public static DependencyProperty SensorValueProperty = DependencyProperty.Register("SensorValue", typeof(SensorValues), typeof(SmsView));
        /// <summary>
        /// This is the output property: other code reads or binds to it, while the methods above
        /// compute it.
        /// </summary>
        public SensorValues SensorValue { get { return (SensorValues)GetValue(SensorValueProperty); } set { SetValue(SensorValueProperty, value); OnPropertyChanged("SensorValue"); } }


        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName) { PropertyChangedEventHandler handler = PropertyChanged; if (handler != null) { handler(this, new PropertyChangedEventArgs(propertyName)); } }

        public SmsView()
        {
            InitializeComponent();
            // This view's own model instance; nothing in this file passes it to the XAML.
            ViewModel = new SmsViewModel();
        }
    }
}
