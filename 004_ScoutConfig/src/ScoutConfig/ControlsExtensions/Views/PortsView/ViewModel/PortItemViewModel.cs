/*
 * Item model for one port tile. It holds a header, a wire, and two views built in advance, a large
 * one and a default one. Its ContentState raises PropertyChanged when the value changes, and the
 * state converters in this folder translate that value for tile controls.
 */
using Scout.MT600.Configuration;
using ScoutConfig.ControlsExtensions.Views.PortsView.ViewModel;
using System.Windows;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ScoutConfig.ControlsExtensions.Views.PortsView.ViewModel
{
    public class PortItemViewModel : INotifyPropertyChanged
    {
        private ContentState contentState;

        public string Header { get; set; }
        public Wire Wire { get; set; }
        public LargePortView LargeContent { get; set; }

        public ScoutConfig.ControlsExtensions.PortView DefaultContent { get; set; }

        public ContentState ContentState
        {
            get { return contentState; }
            set
            {
                // The notification fires only on a real change, so setting the same state again
                // triggers no binding update.
                if (contentState != value)
                {
                    contentState = value;

                    OnPropertyChanged("ContentState");
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PortItemViewModel(LargePortView largePortView, ScoutConfig.ControlsExtensions.PortView portView, Wire wire)
        {
            LargeContent = largePortView;
            DefaultContent = portView;
            Wire = wire;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means the null check and the call use the same
            // delegate, even if a subscriber detaches in between.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
