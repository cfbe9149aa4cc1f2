/*
 * Code-behind for a WPF control that shows identities in a grid. The ViewModel setter makes the
 * model the DataContext and moves the PropertyChanged subscription from the old model to the new
 * one, so only the current model drives the view. When SelectedIdentity changes, the grid scrolls
 * to the selected item.
 */
using ScoutConfig.MVVM;
using System.Windows;
using System.Windows.Controls;

namespace ScoutConfig.ControlsExtensions.Views.Identity
{
    /// <summary>
    /// Interaction logic for IdentityFileView.xaml
    /// </summary>
    public partial class IdentityFileView : UserControl
    {
        private IdentityFileViewModel _identityFileViewModel;
        public IdentityFileViewModel ViewModel
        {
            get { return _identityFileViewModel; }
            set
            {
                // The old model is unsubscribed first, so a replaced model can no longer scroll
                // this grid or hold a reference to this control through the handler.
                if (_identityFileViewModel != null)
                {
                    _identityFileViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                }
                _identityFileViewModel = value;
                this.DataContext = _identityFileViewModel;
                if(value != null)
                {
                    value.PropertyChanged += ViewModel_PropertyChanged;
                }
            }
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(IdentityFileViewModel.SelectedIdentity))
            {
                if(sender != null && sender is IdentityFileViewModel)
                {
                    var id = ((IdentityFileViewModel)sender).SelectedIdentity;
                    // A cleared selection leaves the scroll position unchanged.
                    if(id != null)
                    {
                        grdIdentities.ScrollIntoView(id);
                    }
                }
            }
        }



        public IdentityFileView()
        {
            // This creates grdIdentities. No model is attached here, so scrolling starts only once
            // ViewModel is assigned.
            InitializeComponent();
        }

    }
}
