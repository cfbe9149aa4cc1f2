/*
 * Hosts the connection dialog. The constructor makes a new ConnectionTypeViewModel the DataContext
 * and routes the model's Close event to the window's Close before loading the XAML.
 */
using System.Windows;

namespace ScoutConfig.Common.LoginWindow
{
    /// <summary>
    /// Логика взаимодействия для ConnectionTypeWindow.xaml
    /// </summary>
    public partial class ConnectionTypeWindow : Window
    {
        public ConnectionTypeViewModel ViewModel
        {
            get
            {
                // Returns null when DataContext holds something other than a
                // ConnectionTypeViewModel.
                return this.DataContext as ConnectionTypeViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public ConnectionTypeWindow()
        {
            ViewModel = new ConnectionTypeViewModel();
            ViewModel.Close += Close;
            InitializeComponent();
        }

        private void ConnectionTypeWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            var group = lstConnectionTypes.SelectedItems;
        }

        /// <summary>
        /// A radio button that becomes checked receives focus, unless it already has both keyboard
        /// focus and logical focus.
        /// </summary>
        private void ToggleButton_OnChecked(object sender, RoutedEventArgs e)
        {
            var button = sender as System.Windows.Controls.RadioButton;

            if (button?.IsChecked != true)
            {
                return;
            }

            if (button.IsKeyboardFocused && button.IsFocused)
            {
                return;
            }

            button.Focus();
        }
    }
}
