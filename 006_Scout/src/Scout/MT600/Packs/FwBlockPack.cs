/*
 * Holds a firmware block payload: a four-byte Address followed by the rest of the payload as Dump.
 * It derives from CommandModePack but overrides both reading and writing, so the base's empty
 * behavior is not used. ToString shows the Dump's length instead of its content.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs
{
    public class FwBlockPack : CommandModePack
    {
        public uint Address { get; set; }
        public byte[] Dump { get; set; }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            Address = br.ReadUInt32();
            Dump = br.ReadBytes(size - 4);
        }

        public override List<byte> GetDataBytes()
        {
            var bytes = new List<byte>();
            bytes.AddRange(ByteArrayConverter.ToByteArray(Address));
            if (Dump != null)
            {
                bytes.AddRange(Dump);
            }
            return bytes;
        }

        public override string ToString()
        {
            var result = new System.Text.StringBuilder(base.ToString());
            // Formats the address as eight hex digits, so 4096 prints as 00001000.
            AddFieldToStringBuilder(result, Resources.Address, Address.ToString("X8"));
            if (Dump != null)
            {
                AddFieldToStringBuilder(result, Resources.DumpSize, Dump.Length.ToString());
            }
            return result.ToString();
        }
    }
}
