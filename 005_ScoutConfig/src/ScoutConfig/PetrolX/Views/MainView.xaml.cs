/*
 * Main window code-behind that connects the window's panes to its MainViewModel and to the shared
 * help registry. The constructor assigns the view model, registers the help pane opener and the
 * help text view model with HelpServiceRepository, and hands the log panel to the view model. On
 * closing it disposes the view model and removes both registrations, so help requests stop
 * reaching this window. Alt+Enter toggles the window between maximized and normal.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using ScoutConfig.ControlsExtensions.Views.Log.View;
using Key = System.Windows.Input.Key;
using WindowState = System.Windows.WindowState;

namespace ScoutConfig.PetrolX.Views
{
    /// <summary>
    /// Логика взаимодействия для MainView.xaml
    /// </summary>
    public partial class MainView : Window
    {
        #region Fields
        private readonly ShowPaneOnHelpView _showPaneOnHelpView;
        #endregion Fields

        #region Properties

        public MainViewModel ViewModel
        {
            get { return (DataContext) as MainViewModel; }
            set
            {
                // Detaches the old view model's Close handler before replacing it, so a view model
                // that has been swapped out can no longer close this window.
                if (ViewModel != null)
                    ViewModel.Close -= Close;

                DataContext = value;

                if (value != null)
                {
                    // Shares the status bar help button's view model with the main view model.
                    value.StatusHelpButtonViewModel = HelpButtonView.ViewModel;
                    // When the view model raises Close, this window closes.
                    value.Close += Close;
                }
            }
        }

        #endregion Properties

        #region Constructors

        public MainView(MainViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            DisableMenu();

            // Kept in a field because closing must pass this same instance to
            // UnRegisterHelperService, and the registry finds entries with Contains.
            _showPaneOnHelpView = new ShowPaneOnHelpView(rdpHelp, helpGroup);
            var logPanel = new LogPanel(rdpLog, logGroup);
            HelpServiceRepository.Instance.RegisterHelperService(_showPaneOnHelpView);
            HelpServiceRepository.Instance.RegisterHelperService(helpView.ViewModel);
            viewModel.SetLogPanel(logPanel);
            logView.ViewModel.LogItems = viewModel.Logger.LogItems;
            // On a primary screen shorter than 700 device-independent units, the window starts
            // maximized.
            if (700 > SystemParameters.PrimaryScreenHeight)
            {
                WindowState = WindowState.Maximized;
            }
        }

        #endregion Constructors

        private void DisableMenu()
        {
            // Clearing these templates removes the context menus of the settings, fuel info and
            // help panes.
            rdpSettings.ContextMenuTemplate = null;
            rdpFuelInfo.ContextMenuTemplate = null;
            rdpHelp.ContextMenuTemplate = null;
        }

        /// <summary>
        /// Handles the window's Closing event, which undoes the constructor's setup.
        /// </summary>
        private void MainView_OnClosing(object sender, CancelEventArgs e)
        {
            ViewModel.Dispose();
            HelpServiceRepository.Instance.UnRegisterHelperService(_showPaneOnHelpView);
            HelpServiceRepository.Instance.UnRegisterHelperService(helpView.ViewModel);
        }

        private void MainView_OnKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyboardDevice.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
            {
                if (e.KeyboardDevice.IsKeyDown(Key.RightAlt) || e.KeyboardDevice.IsKeyDown(Key.LeftAlt))
                {
                    // While Alt is held, Enter can arrive as a system key, so both Key and
                    // SystemKey are checked.
                    if ((e.Key == Key.Return) || (e.SystemKey == Key.Return))
                    {
                        WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
                    }
                }
            }
        }
    }
}
