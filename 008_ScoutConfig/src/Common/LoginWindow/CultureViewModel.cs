/*
 * Describes one UI language as a name, a flag image and a CultureInfo for binding. Each setter
 * stores the value and then raises a change notice, even when the value is the same. After the
 * empty constructor, all three are null until set.
 */
using ScoutConfig.Common.MVVM;
using System.Globalization;
using System.Windows.Media;

namespace ScoutConfig.Common.LoginWindow
{
    public class CultureViewModel : ViewModelBase
    {
        private string _name;        
        private ImageSource _flagImage;
        private CultureInfo _cultureInfo;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;

                OnPropertyChanged("Name");
            }
        }

        public ImageSource FlagImage
        {
            get
            {
                return _flagImage;
            }
            set
            {
                _flagImage = value;

                OnPropertyChanged("FlagImage");
            }
        }

        public CultureInfo CultureInfo
        {
            get
            {
                return _cultureInfo;
            }
            set
            {
                _cultureInfo = value;

                // The string passed to OnPropertyChanged must match the property name exactly, or
                // views bound to CultureInfo will not update.
                OnPropertyChanged("CultureInfo");
            }
        }
        public CultureViewModel()
        {

        }
    }
}
