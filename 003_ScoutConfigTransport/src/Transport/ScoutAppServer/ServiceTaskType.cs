using ScoutConfig;

namespace ScoutConfig.Transport.Transport.ScoutAppServer
{
    /// <summary>
    /// Представляет типы задач конфигурации
    /// </summary>
    public enum ServiceTaskType : byte
    {
        /// <summary>
        /// Создать задачу на конфигурирование
        /// </summary>
        CreateConfigurationTask = 0,
        /// <summary>
        /// Отменить конфигурирование
        /// </summary>
        AbortTask = 1,
        /// <summary>
        /// Получить список терминалов
        /// </summary>
        GetValidTerminals,
        /// <summary>
        /// Подпись на события отдельного терминала
        /// </summary>
        SubscribeToTerminalDataEvents,
        /// <summary>
        /// Отказаться от подписи на события терминала
        /// </summary>
        UnsubscribeToTerminalDataEvents,
        /// <summary>
        /// Получить данные всех устройств
        /// </summary>
        CreateServiceClientWorker,
        /// <summary>
        /// Опрашивать события
        /// </summary>
        GetNotifications
    }
}
