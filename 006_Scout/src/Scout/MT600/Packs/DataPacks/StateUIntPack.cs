/*
 * Adds one unsigned 32-bit State after the data header, read and written at the same position. The
 * value is shown multiplied by the DataType factor with the unit text appended, and ToString joins
 * the header text and that short text.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs.DataPacks
{
    public class StateUIntPack : DataPack
    {
        public uint State { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var buffer = base.GetDataBytes();

            buffer.AddRange(ByteArrayConverter.ToByteArray(State));

            return buffer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);

            // Read only after the base header, matching GetDataBytes, which appends State after
            // the header bytes.
            State = br.ReadUInt32();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            var buffer = new StringBuilder(base.ToString());

            buffer.Append(ToShortString());

            return buffer.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var buffer = new StringBuilder(base.ToShortString());

            // The factor and unit come from DataType, which is rebuilt from the current Type when
            // needed.
            buffer.Append((State*DataType.Factor).ToString());

            buffer.Append(DataType.MeasureString);

            return buffer.ToString();
        }
    }
}
