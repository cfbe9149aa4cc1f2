using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Пакет с сообщением в текстовом формате
    /// </summary>
    public class TextMessagePack : DataPack
    {
        /// <summary>
        /// Сообщение
        /// </summary>
        public string Message { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Считывает данные из потока
        /// </summary>
        /// <param name="br">Поток</param>
        /// <param name="size">Длина данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            var vardataLen = br.ReadByte();
            // The length is one byte, or two when the high bit is set: the low 7 bits come first,
            // then the next 7+ bits. For example bytes 0x85 0x02 give 5 + 2*128 = 261.
            var isDoubleData = ((vardataLen & 0x80) > 0);
            ushort dataLen;
            if (isDoubleData)
            {
                var oct2 = br.ReadByte();
                dataLen = (ushort)((vardataLen & 0x7F) + (oct2 << 7));
            }
            else
            {
                dataLen = vardataLen;
            }

            // A zero length leaves Message as it was, so it may stay null.
            if (dataLen != 0)
            {
                // Text is always in code page 1251, both when reading and when writing.
                Message = Encoding.GetEncoding(1251).GetString(br.ReadBytes(dataLen));
            }
        }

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
            if (Message == null)
            {
                // A null Message writes a zero length after the base fields.
                result.Add((byte)0);
                return result;
            }

            var message = Encoding.GetEncoding(1251).GetBytes(Message);
            var length = message.Length;
            // The length is counted in encoded bytes, not characters. Above 127 the two-byte form
            // is used; the second byte holds length >> 7, so lengths past 32767 are cut.
            if (length > 0x7F)
            {
                result.Add((byte)((length & 0x7F) | 0x80));
                result.Add((byte)(length >> 7));
            }
            else
            {
                result.Add((byte)length);
            }

            if (length != 0)
            {
                result.AddRange(message);
            }

            return result;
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
        /// Возвращает краткую строку описывющую объект
        /// </summary>
        /// <returns>Строка с информацией о данных</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var result = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(result, Resources.StatusPack_Name, Message);
            return result.ToString();
        }
    }
}
