/*
 * Code-behind for a user control bound to an IdentityFileViewModel. It keeps the grid scrolled to
 * whichever row the view model selects, such as a Find result.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Views.Identity
{
    /// <summary>
    /// Interaction logic for IdentityFileView.xaml
    /// </summary>
    public partial class IdentityFileView : UserControl
    {
        private IdentityFileViewModel _viewModel;
        public IdentityFileViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                // The old view model is unhooked first, so a replaced one no longer scrolls this
                // grid.
                if (_viewModel != null)
                {
                    _viewModel.PropertyChanged -= ViewModelPropertyChanged;
                }
                _viewModel = value;
                // This is set even when the value is null, which clears the bindings.
                DataContext = _viewModel;
                if (value != null)
                {
                    value.PropertyChanged += ViewModelPropertyChanged;
                }
            }
        }

        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedIdentity" && sender is IdentityFileViewModel)
            {
                var model = (sender as IdentityFileViewModel).SelectedIdentity;
                // A null selection, as after a Find with no further match, scrolls nothing.
                if (model != null)
                {
                    grdIdentities.ScrollIntoView(model);
                }
            }
        }

        public IdentityFileView()
        {
            InitializeComponent();
        }
    }
}
