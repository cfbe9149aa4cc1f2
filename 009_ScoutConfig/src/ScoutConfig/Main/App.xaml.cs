using System.Windows;
using ScoutConfig.Common.LoginWindow;

namespace ScoutConfig.Main
{
    /// <summary>
    /// The start: the connection types are registered and the login window shows them; its OK
    /// opens the chosen type's window through that type's activator.
    /// </summary>
    public partial class App : Application
    {
        private void ApplicationStartup(object sender, StartupEventArgs e)
        {
            ConnectionTypeActivators.Register(RegisteredConnectionTypes.Instance);
            new ConnectionTypeWindow().Show();
        }
    }
}
