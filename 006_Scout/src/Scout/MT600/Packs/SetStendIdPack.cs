using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs
{
    /// <summary>
    /// Установка ID стенда
    /// </summary>
    public class SetStendIdPack : BasePack
    {
        /// <summary>
        /// Новое значение
        /// </summary>
        public uint NewId { get; set; }
        /// <summary>
        /// Считывание пака из потока
        /// </summary>
        /// <param name="br"></param>
        /// <param name="size"></param>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The body is a single 4-byte value. The size argument is not used.
            NewId = br.ReadUInt32();
        }

        /// <summary>
        /// Возвращает байты самого пака без заголовка
        /// </summary>
        /// <returns></returns>
        public override List<byte> GetDataBytes()
        {
            var result = new List<byte>();
            // Writes the same 4 bytes that ReadFromBinaryReader reads.
            result.AddRange(NewId.ToByteArray());
            return result;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            // Invariant culture keeps the printed id the same on any machine.
            AddFieldToStringBuilder(sb, Properties.Resources.NewID, NewId.ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }
    }
}
