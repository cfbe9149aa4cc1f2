/*
 * Base for event payloads laid out as a four-byte Address, a two-byte DumpSize, and the remaining
 * bytes as Dump. Reading sizes Dump from the size argument rather than from DumpSize. Writing
 * emits Address and DumpSize, then Dump only if it is non-empty. IsOnlineData never touches the
 * stream and only changes ToString.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs
{
    public abstract class EventPack : BasePack
    {
        public uint Address { get; set; }
        public ushort DumpSize { get; set; }
        public byte[] Dump { get; set; }
        public bool IsOnlineData { get; set; }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            Address = br.ReadUInt32();
            DumpSize = br.ReadUInt16();
            // With size 10, Dump gets 4 bytes. With size 6 or less, Dump becomes an empty array,
            // never null.
            Dump = size - 6 > 0 ? br.ReadBytes(size - 6) : new byte[0];
        }

        public override List<byte> GetDataBytes()
        {
            var result = new List<byte>();
            result.AddRange(ByteArrayConverter.ToByteArray(Address));
            result.AddRange(ByteArrayConverter.ToByteArray(DumpSize));
            if (Dump != null && Dump.Length != 0)
            {
                result.AddRange(Dump);
            }
            return result;
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder(base.ToString());
            if (IsOnlineData)
            {
                sb.Append(Resources.EventPacks_Online_data);
                sb.Append(HexStringConverter.ToHexString(Dump));
            }
            return sb.ToString();
        }
    }
}
