using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Scout.Common.Libraries.Data;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Core;
using ScoutConfig.Transport.Informator;

namespace ScoutConfig.Transport.Transport
{
    public class LocalConnect : IConfigurationTransport, IDisposable
    {
        // Fields...

        // Private Fields (2) 

        private Boolean _disposed;
        private ComPortServer _privaDorServer;

        // Constructors (1) 

        /// <summary>
        /// local COM port connect
        /// </summary>
        /// <param name="portName">string portName</param>
        public LocalConnect(string portName, byte handshake, bool isUsb)
        {
            PortName = portName;
            IsConnected = false;

            TransportInformatorObj = new TransportInformator();

            _privaDorServer = new ComPortServer(portName, handshake, isUsb);
            _privaDorServer.OnGetEventsQuene += ProcessEventsQueue;
            _privaDorServer.OnError += RaiseError;
        }

        // Destructors (1) 

        ~LocalConnect()
        {
            // Runs only when Dispose was never completed. Dispose then executes on the finalizer
            // thread, where no error is raised: a throwing subscriber there would end the process.
            if (!_disposed)
            {
                OnError = null;
                Dispose();
            }
        }

        // Events (2) 

        public event ErrorDelegate OnError;

        public event Action<String> OnWarning;

        // Properties (4) 

        public Boolean IsConnected { get; set; }

        public bool ServiceIsAvailable
        {
            // This is the state of the port server and can differ from IsConnected, which records
            // only the last Login result. It is false after Dispose.
            get { return _privaDorServer != null && _privaDorServer.IsConnected; }
        }

        public String PortName { get; private set; }

        /// <summary>
        /// sends the calibration table
        /// </summary>
        public bool SendCalibrationTable(UniqueTerminalId terminalId, byte[] data)
        {
            // Goes through the same path as SendCommand, with the pack type fixed to 32749. The
            // call returns before the table is written.
            SendCommandLogDelegate sender = DoSendCommand;
            System.Threading.Tasks.Task.Run(() => sender(terminalId, 32749, data));
            return true;
        }

        /// <summary>
        /// gets the service information provider
        /// </summary>
        public ITransportInformator TransportInformatorObj { get; set; }

        // Methods

        public bool Login(out string errorText)
        {
            // StartServer fills errorText on a normal failure. The catch below covers exceptions
            // thrown instead.
            try
            {
                IsConnected = _privaDorServer.StartServer(out errorText);
                return IsConnected;
            }
            catch (Exception ex)
            {
                // RaiseError runs subscriber code that may itself throw. The inner catch makes
                // sure errorText is still set and false is still returned, so Login never throws.
                try
                {
                    RaiseError(ex);
                    errorText = ex.Message;
                    return false;
                }
                catch
                {
                    errorText = ex.Message;
                    return false;
                }
            }
        }

