/*
 * Wraps a client for a remote device-configuration service, reached over plain net.tcp or over
 * HTTP through a proxy, and turns caller requests into server-side configuration tasks keyed by a
 * session key from Login. Most public request methods return true at once and do the real call on
 * a thread-pool task; each such call first runs ReconnectIfFailed and reports any failure only
 * through OnError. After a successful Login, a BackgroundWorker polls the service for device event
 * queues under a shared lock. It hands them to the transport informator, and it re-creates the
 * server worker and replays subscriptions when the server signals it. LogOut and Dispose stop that
 * polling before closing the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ServiceModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Transport.ServerSettings;
using ScoutConfig.Transport.Informator;
using ScoutConfig.Transport.Properties;
using Scout.Common.Libraries.Data;
using System.Timers;
using System.Net.NetworkInformation;
using System.ServiceModel.Channels;

namespace ScoutConfig.Transport.Transport
{
    /// <summary>
    /// Holds one service client, one session key and one polling worker per instance. The
    /// constructor, Login, the request methods and LogOut or Dispose are meant to be used in that
    /// order.
    /// </summary>
    public class ServerConnect: IConfigurationTransport, IDisposable
    {
        #region private variables
        /// <summary>
        /// received server data.
        /// Initialized in constructor
        /// </summary>
        private DeviceConfigurationServiceClient m_Client;
        
        /// <summary>
        /// long string key for ConfigurationServerService opearations
        /// </summary>
        private string m_Key;
        
        /// <summary>
        /// Set by Dispose so that the finalizer does not run the shutdown path a second time.
        /// </summary>
        private bool disposed;
        
        /// <summary>
        /// Initialized in RunEventsThread()
        /// </summary>
        private DoWorkEventHandler m_workerDoWork;

        /// <summary>
        /// background worker for service status checking
        /// </summary>
        private readonly BackgroundWorker m_ThreadMonitor;

        /// <summary>
        /// this object is needed for sync with threads 
        /// which take a turn in using server
        /// </summary>
        private readonly object obj;
        
        /// <summary>
        /// User login 
        /// </summary>
        private readonly string m_user;

        /// <summary>
        /// Password for current user
        /// </summary>
        private readonly string m_password;

        /// <summary>
        /// List of UniqueDeviceID for data receive events
        /// </summary>
        private readonly List<UniqueTerminalId> SubscribeList;

        #endregion

        #region events

        /// <summary>
        /// Backing field for OnError. The add and remove accessors below swap it atomically, and
        /// OnErrorHandler reads it.
        /// </summary>
        private ErrorDelegate m_onError;

        /// <summary>
        /// event of wrong operations
        /// </summary>
        public event ErrorDelegate OnError
        {
            // Uses a lock-free retry loop. It takes a snapshot and builds the combined delegate,
            // and CompareExchange stores it only if the field still holds that snapshot. If
            // another thread changed the field in between, CompareExchange returns the newer
            // value, and the loop retries with it.
            add
            {
                ErrorDelegate oldValue;
                ErrorDelegate prev = this.m_onError;
                do
                {
                    oldValue = prev;
                    ErrorDelegate newValue = (ErrorDelegate)Delegate.Combine(oldValue, value);
                    // CompareExchange returns the value the field had before the call. It equals
                    // oldValue only when the swap took effect, and that ends the loop.
                    prev = Interlocked.CompareExchange(ref this.m_onError, newValue, oldValue);
                }
                while (prev != oldValue);
                return;
            }
            // Mirrors the add accessor, using Delegate.Remove. Removing a handler that was never
            // added leaves the list unchanged, so the swap still succeeds.
            remove
            {
                ErrorDelegate oldValue;
                ErrorDelegate prev = this.m_onError;
                do
                {
                    oldValue = prev;
                    ErrorDelegate newValue = (ErrorDelegate)Delegate.Remove(oldValue, value);
                    prev = Interlocked.CompareExchange(ref this.m_onError, newValue, oldValue);
                }
                while (prev != oldValue);
                return;
            }
        }
       
        /// <summary>
        /// Backing field for OnWarning, updated with the same compare-and-swap pattern as
        /// m_onError. Nothing in this class invokes it.
        /// </summary>
        private Action<string> m_onWarning;

        /// <summary>
        /// Subscribers get string warnings. Add and remove follow the same atomic retry loop as
        /// OnError.
        /// </summary>
        public event Action<string> OnWarning
        {
            add
            {
                Action<string> oldValue;
                Action<string> prev = this.m_onWarning;
                do
                {
                    oldValue = prev;
                    Action<string> newValue = (Action<string>)Delegate.Combine(oldValue, value);
                    prev = Interlocked.CompareExchange(ref this.m_onWarning, newValue, oldValue);
                }
                while (prev != oldValue);
                return;
            }
            remove
            {
                Action<string> oldValue;
                Action<string> prev = this.m_onWarning;
                do
                {
                    oldValue = prev;
                    Action<string> newValue = (Action<string>)Delegate.Remove(oldValue, value);
                    prev = Interlocked.CompareExchange(ref this.m_onWarning, newValue, oldValue);
                }
                while (prev != oldValue);
                return;
            }
        }
        #endregion
        
        /// <summary>
        /// Set true by Login after the service returns a key and false by LogOutProc.
        /// RestartEventsThread reads it to decide whether to start polling again.
        /// </summary>
        private bool m_login;
        /// <summary>
        /// status of user login
        /// </summary>
        public bool LogIn
        {
            get
            {
                return this.m_login;
            }
            set
            {
                this.m_login = value;
            }
        }


        /// <summary>
        /// Becomes true only when the constructor manages to build a service client; if client
        /// creation throws, it stays false.
        /// </summary>
        private bool m_IsConnected;

        /// <summary>
        /// status of connection between client side and server side
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return this.m_IsConnected;
            }
            set
            {
                this.m_IsConnected = value;
            }
        }


        /// <summary>
        /// Receives every device event queue through RaiseEventHandler. Dispose disposes it and
        /// sets it to null, and later events are then dropped.
        /// </summary>
        private ITransportInformator m_TransportInformatorObj;

        public ITransportInformator TransportInformatorObj
        {
            get
            {
                return this.m_TransportInformatorObj;
            }
            set
            {
                this.m_TransportInformatorObj = value;
            }
        }

        /// <summary>
        /// True only while the underlying channel is in the Opened state; a created, closed or
        /// faulted client reports false.
        /// </summary>
        public bool ServiceIsAvailable
        {
            get
            {
                return (m_Client.State == CommunicationState.Opened);
            }
        }

        private string m_serverIp;
        /// <summary>
        /// IP of server
        /// </summary>
        public string ServerIp
        {
            get { return m_serverIp; }
            private set { m_serverIp = value; }
        }

        private string m_port;
        /// <summary>
        /// Port on server
        /// </summary>
        public string Port
        {
            get { return m_port; }
            private set { m_port = value; }
        }
       
        /// <summary>
        /// Chooses the channel type from the proxy settings. If a proxy is enabled, it uses an HTTP
        /// binding routed through that proxy with the proxy login as client credentials. Otherwise,
        /// it uses an unsecured net.tcp binding with large quotas and four-minute timeouts. No
        /// connection is opened here; Login opens it.
        /// </summary>
        public ServerConnect(string hostIp, string port, string userName, string userPassword, IProxySettings proxySettings)
        {
            obj = new object();
            SubscribeList = new List<UniqueTerminalId>();
            ServerIp = hostIp;
            Port = port;
            IsConnected = false;
            m_user = userName;
            m_password = userPassword;
           
            m_TransportInformatorObj = new TransportInformator();

            try
            {
                if (proxySettings.Enabled)
                {
                    string proxyAddress = string.Format("http://{0}:{1}", proxySettings.ProxyHost, proxySettings.ProxyPort);
                    string endpoint = string.Format("http://{0}:{1}/TerminalConfigurationService", hostIp.Trim(), port.Trim());

                    var address = new EndpointAddress(endpoint);
                    // The default web proxy is turned off so that only the configured proxy
                    // address is used. Replies are capped at 1,000,000 bytes on this path.
                    var binding = new BasicHttpBinding() { MaxReceivedMessageSize = 1000000, UseDefaultWebProxy = false, BypassProxyOnLocal = false, ProxyAddress = new Uri(proxyAddress) };

                    m_Client = new DeviceConfigurationServiceClient(binding, address);

                    if (m_Client.ClientCredentials != null)
                    {
                        // The proxy login and password go into the client's user-name credentials.
                        // Login copies them onto a rebuilt client later, so they survive a
                        // reconnect.
                        m_Client.ClientCredentials.UserName.UserName = proxySettings.ProxyLogin;
                        m_Client.ClientCredentials.UserName.Password = proxySettings.ProxyPassword;
                    }
                }
                else
                {               
                    // Streamed transfer mode with maximum quotas lets large firmware or file
                    // payloads pass. The four-minute timeouts apply to open, send, receive and
                    // close.
                    NetTcpBinding m_binding = new NetTcpBinding(SecurityMode.None)
                    {
                        MaxReceivedMessageSize = 2147483647,
                        TransferMode = TransferMode.Streamed,
                        CloseTimeout = TimeSpan.FromMinutes(4),
                        OpenTimeout = TimeSpan.FromMinutes(4),
                        ReceiveTimeout = TimeSpan.FromMinutes(4),
                        SendTimeout = TimeSpan.FromMinutes(4),
                        MaxBufferPoolSize = Int64.MaxValue,
                        ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max,                        
                    };

                    m_binding.Security.Transport.ClientCredentialType = System.ServiceModel.TcpClientCredentialType.None;
                    m_binding.Security.Message.ClientCredentialType = MessageCredentialType.None;

                    // The net.tcp endpoint uses a different path segment from the HTTP endpoint,
                    // so each binding must point at its matching service address.
                    m_Client = new DeviceConfigurationServiceClient(m_binding, new EndpointAddress("net.tcp://" + hostIp.Trim() + ":" + port.Trim() + "/ConfigurationService"));
                }

                disposed = false;
                // The worker is only created here. RunEventsThread turns on cancellation support
                // and starts it after a successful login.
                this.m_ThreadMonitor = new BackgroundWorker();
                this.IsConnected = true;
            }
            catch (Exception)
            {
                // On any failure while building the binding or the client, the instance is left
                // without a client and IsConnected stays false.
                this.m_Client = null;
            }
        }

        /// <summary>
        /// Runs the same shutdown as Dispose for instances that were never disposed explicitly.
        /// </summary>
        ~ServerConnect()
        {
            if (!disposed)
            {
                Dispose();
            }
        }

        #region client functions

        /// <summary>
        /// register the user in Configuration Server
        /// </summary>
        /// <param name="errorText">error text</param>
        /// <returns></returns>
        public bool Login(out string errorText)
        {
            try
            {
                // A closed WCF client cannot be opened again. It is rebuilt from the same binding
                // and address, and the user name and password are copied from the old credentials
                // so that the proxy login carries over.
                if (m_Client.State == CommunicationState.Closed)
                {
                    var credentials = m_Client.ClientCredentials;
                    var renewed = new DeviceConfigurationServiceClient(m_Client.Endpoint.Binding, m_Client.Endpoint.Address);
                    if (credentials != null && renewed.ClientCredentials != null)
                    {
                        renewed.ClientCredentials.UserName.UserName = credentials.UserName.UserName;
                        renewed.ClientCredentials.UserName.Password = credentials.UserName.Password;
                    }
                    m_Client = renewed;
                }
                // Opens the channel and asks the service for a session key. Every later service
                // call in this class passes that key.
                m_Client.Open();
                m_Key = m_Client.Login(m_user, m_password); 
                LogIn = true;
                // An empty key means the server refused the login, and the caller gets the logout
                // error text.
                if (m_Key == string.Empty)
                {
                    errorText = Resources.ServerConnectLogoutError;
                    return false;
                }

                // The server-side worker for this key must be created before the polling thread
                // starts. Otherwise the event queue requests in DoWorkFunc have nothing to read
                // from.
                if (!m_Client.CreateServiceClientWorker(m_Key))
                {
                    errorText = Resources.ServerConnectLogoutError;
                    return false;
                }
                RunEventsThread();
                errorText = "";
                return true;
            }
            catch
            {
                errorText = Resources.ServerConnectNetworkError;
                return false;
            }
        }

        /// <summary>
        /// unregister the user in Configuration Server
        /// </summary>
        /// <returns></returns>
        public bool LogOut()
        {
            // Runs the logout on a thread-pool task and returns true at once. The real outcome of
            // LogOutProc is not passed back, and its failures arrive only through OnError.
            LogInOutDelegate logOutMethod = new LogInOutDelegate(LogOutProc);
            System.Threading.Tasks.Task.Run(() => logOutMethod());
            return true;
        }

        /// <summary>
        /// Cancels polling first, then takes the shared lock. If a poll iteration is under way, the
        /// Logout call waits until that iteration releases the lock, so it does not run in the
        /// middle of a poll.
        /// </summary>
        private bool LogOutProc()
        {
            try
            {
                StopEventsThread();
                lock (obj)
                {
                    bool result = m_Client.Logout(m_Key);
                    m_Client.Close();
                    // Clearing the flag here stops RestartEventsThread from starting the poller
                    // again when the cancelled worker completes.
                    m_login = false;
                    return result;
                }
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
                return false;
            }
        }

        /// <summary>
        /// Closes the channel only if it is open, then drops the client and disposes the
        /// informator. After this, any poll or request that reaches m_Client fails, and the error
        /// is routed to OnError.
        /// </summary>
        private void ShutdownProc()
        {
            try
            {
                if (m_Client.State == CommunicationState.Opened)
                {
                    m_Client.Close();
                }
                m_Client = null;
                m_TransportInformatorObj.Dispose();
                m_TransportInformatorObj = null;
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
            }
        }

        /// <summary>
        /// stops background thread and unregister the user
        /// </summary>
        public void Dispose()
        {
            try
            {
                StopEventsThread();
                VoidDelegate shutDownMethod = new VoidDelegate(ShutdownProc);
                shutDownMethod.Invoke();
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
            }
            disposed = true;
        }

        /// <summary>
        /// Convenience overload for callers that do not need the task signatures.
        /// </summary>
        public bool SendUpdate(UniqueTerminalId[] terminalIds, byte[] data)
        {
            Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures;

            return SendUpdate(terminalIds, data, out taskSignatures);
        }

        /// <summary>
        /// Creates one firmware-update task per terminal. InternalSendConfigData only queues the
        /// call and returns true, so every id gets a signature in the dictionary whether or not the
        /// server accepts it. Server failures surface through OnError.
        /// </summary>
        public bool SendUpdate(UniqueTerminalId[] terminalIds, byte[] data, out Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures)
        {
            taskSignatures = new Dictionary<UniqueTerminalId, ConfigurationTasksSignature>();
            foreach (UniqueTerminalId uniqueId in terminalIds)
            {
                ConfigurationTasksSignature updateSignature = new ConfigurationTasksSignature()
                {
                    ConfigurationTasksType = ConfigurationTasksType.UpdateFirmWare,
                    UniqueID = uniqueId,
                    CreateDate = DateTime.Now
                };

                bool res = InternalSendConfigData(updateSignature, data);
                if (res == true)
                {
                    // If the same id appears twice, both tasks are queued, but the dictionary
                    // keeps only the signature created last.
                    taskSignatures[uniqueId] = updateSignature;
                }
            }

            return true;
        }

        public bool TransferFile(UniqueTerminalId[] terminalIds, byte[] data)
        {
            Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures;

            return TransferFile(terminalIds, data, out taskSignatures);
        }

        /// <summary>
        /// Works like SendUpdate, but tags each task as a file transfer. The returned signatures
        /// can later be passed to AbortTask.
        /// </summary>
        public bool TransferFile(UniqueTerminalId[] terminalIds, byte[] data, out Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures)
        {
            taskSignatures = new Dictionary<UniqueTerminalId, ConfigurationTasksSignature>();
  
            foreach (UniqueTerminalId uniqueId in terminalIds)
            {
                ConfigurationTasksSignature configSignature = new ConfigurationTasksSignature()
                {
                    ConfigurationTasksType = ConfigurationTasksType.TransferFile,
                    UniqueID = uniqueId,
                    CreateDate = DateTime.Now
                };

                bool res = InternalSendConfigData(configSignature, data);
                if (res == true)
                {
                    taskSignatures[uniqueId] = configSignature;
                }
            }

            return true; 
        }
        

        /// <summary>
        /// Convenience overload that discards the signature.
        /// </summary>
        public bool SendWireConfig(UniqueTerminalId terminalId, byte[] data)
        {
            ConfigurationTasksSignature taskSignature;
            return SendWireConfig(terminalId, data, out taskSignature);
        }

        /// <summary>
        /// The returned signature identifies the queued task, for example for AbortTask. The
        /// boolean is the value from InternalSendConfigData, which is true once the call is queued.
        /// </summary>
        public bool SendWireConfig(UniqueTerminalId terminalId, byte[] data, out ConfigurationTasksSignature taskSignature)
        {
            taskSignature = new ConfigurationTasksSignature()
            {
                ConfigurationTasksType = ConfigurationTasksType.UpdateWireConfig,
                UniqueID = terminalId,
                CreateDate = DateTime.Now,
            };

            bool res = InternalSendConfigData(taskSignature, data);
            return res;
        }

        public bool SendMainConfig(UniqueTerminalId terminalId, byte[] data)
        {
            ConfigurationTasksSignature taskSignature;

            return SendMainConfig(terminalId, data, out taskSignature);
        }

        /// <summary>
        /// Same flow as SendWireConfig, with the main-configuration task type.
        /// </summary>
        public bool SendMainConfig(UniqueTerminalId terminalId, byte[] data,  out ConfigurationTasksSignature taskSignature)
        {
            taskSignature = new ConfigurationTasksSignature()
            {
                ConfigurationTasksType = ConfigurationTasksType.UpdateMainConfig,
                UniqueID = terminalId,
                CreateDate = DateTime.Now,
            };
            bool res = InternalSendConfigData(taskSignature, data);
            return res;
        }

        /// <summary>
        /// sends file with calibration parameters to the specified device
        /// </summary>
        /// <param name="terminalId">UniqueTerminalId value</param>
        /// <param name="data">data file</param>
        /// <returns></returns>
        public bool SendCalibrationTable(UniqueTerminalId terminalId, byte[] data)
        {
            // Sends the calibration data as a command with a fixed packet type, so it follows the
            // InternalSendCommand payload layout: two type bytes, then the data.
            SendCommandLogDelegate writeMethod = new SendCommandLogDelegate(InternalSendCommand);
            System.Threading.Tasks.Task.Run(() => writeMethod(terminalId, (ushort)32749, data));
            return true;
        }
        
   
        /// <summary>
        /// subscribes the client for receiving terminal events
        /// </summary>
        /// <param name="terminalId">UniqueTerminalId value</param>
        public void SubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
        {
            // Subscription runs in the background. The id is remembered in SubscribeList only
            // after the server call succeeds.
            SubscribeTerminalToDataDelegate terminalToDataDelegate = new SubscribeTerminalToDataDelegate(InternalSubscribeTerminalToData);
            System.Threading.Tasks.Task.Run(() => terminalToDataDelegate(terminalId));
        }

        /// <summary>
        /// send request to server for receiving valid terminals
        /// <remarks>method is executed asynchronously 
        /// you need to subscribe to callback events</remarks>
        /// </summary>
        public void GetValidTerminals()
        {
            // Results do not come back from this call. Each page of terminals arrives as a
            // TerminalListReceived event through the transport informator.
            VoidDelegate method = new VoidDelegate(InternalGetValidVoid);
            System.Threading.Tasks.Task.Run(() => method());
        }
        /// <summary>
        /// send request to server for receiving info about the client state,
        /// this function does absolutely nothing, because the client would receive all
        /// event strings with clients info
        /// <remarks>method is executed asynchronously 
        /// you need to subscribe to callback events</remarks>
        /// </summary>
        public void RefreshState()
        {
        }

        /// <summary>
        /// this function does absolutely nothing :)
        /// </summary>
        public void ToggleOnlineMode()
        {
        }       
        /// <summary>
        /// stop receiving events from specified terminal
        /// </summary>
        /// <param name="terminalId">UniqueTerminalId value</param>
        public void UnsubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
        {
            // Removes the id from SubscribeList after the server call, so it is no longer replayed
            // when the poller re-creates the server worker.
            SubscribeTerminalToDataDelegate terminalTodataMethod = new SubscribeTerminalToDataDelegate(InternalUnsubscribeTerminalToData);
            System.Threading.Tasks.Task.Run(() => terminalTodataMethod(terminalId));
        }

        /// <summary>
        /// sends request for changing work mode of terminal
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="workMode"></param>
        /// <returns></returns>
        public bool SetWorkMode(UniqueTerminalId terminalId, byte workMode)
        {
            ConfigurationTasksSignature tasksSignature;

            return SetWorkMode(terminalId, workMode, out tasksSignature);
        }

        /// <summary>
        /// sends request for changing work mode of terminal
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="workMode"></param>
        /// <returns></returns>
        public bool SetWorkMode(UniqueTerminalId terminalId, byte workMode, out ConfigurationTasksSignature tasksSignature)
        {
            // The task payload is the single workMode byte, built in InternalSetWorkMode.
            tasksSignature = new ConfigurationTasksSignature()
            {
                ConfigurationTasksType = ConfigurationTasksType.SetWorkMode,
                CreateDate = DateTime.Now,
                UniqueID = terminalId
            };
            SetWorkModeEventsDelegate method = new SetWorkModeEventsDelegate(InternalSetWorkMode);
            // Out parameters cannot be captured by a lambda, so the signature is copied into a
            // local before it is handed to the task.
            var signature = tasksSignature;
            System.Threading.Tasks.Task.Run(() => method(signature, workMode));
            return true;
        }

        /// <summary>
        /// Set password on terminal
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="oldPasswordHash">MD5 hash of old password</param>
        /// <param name="newPassword">ASCII new password</param>
        /// <returns></returns>
        public bool SetPassword(UniqueTerminalId terminalId, byte[] oldPasswordHash, byte[] newPassword)
        {
            // The payload is the old hash bytes followed directly by the new password bytes, with
            // no length prefix. The receiver must know the hash length to split them.
            SetPasswordDelegate method = new SetPasswordDelegate(InternalSetPassword);
            System.Threading.Tasks.Task.Run(() => method(terminalId, oldPasswordHash, newPassword));
            return true;
        }

        /// <summary>
        /// Set new device 
        /// </summary>
        /// <param name="terminalId">old device identifier</param>
        /// <param name="oldPasswordHash">MD5 hash of old password</param>
        /// <param name="newId">new device identifier</param>
        /// <returns></returns>
        public bool SetId(UniqueTerminalId terminalId, byte[] oldPasswordHash, uint newId)
        {
            // The payload is the old hash followed by the new id as 4 BitConverter bytes. For
            // example, a 16-byte hash and newId 1 give 20 bytes, the last four being 01 00 00 00
            // on a little-endian machine.
            SetIdDelegate method = new SetIdDelegate(InternalSetId);
            System.Threading.Tasks.Task.Run(() => method(terminalId, oldPasswordHash, newId));
            return true;
        }

        /// <summary>
        /// Get logs in time range
        /// </summary>
        /// <param name="terminalId">device identifier</param>
        /// <param name="dateFrom">initial date</param>
        /// <param name="dateTo">final date</param>
        /// <returns></returns>
        public bool GetEventsLog(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            GetEventsLogDelegate method = new GetEventsLogDelegate(InternalGetEventsLog);
            System.Threading.Tasks.Task.Run(() => method(terminalId, dateFrom, dateTo));
            return true;
        }

        /// <summary>
        /// Get debug messages in time range
        /// </summary>
        /// <param name="terminalId">device identifier</param>
        /// <param name="dateFrom">initial date</param>
        /// <param name="dateTo">final date</param>
        /// <returns></returns>
        public bool GetDebugMessages(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            GetEventsLogDelegate method = new GetEventsLogDelegate(InternalGetDebugMessages);
            System.Threading.Tasks.Task.Run(() => method(terminalId, dateFrom, dateTo));
            return true;
        }

        /// <summary>
        /// Get debug info in range
        /// </summary>
        /// <param name="terminalId">device identifier</param>
        /// <param name="dateFrom">initial date</param>
        /// <param name="dateTo">final date</param>
        /// <returns></returns>
        public bool GetDebugInfo(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            // Sends the same request as GetDebugMessages; no separate debug-info task type is
            // used.
            GetDebugMessages(terminalId, dateFrom, dateTo);
            return true;
        }

        /// <summary>
        /// Start receiving debug data by blocks
        /// </summary>
        /// <param name="terminalId">device identifier</param>
        /// <param name="startAddress">initial address in terminal memory</param>
        /// <param name="endAddress">end address in terminal memory</param>
        /// <returns></returns>
        public bool GetDebugData(UniqueTerminalId terminalId, uint startAddress, uint endAddress)
        {
            // The payload is 8 bytes: the start address, then the end address, each from
            // BitConverter.
            GetDebugDataDelegate method = new GetDebugDataDelegate(InternalGetDebugData);
            System.Threading.Tasks.Task.Run(() => method(terminalId, startAddress, endAddress));
            return true;
        }

        /// <summary>
        /// Reset custom device 
        /// </summary>
        /// <param name="terminalId">device identifier</param>
        /// <returns></returns>
        public bool TerminalReset(UniqueTerminalId terminalId)
        {
            // Queues a reset task with an empty payload.
            ResetTerminalDelegate method = new ResetTerminalDelegate(InternalResetTerminal);
            System.Threading.Tasks.Task.Run(() => method(terminalId));
            return true;
        }
       
        public bool SendCommand(UniqueTerminalId terminalId, ushort packType, byte[] data)
        {
            // The payload is packType as 2 BitConverter bytes followed by data. No signature is
            // returned, so the task cannot be aborted through AbortTask.
            SendCommandLogDelegate writeMethod = new SendCommandLogDelegate(InternalSendCommand);
            System.Threading.Tasks.Task.Run(() => writeMethod(terminalId, packType, data));
            return true;
        }

        /// <summary>
        /// Builds the same type-plus-data payload as SendCommand. For example, packType 0x0102 and
        /// data {0xFF} give 02 01 FF on a little-endian machine. The signature is returned so the
        /// task can be tracked or aborted.
        /// </summary>
        public bool SendOneWireConfig(UniqueTerminalId terminalId, ushort packType, byte[] data, out ConfigurationTasksSignature taskSignature)
        {
            var signature = new ConfigurationTasksSignature { UniqueID = terminalId, ConfigurationTasksType = ConfigurationTasksType.SendCommand, CreateDate = DateTime.Now };
            taskSignature = signature;
            // The local signature is captured instead of the out parameter. InternalSendConfigData
            // starts its own task, so this call goes through two thread-pool hops.
            System.Threading.Tasks.Task.Run(() => InternalSendConfigData(signature, BitConverter.GetBytes(packType).Concat(data).ToArray()));
            return true;
        }

        public bool AbortTask(ConfigurationTasksSignature configurationTask)
        {
            // Aborting needs the exact signature that was returned when the task was created,
            // because it is passed to the server unchanged.
            AbortTaskDelegate writeMethod = new AbortTaskDelegate(InternalAbortTask);
            System.Threading.Tasks.Task.Run(() => writeMethod(configurationTask));
            return true;
        }

        #endregion
        #region internal functions
        /// <summary>
        /// Schedules DoSendConfigurationProc and returns true at once. Callers cannot see the
        /// server's answer, only OnError notifications.
        /// </summary>
        private bool InternalSendConfigData(ConfigurationTasksSignature configurationTask, byte[] data)
        {
            SendConfigurationDelegate method = new SendConfigurationDelegate(DoSendConfigurationProc);
            System.Threading.Tasks.Task.Run(() => method(configurationTask, data));
            return true;
        }
        #region proc
        /// <summary>
        /// Checks the session and creates the task on the server. The boolean from the server is
        /// returned to the task only, not to the original caller.
        /// </summary>
        private bool DoSendConfigurationProc(ConfigurationTasksSignature configurationTask, byte[] data)
        {
            try
            {
                if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                return m_Client.CreateConfigurationTask(configurationTask, data, m_Key);
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
                return false;
            }
        }

        private void InternalGetValidVoid()
        {
            try
            {
                if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                // Pages through terminals: -1 asks for the first page, and each later request
                // passes the highest SerialId already received. If a page holds serials "5" and
                // "9", the next call passes 9. The loop ends on a null or empty page.
                int          lastId    = -1;
                ConfigurationTerminalInfo[] validTerminals;
                do
                {
                    validTerminals = m_Client.GetTerminalList(m_Key, lastId);

                    if (validTerminals == null || validTerminals.Length == 0) { break; }

                    for (int i = 0; i < validTerminals.Length; i++)
                    {
                        var ct = validTerminals[i];
                        // Each returned terminal is marked as allowing main-preference changes
                        // before it is passed on.
                        if (ct != null) { ct.CanChangeMainPreferences = true; }
                    }

                    // SerialId must parse as an int. A non-numeric value throws FormatException,
                    // and the general catch reports it wrapped as a GetValidTerminals error.
                    lastId = validTerminals.Max(_ => int.Parse(_.SerialId));

                    var que = new Queue<DeviceEventInfo>();
                    using (var memStream = new MemoryStream())
                    {
                        // The whole page array is binary-serialized into one event, so the
                        // receiver must deserialize it as that array type.
                        var binFormatter = new BinaryFormatter();
                        binFormatter.Serialize(memStream, validTerminals);

                        var deviceEvent = new DeviceEventInfo()
                        {
                            Type = DeviceEventInfoType.TerminalListReceived,
                            Data = memStream.ToArray()
                        };

                        que.Enqueue(deviceEvent);
                    }

                    RaiseEventHandler(que);
                } while (validTerminals.Length > 0);
            }
            catch (ActionNotSupportedException)
            {
                try
                {
                    if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                    var validTerminals = m_Client.GetValidTerminals(m_Key);

                    var que = new Queue<DeviceEventInfo>();
                    using (var memStream = new MemoryStream())
                    {
                        var binFormatter = new BinaryFormatter();
                        binFormatter.Serialize(memStream, validTerminals);

                        var deviceEvent = new DeviceEventInfo()
                                          {
                                              Type = DeviceEventInfoType.TerminalListReceived,
                                              Data = memStream.ToArray()
                                          };

                        que.Enqueue(deviceEvent);
                    }

                    RaiseEventHandler(que);
                }
                catch (Exception ex)
                {
                    OnErrorHandler(new Exception("Error in method GetValidTerminals", ex));
                }
            }
            catch (Exception ex)
            {
                OnErrorHandler(new Exception("Error in method GetValidTerminals", ex));
            }
        }

        private void InternalSubscribeTerminalToData(UniqueTerminalId terminalId)
        {
            try
            {
                if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                // The id is added only after a successful server call, and the Contains check
                // keeps each id in the list once even if it is subscribed repeatedly.
                m_Client.SubscribeToTerminalDataEvents(terminalId, m_Key);
                if (!SubscribeList.Contains(terminalId))
                    SubscribeList.Add(terminalId);
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
            }
        }

        private void InternalUnsubscribeTerminalToData(UniqueTerminalId terminalId)
        {
            try
            {
                if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                m_Client.UnsubscribeToTerminalDataEvents(terminalId, m_Key);
                if (SubscribeList.Contains(terminalId))
                    SubscribeList.Remove(terminalId);
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
            }
        }


           
        private bool InternalSetWorkMode(ConfigurationTasksSignature tasksSignature, byte workMode)
        {
            try
            {
                if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                // The payload for a work-mode change is exactly one byte.
                return m_Client.CreateConfigurationTask(tasksSignature, new[] { workMode }, m_Key);
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
                return false;
            }
        }

        private bool InternalSetPassword(UniqueTerminalId terminalId, byte[] oldPasswordHash, byte[] newPassword)
        {
            try
            {
                if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                List<byte> data = new List<byte>();
                data.AddRange(oldPasswordHash);
                data.AddRange(newPassword);

                // This signature carries only the id and type, and it is not returned to the
                // caller, so the task cannot be aborted later.
                return m_Client.CreateConfigurationTask(new ConfigurationTasksSignature() { UniqueID = terminalId, ConfigurationTasksType = ConfigurationTasksType.SetPassword }, data.ToArray(), m_Key);
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
                return false;
            }
        }

        private bool InternalSetId(UniqueTerminalId terminalId, byte[] oldPasswordHash, uint newId)
        {
            try
            {
                if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                List<byte> data = new List<byte>();
                data.AddRange(oldPasswordHash);
                data.AddRange(BitConverter.GetBytes(newId));

                return m_Client.CreateConfigurationTask(new ConfigurationTasksSignature() { UniqueID = terminalId, ConfigurationTasksType = ConfigurationTasksType.SetId }, data.ToArray(), m_Key);
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
                return false;
            }
        }

        private bool InternalGetEventsLog(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            try
            {
                if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                // The payload is two 4-byte values: the converted dateFrom, then dateTo, each cast
                // to uint. A converted value of 10 becomes 0A 00 00 00 on a little-endian machine.
                return m_Client.CreateConfigurationTask(new ConfigurationTasksSignature() { UniqueID = terminalId, ConfigurationTasksType = ConfigurationTasksType.GetEventsLog }, BitConverter.GetBytes((uint)Scout.Common.Converting.UnixTimeConverter.ConvertToUnixTimestamp(dateFrom)).Concat(BitConverter.GetBytes((uint)Scout.Common.Converting.UnixTimeConverter.ConvertToUnixTimestamp(dateTo))).ToArray(), m_Key);
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
                return false;
            }
        }

        private bool InternalGetDebugMessages(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            try
            {
                if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                // Same 8-byte from/to layout as the events log, with the debug-messages task type.
                return m_Client.CreateConfigurationTask(new ConfigurationTasksSignature() { UniqueID = terminalId, ConfigurationTasksType = ConfigurationTasksType.GetDebugMessages }, BitConverter.GetBytes((uint)Scout.Common.Converting.UnixTimeConverter.ConvertToUnixTimestamp(dateFrom)).Concat(BitConverter.GetBytes((uint)Scout.Common.Converting.UnixTimeConverter.ConvertToUnixTimestamp(dateTo))).ToArray(), m_Key);
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
                return false;
            }
        }
        
        private bool InternalGetDebugData(UniqueTerminalId terminalId, uint startAddress, uint endAddress)
        {
            try
            {
                if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                // Start address first, end address second, with no range check, so an end below
                // the start is sent as it is.
                return m_Client.CreateConfigurationTask(new ConfigurationTasksSignature() { UniqueID = terminalId, ConfigurationTasksType = ConfigurationTasksType.GetDebugData }, BitConverter.GetBytes(startAddress).Concat(BitConverter.GetBytes(endAddress)).ToArray(), m_Key);
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
                return false;
            }
        }

        private bool InternalResetTerminal(UniqueTerminalId terminalId)
        {
            try
            {
                if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                return m_Client.CreateConfigurationTask(new ConfigurationTasksSignature() { UniqueID = terminalId, ConfigurationTasksType = ConfigurationTasksType.Reset }, new byte[] { }, m_Key);
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
                return false;
            }
        }

        private bool InternalSendCommand(UniqueTerminalId terminalId, ushort packType, byte[] data)
        {
            try
            {
                if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                // The packet type goes first as 2 bytes, followed by the raw data.
                List<byte> packet = new List<byte>();
                packet.AddRange(BitConverter.GetBytes(packType));
                packet.AddRange(data);

                return m_Client.CreateConfigurationTask(new ConfigurationTasksSignature() {UniqueID = terminalId, ConfigurationTasksType=ConfigurationTasksType.SendCommand}, packet.ToArray(), m_Key);
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
                return false;
            }
        }

        private bool InternalAbortTask(ConfigurationTasksSignature configurationTask)
        {
            try
            {
                if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);

                // The server matches the signature passed here against the task it created
                // earlier.
                return m_Client.AbortTask(configurationTask, m_Key);
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
                return false;
            }
        }
        #endregion

        #endregion

        #region service functions

        /// <summary>
        /// Cancellation support must be on before CancelAsync is called. StopEventsThread then asks
        /// any running poller to stop, and a new one starts here only if the worker is idle.
        /// </summary>
        private void RunEventsThread()
        {
            try
            {
                m_ThreadMonitor.WorkerSupportsCancellation = true;
                StopEventsThread();   
                
                if (!this.m_ThreadMonitor.IsBusy)
                {
                    // Removing the previous handler before adding DoWorkFunc keeps exactly one
                    // handler attached across repeated logins. Removing null on the first run does
                    // nothing.
                    this.m_ThreadMonitor.DoWork -= this.m_workerDoWork;
                    this.m_workerDoWork = DoWorkFunc;
                    this.m_ThreadMonitor.DoWork += this.m_workerDoWork;
                    this.m_ThreadMonitor.RunWorkerAsync();
                }
                else
                {
                    // If the old loop has not exited yet, the restart waits for its completion.
                    // The -= before += stops the handler from being attached twice.
                    this.m_ThreadMonitor.RunWorkerCompleted -= RestartEventsThread;
                    this.m_ThreadMonitor.RunWorkerCompleted += RestartEventsThread;
                }
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
            }
        }

        /// <summary>
        /// Detaches itself so it runs once per completion. It restarts polling only if the user is
        /// still logged in, so a completion caused by logout or dispose does not revive the loop.
        /// </summary>
        private void RestartEventsThread(object sender, RunWorkerCompletedEventArgs e)
        {
            this.m_ThreadMonitor.RunWorkerCompleted -= RestartEventsThread;
            if (m_login)
                RunEventsThread();
        }

        /// <summary>
        /// Polls about once a second until cancellation is requested. Each iteration holds the
        /// shared lock for the whole sleep, session check and queue read, and LogOutProc waits for
        /// that lock.
        /// </summary>
        private void DoWorkFunc(object sender, DoWorkEventArgs e)
        {
            if (m_Client == null)
                return;
            // Counts consecutive zero-type single-event replies; a successful worker re-creation
            // resets it to 0.
            var errCount = (byte) 0;
            // while not cancelled check for event 
            while (!m_ThreadMonitor.CancellationPending)
            {
                try
                {
                    lock (obj)
                    {
                        // Sleeping inside the lock means a waiting logout can be delayed by up to
                        // about one second plus the time of the service call.
                        Thread.Sleep(1000);

                        Queue<DeviceEventInfo> deviceEventQueue = null;
                        if (!ReconnectIfFailed()) throw new Exception(Resources.ReconnectError);
                        
                        try
                        {
                            // If reading the queue fails, the channel is reopened when it is
                            // neither open nor opening. The iteration then ends without events,
                            // and the next one retries.
                            deviceEventQueue = m_Client.GetDeviceEventInfoQueue(m_Key);
                        }
                        catch
                        {
                            if (m_Client.State != CommunicationState.Opened && m_Client.State != CommunicationState.Opening)
                                m_Client.Open();
                        }

                        if (deviceEventQueue != null)
                        {
                            // A queue holding exactly one event whose type byte is 0 is treated as
                            // a signal to re-create the server worker, not as data, so it is not
                            // raised to the informator.
                            if (deviceEventQueue.Count == 1 && (byte)deviceEventQueue.First().Type == (byte)0)
                            {
                                // Allows five re-creation attempts. Each failed attempt leaves the
                                // count raised. When the count has reached 5, the next such signal
                                // reports lost server connection and ends the loop.
                                if (errCount < 5)
                                {
                                    errCount++;
                                    if (!m_Client.CreateServiceClientWorker(m_Key))
                                        continue;

                                    // After the server worker is re-created, every remembered
                                    // terminal is subscribed again. Each subscription runs on its
                                    // own background task.
                                    foreach (UniqueTerminalId unicalId in SubscribeList)
                                    {
                                        SubscribeTerminalToDataEvents(unicalId);
                                    }
                                    errCount = 0;
                                    continue;
                                }
                                else
                                {
                                    OnErrorHandler(new Exception(Resources.LostOfServerConnect));
                                    break;
                                }
                            }

                            RaiseEventHandler(deviceEventQueue);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors in one iteration are reported and the loop goes on. Only cancellation
                    // or the lost-connection branch ends it.
                    OnErrorHandler(ex);
                }
            }
        }


        /// <summary>
        /// Returns true when the current key is still valid. If it is not, it logs in again, stores
        /// the new key and returns whether that key is valid. If the validity check itself throws,
        /// it returns true and the caller goes ahead with its service call.
        /// </summary>
        private bool ReconnectIfFailed()
        {
            try
            {
                if (m_Client.CheckUserIsValid(m_Key))
                    return true;
            }
            catch
            {
                return true;
            }

            // Replaces the shared session key. Calls already running on other threads may still
            // use the key they read before this line.
            m_Key = m_Client.Login(m_user, m_password);

            return m_Client.CheckUserIsValid(m_Key);
        }

        private void RaiseEventHandler(Queue<DeviceEventInfo> items)
        {
            // Hands the queue to the informator only while one is set; after Dispose, events are
            // silently dropped.
            if (TransportInformatorObj != null)
              TransportInformatorObj.GetDeviceEventInfoQueue(items);
        }
      
        private void OnErrorHandler(Exception ex)
        {
            // With no OnError subscribers, the exception is dropped and nothing is thrown to the
            // caller.
            if (m_onError != null)
            {
                m_onError(ex);
            }            
        }
        
        /// <summary>
        /// Only requests cancellation and does not wait for the loop to exit. The check skips the
        /// request when the worker is idle or already cancelling.
        /// </summary>
        private void StopEventsThread()
        {
            try
            {
                if (m_ThreadMonitor.IsBusy && !m_ThreadMonitor.CancellationPending)
                {
                    m_ThreadMonitor.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                OnErrorHandler(ex);
            }
        }

        #endregion
    }
}
