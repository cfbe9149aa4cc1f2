/*
 * Turns a list of identificators into an identity-file image and reads such an image back.
 * GetFileData groups the records by id length, sorts each group with Identificator.CompareTo and
 * writes the groups as a body. It then puts a 4-byte header in front: the total length and a
 * CRC-16 of the body. ReadFromData walks the same layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Common.Converting.Bytes;
using Scout.MT600.Crc;

namespace Scout.MT600.Configuration
{
    public class IdentityFile
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GetFileData(List<Identificator> identificators)
        {
            Dictionary<ushort, List<Identificator>> sorted = new Dictionary<ushort, List<Identificator>>();
            foreach (Identificator identificator in identificators)
            {
                if (!sorted.ContainsKey(identificator.Length))
                {
                    sorted.Add(identificator.Length, new List<Identificator>());
                }

                sorted[identificator.Length].Add(identificator);
            }

            foreach (KeyValuePair<ushort, List<Identificator>> keyValuePair in sorted)
            {
                keyValuePair.Value.Sort();
            }

            byte[] body;
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    // The body is byte 0x02 and a group-count byte, then for each group a ushort
                    // record count, the ushort id length and each record's Data (length + 1
                    // bytes). Two 3-byte ids give a 14-byte body and an 18-byte file.
                    writer.Write((byte)0x02);
                    writer.Write((byte)sorted.Count);
                    foreach (KeyValuePair<ushort, List<Identificator>> keyValuePair in sorted)
                    {
                        writer.Write((ushort)keyValuePair.Value.Count);
                        writer.Write(keyValuePair.Key);
                        foreach (Identificator identificator in keyValuePair.Value)
                        {
                            writer.Write(identificator.Data);
                        }
                    }
                }

                body = stream.ToArray();
            }

            byte[] data = new byte[body.Length + 4];
            // The length counts the 4 header bytes, while the CRC covers only the body.
            ushort length = (ushort)(body.Length + 4);
            data[0] = ByteSwap.LoByte(length);
            data[1] = ByteSwap.HiByte(length);
            ushort crc = Crc16.Calculate(body);
            data[2] = ByteSwap.LoByte(crc);
            data[3] = ByteSwap.HiByte(crc);
            body.CopyTo(data, 4);
            return data;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Identificator> ReadFromData(byte[] identityFile)
        {
            List<Identificator> result = new List<Identificator>();
            if (identityFile.Length < 4)
            {
                return result;
            }

            using (MemoryStream stream = new MemoryStream(identityFile))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    // The length, the CRC and the first body byte are skipped without being
                    // checked.
                    reader.ReadUInt16();
                    reader.ReadUInt16();
                    reader.ReadByte();
                    byte count = reader.ReadByte();
                    for (int i = 0; i < count; i++)
                    {
                        ushort number = reader.ReadUInt16();
                        ushort length = reader.ReadUInt16();
                        for (int j = 0; j < number; j++)
                        {
                            // Each record takes length + 1 bytes because Data holds the
                            // permissions byte ahead of the id. A short read near the end can give
                            // a shorter record, and one of 0 or 1 bytes makes the Identificator
                            // constructor throw.
                            result.Add(new Identificator(reader.ReadBytes(length + 1)));
                        }
                    }
                }
            }

            return result;
        }
    }
}
