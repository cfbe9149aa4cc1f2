/*
 * Adds one state byte after the base pack data, written and read at the same position so both
 * directions agree. Subclasses such as CamsStatusPack read meaning into its bits.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Scout.MT600.Packs.DataPacks {
    public class StateBytePack : DataPack {
        #region State
        private byte _state;
        public byte State {
            get { return _state; }
            set { _state = value; }
        }
        #endregion
        public override List<byte> GetDataBytes() {
            List<byte> bytes = base.GetDataBytes();
            bytes.Add(State);
            return bytes;
        }

        public override void ReadFromBinaryReader(BinaryReader br, int size) {
            base.ReadFromBinaryReader(br, size);
            State = br.ReadByte();
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());
            return sb.ToString();
        }

        public override string ToShortString() {
            StringBuilder sb = new StringBuilder(base.ToShortString());
            // Shows the byte scaled by DataType.Factor, followed by its unit text; for example, a
            // State of 10 with a Factor of 0.5 prints 5.
            sb.Append((State * DataType.Factor).ToString());
            sb.Append(DataType.MeasureString);
            return sb.ToString();
        }
    }
}
