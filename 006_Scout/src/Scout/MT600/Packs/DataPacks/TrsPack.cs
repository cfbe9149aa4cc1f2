/*
 * Data pack holding a trip state byte and a length-prefixed key, placed after whatever the base
 * DataPack serializes. GetDataBytes and ReadFromBinaryReader use the same order, TripState,
 * KeyLength, Key, so bytes written by one are read back by the other.
 */
namespace Scout.MT600.Packs.DataPacks
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;

    public class TrsPack : DataPack
    {
        public byte TripState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public byte KeyLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public byte[] Key
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            List<byte> data = base.GetDataBytes();
            data.Add(TripState);
            data.Add(KeyLength);
            // All of Key is written regardless of KeyLength, so the two must agree for the reader
            // to take the right number of key bytes. A null Key makes AddRange throw.
            data.AddRange(Key);
            return data;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            TripState = br.ReadByte();
            KeyLength = br.ReadByte();
            // KeyLength alone decides how many bytes are read; for example, 0 gives an empty Key.
            // BinaryReader.ReadBytes returns fewer bytes if the stream ends first.
            Key = br.ReadBytes(KeyLength);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The full text is the base full text followed by the short form, which itself begins
            // with the base short text, so the base short fields appear twice.
            var sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());
            return sb.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var sb = new StringBuilder(base.ToShortString());
            // Only the key's length is shown; the key bytes themselves are left out of the text.
            AddFieldToStringBuilder(sb, Properties.Resources.TripState, TripState.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.KeyLength, KeyLength.ToString());
            return sb.ToString();
        }
    }
}
