/*
 * Extends the base data pack with one signed 16-bit speed value: writing appends its two bytes
 * after the base bytes, reading takes them after the base fields, and the text form shows the
 * value scaled by the pack's data type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs.DataPacks
{
    public class AccelBrakePack : DataPack
    {
        public Int16 Speed { get; set; }

        public override List<byte> GetDataBytes()
        {
            var result = base.GetDataBytes();
            result.AddRange(ByteArrayConverter.ToByteArray(Speed));
            return result;
        }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);

            Speed = br.ReadInt16();
        }

        public override string ToString()
        {
            var sb = new StringBuilder(base.ToString());

            sb.Append(ToShortString());

            return sb.ToString();
        }

        public override string ToShortString()
        {
            var sb = new StringBuilder(base.ToShortString());
            // The stored Speed stays raw and is multiplied by DataType.Factor only for display;
            // the unit text is appended directly after it with no separator.
            sb.Append((Speed * DataType.Factor).ToString());
            sb.Append( DataType.MeasureString);
            return sb.ToString();
        }
    }
}
