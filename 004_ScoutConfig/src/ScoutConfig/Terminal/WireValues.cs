/*
 * Extends Wire with an observable table of SensorValues keyed by byte, which SensorAndItsWire
 * looks up by sensor number. Every constructor starts with an empty table. The copy constructor
 * also takes protocol, sensors and parameters from the source wire through FillFromWire.
 */
using System.Collections.Generic;
using System.Linq;
using ScoutConfig.SharedClasses;
using Scout.MT600.Configuration;
using Scout.MT600.Packs.DataPacks;

namespace ScoutConfig.Terminal
{
    public class WireValues : Wire
    {
        private ObservableDictionary<byte, SensorValues> _sensorValues;
        

        /// <summary>
        /// Replacing the whole table raises a SensorValues notification; handlers attached to the
        /// old table's CollectionChanged stay attached to that old instance.
        /// </summary>
        public ObservableDictionary<byte, SensorValues> SensorValues 
        {
            get { return _sensorValues; }
            set
            {
                _sensorValues = value;
                OnPropertyChanged("SensorValues");
            }
        }


        public WireValues(byte netNumber, string name, string tip, List<ProtocolCapabilities> protocols, string imageName, byte wireGroupId) : 
            base(netNumber,name,tip,protocols,imageName,wireGroupId)
        {
            _sensorValues = new ObservableDictionary<byte, SensorValues>();
        }

        public WireValues(WireCapabilities capabilities)
            : base(capabilities)
        {
            _sensorValues = new ObservableDictionary<byte, SensorValues>();
        }

        public WireValues(Wire wire)
            : base((WireCapabilities)wire)
        {
            _sensorValues = new ObservableDictionary<byte, SensorValues>();
            FillFromWire(wire);
        }

        /// <summary>
        /// Clears each target collection before filling it, so repeated calls replace rather than
        /// append, and it adds what each source item's Clone returns. Protocol is kept as it is
        /// when the source has no ProtocolCapability, and SensorValues is never touched.
        /// </summary>
        public void FillFromWire(Wire wire)
        {
            if (wire.ProtocolCapability != null)
                Protocol = wire.ProtocolCapability.ProtocolType;

            Sensors.Clear();
            foreach (var sensor in wire.Sensors.Select(s => s.Clone()))
            {
                Sensors.Add(sensor);
            }

            ProtocolParameters.Clear();
            foreach (var protocolParameter in wire.ProtocolParameters.Select(s => s.Clone()))
            {
                ProtocolParameters.Add(protocolParameter);
            }

            PortParameters.Clear();
            foreach (var portParameter in wire.PortParameters.Select(s => s.Clone()))
            {
                PortParameters.Add(portParameter);
            }

        }
    }
}
