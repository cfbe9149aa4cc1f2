/*
 * Base for timestamped sensor packs. The payload opens with a 16-bit word packing network number,
 * port and sensor number, followed by seconds since the 1970 epoch. Subclasses call
 * base.ReadFromBinaryReader and base.GetDataBytes first, handle their own fields after that, and
 * append ToShortString to the header text. DataType caches a caption object keyed on the pack's
 * Type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.Common.Enums;

namespace Scout.MT600.Packs.DataPacks
{
    public abstract class DataPack : BasePack
    {
        /// <summary>
        /// Tick count of midnight at the start of 1970, the zero point for the seconds-based times
        /// in these packs.
        /// </summary>
        public static readonly long PosixNullDate = new DateTime(1970, 1, 1, 0, 0, 0).Ticks;

        private DataTypesWithCaption _dataType;
        public bool IsSourceData { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public DataTypesWithCaption DataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Rebuilds the cached caption when it is missing or was built for a different
                // Type, so a Type change made elsewhere shows up on the next read.
                if (_dataType == null || (ushort) _dataType.DataType != (ushort) Type)
                    _dataType = new DataTypesWithCaption((Scout.Common.Enums.DataType) Type);

                return _dataType;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _dataType = value;
                // Keeps Type in step with the assigned caption object, so the getter keeps that
                // object instead of replacing it.
                Type = (Enums.PackType) _dataType.DataType;
            }
        }

        public byte NetNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public byte NetPort { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public byte SensorNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Порт.
        /// </summary>
        public ushort Port
        {
            // Packs NetNumber into bits 12–15, NetPort into bits 4–11 and SensorNumber into bits
            // 0–3, the same ranges the read path extracts. The word 0x1234 splits into 1, 0x23 and
            // 4, and packs back to 0x1234.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return unchecked((ushort) ((NetNumber << 12) | (NetPort << 4) | SensorNumber)); }
        }

        /// <summary>
        /// Дата UTC.
        /// </summary>
        public DateTime DateTime { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The same time marked as UTC, so ToLocalTime converts it.
        /// </summary>
        public DateTime DateTimeFixed
        {
            get { return DateTime.SpecifyKind(DateTime, DateTimeKind.Utc); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            var r = br.ReadUInt16();
            NetNumber = unchecked ((byte)((r >> 12) & 0b1111));
            NetPort = unchecked ((byte)((r >> 4) & 0b1111_1111));
            SensorNumber = unchecked((byte) ((r >> 0) & 0b1111));

            var sec = br.ReadInt32();

            // Seconds are scaled to ticks and added to the epoch, so 86400 gives midnight one day
            // after it; the result has unspecified kind.
            DateTime = new DateTime(PosixNullDate + sec*TimeSpan.TicksPerSecond);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var buffer = new List<byte>();

            buffer.AddRange(ByteArrayConverter.ToByteArray(Port));
            // Reverses the read by subtracting the epoch and dividing by ticks per second, which
            // drops any sub-second part.
            buffer.AddRange(ByteArrayConverter.ToByteArray((uint) ((DateTime.Ticks - PosixNullDate)/TimeSpan.TicksPerSecond)));

            return buffer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            var buffer = new StringBuilder(base.ToString());

            AddFieldToStringBuilder(buffer, Properties.Resources.MainStrings_NetNumber, NetNumber.ToString());
            // Shows NetPort, not the combined Port word; the sensor line appears only when it is
            // nonzero.
            AddFieldToStringBuilder(buffer, Properties.Resources.MainStrings_Port, NetPort.ToString());

            if (SensorNumber != 0)
                AddFieldToStringBuilder(buffer, Properties.Resources.MainStrings_Sensor, SensorNumber.ToString());

            AddFieldToStringBuilder(buffer, Properties.Resources.MainStrings_DateTime,
                                    DateTime.ToLocalTime().ToString("dd.MM.yy HH:mm:ss"));

            buffer.Append(DataType.Caption);

            buffer.Append(" ");

            return buffer.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string ToShortString()
        {
            var buffer = new StringBuilder();

            // Only the source-data marker is added here; subclasses append their values after it.
            if (IsSourceData)
                buffer.Append(Properties.Resources.Type_IsSourceData);

            return buffer.ToString();
        }
    }
}
