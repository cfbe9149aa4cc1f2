/*
 * Encrypts and decrypts byte blocks with AES-128 in CBC mode, adding a length header that lets the
 * receiver strip the block padding again. The ScoutData variants prepend or read a one- or
 * two-byte length around the plain encrypt and decrypt methods. CreateDevicePasswordHash encrypts
 * a block built from a device id under a key made from a password. Each call builds its own
 * cipher, so no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;

namespace Scout.MT600
{
    public class CryptoHelper
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] EncryptBytesWithAes(byte[] aesIv, byte[] key, byte[] data)
        {
            Rijndael alg = Rijndael.Create();
            if (alg == null) return new byte[0];

            alg.Mode = CipherMode.CBC;
            alg.KeySize = 128;
            alg.BlockSize = 128;
            alg.FeedbackSize = 128;
            alg.Padding = PaddingMode.Zeros;

            alg.IV = aesIv;

            // Rounds the length up to a multiple of 16, so 20 bytes become 32, and a multiple of
            // 16, including 0, stays as it is. TransformBlock therefore gets whole blocks, and the
            // Zeros padding mode is never applied.
            int dataWithPaddingSize = data.Length + ((data.Length & 0xf) != 0
                                       ? 16 - (data.Length & 0xf)
                                       : 0);

            byte[] pendingKey = new byte[16];
            // A key over 16 bytes gives a zero-filled array of the padded size instead of
            // ciphertext. A shorter key is zero-extended in pendingKey.
            if (key.Length > 16) return new byte[dataWithPaddingSize];

            key.CopyTo(pendingKey, 0);
            alg.Key = pendingKey;

            ICryptoTransform encryptor = alg.CreateEncryptor();

            byte[] resultingDeviceBytes = new byte[dataWithPaddingSize];
            byte[] withPaddingData = new byte[dataWithPaddingSize];
            data.CopyTo(withPaddingData, 0);

            // Fills the pad bytes after the first one: each is data[i-1] plus the previous pad
            // byte, mod 256. For 20 bytes, index 20 stays 0, index 21 is data[0] and index 22 is
            // data[1] + data[0].
            for (int i = 1; i < dataWithPaddingSize - data.Length; i++)
                withPaddingData[data.Length + i] = 
                    (byte) ((withPaddingData[i - 1] + withPaddingData[data.Length + i - 1]) & 0xff);

            encryptor.TransformBlock(withPaddingData, 0, dataWithPaddingSize, resultingDeviceBytes, 0);

            return resultingDeviceBytes;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] EncryptBytesWithAesForScoutData(byte[] aesIv, byte[] key, byte[] dataWithoutLenght)
        {
            int originalDataSize = dataWithoutLenght.Length;
            byte[] data;
            // Over 127 bytes the header takes two bytes: the low 7 bits with flag 0x80, then bits
            // 7 to 14. For 300 the value is 0x02AC, and the decoder reads 0x2C + (0x02 << 7) = 300
            // when 0xAC comes first.
            if (originalDataSize > 127)
            {
                var tempList =
                    dataWithoutLenght.
                    ToList();

                tempList.InsertRange(0,
                    (ByteArrayConverter.ToByteArray((ushort) (((((originalDataSize) << 1) & 0xFF00) | 0x80 | (originalDataSize & 0x7F)))))
                    );

                data = tempList.ToArray();
            }
            else
            {
                var tempList =
                    dataWithoutLenght.
                    ToList();

                tempList.Insert(0, (byte) originalDataSize);

                data = tempList.ToArray();

                HexStringConverter.ToHexString(data);
            }

            return EncryptBytesWithAes(aesIv, key, data);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] DecryptorBytesWithAes(byte[] aesIv, byte[] key, byte[] data)
        {
            Rijndael alg = Rijndael.Create();
            alg.Mode = CipherMode.CBC;
            alg.KeySize = 128;
            alg.BlockSize = 128;
            alg.FeedbackSize = 128;
            alg.Padding = PaddingMode.Zeros;

            alg.IV = aesIv;

            byte[] pendingKey = new byte[16];
            if (key.Length > 16) return new byte[data.Length];

            key.CopyTo(pendingKey, 0);
            alg.Key = pendingKey;

            var decryptor = alg.CreateDecryptor();
            byte[] decryptedBytes = new byte[data.Length];

            decryptor.TransformBlock(data, 0, data.Length, decryptedBytes, 0);

            return decryptedBytes;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] DecryptorBytesWithAesForScoutData(byte[] aesIv, byte[] key, byte[] data)
        {
            var temp = DecryptorBytesWithAes(aesIv, key, (data));

            if (temp.Length > 1)
            {
                bool twoBytesSize = (temp[0] & 0x80) > 0;
                ushort size = twoBytesSize
                                  ? (ushort) ((((temp[0] & 0x7F)) + (temp[1] << 7)))
                                  : temp[0];

                // The payload is cut out only when header plus length fit in the buffer, so a
                // first byte of 0x05 returns bytes 1 to 5. Otherwise the whole decrypted buffer
                // comes back, with header and padding included.
                if (size + (twoBytesSize ? 2 : 1) <= temp.Length)
                    return (temp.Skip(twoBytesSize ? 2 : 1).Take(size)).ToArray();
            }

            return temp;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] CreateDevicePasswordHash(string password, uint id)
        {
            // The plaintext is the id followed by three copies, each rotated left by 8 bits:
            // 0x11223344, then 0x22334411, 0x33441122 and 0x44112233.
            byte[] correctedId = new byte[16];
            uint rotatingId = id;

            ByteArrayConverter.ToByteArray(rotatingId).CopyTo(correctedId, 0);

            rotatingId = (rotatingId << 8) | (rotatingId >> 24);
            ByteArrayConverter.ToByteArray(rotatingId).CopyTo(correctedId, 4);
            rotatingId = (rotatingId << 8) | (rotatingId >> 24);
            ByteArrayConverter.ToByteArray(rotatingId).CopyTo(correctedId, 8);
            rotatingId = (rotatingId << 8) | (rotatingId >> 24);
            ByteArrayConverter.ToByteArray(rotatingId).CopyTo(correctedId, 12);

            // The key is the password NUL-padded to 16 chars, and the IV is all zeros, so the same
            // inputs always give the same 16 bytes. A password over 16 chars yields 16 zero bytes.
            return password.Length <= 16
                       ? EncryptBytesWithAes(new byte[16], ByteArrayConverter.ToByteArray(password.PadRight(16, '\0')), correctedId)
                       : new byte[16];
        }

    }
}
