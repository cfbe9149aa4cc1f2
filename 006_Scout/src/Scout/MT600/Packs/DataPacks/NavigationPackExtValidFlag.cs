/*
 * Carries an extended navigation fix with a trailing validity flag after the common pack fields.
 * The layout is 22 bytes: the same 21 bytes of position, motion, satellite and dilution data as
 * the extended navigation pack, then one Boolean byte. GetDataBytes and ReadFromBinaryReader
 * mirror each other field by field, Clone copies the listed properties including the flag, and
 * ToShortString renders them all through resource-string labels. Its nested enums are separate
 * types from the like-named ones in NaviPackExt, so values moving between the two need a cast.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Scout.MT600.Packs.DataPacks
{
    public class NavigationPackExtValidFlag : DataPack
    {
        #region Fields

        private double _speed;
        private ushort _course;
        private byte _numOfSatellites;
        private short _altitude;
        private double _longitude;
        private double _latitude;
        private bool _isValidLocation;

        #endregion

        #region Properties

        /// <summary>
        /// Kept at full double precision in memory, but only whole tenths reach the wire.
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
        /// On the wire this list becomes one byte of bit flags; a null list is written as 0, and
        /// reading always yields a new list, possibly empty.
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
        /// Written and read as a raw byte, so undefined values pass through unchanged.
        /// </summary>
        public NavigationFixQuality FixQuality { get; set; }

        public NavigationFixType FixType { get; set; }

        public byte Hdop { get; set; }

        public byte Vdop { get; set; }

        public byte Pdop { get; set; }

        /// <summary>
        /// Sent as the final byte of the fix, after the dilution values.
        /// </summary>
        public bool IsValidLocation
        {
            get { return _isValidLocation; }
            set
            {
                _isValidLocation = value;
            }
        }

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
            // Base pack bytes come first; the fix is appended after them.
            var resultList = base.GetDataBytes();

            byte[] result;
            using (MemoryStream ms = new MemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    // Coordinates are stored as degrees times 1e7, truncated: -33.8688197 becomes
                    // -338688197, and Int32 limits the range to about plus or minus 214.7 degrees.
                    Int32 tmp = (Int32)(Latitude * 10000000);
                    bw.Write(tmp);
                    tmp = (Int32)(Longitude * 10000000);
                    bw.Write(tmp);
                    bw.Write(Altitude);
                    // Tenths of a unit, truncated: 60.07 becomes 600, which reads back as 60.0.
                    bw.Write((UInt16)(Speed * 10));
                    bw.Write(Course);
                    bw.Write(NumOfSatellites);
                    bw.Write((Byte)FixQuality);
                    bw.Write((Byte)FixType);
                    Byte naviByte = 0;
                    // Builds the flag byte: Gps sets 0x01, Glonass 0x02 and Inertial 0x04, so
                    // [Glonass, Inertial] gives 0x06; a null or empty list leaves it at 0.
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
                    // BinaryWriter writes a Boolean as a single byte, 1 for true and 0 for false.
                    bw.Write((Boolean)IsValidLocation);
                }

                // Taken once the writer's using block has ended, so the writer has flushed every
                // byte into the stream.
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
            // -338688197 times 1e-7 gives back -33.8688197.
            Latitude = latitude * 0.0000001d;
            Int32 longitude = br.ReadInt32();
            Longitude = longitude * 0.0000001d;
            Altitude = br.ReadInt16();
            // 600 tenths becomes 60.0.
            Speed = br.ReadUInt16() * 0.1d;
            Course = br.ReadUInt16();
            NumOfSatellites = br.ReadByte();
            FixQuality = (NavigationFixQuality)br.ReadByte();
            FixType = (NavigationFixType)br.ReadByte();
            Byte naviByte = br.ReadByte();
            NavigationSystemTypes = new List<NaviType>();
            // Flags are tested in Gps, Glonass, Inertial order, so 0x06 yields [Glonass,
            // Inertial]; any other bits are dropped.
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
            Hdop = br.ReadByte();
            Vdop = br.ReadByte();
            Pdop = br.ReadByte();
            // ReadBoolean treats any nonzero byte as true.
            IsValidLocation = br.ReadBoolean();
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

            // Enum names print as identifiers, not localized text; a value with no named member
            // prints as its number.
            AddFieldToStringBuilder(sb, "FixQuality", FixQuality.ToString());
            AddFieldToStringBuilder(sb, "FixType", FixType.ToString());

            AddFieldToStringBuilder(sb, Properties.Resources.Speed, Speed.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.Course, Course.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.NumOfSat, NumOfSatellites.ToString());
            if (NavigationSystemTypes != null && NavigationSystemTypes.Count > 0)
            {
                sb.Append(Properties.Resources.NaviType);
                // Here the label and each system name are followed by PacksFieldValueSeparator,
                // not the colon and PacksFieldsSeparator pair that NaviPackExt uses.
                sb.Append(Properties.Resources.PacksFieldValueSeparator);
                foreach (NaviType navType in NavigationSystemTypes)
                {
                    sb.Append(navType.ToLocalizationString());
                    sb.Append(Properties.Resources.PacksFieldValueSeparator);
                }
            }
            else
                AddFieldToStringBuilder(sb, Properties.Resources.NaviType, Properties.Resources.NaviType_NoData);
            AddFieldToStringBuilder(sb, Properties.Resources.Altitude, Altitude.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.Longitude, Longitude.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.Latitude, Latitude.ToString());

            AddFieldToStringBuilder(sb, "Hdop", Hdop.ToString());
            AddFieldToStringBuilder(sb, "Vdop", Vdop.ToString());
            AddFieldToStringBuilder(sb, "Pdop", Pdop.ToString());
            // The flag prints as True or False.
            AddFieldToStringBuilder(sb, "IsValidLocation", IsValidLocation.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// The navigation system list is shared with the copy, not duplicated. IsValidLocation is
        /// copied along with the other fields.
        /// </summary>
        public NavigationPackExtValidFlag Clone()
        {
            // Base pack members are set one assignment at a time, so a newly added property is
            // carried over only if it gets its own line here.
            return new NavigationPackExtValidFlag()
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
                IsValidLocation = IsValidLocation,
            };
        }

        #endregion

        #region NestedTypes

        /// <summary>
        /// Values mirror the fix-quality byte; a byte with no named member becomes an unnamed value
        /// rather than an error.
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
        /// Mirrors the fix-type byte; Unknown (0) and NoFix (1) are separate cases.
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
