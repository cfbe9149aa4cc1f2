/*
 * Holds live fuel readings for display and sends each raw reading to one of three
 * FuelLevelViewModel gauges. Value feeds the PrivaDor gauge, FrequencyValue the frequency gauge
 * and LlsValue the LLS gauge. The Min and Max properties push their bounds into the matching gauge
 * in the same way, so the gauge and this view model keep the same range. The constructor creates
 * all three gauges first, because every forwarding setter dereferences them. IsStable combines the
 * stability of all three gauges.
 */
using System;
using System.Windows.Media;
using ScoutConfig.Common.MVVM;
using ScoutConfig.PetrolX.Properties;

namespace ScoutConfig.PetrolX.Views
{
    public class FuelViewModel : ViewModelBase
    {
        #region Fields

        DateTime _sensorTime;

        /// <summary>
        /// Last raw readings; Value, LlsValue and FrequencyValue each also write theirs into the
        /// matching gauge.
        /// </summary>
        long _value;
        long _llsvalue;
        long _frequencyValue;
        int _temperature;
        string _stableStatus;
        string _fuelLevelProcent;
        bool _isStable;
        long _sourceValue;

        /// <summary>
        /// The range fields start at 0, and the constructor reads the Min properties before any
        /// setter has run.
        /// </summary>
        long _privaDorMaxValue;

        long _frqMaxValue;

        long _llsMaxValue;

        long _privaDorMinValue;

        long _frqMinValue;

        long _llsMinValue;
        #endregion Fields

        #region Properties

        public bool IsStable
        {
            // True only when every gauge reports stable. It is computed on each read and raises no
            // notification of its own.
            get { return PrivaDorFuelLevelModel.IsStable && FrqFuelLevelModel.IsStable &&LlsFuelLevelModel.IsStable; }
        }
        /// <summary>
        /// Assigned once in the constructor and never replaced; each forwarding setter assumes
        /// these three are non-null.
        /// </summary>
        public FuelLevelViewModel PrivaDorFuelLevelModel { get; private set; }

        public FuelLevelViewModel FrqFuelLevelModel { get; private set; }

        public FuelLevelViewModel LlsFuelLevelModel { get; private set; }

        public DateTime SensorTime
        {
            get
            {
                return _sensorTime;
            }
            set
            {
                _sensorTime = value;
                OnPropertyChanged("SensorTime");
            }
        }

        public long Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                // Also updates the PrivaDor gauge, so its display follows the raw reading.
                // LlsValue and FrequencyValue do the same for their gauges.
                PrivaDorFuelLevelModel.Value = value;
                OnPropertyChanged("Value");
            }
        }

        public long LlsValue
        {
            get
            {
                return _llsvalue;
            }
            set
            {
                _llsvalue = value;
                LlsFuelLevelModel.Value = value;
                OnPropertyChanged("LlsValue");
            }
        }

        /// <summary>
        /// Stored and announced only; unlike Value, it is not forwarded to any gauge.
        /// </summary>
        public long SourceValue
        {
            get
            {
                return _sourceValue;
            }
            set
            {
                _sourceValue = value;
                OnPropertyChanged("SourceValue");
            }
        }

        public long FrequencyValue
        {
            get
            {
                return _frequencyValue;
            }
            set
            {
                _frequencyValue = value;
                FrqFuelLevelModel.Value = value;
                OnPropertyChanged("FrequencyValue");
            }
        }

        public int Temperature
        {
            get
            {
                return _temperature;
            }
            set
            {
                _temperature = value;
                OnPropertyChanged("Temperature");
            }
        }

        public string FuelLevelProcent
        {
            get
            {
                return _fuelLevelProcent;
            }
            private set
            {
                _fuelLevelProcent = value;
                OnPropertyChanged("FuelLevelProcent");
            }
        }

        /// <summary>
        /// PrivaDorMaxValue.
        /// </summary>
        public long PrivaDorMaxValue
        {
            get { return _privaDorMaxValue; }
            set
            {
                _privaDorMaxValue = value;
                // Writes the new upper bound into the gauge as well, so the gauge scale follows
                // the configured maximum.
                PrivaDorFuelLevelModel.MaximumValue = value;
                OnPropertyChanged("PrivaDorMaxValue");
            }
        }

        /// <summary>
        /// FrqMaxValue.
        /// </summary>
        public long FrqMaxValue
        {
            get { return _frqMaxValue; }
            set
            {
                _frqMaxValue = value;
                FrqFuelLevelModel.MaximumValue = value;
                OnPropertyChanged("FrqMaxValue");
            }
        }

        /// <summary>
        /// LlsMaxValue.
        /// </summary>
        public long LlsMaxValue
        {
            get { return _llsMaxValue; }
            set
            {
                _llsMaxValue = value;
                LlsFuelLevelModel.MaximumValue = value;
                OnPropertyChanged("LlsMaxValue");
            }
        }
        /// <summary>
        /// PrivaDorMinValue.
        /// </summary>
        public long PrivaDorMinValue
        {
            get { return _privaDorMinValue; }
            set
            {
                _privaDorMinValue = value;
                // Only this setter moves the PrivaDor gauge's lower bound away from the 0 it
                // starts with. FrqMinValue and LlsMinValue do the same for their gauges.
                PrivaDorFuelLevelModel.MinimumValue = value;
                OnPropertyChanged("PrivaDorMinValue");
            }
        }

        /// <summary>
        /// FrqMinValue.
        /// </summary>
        public long FrqMinValue
        {
            get { return _frqMinValue; }
            set
            {
                _frqMinValue = value;
                FrqFuelLevelModel.MinimumValue = value;
                OnPropertyChanged("FrqMinValue");
            }
        }

        /// <summary>
        /// LlsMinValue.
        /// </summary>
        public long LlsMinValue
        {
            get { return _llsMinValue; }
            set
            {
                _llsMinValue = value;
                LlsFuelLevelModel.MinimumValue = value;
                OnPropertyChanged("LlsMinValue");
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Only the maxima come in as parameters, and the Min and Max properties are not set from
        /// them. PrivaDorMaxValue, for example, still reads 0 until it is assigned, although the
        /// gauge already holds the passed maximum.
        /// </summary>
        public FuelViewModel(long privaDorMaxValue, long frqMaxValue, long llsMaxValue)
        {
            // The minimum passed here comes from PrivaDorMinValue, which is still 0 at this point,
            // so each gauge starts with a lower bound of 0. Each gauge also gets a fixed brush
            // parsed from a hex colour string by BrushConverter.
            PrivaDorFuelLevelModel = new FuelLevelViewModel(Resources.FuelViewModel_FuelViewModel_PrivaDor, PrivaDorMinValue, privaDorMaxValue)
                                              {
                                                  Color = (Brush)new BrushConverter().ConvertFromString("#0065B3")
                                              };

            FrqFuelLevelModel = new FuelLevelViewModel(Resources.FuelViewModel_FuelViewModel_Frequency, FrqMinValue, frqMaxValue)
                                     {
                                         Color = (Brush)new BrushConverter().ConvertFromString("#B4346F")
                                     };

            LlsFuelLevelModel = new FuelLevelViewModel(Resources.FuelViewModel_FuelViewModel_LLS, LlsMinValue, llsMaxValue)
                                {
                                    Color = (Brush)new BrushConverter().ConvertFromString("#F97A1D")
                                };

        }

        #endregion Constructors
    }
}
