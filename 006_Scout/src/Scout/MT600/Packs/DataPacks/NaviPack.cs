/*
 * Holds one navigation fix and converts it to and from a 12-byte bit-packed block. GetDataBytes
 * appends that block after the bytes from the base DataPack. ReadFromBinaryReader lets the base
 * consume its part first and then unpacks the same 12 bytes, so both methods must keep an
 * identical layout. Each property setter clamps its value to a range its bit field can carry, and
 * decoding assigns through those same setters. ToShortString and ToString render the values with
 * localized labels, and Clone copies every property into a new instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.MT600.Packs.DataPacks;
using System;
using System.Runtime.CompilerServices;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Пакет навигационных данных.
    /// </summary>
    public class NaviPack : DataPack
    {
        /// <summary>
        /// Stored in the unit the packet decodes to, the wire value divided by 10; the wire field
        /// has 14 bits (0..16383), so the largest speed it can carry is 1638.3.
        /// </summary>
        private double _speed;
        /// <summary>
        /// Скорость.
        /// </summary>
        public double Speed
        {
            // x / 10
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _speed; }
            // Values above 1638 are stored as 1637, which keeps Speed*10 within the 14 bits that
            // GetDataBytes writes.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _speed = value > 1638 ? 1637 : value; }
        }

        private ushort _course;
        /// <summary>
        /// Азимут.
        /// </summary>
        public ushort Course
        {
            // x
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _course; }
            // Course occupies 9 bits on the wire; values of 360 and above are stored as 0, so 360
            // reads back as 0 rather than being capped.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _course = (ushort) (value < 360 ? value : 0); }
        }

        private byte _numOfSatellites;
        /// <summary>
        /// Количество задействованных спутников.
        /// </summary>
        public byte NumOfSatellites
        {
            //x
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _numOfSatellites; }
            // Five bits on the wire (bit 7 of byte 10 plus the low nibble of byte 11) hold 0..31,
            // so larger counts are stored as 31.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _numOfSatellites = (byte) (value <= 31 ? value : 31); }
        }

        private short _altitude;
        /// <summary>
        /// Высота.
        /// </summary>
        public short Altitude
        {
            // x
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _altitude; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The altitude magnitude travels in 12 bits with a separate sign bit; values
                // beyond ±2048 become ±2047, while exactly 2048 or -2048 is kept.
                if (value > 2048)
                {
                    _altitude = 2047;
                }
                else if (value < -2048)
                {
                    _altitude = -2047;
                }
                else
                {
                    _altitude = value;
                }
            }
        }

        private double _longitude;
        /// <summary>
        /// Долгота.
        /// </summary>
        public double Longitude
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _longitude; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Longitude is sent as hundred-thousandths of a degree in 25 magnitude bits;
                // values outside ±180 are stored as ±179.
                if (value < -180)
                {
                    _longitude = -179;
                }
                else if (value > 180)
                {
                    _longitude = 179;
                }
                else
                {
                    _longitude = value;
                }
            }
        }

        private double _latitude;
        /// <summary>
        /// Широта.
        /// </summary>
        public double Latitude
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _latitude; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The latitude magnitude uses 24 bits at the same scale; values outside ±90 are
                // stored as ±89.
                if (value > 90)
                {
                    _latitude = 89;
                }
                else if (value < -90)
                {
                    _latitude = -89;
                }
                else
                {
                    _latitude = value;
                }
            }
        }

        /// <summary>
        /// The setter stores the given reference and Clone passes that reference on, so a pack and
        /// its clone share one list.
        /// </summary>
        private List<NaviType> _navigationSystemType;
        /// <summary>
        /// Тип навигационной системы. Может быть сразу несколько типов.
        /// Возможные значения коллекции:
        /// 0 – «GPS»;
        /// 1 – «ГЛОНАСС»;
        /// 2 – «Инерциальная система».
        /// </summary>
        public List<NaviType> NavigationSystemTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _navigationSystemType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _navigationSystemType = value; }
        }

        private bool _isNotConnected;
        /// <summary>
        /// Разъем внешней GPS-антенны не подключен.
        /// </summary>
        public bool IsNotConnected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isNotConnected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isNotConnected = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var data = base.GetDataBytes();
            // Layout, with bit 0 least significant: altitude magnitude in byte 0 plus the low
            // nibble of byte 1, sign at 0x10. Longitude uses the top 3 bits of byte 1, bytes 2-3
            // and the low 6 bits of byte 4, sign at 0x40. Latitude uses bit 7 of byte 4, bytes 5-6
            // and the low 7 bits of byte 7, sign at 0x80. Speed, course and satellites follow, and
            // byte 11 ends with flag bits.
            var navigationBytes = new byte[12];
            // Degrees become integer hundred-thousandths, truncated toward zero; for Longitude =
            // -1.5 this gives -150000.
            var lonBin = (int) (Longitude*100000);
            var latBin = (int) (Latitude*100000);
            // Magnitudes go on the wire; the signs travel in their own bits.
            var lonAbs = Math.Abs(lonBin);
            var latAbs = Math.Abs(latBin);
            var altAbs = Math.Abs((int) Altitude);
            navigationBytes[0] = (byte) ((altAbs) & 0xFF);
            // & binds tighter than |, so only the low 3 bits of the longitude magnitude land in
            // bits 5-7 here; with lonAbs = 150000 (0x249F0) these bits are 0.
            navigationBytes[1] = (byte) ((altAbs >> 8) | (Altitude < 0 ? 0x10 : 0) | (lonAbs << 5) & 0xFF);
            // Continuing the example, 150000 >> 3 = 18750, whose low byte is 0x3E; 150000 >> 11 =
            // 73 (0x49) fills byte 3.
            navigationBytes[2] = (byte) ((lonAbs >> 3) & 0xFF);
            navigationBytes[3] = (byte) ((lonAbs >> 11) & 0xFF);
            // The top 6 longitude bits and the lowest latitude bit share this byte, and the cast
            // to byte drops any higher bits.
            navigationBytes[4] = (byte) (lonAbs >> 19 | latAbs << 7 & 0xFF);
            if (lonBin < 0)
            {
                navigationBytes[4] |= 0x40;
            }

            navigationBytes[5] = (byte) ((latAbs >> 1) & 0xFF);
            navigationBytes[6] = (byte) ((latAbs >> 9) & 0xFF);
            navigationBytes[7] = (byte) ((latAbs >> 17) & 0xFF);
            if (latBin < 0)
            {
                navigationBytes[7] |= 0x80;
            }

            // Speed is sent in tenths: 60.5 becomes 605 (0x25D), so byte 8 is 0x5D and the low 6
            // bits of byte 9 are 0x02.
            var spdBin = (short) (Speed*10);
            navigationBytes[8] = (byte) ((spdBin) & 0xFF);
            // The two low course bits fill bits 6-7 of byte 9; a course of 270 (0x10E) puts 0x80
            // there. Its remaining bits, 270 >> 2 = 67, go into byte 10 together with the lowest
            // satellite bit.
            navigationBytes[9] = (byte) ((spdBin >> 8 | Course << 6) & 0xFF);
            navigationBytes[10] = (byte) ((Course >> 2 | NumOfSatellites << 7) & 0xFF);
            // The upper four satellite bits form the low nibble of the flags byte; the high nibble
            // holds the system types and the antenna flag.
            var flags = (byte) (NumOfSatellites >> 1);
            // A null or empty list sets no system bits; a repeated type sets the same bit again,
            // and unnamed NaviType values are ignored.
            if ((NavigationSystemTypes != null) && (NavigationSystemTypes.Count != 0))
            {
                foreach (var naviType in NavigationSystemTypes)
                {
                    switch (naviType)
                    {
                        case NaviType.Gps:
                            flags |= 0x10;
                            break;
                        case NaviType.Glonass:
                            flags |= 0x20;
                            break;
                        case NaviType.Inertial:
                            flags |= 0x40;
                            break;
                    }
                }
            }
            if (IsNotConnected)
            {
                flags |= 0x80;
            }

            navigationBytes[11] = (byte) (flags & 0xFF);
            data.AddRange(navigationBytes);
            return data;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The base reads its own fields first, so the stream is left at the 12-byte block;
            // size is passed only to the base.
            base.ReadFromBinaryReader(br, size);
            // A fresh list is made on each read, so types decoded earlier don't carry over and a
            // list shared with a clone isn't altered.
            NavigationSystemTypes = new List<NaviType>();
            // With fewer than 12 bytes left, ReadBytes returns a shorter array and the indexing
            // below throws IndexOutOfRangeException.
            var bytes = br.ReadBytes(12);
            var alt = bytes[0] + ((bytes[1]  & 0x0F) << 8);
            Altitude = (bytes[1]  & 0x10) > 0 ? (short) -alt : (short) alt;
            // The sign bit picks a negative or positive step, so one multiplication both scales
            // the magnitude to degrees and restores the sign.
            var step = (bytes[4]  & 0x40) > 0 ? -0.00001 : 0.00001;
            // Each piece is shifted back to its bit offset and summed; in the -1.5 example, 0x3E
            // << 3 = 496 and 73 << 11 = 149504 give 150000, which is then multiplied by -0.00001.
            Longitude = (((bytes[1] & 0xE0) >> 5) + (bytes[2] << 3) + (bytes[3] << 11) + ((bytes[4] & 0x3F) << 19))*step;
            step = (bytes[7]  & 0x80) > 0 ? -0.00001 : 0.00001;
            Latitude = (((bytes[4] & 0x80) >> 7) + (bytes[5] << 1) + (bytes[6] << 9) + ((bytes[7] & 0x7F) << 17))*step;
            // Decoded values pass through the setters and are clamped again: a raw speed of 16383
            // (1638.3) is stored as 1637, and a course of 360..511 becomes 0.
            Speed = (bytes[8] + ((bytes[9]  & 0x3F) << 8))*0.1;
            Course = (ushort) ((bytes[9] >> 6) + ((bytes[10]  & 0x7F) << 2));
            NumOfSatellites = (byte) ((bytes[10] >> 7) + ((bytes[11]  & 0x0F) << 1));
            // Types are added in the fixed order GPS, GLONASS, inertial, whatever order the list
            // had when it was encoded.
            if ((bytes[11] & 0x10) > 0)
            {
                NavigationSystemTypes.Add(NaviType.Gps);
            }
            if ((bytes[11] & 0x20) > 0)
            {
                NavigationSystemTypes.Add(NaviType.Glonass);
            }
            if ((bytes[11] & 0x40) > 0)
            {
                NavigationSystemTypes.Add(NaviType.Inertial);
            }
            IsNotConnected = (bytes[11] & 0x80) > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            var sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());
            return sb.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            // Each line is a label and value added through AddFieldToStringBuilder; the antenna
            // warning comes first, and only when that flag is set.
            var sb = new StringBuilder(base.ToShortString());
            if (IsNotConnected)
            {
                sb.Append(Resources.NaviPack_NotConnected);
                sb.Append('\n');
            }
            AddFieldToStringBuilder(sb, Resources.Speed, Speed.ToString());
            AddFieldToStringBuilder(sb, Resources.Course, Course.ToString());
            AddFieldToStringBuilder(sb, Resources.NumOfSat, NumOfSatellites.ToString());
            // Reads the field directly, so a null list prints the no-data text instead of
            // throwing.
            if ((_navigationSystemType == null) || (_navigationSystemType.Count == 0))
            {
                AddFieldToStringBuilder(sb, Resources.NaviType, Resources.NaviType_NoData);
            }
            else
            {
                sb.Append(Resources.NaviType);
                sb.Append(":\n");
                foreach (var naviType in _navigationSystemType)
                {
                    sb.Append(naviType.ToLocalizationString());
                    sb.Append('\n');
                }
            }
            AddFieldToStringBuilder(sb, Resources.Altitude, Altitude.ToString());
            AddFieldToStringBuilder(sb, Resources.Longitude, Longitude.ToString());
            AddFieldToStringBuilder(sb, Resources.Latitude, Latitude.ToString());
            return sb.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NaviPack Clone()
        {
            // The navigation values pass through setters that leave already-clamped values
            // unchanged; the NavigationSystemTypes list itself is shared, not copied.
            return new NaviPack
            {
                Latitude = Latitude,
                Longitude = Longitude,
                Altitude = Altitude,
                Course = Course,
                NumOfSatellites = NumOfSatellites,
                Speed = Speed,
                NavigationSystemTypes = NavigationSystemTypes,
                IsNotConnected = IsNotConnected,
                DataType = DataType,
                IsClearPack = IsClearPack,
                IsSourceData = IsSourceData,
                DateTime = DateTime,
                NetNumber = NetNumber,
                NetPort = NetPort,
                SensorNumber = SensorNumber,
                Size = Size,
                TransportInfo = TransportInfo,
                Type = Type
            };
        }

        #region ctor(s)

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NaviPack()
        {
        }

        #endregion
    }

    public static class NaviTypeExtension
    {
        /// <summary>
        /// Возвращает локализованную строку NaviType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLocalizationString(this NaviType naviType)
        {
            switch (naviType)
            {
                case NaviType.Inertial:
                    return Resources.NaviType_Inercial;
                case NaviType.Glonass:
                    return Resources.NaviType_Glonass;
                case NaviType.Gps:
                    return Resources.NaviType_Gps;
                default:
                    // Values other than the three named types print as their enum name or number.
                    return naviType.ToString();
            }
        }
    }
}
