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
    }
}
