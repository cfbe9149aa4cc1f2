/*
 * Models one level gauge. It holds a raw reading, its minimum–maximum range, the derived
 * percentage, star row heights for a filled and empty bar, and a stability flag. Setting Value,
 * MinimumValue or MaximumValue recomputes FuelLevel, which refreshes the percent text and the row
 * heights. Setting Value also shifts a three-sample history that decides IsStable.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.PetrolX.Views
{
    public class FuelLevelViewModel : ViewModelBase
    {
        private bool _isStable;
        private Brush _color;
        private double _fuelLevel;
        private string _caption;
        private long _value;
        /// <summary>
        /// These are the two readings before the current one. Both start at 0, so the first
        /// readings are judged against zeros and report unstable until the history fills.
        /// </summary>
        private long _prevPrevValue;
        private long _prevValue;
        private double _maximumValue;
        private long _minimumValue;

        /// <summary>
        /// This is the largest difference allowed between any two of the last three readings for
        /// the level to count as stable.
        /// </summary>
        private const byte StableDelta = 5;
         
        public FuelLevelViewModel(string caption, long minimumValue, long maxValue)
        {
            _caption = caption;
            // The minimum is set before the maximum. While the maximum is still 0, FillValue
            // yields a FuelLevel of 0.
            MinimumValue = minimumValue;
            MaximumValue = maxValue;
        }

        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                OnPropertyChanged("Caption");
            }
        }


        private void FillStableValue(long value)
        {
            // The check runs before the shift, so the new value is compared with the two previous
            // readings. For example, 100, 103, 104 is stable, but 100, 103, 107 is not because 107
            // − 100 = 7.
            IsStable = CheckIfStable(value);
            
            _prevPrevValue = _prevValue;
            _prevValue = value;
        }

        private bool CheckIfStable(long value)
        {
            if (Math.Abs((_prevPrevValue - _prevValue)) > StableDelta)
                return false;

            if (Math.Abs(_prevPrevValue - value) > StableDelta)
                return false;

            if (Math.Abs(_prevValue - value) > StableDelta)
                return false;

            return true;
        }

        public bool IsStable
        {
            get { return _isStable; }
            set
            {
                _isStable = value;
                OnPropertyChanged("IsStable");
                OnPropertyChanged("StableStatus");
            }
        }

        public string StableStatus
        {
            get
            {
                if (_isStable)
                    return Properties.Resources.FuelView_LevelStable;
                return Properties.Resources.FuelView_LevelNotStable;
            }
        }

        public Brush Color
        {
            get { return _color; }
            set
            {
                _color = value;
                OnPropertyChanged("Color");
            }
        }

        public long Value
        {
            get { return _value; }
            set
            {
                _value = value;
                FillValue();
                FillStableValue(value);
                OnPropertyChanged("Value");
            }
        }

        public long MinimumValue
        {
            get { return _minimumValue; }
            set
            {
                _minimumValue = value;
                FillValue();
                OnPropertyChanged("MinimumValue");
            }
        }

        public double MaximumValue
        {
            get { return _maximumValue; }
            set
            {
                _maximumValue = value;
                FillValue();
                OnPropertyChanged("MaximumValue");
            }
        }

        private void FillValue()
        {
            // Example: with a minimum of 100, a maximum of 1100 and a value of 600, the level is
            // 500 × 100 / 1000 = 50. A value at or below the minimum, a maximum of 0 or less, or a
            // maximum not above the minimum gives 0. A value above the maximum gives more than
            // 100.
            if (Value > MinimumValue && MaximumValue > 0 && (MaximumValue - MinimumValue) > 0)
                FuelLevel = (Value - MinimumValue) * 100 / (MaximumValue - MinimumValue);
            else
                FuelLevel = 0;
        }

        public double FuelLevel
        {
            get { return _fuelLevel; }
            set
            {
                _fuelLevel = value;
                // The star rows split the bar in the ratio FuelLevel to the rest of 100, so a
                // level of 30 gives 30* and 70*. The empty row is clamped at 0 when the level
                // exceeds 100.
                FullRowHeight = new GridLength(value, GridUnitType.Star);
                EmptyRowHeight = new GridLength(Math.Max(0, 100 - value), GridUnitType.Star);
                // The cast drops the fraction, so 49.9 shows as "49 %".
                FuelLevelProcent = (int)FuelLevel + " %";

                OnPropertyChanged("FuelLevel");
                OnPropertyChanged("FuelLevelProcent");
                OnPropertyChanged("EmptyRowHeight");
                OnPropertyChanged("FullRowHeight");
            }
        }

        /// <summary>
        /// These three properties are set only by the FuelLevel setter, which raises their change
        /// notifications.
        /// </summary>
        public string FuelLevelProcent { get; private set; }
        public GridLength EmptyRowHeight { get; private set; }
        public GridLength FullRowHeight { get; private set; }
    }
}
