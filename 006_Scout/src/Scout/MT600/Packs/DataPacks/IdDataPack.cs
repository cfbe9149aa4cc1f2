using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.Common.Libraries.Converting;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Пакет с идентификаторами водителя
    /// </summary>
    public class IdDataPack : DataPack
    {
        /// <summary>
        /// Бинарные данные
        /// </summary>
        public byte[] Data { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Получает бинарные данные для отправки
        /// </summary>
        /// <returns>
        /// бинарные данные
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override System.Collections.Generic.List<byte> GetDataBytes()
        {
            var result = base.GetDataBytes();
            // The length is one byte, so Data must be at most 255 bytes and must not be null.
            result.Add((byte)Data.Length);
            result.AddRange(Data);
            return result;
        }

        /// <summary>
        /// Считывает данные из потока
        /// </summary>
        /// <param name="br">Поток</param>
        /// <param name="size">Длина данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            byte length = br.ReadByte();
            // With a short stream ReadBytes returns fewer bytes than the length byte says.
            Data = br.ReadBytes(length);
        }

        /// <summary>
        /// Возвращает строку, которая содержит информацию об объекте.
        /// </summary>
        /// <returns>
        /// Строка, которая содержит информацию об объекте.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            var result = new StringBuilder(base.ToString());
            result.Append(ToShortString());
            return result.ToString();
        }

        /// <summary>
        /// Acquires the identificator.
        /// </summary>
        public string Identificator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DriverTokenConverter.ConvertToRud00TokenOrDefault(this.Data); }
        }

        /// <summary>
        /// Возвращает краткую строку описывющую данные
        /// </summary>
        /// <returns>Строка</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var result = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(result, Resources.IdData_Name, this.Identificator);
            return result.ToString();
        }
    }
}
