/*
 * Holds the LLS-bus settings of a PetrolX device, with each property bound by its attribute to a
 * parameter of OmnicommSettingsWire. Setters validate through the inherited Validate before
 * writing their backing field. In this class the attribute parameter names match the property
 * names. PetrolXModel builds this model with itself as parent and fills it via FillPropertyValues,
 * which converts each raw device value to the property's type.
 */
using ScoutConfig.Transport.Transport;

namespace ScoutConfig.PetrolX.Model
{
    public class OmnicommSettingsModel : ValidationModel
    {
        public OmnicommSettingsModel(PetrolXModel parentModel) : base(parentModel)
        {
        }

        private byte _netNumber;
        private int _emptyValue;
        private bool _filtering;
        private int _fullValue;

        /// <summary>
        /// Сетевой номер
        /// </summary>
        [PetrolXParameterValidator(PetrolXWireType.OmnicommSettingsWire, "NetNumber")]
        public byte NetNumber
        {
            get { return _netNumber; }
            set
            {
                // NetNumber is a byte. If the device supplies a larger numeric value outside
                // 0–255, FillPropertyValues' Convert.ChangeType throws an OverflowException before
                // this setter runs.
                Validate("NetNumber", value);
                _netNumber = value;
            }
        }

        /// <summary>
        /// Значение при пустом баке
        /// </summary>
        [PetrolXParameterValidator(PetrolXWireType.OmnicommSettingsWire, "EmptyValue")]
        public int EmptyValue
        {
            get { return _emptyValue; }
            set
            {
                Validate("EmptyValue", value);
                _emptyValue = value;
            }
        }

        /// <summary>
        /// Значение при полном баке
        /// </summary>
        [PetrolXParameterValidator(PetrolXWireType.OmnicommSettingsWire, "FullValue")]
        public int FullValue
        {
            get { return _fullValue; }
            set
            {
                Validate("FullValue", value);
                _fullValue = value;
            }
        }

        /// <summary>
        /// Устанавливает, использовать ли фильтрацию для уровня
        /// </summary>
        [PetrolXParameterValidator(PetrolXWireType.OmnicommSettingsWire, "Filtering")]
        public bool Filtering
        {
            get { return _filtering; }
            set
            {
                Validate("Filtering", value);
                _filtering = value;
            }
        }
    }
}
