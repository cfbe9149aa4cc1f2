// Stand-in for Telerik UI for WPF: grid columns.
using System.Windows;
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewColumn : FrameworkContentElement
    {
        public object Header { get; set; }
        public string UniqueName { get; set; }
        public DataTemplate CellTemplate { get; set; }
        public DataTemplate CellEditTemplate { get; set; }
    }

    public class GridViewBoundColumnBase : GridViewColumn
    {
        public BindingBase DataMemberBinding { get; set; }
    }

    public class GridViewDataColumn : GridViewBoundColumnBase
    {
    }
}
