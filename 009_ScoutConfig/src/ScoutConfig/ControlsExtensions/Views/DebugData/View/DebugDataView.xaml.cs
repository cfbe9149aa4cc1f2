/*
 * Code-behind for a grid-based view that binds itself to the shared debug-data view model and
 * controls which grouping requests its RadGridView accepts. New groups on the State member, or on
 * an image column, are refused. Every other add or remove is passed on to
 * SharedStaticClass.ShowCollapseColumnWhenGrouping, together with the member name or the column's
 * unique name.
 */
#region Using directives
using System.Windows.Controls;
using ScoutConfig.ControlsExtensions.Views.DebugData.ViewModel;
using ScoutConfig.SharedClasses;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
#endregion

namespace ScoutConfig.ControlsExtensions.Views.DebugData.View
{
    /// <summary>
    /// Interaction logic for DebugDataView.xaml
    /// </summary>
    public partial class DebugDataView : Grid
    {

        public DebugDataViewModel ViewModel { get; private set; }
        public DebugDataView()
        {
            InitializeComponent();
            // The view takes whatever object Instance holds when the view is constructed. It does
            // not follow later reassignments of Instance.
            ViewModel = DebugDataViewModel.Instance;
            DataContext = ViewModel;
        }

        #region -> Грид события

        /// <summary>
        /// Группировка
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RgvGrouping(object sender, GridViewGroupingEventArgs e)
        {
            //Отменяем возможность группировки по картинкам, а также помечаем нужные колонки как непоказываемые
            var rgv = sender as RadGridView;
            if (e.GroupDescriptor == null) return;
            if (e.GroupDescriptor is GroupDescriptor)
            {
                var group = (GroupDescriptor)e.GroupDescriptor;
                // Only Adding is cancelled, so removing an existing State group still reaches the
                // helper call below.
                if (e.Action == GroupingEventAction.Adding && group.Member == "State")
                {
                    e.Cancel = true;
                    return;
                }
                SharedStaticClass.ShowCollapseColumnWhenGrouping(rgv, e.Action, group.Member);
            }
            else if (e.GroupDescriptor is ColumnGroupDescriptor)
            {
                var group = (ColumnGroupDescriptor)e.GroupDescriptor;
                // This is the same check made by column type instead of member name: any
                // GridViewImageColumn is refused as a new group.
                if (e.Action == GroupingEventAction.Adding && group.Column is GridViewImageColumn)
                {
                    e.Cancel = true;
                    return;
                }
                SharedStaticClass.ShowCollapseColumnWhenGrouping(rgv, e.Action, group.Column.UniqueName);
            }
        }
        #endregion
    }
}
