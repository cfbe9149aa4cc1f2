/*
 * Carries one extended navigation fix after the common pack fields: position, altitude, speed,
 * course, satellite count, fix quality and type, the satellite systems used, and three dilution
 * values. GetDataBytes and ReadFromBinaryReader share a fixed 21-byte layout, with coordinates as
 * integers in units of 1e-7 degree and speed in tenths, so any change to one must be mirrored in
 * the other. Clone builds a copy property by property, and ToShortString turns the fix into
 * labelled text using resource strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Scout.MT600.Packs.DataPacks
{
    public class NaviPackExt : DataPack
    {
        #region Fields

        private double _speed;
        private ushort _course;
        private byte _numOfSatellites;
        private short _altitude;
        private double _longitude;
        private double _latitude;

        #endregion

        #region Properties

        /// <summary>
        /// Held as a double but sent in tenths, so only one decimal place survives a write-and-read
        /// round trip.
        /// </summary>
        public double Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public ushort Course
        {
            get { return _course; }
            set { _course = value; }
        }

        public byte NumOfSatellites
        {
            get { return _numOfSatellites; }
            set { _numOfSatellites = value; }
        }

        /// <summary>
        /// Encoded on the wire as bit flags in a single byte; a null or empty list is written as 0.
        /// </summary>
        public List<NaviType> NavigationSystemTypes { get; set; }

        public short Altitude
        {
            get { return _altitude; }
            set { _altitude = value; }
        }

        public double Longitude
        {
            get { return _longitude; }
            set { _longitude = value; }
        }

        public double Latitude
        {
            get { return _latitude; }
            set { _latitude = value; }
        }

        /// <summary>
        /// Cast straight to and from one byte on the wire.
        /// </summary>
        public NavigationFixQuality FixQuality { get; set; }

        public NavigationFixType FixType { get; set; }

        public byte Hdop { get; set; }

        public byte Vdop { get; set; }

        public byte Pdop { get; set; }

        #endregion

        #region Methods

        /// <summary>
        ///     Переводит пакет в буфер
        /// </summary>
        /// 
        /// <returns>
        ///     массив байтов
        /// </returns>
        public override List<byte> GetDataBytes()
        {
            // The fix bytes follow whatever the base pack writes; they are built in a separate
            // stream and then appended.
            var resultList = base.GetDataBytes();

            byte[] result;
            using (MemoryStream ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    // Scales by 1e7 and truncates toward zero: 55.7558123 becomes 557558123, and
                    // any fraction below 1e-7 degree is lost.
                    Int32 tmp = (Int32)(Latitude * 10000000);
                    bw.Write(tmp);
                    tmp = (Int32)(Longitude * 10000000);
                    bw.Write(tmp);
                    bw.Write(Altitude);
                    // Written in tenths and truncated: 12.34 becomes 123, which reads back as
                    // 12.3; values above 6553.5 do not fit in a UInt16.
                    bw.Write((UInt16)(Speed * 10));
                    bw.Write(Course);
                    bw.Write(NumOfSatellites);
                    bw.Write((Byte)FixQuality);
                    bw.Write((Byte)FixType);
                    Byte naviByte = 0;
                    // Each known system sets one bit, Gps 0x01, Glonass 0x02 and Inertial 0x04, so
                    // [Gps, Glonass] gives 0x03; other NaviType values and repeated entries add
                    // nothing.
                    if (NavigationSystemTypes != null && NavigationSystemTypes.Count > 0)
                    {
                        foreach (var naviType in NavigationSystemTypes)
                        {
                            switch (naviType)
                            {

                                case NaviType.Gps:
                                    naviByte |= 0x01;
                                    break;

                                case NaviType.Glonass:
                                    naviByte |= 0x02;
                                    break;

                                case NaviType.Inertial:
                                    naviByte |= 0x04;
                                    break;
                            }

                        }
                    }
                    bw.Write(naviByte);
                    bw.Write((Byte)Hdop);
                    bw.Write((Byte)Vdop);
                    bw.Write((Byte)Pdop);
                }

                // ToArray runs after the writer's using block has ended, so every written byte has
                // been flushed; MemoryStream still allows ToArray once it is closed.
                result = ms.ToArray();
            }

            resultList.AddRange(result);
            return resultList;
        }

        public override void ReadFromBinaryReader(BinaryReader br, Int32 size)
        {
            base.ReadFromBinaryReader(br, size);

            NavigationSystemTypes = new List<NaviType>();
            Int32 latitude = br.ReadInt32();
            // Reverses the 1e7 scaling: 557558123 becomes 55.7558123.
            Latitude = latitude * 0.0000001d;
            Int32 longitude = br.ReadInt32();
            Longitude = longitude * 0.0000001d;
            Altitude = br.ReadInt16();
            // Converts tenths back to units: 123 becomes 12.3.
            Speed = br.ReadUInt16() * 0.1d;
            Course = br.ReadUInt16();
            NumOfSatellites = br.ReadByte();
            // A byte-to-enum cast accepts values that have no named member, such as 9, without
            // error.
            FixQuality = (NavigationFixQuality)br.ReadByte();
            FixType = (NavigationFixType)br.ReadByte();
            Byte naviByte = br.ReadByte();
            NavigationSystemTypes = new List<NaviType>();
            // Bits are tested in a fixed order, so the list always comes out as Gps, Glonass,
            // Inertial whatever order was written; bits above 0x04 are ignored.
            if ((naviByte & 0x01) > 0)
            {
                NavigationSystemTypes.Add(NaviType.Gps);
            }
            if ((naviByte & 0x02) > 0)
            {
                NavigationSystemTypes.Add(NaviType.Glonass);
            }
            if ((naviByte & 0x04) > 0)
            {
                NavigationSystemTypes.Add(NaviType.Inertial);
            }
            // The three dilution bytes come last, in the same order GetDataBytes writes them.
            Hdop = br.ReadByte();
            Vdop = br.ReadByte();
            Pdop = br.ReadByte();
        }

        /// <summary>
        ///     выводит в строку нужные поля пакета
        /// </summary>
        /// <returns>
        ///     Строка, содержащая информацию о пакете
        /// </returns>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());

            return sb.ToString();
        }

        public override String ToShortString()
        {
            StringBuilder sb = new StringBuilder(base.ToShortString());

            AddFieldToStringBuilder(sb, "FixQuality", FixQuality.ToString());
            AddFieldToStringBuilder(sb, "FixType", FixType.ToString());

            // Speed and, below, the coordinates are formatted with the current culture's number
            // format.
            AddFieldToStringBuilder(sb, Properties.Resources.Speed, Speed.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.Course, Course.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.NumOfSat, NumOfSatellites.ToString());
            if (NavigationSystemTypes != null && NavigationSystemTypes.Count > 0)
            {
                // The systems are written as the label, a colon, then each localized name followed
                // by PacksFieldsSeparator, rather than through AddFieldToStringBuilder.
                sb.Append(Properties.Resources.NaviType);
                sb.Append(":");
                foreach (NaviType navType in NavigationSystemTypes)
                {
                    sb.Append(navType.ToLocalizationString());
                    sb.Append(PacksFieldsSeparator);
                }
            }
            else
                AddFieldToStringBuilder(sb, Properties.Resources.NaviType,
                    Properties.Resources.NaviType_NoData);
            AddFieldToStringBuilder(sb, Properties.Resources.Altitude, Altitude.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.Longitude, Longitude.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.Latitude, Latitude.ToString());

            AddFieldToStringBuilder(sb, "Hdop", Hdop.ToString());
            AddFieldToStringBuilder(sb, "Vdop", Vdop.ToString());
            AddFieldToStringBuilder(sb, "Pdop", Pdop.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// The copy shares the NavigationSystemTypes list with this pack, so changing the list
        /// through either object changes both. Base pack members are copied one assignment at a
        /// time, so a newly added property needs its own line here to be carried over.
        /// </summary>
        public NaviPackExt Clone()
        {
            return new NaviPackExt()
            {
                Latitude = Latitude,
                Longitude = Longitude,
                Altitude = Altitude,
                Course = Course,
                NumOfSatellites = NumOfSatellites,
                Speed = Speed,
                NavigationSystemTypes = NavigationSystemTypes,
                DataType = DataType,
                IsClearPack = IsClearPack,
                IsSourceData = IsSourceData,
                DateTime = DateTime,
                NetNumber = NetNumber,
                NetPort = NetPort,
                SensorNumber = SensorNumber,
                Size = Size,
                TransportInfo = TransportInfo,
                Type = Type,
                FixQuality = FixQuality,
                FixType = FixType,
                Hdop = Hdop,
                Vdop = Vdop,
                Pdop = Pdop,
            };
        }

        #endregion

        #region NestedTypes

        /// <summary>
        /// Values match the fix-quality byte on the wire; ReadFromBinaryReader casts that byte
        /// straight to this type.
        /// </summary>
        public enum NavigationFixQuality : byte
        {
            NoFix = 0,
            Standart = 1,
            Differential = 2,
            Precision = 3,
            FixedRealTimeKinematic = 4, // NMEA Code Float_RTK
            RealTimeKinematik = 5, // NMEA Code RTK
            Innertial = 6,
            Manual = 7,
            Simulation = 8
        }

        /// <summary>
        /// Values match the fix-type byte; Unknown (0) is a separate case from NoFix (1).
        /// </summary>
        public enum NavigationFixType : byte
        {
            Unknown = 0,
            NoFix = 1,
            Fix2D = 2,
            Fix3D = 3
        }

        #endregion
    }
}
