/*
 * A WPF user control that takes a dictionary of sensor readings keyed by byte and a Sensor, and
 * exposes as SensorValue the reading whose key equals the sensor's Number. Changing either input
 * property, or adding, replacing, removing or resetting entries in the current dictionary, sends
 * control back into reselecting that entry. The control keeps a CollectionChanged subscription
 * only on the dictionary it currently holds. Setting the properties through their CLR wrappers
 * also raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.Specialized;
using Scout.MT600.Configuration;
using ScoutConfig.Main.ControlsExtensions.Views.SignalPower.ViewModel;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;

namespace ScoutConfig.ControlsExtensions.Views.SignalPower.View
{
	/// <summary>
	/// Interaction logic for SignalPowerView.xaml
	/// </summary>
	public partial class SignalPowerView : UserControl, INotifyPropertyChanged
	{
		public SignalPowerViewModel ViewModel;

		public SignalPowerView()
		{
			InitializeComponent();

			ViewModel = new SignalPowerViewModel();
		}

		#region dependency properties

		public ObservableDictionary<byte, SensorValues> SensorValues
		{
			get { return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty); }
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
		/// The callbacks run on every value change, including changes made by bindings that never
		/// go through the CLR wrappers.
		/// </summary>
		public static DependencyProperty SensorValuesProperty = DependencyProperty.Register("SensorValues", typeof(ObservableDictionary<byte, SensorValues>), typeof(SignalPowerView),
			new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnSensorValuesPropertyChanged)));
		public static DependencyProperty SensorProperty = DependencyProperty.Register("Sensor", typeof(Sensor), typeof(SignalPowerView),
			new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnSensorPropertyChanged)));

		/// <summary>
		/// This is the output property: it has no callback, and the selection methods below are
		/// what set it.
		/// </summary>
		public static DependencyProperty SensorValueProperty = DependencyProperty.Register("SensorValue", typeof(SensorValues), typeof(SignalPowerView));

		private static void OnSensorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((SignalPowerView)d).UpdateSensorValue();
		}

		private static void OnSensorValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Detaching from the replaced dictionary stops its later changes from overwriting
			// SensorValue.
			var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
			if (oldValues != null)
				oldValues.CollectionChanged -= ((SignalPowerView)d).SensorValuesCollectionChanged;
			((SignalPowerView)d).SensorValuesPropertyChanged();
		}

		protected void SensorValuesPropertyChanged()
		{
			if (SensorValues != null)
			{
				// Removing before adding keeps a single handler attached if this method runs again
				// for the same dictionary.
				SensorValues.CollectionChanged -= SensorValuesCollectionChanged;
			    SensorValues.CollectionChanged += SensorValuesCollectionChanged;
			}

			UpdateSensorValue();
		}

		private void SensorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (Sensor == null)
			{
				SensorValue = null;
			    return;
			}

			// Add and Replace notifications are matched against the new items; removals and resets
			// reselect SensorValue from the current readings.
			if ((e.Action != NotifyCollectionChangedAction.Add && e.Action != NotifyCollectionChangedAction.Replace) || e.NewItems == null)
			{
				UpdateSensorValue();
				return;
			}

		    // For example, with Sensor.Number 3, an Add carrying key 3 makes its readings the
		    // SensorValue. New items with other keys leave the current SensorValue as it is.
		    foreach (var item in e.NewItems.Cast<KeyValuePair<byte, SensorValues>>().Where(item => item.Key == Sensor.Number))
			{
				SensorValue = item.Value;
                return;
			}
		}

		protected void UpdateSensorValue()
		{
			if (Sensor == null || SensorValues == null)
			{
				SensorValue = null;
			    return;
			}

		    // With keys {1, 3} and Sensor.Number 2, no entry matches and SensorValue becomes null.
		    SensorValue = SensorValues.ContainsKey(Sensor.Number) ? SensorValues[Sensor.Number] : null;
		}

		public SensorValues SensorValue
		{
			get { return (SensorValues)GetValue(SensorValueProperty); }

			set
			{
				// PropertyChanged fires before the new value is stored, so a handler that reads
				// SensorValue during the event gets the previous value.
				OnPropertyChanged("SensorValue");
				SetValue(SensorValueProperty, value);
			}
		}

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// The local copy keeps the handler from turning null between the check and the call.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
