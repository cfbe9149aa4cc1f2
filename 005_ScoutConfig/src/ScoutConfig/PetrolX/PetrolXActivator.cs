/*
 * Plugs the PetrolX connection type into the login window's set of activators. It reports the
 * PetrolX type and a resource-backed display name, and OpenWindow builds the connection, view
 * model and main window and then shows that window.
 */
using ScoutConfig.Common.LoginWindow;
using ScoutConfig.PetrolX.Views;
using ScoutConfig.Transport.Transport;
using Scout.MT600;

namespace ScoutConfig.PetrolX
{
    public class PetrolXActivator : IConnectionTypeActivator
    {
        #region IConnectionTypeActivator Members

        public Common.ConnectionType ConnectionType
        {
            get { return Common.ConnectionType.PetrolX; }
        }

        public string Name
        {
            get { return Properties.Resources.PetrolXActivator_Name_PetrolX; }
        }

        public void OpenWindow(Common.LoginWindow.Settings.MainAppPreferences appSettings)
        {
            // The connection opens on the COM port saved in the app preferences.
            var connectionService = new PetrolXConnect(appSettings.DefaultComPort);
            var viewModel = new MainViewModel(connectionService);
            // The logger is wired after the view model exists because the connection writes into
            // the view model's logger.
            connectionService.SetLogger(viewModel.Logger);
            var view = new MainView(viewModel);
             
            view.Show();
        }

        #endregion
    }
}
