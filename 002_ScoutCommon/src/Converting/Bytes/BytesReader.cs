using System.IO;

namespace Scout.Common.Converting.Bytes
{
    /// <summary>
    /// A BinaryReader over a byte array.
    /// </summary>
    public class BytesReader : BinaryReader
    {
        public BytesReader(byte[] data)
            : base(new MemoryStream(data ?? new byte[0]))
        {
        }
    }
}
