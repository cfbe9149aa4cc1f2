/*
 * Carries a date range as two four-byte Unix timestamps, followed by an opaque Dump. Reading
 * converts each timestamp to DateTime and takes the remaining size minus 8 bytes as Dump. Writing
 * converts the dates back to timestamps and appends Dump only when it is non-empty, so a null Dump
 * and an empty Dump serialize the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;

namespace Scout.MT600.Packs
{
    public class EventsLog1Pack : BasePack
    {
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public byte[] Dump { get; set; }
        public bool IsOnlineData { get; set; }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The uint read from the stream is cast to int before conversion, so values above
            // int.MaxValue wrap to negative.
            DateFrom = UnixTimeConverter.ConvertFromUnixTimestamp((int)br.ReadUInt32());
            DateTo = UnixTimeConverter.ConvertFromUnixTimestamp((int)br.ReadUInt32());
            // With size 8 or less, Dump is an empty array rather than null, so ToString still
            // appends the newline.
            Dump = size - 8 > 0 ? br.ReadBytes(size - 8) : new byte[0];
        }

        public override List<byte> GetDataBytes()
        {
            var result = new List<byte>();
            result.AddRange(ByteArrayConverter.ToByteArray((uint)UnixTimeConverter.ConvertToUnixTimestamp(DateFrom)));
            result.AddRange(ByteArrayConverter.ToByteArray((uint)UnixTimeConverter.ConvertToUnixTimestamp(DateTo)));
            if (Dump != null && Dump.Length != 0)
            {
                result.AddRange(Dump);
            }
            return result;
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder(base.ToString());
            if (Dump != null)
            {
                sb.Append('\n');
                sb.Append(HexStringConverter.ToHexString(Dump));
            }
            return sb.ToString();
        }
    }
}
