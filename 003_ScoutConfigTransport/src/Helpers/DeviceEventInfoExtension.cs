/*
 * Adds a Clone extension that copies a DeviceEventInfo.
 */
using System;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Core;
using ScoutConfig.Transport.Properties;

namespace ScoutConfig.Transport.Helpers
{
    public static class DeviceEventInfoExtension
    {
        /// <summary>
        /// Only Data and Type are set on the new object; a null info throws NullReferenceException
        /// on the first property read.
        /// </summary>
        public static DeviceEventInfo Clone(this DeviceEventInfo info)
        {
            var result = new DeviceEventInfo
                             {
                                 Data = info.Data,
                                 Type = info.Type
                             };
            return result;
        }
    }
}
