/*
 * Exposes the settings model's network number, empty and full values and filtering flag for
 * binding. Each property reads and writes straight through to the OmnicommSettingsModel, so edits
 * reach the model immediately.
 */
using ScoutConfig.Common.MVVM;
using ScoutConfig.PetrolX.Model;

namespace ScoutConfig.PetrolX.Views
{
    public class OmnicommViewModel : ViewModelBase
    {
        private int _emptyValue;
        private int _fullValue;

        private bool _filtering;

        private byte _netNumber;

        private OmnicommSettingsModel _model;

        /// <summary>
        /// The model must not be null, because every property dereferences it.
        /// </summary>
        public OmnicommViewModel(OmnicommSettingsModel model)
        {
            _model = model;
        }

        public byte NetNumber
        {
            get { return _model.NetNumber; }
            set
            {
                _model.NetNumber = value;
                OnPropertyChanged("NetNumber");
            }
        }

        public int EmptyValue
        {
            get { return _model.EmptyValue; }
            set
            {
                _model.EmptyValue = value;
                OnPropertyChanged("EmptyValue");
            }
        }

        public int FullValue
        {
            get { return _model.FullValue; }
            set
            {
                _model.FullValue = value;
                OnPropertyChanged("FullValue");
            }
        }

        public bool Filtering
        {
            get { return _model.Filtering; }
            set
            {
                _model.Filtering = value;
                OnPropertyChanged("Filtering");
            }
        }
    }
}
