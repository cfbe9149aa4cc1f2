using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600;
using Scout.MT600.Configuration;
using Scout.MT600.EventLog;
using Scout.MT600.EventLog.DebugData;
using Scout.MT600.Packs;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using Scout.Tests.Transport;
using ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel;
using ScoutConfig.Main.ControlsExtensions.Map;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Informator;
using Xunit;

namespace Scout.Tests.Main
{
    /// <summary>
    /// The serial terminal fixture with the device model following the transport from the first
    /// scan on, and a terminal that holds settings made by the program: a device of the
    /// capabilities database as the main window's virtual list builds it, with edits.
    /// </summary>
    public sealed class MainWindowFixture : SerialTerminalFixture
    {
        public DeviceModel Model { get; private set; }

        protected override void Attach(ITransportInformator informator)
        {
            Model = new DeviceModel(informator);
            var device = new ScoutDevice(CapabilityDevicesList.Instance.GetDevice(1, 1, 1), "", 0);
            device.Wires.ForEach(wire => wire.ProtocolCapability = wire.SupportedProtocols.First());
            device.MainPreferences.Single(p => p.Type.Name == "APN").Value = "fleet.example";
            device.MainPreferences.Single(p => p.Type.Name == "ONLINE_PERIOD").Value = "30";
            device.Wires[0].Protocol = Protocols.FI;
            device.Wires[1].Protocol = Protocols.AI;
            Terminal.Settings = device.GetConfigTable();
            Terminal.WireSettings = device.GetWireConfigTable();
        }
    }

    /// <summary>
    /// The main window's jobs on a local port, as MainWindow makes its calls (009
    /// Main/Windows/MainWindow.cs; the window itself is WPF): on the device the list gives, through
    /// the transport, against the terminal stand-in.
    /// </summary>
    [Collection(SerialTerminalTests.Name)]
    public class MainWindowJobsTests : IClassFixture<MainWindowFixture>
    {
        private static readonly Random Random = new Random();
        private readonly MainWindowFixture _f;

        public MainWindowJobsTests(MainWindowFixture fixture)
        {
            _f = fixture;
            _f.Ready();
        }

        /// <summary>
        /// The terminal's own node, the device the user picks in the list.
        /// </summary>
        private ScoutDevice Node()
        {
            ScoutDevice node = null;
            SerialTerminalTests.Until(() => (node = _f.Model.Read(() => _f.Model.Devices.SelectMany(d => d.Nodes).FirstOrDefault(n => n.NetNumber == 8))) != null);
            return node;
        }

        /// <summary>
        /// The CurrentDevice setter on a local port: the data subscription, and an empty calibration
        /// table command, which reads the device's table.
        /// </summary>
        private void Pick(ScoutDevice device)
        {
            _f.Connect.SubscribeTerminalToDataEvents(device.Identificator);
            _f.Connect.SendCalibrationTable(device.Identificator, new byte[0]);
        }

        private void Finished(ConfigurationTasksType type, DateTime since)
        {
            SerialTerminalTests.Finished(_f, type, since, 30);
        }

        private static string Temp(string extension)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }

        [Fact]
        public void RefreshFillsTheDeviceModelWithTheTerminalAndItsNode()
        {
            var node = Node();
            var row = _f.Model.Read(() => Assert.Single(_f.Model.Devices));
            Assert.Equal(ProtocolCode.Privador, row.ProtocolCode);
            Assert.Same(node, _f.Model.Read(() => Assert.Single(row.Nodes)));
            Assert.Equal(_f.Terminal.Id.ToString(), node.SerialId);
            Assert.Equal("MT-600 main unit", node.Type);
            // The transport reports the node's events under this id: they find the picked device.
            var id = new UniqueTerminalId(ProtocolCode.Privador, 8, _f.Terminal.Id.ToString());
            Assert.Same(node, _f.Model.Read(() => _f.Model.Devices.FindById(id)));
        }

        [Fact]
        public void ReadSettingsBuildTheDeviceThroughTheCapabilities()
        {
            var node = Node();
            Assert.True(node.CanConfig);
            Assert.Equal(new[] { "IN1", "IN2", "OUT1" }, node.Wires.Select(w => w.Name));
            // The device made from what was read gives back the images the terminal holds.
            SerialTerminalTests.Until(() => _f.Model.Read(() => node.GetConfigTable().SequenceEqual(_f.Terminal.Settings)
                                                                && node.GetWireConfigTable().SequenceEqual(_f.Terminal.WireSettings)));
            Assert.Empty(_f.Model.Errors);
        }

