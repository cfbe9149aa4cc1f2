/*
 * Base for settings models whose properties are validated against a parent PetrolXModel through
 * PetrolXParameterValidator attributes found by reflection. Construction loads property values
 * from the parent through the setters. Each setter's Validate call records which property names
 * last failed, and IsValid reports whether any are recorded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace ScoutConfig.PetrolX.Model
{
    public class ValidationModel:IHasPetrolXModel
    {
        private readonly PetrolXModel _parentModel;
        private bool _isValid;
        /// <summary>
        /// Names of properties whose most recent validation threw; a later successful validation of
        /// the same name removes it.
        /// </summary>
        readonly HashSet<string> notValidProperties = new HashSet<string>();

        public ValidationModel(PetrolXModel parentModel)
        {
            _parentModel = parentModel;

            FillPropertyValues();
        }

        protected internal void Validate(string propertyName, object value)
        {
            try
            {
                Validate(this, propertyName, value);
                if (notValidProperties.Contains(propertyName))
                    notValidProperties.Remove(propertyName);
            }
            catch (Exception)
            {
                notValidProperties.Add(propertyName);
                // Rethrows so the setter aborts before storing the value, while the name stays
                // recorded as invalid.
                throw;
            }
        }

        public bool IsValid()
        {
            return notValidProperties.Count == 0;
        }

        private void FillPropertyValues()
        {
            FillModelPropertyValues(this);
        }

        public static void Validate(IHasPetrolXModel model, string propertyName, object value)
        {
            var prop = model.GetType().GetProperty(propertyName);
            // A missing property, or one without the attribute, counts as valid.
            if (prop == null)
                return;
            var attrs = prop.GetCustomAttributes(typeof (PetrolXParameterValidator), false);
            if (attrs == null)
                return;
            var validator = attrs.FirstOrDefault(x => x is PetrolXParameterValidator) as PetrolXParameterValidator;
            if (validator != null)
                (validator).CheckIsValid(model.GetPetrolXModel(), value);
        }

        public static void FillModelPropertyValues(IHasPetrolXModel model)
        {
            var type = model.GetType();
            var parent = model.GetPetrolXModel();
            foreach (var prop in type.GetProperties())
            {
                // Values are keyed by the runtime model type and property name; a non-null value
                // is converted, e.g. long 5 becomes byte 5 for NetNumber, while 300 overflows and
                // throws.
                var value = parent.GetParameterValue(type, prop.Name);
                if (value != null)
                    prop.SetValue(model, Convert.ChangeType(value, prop.PropertyType), null);
            }
        }

        public PetrolXModel GetPetrolXModel()
        {
            return _parentModel;
        }
    }
}
