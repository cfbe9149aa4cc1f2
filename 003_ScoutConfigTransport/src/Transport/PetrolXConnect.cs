/*
 * Talks to one PetrolX device on a serial bus through a ComPortServer: it finds the device by net
 * number, runs configuration tasks on it (node info, set id, work mode, firmware upload, wire
 * settings) and keeps the latest data pack for each wire. Each public operation builds a
 * ConfigurationTasksSignature and hands a send delegate to ExecuteTask, which waits on an entry in
 * _configurationTaskStates keyed by the signature's hash. The port server's event callback
 * (GetEventsQuene, then OnGetDeviceEvent) writes task states into that dictionary and passes
 * received packs through OnGetPack, which builds or updates _petrolXDevice and _portValues. Those
 * fields are shared between the callers and the event callback. FindPetrolXDevice must succeed
 * first, because firmware upload works only on the device it found.
 */
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600;
using Scout.MT600.Common;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Core;
using ScoutConfig.Transport.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ScoutConfig.Transport.Transport
{
    public class PetrolXConnect : IDisposable, IPetrolXSettingsService
    {
        #region fields

        /// <summary>
        /// Null until SetLogger is called; Write and OnGetPack check for null, so logging is
        /// optional.
        /// </summary>
        private ILogger _logger;
        /// <summary>
        /// Set only at the end of a Dispose that does not throw, so the finalizer can still tear
        /// down after a failed Dispose.
        /// </summary>
        private bool _isDisposed;

        private readonly PacksFactory _factory = PacksFactory.Instance;

        /// <summary>
        /// Created once in the constructor. Every send, subscription and abort goes through it.
        /// </summary>
        private ScoutConfig.Transport.Core.ComPortServer _portServer;

        /// <summary>
        /// Holds the latest pack per wire type: each new pack for a wire replaces the old one. It
        /// is cleared at the start of every search, so values from a previous device are not
        /// returned.
        /// </summary>
        private readonly ConcurrentDictionary<PetrolXWireType, DataPackExtension> _portValues =
            new ConcurrentDictionary<PetrolXWireType, DataPackExtension>();

        /// <summary>
        /// Built from the node pack the monitored device sends back; FindPetrolXDevice resets it to
        /// null before each query so a stale device cannot count as found.
        /// </summary>
        private PetrolXDevice _petrolXDevice = null;

        /// <summary>
        /// Key is ConvertHelper.GetSpecificHashCode of a task signature. A null value means a wait
        /// is registered but no state has arrived yet; state-change events are stored only for keys
        /// that are already present.
        /// </summary>
        private readonly ConcurrentDictionary<int, ConfigurationTaskState>
            _configurationTaskStates = new ConcurrentDictionary<int, ConfigurationTaskState>(); // состояния задач конфигурации

        private ConcurrentQueue<DeviceEventInfo> _events = new ConcurrentQueue<DeviceEventInfo>();

        /// <summary>
        /// Only packs whose LocalSender equals this number reach the pack handlers; it is set to 0
        /// again after a failed search.
        /// </summary>
        private byte MonitoringNetNumber;

        #endregion fields
        #region constructor

        /// <summary>
        /// The bus scan after updates is switched off, and both events are hooked before Connect,
        /// so events raised while the server starts are handled.
        /// </summary>
        public PetrolXConnect(string portName)
        {
            _portServer = new ComPortServer(portName, 0, false);
            _portServer.GetTerminalListAfterUpdate = false;
            _portServer.OnGetEventsQuene += GetEventsQuene;
            _portServer.OnError += WriteError;

            string errorText;
            // The connect result and error text are dropped; callers find out through IsConnected
            // or by calling Connect again.
            Connect(out errorText);
        }

        public void SetLogger(ILogger logger)
        {
            _logger = logger;
        }

        #endregion
        #region connection
        public bool IsConnected
        {
            get { return _portServer != null && _portServer.IsConnected; }
        }

        /// <summary>
        /// A fixed list, not queried from the port server, so every call returns the same eight
        /// values in this order.
        /// </summary>
        public byte[] GetAvaliableNetPorts()
        {
            return new byte[] { 1, 0, 2, 3, 4, 5, 6, 7 };
        }

        public void Write(string text)
        {
            if (_logger != null)
            {
                _logger.Write(text);
            }
        }


        /// <summary>
        /// Example for netNumber 3: the old device is unsubscribed, terminals and port values are
        /// cleared, and GetNodeInfo is sent to PetrolX net 3 and waited on for up to 2 s. A node
        /// pack from sender 3 then creates _petrolXDevice through OnGetPack. SetId follows, and the
        /// device is returned only if its Wires were filled by a wire settings pack. The result is
        /// a Clone, not the shared instance.
        /// </summary>
        public PetrolXDevice FindPetrolXDevice(byte netNumber)
        {
            // This must run before _petrolXDevice is set to null, because UnsubscribeTerminal
            // reads that device's UniqueId.
            UnsubscribeTerminal();
            _portServer.ClearTerminals();
            MonitoringNetNumber = netNumber;
            _portValues.Clear();
            _petrolXDevice = null;
            // The serial is not known before the device answers, so the id is made from protocol
            // and net number alone.
            var taskinfo = new ConfigurationTasksSignature() { ConfigurationTasksType = ConfigurationTasksType.GetNodeInfo, CreateDate = DateTime.Now, UniqueID = GetTermninalIdByNetNumber(MonitoringNetNumber) }
                    ;
            Write("GetNodeInfo(" + (netNumber) + ");");
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // The task result is only logged. Whether the device was found depends only on whether
            // _petrolXDevice was set by a node pack.
            if (!ExecuteTask(taskinfo, TimeSpan.FromMilliseconds(2000),
                () => _portServer.SendConfiguration(taskinfo, new byte[0]), null))
            {
                Write("GetNodeInfo(" + netNumber + ") - false; " + stopWatch.ElapsedMilliseconds);
            }
            else
            {
                Write("GetNodeInfo(" + netNumber + ") - true; " + stopWatch.ElapsedMilliseconds);
            }

            stopWatch.Stop();

            if (_petrolXDevice != null)
            {
                ConfigurationTasksSignature setIdTask = new ConfigurationTasksSignature()
                {
                    ConfigurationTasksType = ConfigurationTasksType.SetId,
                    CreateDate = DateTime.Now,
                    UniqueID = _petrolXDevice.UniqueId
                };

                // The SetId result is ignored; the search goes on either way.
                ExecuteTask(setIdTask, TimeSpan.FromMilliseconds(2000), () => _portServer.SendConfiguration(setIdTask, new byte[0]), null);

                

                // Wires is set only by OnGetWireSettingsPack, which needs DeviceCapability. A
                // device that answers but sends no wire settings is reported as not found.
                if (_petrolXDevice.Wires != null)
                {
                    SubscribeTerminal(_petrolXDevice);

                    return _petrolXDevice.Clone();
                }
            }
            // After a failed search, packs from the previous net number are no longer accepted.
            MonitoringNetNumber = 0;
            return null;
        }

        private UniqueTerminalId GetTermninalIdByNetNumber(byte netNumber)
        {
            return new UniqueTerminalId()
            {
                ProtocolId = ProtocolCode.ProtocolPetrolX,
                NetNumber = netNumber,
                SerialId = string.Empty
            };
        }

        /// <summary>
        /// SetWorkMode is sent directly rather than through ExecuteTask, so nothing waits for it to
        /// finish. Its signature is addressed by MonitoringNetNumber, while the data subscription
        /// uses the device's full UniqueId.
        /// </summary>
        private void SubscribeTerminal(PetrolXDevice petrolXDevice)
        {
            if (petrolXDevice != null)
            {
                var taskSignature = new ConfigurationTasksSignature()
                {
                    ConfigurationTasksType = ConfigurationTasksType.SetWorkMode,
                    CreateDate = DateTime.Now,
                    UniqueID = GetTermninalIdByNetNumber(MonitoringNetNumber)
                };
                _portServer.SetWorkMode(taskSignature, (byte)ConfigurationWorkMode.SlaveWorkMode);
                _portServer.SubscribeTerminalToDataEvents(petrolXDevice.UniqueId);
            }
        }

        private void UnsubscribeTerminal()
        {
            if (_petrolXDevice != null)
            {
                _portServer.UnsubscribeTerminalToDataEvents(_petrolXDevice.UniqueId);
            }
        }

        /// <summary>
        /// Runs two waited tasks in turn: a switch to firmware update mode (1 s), whose result is
        /// ignored, then the upload itself, limited by timeOut. The upload's progress goes to
        /// updateTaskState while the state is Flashing.
        /// </summary>
        public bool UpdateFirmware(byte[] firmware, TimeSpan timeOut, Action<double> updateTaskState = null)
        {
            if (_petrolXDevice == null || _petrolXDevice.DeviceCapability == null)
            {
                return false;
            }

            var workModeTask = new ConfigurationTasksSignature()
            {
                ConfigurationTasksType = ConfigurationTasksType.SetWorkMode,
                CreateDate = DateTime.Now,
                UniqueID = _petrolXDevice.UniqueId
            };
            ExecuteTask(workModeTask, TimeSpan.FromSeconds(1),
                () => _portServer.SetWorkMode(workModeTask, (byte)ConfigurationWorkMode.UpdateFirmwareMode), updateTaskState);

            var taskSignature = new ConfigurationTasksSignature()
            {
                ConfigurationTasksType = ConfigurationTasksType.UpdateFirmWare,
                CreateDate = DateTime.Now,
                UniqueID = _petrolXDevice.UniqueId
            };
            // No bus scan after the upload (the device is read again by its own search); the port
            // server turns the scan on again after every upload, so it is turned off before each.
            _portServer.GetTerminalListAfterUpdate = false;
            return ExecuteTask(taskSignature, timeOut, () => _portServer.SendConfiguration(taskSignature, firmware), updateTaskState);
        }

        /// <summary>
        /// The background task calls createTaskFunc and returns false at once if the send fails.
        /// Otherwise it registers the key and polls every 100 ms: Finished gives true, Aborted
        /// gives false, and both remove the key. The caller blocks for at most waitingTime, then
        /// cancels. Example: with 2000 ms and Finished arriving at 700 ms, the next poll returns
        /// true at about 800 ms. If nothing arrives, the wait ends at 2000 ms, AbortTask is sent
        /// and the result is false.
        /// </summary>
        private bool ExecuteTask(ConfigurationTasksSignature taskSignature, TimeSpan waitingTime, Func<bool> createTaskFunc, Action<double> updateTaskState = null)
        {
            var cancellationTokenSource = new CancellationTokenSource();
            var cToken = cancellationTokenSource.Token;
            var task = Task<bool>.Factory.StartNew(() =>
            {
                if (!createTaskFunc())
                {
                    return false;
                }

                // This is the same hash OnGetDeviceEvent computes from the signature it reads back
                // out of each event; that is how events reach this wait.
                var key = ConvertHelper.GetSpecificHashCode(taskSignature);

                // Stores null whether or not the key exists, so a state left from an earlier task
                // with an equal signature hash cannot end this wait early.
                _configurationTaskStates.AddOrUpdate(key, (ConfigurationTaskState)null, (existingKey, oldValue) => null);

                while (!cToken.IsCancellationRequested)
                {
                    ConfigurationTaskState taskState;
                    // Because startState is 0 again on every pass, each poll that sees Flashing
                    // with progress above 0.001 reports it, even when the value has not changed.
                    double startState = 0;

                    if (_configurationTaskStates.TryGetValue(key, out taskState))
                    {
                        if (taskState != null)
                        {
                            if (taskState.ConfigurationState == ConfigurationState.Finished)
                            {
                                _configurationTaskStates.TryRemove(key, out taskState);
                                return true;
                            }
                            if (taskState.ConfigurationState == ConfigurationState.Aborted)
                            {
                                _configurationTaskStates.TryRemove(key, out taskState);
                                return false;
                            }

                            if (taskState.ConfigurationState == ConfigurationState.Flashing)
                            {
                                if (Math.Abs(startState - taskState.ProcessState) > 0.001)
                                {
                                    if (updateTaskState != null)
                                    {
                                        updateTaskState(taskState.ProcessState);
                                    }
                                }
                            }
                        }
                    }

                    Thread.Sleep(100);
                }
                // Reached only after cancellation. Removing the key makes later state-change
                // events for this signature get dropped.
                ConfigurationTaskState removedState;
                _configurationTaskStates.TryRemove(key, out removedState);
                return false;
            });

            // Wait returns false on timeout instead of throwing. Cancel is called in both cases so
            // a loop that is still running stops at its next check.
            task.Wait(waitingTime);
            cancellationTokenSource.Cancel();
            // IsCompleted is true once the task has returned a value, so Result does not block
            // here.
            if (task.IsCompleted)
            {
                return task.Result;
            }
            // The task is aborted only when it has not finished within waitingTime; the port
            // server can then report ConfigurationTaskRemoved.
            if (_portServer != null)
            {
                _portServer.AbortTask(taskSignature);
            }
            return false;
        }


        /// <summary>
        /// Turns the device's wire settings into bytes, sends them as an UpdateWireConfig task and
        /// waits up to waitingTimeout. Returns false at once for a null device or one without
        /// DeviceCapability.
        /// </summary>
        public bool WriteSettings(PetrolXDevice petrolXDevice, TimeSpan waitingTimeout)
        {
            if (petrolXDevice == null || petrolXDevice.DeviceCapability == null)
            {
                return false;
            }

            var data = petrolXDevice.GetWireSettingsData();

            var taskSignature = new ConfigurationTasksSignature()
            {
                ConfigurationTasksType = ConfigurationTasksType.UpdateWireConfig,
                CreateDate = DateTime.Now,
                UniqueID = petrolXDevice.UniqueId
            };

            // As before a firmware upload: no bus scan after it.
            _portServer.GetTerminalListAfterUpdate = false;
            var result =  ExecuteTask(taskSignature, waitingTimeout, () => _portServer.SendConfiguration(taskSignature, data));

            // The data subscription is renewed whether the write succeeded or not.
            _portServer.SubscribeTerminalToDataEvents(petrolXDevice.UniqueId);

            return result;
        }

        /// <summary>
        /// Sends the calibration command directly and does not wait. It returns true after sending,
        /// without any confirmation from the device.
        /// </summary>
        public bool CalibrateParameter(PetrolXDevice petrolXDevice, byte parameterType)
        {
            if (petrolXDevice == null || petrolXDevice.DeviceCapability == null)
            {
                return false;
            }

            var data = petrolXDevice.GetCalibrateParameterData(parameterType);


            _portServer.SendCommand(petrolXDevice.UniqueId, (int)NetQueryCommandsCode.RemoteCalibrate, data);

            _portServer.SubscribeTerminalToDataEvents(petrolXDevice.UniqueId);

            return true;
        }


        /// <summary>
        /// Returns null for a wire that has had no pack since the last search.
        /// </summary>
        public DataPackExtension GetPortValue(PetrolXWireType wireType)
        {
            DataPackExtension value;

            if (_portValues.TryGetValue(wireType, out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Empties the queue it is given, handling events one at a time in queue order.
        /// </summary>
        private void GetEventsQuene(Queue<DeviceEventInfo> events)
        {
            if (events != null)
            {
                while (events.Count != 0)
                {
                    DeviceEventInfo eventInfo = events.Dequeue();
                    OnGetDeviceEvent(eventInfo);
                }
            }

        }

        private void OnGetDeviceEvent(DeviceEventInfo deviceEvent)
        {
            if (deviceEvent == null)
            {
                return;
            }

            switch (deviceEvent.Type)
            {
                case DeviceEventInfoType.ConfigurationTaskStateChanged:
                    {
                        // Event data is laid out as a task state followed by the task's signature.
                        using (var stream = new MemoryStream(deviceEvent.Data))
                        {
                            using (var reader = new BinaryReader(stream))
                            {
                                var taskState = ConvertHelper.ReadConfigurationTaskStateFromStream(reader);
                                var taskInfo = ConvertHelper.ReadConfigurationTasksSignatureFromStream(reader);
                                reader.Close();
                                stream.Close();
                                var key = ConvertHelper.GetSpecificHashCode(taskInfo);
                                // Only signatures that ExecuteTask is waiting on are updated;
                                // states for other tasks are dropped.
                                if (_configurationTaskStates.ContainsKey(key))
                                {
                                    _configurationTaskStates.AddOrUpdate(key, taskState, (existingKey, oldValue) => taskState);
                                }
                            }
                        }
                        break;
                    }
                // Data is a terminal id followed by the raw pack bytes. The id is read only to
                // move the stream past it. An empty remainder means there is no pack.
                case DeviceEventInfoType.DataPackReceived:
                    {
                        byte[] data = null;
                        using (var stream = new MemoryStream(deviceEvent.Data))
                        {
                            using (var reader = new BinaryReader(stream))
                            {
                                UniqueTerminalId terminalId = ConvertHelper.ReadUniqueTerminalIdFromStream(reader);
                                if (reader.BaseStream.Length - reader.BaseStream.Position != 0)
                                {
                                    data = reader.ReadBytes((int)(reader.BaseStream.Length - reader.BaseStream.Position));
                                }
                            }
                        }

                        if (data == null)
                        {
                            return;
                        }
                        // Bytes that cannot be read as a local pack are ignored.
                        var pack = Scout.MT600.PackTransport.PackTransport.ReadLocalPack(data, _factory);
                        if (pack == null)
                        {
                            return;
                        }
                        OnGetPack(pack);
                        break;
                    }
                // A removed task counts as aborted. An existing state object is marked Aborted; a
                // null or missing entry gets a new Aborted state, so a waiting ExecuteTask returns
                // false. Unlike state changes, this adds an entry even when no wait is registered.
                case DeviceEventInfoType.ConfigurationTaskRemoved:
                    {
                        using (var stream = new MemoryStream(deviceEvent.Data))
                        {
                            using (var reader = new BinaryReader(stream))
                            {
                                ConfigurationTasksSignature taskInfo = ConvertHelper.ReadConfigurationTasksSignatureFromStream(reader);
                                var key = ConvertHelper.GetSpecificHashCode(taskInfo);

                                ConfigurationTaskState abortedState = new ConfigurationTaskState()
                                {
                                    ConfigurationState = ConfigurationState.Aborted
                                };

                                _configurationTaskStates.AddOrUpdate(key, abortedState,
                                    (existingKey, oldValue) =>
                                    {
                                        if (oldValue != null)
                                        {
                                            oldValue.ConfigurationState = ConfigurationState.Aborted;
                                            return oldValue;
                                        }
                                        return abortedState;
                                    });
                            }
                        }
                        break;
                    }
                // These event types are received but not acted on here.
                case DeviceEventInfoType.ConfigurationTaskCreated:
                case DeviceEventInfoType.DeviceConnected:
                case DeviceEventInfoType.DeviceDisconnected:
                case DeviceEventInfoType.DeviceConfigurationReceived:
                case DeviceEventInfoType.WorkModeChanged:
                case DeviceEventInfoType.TerminalListReceived:
                case DeviceEventInfoType.LogStringReceived:
                case DeviceEventInfoType.ConfigutrationTaskAddComment:
                    return;
            }
        }

        /// <summary>
        /// Every pack is logged, but only packs from MonitoringNetNumber are dispatched. Data packs
        /// and each DataPack inside a MultiPack update port values. SetIdPack, NodePack and
        /// NodeExPack go to their own handlers, and settings packs go to theirs.
        /// </summary>
        private void OnGetPack(BasePack pack)
        {
            if (pack == null) { return; }
            if (_logger != null)
            {
                _logger.Write(pack);
            }

            if (pack.LocalSender == MonitoringNetNumber)
            {
                if (pack is DataPack)
                {
                    OnGetDataPack((DataPack)pack);
                }
                if (pack is MultiPack)
                {
                    foreach (DataPack dataPack in (MultiPack)pack)
                    {
                        OnGetDataPack(dataPack);
                    }
                }
                else
                    if (pack is SetIdPack)
                    {
                        OnGetSetIdPack((SetIdPack)pack);
                        return;
                    }
                    else
                        if (pack is NodePack)
                        {
                            OnGetNodePack((NodePack)pack);
                            return;
                        }
                if (pack is NodeExPack)
                {
                    OnGetNodePack((NodeExPack)pack);
                    return;
                }
                else
                    if (pack is MainSettingsDataPack &&
                        (int)pack.Type == (int)NetQueryCommandsCode.RemoteSettingsRead)
                    {
                        OnGetMainSettingsPack((MainSettingsDataPack)pack);
                        return;
                    }
                    else
                        if (pack is WireSettingsDataPack &&
                            (int)pack.Type == (int)NetQueryCommandsCode.RemoteWiresSettingsRead)
                        {
                            OnGetWireSettingsPack((WireSettingsDataPack)pack);
                        }
            }

        }

        /// <summary>
        /// Changes only the device's DeviceId, to the new id from the pack as a string; the pack is
        /// ignored before a device exists.
        /// </summary>
        private void OnGetSetIdPack(SetIdPack pack)
        {
            if (_petrolXDevice == null) { return; }

            _petrolXDevice.DeviceId = pack.NewId.ToString();
        }

        /// <summary>
        /// The pack's NetPort is mapped to a wire type through the device. Ports with no wire type
        /// are dropped, and the latest pack for a wire replaces the earlier one.
        /// </summary>
        private void OnGetDataPack(DataPack pack)
        {
            if (_petrolXDevice == null) { return; }

            var ptype = _petrolXDevice.GetWireTypeByPortNumber((byte)pack.NetPort);
            if (ptype != null)
            {
                var dataPackExtension = new DataPackExtension(pack);
                _portValues.AddOrUpdate(ptype.Value, dataPackExtension, (key, oldValue) => dataPackExtension);
            }
        }


        /// <summary>
        /// Creates the device from the first node pack, or rebuilds it if the net number changed.
        /// It then copies the version fields; on a freshly rebuilt device this writes the same
        /// values again.
        /// </summary>
        private void OnGetNodePack(NodePack nodePack)
        {
            if (_petrolXDevice == null)
            {
                _petrolXDevice = new PetrolXDevice(nodePack.NetNumber, nodePack.DeviceType,
                                     nodePack.HardwareVersion, nodePack.BootloaderVersion,
                                     nodePack.FirmwareVersion, nodePack.BuildNumber);
                return;
            }
            if (_petrolXDevice.NetNumber != nodePack.NetNumber)
            {
                _petrolXDevice = new PetrolXDevice(nodePack.NetNumber, nodePack.DeviceType,
                                     nodePack.HardwareVersion, nodePack.BootloaderVersion,
                                     nodePack.FirmwareVersion, nodePack.BuildNumber);
            }

            _petrolXDevice.BootloaderVersion = nodePack.BootloaderVersion;
            _petrolXDevice.BuildNumber = nodePack.BuildNumber;
            _petrolXDevice.DeviceType = nodePack.DeviceType;
            _petrolXDevice.FirmwareVersion = nodePack.FirmwareVersion;
            _petrolXDevice.HardwareVersion = nodePack.HardwareVersion;
        }
        /// <summary>
        /// Same as the NodePack overload, except that after rebuilding for a changed net number it
        /// returns at once.
        /// </summary>
        private void OnGetNodePack(NodeExPack nodePack)
        {
            if (_petrolXDevice == null)
            {
                _petrolXDevice = new PetrolXDevice(nodePack.NetNumber, nodePack.DeviceType,
                                     nodePack.HardwareVersion, nodePack.BootloaderVersion,
                                     nodePack.FirmwareVersion, nodePack.BuildNumber);
                return;
            }
            if (_petrolXDevice.NetNumber != nodePack.NetNumber)
            {
                _petrolXDevice = new PetrolXDevice(nodePack.NetNumber, nodePack.DeviceType,
                                     nodePack.HardwareVersion, nodePack.BootloaderVersion,
                                     nodePack.FirmwareVersion, nodePack.BuildNumber);
                return;
            }

            _petrolXDevice.BootloaderVersion = nodePack.BootloaderVersion;
            _petrolXDevice.BuildNumber = nodePack.BuildNumber;
            _petrolXDevice.DeviceType = nodePack.DeviceType;
            _petrolXDevice.FirmwareVersion = nodePack.FirmwareVersion;
            _petrolXDevice.HardwareVersion = nodePack.HardwareVersion;
        }

        /// <summary>
        /// The pack's Dump can be parsed only with the device's DeviceCapability. Whatever
        /// ReadMainPreferences returns is stored even when it also reports an exception.
        /// </summary>
        private void OnGetMainSettingsPack(MainSettingsDataPack settingsPack)
        {
            if (_petrolXDevice == null) { return; }

            if (_petrolXDevice.DeviceCapability == null)
            {
                return;
            }

            Exception exception;
            var mainPreferences = DeviceSettings.ReadMainPreferences(settingsPack.Dump,
                _petrolXDevice.DeviceCapability, out exception);
            _petrolXDevice.MainPreferences = mainPreferences;
            if (exception != null)
            {
                WriteError(exception);
            }
        }

        /// <summary>
        /// Sets the Wires that FindPetrolXDevice checks. The result is stored even when parsing
        /// reports an exception.
        /// </summary>
        private void OnGetWireSettingsPack(WireSettingsDataPack settingsPack)
        {
            if (_petrolXDevice == null) { return; }

            if (_petrolXDevice.DeviceCapability == null)
            {
                return;
            }

            Exception exception;
            var wires = DeviceSettings.ReadDeviceWireParameters(settingsPack.Dump, _petrolXDevice.DeviceCapability, out exception);
            _petrolXDevice.Wires = wires;
            if (exception != null)
            {
                WriteError(exception);
            }
        }

        #endregion

        /// <summary>
        /// Runs Dispose if it was not called, so the port server is stopped and released even when
        /// the owner forgets.
        /// </summary>
        ~PetrolXConnect()
        {
            if (!_isDisposed)
            {
                Dispose();
            }
        }

        #region IDisposable

        /// <summary>
        /// Disconnects, disposes the port server and unhooks its events. Any exception is passed to
        /// WriteError, and then _isDisposed stays false.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (!_isDisposed)
                {
                    Disconnect();
                    _portServer.Dispose();
                    _portServer.OnGetEventsQuene -= GetEventsQuene;
                    _portServer.OnError -= WriteError;
                    _isDisposed = true;
                }
            }
            catch (Exception exception)
            {
                WriteError(exception);
            }
        }

        #endregion
        /// <summary>
        /// Handler for the port server's OnError event and for the exceptions caught in this class.
        /// </summary>
        private void WriteError(Exception exception)
        {
            
        }
        #region connection
        /// <summary>
        /// Returns IsConnected after StartServer, so a start that does not throw but fails to
        /// connect still gives false, with errorText from StartServer.
        /// </summary>
        public bool Connect(out string errorText)
        {
            try
            {
                _portServer.StartServer(out errorText);
                return IsConnected;
            }
            catch (Exception exception)
            {
                // The inner try makes sure errorText is still set and false returned even if
                // WriteError throws.
                try
                {
                    WriteError(exception);
                    errorText = exception.Message;
                    return false;
                }
                catch
                {
                    {
                        errorText = exception.Message;
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Stops the server only while connected. It also returns true when there was nothing to
        /// stop, and false only when stopping throws.
        /// </summary>
        public bool Disconnect()
        {
            try
            {
                if (IsConnected)
                {
                    _portServer.StopServer();
                }
                return true;
            }
            catch (Exception exception)
            {
                WriteError(exception);
                return false;
            }
        }

        /// <summary>
        /// Sends a slave work mode task to the fixed net number 0x08 and waits up to 6 s; the
        /// result is not returned.
        /// </summary>
        public void SetTerminalToSlaveWorkMode()
        {
            var workModeTask = new ConfigurationTasksSignature()
            {
                ConfigurationTasksType = ConfigurationTasksType.SetWorkMode,
                CreateDate = DateTime.Now,
                UniqueID = new UniqueTerminalId(ProtocolCode.ProtocolPetrolX, 0x08, string.Empty)
            };
            ExecuteTask(workModeTask, TimeSpan.FromSeconds(6),
                () => _portServer.SetWorkMode(workModeTask, (byte)ConfigurationWorkMode.SlaveWorkMode));
        }

        #endregion
    }
}
