using System;
using System.Collections.Generic;
using ScoutConfig.Transport.Core;
using ScoutConfig.Transport.Informator;
using Scout.MT600.Common;
using ScoutConfig.Transport.ConfigurationService;
using Scout.Common.Libraries.Data;

namespace ScoutConfig.StandManagerPanel
{
    /// <summary>
    /// описывает состояние устройств, последних пришедших событий и взаимодействие с ComPortServer
    /// </summary>
    public class LuaConnect
    {
        /// <summary>
        /// Set only at the end of a successful Dispose, so if Dispose throws, this stays false and
        /// a later call or the finalizer runs the whole sequence again.
        /// </summary>
        private bool _isDisposed = false;
        private ComPortServer portServer;

        /// <summary>
        /// Событие, в случае когда при выполнении скрипта было сгенерировано исключение
        /// </summary>
        public event Scout.MT600.Common.ErrorLog.ErrorDelegate OnError;

        /// <summary>
        /// portServer must not be null, because the handlers are attached here at once. While they
        /// stay attached, portServer holds a reference to this object.
        /// </summary>
        public LuaConnect(ComPortServer portServer)
        {
            IsConnected = false;
            TransportInformatorObj = new TransportInformator();

            this.portServer = portServer;
            // Подписка на событие приема данных с последовательного порта
            this.portServer.OnGetEventsQuene += new Transport.Transport.GetEventsQueueDelegate(GetEventsQuene);
            // Errors from portServer and errors caught in this class both leave through OnError.
            this.portServer.OnError += new Transport.Informator.ErrorDelegate(OnGetError);
        }

