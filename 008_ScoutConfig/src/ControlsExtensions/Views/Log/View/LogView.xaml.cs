/*
 * Code-behind for the log list. It creates a LogViewModel as its DataContext and keeps lstLog in
 * step with it. View-model property changes update auto-scroll or re-run the item filter.
 * Selection changes are copied back for the clipboard command, and a double-click offers to lift
 * the row limit. Turning on IsFilteredMessages switches the list to a separate filtered collection
 * that the view model fills.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using ScoutConfig.ControlsExtensions.Views.Log.ViewModel;
using ScoutConfig.SharedClasses;

namespace ScoutConfig.ControlsExtensions.Views.Log.View
{
    /// <summary>
    /// Interaction logic for LogView.xaml
    /// </summary>
    public partial class LogView : Grid
    {
        private bool _isFilteredMessages;

        #region Publics
        public LogViewModel ViewModel
        {
            get { return DataContext as LogViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Setting true replaces FilteredLogItems with an empty collection capped at 1000 rows and
        /// rebinds lstLog to it. The view model's filter handlers clear and refill that collection,
        /// so it must exist before any filter check or FilterText change.
        /// </summary>
        public bool IsFilteredMessages
        {
            get
            {
                return _isFilteredMessages;
            }
            set
            {
                _isFilteredMessages = value;
                ViewModel.IsFilteredMessages = _isFilteredMessages;

                if (ViewModel.IsFilteredMessages)
                {
                    ViewModel.FilteredLogItems = new DataLogItems(1000);
                    lstLog.DataContext = ViewModel.FilteredLogItems;
                }
            }
        }
        #endregion

        #region Constructors
        public LogView()
        {
            InitializeComponent();
            ViewModel = new LogViewModel();
            lstLog.AutoScroll = ViewModel.AutoScroll;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            // Runs for every item the list shows; a FilterPredicate change re-runs it through
            // ViewModel_PropertyChanged.
            lstLog.Items.Filter += Filter;
            lstLog.SelectionChanged += LstLog_SelectionChanged;
        }
        #endregion

        #region Event handler
        private void LstLog_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new list is built on each change, so CopyToClipboard sees the selection as it
            // stood at the last change.
            ViewModel.SelectedItems = lstLog.SelectedItems.Cast<DataLogItem>().ToList();
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Names are matched as strings, so renaming AutoScroll or FilterPredicate in
            // LogViewModel needs a matching change here.
            if (e.PropertyName == "AutoScroll")
            {
                lstLog.AutoScroll = ViewModel.AutoScroll;
            }
            else if (e.PropertyName == "FilterPredicate")
            {
                lstLog.Items.Refresh();
            }
        }
        #endregion

        #region Functions

        private bool Filter(object o)
        {
            var item = o as DataLogItem;

            // Non-log items and a null predicate always pass. ShowOnlyData false sets the
            // predicate to null.
            if (item == null || ViewModel == null || ViewModel.FilterPredicate == null)
            {
                return true;
            }

            return ViewModel.FilterPredicate(item);
        }
        #endregion

        private void LstLog_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Nothing happens once the limit is already off. On Yes, the command clears
            // UseMaxQuantityLimit on LogItems, so trimming stops from the next insert on.
            if (e.ClickCount > 0  &&  (! ViewModel.IsMaxQuantityLimitDisabled))
            {
                if (MessageBox.Show("Снять ограничение на количество строк в логах?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    ViewModel.DisableMaxQuantityLimitCommand.Execute();
                }
            }
        }
    }
}
