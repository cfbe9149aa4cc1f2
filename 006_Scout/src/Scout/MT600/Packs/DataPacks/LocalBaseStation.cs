/*
 * Describes one cell tower seen by the device, with its identifiers and the signal readings taken
 * with it, and turns it to and from text. Identity rests on CellId, MCC, MNC, LAC and BSIC alone:
 * Equals, GetHashCode, ToId and FromString all use exactly these five, while RSSI and TA appear
 * only in ToString.
 */
using System;

namespace Scout.MT600.Packs.DataPacks
{
    public class LocalBaseStation
    {
        #region Properties

        public uint CellId { get; set; }

        public ushort MCC { get; set; }

        public ushort MNC { get; set; }

        public ushort LAC { get; set; }

        public byte BSIC { get; set; }

        public byte RSSI { get; set; }
        public byte TA { get; set; }

        #endregion

        #region Object members

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType()) { return false; }
            LocalBaseStation bs = (LocalBaseStation)obj;

            // RSSI and TA are left out, so two sightings of the same tower with different signal
            // values compare equal and collapse together in hashed collections.
            return ((CellId == bs.CellId) && (MCC == bs.MCC) && (MNC == bs.MNC) && (LAC == bs.LAC) && (BSIC == bs.BSIC));
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiply-and-add wrap instead of throwing on overflow; the field
            // set must stay the same as in Equals so that equal objects hash alike.
            return unchecked
            (
                (((((17 * 23) + CellId.GetHashCode()) * 23 + MCC.GetHashCode()) * 23 + MNC.GetHashCode()) * 23 + LAC.GetHashCode()) * 23 + BSIC.GetHashCode()
            );
        }

        /// <summary>
        /// Accepts only the five-field ToId form, such as "123;250;1;456;7"; any other field count
        /// returns null, a non-number or out-of-range part makes Parse throw, a null line throws on
        /// Split, and RSSI and TA stay 0.
        /// </summary>
        public static LocalBaseStation FromString(string line)
        {
            // возвращаемое значение
            LocalBaseStation ret = null;

            string[] parts = line.Split(';');
            if (parts.Length == 5)
            {
                ret = new LocalBaseStation
                          {
                              CellId = UInt32.Parse(parts[0]),
                              MCC = UInt16.Parse(parts[1]),
                              MNC = UInt16.Parse(parts[2]),
                              LAC = UInt16.Parse(parts[3]),
                              BSIC = Byte.Parse(parts[4])
                          };
            }

            return ret;
        }

        public string ToId()
        {
            return string.Format("{0};{1};{2};{3};{4}", CellId, MCC, MNC, LAC, BSIC);
        }

        public string ToShortId()
        {
            // Drops BSIC, so FromString returns null when given this four-field form.
            return string.Format("{0};{1};{2};{3}", CellId, MCC, MNC, LAC);
        }

        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3},{4},{5},{6}", CellId, MCC, MNC, LAC, BSIC, RSSI, TA);
        }

        #endregion
    }

}
