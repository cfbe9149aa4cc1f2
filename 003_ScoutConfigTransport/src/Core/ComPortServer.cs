/*
 * Drives a serial link to a bus of numbered devices and runs configuration work on them. Bytes
 * from the port are cut into frames between 0xFD and 0xFE and parsed into packs. Packs whose
 * sender or receiver number is 9 or above are queued as answers. The loop started by StartServer
 * drains those answers, runs queued configuration tasks and polls subscribed devices. Public
 * methods only add tasks; CheckAndSendTasks picks Waiting ones, switches the device into the work
 * mode each needs, and UpdateWorkState sends the data in blocks through EnqueeueSueries, which
 * writes one pack and judges one answer. Every change is reported as a DeviceEventInfo through
 * OnGetEventsQuene.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Properties;
using Scout.Common.Converting;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600;
using Scout.MT600.Configuration;
using Scout.MT600.Crc;
using Scout.MT600.PackTransport;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using Scout.MT600.ServerAdditionals;

#endregion

namespace ScoutConfig.Transport.Core
{
    /// <summary>
    /// Owns one serial port and all device state seen through it. StartServer must be called before
    /// any task is processed. StopServer or Dispose closes the port and stops the USB watcher.
    /// Public task methods can be called from any thread, because they only add entries under the
    /// task lock. Most other work runs on the background loop, nested inside the EnqueeueSueries
    /// and HandleReceiverPack calls.
    /// </summary>
    public class ComPortServer : IDisposable
    {
        #region PrivaDor
        /// <summary>
        /// Set by Dispose; the finalizer checks it so that Dispose is not run a second time when
        /// the object is collected.
        /// </summary>
        private bool _disposed;
        public const string MainTerminalSerialID = "";
        #endregion

        #region Поля
        /// <summary>
        /// Shared pack factory. It creates outgoing request packs by PackType, and
        /// FindReceivedPacks passes it to the parser for incoming frames.
        /// </summary>
        private readonly PacksFactory _factory = PacksFactory.Instance;
        /// <summary>
        /// Parsed packs in which the sender or the receiver is 9 or above. The port's receive
        /// callback enqueues them; HandleSendingData and EnqueeueSueries dequeue them under
        /// _answersLocker. WritePack empties the queue before each write, so EnqueeueSueries takes
        /// the first pack that arrived after its request.
        /// </summary>
        private readonly Queue<BasePack> _answers = new Queue<BasePack>();
        private readonly object _answersLocker = new object();
        /// <summary>
        /// Raw bytes that are not yet framed. HandleDataReceived appends to it, and
        /// FindReceivedPacks consumes it and puts back the tail of a frame that has no end marker
        /// yet.
        /// </summary>
        private readonly Queue<byte> _receiveBuffer = new Queue<byte>();
        /// <summary>
        /// Every queued configuration task, keyed by its signature. Public methods add to it, and
        /// CheckAndSendTasks, UpdateWorkState and the Terminal* helpers read entries and change
        /// their state.
        /// </summary>
        private readonly LocalConfigurationTasks _configurationTasks = new LocalConfigurationTasks();
        /// <summary>
        /// Local time at which each task was first moved to Flashing by TerminalStartTask.
        /// CheckAndSendTasks aborts a Flashing task when more than two minutes have passed since
        /// this time or since the task's CreateDate.
        /// </summary>
        private readonly Dictionary<ConfigurationTasksSignature,DateTime> _taskCreate = new Dictionary<ConfigurationTasksSignature, DateTime>(); 
        /// <summary>
        /// Lock taken when tasks are added to _configurationTasks and when a task's state is
        /// replaced, so public callers and the loop do not change the same entry at once.
        /// </summary>
        private readonly object _configurationTasksLocker;
        /// <summary>
        /// True until the first parsed pack that is not a StubPack; that pack makes
        /// FindReceivedPacks announce the main terminal once. ClearTerminals sets it to false.
        /// </summary>
        private bool _getTerminalList = true;
        /// <summary>
        /// Last known work mode for each net number. Where a number has no entry, CheckAndSendTasks
        /// assumes PreloadResetWaving and HandleReceiverPack reports Scanning. FindReceivedPacks
        /// sets PreloadResetWaving the first time a sender is heard.
        /// </summary>
        private readonly Dictionary<byte, WorkModes> _workModes = new Dictionary<byte, WorkModes>();
        /// <summary>
        /// Serial id string for each net number. It is learned from SetIdPack replies and from
        /// successful SetId tasks, and copied onto the Node whenever a node pack for that number is
        /// handled.
        /// </summary>
        private readonly Dictionary<byte, string> _netNumberSerial = new Dictionary<byte, string>();
        /// <summary>
        /// One Node per net number reported in a NodePack or NodeExPack. Existing entries are
        /// updated in place, so event consumers get the same object again with fresh fields.
        /// </summary>
        private readonly List<Node> _nodes = new List<Node>();
        private readonly UsbDeviceWatcher _usbDeviceWatcher = new UsbDeviceWatcher();
        private bool _isUsb;
        /// <summary>
        /// Signature of the SetWorkMode task currently being sent. CheckAndSendTasks clears it when
        /// that same task times out.
        /// </summary>
        private ConfigurationTasksSignature? _keepWorkMode;
        /// <summary>
        /// UTC time of the last received chunk. Writes and task runs wait for a gap in bus traffic
        /// measured from this time.
        /// </summary>
        private DateTime _timeOfLastDataReceive;
        /// <summary>
        /// Receiver number of the last pack handled by HandleReceiverPack. A value of 9 or above,
        /// with less than 100 ms since the last data, counts as a free slot for sending.
        /// </summary>
        private byte _lastReceiver;
        /// <summary>
        /// Local time of the last polling round in CheckAndSendTerminalStateRequests. Rounds run at
        /// least one second apart.
        /// </summary>
        private DateTime _dateTimeOfLastLogicRequest;
        /// <summary>
        /// When false, the next node pack addressed to receiver 9 skips the main settings CRC check
        /// once and sets this back to true. UpdateWorkState clears it after a wire config update,
        /// so that update does not trigger an extra main settings read.
        /// </summary>
        private bool _isUpdateMainConfig = true;
        /// <summary>
        /// Same rule as _isUpdateMainConfig for the wire settings block. UpdateWorkState clears it
        /// after a main config update.
        /// </summary>
        private bool _isUpdateWireConfig = true;
        /// <summary>
        /// GetTerminalList task made by GetValidTerminals. It is stored as Flashing, so it is never
        /// executed. It only carries scan progress and is finished once no Waiting task is left.
        /// </summary>
        private LocalConfigurationTask _getDevicesListTask;
        /// <summary>
        /// Delegate that the background sending loop runs. StartServer and the USB insertion
        /// handler assign it and start it.
        /// </summary>
        private Transport.VoidDelegate _transportFuunc;
        private ISerialPort _serialPort;
        private readonly string _portName;
        /// <summary>
        /// Per net number, the local time of the last work mode query sent while the device was in
        /// StartFirmwareUpdate. This keeps such queries to one every 20 seconds.
        /// </summary>
        private readonly Dictionary<byte, DateTime> _lastGetDebugData = new Dictionary<byte, DateTime>();
        /// <summary>
        /// The last multi-part read request, of type DebugDataPack, EventsLog1Pack, DebugData1Pack
        /// or DebugInfoPack. HandleReceiverPack compares each reply with it to build the next
        /// request, and clears it once the requested range is covered.
        /// </summary>
        private BasePack _lastRequest;
        /// <summary>
        /// The single terminal entry reported in the terminal list. It is created on the first
        /// suitable pack and reset to null by ClearTerminals.
        /// </summary>
        private ConfigurationTerminalInfo _mainTerminalInfo;
        /// <summary>
        /// Net number from the latest node pack. Once it becomes 8 it is no longer updated.
        /// </summary>
        private byte _lastNodeNetNumber;
        /// <summary>
        /// Net numbers subscribed to periodic polling through SubscribeTerminalToDataEvents.
        /// </summary>
        private readonly List<byte> _terminalsToDataEvents = new List<byte>();
        /// <summary>
        /// Subscribed net numbers that have not yet had their first snapshot poll.
        /// CheckAndSendTerminalStateRequests empties it after one round.
        /// </summary>
        private readonly List<byte> _connectionTerminalsToDataEvents = new List<byte>();

        #endregion

        #region Constructors

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="portName">Порт</param>
        /// <param name="handshake">Протокол</param>
        public ComPortServer(string portName, byte handshake, bool isUsb=true)
        {
            // The port name is kept to filter USB watcher events and to build the device name. The
            // port itself is opened later by StartServer or when the USB device is inserted again.
            _portName = portName;
            _configurationTasksLocker = new object();
            _isUsb = isUsb;
            if (_isUsb)
            {
                // The handshake byte is cast straight to the Handshake enum, so the caller must
                // pass one of its numeric values.
                _serialPort = new MySerialPort(_portName, (Handshake)handshake);
            }
            else
            {
                _serialPort = new MySerialPort(_portName, (Handshake)handshake);
            }     
        }

        /// <summary>
        ///     Деструктор
        /// </summary>
        ~ComPortServer()
        {
            // Calls Dispose only if it has not already run, so the port and the USB watcher are
            // stopped even when the owner never disposed this object.
            if (! _disposed)
            {
                Dispose();
            }
        }
        #endregion

        #region Flags
        /// <summary>
        /// Loop condition of HandleSendingData. Setting it to false ends the loop after the pass
        /// that is running.
        /// </summary>
        private bool _isConnected = false;

        public bool IsConnected
        {
            get { return _isConnected; }
            set { _isConnected = value; }
        }

        /// <summary>
        /// Checked once an update task has succeeded: when true, the device list or node info is
        /// read again. UpdateWorkState sets it back to true after each such update, so a false
        /// value applies to one update only.
        /// </summary>
        private bool _getTerminalListAfterUpdate = true;

        public bool GetTerminalListAfterUpdate
        {
            get { return _getTerminalListAfterUpdate; }
            set { _getTerminalListAfterUpdate = value; }
        }
        #endregion

        #region Server Control
        /// <summary>
        /// Returns false with an error text when the port will not open. On success it subscribes
        /// to incoming data, resets the timing fields, starts the USB watcher and starts the
        /// background sending loop.
        /// </summary>
        public bool StartServer(out string errorText)
        {
            try
            {
                try
                {
                    // Any failure to open is reported with a fixed resource text instead of the
                    // exception message, and nothing else is started.
                    _serialPort.Open();
                }
                catch (Exception)
                {
                    errorText = Resources.gh8936nEEB;
                    return false;
                }

                // Подпишемся на входящие пакеты
                _serialPort.DataReceived += HandleDataReceived;

                errorText = "";
                // Must be true before the loop starts, because HandleSendingData exits at once
                // when IsConnected is false.
                IsConnected = true;
                // Counting the start as the last receive makes the first send wait for bus silence
                // measured from now.
                _timeOfLastDataReceive = DateTime.UtcNow;
                // Resetting the last receiver to 0 means no early send slot is granted until a
                // pack addressed to 9 or above has been handled.
                _lastReceiver = 0;

                _usbDeviceWatcher.DeviceInserted += _usbDeviceWatcher_DeviceInserted;
                _usbDeviceWatcher.DeviceRemoved += _usbDeviceWatcher_DeviceRemoved;
                _usbDeviceWatcher.Start(1);

                _transportFuunc = HandleSendingData;
                // The sending loop runs on a thread-pool thread, and its
                // result is never collected.
                System.Threading.Tasks.Task.Run(() => _transportFuunc());

                return true;
            }
            catch (Exception ex)
            {
                RaiseError(ex);
                errorText = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Ignores events for other ports. For this port it clears IsConnected, which ends the
        /// sending loop, and closes the port if it is open. Errors go to OnError and are not
        /// thrown.
        /// </summary>
        void _usbDeviceWatcher_DeviceRemoved(object sender, UsbDeviceEventHandler e)
        {
            if (e.PortName != _portName)
            {
                return;
            }
            IsConnected = false;
            try
            {
                if(_serialPort.IsOpen)
                {
                    _serialPort.Dispose();
                }
                // The loop that is already running keeps its own call; it ends through
                // IsConnected. Reinsertion assigns the delegate again.
                _transportFuunc = null;
            }
            catch (Exception ex)
            {
                RaiseError(ex);
            }
        }

        /// <summary>
        /// Ignores events for other ports. For this port it reopens the port if it is closed, marks
        /// the connection live and starts a new sending loop. Failures are only reported through
        /// OnError.
        /// </summary>
        void _usbDeviceWatcher_DeviceInserted(object sender, UsbDeviceEventHandler e)
        {
            if (e.PortName != _portName)
            {
                return;
            }
                    
                    
            try
            {
                if (!_serialPort.IsOpen)
                {
                    _serialPort.Open();
                }
                IsConnected = true;
                _transportFuunc = HandleSendingData;
                System.Threading.Tasks.Task.Run(() => _transportFuunc());
            }
            catch (Exception ex)
            {
                RaiseError(ex);
            }
        }

        /// <summary>
        /// Stops the USB watcher, ends the loop through IsConnected and closes the port. Exceptions
        /// are passed to OnError, so callers never see them.
        /// </summary>
        public void StopServer()
        {
            try
            {
                _usbDeviceWatcher.Stop();
                IsConnected = false;
                if (_serialPort != null)
                {
                    _serialPort.Dispose();
                }
            }
            catch (Exception ex)
            {
                RaiseError(ex);
            }
        }

        /// <summary>
        /// Stopping the server releases the port and the watcher; the flag then tells the finalizer
        /// that nothing is left to do.
        /// </summary>
        public void Dispose()
        {
            StopServer();
            _disposed = true;
        }

        #endregion

        /// <summary>
        /// Обработчик данных полученных из COM-порта
        /// </summary>
        private void HandleDataReceived(HidAdapterEventArgs bytes)
        {
            // Runs on the port's receive callback thread. Every chunk, even an empty one,
            // refreshes the receive time used to find gaps on the bus. Non-empty chunks are
            // appended and framed at once.
            try
            {
                // Отметим данное время
                _timeOfLastDataReceive = DateTime.UtcNow;

                if (bytes.Buffer.Length != 0)
                {
                    // The bytes are appended one at a time, and FindReceivedPacks then frames the
                    // whole queue.
                    foreach (var b in bytes.Buffer)
                    {
                        _receiveBuffer.Enqueue(b);
                    }
                    // Найдем все пакеты
                    FindReceivedPacks();
                }
            }
            catch (Exception ex)
            {
                RaiseError(ex);
            }
        }

        /// <summary>
        /// Обработчик пакетов для отправки
        /// </summary>
        private void HandleSendingData()
        {
            // Each pass handles queued answers, runs configuration tasks, sends polling requests
            // and then sleeps 100 ms. Any exception in a pass goes to OnError and the loop goes on
            // while IsConnected stays true.
            while (IsConnected)
            {
                if (_serialPort != null)
                {
                    try
                    {
                        // While the port is closed the pass is skipped, and the loop keeps
                        // checking IsConnected.
                        if (!_serialPort.IsOpen)
                        {
                            continue;
                        }

                        // Answers are copied out under the lock and handled after it is released,
                        // so the receive callback can keep adding packs while they are handled.
                        List<BasePack> answers = new List<BasePack>();
                        lock (_answersLocker)
                        {
                            while (_answers.Count != 0)
                            {
                                answers.Add(_answers.Dequeue());
                            }
                        }
                        foreach (BasePack answer in answers)
                        {
                            if (answer != null)
                            {
                                HandleReceiverPack(answer);
                            }
                        }

                        #region Определение режима работы терминала
                        // When any device is in PreloadResetWaving, tasks run only in a gap:
                        // within 100 ms of a pack for receiver 9 or above, or after more than 1 s
                        // of silence. For example, data 50 ms ago to receiver 9 lets tasks run,
                        // while data 500 ms ago makes them wait for a later pass.
                        if (_workModes.Count > 0 && _workModes.ContainsValue(WorkModes.PreloadResetWaving))
                        {
                            var silence = (DateTime.UtcNow - _timeOfLastDataReceive).TotalMilliseconds;
                            // The && binds tighter than ||, so the expression reads (silence < 100
                            // and receiver >= 9) or silence > 1000.
                            if (silence < 100 && _lastReceiver >= 9 || silence > 1000)
                            {
                                CheckAndSendTasks();
                            }
                        }
                        else
                        {
                            CheckAndSendTasks();
                        }
                        // Polling is called on every pass but limits itself to one round per
                        // second.
                        CheckAndSendTerminalStateRequests();

                        #endregion
                        
                        Thread.Sleep(100);
                    }
                    catch (Exception ex)
                    {
                        RaiseError(ex);
                    }
                }
            }
            Console.Write("");
        }

        /// <summary>
        /// Builds the protocol name shown for the main terminal by wrapping the port name. A port
        /// name of "3" gives COM3\USB.
        /// </summary>
        public string GetParentPrivaDorDeviceName()
        {
            return "COM" + _portName + "\\USB";
        }

        /// <summary>
        /// Returns the main terminal's serial id, or an empty string before any pack has created
        /// the main terminal entry.
        /// </summary>
        public string GetParentPrivaDorSerialId()
        {
            if (_mainTerminalInfo != null)
            {
                return _mainTerminalInfo.SerialId;
            }
            return string.Empty;
        }
        /// <summary>
        /// Метод, обрабатывающий пришедшие пакеты
        /// </summary>
        /// <param name="pack"></param>
        private void HandleReceiverPack(BasePack pack)
        {
            if (pack is NodePack)
            {
                var nodePack = pack as NodePack;
                // The first node pack creates and announces the main terminal entry, even if the
                // entry was cleared by ClearTerminals.
                if (_mainTerminalInfo == null)
                {
                    _mainTerminalInfo = new ConfigurationTerminalInfo
                    {
                        SerialId = "",
                        Firm = Resources.OwedbyeqL2,
                        IsConnected = true,
                        ProtocolName = GetParentPrivaDorDeviceName(),
                        // The protocol the node ids carry (GetUniqueId): the devices the program
                        // makes from this entry then have the ids the node events come with.
                        ProtocolCode = (int)ProtocolCode.Privador,
                        CanChangeMainPreferences = true
                    };
                    OnTerminalListReceived(new[] { _mainTerminalInfo });
                }

                // The field follows the net number of each node pack until it reaches 8, and then
                // stays at 8.
                if (_lastNodeNetNumber != 8)
                {
                    _lastNodeNetNumber = nodePack.NetNumber;
                }

                // Получим устройство
                var node = _nodes.FirstOrDefault(x => x.NetNumber == nodePack.NetNumber);
                // An unknown net number gets a new Node; a known one has its version fields
                // overwritten, so there is at most one Node per net number.
                if (node == null)
                {
                    node = new Node
                    {
                        BootloaderVersion = nodePack.BootloaderVersion,
                        BuildNumber = nodePack.BuildNumber,
                        DeviceType = nodePack.DeviceType,
                        FirmwareVersion = nodePack.FirmwareVersion,
                        HardwareVersion = nodePack.HardwareVersion,
                        NetNumber = nodePack.NetNumber,
                    };
                    _nodes.Add(node);
                }
                else
                {
                    node.BootloaderVersion = nodePack.BootloaderVersion;
                    node.BuildNumber = nodePack.BuildNumber;
                    node.DeviceType = nodePack.DeviceType;
                    node.FirmwareVersion = nodePack.FirmwareVersion;
                    node.HardwareVersion = nodePack.HardwareVersion;
                    node.NetNumber = nodePack.NetNumber;
                }
                try
                {
                    // Looks up what the device type and firmware or hardware pair can do. A
                    // DebugLogVersion of 0xff sets IsHaveDeviceLog to false, and that flag decides
                    // whether polling also asks for online debug data. A failed lookup is
                    // reported, and node handling goes on.
                    var capability = CapabilityDevicesList.Instance.GetDevice(nodePack.DeviceType, nodePack.FirmwareVersion, nodePack.HardwareVersion);
                    if (capability != null)
                    {
                        node.IsHaveDeviceLog = capability.DebugLogVersion != 0xff;
                    }                  
                }
                catch (Exception e)
                {
                    RaiseError(e);
                }

                // Node packs carry no serial id, so the id learned earlier from a SetIdPack or
                // SetId task is copied onto the node.
                if (_netNumberSerial.ContainsKey(node.NetNumber))
                {
                    node.SerialId = _netNumberSerial[node.NetNumber];
                }

                // The node is announced before any settings are fetched. A later settings reply
                // announces it again with the new bytes.
                OnNodeUpdated(node);

                if (pack.LocalReceiver != null)
                {
                    // A settings refresh is considered only for node packs addressed to receiver
                    // 9.
                    if (pack.LocalReceiver == 0x9)
                    {
                        #region Получим основные настройки
                        // A false flag means this check is skipped once, and it is armed again for
                        // the next node pack.
                        if (!_isUpdateMainConfig)
                        {
                            _isUpdateMainConfig = true;
                        }
                        else
                        {
                            // Settings are requested when none are cached or when the CRC16 of the
                            // cached bytes differs from the SettingsCrc the device reports. The
                            // reply reaches the MainSettingsDataPack branch below, which stores
                            // its Dump.
                            if (node.Settings == null || Crc16.Calculate(node.Settings) != nodePack.SettingsCrc)
                            {
                                // The read request is marked IsClearPack, like the other read
                                // requests in this class.
                                var getSettings = _factory.CreatePack(PackType.MainSettingsData) as MainSettingsDataPack;
                                if (getSettings != null)
                                {
                                    getSettings.TransportInfo = new LocalPackTransportInfo(9, nodePack.NetNumber);
                                    getSettings.IsClearPack = true;
                                    string errorString;
                                    // Sent at once on the loop thread. EnqueeueSueries blocks
                                    // until an answer or a timeout of about one second, and passes
                                    // a non-acknowledgement reply back into this method.
                                    EnqueeueSueries(getSettings, out errorString);
                                }
                            }
                        }
                        #endregion

                        #region Получим настройки связи
                        if (!_isUpdateWireConfig)
                        {
                            _isUpdateWireConfig = true;
                        }
                        else
                        {
                            // Same CRC comparison as for the main settings, using the WireSettings
                            // cache and the WireSettingsCrc from the pack.
                            if (node.WireSettings == null || Crc16.Calculate(node.WireSettings) != nodePack.WireSettingsCrc)
                            {
                                var getSettings = _factory.CreatePack(PackType.WireSettingsData) as WireSettingsDataPack;
                                if (getSettings != null)
                                {
                                    getSettings.TransportInfo = new LocalPackTransportInfo(9, nodePack.NetNumber);
                                    getSettings.IsClearPack = true;
                                    string errorString;
                                    EnqueeueSueries(getSettings, out errorString);
                                }
                            }
                        }

                        #endregion
                    }
                }
                var terminalId = new UniqueTerminalId {SerialId = "",NetNumber = node.NetNumber, ProtocolId = ProtocolCode.Privador};

                // Reports the node's stored work mode, or Scanning when none is stored, so
                // consumers learn the mode of each node they see.
                OnChangedWorkMode(terminalId, _workModes.ContainsKey(node.NetNumber)?_workModes[node.NetNumber]:WorkModes.Scanning);
            }
            // Handles NodeExPack exactly as NodePack is handled above. The else-if chain that
            // follows hangs off this test, not off the NodePack test.
            if (pack is NodeExPack)
            {
                var nodePack = pack as NodeExPack;
                if (_mainTerminalInfo == null)
                {
                    _mainTerminalInfo = new ConfigurationTerminalInfo
                    {
                        SerialId = "",
                        Firm = Resources.OwedbyeqL2,
                        IsConnected = true,
                        ProtocolName = GetParentPrivaDorDeviceName(),
                        ProtocolCode = (int)ProtocolCode.Privador,
                        CanChangeMainPreferences = true
                    };
                    OnTerminalListReceived(new[] { _mainTerminalInfo });
                }

                if (_lastNodeNetNumber != 8)
                {
                    _lastNodeNetNumber = nodePack.NetNumber;
                }

                // Получим устройство
                var node = _nodes.FirstOrDefault(x => x.NetNumber == nodePack.NetNumber);
                if (node == null)
                {
                    node = new Node
                    {
                        BootloaderVersion = nodePack.BootloaderVersion,
                        BuildNumber = nodePack.BuildNumber,
                        DeviceType = nodePack.DeviceType,
                        FirmwareVersion = nodePack.FirmwareVersion,
                        HardwareVersion = nodePack.HardwareVersion,
                        NetNumber = nodePack.NetNumber,
                    };
                    _nodes.Add(node);
                }
                else
                {
                    node.BootloaderVersion = nodePack.BootloaderVersion;
                    node.BuildNumber = nodePack.BuildNumber;
                    node.DeviceType = nodePack.DeviceType;
                    node.FirmwareVersion = nodePack.FirmwareVersion;
                    node.HardwareVersion = nodePack.HardwareVersion;
                    node.NetNumber = nodePack.NetNumber;
                }
                try
                {
                    var capability = CapabilityDevicesList.Instance.GetDevice(nodePack.DeviceType, nodePack.FirmwareVersion, nodePack.HardwareVersion);
                    if (capability != null)
                    {
                        node.IsHaveDeviceLog = capability.DebugLogVersion != 0xff;
                    }
                }
                catch (Exception e)
                {
                    RaiseError(e);
                }
                
                if (_netNumberSerial.ContainsKey(node.NetNumber))
                {
                    node.SerialId = _netNumberSerial[node.NetNumber];
                }

                OnNodeUpdated(node);

                if (pack.LocalReceiver != null)
                {
                    if (pack.LocalReceiver == 0x9)
                    {
                        #region Получим основные настройки
                        if (!_isUpdateMainConfig)
                        {
                            _isUpdateMainConfig = true;
                        }
                        else
                        {
                            if (node.Settings == null || Crc16.Calculate(node.Settings) != nodePack.SettingsCrc)
                            {
                                var getSettings = _factory.CreatePack(PackType.MainSettingsData) as MainSettingsDataPack;
                                if (getSettings != null)
                                {
                                    getSettings.TransportInfo = new LocalPackTransportInfo(9, nodePack.NetNumber);
                                    getSettings.IsClearPack = true;
                                    string errorString;
                                    EnqueeueSueries(getSettings, out errorString);
                                }
                            }
                        }
                        #endregion

                        #region Получим настройки связи
                        if (!_isUpdateWireConfig)
                        {
                            _isUpdateWireConfig = true;
                        }
                        else
                        {
                            if (node.WireSettings == null || Crc16.Calculate(node.WireSettings) != nodePack.WireSettingsCrc)
                            {
                                var getSettings = _factory.CreatePack(PackType.WireSettingsData) as WireSettingsDataPack;
                                if (getSettings != null)
                                {
                                    getSettings.TransportInfo = new LocalPackTransportInfo(9, nodePack.NetNumber);
                                    getSettings.IsClearPack = true;
                                    string errorString;
                                    EnqueeueSueries(getSettings, out errorString);
                                }
                            }
                        }

                        #endregion
                    }
                }
                var terminalId = new UniqueTerminalId { SerialId = "", NetNumber = node.NetNumber, ProtocolId = ProtocolCode.Privador };

                OnChangedWorkMode(terminalId, _workModes.ContainsKey(node.NetNumber) ? _workModes[node.NetNumber] : WorkModes.Scanning);
            }
            else if (pack is SetIdPack)
            {
                // Stores the sender's new id, replacing an older one, so later node packs and
                // GetUniqueId use it.
                var setIdPack = pack as SetIdPack;
                if (setIdPack.LocalSender != null)
                {
                    if (!_netNumberSerial.ContainsKey(setIdPack.LocalSender.Value))
                    {
                        _netNumberSerial.Add(setIdPack.LocalSender.Value, setIdPack.NewId.ToString());
                    }
                    else
                    {
                        _netNumberSerial[setIdPack.LocalSender.Value] = setIdPack.NewId.ToString();
                    }
                }

                // Comparing a byte with a nullable sender means a pack without a sender matches no
                // node.
                var node = _nodes.FirstOrDefault(x => x.NetNumber == setIdPack.LocalSender);
                if (node != null)
                {
                    node.SerialId = setIdPack.NewId.ToString();
                    OnNodeUpdated(node);
                }
            }
            else if (pack is MainSettingsDataPack && pack.Type == PackType.MainSettingsData)
            {
                // A main settings reply becomes the node's cached Settings, which the next node
                // pack checks by CRC. Replies from net numbers with no Node are dropped.
                var node = _nodes.FirstOrDefault(x => x.NetNumber == pack.LocalSender);
                if (node != null)
                {
                    node.Settings = (pack as MainSettingsDataPack).Dump;
                    OnNodeUpdated(node);
                }
            }
            else if (pack is WireSettingsDataPack && pack.Type == PackType.WireSettingsData)
            {
                // Same as for main settings, using the wire settings cache.
                var node = _nodes.FirstOrDefault(x => x.NetNumber == pack.LocalSender);
                if (node != null)
                {
                    node.WireSettings = (pack as WireSettingsDataPack).Dump;
                    OnNodeUpdated(node);
                }
            }
            // Continues paged reads. A non-online reply to a DebugDataPack or EventsLog1Pack
            // request makes the next request for the rest of the range. When the range is covered,
            // _lastRequest is cleared.
            if (pack is DebugDataPack || pack is EventsLog1Pack)
            {
                var dataPack = pack as DebugDataPack;
                if (dataPack != null && dataPack.DumpSize>0 && !dataPack.IsOnlineData && _lastRequest != null && _lastRequest is DebugDataPack)
                {
                    // The next address follows the received block. For a request at address 0 for
                    // 1000 bytes, a reply at 0 with 256 bytes gives next address 256 and size 744.
                    // A reply that reaches byte 1000 gives size 0 or less and ends the read.
                    uint nextAddress = dataPack.Address + dataPack.DumpSize;
                    int size = ((DebugDataPack)_lastRequest).DumpSize + (int)((DebugDataPack)_lastRequest).Address
                        - (int)nextAddress;
                    if (size > 0)
                    {
                        var nextData = _factory.CreatePack(PackType.DebugData) as DebugDataPack;
                        if (nextData != null && pack.LocalSender != null)
                        {
                            nextData.Address = nextAddress;
                            nextData.DumpSize = (ushort) size;
                            nextData.Dump = new byte[0];
                            nextData.TransportInfo = new LocalPackTransportInfo(0x09,
                                                                                dataPack.LocalSender.Value);
                            string errorString;
                            EnqueeueSueries(nextData, out errorString);
                        }
                    }
                    else
                    {
                        _lastRequest = null;
                    }
                }

                var log = pack as EventsLog1Pack;
                if (log != null && log.Dump != null && log.Dump.Length > 0 && !log.IsOnlineData && _lastRequest != null && _lastRequest is EventsLog1Pack)
                {
                    // The original request's end time stays the target. If it ends at T and the
                    // reply ends at T minus 600 s, the next request covers T minus 599 s to T. A
                    // reply that reaches T ends the chain.
                    DateTime DateFrom = ((EventsLog1Pack) _lastRequest).DateTo;
                    if(DateFrom > log.DateTo)
                    {
                        var getLogPack = _factory.CreatePack(PackType.EventsLog1) as EventsLog1Pack;
                        if (getLogPack != null && pack.LocalSender != null)
                        {
                            getLogPack.DateFrom = log.DateTo.AddSeconds(1);
                            getLogPack.DateTo =DateFrom;
                            getLogPack.Dump = new byte[0];
                            getLogPack.TransportInfo = new LocalPackTransportInfo(0x09,
                                                                                    pack.LocalSender.Value);
                            string errorString;
                            EnqueeueSueries(getLogPack, out errorString);
                        }

                    }
                    else
                    {
                        _lastRequest = null;
                    }
                }
            }
            // Debug messages are read again and again over the original time range while replies
            // bring messages. _lastRequest becomes the reply, so later requests take their range
            // from it, and an empty or online reply stops the chain.
            if (pack is DebugData1Pack)
            {
                var log = (DebugData1Pack)pack;
                if (!log.IsFirstRequest && !log.IsOnline && log.DebugMessages.Count > 0 && _lastRequest != null && _lastRequest is DebugData1Pack)
                {

                    if (pack.LocalSender != null)
                    {
                        var request1 = (DebugData1Pack)_factory.CreatePack(PackType.DebugData1);
                        request1.IsFirstRequest = false;
                        request1.DateFrom = ((DebugData1Pack)_lastRequest).DateFrom;
                        request1.DateTo = ((DebugData1Pack)_lastRequest).DateTo;
                        request1.TransportInfo = new LocalPackTransportInfo(0x09,
                                                                            pack.LocalSender.Value);
                        _lastRequest = log;
                        string errorString;
                        EnqueeueSueries(request1, out errorString);

                    }
                }
            }

            // Debug info paging works like debug messages and also sends back the reply's
            // OffsetIndex with the next request.
            if (pack is DebugInfoPack)
            {
                var log = (DebugInfoPack)pack;
                if (!log.IsFirstRequest && !log.IsOnline && _lastRequest != null && _lastRequest is DebugInfoPack)
                {
                    if (pack.LocalSender != null)
                    {
                        var request1 = (DebugInfoPack)_factory.CreatePack(PackType.DebugInfo);
                        request1.IsFirstRequest = false;
                        request1.DateFrom = ((DebugInfoPack)_lastRequest).DateFrom;
                        request1.DateTo = ((DebugInfoPack)_lastRequest).DateTo;
                        request1.OffsetIndex = log.OffsetIndex;
                        request1.TransportInfo = new LocalPackTransportInfo(0x09,
                                                                            pack.LocalSender.Value);
                        _lastRequest = log;
                        string errorString;
                        EnqueeueSueries(request1, out errorString);
                    }
                }
            }
            else if (pack is SetWorkModePack)
            {
                var setWorkMode = pack as SetWorkModePack;
                if (setWorkMode.LocalSender != null)
                {
                    SetWorkMode(GetUniqueId(setWorkMode.LocalSender.Value), setWorkMode.WorkMode);
                }
            }
            // Updated for every handled pack that has a receiver. WritePack and the task gate use
            // it to judge whether the bus is free.
            if (pack.LocalReceiver != null)
            {
                _lastReceiver = pack.LocalReceiver.Value;
            }
        }

        /// <summary>
        /// Метод, выбирающий пакеты из буфера
        /// </summary>
        private void FindReceivedPacks()
        {
            lock (_receiveBuffer)
            {
                var remainder = new List<byte>();
                while (_receiveBuffer.Count != 0)
                {
                    bool findStart = false;
                    while (_receiveBuffer.Count != 0)
                    {
                        var item = _receiveBuffer.Dequeue();
                        if (item == 0xfd)
                        {
                            remainder.Add(item);
                            findStart = true;
                            break;
                        }
                    }
                    if (findStart)
                    {
                        var packData = new List<byte>();
                        while (_receiveBuffer.Count != 0)
                        {
                            var item = _receiveBuffer.Dequeue();
                            if (item == 0xfe)
                            {
                                try
                                {
                                    // Parse errors are caught below and logged with a hex dump of
                                    // the frame, and framing goes on with the next bytes.
                                    var pack = PackTransport.ReadLocalPack(packData.ToArray(), _factory);
                                    if (pack != null)
                                    {
                                        if (pack.LocalSender!=null)
                                        {
                                            // A sender heard for the first time, or one stored as
                                            // Default, is marked PreloadResetWaving. That makes
                                            // the sending loop wait for bus gaps before running
                                            // tasks.
                                            if (!_workModes.ContainsKey(pack.LocalSender.Value) ||
                                                _workModes[pack.LocalSender.Value] == WorkModes.Default)
                                            {
                                                SetWorkMode(GetUniqueId(pack.LocalSender.Value), WorkModes.PreloadResetWaving);
                                            }
                                            // Applies the stored mode again, which raises another
                                            // WorkModeChanged event. The mode the pack reports is
                                            // stored later, when HandleReceiverPack sees it among
                                            // the answers.
                                            if (pack is SetWorkModePack)
                                            {
                                                SetWorkMode(GetUniqueId(pack.LocalSender.Value), _workModes[pack.LocalSender.Value]);
                                            }
                                        }

                                        // The first parsed pack that is not a StubPack announces
                                        // the main terminal. ClearTerminals turns this path off
                                        // until the object is recreated.
                                        if (_getTerminalList && pack.Type!=PackType.StubPack)
                                        {
                                            _getTerminalList = false;
                                            if (_mainTerminalInfo == null)
                                            {
                                                _mainTerminalInfo = new ConfigurationTerminalInfo
                                                                        {
                                                                            SerialId =  "" ,
                                                                            Firm = Resources.OwedbyeqL2,
                                                                            IsConnected = true,
                                                                            ProtocolName = GetParentPrivaDorDeviceName(),
                                                                            ProtocolCode = (int)ProtocolCode.Privador,
                                                                            CanChangeMainPreferences = true
                                                                        };
                                                
                                                OnTerminalListReceived(new[] { _mainTerminalInfo });
                                            }
                                        }
                                        if (pack.LocalSender != null && pack.LocalReceiver != null)
                                        {
                                            // Only packs with both addresses present, and with the
                                            // sender or the receiver at 9 or above, become
                                            // answers. Traffic from device 1 to device 2 is only
                                            // reported as raw data below.
                                            if (pack.LocalSender.Value >= 0x09
                                                || pack.LocalReceiver.Value >= 0x09)
                                            {
                                                lock (_answersLocker)
                                                {
                                                    _answers.Enqueue(pack);
                                                }
                                            }
                                        }
                                        if (pack.LocalSender != null)
                                        {
                                            // Every parsed pack with a sender is also reported as
                                            // a DataPackReceived event with the frame bytes,
                                            // markers removed.
                                            CreateEventPackReceived(pack.LocalSender.Value, packData.ToArray());
                                        }
                                    }
                                    else
                                    {
                                        // A frame the parser returns as null is logged with its
                                        // bytes and a marker text.
                                        OnProtocoMessageReceived(Resources.wUR9oAaY00 + " " + packData.ToArray().ToPrintableHexString()+"Pack is null", LogTypes.Full);
                                    }
                                }
                                catch (Exception exception)
                                {
                                    // If building the log message fails, that second exception
                                    // goes to OnError, so framing is not interrupted.
                                    try
                                    {
                                        OnProtocoMessageReceived(Resources.wUR9oAaY00 + " (" + packData.ToArray().ToPrintableHexString() + "): " + exception.Message, LogTypes.Error);
                                    }
                                    catch (Exception exception1)
                                    {
                                        RaiseError(exception1); 
                                    }
                                }
                                // After a complete frame the remainder is reset, so bytes already
                                // used are not put back.
                                remainder = new List<byte>();
                                break;
                            }
                            // A 0xFD inside a frame drops what was collected and starts a new
                            // frame from this byte.
                            if (item == 0xfd)
                            {
                                packData = new List<byte>();
                                remainder = new List<byte> { item };
                            }
                            else
                            {
                                packData.Add(item);
                                remainder.Add(item);
                            }
                        }
                    }
                }
                // Whatever is left, at most one unfinished frame, is put back at the end of the
                // buffer, where the next chunk is appended after it.
                foreach (byte b in remainder)
                {
                    _receiveBuffer.Enqueue(b);
                }
            }
        }

        /// <summary>
        /// Отправляет пакет
        /// </summary>
        /// <param name="pack">Запрос</param>
        private void WritePack(BasePack pack)
        {
            if (pack.TransportInfo == null)
            {
                OnProtocoMessageReceived(Resources.RSW9AQRYl9 + " (" + Resources.NPq9V98ACW + pack, LogTypes.FullError);
                return;
            }

            // Закодируем сообщение
            var rawData = pack.ToByteArray();

            // The outgoing bytes are also reported as DataPackReceived for the receiver, without
            // their first and last byte. Arrays of 2 bytes or fewer are not reported.
            if (pack.LocalReceiver != null)
            {
                if (rawData.Length > 2)
                {
                    CreateEventPackReceived(pack.LocalReceiver.Value, rawData.Skip(1).Take(rawData.Length - 2).ToArray());
                }
            }

            // Unless the receiver is known to be in PackTransportMode or Scanning, the write waits
            // for a gap. It goes ahead when a pack for receiver 9 or above arrived less than 100
            // ms ago, or when the line has been silent for over 1 s, and it never waits much past
            // 1 s.
            if (!(pack.LocalReceiver != null && ((_workModes.ContainsKey(pack.LocalReceiver.Value)
                    && (_workModes[pack.LocalReceiver.Value] == WorkModes.PackTransportMode 
                        || _workModes[pack.LocalReceiver.Value]== WorkModes.Scanning)))))
            {
                var start = DateTime.UtcNow;
                while (true)
                {
                    var now = DateTime.UtcNow;

                    if (((now - _timeOfLastDataReceive).TotalMilliseconds < 100 
                        && _lastReceiver>=0x9 )
                            || (now - _timeOfLastDataReceive).TotalMilliseconds > 1000)
                    {
                        break;
                    }
                    Thread.Sleep(20);
                    // The limit is measured from the time taken before the 20 ms sleep, so the
                    // longest wait is about 1 s plus one sleep.
                    if ((now - start).TotalMilliseconds >= 1000)
                    {
                        break;
                    }
                }
            }
            // Stale answers are dropped before writing, so the count check below and the answer
            // EnqueeueSueries takes can only be packs that arrived after this point.
            lock (_answersLocker)
            {
                while (_answers.Count != 0)
                {
                    _answers.Dequeue();
                }
            }
            try
            {
                // An IOException on write closes the port, waits a second and opens it again; the
                // pack is not sent again here, and the retry loops of the callers send it again.
                _serialPort.Write(rawData, 0, rawData.Length);
            }
            catch (IOException) // уже закрыт
            {
                _serialPort.Dispose();
                Thread.Sleep(1000); // пусть закроется USB порт
                _serialPort.Open();
            }

            // Ждем ответного пакета
            int start1 = _answers.Count;
            // Polls every 10 ms, up to 100 times (about 1 s), until the answer count changes. It
            // returns in both cases, and the caller checks whether an answer is there.
            int tryCount = 100;
            do
            {
                Thread.Sleep(10);
                tryCount--;
            } while (start1 == _answers.Count && tryCount >0);
        }


        /// <summary>
        /// Отправляет пакет и проверяет ответ на него
        /// </summary>
        private bool EnqueeueSueries(BasePack pack, out string errorString)
        {
            WritePack(pack);
            errorString = "";
            // Данный пакет не требует ответа
            if (pack.Type == PackType.ResetPack)
                return true;
            BasePack answer = null;
            // At most one answer is taken, so extra replies stay queued for the sending loop.
            lock (_answersLocker)
            {
                if (_answers.Count != 0)
                {
                    answer = _answers.Dequeue();
                }
            }
            // No answer within the wait of WritePack is logged and counted as a failure, which
            // makes callers retry.
            if (answer == null)
            {
                OnProtocoMessageReceived(Resources.PrQ9OwNBaO, LogTypes.Full);
                return false;
            }
            // обработка основных запросов.
            if (answer is AnswerPack && pack.TransportInfo!=null && (answer as AnswerPack).FrameId == pack.CalculateCrc())
            {
                if ((answer as AnswerPack).ErrCode == AnswerErrorCodes.Ok)
                {
                    return true;
                }
                // A SetupDenied answer waits 5 s and then falls through. The type rules below then
                // usually fail it, and the caller's next try comes only after this pause.
                if ((answer as AnswerPack).ErrCode == AnswerErrorCodes.SetupDenied)
                {
                    Thread.Sleep(5000);
                    errorString = "";
                }
                // A checksum error on these types sets errorString. UpdateWorkState reads that as
                // an error in the data and stops retrying.
                if ((answer as AnswerPack).ErrCode == AnswerErrorCodes.BadChecksum || (answer as AnswerPack).ErrCode == AnswerErrorCodes.BadBlockCrc)
                {
                    if (pack.Type == PackType.SetId || pack.Type == PackType.SetPassword || pack.Type == PackType.MainSettingsData)
                    {
                        errorString = Resources.db39p5er9j;
                    }
                }
            }

            // Проверяем ответ
            switch (pack.Type)
            {
                case PackType.AccsessCode:
                case PackType.MainSettingsData:
                case PackType.WireSettingsData:
                case PackType.SetId:
                case PackType.GetNetInfo:
                case PackType.SetWorkModel:
                    // Write requests of these types need either an OK acknowledgement or, for a
                    // work mode change, a SetWorkModePack reply with the expected mode. Read
                    // requests marked IsClearPack fall through to the general checks.
                    if (!pack.IsClearPack)
                    {
                        if (answer is SetWorkModePack && pack is SetWorkModePack)
                        {
                            // The device may report either firmware update mode in reply to a
                            // request for either of them, and either is accepted.
                            switch ((pack as SetWorkModePack).WorkMode)
                            {
                                case WorkModes.StartFirmwareUpdate:
                                case WorkModes.StopFirmwareUpdate:
                                    return (answer as SetWorkModePack).WorkMode == WorkModes.StartFirmwareUpdate || (answer as SetWorkModePack).WorkMode == WorkModes.StopFirmwareUpdate;
                                default:
                                    return (answer as SetWorkModePack).WorkMode == (pack as SetWorkModePack).WorkMode;
                            }
                        }
                        else
                        {
                            return answer is AnswerPack && pack.TransportInfo!=null && (answer as AnswerPack).FrameId == pack.CalculateCrc() && (answer as AnswerPack).ErrCode == AnswerErrorCodes.Ok;
                        }
                    }
                    break;
                case PackType.Reset2:
                case PackType.SetPassword:
                case PackType.FirmwareData:
                    return answer is AnswerPack && (pack.TransportInfo!=null && (answer as AnswerPack).FrameId == pack.CalculateCrc() && (answer as AnswerPack).ErrCode == AnswerErrorCodes.Ok && (answer as AnswerPack).ErrCode == AnswerErrorCodes.BadChecksum);
                case PackType.GetFirmWareFile:
                case PackType.TransferFile:
                    {
                        // File requests flagged IsRequest succeed on any FileTransferPack reply;
                        // other file packs fall through to the general checks.
                        var transfer = (FileTransferPack)pack;
                        if (transfer.IsRequest)
                        {
                            if (answer is FileTransferPack)
                            {
                                return true;
                            }
                        }
                    }
                    break;

                case PackType.ResetPack:
                    return true;
                default:
                    // A non-clear data pack with LocalSender 9 is decided only by an OK
                    // acknowledgement that matches its CRC.
                    if (pack.LocalSender == 0x9 && pack.LocalSender != null&&pack is DataPack && !pack.IsClearPack)
                    {
                        return answer is AnswerPack && pack.TransportInfo!=null && (answer as AnswerPack).FrameId == pack.CalculateCrc() && (answer as AnswerPack).ErrCode == AnswerErrorCodes.Ok;
                    }
                    break;
            }

            // The general checks need the answer to carry TransportInfo whose Crc matches the
            // answer's own CRC; otherwise the answer is logged and rejected.
            if (answer.TransportInfo == null)
            {
                OnProtocoMessageReceived(Resources.RSW9AQRYl9, LogTypes.FullError);
                return false;
            }
            if (answer.TransportInfo.Crc != answer.CalculateCrc())
            {
                OnProtocoMessageReceived(Resources.h6c9hnM1ma + answer.ToByteArray().ToPrintableHexString(), LogTypes.FullError);
                return false;
            }

            // A DataPack whose NetNumber is 9 also succeeds only through a matching OK
            // acknowledgement.
            if (pack is DataPack && ((DataPack)pack).NetNumber == 9)
            {
                if (!(answer is AnswerPack))
                {
                    return false;
                }
                return pack.TransportInfo != null && (answer as AnswerPack).FrameId == pack.CalculateCrc() && (answer as AnswerPack).ErrCode == AnswerErrorCodes.Ok;
            }

            // Any other reply is handled at once; a settings dump updates the node and a paged
            // read sends its next part. Success then means the reply has the same pack type as the
            // request.
            HandleReceiverPack(answer);

            return pack.Type == answer.Type;
        }

        /// <summary>
        /// Обработка заданий на конфигурацию
        /// </summary>
        private void CheckAndSendTasks()
        {
            var dateStart = DateTime.Now;
            _configurationTasks.FillValues();
            // Flashing tasks other than GetTerminalList are aborted when more than two minutes
            // have passed since they started or since they were created. A task created 3 minutes
            // ago is aborted even if it started 30 s ago.
            var getTasksList = _configurationTasks.Tasks.Where(x => x.Value.State.ConfigurationState == ConfigurationState.Flashing)
                .Where(x => x.Key.ConfigurationTasksType != ConfigurationTasksType.GetTerminalList).Select(x => x.Key).ToList();
            foreach (var info in getTasksList.Where(task => (_taskCreate.ContainsKey(task) && (dateStart - _taskCreate[task]).TotalMinutes > 2)
                                                            || (dateStart - task.CreateDate).TotalMinutes > 2))
            {
                // For a timed-out SetWorkMode task, its first data byte is stored as the device's
                // mode before the abort, and the kept signature is cleared if it is this task.
                if (info.ConfigurationTasksType == ConfigurationTasksType.SetWorkMode)
                {
                    SetWorkMode(info.UniqueID, (WorkModes)_configurationTasks[info].Data[0]);
                    if (_keepWorkMode != null && _keepWorkMode.Value.Equals(info))
                    {
                        _keepWorkMode = null;
                    }
                }
                OnTerminalAddComment(Resources.xem6pmWCps, info);
                TerminalSetConfigAborted(info);
                
            }

            _configurationTasks.FillValues();
            var workedTasksList = _configurationTasks.Tasks
                .Where(x => x.Value.State.ConfigurationState == ConfigurationState.Waiting)
                .Select(x => x.Key).ToList();

            // Once no Waiting task is left while the device-list task is still Flashing, the scan
            // is over. The device at that task's net number is asked to go to PreloadResetWaving,
            // and the list task is finished and released.
            if(workedTasksList.Count==0 && _getDevicesListTask!=null)
            {
                if (_getDevicesListTask.Task.State.ConfigurationState==ConfigurationState.Flashing)
                {
                    UpdateWorkMode(WorkModes.PreloadResetWaving, _getDevicesListTask.TaskSignature.UniqueID.NetNumber);
                    TerminalSetConfigFinished(_getDevicesListTask.TaskSignature);
                    _getDevicesListTask = null;;
                }
            }

            foreach (var task in workedTasksList)
            {
                // A Waiting task created more than 10 seconds ago gets a comment, is marked
                // Aborted and is reported as removed.
                if ((dateStart - task.CreateDate).TotalSeconds > 10)
                {
                    OnTerminalAddComment(Resources.xem6pmWCps, task);
                    TerminalSetConfigAborted(task);
                }

                // neededWorkMode is the mode to restore after the task. The stored mode is used,
                // Default becomes PreloadResetWaving, and PackTransportMode becomes Default, which
                // later restore calls ignore. A device in Scanning is therefore returned to
                // Scanning.
                WorkModes neededWorkMode = WorkModes.PreloadResetWaving;
                if (_workModes.ContainsKey(task.UniqueID.NetNumber))
                {
                    neededWorkMode = _workModes[task.UniqueID.NetNumber];
                }
                switch (neededWorkMode)
                {
                    case WorkModes.Default:
                        neededWorkMode = WorkModes.PreloadResetWaving;
                        break;
                    case WorkModes.PackTransportMode:
                        neededWorkMode = WorkModes.Default;
                        break;
                }

                // Действия, которые выполняются вне зависимости от режима работы
                var neededNextState = WorkModes.Default;
                bool here = false;
                switch (task.ConfigurationTasksType)
                {
                    // Resets and raw commands run whatever mode the device is in.
                    case ConfigurationTasksType.Reset:
                    case ConfigurationTasksType.SendCommand:
                        here = true;
                        break;
                    case ConfigurationTasksType.GetEventsLog:
                    case ConfigurationTasksType.GetDebugData:
                    case ConfigurationTasksType.GetNodeInfo:
                    case ConfigurationTasksType.GetDebugMessages:
                    case ConfigurationTasksType.GetDebugInfo:
                        // Scan progress is (9 - n) / 9. GetValidTerminals queues numbers 8 down to
                        // 0, so device 8 gives 1/9 and device 0 gives 1.0.
                        if (task.ConfigurationTasksType == ConfigurationTasksType.GetNodeInfo)
                        {
                            if (_getDevicesListTask!=null)
                            {
                                ConfigurationTaskState state1 = _getDevicesListTask.Task.State;
                                state1.ProcessState = ((9 - task.UniqueID.NetNumber)/9.0);
                                TerminalSetTaskState(_getDevicesListTask.TaskSignature, state1);
                            }
                        }
                        // Read tasks run at once for devices other than 8. Device 8 must already
                        // be in Scanning or PackTransportMode, otherwise it is first switched to
                        // Scanning.
                        if (task.UniqueID.NetNumber != 8)
                        {
                            here = true;
                        }
                        else
                        {
                            if (_workModes.ContainsKey(task.UniqueID.NetNumber) && (_workModes[task.UniqueID.NetNumber] == WorkModes.Scanning || _workModes[task.UniqueID.NetNumber] == WorkModes.PackTransportMode))
                            {
                                here = true;
                            }
                            else
                            {
                                neededNextState = WorkModes.Scanning;
                            }
                        }
                        break;
                    case ConfigurationTasksType.UpdateFirmWare:
                    case ConfigurationTasksType.UpdateWireConfig:
                    case ConfigurationTasksType.UpdateMainConfig:
                    case ConfigurationTasksType.SetPassword:
                    case ConfigurationTasksType.SetId:
                    case ConfigurationTasksType.TransferFile:
                        // Write tasks run only for net numbers that have a Node. A task for an
                        // unknown number stays Waiting and is aborted by the 10 second rule.
                        if (_nodes.FirstOrDefault(x => x.NetNumber == task.UniqueID.NetNumber) != null)
                        {
                            // Unless the node is already in PackTransportMode, it is switched
                            // there first. A SetId task with empty data is a plain id read and
                            // skips the switch.
                            if (!_workModes.ContainsKey(task.UniqueID.NetNumber) || _workModes[task.UniqueID.NetNumber] != WorkModes.PackTransportMode)
                            {
                                if (task.ConfigurationTasksType != ConfigurationTasksType.SetId || _configurationTasks[task].Data.Length != 0)
                                {
                                    neededNextState = WorkModes.PackTransportMode;
                                    break;
                                }
                            }
                            here = true;
                        }    
                        break;
                    case ConfigurationTasksType.SetWorkMode:
                        // A SetWorkMode task with one data byte sets that mode, with up to 3
                        // tries. Any other data length sends a clear query, with up to 30 tries.
                        // Either way the pass ends after this task, and the rest wait for the next
                        // loop pass.
                        try
                        {
                            var data = _configurationTasks[task].Data;
                            if (data == null || data.Length != 1)
                            {
                                var state = _configurationTasks[task].State;
                                TerminalStartTask(task);
                                state.ProcessState = 0;
                                // TryCount also rises with each send inside the retry loop, so
                                // once a run of sends has used up the count the gate below no
                                // longer opens for this task.
                                state.TryCount++;
                                if (state.TryCount < 4)
                                {
                                    _keepWorkMode = task;
                                    var mode = _factory.CreatePack(PackType.SetWorkModel) as SetWorkModePack;
                                    if (mode == null)
                                    {
                                        break;
                                    }
                                    // The query is sent as a clear pack with no WorkMode set. The
                                    // device's reply reaches HandleReceiverPack and is stored
                                    // there.
                                    mode.IsClearPack = true;
                                    mode.TransportInfo = new LocalPackTransportInfo(0x09, task.UniqueID.NetNumber);
                                    int i = 0;
                                    bool res;
                                    do
                                    {
                                        string errorString;
                                        res = EnqueeueSueries(mode, out errorString);
                                        i++;
                                        state.TryCount++;
                                    } while (res == false && i < 30);
                                    if (res)
                                    {
                                        TerminalSetConfigFinished(task);
                                    }
                                    else
                                    {
                                        OnTerminalAddComment(Resources.jGY9luFGDG, task);
                                        TerminalSetConfigAborted(task);
                                    }
                                    // Returning here ends the whole pass, not only this task.
                                    return;
                                }
                            }
                            else
                            {
                                var state = _configurationTasks[task].State;
                                TerminalStartTask(task);
                                state.ProcessState = 0;
                                state.TryCount++;
                                if (state.TryCount < 4)
                                {
                                    _keepWorkMode = task;
                                    var mode = _factory.CreatePack(PackType.SetWorkModel) as SetWorkModePack;
                                    if (mode == null)
                                    {
                                        break;
                                    }
                                    mode.WorkMode = (WorkModes)data[0];
                                    mode.TransportInfo = new LocalPackTransportInfo(0x09, task.UniqueID.NetNumber);
                                    mode.IsClearPack = false;
                                    int i = 0;
                                    bool res;
                                    do
                                    {
                                        string errorString;
                                        res = EnqueeueSueries(mode, out errorString);
                                        i++;
                                        state.TryCount++;
                                    } while (res == false && i < 3);
                                    if (res)
                                    {
                                        // A mode the device accepted is stored and announced
                                        // locally before the task is finished.
                                        SetWorkMode(task.UniqueID, mode.WorkMode);
                                        TerminalSetConfigFinished(task);
                                    }
                                    else
                                    {
                                        OnTerminalAddComment(Resources.jGY9luFGDG, task);
                                        TerminalSetConfigAborted(task);
                                    }
                                    return;
                                }
                            }
                            // When the try count is used up, the task is left as it is and the
                            // pass moves on to the next task.
                            continue;
                        }
                        catch (Exception ex)
                        {
                            RaiseError(ex);
                            OnTerminalAddComment(Resources.IT49ElUYaR, task);
                            TerminalSetConfigAborted(task);
                            return;
                        }
                    default:
                        // Task types not listed are left untouched in this pass.
                        continue;
                }
                // The mode switch gets up to 3 tries, and here takes the result of the last one.
                // The new mode is stored locally even when all tries failed.
                if (neededNextState != WorkModes.Default)
                {
                    var nowMode = _factory.CreatePack(PackType.SetWorkModel) as SetWorkModePack;
                    if (nowMode == null)
                    {
                        // If the factory gives no SetWorkModePack, this break leaves the foreach,
                        // so the remaining tasks wait for the next pass.
                        break;
                    }
                    nowMode.WorkMode = neededNextState;
                    nowMode.TransportInfo = new LocalPackTransportInfo(0x09, task.UniqueID.NetNumber);
                    
                    int i=0;
                    do
                    {
                        string errorString;
                        here = EnqueeueSueries(nowMode, out errorString);
                        i++;
                    } while (!here && i < 3);
                    SetWorkMode(task.UniqueID, nowMode.WorkMode);
                }
                // The task runs only when its mode rule or the mode switch allowed it; otherwise
                // it stays Waiting for a later pass.
                if (here)
                {
                    UpdateWorkState(task, neededWorkMode);
                }
            }
        }

        /// <summary>
        /// Изменяет карту режимов устройств
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="mode"></param>
        private void SetWorkMode(UniqueTerminalId terminalId, WorkModes mode)
        {
            if (!_workModes.ContainsKey(terminalId.NetNumber))
            {
                _workModes.Add(terminalId.NetNumber, mode);
            }
            else
            {
                _workModes[terminalId.NetNumber] = mode;
            }
            OnChangedWorkMode(terminalId, mode);
            if (mode == WorkModes.StartFirmwareUpdate)
            {
                if (_lastGetDebugData.ContainsKey(terminalId.NetNumber))
                {
                    _lastGetDebugData[terminalId.NetNumber] = DateTime.Now;
                }
                else
                {
                    _lastGetDebugData.Add(terminalId.NetNumber, DateTime.Now);
                }
            }
        }

        /// <summary>
        /// Обработка не длящихся постоянно заданий на конфигурацию
        /// </summary>
        private void UpdateWorkState(ConfigurationTasksSignature configTaskInfo, WorkModes neededWorkMode)
        {
            // Each block gets up to 3 sends; GetNodeInfo lowers this to 1 below.
            int tryCount = 3;
            var data = _configurationTasks[configTaskInfo].Data;
            // With null data the task is left untouched and is never started here.
            if (data == null)
            {
                return;
            }
            var iscontinue = true;
            var transportInfo = new LocalPackTransportInfo(0x9, configTaskInfo.UniqueID.NetNumber);
            BasePack query = null;
            var state = _configurationTasks[configTaskInfo].State;
            try
            {
                // Отметим данное изменение
                TerminalStartTask(configTaskInfo);
                state.TryCount++;
                TerminalSetTaskState(configTaskInfo, state);
                // Blocks are 512 bytes by default and 1024 for settings. Firmware and file tasks
                // take the block size from their first two data bytes, read with BitConverter.
                ushort blockSize = 512;
                byte firmwareType = 0;
                bool isFullUpdate = false;
                switch (configTaskInfo.ConfigurationTasksType)
                {
                    case ConfigurationTasksType.UpdateMainConfig:
                        blockSize = 1024;
                        break;
                    case ConfigurationTasksType.UpdateWireConfig:
                        blockSize = 1024;
                        break;
                    case ConfigurationTasksType.UpdateFirmWare:
                        // Firmware task data is the 2-byte block size followed by the image. Block
                        // offsets are counted into the image only.
                        blockSize = BitConverter.ToUInt16(data.Take(2).ToArray(), 0);
                        data = data.Skip(2).ToArray();
                        break;
                    case ConfigurationTasksType.TransferFile:
                        // File task data is the block size (2 bytes), the file type (1 byte), an
                        // optional flag byte (1 means full) and then the file. Exactly 3 bytes
                        // means a full request with no file content.
                        blockSize = BitConverter.ToUInt16(data.Take(2).ToArray(), 0);
                        firmwareType = data[2];
                        if (data.Length == 3)
                        {
                            isFullUpdate = true;
                            data = data.Skip(3).ToArray();
                        }
                        else
                        {
                            isFullUpdate = data[3] == 0x1;
                            data = data.Skip(4).ToArray();
                        }
                        
                        break;
                }

                int currentSize = blockSize;
                // Number of blocks, rounded up. 2500 bytes with 1024-byte blocks gives 2 + 1 = 3;
                // empty data gives 0.
                int blockCount = data.Length/currentSize + ((double)data.Length%(double) currentSize == 0 ? 0 : 1);

                // Последний номер обработанного фрейма 
                int blockNum = state.LastFrameNumber*currentSize;
                
                while (iscontinue)
                {
                    // The block that reaches or passes the end is shortened and ends the loop. For
                    // 2500 bytes the offsets are 0, 1024 and 2048, and the last block holds 452
                    // bytes. Data shorter than one block, even empty data, is sent as a single
                    // block.
                    if (blockNum + currentSize >= data.Length)
                    {
                        currentSize = data.Length - blockNum;
                        iscontinue = false;
                    }
                    var length = (ushort) currentSize;

                    var block = new byte[length];
                    for (int j = 0; j < length; j++)
                    {
                        block[j] = data[blockNum + j];
                    }
                    switch (configTaskInfo.ConfigurationTasksType)
                    {
                        // Firmware blocks carry their byte offset into the image as Address.
                        case ConfigurationTasksType.UpdateFirmWare:
                            query = _factory.CreatePack(PackType.FirmwareData);
                            if (query is FwBlockPack)
                            {
                                (query as FwBlockPack).Address = (uint)blockNum;
                                (query as FwBlockPack).Dump = block;
                                query.IsClearPack = false;
                            }
                            break;
                        case ConfigurationTasksType.UpdateWireConfig:
                            query = _factory.CreatePack(PackType.WireSettingsData);
                            if (query is WireSettingsDataPack)
                            {
                                (query as WireSettingsDataPack).Dump = block;
                                query.IsClearPack = false;
                            }
                            break;
                        case ConfigurationTasksType.UpdateMainConfig:
                            // Each main config block is split: its first 16 bytes go to
                            // PasswordHash and the rest to Dump. A block shorter than 16 bytes
                            // aborts the task.
                            if (block.Length < 16)
                            {
                                OnTerminalAddComment(Resources.OiwLm4HWer, configTaskInfo);
                                TerminalSetConfigAborted(configTaskInfo);
                                return;
                            }
                            query = _factory.CreatePack(PackType.MainSettingsData);
                            if (query is MainSettingsDataPack)
                            {
                                (query as MainSettingsDataPack).PasswordHash = block.Take(16).ToArray();
                                (query as MainSettingsDataPack).Dump = block.Skip(16).ToArray();
                                query.IsClearPack = false;
                            }
                            break;
                        // SetPassword data holds the old hash (16 bytes) and the new password (16
                        // bytes), as SetPassword builds it. A field is filled only when the block
                        // is long enough for it.
                        case ConfigurationTasksType.SetPassword:
                            query = _factory.CreatePack(PackType.SetPassword);
                            if (query is SetPasswordPack)
                            {
                                using (var reader = new BytesReader(block))
                                {
                                    if (block.Length >= 16)
                                    {
                                        (query as SetPasswordPack).PasswordHash = reader.ReadBytes(16);
                                    }
                                    if (block.Length >= 32)
                                    {
                                        (query as SetPasswordPack).NewPassword = reader.ReadBytes(16);
                                    }
                                }
                                query.IsClearPack = false;
                            }
                            break;
                        // SetId data holds the hash (16 bytes) and the new id (4 bytes), as SetID
                        // builds it. Empty data, as in the tasks GetValidTerminals queues, sends a
                        // clear id request whose SetIdPack reply HandleReceiverPack stores.
                        case ConfigurationTasksType.SetId:
                            query = _factory.CreatePack(PackType.SetId);
                            if (query is SetIdPack)
                            {
                                if (data.Length != 0)
                                {
                                    using (var reader = new BytesReader(block))
                                    {
                                        if (block.Length >= 16)
                                        {
                                            (query as SetIdPack).PasswordHash = reader.ReadBytes(16);
                                        }
                                        if (block.Length >= 20)
                                        {
                                            (query as SetIdPack).NewId = BitConverter.ToUInt32(reader.ReadBytes(4), 0);
                                        }
                                    }
                                    query.IsClearPack = false;
                                }
                                else
                                {
                                    query.IsClearPack = true;
                                }
                            }
                            break;

                        case ConfigurationTasksType.GetDebugData:

                            // Debug data needs a start and an end address of 4 bytes each.
                            // DumpSize is end minus start, cast to ushort; start 0x100 and end
                            // 0x500 give 1024 bytes. The request is kept in _lastRequest for
                            // paging.
                            if (block.Length < 8)
                            {
                                OnTerminalAddComment(Resources.OiwLm4HWer, configTaskInfo);
                                TerminalSetConfigAborted(configTaskInfo);
                                return;
                            }
                            query = _factory.CreatePack(PackType.DebugData);
                            if (query is DebugDataPack)
                            {
                                (query as DebugDataPack).Address = BitConverter.ToUInt32(block, 0);
                                (query as DebugDataPack).DumpSize = (ushort)(BitConverter.ToUInt32(block, 4) -
                                                (query as DebugDataPack).Address);
                                (query as DebugDataPack).Dump = new byte[0];
                                query.IsClearPack = false;
                                _lastRequest = query as DebugDataPack;
                            }
                            break;
                        // Event log data holds two Unix timestamps of 4 bytes each, the start and
                        // the end of the range. Replies are paged through _lastRequest.
                        case ConfigurationTasksType.GetEventsLog:
                            if (block.Length < 8)
                            {
                                OnTerminalAddComment(Resources.OiwLm4HWer, configTaskInfo);
                                TerminalSetConfigAborted(configTaskInfo);
                                return;
                            }
                            query = _factory.CreatePack(PackType.EventsLog1);
                            if (query is EventsLog1Pack)
                            {
                                (query as EventsLog1Pack).DateFrom = UnixTimeConverter.ConvertFromUnixTimestamp(
                                            BitConverter.ToInt32(block, 0));
                                (query as EventsLog1Pack).DateTo = UnixTimeConverter.ConvertFromUnixTimestamp(
                                            BitConverter.ToInt32(block, 4));
                                (query as EventsLog1Pack).Dump = new byte[0];
                                _lastRequest = query as EventsLog1Pack;
                            }
                            break;
                        case ConfigurationTasksType.GetDebugMessages:
                            if (block.Length < 8)
                            {
                                OnTerminalAddComment(Resources.OiwLm4HWer, configTaskInfo);
                                TerminalSetConfigAborted(configTaskInfo);
                                return;
                            }
                            query = _factory.CreatePack(PackType.DebugData1);
                            if (query is DebugData1Pack)
                            {
                                var debug1 = (DebugData1Pack)query;
                                // The first debug message request is flagged IsFirstRequest;
                                // HandleReceiverPack sends the follow-up requests with the flag
                                // cleared.
                                debug1.IsFirstRequest = true;
                                debug1.DateFrom = UnixTimeConverter.ConvertFromUnixTimestamp(BitConverter.ToInt32(block, 0));
                                debug1.DateTo = UnixTimeConverter.ConvertFromUnixTimestamp(BitConverter.ToInt32(block, 4));
                                _lastRequest = query as DebugData1Pack;
                            }
                            break;
                        case ConfigurationTasksType.GetDebugInfo:
                            // Debug info data needs 12 bytes, two timestamps plus an offset index
                            // as GetDebugInfo builds it. The request still always starts at offset
                            // 0.
                            if (block.Length < 12)
                            {
                                OnTerminalAddComment(Resources.OiwLm4HWer, configTaskInfo);
                                TerminalSetConfigAborted(configTaskInfo);
                                return;
                            }
                            query = _factory.CreatePack(PackType.DebugInfo);
                            if (query is DebugInfoPack)
                            {
                                var debug1 = (DebugInfoPack)query;
                                debug1.IsFirstRequest = true;
                                debug1.DateFrom = UnixTimeConverter.ConvertFromUnixTimestamp(BitConverter.ToInt32(block, 0));
                                debug1.DateTo = UnixTimeConverter.ConvertFromUnixTimestamp(BitConverter.ToInt32(block, 4));
                                debug1.OffsetIndex = 0;
                                _lastRequest = query as DebugInfoPack;
                            }
                            break;

                        case ConfigurationTasksType.Reset:
                            // This pack is replaced below, where reset tasks are sent once without
                            // retries.
                            query = _factory.CreatePack(PackType.ResetPack);
                            break;
                        case ConfigurationTasksType.GetNodeInfo:
                            // A single try per node query, so a net number with no device costs
                            // only one wait of about a second during a scan.
                            tryCount = 1;
                            query = _factory.CreatePack(PackType.GetNetInfo);
                            query.IsClearPack = true;
                            break;
                        case ConfigurationTasksType.SendCommand:
                            // Command data is a 2-byte pack type followed by the body, as
                            // SendCommand builds it, and it is parsed into a pack with
                            // BasePack.ReadPack. Less than 2 bytes throws, and the outer catch
                            // aborts the task.
                            if (data.Length < 2)
                            {
                                throw new ArgumentException();
                            }
                            using (var ms = new MemoryStream(data))
                            {
                                using (var reader = new BinaryReader(ms))
                                {
                                    query = BasePack.ReadPack(reader, (ushort) data.Length, PacksFactory.Instance);
                                }
                            }
                            break;
                        case ConfigurationTasksType.TransferFile:
                            query = _factory.CreatePack(PackType.TransferFile);
                            query.IsClearPack = false;
                            var file = query as FileTransferPack;
                            if (file != null)
                            {
                                // Each file block carries its byte offset, the file type, the full
                                // flag and the block size.
                                file.FileType = (TransferFileType) firmwareType;
                                file.Offset = (uint) blockNum;
                                file.Dump = block;
                                file.IsRequest = isFullUpdate;
                                file.RequestFileSize = blockSize;
                            }
                            break;

                        default:
                            // A task type with no handling here is aborted with a comment and the
                            // device's mode is restored.
                            OnTerminalAddComment(Resources.bL9lxJLFHO, configTaskInfo);
                            TerminalSetConfigAborted(configTaskInfo);
                            if (neededWorkMode != WorkModes.Default)
                            {
                                UpdateWorkMode(neededWorkMode, configTaskInfo.UniqueID.NetNumber);
                            }
                            return;
                    }
                    // All blocks of a task use the same transport info, built for the task's net
                    // number.
                    query.TransportInfo = transportInfo;
                    // A reset is sent once and its result is not checked. The device is then
                    // stored and announced as being in Default mode.
                    if (configTaskInfo.ConfigurationTasksType == ConfigurationTasksType.Reset)
                    {
                         query = _factory.CreatePack(PackType.ResetPack);
                         query.IsClearPack = false;
                         query.TransportInfo = new LocalPackTransportInfo(0x09, configTaskInfo.UniqueID.NetNumber);
                         string errorString;
                         EnqueeueSueries(query, out errorString);
                         if (_workModes.ContainsKey(configTaskInfo.UniqueID.NetNumber))
                         {
                             _workModes[configTaskInfo.UniqueID.NetNumber] = WorkModes.Default;
                         }
                         OnChangedWorkMode(configTaskInfo.UniqueID, WorkModes.Default);
                    }
                    else
                    {
                        // Отошлем данные. 3 попыток.
                        int i = 0;
                        bool res;
                        string errorString;
                        do
                        {
                            // Each failed send is tried again until tryCount sends have been made.
                            res = EnqueeueSueries(query, out errorString);
                            i++;

                            // ошибка в данных
                            switch (configTaskInfo.ConfigurationTasksType)
                            {
                                case ConfigurationTasksType.UpdateMainConfig:
                                case ConfigurationTasksType.SetPassword:
                                case ConfigurationTasksType.SetId:
                                    // For these types a non-empty error string ends the retries at
                                    // once.
                                    if (errorString != "")
                                    {
                                        i = tryCount;
                                    }
                                    break;
                            }
                        } while (!res && i < tryCount);

                        // When every try fails, the error string or a general text becomes the
                        // task comment, the task is aborted and the previous mode is restored.
                        if (!res)
                        {
                            OnTerminalAddComment(errorString != "" ? errorString : Resources.xQM9dehABM,
                                                configTaskInfo);
                            TerminalSetConfigAborted(configTaskInfo);
                            if (neededWorkMode != WorkModes.Default)
                            {
                                UpdateWorkMode(neededWorkMode, configTaskInfo.UniqueID.NetNumber);
                            }
                        }
                        else
                        {
                            // Progress is frames done over blockCount, so the third of 3 blocks
                            // gives 1.0; no blocks counts as done. The saved frame number lets the
                            // task resume from its next block.
                            state.LastFrameNumber++;
                            // Оповестим о прогрессе выполнения
                            state.ProcessState = blockCount == 0 ? 1 : (double) state.LastFrameNumber/blockCount;
                            TerminalSetTaskState(configTaskInfo,state);
                        }

                        if (!res)
                        {
                            return;
                        }
                    }
                    // инкриминируем значения
                    blockNum += currentSize;
                }

                // Если конфигурация закончилась - нужно снять устройство с паузы
                try
                {
                    // For the task type whose enum value is 0, a Reset2 pack is sent up to 3 times
                    // after the data. Failure aborts the task and restores the mode.
                    if ((int) configTaskInfo.ConfigurationTasksType == 0)
                    {
                         query = _factory.CreatePack(PackType.Reset2);
                         query.IsClearPack = false;
                         query.TransportInfo = new LocalPackTransportInfo(0x09, configTaskInfo.UniqueID.NetNumber);
                         int i = 0;
                         string errorString;
                         bool res;
                         do
                         {
                             res = EnqueeueSueries(query, out errorString);
                             i++;
                         } while (!res && i < 3);
                         if (!res)
                         {
                             OnTerminalAddComment(Resources.dRc9sXtXMa, configTaskInfo);
                             TerminalSetConfigAborted(configTaskInfo);
                             if (neededWorkMode != WorkModes.Default)
                             {
                                 UpdateWorkMode(neededWorkMode, configTaskInfo.UniqueID.NetNumber);
                             }
                             return;
                         }
                    }

                    // Update tasks are finished, and the cached settings they changed are emptied.
                    // The update flags are set so that the next node pack reads the changed block
                    // again and skips the CRC check of the other block once.
                    switch (configTaskInfo.ConfigurationTasksType)
                    {
                        case ConfigurationTasksType.UpdateFirmWare:
                        case ConfigurationTasksType.UpdateWireConfig:
                        case ConfigurationTasksType.UpdateMainConfig:
                        case ConfigurationTasksType.TransferFile:
                            TerminalSetConfigFinished(configTaskInfo);
                            var node = _nodes.FirstOrDefault(x => x.NetNumber == configTaskInfo.UniqueID.NetNumber);
                            switch (configTaskInfo.ConfigurationTasksType)
                            {
                                case ConfigurationTasksType.UpdateMainConfig:
                                    _isUpdateMainConfig = true;
                                    _isUpdateWireConfig = false;
                                    if(node!=null)
                                    {
                                        node.Settings = new byte[0];
                                    }
                                    break;
                                case ConfigurationTasksType.UpdateWireConfig:
                                    _isUpdateMainConfig = false;
                                    _isUpdateWireConfig = true;
                                    if (node != null)
                                    {
                                        node.WireSettings = new byte[0];
                                    }
                                    break;
                                case ConfigurationTasksType.UpdateFirmWare:
                                    _isUpdateMainConfig = true;
                                    _isUpdateWireConfig = true;
                                    if (node != null)
                                    {
                                        node.Settings = new byte[0];
                                        node.WireSettings = new byte[0];
                                    }
                                    break;


                            }

                            _configurationTasks.FillValues();
                            var updateTaskCount = _configurationTasks.Tasks.Where(request1 => request1.Value.State.ConfigurationState == ConfigurationState.Waiting)
                                .Where(request1 => !request1.Key.Equals(configTaskInfo)).Select(request1 => request1.Key).ToList();
                            // The device is reset only when no other Waiting task of an update
                            // type remains, so a queue of updates reaches the device before one
                            // reset.
                            if (!updateTaskCount.Exists(e => e.ConfigurationTasksType == ConfigurationTasksType.UpdateMainConfig || e.ConfigurationTasksType == ConfigurationTasksType.UpdateWireConfig || (int)e.ConfigurationTasksType == 0||e.ConfigurationTasksType == ConfigurationTasksType.TransferFile))
                            {
                                // After the reset the device is stored and announced as being in
                                // Default mode.
                                query = _factory.CreatePack(PackType.ResetPack);
                                query.IsClearPack = false;
                                query.TransportInfo = new LocalPackTransportInfo(0x09, configTaskInfo.UniqueID.NetNumber);
                                string errorString;
                                EnqueeueSueries(query, out errorString);
                                if (_workModes.ContainsKey(configTaskInfo.UniqueID.NetNumber))
                                {
                                    _workModes[configTaskInfo.UniqueID.NetNumber] = WorkModes.Default;
                                }
                                OnChangedWorkMode(configTaskInfo.UniqueID, WorkModes.Default);
                                if (GetTerminalListAfterUpdate)
                                {

                                    // For the task type with enum value 0, the code waits 10 s and
                                    // runs a full device scan. Other updates wait 2 s and queue a
                                    // GetNodeInfo task and a SetWorkMode query for the same net
                                    // number.
                                    if ((int)configTaskInfo.ConfigurationTasksType == 0)
                                    {
                                        Thread.Sleep(10000);// пока скачивает. на 1200 бод долго 5 секунд
                                        GetValidTerminals();
                                    }
                                    else
                                    {
                                        Thread.Sleep(2000);// пока скачивает.
                                        var task = new ConfigurationTask
                                        {
                                            State = new ConfigurationTaskState
                                            {
                                                TryCount = 0,
                                                LastFrameNumber = 0,
                                                ProcessState = 0,
                                                ConfigurationState = ConfigurationState.Waiting,
                                            },
                                            Data = new byte[0]
                                        };
                                        var taskInfo = new ConfigurationTasksSignature
                                        {
                                            ConfigurationTasksType = ConfigurationTasksType.GetNodeInfo,
                                            CreateDate = DateTime.Now,
                                            UniqueID =
                                                GetUniqueId(configTaskInfo.UniqueID.NetNumber)
                                        };
                                        lock (_configurationTasksLocker)
                                        {
                                            _configurationTasks.Add(taskInfo, task);
                                        }

                                        TerminalAddTask(taskInfo);
                                        task = new ConfigurationTask
                                        {
                                            State = new ConfigurationTaskState
                                            {
                                                TryCount = 0,
                                                LastFrameNumber = 0,
                                                ProcessState = 0,
                                                ConfigurationState = ConfigurationState.Waiting,
                                            },
                                            Data = new byte[0]
                                        };
                                        taskInfo = new ConfigurationTasksSignature
                                        {
                                            ConfigurationTasksType = ConfigurationTasksType.SetWorkMode,
                                            CreateDate = DateTime.Now,
                                            UniqueID =
                                                GetUniqueId(configTaskInfo.UniqueID.NetNumber)
                                        };
                                        lock (_configurationTasksLocker)
                                        {
                                            _configurationTasks.Add(taskInfo, task);
                                        }

                                        TerminalAddTask(taskInfo);
                                        Thread.Sleep(10);
                                    }
                                }
                            }
                            // Resets the flag to true, so a false value set by a caller skips the
                            // rescan of one update only.
                            GetTerminalListAfterUpdate = true;
                        

                            // The previous mode is restored, and the method returns without the
                            // SetId and finish steps below.
                            if (neededWorkMode != WorkModes.Default)
                            {
                                UpdateWorkMode(neededWorkMode, configTaskInfo.UniqueID.NetNumber);
                            }
                            return;
                    }

                    // SetID может только менять ID. 
                    if (configTaskInfo.ConfigurationTasksType == ConfigurationTasksType.SetId
                        && query is SetIdPack && !query.IsClearPack)
                    {
                        // A successful id change is stored for the net number and copied to its
                        // Node, so events and GetUniqueId use the new id at once.
                        var newId = (query as SetIdPack).NewId.ToString();
                        if (!_netNumberSerial.ContainsKey(configTaskInfo.UniqueID.NetNumber))
                        {
                            _netNumberSerial.Add(configTaskInfo.UniqueID.NetNumber, newId);
                        }
                        else
                        {
                            _netNumberSerial[configTaskInfo.UniqueID.NetNumber] = newId;
                        }

                        var node = _nodes.FirstOrDefault(x => x.NetNumber == configTaskInfo.UniqueID.NetNumber);
                        if (node != null)
                        {
                            node.SerialId = newId;
                            OnNodeUpdated(node);
                        }
                    }
                    // While a device scan is running, device 8 keeps its mode and only other
                    // devices have their modes restored.
                    if (_getDevicesListTask != null)
                    {
                        if (configTaskInfo.UniqueID.NetNumber != 8 && neededWorkMode != WorkModes.Default)
                        {
                            UpdateWorkMode(neededWorkMode, configTaskInfo.UniqueID.NetNumber);
                        }
                    }
                    else
                    {
                        if (neededWorkMode != WorkModes.Default)
                        {
                            UpdateWorkMode(neededWorkMode, configTaskInfo.UniqueID.NetNumber);
                        }
                    }
                    // Tasks that are neither updates nor failures end here as finished, with
                    // progress 1.
                    TerminalSetConfigFinished(configTaskInfo);

                }
                catch (Exception ex)
                {
                    // An exception after the data was sent aborts the task without restoring the
                    // mode; the outer catch below also restores it.
                    OnTerminalAddComment(Resources.bL9lxJLFHO, configTaskInfo);
                    TerminalSetConfigAborted(configTaskInfo);
                    RaiseError(ex);
                }
            }
            catch (Exception ex)
            {
                OnTerminalAddComment(Resources.bL9lxJLFHO, configTaskInfo);
                TerminalSetConfigAborted(configTaskInfo);
                if (neededWorkMode != WorkModes.Default)
                {
                    UpdateWorkMode(neededWorkMode, configTaskInfo.UniqueID.NetNumber);
                }
                RaiseError(ex);
            }
        }

        /// <summary>
        ///  Обновление режима работы устройства
        /// </summary>
        /// <param name="neededWorkMode"></param>
        /// <param name="netNumber"></param>
        /// <returns></returns>
        private bool UpdateWorkMode(WorkModes neededWorkMode, byte netNumber)
        {
            if (neededWorkMode == WorkModes.Default)
            {
                return false;
            }
            if (_workModes.ContainsKey(netNumber))
            {
                if (_workModes[netNumber] == neededWorkMode)
                {
                    return false;
                }
            }
            var workModePack = _factory.CreatePack(PackType.SetWorkModel) as SetWorkModePack;
            if (workModePack != null)
            {
                workModePack.WorkMode = neededWorkMode;

                workModePack.TransportInfo = new LocalPackTransportInfo(0x09, netNumber);
                int i = 0;
                bool res;
                do
                {
                    string errorString;
                    res = EnqueeueSueries(workModePack, out errorString);
                    i++;
                } while (res == false && i < 3);

                SetWorkMode(GetUniqueId(netNumber), workModePack.WorkMode);
                return res;
            }
            return false;
        }

        /// <summary>
        /// Добавляет новый получатель пакетов
        /// </summary>
        /// <param name="terminalId"></param>
        public void SubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
        {
            if (_terminalsToDataEvents == null)
            {
                return;
            }
            try
            {
                if (terminalId.NetNumber != 8)
                {
                    var uniqueTerminalId = GetUniqueId(8);
                    var signature = new ConfigurationTasksSignature
                                        {
                                            CreateDate = DateTime.Now,
                                            ConfigurationTasksType = ConfigurationTasksType.SetWorkMode,
                                            UniqueID = uniqueTerminalId
                                        };
                    // The public overload queues the task and the loop carries it out later; the
                    // mode byte becomes the task's only data byte.
                    SetWorkMode(signature, (byte)WorkModes.Scanning);
                }
                if (!_terminalsToDataEvents.Contains(terminalId.NetNumber))
                {
                    _terminalsToDataEvents.Add(terminalId.NetNumber);
                }
                
                if (_connectionTerminalsToDataEvents == null)
                {
                    return;
                }
                if (!_connectionTerminalsToDataEvents.Contains(terminalId.NetNumber))
                {
                    _connectionTerminalsToDataEvents.Add(terminalId.NetNumber);
                }
                
            }
            catch (Exception ex)
            {
                RaiseError(ex);
            }
        }

        /// <summary>
        /// Удаляет получателя
        /// </summary>
        /// <param name="terminalId"></param>
        public void UnsubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
        {
            if (_terminalsToDataEvents == null)
            {
                return;
            }
            _terminalsToDataEvents.RemoveAll(x => x == terminalId.NetNumber);
            if (_connectionTerminalsToDataEvents == null)
            {
                return;
            }
            _connectionTerminalsToDataEvents.RemoveAll(x => x == terminalId.NetNumber);
        }

        #region BasicTaksForTerminal
        /// <summary>
        /// Сбрасывает полученные устройства
        /// </summary>
        public void ClearTerminals()
        {
            _workModes.Clear();
            _netNumberSerial.Clear();
            _nodes.Clear();
            _mainTerminalInfo = null;
            _getTerminalList = false;
        }

        /// <summary>
        /// Получение даных о терминале
        /// </summary>
        public void GetValidTerminals()
        {
            ClearTerminals();
            // Создадим задания на получение списка устройств
            for (byte i = 0; i < 9; i++)
            {
                // After ClearTerminals the dictionary is empty, so each of the nine numbers gets
                // its starting mode.
                if (!_workModes.ContainsKey(i))
                {
                    _workModes.Add(i, i == 8 ? WorkModes.Default : WorkModes.Scanning);
                }
                var task1 = new ConfigurationTask
                {
                    State = new ConfigurationTaskState
                                {
                                    TryCount = 0,
                                    LastFrameNumber = 0,
                                    ProcessState = 0,
                                    ConfigurationState = ConfigurationState.Waiting,
                                },
                    Data = new byte[0]
                };
                // Numbers are queued as 8 - i, so device 8 comes first and device 0 last, matching
                // the progress formula in CheckAndSendTasks.
                var requestType1 = new ConfigurationTasksSignature
                {
                    ConfigurationTasksType = ConfigurationTasksType.GetNodeInfo,
                    CreateDate = DateTime.Now,
                    UniqueID = GetUniqueId((byte)(8-i))
                };


                lock (_configurationTasksLocker)
                {
                    _configurationTasks.Add(requestType1, task1);
                }
                Thread.Sleep(10);

                var task2 = new ConfigurationTask
                {
                    State = new ConfigurationTaskState
                    {
                        TryCount = 0,
                        LastFrameNumber = 0,
                        ProcessState = 0,
                        ConfigurationState = ConfigurationState.Waiting,
                    },
                    Data = new byte[0]
                };
                var requestType2 = new ConfigurationTasksSignature
                {
                    ConfigurationTasksType = ConfigurationTasksType.SetId,
                    CreateDate = DateTime.Now,
                    UniqueID = GetUniqueId((byte)(8 - i))
                };


                lock (_configurationTasks)
                {
                    _configurationTasks.Add(requestType2, task2);
                }
                Thread.Sleep(10);
            }
            // A scan that is still running is aborted before the new scan task replaces it.
            if (_getDevicesListTask != null)
            {
                TerminalSetConfigAborted(_getDevicesListTask.TaskSignature);
                _getDevicesListTask = null;
            }
            var requestType = new ConfigurationTasksSignature
            {
                ConfigurationTasksType = ConfigurationTasksType.GetTerminalList,
                CreateDate = DateTime.Now,
                UniqueID = GetUniqueId(8)
            };
            lock (_configurationTasks)
            {
                var task = new ConfigurationTask
                               {
                                   State = new ConfigurationTaskState
                                               {
                                                   TryCount = 0,
                                                   LastFrameNumber = 0,
                                                   ProcessState = 0,
                                                   ConfigurationState = ConfigurationState.Flashing,
                                               },
                                   Data = new byte[0]
                               };
                // The scan task starts as Flashing, so the Waiting filter never runs it, and the
                // two minute timeout skips the GetTerminalList type. CheckAndSendTasks finishes it
                // once no Waiting task is left.
                _getDevicesListTask = new LocalConfigurationTask(requestType, task);
                _configurationTasks.Add(_getDevicesListTask);
            }
            TerminalStartTask(_getDevicesListTask.TaskSignature);
            TerminalAddTask(requestType);
        }

        /// <summary>
        /// Отправляет конфигурацию на выбранное устройство
        /// </summary>
        /// <param name="taskinfo"> </param>
        /// <param name="data">Конфигурация</param>
        public bool SendConfiguration(ConfigurationTasksSignature taskinfo, byte[] data)
        {
            var state = new ConfigurationTaskState
            {
                TryCount = 0,
                LastFrameNumber = 0,
                ProcessState = 0,
                ConfigurationState = ConfigurationState.Waiting,
            };
            var requestTask = new ConfigurationTask
            {
                State = state,
                Data = data
            };

            // Сохраним команду
            lock (_configurationTasksLocker)
            {
                _configurationTasks.Add(taskinfo, requestTask);
            }
            TerminalAddTask(taskinfo);
            return true;
        }

        /// <summary>
        /// Сбрасывает выбранное устройство
        /// </summary>
        public bool TerminalReset(UniqueTerminalId terminalId)
        {
            var state = new ConfigurationTaskState
            {
                TryCount = 0,
                LastFrameNumber = 0,
                ProcessState = 0,
                ConfigurationState = ConfigurationState.Waiting,
            };
            var requestTask = new ConfigurationTask
            {
                State = state,
                Data = new byte[0]
            };
            var requestType = new ConfigurationTasksSignature { ConfigurationTasksType = ConfigurationTasksType.Reset, CreateDate = DateTime.Now, UniqueID = terminalId };
            lock (_configurationTasksLocker)
            {
                _configurationTasks.Add(requestType, requestTask);
            }

            TerminalAddTask(requestType);
            return true;
        }

        /// <summary>
        /// Задает рабочий режим выбранного устройства
        /// </summary>
        public bool SetWorkMode(ConfigurationTasksSignature tasksSignature, byte workMode)
        {
            var state = new ConfigurationTaskState
            {
                TryCount = 0,
                LastFrameNumber = 0,
                ProcessState = 0,
                ConfigurationState = ConfigurationState.Waiting,
            };
            var requestTask = new ConfigurationTask
            {
                State = state,
                Data = new[] { workMode }
            };
            lock (_configurationTasksLocker)
            {
                _configurationTasks.Add(tasksSignature, requestTask);
            }
            TerminalAddTask(tasksSignature);
            return true;
        }

        /// <summary>
        /// Запрашивает рабочий режим выбранного устройства
        /// </summary>
        public bool AskWorkMode(byte netNumber)
        {
            var state = new ConfigurationTaskState
            {
                TryCount = 0,
                LastFrameNumber = 0,
                ProcessState = 0,
                ConfigurationState = ConfigurationState.Waiting,
            };
            var requestTask = new ConfigurationTask
            {
                State = state,
                Data = new byte[0]
            };
            var requestType = new ConfigurationTasksSignature { ConfigurationTasksType = ConfigurationTasksType.SetWorkMode, CreateDate = DateTime.Now, UniqueID = GetUniqueId(netNumber) };

            lock (_configurationTasksLocker)
            {
                _configurationTasks.Add(requestType, requestTask);
            }
            TerminalAddTask(requestType);
            return true;
        }

        /// <summary>
        /// Изменяет пароль на выбранном устройстве
        /// </summary>
        public bool SetPassword(UniqueTerminalId terminalId, byte[] oldPasswordHash, byte[] newPassword)
        {
            var state = new ConfigurationTaskState
            {
                TryCount = 0,
                LastFrameNumber = 0,
                ProcessState = 0,
                ConfigurationState = ConfigurationState.Waiting,
            };
            var configuration = new List<byte>();
            configuration.AddRange(oldPasswordHash);
            configuration.AddRange(newPassword);
            var requestTask = new ConfigurationTask
            {
                State = state,
                Data = configuration.ToArray()
            };
            var requestType = new ConfigurationTasksSignature { ConfigurationTasksType = ConfigurationTasksType.SetPassword, CreateDate = DateTime.Now, UniqueID = terminalId };

            lock (_configurationTasksLocker)
            {
                _configurationTasks.Add(requestType, requestTask);
            }

            TerminalAddTask(requestType);

            return true;
        }

        /// <summary>
        /// Изменяет идентификатор на выбранном устройстве
        /// </summary>
        public bool SetID(UniqueTerminalId terminalId, byte[] oldPasswordHash, uint newId)
        {
            var state = new ConfigurationTaskState
            {
                TryCount = 0,
                LastFrameNumber = 0,
                ProcessState = 0,
                ConfigurationState = ConfigurationState.Waiting,
            };
            var configuration = new List<byte>();
            configuration.AddRange(oldPasswordHash);
            configuration.AddRange(BitConverter.GetBytes(newId));
            var requestTask = new ConfigurationTask
            {
                State = state,
                Data = configuration.ToArray()
            };
            var requestType = new ConfigurationTasksSignature { ConfigurationTasksType = ConfigurationTasksType.SetId, CreateDate = DateTime.Now, UniqueID = terminalId };

            lock (_configurationTasksLocker)
            {
                _configurationTasks.Add(requestType, requestTask);
            }

            TerminalAddTask(requestType);

            return true;
        }


        /// <summary>
        /// Запрашивает лог операций на выбранном устройстве
        /// </summary>
        [Obsolete]
        public bool GetEventsLog(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            var state = new ConfigurationTaskState
            {
                TryCount = 0,
                LastFrameNumber = 0,
                ProcessState = 0,
                ConfigurationState = ConfigurationState.Waiting,
            };
            var configuration = BitConverter.GetBytes((uint)UnixTimeConverter.ConvertToUnixTimestamp(dateFrom)).Concat(BitConverter.GetBytes((uint)UnixTimeConverter.ConvertToUnixTimestamp(dateTo))).ToArray();

            var requestTask = new ConfigurationTask
            {
                State = state,
                Data = configuration
            };
            var requestType = new ConfigurationTasksSignature { ConfigurationTasksType = ConfigurationTasksType.GetEventsLog, CreateDate = DateTime.Now, UniqueID = terminalId };
            lock (_configurationTasksLocker)
            {
                _configurationTasks.Add(requestType, requestTask);
            }
            TerminalAddTask(requestType);

            return true;
        }

        /// <summary>
        /// Запрашивает лог сообщений на выбранном устройстве
        /// </summary>
        public bool GetDebugMessages(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            var state = new ConfigurationTaskState
            {
                TryCount = 0,
                LastFrameNumber = 0,
                ProcessState = 0,
                ConfigurationState = ConfigurationState.Waiting,
            };
            var configuration = BitConverter.GetBytes((uint)UnixTimeConverter.ConvertToUnixTimestamp(dateFrom)).Concat(BitConverter.GetBytes((uint)UnixTimeConverter.ConvertToUnixTimestamp(dateTo))).ToArray();

            var requestTask = new ConfigurationTask
            {
                State = state,
                Data = configuration
            };
            var requestType = new ConfigurationTasksSignature { ConfigurationTasksType = ConfigurationTasksType.GetDebugMessages, CreateDate = DateTime.Now, UniqueID = terminalId };
            lock (_configurationTasksLocker)
            {
                _configurationTasks.Add(requestType, requestTask);
            }
            TerminalAddTask(requestType);
            return true;
        }

        /// <summary>
        /// Запрашивает отладочную информацию на выбранном устройстве
        /// </summary>
        public bool GetDebugInfo(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            uint offSetIndex = 0;
            var state = new ConfigurationTaskState
            {
                TryCount = 0,
                LastFrameNumber = 0,
                ProcessState = 0,
                ConfigurationState = ConfigurationState.Waiting,
            };
            var configuration = BitConverter.GetBytes((uint)UnixTimeConverter.ConvertToUnixTimestamp(dateFrom))
                    .Concat(BitConverter.GetBytes((uint)UnixTimeConverter.ConvertToUnixTimestamp(dateTo))).ToArray().
                        Concat(BitConverter.GetBytes(offSetIndex)).ToArray();

            var requestTask = new ConfigurationTask
            {
                State = state,
                Data = configuration
            };
            var requestType = new ConfigurationTasksSignature { ConfigurationTasksType = ConfigurationTasksType.GetDebugInfo, CreateDate = DateTime.Now, UniqueID = terminalId };
            lock (_configurationTasksLocker)
            {
                _configurationTasks.Add(requestType, requestTask);
            }
            TerminalAddTask(requestType);
            return true;
        }

        /// <summary>
        /// Запрашивает отладочные данные на выбранном устройстве
        /// </summary>
        public bool GetDebugData(UniqueTerminalId terminalId, uint startAddress, uint endAddress)
        {
            var state = new ConfigurationTaskState
            {
                TryCount = 0,
                LastFrameNumber = 0,
                ProcessState = 0,
                ConfigurationState = ConfigurationState.Waiting,
            };
            var configuration = BitConverter.GetBytes(startAddress).Concat(BitConverter.GetBytes(endAddress)).ToArray();

            var requestTask = new ConfigurationTask
            {
                State = state,
                Data = configuration
            };
            var requestType = new ConfigurationTasksSignature { ConfigurationTasksType = ConfigurationTasksType.GetDebugData, CreateDate = DateTime.Now, UniqueID = terminalId };
            lock (_configurationTasksLocker)
            {
                _configurationTasks.Add(requestType, requestTask);
            }
            TerminalAddTask(requestType);
            return true;
        }


        /// <summary>
        /// Отправляет команду на выбранное устройство
        /// </summary>
        public bool SendCommand(UniqueTerminalId terminalId, ushort packType, byte[] data)
        {
            var dataToSend = new List<byte>();
            dataToSend.AddRange(BitConverter.GetBytes(packType));
            dataToSend.AddRange(data);

            var state = new ConfigurationTaskState
            {
                TryCount = 0,
                LastFrameNumber = 0,
                ProcessState = 0,
                ConfigurationState = ConfigurationState.Waiting,
            };
            
            var requestTask = new ConfigurationTask
            {
                State = state,
                Data = dataToSend.ToArray()
            };
            var requestType = new ConfigurationTasksSignature { ConfigurationTasksType = ConfigurationTasksType.SendCommand, CreateDate = DateTime.Now, UniqueID = terminalId };
            lock (_configurationTasksLocker)
            {
                _configurationTasks.Add(requestType, requestTask);
            }
            TerminalAddTask(requestType);

            return true;
        }

        /// <summary>
        /// Отменяет задание на конфигурацию
        /// </summary>
        public bool AbortTask(ConfigurationTasksSignature configurationTaskSignature)
        {
            lock (_configurationTasksLocker)
            {
                var b = _configurationTasks.Tasks.Where(dic =>
                                                            {
                                                                var t = dic.Key;
                                                                if (t.ConfigurationTasksType == configurationTaskSignature.ConfigurationTasksType
                                                                    &&
                                                                    dic.Key.UniqueID.Equals(configurationTaskSignature.UniqueID))
                                                                {
                                                                    return dic.Key.CreateDate ==
                                                                           configurationTaskSignature.CreateDate;
                                                                }
                                                                return false;
                                                            }
                    ).Select(dic => dic.Key).ToList();
                if (b.Count != 0)
                {
                    var task = b[b.Count - 1];
                    OnTerminalAddComment(Resources.YzMmV7i0F, task);
                    TerminalSetConfigAborted(task);
                }
            }
            return true;
        }
        #endregion



        #region Events
        #region PrivaDor

        /// <summary>
        /// Очередь событий устройств
        /// </summary>
        public event Transport.GetEventsQueueDelegate OnGetEventsQuene;

        /// <summary>
        /// В работе появилось исключение
        /// </summary>
        public event Informator.ErrorDelegate OnError;
        #endregion

        #endregion
        #region PrivaDor

        /// <summary>
        /// Прерывает задание на конфигурирование для устройства
        /// </summary>
        /// <param name="taskInfo">Идентификатор</param>
        private void TerminalSetConfigAborted(ConfigurationTasksSignature taskInfo)
        {
            if (_configurationTasks.ContainsKey(taskInfo))
            {
                _configurationTasks[taskInfo].State.ConfigurationState = ConfigurationState.Aborted;
            }
            TerminalRemoveTask(taskInfo);
        }

        /// <summary>
        /// Завершает задание на конфигурирование для устройства
        /// </summary>
        /// <param name="taskInfo">Идентификатор</param>
        private void TerminalSetConfigFinished(ConfigurationTasksSignature taskInfo)
        {
            ChangeTerminalState(taskInfo, ConfigurationState.Finished);
            if (_configurationTasks.ContainsKey(taskInfo))
            {
                ConfigurationTaskState state = _configurationTasks[taskInfo].State;
                state.ProcessState = 1;
                TerminalSetTaskState(taskInfo, state);
            }
        }

        /// <summary>
        /// Переводит задание для устройства в работу
        /// </summary>
        /// <param name="taskInfo">Идентификатор</param>
        private void TerminalStartTask(ConfigurationTasksSignature taskInfo)
        {
            ChangeTerminalState(taskInfo, ConfigurationState.Flashing);
            if (!_taskCreate.ContainsKey(taskInfo))
            {
                _taskCreate.Add(taskInfo,DateTime.Now);
            }
        }

        /// <summary>
        /// Изменяет состояние задания на конфигурирование для устройства
        /// </summary>
        /// <param name="taskInfo">Идентификатор</param>
        /// <param name="state">Режим работы устройства</param>
        private void ChangeTerminalState(ConfigurationTasksSignature taskInfo, ConfigurationState state)
        {
            lock (_configurationTasksLocker)
            {
                if (_configurationTasks.ContainsKey(taskInfo))
                {
                    _configurationTasks[taskInfo].State.ConfigurationState = state;
                    TerminalSetTaskState(_configurationTasks[taskInfo].State, taskInfo);
                }
            }
        }

        /// <summary>
        /// Изменяет состояние задания на конфигурирование для устройства
        /// </summary>
        /// <param name="taskInfo">Идентификатор</param>
        /// <param name="state">Состояние задания</param>
        private void TerminalSetTaskState(ConfigurationTasksSignature taskInfo, ConfigurationTaskState state)
        {
            lock (_configurationTasksLocker)
            {
                if (_configurationTasks.ContainsKey(taskInfo))
                {
                    _configurationTasks[taskInfo].State = state;
                    TerminalSetTaskState(state, taskInfo);
                }
            }
        }

        /// <summary>
        /// Sends the node's full configuration as a DeviceConfigurationReceived event.
        /// </summary>
        private void OnNodeUpdated(Node node)
        {
            var data =
                new DeviceEventInfo
                    {
                        Type = DeviceEventInfoType.DeviceConfigurationReceived,
                        Data = ConfigurationEventInfoDataSerialize.GetConfigurationData("", (byte)ProtocolCode.Privador, node)
                    };
            EnqueeueEvent(data);
        }

        /// <summary>
        /// The terminal list is sent as a BinaryFormatter-serialized array, so consumers must
        /// deserialize it the same way.
        /// </summary>
        private void OnTerminalListReceived(ConfigurationTerminalInfo[] configurationTerminalInfos)
        {
            using (var ms = new MemoryStream())
            {
                var bf = new BinaryFormatter();
                bf.Serialize(ms, configurationTerminalInfos);
                var data = new DeviceEventInfo
                    {
                        Type = DeviceEventInfoType.TerminalListReceived,
                        Data = ms.ToArray()
                    };
                EnqueeueEvent(data);
            }
        }

        /// <summary>
        /// Создает задание для устройства
        /// </summary>
        /// <param name="taskInfo">Идентификатор</param>
        private void TerminalAddTask(ConfigurationTasksSignature taskInfo)
        {
            var dataList = new List<byte>();
            dataList.AddRange((taskInfo.ToByteArray()));
            dataList.AddRange(new byte[0]);
            var data = new DeviceEventInfo
            {
                Type = DeviceEventInfoType.ConfigurationTaskCreated,
                Data = dataList.ToArray()
            };
            EnqueeueEvent(data);
        }

        private void TerminalRemoveTask(ConfigurationTasksSignature taskInfo)
        {
            var dataList = new List<byte>();
            dataList.AddRange((taskInfo.ToByteArray()));
            var data = new DeviceEventInfo
            {
                Type = DeviceEventInfoType.ConfigurationTaskRemoved,
                Data = dataList.ToArray()
            };
            EnqueeueEvent(data);
        }

        /// <summary>
        /// Event layout: the serialized state followed by the serialized signature.
        /// </summary>
        private void TerminalSetTaskState(ConfigurationTaskState state, ConfigurationTasksSignature taskInfo)
        {
            var dataList = new List<byte>();
            dataList.AddRange(state.ToByteArray());
            dataList.AddRange(taskInfo.ToByteArray());
            var data = new DeviceEventInfo
                           {
                               Type = DeviceEventInfoType.ConfigurationTaskStateChanged,
                               Data = dataList.ToArray()
                           };
            EnqueeueEvent(data);
        }

        /// <summary>
        /// Event layout: the comment's UTF-8 byte length (4 bytes from BitConverter), the UTF-8
        /// bytes and then the signature.
        /// </summary>
        private void OnTerminalAddComment(string commentText, ConfigurationTasksSignature taskInfo)
        {
            var dataList = new List<byte>();
            
            var bytes = System.Text.Encoding.UTF8.GetBytes(commentText);
            dataList.AddRange(BitConverter.GetBytes(bytes.Length));
            dataList.AddRange(bytes);
            dataList.AddRange(taskInfo.ToByteArray());

            var data = new DeviceEventInfo
                           {
                               Type = DeviceEventInfoType.ConfigutrationTaskAddComment,
                               Data = dataList.ToArray()
                           };
            EnqueeueEvent(data);
        }

        /// <summary>
        /// Event layout: the sender's unique id followed by the frame bytes without markers.
        /// </summary>
        private void CreateEventPackReceived(byte terminalId, IEnumerable<byte> data)
        {
            var dataList = new List<byte>();
            dataList.AddRange(GetUniqueId(terminalId).ToByteArray());
            dataList.AddRange(data);

            var ddata = new DeviceEventInfo
                            {
                                Type = DeviceEventInfoType.DataPackReceived,
                                Data = dataList.ToArray()
                            };
            EnqueeueEvent(ddata);
        }

        /// <summary>
        /// The text is written with BinaryWriter, so it carries a length prefix, followed by one
        /// byte for the log type.
        /// </summary>
        private void OnProtocoMessageReceived(string s, LogTypes errors)
        {
            byte[] data;
            using (var ms = new MemoryStream())
            {
                using (var reader = new BinaryWriter(ms))
                {
                    reader.Write(s);
                    reader.Write((byte)errors);
                    data = ms.ToArray();
                }
            }
            var ddata = new DeviceEventInfo
                           {
                               Type = DeviceEventInfoType.LogStringReceived,
                               Data = data
                           };
            EnqueeueEvent(ddata);
        }

        private void OnChangedWorkMode(UniqueTerminalId terminalId, WorkModes mode)
        {
            
            var data = new DeviceEventInfo
                           {
                               Type = DeviceEventInfoType.WorkModeChanged,
                               Data = ConfigurationEventInfoDataSerialize.GetWorkModeChangedData(terminalId, mode)
                           };
            EnqueeueEvent(data);
        }

        /// <summary>
        /// Exceptions are reported only when someone has subscribed to OnError; otherwise they are
        /// dropped.
        /// </summary>
        private void RaiseError(Exception exception)
        {
            if (OnError != null)
            {
                OnError(exception);
            }
        }

        /// <summary>
        /// Wraps each event in its own one-item queue and calls each handler in turn. A handler
        /// that throws stops the later handlers, and the exception reaches the caller.
        /// </summary>
        private void EnqueeueEvent(DeviceEventInfo infoData)
        {
            var queue = new Queue<DeviceEventInfo>();
            queue.Enqueue(infoData);

            // Вызоваем событие
            if (OnGetEventsQuene != null)
            {
                foreach (Transport.GetEventsQueueDelegate d in OnGetEventsQuene.GetInvocationList())
                {
                    d(queue);
                }
            }
        }
        #endregion

        #region PrivaDor




        /// <summary>
        /// Смотрим в сеть.
        /// </summary>
        private void CheckAndSendTerminalStateRequests()
        {
            if (_terminalsToDataEvents == null || _terminalsToDataEvents.Count == 0)
            {
                return;
            }
            var now = DateTime.Now;
            var dif = now - _dateTimeOfLastLogicRequest;
            if (dif.TotalMilliseconds <= 1000)
            {
                return;
            }
            var connectTerminals = _connectionTerminalsToDataEvents.ToList();
            if (connectTerminals.Count>0)
            {
                foreach (var terminal in connectTerminals)
                {
                    // With no stored mode the previous mode stays Default, and restoring Default
                    // does nothing, so such a device is left in Scanning.
                    WorkModes previousMode = WorkModes.Default;
                    if(!_workModes.ContainsKey(terminal) || _workModes[terminal]!=WorkModes.Scanning)
                    {
                        if (_workModes.ContainsKey(terminal))
                        {
                            previousMode = _workModes[terminal];
                        }
                        // When the switch to Scanning does not succeed, this device is skipped; it
                        // still leaves the new-subscriber list below.
                        if (!UpdateWorkMode(WorkModes.Scanning, terminal))
                        {
                            continue;
                        }
                    }
                    
                
                    var nodes = _nodes.FirstOrDefault(x => x.NetNumber == terminal);
                    // Nodes that are not known yet, or that report a firmware version other than
                    // 0, are polled.
                    if (nodes == null || nodes.FirmwareVersion != 0)
                    {
                        // посмотрим устройства.
                        var pack1 = _factory.CreatePack(PackType.MultiPack) as MultiPack;
                        if (pack1 != null)
                        {
                            pack1.TransportInfo = new LocalPackTransportInfo(0x09, terminal);
                            pack1.IsSnaphotPack = true;
                            pack1.IsClearPack = true;
                            var packValuesErrorString2 = "";
                            EnqueeueSueries(pack1, out packValuesErrorString2);
                            UpdateWorkMode(previousMode, terminal);
                        }
                    }
                }
                // The list is emptied after one round, so each new subscriber gets one snapshot
                // attempt.
                _connectionTerminalsToDataEvents.Clear();
            }
            
                
                // IsDataEventsMode keeps only numbers with a stored mode, so the indexer in the
                // switch below cannot miss.
                var terminals = _terminalsToDataEvents.Where(IsDataEventsMode).ToList();
                foreach (var terminal in terminals)
                {
                    switch (_workModes[terminal])
                    {
                        case WorkModes.Scanning:
                        case WorkModes.StopFirmwareUpdate:
                            var nodes = _nodes.FirstOrDefault(x => x.NetNumber == terminal);
                            if (nodes == null || nodes.FirmwareVersion != 0)
                            {
                                // посмотрим устройства
                                var pack1 = _factory.CreatePack(PackType.MultiPack) as MultiPack;
                                if (pack1 != null)
                                {
                                    pack1.TransportInfo = new LocalPackTransportInfo(0x09, terminal);
                                    pack1.IsClearPack = true;
                                    pack1.IsSnaphotPack = false;
                                    var packValuesErrorString2 = "";
                                    EnqueeueSueries(pack1, out packValuesErrorString2);
                                    // Online debug data is also requested from nodes whose
                                    // capability entry reports a device log.
                                    if (nodes != null && nodes.IsHaveDeviceLog)
                                    {
                                        var phPack = _factory.CreatePack(PackType.DebugData) as DebugDataPack;
                                        if (phPack != null )
                                        {
                                            phPack.TransportInfo = new LocalPackTransportInfo(0x09, terminal);
                                            phPack.IsOnlineData = true;
                                            phPack.IsClearPack = true;
                                            EnqueeueSueries(phPack, out packValuesErrorString2);
                                        }
                                    }

                                }
                            }
                            break;
                        case WorkModes.StartFirmwareUpdate:
                            {
                                DateTime dateTime = DateTime.MinValue;
                                if (_lastGetDebugData.ContainsKey(terminal))
                                {
                                    dateTime = _lastGetDebugData[terminal];
                                }
                                // In StartFirmwareUpdate the device only gets a work mode query,
                                // at most once every 20 seconds, and the timer moves on only when
                                // the query succeeds.
                                if ((DateTime.Now - dateTime).TotalSeconds > 20)
                                {
                                    var mode = (SetWorkModePack)_factory.CreatePack(PackType.SetWorkModel);
                                    mode.IsClearPack = true;
                                    mode.TransportInfo = new LocalPackTransportInfo(0x09, terminal);
                                    string packValuesErrorString;
                                if (EnqueeueSueries(mode, out packValuesErrorString))
                                {
                                    if (_lastGetDebugData.ContainsKey(terminal))
                                    {
                                        _lastGetDebugData[terminal] = DateTime.Now;
                                    }
                                    else
                                    {
                                        _lastGetDebugData.Add(terminal, DateTime.Now);
                                    }
                                }
                                }
                            }
                            break;
                    }

                }
                // Stamped after the round, so the next round starts at least one second after this
                // one ends.
                _dateTimeOfLastLogicRequest = DateTime.Now;
        }


        /// <summary>
        /// Builds the id from the net number and the node's serial id. The serial id is empty while
        /// no Node is known or its serial id is null.
        /// </summary>
        private UniqueTerminalId GetUniqueId(byte num)
        {
            var node = _nodes.Where(node1 => node1.NetNumber == num).FirstOrDefault();
            var serial = "";
            if(node!=null&&node.SerialId!=null)
            {
                serial = node.SerialId;
            }
            return new UniqueTerminalId { ProtocolId = ProtocolCode.Privador, NetNumber = num, SerialId = serial};
        }

        /// <summary>
        /// True only for a stored mode of Scanning, StartFirmwareUpdate or StopFirmwareUpdate, the
        /// modes in which polling sends requests.
        /// </summary>
        private bool IsDataEventsMode(byte netNumber)
        {
            return _workModes.ContainsKey(netNumber)
                   && (_workModes[netNumber] == WorkModes.Scanning
                       || _workModes[netNumber] == WorkModes.StartFirmwareUpdate
                       || _workModes[netNumber] == WorkModes.StopFirmwareUpdate);
        }
        #endregion
    }
}
