/*
 * Carries a status code, an image code and an optional name after the base pack fields. The wire
 * layout is one byte of Status, one byte of ImageCode, one length byte, then that many bytes of
 * StatusName in code page 1251. GetDataBytes writes these fields and ReadFromBinaryReader reads
 * them in the same order. The text forms show the image code and the name but not Status.
 */
namespace Scout.MT600.Packs.DataPacks
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    using Scout.MT600.Properties;

    using Encoding = System.Text.Encoding;

    public class StatusPack : DataPack
    {
        private byte status;

        private byte imageCode;

        private string statusName;

        public byte Status
        {
            get
            {
                return this.status;
            }

            set
            {
                this.status = value;
            }
        }

        public byte ImageCode
        {
            get
            {
                return this.imageCode;
            }

            set
            {
                this.imageCode = value;
            }
        }

        public string StatusName
        {
            get
            {
                return this.statusName;
            }

            set
            {
                this.statusName = value;
            }
        }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            this.Status = br.ReadByte();
            this.ImageCode = br.ReadByte();
            byte length = br.ReadByte();
            // A zero length reads no name bytes and leaves StatusName as it was.
            if (length != 0)
            {
                this.StatusName = Encoding.GetEncoding(1251).GetString(br.ReadBytes(length));
            }
        }

        public override List<byte> GetDataBytes()
        {
            var dataPack = base.GetDataBytes();
            dataPack.Add(this.Status);
            dataPack.Add(this.ImageCode);
            // Null and empty names both go out as a zero length byte with no name bytes.
            byte[] typeNameBytes = Encoding.GetEncoding(1251).GetBytes(this.StatusName ?? string.Empty);
            // The length occupies one byte, so the encoded name must be at most 255 bytes; code
            // page 1251 uses one byte per character, so this is also the character limit.
            dataPack.Add((byte)typeNameBytes.Length);

            if (typeNameBytes.Length != 0)
            {
                dataPack.AddRange(typeNameBytes);
            }

            return dataPack;
        }
        
        public override string ToString()
        {
            StringBuilder str = new StringBuilder(base.ToString());
            str.Append(this.ToShortString());
            return str.ToString();
        }
        
        public override string ToShortString()
        {
            StringBuilder result = new StringBuilder(base.ToString());
            AddFieldToStringBuilder(result, Resources.StatusPack_ImageCode, this.ImageCode.ToString());
            AddFieldToStringBuilder(result, Resources.StatusPack_Name, this.StatusName);

            return result.ToString();
        }
    }
}
