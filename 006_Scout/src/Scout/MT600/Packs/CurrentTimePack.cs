/*
 * Carries a 32-bit current-time value as a pack payload: four bytes are read into CurrentTimeUtc
 * and written back through ByteArrayConverter, with no conversion to a date.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs
{
    public class CurrentTimePack : BasePack
    {
        /// <summary>
        /// Kept as the raw unsigned number received; nothing here reads it as seconds or turns it
        /// into a DateTime.
        /// </summary>
        public uint CurrentTimeUtc { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            CurrentTimeUtc = br.ReadUInt32();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var buffer = new List<byte>();

            buffer.AddRange(ByteArrayConverter.ToByteArray(CurrentTimeUtc));

            return buffer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Starts from an empty builder rather than base.ToString, so only the raw number
            // appears in the text.
            var buffer = new StringBuilder();

            AddFieldToStringBuilder(buffer, Properties.Resources.MainStrings_DateTimeRaw,
                                    CurrentTimeUtc.ToString(CultureInfo.InvariantCulture));

            return buffer.ToString();
        }
    }
}
