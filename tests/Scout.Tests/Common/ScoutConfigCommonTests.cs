/*
 * Runs two parts of the configuration program that need no windows. MainAppPreferences is written
 * to a temporary XML file and read back field by field. RegisteredConnectionTypes keeps one
 * activator per connection type and lists them.
 */
using System;
using System.IO;
using System.Linq;
using ScoutConfig;
using ScoutConfig.Common;
using ScoutConfig.Common.LoginWindow;
using ScoutConfig.Common.LoginWindow.Settings;
using Xunit;

namespace Scout.Tests.Common
{
    /// <summary>
    /// The parts of ScoutConfig.Common that hold no WPF type. The log items (DataLogItem keeps a
    /// System.Windows.Media.Color) and the windows need WPF and are not run here.
    /// </summary>
    public class ScoutConfigCommonTests
    {
        /// <summary>
        /// Test double for IConnectionTypeActivator whose OpenWindow does nothing, so registering
        /// and listing need no window. Inside this class its name hides System.Activator.
        /// </summary>
        private sealed class Activator : IConnectionTypeActivator
        {
            public Activator(ConnectionType type, string name)
            {
                ConnectionType = type;
                Name = name;
            }

            public ConnectionType ConnectionType { get; private set; }
            public string Name { get; private set; }

            public void OpenWindow(MainAppPreferences appSettings)
            {
            }
        }

        [Fact]
        public void PreferencesAreWrittenAndReadBack()
        {
            // The written file starts from the default file's contents. The name assertion below
            // expects exactly the two profiles added here, so the default file must give none.
            var preferences = MainAppPreferences.ReadFromDefaultFile();
            var profile = new ServerProfile("Main", "127.0.0.1", 8081, "operator", "secret") { IsServerVersion4 = true };
            preferences.ServersProfilies.Add(new ServerProfile("Spare"));
            preferences.ServersProfilies.Add(profile);
            // The default profile is the same object as a list entry; after reading it must again
            // carry Main's fields.
            preferences.DefaultServerProfile = profile;
            preferences.DefaultComPort = "COM3";
            preferences.DefaultConnectionType = ConnectionType.Server;
            preferences.CultureName = "en-US";
            preferences.NetworkSettings.Enabled = true;
            preferences.NetworkSettings.ProxyHost = "proxy.local";
            preferences.NetworkSettings.ProxyPort = 3128;
            preferences.NetworkSettings.ProxyLogin = "proxy-user";
            preferences.HistoryDays = 30;
            preferences.IsLogicScriptVisible = true;
            // Each run gets a fresh name, and finally deletes the file even when an assertion
            // fails.
            var file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                preferences.WriteToFile(file);
                var read = MainAppPreferences.ReadFromDefaultFile();
                read.ReadFromFile(file);

                Assert.Equal(new[] { "Spare", "Main" }, read.ServersProfilies.Select(p => p.Name));
                var server = read.DefaultServerProfile;
                Assert.Equal("Main", server.Name);
                // Boxing the five values into arrays checks them all in one assertion, element by
                // element.
                Assert.Equal(new object[] { "127.0.0.1", 8081, "operator", "secret", true },
                             new object[] { server.Host, server.Port, server.Login, server.Password, server.IsServerVersion4 });
                Assert.Equal("COM3", read.DefaultComPort);
                Assert.Equal(ConnectionType.Server, read.DefaultConnectionType);
                Assert.Equal("en-US", read.CultureName);
                Assert.True(read.NetworkSettings.Enabled);
                Assert.Equal("proxy.local:3128 proxy-user", read.NetworkSettings.ProxyHost + ":" + read.NetworkSettings.ProxyPort + " " + read.NetworkSettings.ProxyLogin);
                Assert.Equal(30, read.HistoryDays);
                Assert.True(read.IsLogicScriptVisible);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ConnectionTypesKeepOneActivatorEachAndListThem()
        {
            var registry = new RegisteredConnectionTypes();
            var server = new Activator(ConnectionType.Server, "server");
            registry.RegisterConnectionType(new Activator(ConnectionType.Local, "first local"));
            registry.RegisterConnectionType(server);
            // A second activator for Local replaces the first, so only second local and server
            // remain. OrderBy makes the check independent of listing order.
            registry.RegisterConnectionType(new Activator(ConnectionType.Local, "second local"));
            var listed = registry.GetConnectionTypes();
            Assert.Equal(new[] { "second local", "server" }, listed.Select(a => a.Name).OrderBy(n => n));

            // This instance was never registered, yet the Local entry goes: removal matches by
            // connection type.
            registry.UnRegisterConnectionType(new Activator(ConnectionType.Local, "another"));
            Assert.Same(server, Assert.Single(registry.GetConnectionTypes()));
            // The earlier list still holds two, so GetConnectionTypes hands out a collection that
            // later changes do not touch.
            Assert.Equal(2, listed.Count);
        }
    }
}
