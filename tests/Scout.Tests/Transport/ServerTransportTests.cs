using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Resources;
using System.Threading;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600.Crc;
using Scout.MT600.ServerAdditionals;
using ScoutConfig.AppServerStandIn;
using ScoutConfig.Transport.AppServer;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Informator;
using ScoutConfig.Transport.Transport;
using ScoutConfig.Transport.Transport.ServerSettings;
using Xunit;

namespace Scout.Tests.Transport
{
    /// <summary>
    /// The server transports against the stand-in server (stubs/AppServerStandIn) on 127.0.0.1:
    /// ScoutAppServerConnect over SOAP/HTTP, ServerConnect over its HTTP proxy path.
    /// </summary>
    public class ServerTransportTests : IDisposable
    {
        private const string UserName = "dispatcher";
        private const string Password = "secret";
        /// <summary>
        /// One bound, 10 s, for every wait in these tests: event waits, spin waits and the
        /// WaitForState polling loop.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
        private static readonly UniqueTerminalId Terminal = new UniqueTerminalId(ProtocolCode.MT600, 8, "7001");

        private readonly AppServerStandIn server = new AppServerStandIn(0);
        private readonly StandInTerminal terminal;
        /// <summary>
        /// Concurrent because OnError may be raised off the test thread; filled by every client
        /// built through AppServerClient or ProxyClient.
        /// </summary>
        private readonly ConcurrentQueue<Exception> errors = new ConcurrentQueue<Exception>();

