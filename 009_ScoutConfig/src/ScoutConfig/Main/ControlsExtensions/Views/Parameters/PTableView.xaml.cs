/*
 * A user control whose ViewModel property also becomes its DataContext, so the XAML bindings
 * resolve against the assigned view model.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace ScoutConfig.Main.ControlsExtensions.Views.Parameters
{
    /// <summary>
    /// Interaction logic for PTableView.xaml
    /// </summary>
    public partial class PTableView : UserControl
    {
        private PTableViewModel _viewModel;
        public PTableViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                _viewModel = value;
                // Assigning the view model replaces the DataContext at once, and assigning null
                // clears it.
                DataContext = _viewModel;
            }
        }

        public PTableView()
            :base()
        {
            InitializeComponent();
        }

        private void RadGridView_BeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
        {
        }
    }
}
