using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Пакет состояния типа float.
    /// </summary>
    public class StateFloatPack : DataPack
    {
        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>
        /// Состояние.
        /// </value>
        public float State { get; set; }

        /// <summary>
        /// Записать свойства объекта в виде массива байт.
        /// </summary>
        /// <returns>
        /// Результат упаковки объекта в массив байт.
        /// </returns>
        public override List<byte> GetDataBytes()
        {
            // The float follows the base bytes, matching the read order; ByteArrayConverter
            // supplies the 4-byte encoding.
            var result = base.GetDataBytes();
            result.AddRange(ByteArrayConverter.ToByteArray(State));
            return result;
        }

        /// <summary>
        /// Прочитать пакет из потока бинарных данных
        /// </summary>
        /// <param name="br">The <see cref="BinaryReader" />.</param>
        /// <param name="size">Размер.</param>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            // ReadSingle takes 4 little-endian bytes after the base header.
            State = br.ReadSingle();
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
            var result = new StringBuilder(base.ToShortString());
            // Only the displayed value is scaled; the stored State stays raw. With State 2.5 and
            // Factor 10 the text is 25 followed by the unit string.
            result.Append((State * DataType.Factor).ToString());
            result.Append(DataType.MeasureString);
            return result.ToString();
        }
    }
}
