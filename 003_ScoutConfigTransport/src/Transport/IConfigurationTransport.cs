namespace ScoutConfig.Transport.Transport
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;

	using Scout.Common.Libraries.Data;
    using ServerSettings;

    using ConfigurationService;
	using ScoutConfig.Transport.Informator;

	#region Делегаты

	/// <summary>
	/// These delegate shapes line up with the transport methods below, so a method group can be
	/// bound to them. This one takes a whole task signature rather than a terminal id.
	/// </summary>
	public delegate bool SendConfigurationDelegate(ConfigurationTasksSignature taskType, byte[] data);

    /// <summary>
    /// The address range is two uint values. Nothing here states whether endAddress is inclusive.
    /// </summary>
    public delegate bool GetDebugDataDelegate(UniqueTerminalId terminalId, uint startAddress, uint endAddress);

    public delegate bool GetEventsLogDelegate(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo);

    /// <summary>
    /// Only the old password travels as a hash; the new one is passed as raw bytes.
    /// </summary>
    public delegate bool SetPasswordDelegate(UniqueTerminalId terminalId, byte[] oldPasswordHash, byte[] newPassword);

    public delegate bool SetIdDelegate(UniqueTerminalId terminalId, byte[] oldPasswordHash, uint newId);

    public delegate bool ResetTerminalDelegate(UniqueTerminalId terminalId);

    /// <summary>
    /// This fits LogOut only. Login has an out parameter, so it cannot bind here.
    /// </summary>
    public delegate bool LogInOutDelegate();

    public delegate bool AbortTaskDelegate(ConfigurationTasksSignature configurationTaskSignature);

    /// <summary>
    /// This takes a task signature, unlike SetWorkMode, which takes a terminal id.
    /// </summary>
    public delegate bool SetWorkModeEventsDelegate(ConfigurationTasksSignature tasksSignature, byte workMode);

    /// <summary>
    /// Same shape as ITransportInformator.GetDeviceEventInfoQueue.
    /// </summary>
    public delegate void GetEventsQueueDelegate(Queue<DeviceEventInfo> events);

    public delegate ConfigurationTerminalInfo[] GetTerminalListDelegate();

    /// <summary>
    /// Same shape as SendCommand, where packType is a ushort.
    /// </summary>
    public delegate bool SendCommandLogDelegate(UniqueTerminalId terminalId, ushort packType, byte[] data);

    /// <summary>
    /// Fits both SubscribeTerminalToDataEvents and UnsubscribeTerminalToDataEvents.
    /// </summary>
    public delegate void SubscribeTerminalToDataDelegate(UniqueTerminalId terminalId);

    public delegate void VoidDelegate();

    #endregion

    /// <summary>
    /// Интерфейс для работы с сервисом конфигурации (с использованием WCF или TCP)
    /// </summary>
    public interface IConfigurationTransport : IDisposable
    {
		/// <summary>
		/// Message-generating event
		/// </summary>
		event ErrorDelegate OnError;

		/// <summary>
		/// Warning-generating event
		/// </summary>
		event Action<string> OnWarning;
        
        /// <summary>
        /// Подключен ли клиент к сервису
        /// </summary>
        bool IsConnected { get; set; }

        /// <summary>
        /// Доступен ли в момент вызова метода серсвис (передача данных)
        /// </summary>
        bool ServiceIsAvailable { get; }

        /// <summary>
        /// Активация пользовательской сессии на сервере
        /// </summary>
        /// <param name="errorText"></param>
        /// <returns></returns>
        bool Login(out string errorText);

        /// <summary>
        /// Завершение пользовательской сессии на сервере
        /// </summary>
        /// <returns></returns>
        bool LogOut();

        /// <summary>
        /// Обновление ПО
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        bool SendUpdate(UniqueTerminalId[] terminalId, byte[] data, out Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures);

        /// <summary>
        /// Обновление ПО
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        bool SendUpdate(UniqueTerminalId[] terminalId, byte[] data);

    	/// <summary>
        /// Отправка конфигурации
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
		bool SendWireConfig(UniqueTerminalId terminalId, byte[] data);

        /// <summary>
        /// Отправка конфигурации
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        bool SendWireConfig(UniqueTerminalId terminalId, byte[] data, out ConfigurationTasksSignature taskSignature);

		/// <summary>
		/// Отправка конфигурации
		/// </summary>
		/// <param name="terminalId"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		bool SendMainConfig(UniqueTerminalId terminalId, byte[] data);

    	/// <summary>
		/// Отправка конфигурации
		/// </summary>
		/// <param name="terminalId"></param>
		/// <param name="data"></param>
		/// <returns></returns>
        bool SendMainConfig(UniqueTerminalId terminalId, byte[] data, out ConfigurationTasksSignature taskSignature);
        
        /// <summary>
        /// Перезагрузка терминала
        /// </summary>
        /// <param name="terminalId"></param>
        /// <returns></returns>
        bool TerminalReset(UniqueTerminalId terminalId);

		/// <summary>
		/// Обновить список терминалов
		/// </summary>
		void GetValidTerminals();

		/// <summary>
        /// Обновить список терминалов, обновить все устройства
        /// </summary>
        void RefreshState();

		/// <summary>
		/// No documented contract. Callers should not assume what state it switches between.
		/// </summary>
		void ToggleOnlineMode();

        /// <summary>
        /// Задание режима работы, сервером сформируется специальный пакет и отправит его терминалу
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="workMode"></param>
        /// <returns></returns>
        bool SetWorkMode(UniqueTerminalId terminalId, byte workMode);

        /// <summary>
        /// Задание режима работы, сервером сформируется специальный пакет и отправит его терминалу
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="workMode"></param>
        /// <returns></returns>
        bool SetWorkMode(UniqueTerminalId terminalId, byte workMode, out ConfigurationTasksSignature tasksSignature);

        /// <summary>
        /// Задать пароль доступа
        /// </summary>
        /// <param name="terminalId">Терминал</param>
		/// <param name="oldPasswordHash">Старлый хэш пароля</param>
		/// <param name="newPassword">Новый пароль</param>
		/// <returns>Результат</returns>
		bool SetPassword(UniqueTerminalId terminalId, byte[] oldPasswordHash, byte[] newPassword);

		/// <summary>
		/// Задать номер терминала
		/// </summary>
		/// <param name="terminalId">Идентификтатор терминала</param>
		/// <param name="oldPasswordHash">Старый хэш пароля</param>
		/// <param name="newId">Новый номер</param>
		/// <returns>Результат</returns>
		bool SetId(UniqueTerminalId terminalId, byte[] oldPasswordHash, uint newId);

		/// <summary>
		/// Запросить журнал событий
		/// </summary>
		/// <param name="terminalId">Терминал</param>
		/// <param name="dateFrom">Начало диапазона</param>
		/// <param name="dateTo">Конец диапазона</param>
        [Obsolete]
		bool GetEventsLog(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo);

        /// <summary>
        /// Запросить BIG-DATA
        /// </summary>
        /// <param name="terminalId">Терминал</param>
        /// <param name="startAddress">Начальный адрес</param>
        /// <param name="endAddress">Конечный адрес</param>
        [Obsolete]
	    bool GetDebugData(UniqueTerminalId terminalId, uint startAddress, uint endAddress);

        /// <summary>
        /// Запросить журнал отладочных сообщений
        /// </summary>
        /// <param name="terminalId">Терминал</param>
        /// <param name="dateFrom">Начало диапазона</param>
        /// <param name="dateTo">Конец диапазона</param>
        bool GetDebugMessages(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo);

        /// <summary>
        /// Запросить отладочную информацию
        /// </summary>
        /// <param name="terminalId">Терминал</param>
        /// <param name="dateFrom">Начало диапазона</param>
        /// <param name="dateTo">Конец диапазона</param>
        bool GetDebugInfo(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo);

        /// <summary>
        /// Подписать на изменение статуса устройства
        /// </summary>
        /// <param name="terminalId"></param>
        void SubscribeTerminalToDataEvents(UniqueTerminalId terminalId);

        /// <summary>
        /// Counterpart of SubscribeTerminalToDataEvents for the same terminal id.
        /// </summary>
        void UnsubscribeTerminalToDataEvents(UniqueTerminalId terminalId);

        /// <summary>
        /// Отправить неконфигурационную команду в терминал
        /// </summary>
        bool SendCommand(UniqueTerminalId terminalId, ushort packType, byte[] data);

        /// <summary>
        /// Sends the settings of one port as a command pack of the given type, like SendCommand,
        /// and gives the signature of the task that carries it.
        /// </summary>
        bool SendOneWireConfig(UniqueTerminalId terminalId, ushort packType, byte[] data, out ConfigurationTasksSignature taskSignature);

        /// <summary>
        /// Settable, so the object that raises decoded device events can be swapped after the
        /// transport is built.
        /// </summary>
        ITransportInformator TransportInformatorObj { get; set; }

        /// <summary>
        /// Takes the signature that an out overload such as SendMainConfig, SetWorkMode, SendUpdate
        /// or TransferFile gave back. The overloads without that out value leave the caller nothing
        /// to pass here.
        /// </summary>
        bool AbortTask(ConfigurationTasksSignature configurationTask);

        /// <summary>
        /// Отправить таблицу калибровок
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        bool SendCalibrationTable(UniqueTerminalId terminalId, byte[] data);

        /// <summary>
        /// Отправить файл
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        bool TransferFile(UniqueTerminalId[] terminalId, byte[] data);

        /// <summary>
        /// Отправить файл
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        bool TransferFile(UniqueTerminalId[] terminalId, byte[] data, out Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures);
    }
}
