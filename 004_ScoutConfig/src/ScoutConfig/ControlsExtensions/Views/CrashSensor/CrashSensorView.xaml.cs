/*
 * A user control that picks, from a dictionary of sensor readings keyed by sensor number, the
 * reading for the one sensor it is bound to, and exposes it as SensorValue. Changing Sensor or
 * SensorValues, by binding or through the wrappers, runs UpdateSensorValue, which looks up
 * Sensor.Number in the dictionary. The control also subscribes to the dictionary's
 * CollectionChanged so later edits refresh SensorValue without rebinding, and the subscription
 * moves to the new dictionary when SensorValues is replaced. The control is its own DataContext,
 * so its XAML binds to these properties directly.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ScoutConfig.MapExtensions.ViewModel;
using Scout.MT600.Configuration;
using ScoutConfig.Terminal;
using ScoutConfig.SharedClasses;
using Sensor = Scout.MT600.Configuration.Sensor;

namespace ScoutConfig.ControlsExtensions.Views.CrashSensor
{
    
    public partial class CrashSensorView : UserControl, INotifyPropertyChanged
    {
        public CrashSensorViewModel ViewModel;

        /// <summary>
        /// A change from a binding or the wrapper runs SensorValuesPropertyChanged, which moves the
        /// collection subscription and recomputes SensorValue.
        /// </summary>
        public static readonly DependencyProperty SensorValuesProperty = DependencyProperty.Register("SensorValues",
           typeof(ObservableDictionary<byte, SensorValues>)
           , typeof(CrashSensorView), new FrameworkPropertyMetadata(null, SensorValuesPropertyChanged));

        /// <summary>
        /// Changing the bound sensor recomputes SensorValue from the current dictionary.
        /// </summary>
        public static readonly DependencyProperty SensorProperty = DependencyProperty.Register("Sensor"
            , typeof(Sensor), typeof(CrashSensorView)
            ,new FrameworkPropertyMetadata(null, SensorPropertyChanged));

        /// <summary>
        /// Registered with no change callback: it holds only the derived reading, written by
        /// UpdateSensorValue and the collection handler.
        /// </summary>
        public static readonly DependencyProperty SensorValueProperty = DependencyProperty.Register("SensorValue"
           , typeof(SensorValues), typeof(CrashSensorView));

        public CrashSensorView()
        {
            InitializeComponent();
            ViewModel = new CrashSensorViewModel();
            DataContext = this;
        }

        public ObservableDictionary<byte, SensorValues> SensorValues
        {
            get
            {
                return (ObservableDictionary<byte, SensorValues>) GetValue(SensorValuesProperty);
            }

            set
            {
                SetValue(SensorValuesProperty, value);
                OnPropertyChanged("SensorValues");
            }
        }

        public Sensor Sensor
        {
            get
            {
                return (Sensor) GetValue(SensorProperty);
            }

            set
            {
                SetValue(SensorProperty, value);
                OnPropertyChanged("Sensor");
            }
        }

	    private static void SensorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	    {
		    var v = (CrashSensorView) d;
		    v.UpdateSensorValue();
	    }

	    private static void SensorValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
			var v = (CrashSensorView) d;
			// Unhooks the replaced dictionary so its later edits no longer drive this control.
			var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
			if (oldValues != null)
				oldValues.CollectionChanged -= v.OnSensorValuesCollectionChanged;
			v.SensorValuesPropertyChanged();
	    }

		protected void SensorValuesPropertyChanged()
	    {
		    if (SensorValues != null)
		    {
			    // Removing before adding keeps a single subscription when the same dictionary is
			    // assigned again, since += alone would stack handlers and run the update more than
			    // once.
			    SensorValues.CollectionChanged -= OnSensorValuesCollectionChanged;
			    SensorValues.CollectionChanged += OnSensorValuesCollectionChanged;
		    }

		    UpdateSensorValue();
		}

		private void OnSensorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Without a sensor there is no key to match, so any collection change clears the
			// reading.
			if (Sensor == null)
			{
				SensorValue = null;
				return;
			}
			
			// Additions and replacements are matched directly, as they are raised before the
			// dictionary stores the value; removals and resets recompute SensorValue from it.
			if ((e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace) && e.NewItems != null)
			{
				var sensorValueList = e.NewItems.Cast<KeyValuePair<byte, SensorValues>>();
				// Example: with Sensor.Number 3, an added pair (3, v) sets SensorValue to v, while
				// an added pair for key 7 leaves SensorValue as it was.
				foreach (var item in sensorValueList.Where(t => t.Key == Sensor.Number))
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
			if (Sensor == null || SensorValues == null)
			{
				SensorValue = null;
				return;
			}
			
			// A missing key gives null instead of throwing, e.g. sensor 5 when readings exist only
			// for 1 and 2.
			SensorValue = SensorValues.ContainsKey(Sensor.Number) 
				? SensorValues[Sensor.Number] 
				: null;
		}

        public SensorValues SensorValue
        {
            get
            {
                return (SensorValues) GetValue(SensorValueProperty);
            }

            set
            {
                OnPropertyChanged("SensorValue");
                SetValue(SensorValueProperty, value);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying to a local before the null check keeps an unsubscribe between the test and
            // the call from nulling the handler.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
