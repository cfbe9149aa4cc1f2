/*
 * Holds the observable state of one terminal. Every property setter stores its value and raises
 * PropertyChanged. Setting SerialId, NetNumber, DeviceType or ProtocolCode rebuilds Identificator
 * through the virtual SetIdentificator. Setting LastCheckedDateTime recomputes TimeToConnect and
 * can switch WorkMode between Off and WaitingConnection. Child devices sit in Nodes, and
 * FindNodeById and FindNodeByNetNumber search them by their identificators.
 */
using Scout.Common;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600.EventLog;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace ScoutConfig.Terminal {
    public class DeviceInformation : INotifyPropertyChanged {
        #region Fields

        private bool _canConfig;
        private string _type;
        private string _vesion;
        private string _hardwareVersion;
        private string _firmwareVersion;
        private string _serialId;
        private byte _netNumber;
        private byte _deviceType;
        private string _terminalGroup;
        private string _firm;
        private DateTime _lastDateTime;
        private VirtualWorkMode _workMode;
        private bool _isChecked;
        private DateTime _lastDateTimeConnection;
        private ushort _connectionSpan;
        private bool _mainConfigChanged;
        private bool _wireConfigChanged;
        private ScoutDeviceList _nodes;
        private UniqueTerminalId _identificator;
        /// <summary>
        /// Defaults to Prot4, so an identificator built before ProtocolCode is assigned carries
        /// that protocol.
        /// </summary>
        private ProtocolCode _protocolCode = ProtocolCode.Prot4;
        private DateTime _lastCheckedDateTime;
        private decimal _timeToConnect;
        private string _gosNumber;
        private string _simNumber;
        private bool _isSelected;
        private bool _canChangeMainPreferences;
        private ObservableCollection<EventInfo> _terminalEventData;
        private string _vScript;

        #endregion

        #region Props

        /// <summary>
        /// Stays null until one of the setters that call SetIdentificator has run. ToString and the
        /// node lookups read its members, so they need that to have happened first.
        /// </summary>
        public UniqueTerminalId Identificator {
            get => _identificator;
            protected set {
                _identificator = value;
                OnPropertyChanged("Identificator");
            }
        }

        public ProtocolCode ProtocolCode {
            get => _protocolCode;
            set {
                _protocolCode = value;
                // The identificator is rebuilt before the ProtocolCode notification, so listeners
                // get Identificator changed first. SerialId, NetNumber and DeviceType notify in
                // the opposite order.
                SetIdentificator();
                OnPropertyChanged("ProtocolCode");
            }
        }

        public ScoutDeviceList Nodes {
            get => _nodes;
            set {
                _nodes = value;
                OnPropertyChanged("Nodes");
            }
        }

        public bool CanConfig {
            get => _canConfig;
            set {
                _canConfig = value;
                OnPropertyChanged("CanConfig");
            }
        }

        public bool CanChangeMainPreferences {
            get => _canChangeMainPreferences;
            set {
                _canChangeMainPreferences = value;
                OnPropertyChanged("CanChangeMainPreferences");
            }
        }

        public string Type {
            get => _type;
            set {
                _type = value;
                OnPropertyChanged("Type");
            }
        }

        public string Version {
            get => _vesion;
            set {
                _vesion = value;
                OnPropertyChanged("Version");
            }
        }

        public string HardwareVersion {
            get => _hardwareVersion;
            set {
                _hardwareVersion = value;
                OnPropertyChanged("HardwareVersion");
            }
        }

        public string FirmwareVersion {
            get => _firmwareVersion;
            set {
                _firmwareVersion = value;
                OnPropertyChanged("FirmwareVersion");
            }
        }

        public string SerialId {
            get => _serialId;
            set {
                _serialId = value;
                OnPropertyChanged("SerialId");
                // A null serial becomes an empty string inside the base identificator, while this
                // property keeps the null.
                SetIdentificator();
            }
        }

        public byte NetNumber {
            get => _netNumber;
            set {
                _netNumber = value;
                OnPropertyChanged("NetNumber");
                SetIdentificator();
            }
        }

        public byte DeviceType {
            get => _deviceType;
            set {
                _deviceType = value;
                OnPropertyChanged("DeviceType");
                // The base identificator does not contain DeviceType, so this call only replaces
                // Identificator with an equal-content instance and raises its change.
                SetIdentificator();
            }
        }

        public string TerminalGroup {
            get => _terminalGroup;
            set {
                _terminalGroup = value;
                OnPropertyChanged("TerminalGroup");
            }
        }

        public string Firm {
            get => _firm;
            set {
                _firm = value;
                OnPropertyChanged("Firm");
            }
        }

        public DateTime LastDateTime {
            get => _lastDateTime;
            set {
                _lastDateTime = value;
                OnPropertyChanged("LastDateTime");
            }
        }

        public VirtualWorkMode WorkMode {
            get => _workMode;
            set {
                _workMode = value;
                OnPropertyChanged("WorkMode");
            }
        }

        public bool IsChecked {
            get => _isChecked;
            set {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public bool IsSelected {
            get => _isSelected;
            set {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public DateTime LastConnectionDateTime {
            get => _lastDateTimeConnection;
            set {
                _lastDateTimeConnection = value;
                OnPropertyChanged("LastConnectionDateTime");
            }
        }

        public ushort ConnectionSpan {
            get => _connectionSpan;
            set {
                _connectionSpan = value;
                OnPropertyChanged("ConnectionSpan");
            }
        }

        public DateTime LastCheckedDateTime {
            get => _lastCheckedDateTime;
            set {
                _lastCheckedDateTime = value;
                // The field must be stored before the call, because the calculation reads
                // _lastCheckedDateTime. The calculation may change WorkMode through its field,
                // which bypasses any WorkMode setter hidden in a derived class.
                TimeToConnect = GetTerminalCurrentStateOffOrWaitingConnection();
                OnPropertyChanged("LastCheckedDateTime");
            }
        }

        public bool MainConfigChanged {
            get => _mainConfigChanged;
            set {
                _mainConfigChanged = value;
                OnPropertyChanged("MainConfigChanged");
            }
        }

        public bool WireConfigChanged {
            get => _wireConfigChanged;
            set {
                _wireConfigChanged = value;
                OnPropertyChanged("WireConfigChanged");
            }
        }

        public ObservableCollection<EventInfo> TerminalEventData {
            get => _terminalEventData;
            set {
                _terminalEventData = value;
                OnPropertyChanged("TerminalEventData");
            }
        }

        public decimal TimeToConnect {
            get => _timeToConnect;
            set {
                _timeToConnect = value;
                OnPropertyChanged("TimeToConnect");
            }
        }

        public string GosNumber {
            get => _gosNumber;
            set {
                _gosNumber = value;
                OnPropertyChanged("GosNumber");
            }
        }

        public string SimNumber {
            get => _simNumber;
            set {
                _simNumber = value;
                OnPropertyChanged("SimNumber");
            }
        }

        public string VScript {
            get => _vScript;
            set {
                _vScript = value;
                OnPropertyChanged("VScript");
            }
        }

        #endregion

        /// <summary>
        /// Starting with an empty list lets the node lookups work at once. They still return null
        /// if Nodes is later set to null.
        /// </summary>
        public DeviceInformation() {
            Nodes = new ScoutDeviceList();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns the minutes left until the next expected connection: the last connection plus
        /// ConnectionSpan minutes, minus the last check time. For example, a span of 10 with a
        /// connection at 12:00 and a check at 12:07 gives 3. A check at 12:11 gives -1; in
        /// WaitingConnection that becomes 0 and the mode becomes Off. In any other mode the
        /// negative value is returned as is.
        /// </summary>
        private decimal GetTerminalCurrentStateOffOrWaitingConnection() {
            // A zero span means there is no schedule: the result is 0 and WorkMode is left
            // untouched.
            if(_connectionSpan == 0)
                return decimal.Zero;

            var timeToConeect = (decimal)(_lastDateTimeConnection.AddMinutes(_connectionSpan) - _lastCheckedDateTime).TotalMinutes;

            // 0.05 minutes is 3 seconds. 43200 minutes is 30 days; any larger remainder is treated
            // as unreachable, so the device is forced to Off whatever its mode.
            if((_workMode == VirtualWorkMode.WaitingConnection && timeToConeect < 0.05m) || timeToConeect > 43200) {
                timeToConeect = 0m;
                _workMode = VirtualWorkMode.Off;
                OnPropertyChanged("WorkMode");
            }
            else if(_workMode == VirtualWorkMode.Off && timeToConeect >= 0.05m) {
                _workMode = VirtualWorkMode.WaitingConnection;
                OnPropertyChanged("WorkMode");
            }

            return timeToConeect;
        }

        protected void OnPropertyChanged(string propertyName) {
            // Copying the delegate to a local first means an unsubscribe on another thread between
            // the null check and the call cannot cause a null invocation.
            var handler = PropertyChanged;

            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// ScoutDevice overrides this method to take the serial and protocol from its Parent.
        /// </summary>
        protected virtual void SetIdentificator() {
            Identificator = new UniqueTerminalId {
                SerialId = SerialId ?? string.Empty,
                ProtocolId = _protocolCode,
                NetNumber = NetNumber
            };
        }

        /// <summary>
        /// Searches only the direct children. Returns null when Nodes is null or no child's
        /// identificator is equal.
        /// </summary>
        public DeviceInformation FindNodeById(UniqueTerminalId id) {
            return Nodes?.FirstOrDefault(node => node.Identificator.Equals(id));
        }

        /// <summary>
        /// Compares only the net number, so the first child with that number wins regardless of
        /// serial or protocol.
        /// </summary>
        public DeviceInformation FindNodeByNetNumber(byte netNumber) {
            return Nodes?.FirstOrDefault(node => node.Identificator.NetNumber == netNumber);
        }
        public override string ToString() {
            return $"{Type} {Version} ID: {Identificator.SerialId} ({Identificator.NetNumber})".Trim();
        }
    }
}
