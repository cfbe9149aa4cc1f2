/*
 * Describes what a wire can be configured with: its identity, display text and image, the
 * protocols and port parameters it supports, and its position and group. Every setter raises
 * PropertyChanged with the property's name. Changing the group also updates IsOutputPort. Name,
 * image, tip and protocols can be changed after construction only by derived types such as Wire.
 */
namespace Scout.MT600.Configuration
{
    using System.Collections.Generic;
    using System.ComponentModel;

    public class WireCapabilities : INotifyPropertyChanged
    {
        byte netNumber;
        string name;
        string imageName;
        string tip;
        List<ProtocolCapabilities>  supportedProtocols;
        byte? numberInConnector;
        List<PortParameterType> supportedParameters;
        byte wireGroupId;
        bool isOutputPort;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Leaves every field at its default. WireGroupId stays 0 and IsOutputPort stays false,
        /// because the group setter does not run here.
        /// </summary>
        public WireCapabilities() { }

        /// <summary>
        /// SupportedParameters and NumberInConnector are not given here and stay null until set.
        /// </summary>
        public WireCapabilities(byte netNumber, string name, string tip, List<ProtocolCapabilities> protocols,
                                string imageName, byte wireGroupId)
        {
            this.NetNumber = netNumber;
            this.Name = name;
            this.ImageName = imageName;
            this.Tip = tip;
            this.SupportedProtocols = protocols;
            this.WireGroupId = wireGroupId;
        }

        public byte NetNumber
        {
            get { return netNumber; }
            set { this.netNumber = value; this.OnPropertyChanged("NetNumber"); }
        }

        public string Name
        {
            get { return name; }
            protected set { this.name = value; this.OnPropertyChanged("Name"); }
        }

        public string ImageName
        {
            get { return imageName; }
            protected set { this.imageName = value; this.OnPropertyChanged("ImageName"); }
        }

        public string Tip
        {
            get { return tip; }
            protected set { this.tip = value; this.OnPropertyChanged("Tip"); }
        }

        /// <summary>
        /// Holds the caller's list instance as given, without copying it.
        /// </summary>
        public List<ProtocolCapabilities>  SupportedProtocols
        {
            get { return supportedProtocols; }
            protected set { this.supportedProtocols = value; this.OnPropertyChanged("SupportedProtocols"); }
        }

        public byte? NumberInConnector
        {
            get { return numberInConnector; }
            set { this.numberInConnector = value; this.OnPropertyChanged("NumberInConnector"); }
        }

        public List<PortParameterType> SupportedParameters
        {
            get { return supportedParameters; }
            set { this.supportedParameters = value; this.OnPropertyChanged("SupportedParameters"); }
        }

        /// <summary>
        /// IsOutputPort follows from the group: id 1 gives false and every other id gives true, so
        /// for example 2 gives true. Setting IsOutputPort directly lasts only until the group is
        /// set again.
        /// </summary>
        public byte WireGroupId
        {
            get { return wireGroupId; }
            set
            {
                this.wireGroupId = value;
                this.OnPropertyChanged("WireGroupId");
                this.IsOutputPort = (this.wireGroupId != 1);
            }
        }

        public bool IsOutputPort
        {
            get { return isOutputPort; }
            set { this.isOutputPort = value; this.OnPropertyChanged("IsOutputPort"); }
        }

        /// <summary>
        /// Produces a shallow copy: the protocol and parameter lists are the same instances, so
        /// changes to them show in both objects.
        /// </summary>
        public WireCapabilities Clone()
        {
            var clone = new WireCapabilities(NetNumber, Name, Tip, SupportedProtocols, ImageName, WireGroupId);
            clone.SupportedParameters = this.SupportedParameters;
            clone.NumberInConnector = this.NumberInConnector;
            return clone;
        }
         
        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first so that a listener unsubscribing between the
            // check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
