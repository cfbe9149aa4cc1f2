using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Пакет данных Strike3D
    /// </summary>
    public class Strike3DPack : DataPack
    {
        /// <summary>
        /// Gets or sets the acceleration time sine amplitude (Quadrature) X.
        /// </summary>
        /// <value>
        /// Амплитуда синусоиды ускорения (квадратурная) X.
        /// </value>
        public short AccelerationAmplitudeX { get; set; }

        /// <summary>
        /// Gets or sets the acceleration time sine amplitude (Quadrature) Y.
        /// </summary>
        /// <value>
        /// Амплитуда синусоиды ускорения (квадратурная) Y.
        /// </value>
        public short AccelerationAmplitudeY { get; set; }

        /// <summary>
        /// Gets or sets the acceleration time sine amplitude (Quadrature) Z.
        /// </summary>
        /// <value>
        /// Амплитуда синусоиды ускорения (квадратурная) Z.
        /// </value>
        public short AccelerationAmplitudeZ { get; set; }

        /// <summary>
        /// Gets or sets the acceleration increasing speed X.
        /// </summary>
        /// <value>
        /// Скорость увеличения ускорения X.
        /// </value>
        public short AccelerationIncreacingX { get; set; }

        /// <summary>
        /// Gets or sets the acceleration increasing speed Y.
        /// </summary>
        /// <value>
        /// Скорость увеличения ускорения Y.
        /// </value>
        public short AccelerationIncreacingY { get; set; }

        /// <summary>
        /// Gets or sets the acceleration increasing speed Z.
        /// </summary>
        /// <value>
        /// Скорость увеличения ускорения Z.
        /// </value>
        public short AccelerationIncreacingZ { get; set; }

        /// <summary>
        /// Прочитать пакет из потока бинарных данных
        /// </summary>
        /// <param name="br">The <see cref="BinaryReader" />.</param>
        /// <param name="size">Размер.</param>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The base header comes first, then six signed 16-bit values, 12 bytes in all: three
            // amplitudes X, Y, Z, then three increase rates X, Y, Z.
            base.ReadFromBinaryReader(br, size);
            // Values are signed, so a reading with the high bit set, such as 0xFFFF, becomes -1.
            AccelerationAmplitudeX = br.ReadInt16();
            AccelerationAmplitudeY = br.ReadInt16();
            AccelerationAmplitudeZ = br.ReadInt16();
            AccelerationIncreacingX = br.ReadInt16();
            AccelerationIncreacingY = br.ReadInt16();
            AccelerationIncreacingZ = br.ReadInt16();
        }

        /// <summary>
        /// Записать свойства объекта в виде массива байт.
        /// </summary>
        /// <returns>
        /// Результат упаковки объекта в массив байт.
        /// </returns>
        public override List<byte> GetDataBytes()
        {
            // Writes the six values in the same order they are read; swapping any pair corrupts
            // round-tripping because all fields share one size and type.
            var result = base.GetDataBytes();
            result.AddRange(ByteArrayConverter.ToByteArray(AccelerationAmplitudeX));
            result.AddRange(ByteArrayConverter.ToByteArray(AccelerationAmplitudeY));
            result.AddRange(ByteArrayConverter.ToByteArray(AccelerationAmplitudeZ));
            result.AddRange(ByteArrayConverter.ToByteArray(AccelerationIncreacingX));
            result.AddRange(ByteArrayConverter.ToByteArray(AccelerationIncreacingY));
            result.AddRange(ByteArrayConverter.ToByteArray(AccelerationIncreacingZ));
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
            // Uses base.ToString, so the base text appears twice inside ToString output.
            var result = new StringBuilder(base.ToString());
            // Invariant culture keeps negative numbers formatted the same on every locale; the
            // field labels are fixed text and not localized.
            AddFieldToStringBuilder(
                result, "accelarationAmplitudeX", AccelerationAmplitudeX.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(
                result, "accelarationAmplitudeY", AccelerationAmplitudeY.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(
                result, "accelarationAmplitudeZ", AccelerationAmplitudeZ.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(
                result, "accelarationIncreacingX", AccelerationIncreacingX.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(
                result, "accelarationIncreacingY", AccelerationIncreacingY.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(
                result, "accelarationIncreacingZ", AccelerationIncreacingZ.ToString(CultureInfo.InvariantCulture));
            return result.ToString();
        }
    }
}
