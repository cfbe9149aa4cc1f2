/*
 * Window code-behind that builds its own LuaMessageBoxViewModel, makes it the data context, and
 * lets that view model close the window.
 */
using System.Windows;
using System.Windows.Controls;
using ScoutConfig.StandManagerPanel.ViewModels;
using Telerik.Windows.Controls;
using Scout.MT600.Common;

namespace ScoutConfig.StandManagerPanel.Views
{
    /// <summary>
    /// Interaction logic for LuaMessageBoxView.xaml
    /// </summary>
    public partial class LuaMessageBoxView : Window
    {
        public LuaMessageBoxViewModel ViewModel;
        public LuaMessageBoxView()
        {
            InitializeComponent();

            ViewModel = new LuaMessageBoxViewModel();
            this.DataContext = ViewModel;

            // Hooking Close here lets the view model shut this window by raising CloseView.
            ViewModel.CloseView += this.Close;
        }
    }
}
