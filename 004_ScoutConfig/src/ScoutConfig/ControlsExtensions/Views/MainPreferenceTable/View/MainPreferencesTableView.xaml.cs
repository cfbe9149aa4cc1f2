/*
 * A RadGridView subclass whose constructor only loads its markup-defined columns and settings
 * through InitializeComponent.
 */
using Telerik.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Views.MainPreferenceTable.View
{
    /// <summary>
    /// Логика взаимодействия для MainPreferencesTableView.xaml
    /// </summary>
    public partial class MainPreferencesTableView : RadGridView
    {
        public MainPreferencesTableView()
        {
            InitializeComponent();
        }
    }
}
