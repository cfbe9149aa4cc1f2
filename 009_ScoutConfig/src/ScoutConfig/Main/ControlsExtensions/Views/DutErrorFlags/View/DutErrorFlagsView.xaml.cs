/*
 * A user control that picks one sensor's readings out of a dictionary keyed by sensor number and
 * exposes them as SensorValue for binding. Setting Sensor or SensorValues triggers a callback that
 * recomputes SensorValue, and the control follows the current dictionary's CollectionChanged so
 * that later edits also update it. SensorValue becomes null when either input is null or the
 * sensor's number has no entry. The CLR setters also raise PropertyChanged alongside the
 * dependency property change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Scout.MT600.Configuration;
using ScoutConfig.ControlsExtensions.Views.DutErrorFlags.ViewModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using ScoutConfig.SharedClasses;
using System.Collections.Generic;
using ScoutConfig.Terminal;

namespace ScoutConfig.Main.ControlsExtensions.Views.DutErrorFlags.View
{
    /// <summary>
    /// Interaction logic for DutErrorFlagsView.xaml
    /// </summary>
    public partial class DutErrorFlagsView : UserControl, INotifyPropertyChanged
    {
        public DutErrorFlagsViewModel ViewModel;

        public DutErrorFlagsView()
        {
            InitializeComponent();

            ViewModel = new DutErrorFlagsViewModel();
        }

		
		public ObservableDictionary<byte,SensorValues> SensorValues
        {
            get { return (ObservableDictionary<byte,SensorValues>)GetValue(SensorValuesProperty); }
			set 
			{
				SetValue(SensorValuesProperty, value);
				OnPropertyChanged("SensorValues");
			}
        }

        public Sensor Sensor
        {
            get { return (Sensor)GetValue(SensorProperty); }
			set 
			{
				SetValue(SensorProperty, value);
				OnPropertyChanged("Sensor");
			}
        }

        /// <summary>
        /// Its change callback moves the CollectionChanged subscription from the old dictionary to
        /// the new one before it reselects SensorValue.
        /// </summary>
        public static DependencyProperty SensorValuesProperty =
            DependencyProperty.Register("SensorValues", typeof (ObservableDictionary<byte,SensorValues>), typeof (DutErrorFlagsView),
                                        new FrameworkPropertyMetadata(null, OnSensorValuesPropertyChanged));

        public static DependencyProperty SensorProperty =
            DependencyProperty.Register("Sensor", typeof (Sensor), typeof (DutErrorFlagsView),
                                        new FrameworkPropertyMetadata(null, OnSensorPropertyChanged));

        /// <summary>
        /// This property holds the derived reading and has no change callback; only this control's
        /// code writes it, through the SensorValue setter.
        /// </summary>
        public static DependencyProperty SensorValueProperty =
            DependencyProperty.Register("SensorValue", typeof(SensorValues), typeof(DutErrorFlagsView));

        private static void OnSensorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (DutErrorFlagsView) d;
            view.UpdateSensorValue();
        }

        private static void OnSensorValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (DutErrorFlagsView)d;
            var oldValues = e.OldValue as ObservableDictionary<byte,SensorValues>;
            if (oldValues != null)
            {
                // This detaches from a replaced dictionary so that its later changes no longer
                // overwrite SensorValue for this control.
                oldValues.CollectionChanged -= view.SensorValuesCollectionChanged;
            }
            view.SensorValuesPropertyChanged();
        }

        protected void SensorValuesPropertyChanged()
        {
            if (SensorValues !=null)
            {
                // Removing the handler before adding it keeps a single subscription when the same
                // dictionary is assigned again, so each change is handled once.
                SensorValues.CollectionChanged -= SensorValuesCollectionChanged;
                SensorValues.CollectionChanged += SensorValuesCollectionChanged;
            }
            UpdateSensorValue();
        }

        private void SensorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A collection change with no sensor selected clears SensorValue instead of matching
            // keys.
            if (Sensor == null)
            {
                SensorValue = null;
                return;
            }
            if ((e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace) && e.NewItems != null)
            {
                // Only added or replacing entries whose key equals the sensor number count, and the
                // first match wins; removals and resets reselect SensorValue from the current readings.
                foreach(KeyValuePair <byte,SensorValues> item in e.NewItems.Cast<KeyValuePair<byte,SensorValues>>().Where(item => item.Key == Sensor.Number))
                {
                    SensorValue = item.Value;
                    break;
                }
            }
            else
            {
                UpdateSensorValue();
            }
        }

        protected void UpdateSensorValue()
        {
            if (Sensor == null || SensorValues == null )
            {
                SensorValue = null;
                return;
            }

            // This is a direct key lookup. With Sensor.Number 2 and keys {1, 2}, it yields the
            // entry for key 2. With keys {1} only, it yields null.
            SensorValue = SensorValues.ContainsKey(Sensor.Number) ? SensorValues[Sensor.Number] : null;
            
        }

        public SensorValues SensorValue
        {
            get { return (SensorValues)GetValue(SensorValueProperty); }
			set 
			{
				SetValue(SensorValueProperty, value);
				OnPropertyChanged("SensorValue");
			}
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
