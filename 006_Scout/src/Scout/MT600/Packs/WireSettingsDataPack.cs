/*
 * Pack whose data is kept as an uninterpreted byte dump, copied in on read and out on write;
 * CalibrationTablePack reuses this handling unchanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs
{
    public class WireSettingsDataPack : BasePack
    {
        public byte[] Dump { get; set; }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // Takes all of the pack's data bytes, though near the end of the stream ReadBytes can
            // return fewer than size.
            Dump = br.ReadBytes(size);
        }

        public override List<byte> GetDataBytes()
        {
            List<byte> dataBytes = new List<byte>();
            // A null Dump yields an empty data list.
            if(Dump != null)
                dataBytes.AddRange(Dump);
            return dataBytes;
        }



        /// <summary>
        /// When Dump is null, only the BasePack prefix is returned.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());

            //Pack Info
            if (Dump != null)
            {
                AddFieldToStringBuilder(sb, Resources.DumpSize, Dump.Length.ToString());
                AddFieldToStringBuilder(sb, Resources.Dump, Dump.ToPrintableHexString());
            }

            return sb.ToString();
        }
    }

    public class CalibrationTablePack : WireSettingsDataPack {}
}
