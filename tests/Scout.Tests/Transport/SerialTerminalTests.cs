using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600;
using Scout.MT600.Crc;
using Scout.MT600.EventLog;
using Scout.MT600.Packs;
using Scout.MT600.Packs.Enums;
using Scout.MT600.ServerAdditionals;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Informator;
using ScoutConfig.Transport.Transport;
using TerminalStandIn;
using Xunit;

namespace Scout.Tests.Transport
{
    /// <summary>
    /// socat joins two ptys; the MT-600 stand-in runs on one end and LocalConnect on the other.
    /// Login and GetValidTerminals run once here, since every job needs the node they find.
    /// ComPortServer leaves a write task for a net number it has not found waiting until it is
    /// aborted, and its scan gives each net number one answer timeout, so a scan whose answer came
    /// late (a slow first answer) is run again, as a user would, before any test goes on.
    /// </summary>
    public class SerialTerminalFixture : IDisposable
    {
        public const uint FirstId = 7001;
        public readonly Mt600Terminal Terminal;
        public readonly LocalConnect Connect;
        public readonly List<Tuple<ConfigurationTaskState, ConfigurationTasksSignature>> States = new List<Tuple<ConfigurationTaskState, ConfigurationTasksSignature>>();
        public readonly List<Node> Nodes = new List<Node>();
        public readonly List<BasePack> Packs = new List<BasePack>();
        public readonly List<byte> Modes = new List<byte>();
        public ConfigurationTerminalInfo[] TerminalList;
        /// <summary>
        /// Tasks the transport has reported and not yet finished or removed, by type, date and net number.
        /// </summary>
        private readonly HashSet<Tuple<ConfigurationTasksType, DateTime, byte>> _open = new HashSet<Tuple<ConfigurationTasksType, DateTime, byte>>();
        /// <summary>
        /// When the newest scan was made (its task's date), and when the terminal list and node 8
        /// with its ID were last reported.
        /// </summary>
        private DateTime _scan;
        private DateTime _listed;
        private DateTime _named;
        private readonly Process _socat;
        private readonly string _link = Path.Combine(Path.GetTempPath(), "mt600-" + Guid.NewGuid().ToString("N"));

