/*
 * Carries a list of Wi-Fi access points after the common pack fields, read and written as a
 * one-byte count followed by 7 bytes each: a 6-byte MAC address and a signed RSSI byte. The text
 * form lists each MAC in colon-separated hex with its RSSI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Scout.MT600.Packs.DataPacks
{
    public class LocalBaseStationWiFiPack : DataPack
    {
        public LocalBaseStationWiFi[] BaseStationsWiFi { get; set; }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);

            var c = br.ReadByte();
            // The count byte sizes the array directly, so 0 gives an empty array and 255 is the
            // most one pack can hold.
            var tmpList = new LocalBaseStationWiFi[c];

            for (int i = 0; i < c; i++)
            {
                // ReadBytes returns fewer than 6 bytes, without throwing, if the stream ends
                // early.
                var macAddress = br.ReadBytes(6);
                var rssi = br.ReadSByte();
                tmpList[i] = new LocalBaseStationWiFi { MacAddress = macAddress, RSSI = rssi };
            }

            BaseStationsWiFi = tmpList;
        }

        public override List<byte> GetDataBytes()
        {
            List<byte> resultList = base.GetDataBytes();
            if (BaseStationsWiFi == null)
                return resultList;

            resultList.Add((byte)BaseStationsWiFi.Length);
            foreach (var bs in BaseStationsWiFi)
            {
                // Each MacAddress must be exactly 6 bytes so the reader's fixed 7-byte record
                // lines up.
                resultList.AddRange(bs.MacAddress);
                // The cast keeps the bit pattern, so an RSSI of -70 is written as 186, and
                // ReadSByte turns it back into -70.
                resultList.Add((byte)bs.RSSI);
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
            if (BaseStationsWiFi == null)
                return sb.ToString();

            sb.AppendLine();
            sb.AppendLine(string.Format("Кол-во станций: {0}", BaseStationsWiFi.Length));
            foreach (var bs in BaseStationsWiFi)
            {
                // BitConverter gives "AA-BB-CC-DD-EE-FF"; the hyphens are replaced with colons.
                AddFieldToStringBuilder(sb, "MAC", BitConverter.ToString(bs.MacAddress).Replace("-", ":"));
                AddFieldToStringBuilder(sb, "RSSI", bs.RSSI.ToString(System.Globalization.CultureInfo.InvariantCulture));
                sb.AppendLine();
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// One access point as read from the pack; its RSSI is signed, unlike the byte RSSI of a cell
    /// tower.
    /// </summary>
    public class LocalBaseStationWiFi
    {
        public byte[] MacAddress { get; set; }
        public sbyte RSSI { get; set; }
    }
}
