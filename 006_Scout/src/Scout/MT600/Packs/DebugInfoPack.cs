using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Scout.Common.Converting;
using Scout.Common.Converting.Bytes;
using Scout.MT600.EventLog.DebugData;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs
{
    /// <summary>
    /// Пакет с отладочной информацией.
    /// </summary>
    public class DebugInfoPack : BasePack
    {
        private readonly List<DebugMessage> debugMessages;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugInfoPack" /> class.
        /// </summary>
        public DebugInfoPack()
        {
            debugMessages = new List<DebugMessage>();
        }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>
        /// Начальная дата.
        /// </value>
        public DateTime DateFrom { get; set; }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        /// <value>
        /// Конечная дата.
        /// </value>
        public DateTime DateTo { get; set; }

        /// <summary>
        /// Gets or sets the offset index.
        /// </summary>
        /// <value>
        /// Индекс смещения.
        /// </value>
        public uint OffsetIndex { get; set; }

        /// <summary>
        /// Gets the debug messages.
        /// </summary>
        /// <value>
        /// Отладочные сообщения.
        /// </value>
        public List<DebugMessage> DebugMessages => debugMessages;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is first request.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is first request; otherwise, <c>false</c>.
        /// </value>
        public bool IsFirstRequest { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is online.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is online; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnline
        {
            // Both dates equal to the Unix origin, i.e. both timestamps zero, mark the request as
            // online.
            get { return (DateFrom == UnixTimeConverter.OriginTime) && (DateTo == UnixTimeConverter.OriginTime); }
        }

        /// <summary>
        /// Прочитать пакет из потока бинарных данных
        /// </summary>
        /// <param name="br">The <see cref="BinaryReader" />.</param>
        /// <param name="size">Размер.</param>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // Timestamps are read as unsigned then cast to int, so values above int.MaxValue
            // become negative before conversion.
            DateFrom = UnixTimeConverter.ConvertFromUnixTimestamp((int)br.ReadUInt32());
            DateTo = UnixTimeConverter.ConvertFromUnixTimestamp((int)br.ReadUInt32());
            OffsetIndex = br.ReadUInt32();
            // The three 4-byte header values, 12 bytes in total, are subtracted from size; the
            // remainder is the message area.
            var dataSize = size - 12;
            // Each DebugMessage lowers dataSize by what it consumed; if a read ever left dataSize
            // unchanged this loop would not end.
            while (dataSize > 0)
            {
                var message = new DebugMessage();
                message.ReadFromBinaryReader(br, ref dataSize);
                debugMessages.Add(message);
            }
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
            // Mirrors the read layout: two 4-byte timestamps and the offset, then messages in list
            // order with no count prefix.
            result.AddRange(ByteArrayConverter.ToByteArray((uint)UnixTimeConverter.ConvertToUnixTimestamp(DateFrom)));
            result.AddRange(ByteArrayConverter.ToByteArray((uint)UnixTimeConverter.ConvertToUnixTimestamp(DateTo)));
            result.AddRange(ByteArrayConverter.ToByteArray(OffsetIndex));
            foreach (var message in debugMessages)
            {
                result.AddRange(message.GetDataBytes());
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
            // The short date format follows the current culture, so the text differs between
            // locales.
            AddFieldToStringBuilder(
                result,
                Resources.DebugData1Pack_DateFrom,
                DateFrom.ToString("d"));
            AddFieldToStringBuilder(
                result,
                Resources.DebugData1Pack_DateTo,
                DateTo.ToString("d"));
            AddFieldToStringBuilder(
                result,
                Resources.DebugInfoPack_OffsetIndex,
                OffsetIndex.ToString());
            // Messages are sorted by Index for display only; the stored list keeps its read order.
            List<DebugMessage> messages = DebugMessages.OrderBy(i => i.Index).ToList();
            for (int i = 0; i < messages.Count; i++)
            {
                DebugMessage message = messages[i];
                result.Append($"\t{message}");
            }

            return result.ToString();
        }
    }
}
