/*
 * Builds and parses the command that gives a device a new identifier, authorised by the hash of
 * that device's password. The payload is a 16-byte password hash followed by the new 32-bit id,
 * and reading takes exactly those 20 bytes whatever size is passed. Neither reading nor writing
 * calls the base implementation, so the payload list starts empty and holds only these two fields.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Packs.Enums;

namespace Scout.MT600.Packs
{
    public class SetIdPack : BasePack
    {
        private byte[] passwordHash;
        /// <summary>
        /// Хэш пароля устройства, чей ID меняем
        /// </summary>
        public byte[] PasswordHash
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.passwordHash;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.passwordHash = value;
            }
        }
        
        private uint newId;
        /// <summary>
        /// Новый ИД
        /// </summary>
        public uint NewId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.newId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.newId = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The size argument is not used: the hash is always the next 16 bytes and the id the 4
            // bytes after them, read little-endian.
            PasswordHash = br.ReadBytes(16);
            NewId = br.ReadUInt32();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var dataPack = new List<byte>();
            // A null hash is skipped, which leaves a 4-byte payload of the id alone; a hash of any
            // length other than 16 moves the id away from where the reader looks for it.
            if (PasswordHash != null)
            {
                dataPack.AddRange(PasswordHash);
            }

            dataPack.AddRange(NewId.ToByteArray());

            return dataPack;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            var result = new System.Text.StringBuilder(base.ToString());
            if (PasswordHash != null)
            {
                AddFieldToStringBuilder(result, Properties.Resources.PasswordHash, HexStringConverter.ToPrintableHexString(PasswordHash));
            }
            AddFieldToStringBuilder(result, Properties.Resources.NewID, NewId.ToString());

            return result.ToString();
        }
    }
}
