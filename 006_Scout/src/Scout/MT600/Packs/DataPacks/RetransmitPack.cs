/*
 * Carries a block of raw bytes for retransmission together with a 16-bit port value and a protocol
 * code. GetDataBytes and ReadFromBinaryReader write and read the same field order after the base
 * fields: port (2 bytes), protocol (1 byte), data length (2 bytes), then the data. ToShortString
 * splits the port value into net number, port and sensor parts and prints the data as hex.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Configuration;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs.DataPacks
{
    /// <summary>
    /// Data must be non-null before GetDataBytes is called, because that method reads Data.Length.
    /// </summary>
    public class RetransmitPack : DataPack
    {
        /// <summary>
        /// Порт ретранслятора
        /// </summary>
        public ushort RetransmitPort { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// протокол
        /// </summary>
        public Scout.MT600.Configuration.Protocols Protocol { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Данные пакета
        /// </summary>
        public byte[] Data { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }


        /// <summary>
        /// Получает бинарные данные для отправки
        /// </summary>
        /// <returns>
        /// бинарные данные
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var result = base.GetDataBytes();
            result.AddRange(ByteArrayConverter.ToByteArray(RetransmitPort));
            result.Add((byte)Protocol);
            // The length goes out as a 16-bit value, matching the ReadUInt16 in
            // ReadFromBinaryReader that tells the reader how many data bytes follow.
            result.AddRange(ByteArrayConverter.ToByteArray((ushort)Data.Length));
            result.AddRange(Data);
            return result;
        }

        /// <summary>
        /// Считывает данные из потока
        /// </summary>
        /// <param name="br">Поток</param>
        /// <param name="size">Длина данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            RetransmitPort = br.ReadUInt16();
            Protocol = (Scout.MT600.Configuration.Protocols)br.ReadByte();
            var dataLen = br.ReadUInt16();
            // BinaryReader.ReadBytes returns fewer bytes than dataLen if the stream ends first, so
            // Data's length reflects what was actually read.
            Data = br.ReadBytes(dataLen);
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
        /// Получает краткую строку описывающую данные
        /// </summary>
        /// <returns>Строка</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var result = new StringBuilder(base.ToShortString());
            // The port value packs three parts: bits 12-15 are the net number, bits 4-11 the port
            // and bits 0-3 the sensor. For example, 0x1234 gives net 1, port 0x23 (35) and sensor
            // 4.
            var netNumber = (byte)((RetransmitPort & 0xF000) >> 12);
            var port = (byte)((RetransmitPort & 0x0FF0) >> 4);
            var sensor = (byte)(RetransmitPort & 0x0F);
            AddFieldToStringBuilder(result, Resources.MainStrings_NetNumber, netNumber.ToString());
            AddFieldToStringBuilder(result, Resources.MainStrings_Port, port.ToString());
            // A sensor part of 0, as in 0x1230, is left out of the text.
            if (sensor != 0)
            {
                AddFieldToStringBuilder(result, Resources.MainStrings_Sensor, sensor.ToString());
            }

            AddFieldToStringBuilder(result, Resources.RetransmitPack_ToShortString_Protocol, Protocol.ToCaption());
            AddFieldToStringBuilder(result, Resources.RetransmitPack_ToShortString_Data, HexStringConverter.ToHexString(Data));
            return result.ToString();
        }
    }
}
