using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs
{
    /// <summary>
    /// Пакет с информацие о режиме питания терминала.
    /// </summary>
    public class SetPowerModePack : BasePack
    {
        /// <summary>
        /// Gets the power mode.
        /// </summary>
        /// <value>
        /// The power mode.
        /// </value>
        public PowerMode Mode { get; set; }

        /// <summary>
        /// Прочитать пакет из потока бинарных данных
        /// </summary>
        /// <param name="br">The <see cref="BinaryReader" />.</param>
        /// <param name="size">Размер.</param>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // Exactly one byte is consumed regardless of size; a byte outside 0..3 still casts and
            // is kept as an unnamed PowerMode value.
            Mode = (PowerMode)br.ReadByte();
        }

        /// <summary>
        /// Записать свойства объекта в виде массива байт.
        /// </summary>
        /// <returns>
        /// Результат упаковки объекта в массив байт.
        /// </returns>
        public override List<byte> GetDataBytes()
        {
            var result = new List<byte>();
            // The cast writes back the raw byte, so an unnamed value read from the stream
            // round-trips unchanged.
            result.Add((byte)Mode);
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
            // Shows both the name and the numeric value, so an unnamed mode still displays its raw
            // byte.
            AddFieldToStringBuilder(result, Resources.SetPowerModePack_PowerMode, $"{Mode} ({(byte)Mode})");
            return result.ToString();
        }

        /// <summary>
        /// Режим энергопотребления.
        /// </summary>
        public enum PowerMode : byte
        {
            /// <summary>
            /// Выключен
            /// </summary>
            Inactive,

            /// <summary>
            /// Активен
            /// </summary>
            Active,

            /// <summary>
            /// Режим сна
            /// </summary>
            Sleeping,

            /// <summary>
            /// Энергосбережение
            /// </summary>
            LowPower,
        }
    }
}
