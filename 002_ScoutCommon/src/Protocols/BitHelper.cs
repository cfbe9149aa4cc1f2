/*
 * Bit helpers using two opposite index conventions. Any index outside 0–7 throws
 * ArgumentOutOfRangeException.
 */
using System;
using System.Collections;
using Scout.Common.Converting.Bits;

namespace Scout.Common.Protocols
{
    public static class BitHelper
    {
        /// <summary>
        /// Index 0 is the least significant bit. Example: for 0x01, index 0 is true.
        /// </summary>
        public static bool GetBitFromByte(byte byt, int index)
        {
            if (index < 0 || index > 7)
                throw new ArgumentOutOfRangeException();

            var bitMask = (byte) (1 << index);
            var result = (byte) (byt & bitMask);
            return result != 0;
        }

        /// <summary>
        /// Index 0 is the most significant bit. Example: for 0x01, only index 7 is true.
        /// </summary>
        public static bool GetBit(byte byt, int index)
        {
            if (index < 0 || index > 7)
                throw new ArgumentOutOfRangeException();

            var bitIndex = 7 - index;
            var bitMask = (byte) (1 << bitIndex);
            var result = (byte) (byt & bitMask);
            return result != 0;
        }

        /// <summary>
        /// Exactly eight values are required. bits[0] becomes BitArray index 0 before the
        /// conversion.
        /// </summary>
        public static byte BoolArrayToByte(bool[] bits)
        {
            if (bits.Length != 8)
                throw new ArgumentException("bits");

            var bitArray = new BitArray(bits);
            return BitsConverter.ToByte(bitArray);
        }
    }
}
