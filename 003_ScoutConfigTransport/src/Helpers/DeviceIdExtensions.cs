/*
 * Combines a device's SerialId hash, or 0 when SerialId is null, with its Protocol hash to give
 * one hash value.
 */
using System.Runtime.CompilerServices;

namespace ScoutConfig.Transport.Helpers
{
    static class DeviceIdExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetDeviceHashCode(this ScoutConfig.Transport.AppServer.DeviceId e)
        {
            return ((e.SerialId != null ? e.SerialId.GetHashCode() : 0)*397) ^ (e.Protocol).GetHashCode();
        }
    }
}
