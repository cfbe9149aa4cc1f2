/*
 * Reads and writes a list of cell readings that follows the base pack's data. The list is a
 * one-byte count, then that many fixed 12-byte records, each a 32-bit id followed by four 16-bit
 * values. ReadFromBinaryReader and GetDataBytes use the same field order, so a change to one needs
 * the same change in the other. The string methods print each record's fields in that same order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs.DataPacks {
    public class CellStatePack : DataPack {
        CellState[] _cellStates;
        public CellState[] CellStates {
            get { return _cellStates; }
            set { _cellStates = value; }
        }

        public override void ReadFromBinaryReader(BinaryReader br, int size) {
            base.ReadFromBinaryReader(br, size);
            // The count read first sets how many records the loop reads; a count of zero gives an
            // empty array rather than null.
            byte count = br.ReadByte();
            List<CellState> states = new List<CellState>(count);
            for (int i = 0; i < count; i++) {
                // Each record is read as id, LAC, MCC, MNC, DBM, which is 4+2+2+2+2 = 12 bytes, so
                // three records take 1 + 36 = 37 bytes after the base data.
                uint id = br.ReadUInt32();
                ushort lac = br.ReadUInt16();
                ushort mcc = br.ReadUInt16();
                ushort mnc = br.ReadUInt16();
                ushort dbm = br.ReadUInt16();
                states.Add(new CellState(id, lac, mcc, mnc, dbm));
            }
            CellStates = states.ToArray();
        }

        public override List<byte> GetDataBytes() {
            List<byte> result = base.GetDataBytes();
            // With no array set, not even a zero count follows the base bytes, while an empty
            // array writes a single 0 byte.
            if (CellStates == null)
                return result;
            // The length goes out as one byte, matching the single ReadByte the reading side uses
            // for the count.
            result.Add((byte)CellStates.Length);
            foreach (var cs in CellStates) {
                result.AddRange(ByteArrayConverter.ToByteArray(cs.CellId));
                result.AddRange(ByteArrayConverter.ToByteArray(cs.LAC));
                result.AddRange(ByteArrayConverter.ToByteArray(cs.MCC));
                result.AddRange(ByteArrayConverter.ToByteArray(cs.MNC));
                result.AddRange(ByteArrayConverter.ToByteArray(cs.DBM));
            }

            return result;
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());
            return sb.ToString();
        }

        public override string ToShortString() {
            StringBuilder sb = new StringBuilder(base.ToShortString());
            if (CellStates == null)
                return sb.ToString();
            foreach (CellState cs in CellStates) {
                // Invariant culture keeps the numbers free of locale-specific formatting.
                AddFieldToStringBuilder(sb, "CELL_ID", cs.CellId.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AddFieldToStringBuilder(sb, "LAC", cs.LAC.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AddFieldToStringBuilder(sb, "MCC", cs.MCC.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AddFieldToStringBuilder(sb, "MNC", cs.MNC.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AddFieldToStringBuilder(sb, "DBM", cs.DBM.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Turns every NUL character into a space and then trims the result, so NUL padding at
        /// either end disappears and NULs between text become spaces. For example, "AB\0\0" gives
        /// "AB".
        /// </summary>
        public static string FormStringWithoutNullSymbols(string packString) {
            string emptyFilledPackString = packString.Replace('\0', ' ');
            return (emptyFilledPackString.Trim());
        }
    }

    /// <summary>
    /// Holds one cell record; the parameterless constructor leaves every value at zero.
    /// </summary>
    public class CellState {
        uint _cellId;
        ushort _lac;
        ushort _mcc;
        ushort _mnc;
        ushort _dbm;
        public CellState() { }
        public CellState(uint cellId, ushort lac, ushort mcc, ushort mnc, ushort dbm) {
            CellId = cellId;
            LAC = lac;
            MCC = mcc;
            MNC = mnc;
            DBM = dbm;
        }
        public uint CellId {
            get { return _cellId; }
            set { _cellId = value; }
        }
        public ushort LAC {
            get { return _lac; }
            set { _lac = value; }
        }
        public ushort MCC {
            get { return _mcc; }
            set { _mcc = value; }
        }
        public ushort MNC {
            get { return _mnc; }
            set { _mnc = value; }
        }
        public ushort DBM {
            get { return _dbm; }
            set { _dbm = value; }
        }
    }
}
