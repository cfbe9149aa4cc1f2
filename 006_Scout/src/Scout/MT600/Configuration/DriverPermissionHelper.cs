/*
 * Turns a driver permission value into a caption text taken from the resources.
 */
using System.Runtime.CompilerServices;
using Scout.MT600.Properties;

namespace Scout.MT600.Configuration
{
    public static class DriverPermissionHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToCaption(this Identificator.DriverPermissions permissions)
        {
            // Fueler gets its own caption, while Driver, Output1 to Output4 and Attachments all
            // return the Driver caption. Any other value, including MasterCard or a byte outside
            // the enum, falls through to the enum's ToString, which gives the member name or the
            // bare number.
            switch (permissions)
            {
                    case Identificator.DriverPermissions.Fueler:
                    return Resources.DriverPermissionHelper_ToCaption_Fueler;
                    case Identificator.DriverPermissions.Driver:
                    return Resources.DriverPermissionHelper_ToCaption_Driver;
                    case Identificator.DriverPermissions.Output1:
                    return Resources.DriverPermissionHelper_ToCaption_Driver;
                    case Identificator.DriverPermissions.Output2:
                    return Resources.DriverPermissionHelper_ToCaption_Driver;
                    case Identificator.DriverPermissions.Output3:
                    return Resources.DriverPermissionHelper_ToCaption_Driver;
                    case Identificator.DriverPermissions.Output4:
                    return Resources.DriverPermissionHelper_ToCaption_Driver;
                    case Identificator.DriverPermissions.Attachments:
                    return Resources.DriverPermissionHelper_ToCaption_Driver;
            }

            return permissions.ToString();
        }
    }
}
