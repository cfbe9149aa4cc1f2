/*
 * Serializes and parses a trip summary pack: after the base DataPack bytes it carries a start and
 * an end Trip, trip totals, a length-prefixed driver identifier and seven 32-bit counters.
 * GetDataBytes and ReadFromBinaryReader walk the same fields in the same order, so a field that is
 * added, removed or resized must change in both, and in ToShortString for display. Trip is the
 * 17-byte position record used for both ends of the trip. ToString and ToShortString build on the
 * base class text and format every value with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    ///     Пакет со сводкой поездки
    /// </summary>
    public class TripSummaryPack : DataPack
    {
        #region Свойства

        /// <summary>
        ///     Информация о начале поездки
        /// </summary>
        public Trip StartTrip { get; set; }

        /// <summary>
        ///     Информация о конце поездки
        /// </summary>
        public Trip EndTrip { get; set; }

        /// <summary>
        ///     Продолжительность поездки, [сек]
        /// </summary>
        public UInt32 Duration { get; set; }

        /// <summary>
        ///     Максимальная скорость [км/ч]
        /// </summary>
        public byte MaxSpeed { get; set; }

        /// <summary>
        ///     Средняя скорость [км/ч]
        /// </summary>
        public byte AvgSpeed { get; set; }

        /// <summary>
        ///     Пройденное расстояние
        /// </summary>
        public UInt16 Distance { get; set; }

        /// <summary>
        /// Variable-length identifier sent after a one-byte length; null and empty look the same on
        /// the wire, and after a read it is never null, though possibly empty.
        /// </summary>
        public Byte[] DriverID { get; set; }

        /// <summary>
        /// This value and the four rest-time values are 32-bit counts that ToShortString labels in
        /// seconds.
        /// </summary>
        public UInt32 OverspeedTime { get; set; }

        public UInt32 TotalRestTime { get; set; }

        public UInt32 RestTimeAfterStart { get; set; }

        public UInt32 TotalRestTimePerTrip { get; set; }

        public UInt32 RestTimeBeforeStopping { get; set; }

        /// <summary>
        /// Идентификатор поездки
        /// </summary>
        public uint TripId { get; set; }

        /// <summary>
        /// Расход топлива за поездку, [л]
        /// </summary>
        public UInt32 FuelSpent { get; set; }

        #endregion

        #region Конструкторы

        #endregion

        #region Общедоступные методы

        /// <summary>
        /// Appends this pack's fields to the base bytes; the tail is 71 + N bytes as
        /// ReadFromBinaryReader consumes it, where N is the DriverID length, e.g. 77 bytes for a
        /// 6-byte identifier.
        /// </summary>
        public override List<byte> GetDataBytes()
        {
            var bytes = base.GetDataBytes();

            int driverIdSize = 0;
            if (DriverID != null)
            {
                driverIdSize = DriverID.Length;
            }

            // StartTrip and EndTrip have no null check and must be set before serializing.
            bytes.AddRange(StartTrip.ToByteArray());
            bytes.AddRange(EndTrip.ToByteArray());
            bytes.AddRange(ByteArrayConverter.ToByteArray(Duration));
            bytes.Add(MaxSpeed);
            bytes.Add(AvgSpeed);
            bytes.AddRange(ByteArrayConverter.ToByteArray(Distance));
            // One-byte prefix: DriverID must not exceed 255 bytes, since the cast keeps only the
            // low byte of the length.
            bytes.Add((byte)driverIdSize);
            if(driverIdSize > 0)
            {
                bytes.AddRange(DriverID);
            }
            bytes.AddRange(ByteArrayConverter.ToByteArray(OverspeedTime));
            bytes.AddRange(ByteArrayConverter.ToByteArray(TotalRestTime));
            bytes.AddRange(ByteArrayConverter.ToByteArray(RestTimeAfterStart));
            bytes.AddRange(ByteArrayConverter.ToByteArray(TotalRestTimePerTrip));
            bytes.AddRange(ByteArrayConverter.ToByteArray(RestTimeBeforeStopping));
            bytes.AddRange(ByteArrayConverter.ToByteArray(TripId));
            bytes.AddRange(ByteArrayConverter.ToByteArray(FuelSpent));

            return bytes;
        }

        /// <summary>
        /// Reads fields in exactly the order GetDataBytes writes them; size goes only to the base,
        /// and this part always reads 71 bytes plus the identifier.
        /// </summary>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            // New Trip objects are created on each read, so earlier StartTrip and EndTrip
            // instances are left untouched.
            StartTrip = new Trip();
            StartTrip.ReadFromBinaryReader(br);
            EndTrip = new Trip();
            EndTrip.ReadFromBinaryReader(br);
            Duration = br.ReadUInt32();
            MaxSpeed = br.ReadByte();
            AvgSpeed = br.ReadByte();
            Distance = br.ReadUInt16();
            // The length byte decides how many identifier bytes are read, and 0 gives an empty
            // array; if the stream ends early, ReadBytes returns fewer bytes and the following
            // UInt32 reads throw EndOfStreamException.
            var driverIdSize = br.ReadByte();
            DriverID = br.ReadBytes(driverIdSize);
            OverspeedTime = br.ReadUInt32();
            TotalRestTime = br.ReadUInt32();
            RestTimeAfterStart = br.ReadUInt32();
            TotalRestTimePerTrip = br.ReadUInt32();
            RestTimeBeforeStopping = br.ReadUInt32();
            TripId = br.ReadUInt32();
            FuelSpent = br.ReadUInt32();
        }

        /// <summary>
        /// Full form: base description followed by the short form, which itself begins with the
        /// base short text.
        /// </summary>
        public override String ToString()
        {
            var sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());
            return sb.ToString();
        }

        /// <summary>
        /// Lists every field as label and value; the invariant culture keeps number and date
        /// formats the same on every machine, e.g. a longitude prints as 37.6, not 37,6.
        /// </summary>
        public override string ToShortString()
        {
            var sb = new StringBuilder(base.ToShortString());

            // Both trips must be non-null here too, and DateTime throws if Ticks is outside the
            // DateTime range.
            AddFieldToStringBuilder(sb, "StartTrip.DateTime:", StartTrip.DateTime
                                                                        .ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(sb, "StartTrip.Longitude:", StartTrip.Longitude
                                                                         .ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(sb, "StartTrip.Latitude:", StartTrip.Latitude
                                                                        .ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(sb, "StartTrip.IsValidNavigation:", StartTrip.IsValidNavigation
                                                                                 .ToString(CultureInfo.InvariantCulture));

            AddFieldToStringBuilder(sb, "EndTrip.DateTime:", EndTrip.DateTime
                                                                    .ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(sb, "EndTrip.Longitude:", EndTrip.Longitude
                                                                     .ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(sb, "EndTrip.Latitude:", EndTrip.Latitude
                                                                    .ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(sb, "EndTrip.IsValidNavigation:", EndTrip.IsValidNavigation
                                                                             .ToString(CultureInfo.InvariantCulture));

            AddFieldToStringBuilder(sb, "Duration:", Duration.ToString(CultureInfo.InvariantCulture) + ", sec");
            AddFieldToStringBuilder(sb, "MaxSpeed:", MaxSpeed.ToString(CultureInfo.InvariantCulture) + ", km/h");
            AddFieldToStringBuilder(sb, "AvgSpeed:", AvgSpeed.ToString(CultureInfo.InvariantCulture) + ", km/h");
            AddFieldToStringBuilder(sb, "Distance:", Distance.ToString(CultureInfo.InvariantCulture) + ", km");
            // The identifier bytes go through DriverTokenConverter rather than being printed raw.
            AddFieldToStringBuilder(sb, "DriverID", DriverTokenConverter.ConvertToRud00TokenOrDefault(DriverID));
            AddFieldToStringBuilder(sb, "OverspeedTime:", OverspeedTime.ToString(CultureInfo.InvariantCulture) + ", sec");
            AddFieldToStringBuilder(sb, "TotalRestTime:", TotalRestTime.ToString(CultureInfo.InvariantCulture) + ", sec");
            AddFieldToStringBuilder(sb, "RestTimeAfterStart:", RestTimeAfterStart.ToString(CultureInfo.InvariantCulture) + ", sec");
            AddFieldToStringBuilder(sb, "TotalRestTimePerTrip:", TotalRestTimePerTrip.ToString(CultureInfo.InvariantCulture) + ", sec");
            AddFieldToStringBuilder(sb, "RestTimeBeforeStopping:", RestTimeBeforeStopping.ToString(CultureInfo.InvariantCulture) + ", sec");
            AddFieldToStringBuilder(sb, "TripId:", TripId.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(sb, "FuelSpent:", FuelSpent.ToString(CultureInfo.InvariantCulture)+", l");

            return sb.ToString();
        }

        #endregion
    }

    /// <summary>
    /// Position and time at one end of a trip, 17 bytes on the wire: 8 for Ticks, 4 each for
    /// Longitude and Latitude, and 1 for the validity flag.
    /// </summary>
    public class Trip
    {
        #region Свойства

        /// <summary>
        /// Ticks are 100-nanosecond units since 0001-01-01, e.g. 621355968000000000 gives
        /// 1970-01-01 00:00; a value above DateTime.MaxValue.Ticks, including one that turns
        /// negative in the cast to long, throws ArgumentOutOfRangeException.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                return new DateTime((long)Ticks);
            }
        }

        public UInt64 Ticks { get; set; }

        /// <summary>
        ///     Долгота
        /// </summary>
        public Single Longitude { get; set; }

        /// <summary>
        ///     Широта
        /// </summary>
        public Single Latitude { get; set; }

        /// <summary>
        ///     Достоверность навигационного решения
        /// </summary>
        public bool IsValidNavigation { get; set; }

        #endregion

        #region Конструкторы

        #endregion

        #region Общедоступные методы

        /// <summary>
        /// The field order here must match ReadFromBinaryReader below.
        /// </summary>
        public List<byte> ToByteArray()
        {
            List<byte> outList = new List<byte>();
            outList.AddRange(ByteArrayConverter.ToByteArray(Ticks));
            outList.AddRange(ByteArrayConverter.ToByteArray(Longitude));
            outList.AddRange(ByteArrayConverter.ToByteArray(Latitude));
            // Written as 1 or 0, while ReadBoolean reads any non-zero byte as true.
            outList.Add(Convert.ToByte(IsValidNavigation));
            return outList;
        }

        public void ReadFromBinaryReader(BinaryReader br)
        {
            Ticks = br.ReadUInt64();
            Longitude = br.ReadSingle();
            Latitude = br.ReadSingle();
            IsValidNavigation = br.ReadBoolean();
        }

        #endregion
    }

}