        [Fact]
        public void MainWireAndOnePortSettingsAreWrittenThenTheTerminalReset()
        {
            var node = Node();
            var id = node.Identificator;
            var port = Random.Next(1000, 9999).ToString();
            // The edits are made on a device of their own: the model's device shows them only once
            // the node is read again.
            var edited = new ScoutDevice(node.Capability, node.SerialId, node.NetNumber);
            lock (_f.Model.Lock)
            {
                edited.MainPreferences = DeviceSettings.ReadMainPreferences(node.GetConfigTable(), node.Capability, out _);
                edited.FillWiresValues(DeviceSettings.ReadDeviceWireParameters(node.GetWireConfigTable(), node.Capability, out _));
            }
            edited.MainPreferences.Single(p => p.Type.Name == "SERVER_PORT").Value = port;
            var wire = edited.Wires[1];
            wire.Protocol = wire.Protocol == Protocols.AI ? Protocols.DI : Protocols.AI;
            var table = edited.GetConfigTable();
            var wires = edited.GetWireConfigTable();
            var resets = _f.Terminal.Resets;

            // Main: the password hash salted with the terminal's serial, then the table; short
            // enough to go as settings, not as a file. A finished task resets the terminal.
            Assert.True(table.Length <= edited.MaxSettingsLenght);
            var hash = CryptoHelper.CreateDevicePasswordHash(_f.Terminal.Password.PadRight(16, '\0'), uint.Parse(id.SerialId));
            _f.Connect.SendMainConfig(id, hash.Concat(table).ToArray(), out var main);
            Finished(ConfigurationTasksType.UpdateMainConfig, main.CreateDate);
            _f.Connect.TerminalReset(id);
            Assert.Equal(table, _f.Terminal.Settings);

            _f.Connect.SendWireConfig(id, wires, out var wiresTask);
            Finished(ConfigurationTasksType.UpdateWireConfig, wiresTask.CreateDate);
            _f.Connect.TerminalReset(id);
            Assert.Equal(wires, _f.Terminal.WireSettings);

            // One port (WritePortPreferences): its table in a file pack, sent as a command.
            var file = (FileTransferPack)PacksFactory.Instance.CreatePack(PackType.TransferFile);
            file.FileType = TransferFileType.OneWirePreferenceItem;
            file.Dump = edited.GetWireConfigTable(wire);
            _f.Connect.SendOneWireConfig(id, (ushort)file.Type, file.GetDataBytes().ToArray(), out var one);
            Finished(ConfigurationTasksType.SendCommand, one.CreateDate);
            _f.Connect.TerminalReset(id);
            Assert.Equal(file.Dump, _f.Terminal.Files[TransferFileType.OneWirePreferenceItem]);

            SerialTerminalTests.Until(() => _f.Terminal.Resets >= resets + 3);
            // The transport reads the node again after each write: the model holds the edit.
            SerialTerminalTests.Until(() => _f.Copy(_f.Nodes).Any(n => n.Settings.SequenceEqual(table) && n.WireSettings.SequenceEqual(wires)));
            SerialTerminalTests.Until(() => _f.Model.Read(() => node.MainPreferences.Single(p => p.Type.Name == "SERVER_PORT").Value.ToString() == port
                                                                && node.Wires[1].Protocol == wire.Protocol));
        }

