/*
 * Pairs an accident number with the time of the accident. After the base pack bytes, the time is
 * stored as a 32-bit count of whole seconds after PosixNullDate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs.DataPacks
{
    public class CrashInfoDataPack : DataPack
    {
        /// <summary>Номер аварии</summary>
        public uint AccidentNumber { get; set; }

        /// <summary>Дата и время события</summary>
        public DateTime AccidentDate { get; set; }

        public override List<byte> GetDataBytes()
        {
            var result = base.GetDataBytes();
            result.AddRange(ByteArrayConverter.ToByteArray(AccidentNumber));
            // Ticks are divided by TicksPerSecond, so any fraction of a second is dropped: a time
            // 90.7 s after PosixNullDate is written as 90.
            result.AddRange(ByteArrayConverter.ToByteArray((uint)((AccidentDate.Ticks - PosixNullDate) / TimeSpan.TicksPerSecond)));
            return result;
        }

        public override void ReadFromBinaryReader(System.IO.BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);

            AccidentNumber = br.ReadUInt32();
            int totalSeconds = br.ReadInt32();
            // Reading reverses the conversion, so 90 seconds becomes PosixNullDate plus
            // 900,000,000 ticks; the product is computed as long because TicksPerSecond is long.
            AccidentDate = new DateTime(PosixNullDate + totalSeconds * TimeSpan.TicksPerSecond);
        }

        public override string ToString()
        {
            var sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());
            return sb.ToString();
        }

        public override string ToShortString()
        {
            var sb = new StringBuilder(base.ToShortString());
            AddFieldToStringBuilder(sb, Properties.Resources.CrashAccelDataPack_AccidentNumber, AccidentNumber.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(sb, Properties.Resources.CrashInfoPack_AccidentDate, AccidentDate.ToString(CultureInfo.InvariantCulture));
            return sb.ToString();
        }
    }
}
