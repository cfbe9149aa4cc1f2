/*
 * Describes a command-mode pack carrying a 16-bit address followed by a block of raw bytes. The
 * reader takes the address with BinaryReader.ReadUInt16, which is little-endian, and then reads
 * size minus 2 bytes as the dump. GetDataBytes writes the address through ByteArrayConverter and
 * appends the dump when it is set.
 */
#region Using Directives

using System.Collections.Generic;
using System.IO;
using System.Text;

using Scout.Common.Converting.Bytes;
using Scout.MT600.Properties;

#endregion Using Directives

namespace Scout.MT600.Packs
{
    public class XmlBlockPath: CommandModePack
    {
        #region Non-Public fields

        #endregion Non-Public fields

        #region Properties

        public ushort Address { get; set; }

        public byte[] Dump { get; set; }

        #endregion Properties

        #region Protected methods

        #endregion Non-Public methods

        #region Public methods

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            Address = br.ReadUInt16();
            // A size below 2 gives a negative count, which ReadBytes rejects with an exception; a
            // size of exactly 2 gives an empty dump.
            Dump = br.ReadBytes(size - 2);
        }

        public override List<byte> GetDataBytes()
        {
            var data = new List<byte>();
            data.AddRange(ByteArrayConverter.ToByteArray(Address));

            if (Dump != null)
            {
                data.AddRange(Dump);
            }

            return data;
        }

        public override string ToString()
        {
            var stringBuilder = new StringBuilder(base.ToString());

            // The address is shown in hexadecimal without leading zeros, so 0x00FF prints as FF.
            AddFieldToStringBuilder(stringBuilder, Resources.Address, Address.ToString("X"));
            if (Dump != null)
            {
                AddFieldToStringBuilder(stringBuilder, Resources.DumpSize, Dump.Length.ToString());
            }

            return stringBuilder.ToString();
        }

        #endregion Public methods
    }
}
