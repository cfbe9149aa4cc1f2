/*
 * Drives LuaAdapter, set up by the shared StandFixture, the way the stand manager's view model
 * does: scripts that read main settings, write one setting to the terminal and read again; a
 * looping script that is paused, resumed and stopped; a script error caught on the calling thread;
 * a ScriptFile saved with its header; and scan and bind commands sent through the adapter's
 * transport while its scan flags are raised. The packs the adapter queues and the bindings the
 * terminal records are then checked. All test classes in the "Stand" collection share one adapter
 * and one serial link, so every test leaves the adapter stopped and its flags lowered.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.Enums;
using ScoutConfig.StandManagerPanel;
using ScoutConfig.Transport.ConfigurationService;
using Scout.Tests.Transport;
using Xunit;

namespace Scout.Tests.StandManager
{
    /// <summary>
    /// StandManagerViewModel (WPF) hands the script text and file name to LuaAdapter and calls
    /// Start, Pause and Stop; these run here on the adapter against the terminal stand-in.
    /// </summary>
    [Collection("Stand")]
    public class StandManagerTests
    {
        /// <summary>
        /// One fixture for the whole collection: its adapter, task list and log carry over from
        /// test to test.
        /// </summary>
        private readonly StandFixture _f;

        public StandManagerTests(StandFixture fixture)
        {
            _f = fixture;
            // Waits up to 30 s for tasks left open by an earlier test to end, and scans again if
            // node 8 is no longer known.
            _f.Serial.Ready();
        }

        [Fact]
        public void ScriptFileReadsTheSettingsWritesOneBackAndIsPausedAndStopped()
        {
            // First throws if the capability of device 1,1,1 has no main preference whose name
            // ends in PERIOD.
            var preference = _f.Capability.MainPreferences.First(p => p.Name.EndsWith("PERIOD"));
            var file = Path.Combine(Path.GetTempPath(), "stand-" + Guid.NewGuid().ToString("N") + ".lua");
            // read() returns the count of SettingsData, or 0 when getmainsettings gives none. The
            // setting is set to "77" for the fixture's device, then the write task is started for
            // net number 8 and "written" is printed only if it returns true.
            File.WriteAllText(file, "function read() local data = getmainsettings().SettingsData return data and data.Count or 0 end\n"
                                    + "print(\"read \" .. read())\n"
                                    + $"setmainsettingsparameter(\"{_f.Device.SerialId}\", \"{_f.Device.ProtocolCode}\", \"{preference.Group.Name}\", \"{preference.Name}\", \"77\")\n"
                                    + $"if startwritemainconfigtask(\"{_f.Device.SerialId}\", \"{_f.Device.ProtocolCode}\", 8, \"\") then print(\"written\") end\n"
                                    + "print(\"read again \" .. read())\n");
            // The text must already be held in memory here: the file is deleted on the next line,
            // and script.Text is used after that.
            var script = new ScriptFile(file);
            File.Delete(file);
            _f.Adapter.ScriptFileName = script.FileName;
            _f.Run(script.Text, 60);
            var log = _f.LogCopy();
            Assert.Contains("written", log);
            Exception error;
            // Reads the terminal's own settings bytes, so the write is checked where it landed and
            // not only in the adapter's copy.
            var held = DeviceSettings.ReadMainPreferences(_f.Serial.Terminal.Settings, _f.Capability, out error);
            Assert.Equal("77", held.First(p => p.Type.Name == preference.Name).Value.ToString());
            // The second read counts 16 more than the terminal's settings length: with 100
            // settings bytes the line would be "read again 116".
            Assert.Contains("read again " + (16 + _f.Serial.Terminal.Settings.Length), log);

            // A script waiting in sleep is held by Pause, let go by a second Pause and ended by Stop.
            _f.Adapter.ScriptText = "while true do sleep(20) end";
            _f.Adapter.Start();
            // Pause is sent only once the loop is running, so that it acts on a live script.
            SerialTerminalTests.Until(() => _f.State == AdapterState.Running, 5);
            _f.Adapter.Pause();
            SerialTerminalTests.Until(() => _f.State == AdapterState.Paused, 5);
            _f.Adapter.Pause();
            // Checked at once, with no wait: the second Pause has already set the state back to
            // Running when it returns.
            Assert.Equal(AdapterState.Running, _f.State);
            _f.Adapter.Stop();
            SerialTerminalTests.Until(() => _f.State == AdapterState.Stopped, 5);
            Assert.Equal("Прервано пользователем.", _f.LogCopy().Last());

            // A script error is printed; the run then unlocks the main window through the
            // Dispatcher (WPF), so here the callback runs on this thread, where that step throws.
            _f.Adapter.ScriptText = "local settings = nil\nprint(settings.Count)";
            // ThreadPoolCallback is called directly, with a null argument, so that its final step
            // fails on this thread and reaches the test as a TargetInvocationException.
            var run = typeof(LuaAdapter).GetMethod("ThreadPoolCallback", BindingFlags.Instance | BindingFlags.NonPublic);
            var wpf = Assert.Throws<TargetInvocationException>(() => run.Invoke(_f.Adapter, new object[] { null }));
            Assert.IsType<FileNotFoundException>(wpf.InnerException);
            log = _f.LogCopy();
            // The error prefix is the second-to-last log line and Lua's message is the last;
            // "attempt to index" is Lua's message for indexing nil.
            Assert.Equal("Ошибка сценария: ", log[log.Count - 2]);
            Assert.Contains("attempt to index", log.Last());
        }

        [Fact]
        public void ScriptFileSavedAfterAnEditKeepsItsHeaderAsComments()
        {
            var file = Path.Combine(Path.GetTempPath(), "stand-" + Guid.NewGuid().ToString("N") + ".lua");
            // As the constructor leaves a loaded script; the picture lookup of ImageNames is WPF.
            var script = new ScriptFile { FileName = file, Name = "Stand check", Text = "print(2)" };
            // _imageNames is set through reflection, so the file gets an image line without the
            // WPF lookup.
            StandFixture.Set(script, "_imageNames", "none.png");
            script.SaveChanges();
            var saved = File.ReadAllText(file);
            File.Delete(file);
            // The name and the image name are each written as a "--" line ending in CRLF, followed
            // by the script text with no newline after it.
            Assert.Equal("--Stand check\r\n--none.png\r\nprint(2)", saved);
        }

        /// <summary>
        /// As the scans and binds send their commands: each after the last one's answer (two sent
        /// in the same tick would have the same task signature).
        /// </summary>
        private void Command(PackType type, byte[] data)
        {
            // Tasks created before the send are counted, so that only tasks added after it are
            // searched for the finished SendCommand.
            int sent;
            // Tasks is filled and updated from the transport's event threads, so every read of it
            // is taken under its lock.
            lock (_f.Tasks)
            {
                sent = _f.Tasks.Count;
            }
            _f.Adapter.ConfigTransport.SendCommand(_f.Adapter.TerminalId, (ushort)type, data);
            // Uses the default 15 s limit, which is shared by one send and its answer.
            SerialTerminalTests.Until(() =>
            {
                lock (_f.Tasks)
                {
                    return _f.Tasks.Skip(sent).Any(t => t.TaskSignature.ConfigurationTasksType == ConfigurationTasksType.SendCommand
                                                        && t.Task.State.ConfigurationState == ConfigurationState.Finished);
                }
            });
        }

        [Fact]
        public void ScanAnswersReachTheAdapterAndBindingsReachTheTerminal()
        {
            var terminal = _f.Serial.Terminal;
            // One sensor and one Bluetooth device, so each scan answer has exactly one descriptor
            // for Single below.
            terminal.WirelessSensors.Add(new WirelessDescriptor { Protocol = 5, Id = 4242, IdExt = 0x1A2B, UserId = "T-1", Rssi = -61 });
            terminal.BluetoothDevices.Add(new BluetoothDescriptor { DeviceName = "LLS", MAC = new byte[] { 0x0A, 0x1B, 0x2C, 0x3D, 0x4E, 0x5F }, Tag = "B7", Rssi = -70 });
            // ScanSensors and ScanDevices (both end in a WPF message box) raise these flags, send
            // these commands and read the packs the adapter queues.
            StandFixture.Set(_f.Adapter, "_isSendWirelessCommand", true);
            // With both flags raised, the adapter queues the packs that arrive into the two queues
            // read below.
            StandFixture.Set(_f.Adapter, "_isSendBluetoothCommand", true);
            try
            {
                var wireless = StandFixture.Get<ConcurrentQueue<BasePack>>(_f.Adapter, "_wirelessSensorsPackets");
                var bluetooth = StandFixture.Get<ConcurrentQueue<BasePack>>(_f.Adapter, "_bluetoothDevicesPackets");
                // Each command is sent only after the one before it has finished.
                foreach (var type in new[] { PackType.ScanWireless, PackType.GetWireless, PackType.GetWireless, PackType.GetBluetoothScan })
                {
                    Command(type, new byte[0]);
                }
                SerialTerminalTests.Until(() => bluetooth.OfType<ScanDataPack>().Any() && wireless.OfType<GetWirelessPack>().Any());
                var sensor = wireless.OfType<GetWirelessPack>().First().Descriptors.Single();
                Assert.Equal(Tuple.Create(4242u, (ushort)0x1A2B, "T-1", (short)-61), Tuple.Create(sensor.Id, sensor.IdExt, sensor.UserId, sensor.Rssi));
                var device = bluetooth.OfType<ScanDataPack>().First().Descriptors.Single();
                // MACHex is the MAC as uppercase hex, two digits per byte: 0x0A,0x1B,… gives
                // "0A1B2C3D4E5F".
                Assert.Equal(Tuple.Create("LLS", "0A1B2C3D4E5F", "B7"), Tuple.Create(device.DeviceName, device.MACHex, device.Tag));

                // BindWirelesSensor and BindDevice send these packs (and LuaBindDevice makes the MAC).
                var bindSensor = new BindWirelessPack { Protocol = sensor.Protocol, Id = sensor.Id, IdExt = sensor.IdExt, Port = 3, UserComment = "cab" };
                // Converted back to its 6 bytes, so MacSize is 6.
                var mac = HexStringConverter.FromHexString(device.MACHex);
                var bindDevice = new BindBluetoothDevicePack { PortNum = 4, SensorNum = 1, MacSize = (byte)mac.Length, MAC = mac };
                Command(PackType.BindWirelessSensor, bindSensor.GetDataBytes().ToArray());
                Command(PackType.BindBluetoothDevice, bindDevice.GetDataBytes().ToArray());
                // A command the transport sends again reaches the terminal again.
                SerialTerminalTests.Until(() => _f.Serial.Copy(terminal.Bindings).OfType<BindBluetoothDevicePack>().Any() && _f.Serial.Copy(terminal.Bindings).OfType<BindWirelessPack>().Any());
                // Last is taken because a command sent again adds a second entry to Bindings.
                var boundSensor = _f.Serial.Copy(terminal.Bindings).OfType<BindWirelessPack>().Last();
                Assert.Equal(Tuple.Create(4242u, (ushort)0x1A2B, (byte)3, "cab"), Tuple.Create(boundSensor.Id, boundSensor.IdExt, boundSensor.Port, boundSensor.UserComment));
                Assert.Equal(mac, _f.Serial.Copy(terminal.Bindings).OfType<BindBluetoothDevicePack>().Last().MAC);
                // The terminal's answers to the bind commands arrive among the wireless queue's
                // packs; all of them must report Ok.
                var answers = wireless.OfType<AnswerPack>().ToList();
                Assert.NotEmpty(answers);
                Assert.All(answers, a => Assert.Equal(AnswerErrorCodes.Ok, a.ErrCode));
            }
            finally
            {
                // Lowered in finally, so later tests do not have packs piling up in the adapter's
                // queues after a failure.
                StandFixture.Set(_f.Adapter, "_isSendWirelessCommand", false);
                StandFixture.Set(_f.Adapter, "_isSendBluetoothCommand", false);
            }
        }
    }
}
