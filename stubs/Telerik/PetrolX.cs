// Stand-in for Telerik UI for WPF used by the PetrolX module: hiding and showing docked panes, and the pane context menu.
using System.Linq;
using System.Windows;

namespace Telerik.Windows.Controls
{
    public partial class RadPane
    {
        public bool IsHidden { get; set; }
        public DataTemplate ContextMenuTemplate { get; set; }
    }

    public partial class RadPaneGroup
    {
        public void ShowAllPanes()
        {
            foreach (var pane in Items.OfType<RadPane>())
                pane.IsHidden = false;
        }

        public void HideAllPanes()
        {
            foreach (var pane in Items.OfType<RadPane>())
                pane.IsHidden = true;
        }
    }
}
