using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Пакет данных VIN (Vehicle identification number)
    /// </summary>
    public class VinPack : DataPack
    {
        /// <summary>
        /// The Vehicle identification number.
        /// </summary>
        /// <value>
        /// VIN.
        /// </value>
        public string Vin { get; set; }

        /// <summary>
        /// Прочитать пакет из потока бинарных данных
        /// </summary>
        /// <param name="br">The <see cref="BinaryReader" />.</param>
        /// <param name="size">Размер.</param>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            // The VIN is length-prefixed by a single byte, so at most 255 characters can be read.
            byte vinLength = br.ReadByte();
            // ReadBytes returns fewer bytes if the stream ends early, giving a shorter string
            // rather than an exception.
            Vin = Encoding.ASCII.GetString(br.ReadBytes(vinLength));
        }

        /// <summary>
        /// Записать свойства объекта в виде массива байт.
        /// </summary>
        /// <returns>
        /// Результат упаковки объекта в массив байт.
        /// </returns>
        public override List<byte> GetDataBytes()
        {
            var result = base.GetDataBytes();
            // A null VIN yields an empty list, dropping even the base bytes collected above.
            if (Vin == null)
            {
                return new List<byte>();
            }
            var msgData = Encoding.ASCII.GetBytes(Vin);
            var msgLength = msgData.Length;
            // The length is cast to a byte, so a VIN longer than 255 bytes writes a truncated
            // length while all bytes still follow.
            result.Add((byte)msgLength);
            // An empty VIN is written as a single zero length byte with no data.
            if (msgLength != 0)
            {
                result.AddRange(msgData);
            }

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
            var result = new StringBuilder(base.ToString());
            AddFieldToStringBuilder(result, "VIN", Vin);
            return result.ToString();
        }
    }
}
