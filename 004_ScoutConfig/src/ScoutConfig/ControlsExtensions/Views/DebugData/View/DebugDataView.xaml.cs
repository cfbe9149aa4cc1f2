// DebugDataView.xaml.cs
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using ScoutConfig.SharedClasses;

namespace ScoutConfig.ControlsExtensions.Views.DebugData.View
{
    /// <summary>
    /// Class for display DebugDataView control.
    /// </summary>
    public partial class DebugDataView : Grid
    {
        /// <summary>
        /// Set once in the constructor to the shared DebugDataViewModel.Instance, which also serves
        /// as DataContext for the bindings.
        /// </summary>
        public DebugDataViewModel ViewModel { get; private set; } 

        public DebugDataView()
        {
            InitializeComponent();

            // The view creates no view model of its own; it takes whatever the static Instance
            // holds when it is constructed, so every view shares that object.
            ViewModel = DebugDataViewModel.Instance;
            this.DataContext = ViewModel;
        }

        #region Event Handlers

        /// <summary>
        /// Blocks two kinds of grouping and otherwise passes the action and the grouped column's
        /// identifier to ShowCollapseColumnWhenGrouping.
        /// </summary>
        private void rgvDebugMessages_Grouping(object sender, GridViewGroupingEventArgs e)
        {
            var dataGridView = (sender as RadGridView);
            if (e.GroupDescriptor == null)
                return;
            if (e.GroupDescriptor is Telerik.Windows.Data.GroupDescriptor)
            {
                // Only placing a group is vetoed; removing or other actions on that member still
                // reach the helper.
                if (e.Action == GroupingEventAction.Place)
                {
                    if (((Telerik.Windows.Data.GroupDescriptor)e.GroupDescriptor).Member == global::ScoutConfig.Properties.Resources.DebugDataView_rgvDebugMessages_Grouping_DateStr)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                // For a plain GroupDescriptor the helper gets the Member path, while for a column
                // descriptor it gets the column's UniqueName.
                SharedStaticClass.ShowCollapseColumnWhenGrouping(dataGridView, e.Action, ((GroupDescriptor)e.GroupDescriptor).Member);
            }
            else if (e.GroupDescriptor is ColumnGroupDescriptor)
            {
                if (e.Action == GroupingEventAction.Place)
                {
                    // Image columns cannot be grouped, so dropping one into the group panel is
                    // cancelled.
                    if (((ColumnGroupDescriptor)e.GroupDescriptor).Column is GridViewImageColumn)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                SharedStaticClass.ShowCollapseColumnWhenGrouping(dataGridView, e.Action, ((ColumnGroupDescriptor)e.GroupDescriptor).Column.UniqueName);
            }
        }

        #endregion
    }
}
