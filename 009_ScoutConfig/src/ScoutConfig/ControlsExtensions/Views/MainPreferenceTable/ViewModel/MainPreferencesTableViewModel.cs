/*
 * Holds a raw byte array and a text string for data binding. Each setter stores its value and
 * raises a change notification named after the property, and neither property updates the other.
 */
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.ControlsExtensions.Views.MainPreferenceTable.ViewModel
{
    public class MainPreferencesTableViewModel : ViewModelBase
    {
        private byte[] _value;
        private string _text;

        public byte[] Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                OnPropertyChanged("Text");
            }
        }
    }
}
