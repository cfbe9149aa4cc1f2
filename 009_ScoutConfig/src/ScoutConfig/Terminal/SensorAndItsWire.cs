/*
 * Pairs one sensor with its wire's per-sensor value store and re-exposes that sensor's latest
 * packs as bindable properties. The constructor subscribes to every SensorValues entry already in
 * the wire and to the dictionary's collection changes, and later additions and removals keep that
 * subscription list in step. A pack change in any subscribed entry, any collection change, and any
 * replacement or property change of the sensor raise PropertyChanged for the pack properties.
 * Those getters look up the entry by Sensor.Number on every read, so they return null while there
 * is no sensor or no entry for its number.
 */
using Scout.MT600.Configuration;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace ScoutConfig.Terminal
{
    public class SensorAndItsWire : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Sensor; the setter detaches from the previous value before storing a
        /// new one.
        /// </summary>
        private Sensor _sensor;

        public SensorAndItsWire(WireValues wire, Sensor sensor)
        {
            this.Wire = wire;
            // Removing the handler before adding it leaves at most one subscription from this
            // object on each entry, even if the same instance is reached twice.
            foreach (var sensorValue in wire.SensorValues.Values)
            {
                _sensorValues.Add(sensorValue);
                sensorValue.PropertyChanged -= SensorValuePropertyChanged;
                sensorValue.PropertyChanged += SensorValuePropertyChanged;
            }
            // The same remove-then-add pattern keeps a single subscription on the wire's
            // dictionary.
            this.Wire.SensorValues.CollectionChanged -= SensorValues_CollectionChanged;
            this.Wire.SensorValues.CollectionChanged += SensorValues_CollectionChanged;
            // Assigned last and through the property, so Wire is already set when the setter
            // raises notifications and subscribes to the sensor.
            this.Sensor = sensor;
        }

        /// <summary>
        /// Entries this object has subscribed to, used to skip duplicates on Add and to find which
        /// entries to detach from on Remove.
        /// </summary>
        private List<SensorValues> _sensorValues = new List<SensorValues>();

        /// <summary>
        /// Only the three pack names are forwarded, under the same names; other property changes on
        /// an entry are ignored.
        /// </summary>
        void SensorValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "LastSourcePack":
                    OnPropertyChanged("LastSourcePack");
                    break;
                case "LastPack":
                    OnPropertyChanged("LastPack");
                    break;
                case "LastFilterPack":
                    OnPropertyChanged("LastFilterPack");
                    break;
            }
        }

        /// <summary>
        /// Items are cast to KeyValuePair&lt;byte, SensorValues&gt;, so the dictionary must report
        /// its changes as key/value pairs. Actions other than Add and Remove leave the list
        /// unchanged but still fall through to the notifications below.
        /// </summary>
        void SensorValues_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var newItem in e.NewItems)
                {
                    // The Contains check keeps an instance that is added again from being listed
                    // or subscribed twice.
                    if (!_sensorValues.Contains(((KeyValuePair<byte, SensorValues>)newItem).Value))
                    {
                        _sensorValues.Add(((KeyValuePair<byte, SensorValues>)newItem).Value);
                        ((KeyValuePair<byte, SensorValues>)newItem).Value.PropertyChanged -= SensorValuePropertyChanged;
                        ((KeyValuePair<byte, SensorValues>)newItem).Value.PropertyChanged += SensorValuePropertyChanged;
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var oldItem in e.OldItems)
                {
                    // Only entries that were subscribed here are detached, and the handler is
                    // removed before the entry leaves the list.
                    if (_sensorValues.Contains(((KeyValuePair<byte, SensorValues>)oldItem).Value))
                    {
                        ((KeyValuePair<byte, SensorValues>)oldItem).Value.PropertyChanged -= SensorValuePropertyChanged;
                        _sensorValues.Remove(((KeyValuePair<byte, SensorValues>)oldItem).Value);
                    }
                }
            }

            // Raised after every change, since an entry for Sensor.Number may just have appeared
            // or disappeared.
            OnPropertyChanged("LastSourcePack");
            OnPropertyChanged("LastPack");
            OnPropertyChanged("LastFilterPack");
        }

        public WireValues Wire { get; private set; }

        public Sensor Sensor
        {
            get { return _sensor; }
            set
            {
                if (_sensor != null)
                {
                    _sensor.PropertyChanged -= SensorPropertyChanged;
                }

                _sensor = value;

                // The pack properties depend on Sensor.Number, so all three are re-raised together
                // with Sensor.
                OnPropertyChanged("Sensor");
                OnPropertyChanged("LastSourcePack");
                OnPropertyChanged("LastPack");
                OnPropertyChanged("LastFilterPack");

                if (_sensor != null)
                {
                    _sensor.PropertyChanged += SensorPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Any change on the sensor, such as a different Number, can move the getters to another
        /// entry, so all four properties are re-raised whatever the property name.
        /// </summary>
        void SensorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("Sensor");
            OnPropertyChanged("LastSourcePack");
            OnPropertyChanged("LastPack");
            OnPropertyChanged("LastFilterPack");
        }

        public DataPackExtension LastSourcePack
        {
            get
            {
                if (Sensor == null) return null;
                // For example, with Sensor.Number 3 and entries only for 1 and 2, this returns
                // null instead of indexing a missing key.
                if (!Wire.SensorValues.ContainsKey(Sensor.Number)) return null;
                return Wire.SensorValues[Sensor.Number].LastSourcePack;
            }
        }

        public DataPackExtension LastPack
        {
            get
            {
                if (Sensor == null) return null;
                if (!Wire.SensorValues.ContainsKey(Sensor.Number)) return null;
                return Wire.SensorValues[Sensor.Number].LastPack;
            }
        }

        public DataPackExtension LastFilterPack
        {
            get
            {
                if (Sensor == null) return null;
                if (!Wire.SensorValues.ContainsKey(Sensor.Number)) return null;
                return Wire.SensorValues[Sensor.Number].LastFilterPack;
            }
        }

        public override string ToString()
        {
            // Gives the wire's Tip followed by a label and the sensor number, or by an empty
            // number when no sensor is set.
            return string.Format("{0} Датчик: {1}", Wire.Tip, Sensor == null ? "" : Sensor.Number.ToString());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber leaving between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
