namespace ScoutConfig.Transport.AppServer {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceInfoV2", Namespace="http://schemas.datacontract.org/2004/07/Scout.Plugins.Core.Server.AppServer.Mt6" +
        "00Configurator")]
    public class DeviceInfoV2 : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string FirmField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string GosNumberField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsConfigurableField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime LastConnectDateTimeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ProtocolCodeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SerialIdField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SimNumberField;
        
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public bool IsConfigurable {
            get {
                return this.IsConfigurableField;
            }
            set {
                if ((this.IsConfigurableField.Equals(value) != true)) {
                    this.IsConfigurableField = value;
                    this.RaisePropertyChanged("IsConfigurable");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.DateTime LastConnectDateTime {
            get {
                return this.LastConnectDateTimeField;
            }
            set {
                if ((this.LastConnectDateTimeField.Equals(value) != true)) {
                    this.LastConnectDateTimeField = value;
                    this.RaisePropertyChanged("LastConnectDateTime");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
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
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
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
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent2;
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent3 = this.PropertyChangedEvent;
                do {
                    PropertyChangedEvent2 = PropertyChangedEvent3;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent4 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(PropertyChangedEvent2, value)));
                    PropertyChangedEvent3 = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, PropertyChangedEvent4, PropertyChangedEvent2);
                }
                    while ((PropertyChangedEvent3 != PropertyChangedEvent2));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent2;
                System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent3 = this.PropertyChangedEvent;
                do {
                    PropertyChangedEvent2 = PropertyChangedEvent3;
                    System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent4 = ((System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(PropertyChangedEvent2, value)));
                    PropertyChangedEvent3 = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, PropertyChangedEvent4, PropertyChangedEvent2);
                }
                    while ((PropertyChangedEvent3 != PropertyChangedEvent2));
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
