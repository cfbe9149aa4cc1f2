namespace ScoutConfig.Transport.ConfigurationService {
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Перечисление для хранения типов возможных событий в сервисе конфигурации
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DeviceEventInfoType", Namespace="http://schemas.datacontract.org/2004/07/ScoutServer.Data.Configuration.DeviceConfigura" +
        "tionEvents")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum DeviceEventInfoType : byte {
        
        /// <summary>
        /// Получить список всех терминалов и подписаться на их события
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NeedSubscribe = 0,
        
        /// <summary>
        /// Изменилось состояние задачи на конфигурирование
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConfigurationTaskStateChanged = 1,
        
        /// <summary>
        /// Создана задача на конфигурирование
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConfigurationTaskCreated = 2,
        
        /// <summary>
        /// Удалjна задача на конфигурирование
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConfigurationTaskRemoved = 3,
        
        /// <summary>
        /// Устройство подключилось
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceConnected = 4,
        
        /// <summary>
        /// Устройство отключилось
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceDisconnected = 5,
        
        /// <summary>
        /// Получена конфигурация по TCP/IP сокету
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeviceConfigurationReceived = 6,
        
        /// <summary>
        /// Получен пакет данных
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DataPackReceived = 7,
        
        /// <summary>
        /// Терминал получил команду переключиться в другой рабочий режим
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WorkModeChanged = 8,
        
        /// <summary>
        /// Запросить список терминалов
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TerminalListReceived = 9,
        
        /// <summary>
        ///  Получение строки журнала
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LogStringReceived = 10,

        /// <summary>
        /// Изменение комментария к задачи на конфигурирование
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ConfigutrationTaskAddComment = 11
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigurationTasksType", Namespace="http://schemas.datacontract.org/2004/07/ScoutServer.Data.Configuration")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ConfigurationTasksType : byte {
        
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

        [System.Runtime.Serialization.EnumMemberAttribute()]
        GetDebugInfo = 15,
    }
    
    /// <summary>
    /// Представляет собой состояния задач конфигурации
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ConfigurationState", Namespace="http://schemas.datacontract.org/2004/07/ScoutServer.Data.Configuration")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ConfigurationState : byte {
        
        /// <summary>
        /// Терминал ожидает конфигуратор
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Waiting = 0,
        
        /// <summary>
        /// Терминал конфигурируется
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Flashing = 1,
        
        /// <summary>
        /// Терминал сконфигурирован
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Finished = 2,
        
        /// <summary>
        /// Недоступен
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unavailable = 254,
        
        /// <summary>
        /// Задача отменена
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aborted = 255,
    }
}