        public ServerTransportTests()
        {
            // Set before any client connects, since every task in these tests must reach Finished
            // or Aborted within the 10 s Wait.
            server.TaskStepTime = TimeSpan.FromMilliseconds(100);
            var user = server.AddUser(UserName, Password);
            // Kept so tests can take it offline, change its state date and read the main node
            // settings stored on it.
            terminal = server.AddTerminal(user, Terminal.SerialId);
            // A second terminal with a registration number, so listings return two entries and
            // carry a GosNumber to check.
            server.AddTerminal(user, "7002").GosNumber = "A001AA";
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private NetworkSettings Proxy(bool enabled) =>
            new NetworkSettings { Enabled = enabled, ProxyHost = "127.0.0.1", ProxyPort = server.Port };

        private ScoutAppServerConnect AppServerClient(string password = Password, bool proxy = false)
        {
            // The password parameter lets the wrong-password tests reuse this; OnError is hooked
            // before any call, so login errors are caught too.
            var client = new ScoutAppServerConnect("127.0.0.1", server.Port.ToString(), UserName, password, Proxy(proxy));
            client.OnError += errors.Enqueue;
            return client;
        }

        private ServerConnect ProxyClient(string password = Password)
        {
            var client = new ServerConnect("127.0.0.1", server.Port.ToString(), UserName, password, Proxy(true));
            client.OnError += errors.Enqueue;
            return client;
        }

        /// <summary>
        /// Reads the expected message from the transport assembly's resources, so tests compare the
        /// exact text the client reports without copying it.
        /// </summary>
        private static string Resource(string name) =>
            new ResourceManager("ScoutConfig.Transport.Properties.Resources", typeof(ServerConnect).Assembly).GetString(name);

        /// <summary>Main settings as a terminal keeps them: CRC-16 of the body in bytes 2-3.</summary>
        private static byte[] MainSettings()
        {
            // Worked layout: a 5-byte body gives a 9-byte result [5, 0, crc0, crc1, 10, 20, 30,
            // 40, 50].
            var body = new byte[] { 10, 20, 30, 40, 50 };
            // Only the first two bytes are used, in the machine's byte order (low byte first on
            // little-endian machines).
            var crc = BitConverter.GetBytes(Crc16.Calculate(body));
            return new byte[] { (byte)body.Length, 0, crc[0], crc[1] }.Concat(body).ToArray();
        }

        /// <summary>Waits for the task's state to reach the given one, calling poll meanwhile.</summary>
        private static bool WaitForState(ITransportInformator informator, ConfigurationTasksSignature signature, ConfigurationState state, Action poll)
        {
            // The handler is attached before polling starts, so a state change raised by the first
            // poll is not missed.
            var reached = new ManualResetEventSlim();
            informator.OnTaskStateChanged += (s, sig) =>
            {
                // Signatures are compared by their serialized bytes rather than as objects.
                if (s.ConfigurationState == state && sig.ToByteArray().SequenceEqual(signature.ToByteArray()))
                    reached.Set();
            };
            var until = DateTime.UtcNow + Wait;
            // Each round waits up to 100 ms for the event, then calls poll; for the AppServer
            // client poll is RefreshState, which is what makes state changes arrive.
            while (!reached.Wait(100) && DateTime.UtcNow < until)
                poll();
            // Read again after the loop, so an event that lands right at the deadline still
            // counts.
            return reached.IsSet;
        }

        /// <summary>Creates a task and waits until the client reports it created.</summary>
        private static ConfigurationTasksSignature CreateTask(ITransportInformator informator, Func<ConfigurationTasksSignature> create)
        {
            var created = new ConcurrentQueue<ConfigurationTasksSignature>();
            // Subscribed before create runs, so a creation event raised during SendMainConfig
            // itself is still seen.
            informator.OnConfigurationTaskCreated += created.Enqueue;
            var signature = create();
            Assert.True(SpinWait.SpinUntil(() => created.Any(s => s.ToByteArray().SequenceEqual(signature.ToByteArray())), Wait));
            return signature;
        }

        internal static ConfigurationTerminalInfo[] ListTerminals(IConfigurationTransport client)
        {
            ConfigurationTerminalInfo[] terminals = null;
            var listed = new ManualResetEventSlim();
            // The handler stores the list before it sets the event, so terminals is filled once
            // listed.Wait returns true.
            client.TransportInformatorObj.OnGetTerminalList += (sender, e) => { terminals = e.Terminals; listed.Set(); };
            client.GetValidTerminals();
            Assert.True(listed.Wait(Wait));
            return terminals;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AppServerLogsInListsTerminalsAndLogsOut(bool throughProxy)
        {
            using (var client = AppServerClient(proxy: throughProxy))
            {
                Assert.True(client.Login(out var error), error);
                // Exactly one session after login; LogOut must bring the count back to zero.
                Assert.Equal(1, server.SessionCount);

                var terminals = ListTerminals(client);
                // Sorted before comparison, because this test does not rely on the order the
                // server returns.
                Assert.Equal(new[] { "7001", "7002" }, terminals.Select(t => t.SerialId).OrderBy(s => s));
                Assert.All(terminals, t => Assert.Equal((int)ProtocolCode.MT600, t.ProtocolCode));
                Assert.Equal("A001AA", terminals.Single(t => t.SerialId == "7002").GosNumber);
                Assert.All(terminals, t => Assert.NotNull(t.Configuration));
                // The proxy form endpoint must be hit exactly when the client was built with the
                // proxy enabled.
                Assert.Equal(throughProxy, server.ProxyFormRequests > 0);

                Assert.True(client.LogOut());
                Assert.Equal(0, server.SessionCount);
                Assert.Empty(errors);
            }
        }

        [Fact]
        public void AppServerMainSettingsTaskReachesFinished()
        {
            using (var client = AppServerClient())
            {
                Assert.True(client.Login(out var error), error);
                var settings = MainSettings();

                // The signature returned here identifies the task in the later state events.
                Assert.True(client.SendMainConfig(Terminal, settings, out var signature));
                Assert.True(WaitForState(client.TransportInformatorObj, signature, ConfigurationState.Finished, client.RefreshState));
                Assert.Equal(settings, terminal.MainNode.Settings);

                // The stored settings come back as the terminal's main node configuration.
                Node node = null;
                var got = new ManualResetEventSlim();
                client.TransportInformatorObj.OnGetNodeConfig += (id, n) => { node = n; got.Set(); };
                // The terminal is looked up by serial id, with the obsolete protocol code; its
                // node arrives through OnGetNodeConfig.
                client.GetTerminalInfo(new DeviceId { SerialId = Terminal.SerialId, Protocol = ObsoleteDeviceProtocolCode.ScoutMT600 });
                Assert.True(got.Wait(Wait));
                Assert.Equal(settings, node.Settings);
                Assert.Empty(errors);
            }
        }

        [Fact]
        public void AppServerAbortsATask()
        {
            // An offline terminal keeps its task waiting, so there is time to abort it.
            terminal.IsConnected = false;
            using (var client = AppServerClient())
            {
                Assert.True(client.Login(out var error), error);
                var signature = CreateTask(client.TransportInformatorObj, () =>
                {
                    Assert.True(client.SendMainConfig(Terminal, MainSettings(), out var created));
                    return created;
                });

                Assert.True(client.AbortTask(signature));
                Assert.True(WaitForState(client.TransportInformatorObj, signature, ConfigurationState.Aborted, client.RefreshState));
                // The server holds exactly one task, the one just aborted.
                Assert.Equal(ConfigurationState.Aborted, Assert.Single(server.Tasks).State);
                Assert.Empty(errors);
            }
        }

        [Fact]
        public void AppServerRefreshReportsADisconnect()
        {
            // The first RefreshState sees the terminal connected with an older state date; the
            // second sees it offline with a newer date, and only then is OnDeviceDisconnect
            // expected for serial 7001.
            terminal.StateChangeDate = DateTime.UtcNow.AddMinutes(-1);
            using (var client = AppServerClient())
            {
                Assert.True(client.Login(out var error), error);
                var gone = new ManualResetEventSlim();
                client.TransportInformatorObj.OnDeviceDisconnect += id => { if (id.SerialId == Terminal.SerialId) gone.Set(); };
                client.RefreshState();
                terminal.IsConnected = false;
                terminal.StateChangeDate = DateTime.UtcNow;
                client.RefreshState();
                Assert.True(gone.Wait(Wait));
            }
        }

        [Fact]
        public void AppServerWrongPasswordGivesLoginError()
        {
            using (var client = AppServerClient("wrong"))
            {
                Assert.False(client.Login(out var error));
                // On the AppServer path a refused login reports the TokenLogin text, and no
                // session is left open.
                Assert.Equal(Resource("TokenLogin"), error);
                Assert.Equal(0, server.SessionCount);
            }
        }
    

        [Fact]
        public void ProxyPathLogsInListsTerminalsAndLogsOut()
        {
            using (var client = ProxyClient())
            {
                Assert.True(client.Login(out var error), error);
                Assert.Equal(1, server.SessionCount);

                var terminals = ListTerminals(client);
                // No sorting here: the proxy path must return terminals in the order the server
                // added them, so index 1 is 7002.
                Assert.Equal(new[] { "7001", "7002" }, terminals.Select(t => t.SerialId));
                Assert.Equal("A001AA", terminals[1].GosNumber);
                // The first terminal's configuration bytes parse to exactly one node, with net
                // number 8.
                Assert.Equal(8, TerminalServerConfiguration.ReadFromByteArray(terminals[0].Configuration).Nodes.Single().NetNumber);
                Assert.True(server.ProxyFormRequests > 0);
                Assert.Empty(errors);

                // Logging out runs in the background and stops the client's event poller.
                Assert.True(client.LogOut());
                // The session count is polled rather than checked at once, since it drops only
                // after the background logout reaches the server.
                Assert.True(SpinWait.SpinUntil(() => server.SessionCount == 0, Wait));
            }
        }

        [Fact]
        public void ProxyPathMainSettingsTaskReachesFinished()
        {
            using (var client = ProxyClient())
            {
                Assert.True(client.Login(out var error), error);
                var settings = MainSettings();

                Assert.True(client.SendMainConfig(Terminal, settings, out var signature));
                // Task events come through the client's own poller of the server's event queue.
                Assert.True(WaitForState(client.TransportInformatorObj, signature, ConfigurationState.Finished, () => { }));
                Assert.Equal(settings, terminal.MainNode.Settings);
                Assert.Empty(errors);
            }
        }

        [Fact]
        public void ProxyPathAbortsATask()
        {
            // An offline terminal keeps its task waiting, so there is time to abort it.
            terminal.IsConnected = false;
            using (var client = ProxyClient())
            {
                Assert.True(client.Login(out var error), error);
                var signature = CreateTask(client.TransportInformatorObj, () =>
                {
                    Assert.True(client.SendMainConfig(Terminal, MainSettings(), out var created));
                    return created;
                });

                Assert.True(client.AbortTask(signature));
                // The poll is a no-op here too; the aborted state must arrive through the client's
                // own event poller.
                Assert.True(WaitForState(client.TransportInformatorObj, signature, ConfigurationState.Aborted, () => { }));
                Assert.Equal(ConfigurationState.Aborted, Assert.Single(server.Tasks).State);
                Assert.Empty(errors);
            }
        }

        [Fact]
        public void ProxyPathWrongPasswordGivesLoginError()
        {
            using (var client = ProxyClient("wrong"))
            {
                Assert.False(client.Login(out var error));
                // The proxy path reports a refused login with the ServerConnectLogoutError text
                // instead of TokenLogin.
                Assert.Equal(Resource("ServerConnectLogoutError"), error);
                Assert.Equal(0, server.SessionCount);
            }
        }
    }
}
