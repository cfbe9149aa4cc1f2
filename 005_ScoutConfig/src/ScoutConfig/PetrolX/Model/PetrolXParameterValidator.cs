/*
 * Data-annotation attribute that validates a property by passing its value, with the attribute's
 * wire type and parameter name, to the owning PetrolXModel, and turns any exception into a
 * validation error.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ScoutConfig.PetrolX.Properties;
using ScoutConfig.Transport.Transport;

namespace ScoutConfig.PetrolX.Model
{
    public class PetrolXParameterValidator : ValidationAttribute
    {
        private readonly PetrolXWireType _wireType;
        private readonly string _parameterName;

        public PetrolXParameterValidator(PetrolXWireType wireType, string parameterName)
        {
            _wireType = wireType;
            _parameterName = parameterName;
        }

        public PetrolXWireType WireType
        {
            get { return _wireType; }
        }

        public string ParameterName
        {
            get { return _parameterName; }
        }

        /// <summary>
        /// Throws ValidationException when no model is available; otherwise any exception from
        /// SetParameterValue propagates, which is how ValidationModel rejects a setter value.
        /// </summary>
        public void CheckIsValid(PetrolXModel model, object value)
        {
            if (model == null)
                throw new ValidationException(Resources.PetrolXParameterValidator_CheckIsValid_WrongWalidatorException);
            model.SetParameterValue(_wireType, _parameterName, value);
        }

        /// <summary>
        /// Finds the model as the validated object itself or through IHasPetrolXModel; if neither
        /// applies the model stays null and the result is a failure carrying the exception message.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            PetrolXModel model = null;
            if (validationContext.ObjectInstance is PetrolXModel)
                model = (PetrolXModel) validationContext.ObjectInstance;
            if (model == null)
            {
                var hasModel = validationContext.ObjectInstance as IHasPetrolXModel;
                if (hasModel != null)
                    model = hasModel.GetPetrolXModel();
            }

            try
            {
                CheckIsValid(model, value);
            }
            catch (Exception ex)
            {
                return new ValidationResult(ex.Message);
            }
            return ValidationResult.Success;
        }
    }
}
