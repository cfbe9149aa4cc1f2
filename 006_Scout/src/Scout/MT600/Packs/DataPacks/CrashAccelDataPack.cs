/*
 * Carries a crash acceleration record: an accident number, a frame index and a variable-length
 * block of X, Y, Z samples of six bytes each. Reading takes the base fields, the two numbers, a
 * one-byte block length and then that many bytes, which AccelInfo.GetAccelValuesFromBytes splits
 * into samples. Writing emits the same layout from AccelValues. The raw block is also kept so that
 * the short text can show it in hex.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;

namespace Scout.MT600.Packs.DataPacks
{
    public class CrashAccelDataPack : DataPack
    {
        /// <summary>Информация об ускорении</summary>
        private byte[] _accelInfo;

        /// <summary>Номер аварии</summary>
        public uint AccidentNumber { get; set; }
        /// <summary>Индекс номера кадра</summary>
        public ushort IndexNumber { get; set; }

        /// <summary>Информация об ускорениях</summary>
        public AccelInfo[] AccelValues { get; set; }

        /// <summary>
        /// Writes a length byte before the samples, so this output matches the layout
        /// ReadFromBinaryReader expects.
        /// </summary>
        public override List<byte> GetDataBytes()
        {
            var result = base.GetDataBytes();
            result.AddRange(ByteArrayConverter.ToByteArray(AccidentNumber));
            result.AddRange(ByteArrayConverter.ToByteArray(IndexNumber));

            // The length byte counts bytes, not samples, so 3 samples give 18; AccelValues must be
            // set before this runs.
            result.Add((byte)(AccelValues.Length * 6));
            foreach (var i in AccelValues)
            {
                result.AddRange(i.GetDataBytes());
            }
            return result;
        }

        public override void ReadFromBinaryReader(System.IO.BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);

            AccidentNumber = br.ReadUInt32();
            IndexNumber = br.ReadUInt16();
            size -= 6; //(Id)ReadUInt32 + ReadUInt16

            // The block length is a single byte, so at most 255 sample bytes follow it.
            var infoLength = br.ReadByte();
            size--; //ReadByte
            // Kept as raw bytes for the hex dump in ToShortString; only this read sets it, so
            // values assigned to AccelValues later do not show in that dump.
            _accelInfo = br.ReadBytes(infoLength);
            size -= infoLength;
            AccelValues = AccelInfo.GetAccelValuesFromBytes(_accelInfo);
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
            AddFieldToStringBuilder(sb, Properties.Resources.CrashAccelDataPack_IndexNumberCaption, IndexNumber.ToString(CultureInfo.InvariantCulture));
            AddFieldToStringBuilder(sb, "⠩ᰬ쐮ᅰ", HexStringConverter.ToHexString(_accelInfo));

            return sb.ToString();
        }
    }

    /// <summary>Состояние автомобиля по ускорению</summary>
    public class AccelInfo
    {
        /// <summary>Состояние автомобиля по ускорению, Х</summary>
        public short StateX { get; set; }

        /// <summary>Состояние автомобиля по ускорению, Y</summary>
        public short StateY { get; set; }

        /// <summary>Состояние автомобиля по ускорению, Z</summary>
        public short StateZ { get; set; }

        /// <summary>
        /// Consumes exactly six bytes in X, Y, Z order, the same order that GetDataBytes writes.
        /// </summary>
        public void ReadFromBinaryReader(BinaryReader br)
        {
            StateX = br.ReadInt16();
            StateY = br.ReadInt16();
            StateZ = br.ReadInt16();
        }

        public List<byte> GetDataBytes()
        {
            var result = new List<byte>();
            result.AddRange(BitConverter.GetBytes(StateX));
            result.AddRange(BitConverter.GetBytes(StateY));
            result.AddRange(BitConverter.GetBytes(StateZ));
            return result;
        }

        /// <summary>Метод разбирает полученные данные на значения акселерометра</summary>
        public static AccelInfo[] GetAccelValuesFromBytes(byte[] accelBytes)
        {
            var result = new List<AccelInfo>();
            using (var mem = new MemoryStream(accelBytes))
            {
                using (var br = new BinaryReader(mem))
                {
                    // Each pass reads one six-byte sample until the stream ends. A 12-byte block
                    // gives two samples and an empty block gives an empty array. A length that is
                    // not a multiple of six makes ReadInt16 throw EndOfStreamException on the
                    // partial sample.
                    while (mem.Position < mem.Length)
                    {
                        var info = new AccelInfo();
                        info.ReadFromBinaryReader(br);
                        result.Add(info);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