        public SerialTerminalFixture()
        {
            _socat = Process.Start(new ProcessStartInfo("socat", "-d -d pty,raw,echo=0,link=" + _link + "-a pty,raw,echo=0,link=" + _link + "-b") { RedirectStandardError = true });
            _socat.BeginErrorReadLine();
            try
            {
                SerialTerminalTests.Until(() => File.Exists(_link + "-a") && File.Exists(_link + "-b"), 5);
                Terminal = new Mt600Terminal(_link + "-a", 8, FirstId);
                Terminal.Open();
                Connect = new LocalConnect(_link + "-b", 0, false);
                var informator = Connect.TransportInformatorObj;
                informator.OnTaskStateChanged += (state, signature) =>
                {
                    Add(States, Tuple.Create(state, signature));
                    Track(signature, state.ConfigurationState != ConfigurationState.Finished);
                };
                informator.OnConfigurationTaskCreated += signature => Track(signature, true);
                informator.OnConfigurationTaskRemoved += signature => Track(signature, false);
                informator.OnGetNodeConfig += (id, node) =>
                {
                    Add(Nodes, node);
                    if (node.NetNumber == 8 && !string.IsNullOrEmpty(node.SerialId))
                    {
                        _named = DateTime.Now;
                    }
                };
                informator.OnAddedDataPacks += (id, packs) => packs.ForEach(p => Add(Packs, p));
                informator.OnWorkModeChanged += (id, mode) => Add(Modes, mode);
                informator.OnGetTerminalList += (sender, e) =>
                {
                    TerminalList = e.Terminals;
                    _listed = DateTime.Now;
                };

                Attach(informator);

                string error;
                Assert.True(Connect.Login(out error), error);
                Scan();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// A fixture of the program's jobs follows the transport's events from here on and gives
        /// the terminal what it holds before the first scan.
        /// </summary>
        protected virtual void Attach(ITransportInformator informator)
        {
        }

        private void Track(ConfigurationTasksSignature signature, bool open)
        {
            lock (_open)
            {
                if (signature.ConfigurationTasksType == ConfigurationTasksType.GetTerminalList && signature.CreateDate > _scan)
                {
                    _scan = signature.CreateDate;
                }
                var key = Tuple.Create(signature.ConfigurationTasksType, signature.CreateDate, signature.UniqueID.NetNumber);
                if (open)
                {
                    _open.Add(key);
                }
                else
                {
                    _open.Remove(key);
                }
            }
        }

        /// <summary>
        /// A scan clears the nodes, queues the node reads and then dates its own task, a few
        /// tenths of a second later; node 8 is read first, so it may be reported before that date.
        /// </summary>
        private bool NodeFound
        {
            get
            {
                lock (_open)
                {
                    var cleared = _scan.AddSeconds(-1);
                    return _listed > cleared && _named > cleared;
                }
            }
        }

        /// <summary>
        /// Each absent net number 7..0 costs an answer timeout, so a scan takes about 10 s.
        /// </summary>
        private void Scan()
        {
            for (var attempt = 1; ; attempt++)
            {
                var since = DateTime.Now;
                Connect.GetValidTerminals();
                SerialTerminalTests.Finished(this, ConfigurationTasksType.GetTerminalList, since, 25);
                if (NodeFound || attempt == 3)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Before each test: what an earlier test left running (an upload's node re-read and mode
        /// query, a task still retrying) ends, and the transport knows the node again if a scan
        /// since then missed it, so that one failure is not carried into the next test.
        /// </summary>
        public void Ready()
        {
            SerialTerminalTests.Wait(() =>
            {
                lock (_open)
                {
                    return _open.Count == 0;
                }
            }, 30);
            if (!NodeFound)
            {
                Scan();
            }
        }

        public static void Add<T>(List<T> list, T item)
        {
            lock (list)
            {
                list.Add(item);
            }
        }

        public List<T> Copy<T>(List<T> list)
        {
            lock (list)
            {
                return list.ToList();
            }
        }

        public void Dispose()
        {
            Connect?.Dispose();
            Terminal?.Dispose();
            if (!_socat.HasExited)
            {
                _socat.Kill();
            }
            _socat.WaitForExit();
            _socat.Dispose();
            File.Delete(_link + "-a");
            File.Delete(_link + "-b");
        }
    }

    /// <summary>
    /// The classes that drive a terminal stand-in share this collection and run one after the
    /// other: two serial transports polling at once miss their answer timeouts on a loaded machine.
    /// </summary>
    [Collection(Name)]
    public class SerialTerminalTests : IClassFixture<SerialTerminalFixture>
    {
        public const string Name = "Serial terminal";
        private static readonly UniqueTerminalId Main = new UniqueTerminalId(ProtocolCode.Privador, 8, "");
        private static readonly Random Random = new Random();
        private readonly SerialTerminalFixture _f;

        public SerialTerminalTests(SerialTerminalFixture fixture)
        {
            _f = fixture;
            _f.Ready();
        }

        internal static bool Wait(Func<bool> condition, int seconds)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < end)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        internal static void Until(Func<bool> condition, int seconds = 15)
        {
            Assert.True(Wait(condition, seconds), "not reached in " + seconds + " s");
        }

        internal static void Finished(SerialTerminalFixture f, ConfigurationTasksType type, DateTime since, int seconds = 15)
        {
            Until(() => f.Copy(f.States).Any(s => s.Item2.ConfigurationTasksType == type && s.Item2.CreateDate >= since
                                                  && s.Item1.ConfigurationState == ConfigurationState.Finished), seconds);
        }

        private static byte[] Bytes(int count)
        {
            var bytes = new byte[count];
            Random.NextBytes(bytes);
            return bytes;
        }

        /// <summary>
        /// Settings as the node reports them: two bytes, the CRC-16 of the rest after four, the rest.
        /// </summary>
        private static byte[] SettingsImage(int size)
        {
            var payload = Bytes(size);
            return new byte[] { (byte)size, 0 }.Concat(BitConverter.GetBytes(Crc16.Calculate(payload))).Concat(payload).ToArray();
        }

        private byte[] PasswordHash()
        {
            return CryptoHelper.CreateDevicePasswordHash(_f.Terminal.Password, _f.Terminal.Id);
        }

        [Fact]
        public void LoginAndGetValidTerminalsListTheTerminal()
        {
            Assert.True(_f.Connect.ServiceIsAvailable);
            Assert.True(Assert.Single(_f.TerminalList).IsConnected);
            Assert.Contains(_f.Copy(_f.Nodes), n => n.NetNumber == 8 && n.DeviceType == 1 && n.FirmwareVersion == 1
                                                    && n.HardwareVersion == 1 && n.SerialId == SerialTerminalFixture.FirstId.ToString());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SettingsSentAreHeldAndReadBack(bool main)
        {
            var image = SettingsImage(main ? 40 : 24);
            ConfigurationTasksSignature signature;
            if (main)
            {
                _f.Connect.SendMainConfig(Main, PasswordHash().Concat(image).ToArray(), out signature);
            }
            else
            {
                _f.Connect.SendWireConfig(Main, image, out signature);
            }
            Finished(_f, signature.ConfigurationTasksType, signature.CreateDate);
            Assert.Equal(image, main ? _f.Terminal.Settings : _f.Terminal.WireSettings);
            // After the write and the reset the transport reads the node again, with these settings.
            Until(() => _f.Copy(_f.Nodes).Any(n => (main ? n.Settings : n.WireSettings).SequenceEqual(image)));
        }

        [Fact]
        public void SendUpdateDeliversTheFirmwareBlocks()
        {
            var image = Bytes(700);
            var resets = _f.Terminal.Resets;
            Dictionary<UniqueTerminalId, ConfigurationTasksSignature> signatures;
            // Without this the transport waits 10 s after the update and scans the bus again.
            _f.Connect.CancelGetTerminalListAfterUpdate();
            _f.Connect.SendUpdate(new[] { Main }, BitConverter.GetBytes((ushort)256).Concat(image).ToArray(), out signatures);
            Finished(_f, ConfigurationTasksType.UpdateFirmWare, signatures[Main].CreateDate);
            Assert.Equal(image, _f.Terminal.Firmware);
            Until(() => _f.Terminal.Resets > resets);
        }

        [Fact]
        public void GetEventsLogReturnsTheEventsOfTheRange()
        {
            var day = new DateTime(2026, 1, 10, 12, 0, 0, DateTimeKind.Local);
            _f.Terminal.EventsLog.Add(new EventInfo((EventType)1, day, 0x100, 0x1FF, 1));
            _f.Terminal.EventsLog.Add(new EventInfo((EventType)2, day.AddHours(1), 0x200, 0x2FF, 2));
            _f.Terminal.EventsLog.Add(new EventInfo((EventType)1, day.AddDays(2), 0x300, 0x3FF, 3));
            var since = DateTime.Now;
            _f.Connect.GetEventsLog(Main, day.AddMinutes(-1), day.AddHours(2));
            Finished(_f, ConfigurationTasksType.GetEventsLog, since);
            // The answer reaches the informator as a pack of the same type: two dates, then events.
            var answer = _f.Copy(_f.Packs).Last(p => p.Type == PackType.EventsLog1 && p.LocalSender == 8);
            var events = EventInfo.ReadEvents(answer.GetDataBytes().Skip(8).ToArray());
            Assert.Equal(new uint[] { 0x100, 0x200 }, events.Select(e => e.StartAddress));
        }

        [Fact]
        public void GetDebugDataReadsTheRangeOverSeveralAnswers()
        {
            _f.Terminal.Memory = Bytes(2048);
            var mark = _f.Copy(_f.Packs).Count;
            var since = DateTime.Now;
            _f.Connect.GetDebugData(Main, 0x100, 0x100 + 600);
            Finished(_f, ConfigurationTasksType.GetDebugData, since);
            var answers = _f.Copy(_f.Packs).Skip(mark).OfType<DebugDataPack>().Where(p => p.LocalSender == 8).OrderBy(p => p.Address).ToList();
            Assert.Equal(3, answers.Count);
            Assert.Equal(_f.Terminal.Memory.Skip(0x100).Take(600), answers.SelectMany(p => p.Dump));
        }

        [Fact]
        public void SetWorkModeIsEchoedAndKept()
        {
            ConfigurationTasksSignature signature;
            _f.Connect.SetWorkMode(Main, (byte)WorkModes.Clb, out signature);
            Finished(_f, ConfigurationTasksType.SetWorkMode, signature.CreateDate);
            Assert.Equal(WorkModes.Clb, _f.Terminal.Mode);
            Until(() => _f.Copy(_f.Modes).Contains((byte)WorkModes.Clb));
        }

        [Fact]
        public void SetPasswordThenSetIdWithTheNewPassword()
        {
            var old = _f.Terminal.Password;
            var password = "pw" + Random.Next(1000, 9999);
            var since = DateTime.Now;
            _f.Connect.SetPassword(Main, PasswordHash(), CryptoHelper.EncryptBytesWithAes(new byte[16],
                old.PadRight(16, '\0').ToByteArray(), password.PadRight(16, '\0').ToByteArray()));
            Finished(_f, ConfigurationTasksType.SetPassword, since);
            Assert.Equal(password, _f.Terminal.Password);

            var id = _f.Terminal.Id + 1;
            since = DateTime.Now;
            _f.Connect.SetId(Main, PasswordHash(), id);
            Finished(_f, ConfigurationTasksType.SetId, since);
            Assert.Equal(id, _f.Terminal.Id);
            Until(() => _f.Copy(_f.Nodes).Any(n => n.SerialId == id.ToString()));
        }

        [Fact]
        public void TerminalResetReachesTheTerminal()
        {
            var resets = _f.Terminal.Resets;
            var since = DateTime.Now;
            _f.Connect.TerminalReset(Main);
            Finished(_f, ConfigurationTasksType.Reset, since);
            Assert.Equal(resets + 1, _f.Terminal.Resets);
        }

        [Fact]
        public void SendCalibrationTableIsHeld()
        {
            var table = Bytes(64);
            var since = DateTime.Now;
            _f.Connect.SendCalibrationTable(Main, table);
            Finished(_f, ConfigurationTasksType.SendCommand, since);
            Assert.Equal(table, _f.Terminal.CalibrationTable);
        }
    }
}
