using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Пакет данных DOP
    /// </summary>
    public class XDopPack : DataPack
    {
        /// <summary>
        /// Gets or sets the horizontal precision.
        /// </summary>
        /// <value>
        /// Горизонтальная точность.
        /// </value>
        public ushort HDop { get; set; }

        /// <summary>
        /// Gets or sets the vertical precision.
        /// </summary>
        /// <value>
        /// Вертикальная точность.
        /// </value>
        public ushort VDop { get; set; }

        /// <summary>
        /// Gets or sets the position referring to the surface of the Earth without considering altitude.
        /// </summary>
        /// <value>
        /// Позиция относительно поверхности земли без учета высоты.
        /// </value>
        public ushort PDop { get; set; }

        /// <summary>
        /// Прочитать пакет из потока бинарных данных
        /// </summary>
        /// <param name="br">The <see cref="BinaryReader" />.</param>
        /// <param name="size">Размер.</param>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The base header is read first so the stream is positioned at the first DOP value;
            // the three values must be read in the same order GetDataBytes writes them, 6 bytes in
            // all.
            base.ReadFromBinaryReader(br, size);
            HDop = br.ReadUInt16();
            VDop = br.ReadUInt16();
            PDop = br.ReadUInt16();
        }

        /// <summary>
        /// Записать свойства объекта в виде массива байт.
        /// </summary>
        /// <returns>
        /// Результат упаковки объекта в массив байт.
        /// </returns>
        public override List<byte> GetDataBytes()
        {
            // Starts from the base bytes so the header precedes the values, mirroring the read
            // order; reordering HDop, VDop and PDop here breaks round-tripping.
            var result = base.GetDataBytes();
            result.AddRange(ByteArrayConverter.ToByteArray(HDop));
            result.AddRange(ByteArrayConverter.ToByteArray(VDop));
            result.AddRange(ByteArrayConverter.ToByteArray(PDop));
            return result;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var result = new StringBuilder(base.ToString());
            result.Append(ToShortString());
            return result.ToString();
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToShortString()
        {
            // Begins with base.ToString rather than base.ToShortString, so the base text appears
            // twice when ToString appends this result.
            var result = new StringBuilder(base.ToString());
            AddFieldToStringBuilder(result, "hDop", HDop.ToString());
            AddFieldToStringBuilder(result, "vDop", VDop.ToString());
            AddFieldToStringBuilder(result, "pDop", PDop.ToString());
            return result.ToString();
        }
    }
}
