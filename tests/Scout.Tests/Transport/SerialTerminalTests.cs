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
        private readonly PtyPair _pty = new PtyPair("mt600");

        public SerialTerminalFixture()
        {
            try
            {
                Terminal = new Mt600Terminal(_pty.A, 8, FirstId);
                Terminal.Open();
                Connect = new LocalConnect(_pty.B, 0, false);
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
            _pty.Dispose();
        }
    }

    /// <summary>
    /// Two ptys joined by socat, at the links A and B.
    /// </summary>
    public sealed class PtyPair : IDisposable
    {
        public readonly string A;
        public readonly string B;
        private readonly Process _socat;

        public PtyPair(string name)
        {
            var link = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"));
            A = link + "-a";
            B = link + "-b";
            _socat = Process.Start(new ProcessStartInfo("socat", "-d -d pty,raw,echo=0,link=" + A + " pty,raw,echo=0,link=" + B) { RedirectStandardError = true });
            _socat.BeginErrorReadLine();
            try
            {
                SerialTerminalTests.Until(() => File.Exists(A) && File.Exists(B), 5);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            if (!_socat.HasExited)
            {
                _socat.Kill();
            }
            _socat.WaitForExit();
            _socat.Dispose();
            File.Delete(A);
            File.Delete(B);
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

        [Fact]
        public void LoginAndGetValidTerminalsListTheTerminal()
        {
            Assert.True(_f.Connect.ServiceIsAvailable);
            Assert.True(Assert.Single(_f.TerminalList).IsConnected);
            Assert.Contains(_f.Copy(_f.Nodes), n => n.NetNumber == 8 && n.DeviceType == 1 && n.FirmwareVersion == 1
                                                    && n.HardwareVersion == 1 && n.SerialId == SerialTerminalFixture.FirstId.ToString());
        }
    }
}
