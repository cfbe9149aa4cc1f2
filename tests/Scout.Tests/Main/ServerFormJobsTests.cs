using System;
using System.IO;
using System.Linq;
using System.Threading;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using Scout.MT600.PackTransport;
using ScoutConfig;
using ScoutConfig.AppServerStandIn;
using ScoutConfig.Common.LoginWindow.Settings;
using ScoutConfig.Main;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Transport;
using ScoutConfig.Transport.Transport.ServerSettings;
using Scout.Tests.Transport;
using Xunit;

namespace Scout.Tests.Main
{
    /// <summary>
    /// The pack logger writes into the working directory; tests that move it run alone.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class WorkingDirectory
    {
        public const string Name = "Working directory";
    }

    /// <summary>
    /// Jobs of the main window on a server connection, against the configuration-server stand-in.
    /// </summary>
    [Collection(WorkingDirectory.Name)]
    public class ServerFormJobsTests : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);
        private readonly AppServerStandIn _server = new AppServerStandIn(0);

        public ServerFormJobsTests()
        {
            _server.AddTerminal(_server.AddUser("dispatcher", "secret"), "7001");
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        [Fact]
        public void ServerProfileFromTheSettingsWindowIsWhereTheMainWindowConnects()
        {
            // The settings window: a new profile becomes the default, its fields filled in; the
            // language is changed; closing the window writes the preferences (here to a file of
            // the test).
            var preferences = MainAppPreferences.ReadFromDefaultFile();
            var profile = new ServerProfile("Stand-in");
            preferences.ServersProfilies.Add(profile);
            preferences.DefaultServerProfile = profile;
            profile.Host = "127.0.0.1";
            profile.Port = _server.Port;
            profile.Login = "dispatcher";
            profile.Password = "secret";
            profile.IsServerVersion4 = true;
            preferences.CultureName = "en-US";
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            var next = MainAppPreferences.ReadFromDefaultFile();
            try
            {
                preferences.WriteToFile(path);
                next.ReadFromFile(path);
            }
            finally
            {
                File.Delete(path);
            }

            // The next start: the server activator opens the default profile's server, and the
            // main window logs in and lists the user's terminals.
            Assert.Equal("en-US", next.CultureName);
            using (var transport = (ScoutAppServerConnect)new ServerActivator().CreateTransport(next))
            {
                Assert.True(transport.Login(out var error), error);
                Assert.Equal("7001", Assert.Single(ServerTransportTests.ListTerminals(transport)).SerialId);
                Assert.True(transport.LogOut());
            }
        }

        [Fact]
        public void PackLoggerRecordsTheTerminalsPacksForTheLogReport()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var directory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                using (var transport = new ScoutAppServerConnect("127.0.0.1", _server.Port.ToString(), "dispatcher", "secret", new NetworkSettings()))
                {
                    Assert.True(transport.Login(out var error), error);
                    var terminals = ServerTransportTests.ListTerminals(transport);
                    // The device picked in the server form has the terminal's serial and protocol;
                    // OnbtnLogReportClick logs the listed terminal of that serial.
                    var id = new UniqueTerminalId((ProtocolCode)terminals[0].ProtocolCode, 8, terminals[0].SerialId);
                    var terminal = terminals.Single(t => t.SerialId == id.SerialId);

                    var logger = new PackLogger(terminal);
                    Assert.True(logger.IsAvalible);
                    transport.TransportInformatorObj.OnAddedDataPacks += logger.Logger_OnAddedDataPacks;
                    transport.TransportInformatorObj.OnDeviceConnect += logger.Logger_OnDeviceConnect;
                    transport.TransportInformatorObj.OnDeviceDisconnect += logger.Logger_OnDeviceDisconnect;
                    // Handlers run in the order added: the reading is known to be written once this one runs.
                    var got = new ManualResetEventSlim();
                    transport.TransportInformatorObj.OnAddedDataPacks += (packId, packs) => got.Set();
                    transport.SubscribeTerminalToDataEvents(id);

                    // The server passes on a reading of the terminal once the subscription (made
                    // in the background) stands; the refresh-state button asks for it.
                    var reading = new StateUShortPack { Type = PackType.VLT, NetNumber = 8, NetPort = 1, State = 12001, DateTime = new DateTime(2026, 5, 1, 8, 0, 0) };
                    Assert.True(SpinWait.SpinUntil(() =>
                    {
                        _server.AppServer.AddNotification(id.SerialId, id.ToByteArray().Concat(InformatorAndEmulatorTests.LocalBody(reading, 8, 9)).ToArray());
                        transport.RefreshState();
                        return got.Wait(200);
                    }, Wait));

                    transport.TransportInformatorObj.OnAddedDataPacks -= logger.Logger_OnAddedDataPacks;
                    transport.TransportInformatorObj.OnDeviceConnect -= logger.Logger_OnDeviceConnect;
                    transport.TransportInformatorObj.OnDeviceDisconnect -= logger.Logger_OnDeviceDisconnect;
                    // Saved while still open, with what is written so far, and after the stop.
                    logger.Save(Path.Combine(folder, "open.SPack"));
                    logger.Dispose();
                    logger.Save(Path.Combine(folder, "report.SPack"));
                    Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "report.SPack")), File.ReadAllBytes(Path.Combine(folder, "open.SPack")));
                }

                // The saved report replays through the emulator connection.
                using (var emulator = new EmulatorConnect(Path.Combine(folder, "report.SPack")))
                {
                    var replayed = new ManualResetEventSlim();
                    ushort value = 0;
                    emulator.TransportInformatorObj.OnAddedDataPacks += (packId, packs) =>
                    {
                        value = packs.OfType<StateUShortPack>().Select(p => p.State).FirstOrDefault();
                        replayed.Set();
                    };
                    Assert.Equal("7001", emulator.SerialID);
                    Assert.True(emulator.Login(out var error), error);
                    Assert.True(replayed.Wait(Wait));
                    Assert.Equal(12001, value);
                }
            }
            finally
            {
                Environment.CurrentDirectory = directory;
                Directory.Delete(folder, true);
            }
        }
    }
}
