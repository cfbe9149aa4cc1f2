namespace ScoutConfig.Transport.ConfigurationService
{
    /// <summary>
    /// A terminal of the list that also reports the firmware version it runs.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ConfigurationTerminalInfoExternal", Namespace = "http://schemas.datacontract.org/2004/07/ScoutServer.Data.Configuration")]
    public class ConfigurationTerminalInfoExternal : ConfigurationTerminalInfo
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirmwareVersion { get; set; }
    }
}
