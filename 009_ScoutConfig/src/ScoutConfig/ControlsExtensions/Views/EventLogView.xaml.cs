/*
 * Code-behind for a Grid that shows event-log rows in a Telerik RadGridView. Each row is a pair of
 * an EventInfoEx key and an ObservableCollection of EventData. It creates an EventLogViewModel and
 * uses it as the DataContext, and it has the view model rebuild its list whenever a check box is
 * toggled. It also keeps some groupings from being removed. This view does not fetch event data
 * itself: the per-row button and the get-all button only gather EventInfoEx keys and raise
 * GetEventData for subscribers to handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls.GridView;
using System.Collections.ObjectModel;
using System.Windows.Media.Effects;
using Scout.MT600.EventLog;
using ScoutConfig.ControlsExtensions.Views.EventLog.ViewModel;

namespace ScoutConfig.ControlsExtensions.Views
{
    /// <summary>
    /// Interaction logic for EventLogView.xaml
    /// </summary>
    public partial class EventLogView : Grid
    {
        /// <summary>
        /// Backing field for ViewModel, always assigned together with DataContext.
        /// </summary>
        private EventLogViewModel _viewModel;

        public event GetEventDataDelegate GetEventData;

        private void InvokeGetEventData(List<Terminal.EventInfoEx> eventInfos)
        {
            // Copying the delegate to a local means that an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            GetEventDataDelegate handler = GetEventData;
            if (handler != null) handler(eventInfos);
        }

        public EventLogView()
        {
            // Assigning through the property also sets DataContext, so XAML bindings resolve
            // against this view model.
            ViewModel = new EventLogViewModel();
            InitializeComponent();
            txtMainInfo.Text = "";
        }

        public EventLogViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                // Both assignments stay together, so replacing the view model rebinds the whole
                // view.
                _viewModel = value;
                DataContext = value;
            }
        }

        /// <summary>
        /// The handler walks from the clicked button to its cell and then to the row item. It
        /// raises GetEventData with a one-element list only when that item is a matching pair with
        /// a non-null key; in any other case it returns silently.
        /// </summary>
        private void GetEventDataButtonClick(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            if (button == null)
            {
                return;
            }

            if (sender == null) return;

            // Only the button's direct Parent is checked, so a button nested inside another panel
            // yields null and the click does nothing.
            var cell = ((button.Parent) as GridViewCell);

            if (cell == null)
            {
                return;
            }

            // The pair is a struct, so the type test before the unboxing cast prevents an
            // InvalidCastException for rows of another type.
            if ((cell.ParentRow.Item is KeyValuePair<ScoutConfig.Terminal.EventInfoEx, ObservableCollection<EventData>>))
            {
                KeyValuePair<ScoutConfig.Terminal.EventInfoEx, ObservableCollection<EventData>> pair = (KeyValuePair<ScoutConfig.Terminal.EventInfoEx, ObservableCollection<EventData>>)(cell.ParentRow.Item);

                if (pair.Key != null)
                {
                    InvokeGetEventData(new List<ScoutConfig.Terminal.EventInfoEx>() { pair.Key });
                }
            }

        }

        /// <summary>
        /// Checked and Unchecked run the same refresh, so the list is rebuilt from the view model's
        /// current state on either toggle.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            ViewModel.UpdateEventDataList();
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            ViewModel.UpdateEventDataList();
        }

        /// <summary>
        /// Grouping arrives either by member name (GroupDescriptor) or by column
        /// (ColumnGroupDescriptor). Removing a "State" member group or an image-column group is
        /// cancelled, so those groups stay. Every other action passes the member name or column
        /// UniqueName on to ShowCollapseColumnWhenGrouping. Descriptors of other types are ignored.
        /// </summary>
        private void RgvGrouping(object sender, GridViewGroupingEventArgs e)
        {
            RadGridView rgView = sender as RadGridView;

            if (e.GroupDescriptor == null) return;

            if (e.GroupDescriptor is GroupDescriptor)
            {
                if (e.Action == GroupingEventAction.Remove && ((GroupDescriptor)e.GroupDescriptor).Member == "State")
                {
                    e.Cancel = true;
                    return;
                }

                SharedClasses.SharedStaticClass.ShowCollapseColumnWhenGrouping(rgView, e.Action, ((GroupDescriptor)e.GroupDescriptor).Member);

                return;
            }

            if (e.GroupDescriptor is ColumnGroupDescriptor)
            {
                if (e.Action == GroupingEventAction.Remove && ((ColumnGroupDescriptor)e.GroupDescriptor).Column is GridViewImageColumn)
                {
                    e.Cancel = true;
                    return;
                }

                SharedClasses.SharedStaticClass.ShowCollapseColumnWhenGrouping(rgView, e.Action, ((ColumnGroupDescriptor)e.GroupDescriptor).Column.UniqueName);

                return;
            }

        }

        private void BtnGetAllClick(object sender, RoutedEventArgs e)
        {


            // With an empty grid the handler returns without raising the event, so this button
            // never sends an empty list.
            if (rgvEvents.Items == null || rgvEvents.Items.Count == 0)
            {
                return;
            }

            // OfType skips rows of other types. Unlike the per-row handler, keys are not checked
            // for null here. All collected keys go out in a single GetEventData call.
            List<Terminal.EventInfoEx> etLst = rgvEvents.Items.OfType<KeyValuePair<ScoutConfig.Terminal.EventInfoEx, ObservableCollection<EventData>>>().ToList().Select<KeyValuePair<ScoutConfig.Terminal.EventInfoEx, ObservableCollection<EventData>>, ScoutConfig.Terminal.EventInfoEx>((eventKeyPar) => { return eventKeyPar.Key; }).ToList();
            InvokeGetEventData(etLst);

        }

    }

}
