/*
 * Client-side types for a remote device configuration service: two data contracts that carry a
 * configuration task's state and a terminal mileage result, and a ClientBase proxy whose
 * operations each forward their arguments unchanged to the underlying channel and return whatever
 * the channel returns. A caller constructs DeviceConfiguratorServiceClient from the application
 * configuration or from an explicit binding and address, then calls operations on it; every
 * operation except Login takes a sessionId string. The two contract classes keep their values in
 * private fields behind properties whose setters raise PropertyChanged only when the stored value
 * actually differs. Members that arrive on the wire but are not declared here are kept in
 * ExtensionData, so they are written back out when the same object is serialized again.
 */
namespace ScoutConfig.Transport.AppServer {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="DeviceConfigurationTaskStateV2", Namespace="http://schemas.datacontract.org/2004/07/Scout.Plugins.Core.Mt600Configurator")]
    public partial class DeviceConfigurationTaskStateV2 : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Receives the members the data contract serializer read but this type does not declare;
        /// NonSerialized keeps it out of formatter-based ([Serializable]) serialization of the
        /// object.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// OptionalField on each backing field lets formatter-based deserialization accept a stream
        /// in which that field is absent, leaving it at its type default instead of failing.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ChangeDateField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CommentField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CreatorLoginField;
        
        /// <summary>
        /// Stored by reference: changing bytes inside the array after assigning it alters this
        /// object's contents without any PropertyChanged event.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] StateField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid TaskIdField;
        
        /// <summary>
        /// Browsable(false) hides this property from property grids; unlike the data properties,
        /// its setter raises no change notification.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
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
        /// EmitDefaultValue=false leaves the member out of the outgoing message when it holds its
        /// default, so a ChangeDate of DateTime.MinValue is not written at all and the reader ends
        /// up with DateTime.MinValue only because that is the field's own default.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.DateTime ChangeDate {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.ChangeDateField;
            }
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // DateTime.Equals compares ticks and ignores Kind, so assigning the same instant
                // with a different Kind counts as no change and raises nothing.
                if ((this.ChangeDateField.Equals(value) != true)) {
                    this.ChangeDateField = value;
                    this.RaisePropertyChanged("ChangeDate");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Comment {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.CommentField;
            }
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Strings are compared by reference, not by text: a different string instance with
                // the same characters is stored and raises PropertyChanged, while assigning the
                // same instance, or null over null, does nothing.
                if ((object.ReferenceEquals(this.CommentField, value) != true)) {
                    this.CommentField = value;
                    this.RaisePropertyChanged("Comment");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string CreatorLogin {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.CreatorLoginField;
            }
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if ((object.ReferenceEquals(this.CreatorLoginField, value) != true)) {
                    this.CreatorLoginField = value;
                    this.RaisePropertyChanged("CreatorLogin");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public byte[] State {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.StateField;
            }
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Reference comparison again: a new array with identical bytes counts as a change,
                // and edits inside the current array are never detected here.
                if ((object.ReferenceEquals(this.StateField, value) != true)) {
                    this.StateField = value;
                    this.RaisePropertyChanged("State");
                }
            }
        }
        
        /// <summary>
        /// With EmitDefaultValue=false a TaskId of Guid.Empty is omitted from the message.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Guid TaskId {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.TaskIdField;
            }
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Guid.Equals compares the 128-bit value, so a fresh Guid instance with the same
                // value raises no event.
                if ((this.TaskIdField.Equals(value) != true)) {
                    this.TaskIdField = value;
                    this.RaisePropertyChanged("TaskId");
                }
            }
        }
        
        /// <summary>
        /// Raised by the setters after the new value is stored; the name passed is the string
        /// literal in each setter, so renaming a property without changing its literal leaves
        /// listeners seeing the old name.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void RaisePropertyChanged(string propertyName) {
            // Copying the delegate to a local first means a subscriber that removes itself on
            // another thread between the null check and the call cannot make the call hit null.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                // Listeners receive this object as sender and must read the new value from the
                // property, since the event arguments carry only the name.
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="GetTerminalMilageResponse", Namespace="http://schemas.datacontract.org/2004/07/Scout.Plugins.Core.Server.CoreProtocols" +
        ".Mt600")]
    public partial class GetTerminalMilageResponse : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Same role as in the task-state contract: holds undeclared members read from the wire so
        /// they are written back out on the next serialization.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Nullable so that "no sensor number" is kept apart from sensor number 0.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<ushort> OdometrSensorNumberField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private double OlapMilageField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private double SensorMilageField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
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
        /// For Nullable&lt;ushort&gt; the default is null, so with EmitDefaultValue=false only a
        /// null is omitted; a value of 0 is still written.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public System.Nullable<ushort> OdometrSensorNumber {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.OdometrSensorNumberField;
            }
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Nullable Equals treats two nulls as equal, so null over null raises nothing,
                // while null versus 0 counts as a change.
                if ((this.OdometrSensorNumberField.Equals(value) != true)) {
                    this.OdometrSensorNumberField = value;
                    this.RaisePropertyChanged("OdometrSensorNumber");
                }
            }
        }
        
        /// <summary>
        /// A double default is 0.0, so with EmitDefaultValue=false a mileage of exactly zero is not
        /// written and the reader gets 0.0 from the field default.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public double OlapMilage {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.OlapMilageField;
            }
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // double.Equals, unlike ==, treats NaN as equal to NaN, so assigning NaN twice
                // raises the event only the first time; 0.0 and -0.0 also compare equal, so
                // switching between them stores nothing.
                if ((this.OlapMilageField.Equals(value) != true)) {
                    this.OlapMilageField = value;
                    this.RaisePropertyChanged("OlapMilage");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public double SensorMilage {
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.SensorMilageField;
            }
            [global::System.Diagnostics.DebuggerStepThroughAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Same comparison as OlapMilage: NaN over NaN and -0.0 over 0.0 are treated as
                // unchanged.
                if ((this.SensorMilageField.Equals(value) != true)) {
                    this.SensorMilageField = value;
                    this.RaisePropertyChanged("SensorMilage");
                }
            }
        }
        
        /// <summary>
        /// Raised with the property name after each stored change to OdometrSensorNumber,
        /// OlapMilage or SensorMilage.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void RaisePropertyChanged(string propertyName) {
            // Local copy of the delegate for the same reason as in the task-state contract: an
            // unsubscribe between check and call cannot cause a null invocation.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class DeviceConfiguratorServiceClient : System.ServiceModel.ClientBase<ScoutConfig.Transport.AppServer.IDeviceConfiguratorService>, ScoutConfig.Transport.AppServer.IDeviceConfiguratorService {
        /// <summary>
        /// ClientBase's parameterless constructor takes the endpoint for IDeviceConfiguratorService
        /// from the application configuration file and throws if that file has no such endpoint or
        /// more than one.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DeviceConfiguratorServiceClient() {
        }

        /// <summary>
        /// Uses the given binding and address directly, so no configuration entry is needed; both
        /// must match what the service exposes or the first call fails.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DeviceConfiguratorServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Forwards the credentials unchanged and returns the service's string as is. As with every
        /// operation here, the first call through Channel opens the client if it is not open yet,
        /// and transport errors or service faults come out of the call as exceptions rather than as
        /// return values.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Login(string login1, string password) {
            return base.Channel.Login(login1, password);
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Logout(string sessionId) {
            // No return value, so a completed call only shows that no exception was thrown.
            base.Channel.Logout(sessionId);
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ScoutConfig.Transport.AppServer.DeviceInfo[] GetUserDevices(string sessionId) {
            // Takes only the session; its result element type DeviceInfo differs from
            // GetUserDevicesV2's DeviceInfoV2, so callers pick the variant by the type they need.
            return base.Channel.GetUserDevices(sessionId);
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ScoutConfig.Transport.AppServer.DeviceInfoV2[] GetUserDevicesV2(string sessionId) {
            // Same argument as GetUserDevices but returns DeviceInfoV2 elements.
            return base.Channel.GetUserDevicesV2(sessionId);
        }
        
        /// <summary>
        /// deviceIds, changeDate and sessionId are sent exactly as given, so a null array or
        /// DateTime.MinValue reaches the service as such; this proxy adds no checks.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ScoutConfig.Transport.AppServer.DeviceConfiguration[] GetDevicesConfigurations(ScoutConfig.Transport.AppServer.DeviceId[] deviceIds, System.DateTime changeDate, string sessionId) {
            return base.Channel.GetDevicesConfigurations(deviceIds, changeDate, sessionId);
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ScoutConfig.Transport.AppServer.DeviceState[] GetDevicesStates(ScoutConfig.Transport.AppServer.DeviceId[] deviceIds, System.DateTime changeDate, string sessionId) {
            // Same argument shape as GetDevicesConfigurations, returning DeviceState elements
            // instead.
            return base.Channel.GetDevicesStates(deviceIds, changeDate, sessionId);
        }
        
        /// <summary>
        /// Despite the parameter name, this takes a single DeviceId; the bool result is passed back
        /// from the service unchanged.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CreateDeviceDataNotifikation(ScoutConfig.Transport.AppServer.DeviceId deviceIds, string sessionId) {
            return base.Channel.CreateDeviceDataNotifikation(deviceIds, sessionId);
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ScoutConfig.Transport.AppServer.DeviceDataNotifikation[] GetDeviceNotifikations(ScoutConfig.Transport.AppServer.DeviceId deviceIds, string sessionId) {
            // Takes one DeviceId and returns an array, which may hold several entries for that
            // device.
            return base.Channel.GetDeviceNotifikations(deviceIds, sessionId);
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool RemoveDeviceDataNotifikation(string sessionId) {
            // Takes only the session and no device, unlike the create and get notification calls.
            return base.Channel.RemoveDeviceDataNotifikation(sessionId);
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Guid CreateDeviceConfigurationTask(ScoutConfig.Transport.AppServer.DeviceId deviceId, byte[] signatureData, byte[] taskData, string sessionId) {
            // signatureData and taskData are opaque byte arrays to this proxy. The returned Guid
            // has the type that GetConfigurationTaskStates, GetConfigurationTaskStatesV2 and
            // AbortDeviceConfigurationTask accept.
            return base.Channel.CreateDeviceConfigurationTask(deviceId, signatureData, taskData, sessionId);
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Guid CreateDeviceConfigurationTaskV2(ScoutConfig.Transport.AppServer.DeviceId deviceId, byte[] signatureData, byte[] taskData, ScoutConfig.Transport.AppServer.Mt600ConfigurationTasksType taskType, string sessionId) {
            // Same as CreateDeviceConfigurationTask plus a Mt600ConfigurationTasksType value, sent
            // between taskData and sessionId.
            return base.Channel.CreateDeviceConfigurationTaskV2(deviceId, signatureData, taskData, taskType, sessionId);
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ScoutConfig.Transport.AppServer.DeviceConfigurationTask[] GetDeviceConfigurationTasks(ScoutConfig.Transport.AppServer.DeviceId[] deviceIds, System.DateTime changeDate, string sessionId) {
            // Same array, date and session arguments as the device state queries, returning
            // DeviceConfigurationTask elements.
            return base.Channel.GetDeviceConfigurationTasks(deviceIds, changeDate, sessionId);
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ScoutConfig.Transport.AppServer.DeviceConfigurationTaskState[] GetConfigurationTaskStates(System.Guid[] taskIds, System.DateTime changeDate, string sessionId) {
            // Looks tasks up by Guid rather than by DeviceId; the array and date are passed
            // through unchanged.
            return base.Channel.GetConfigurationTaskStates(taskIds, changeDate, sessionId);
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ScoutConfig.Transport.AppServer.DeviceConfigurationTaskStateV2[] GetConfigurationTaskStatesV2(System.Guid[] taskIds, System.DateTime changeDate, string sessionId) {
            // Returns the DeviceConfigurationTaskStateV2 contract declared above, whose State
            // bytes, TaskId and ChangeDate may be absent from the message and then read as null,
            // Guid.Empty and DateTime.MinValue.
            return base.Channel.GetConfigurationTaskStatesV2(taskIds, changeDate, sessionId);
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool AbortDeviceConfigurationTask(System.Guid taskId, string sessionId) {
            // The bool result comes from the service; the proxy sends only the task Guid and
            // session.
            return base.Channel.AbortDeviceConfigurationTask(taskId, sessionId);
        }
        
        [global::System.Diagnostics.DebuggerStepThroughAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ScoutConfig.Transport.AppServer.GetTerminalMilageResponse GetTerminalMilage(ScoutConfig.Transport.AppServer.DeviceId deviceId, System.DateTime startTime, System.DateTime endTime, string sessionId) {
            // startTime and endTime are forwarded without any check here that start precedes end;
            // the result is the GetTerminalMilageResponse contract declared above.
            return base.Channel.GetTerminalMilage(deviceId, startTime, endTime, sessionId);
        }
    }
}
