/*
 * A value-type data contract holding a ConfigurationTasksType value, a creation date and a
 * UniqueTerminalId, whose setters raise PropertyChanged only when a value changes and whose
 * ExtensionData keeps undeclared incoming members. Because it is a struct, every assignment,
 * argument pass or boxing makes a copy: setting a property on a copy leaves the original
 * untouched, and the PropertyChanged delegate reference is copied along, so handlers attached
 * before the copy also hear changes made to it.
 */
namespace ScoutConfig.Transport.ConfigurationService {
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ConfigurationTasksSignature", Namespace="http://schemas.datacontract.org/2004/07/ScoutServer.Data.Configuration")]
    public partial struct ConfigurationTasksSignature : System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Holds members read from the wire that this struct does not declare; NonSerialized keeps
        /// it out of formatter-based serialization.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private ScoutConfig.Transport.ConfigurationService.ConfigurationTasksType ConfigurationTasksTypeField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime CreateDateField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private Scout.Common.Libraries.Data.UniqueTerminalId UniqueIDField;
        
        /// <summary>
        /// Unlike the AppServer contracts, this property carries no Browsable(false), so property
        /// grids show it.
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.extensionDataField;
            }
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <summary>
        /// DataMember here has no EmitDefaultValue=false, so all three members are written even
        /// when they hold their defaults, such as DateTime.MinValue for CreateDate.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public ScoutConfig.Transport.ConfigurationService.ConfigurationTasksType ConfigurationTasksType {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.ConfigurationTasksTypeField;
            }
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Compared with the Equals of ConfigurationTasksType; only a differing value is
                // stored and announced.
                if ((this.ConfigurationTasksTypeField.Equals(value) != true)) {
                    this.ConfigurationTasksTypeField = value;
                    this.RaisePropertyChanged("ConfigurationTasksType");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CreateDate {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.CreateDateField;
            }
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((this.CreateDateField.Equals(value) != true)) {
                    this.CreateDateField = value;
                    this.RaisePropertyChanged("CreateDate");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Scout.Common.Libraries.Data.UniqueTerminalId UniqueID {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.UniqueIDField;
            }
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Whether a new UniqueTerminalId counts as unchanged is decided by that type's own
                // Equals.
                if ((this.UniqueIDField.Equals(value) != true)) {
                    this.UniqueIDField = value;
                    this.RaisePropertyChanged("UniqueID");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Private rather than protected because a struct cannot be inherited and so may not
        /// declare protected members.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                // Passing this boxes a copy of the struct, so sender is a snapshot taken when the
                // event fires, and changing the boxed sender does not change the struct that
                // raised it.
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
