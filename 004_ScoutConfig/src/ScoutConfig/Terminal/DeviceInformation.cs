namespace ScoutConfig.Terminal
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;

    using Scout.Common.Libraries.Data;
    using Scout.Common.Protocols.Enums;
    using Scout.MT600;
    using Scout.MT600.EventLog;

    /// <summary>
    /// The device information.
    /// </summary>
    public class DeviceInformation : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>The _type.</summary>
        private string _type;

        /// <summary>The _version.</summary>
        private string _version;

        /// <summary>The _serial id.</summary>
        private string _serialId;

        /// <summary>The _hardware version.</summary>
        private string _hardwareVersion;

        /// <summary>The _firmware version.</summary>
        private string _firmwareVersion;

        /// <summary>The _net number.</summary>
        private byte _netNumber;

        /// <summary>The _device type.</summary>
        private byte _deviceType;

        /// <summary>The _terminal group.</summary>
        private string _terminalGroup;

        /// <summary>The _firm.</summary>
        private string _firm;

        /// <summary>The _last date time.</summary>
        private DateTime _lastDateTime;

        /// <summary>The _work mode.</summary>
        private VirtualWorkMode _workMode;

        /// <summary>The _is checked.</summary>
        private bool _isChecked;

        /// <summary>The _is selected.</summary>
        private bool _isSelected;

        /// <summary>The _last connection date time.</summary>
        private DateTime _lastConnectionDateTime;

        /// <summary>The _connection span.</summary>
        private ushort _connectionSpan;

        /// <summary>The _last checked date time.</summary>
        private DateTime _lastCheckedDateTime;

        /// <summary>The _can config.</summary>
        private bool _canConfig;

        /// <summary>The _main config changed.</summary>
        private bool _mainConfigChanged;

        /// <summary>The _wire config changed.</summary>
        private bool _wireConfigChanged;

        /// <summary>The _terminal event data.</summary>
        private ObservableCollection<EventInfo> _terminalEventData;

        /// <summary>The _time to connect.</summary>
        private decimal _timeToConnect;

        /// <summary>The _gos number.</summary>
        private string _gosNumber;

        /// <summary>The _sim number.</summary>
        private string _simNumber;

        /// <summary>The _protocol code.</summary>
        private ProtocolCode _protocolCode = ProtocolCode.MT600;

        /// <summary>The _can change main preferences.</summary>
        private bool _canChangeMainPreferences;

        /// <summary>The _device id.</summary>
        private UniqueTerminalId _identificator;

        /// <summary>The property changed.</summary>
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>The _nodes.</summary>
        private ScoutDeviceList _nodes;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInformation"/> class.
        /// </summary>
        public DeviceInformation()
        {
            // Identificator is not built here. It stays null until SerialId, NetNumber, DeviceType
            // or ProtocolCode is assigned.
            _protocolCode = ProtocolCode.MT600;
            // Every new terminal starts with an empty node list rather than null. The searches
            // still allow Nodes to be set to null later.
            Nodes = new ScoutDeviceList();
        }

        #endregion

        #region Public Events

        /// <summary>
        /// The property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // The lock-free subscribe works like this: build the combined delegate from the
                // snapshot, then swap it in only if the field still holds that snapshot. Otherwise
                // retry with the newer value, so concurrent subscribers are not lost.
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler assumed;
                do
                {
                    assumed = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }

            remove
            {
                // Unsubscribing uses the same compare-and-swap retry as add, so a concurrent add
                // or remove is never overwritten.
                PropertyChangedEventHandler handler = _propertyChanged;
                PropertyChangedEventHandler assumed;
                do
                {
                    assumed = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, newHandler, assumed);
                }
                while (handler != assumed);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Уникальный Id устройства (Serial+NetNumber)
        /// </summary>
        public UniqueTerminalId Identificator
        {
            get
            {
                return _identificator;
            }
            protected set
            {
                _identificator = value;
                OnPropertyChanged("Identificator");
            }
        }

        /// <summary>
        /// The _protocol code.
        /// </summary>
        public ProtocolCode ProtocolCode
        {
            get
            {
                return _protocolCode;
            }

            set
            {
                _protocolCode = value;
                // The protocol is part of the identity, so the identity is rebuilt before
                // ProtocolCode is announced.
                SetIdentificator();
                OnPropertyChanged("ProtocolCode");
            }
        }

        /// <summary>
        /// The _nodes.
        /// </summary>
        public ScoutDeviceList Nodes
        {
            get
            {
                return _nodes;
            }

            set
            {
                _nodes = value;
                OnPropertyChanged("Nodes");
            }
        }

        /// <summary>
        /// The _can config.
        /// </summary>
        public bool CanConfig
        {
            get
            {
                return _canConfig;
            }

            set
            {
                _canConfig = value;
                OnPropertyChanged("CanConfig");
            }
        }

        /// <summary>
        /// The _can change main preferences.
        /// </summary>
        public bool CanChangeMainPreferences
        {
            get
            {
                return _canChangeMainPreferences;
            }

            set
            {
                _canChangeMainPreferences = value;
                OnPropertyChanged("CanChangeMainPreferences");
            }
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public string Type
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
                OnPropertyChanged("HardwareType");
            }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public string Version
        {
            get
            {
                return _version;
            }

            set
            {
                _version = value;
                OnPropertyChanged("Version");
            }
        }

        /// <summary>
        /// Gets or sets the hardware version.
        /// </summary>
        public string HardwareVersion
        {
            get
            {
                return _hardwareVersion;
            }

            set
            {
                _hardwareVersion = value;
                OnPropertyChanged("HardwareVersion");
            }
        }

        /// <summary>
        /// Gets or sets the firmware version.
        /// </summary>
        public string FirmwareVersion
        {
            get
            {
                return _firmwareVersion;
            }

            set
            {
                _firmwareVersion = value;
                OnPropertyChanged("FirmwareVersion");
            }
        }

        /// <summary>
        /// Serial Number
        /// </summary>
        public string SerialId
        {
            get
            {
                return _serialId;
            }

            set
            {
                _serialId = value;
                OnPropertyChanged("SerialNumber");
                // The identity is rebuilt after the serial changes, so it always reflects the
                // current serial.
                SetIdentificator();
            }
        }

        /// <summary>
        /// Gets or sets the net number.
        /// </summary>
        public byte NetNumber
        {
            get
            {
                return _netNumber;
            }

            set
            {
                _netNumber = value;
                OnPropertyChanged("NetNumber");
                // The net number is part of the identity, so the identity is rebuilt here.
                SetIdentificator();
            }
        }

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        public byte DeviceType
        {
            get
            {
                return _deviceType;
            }

            set
            {
                _deviceType = value;
                OnPropertyChanged("DeviceType");
                // The identity is rebuilt here too, although DeviceType itself is not one of its
                // fields.
                SetIdentificator();
            }
        }

        /// <summary>
        /// Gets or sets the terminal group.
        /// </summary>
        public string TerminalGroup
        {
            get
            {
                return _terminalGroup;
            }

            set
            {
                _terminalGroup = value;
                OnPropertyChanged("TerminalGroup");
            }
        }

        /// <summary>
        /// Gets or sets the firm.
        /// </summary>
        public string Firm
        {
            get
            {
                return _firm;
            }

            set
            {
                _firm = value;
                OnPropertyChanged("Firm");
            }
        }

        /// <summary>
        /// Gets or sets the last date time.
        /// </summary>
        public DateTime LastDateTime
        {
            get
            {
                return _lastDateTime;
            }

            set
            {
                _lastDateTime = value;
                OnPropertyChanged("LastDateTime");
            }
        }

        /// <summary>
        /// Gets or sets the work mode.
        /// </summary>
        public VirtualWorkMode WorkMode
        {
            get
            {
                return _workMode;
            }

            set
            {
                _workMode = value;
                OnPropertyChanged("WorkMode");
            }
        }

        /// <summary>
        /// Gets or sets whether config is checked.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }

            set
            {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Gets or sets whether config is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Gets or sets the last connection date time.
        /// </summary>
        public DateTime LastConnectionDateTime
        {
            get
            {
                return _lastConnectionDateTime;
            }

            set
            {
                _lastConnectionDateTime = value;
                OnPropertyChanged("LastConnectionDateTime");
            }
        }

        /// <summary>
        /// Gets or sets the connection span.
        /// </summary>
        public ushort ConnectionSpan
        {
            get
            {
                return _connectionSpan;
            }

            set
            {
                _connectionSpan = value;
                OnPropertyChanged("ConnectionSpan");
            }
        }

        /// <summary>
        /// Gets or sets the last checked date time.
        /// </summary>
        public DateTime LastCheckedDateTime
        {
            get
            {
                return _lastCheckedDateTime;
            }

            set
            {
                _lastCheckedDateTime = value;
                // The time to connect is recomputed only here. Changing ConnectionSpan,
                // LastConnectionDateTime or WorkMode alone leaves TimeToConnect stale until the
                // next check time is set.
                TimeToConnect = GetTimeToConnect();
                OnPropertyChanged("LastCheckedDateTime");
            }
        }

        /// <summary>
        /// The _main config changed.
        /// </summary>
        public bool MainConfigChanged
        {
            get
            {
                return _mainConfigChanged;
            }

            set
            {
                _mainConfigChanged = value;
                OnPropertyChanged("MainConfigChanged");
            }
        }

        /// <summary>
        /// The _wire config changed.
        /// </summary>
        public bool WireConfigChanged
        {
            get
            {
                return _wireConfigChanged;
            }

            set
            {
                _wireConfigChanged = value;
                OnPropertyChanged("WireConfigChanged");
            }
        }

        /// <summary>
        /// The Data
        /// </summary>
        public ObservableCollection<EventInfo> TerminalEventData
        {
            get
            {
                return _terminalEventData;
            }

            set
            {
                _terminalEventData = value;
                OnPropertyChanged("TerminalEventData");
            }
        }

        /// <summary>
        /// The _time to connect.
        /// </summary>
        public decimal TimeToConnect
        {
            get
            {
                return _timeToConnect;
            }

            set
            {
                _timeToConnect = value;
                OnPropertyChanged("TimeToConnect");
            }
        }

        /// <summary>
        /// Gets or sets the gos number.
        /// </summary>
        public string GosNumber
        {
            get
            {
                return _gosNumber;
            }

            set
            {
                _gosNumber = value;
                OnPropertyChanged("GosNumber");
            }
        }

        /// <summary>
        /// Gets or sets the sim number.
        /// </summary>
        public string SimNumber
        {
            get
            {
                return _simNumber;
            }

            set
            {
                _simNumber = value;
                OnPropertyChanged("SimNumber");
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Calculates the minutes left until the next connection.
        /// </summary>
        /// <returns>
        /// The System.Decimal.
        /// </returns>
        private decimal GetTimeToConnect()
        {
            // A zero span means no connection schedule. The result is 0 and the work mode is left
            // as it is.
            if (_connectionSpan == 0)
            {
                return 0;
            }

            // Minutes from the last check to the next expected connection. Example: last
            // connection 10:00, span 60 minutes, checked at 10:45 gives 15. It goes negative once
            // the expected time has passed.
            decimal minConnect = (decimal)_lastConnectionDateTime.AddMinutes(_connectionSpan).Subtract(_lastCheckedDateTime).TotalMinutes;
            // A terminal waiting for a connection that is due in under half a minute, or already
            // overdue, drops to Off. Any value over 30 days (43200 minutes) is also treated as no
            // schedule.
            if ((_workMode == VirtualWorkMode.WaitingConnection && minConnect < (decimal)0.5) || minConnect > 30 * 24 * 60)
            {
                minConnect = 0;
                // This writes the field directly, so the WorkMode setter is bypassed. The
                // notification is raised by hand on the next line.
                _workMode = VirtualWorkMode.Off;
                OnPropertyChanged("WorkMode");
            }

            // An Off terminal with at least half a minute left goes back to waiting. A terminal
            // just switched Off above has 0 left, so it cannot flip straight back here.
            if (_workMode == VirtualWorkMode.Off && minConnect >= (decimal)0.5)
            {
                _workMode = VirtualWorkMode.WaitingConnection;
                OnPropertyChanged("WorkMode");
            }

            // Only Off and WaitingConnection are adjusted. In any other work mode, a negative
            // value is returned as it stands.
            return minConnect;
        }

        /// <summary>
        /// Рассылка новости подписчикам, если данные изменились 
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is read into a local once. An unsubscribe on another thread between the
            // null check and the call then cannot make the call hit null.
            PropertyChangedEventHandler handler = _propertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Builds the unique identificator of the device.
        /// </summary>
        protected virtual void SetIdentificator()
        {
            // A new identity object replaces the old one each time, and Identificator raises its
            // own change. A null serial becomes an empty string, so identity comparisons never see
            // a null serial.
            Identificator = new UniqueTerminalId()
            {
                SerialId = SerialId ?? "",
                ProtocolId = ProtocolCode,
                NetNumber = NetNumber
            };
        }

        /// <summary>
        /// The find node.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="DeviceInformation"/>.
        /// </returns>
        public DeviceInformation FindNodeById(UniqueTerminalId id)
        {
            // Returns the first node with an equal identity, or null when there is no list or no
            // match.
            return Nodes == null ? null : Nodes.FirstOrDefault(node => node.Identificator.Equals(id));
        }

        /// <summary>
        /// The find node by net number.
        /// </summary>
        /// <param name="netNumber">
        /// The net number.
        /// </param>
        /// <returns>
        /// The <see cref="DeviceInformation"/>.
        /// </returns>
        public DeviceInformation FindNodeByNetNumber(byte netNumber)
        {
            // Matches on the net number alone, so only the first node with that number is found.
            return Nodes == null ? null : Nodes.FirstOrDefault(node => node.Identificator.NetNumber == netNumber);
        }

        /// <summary>
        /// The to string.
        /// </summary>
        /// <returns>
        /// The System.String.
        /// </returns>
        public override string ToString()
        {
            // Trim removes the surrounding spaces left when Type or other leading parts are empty.
            return string.Format("({0}) Вер={1}, ID={2:000000}:{3}", Type, Version, Identificator.SerialId, Identificator.NetNumber).Trim();
        }

        #endregion
    }
}
