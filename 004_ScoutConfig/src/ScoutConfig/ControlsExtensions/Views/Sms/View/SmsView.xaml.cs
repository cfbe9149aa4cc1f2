/*
 * Picks, from a byte-keyed collection of sensor readings, the one whose key equals the bound
 * Sensor's Number and exposes it as SensorValue for the XAML to bind. Two inputs drive it, Sensor
 * and SensorValues. Changing either one recomputes SensorValue through UpdateSensorValue. Changing
 * SensorValues also moves the CollectionChanged subscription from the old collection to the new
 * one, so readings added later still reach the view. A missing sensor, collection or matching key
 * leaves SensorValue null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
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
	public partial class SmsView : UserControl, INotifyPropertyChanged
	{
		#region Fields

		/// <summary>
		/// Created by the constructor; as a plain field, replacing it raises no change
		/// notification.
		/// </summary>
		public SmsViewModel ViewModel;

		#endregion //Fields

		#region Dependency properties


		/// <summary>
		/// The change callback rewires collection subscriptions and recomputes SensorValue; the
		/// default is null.
		/// </summary>
		public static DependencyProperty SensorValuesProperty = DependencyProperty.Register(
			"SensorValues",
			typeof (ObservableDictionary<byte, SensorValues>),
			typeof (SmsView),
			new FrameworkPropertyMetadata(null, SensorValuesPropertyChanged));

		/// <summary>
		/// Значения датчиков
		/// </summary>
		public ObservableDictionary<byte, SensorValues> SensorValues
		{
			get { return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty); }
			set
			{
				// Only assignments through this wrapper raise PropertyChanged; a WPF binding
				// writes through SetValue directly, so then only the dependency property callback
				// runs.
				SetValue(SensorValuesProperty, value);
				OnPropertyChanged("SensorValues");
			}
		}

        /// <summary>
        /// Changing the sensor recomputes SensorValue from the current collection without touching
        /// any subscription.
        /// </summary>
        public static DependencyProperty SensorProperty = DependencyProperty.Register(
            "Sensor",
            typeof(Sensor),
            typeof(SmsView),
            new FrameworkPropertyMetadata(null, SensorPropertyChanged));

        public Sensor Sensor
        {
            get { return (Sensor)GetValue(SensorProperty); }
            set
            {
                SetValue(SensorProperty, value);
                OnPropertyChanged("Sensor");
            }
        }

        static void SensorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            var reporttView = (SmsView)d;
            reporttView.UpdateSensorValue();	
		}


		static void SensorValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            var reporttView = (SmsView)d;
            // Detaching from the previous collection stops it from pushing readings into this view
            // after it has been replaced.
            var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
            if (oldValues != null)
                oldValues.CollectionChanged -= reporttView.SensorValuesOnCollectionChanged;
            reporttView.SensorValuesPropertyChanged();
		}

        protected void SensorValuesPropertyChanged()
        {
            if (SensorValues != null)
            {
                // Removing before adding keeps exactly one subscription even when this runs again
                // for the same collection; removing a handler that is not attached does nothing.
                SensorValues.CollectionChanged -= SensorValuesOnCollectionChanged; //Update values;
                SensorValues.CollectionChanged += SensorValuesOnCollectionChanged; //Update values;
            }
            UpdateSensorValue();	
        }

        /// <summary>
        /// Only Add notifications carrying items are handled, so removals, replacements and resets
        /// leave SensorValue unchanged. For example, if a pair with key 3 is added while
        /// Sensor.Number is 3, its value becomes SensorValue; pairs with other keys are ignored.
        /// </summary>
        void SensorValuesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (Sensor == null)
            {
                SensorValue = null;
                return;
            }

            if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Add &&
                notifyCollectionChangedEventArgs.NewItems != null)
            {
                // Cast assumes every new item is a KeyValuePair<byte, SensorValues> and throws
                // InvalidCastException on any other item.
                var newSensorsValues = notifyCollectionChangedEventArgs.NewItems.Cast<KeyValuePair<byte, SensorValues>>()
                                                                       .Where(pair => pair.Key == Sensor.Number);

                // Only the first matching pair is used; when none match, the previous SensorValue
                // is kept rather than cleared.
                foreach (var newSensorsValue in newSensorsValues)
                {
                    SensorValue = newSensorsValue.Value;
                    break;
                }
            }
        }

        protected void UpdateSensorValue()
        {
            if (Sensor == null)
            {
                SensorValue = null;
                return;
            }

            if (SensorValues == null)
            {
                SensorValue = null;
                return;
            }

            // When no entry carries the sensor's number, SensorValue becomes null instead of
            // keeping a reading from another sensor or collection.
            SensorValue = SensorValues.ContainsKey(Sensor.Number) ? SensorValues[Sensor.Number] : null;
        }

        /// <summary>
        /// Registered without metadata; it holds the derived reading and is written only by the
        /// methods above.
        /// </summary>
        public static DependencyProperty SensorValueProperty = DependencyProperty.Register(
            "SensorValue",
            typeof(SensorValues),
            typeof(SmsView));

        public SensorValues SensorValue
        {
            get
            {
                return (SensorValues)GetValue(SensorValueProperty);
            }
            set
            {
                OnPropertyChanged("SensorValue");
                SetValue(SensorValueProperty, value);
            }
        }
        #endregion //Dependency properties


        #region Implementation of INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion //Implementation of INotifyPropertyChanged

        /// <summary>
        /// InitializeComponent builds the XAML content before the view model is created.
        /// </summary>
        public SmsView()
        {
            InitializeComponent();
            ViewModel = new SmsViewModel();
        }
    }
}
