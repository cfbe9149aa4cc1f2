/*
 * Code-behind for a grid control derived from Telerik's RadGridView. Its constructor only runs
 * InitializeComponent, which loads the paired XAML markup, and the class adds no behavior of its
 * own.
 */
using Telerik.Windows.Controls;
using System.Windows;
using ScoutConfig.ControlsExtensions.Views.MainPreferenceTable.ViewModel;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace ScoutConfig.ControlsExtensions.Views.MainPreferenceTable.View
{
    /// <summary>
    /// Interaction logic for MainPreferencesTableView.xaml
    /// </summary>
    public partial class MainPreferencesTableView : RadGridView
    {
        public MainPreferencesTableView()
        {
            InitializeComponent();
        }
    }
}
