using System;
using System.Collections;

namespace Scout.Common.Converting.Bits
{
    public static class BitsConverter
    {
        /// <summary>
        /// BitArray index 0 is the least significant bit of the byte.
        /// </summary>
        public static byte ToByte(BitArray bits)
        {
            if (bits.Length > 8)
                throw new ArgumentException("bits");

            var result = new byte[1];
            bits.CopyTo(result, 0);
            return result[0];
        }
    }
}
