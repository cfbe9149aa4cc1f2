/*
 * Code-behind for a window that builds its own LuaStateWindowViewModel, uses it as the data
 * context, and closes itself whenever that view model raises CloseView.
 */
using System.Windows;
using ScoutConfig.StandManagerPanel.ViewModels;

namespace ScoutConfig.StandManagerPanel.Views
{
    /// <summary>
    /// Interaction logic for LuaStateWindowView.xaml
    /// </summary>
    public partial class LuaStateWindowView
    {
        public LuaStateWindowViewModel ViewModel;

        public LuaStateWindowView()
        {
            InitializeComponent();
            ViewModel = new LuaStateWindowViewModel();
            DataContext = ViewModel;

            ViewModel.CloseView += Close;
        }
    }
}
