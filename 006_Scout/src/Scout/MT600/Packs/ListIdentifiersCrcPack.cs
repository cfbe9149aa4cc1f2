using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs
{
    /// <summary>
    /// пакет с CRC списка ID (DET-748) 
    /// </summary>
    public class ListIdentifiersCrcPack: BasePack
    {
        /// <summary>
        /// CRC списка ID
        /// </summary>
        public ushort FileCrc { get; set; }
        /// <summary>
        /// Версия файла списка ID
        /// </summary>
        public byte FileVersion { get; set; }

        /// <summary>
        /// Считывание пака из потока
        /// </summary>
        /// <param name="br"></param>
        /// <param name="size"></param>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The body is read as a 2-byte CRC followed by a 1-byte version, 3 bytes in all. The
            // size argument is not used, and the order must match GetDataBytes.
            FileCrc = br.ReadUInt16();
            FileVersion = br.ReadByte();
        }

        /// <summary>
        /// Возвращает байты самого пака без заголовка
        /// </summary>
        /// <returns></returns>
        public override List<byte> GetDataBytes()
        {
            // Writes the same field order that ReadFromBinaryReader reads: CRC first, then the
            // version byte.
            var result = new List<byte>();
            result.AddRange(FileCrc.ToByteArray());
            result.Add(FileVersion);
            return result;
        }

        /// <summary>
        /// вывод строки
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            // The CRC is printed in decimal here, not in hex.
            AddFieldToStringBuilder(sb, Properties.Resources.ListIdentifiersCrcPack_CrcFileCaption, FileCrc.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.ListIdentifiersCrcPack_FileVersionCaption, FileVersion.ToString());
            return sb.ToString();
        }
    }
}
