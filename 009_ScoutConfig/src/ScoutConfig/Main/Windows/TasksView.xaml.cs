/*
 * A task list in a RadGridView that groups rows by CreateDate, newest first, and attaches a shared
 * context menu to each data row. The menu's abort item walks from the clicked item back to the
 * row's TaskInformation and asks ConfigTransport to abort that task's signature. Another context
 * menu lists the grid's enabled columns.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ScoutConfig.Transport.Transport;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Scout.MT600.Common.ErrorLog;
using ScoutConfig.SharedClasses;
using ScoutConfig.Transport.Helpers;
using Telerik.Windows.Data;

namespace ScoutConfig.Main.Windows
{
    /// <summary>
    /// Interaction logic for TasksView.xaml
    /// </summary>
    public partial class TasksView : UserControl
    {
        /// <summary>
        /// When this is left null, the abort menu item quietly does nothing.
        /// </summary>
        public IConfigurationTransport ConfigTransport { get; set; }
        public TasksView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Either descriptor kind is reduced to a column name for the shared helper; null or other
        /// descriptor kinds are ignored.
        /// </summary>
        private void RgvTasksGrouping(object sender, GridViewGroupingEventArgs e)
        {
            var dg = sender as RadGridView;
            if (e.GroupDescriptor != null)
                if (e.GroupDescriptor is GroupDescriptor)
                    SharedStaticClass.ShowCollapseColumnWhenGrouping(dg, e.Action, ((GroupDescriptor)e.GroupDescriptor).Member);
                else if (e.GroupDescriptor is ColumnGroupDescriptor)
                    SharedStaticClass.ShowCollapseColumnWhenGrouping(dg, e.Action,
                        ((ColumnGroupDescriptor)e.GroupDescriptor).Column.UniqueName);

        }

        private void RgvTasksRowLoaded(object sender, RowLoadedEventArgs e)
        {
            // Header and new-item rows get no menu, and a row that already has a menu keeps it.
            if (!(e.Row is GridViewHeaderRow) && !(e.Row is GridViewNewRow) && e.Row.ContextMenu == null)
            {
                e.Row.ContextMenu = (ContextMenu)rgvTasks.Resources["MyContextMenu"];
            }
        }

        private void OnAbortTaskMenuItemClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each step of the MenuItem to ContextMenu to row to TaskInformation chain returns
            // silently if a cast fails.
            var item = sender as System.Windows.Controls.MenuItem;
            if (item == null)
                return;

            var menu = item.Parent as System.Windows.Controls.ContextMenu;
            if (menu == null)
                return;

            var parentItem = menu.PlacementTarget as GridViewRow;
            if (parentItem == null)
                return;

            var info = parentItem.Item as TaskInformation;
            if (info == null)
                return;
            if (ConfigTransport != null)
                ConfigTransport.AbortTask(info.TaskSignature);
        }
        public void FillTasks()
        {
            try {
                // The grouping is added only when the grid has none, so repeated calls do not
                // stack duplicate CreateDate groups.
                if (rgvTasks.GroupDescriptors != null && rgvTasks.GroupDescriptors.Count == 0)
                {
                    var column = new ColumnGroupDescriptor
                    {
                        Column = rgvTasks.Columns["CreateDate"]
                    };
                    column.SortDirection = ListSortDirection.Descending;
                    var group = column;
                    rgvTasks.GroupDescriptors.Add(group);

                    // The grouped column itself is hidden from the grid.
                    rgvTasks.Columns["CreateDate"].IsVisible = false;
                }
            }
            catch (System.Exception exc)
            {
                // A missing CreateDate column or other grid failure is logged, not thrown.
                ErrorLogClass.OnGetError(exc);
            }

        }

        private void RadContextMenuOpened(object sender, RoutedEventArgs e)
        {
            RadContextMenu ctxMenu = sender as RadContextMenu;
            RadGridView grdParent = e.Source as RadGridView;

            if(ctxMenu != null && grdParent != null)
            {
                // Columns are copied to a list, then filtered to enabled ones as the menu
                // enumerates them.
                ctxMenu.ItemsSource = grdParent.Columns.ToList().Where(column => column.IsEnabled);
            }
        }
    }
}
