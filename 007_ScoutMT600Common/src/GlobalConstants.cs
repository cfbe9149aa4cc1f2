/*
 * String constants shared by the MT600 configuration code: the namespace of the custom parameter
 * types, the type name of the status parameter, and the property names used in change
 * notifications.
 */
namespace Scout.MT600.Common
{
    public static class GlobalConstants
    {
        public static class CommonProperties
        {
            /// <summary>
            /// CanBaseV4 sits one level below this namespace, in its CanBaseVersions namespace.
            /// </summary>
            public const string MT600Namespace = "Scout.MT600.Configuration.CustomParameterTypes";
        }

        public static class CustomParameterTypesNames
        {
            public const string StatusType = "StatusParameter";
        }

        /// <summary>
        /// The property names that parameter types raise in their change notifications.
        /// </summary>
        public static class ParameterPropertyNames
        {
            public const string AllowableImages = "AllowableImages";
            public const string IsUsed = "IsUsed";
            public const string ImageCode = "ImageCode";
            public const string StatusName = "StatusName";
            public const string StringCValue = "StringCValue";
        }
    }
}
