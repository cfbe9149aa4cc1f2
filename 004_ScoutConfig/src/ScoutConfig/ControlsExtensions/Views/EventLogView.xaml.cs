/*
 * Code-behind for a grid that lists events as pairs of an EventInfoEx and its collection of
 * EventData; it asks its owner to fetch event data by raising GetEventData with a list of
 * EventInfoEx. A per-row button requests one event, OnGetAll requests every event currently listed
 * in rgvEvents, and the two check boxes make the view model rebuild its list. Setting ViewModel
 * also makes it the DataContext. The grouping handler refuses grouping by the event state member
 * or by image columns and lets SharedStaticClass adjust column visibility for other groupings.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Data;

using ScoutConfig.ControlsExtensions.Views.EventLog.ViewModel;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using Scout.MT600.EventLog;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;

#endregion

namespace ScoutConfig.ControlsExtensions.Views
{
    /// <summary>
    /// Interaction logic for EventLogView.xaml
    /// </summary>
    public partial class EventLogView : Grid
    {
        #region Properties

        #region Dependency property ViewModel
        private EventLogViewModel viewModel;
        /// <summary>
        /// Assigning the property replaces the DataContext as well, so XAML bindings follow
        /// whichever view model is set here.
        /// </summary>
        public EventLogViewModel ViewModel
        {
            get { return viewModel; }
            set 
            { 
                viewModel = value; 
                this.DataContext = value;
            }
        }

        #endregion Dependency property ViewModel

        #region Dependency property Event Data Getter

        /// <summary>
        /// Raised with the events whose data should be fetched; the view itself does no fetching.
        /// </summary>
        public event GetEventDataDelegate GetEventData;
        #endregion  Dependency property Event Data Getter

        #endregion Properties

        #region Events

        private void OnGetEventData(List<EventInfoEx> events)
        {
            GetEventDataDelegate handler = GetEventData;
            // With no subscriber the request is dropped silently.
            if (handler != null) handler(events);
        }
        #endregion //Events

        public EventLogView()
        {
            // Assigned before InitializeComponent, so the DataContext already exists when the XAML
            // bindings are created.
            this.ViewModel = new EventLogViewModel();

            InitializeComponent();
            this.txtMainInfo.Text = "";
        }


        /// <summary>
        /// Обработчик нажатия получения событий
        /// </summary>
        private void GetEventEventDataClick(object sender, RoutedEventArgs e)
        {
            var currentButton = sender as Button;
            if (currentButton == null)
                return;

            if (sender == null) 
                return;
            // The button must sit directly inside a GridViewCell, because the cell's row item
            // identifies the event the click belongs to.
            var u = currentButton.Parent as GridViewCell;
            if (u == null)
                return;

            // Rows whose item is not this pair type, or whose key is null, raise nothing.
            if (u.ParentRow.Item is KeyValuePair<EventInfoEx, ObservableCollection<EventData>>)
            {

                KeyValuePair<EventInfoEx, ObservableCollection<EventData>> selectedItem = (KeyValuePair<EventInfoEx, ObservableCollection<EventData>>)u.ParentRow.Item;
                if (selectedItem.Key != null)
                {
                    List<EventInfoEx> eventInfos = new List<EventInfoEx>();
                    // A one-element list, so single-row requests use the same handler signature as
                    // OnGetAll.
                    eventInfos.Add(selectedItem.Key);
                    this.OnGetEventData(eventInfos);
                }
            }
        }

        /// <summary>
        /// Обработка установки чек-бокса
        /// </summary>
        private void CheckBoxGetAllMessages_Changed(object sender, RoutedEventArgs e)
        {
            // Both checking and unchecking rebuild the list in the view model.
            this.ViewModel.UpdateEventDataList();
        }

        /// <summary>
        /// Обработка снятия чек-бокса
        /// </summary>
        private void CheckBoxGetAllEvents_Changed(object sender, RoutedEventArgs e)
        {
            this.ViewModel.UpdateEventDataList();
        }

        /// <summary>
        /// Обработка кликов начала показов столбцов
        /// </summary>
        private void RadGridView_Grouping(object sender, GridViewGroupingEventArgs e)
        {
            RadGridView grid = sender as RadGridView;

            if (e.GroupDescriptor == null) return;

            if (e.GroupDescriptor is GroupDescriptor)
            {
                // Only placing a new grouping can be cancelled here; for these two descriptor
                // types, removing or changing a group always reaches
                // ShowCollapseColumnWhenGrouping.
                if (e.Action == GroupingEventAction.Place)
                {
                    // Grouping by the event state member is refused before any column visibility
                    // is changed.
                    if (((GroupDescriptor)e.GroupDescriptor).Member == SharedStaticClass.COL_STATE_EVENT)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                SharedStaticClass.ShowCollapseColumnWhenGrouping(grid, e.Action, ((GroupDescriptor)e.GroupDescriptor).Member);

            }
            else if (e.GroupDescriptor is ColumnGroupDescriptor)
            {
                if (e.Action == GroupingEventAction.Place)
                {
                    // A drop of an image column onto the group panel is cancelled.
                    if (((ColumnGroupDescriptor)e.GroupDescriptor).Column is GridViewImageColumn)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                // Column groupings are identified by the column's UniqueName rather than by a
                // member path.
                SharedStaticClass.ShowCollapseColumnWhenGrouping(grid, e.Action, ((ColumnGroupDescriptor)e.GroupDescriptor).Column.UniqueName);
            }
        }

        private void OnGetAll(object sender, RoutedEventArgs e)
        {
                // Nothing is requested when the grid lists no rows.
                if (this.rgvEvents.Items == null || this.rgvEvents.Items.Count == 0)
                    return;

                // Items of any other type are skipped by OfType, and each remaining pair
                // contributes its key, so three listed events give a three-element request.
                var events = from KeyValuePair<EventInfoEx, ObservableCollection<EventData>> k
                          in this.rgvEvents.Items.OfType<KeyValuePair<EventInfoEx, ObservableCollection<EventData>>>().ToList()
                          select k.Key;

              this.OnGetEventData(events.ToList());
        }

    }
}
