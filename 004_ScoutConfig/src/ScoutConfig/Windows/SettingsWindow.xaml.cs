/*
 * Edits a MainAppPreferences object handed in by the caller. The window creates, deletes and
 * selects server profiles, copies the password box into the selected profile, and loads or saves
 * the preferences through file dialogs. The profile list and DefaultServerProfile together hold
 * the selection, and every handler changes them in place on that shared object. A PropertyChanged
 * handler set up in the constructor blanks the password box whenever DefaultServerProfile changes.
 * MainWindow_Closed writes the preferences to the default file if they are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using ScoutConfig.SharedClasses;
using System.IO;

namespace ScoutConfig.Windows
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
       public SettingsWindow(MainAppPreferences appPreferences)
       {
           
           InitializeComponent();
           AppPreferences = appPreferences;
           // The handler is attached to the passed-in object, so it reacts to selection changes
           // made by this window's buttons or by anything else holding the same preferences.
           AppPreferences.PropertyChanged += (d,a)=>
                                                 {
                                                     switch ( a.PropertyName)
                                                     {
                                                         case "DefaultServerProfile":

                                                             // Unhooking before blanking stops
                                                             // txtPassword_PasswordChanged from writing an empty
                                                             // password into the newly selected profile; the
                                                             // handler is hooked again straight after.
                                                             txtPassword.PasswordChanged -= txtPassword_PasswordChanged;
                                                             txtPassword.Password = "";
                                                             txtPassword.PasswordChanged += txtPassword_PasswordChanged;
                                                         break;                                                 
                                                     }
                                                 };
           chkShowStandPanel.Visibility = Visibility.Visible;
           chkIsProfyStandPanel.Visibility = Visibility.Visible;
       }

       /// <summary>
       /// Registered without metadata or a default, so the value stays null until the constructor
       /// assigns the preferences.
       /// </summary>
       public static readonly DependencyProperty AppPreferencesProperty =
           DependencyProperty.Register("AppPreferences", typeof(MainAppPreferences), typeof(SettingsWindow));

       public MainAppPreferences AppPreferences
       {
           get { return (MainAppPreferences)GetValue(AppPreferencesProperty); }
           set { SetValue(AppPreferencesProperty, value); }
       }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }      

        private void btnNewServerProfile_Click(object sender, RoutedEventArgs e)
        {
            var inputDialog = new ToInputBoxWindow();
            // The name is read back from index 0 of this same list once the dialog closes. The
            // second entry goes with the hidden second field and is not read.
            var inputStrings = new List<string> {"",""};
            
            inputDialog.Title = Properties.Resources.SettingsWindow_CreateProfile;
            inputDialog.Text = inputStrings;
            inputDialog.txtBlock1.Text = Properties.Resources.SettingsWindow_EnterprofileName; 
            inputDialog.txtText2.Visibility = Visibility.Hidden;
            inputDialog.txtBlock2.Visibility = Visibility.Hidden;
            var dialogResult = inputDialog.ShowDialog();

            if (dialogResult != true) return;
            var newProfileName = inputStrings[0];

            // An empty name cancels without a message. Whitespace-only names are not caught here.
            if (newProfileName == "") return;

            // Names are compared exactly and case-sensitively, so "Main" and "main" can both
            // exist.
            if (AppPreferences.ServersProfilies.Any(serverProfile => serverProfile.Name == newProfileName))
            {
                MessageBox.Show(Properties.Resources.SettingsWindow_ProfileIsExist, Properties.Resources.SettingsWindow_CreateProfile,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            var serverProfile = new ServerProfile(newProfileName);
            AppPreferences.ServersProfilies.Add(serverProfile);
            // The new profile becomes the selection, so later password edits go into it.
            AppPreferences.DefaultServerProfile = serverProfile;
        }

        private void btnDeleteServerProfile_Click(object sender, RoutedEventArgs e)
        {
            if (AppPreferences.DefaultServerProfile == null)
            {
                MessageBox.Show(Properties.Resources.SettingsWindow_NoProfileNotification, Properties.Resources.SettingsWindow_ProfileRemove, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            var res = MessageBox.Show(String.Format(Properties.Resources.SettingsWindow_DeleteProfileQuestion, AppPreferences.DefaultServerProfile.Name), Properties.Resources.SettingsWindow_ProfileRemove, MessageBoxButton.YesNo,
                                      MessageBoxImage.Question);
            if (res != MessageBoxResult.Yes) return;
            // The Contains check covers a selection that is not in the list. In that case nothing
            // is removed, and the selection is simply reset below.
            if (AppPreferences.ServersProfilies.Contains(AppPreferences.DefaultServerProfile))
            {
                AppPreferences.ServersProfilies.Remove(AppPreferences.DefaultServerProfile);
            }
            // The first remaining profile is selected. For example, deleting B from [A, B, C]
            // selects A, and deleting the only profile leaves the selection null.
            AppPreferences.DefaultServerProfile = AppPreferences.ServersProfilies.Count > 0 ? AppPreferences.ServersProfilies[0] : null;
        }

        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // With no profile selected, typed text is not stored anywhere.
            if (AppPreferences.DefaultServerProfile == null) return;
            // Each keystroke is copied into the selected profile.
            AppPreferences.DefaultServerProfile.Password = txtPassword.Password;
        }


        void MainWindow_Closed(object sender, EventArgs e)
        {
            // Only saves when preferences were set, so a null value doesn't raise an exception on
            // close.
            if (AppPreferences != null) AppPreferences.WriteToDefaultFile();
        }

        private void btnOpenConfigFile_Click(object sender, RoutedEventArgs e)
        {
            var openDialog = new OpenFileDialog
            {
                Title = Properties.Resources.MainWindow_LoadProfile,
                Filter = Properties.Resources.MainWindow_ConfigProfileFile,
                FileName = AppPreferences.ProfileFileName,
            };

            var dialogResult = openDialog.ShowDialog();
            if (dialogResult != true) return;

            // A missing file shows an information message and leaves the preferences unchanged.
            if (!File.Exists(openDialog.FileName))
            {
                System.Windows.MessageBox.Show(Properties.Resources.MainWindow_FileNotFound, Properties.Resources.MainWindow_LoadProfile, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

              // Loads into the same object the window already holds, since AppPreferences itself
              // is not replaced.
              AppPreferences.ReadFromFile(openDialog.FileName);
        }

        private void btnSaveConfigFile_Click(object sender, RoutedEventArgs e)
        {

            var saveDialog = new SaveFileDialog
            {
                Title = Properties.Resources.MainWindow_SaveProfile,
                Filter = Properties.Resources.MainWindow_ConfigProfileFile,
                FileName = AppPreferences.ProfileFileName,
            };

            var dialogResult = saveDialog.ShowDialog();

            // Equivalent to dialogResult == true. Cancel or a null result writes nothing.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                if (File.Exists(saveDialog.FileName))
                {
                    // Any existing file is deleted first, so WriteToFile always starts without a
                    // file at that path.
                    File.Delete(saveDialog.FileName);
                }
                AppPreferences.WriteToFile(saveDialog.FileName);
            }
        }
    }
}
