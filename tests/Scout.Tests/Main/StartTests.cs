/*
 * Checks, without a window, that registering the connection types yields the local, server,
 * virtual and PetrolX activators, and that each activator's CreateTransport turns the preferences
 * into the expected transport, or into none for virtual devices.
 */
using System.Linq;
using ScoutConfig;
using ScoutConfig.Common;
using ScoutConfig.Common.LoginWindow;
using ScoutConfig.Common.LoginWindow.Settings;
using ScoutConfig.Main;
using ScoutConfig.Transport.Transport;
using Xunit;

namespace Scout.Tests.Main
{
    /// <summary>
    /// The program's start as far as it runs without WPF: the connection types it registers and
    /// the transports their activators hand the main window (MainWindow itself is WPF).
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void StartRegistersTheConnectionTypesAndLocalOpensOnThePort()
        {
            var registry = new RegisteredConnectionTypes();
            ConnectionTypeActivators.Register(registry);
            var types = registry.GetConnectionTypes();
            // The types are sorted by enum value before comparing, so registration order does not
            // matter, while a missing, extra or duplicated type fails the check.
            Assert.Equal(new[] { ConnectionType.Local, ConnectionType.Server, ConnectionType.Virtual, ConnectionType.PetrolX },
                         types.Select(t => t.ConnectionType).OrderBy(t => t));

            var preferences = MainAppPreferences.ReadFromDefaultFile();
            preferences.DefaultComPort = "/dev/ttyS7";
            preferences.Handshake = true;
            var local = (MainWindowActivator)types.Single(t => t.ConnectionType == ConnectionType.Local);
            // PortName is expected to carry DefaultComPort unchanged into the local transport.
            using (var transport = Assert.IsType<LocalConnect>(local.CreateTransport(preferences)))
            {
                Assert.Equal("/dev/ttyS7", transport.PortName);
            }

            var virtualDevices = (MainWindowActivator)types.Single(t => t.ConnectionType == ConnectionType.Virtual);
            // For virtual devices the activator hands back no transport, so null is the expected
            // result.
            Assert.Null(virtualDevices.CreateTransport(preferences));
        }

        [Fact]
        public void ServerProfileVersionChoosesTheServerTransport()
        {
            var preferences = MainAppPreferences.ReadFromDefaultFile();
            var server = new ServerActivator();
            // The profile's IsServerVersion4 flag picks the type: set here, it yields
            // ScoutAppServerConnect, and the v3 profile below leaves it unset and yields
            // ServerConnect.
            preferences.DefaultServerProfile = new ServerProfile("v4", "127.0.0.1", 8081, "user", "pw") { IsServerVersion4 = true };
            // The empty using blocks only dispose each transport once its type has been checked.
            using (var appServer = Assert.IsType<ScoutAppServerConnect>(server.CreateTransport(preferences)))
            {
            }
            preferences.DefaultServerProfile = new ServerProfile("v3", "127.0.0.1", 8082, "user", "pw");
            using (var configServer = Assert.IsType<ServerConnect>(server.CreateTransport(preferences)))
            {
            }
        }
    }
}
