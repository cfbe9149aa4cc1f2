/*
 * Holds the frequency-sensor settings of a PetrolX device. Each of its four properties carries the
 * PetrolXFrequencySettingsWire wire type and a device parameter name. Each setter calls the
 * inherited Validate with the property name before it stores the value. The constructor hands the
 * owning PetrolXModel to the base class, and that model then fills these properties from the
 * device through FillPropertyValues.
 */
using ScoutConfig.Transport.Transport;

namespace ScoutConfig.PetrolX.Model
{
    public class FrqSettingsModel : ValidationModel
    {
        private int _emptyValue;
        private int _fullValue;
        private bool _pullUp;
        private bool _filtering;

        public FrqSettingsModel(PetrolXModel parentModel) : base(parentModel)
        {
        }

        /// <summary>
        /// Частота при пустом баке
        /// </summary>
        [PetrolXParameterValidator(PetrolXWireType.PetrolXFrequencySettingsWire, "EmptyFrequency")]
        public int EmptyValue
        {
            get { return _emptyValue; }
            set
            {
                // The literal is the property name, while the attribute uses the device name
                // EmptyFrequency. Keep the two distinct when renaming. If Validate throws, the
                // field below is not assigned.
                Validate("EmptyValue", value);
                _emptyValue = value;
            }
        }

        /// <summary>
        /// Частота при полном баке
        /// </summary>
        [PetrolXParameterValidator(PetrolXWireType.PetrolXFrequencySettingsWire, "FullFrequency")]
        public int FullValue
        {
            get { return _fullValue; }
            set
            {
                // The property name FullValue is passed here, not the attribute's FullFrequency.
                Validate("FullValue", value);
                _fullValue = value;
            }
        }

        /// <summary>
        /// Подтяжка к питанию
        /// </summary>
        [PetrolXParameterValidator(PetrolXWireType.PetrolXFrequencySettingsWire, "PullUp")]
        public bool PullUp
        {
            get { return _pullUp; }
            set
            {
                Validate("PullUp", value);
                _pullUp = value;
            }
        }

        /// <summary>
        /// Использовать фильтрацию
        /// </summary>
        [PetrolXParameterValidator(PetrolXWireType.PetrolXFrequencySettingsWire, "Filtering")]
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
