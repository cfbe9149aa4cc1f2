/*
 * Turns primitive values and strings into byte arrays. Each multi-byte overload takes
 * BitConverter's bytes in host order and passes them through Ordered, which puts them in
 * little-endian order on any machine. For example, the int 1 gives 01 00 00 00. Byte, sbyte and
 * bool are one byte each and need no ordering.
 */
using System;
using System.Text;

namespace Scout.Common.Converting.Bytes
{
    /// <summary>
    /// Little-endian bytes of the primitive types, in the layout BinaryReader reads back.
    /// </summary>
    public static class ByteArrayConverter
    {
        public static byte[] ToByteArray(this byte value)
        {
            return new[] { value };
        }

        public static byte[] ToByteArray(this sbyte value)
        {
            // The cast keeps the bit pattern, so -1 gives 0xFF.
            return new[] { (byte)value };
        }

        public static byte[] ToByteArray(this bool value)
        {
            // BitConverter gives a single byte: 1 for true, 0 for false.
            return BitConverter.GetBytes(value);
        }

        public static byte[] ToByteArray(this short value)
        {
            return Ordered(BitConverter.GetBytes(value));
        }

        public static byte[] ToByteArray(this ushort value)
        {
            return Ordered(BitConverter.GetBytes(value));
        }

        public static byte[] ToByteArray(this int value)
        {
            return Ordered(BitConverter.GetBytes(value));
        }

        public static byte[] ToByteArray(this uint value)
        {
            return Ordered(BitConverter.GetBytes(value));
        }

        public static byte[] ToByteArray(this long value)
        {
            return Ordered(BitConverter.GetBytes(value));
        }

        public static byte[] ToByteArray(this ulong value)
        {
            return Ordered(BitConverter.GetBytes(value));
        }

        public static byte[] ToByteArray(this float value)
        {
            return Ordered(BitConverter.GetBytes(value));
        }

        public static byte[] ToByteArray(this double value)
        {
            return Ordered(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// One byte a character, with no length prefix.
        /// </summary>
        public static byte[] ToByteArray(this string value)
        {
            // Characters outside ASCII come out as '?' bytes, and null gives an empty array.
            return Encoding.ASCII.GetBytes(value ?? string.Empty);
        }

        private static byte[] Ordered(byte[] bytes)
        {
            // Reverses in place, which is harmless because every array passed in comes fresh from
            // BitConverter.
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }
    }
}
