/*
 * Carries a memory-clear request: one byte that selects what to clear, followed by a password hash
 * of the same 16-byte length that MainSettingsDataPack uses. Reading and writing keep that fixed
 * order, and ToString adds the selected type through a localized name.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.MT600.Properties;
namespace Scout.MT600.Packs
{
    public class MemoryClearPack : BasePack
    {
        /// <summary>
        /// ClearTestFlag and ClearPortPreferences share 0x03, so they are one value at run time. A
        /// parsed 0x03 equals both names, and its ToString returns one of the two.
        /// </summary>
        public enum MemoryClearType : byte
        {
            ClearEventLog = 0x00,
            ClearReservFw = 0x01,
            ClearMeasureLog = 0x02,
            ClearTestFlag = 0x03,
            ClearPortPreferences = 0x03,
            ClearCalibrationTable = 0x04,
            ClearMainPrefecences = 0x05,
            ClearIdAndPassword = 0x06,
            ClearAll = 0x07
        }

        public MemoryClearType ClearType { get; set; }
        public byte[] PasswordHash { get; set; }
        /// <summary>
        /// The declared size is not used: one type byte and then 16 hash bytes are read. Fewer hash
        /// bytes come back only if the stream ends first.
        /// </summary>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // Any byte is accepted; values above 0x07 become unnamed enum values.
            ClearType = (MemoryClearType)br.ReadByte();
            PasswordHash = br.ReadBytes(MainSettingsDataPack.PasswordHashLenght);
        }

        public override List<byte> GetDataBytes()
        {
            var result = new List<byte>();
            result.Add((byte)ClearType);
            // A null hash sends just the type byte, one byte in all.
            if (PasswordHash != null)
            {
                result.AddRange(PasswordHash);
            }
            return result;
        }

        public override string ToString()
        {
            var builder = new StringBuilder(base.ToString());
            AddFieldToStringBuilder(builder, Resources.MemoryClear_ToString_Clear_type, ClearType.ToLozalizationString());
            return builder.ToString();
        }
    }

    public static class MemoryClearTypeExtension
    {
        public static string ToLozalizationString(this MemoryClearPack.MemoryClearType type)
        {
            switch (type)
            {
                case MemoryClearPack.MemoryClearType.ClearEventLog:
                    return Resources.MemoryClearTypeExtension_ToLozalizationString_ClearEventLog;
                case MemoryClearPack.MemoryClearType.ClearMeasureLog:
                    return Resources.MemoryClearTypeExtension_ToLozalizationString_ClearMeasureLog;
                case MemoryClearPack.MemoryClearType.ClearReservFw:
                    return Resources.MemoryClearTypeExtension_ToLozalizationString_ClearReservFw;
                case MemoryClearPack.MemoryClearType.ClearCalibrationTable:
                    return Resources.MemoryClearTypeExtension_ToLozalizationString_ClearCalibrationTable;
                case MemoryClearPack.MemoryClearType.ClearIdAndPassword:
                    return Resources.MemoryClearTypeExtension_ToLozalizationString_ClearIdAndPassword;
                case MemoryClearPack.MemoryClearType.ClearMainPrefecences:
                    return Resources.MemoryClearTypeExtension_ToLozalizationString_ClearMainPrferecences;
                // Since ClearTestFlag equals ClearPortPreferences, this one case gives 0x03 the
                // port-preferences text under either name. C# does not allow a second case label
                // with the same value.
                case MemoryClearPack.MemoryClearType.ClearTestFlag:
                    return Resources.MemoryClearTypeExtension_ToLozalizationString_ClearPortPreferences;
                case MemoryClearPack.MemoryClearType.ClearAll:
                    return Resources.MemoryClearTypeExtension_ToLozalizationString_ClearAll;
                // Unnamed values, such as 0x09, come back as their number text.
                default:
                    return type.ToString();
            }
        }
    }
}
