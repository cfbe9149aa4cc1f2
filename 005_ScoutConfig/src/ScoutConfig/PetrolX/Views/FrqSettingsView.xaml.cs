/*
 * Code-behind for a frequency settings view whose text boxes re-read their bound Text from the
 * source when they lose focus.
 */
using System.Windows.Controls;

namespace ScoutConfig.PetrolX.Views
{
    /// <summary>
    ///     Логика взаимодействия для FrqSettingsView.xaml
    /// </summary>
    public partial class FrqSettingsView : UserControl
    {
        #region Constructors

        public FrqSettingsView()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        private void TextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            var txtBox = sender as TextBox;
            if (txtBox != null)
            {
                // UpdateTarget copies the source value back into the box, so text the binding
                // could not convert, or a value the source changed on assignment, is replaced by
                // what the source holds.
                var exp = txtBox.GetBindingExpression(TextBox.TextProperty);
                if (null != exp)
                    exp.UpdateTarget();
            }
        }

        #endregion Methods
    }
}
