/*
 * Adds three signed 16-bit acceleration readings, X, Y and Z, to the base data pack. GetDataBytes
 * and ReadFromBinaryReader both handle the base fields first and then the three axes in X, Y, Z
 * order, six bytes in all, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Scout.MT600.Packs.DataPacks
{
    public class AccelPack : DataPack
    {
        public Int16 StateX { get; set; }
        public Int16 StateY { get; set; }
        public Int16 StateZ { get; set; }

        public override List<byte> GetDataBytes()
        {
            var result = base.GetDataBytes();
            result.AddRange(BitConverter.GetBytes(StateX));
            result.AddRange(BitConverter.GetBytes(StateY));
            result.AddRange(BitConverter.GetBytes(StateZ));
            return result;
        }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            StateX = br.ReadInt16();
            StateY = br.ReadInt16();
            StateZ = br.ReadInt16();
        }

        public override string ToString()
        {
            // The full text is the base full text followed by the short form, and the short form
            // itself starts with the base short text.
            var sb = new StringBuilder(base.ToString());

            sb.Append(ToShortString());

            return sb.ToString();
        }

        public override string ToShortString()
        {
            var sb = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(sb, Properties.Resources.AccelPack_Acceleration_X, StateX.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.AccelPack_Acceleration_Y, StateY.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.AccelPack_Acceleration_Z, StateZ.ToString());
            return sb.ToString();
        }
    }
}
