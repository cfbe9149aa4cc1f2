/*
 * Describes a block of memory by a 4-byte address, a 2-byte size and the raw bytes, which are read
 * and written in that order. ToString prints the address in hex, the size in decimal and the bytes
 * as a hex string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Properties;
namespace Scout.MT600.Packs
{
    public class MemoryDumpPack : BasePack
    {
        public uint Address { get; set; }
        public ushort DumpSize { get; set; }
        public byte[] Dump { get; set; }
        public bool IsOnlineData { get; set; }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            Address = br.ReadUInt32();
            DumpSize = br.ReadUInt16();
            // Dump length comes from the declared size minus the 6 header bytes, not from
            // DumpSize. A size of 22 gives 16 bytes, and a size of 6 or less gives an empty array.
            Dump = size - 6 > 0 ? br.ReadBytes(size - 6) : new byte[0];
        }

        public override List<byte> GetDataBytes()
        {
            var data = new List<byte>();
            data.AddRange(ByteArrayConverter.ToByteArray(Address));
            data.AddRange(ByteArrayConverter.ToByteArray(DumpSize));
            // Null and empty arrays are treated alike, so only the 6-byte header is written.
            if (Dump != null && Dump.Length > 0)
            {
                data.AddRange(Dump);
            }
            return data;
        }

        public override string ToString()
        {
            var builder = new StringBuilder(base.ToString());
            builder.Append(Environment.NewLine);
            builder.Append(Resources.MemoryDumpPack_Address);
            // "X4" pads to at least four hex digits, so 0xAB prints as 00AB while 0x12345 prints
            // all five digits.
            builder.Append(Address.ToString("X4"));
            builder.Append(Environment.NewLine);
            builder.Append(Resources.MemoryDumpPack_Size);
            builder.Append(DumpSize);
            builder.Append(Environment.NewLine);
            builder.Append(Resources.MemoryDumpPackInfo);
            if (Dump != null)
            {
                builder.Append(HexStringConverter.ToHexString(Dump));
            }
            return builder.ToString();
        }
    }
}
