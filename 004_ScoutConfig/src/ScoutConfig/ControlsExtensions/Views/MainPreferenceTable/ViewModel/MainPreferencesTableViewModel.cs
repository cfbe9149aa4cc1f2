/*
 * Holds a byte array and a text string, and raises ViewModelBase's OnPropertyChanged whenever
 * either one is assigned, even when the new value equals the old one.
 */
using Scout.MT600.Configuration;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.MVVM;

namespace ScoutConfig.ControlsExtensions.Views.MainPreferenceTable.ViewModel
{
    public class MainPreferencesTableViewModel : ViewModelBase
    {
        private byte[] _values;
        private string _tipText;

        public byte[] Value
        {
            get { return _values; }
            // The array reference is stored as given, so later changes to its elements raise no
            // notification.
            set { _values = value;
                OnPropertyChanged("Value");
            }
        }
        
        public string Text
        {
            get { return _tipText; }
            set
            {
                _tipText = value;
                OnPropertyChanged("Text");
            }
        }
    }
}
