/*
 * Window code-behind that creates a LuaStateWindowViewModel, binds the window to it, and closes
 * when that view model raises CloseView.
 */
using System.Windows;
using System.Windows.Controls;
using Scout.MT600.Common;
using ScoutConfig.StandManagerPanel.ViewModels;

namespace ScoutConfig.StandManagerPanel.Views
{
    /// <summary>
    /// Interaction logic for LuaStateWindowView.xaml
    /// </summary>
    public partial class LuaStateWindowView : Window
    {
        public LuaStateWindowViewModel ViewModel;

        
        public LuaStateWindowView()
        {
            InitializeComponent();

            ViewModel = new LuaStateWindowViewModel();
            // The XAML bindings in this window resolve against the view model set here.
            this.DataContext = ViewModel;

            ViewModel.CloseView += this.Close;
        }
    }
}
