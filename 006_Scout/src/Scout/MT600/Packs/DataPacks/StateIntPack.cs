/*
 * Adds one signed 32-bit State after the base pack fields: GetDataBytes appends it, and
 * ReadFromBinaryReader reads it back with ReadInt32 in the same position. ToShortString shows
 * State multiplied by DataType.Factor, followed by DataType.MeasureString, and ToString puts that
 * after the base text.
 */
namespace Scout.MT600.Packs.DataPacks
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    using Scout.Common.Converting.Bytes;

    public class StateIntPack : DataPack
    {
        private int state;

        public int State
        {
            get { return state; }
            set { state = value; }
        }

        public override List<byte> GetDataBytes()
        {
            var dataPack = base.GetDataBytes();

            dataPack.AddRange(this.State.ToByteArray());
            return dataPack;
        }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            State = br.ReadInt32();
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(base.ToString());
            str.Append(ToShortString());
            return str.ToString();
        }

        public override string ToShortString()
        {
            StringBuilder str = new StringBuilder(base.ToShortString());
            // The raw integer is scaled only for display; State itself stays unscaled.
            str.Append((State * DataType.Factor).ToString());
            str.Append(this.DataType.MeasureString);

            return str.ToString();
        }
    }
}
