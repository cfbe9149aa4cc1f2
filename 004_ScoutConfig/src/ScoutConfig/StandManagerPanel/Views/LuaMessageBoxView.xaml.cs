/*
 * Code-behind for a dialog that creates its own view model, uses it as the data context, and
 * closes when the view model raises CloseView.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using ScoutConfig.StandManagerPanel.ViewModels;

namespace ScoutConfig.StandManagerPanel.Views
{
    /// <summary>
    /// Логика взаимодействия для LuaMessageBoxView.xaml
    /// </summary>
    public partial class LuaMessageBoxView : Window
    {
        public LuaMessageBoxViewModel ViewModel;

        public LuaMessageBoxView()
        {

            InitializeComponent();
            ViewModel = new LuaMessageBoxViewModel();
            DataContext = ViewModel;

            // Close takes no arguments, so every CloseView signal shuts the window with no further
            // checks.
            ViewModel.CloseView += Close;

        }
    }
}
