/*
 * Dialog that lists terminals from its view model, lets the user tick them, and hands the ticked
 * ids back to the caller. ViewModel must be assigned before either checkbox handler runs, since
 * both iterate ViewModel.Terminals. After the dialog closes with true, SelectedIds holds the
 * chosen ids; on cancel it keeps whatever it held before.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Scout.Common.Libraries.Data;
using ScoutConfig.StandManagerPanel;

namespace ScoutConfig.ControlsExtensions.Views.Identity.TerminalList
{
    public partial class TerminalListView : Window
    {
        #region Variables
        private TerminalListViewModel _viewModel;
        private UniqueTerminalId[] _selectedIds;
        #endregion Variables
        #region Properties
        public TerminalListViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                _viewModel = value;
                // Setting DataContext here makes every binding in the window follow the newly
                // assigned view model.
                DataContext = _viewModel;
            }
        }

        /// <summary>
        /// Only the select button fills this; it stays null, or keeps any value set from outside,
        /// when the dialog is cancelled.
        /// </summary>
        public UniqueTerminalId[] SelectedIds { get => _selectedIds; set => _selectedIds = value; }
        #endregion Properties
        public TerminalListView()
        {
            InitializeComponent();
        }
        private void FilterCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Selects exactly the rows that pass the grid's current filter and clears the rest,
            // and with no filter every row is selected. For example, with 5 terminals and a filter
            // that keeps 2, those 2 become selected and the other 3 are cleared.
            foreach (var item in ViewModel.Terminals)
                if (rgvTerminals.Items.Filter == null || rgvTerminals.Items.Filter(item))
                    item.IsSelected = true;
                else
                    item.IsSelected = false;
        }
        private void FilterCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (var item in ViewModel.Terminals)
                item.IsSelected = false;
        }

        /// <summary>
        /// DialogResult is set first, but the handler still runs to its end and gathers the ids; an
        /// empty selection gives an empty array, not null.
        /// </summary>
        private void RbSelectButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            var res = new List<UniqueTerminalId>();
            foreach (var item in ViewModel.Terminals)
                if (item.IsSelected)
                {
                    res.Add(item.TerminalId);
                }
            _selectedIds = res.ToArray();
        }

        private void RbCancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
