/*
 * Packs configuration bytes into a framed GZip blob, unpacks that blob again, and can emit it as a
 * C byte-array source file. The frame is a 16-bit total length, then a 16-bit checksum over the
 * compressed bytes, then the GZip data. CompressFile builds the frame. GetDecompressFile checks
 * both header fields before it inflates anything. WriteCppFile calls CompressFile first, so the
 * generated array carries the same frame.
 */
namespace Scout.MT600
{
    using Crc;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using Scout.Common.Libraries.Converting.Bytes;

    public static class ConfigurationCompressHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] CompressFile(byte[] configurationData)
        {
            using (MemoryStream data = new MemoryStream())
            {
                using (BytesWriter bw = new BytesWriter())
                {
                    // The GZip stream must be disposed before data.ToArray() is read, so that the
                    // last compressed block and the GZip trailer reach the MemoryStream.
                    GZipStream gz = new GZipStream(data, CompressionMode.Compress);
                    gz.Write(configurationData, 0, configurationData.Length);
                    gz.Dispose();
                    gz.Close();

                    byte[] compressedDataBytes = data.ToArray();

                    // The stored length includes the 4 header bytes, so 100 compressed bytes give
                    // 104. Because of the UInt16 cast, totals above 65535 wrap and then fail the
                    // length check when read back.
                    bw.Write((UInt16)(compressedDataBytes.Length + 4));
                    bw.Write(Crc16.Calculate(compressedDataBytes));
                    bw.Write(compressedDataBytes);
                    return bw.ToArray();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GetDecompressFile(byte[] compressedData)
        {
            // Fewer than 5 bytes cannot hold the 4-byte header plus any payload.
            if (compressedData.Length < 5)
            {
                throw new Exception(Properties.Resources.ConfigurationCompressHelper_GetDecompressFile_FileSizeException);
            }

            UInt16 fileSize = BitConverter.ToUInt16(compressedData, 0);
            // The length field must equal the whole array length, header included, which is what
            // CompressFile wrote.
            if (fileSize != compressedData.Length)
            {
                throw new Exception(Properties.Resources.ConfigurationCompressHelper_GetDecompressFile_FileSizeException);
            }

            UInt16 fileCrc = BitConverter.ToUInt16(compressedData, 2);
            // The checksum covers only the bytes after the 4-byte header, the same range
            // CompressFile checksummed.
            if (Crc16.Calculate(compressedData.Skip(4).ToArray()) != fileCrc)
            {
                throw new Exception(Properties.Resources.ConfigurationCompressHelper_GetDecompressFile_WrongCRCException);
            }

            var binaryData = compressedData.Skip(4).ToArray();

            using (System.IO.MemoryStream decompressedStream = new System.IO.MemoryStream())
            {
                using (MemoryStream compressStream = new MemoryStream(binaryData))
                {
                    compressStream.Position = 0;
                    // leaveOpen keeps compressStream open when the GZip stream is disposed, and
                    // the enclosing using block disposes it afterwards.
                    using (GZipStream decompressionStream = new GZipStream(compressStream, CompressionMode.Decompress, true))
                    {
                        decompressionStream.CopyTo(decompressedStream);
                    }
                }

                return decompressedStream.ToArray();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteCppFile(string path, byte[] dump)
        {
            byte[] data = CompressFile(dump);

            StringBuilder sbInfo = new StringBuilder();
            sbInfo.AppendLine("/*");
            sbInfo.AppendLine("*/");
            sbInfo.AppendLine("#include \"AmIPacks.h\"");
            sbInfo.AppendLine("#ifdef AMI_PACK");
            sbInfo.AppendLine("");
            sbInfo.AppendLine("unsigned char AmIBinaryConfigurationZip[] = {");
            // Each byte becomes a 0xNN literal, with a line break before every 16th byte including
            // the first. For example, 20 bytes give a line of 16 and a line of 4, with commas
            // after every byte but the last.
            for (int i = 0; i < data.Length; i++)
            {
                if (i % 16 == 0)
                {
                    sbInfo.AppendLine();
                }

                sbInfo.Append("0x");
                sbInfo.Append(data[i].ToString("X2"));
                if (i != data.Length - 1)
                {
                    sbInfo.Append(", ");
                }
            }

            sbInfo.AppendLine();
            sbInfo.AppendLine("};");
            sbInfo.AppendLine("");
            sbInfo.AppendLine("/*");
            sbInfo.AppendLine("*/");
            sbInfo.AppendLine("#endif /*AMI_PACK*/");

            // The text is encoded with Windows code page 1251.
            File.WriteAllText(path, sbInfo.ToString(), Encoding.GetEncoding(1251)); 
        }
    }
}
