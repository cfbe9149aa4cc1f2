using System.Runtime.Serialization;

[assembly: System.Runtime.Serialization.ContractNamespaceAttribute("http://scout-gps.ru/", ClrNamespace="ScoutConfig.Transport.AppServer")]


namespace ScoutConfig.Transport.AppServer {
    using System.Runtime.Serialization;
    using System;
    
    
    /// <summary>
    /// Перечисление типов задач конфигурации
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="Mt600ConfigurationTasksType", Namespace="http://schemas.datacontract.org/2004/07/Scout.Plugins.Core.Server.AppServer.CoreProtoc" +
        "ols.Mt600Configurator")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum Mt600ConfigurationTasksType : byte {
        
        /// <summary>
        /// Обновление прошивки
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdateFirmWare = 0,
        
        /// <summary>
        /// Обновление конфигурации
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdateWireConfig = 1,
        
        /// <summary>
        /// Задать рабочий режим
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SetWorkMode = 2,
        
        /// <summary>
        /// Обновление конфигурации
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpdateMainConfig = 3,
        
        /// <summary>
        /// Установить пароль
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SetPassword = 4,
        
        /// <summary>
        /// Установить новы номер
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SetId = 5,
        
        /// <summary>
        /// Сбросить пароль
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ClearPassword = 6,
        
        /// <summary>
        /// Получить журнал событий
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetEventsLog = 7,
        
        /// <summary>
        /// Получить отладочную информацию
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetDebugData = 8,
        
        /// <summary>
        /// Перезагрузить терминал
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reset = 9,
        
        /// <summary>
        /// Запросить информацию об устройстве
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetNodeInfo = 10,
        
        /// <summary>
        /// Отправить команду
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SendCommand = 11,
        
        /// <summary>
        /// Запросить список терминалов
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetTerminalList = 12,
        
        /// <summary>
        /// Запросить список отладочных сообщений
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetDebugMessages = 13,
        
        /// <summary>
        /// Передача файла
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TransferFile = 14,
        
        /// <summary>
        /// Отладочные данные
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetDebugInfo = 15,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://scout-gps.ru/", ConfigurationName="AppServer.IDeviceConfiguratorService", SessionMode=System.ServiceModel.SessionMode.NotAllowed)]
    public interface IDeviceConfiguratorService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/Login", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/LoginResponse")]
        string Login(
                    [System.ServiceModel.MessageParameterAttribute(Name="login")] string login1, 
                    string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/Logout", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/LogoutResponse")]
        void Logout(string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/GetUserDevices", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/GetUserDevicesResponse")]
        DeviceInfo[] GetUserDevices(string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/GetUserDevicesV2", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/GetUserDevicesV2Response")]
        DeviceInfoV2[] GetUserDevicesV2(string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/GetDevicesConfigurations", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/GetDevicesConfigurationsResponse")]
        DeviceConfiguration[] GetDevicesConfigurations(DeviceId[] deviceIds, System.DateTime changeDate, string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/GetDevicesStates", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/GetDevicesStatesResponse")]
        DeviceState[] GetDevicesStates(DeviceId[] deviceIds, System.DateTime changeDate, string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/CreateDeviceDataNotifikation", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/CreateDeviceDataNotifikationResponse")]
        bool CreateDeviceDataNotifikation(DeviceId deviceIds, string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/GetDeviceNotifikations", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/GetDeviceNotifikationsResponse")]
        DeviceDataNotifikation[] GetDeviceNotifikations(DeviceId deviceIds, string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/RemoveDeviceDataNotifikation", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/RemoveDeviceDataNotifikationResponse")]
        bool RemoveDeviceDataNotifikation(string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/CreateDeviceConfigurationTask", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/CreateDeviceConfigurationTaskResponse")]
        System.Guid CreateDeviceConfigurationTask(DeviceId deviceId, byte[] signatureData, byte[] taskData, string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/CreateDeviceConfigurationTaskV2", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/CreateDeviceConfigurationTaskV2Response")]
        System.Guid CreateDeviceConfigurationTaskV2(DeviceId deviceId, byte[] signatureData, byte[] taskData, Mt600ConfigurationTasksType taskType, string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/GetDeviceConfigurationTasks", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/GetDeviceConfigurationTasksResponse")]
        DeviceConfigurationTask[] GetDeviceConfigurationTasks(DeviceId[] deviceIds, System.DateTime changeDate, string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/GetConfigurationTaskStates", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/GetConfigurationTaskStatesResponse")]
        DeviceConfigurationTaskState[] GetConfigurationTaskStates(System.Guid[] taskIds, System.DateTime changeDate, string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/GetConfigurationTaskStatesV2", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/GetConfigurationTaskStatesV2Response")]
        DeviceConfigurationTaskStateV2[] GetConfigurationTaskStatesV2(System.Guid[] taskIds, System.DateTime changeDate, string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/AbortDeviceConfigurationTask", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/AbortDeviceConfigurationTaskResponse")]
        bool AbortDeviceConfigurationTask(System.Guid taskId, string sessionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://scout-gps.ru/IDeviceConfiguratorService/GetTerminalMilage", ReplyAction="http://scout-gps.ru/IDeviceConfiguratorService/GetTerminalMilageResponse")]
        GetTerminalMilageResponse GetTerminalMilage(DeviceId deviceId, System.DateTime startTime, System.DateTime endTime, string sessionId);
    }
}
