/*
 * Splits a device error code into four bound flags and opens help pages on request. Setting
 * ErrorCode derives every flag from its low four bits and raises HasError. Setting a flag directly
 * does not change ErrorCode.
 */
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.PetrolX.Views
{
    public class ErrorViewModel : ViewModelBase
    {
        private bool _portError;
        private bool _analogError;
        private bool _frqError;
        private bool _temperatureError;

        private uint _errorCode;

        public bool PortError
        {
            get
            {
                return _portError;
            }

            set
            {
                _portError = value; 
                OnPropertyChanged("PortError");
            }
        }

        public bool AnalogError
        {
            get
            {
                return _analogError;
            }

            set
            {
                _analogError = value; 
                OnPropertyChanged("AnalogError");
            }
        }

        public bool FrqError
        {
            get
            {
                return _frqError;
            }

            set
            {
                _frqError = value; 
                OnPropertyChanged("FrqError");
            }
        }

        public bool TemperatureError
        {
            get
            {
                return _temperatureError;
            }

            set
            {
                _temperatureError = value; 
                OnPropertyChanged("TemperatureError");
            }
        }

        public uint ErrorCode
        {
            get
            {
                return _errorCode;
            }

            set
            {
                _errorCode = value;
                // Bit 0 is the port error, bit 1 the analog error, bit 2 the frequency error and
                // bit 3 the temperature error. For example, 0x05 sets PortError and FrqError and
                // clears the other two.
                PortError = (value & 0x01) != 0;
                AnalogError = (value >> 1 & 0x01) != 0;
                FrqError = (value >> 2 & 0x01) != 0;
                TemperatureError = (value >> 3 & 0x01) != 0;
                OnPropertyChanged("ErrorCode");
                OnPropertyChanged("HasError");
            }
        }

        /// <summary>
        /// This is true for any nonzero code, including codes with only bits above bit 3 set, which
        /// raise none of the four flags.
        /// </summary>
        public bool HasError
        {
            get { return ErrorCode != 0; }
        }

        public RelayCommand ShowHelpCommand { get; private set; }

        public ErrorViewModel()
        {
            ShowHelpCommand = new RelayCommand(ShowHelpExecute);
        }

        private void ShowHelpExecute(object parameter)
        {
            if (parameter == null)
                return;

            // The parameter must be the decimal text of an unsigned number, and it is narrowed to
            // byte before the cast to HelpPageType. A null parameter is ignored, and non-numeric
            // text makes uint.Parse throw.
            HelpServiceRepository.Instance.ShowHelp((HelpPageType)(byte)uint.Parse(parameter.ToString()));
        }
    }
}
