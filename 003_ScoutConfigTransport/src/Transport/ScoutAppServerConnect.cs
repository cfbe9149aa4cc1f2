/*
 * Connects this configuration tool to a remote device-configuration web service over WCF, keeps a
 * local cache of terminal configurations, terminal states, configuration tasks and task states,
 * and reports changes as DeviceEventInfo queues handed to TransportInformatorObj. Public requests
 * such as firmware updates, file transfers, commands, resets and log requests become server-side
 * configuration tasks, each created inside a background Task that reports failures only through
 * OnError. Two ScoutWorker pollers pull only records changed after the last seen change date,
 * using the privous*ChangeDate fields as shared watermarks. Results reach callers as events, not
 * return values. The expected order is: constructor, Login to obtain the session token, then
 * GetValidTerminals or ToggleOnlineMode, and finally LogOut and Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Scout.Common.Converting;
using Scout.Common.Libraries.Data;
using Scout.MT600.Packs.Enums;
using Scout.MT600.ServerAdditionals;
using ScoutConfig.Transport.AppServer;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Informator;
using ScoutConfig.Transport.Properties;
using ScoutConfig.Transport.Transport.ServerSettings;
using ScoutConfig.Transport.Worker;
using Node = Scout.MT600.ServerAdditionals.Node;
using ScoutConfig.Transport.Helpers;

namespace ScoutConfig.Transport.Transport {
	/// <summary>
	/// An instance holds one service client at a time; Login replaces it with a new client when the
	/// old one is Closed, so other members must read the service field at each use rather than keep
	/// their own copy.
	/// </summary>
	public class ScoutAppServerConnect : IConfigurationTransport, IDisposable {
		/// <summary>
		/// Сервис сервера
		/// </summary>
		private DeviceConfiguratorServiceClient service;

		/// <summary>
		/// Токен пользователя сервера
		/// </summary>
		private string token;

        /// <summary>
        /// Was disposed.
        /// </summary>
        private bool wasDisposed;

		/// <summary>
		/// Синхронизация
		/// </summary>
		private readonly object syncObject = new object();

		/// <summary>
		/// Имя пользователя
		/// </summary>
		private readonly string userName;

        /// <summary>
        /// Пароль пользователя
        /// </summary>
        private readonly string userPassword;

		/// <summary>
		/// Конфигурация терминалов
		/// </summary>
		private ConcurrentDictionary<int, byte[]> configurations = new ConcurrentDictionary<int, byte[]>();

		/// <summary>
		/// Состояния терминалов
		/// </summary>
		private ConcurrentDictionary<int, DeviceState> devicesStates = new ConcurrentDictionary<int, DeviceState>();

        /// <summary>
        /// Tasks
        /// </summary>
        private ConcurrentDictionary<Guid, DeviceConfigurationTask> tasks =
            new ConcurrentDictionary<Guid, DeviceConfigurationTask>();

		/// <summary>
		/// Tasks states
		/// </summary>
		private ConcurrentDictionary<Guid, DeviceConfigurationTaskStateV2> tasksStates =
			new ConcurrentDictionary<Guid, DeviceConfigurationTaskStateV2>();

		/// <summary>
		/// Дата последнего изменения конфигурации для выбирки изменений после замечания
		/// </summary>
		private DateTime privousConfigurationChangeDate = DateTime.MinValue;

		/// <summary>
		/// Дата последнего изменения состояния для выбирки изменений после замечания
		/// </summary>
		private DateTime privousStateChangeDate = DateTime.MinValue;

		/// <summary>
		/// Дата последнего изменения задачи
		/// </summary>
		private DateTime privousTaskChangeDate = DateTime.MinValue;

		/// <summary>
		/// Дата последнего изменения статуса задачи
		/// </summary>
		private DateTime privousTaskStateChangeDate = DateTime.MinValue;

		/// <summary>
		/// Tick period of onlineChecker, which fetches data notifications for the monitored
		/// terminal.
		/// </summary>
		private static readonly TimeSpan OnlineCheckInterval = TimeSpan.FromSeconds(5.0);
		/// <summary>
		/// Tick period of processChecker, which re-pulls configurations, states and tasks of all
		/// terminals.
		/// </summary>
		private static readonly TimeSpan CheckInterval = TimeSpan.FromSeconds(10.0);

		/// <summary>
		/// Обработчик онлайн состояния
		/// </summary>
		private ScoutWorker onlineChecker;

		/// <summary>
		/// Обработчик состояния
		/// </summary>
		private ScoutWorker processChecker;

		/// <summary>
		/// Отслеживаемый терминалов
		/// </summary>
		private DeviceId? monitorDeviceId;

		/// <summary>
		/// Синхронизация отслеживаемого терминала
		/// </summary>
		private object monitorDeviceConfigSync = new object();

		/// <summary>
		/// Событие об ошибке
		/// </summary>
		public event ErrorDelegate OnError;

		/// <summary>
		/// Предупреждающее событие
		/// </summary>
		public event Action<string> OnWarning;

        /// <summary>
        /// Время разрыва online режима.
        /// </summary>
        private static readonly TimeSpan TimeBreakConnection = TimeSpan.FromMinutes(5.0);
        
        /// <summary>
        /// Login sets this to true as soon as service.Login returns without throwing, before the
        /// token is checked; LogOut clears it only after both Logout and Close have succeeded.
        /// </summary>
        public bool LogIn { get; set; }

		/// <summary>
		/// При разрыв по времени онлайн действия
		/// </summary>
		private DateTime? LastTimeCheckOnLine;

		/// <summary>
		/// Последний раз сканировал состояние после отключения онлайн сканирования
		/// </summary>
		private DateTime? LastTimeCheckProccessState;

        /// <summary>
        /// Показатель подключен ли сервер к нашему клиенту.
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// Объект по которому можно получить информацию о нынешнем состоянии.
        /// </summary>
        public ITransportInformator TransportInformatorObj { get; set; }

        /// <summary>
        /// Показатель активен ли сервис.
        /// </summary>
        public bool ServiceIsAvailable => service.State == CommunicationState.Opened;

        /// <summary>
        /// Адрес сервера
        /// </summary>
        public string ServerIp { get; private set; }

        /// <summary>
        /// Порт сервера
        /// </summary>
        public string Port { get; private set; }


        /// <summary>
        /// The finalizer calls Dispose only while wasDisposed is still false; Dispose sets that
        /// flag as its last step.
        /// </summary>
        ~ScoutAppServerConnect()
        {
            if (!wasDisposed)
                this.Dispose();
        }

        /// <summary>
        /// Точка входа в Scout.Transport.ScoutAppServerConnect libruary
        /// </summary>
        /// <param name="hostIp">Адрес сурвара</param>
        /// <param name="port">Порт для подключения к Web службе</param>
        /// <param name="userName">Имя пользователя</param>
        /// <param name="userPassword">Пароль пользователя</param>
        /// <param name="proxySettings">Параметры прокси сервера</param>
        public ScoutAppServerConnect(string hostIp, string port, string userName, string userPassword, 
			IProxySettings proxySettings)
		{
            // установим айпи адрес сервера
            ServerIp = hostIp;
            // Host and port are kept as given; the endpoint URIs built below trim surrounding
            // whitespace from both.
            Port = port;
            // по умолчанию
            IsConnected = false;
            // определим имя пользователя
            this.userName = userName;
            // определим пароль пользователя
            this.userPassword = userPassword;
            // создадим информатор
            TransportInformatorObj = new TransportInformator();
            
            // Пытаемся подключиться через WebServis
            try
            {
                // подключаемся если есть прокси
                if (proxySettings.Enabled)
				{
					var proxyAddress = $@"http://{proxySettings.ProxyHost}:{proxySettings.ProxyPort}";
					var uri = $@"http://{hostIp.Trim()}:{port.Trim()}";
					EndpointAddress address = new EndpointAddress(uri);
					// UseDefaultWebProxy is false, so the system proxy is ignored and traffic goes
					// through ProxyAddress; incoming messages are limited to 1000000 bytes on this
					// path.
					BasicHttpBinding binding = new BasicHttpBinding()
					{
						MaxReceivedMessageSize = 1000000,
						UseDefaultWebProxy = false,
						BypassProxyOnLocal = false,
						ProxyAddress = new Uri(proxyAddress)
					};
					// The proxy login and password are stored in the client's UserName
					// credentials; the server user name and password are sent separately by
					// service.Login.
					service = new DeviceConfiguratorServiceClient(binding, address);
					if(service.ClientCredentials == null)
						throw new ArgumentNullException("service.ClientCredentials");
					// установим соответсвующие значения
					service.ClientCredentials.UserName.UserName = proxySettings.ProxyLogin;
					// Login copies these credential values onto a new client when it has to
					// rebuild a Closed one.
					service.ClientCredentials.UserName.Password = proxySettings.ProxyPassword;
				}
				else
				{
					// все параметры для подключения
					BasicHttpBinding binding = new BasicHttpBinding(BasicHttpSecurityMode.None)
					{
						MaxReceivedMessageSize = Int32.MaxValue,
						TransferMode = TransferMode.Streamed,
						CloseTimeout = TimeSpan.FromMinutes(4),
						OpenTimeout = TimeSpan.FromMinutes(4),
						ReceiveTimeout = TimeSpan.FromMinutes(4),
						SendTimeout = TimeSpan.FromMinutes(4),
						MaxBufferPoolSize = Int64.MaxValue,
						ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max,
						UseDefaultWebProxy = false,
						BypassProxyOnLocal = false
					};
					EndpointAddress address = new EndpointAddress(string.Format(@"http://{0}:{1}", hostIp.Trim(), port.Trim()));
					// создаем сервис
					service = new DeviceConfiguratorServiceClient(binding, address);
				}

                // сервер еще не инициализирован
                wasDisposed = false;

                // Each worker gets its own Guid and callback; ToggleOnlineMode is the member that
                // calls their Start.
                onlineChecker = new ScoutWorker(Guid.NewGuid(), OnlineCheckInterval, OnlineChecker);
                processChecker = new ScoutWorker(Guid.NewGuid(), CheckInterval, ProcessChecker);

                // определим что сервер подключен
                IsConnected = true;
            }
            catch (Exception)
            {
                // On any failure while building the client, service becomes null and IsConnected
                // stays false; the workers may also be left unassigned.
                service = null;
            }
		}

		/// <summary>
		/// Вход в систему
		/// </summary>
		/// <param name="errorText">Текст описания ошибки</param>
		/// <returns></returns>
		public bool Login(out string errorText)
		{
			// Returns true only when the server hands back a non-empty token; every exception,
			// including one from a null service, turns into the UnableCreateConnection message and
			// false.
			try
			{
				// A WCF client that has been Closed, for example by LogOut, cannot be opened
				// again, so a fresh client is built from the old endpoint's binding and address.
				if (service.State == CommunicationState.Closed)
				{
					var credentials = service.ClientCredentials;
					var renewed = new DeviceConfiguratorServiceClient(service.Endpoint.Binding, service.Endpoint.Address);
					// The stored credentials are copied only when both the old and the new client
					// expose ClientCredentials.
					if (credentials != null && renewed.ClientCredentials != null)
					{
						renewed.ClientCredentials.UserName.UserName = credentials.UserName.UserName;
						renewed.ClientCredentials.UserName.Password = credentials.UserName.Password;
					}
					service = renewed;
				}
				service.Open();
				// syncObject is also held by GetTerminalsInfo, so a token replacement never
				// interleaves with a running terminal-list request.
				lock (syncObject)
				{
					token = service.Login(userName, userPassword);
				}
                LogIn = true;

				// An empty token means the server refused the user; the caller gets the TokenLogin
				// text.
				if (token == string.Empty)
				{
					errorText = Resources.TokenLogin;
					return false;
				}
				errorText = "";
				return true;
			}
			catch (Exception)
			{
				errorText = Resources.UnableCreateConnection;
				return false;
			}
		}

		/// <summary>
		/// Выход из системы
		/// </summary>
		/// <returns></returns>
		public bool LogOut()
		{
            // Ends the server session for the current token and then closes the channel, which
            // makes the next Login build a new client.
            try
            {
                service.Logout(token);
                service.Close();
				LogIn = false;
                return true;
            }
            catch (Exception e)
            {
                // On failure the error goes to OnError and LogIn keeps its previous value.
                RaiseError(e);
                return false;
            }
		}

		/// <summary>
		/// Вызывается при освобождении ресурсов
		/// </summary>
		public void Dispose()
		{
			// The workers are stopped before the service is closed and cleared, because both
			// polling callbacks call into service.
			try
			{
				onlineChecker.Stop();
				processChecker.Stop();
				try
				{
                    // Only an Opened client is closed; a client in any other state is just
                    // dropped.
                    if (service.State == CommunicationState.Opened)
                        service.Close();
					// TransportInformatorObj is set to null here, after which AddToNotifyQueue
					// stops delivering events.
					service = null;
                    TransportInformatorObj.Dispose();
                    TransportInformatorObj = null;
				}
				catch (Exception e)
				{
					RaiseError(e);
				}
			}
			catch (Exception e)
			{
				RaiseError(e);
			}

			// Set whether or not the steps above threw, so the finalizer never repeats the
			// teardown.
			wasDisposed = true;
		}

		/// <summary>
		/// Same as the overload below, but the per-terminal signatures are discarded.
		/// </summary>
		public bool SendUpdate(UniqueTerminalId[] terminalId, byte[] data)
		{
			Dictionary<UniqueTerminalId, ConfigurationTasksSignature> signatures;
			return SendUpdate(terminalId, data, out signatures);
		}

		/// <summary>
		/// The signatures are built on the calling thread and returned at once, while the server
		/// calls run in the background; true is returned no matter what the server later answers.
		/// </summary>
		public bool SendUpdate(UniqueTerminalId[] terminalId, byte[] data,
			out Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures)
		{
			var task = GetTaskForCreateConfigurationTask(ConfigurationTasksType.UpdateFirmWare, terminalId, data,
				out taskSignatures);

			task.Start();
			return true;
		}
        
		/// <summary>
		/// Same as the overload below with the signatures discarded.
		/// </summary>
		public bool TransferFile(UniqueTerminalId[] terminalId, byte[] data)
		{
			Dictionary<UniqueTerminalId, ConfigurationTasksSignature> signatures;
			return TransferFile(terminalId, data, out signatures);
		}
        
		/// <summary>
		/// Creates one TransferFile task per distinct terminal in terminalId, all carrying the same
		/// data.
		/// </summary>
		public bool TransferFile(UniqueTerminalId[] terminalId, byte[] data,
			out Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures)
		{
			var task = GetTaskForCreateConfigurationTask(ConfigurationTasksType.TransferFile, terminalId, data,
				out taskSignatures);

			task.Start();
			return true;
		}
		
		/// <summary>
		/// For each pair, Item1 is the terminal the server task is created for and Item2 is written
		/// into the signature's UniqueID; no signatures are handed back to the caller.
		/// </summary>
		public bool TransferFile(Tuple<UniqueTerminalId, UniqueTerminalId>[] terminalIds, byte[] data)
		{
			var task = GetTaskFotCreateConfigurationTask(ConfigurationTasksType.TransferFile, terminalIds, data);

			task.Start();
			return true;
		}

		/// <summary>
		/// Same as the overload below with the signature discarded.
		/// </summary>
		public bool SendWireConfig(UniqueTerminalId terminalId, byte[] data)
		{
			ConfigurationTasksSignature configurationTasksSignature;
			return SendWireConfig(terminalId, data, out configurationTasksSignature);
		}
        
		public bool SendWireConfig(UniqueTerminalId terminalId, byte[] data, out ConfigurationTasksSignature taskSignature)
		{
			Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures;
			var task = GetTaskForCreateConfigurationTask(ConfigurationTasksType.UpdateWireConfig,
				new[] {terminalId}, data, out taskSignatures);
			task.Start();
			// The dictionary was built from the one-element array containing terminalId, so the
			// lookup finds it and the default branch is a fallback.
			taskSignature = taskSignatures.ContainsKey(terminalId) ? taskSignatures[terminalId] : default(ConfigurationTasksSignature);
			return true;
		}

		public bool SendMainConfig(UniqueTerminalId terminalId, byte[] data)
		{
			ConfigurationTasksSignature taskSignatures;
			return SendMainConfig(terminalId, data, out taskSignatures);
		}

		/// <summary>
		/// Works like SendWireConfig, with the UpdateMainConfig task type.
		/// </summary>
		public bool SendMainConfig(UniqueTerminalId terminalId, byte[] data, out ConfigurationTasksSignature taskSignature)
		{
			Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures;
			var task = GetTaskForCreateConfigurationTask(ConfigurationTasksType.UpdateMainConfig,
				new[] {terminalId}, data, out taskSignatures);
			task.Start();
			taskSignature = taskSignatures.ContainsKey(terminalId) ? taskSignatures[terminalId] : default(ConfigurationTasksSignature);
			return true;
		}

		public bool SendCalibrationTable(UniqueTerminalId terminalId, byte[] data)
		{
			// Sent as a SendCommand task: the fixed pack type 0x7FED is written as two bytes in
			// front of the table data by GetTaskFotCreateConfigurationTask.
			var task = GetTaskFotCreateConfigurationTask(terminalId, 0x7FED, data);

			task.Start();
			return true;
		}

		public bool GetDebugMessages(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
		{
			var task = new Task<bool>(() =>
			{
				try
				{
					// The parameters are eight bytes: dateFrom and then dateTo as 32-bit Unix
					// timestamps in BitConverter byte order; for example timestamp 1 becomes 01 00
					// 00 00 on a little-endian machine.
					var parametersList = Enumerable.Concat(BitConverter.GetBytes((uint) UnixTimeConverter.ConvertToUnixTimestamp(dateFrom)),
						BitConverter.GetBytes((uint) UnixTimeConverter.ConvertToUnixTimestamp(dateTo))).ToArray();

					// Each task gets a signature stamped with the local creation time; AbortTask
					// finds a task again by comparing its serialized signature bytes.
					var signature = new ConfigurationTasksSignature
					{
						ConfigurationTasksType = ConfigurationTasksType.GetDebugMessages,
						UniqueID = terminalId,
						CreateDate = DateTime.Now
					};

					CreateConfigurationTask(signature, parametersList);

					return true;
				}
				catch (Exception e)
				{
					RaiseError(e);
					return false;
				}
			});
			task.Start();
			return true;
		}

		public bool GetDebugInfo(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
		{
			var task = new Task<bool>(() =>
			{
				try
				{
					// Third parameter word, always written as zero.
					uint noDebugHistory = 0;
					// Twelve bytes in all: dateFrom, dateTo and noDebugHistory, each as a 32-bit
					// value.
					var parametersList = Enumerable.Concat(Enumerable.Concat(BitConverter.GetBytes((uint) UnixTimeConverter.ConvertToUnixTimestamp(dateFrom)),
						BitConverter.GetBytes((uint) UnixTimeConverter.ConvertToUnixTimestamp(dateTo))).ToArray(), BitConverter.GetBytes(noDebugHistory)).ToArray();

					var signature = new ConfigurationTasksSignature
					{
						ConfigurationTasksType = ConfigurationTasksType.GetDebugInfo,
						UniqueID = terminalId,
						CreateDate = DateTime.Now
					};

					CreateConfigurationTask(signature, parametersList);

					return true;
				}
				catch (Exception e)
				{
					RaiseError(e);
					return false;
				}
			});
			task.Start();
			return true;
		}

		public void SubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
		{
			var task = new Task(() =>
			{
				try
				{
					// Holding monitorDeviceConfigSync keeps a subscription and an unsubscription
					// from interleaving; the old monitored terminal is cleared first, so a refused
					// or failed subscription leaves no terminal monitored.
					lock (monitorDeviceConfigSync)
					{
						// While monitorDeviceId has a value, OnlineChecker and RefrescCash poll
						// its data notifications.
						monitorDeviceId = null;
						// Создадим данные для подпискм на получение пакоыв
						var Id = new DeviceId {SerialId = terminalId.SerialId, Protocol = (ObsoleteDeviceProtocolCode)terminalId.ProtocolId};

						// попробуем подписаться
						if (service.CreateDeviceDataNotifikation(Id, token))
							monitorDeviceId = Id;
					}
				}
				catch (Exception e)
				{
					RaiseError(e);
				}
			});
			task.Start();
		}

        /// <summary>
        /// Runs a full cache refresh synchronously on the caller's thread; its errors are reported
        /// through OnError rather than thrown.
        /// </summary>
        public void RefreshState()
        {
            RefrescCash();
        }

        /// <summary>
        /// Меняет способ работы
        /// </summary>
        public void ToggleOnlineMode()
        {
            // Renews the server subscription for the monitored terminal, then starts each worker
            // whose LastTimeCheck field is null, which is the case before its first tick and again
            // after it stopped itself once TimeBreakConnection had passed.
            try
            {
                // отслеживаем выбранный защищенный терминал
                if (monitorDeviceId.HasValue)
                    // подпишимся на получение новых входящих событий для выбранного терминала
                    service.CreateDeviceDataNotifikation(monitorDeviceId.Value, token);
            }
            catch (Exception e)
            {
                // A failed renewal is reported but does not prevent the workers from being
                // started.
                RaiseError(e);
            }

            // если передано требование провести проверку
            if (onlineChecker != null && !LastTimeCheckOnLine.HasValue)
                onlineChecker.Start();

            // если передано требование провести проверку
            if (processChecker != null && !LastTimeCheckProccessState.HasValue)
                processChecker.Start();
        }

        /// <summary>
        /// The terminal array returned by GetTerminalsInfo is discarded; the list reaches the
        /// caller as a TerminalListReceived event raised inside it.
        /// </summary>
        public void GetValidTerminals()
		{
			// выполним задачу по проверки наличия терминалов закрепленных за пользователем
			var task = new Task<ConfigurationTerminalInfo[]>(GetTerminalsInfo);
			task.Start();
		}

		/// <summary>
		/// Resetting a watermark to DateTime.MinValue makes the server send the full current record
		/// instead of only later changes.
		/// </summary>
		public void GetTerminalInfo(DeviceId deviceId)
		{
			// сбросим информацию о дате состояния терминалов
			privousStateChangeDate = DateTime.MinValue;
			// запросим состояние терминала
			RefreshStates(new[] {deviceId}, false);

			// The configuration request goes through RefreshTerminalConfiguration, which raises
			// DeviceConfigurationReceived events; the state request above only updates the cache
			// because isNotify is false.
			privousConfigurationChangeDate = DateTime.MinValue;
			RefreshConfigurations(new[] {deviceId}, RefreshTerminalConfiguration);
		}

		#region ВНУТРЕННИЕ МЕТОДЫ

		/// <summary>
		/// Запрашиваем конфигурацию терминалов
		/// </summary>
		/// <param name="devicesId"></param>
		/// <param name="gotAction"></param>
		private void RefreshConfigurations(DeviceId[] devicesId, Action<DeviceConfiguration[]> gotAction)
		{
			// A list of more than 500 devices is ignored without any request; null means all
			// devices of the user.
			if (devicesId != null && devicesId.Length > 500)
				return;

			// выполняем действия до тех пор пока их количество не уменьшится до 0
			// в то же время выполняем не более 50 проверок во избежание зацикливания
			var devicesHashSet = devicesId == null ? null : new HashSet<DeviceId>(devicesId);
			// Caps the paging loop at 50 server round trips.
			var count = 50;
			DeviceConfiguration[] configurations;
			do
			{
				// Each round asks only for configurations changed after the watermark, and the
				// watermark then moves to the newest ChangeDate received, so the next round
				// continues where this one stopped.
				configurations = service.GetDevicesConfigurations(devicesHashSet?.ToArray(), privousConfigurationChangeDate, token);
				foreach (var config1 in configurations)
				{
					// Cache entries are keyed by GetDeviceHashCode; a newer configuration replaces
					// the older one.
					this.configurations.AddOrUpdate(config1.DeviceId.GetDeviceHashCode(), config1.Configuration, (oldId, oldValue) => config1.Configuration);

					if (config1.ChangeDate > privousConfigurationChangeDate)
						privousConfigurationChangeDate = config1.ChangeDate;

					// Devices that answered are crossed off; for example with 3 requested ids, a
					// first round returning 2 and a second returning 1 empties the set and ends
					// the loop after two rounds.
					if (devicesHashSet != null && devicesHashSet.Contains(config1.DeviceId))
						devicesHashSet.Remove(config1.DeviceId);
				}
                // The callback gets each non-empty batch separately, so it can be called once per
                // round.
                if (configurations.Length > 0 && gotAction != null)
                    gotAction(configurations);
                count--;
            } while (configurations.Length != 0 && count != 0 && (devicesHashSet == null || devicesHashSet.Count > 0));
		}

        private void RefreshStates(DeviceId[] devicesId, bool isNotify)
        {
            // Caps the paging loop at 50 server round trips.
            const int countOptions = 50;
            var options = countOptions;

            // Same limits and paging by change date as RefreshConfigurations.
            if (devicesId != null && devicesId.Length > 500)
                return;
            var devicesHashSet = devicesId == null ? null : new HashSet<DeviceId>(devicesId);

            // выполняем действия до тех пор пока их количество не уменьшится до 0
            // в то же время выполняем не более 50 проверок во избежание зацикливания
            DeviceState[] states;
            do
            {
                states = service.GetDevicesStates(devicesHashSet?.ToArray(), privousStateChangeDate, token);
                foreach (var state1 in states)
                {
                    if (devicesHashSet != null && devicesHashSet.Contains(state1.DeviceId))
                        devicesHashSet.Remove(state1.DeviceId);

                    if (state1.ChangeDate > privousStateChangeDate)
                        privousStateChangeDate = state1.ChangeDate;

                    DeviceState state2;
                    var configurationPackCode = state1.DeviceId.GetDeviceHashCode();
                    // Events are produced only for devices already in the cache; a device seen for
                    // the first time is just stored.
                    if (devicesStates.ContainsKey(configurationPackCode) &&
                        devicesStates.TryGetValue(configurationPackCode, out state2))
                        if (isNotify)
                        {
                            Queue<DeviceEventInfo> q = new Queue<DeviceEventInfo>();
                            // A change in IsConnected becomes a DeviceConnected or
                            // DeviceDisconnected event carrying the terminal id bytes.
                            if (state2.IsConnected != state1.IsConnected)
                                if (state1.IsConnected)
                                {
                                    DeviceEventInfo deviceConnected = new DeviceEventInfo
                                    {
                                        Type = DeviceEventInfoType.DeviceConnected,
                                        Data = new UniqueTerminalId((int) state1.DeviceId.Protocol, (byte) 8, state1.DeviceId.SerialId).ToByteArray()
                                    };
                                    q.Enqueue(deviceConnected);
                                }
                                else
                                {
                                    var deviceDisconnected = new DeviceEventInfo
                                    {
                                        Type = DeviceEventInfoType.DeviceDisconnected,
                                        Data = new UniqueTerminalId((int) state1.DeviceId.Protocol, (byte) 8, state1.DeviceId.SerialId).ToByteArray()
                                    };
                                    q.Enqueue(deviceDisconnected);
                                }

                            // A work-mode change becomes a WorkModeChanged event whose data
                            // GetWorkModeChangedData builds from the terminal id and the new mode.
                            if (state2.WorkMode != state1.WorkMode)
                            {
                                var deviceEventInfo = new DeviceEventInfo
                                {
                                    Type = DeviceEventInfoType.WorkModeChanged,
                                    Data =
                                        ConfigurationEventInfoDataSerialize.GetWorkModeChangedData(
                                            new UniqueTerminalId((int) state1.DeviceId.Protocol, (byte) 8,
                                                state1.DeviceId.SerialId), (WorkModes) state1.WorkMode)
                                };
                                q.Enqueue(deviceEventInfo);
                            }

                            // All events for one device go to the informator together, as one
                            // queue.
                            if (q.Count != 0)
                                AddToNotifyQueue(q);
                        }

                    // The cache is updated only after the comparison, so the next poll compares
                    // against this state.
                    devicesStates.AddOrUpdate(state1.DeviceId.GetDeviceHashCode(), state1, (oldId, oldValue) => state1);
                }
                options--;
            } while (states.Length != 0 && options != 0 && (devicesHashSet == null || devicesHashSet.Count > 1));
        }

        /// <summary>
        /// Запрашиваем онлайн данные терминала
        /// </summary>
        /// <param name="deviceId">Идентификатор терминала</param>
        /// <param name="gotAction">Обработчик полученных данных</param>
        private void GetDeviceDataNotifikations(DeviceId deviceId, Action<DeviceDataNotifikation[]> gotAction)
        {
            // A null answer means there is nothing to deliver, and the callback is not called.
            var notifikations = service.GetDeviceNotifikations(deviceId, token);
            if (notifikations == null)
                return;
            if (gotAction != null)
                gotAction(notifikations);
        }
        
        /// <summary>
        /// A null device list means all devices of the user. Each step has its own try, so a
        /// failure in one is reported and the rest still run, in the order configurations, states,
        /// tasks, monitored-terminal data.
        /// </summary>
        private void RefrescCash()
		{
            // Выгружаем Конфиги и состояны
            DeviceId[] devices = null;
		    try
		    {
		        RefreshConfigurations(devices, RefreshTerminalConfiguration);
		    }
		    catch (Exception e)
		    {
		        RaiseError(e);
		    }

		    try
		    {
                RefreshStates(devices, true);
            }
            catch (Exception e)
		    {
		        RaiseError(e);
		    }

            try
            {
                // Обновляем информацию о задачах
                UpdateDeviceTasks(devices);
            }
            catch (Exception e)
		    {
                RaiseError(e);
            }

		    try
		    {
                if (monitorDeviceId.HasValue)
                    // Обновляем онлайн информацию для выйбранного терминала
                    GetDeviceDataNotifikations(monitorDeviceId.Value, GetMonitoringTerminalData);
            }
            catch (Exception e)
		    {
                RaiseError(e);
            }

        }


        /// <summary>
        /// Проверка того, что в течение времени TimeBreakConnection мы не получали новых данных.
        /// </summary>
        private void OnlineChecker()
        {
            // The stamp is set on the first tick and not moved afterwards, so the worker stops
            // itself on the first tick more than 300 seconds after that stamp and clears it, which
            // lets ToggleOnlineMode start it again. The monitored terminal is still polled on that
            // last tick.
            TimeSpan ts;

            try
            {
                // отследим дату начала работы с запросом
                if (!LastTimeCheckOnLine.HasValue)
                    LastTimeCheckOnLine = DateTime.Now;
                else
                {
                    // определим период от начала
                    ts = DateTime.Now - LastTimeCheckOnLine.Value;
                    // если период привысил максимально разрешенный
                    if (ts > TimeBreakConnection)
                    {
                        // отключим обработку событий
                        onlineChecker.Stop();
                        // выведим собщение
                        OnWarningEvent(string.Format("Не было новых данных {0} минут во всех state", TimeBreakConnection));
                        // обнулим счетчик
                        LastTimeCheckOnLine = null;
                    }
                }

                // если есть отсеживаемый объект
                if (monitorDeviceId.HasValue)
                    GetDeviceDataNotifikations(monitorDeviceId.Value, GetMonitoringTerminalData);

            }
            catch (Exception e)
            {
                // Errors are reported and the next tick runs normally.
                RaiseError(e);
            }
        }

        /// <summary>
        /// Проверка того, что в течение времени TimeBreakConnection мы не получали новых данных.
        /// </summary>
        private void ProcessChecker()
        {
            // Same timing rule as OnlineChecker but without a warning; every tick pulls changes
            // for all devices with notifications on and passes configurations to
            // RefreshConfigurationInfo.
            TimeSpan ts;

            try
            {
                // отследим дату начала работы с запросом
                if (!LastTimeCheckProccessState.HasValue)
                    LastTimeCheckProccessState = DateTime.Now;
                else
                {
                    // определим период от начала
                    ts = DateTime.Now - LastTimeCheckProccessState.Value;
                    // если период привысил максимально разрешенный
                    if (ts > TimeBreakConnection)
                    {
                        // отключим обработку событий
                        processChecker.Stop();

                        // обнулим счетчик
                        LastTimeCheckProccessState = null;
                    }
                }

                // ответ сервера
                RefreshConfigurations(null, RefreshConfigurationInfo);
                // ответ сервера
                RefreshStates(null, true);
                // грузим информацию о задачах
                UpdateDeviceTasks(null);
            }
            catch (Exception e)
            {
                // Any failure in one of the three steps skips the steps after it for this tick.
                RaiseError(e);
            }
        }

		/// <summary>
		/// StateChacker callback
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event params</param>
		private void stateChecker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
		}

		/// <summary>
		/// Events are dropped without error once TransportInformatorObj has been set to null by
		/// Dispose.
		/// </summary>
		private void AddToNotifyQueue(Queue<DeviceEventInfo> notifyQueue)
		{
			TransportInformatorObj?.GetDeviceEventInfoQueue(notifyQueue);
		}

		/// <summary>
		/// With no OnError subscriber, errors are discarded.
		/// </summary>
		private void RaiseError(Exception ex)
		{
			if (OnError == null)
				return;
			OnError(ex);
		}

		/// <summary>
		/// The handler is copied to a local first, so one that is removed after the null check is
		/// still called once and the call never hits null.
		/// </summary>
		private void OnWarningEvent(string exText)
		{
			var warning = OnWarning;
			if (warning == null)
				return;
			warning(exText);
		}

		/// <summary>
		/// Uses the same ProtocolId-to-ObsoleteDeviceProtocolCode cast that is written inline
		/// elsewhere in this class.
		/// </summary>
		private static DeviceId DeviceIdFromUniqueTerminalId(UniqueTerminalId terminalId)
		{
            return new DeviceId
            {
				Protocol = (ObsoleteDeviceProtocolCode)terminalId.ProtocolId,
				SerialId = terminalId.SerialId
            };
        }

        /// <summary>
        /// Генерирует события
        /// </summary>
        /// <param name="data">Даные которые должны содержать внутри себя generics DeviceEventInfo[]</param>
        /// <returns>Массив DeviceEventInfo</returns>
	    private static IEnumerable<DeviceEventInfo> GetDataFromEventInfo(byte[] data)
	    {
            // Expected layout: an Int32 count, then per entry a type byte, an Int32 length and
            // that many bytes. For example count 1, type byte 3 and length 0 give one event with
            // Data left null; data that ends early makes ReadInt32 throw.
            var list = new List<DeviceEventInfo>();
	        using (var ms = new MemoryStream(data))
				using (var binaryReader = new BinaryReader(ms))
	        {
				int len1 = binaryReader.ReadInt32();
	            for (var cntr1 = 0; cntr1 < len1; cntr1++)
	            {
	                var type = (DeviceEventInfoType)binaryReader.ReadByte();
	                var len = binaryReader.ReadInt32();
	                DeviceEventInfo deviceEventInfo = new DeviceEventInfo{Type = type};
	                if(len != 0)
	                    deviceEventInfo.Data = binaryReader.ReadBytes(len);
	                list.Add(deviceEventInfo);
	            }
	        }
	        return list.ToArray();
	    }

    /// <summary>
		/// Получение строики терминалов из запрекчей
		/// </summary>
		/// <param name="data"></param>
		public static List<ConfigurationTerminalInfo> GetTerminalsInfoFromBytes(byte[] data)
		{
			// создаем то что будем возвращать
			var terminals = new List<ConfigurationTerminalInfo>();

			// Each record holds length-prefixed BinaryReader strings and flags in this order:
			// serial, connected flag, group, firm, an Int32 task count with signature/task pairs,
			// a DateTime.ToBinary Int64, an Int32 configuration length with its bytes, protocol
			// name, Int32 protocol code, state number and SIM number.
			using (var ms = new MemoryStream(data))
			using (var br = new BinaryReader(ms))
			{
				var cnt = br.ReadInt32();

				for (var i = 0; i < cnt; i++)
				{
					// A record that throws while being read is left out of the result and the loop
					// goes on with the next count.
					try
					{
						// создаем объект хранения инфы
						var terminalInfo = new ConfigurationTerminalInfo
						{
							SerialId = br.ReadString(),
							IsConnected = br.ReadBoolean(),
							TerminalGroup = br.ReadString(),
							Firm = br.ReadString(),
							// формируем список запросов  на терминал
							TerminalConfigurationRequests = new Dictionary<ConfigurationTasksSignature, ConfigurationTask>()
						};
						var len2 = br.ReadInt32();
						// запоминаем запросы
						for (var j = 0; j < len2; j++)
						{
							var key = ConvertHelper.ReadTaskSignatureFromBinaryReader(br);
							var val = new ConfigurationTask();
							ConvertHelper.ReadFromBinaryReader(val, br);
							terminalInfo.TerminalConfigurationRequests.Add(key, val);
						}
						// The date is read with DateTime.FromBinary, so it keeps the Kind that
						// ToBinary stored.
						terminalInfo.LastDateTime = DateTime.FromBinary(br.ReadInt64());
						var len = br.ReadInt32();
						// A zero length leaves Configuration null rather than an empty array.
						if (len != 0)
							terminalInfo.Configuration = br.ReadBytes(len);
						terminalInfo.ProtocolName = br.ReadString();
						terminalInfo.ProtocolCode = br.ReadInt32();
						terminalInfo.GosNumber = br.ReadString();
						terminalInfo.SimNumber = br.ReadString();
						terminals.Add(terminalInfo);
					}
					catch (Exception)
					{
					}
				}
			}
			return terminals;
		}

		/// <summary>
		/// Сравнение списков byte[]
		/// </summary>
		/// <param name="arr1"></param>
		/// <param name="arr2"></param>
		/// <returns></returns>
		private static bool IsByteArraysEqual(byte[] arr1, byte[] arr2)
		{
			// Если размерность массивов разная то они не равны очевидно
			if (arr1.Length != arr2.Length)
				return false;

			// Выполняем сравнение до тех пор пока не достигли конца массива
			for (var i = 0; i < arr1.Length; i++)
			{
				// Returns false at the first differing byte; arrays of different length are
				// rejected before the loop.
				if (arr1[i] != arr2[i])
					return false;
			}
			// Успешное сравнение
			return true;
		}

		/// <summary>
		/// Запрос имеющихся терминалов
		/// </summary>
		/// <returns>Возвращает информацию о терминалах</returns>
		private ConfigurationTerminalInfo[] GetTerminalsInfo()
		{
			try
			{
				// Holds syncObject, which Login also uses, and waits 300 ms before asking the
				// server.
				lock (syncObject)
				{
					// определим задержка перед проверкой дабы у сервера енормального быстродействия не было проблем
					Thread.Sleep(300);
					// получим список всех терминалов доступных пользоватлею
					var v2 = service.GetUserDevicesV2(token);
					var ids = new List<DeviceId>();
					foreach (var info in v2)
						ids.Add(new DeviceId
						{
							SerialId = info.SerialId,
							Protocol = (ObsoleteDeviceProtocolCode)(uint)info.ProtocolCode
						});
					var devicesId = ids.ToArray();
					// All four watermarks are reset so the refreshes below fetch full data;
					// because privousTaskChangeDate is MinValue, the next UpdateDeviceTasks also
					// clears the task caches.
					privousConfigurationChangeDate = DateTime.MinValue;
					privousStateChangeDate = DateTime.MinValue;
					privousTaskChangeDate = DateTime.MinValue;
					privousTaskStateChangeDate = DateTime.MinValue;

					// обновим список терминалов с их конфигурациями
					RefreshConfigurations(devicesId, null);

					// обновим список терминалов с их состояниями
					RefreshStates(devicesId, false);

					// создадим терминал инфо по списку
					CreateTerminalInfo(v2);
				}
			}
			catch (Exception e)
			{
				// The original exception is kept as the InnerException of the reported one.
				RaiseError(new Exception("Ошибка при запросе", e));
			}
			// вернем пустой список
			return new ConfigurationTerminalInfo[0];
		}

		/// <summary>
		/// Refresh terminal configuration
		/// </summary>
		/// <param name="obj">Configurations</param>
		private void RefreshTerminalConfiguration(DeviceConfiguration[] obj)
		{
            // Each configuration blob is parsed with
            // TerminalServerConfiguration.ReadFromByteArray, and every node in it becomes its own
            // DeviceConfigurationReceived event.
            var q = new Queue<DeviceEventInfo>();
			foreach (var c in obj)
			{
				var configuration = Scout.MT600.ServerAdditionals.TerminalServerConfiguration.ReadFromByteArray(c.Configuration);
			    foreach (Node node in configuration.Nodes)
			    {
			        var configRecievedInfo = new DeviceEventInfo
                    {
                        Type = DeviceEventInfoType.DeviceConfigurationReceived,
                        Data =
							ConfigurationEventInfoDataSerialize.GetConfigurationData(c.DeviceId.SerialId,
                                (int) c.DeviceId.Protocol, node)
                    };
			        q.Enqueue(configRecievedInfo);
			    }
			}
			// One queue is sent for the whole batch, and none when no node was found.
			if (q.Count != 0)
				AddToNotifyQueue(q);
		}

		/// <summary>
		/// Отменяем подписку на изменения данных находимых в кеше
		/// </summary>
		/// <param name="terminalId">Идентификатор</param>
		public void UnsubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
		{
			// monitorDeviceId is cleared before the server call, so polling of the old terminal
			// stops even when RemoveDeviceDataNotifikation fails; that call takes only the token.
			var task = new Task(() =>
			{
				try
				{
					lock (monitorDeviceConfigSync)
					{
						monitorDeviceId = null;
						service.RemoveDeviceDataNotifikation(token);
					}
				}
				catch (Exception e)
				{
					RaiseError(e);
				}
			});

			task.Start();
		}

		/// <summary>
		/// Конфигурация был получен
		/// </summary>
		/// <param name="obj">Конфигурации</param>
		private void RefreshConfigurationInfo(DeviceConfiguration[] obj)
		{
            // Builds the same DeviceConfigurationReceived events as RefreshTerminalConfiguration;
            // ProcessChecker passes this method as its callback.
            var q = new Queue<DeviceEventInfo>();
            foreach (var c in obj)
            {
                var configuration = Scout.MT600.ServerAdditionals.TerminalServerConfiguration.ReadFromByteArray(c.Configuration);
                foreach (Node node in configuration.Nodes)
                {
                    var configRecievedInfo = new DeviceEventInfo
                    {
                        Type = DeviceEventInfoType.DeviceConfigurationReceived,
                        Data =
							ConfigurationEventInfoDataSerialize.GetConfigurationData(c.DeviceId.SerialId,
                                (int) c.DeviceId.Protocol, node)
                    };
                    q.Enqueue(configRecievedInfo);
                }
            }
            if (q.Count != 0)
                AddToNotifyQueue(q);
        }
		
        /// <summary>
        /// Event handler
        /// </summary>
        /// <param name="obj"></param>
        private void GetMonitoringTerminalData(DeviceDataNotifikation[] obj)
        {
            // Each notification's raw bytes are passed on unchanged as a DataPackReceived event.
            var q = new Queue<DeviceEventInfo>();
            foreach (var dataPack in obj)
            {
                var configuration = new DeviceEventInfo
                {
                    Type = DeviceEventInfoType.DataPackReceived,
                    Data = dataPack.Notifikation
                };
                q.Enqueue(configuration);
            }
            if (q.Count != 0)
                AddToNotifyQueue(q);
        }

		#endregion

        /// <summary>
        /// Public so that a caller can refresh tasks for chosen devices; null asks for tasks of all
        /// devices.
        /// </summary>
        public void UpdateDeviceTasks(DeviceId[] devicesId)
        {
			// сбросим его для возможности продолжения если пришло слишком много
	        if (privousTaskChangeDate == DateTime.MinValue)
	        {
		        // A MinValue watermark means a full reload, so both caches are emptied first and
		        // tasks no longer known to the server drop out.
		        tasks.Clear();
		        tasksStates.Clear();
	        }

            const int maxCounter = 50;
            var counter = maxCounter;
            var q = new Queue<DeviceEventInfo>();
			// Only one request is made per call, with no paging loop, unlike the configuration and
			// state refreshes.
			var configurationTasks = service.GetDeviceConfigurationTasks(devicesId,
				privousTaskChangeDate, token);

			var receivedTasks = new List<Guid>();

			if (configurationTasks != null)
				foreach (var task in configurationTasks)
				{
					// добавим ид нашей задачи в список полученных
					receivedTasks.Add(task.TaskId);

					// The tasks cache is what AbortTask searches and what
					// UpdateConfigurationDevicesStates needs before it reports a state.
					tasks.AddOrUpdate(task.TaskId, task, (oldKey, oldValue) => task);

					if (task.ChangeDate > privousTaskChangeDate)
						privousTaskChangeDate = task.ChangeDate;

					// Every received task is announced as ConfigurationTaskCreated, including
					// tasks that were already cached and changed only since the last poll.
					var deviceEventInfo = new DeviceEventInfo
					{
						Type = DeviceEventInfoType.ConfigurationTaskCreated,
						Data = task.TaskSignature
					};
					q.Enqueue(deviceEventInfo);
				}
            counter--;
            if (q.Count != 0)
				AddToNotifyQueue(q);

			// Task states are fetched for all tasks (null ids), using their own watermark.
			UpdateConfigurationDevicesStates(null);
        }

		/// <summary>
		/// Обновляем онлайн информацию о задачах
		/// </summary>
		private void UpdateConfigurationDevicesStates(Guid[] tasksId)
		{
			const int maxCounter = 50;
			var counter = maxCounter;
			var q = new Queue<DeviceEventInfo>();

			var devicesTaskStatsValues = service.GetConfigurationTaskStatesV2(tasksId,
				privousTaskStateChangeDate, token);
			foreach (var deviceConfigurationTaskState in devicesTaskStatsValues)
			{
				if (deviceConfigurationTaskState.ChangeDate > privousTaskStateChangeDate)
					privousTaskStateChangeDate = deviceConfigurationTaskState.ChangeDate;

				// States of tasks missing from the tasks cache produce no events and are not
				// cached.
				if (!tasks.ContainsKey(deviceConfigurationTaskState.TaskId) ||
					!tasks.TryGetValue(deviceConfigurationTaskState.TaskId, out var configTask))
					continue;
				DeviceConfigurationTaskStateV2 taskState;

				// A comment event is raised when the comment differs from the cached state, or for
				// a first-seen state whose comment is not empty.
				if (tasksStates.TryGetValue(deviceConfigurationTaskState.TaskId, out taskState))
				{
					if (taskState.Comment != deviceConfigurationTaskState.Comment)
					{
                        var parameters = new List<byte>();
                        // Event data is an Int32 byte length, the UTF-8 comment and then the task
                        // signature; with login "op" and comment "ok" the text is "op:ok", 5
                        // bytes, preceded by 05 00 00 00 on a little-endian machine.
                        var comment = !string.IsNullOrEmpty(deviceConfigurationTaskState.CreatorLogin) ? 
                            $@"{deviceConfigurationTaskState.CreatorLogin}:{deviceConfigurationTaskState.Comment}" :
                            deviceConfigurationTaskState.Comment;
						var commentBytes = Encoding.UTF8.GetBytes(comment);
						parameters.AddRange(BitConverter.GetBytes(commentBytes.Length));
						parameters.AddRange(commentBytes);
						parameters.AddRange(configTask.TaskSignature);
						var deviceEventInfo = new DeviceEventInfo
						{
							Type = DeviceEventInfoType.ConfigutrationTaskAddComment,
							Data = parameters.ToArray()
						};
						q.Enqueue(deviceEventInfo);
					}
				}
				else if(!string.IsNullOrEmpty(deviceConfigurationTaskState.Comment))
				{
					// Same layout as the comment event above, for a state that is not cached yet.
					var parameters = new List<byte>();
					var comment = !string.IsNullOrEmpty(deviceConfigurationTaskState.CreatorLogin)
						? $@"{deviceConfigurationTaskState.CreatorLogin}:{deviceConfigurationTaskState.Comment}"
						: deviceConfigurationTaskState.Comment;
					var commentBytes = Encoding.UTF8.GetBytes(comment);
					parameters.AddRange(BitConverter.GetBytes(commentBytes.Length));
					parameters.AddRange(commentBytes);
					parameters.AddRange(configTask.TaskSignature);
					var deviceEventInfo = new DeviceEventInfo
					{
						Type = DeviceEventInfoType.ConfigutrationTaskAddComment,
						Data = parameters.ToArray()
					};
					q.Enqueue(deviceEventInfo);
				}

				// The cache is updated only after the comparison above, so the next poll compares
				// against this state.
				tasksStates.AddOrUpdate(deviceConfigurationTaskState.TaskId, deviceConfigurationTaskState,
					(oldKey, oldValue) => deviceConfigurationTaskState);

				// A state-change event is raised for every state received, changed or not; its
				// data is the raw State bytes followed by the task signature.
				var parameters2 = new List<byte>();
				parameters2.AddRange(deviceConfigurationTaskState.State);
				parameters2.AddRange(configTask.TaskSignature);
				var deviceEventInfo1 =
					new DeviceEventInfo
					{
						Type = DeviceEventInfoType.ConfigurationTaskStateChanged,
						Data = parameters2.ToArray()
					};
				q.Enqueue(deviceEventInfo1);
			}
			if (q.Count != 0)
				AddToNotifyQueue(q);
			counter--;
		}

        /// <summary>
        /// Получаем информацию о терминалах
        /// </summary>
        /// <param name="e"></param>
        private void CreateTerminalInfo(IEnumerable<DeviceInfoV2> e)
        {
            // A null list raises no TerminalListReceived event at all.
            if (e == null)
                return;

            var validTerminals = new List<UniqueTerminalId>();
            // создадим список валидных информаторов
            var validTerminalsInfos = new List<ConfigurationTerminalInfo>();
            // ходим по всему что нам пришло
            foreach (var deviceInfo in e)
            {
                // ид конфигурации
                var hashCode =
					new DeviceId {SerialId = deviceInfo.SerialId, Protocol = (ObsoleteDeviceProtocolCode)(uint)deviceInfo.ProtocolCode}.
                        GetDeviceHashCode();

				// попробуем получить конфигурацию
				var terminalConfiguration = new ConfigurationTerminalInfo
                {
                    SerialId = deviceInfo.SerialId ?? "",
                    GosNumber = deviceInfo.GosNumber ?? "",
                    SimNumber = deviceInfo.SimNumber ?? "",
                    ProtocolCode = deviceInfo.ProtocolCode,
		            Firm = deviceInfo.Firm,
                    LastDateTime = deviceInfo.LastConnectDateTime,
					Configuration = null,
					CanChangeMainPreferences = deviceInfo.IsConfigurable
                };

                // если есть конфигурация на данный инфо то вставим сразу же
                if (configurations.ContainsKey(hashCode) && configurations.TryGetValue(hashCode, out var extractedConfig))
					terminalConfiguration.Configuration = extractedConfig;

			    // если есть состояние вставим и его
                if (devicesStates.ContainsKey(hashCode))
                {
                    // Without a cached state, IsConnected and WorkMode keep their defaults.
                    DeviceState state;
                    if (devicesStates.TryGetValue(hashCode, out state))
                    {
                        terminalConfiguration.IsConnected = state.IsConnected;
                        terminalConfiguration.WorkMode = state.WorkMode;
                    }
                }

                // при возможности вставим имя терминала
			    if (Enum.IsDefined(typeof(ObsoleteDeviceProtocolCode), (uint) deviceInfo.ProtocolCode))
			    {
			        var protocolCode = (ObsoleteDeviceProtocolCode) (uint) deviceInfo.ProtocolCode;
			        terminalConfiguration.ProtocolName = protocolCode.ToString();
			    }

			    // добавим в список валидных инфо
			    validTerminalsInfos.Add(terminalConfiguration);
                // добавим уникальный ид в список валидных ид
                validTerminals.Add(new UniqueTerminalId(deviceInfo.ProtocolCode, 8, deviceInfo.SerialId));
            }

            // The list is serialized with BinaryFormatter, so whoever reads TerminalListReceived
            // must deserialize it the same way, using the same ConfigurationTerminalInfo type.
            using (var ms = new MemoryStream())
            {
                var bf = new BinaryFormatter();
                bf.Serialize(ms, validTerminalsInfos.ToArray());
                var deviceEventInfo = new DeviceEventInfo
                {
                    Type = DeviceEventInfoType.TerminalListReceived,
                    Data = ms.ToArray()
                };
                //Информируем о полученном списке терминалов с их параметрами.
                var q = new Queue<DeviceEventInfo>();
                q.Enqueue(deviceEventInfo);
                AddToNotifyQueue(q);
            }
        }

		/// <summary>
		/// Создаем задачу для общей группы терминалов
		/// </summary>
		/// <param name="taskType">Тип задачи</param>
		/// <param name="terminalIds">Группа терминалов</param>
		/// <param name="data">Данные для задачи</param>
		/// <param name="taskSignatures">Список задач</param>
		/// <returns>Возвращает задачу которая будет обработана</returns>
		private Task<bool> GetTaskForCreateConfigurationTask(ConfigurationTasksType taskType, UniqueTerminalId[] terminalIds,
			byte[] data, out Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures)
		{
			// Signatures are keyed by terminal id, so a terminal listed twice gets a single task.
			// The task is returned unstarted and the caller starts it.
			var signatures = new Dictionary<UniqueTerminalId, ConfigurationTasksSignature>();
			foreach (var terminalId in terminalIds)
			{
				var signature = new ConfigurationTasksSignature
				{
					ConfigurationTasksType = taskType,
					UniqueID = terminalId,
					CreateDate = DateTime.Now
				};
				signatures[terminalId] = signature;
			}

			taskSignatures = signatures;
			return new Task<bool>(() =>
			{
				try
				{
					// Terminals are handled one after another; the first exception stops the
					// remaining ones and the task result becomes false, which the caller never
					// sees because it already returned true.
					foreach (var signature in signatures)
					{
						var value = signature.Value;
						CreateConfigurationTask(value, data);
					}
					return true;
				}
				catch (Exception e)
				{
					RaiseError(e);
					return false;
				}
			});
		}

        /// <summary>
        /// Создаем задачу для общей группы терминалов
        /// </summary>
        /// <param name="taskType">Тип задачи</param>
        /// <param name="terminalIds">Группа терминалов</param>
        /// <param name="data">Данные для задачи</param>
        /// <returns>Возвращает задачу которая будет обработана</returns>
        private Task<bool> GetTaskFotCreateConfigurationTask(ConfigurationTasksType taskType, Tuple<UniqueTerminalId, UniqueTerminalId>[] terminalIds,
			byte[] data)
		{
			// The signatures are built inside the background task, with their time stamps taken
			// when it runs.
			return new Task<bool>(() =>
			{
				try
				{
					foreach (var tupleValue in terminalIds)
					{
						var signature = new ConfigurationTasksSignature
						{
							ConfigurationTasksType = taskType,
							UniqueID = tupleValue.Item2,
							CreateDate = DateTime.Now
						};
						CreateConfigurationTask(tupleValue.Item1, signature, data);
					}
					return true;
				}
				catch (Exception e)
				{
					RaiseError(e);
					return false;
				}
            });
		}

        /// <summary>
        /// Создаем конфигурационную задачу
        /// </summary>
        /// <param name="terminalId">Ид терминала</param>
        /// <param name="signature">Задача</param>
        /// <param name="data">Данные для задачи</param>
        private void CreateConfigurationTask(UniqueTerminalId terminalId, ConfigurationTasksSignature signature, byte[] data)
		{
			// Maps the terminal id to a DeviceId, sends the serialized signature with the data and
			// the converted task type, and then refreshes the tasks of that device.
			var deviceId = new DeviceId {SerialId = terminalId.SerialId, Protocol = (ObsoleteDeviceProtocolCode)terminalId.ProtocolId};
			var type = ToDeviceConfigurationTaskType(signature.ConfigurationTasksType);
			service.CreateDeviceConfigurationTaskV2(deviceId, ConvertHelper.ToByteArray(signature), data,
				type, token);
			// Refreshing right away puts the new task into the tasks cache and raises its
			// ConfigurationTaskCreated event; AbortTask can find a task only after this.
			UpdateDeviceTasks(new[] { deviceId });
		}

        /// <summary>
        /// Создаем новую задачу для терминала
        /// </summary>
        /// <param name="signature">Задача</param>
        /// <param name="parametersList">Данные для задачи</param>
        private void CreateConfigurationTask(ConfigurationTasksSignature signature, byte[] parametersList)
        {
            // The target device comes from the signature's own UniqueID here rather than from a
            // separate argument.
            var deviceId = new DeviceId { SerialId = signature.UniqueID.SerialId, Protocol = (ObsoleteDeviceProtocolCode)signature.UniqueID.ProtocolId };
            var taskType = ToDeviceConfigurationTaskType(signature.ConfigurationTasksType);
            service.CreateDeviceConfigurationTaskV2(deviceId, ConvertHelper.ToByteArray(signature), parametersList,
                taskType, token);
            // Same refresh as in the other overload, for the same reason.
            UpdateDeviceTasks(new[] {deviceId});
        }

		/// <summary>
		/// Cast bug fix
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private static Mt600ConfigurationTasksType ToDeviceConfigurationTaskType(ConfigurationTasksType type)
		{
			// The value is carried over by its number, so each ConfigurationTasksType member must
			// have the same numeric value as the matching Mt600ConfigurationTasksType member.
			return (Mt600ConfigurationTasksType)type;
		}

		/// <summary>
		/// Получаем задачу на перезагрузку терминала
		/// </summary>
		/// <param name="terminalId">Идентификатор терминала</param>
		/// <returns>Задача</returns>
		private Task<bool> GetTaskForCreateConfigurationTask(UniqueTerminalId terminalId)
		{
			// A Reset task carries an empty parameter array.
			return new Task<bool>(() =>
			{
				try
				{
					var signature = new ConfigurationTasksSignature
					{
						ConfigurationTasksType = ConfigurationTasksType.Reset,
						UniqueID = terminalId,
						CreateDate = DateTime.Now
					};
					CreateConfigurationTask(signature, new byte[0]);

					return true;
				}
				catch (Exception e)
				{
					RaiseError(e);
					return false;
				}
			});
		}

		/// <summary>
		/// Подать внешнюю команду терминалу
		/// </summary>
		/// <param name="terminalId"></param>
		/// <param name="packType"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		private Task<bool> GetTaskFotCreateConfigurationTask(UniqueTerminalId terminalId, ushort packType,
			IEnumerable<byte> data)
		{
			// Parameters are the two-byte packType in BitConverter order followed by the data; for
			// example packType 0x0102 on a little-endian machine gives 02 01 and then the data
			// bytes.
			return new Task<bool>(() =>
			{
				try
				{
                    var parameters = new List<byte>();
                    parameters.AddRange(BitConverter.GetBytes(packType));
                    parameters.AddRange(data);

					var signature = new ConfigurationTasksSignature
					{
						ConfigurationTasksType = ConfigurationTasksType.SendCommand,
						UniqueID = terminalId,
						CreateDate = DateTime.Now
					};
					CreateConfigurationTask(signature, parameters.ToArray());

					return true;
				}
				catch (Exception e)
				{
					RaiseError(e);
					return false;
				}
			});
		}

		/// <summary>
		/// Перезагрузка терминала
		/// </summary>
		/// <param name="terminalId">Идентификатор терминала</param>
		/// <returns></returns>
		public bool TerminalReset(UniqueTerminalId terminalId)
		{
			// The Reset task runs in the background; true only means it was started.
			var task = GetTaskForCreateConfigurationTask(terminalId);
			task.Start();
			return true;
		}

		/// <summary>
		/// Отправка команды терминалу
		/// </summary>
		/// <param name="terminalId">Идентификатор терминала</param>
		/// <param name="packType">Тип пакета</param>
		/// <param name="data">Данные команды</param>
		/// <returns></returns>
		public bool SendCommand(UniqueTerminalId terminalId, ushort packType, byte[] data)
		{
			// Returns true once the background task has started, without waiting for the server.
			var task = GetTaskFotCreateConfigurationTask(terminalId, packType, data);
			task.Start();
			return true;
		}

		/// <summary>
		/// Отправка настроек одного порта командой; сигнатура задачи возвращается сразу
		/// </summary>
		public bool SendOneWireConfig(UniqueTerminalId terminalId, ushort packType, byte[] data, out ConfigurationTasksSignature taskSignature)
		{
			// Same SendCommand layout as SendCommand, but the signature is built before the work
			// starts so the caller receives it, and Task.Run starts the work at once.
			var signature = new ConfigurationTasksSignature
			{
				ConfigurationTasksType = ConfigurationTasksType.SendCommand,
				UniqueID = terminalId,
				CreateDate = DateTime.Now
			};
			taskSignature = signature;
			Task.Run(() =>
			{
				try
				{
					CreateConfigurationTask(signature, BitConverter.GetBytes(packType).Concat(data).ToArray());
				}
				catch (Exception e)
				{
					RaiseError(e);
				}
			});
			return true;
		}

		/// <summary>
		/// Отменяет выполнение задачи
		/// </summary>
		/// <param name="configurationTask">Задача для отмены</param>
		/// <returns>Задача</returns>
		public bool AbortTask(ConfigurationTasksSignature configurationTask)
		{
			// Returns true once the lookup task has started; whether a matching task was found is
			// known only to that task.
			var task = GetTaskForAbortTask(configurationTask);
			task.Start();
			return true;
		}

		/// <summary>
		/// Получаем задачу которая отменит задачу
		/// </summary>
		/// <param name="e">Задача для отмены</param>
		/// <returns>Task</returns>
		private Task<bool> GetTaskForAbortTask(ConfigurationTasksSignature e)
		{
			return new Task<bool>(() =>
			{
				try
				{
					// The signature is serialized the same way as when the task was created, and
					// the first cached task with identical signature bytes is aborted on the
					// server; if no cached task matches, nothing is sent.
					var configurationTextBytes = ConvertHelper.ToByteArray(e);
					foreach (var task in tasks.Values)
						if (IsByteArraysEqual(task.TaskSignature, configurationTextBytes))
						{
							var guid = task.TaskId;
							service.AbortDeviceConfigurationTask(guid, token);
							return true;
						}
					return false;
				}
				catch (Exception ex)
				{
					RaiseError(ex);
					return false;
				}
			});
		}

		/// <summary>
		/// Общий пробег терминала за интервал
		/// </summary>
		/// <param name="deviceId">Идентификатор терминала</param>
		/// <param name="startTime">Дата начала</param>
		/// <param name="endTime">Дата конца</param>
		/// <returns></returns>
		public GetTerminalMilageResponse GetTerminalMilage(DeviceId deviceId, DateTime startTime, DateTime endTime)
		{
			// Unlike the task-creating members, this call is synchronous and has no catch, so
			// service exceptions reach the caller.
			return service.GetTerminalMilage(deviceId, startTime, endTime, token);
		}

        /// <summary>
        /// Same as the overload below with the signature discarded.
        /// </summary>
        public bool SetWorkMode(UniqueTerminalId terminalId, byte workMode)
        {
            ConfigurationTasksSignature configurationTasksSignature;
            return SetWorkMode(terminalId, workMode, out configurationTasksSignature);
        }

        /// <summary>
        /// The signature is returned at once; the parameter is the single workMode byte.
        /// </summary>
        public bool SetWorkMode(UniqueTerminalId terminalId, byte workMode, out ConfigurationTasksSignature tasksSignature)
	    {
	        var signature = new ConfigurationTasksSignature
	        {
	            ConfigurationTasksType = ConfigurationTasksType.SetWorkMode,
	            UniqueID = terminalId,
	            CreateDate = DateTime.Now
	        };
	        tasksSignature = signature;
	        var task = new Task<bool>(() =>
	        {
	            try
	            {
	                CreateConfigurationTask(signature, new byte[] {workMode});

	                return true;
	            }
	            catch (Exception e)
	            {
	                RaiseError(e);
	                return false;
	            }
	        });
            task.Start();
            return true;
        }

        /// <summary>
        /// Parameters are oldPasswordHash followed directly by newPassword, with no lengths or
        /// separators, so the receiver has to know each part's size.
        /// </summary>
        public bool SetPassword(UniqueTerminalId terminalId, byte[] oldPasswordHash, byte[] newPassword)
        {
            var task = new Task<bool>(() =>
            {
                try
                {
                    var parameters = new List<byte>();
                    parameters.AddRange(oldPasswordHash);
                    parameters.AddRange(newPassword);

                    var signature = new ConfigurationTasksSignature
                    {
                        ConfigurationTasksType = ConfigurationTasksType.SetPassword,
                        UniqueID = terminalId,
                        CreateDate = DateTime.Now
                    };
                    CreateConfigurationTask(signature, parameters.ToArray());

                    return true;
                }
                catch (Exception e)
                {
                    RaiseError(e);
                    return false;
                }
            });
            task.Start();

            return true;
        }

        /// <summary>
        /// Parameters are oldPasswordHash followed by newId as four bytes in BitConverter order.
        /// </summary>
        public bool SetId(UniqueTerminalId terminalId, byte[] oldPasswordHash, uint newId)
	    {
            var task = new Task<bool>(() =>
            {
                try
                {
                    var parameters = new List<byte>();
                    parameters.AddRange(oldPasswordHash);
                    parameters.AddRange(BitConverter.GetBytes(newId));

                    var signature = new ConfigurationTasksSignature
                    {
                        ConfigurationTasksType = ConfigurationTasksType.SetId,
                        UniqueID = terminalId,
                        CreateDate = DateTime.Now
                    };
                    CreateConfigurationTask(signature, parameters.ToArray());

                    return true;
                }
                catch (Exception e)
                {
                    RaiseError(e);
                    return false;
                }
	            
	        });

            task.Start();

            return true;
        }

	    /// <summary>
	    /// Parameters use the same eight-byte layout as GetDebugMessages: two 32-bit Unix
	    /// timestamps.
	    /// </summary>
	    public bool GetEventsLog(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
	    {
            var task = new Task<bool>(() =>
            {
                try
                {
                    var parameters = Enumerable.Concat(BitConverter.GetBytes((uint)UnixTimeConverter.ConvertToUnixTimestamp(dateFrom)),
                        BitConverter.GetBytes((uint)UnixTimeConverter.ConvertToUnixTimestamp(dateTo))).ToArray();

                    var signature = new ConfigurationTasksSignature
                    {
                        ConfigurationTasksType = ConfigurationTasksType.GetEventsLog,
                        UniqueID = terminalId,
                        CreateDate = DateTime.Now
                    };
                    CreateConfigurationTask(signature, parameters);

                    return true;
                }
                catch (Exception e)
                {
                    RaiseError(e);
                    return false;
                }
            });
            task.Start();

            return true;
        }

	    /// <summary>
	    /// Parameters are startAddress and then endAddress, each as four bytes in BitConverter
	    /// order.
	    /// </summary>
	    public bool GetDebugData(UniqueTerminalId terminalId, uint startAddress, uint endAddress)
	    {
	        var task = new Task<bool>(() =>
	        {
	            try
	            {
	                var parameters = BitConverter.GetBytes(startAddress).Concat(BitConverter.GetBytes(endAddress)).
	                    ToArray();

	                var signature = new ConfigurationTasksSignature
	                {
	                    ConfigurationTasksType = ConfigurationTasksType.GetDebugData,
	                    UniqueID = terminalId,
	                    CreateDate = DateTime.Now
	                };
	                CreateConfigurationTask(signature, parameters);

	                return true;
	            }
	            catch (Exception e)
	            {
	                RaiseError(e);
	                return false;
	            }
	        });
	        task.Start();

	        return true;
	    }
	}
}
