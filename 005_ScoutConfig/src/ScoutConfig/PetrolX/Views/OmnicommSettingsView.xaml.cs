/*
 * Code-behind for this settings control only loads its XAML. Everything else lives in the markup
 * and its bound view model.
 */
using System.Windows;
using System.Windows.Controls;
using ScoutConfig.SharedClasses;

namespace ScoutConfig.PetrolX.Views
{
    /// <summary>
    /// Interaction logic for OmnicommSettings.xaml
    /// </summary>
    public partial class OmnicommSettingsView : UserControl
    {
        public OmnicommSettingsView()
        {
            InitializeComponent();
        }
    }
}
