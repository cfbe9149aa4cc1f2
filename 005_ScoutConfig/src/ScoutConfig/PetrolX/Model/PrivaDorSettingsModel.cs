/*
 * Exposes the PrivaDor settings of a sensor as properties, each tagged with a validator whose
 * parameter name matches both the property name and the string passed to Validate.
 */
using ScoutConfig.Transport.Transport;

namespace ScoutConfig.PetrolX.Model
{
    
    /// <summary>
    /// PrivaDor settings of a sensor. Each setter validates against the parent model before
    /// storing, so a rejected value leaves the field unchanged.
    /// </summary>
    public class PrivaDorSettingsModel : ValidationModel
    {
        private byte _netNumber;
        private int _emptyValue;
        private bool _filtering;
        private int _fullValue;

        /// <summary>
        /// The base constructor fills every property from the parent model through these setters,
        /// so a stored value the validator rejects makes construction throw.
        /// </summary>
        public PrivaDorSettingsModel(PetrolXModel parentModel) : base(parentModel) {}

        [PetrolXParameterValidator(PetrolXWireType.PrivaDor, "NetNumber")]
        public byte NetNumber
        {
            get { return _netNumber; }
            set
            {
                // The string must equal the property name, because the static lookup finds the
                // attribute by it and silently skips validation when no property matches.
                Validate("NetNumber", value);
                _netNumber = value;
            }
        }

        [PetrolXParameterValidator(PetrolXWireType.PrivaDor, "EmptyValue")]
        public int EmptyValue
        {
            get { return _emptyValue; }
            set
            {
                Validate("EmptyValue", value);
                _emptyValue = value;
            }
        }

        [PetrolXParameterValidator(PetrolXWireType.PrivaDor, "FullValue")]
        public int FullValue
        {
            get { return _fullValue; }
            set
            {
                Validate("FullValue", value);
                _fullValue = value;
            }
        }

        [PetrolXParameterValidator(PetrolXWireType.PrivaDor, "Filtering")]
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
