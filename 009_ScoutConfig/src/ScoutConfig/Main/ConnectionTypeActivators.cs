using ScoutConfig.Common;
using ScoutConfig.Common.LoginWindow;
using ScoutConfig.Common.LoginWindow.Settings;
using ScoutConfig.Main.Properties;
using ScoutConfig.Main.Windows;
using ScoutConfig.PetrolX;
using ScoutConfig.Transport.Transport;

namespace ScoutConfig.Main
{
    public static class ConnectionTypeActivators
    {
        /// <summary>
        /// The connection types the program offers at its start.
        /// </summary>
        public static void Register(RegisteredConnectionTypes registry)
        {
            registry.RegisterConnectionType(new LocalActivator());
            registry.RegisterConnectionType(new ServerActivator());
            registry.RegisterConnectionType(new VirtualActivator());
            registry.RegisterConnectionType(new PetrolXActivator());
        }
    }

    /// <summary>
    /// A connection type that opens the main window on the transport it makes from the
    /// preferences the login window leaves (none for the virtual devices).
    /// </summary>
    public abstract class MainWindowActivator : IConnectionTypeActivator
    {
        public abstract ConnectionType ConnectionType { get; }

        public abstract string Name { get; }

        public abstract IConfigurationTransport CreateTransport(MainAppPreferences appSettings);

        public void OpenWindow(MainAppPreferences appSettings)
        {
            var window = new MainWindow(appSettings);
            var transport = CreateTransport(appSettings);
            if (transport != null)
            {
                window.ConfigTransport = transport;
            }
            window.Show();
        }
    }

    public class LocalActivator : MainWindowActivator
    {
        public override ConnectionType ConnectionType
        {
            get { return ConnectionType.Local; }
        }

        public override string Name
        {
            get { return Resources.ConnectionTypeWindow_rbLocalCaption; }
        }

        /// <summary>
        /// The port chosen, in the mode chosen: USB adapters with RTS/CTS, RS-485 without.
        /// </summary>
        public override IConfigurationTransport CreateTransport(MainAppPreferences appSettings)
        {
            var handshake = appSettings.Handshake ? ComPortHandShake.USB : ComPortHandShake.Rs_485;
            return new LocalConnect(appSettings.DefaultComPort, (byte)handshake, appSettings.Handshake);
        }
    }

    public class ServerActivator : MainWindowActivator
    {
        public override ConnectionType ConnectionType
        {
            get { return ConnectionType.Server; }
        }

        public override string Name
        {
            get { return Resources.ConnectionTypeWindow_rbServerCaption; }
        }

        /// <summary>
        /// The default server profile decides the server: a version 4 server is the application
        /// server, an older one the configuration service.
        /// </summary>
        public override IConfigurationTransport CreateTransport(MainAppPreferences appSettings)
        {
            var profile = appSettings.DefaultServerProfile;
            if (profile.IsServerVersion4)
            {
                return new ScoutAppServerConnect(profile.Host, profile.Port.ToString(), profile.Login, profile.Password, appSettings.NetworkSettings);
            }
            return new ServerConnect(profile.Host, profile.Port.ToString(), profile.Login, profile.Password, appSettings.NetworkSettings);
        }
    }

    public class VirtualActivator : MainWindowActivator
    {
        public override ConnectionType ConnectionType
        {
            get { return ConnectionType.Virtual; }
        }

        public override string Name
        {
            get { return Resources.ConnectionTypeWindow_rbVirtualCaption; }
        }

        public override IConfigurationTransport CreateTransport(MainAppPreferences appSettings)
        {
            return null;
        }
    }
}
