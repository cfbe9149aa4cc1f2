/*
 * Carries a dump of bytes tagged with a net number. The payload is the net number byte followed by
 * the dump, read using the size argument and written back in the same order. A null Dump is
 * written as the net number alone, and ToString reports only the dump's length, not its contents.
 */
#region Using Directives

using System.Collections.Generic;
using System.IO;
using System.Text;

using Scout.MT600.Properties;

#endregion Using Directives

namespace Scout.MT600.Packs
{
    public class WrapPack: BasePack
    {
        #region Non-Public fields

        #endregion Non-Public fields

        #region Properties

        public byte NetNumber { get; set; }

        public byte[] Dump { get; set; }

        #endregion Properties

        #region Protected methods

        #endregion Non-Public methods

        #region Public methods

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            NetNumber = br.ReadByte();

            // The payload after the net number is size minus 1 byte; with exactly 1
            // the dump is empty. A size below 1 makes ReadBytes throw.
            Dump = size == 1 ? new byte[0] : br.ReadBytes(size - 1);
        }

        public override List<byte> GetDataBytes()
        {
            var data = new List<byte> {NetNumber};

            if (Dump != null)
            {
                data.AddRange(Dump);
            }

            return data;
        }

        public override string ToString()
        {
            var stringBuilder = new StringBuilder(base.ToString());

            AddFieldToStringBuilder(stringBuilder, Resources.NetNumber, NetNumber.ToString());

            // Dump can be null only when a caller sets it so, because the reader always assigns an
            // array.
            if (Dump != null)
            {
                AddFieldToStringBuilder(stringBuilder, Resources.DumpSize, Dump.Length.ToString());
            }

            return stringBuilder.ToString();
        }

        #endregion Public methods
    }
}
