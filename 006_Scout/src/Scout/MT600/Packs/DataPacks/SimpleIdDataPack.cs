/*
 * Carries a length-prefixed block of identifier bytes after the common pack fields: one count
 * byte, then that many bytes. Its text form shows the bytes as converted by DriverTokenConverter
 * rather than their raw values.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Scout.MT600.Packs.DataPacks
{
    public class SimpleIdDataPack : DataPack
    {
        public byte[] Data { get; set; }

        public override List<byte> GetDataBytes()
        {
            var resultList = base.GetDataBytes();
            
            // Data must be set and hold at most 255 bytes; a null Data throws here, and a longer
            // array keeps only the low byte of its length.
            resultList.Add((byte)Data.Length);
            resultList.AddRange(Data);

            return resultList;
        }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);

            var c = br.ReadByte();
            // ReadBytes may return fewer than c bytes if the stream ends first.
            Data = br.ReadBytes(c);
        }

        public override string ToString()
        {
            var sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());

            return sb.ToString();
        }

        public string Identificator
        {
            // Recomputed from Data on every access, so it always reflects the current bytes.
            get { return Scout.Common.Libraries.Converting.DriverTokenConverter.ConvertToRud00TokenOrDefault(Data); }
        }

        public override string ToShortString()
        {
            var sb = new StringBuilder(base.ToShortString());

            AddFieldToStringBuilder(sb, "Data", Identificator);

            return sb.ToString();
        }
    }
}