        /// <summary>
        /// This does nothing once Dispose has completed.
        /// </summary>
        ~LuaConnect()
        {
            if (!_isDisposed)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Проверка соединения со службой
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// Проверка соединения со службой
        /// </summary>
        public bool ServiceIsAvailable
        {
            get
            {
                // This is read from portServer on each call. It is independent of IsConnected,
                // which this class only sets to false in the constructor.
                return portServer != null && portServer.IsConnected;
            }
        }

        /// <summary>
        /// Преобразователь электрических сигналов об информации: событий, оборудования, приборов учета с приборов в понятные для чтения строки
        /// </summary>
        public ITransportInformator TransportInformatorObj { get; set; }

        public void Dispose()
        {
            try
            {
                if (!_isDisposed)
                {
                    // Removal works with new delegate instances because delegates compare by
                    // target and method, so these match the subscriptions made in the constructor.
                    portServer.OnGetEventsQuene -= new Transport.Transport.GetEventsQueueDelegate(GetEventsQuene);
                    portServer.OnError -= new Transport.Informator.ErrorDelegate(OnGetError);

                    // From here on, the wrapped calls report a null reference through OnError and
                    // return false. SubscribeTerminalToDataEvents, UnsubscribeTerminalToDataEvents
                    // and AskWorkMode throw to their caller instead.
                    portServer = null;

                    // If TransportInformatorObj was set to null from outside, this throws, the
                    // catch reports it, and _isDisposed stays false.
                    TransportInformatorObj.Dispose();
                    TransportInformatorObj = null;

                    _isDisposed = true;
                }
            }
            catch (Exception ex)
            {
                OnGetError(ex);
            }
        }


        /// <summary>
        /// Отправляет обновление прибору
        /// </summary>
        /// <param name="terminalId">уникальный ID прибора</param>
        /// <param name="data">обновление</param>
        public bool SendUpdate(UniqueTerminalId terminalId, byte[] data)
        {
            // This runs synchronously on the caller's thread, unlike the reset, work mode,
            // password, ID, log, debug and command requests.
            return SendConfiguration(ConfigurationTasksType.UpdateFirmWare, terminalId, data);
        }
        /// <summary>
        /// Отправляет конфигурацию сетевой и проводной частей
        /// </summary>
        /// <param name="terminalId">уникальный ID прибора</param>
        /// <param name="data">конфигурацию сетевой и проводной частей</param>
        public bool SendWireConfig(UniqueTerminalId terminalId, byte[] data)
        {
            return SendConfiguration(ConfigurationTasksType.UpdateWireConfig, terminalId, data);
        }
        /// <summary>
        /// Отправляет основную конфигурацию прибору
        /// </summary>
        /// <param name="terminalId">уникальный ID прибора</param>
        /// <param name="data">конфигурацию</param>
        public bool SendMainConfig(UniqueTerminalId terminalId, byte[] data)
        {
            return SendConfiguration(ConfigurationTasksType.UpdateMainConfig, terminalId, data);
        }

        /// <summary>
        /// Подписка прибора на события
        /// </summary>
        /// <param name="terminalId">уникальный ID прибора</param>
        public void SubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
        {
            portServer.SubscribeTerminalToDataEvents(terminalId);
        }
        /// <summary>
        /// Отписка от событий
        /// </summary>
        /// <param name="terminalId">уникальный ID прибора</param>
        public void UnsubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
        {
            portServer.UnsubscribeTerminalToDataEvents(terminalId);
        }

        /// <summary>
        /// This feeds a queue through the same path as the OnGetEventsQuene event from portServer.
        /// </summary>
        public void GetEventsQuene_Work(Queue<DeviceEventInfo> events)
        {
            GetEventsQuene(events);
        }

        /// <summary>
        /// Перезагрузка прибора
        /// </summary>
        /// <param name="terminalId">уникальный ID прибора</param>
        public bool TerminalReset(UniqueTerminalId terminalId)
        {
            // The work runs on a thread-pool thread. True only means the request was queued, and
            // the result of portServer.TerminalReset never reaches the caller. Failures are
            // visible only through OnError, raised on that worker thread.
            System.Threading.Tasks.Task.Run(() => TerminalReset_DoWork(terminalId));
            return true;
        }

        /// <summary>
        /// Установка режима работы
        /// </summary>
        /// <param name="terminalId">уникальный ID прибора</param>
        /// <param name="workMode">номер режима</param>
        public bool SetWorkMode(UniqueTerminalId terminalId, byte workMode)
        {
            // CreateDate records when the request was made, not when the worker thread reaches
            // portServer.
            ConfigurationTasksSignature tasksSignature = new ConfigurationTasksSignature
            {
                ConfigurationTasksType = ConfigurationTasksType.SetWorkMode,
                CreateDate = DateTime.Now,
                UniqueID = terminalId
            };
            // This is queued like TerminalReset, so true does not reflect the device's answer.
            System.Threading.Tasks.Task.Run(() => SetWorkMode_DoWork(tasksSignature, workMode));
            return true;
        }

        /// <summary>
        /// Установка пароля
        /// </summary>
        /// <param name="terminalId">уникальный ID прибора</param>
        /// <param name="oldPasswordHash">старый пароль в формате MD5 хэша</param>
        /// <param name="newPassword">новый пароль в формате MD5 хэша</param>
        public bool SetPassword(UniqueTerminalId terminalId, byte[] oldPasswordHash, byte[] newPassword)
        {
            // The arrays are handed to the worker thread by reference. Changing them after this
            // returns can change what is passed to portServer.
            System.Threading.Tasks.Task.Run(() => SetPassword_DoWork(terminalId, oldPasswordHash, newPassword));
            return true;
        }

        /// <summary>
        /// Установка нового Id
        /// </summary>
        /// <param name="terminalId">уникальный ID прибора</param>
        /// <param name="oldPasswordHash">старый пароль в формате MD5 хэша</param>
        /// <param name="newID">новый Id</param>
        public bool SetId(UniqueTerminalId terminalId, byte[] oldPasswordHash, uint newID)
        {
            System.Threading.Tasks.Task.Run(() => SetID_DoWork(terminalId, oldPasswordHash, newID));
            return true;
        }

        /// <summary>
        /// Запрашивает лог прибора
        /// </summary>
        /// <param name="terminalId">уникальный ID прибора</param>
        /// <param name="dateFrom">начальная дата лога</param>
        /// <param name="dateTo">конечная дата лога</param>
        public bool GetEventsLog(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            System.Threading.Tasks.Task.Run(() => GetEventsLog_DoWork(terminalId, dateFrom, dateTo));
            return true;
        }

        /// <summary>
        /// Запрашивает отладочную информацию
        /// </summary>
        /// <param name="terminalId">уникальный ID прибора</param>
        /// <param name="startAddress">начальный адрес</param>
        /// <param name="endAddress">конечный адрес</param>
        public bool GetDebugData(UniqueTerminalId terminalId, uint startAddress, uint endAddress)
        {
            System.Threading.Tasks.Task.Run(() => GetDebugData_DoWork(terminalId, startAddress, endAddress));
            return true;
        }

        /// <summary>
        /// Запрашивает список подключенных устройств
        /// </summary>
        public void GetValidTerminals()
        {
            System.Threading.Tasks.Task.Run(() => GetValidTerminals_DoWork());
        }

        /// <summary>
        /// Запрашивает режим работы
        /// </summary>
        /// <param name="netNumber">Id сети</param>
        public bool AskWorkMode(byte netNumber)
        {
            // This is synchronous and has no try/catch, so exceptions from portServer go straight
            // to the caller and not to OnError.
            return portServer.AskWorkMode(netNumber);
        }

        /// <summary>
        /// Отправляет команду с заданными параметрами
        /// </summary>
        /// <param name="terminalId">уникальный ID прибора</param>
        /// <param name="packType">тип команды</param>
        /// <param name="data">упакованные данные</param>
        public bool SendCommand(UniqueTerminalId terminalId, ushort packType, byte[] data)
        {
            // As with SetPassword, data is shared with the worker thread, not copied here.
            System.Threading.Tasks.Task.Run(() => TerminalResetSendCommand(terminalId, packType, data));
            return true;
        }


        /// <summary>
        /// базовый метод для получения команд от Lua в подпрограммах
        /// </summary>
        /// <param name="taskType">тип задачи на конфигурирование</param>
        /// <param name="terminalId">Id прибора</param>
        /// <param name="data">данные для выполнения задачи</param>
        private bool SendConfiguration(ConfigurationTasksType taskType, UniqueTerminalId terminalId, byte[] data)
        {
            // Exceptions become false and go to OnError, so the caller cannot tell a thrown error
            // from portServer returning false.
            try
            {
                var configurationTask = new ConfigurationTasksSignature
                {
                    CreateDate = DateTime.Now,
                    UniqueID = terminalId,
                    ConfigurationTasksType = taskType
                };

                return portServer.SendConfiguration(configurationTask, data);
            }
            catch(Exception ex)
            {
                OnGetError(ex);
                return false;
            }
        }

        /// <summary>
        /// Начинает запрограммированную пошаговую задачу перезагрузки прибора
        /// </summary>
        /// <param name="terminalId">Id прибора</param>
        /// <returns></returns>
        private bool TerminalReset_DoWork(UniqueTerminalId terminalId)
        {
            try
            {
                return portServer.TerminalReset(terminalId);
            }
            catch (Exception ex)
            {
                OnGetError(ex); 
                return false;
            }
        }

        /// <summary>
        /// конфигурирование прибора после перезагрузки (два состояния - оповещение о перезагрузке и Переподключение с такими же пакетами)
        /// </summary>
        /// <param name="tasksSignature">Информация о задаче на конфигурирования</param>
        /// <param name="workMode">Режим работы терминала</param>
        /// <returns></returns>
        private bool SetWorkMode_DoWork(ConfigurationTasksSignature tasksSignature, byte workMode)
        {
            try
            {
                return portServer.SetWorkMode(tasksSignature, workMode);
            }
            catch (Exception ex)
            {
                OnGetError(ex); 
                return false;
            }
        }

        /// <summary>
        /// Устанавливает новый пароль к терминалу
        /// </summary>
        /// <param name="terminalId">ID терминала</param>
        /// <param name="oldPasswordHash">Хэш старого пароля – 16 байт</param>
        /// <param name="newPassword">Хэш нового пароля – 16 байт</param>
        /// <returns></returns>
        private bool SetPassword_DoWork(UniqueTerminalId terminalId, byte[] oldPasswordHash, byte[] newPassword)
        {
            try
            {
                return portServer.SetPassword(terminalId, oldPasswordHash, newPassword);
            }
            catch (Exception ex)
            {
                OnGetError(ex); 
                return false;
            }
        }

        /// <summary>
        /// Устанавливает новый Id к терминалу
        /// </summary>
        /// <param name="terminalId">ID терминала</param>
        /// <param name="oldPasswordHash">Хэш старого пароля – 16 байт</param>
        /// <param name="newID">Новый ID</param>
        /// <returns></returns>
        private bool SetID_DoWork(UniqueTerminalId terminalId, byte[] oldPasswordHash, uint newID)
        {
            try
            {
                return portServer.SetID(terminalId, oldPasswordHash, newID);
            }
            catch (Exception ex)
            {
                OnGetError(ex); 
                return false;
            }
        }


        /// <summary>
        /// запрашивает лог прибора
        /// </summary>
        /// <param name="terminalId">ID терминала</param>
        /// <param name="dateFrom">Дата "с" запроса логов</param>
        /// <param name="dateTo">Дата "по" запроса логов</param>
        /// <returns></returns>
        private bool GetEventsLog_DoWork(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            try
            {
                return portServer.GetEventsLog(terminalId, dateFrom, dateTo);
            }
            catch (Exception ex)
            {
                OnGetError(ex); 
                return false;
            }
        }

        /// <summary>
        /// запрашивает отедбочную информацю
        /// </summary>
        /// <param name="terminalId">ID терминала</param>
        /// <param name="startAddress">Стартовый адрес отладочной информации</param>
        /// <param name="endAddress">Конечный адрес отладочной информации</param>
        /// <returns></returns>
        private bool GetDebugData_DoWork(UniqueTerminalId terminalId, uint startAddress, uint endAddress)
        {
            try
            {
                return portServer.GetDebugData(terminalId, startAddress, endAddress);
            }
            catch (Exception ex)
            {
                OnGetError(ex); 
                return false;
            }
        }

        /// <summary>
        /// запрашивает список подключенных устройств
        /// </summary>
        private void GetValidTerminals_DoWork()
        {
            // There is no return value to report, so a failure is visible only through OnError.
            try
            {
                portServer.GetValidTerminals();
            }
            catch (Exception ex)
            {
                OnGetError(ex);
            }
        }

        /// <summary>
        /// метод для передачи данных и сообщения с нужным типом
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="packType"></param>
        /// <param name="data"></param>
        private bool TerminalResetSendCommand(UniqueTerminalId terminalId, UInt16 packType, Byte[] data)
        {
            try
            {
                return portServer.SendCommand(terminalId, packType, data);
            }
            catch (Exception ex)
            {
                OnGetError(ex); 
                return false;
            }
        }

        /// <summary>
        /// Отменяет выполнение задачи на конфигурирование терминала
        /// </summary>
        /// <param name="configurationTask">Информация о преждней задаче на конфигурирования</param>
        public bool AbortTask(ConfigurationTasksSignature configurationTask)
        {
            try
            {
                // This runs synchronously on the caller's thread. Errors become false and are
                // reported through OnError.
                return portServer.AbortTask(configurationTask);
            }
            catch (Exception ex)
            {
                OnGetError(ex); 
                return false;
            }
        }

        /// <summary>
        /// получены данные об ошибке
        /// </summary>
        /// <param name="ex"></param>
        private void OnGetError(Exception ex)
        {
            // For queued requests this runs on a thread-pool thread, so handlers touching WPF
            // controls must switch to the dispatcher. With no subscribers, errors are dropped.
            if (OnError != null)
            {
                OnError(ex);
            }
        }


        /// <summary>
        /// приняты данные об событии 
        /// </summary>
        /// <param name="events">очередь событий</param>
        private void GetEventsQuene(Queue<DeviceEventInfo> events)
        {
            // Events arriving while the informator is null, for example through
            // GetEventsQuene_Work after Dispose, are dropped.
            if (TransportInformatorObj != null)
            {
                TransportInformatorObj.GetDeviceEventInfoQueue(events);
            }
        }
    }
}
