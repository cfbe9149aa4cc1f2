using ScoutConfig.Common.LoginWindow.Settings;

namespace ScoutConfig.Common.LoginWindow
{
    /// <summary>
    /// A connection type registered with the login window: its kind, the name shown, and the
    /// window it opens with the preferences chosen there.
    /// </summary>
    public interface IConnectionTypeActivator
    {
        ConnectionType ConnectionType { get; }

        string Name { get; }

        void OpenWindow(MainAppPreferences appSettings);
    }
}
