/*
 * Reads and writes an eight-byte authorization payload: NetNumber (one byte), Id (four bytes),
 * PasswHashCrc (two bytes) and ExchangeMode (one byte), in that order. GetDataBytes emits the
 * fields in the same order that ReadFromBinaryReader consumes them, so the two stay in step.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.MT600.Packs.Enums;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs
{
    public class AuthPack : BasePack
    {
        public byte NetNumber { get; set; }
        public uint Id { get; set; }
        public ushort PasswHashCrc { get; set; }
        public ExchangeModes ExchangeMode { get; set; }

        /// <summary>
        /// The size argument is ignored, and exactly eight bytes are consumed.
        /// </summary>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            NetNumber = br.ReadByte();
            Id = br.ReadUInt32();
            PasswHashCrc = br.ReadUInt16();
            ExchangeMode = (ExchangeModes)br.ReadByte();
        }

        public override List<byte> GetDataBytes()
        {
            var bytes = new List<byte> { NetNumber };
            bytes.AddRange(ByteArrayConverter.ToByteArray(Id));
            bytes.AddRange(ByteArrayConverter.ToByteArray(PasswHashCrc));
            bytes.Add((byte)ExchangeMode);
            return bytes;
        }

        /// <summary>
        /// Starts from an empty builder instead of base.ToString(), and leaves PasswHashCrc out of
        /// the text.
        /// </summary>
        public override string ToString()
        {
            var result = new System.Text.StringBuilder();
            AddFieldToStringBuilder(result, Resources.NetNumber, NetNumber.ToString());
            AddFieldToStringBuilder(result, Resources.ID, Id.ToString());
            AddFieldToStringBuilder(result, Resources.ExchangeMode, ExchangeMode.ToLocalizationString());
            return result.ToString();
        }
    }
}
