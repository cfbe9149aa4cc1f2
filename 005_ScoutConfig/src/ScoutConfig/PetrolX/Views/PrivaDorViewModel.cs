namespace ScoutConfig.PetrolX.Views
{
    using ScoutConfig.Common.MVVM;
    using ScoutConfig.PetrolX.Model;

    /// <summary>
    /// Wraps PrivaDorSettingsModel for editing; every setter writes straight into the model.
    /// </summary>
    public class PrivaDorViewModel : ViewModelBase
    {
        private readonly PrivaDorSettingsModel _model;

        public DelegateCommand UpNetNumberCommand
        {
            get; private set;
        }

        public DelegateCommand DownNetNumberCommand
        {
            get; private set;
        }

        /// <summary>
        /// Upper net number bound used by the Up command's check.
        /// </summary>
        private const byte MaxValue = 7;

        public PrivaDorViewModel(PrivaDorSettingsModel model)
        {
            _model = model;
            // Up is allowed while NetNumber < 7, so a step never leaves the sensor net numbers 0..7
            // that the search visits (8 is the terminal's). Down is disabled at 0, which keeps the
            // byte from wrapping to 255.
            UpNetNumberCommand = new DelegateCommand(() => { NetNumber++; }, () => { return NetNumber < MaxValue; });
            DownNetNumberCommand = new DelegateCommand(() => { NetNumber--; }, () => { return NetNumber > 0; });
        }

        public byte NetNumber
        {
            get { return _model.NetNumber; }
            set
            {
                _model.NetNumber = value;
                OnPropertyChanged("NetNumber");
                // Both commands are re-checked after each change so the buttons follow the limits.
                UpNetNumberCommand.RaiseCanExecuteChanged();
                DownNetNumberCommand.RaiseCanExecuteChanged();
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

        public bool IsValid
        {
            get { return _model.IsValid(); }
        }
    }
}
