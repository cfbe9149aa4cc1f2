/*
 * Holds a settings block made of a 16-byte password hash followed by a free-form remainder. The
 * hash is read first, and every byte left in the declared size goes into Dump. GetDataBytes writes
 * the two arrays back in that same order. ToString shows the hash in hex but gives only the size
 * of Dump.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Libraries.Converting.HexStrings;
using Scout.MT600.Properties;
namespace Scout.MT600.Packs
{
    public class MainSettingsDataPack : BasePack
    {
        public const byte PasswordHashLenght = 16;

        public byte[] PasswordHash { get; set; }
        public byte[] Dump { get; set; }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            PasswordHash = br.ReadBytes(PasswordHashLenght);
            // A size of exactly 16 leaves Dump empty, and a size of 40 reads 24 more bytes. A size
            // below 16 gives a negative count, which BinaryReader.ReadBytes rejects with an
            // exception.
            Dump = size == PasswordHashLenght ? new byte[0] : br.ReadBytes(size - PasswordHashLenght);
        }

        public override List<byte> GetDataBytes()
        {
            var result = new List<byte>();
            // Null parts are skipped, so an unset hash yields only the Dump bytes, and both unset
            // yield an empty list.
            if (PasswordHash != null)
            {
                result.AddRange(PasswordHash);
            }
            if (Dump != null)
            {
                result.AddRange(Dump);
            }
            return result;
        }

        public override string ToString()
        {
            var builder = new StringBuilder(base.ToString());
            if (PasswordHash != null)
            {
                AddFieldToStringBuilder(builder, Resources.PasswordHashSize, PasswordHash.Length.ToString());
                AddFieldToStringBuilder(builder, Resources.PasswordHash, HexStringConverter.ToPrintableHexString(PasswordHash));
            }
            if (Dump != null)
            {
                AddFieldToStringBuilder(builder, Resources.DumpSize, Dump.Length.ToString());
            }
            return builder.ToString();
        }
    }
}
