namespace ScoutConfig.Transport.AppServer {
    
    
    /// <summary>
    /// A device's configuration as GetDevicesConfigurations returns it: the device and the bytes of
    /// its TerminalServerConfiguration, and when it last changed.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceConfiguration", Namespace="http://schemas.datacontract.org/2004/07/Scout.Infrastructure.Devices")]
    public class DeviceConfiguration {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeviceId DeviceId { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Configuration { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ChangeDate { get; set; }
    }
}
