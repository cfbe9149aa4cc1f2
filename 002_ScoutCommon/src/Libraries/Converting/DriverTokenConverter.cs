using System.Linq;
using Scout.Common.Libraries.Converting.HexStrings;

namespace Scout.Common.Libraries.Converting
{
    public static class DriverTokenConverter
    {
        /// <summary>
        /// The driver token as the readers show it: the hex digits of its bytes from the last to
        /// the first. No bytes give an empty text.
        /// </summary>
        public static string ConvertToRud00TokenOrDefault(byte[] data)
        {
            if (data == null || data.Length == 0)
                return string.Empty;

            return data.Reverse().ToArray().ToHexString();
        }
    }
}
