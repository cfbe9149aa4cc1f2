using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Common.Libraries.Data;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Core;
using ScoutConfig.Transport.Informator;

namespace ScoutConfig.Transport.Transport
{
    /// <summary>
    /// Emulator connect class
    /// </summary>
    public partial class EmulatorConnect : IConfigurationTransport, IDisposable
    {
        #region fields

        #region private readonly

        /// <summary>
        /// Connection service
        /// </summary>
        private readonly bool _isAvailable;

        /// <summary>
        /// Track simulator
        /// </summary>
        private readonly TrackEmulator _trackEmulator;

        #endregion

        private bool _IsDisposed;

        /// <summary>
        /// Connection state
        /// </summary>
        private bool _IsConnected;

        /// <summary>
        /// Serial ID
        /// </summary>
        private string _serialID;

        /// <summary>
        /// Transport informator
        /// </summary>
        private ITransportInformator _transportInformator;

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="fileName">Путь к файлу эмуляции</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EmulatorConnect(string fileName)
        {
            // Replays a recorded emulation file instead of a live service, so the service is
            // reported as unavailable while the connection is reported as connected from the
            // start.
            _isAvailable = false;
            IsConnected = true;
            TransportInformatorObj = new TransportInformator();
            // If the file yields no terminal, SerialID stays null.
            _trackEmulator = new TrackEmulator(fileName);
            if (_trackEmulator.Terminal != null)
            {
                SerialID = _trackEmulator.Terminal.SerialId;
            }
            // Event queues produced during replay are forwarded to the informator. This handler is
            // removed in Dispose so the emulator no longer calls back into a disposed connection.
            _trackEmulator.OnGetEventsQuene += GetQueueEvents;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ~EmulatorConnect()
        {
            // The finalizer runs Dispose only if it has not already run, and Dispose itself skips
            // the work when _IsDisposed is already set.
            if (!this._IsDisposed)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Error handler
        /// </summary>
        public event ErrorDelegate OnError;

        /// <summary>
        /// Warning handler
        /// </summary>
        public event Action<string> OnWarning;

        /// <summary>
        /// Connection state
        /// </summary>
        public bool IsConnected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _IsConnected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _IsConnected = value;
            }
        }

        /// <summary>
        /// Connection service
        /// </summary>
        public bool ServiceIsAvailable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isAvailable; }
        }

        /// <summary>
        /// Serial ID
        /// </summary>
        public string SerialID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _serialID; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _serialID = value; }
        }

        /// <summary>
        /// Transport informator
        /// </summary>
        public ITransportInformator TransportInformatorObj
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _transportInformator; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _transportInformator = value; }
        }

        /// <summary>
        /// Connetion
        /// </summary>
        /// <param name="errorText"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Login(out string errorText)
        {
            // Login never fails here; it only starts the replay, so no events arrive before it is
            // called.
            errorText = "";
            _trackEmulator.Start();
            return true;
        }

        /// <summary>
        /// Get List of connected Terminals
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetValidTerminals()
        {
            // The terminal list comes from the emulation file, not from any service.
            _trackEmulator.SendTerminalInfo();
        }

        /// <summary>
        /// RefreshConnection
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshState()
        {
        }

        /// <summary>
        /// Toggle Offline/OnlineMode
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ToggleOnlineMode()
        {
        }

        /// <summary>
        /// Terminal upgrade
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SendUpdate(UniqueTerminalId[] terminalId, byte[] data)
        {
            // Commands are accepted and always report success, and nothing is sent to any
            // terminal.
            return true;
        }

        /// <summary>
        /// Sending WireConfig
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SendWireConfig(UniqueTerminalId terminalId, byte[] data)
        {
            return true;
        }

        /// <summary>
        /// Sending MainConfig
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SendMainConfig(UniqueTerminalId terminalId, byte[] data)
        {
            return true;
        }

        /// <summary>
        /// Reset terminal
        /// </summary>
        /// <param name="terminalId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TerminalReset(UniqueTerminalId terminalId)
        {
            return true;
        }

        /// <summary>
        /// Terminal device switching
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="workMode"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetWorkMode(UniqueTerminalId terminalId, byte workMode)
        {
            return true;
        }

        /// <summary>
        /// Password change
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="oldPasswordHash"></param>
        /// <param name="newPassword"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetPassword(UniqueTerminalId terminalId, byte[] oldPasswordHash, byte[] newPassword)
        {
            return true;
        }

        /// <summary>
        /// Change terminal Serial Number
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="oldPasswordHash"></param>
        /// <param name="newId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetId(UniqueTerminalId terminalId, byte[] oldPasswordHash, uint newId)
        {
            return true;
        }

        /// <summary>
        /// Get list of events
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetEventsLog(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            return true;
        }

        /// <summary>
        /// Read data from terminal memory
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="startAddress"></param>
        /// <param name="endAddress"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetDebugData(UniqueTerminalId terminalId, uint startAddress, uint endAddress)
        {
            return true;
        }

        /// <summary>
        /// Subscribe tracker
        /// </summary>
        /// <param name="terminalId"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
        {
        }

        /// <summary>
        /// Unsubscribe from events of the tracker
        /// </summary>
        /// <param name="terminalId"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnsubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
        {
        }

        /// <summary>
        /// Release resources
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            try
            {
                // A second call returns at once, so the informator is disposed only once.
                if (_IsDisposed)
                {
                    return;
                }
                LogOut();
                if (_trackEmulator != null)
                {
                    _trackEmulator.OnGetEventsQuene -= GetQueueEvents;
                }

                // If anything earlier throws, _IsDisposed stays false, so a later call (for
                // example from the finalizer) tries the whole sequence again.
                TransportInformatorObj.Dispose();
                TransportInformatorObj = null;
                _IsDisposed = true;
            }
            catch (Exception exp)
            {
                // Errors are handed to OnError rather than thrown, so Dispose also stays quiet
                // when it runs from the finalizer. Exceptions thrown by the handler itself are
                // swallowed.
                try
                {
                    if (OnError != null)
                    {
                        OnError(exp);
                    }
                }
                catch
                {
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetQueueEvents(Queue<DeviceEventInfo> info)
        {
            // The informator is set to null once disposal finishes, so a queue that arrives
            // afterwards is dropped.
            if (TransportInformatorObj != null)
            {
                TransportInformatorObj.GetDeviceEventInfoQueue(info);
            }
        }
        #endregion
    }
}
