/*
 * Pack carrying beep parameters: two 16-bit lengths, a port byte and a beep count, making six data
 * bytes that are read and written in the same order.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs
{
    public class BeepPack : BasePack
    {
        public ushort BeepLength { get; set; }
        public ushort PauseLength { get; set; }
        public byte Port { get; set; }
        public byte BeepsNumber { get; set; }

        /// <summary>
        /// Reads a fixed six bytes and ignores size, so any extra data bytes stay unread in the
        /// stream.
        /// </summary>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            BeepLength = br.ReadUInt16();
            PauseLength = br.ReadUInt16();
            Port = br.ReadByte();
            BeepsNumber = br.ReadByte();
        }

        public override List<byte> GetDataBytes()
        {

            // Capacity 6 is two 2-byte ushorts plus two single bytes; the order below must match
            // ReadFromBinaryReader.
            List<byte> dataBytes = new List<byte>(2 * sizeof(ushort) + 2 * sizeof(byte));

            dataBytes.AddRange(ByteArrayConverter.ToByteArray(BeepLength));
            dataBytes.AddRange(ByteArrayConverter.ToByteArray(PauseLength));
            dataBytes.Add(Port);
            dataBytes.Add(BeepsNumber);

            return dataBytes;
        }

        /// <summary>
        /// Extends the BasePack prefix with the four fields in wire order, each as name:value and
        /// separator.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());

            //Pack Info
            AddFieldToStringBuilder(sb, Resources.BeepPack_BeepLength, BeepLength.ToString());
            AddFieldToStringBuilder(sb, Resources.BeepPack_PauseLength, PauseLength.ToString());
            AddFieldToStringBuilder(sb, Resources.BeepPack_Port, Port.ToString());
            AddFieldToStringBuilder(sb, Resources.BeepPack_BeepsNumber, BeepsNumber.ToString());

            return sb.ToString();
        }
    }
}
