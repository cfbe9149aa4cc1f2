/*
 * Splits a 16-bit value into its bytes: 0x1234 gives low 0x34 and high 0x12.
 */
namespace Scout.Common.Converting.Bytes
{
    public static class ByteSwap
    {
        public static byte LoByte(ushort value)
        {
            return (byte)(value & 0xFF);
        }

        public static byte HiByte(ushort value)
        {
            return (byte)(value >> 8);
        }
    }
}
