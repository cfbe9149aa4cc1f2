/*
 * Shows and hides the log pane of a Telerik docking layout for the ILogPanel contract.
 */
using Telerik.Windows.Controls;

namespace ScoutConfig.PetrolX.Views
{
    public class LogPanel: ILogPanel
    {
        readonly RadPane _pane;
        readonly RadPaneGroup _group;

        #region Constructor

        public LogPanel(RadPane pane, RadPaneGroup group)
        {
            _pane = pane;
            _group = group;
        }
        #endregion

        #region Implementation of ILogPanel

        public void OpenLogPanel()
        {
            // This acts only when the pane is hidden. It makes the pane and its group visible
            // before ShowAllPanes and then clears IsHidden on the pane.
            if (_pane.IsHidden)
            {
                _pane.Visibility = System.Windows.Visibility.Visible;
                _group.Visibility = System.Windows.Visibility.Visible;
                _group.ShowAllPanes();
                _pane.IsHidden = false;
            }
        }

        public void CloseLogPanel()
        {
            // Closing collapses the pane and hides every pane in the group, but leaves the group's
            // own Visibility unchanged.
            if (!_pane.IsHidden)
            {
                _pane.Visibility = System.Windows.Visibility.Collapsed;
                _group.HideAllPanes();
            }
        }
        #endregion
    }
}
