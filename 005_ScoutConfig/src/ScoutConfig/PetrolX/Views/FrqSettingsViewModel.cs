/*
 * Wraps a frequency settings model for binding, and every property reads and writes straight
 * through to that model while raising a change notification. The model stores pull-up as a bool,
 * but the view offers it as a choice from a fixed two-item list. The constructor builds that list
 * and selects the item matching the model, and the PullUp setter maps the chosen item back to the
 * bool. IsValid is the model's own check, evaluated on each read.
 */
using System.Collections.Generic;
using ScoutConfig.Common;
using ScoutConfig.Common.MVVM;
using ScoutConfig.PetrolX.Model;

namespace ScoutConfig.PetrolX.Views
{
    public class FrqSettingsViewModel : ViewModelBase
    {
        #region Fields

        private readonly FrqSettingsModel _model;
        /// <summary>
        /// Fixed choices with Off at index 0 and On at index 1; the constructor's selection depends
        /// on this order.
        /// </summary>
        private readonly List<PullUpInfo> _pullUps;
        private PullUpInfo _pullUp;

        #endregion Fields

        #region Constructors

        public FrqSettingsViewModel(FrqSettingsModel model)
        {
            _model = model;
            _pullUps = new List<PullUpInfo>
                       {
                           new PullUpInfo(PullUpType.Off, "Выкл"),
                           new PullUpInfo(PullUpType.On, "Вкл")
                       };
            // This goes through the setter, so the model's PullUp is written back with the same
            // value and a change notification is raised.
            PullUp = _model.PullUp ? _pullUps[1] : _pullUps[0];
        }

        #endregion Constructors

        #region Properties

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

        public PullUpInfo PullUp
        {
            get { return _pullUp; }
            set
            {
                // A null selection or any item whose Id is not On stores false; choosing the "Вкл"
                // item stores true.
                _model.PullUp = value != null && value.Id == PullUpType.On;
                _pullUp = value;
                OnPropertyChanged("PullUp");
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

        public List<PullUpInfo> PullUps
        {
            get { return _pullUps; }
        }

        /// <summary>
        /// No notification is raised for this property here, so a binding sees a new result only
        /// when it reads the property again.
        /// </summary>
        public bool IsValid
        {
            get { return _model.IsValid(); }
        }

        #endregion Properties
    }
}
