namespace ScoutConfig.Transport.ConfigurationService {
    using System.Runtime.Serialization;
    using System;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigurationTerminalInfo", Namespace="http://schemas.datacontract.org/2004/07/ScoutServer.Data.Configuration")]
    [System.SerializableAttribute()]
    public class ConfigurationTerminalInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] ConfigurationField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FirmField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GosNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsConnectedField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private Scout.Common.Data.DatabasePack LastDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime LastDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProtocolCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ProtocolNameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SerialIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SimNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.Generic.Dictionary<ConfigurationTasksSignature, ConfigurationTask> TerminalConfigurationRequestsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string TerminalGroupField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte WorkModeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CanChangeMainPreferencesField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Configuration {
            get {
                return this.ConfigurationField;
            }
            set {
                if ((object.ReferenceEquals(this.ConfigurationField, value) != true)) {
                    this.ConfigurationField = value;
                    this.RaisePropertyChanged("Configuration");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Firm {
            get {
                return this.FirmField;
            }
            set {
                if ((object.ReferenceEquals(this.FirmField, value) != true)) {
                    this.FirmField = value;
                    this.RaisePropertyChanged("Firm");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GosNumber {
            get {
                return this.GosNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.GosNumberField, value) != true)) {
                    this.GosNumberField = value;
                    this.RaisePropertyChanged("GosNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsConnected {
            get {
                return this.IsConnectedField;
            }
            set {
                if ((this.IsConnectedField.Equals(value) != true)) {
                    this.IsConnectedField = value;
                    this.RaisePropertyChanged("IsConnected");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanChangeMainPreferences {
            get {
                return this.CanChangeMainPreferencesField;
            }
            set {
                if ((this.CanChangeMainPreferencesField.Equals(value) != true)) {
                    this.CanChangeMainPreferencesField = value;
                    this.RaisePropertyChanged("CanChangeMainPreferences");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Scout.Common.Data.DatabasePack LastData {
            get {
                return this.LastDataField;
            }
            set {
                if ((object.ReferenceEquals(this.LastDataField, value) != true)) {
                    this.LastDataField = value;
                    this.RaisePropertyChanged("LastData");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime LastDateTime {
            get {
                return this.LastDateTimeField;
            }
            set {
                if ((this.LastDateTimeField.Equals(value) != true)) {
                    this.LastDateTimeField = value;
                    this.RaisePropertyChanged("LastDateTime");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProtocolCode {
            get {
                return this.ProtocolCodeField;
            }
            set {
                if ((this.ProtocolCodeField.Equals(value) != true)) {
                    this.ProtocolCodeField = value;
                    this.RaisePropertyChanged("ProtocolCode");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProtocolName {
            get {
                return this.ProtocolNameField;
            }
            set {
                if ((object.ReferenceEquals(this.ProtocolNameField, value) != true)) {
                    this.ProtocolNameField = value;
                    this.RaisePropertyChanged("ProtocolName");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SerialId {
            get {
                return this.SerialIdField;
            }
            set {
                if ((object.ReferenceEquals(this.SerialIdField, value) != true)) {
                    this.SerialIdField = value;
                    this.RaisePropertyChanged("SerialId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SimNumber {
            get {
                return this.SimNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.SimNumberField, value) != true)) {
                    this.SimNumberField = value;
                    this.RaisePropertyChanged("SimNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<ConfigurationTasksSignature, ConfigurationTask> TerminalConfigurationRequests {
            get {
                return this.TerminalConfigurationRequestsField;
            }
            set {
                if ((object.ReferenceEquals(this.TerminalConfigurationRequestsField, value) != true)) {
                    this.TerminalConfigurationRequestsField = value;
                    this.RaisePropertyChanged("TerminalConfigurationRequests");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TerminalGroup {
            get {
                return this.TerminalGroupField;
            }
            set {
                if ((object.ReferenceEquals(this.TerminalGroupField, value) != true)) {
                    this.TerminalGroupField = value;
                    this.RaisePropertyChanged("TerminalGroup");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte WorkMode {
            get {
                return this.WorkModeField;
            }
            set {
                if ((this.WorkModeField.Equals(value) != true)) {
                    this.WorkModeField = value;
                    this.RaisePropertyChanged("WorkMode");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent2;
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent1 = this.PropertyChangedEvent;
                do  {
                    PropertyChangedEvent2 = PropertyChangedEvent1;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(PropertyChangedEvent2, value)));
                    PropertyChangedEvent1 = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, PropertyChangedEvent3, PropertyChangedEvent2);
                }
                while ((object)PropertyChangedEvent1 != PropertyChangedEvent2);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent2;
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent1 = this.PropertyChangedEvent;
                do  {
                    PropertyChangedEvent2 = PropertyChangedEvent1;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(PropertyChangedEvent2, value)));
                    PropertyChangedEvent1 = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, PropertyChangedEvent3, PropertyChangedEvent2);
                }
                while ((object)PropertyChangedEvent1 != PropertyChangedEvent2);
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigurationTask", Namespace="http://schemas.datacontract.org/2004/07/ScoutServer.Data.Configuration")]
    [System.SerializableAttribute()]
    public class ConfigurationTask : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CommentField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] DataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ConfigurationTaskState StateField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Comment {
            get {
                return this.CommentField;
            }
            set {
                if ((object.ReferenceEquals(this.CommentField, value) != true)) {
                    this.CommentField = value;
                    this.RaisePropertyChanged("Comment");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Data {
            get {
                return this.DataField;
            }
            set {
                if ((object.ReferenceEquals(this.DataField, value) != true)) {
                    this.DataField = value;
                    this.RaisePropertyChanged("Data");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ConfigurationTaskState State {
            get {
                return this.StateField;
            }
            set {
                if ((object.ReferenceEquals(this.StateField, value) != true)) {
                    this.StateField = value;
                    this.RaisePropertyChanged("State");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent2;
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent1 = this.PropertyChangedEvent;
                do  {
                    PropertyChangedEvent2 = PropertyChangedEvent1;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(PropertyChangedEvent2, value)));
                    PropertyChangedEvent1 = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, PropertyChangedEvent3, PropertyChangedEvent2);
                }
                while ((object)PropertyChangedEvent1 != PropertyChangedEvent2);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent2;
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent1 = this.PropertyChangedEvent;
                do  {
                    PropertyChangedEvent2 = PropertyChangedEvent1;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(PropertyChangedEvent2, value)));
                    PropertyChangedEvent1 = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, PropertyChangedEvent3, PropertyChangedEvent2);
                }
                while ((object)PropertyChangedEvent1 != PropertyChangedEvent2);
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceEventInfo", Namespace="http://schemas.datacontract.org/2004/07/ScoutServer.Data.Configuration.DeviceConfig" +
        "urationEvents")]
    [System.SerializableAttribute()]
    public class DeviceEventInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] DataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private DeviceEventInfoType TypeField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte[] Data {
            get {
                return this.DataField;
            }
            set {
                if ((object.ReferenceEquals(this.DataField, value) != true)) {
                    this.DataField = value;
                    this.RaisePropertyChanged("Data");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DeviceEventInfoType Type {
            get {
                return this.TypeField;
            }
            set {
                if ((this.TypeField.Equals(value) != true)) {
                    this.TypeField = value;
                    this.RaisePropertyChanged("Type");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent2;
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent1 = this.PropertyChangedEvent;
                do  {
                    PropertyChangedEvent2 = PropertyChangedEvent1;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(PropertyChangedEvent2, value)));
                    PropertyChangedEvent1 = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, PropertyChangedEvent3, PropertyChangedEvent2);
                }
                while ((object)PropertyChangedEvent1 != PropertyChangedEvent2);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent2;
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent1 = this.PropertyChangedEvent;
                do  {
                    PropertyChangedEvent2 = PropertyChangedEvent1;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(PropertyChangedEvent2, value)));
                    PropertyChangedEvent1 = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, PropertyChangedEvent3, PropertyChangedEvent2);
                }
                while ((object)PropertyChangedEvent1 != PropertyChangedEvent2);
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigurationTaskState", Namespace="http://schemas.datacontract.org/2004/07/ScoutServer.Data.Configuration")]
    [System.SerializableAttribute()]
    public class ConfigurationTaskState : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ConfigurationState ConfigurationStateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LastFrameNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double ProcessStateField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte TryCountField;
        
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ConfigurationState ConfigurationState {
            get {
                return this.ConfigurationStateField;
            }
            set {
                if ((this.ConfigurationStateField.Equals(value) != true)) {
                    this.ConfigurationStateField = value;
                    this.RaisePropertyChanged("ConfigurationState");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LastFrameNumber {
            get {
                return this.LastFrameNumberField;
            }
            set {
                if ((this.LastFrameNumberField.Equals(value) != true)) {
                    this.LastFrameNumberField = value;
                    this.RaisePropertyChanged("LastFrameNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double ProcessState {
            get {
                return this.ProcessStateField;
            }
            set {
                if ((this.ProcessStateField.Equals(value) != true)) {
                    this.ProcessStateField = value;
                    this.RaisePropertyChanged("ProcessState");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public byte TryCount {
            get {
                return this.TryCountField;
            }
            set {
                if ((this.TryCountField.Equals(value) != true)) {
                    this.TryCountField = value;
                    this.RaisePropertyChanged("TryCount");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent2;
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent1 = this.PropertyChangedEvent;
                do  {
                    PropertyChangedEvent2 = PropertyChangedEvent1;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(PropertyChangedEvent2, value)));
                    PropertyChangedEvent1 = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, PropertyChangedEvent3, PropertyChangedEvent2);
                }
                while ((object)PropertyChangedEvent1 != PropertyChangedEvent2);
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent2;
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent1 = this.PropertyChangedEvent;
                do  {
                    PropertyChangedEvent2 = PropertyChangedEvent1;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent3 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(PropertyChangedEvent2, value)));
                    PropertyChangedEvent1 = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, PropertyChangedEvent3, PropertyChangedEvent2);
                }
                while ((object)PropertyChangedEvent1 != PropertyChangedEvent2);
            }
        }
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
