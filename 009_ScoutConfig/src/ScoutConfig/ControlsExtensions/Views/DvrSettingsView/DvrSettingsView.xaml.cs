/*
 * Code-behind for the DVR settings panel: the constructor loads the XAML and installs a new
 * DvrSettingsViewModel as DataContext, which the ViewModel property reads and writes.
 */
using System.Windows.Controls;
using ScoutConfig.ControlsExtensions.Views.DvrSettingsView.ViewModel;

namespace ScoutConfig.ControlsExtensions.Views.DvrSettingsView
{
    public partial class DvrSettingsView : UserControl
    {

        public DvrSettingsView()
        {
            InitializeComponent();
            this.ViewModel = new DvrSettingsViewModel(); 
        }

        public DvrSettingsViewModel ViewModel
        {
            get{ return this.DataContext as ScoutConfig.ControlsExtensions.Views.DvrSettingsView.ViewModel.DvrSettingsViewModel ;}
            set{ this.DataContext = value; }
        }


    }
}
