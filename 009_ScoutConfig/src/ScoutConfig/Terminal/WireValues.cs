/*
 * Extends Wire with an observable dictionary of SensorValues keyed by a byte sensor number. The
 * copy constructor builds the base from another wire and then calls FillFromWire. FillFromWire
 * replaces this object's sensors, protocol parameters and port parameters with clones from the
 * source. It also adds a sensor for each fixed capability whose data type no source sensor has.
 */
using Scout.MT600.Configuration;
using ScoutConfig.SharedClasses;
using System.Collections.Generic;
using System.Linq;

namespace ScoutConfig.Terminal
{
    public class WireValues : Wire
    {
        public ObservableDictionary<byte, SensorValues> SensorValues
        {
            get { return _sensorValues; }
            set
            {
                _sensorValues = value;
                // Replacing the dictionary raises only SensorValues. Handlers already attached to
                // the old instance's CollectionChanged, as SensorAndItsWire attaches them, stay on
                // the old dictionary.
                OnPropertyChanged("SensorValues");
            }
        }

        private ObservableDictionary<byte, SensorValues> _sensorValues = new ObservableDictionary<byte, SensorValues>();

        public WireValues(byte netNumber, string name, string tip, List<ProtocolCapabilities> protocols, string imageName, byte wireGroupId)
            : base(netNumber, name, tip, protocols, imageName, wireGroupId)
        {
        }

        public WireValues(WireCapabilities capabilities)
            : base(capabilities)
        {
        }

        public WireValues(Wire wire)
            : base(wire)
        {
            FillFromWire(wire);
        }

        public void FillFromWire(Wire wire)
        {
            // Protocol is left unchanged when the source has no protocol capability.
            if (wire.ProtocolCapability != null)
            {
                Protocol = wire.ProtocolCapability.ProtocolType;
            }
            // Clearing first and adding clones means this object holds no Sensor instances shared
            // with the source wire.
            Sensors.Clear();
            foreach (var sensor in wire.Sensors.Select(sensor => sensor.Clone()))
            {
                Sensors.Add(sensor);
            }

            //для датчиков, которые зафиксированы, добавляем
            if (wire.Sensors.Any())
            {
                // Fixed capabilities are read from the first source sensor only. For example, with
                // fixed data types X and Y and one source sensor of type X, one new sensor of type
                // Y is added.
                foreach (var fSensor in wire.Sensors[0].SensorCapabilities.Where(s => s.IsFixed))
                {
                    var sensorWithDataType = wire.Sensors.Where(s => s.DataType == fSensor.DataType);
                    if (!sensorWithDataType.Any())
                    {
                        var newSensor = new Sensor(wire.ProtocolCapability.SupportedSensors, fSensor.DataType);
                        Sensors.Add(newSensor);
                    }
                }
            }

            // Parameter lists follow the same clear-then-clone pattern, so edits here leave the
            // source wire's parameters untouched.
            ProtocolParameters.Clear();
            foreach (var param in wire.ProtocolParameters.Select(param => param.Clone()))
            {
                ProtocolParameters.Add(param);
            }

            PortParameters.Clear();
            foreach (var param in wire.PortParameters.Select(param => param.Clone()))
            {
                PortParameters.Add(param);
            }
        }
    }
}