        [Fact]
        public void LiveDataReachesPortAndSensorValuesAndTheMap()
        {
            var node = Node();
            var time = new DateTime(2026, 3, 1, 9, 30, 0);
            _f.Terminal.Values.Clear();
            _f.Terminal.Values.Add(new StateUShortPack { Type = PackType.VLT, NetNumber = 8, NetPort = 1, State = 12345, DateTime = time });
            _f.Terminal.Values.Add(new NaviPack { Type = PackType.NVD, NetNumber = 8, NetPort = 2, SensorNumber = 1, Latitude = 55.75, Longitude = 37.62, DateTime = time });
            _f.Terminal.Values.Add(new StatusPack { Type = PackType.Status, NetNumber = 8, NetPort = 2, SensorNumber = 2, StatusName = "Engine on", DateTime = time });
            _f.Terminal.Values.Add(new SmsPack { Type = PackType.Sms, NetNumber = 8, NetPort = 2, SensorNumber = 3, PhoneNumber = "+70001112233", Text = "OK", DateTime = time });
            _f.Terminal.Values.Add(new TextMessagePack { Type = PackType.TextMessage, NetNumber = 8, NetPort = 2, SensorNumber = 4, Message = "Hello", DateTime = time });
            var flags = new StateFlagsPack { Type = PackType.SFlags, NetNumber = 8, NetPort = 2, SensorNumber = 5, DateTime = time };
            flags.StatusFlags.AddRange(new[] { StateFlagsPack.StatusType.Ignition, StateFlagsPack.StatusType.Moving });
            _f.Terminal.Values.Add(flags);
            // The views read the dictionary when it tells of an added reading: it holds it by then.
            var heldWhenTold = new List<bool>();
            node.Wires[2].SensorValues.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                    heldWhenTold.Add(node.Wires[2].SensorValues.ContainsKey(((KeyValuePair<byte, SensorValues>)e.NewItems[0]).Key));
            };
            Pick(node);
            try
            {
                SerialTerminalTests.Until(() => _f.Model.Read(() => node.Wires[2].SensorValues.Count == 5 && node.Wires[1].SensorValues.ContainsKey(0)));
                var told = _f.Model.Read(() => heldWhenTold.ToArray());
                Assert.NotEmpty(told);
                Assert.All(told, Assert.True);
                var voltage = node.Wires[1].SensorValues[0];
                Assert.Equal(12345, voltage.LastPack.GetFiltererOrSourceValue());
                Assert.Equal(12345, voltage.LastDataPacks.FilterPoints.Collection.Last().Value);
                // The map view moves its marker with AdapterNaviPack on the sensor's last pack.
                Assert.True(AdapterNaviPack.ConverterNaviPack(node.Wires[2].SensorValues[1].LastPack.Pack));
                Assert.Equal(55.75, AdapterNaviPack.Latitude, 4);
                Assert.Equal(37.62, AdapterNaviPack.Longitude, 4);
                // The flags' value, and what the status, flags, SMS and text views' converters read.
                var flagsRead = (StateFlagsPack)node.Wires[2].SensorValues[5].LastPack.Pack;
                Assert.Equal(flags.StatusFlags, flagsRead.StatusFlags);
                Assert.Equal(flags.FlagsValue, node.Wires[2].SensorValues[5].LastPack.GetFiltererOrSourceValue());
                Assert.Equal("Engine on", ((StatusPack)node.Wires[2].SensorValues[2].LastPack.Pack).StatusName);
                var sms = (SmsPack)node.Wires[2].SensorValues[3].LastPack.Pack;
                Assert.Equal("+70001112233 OK", sms.PhoneNumber + " " + sms.Text);
                Assert.Equal("Hello", ((TextMessagePack)node.Wires[2].SensorValues[4].LastPack.Pack).Message);
            }
            finally
            {
                _f.Connect.UnsubscribeTerminalToDataEvents(node.Identificator);
            }
        }

        [Fact]
        public void EventLogIsReadWithItsData()
        {
            var node = Node();
            var id = node.Identificator;
            var day = new DateTime(2026, 2, 3, 10, 0, 0, DateTimeKind.Local);
            _f.Terminal.EventsLog.Clear();
            _f.Terminal.EventsLog.Add(new EventInfo((EventType)1, day, 0x100, 0x200, 1));
            _f.Terminal.EventsLog.Add(new EventInfo((EventType)2, day.AddMinutes(5), 0x200, 0x300, 2));
            _f.Terminal.Memory = new byte[0x100].Concat(Record("2|1|GSM|2026-02-03 10:00:01|Registered")).Concat(Record("1|3|Main|2026-02-03 10:05:02|Reset")).ToArray();

            // OnbtnGetEventsLog_Click: the chosen days, the last one whole.
            var since = DateTime.Now;
            _f.Connect.GetEventsLog(id, day.Date, day.Date.AddDays(1));
            Finished(ConfigurationTasksType.GetEventsLog, since);
            SerialTerminalTests.Until(() => _f.Model.Read(() => _f.Model.TerminalEvents.ContainsKey(id) && _f.Model.TerminalEvents[id].Count == 2));
            var events = _f.Model.TerminalEvents[id];

            // GetEventData: one range from the lowest start to the highest end of the chosen kinds.
            since = DateTime.Now;
            _f.Connect.GetDebugData(id, events.Keys.Min(e => e.StartAddress), events.Keys.Max(e => e.EndAddress));
            Finished(ConfigurationTasksType.GetDebugData, since);
            SerialTerminalTests.Until(() => _f.Model.Read(() => events.Values.All(v => v.Count == 1)));
            Assert.Equal(new[] { "Registered", "Reset" }, events.OrderBy(e => e.Key.StartAddress).Select(e => e.Value.Single().Text));
        }

        /// <summary>
        /// An event record of the terminal's log memory, in a piece of its own.
        /// </summary>
        private static byte[] Record(string text)
        {
            return Encoding.ASCII.GetBytes((text + "\r").PadRight(Mt600TerminalPiece, '\r'));
        }

        private const int Mt600TerminalPiece = TerminalStandIn.Mt600Terminal.DebugDataPiece;

        [Fact]
        public void DebugMessagesAndDebugInfoAreReadToTheirEnd()
        {
            var id = Node().Identificator;
            var day = new DateTime(2026, 4, 1, 0, 0, 0, DateTimeKind.Utc);
            _f.Terminal.DebugMessages.Clear();
            for (uint i = 0; i < 3; i++)
            {
                _f.Terminal.DebugMessages.Add(new DebugMessage { Type = EventErrorState.Information, Date = day.AddHours(i + 1), Index = i, Info = "step " + i });
            }

            // The debug data view's command (it clears the view's list first, a WPF collection)
            // raises GetDebugMessages; MainWindow asks for the old messages when the device's debug
            // log version is not 2, as here. The terminal answers in pieces until one is empty.
            var view = DebugDataViewModel.Instance;
            view.DateFrom = day;
            view.DateTo = day.AddDays(1);
            Assert.Equal(0, Node().Capability.DebugLogVersion);
            lock (_f.Model.Lock)
            {
                _f.Model.DebugMessages.Clear();
            }
            _f.Connect.GetDebugMessages(id, view.DateFrom, view.DateTo);
            SerialTerminalTests.Until(() => view.MainInfo == "Запрос данных завершен");
            Assert.Equal(new[] { "step 0", "step 1", "step 2" }, _f.Model.Read(() => _f.Model.DebugMessages.Select(m => m.Info).ToArray()));

            // Version 2: debug info, by index, until the terminal has no more.
            view.MainInfo = "";
            view.IsDebugInfoReceivingNow = true;
            _f.Connect.GetDebugInfo(id, day, day.AddDays(1));
            SerialTerminalTests.Until(() => !view.IsDebugInfoReceivingNow);
            Assert.Equal("Запрос данных завершен", view.MainInfo);
            Assert.Equal(6, _f.Model.Read(() => _f.Model.DebugMessages.Count));
        }

        [Fact]
        public void FirmwareFileGoesInBlocksOfTheDeviceSizeThenTheTerminalResets()
        {
            var node = Node();
            var path = Temp(".bin");
            var image = new byte[700];
            Random.NextBytes(image);
            File.WriteAllBytes(path, image);
            var resets = _f.Terminal.Resets;
            try
            {
                // OnbtnUpdateFirmWare_Click: the block size of the device, then the whole file.
                var data = File.ReadAllBytes(path);
                var blockSize = (ushort)node.FwBlockSize;
                _f.Connect.SendUpdate(new[] { node.Identificator }, ByteArrayConverter.ToByteArray(blockSize).Concat(data).ToArray(), out var signatures);
                Finished(ConfigurationTasksType.UpdateFirmWare, signatures[node.Identificator].CreateDate);
                var finished = DateTime.Now;
                Assert.Equal(image, _f.Terminal.Firmware);
                Assert.Equal(new uint[] { 0, 256, 512 }, _f.Terminal.FirmwareBlocks.Skip(_f.Terminal.FirmwareBlocks.Count - 3));
                SerialTerminalTests.Until(() => _f.Terminal.Resets > resets);
                // The transport lists the terminals again after an update, as the refresh queued
                // by the window does; the device comes back.
                Finished(ConfigurationTasksType.GetTerminalList, finished);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PasswordIdWorkModeAndResetReachTheTerminal()
        {
            var node = Node();
            var id = node.Identificator;

            // OnbtnSetPassword_Click: the old password's hash with the node's serial, the new
            // password encrypted with the old one.
            var old = _f.Terminal.Password.PadRight(16, '\0');
            var password = "pw" + Random.Next(1000, 9999);
            var serial = uint.Parse(_f.Model.Read(() => _f.Model.Devices.FindNodeById(id)).SerialId);
            var since = DateTime.Now;
            _f.Connect.SetPassword(id, CryptoHelper.CreateDevicePasswordHash(old, serial),
                                   CryptoHelper.EncryptBytesWithAes(new byte[16], old.ToByteArray(), password.PadRight(16, '\0').ToByteArray()));
            Finished(ConfigurationTasksType.SetPassword, since);
            Assert.Equal(password, _f.Terminal.Password);

            // OnbtnSetIdClick: the hash of the password with the device's serial.
            var newId = _f.Terminal.Id + 1;
            since = DateTime.Now;
            _f.Connect.SetId(id, CryptoHelper.CreateDevicePasswordHash(password.PadRight(16, '\0'), serial), newId);
            Finished(ConfigurationTasksType.SetId, since);
            Assert.Equal(newId, _f.Terminal.Id);
            SerialTerminalTests.Until(() => _f.Model.Read(() => node.SerialId == newId.ToString()));

            // OnbtnChangeWorkMode_Click: the mode from the button's tag; in work it offers
            // calibration (4), in calibration work (2).
            foreach (var tag in new byte[] { 4, 2 })
            {
                _f.Connect.SetWorkMode(node.Identificator, tag, out var mode);
                Finished(ConfigurationTasksType.SetWorkMode, mode.CreateDate);
                Assert.Equal((WorkModes)tag, _f.Terminal.Mode);
                SerialTerminalTests.Until(() => _f.Model.Read(() => node.WorkMode == (VirtualWorkMode)tag));
            }

            // OnbtnReset_Click; the online-mode button does nothing on a local port.
            var resets = _f.Terminal.Resets;
            since = DateTime.Now;
            _f.Connect.TerminalReset(node.Identificator);
            _f.Connect.ToggleOnlineMode();
            Finished(ConfigurationTasksType.Reset, since);
            Assert.Equal(resets + 1, _f.Terminal.Resets);
        }

        [Fact]
        public void CalibrationTableIsSentAndReadBackWhenTheDeviceIsPicked()
        {
            var node = Node();
            // OnbtnCalibration_Click offers the sensors whose data have a table: the frequency
            // input. The window gives the chosen sensor a table, fills it and on closing sends
            // the device's table.
            var sensor = _f.Model.Read(() => node.Wires.SelectMany(w => w.Sensors.Where(s => s.DataType.HaveCalibrationTable()).Select(s => new SensorAndItsWire(w, s))).Single());
            var points = new[] { 0, 10, 20 }.ToDictionary(volume => volume, volume => 100 + volume * Random.Next(5, 50));
            byte[] table;
            lock (_f.Model.Lock)
            {
                sensor.Sensor.SensorCalibrationTable = new CalibrationTableItem { Sensor = sensor.Sensor.Number, Port = sensor.Wire.NetNumber, DataType = sensor.Sensor.DataType, CalibrationTable = points };
                table = node.GetCalibrationTableFromWires().ToByteArray();
            }
            var since = DateTime.Now;
            _f.Connect.SendCalibrationTable(node.Identificator, table);
            Finished(ConfigurationTasksType.SendCommand, since);
            Assert.Equal(table, _f.Terminal.CalibrationTable);

            lock (_f.Model.Lock)
            {
                sensor.Sensor.SensorCalibrationTable = null;
            }
            Pick(node);
            _f.Connect.UnsubscribeTerminalToDataEvents(node.Identificator);
            SerialTerminalTests.Until(() => _f.Model.Read(() => sensor.Sensor.SensorCalibrationTable != null));
            Assert.Equal(points, sensor.Sensor.SensorCalibrationTable.CalibrationTable);
        }
    }
}
