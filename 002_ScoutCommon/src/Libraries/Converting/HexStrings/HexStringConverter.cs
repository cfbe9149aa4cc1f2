using System;
using System.Text;

namespace Scout.Common.Libraries.Converting.HexStrings
{
    public static class HexStringConverter
    {
        /// <summary>
        /// Two upper-case digits a byte, with no separator: { 0x0A, 0xFF } gives "0AFF".
        /// </summary>
        public static string ToHexString(this byte[] data)
        {
            if (data == null)
                return string.Empty;

            var sb = new StringBuilder(data.Length * 2);
            foreach (var b in data)
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        public static string ToHexString(this byte value)
        {
            return value.ToString("X2");
        }

        /// <summary>
        /// The reverse of ToHexString: two hex digits a byte, no separator, either case, so "0AFF"
        /// gives { 0x0A, 0xFF }. Null or empty gives an empty array; an odd number of digits or a
        /// character that is no hex digit throws FormatException.
        /// </summary>
        public static byte[] FromHexString(string hex)
        {
            return string.IsNullOrEmpty(hex) ? new byte[0] : Convert.FromHexString(hex);
        }

        /// <summary>
        /// Two upper-case digits a byte, separated by spaces: { 0x0A, 0xFF } gives "0A FF".
        /// </summary>
        public static string ToPrintableHexString(this byte[] data)
        {
            if (data == null)
                return string.Empty;

            var sb = new StringBuilder(data.Length * 3);
            foreach (var b in data)
            {
                if (sb.Length > 0)
                    sb.Append(' ');
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The same bytes in reverse order, as a driver token is shown: "0AFF" gives
        /// { 0xFF, 0x0A }.
        /// </summary>
        public static byte[] FromInvertHexString(string hex)
        {
            byte[] data = FromHexString(hex);
            Array.Reverse(data);
            return data;
        }
    }
}
