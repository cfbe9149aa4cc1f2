/*
 * Builds and parses the command that changes a device password, carrying the hash of the current
 * password followed by the new password. Each field takes 16 bytes on reading, so a full payload
 * is 32 bytes, and the base implementation is not called on either path. Writing appends only the
 * fields that are set, so a pack with both left null produces an empty payload.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Packs.Enums;

namespace Scout.MT600.Packs
{
    public class SetPasswordPack : BasePack
    {
        private byte[] passwordHash;
        /// <summary>
        /// Хэш текущего пароля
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

        private byte[] newPassword;
        /// <summary>
        /// Новый пароль
        /// </summary>
        public byte[] NewPassword
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.newPassword;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.newPassword = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The order and widths are fixed: the first 16 bytes are the current hash and the next
            // 16 the new password. Size is ignored, and a short stream yields shorter arrays
            // rather than an exception.
            PasswordHash = br.ReadBytes(16);
            NewPassword = br.ReadBytes(16);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var dataPack = new List<byte>();
            // A null field is left out, so if the hash is missing the new password moves into the
            // first 16 bytes.
            if (PasswordHash != null)
            {
                dataPack.AddRange(PasswordHash);
            }
            if (NewPassword != null)
            {
                dataPack.AddRange(NewPassword);
            }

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
            if (NewPassword != null)
            {
                AddFieldToStringBuilder(result, Properties.Resources.NewPassword, NewPassword.ToString());
            }

            return result.ToString();
        }
    }
}
