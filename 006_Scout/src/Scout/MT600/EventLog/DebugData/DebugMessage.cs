/*
 * Holds one debug log entry and converts it to and from a binary record. The record is a 12-byte
 * header of type, Crc, text length, Unix time and index, followed by the text in code page 1251.
 * GetDataBytes writes the fields in the same order that ReadFromBinaryReader reads them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.EventLog.DebugData
{
    public class DebugMessage
    {
        string info;

        public DateTime Date { get; set; }
        public ushort Size { get; set; }
        public EventErrorState Type { get; set; }
        public byte Crc { get; set; }
        public uint Index { get; set; }
        public string Info
        {
            get
            {
                // A trailing carriage return is hidden only when the text is longer than one char.
                // The stored field keeps it, and GetDataBytes writes it out.
                if (info != null && info.Length > 1 && info[info.Length - 1] == '\r')
                    return info.Substring(0, info.Length - 1);   
                return info;
            }
            set { info = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReadFromBinaryReader(BinaryReader br, ref int size)
        {
            Type = (EventErrorState)br.ReadByte();

            // Crc is stored exactly as read and is not computed here.
            Crc= br.ReadByte();
            
            Size = br.ReadUInt16();
            
            Date = UnixTimeConverter.ConvertFromUnixTimestamp((int)br.ReadUInt32());

            Index = br.ReadUInt32();

            // size counts down the bytes left in the caller's block: 12 for the header, then Size
            // for the text. If Size is 0, Info keeps its previous value.
            size -= 12;

            if (Size == 0) return;
            
            byte[] textData = br.ReadBytes(Size);

            Info = Encoding.GetEncoding(1251).GetString(textData, 0, textData.Length);

            size -= Size;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReadFromBinaryReader(BinaryReader br)
        {
            int size = 0;
            ReadFromBinaryReader(br, ref size);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<byte> GetDataBytes()
        {
            var textBytes = Encoding.GetEncoding(1251).GetBytes(info ?? string.Empty);

            var data = new List<byte> { (byte)Type, Crc };
            // Size is recomputed from the encoded text, so any value set earlier is overwritten.
            Size = (ushort)textBytes.Length;
            data.AddRange(ByteArrayConverter.ToByteArray(Size));
            data.AddRange(ByteArrayConverter.ToByteArray((uint)UnixTimeConverter.ConvertToUnixTimestamp(Date)));
            data.AddRange(ByteArrayConverter.ToByteArray(Index));
            if (Size > 0) data.AddRange(textBytes);
            
            return data;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return String.Format("{0} {1}", Date, Info);
        }
    }
}
