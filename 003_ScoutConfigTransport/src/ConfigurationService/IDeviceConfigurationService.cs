namespace ScoutConfig.Transport.ConfigurationService {
    using System;
    using System.Collections.Generic;

	using Scout.Common.Libraries.Data;
    
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
	[System.ServiceModel.ServiceContractAttribute(ConfigurationName="ConfigurationService.IDeviceConfigurationService")]
	public interface IDeviceConfigurationService {
		[System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceConfigurationService/Login", ReplyAction="http://tempuri.org/IDeviceConfigurationService/LoginResponse")]
		string Login(string userName, string password);
		[System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceConfigurationService/Logout", ReplyAction="http://tempuri.org/IDeviceConfigurationService/LogoutResponse")]
		bool Logout(string identity);
		[System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceConfigurationService/CheckUserIsValid", ReplyAction="http://tempuri.org/IDeviceConfigurationService/CheckUserIsValidResponse")]
		bool CheckUserIsValid(string identity);
		[System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceConfigurationService/CreateConfigurationTask", ReplyAction="http://tempuri.org/IDeviceConfigurationService/CreateConfigurationTaskResponse")]
		bool CreateConfigurationTask(ConfigurationTasksSignature taskSignature, byte[] data, string identity);
		[System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceConfigurationService/AbortTask", ReplyAction="http://tempuri.org/IDeviceConfigurationService/AbortTaskResponse")]
        bool AbortTask(ConfigurationTasksSignature configurationTask, string identity);
		[System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceConfigurationService/GetValidTerminals", ReplyAction="http://tempuri.org/IDeviceConfigurationService/GetValidTerminalsResponse")]
		ConfigurationTerminalInfo[] GetValidTerminals(string identity);
		[System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceConfigurationService/CreateServiceClientWorker", ReplyAction="http://tempuri.org/IDeviceConfigurationService/CreateServiceClientWorkerResponse")]
        bool CreateServiceClientWorker(string identity);
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceConfigurationService/SubscribeToTerminalDataEvents", ReplyAction="http://tempuri.org/IDeviceConfigurationService/SubscribeToTerminalDataEventsResponse")]
		void SubscribeToTerminalDataEvents(UniqueTerminalId terminalId, string identity);
		[System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceConfigurationService/UnsubscribeToTerminalDataEvents", ReplyAction="http://tempuri.org/IDeviceConfigurationService/UnsubscribeToTerminalDataEventsResponse")]
        void UnsubscribeToTerminalDataEvents(UniqueTerminalId terminalId, string identity);
		[System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceConfigurationService/GetDeviceEventInfoQueue", ReplyAction="http://tempuri.org/IDeviceConfigurationService/GetDeviceEventInfoQueueResponse")]
		System.Collections.Generic.Queue<DeviceEventInfo> GetDeviceEventInfoQueue(string identity);
		[System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IDeviceConfigurationService/GetTerminalList", ReplyAction="http://tempuri.org/IDeviceConfigurationService/GetTerminalListResponse")]
        ConfigurationTerminalInfo[] GetTerminalList(string identity, int lastSerialId);
	}
}
