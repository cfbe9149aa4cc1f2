/*
 * Extension method that copies device parameter values into every public property of a model that
 * implements IHasPetrolXModel. It reflects over the model's runtime type and asks the root
 * PetrolXModel for the value of each property.
 */
using System;
using System.Reflection;
namespace ScoutConfig.PetrolX.Model
{
    public static class FillValuesFromPetrolixModel
    {
        public static void FillPropertyValues(this IHasPetrolXModel model )
        {
            var myModelType = model.GetType();
            var petrolModel = model.GetPetrolXModel();
            foreach (var propertyInfo in myModelType.GetProperties())
            {
                var value = petrolModel.GetParameterValue(myModelType, propertyInfo.Name);
                if (value != null)
                {
                    // A null device value leaves the property unchanged. Convert.ChangeType throws
                    // if the stored object cannot become the property's type.
                    propertyInfo.SetValue(model, Convert.ChangeType(value, propertyInfo.PropertyType), null);
                }
            }
        }
    }
}
