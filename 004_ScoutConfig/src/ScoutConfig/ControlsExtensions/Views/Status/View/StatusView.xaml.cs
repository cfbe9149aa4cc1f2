/*
 * A WPF user control that picks one sensor's values out of a shared dictionary keyed by sensor
 * number and exposes them as SensorValue for its bindings. Sensor and SensorValues are dependency
 * properties, and a change to either recomputes SensorValue through UpdateSensorValue. When the
 * dictionary is replaced, the collection handler moves from the old instance to the new one. After
 * that, an Add notification carrying the shown sensor's number sets SensorValue directly.
 */
using Scout.MT600.Configuration;
using ScoutConfig.ControlsExtensions.Views.StatusFlags.ViewModel;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Views.Status.View
{
	/// <summary>
	/// Interaction logic for StatusView.xaml
	/// </summary>
	public partial class StatusView : UserControl, INotifyPropertyChanged
	{
		public StatusViewModel ViewModel;

		public StatusView()
		{
			InitializeComponent();
			ViewModel = new StatusViewModel();
		}


		/// <summary>
		/// Defaults to null. Its change callback rewires the collection notifications.
		/// </summary>
		public static readonly DependencyProperty SensorValuesProperty = DependencyProperty.Register("SensorValues", typeof(ObservableDictionary<byte, SensorValues>), typeof(StatusView), new FrameworkPropertyMetadata((ObservableDictionary<byte, SensorValues>)null, SensorValuesPropertyChanged));

		public ObservableDictionary<byte, SensorValues> SensorValues
		{
			get { return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty); }
			set
			{
				this.SetValue(SensorValuesProperty, value);
				// Bindings call SetValue directly rather than this setter, so this notification
				// fires only when the property is assigned in code.
				OnPropertyChanged("SensorValues");
			}
		}

		public static readonly DependencyProperty SensorProperty = DependencyProperty.Register("Sensor", typeof(Sensor), typeof(StatusView), new FrameworkPropertyMetadata((Sensor)null, SensorPropertyChanged));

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
			StatusView sensorsView = (StatusView)o;
			sensorsView.UpdateSensorValue();
		}

		private static void SensorValuesPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			StatusView view = (StatusView)o;
			// Unhooking the old dictionary stops a replaced collection from still writing to this
			// view's SensorValue.
			var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
			if (oldValues != null)
				oldValues.CollectionChanged -= view.SensorValues_CollectionChanged;
			view.SensorValuesPropertyChanged();
		}


		protected void SensorValuesPropertyChanged()
		{
			if(SensorValues != null)
			{
				// Removing before adding leaves exactly one subscription, even if this runs again
				// for the same dictionary.
				SensorValues.CollectionChanged -= new NotifyCollectionChangedEventHandler(SensorValues_CollectionChanged);
				SensorValues.CollectionChanged += new NotifyCollectionChangedEventHandler(SensorValues_CollectionChanged);
			}

			UpdateSensorValue();
		}

		void SensorValues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// With no sensor, no entry can match, so the value is cleared.
			if(Sensor == null)
			{
				SensorValue = null;
				return;
			}

			// Only Add is handled here. Other actions leave SensorValue unchanged until Sensor or
			// SensorValues is reassigned.
			if(e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
			{
				// New items arrive as key/value pairs, and the first pair whose key equals the
				// sensor's number is taken. For example, with Sensor.Number 3, a new pair with key
				// 3 is chosen and pairs with other keys are ignored.
				foreach(var newSensorValue in e.NewItems
					.Cast<KeyValuePair<byte, SensorValues>>()
					.Where(kvp => kvp.Key == Sensor.Number))
				{
					SensorValue = newSensorValue.Value;
					break;
				}
			}
		}

		protected void UpdateSensorValue()
		{
			if(this.Sensor == null || SensorValues == null)
			{
				SensorValue = null;
				return;
			}

			// Checking ContainsKey first turns a missing number into null instead of an indexer
			// lookup on an absent key.
			SensorValue = SensorValues.ContainsKey(this.Sensor.Number) ? SensorValues[this.Sensor.Number] : null;
		}


		public static readonly DependencyProperty SensorValueProperty = DependencyProperty.Register("SensorValue",
			typeof(SensorValues), typeof(StatusView));

		public SensorValues SensorValue
		{
			get
			{
				return (SensorValues)GetValue(SensorValueProperty);
			}
			set
			{
				// The event is raised before SetValue stores the value, so a listener that reads
				// SensorValue inside its handler sees the previous value.
				this.OnPropertyChanged("SensorValue");
				SetValue(SensorValueProperty, value);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate to a local means the null check and the call see the same
			// subscriber list, even if a handler detaches in between.
			var propertyChanged = PropertyChanged;
			if(propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
