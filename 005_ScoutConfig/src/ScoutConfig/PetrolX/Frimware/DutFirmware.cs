/*
 * Validates and inspects device firmware images. Check verifies the size, length header and
 * checksum of an open stream. GetVersion reads an AES-encrypted version block from a file path.
 * UpdateAllowed decides whether moving between two numeric versions is permitted. The methods
 * share only constants and can be called in any order.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Scout.MT600.Crc;

namespace ScoutConfig.PetrolX.Frimware
{
    public static class DutFirmware
    {
        private const int FIRMWARE_MINSIZE = 1 * 1024; //1Кб
        private const int FIRMWARE_MAXSIZE = 30 * 1024; //30Кб
        private const int AES_BLOCK_SIZE = 16;

        /// <summary>
        /// Closes the passed stream when done, because disposing the BinaryReader disposes its base
        /// stream, so callers cannot reuse it afterwards.
        /// </summary>
        public static bool Check(FileStream firmwareStream)
        {
            var result = true;
            using (var br = new BinaryReader(firmwareStream))
            {
                if ((br.BaseStream.Length < FIRMWARE_MINSIZE) || (br.BaseStream.Length > FIRMWARE_MAXSIZE))
                    result = false;

                int length = br.ReadInt32();
                // The header's top bit must be set; the int is sign-extended to long, so a set bit
                // yields 0x80000000 here.
                if ((length & 0x80000000L) <= 0)
                    result = false;

                // Clears the flag bit: header 0x80001000 gives 4096, so the file must be exactly
                // 4096 bytes long.
                length &= int.MaxValue;

                if (length != br.BaseStream.Length)
                    result = false;

                if (!result)
                    return false;

                // Reads everything after the 4-byte header except the trailing 2-byte checksum,
                // e.g. 4090 bytes of a 4096-byte file.
                var data = br.ReadBytes(length - 4 - 2);
                var savedCrc = br.ReadUInt16();

                if ((Crc16.Calculate(data) ^ 0x001a) != savedCrc)
                    result = false;
            }

            return result;
        }

        public static string GetVersion(string firmwarePath)
        {
            var major = 0;
            var minor = 0;
            using (var br = new BinaryReader(File.Open(firmwarePath, FileMode.Open, FileAccess.Read)))
            {
                br.BaseStream.Seek(116, SeekOrigin.Begin);
                using (var dec = Aes.Create())
                {
                    dec.BlockSize = 128;
                    dec.KeySize = 128;
                    dec.Mode = CipherMode.CBC;
                    dec.Padding = PaddingMode.Zeros;
                    byte[] aesKey = {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

                    // The 16 bytes at the fixed offset serve as the CBC initialisation vector; the
                    // next 16 bytes are the encrypted block, decrypted in place.
                    var initVector = br.ReadBytes(AES_BLOCK_SIZE);

                    var dectyptor = dec.CreateDecryptor(aesKey, initVector);

                    var buffer2 = br.ReadBytes(AES_BLOCK_SIZE);

                    dectyptor.TransformBlock(buffer2, 0, buffer2.Length, buffer2, 0);

                    if (BitConverter.ToUInt32(buffer2, 0) != 0xaabbccdd)
                    {
                        throw new Exception("Не удалось обнаружить сигнатуру.");
                    }

                    // Bytes 4 to 7 and 8 to 11 of the decrypted block give major and minor,
                    // returned as "major.minor".
                    major = BitConverter.ToInt32(buffer2, 4);
                    minor = BitConverter.ToInt32(buffer2, 8);
                }
            }

            return string.Format("{0}.{1}", major, minor);
        }

        private static bool IsFactoryCalib(float version)
        {
            return (version >= 5.25 && version <= 5.27) || (version >= 8);
        }

        /// <summary>
        /// Returns false only when the current version is in the factory set (5.25 to 5.27, or 8
        /// and above) and the new one is not; e.g. 5.26 to 6.0 is refused, 6.0 to 5.26 allowed.
        /// </summary>
        public static bool UpdateAllowed(float currentVersion, float newVersion)
        {
            //выключим обновление ПО с заводской прошивки на не с заводской (5.25...5.27 on/after 8.0)
            if (IsFactoryCalib(currentVersion))
                if (!IsFactoryCalib(newVersion)) return false;

            return true;
        }
    }
}
