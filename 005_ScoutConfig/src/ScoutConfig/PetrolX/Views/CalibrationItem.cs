/*
 * One row of the calibration table pairs a litre amount with the readings of three level channels:
 * frequency, PrivaDor and LLS. Each reading also has a stable flag. Every setter raises
 * PropertyChanged under its own name, so the grid refreshes while CalibrationViewModel's timer
 * keeps overwriting the readings of the row being edited.
 */
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.PetrolX.Views
{
    public class CalibrationItem : ViewModelBase
    {
        /// <summary>
        /// This is 0 for a seeded or cleared row; AddExecute sets it to the largest existing litre
        /// plus the step.
        /// </summary>
        private int _litre;
        private long _frqValue;
        private long _privaDorValue;
        private long _llsValue;
        /// <summary>
        /// The stable flags are copied from each channel's FuelLevelViewModel.IsStable on every
        /// timer tick while this row is the edited one.
        /// </summary>
        private bool _frqStable;
        private bool _privaDorStable;
        private bool _llsStable;

        public int Litre
        {
            get { return _litre; }
            set
            {
                _litre = value; 
                OnPropertyChanged("Litre");
            }
        }

        public long FrqValue
        {
            get { return _frqValue; }
            set
            {
                _frqValue = value;
                OnPropertyChanged("FrqValue");
            }
        }

        public long PrivaDorValue
        {
            get { return _privaDorValue; }
            set
            {
                _privaDorValue = value;
                OnPropertyChanged("PrivaDorValue");
            }
        }

        public long LlsValue
        {
            get { return _llsValue; }
            set
            {
                _llsValue = value;
                OnPropertyChanged("LlsValue");
            }
        }

        public bool FrqStable
        {
            get { return _frqStable; }
            set
            {
                _frqStable = value;
                OnPropertyChanged("FrqStable");
            }
        }

        public bool PrivaDorStable
        {
            get { return _privaDorStable; }
            set
            {
                _privaDorStable = value;
                OnPropertyChanged("PrivaDorStable");
            }
        }

        public bool LlsStable
        {
            get { return _llsStable; }
            set
            {
                _llsStable = value;
                OnPropertyChanged("LlsStable");
            }
        }
    }
}
