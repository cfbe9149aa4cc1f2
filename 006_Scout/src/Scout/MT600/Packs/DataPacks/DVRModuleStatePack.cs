/*
 * Adds two 32-bit words and two single bytes, 10 bytes in all, after the base pack data, and reads
 * them back in the same order. The string form lists the same four values by label.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs.DataPacks {
    public class DvrModuleStatePack : DataPack {
        private UInt32 _statusWord;
        public UInt32 StatusWord {
            get { return _statusWord; }
            set { _statusWord = value; }
        }
        private UInt32 _errorWord;
        public UInt32 ErrorWord {
            get { return _errorWord; }
            set { _errorWord = value; }
        }
        private Byte _intCardUsage;
        public Byte IntCardUsage {
            get { return _intCardUsage; }
            set { _intCardUsage = value; }
        }
        private Byte _extCardUsage;
        public Byte ExtCardUsage {
            get { return _extCardUsage; }
            set { _extCardUsage = value; }
        }


        public override List<byte> GetDataBytes() {
            // The order is status, error, internal card usage, external card usage, and it must
            // match ReadFromBinaryReader; a new field goes in the same place in both.
            List<byte> bytes = base.GetDataBytes();
            bytes.AddRange(ByteArrayConverter.ToByteArray(StatusWord));
            bytes.AddRange(ByteArrayConverter.ToByteArray(ErrorWord));
            bytes.Add(IntCardUsage);
            bytes.Add(ExtCardUsage);
            return bytes;
        }

        public override void ReadFromBinaryReader(BinaryReader br, int size) {
            base.ReadFromBinaryReader(br, size);
            // Always reads these 10 bytes after the base fields; size is only passed on to the
            // base. A stream that ends early makes BinaryReader throw EndOfStreamException.
            StatusWord = br.ReadUInt32();
            ErrorWord = br.ReadUInt32();
            IntCardUsage = br.ReadByte();
            ExtCardUsage = br.ReadByte();
        }

        public override string ToString() {
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());
            return sb.ToString();
        }

        public override string ToShortString() {
            StringBuilder sb = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(sb, "STATUS", StatusWord.ToString());
            AddFieldToStringBuilder(sb, "ERROR", ErrorWord.ToString());
            AddFieldToStringBuilder(sb, "INT_CARD_USAGE", IntCardUsage.ToString());
            AddFieldToStringBuilder(sb, "EXT_CARD_USAGE", ExtCardUsage.ToString());
            return sb.ToString();
        }
    }
}
