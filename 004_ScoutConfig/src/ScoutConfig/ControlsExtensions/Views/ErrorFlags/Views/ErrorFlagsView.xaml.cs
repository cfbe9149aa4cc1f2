/*
 * Shows the error flags of one sensor by picking, from a dictionary of readings keyed by sensor
 * number, the entry whose key equals the bound sensor's Number and exposing it as SensorValue. A
 * change to Sensor or a replacement of the SensorValues dictionary reruns the selection through
 * UpdateSensorValue. The control also listens to the dictionary's CollectionChanged, so a reading
 * added later for the same sensor is picked up. Each of the three property setters also raises
 * PropertyChanged for its own name.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;

using ScoutConfig.ControlsExtensions.Views.ErrorFlags.ViewModels;

using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using Scout.MT600.Configuration;
using System.Collections.Specialized;

#endregion

namespace ScoutConfig.ControlsExtensions.Views.ErrorFlags.Views
{
    /// <summary>
    /// Interaction logic for ErrorFlagsView.xaml
    /// </summary>
    public partial class ErrorFlagsView: INotifyPropertyChanged
    {
        #region Properties

        public ErrorFlagsViewModel ViewModel;

        #region Dependency property SensorValues

        /// <summary>
        /// Readings keyed by sensor number; when the dictionary instance is replaced,
        /// SensorValuesChanged moves the CollectionChanged subscription from the old dictionary to
        /// the new one and reselects the entry.
        /// </summary>
        public static DependencyProperty SensorValuesProperty = DependencyProperty.Register("SensorValues", typeof(ObservableDictionary<byte, SensorValues>), typeof(ErrorFlagsView), new FrameworkPropertyMetadata((ObservableDictionary<byte, SensorValues>)null, new PropertyChangedCallback(SensorValuesChanged)));

        public ObservableDictionary<byte, SensorValues> SensorValues
        {
            get { return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty); }
            set {
            	SetValue(SensorValuesProperty, value);
                    // WPF bindings and styles call SetValue directly, so this notification runs
                    // only when the property is assigned from code.
                    OnPropertyChanged("SensorValues");
            }
        }
        #endregion  Dependency property SensorValues

        #region Dependency property Sensor
                /// <summary>
                /// Chooses which entry of SensorValues is shown; any change reruns
                /// UpdateSensorValue through SensorChanged.
                /// </summary>
                public static DependencyProperty SensorProperty =
        DependencyProperty.Register(
            "Sensor",
            typeof(Sensor),
            typeof(ErrorFlagsView),
            new FrameworkPropertyMetadata(null, SensorChanged));

        public Sensor Sensor
        {
            get { return (Sensor)GetValue(SensorProperty); }
                    set
   		    {
    	    SetValue(SensorProperty, value);
            OnPropertyChanged("Sensor");
            }
        }

        #endregion  Dependency property Sensor

        #region Dependency property SensorValue

        /// <summary>
        /// Derived result, either the SensorValues entry for Sensor.Number or null; it has no
        /// change callback and is written only by UpdateSensorValue and the collection handler.
        /// </summary>
        public static DependencyProperty SensorValueProperty = DependencyProperty.Register("SensorValue", typeof(SensorValues), typeof(ErrorFlagsView));

        public SensorValues SensorValue
        {
            get { return (SensorValues)GetValue(SensorValueProperty); }
            set { OnPropertyChanged("SensorValue");
                  SetValue(SensorValueProperty, value); }
        }

        #endregion  Dependency property SensorValue

        #endregion Properties

        #region Manage INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion //Manage INotifyPropertyChanged

        public ErrorFlagsView()
        {
            InitializeComponent();
            ViewModel = new ErrorFlagsViewModel();
        }

        private static void SensorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ErrorFlagsView ctrl = (ErrorFlagsView)d;
            ctrl.UpdateSensorValue();
        }

        private static void SensorValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ErrorFlagsView ctrl = (ErrorFlagsView)d;
            var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
            // Unhooking the previous dictionary keeps a replaced instance from still pushing Add
            // notifications into this control.
            if (oldValues != null)
                oldValues.CollectionChanged -= ctrl.SensorValuesChanged;
            ctrl.SensorValuesPropertyChanged();
        }

        protected void SensorValuesPropertyChanged()
        {
            if (SensorValues != null)
            {
                // Removing before adding means repeated calls for the same dictionary instance do
                // not stack handlers.
                SensorValues.CollectionChanged -= SensorValuesChanged;
                SensorValues.CollectionChanged += SensorValuesChanged;
            }

            UpdateSensorValue();
        }

        /// <summary>
        /// Only Add notifications are examined, and the first new pair whose key equals
        /// Sensor.Number becomes SensorValue; other actions, or adds for other sensors, leave
        /// SensorValue as it is. With no Sensor set, the selection is cleared whatever the change.
        /// </summary>
        private void SensorValuesChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Sensor == null)
            {
                SensorValue = null;
                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Add &&
                e.NewItems!=null)
            {
                // Cast throws InvalidCastException during enumeration if a new item is not a
                // KeyValuePair<byte, SensorValues>.
                var keyValuePairs = e.NewItems.Cast<KeyValuePair<Byte, SensorValues>>();
                foreach (var item in keyValuePairs.Where(t => t.Key == Sensor.Number))
                {
                SensorValue = item.Value;
                return;
                }
            }
        }


        /// <summary>
        /// Full reselection used after either property changes. A null Sensor or a null dictionary
        /// clears SensorValue. Otherwise, for example, Sensor.Number 3 with key 3 present gives
        /// that entry, and with no key 3 it gives null.
        /// </summary>
        protected void UpdateSensorValue()
        {
            if ((this.Sensor == null) || (this.SensorValues == null))
            {
                SensorValue = null;
                return;
            }

            SensorValue = this.SensorValues.ContainsKey(this.Sensor.Number) ? SensorValues[this.Sensor.Number] : null;
        }
    }
}
