namespace ScoutConfig.Transport.ConfigurationService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DeviceConfigurationServiceClient : System.ServiceModel.ClientBase<IDeviceConfigurationService>, IDeviceConfigurationService {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DeviceConfigurationServiceClient() {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DeviceConfigurationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Login(string userName, string password) {
            return base.Channel.Login(userName, password);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Logout(string identity) {
            return base.Channel.Logout(identity);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CheckUserIsValid(string identity) {
            return base.Channel.CheckUserIsValid(identity);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CreateConfigurationTask(ConfigurationTasksSignature taskSignature, byte[] data, string identity) {
            return base.Channel.CreateConfigurationTask(taskSignature, data, identity);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool AbortTask(ConfigurationTasksSignature configurationTask, string identity) {
            return base.Channel.AbortTask(configurationTask, identity);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ConfigurationTerminalInfo[] GetValidTerminals(string identity) {
            return base.Channel.GetValidTerminals(identity);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool CreateServiceClientWorker(string identity) {
            return base.Channel.CreateServiceClientWorker(identity);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SubscribeToTerminalDataEvents(Scout.Common.Libraries.Data.UniqueTerminalId terminalId, string identity) {
            base.Channel.SubscribeToTerminalDataEvents(terminalId, identity);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UnsubscribeToTerminalDataEvents(Scout.Common.Libraries.Data.UniqueTerminalId terminalId, string identity) {
            base.Channel.UnsubscribeToTerminalDataEvents(terminalId, identity);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.Collections.Generic.Queue<DeviceEventInfo> GetDeviceEventInfoQueue(string identity) {
            return base.Channel.GetDeviceEventInfoQueue(identity);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ConfigurationTerminalInfo[] GetTerminalList(string identity, int lastSerialId) {
            return base.Channel.GetTerminalList(identity, lastSerialId);
        }
    }
}
