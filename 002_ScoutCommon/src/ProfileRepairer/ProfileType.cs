/*
 * Profile kinds. None is 0, the default of an unset field.
 */
namespace Scout.Common.ProfileRepairer
{
    public enum ProfileType
    {
        None,
        VehicleProfile,
        VehicleProfileCollection
    }
}
