/*
 * Implements the help service by revealing a docking pane. When the help pane is hidden, ShowHelp
 * makes it visible and shows all panes of its group.
 */
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace ScoutConfig.PetrolX.Views
{
    public class ShowPaneOnHelpView : IHelpService
    {
        private readonly RadPane _pane;
        private readonly RadPaneGroup _group;

        public ShowPaneOnHelpView(RadPane pane, RadPaneGroup group)
        {
            _pane = pane;
            _group = group;
        }

        #region Implementation of IHelpService

        /// <summary>
        /// Показать вкладку с содержанием помощи
        /// </summary>
        public void ShowHelp(HelpPageType pageType)
        {
            // An already visible pane is left unchanged.
            if (_pane.IsHidden)
            {
                _pane.Visibility = Visibility.Visible;
                _group.ShowAllPanes();
            }
        }

        #endregion
    }
}
