/*
 * Models one configurable wire of a connector: its selected protocol, the sensors attached to it
 * and the protocol and port parameter values built from the capability lists it inherits. Choosing
 * a protocol, through either ProtocolCapability or Protocol, resets all three collections to that
 * protocol's defaults and raises change notifications so bound views refresh. The sensor
 * collection is watched, so every add, remove or move renumbers the sensors and refreshes the
 * caption built from their data types. Clone builds an independent copy that keeps the current
 * sensors and parameter values instead of the defaults.
 */
namespace Scout.MT600.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.ComponentModel;
    using Scout.Common.Enums;

    public class Wire : WireCapabilities
    {
        /// <summary>
        /// Subscribed to SensorCollectionChanged for as long as it is the current collection; the
        /// Sensors setter moves the subscription when the collection is replaced.
        /// </summary>
        ObservableCollection<Sensor> sensors;

        ProtocolCapabilities protocolCapability;

        ObservableCollection<Parameter> protocolParameters;

        ObservableCollection<Parameter> portParameters;

        /// <summary>
        /// Leaves the protocol unset, so Protocol reads UNKNOWN and the collections stay empty
        /// until a protocol is chosen.
        /// </summary>
        public Wire(byte netNumber, string name, string tip, List<ProtocolCapabilities> protocols,
                    string imageName, byte wireGroupId)
            : base(netNumber, name, tip, protocols, imageName, wireGroupId)
        {
            this.sensors = new ObservableCollection<Sensor>();
            this.protocolParameters = new ObservableCollection<Parameter>();
            this.portParameters = new ObservableCollection<Parameter>();

            this.sensors.CollectionChanged += new NotifyCollectionChangedEventHandler(SensorCollectionChanged);
        }

        /// <summary>
        /// Renumbers sensors by their position in the collection. For example, after removing the
        /// first of three sensors, the remaining two become 0 and 1.
        /// </summary>
        void SensorCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            byte counter = 0;
            foreach (var sensor in this.sensors)
            {
                sensor.Number = counter++;
            }
            this.OnPropertyChanged("Sensors");
            this.OnPropertyChanged("SensorDataTypesCaption");
        }

        /// <summary>
        /// Copies the capabilities through the parameterless base constructor, then builds the port
        /// parameters while no protocol is selected yet.
        /// </summary>
        public Wire(WireCapabilities capabilities)
        {
            this.sensors = new ObservableCollection<Sensor>();
            this.protocolParameters = new ObservableCollection<Parameter>();
            this.portParameters = new ObservableCollection<Parameter>();

            this.Name = capabilities.Name;
            this.ImageName = capabilities.ImageName;
            this.Tip = capabilities.Tip;
            this.NetNumber = capabilities.NetNumber;
            this.NumberInConnector = capabilities.NumberInConnector;
            this.WireGroupId = capabilities.WireGroupId;
            // New lists are made so that later changes to this wire's lists do not reach the
            // capabilities object, although the elements themselves are shared.
            this.SupportedProtocols = new List<ProtocolCapabilities>();
            this.SupportedProtocols.AddRange(capabilities.SupportedProtocols);
            this.SupportedParameters = new List<PortParameterType>();
            this.SupportedParameters.AddRange(capabilities.SupportedParameters);

            // Replaces the collection made above. Because Protocol reads UNKNOWN at this point,
            // only parameters with no protocol restriction, or ones listing UNKNOWN, get default
            // values.
            this.PortParameters = new ObservableCollection<Parameter>();
            foreach (var param in capabilities.SupportedParameters)
            {
                if (param.SupportedProtocols.Count == 0 || param.SupportedProtocols.Contains(this.Protocol))
                {
                    this.PortParameters.Add(new Parameter(param, param.DefaultValue));
                }
            }
            this.ProtocolParameters = new ObservableCollection<Parameter>();
            
            // Attached last, so the setup above raises no renumbering.
            this.sensors.CollectionChanged += new NotifyCollectionChangedEventHandler(SensorCollectionChanged);
        }

        /// <summary>
        /// Assigning a capability rebuilds sensors and parameters from scratch, discarding earlier
        /// values, so the value must not be null.
        /// </summary>
        public ProtocolCapabilities ProtocolCapability
        {
            get { return protocolCapability; }
            set 
            {
                this.protocolCapability = value;
                this.Sensors.Clear();
                // A protocol that allows no sensors leaves the list empty; otherwise it starts
                // with exactly one sensor of the default data type.
                if (this.protocolCapability.MaxSensorCount != 0)
                {
                    this.Sensors.Add(new Sensor(this.protocolCapability.SupportedSensors,
                                                (DataType)this.protocolCapability.DefaultDataType));
                }
                this.ProtocolParameters.Clear();
                foreach (var param in value.Parameters)
                {
                    this.ProtocolParameters.Add(new Parameter(param, param.DefaultValue));
                }

                this.PortParameters.Clear();
                // Port parameters apply when they name no protocols or include this protocol's
                // type, so an empty SupportedProtocols list means "valid for all".
                if (this.SupportedParameters != null)
                {
                    foreach (var param in this.SupportedParameters)
                    {
                        if (param.SupportedProtocols.Count == 0 || param.SupportedProtocols.Contains(value.ProtocolType))
                        {
                            this.PortParameters.Add(new Parameter(param, param.DefaultValue));
                        }
                    }
                }
                
                //update displayed things in view
                this.OnPropertyChanged("ProtocolCapability");
                this.OnPropertyChanged("Sensors");
                this.OnPropertyChanged("ProtocolParameters");

                this.OnPropertyChanged("SensorDataTypesCaption");
                this.OnPropertyChanged("PortParameters");
            }
        }

        /// <summary>
        /// Reading falls back to UNKNOWN while no capability is set, which is the case right after
        /// either constructor.
        /// </summary>
        public Protocols Protocol
        {
            get
            {
                if (this.protocolCapability != null)
                {
                    return this.protocolCapability.ProtocolType;
                }
                else
                {
                    return Protocols.UNKNOWN;
                }
            }
            set
            {
                // A protocol type not found in SupportedProtocols is silently ignored and leaves
                // the wire unchanged; otherwise the first matching capability is used.
                if (SupportedProtocols.Exists(protocol => protocol.ProtocolType == value))
                {
                    this.protocolCapability = SupportedProtocols.Find(protocol => protocol.ProtocolType == value);
                    this.Sensors.Clear();
                    if (this.protocolCapability.MaxSensorCount != 0)
                    {
                        this.Sensors.Add(new Sensor(this.protocolCapability.SupportedSensors,
                                                    (DataType)this.protocolCapability.DefaultDataType));
                    }

                    this.ProtocolParameters.Clear();
                    foreach (var param in this.protocolCapability.Parameters)
                    {
                        this.ProtocolParameters.Add(new Parameter(param, param.DefaultValue));
                    }

                    this.PortParameters.Clear();
                    // Unlike the ProtocolCapability setter, this loop has no null check, so
                    // SupportedParameters must be set before the protocol changes.
                    foreach (var param in this.SupportedParameters)
                    {
                        if (param.SupportedProtocols.Count == 0 || param.SupportedProtocols.Contains(value))
                        {
                            this.PortParameters.Add(new Parameter(param, param.DefaultValue));
                        }
                    }

                    this.OnPropertyChanged("ProtocolCapability");
                    this.OnPropertyChanged("ProtocolParameters");
                    this.OnPropertyChanged("PortParameters");
                    this.OnPropertyChanged("ProtocolParameters");

                    this.OnPropertyChanged("Sensors");
                    this.OnPropertyChanged("SensorDataTypesCaption");
                }
            }
        }

        public ObservableCollection<Parameter> ProtocolParameters
        {
            get { return protocolParameters; }
            set 
            { 
                this.protocolParameters = value; 
                this.OnPropertyChanged("ProtocolParameters"); 
            }
        }

        public ObservableCollection<Parameter> PortParameters
        {
            get { return portParameters; }
            set
            {
                this.portParameters = value;
                this.OnPropertyChanged("PortParameters");
            }
        }

        /// <summary>
        /// Joins the caption of each sensor's data type, each followed by ", ". Two sensors give
        /// "A, B, " with the trailing separator, and no sensors give an empty string.
        /// </summary>
        public string SensorDataTypesCaption
        {
            get
            {
                return this.Sensors.Aggregate("", (x, sensor) => x +
                           DataTypesWithCaption.DataTypes.Find(dt => dt.DataType == sensor.DataType).Caption + ", ");
            }
        }

        /// <summary>
        /// Replacing the collection does not renumber its sensors, because renumbering runs only on
        /// changes inside the watched collection.
        /// </summary>
        public ObservableCollection<Sensor> Sensors
        {
            get { return sensors; }
            set
            {
                if (this.sensors != null)
                {
                    // Removal works with a freshly made delegate because delegates compare equal
                    // when their target and method match.
                    this.sensors.CollectionChanged -= new NotifyCollectionChangedEventHandler(SensorCollectionChanged);
                }
                this.sensors = value;
                this.OnPropertyChanged("Sensors");
                this.OnPropertyChanged("SensorDataTypesCaption");
                if (this.sensors != null)
                {
                    this.sensors.CollectionChanged +=
                        new NotifyCollectionChangedEventHandler(SensorCollectionChanged);
                }
            }
        }

        /// <summary>
        /// The capability lists and the selected ProtocolCapability are shared with the original;
        /// the sensors and parameter values are copied.
        /// </summary>
        public Wire Clone()
        {
            var clone = new Wire(NetNumber, Name, Tip, SupportedProtocols, ImageName, WireGroupId);
            // Shares the same list instance as the original; set first so port parameters are built.
            clone.SupportedParameters = this.SupportedParameters;
            // This also adds a default sensor and default parameters, which the steps below
            // overwrite.
            clone.ProtocolCapability = this.ProtocolCapability;
            clone.NumberInConnector = this.NumberInConnector;
            clone.SupportedProtocols = this.SupportedProtocols;

            // The copies go into a new collection that is then assigned, so the protocol setter's
            // default sensor is replaced as a whole and no renumbering event fires for the copies.
            var clonedSensors = new ObservableCollection<Sensor>();
            foreach (var sensor in this.Sensors.Select(sensor => sensor.Clone()))
            {
                clonedSensors.Add(sensor);
            }
            clone.Sensors = clonedSensors;
            // The parameters keep their values, not the defaults the protocol setter gave them.
            clone.ProtocolParameters = new ObservableCollection<Parameter>(this.ProtocolParameters.Select(param => param.Clone()));
            clone.PortParameters = new ObservableCollection<Parameter>(this.PortParameters.Select(param => param.Clone()));

            return clone;
        }
    }
}
