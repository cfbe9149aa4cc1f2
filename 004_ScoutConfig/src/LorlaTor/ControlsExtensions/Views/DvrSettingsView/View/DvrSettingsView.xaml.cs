/*
 * Hosts a user control whose constructor creates a fresh DvrSettingsViewModel and makes it the
 * data context, so bindings in the markup resolve against it.
 */
using ScoutConfig.ControlsExtensions.Views.DvrSettingsView.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Views.DvrSettingsView.View
{
    /// <summary>
    /// Логика взаимодействия для DvrSettingsView.xaml
    /// </summary>
    public partial class DvrSettingsView : UserControl
    {
        public DvrSettingsView()
        {
            InitializeComponent();
            ViewModel = new DvrSettingsViewModel ();
        }

        public DvrSettingsViewModel ViewModel
        {
            // Uses as, so this returns null if the data context is later replaced by an object of
            // another type.
            get { return DataContext as DvrSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