        public bool LogOut()
        {
            try
            {
                // The port is stopped only after a successful Login has set IsConnected.
                // IsConnected is not cleared here.
                if (IsConnected)
                {
                    _privaDorServer.StopServer();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Same guard as in Login: an exception from an OnError subscriber must not escape
                // LogOut.
                try
                {
                    RaiseError(ex);
                    return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        public void Dispose()
        {
            try
            {
                if (!_disposed)
                {
                    // LogOut runs while the handlers are still attached and before the server
                    // reference is dropped. This way errors from stopping the port still reach
                    // OnError.
                    LogOut();

                    // Detaching stops the server from calling back into this object after
                    // disposal.
                    _privaDorServer.OnGetEventsQuene -= ProcessEventsQueue;
                    _privaDorServer.OnError -= RaiseError;
                    // After this, every member that uses _privaDorServer throws
                    // NullReferenceException. Only ServiceIsAvailable checks for null, so nothing
                    // else may be called after Dispose.
                    _privaDorServer = null;

                    // ProcessEventsQueue checks this for null, so events that arrive late are
                    // dropped rather than throwing.
                    TransportInformatorObj.Dispose();
                    TransportInformatorObj = null;

                    // Set only when every step succeeded. If a step throws, a later Dispose or the
                    // finalizer repeats the sequence.
                    _disposed = true;
                }
            }
            catch (Exception ex)
            {
                // Errors during disposal are reported, not thrown. A throwing OnError subscriber
                // would still propagate from here.
                RaiseError(ex);
            }
        }

        /// <summary>
        /// sends an update to the selected terminals
        /// </summary>
        /// <param name="terminalId">(UniqueTerminalId[]) selected terminals</param>
        /// <param name="data">(byte[]) update data</param>
        /// <returns>
        /// 	<c>true</c> if message was sent; otherwise, <c>false</c>.
        /// </returns>
        public bool SendUpdate(UniqueTerminalId[] terminalId, byte[] data)
        {
            Dictionary<UniqueTerminalId, ConfigurationTasksSignature> sigs = null;
            return SendUpdate(terminalId, data, out sigs);
        }

        /// <summary>
        /// sends the update.
        /// </summary>
        /// <param name="terminalId">The terminal id.</param>
        /// <param name="data">The data.</param>
        /// <param name="taskSignatures">The task signatures.</param>
        public bool SendUpdate(UniqueTerminalId[] terminalId, byte[] data,
                               out Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures)
        {
            taskSignatures = new Dictionary<UniqueTerminalId, ConfigurationTasksSignature>();

            // Each terminal gets its own task with its own signature. Every call returns true
            // because SendConfiguration always returns true, so the map holds every terminal. A
            // failure on the link shows up later only through OnError.
            foreach (UniqueTerminalId terminal in terminalId)
            {
                // sets the task
                ConfigurationTasksSignature taskSignature;
                bool success = SendConfiguration(ConfigurationTasksType.UpdateFirmWare, terminal, data, out taskSignature);

                if (success)
                {
                    taskSignatures[terminal] = taskSignature;
                }
            }

            // Always true, even for an empty array. A null array throws before any task is queued.
            return true;
        }

        /// <summary>
        /// transfers the file.
        /// </summary>
        /// <param name="terminalId">The terminal id.</param>
        /// <param name="data">The data.</param>
        public bool TransferFile(UniqueTerminalId[] terminalId, byte[] data)
        {
            Dictionary<UniqueTerminalId, ConfigurationTasksSignature> sigs;
            return TransferFile(terminalId, data, out sigs);
        }

        /// <summary>
        /// transfers the file.
        /// </summary>
        /// <param name="terminalId">The terminal id.</param>
        /// <param name="data">The data.</param>
        /// <param name="taskSignatures">The task signatures.</param>
        public bool TransferFile(UniqueTerminalId[] terminalId, byte[] data,
                                 out Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures)
        {
            taskSignatures = new Dictionary<UniqueTerminalId, ConfigurationTasksSignature>();

            // Same per-terminal fan-out as SendUpdate. The file is sent as a TransferFile task,
            // and the same byte array is shared by every queued task.
            foreach (UniqueTerminalId terminal in terminalId)
            {
                // sets the task
                ConfigurationTasksSignature taskSignature;
                bool success = SendConfiguration(ConfigurationTasksType.TransferFile, terminal, data, out taskSignature);

                if (success)
                {
                    taskSignatures[terminal] = taskSignature;
                }
            }

            // Always true; it says nothing about delivery.
            return true;
        }

        /// <summary>
        /// sends wire configuration
        /// </summary>
        public bool SendWireConfig(UniqueTerminalId terminalId, byte[] data)
        {
            ConfigurationTasksSignature taskSignature;
            return SendWireConfig(terminalId, data, out taskSignature);
        }

        /// <summary>
        /// sends wire configuration
        /// </summary>
        public bool SendWireConfig(UniqueTerminalId terminalId, byte[] data, out ConfigurationTasksSignature taskSignature)
        {
            return SendConfiguration(ConfigurationTasksType.UpdateWireConfig, terminalId, data,
                                     out taskSignature);
        }

        /// <summary>
        /// sends main config
        /// </summary>
        /// <param name="terminalId">target terminal id</param>
        /// <param name="data">data to send</param>
        public bool SendMainConfig(UniqueTerminalId terminalId, byte[] data)
        {
            ConfigurationTasksSignature taskSignature;
            return SendMainConfig(terminalId, data, out taskSignature);
        }

        /// <summary>
        /// sends main config
        /// </summary>
        /// <param name="terminalId">target terminal id</param>
        /// <param name="data">data to send</param>
        /// <param name="taskSignature">tasks signature</param>
        public bool SendMainConfig(UniqueTerminalId terminalId, byte[] data, out ConfigurationTasksSignature taskSignature)
        {
            return SendConfiguration(ConfigurationTasksType.UpdateMainConfig, terminalId, data,
                                     out taskSignature);
        }

        /// <summary>
        /// gets debug messages
        /// </summary>
        /// <param name="terminalId">target terminal</param>
        /// <param name="dateFrom">date from</param>
        /// <param name="dateTo">date to</param>
        /// <returns>bool</returns>
        public bool GetDebugMessages(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            // Background call like the others. Its result is discarded, and the fetched data
            // arrives through the event queue or server callbacks, not through this return value.
            GetEventsLogDelegate sender = DoGetDebugMessages;
            System.Threading.Tasks.Task.Run(() => sender(terminalId, dateFrom, dateTo));
            return true;
        }

        /// <summary>
        /// gets the debug info
        /// </summary>
        /// <param name="terminalId">target terminal</param>
        /// <param name="dateFrom">date from</param>
        /// <param name="dateTo">date to</param>
        /// <returns>bool</returns>
        public bool GetDebugInfo(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            // Fire-and-forget; returning true only means the request was queued.
            GetEventsLogDelegate sender = DoGetDebugInfo;
            System.Threading.Tasks.Task.Run(() => sender(terminalId, dateFrom, dateTo));
            return true;
        }

        /// <param name="terminalId">id target terminal</param>
        public void SubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
        {
            // Synchronous, with no error handling. It throws after Dispose.
            _privaDorServer.SubscribeTerminalToDataEvents(terminalId);
        }

        /// <param name="terminalId">id target terminal</param>
        public void UnsubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
        {
            _privaDorServer.UnsubscribeTerminalToDataEvents(terminalId);
        }

        /// <param name="events">events from terminal</param>
        public void GetEventsQuene_Work(Queue<DeviceEventInfo> events)
        {
            // This is a public entry point to the same forwarding used by the server's
            // OnGetEventsQuene event.
            ProcessEventsQueue(events);
        }

        /// <summary>
        /// reset the terminal
        /// </summary>
        /// <param name="terminalId">target terminal</param>
        /// <returns>bool</returns>
        public bool TerminalReset(UniqueTerminalId terminalId)
        {
            // The reset runs asynchronously. True does not mean the terminal was reset.
            ResetTerminalDelegate sender = DoTerminalReset;
            System.Threading.Tasks.Task.Run(() => sender(terminalId));
            return true;
        }

        /// <summary>
        /// Intentionally does nothing for a local connection.
        /// </summary>
        public void RefreshState()
        {
        }

        /// <summary>
        /// Intentionally does nothing for a local connection.
        /// </summary>
        public void ToggleOnlineMode()
        {
        }

        public bool SetWorkMode(UniqueTerminalId terminalId, byte workMode)
        {
            ConfigurationTasksSignature taskSignature;
            return SetWorkMode(terminalId, workMode, out taskSignature);
        }

        /// <summary>
        /// sets terminal workmode
        /// </summary>
        /// <param name="terminalId">target terminal</param>
        /// <param name="workMode">work mode to set</param>
        /// <param name="tasksSignature">task signature</param>
        /// <returns>bool</returns>
        public bool SetWorkMode(UniqueTerminalId terminalId, byte workMode, out ConfigurationTasksSignature tasksSignature)
        {
            // As with SendConfiguration, the signature exists before the work is dispatched, so
            // the caller can refer to the task while it is still pending.
            tasksSignature = new ConfigurationTasksSignature
                                 {
                                     UniqueID = terminalId,
                                     ConfigurationTasksType = ConfigurationTasksType.SetWorkMode,
                                     CreateDate = DateTime.Now
                                 };

            SetWorkModeEventsDelegate sender = DoSetWorkMode;
            var signature = tasksSignature;
            System.Threading.Tasks.Task.Run(() => sender(signature, workMode));
            return true;
        }

        /// <summary>
        /// sets password
        /// </summary>
        /// <param name="terminalId">target terminal</param>
        /// <param name="oldPasswordHash">old password hash</param>
        /// <param name="newPassword">id password</param>
        /// <returns>bool</returns>
        public bool SetPassword(UniqueTerminalId terminalId, byte[] oldPasswordHash, byte[] newPassword)
        {
            // The hash and the new password arrays are handed to a pool thread. Changing them
            // after this call can change what gets sent.
            SetPasswordDelegate sender = DoSetPassword;
            System.Threading.Tasks.Task.Run(() => sender(terminalId, oldPasswordHash, newPassword));
            return true;
        }

        /// <summary>
        /// sets new id
        /// </summary>
        /// <param name="terminalId">target terminal</param>
        /// <param name="oldPasswordHash">password hash</param>
        /// <param name="newId">new id</param>
        /// <returns>bool</returns>
        public bool SetId(UniqueTerminalId terminalId, byte[] oldPasswordHash, uint newId)
        {
            // Asynchronous; the outcome is reported only through OnError on failure.
            SetIdDelegate sender = DoSetId;
            System.Threading.Tasks.Task.Run(() => sender(terminalId, oldPasswordHash, newId));
            return true;
        }

        /// <summary>
        /// gets the events log
        /// </summary>
        /// <param name="terminalId">target terminal Id</param>
        /// <param name="dateFrom">date from</param>
        /// <param name="dateTo">date to</param>
        /// <returns>bool</returns>
        public bool GetEventsLog(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            // Same pattern as GetDebugMessages: the request is queued and always returns true.
            GetEventsLogDelegate sender = DoGetEventsLog;
            System.Threading.Tasks.Task.Run(() => sender(terminalId, dateFrom, dateTo));
            return true;
        }

        /// <summary>
        /// gets the debug data
        /// </summary>
        /// <param name="terminalId">target terminal Id</param>
        /// <param name="startAddress">start address</param>
        /// <param name="endAddress">end address</param>
        public bool GetDebugData(UniqueTerminalId terminalId, uint startAddress, uint endAddress)
        {
            // The address range is passed on unchecked; any validation is left to the server.
            GetDebugDataDelegate sender = DoGetDebugData;
            System.Threading.Tasks.Task.Run(() => sender(terminalId, startAddress, endAddress));
            return true;
        }

        /// <summary>
        /// gets the valid terminals
        /// </summary>
        public void GetValidTerminals()
        {
            VoidDelegate sender = DoGetValidTerminals;
            // There is no callback, and this object is passed as the async state. Errors surface
            // through DoGetValidTerminals and OnError.
            System.Threading.Tasks.Task.Run(() => sender());
        }

        public bool AskWorkMode(byte netNumber)
        {
            // Runs synchronously on the caller's thread without a try/catch, so port exceptions
            // reach the caller directly.
            return _privaDorServer.AskWorkMode(netNumber);
        }

        public bool SendCommand(UniqueTerminalId terminalId, UInt16 packType, byte[] data)
        {
            // packType is passed through as given. SendCalibrationTable reuses this path with a
            // fixed value.
            SendCommandLogDelegate sender = DoSendCommand;
            System.Threading.Tasks.Task.Run(() => sender(terminalId, packType, data));
            return true;
        }

        public bool SendOneWireConfig(UniqueTerminalId terminalId, ushort packType, byte[] data, out ConfigurationTasksSignature taskSignature)
        {
            // A SendCommand task whose data is the pack type and then the pack, as SendCommand makes it.
            return SendConfiguration(ConfigurationTasksType.SendCommand, terminalId, BitConverter.GetBytes(packType).Concat(data).ToArray(), out taskSignature);
        }

        public bool SendConfiguration(ConfigurationTasksType taskType, UniqueTerminalId terminalId, byte[] data)
        {
            ConfigurationTasksSignature taskSignature;
            return SendConfiguration(taskType, terminalId, data, out taskSignature);
        }

        public bool SendConfiguration(ConfigurationTasksType taskType, UniqueTerminalId terminalId,
                                      byte[] data, out ConfigurationTasksSignature taskSignature)
        {
            // The signature is built here, before the background send starts, so the caller gets
            // it at once. It can be used to track or abort the task with AbortTask. CreateDate is
            // local time at queuing, not at sending.
            taskSignature = new ConfigurationTasksSignature
                                {
                                    ConfigurationTasksType = taskType,
                                    CreateDate = DateTime.Now,
                                    UniqueID = terminalId
                                };

            // The send runs on a thread-pool thread. The method
            // returns before the port is touched, and the result of DoSendConfiguration is never
            // read. Failures reach the caller only through OnError, raised on that pool thread.
            SendConfigurationDelegate sender = DoSendConfiguration;
            var signature = taskSignature;
            System.Threading.Tasks.Task.Run(() => sender(signature, data));
            // True means queued, not delivered.
            return true;
        }

        /// <summary>
        /// Every Do* worker runs on a pool thread. It turns exceptions into OnError because nothing
        /// observes the asynchronous result.
        /// </summary>
        private bool DoSendConfiguration(ConfigurationTasksSignature taskSignature, byte[] data)
        {
            try
            {
                return _privaDorServer.SendConfiguration(taskSignature, data);
            }
            catch (Exception ex)
            {
                RaiseError(ex);
                return false;
            }
        }

        private bool DoTerminalReset(UniqueTerminalId terminalId)
        {
            try
            {
                return _privaDorServer.TerminalReset(terminalId);
            }
            catch (Exception ex)
            {
                RaiseError(ex);
                return false;
            }
        }

        private bool DoSetWorkMode(ConfigurationTasksSignature taskSignature, byte workMode)
        {
            try
            {
                return _privaDorServer.SetWorkMode(taskSignature, workMode);
            }
            catch (Exception ex)
            {
                RaiseError(ex);
                return false;
            }
        }

        private bool DoSetPassword(UniqueTerminalId terminalId, byte[] oldPasswordHash, byte[] newPassword)
        {
            try
            {
                return _privaDorServer.SetPassword(terminalId, oldPasswordHash, newPassword);
            }
            catch (Exception ex)
            {
                RaiseError(ex);
                return false;
            }
        }

        private bool DoSetId(UniqueTerminalId terminalId, byte[] oldPasswordHash, UInt32 newId)
        {
            try
            {
                return _privaDorServer.SetID(terminalId, oldPasswordHash, newId);
            }
            catch (Exception ex)
            {
                RaiseError(ex);
                return false;
            }
        }

        private bool DoGetEventsLog(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            try
            {
                return _privaDorServer.GetEventsLog(terminalId, dateFrom, dateTo);
            }
            catch (Exception ex)
            {
                RaiseError(ex);
                return false;
            }
        }

        private bool DoGetDebugData(UniqueTerminalId terminalId, UInt32 startAddress, UInt32 endAddress)
        {
            try
            {
                return _privaDorServer.GetDebugData(terminalId, startAddress, endAddress);
            }
            catch (Exception ex)
            {
                RaiseError(ex);
                return false;
            }
        }

        private bool DoGetDebugMessages(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            try
            {
                return _privaDorServer.GetDebugMessages(terminalId, dateFrom, dateTo);
            }
            catch (Exception ex)
            {
                RaiseError(ex);
                return false;
            }
        }

        private bool DoGetDebugInfo(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            try
            {
                return _privaDorServer.GetDebugInfo(terminalId, dateFrom, dateTo);
            }
            catch (Exception ex)
            {
                RaiseError(ex);
                return false;
            }
        }

        private void DoGetValidTerminals()
        {
            try
            {
                _privaDorServer.GetValidTerminals();
            }
            catch (Exception ex)
            {
                RaiseError(ex);
            }
        }

        private bool DoSendCommand(UniqueTerminalId terminalId, UInt16 packType, byte[] data)
        {
            try
            {
                return _privaDorServer.SendCommand(terminalId, packType, data);
            }
            catch (Exception ex)
            {
                RaiseError(ex);
                return false;
            }
        }


        public bool AbortTask(ConfigurationTasksSignature configurationTask)
        {
            try
            {
                // Unlike the send methods, this runs synchronously and returns the server's own
                // result.
                return _privaDorServer.AbortTask(configurationTask);
            }
            catch (Exception ex)
            {
                RaiseError(ex);
                return false;
            }
        }

        /// <summary>
        /// Clears all terminals when requesting new terminal info
        /// </summary>
        public void ClearTerminals()
        {
            // Synchronous and unguarded, like the other direct server calls.
            _privaDorServer.ClearTerminals();
        }

        /// <summary>
        /// Prevents GetValidTerminals from forwarding requests to the gateway
        /// </summary>
        public void CancelGetTerminalListAfterUpdate()
        {
            // Clears the server flag directly. The effect persists until the server sets it again.
            _privaDorServer.GetTerminalListAfterUpdate = false;
        }

        /// <summary>
        /// returns SerialId of the gateway
        /// </summary>
        public string GetSerialId()
        {
            // Read straight from the server on the caller's thread.
            return _privaDorServer.GetParentPrivaDorSerialId();
        }

        /// <summary>
        /// returns DeviceName of the gateway
        /// </summary>
        public string GetDeviceName()
        {
            return _privaDorServer.GetParentPrivaDorDeviceName();
        }

        private void RaiseError(Exception ex)
        {
            // With no subscriber, the exception is silently dropped. Callers of the Do* workers
            // then lose all error information.
            if (OnError != null)
            {
                OnError(ex);
            }
        }

        private void ProcessEventsQueue(Queue<DeviceEventInfo> events)
        {
            // This can be null after Dispose, while a pending event is still being delivered.
            if (TransportInformatorObj != null)
            {
                TransportInformatorObj.GetDeviceEventInfoQueue(events);
            }
        }
    }
}
