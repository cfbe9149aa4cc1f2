/*
 * Carries a list of cell towers after the common pack fields. ReadFromBinaryReader and
 * GetDataBytes both let the base pack go first, then handle a one-byte station count followed by
 * 13 bytes per station: CellId (4 bytes), MCC, MNC and LAC (2 each), then BSIC, RSSI and TA (1
 * each). The two methods must keep this field order in step, or packs written by one cannot be
 * read by the other. ToString and ToShortString add one block of labelled fields per station after
 * the base text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.MT600.Packs.Enums;

namespace Scout.MT600.Packs.DataPacks
{
    public class LocalBaseStationPack : DataPack
    {
        public LocalBaseStation[] BaseStations { get; set; }

        #region Overrides

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);

            // A one-byte count caps a pack at 255 stations; a count of 0 yields an empty array.
            var c = br.ReadByte();
            var tmpList = new List<LocalBaseStation>(c);

            for (int i = 0; i < c; i++)
            {
                // BinaryReader reads these little-endian, in the same order GetDataBytes writes
                // them.
                uint cellId = br.ReadUInt32();
                ushort mcc = br.ReadUInt16();
                ushort mnc = br.ReadUInt16();
                ushort lac = br.ReadUInt16();
                byte bsic = br.ReadByte();
                byte rssi = br.ReadByte();
                byte ta = br.ReadByte();

                tmpList.Add(new LocalBaseStation { CellId = cellId, MCC = mcc, MNC = mnc, LAC = lac, BSIC = bsic, RSSI = rssi, TA = ta });
            }
            BaseStations = tmpList.ToArray();
        }

        public override List<byte> GetDataBytes()
        {
            var resultList = base.GetDataBytes();
            // A null array writes no count byte at all, whereas an empty array writes a count of
            // 0; the two cases produce different byte streams.
            if (BaseStations == null)
                return resultList;

            // The cast keeps only the low byte of the length, so the array must hold at most 255
            // stations for the count to match the records that follow; 256 stations would write a
            // count of 0.
            resultList.Add((byte)BaseStations.Length);
            foreach (var bs in BaseStations)
            {
                resultList.AddRange(ByteArrayConverter.ToByteArray(bs.CellId));
                resultList.AddRange(ByteArrayConverter.ToByteArray(bs.MCC));
                resultList.AddRange(ByteArrayConverter.ToByteArray(bs.MNC));
                resultList.AddRange(ByteArrayConverter.ToByteArray(bs.LAC));
                resultList.Add(bs.BSIC);
                resultList.Add(bs.RSSI);
                resultList.Add(bs.TA);
            }

            return resultList;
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
            // With no station array, only the base text is returned and no count line is added.
            if (BaseStations == null)
                return sb.ToString();

            sb.AppendLine();
            sb.AppendLine(String.Format("Кол-во станций: {0}", BaseStations.Length));
            foreach (var bs in BaseStations)
            {
                // Invariant culture keeps the digits independent of the current culture, so every
                // number prints the same on any machine.
                AddFieldToStringBuilder(sb, "CellId", bs.CellId.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AddFieldToStringBuilder(sb, "MCC", bs.MCC.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AddFieldToStringBuilder(sb, "MNC", bs.MNC.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AddFieldToStringBuilder(sb, "LAC", bs.LAC.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AddFieldToStringBuilder(sb, "BSIC", bs.BSIC.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AddFieldToStringBuilder(sb, "RSSI", bs.RSSI.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AddFieldToStringBuilder(sb, "TA", bs.TA.ToString(System.Globalization.CultureInfo.InvariantCulture));
                sb.AppendLine();
            }
            return sb.ToString();
        }

        #endregion
    }

}
