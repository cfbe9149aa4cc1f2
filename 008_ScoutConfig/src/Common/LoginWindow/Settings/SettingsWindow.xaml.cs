using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using ScoutConfig.Common.Properties;
using ScoutConfig.Common.Windows;

namespace ScoutConfig.Common.LoginWindow.Settings
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow
    {
        #region Static fields

        // Using a DependencyProperty as the backing store for AppPreferences.  This enables animation, styling, binding, etc...
        public static DependencyProperty AppPreferencesProperty =
            DependencyProperty.Register("AppPreferences", typeof(MainAppPreferences),
                typeof(SettingsWindow));

        #endregion

        private bool _isResettingPassword;

        #region Properties (1)

        /// <summary>
        /// Gets or sets the app preferences.
        /// </summary>
        /// <value>The app preferences.</value>
        public MainAppPreferences AppPreferences
        {
            get
            {
                return (MainAppPreferences)GetValue(AppPreferencesProperty);
            }
            set
            {
                SetValue(AppPreferencesProperty, value);
            }
        }

        #endregion

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsWindow"/> class.
        /// </summary>
        /// <param name="appPreferences">The app preferences.</param>
        public SettingsWindow(MainAppPreferences appPreferences)
        {
            InitializeComponent();
            AppPreferences = appPreferences;
            // The window subscribes to the preferences object it was given and never unsubscribes,
            // so that object keeps this window reachable for as long as it lives.
            AppPreferences.PropertyChanged += AppPreferencesPropertyChanged;
            // Both stand checkboxes are collapsed in XAML and made visible here, so this
            // constructor is the only place that decides whether they appear.
            chkShowStandPanel.Visibility = Visibility.Visible;
            chkIsProfyStandPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Handles the PropertyChanged event of the AppPreferences control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void AppPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DefaultServerProfile":
                    // PasswordBox has no bindable Password, so switching profiles must clear it by
                    // hand; otherwise the previous profile's password would stay visible under the
                    // new profile. The cleared box raises PasswordChanged, which is ignored while
                    // the reset is in progress so the newly selected profile's Password is kept.
                    _isResettingPassword = true;
                    try
                    {
                        txtPassword.Password = "";
                    }
                    finally
                    {
                        _isResettingPassword = false;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Handles the Click event of the btnClose control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Handles the Click event of the btnNewServerProfile control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnNewServerProfileClick(object sender, RoutedEventArgs e)
        {
            ToInputBoxWindow inputBoxWindow = new ToInputBoxWindow();

            // The input box writes its results back into this list, so the name is read from
            // text[0] after the dialog closes. Both slots must exist before ShowDialog even though
            // the second field is hidden.
            var text = new[] {"", ""}.ToList();
            inputBoxWindow.Title = Properties.Resources.SettingsWindow_CreateProfile;
            inputBoxWindow.Text = text;
            inputBoxWindow.txtBlock1.Text = Properties.Resources.SettingsWindow_EnterprofileName;
            inputBoxWindow.txtText2.Visibility = Visibility.Collapsed;
            inputBoxWindow.txtBlock2.Visibility = Visibility.Collapsed;
            
            var dialogResult = inputBoxWindow.ShowDialog();

            // ShowDialog returns a nullable bool; null and false both mean the user cancelled, and
            // nothing is created.
            if (dialogResult == null || !(bool) dialogResult)
            {
                return;
            }

            var newProfileName = text[0];

            // An empty name is ignored silently, with no message. Names are compared by exact,
            // case-sensitive equality, so "Main" and "main" can coexist.
            if (newProfileName != "")
            {
                if (AppPreferences.ServersProfilies.Any(serverProfile => serverProfile.Name == newProfileName))
                {
                    MessageBox.Show(Properties.Resources.SettingsWindow_ProfileIsExist, 
                        Properties.Resources.SettingsWindow_CreateProfile, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                var newProfile = new ServerProfile(newProfileName);
                AppPreferences.ServersProfilies.Add(newProfile);
                // Selecting the new profile makes the combo box and the profile group switch to
                // it, and raises DefaultServerProfile, which clears the password box.
                AppPreferences.DefaultServerProfile = newProfile;
            }
        }

        /// <summary>
        /// Handles the Click event of the btnDeleteServerProfile control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnDeleteServerProfileClick(object sender, RoutedEventArgs e)
        {
            if (AppPreferences.DefaultServerProfile == null)
            {
                MessageBox.Show(Properties.Resources.SettingsWindow_NoProfileNotification, Properties.Resources.SettingsWindow_ProfileRemove, 
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (MessageBox.Show(string.Format(
                                    Properties.Resources.SettingsWindow_DeleteProfileQuestion,
                                    AppPreferences.DefaultServerProfile.Name), 
                                    Properties.Resources.SettingsWindow_ProfileRemove, 
                                    MessageBoxButton.YesNo, 
                                    MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            
            // The selected profile might not be in the list, so removal is guarded; selection is
            // reset either way.
            if (AppPreferences.ServersProfilies.Contains(AppPreferences.DefaultServerProfile))
            {
                AppPreferences.ServersProfilies.Remove(AppPreferences.DefaultServerProfile);
            }

            // After deletion the first remaining profile becomes selected, or null when the list
            // is empty. With null the profile group has no data context, and password edits are
            // ignored until a profile is chosen.
            AppPreferences.DefaultServerProfile = AppPreferences.ServersProfilies.Count > 0 ? AppPreferences.ServersProfilies[0] : null;

        }

        /// <summary>
        /// Handles the PasswordChanged event of the txtPassword control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void TxtPasswordPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (AppPreferences.DefaultServerProfile == null || _isResettingPassword)
            {
                return;
            }
            
            // The password is copied into the profile on every keystroke, since PasswordBox cannot
            // be bound. Any change of the box's content, except the reset on profile switch,
            // lands in the currently selected profile.
            AppPreferences.DefaultServerProfile.Password = txtPassword.Password;
        }

        /// <summary>
        /// Handles the Closed event of the SettingsWindow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void SettingsWindowClosed(object sender, EventArgs e)
        {
            if (AppPreferences != null)
            {
                // Settings are persisted on every close, including Escape, since the close button
                // is IsCancel. There is no way to discard edits made in this window.
                AppPreferences.WriteToDefaultFile();
            }
        }


        /// <summary>
        /// Handles the Click event of the btnOpenConfigFile control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnOpenConfigFileClick(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
                          {
                              Title = "Загрузка файла конфигурации",
                              Filter = Properties.Resources.MainWindow_ConfigProfileFile,
                              FileName = "ServerPreferences"
                          };

            var result = dlg.ShowDialog();

            // Process open file dialog box results 
            if (result == true)
            {
                // The open dialog can return a path that does not exist, for example a typed name,
                // so existence is checked before reading.
                if (!System.IO.File.Exists(dlg.FileName))
                {
                    MessageBox.Show(Properties.Resources.MainWindow_FileNotFound,
                                "Загрузка файла конфигурации", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
                
                // ReadFromFile loads into the existing preferences object instead of replacing it,
                // so the bindings and this window's PropertyChanged subscription stay attached.
                AppPreferences.ReadFromFile(dlg.FileName);
            }
        }

        /// <summary>
        /// Handles the Click event of the btnSaveConfigFile control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnSaveConfigFileClick(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.SaveFileDialog
            {
                Title = "Сохранение файла конфигурации",
                Filter = Properties.Resources.MainWindow_ConfigProfileFile,
                FileName = "ServerPreferences.xml"
            };

            var result = dlg.ShowDialog();

            // Process save file dialog box results 
            if (result == true)
            {
                if (System.IO.File.Exists(dlg.FileName))
                {
                    // An existing file is deleted before writing, so the export always starts from
                    // an empty file rather than depending on how WriteToFile treats existing
                    // content.
                    System.IO.File.Delete(dlg.FileName);
                }

                AppPreferences.WriteToFile(dlg.FileName);
            }
        }
        #endregion
    }
}
