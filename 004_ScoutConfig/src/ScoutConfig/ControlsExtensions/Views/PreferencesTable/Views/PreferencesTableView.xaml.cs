using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using GridViewAutoGeneratingColumnEventArgs = Telerik.Windows.Controls.GridViewAutoGeneratingColumnEventArgs;
using ScoutConfig.ControlsExtensions.Converters;
using ScoutConfig.ControlsExtensions.Views.PreferencesTable.ViewModel;

namespace ScoutConfig.ControlsExtensions.Views.PreferencesTable.Views
{ 
    /// <summary>
    /// Interaction logic for PreferencesTableView.xaml
    /// </summary>
    public partial class PreferencesTableView : INotifyPropertyChanged
    {
        public PreferencesTableViewModel ViewModel;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }


        public PreferencesTableView()
        {
            InitializeComponent();
        } 

        private void preferencesTableView_OnAutoGeneratingColumn(object sender, GridViewAutoGeneratingColumnEventArgs e)
        {
            // If the "Selector" resource is not found, TryFindResource yields null and the column
            // falls back to default templates.
            var cellTemplateSelector = TryFindResource("Selector") as PreferencesCellTemplateSelector;
            e.Column.CellEditTemplateSelector = cellTemplateSelector;
            e.Column.CellTemplateSelector = cellTemplateSelector;
            // The path is the column's own name, resolved against whatever DataContext the column
            // inherits.
            e.Column.SetBinding(FrameworkContentElement.DataContextProperty, new Binding(e.Column.Name));
        }
        /// <summary>
        /// Runs on the preview event, so the invalid edit is rolled back as focus leaves the box. A
        /// box without an error keeps its text.
        /// </summary>
        private void TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var b = sender as TextBox;
            if (b == null || !Validation.GetHasError(b)) return;
            b.Undo();
        }
    }
}
