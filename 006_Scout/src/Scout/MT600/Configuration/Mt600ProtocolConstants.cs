using System;

namespace Scout.MT600.Configuration
{
    /// <summary>
    /// The Mt600 protocol constants class.
    /// </summary>
    public static class Mt600ProtocolConstants
    {
        /// <summary>
        /// The configurator net number.
        /// </summary>
        public const Byte ConfiguratorNetNumber = 9;

        /// <summary>
        /// The master net number.
        /// </summary>
        public const Byte MasterNetNumber = 8;
    }
}
