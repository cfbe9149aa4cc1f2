/*
 * Code-behind for the settings control. Its LostFocus handler refreshes a TextBox from its
 * binding.
 */
namespace ScoutConfig.PetrolX.Views
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
        }

        private void UpdateBindingOnTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox box = (TextBox) sender;
                var expression = box.GetBindingExpression(TextBox.TextProperty);
                if (expression != null)
                {
                    // Copies the source value back into the box, so it shows the value the view
                    // model kept rather than the typed text.
                    expression.UpdateTarget();
                }
            }
        }
    }
}
