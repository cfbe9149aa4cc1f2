using System;
using System.Collections.Generic;

using ScoutConfig.Transport.ConfigurationService;

using Scout.MT600;
using Scout.MT600.Packs;
using Scout.MT600.ServerAdditionals;
using Scout.Common.Libraries.Data;

namespace ScoutConfig.Transport.Informator
{
	#region Делегаты

	/// <summary>
	/// Событие изменения состояния задачи на конфигурацию
	/// </summary>
	/// <param name="state"></param>
	public delegate void TaskStateChangedDelegate(ConfigurationTaskState state, ConfigurationTasksSignature taskSignature);

    /// <summary>
    /// Событие изменения комментария к задаче на конфибуригарию
    /// </summary>
    /// <param name="comment">Комментарий</param>
    /// <param name="taskSignature">Игнатура задачи</param>
    public delegate void TaskCommentChangedDelegate(string comment, ConfigurationTasksSignature taskSignature);

    /// <summary>
    /// Событие создания задачи на конфигурацию
    /// </summary>
    /// <param name="taskSignature"></param>
    public delegate void ConfigurationTaskCreatedDelegate(ConfigurationTasksSignature taskSignature);

	/// <summary>
	/// Событие удаления задачи на конфигурацию
	/// </summary>
	/// <param name="configurationTask"></param>
	public delegate void TaskRemoveDelegate(ConfigurationTasksSignature configurationTask);

	/// <summary>
	/// Событие изменения статуса подключения
	/// </summary>
	/// <param name="terminalId"></param>
	public delegate void TerminalConnectStatusChangedDelegate(UniqueTerminalId terminalId);

	/// <summary>
	/// Событие получения конфигурации терминала по TCP/IP сокету
	/// </summary>
	/// <param name="terminalId"></param>
	/// <param name="node"></param>
	public delegate void GetNodeConfigDelegate(UniqueTerminalId terminalId, Node node);

	/// <summary>
	/// Событие получения информации по локальной сети о наличии пакетов данных
	/// </summary>
	/// <param name="terminalId"></param>
	/// <param name="dataPacks"></param>
	public delegate void AddedDataPacksDelegate(UniqueTerminalId terminalId, List<BasePack> dataPacks);

    /// <summary>
    /// Событие получения информации по локальной сети о наличии пакетов данных
    /// </summary>
    /// <param name="dataPacks"></param>
    public delegate void AddedNetDataPacksDelegate(List<BasePack> dataPacks);

	/// <summary>
	/// Событие изменения рабочего режима терминала
	/// </summary>
	/// <param name="terminalId"></param>
	/// <param name="workMode"></param>
	public delegate void WorkModeChangedDelegate(UniqueTerminalId terminalId, byte workMode);

	/// <summary>
	/// Событие получения списка терминалов
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public delegate void GetTerminalList(object sender, GetTerminalListEventArgs e);

	/// <summary>
	/// Событие возникновения ошибок
	/// </summary>
	/// <param name="ex"></param>
	public delegate void ErrorDelegate(Exception ex);

	/// <summary>
	/// Событие строки журнала, полученной по сети
	/// </summary>
	/// <param name="logString"></param>
	/// <param name="logType"></param>
	public delegate void GetLogStringDelegate(string logString, LogTypes logType);

	#endregion

	/// <summary>
	/// Consumer side of the service's event feed. Call GetDeviceEventInfoQueue with a queue of
	/// DeviceEventInfo to have it processed. The events here roughly follow the DeviceEventInfoType
	/// values: task state, comment, created and removed; device connect and disconnect; node
	/// config; data packs; work mode; terminal list; log string. Task events identify their task by
	/// ConfigurationTasksSignature, the same value the transport's out overloads return and
	/// AbortTask accepts. OnDeviceConnect and OnDeviceDisconnect share one delegate type, so one
	/// handler can serve both, and the handler only gets the terminal id, not which of the two
	/// fired. Local-network packs arrive with a terminal id through OnAddedDataPacks, while
	/// OnNetAddedDataPacks carries only the list.
	/// </summary>
	public interface ITransportInformator : IDisposable
    {
        /// <summary>
        /// Событие изменения статуса задачи на конфигурацию
        /// </summary>
        event TaskStateChangedDelegate OnTaskStateChanged;

        /// <summary>
        /// Событие изменения комментария к задаче на конфигурацию
        /// </summary>
        event TaskCommentChangedDelegate OnTaskCommentChanged;

        /// <summary>
        /// Событие создания задачи на конфигурацию
        /// </summary>
        event ConfigurationTaskCreatedDelegate OnConfigurationTaskCreated;

		/// <summary>
		/// Событие удаления задачи на конфигурацию
		/// </summary>
        event TaskRemoveDelegate OnConfigurationTaskRemoved;

		/// <summary>
		/// Событие подключения устройства
		/// </summary>
        event TerminalConnectStatusChangedDelegate OnDeviceConnect;

		/// <summary>
		/// Событие отключения устройства
		/// </summary>
        event TerminalConnectStatusChangedDelegate OnDeviceDisconnect;

		/// <summary>
		/// Событие получения конфигурации по TCP/IP сокету
		/// </summary>
        event GetNodeConfigDelegate OnGetNodeConfig;

		/// <summary>
		/// Событие получения информации по локальной сети о наличии пакетов данных
		/// </summary>
		event AddedDataPacksDelegate OnAddedDataPacks;

		/// <summary>
		/// Событие изменения состояния терминала
		/// </summary>
        event WorkModeChangedDelegate OnWorkModeChanged;

		/// <summary>
		/// Событие получения перечня терминалов
		/// </summary>
        event GetTerminalList OnGetTerminalList;

		/// <summary>
		/// Событие получения строки журнала
		/// </summary>
        event GetLogStringDelegate OnGetLogString;

		/// <summary>
		/// Событие получения ошибки
		/// </summary>
		event ErrorDelegate OnError;

		/// <summary>
		/// Обработать очередь событий устройств
		/// </summary>
		/// <param name="events"></param>
		void GetDeviceEventInfoQueue(Queue<DeviceEventInfo> events);

        /// <summary>
        /// Событие получения информации о наличии пакетов по сервису
        /// </summary>
        event AddedNetDataPacksDelegate OnNetAddedDataPacks;

		/// <summary>
		/// This repeats the IDisposable member. It is the same slot, so one implementing method
		/// satisfies both declarations.
		/// </summary>
		void Dispose();
    }
}
