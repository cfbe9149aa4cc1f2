/*
 * Pairs one wire's per-sensor value table with a single Sensor and exposes that sensor's latest
 * source, overall and filter packs, found by Sensor.Number in Wire.SensorValues. It listens to
 * every SensorValues entry, to the table's CollectionChanged and to the Sensor itself. Whenever
 * any of these fire, it re-raises PropertyChanged for the pack properties so bound views re-read
 * the lookups.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Scout.MT600.Configuration;
using Scout.MT600.Packs.DataPacks;

namespace ScoutConfig.Terminal
{
    public class SensorAndItsWire : INotifyPropertyChanged
    {
        private List<SensorValues> _sensorValues;
        private Sensor _sensor;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// wire must be non-null, because its SensorValues is read at once; sensor may be null, and
        /// the pack properties then return null.
        /// </summary>
        public SensorAndItsWire(WireValues wire, Sensor sensor)
        {
            _sensorValues = new List<SensorValues>();

            Wire = wire;

            foreach (var sv in wire.SensorValues.Values)
            {
                _sensorValues.Add(sv);
                // Removing before adding leaves exactly one subscription, even if this handler was
                // already attached to the same object.
                sv.PropertyChanged -= sv_PropertyChanged;
                sv.PropertyChanged += sv_PropertyChanged;
            }
            Wire.SensorValues.CollectionChanged -= SensorValuesChanged;
            Wire.SensorValues.CollectionChanged += SensorValuesChanged;


            Sensor = sensor;
        }

        /// <summary>
        /// Changes from any sensor on the wire are forwarded, not only changes from this sensor's
        /// entry; listeners re-read and still get this sensor's values. Other property names are
        /// ignored.
        /// </summary>
        void sv_PropertyChanged(object sender, PropertyChangedEventArgs e)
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
        /// Each item is cast to KeyValuePair&lt;byte, SensorValues&gt;, so this relies on the
        /// dictionary reporting entries in that form. Actions other than Add and Remove change no
        /// subscriptions but still reach the notifications below.
        /// </summary>
        void SensorValuesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
           
            
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    var kvp = (KeyValuePair<byte, SensorValues>)item;

                    // Skips entries already picked up in the constructor, so none is added or
                    // subscribed twice.
                    if (!_sensorValues.Contains(kvp.Value))
                    {
                        _sensorValues.Add(kvp.Value);
                        kvp.Value.PropertyChanged -= sv_PropertyChanged;
                        kvp.Value.PropertyChanged += sv_PropertyChanged;
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                foreach (var item in e.OldItems)
                {
                    var kvp = (KeyValuePair<byte, SensorValues>)item;
                    if (_sensorValues.Contains(kvp.Value))
                    {
                        kvp.Value.PropertyChanged -= sv_PropertyChanged;
                        _sensorValues.Remove(kvp.Value);
                    }
                }
            }

            // Raised for every action, since an added or removed entry may be the one keyed by
            // this sensor's number.
            OnPropertyChanged("LastSourcePack");
            OnPropertyChanged("LastPack");
            OnPropertyChanged("LastFilterPack");

        }

        public WireValues Wire { get; private set; }

        public Sensor Sensor 
        {
            get { return _sensor; }
            // Unsubscribes from the old sensor before replacing it; assigning the same instance
            // again still ends with a single subscription.
            set 
            {
                if (_sensor != null)
                {
                    _sensor.PropertyChanged -= _sensor_PropertyChanged;
                }
                _sensor = value;

                OnPropertyChanged("Sensor"); 
                OnPropertyChanged("LastSourcePack");
                OnPropertyChanged("LastPack");
                OnPropertyChanged("LastFilterPack");

                if (_sensor != null)
                {
                    _sensor.PropertyChanged += _sensor_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// All four are raised for any property name, since the pack lookups depend on
        /// Sensor.Number.
        /// </summary>
        void _sensor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("Sensor"); 
            OnPropertyChanged("LastSourcePack");
            OnPropertyChanged("LastPack");
            OnPropertyChanged("LastFilterPack");
        }


        public DataPackExtension LastSourcePack 
        {
            // Example: with Sensor.Number 3, an entry under key 3 yields its LastSourcePack; with
            // no key 3, or with no sensor, the result is null.
            get { return Sensor == null ? null : ( Wire.SensorValues.ContainsKey(Sensor.Number) ? Wire.SensorValues[Sensor.Number].LastSourcePack : null);}
        }
        public DataPackExtension LastPack
        {
            get { return Sensor == null ? null : (Wire.SensorValues.ContainsKey(Sensor.Number) ? Wire.SensorValues[Sensor.Number].LastPack : null); }
        }
        public DataPackExtension LastFilterPack
        {
            get { return Sensor == null ? null : (Wire.SensorValues.ContainsKey(Sensor.Number) ? Wire.SensorValues[Sensor.Number].LastFilterPack : null);}
        }

        public override string ToString()
        {
            // Tip followed by the number in brackets: Tip "A" with sensor 2 gives "A[2]", and
            // "A[]" when there is no sensor.
            return string.Format("{0}[{1}]",Wire.Tip,Sensor==null? "" : Sensor.Number.ToString());
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first keeps a subscriber removed after the null check from
            // causing a null call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


    }


}
