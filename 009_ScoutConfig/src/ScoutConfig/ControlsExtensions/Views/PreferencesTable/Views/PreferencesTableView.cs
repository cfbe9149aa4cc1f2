#region Using Directives

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ScoutConfig.ControlsExtensions.Views.PreferencesTable.ViewModel;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using Scout.MT600.Configuration;
using Telerik.Windows.Controls;
using ScoutConfig.ControlsExtensions.Converters;


#endregion

namespace ScoutConfig.ControlsExtensions.Views.PreferencesTable.Views
{
    /// <summary>
    /// Interaction logic for PreferencesTableView.xaml
    /// </summary>
    public partial class PreferencesTableView : UserControl, INotifyPropertyChanged
    {
        public PreferencesTableViewModel ViewModel;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied to a local before the null check, so an unsubscribe between the
        /// check and the call cannot leave a null delegate to invoke.
        /// </summary>
        protected void OnPropertyChanged(string propertyName) { PropertyChangedEventHandler handler = PropertyChanged; if (handler != null) { handler(this, new PropertyChangedEventArgs(propertyName)); } }

        public PreferencesTableView()
        {
            InitializeComponent();
        }

        private void preferencesTableView_AutoGeneratingColumn(object sender, GridViewAutoGeneratingColumnEventArgs e)
        {
            // If the lookup finds nothing, or finds an object of another type, the as cast yields
            // null and both column selectors are set to null.
            PreferencesCellTemplateSelector cellTemplateSelector =
                Resources.FindName("PreferencesCellTemplateSelector") as PreferencesCellTemplateSelector;
            e.Column.CellEditTemplateSelector = cellTemplateSelector;
            e.Column.CellTemplateSelector = cellTemplateSelector; 
            // The binding path is the column's Name, resolved against the column's inherited data
            // context.
            e.Column.SetBinding(FrameworkContentElement.DataContextProperty, new Binding(e.Column.Name));
        }

        /// <summary>
        /// This handles the preview event without marking it handled, so focus still moves; only
        /// the text is rolled back.
        /// </summary>
        private void UIElement_OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null || !Validation.GetHasError(textBox))
                return;
            // Undo reverts the most recent edit, so invalid input is discarded when focus leaves.
            // A text box with no validation error keeps its text.
            textBox.Undo();
        }
    }
}
