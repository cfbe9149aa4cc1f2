using System.IO;

namespace Scout.Common.Libraries.Converting.Bytes
{
    /// <summary>
    /// A BinaryWriter over its own memory stream.
    /// </summary>
    public class BytesWriter : BinaryWriter
    {
        public BytesWriter()
            : base(new MemoryStream())
        {
        }

        public byte[] ToArray()
        {
            Flush();
            return ((MemoryStream)BaseStream).ToArray();
        }
    }
}
