/*
 * Data pack reporting one tyre's number, pressure and temperature as single bytes that follow the
 * base DataPack content. Writing and reading use the same order, so a written pack parses back to
 * the same values. Each value is limited to the byte range 0–255.
 */
namespace Scout.MT600.Packs.DataPacks
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;

    public class TstPack : DataPack
    {
        public byte TyreNum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public byte TyrePressure
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public byte TyreTemperature
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            // Base bytes come first, then exactly three tyre bytes in the order
            // ReadFromBinaryReader expects.
            List<byte> data = base.GetDataBytes();
            data.Add(TyreNum);
            data.Add(TyrePressure);
            data.Add(TyreTemperature);
            return data;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The size argument goes only to the base reader, and this class then reads exactly
            // three more bytes. ReadByte throws if the stream ends before all three are available.
            base.ReadFromBinaryReader(br, size);
            TyreNum = br.ReadByte();
            TyrePressure = br.ReadByte();
            TyreTemperature = br.ReadByte();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The full text is the base full text plus the short form, so the base short text also
            // appears inside it.
            var sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());
            return sb.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            var sb = new StringBuilder(base.ToShortString());
            // Each value is printed as its raw decimal byte, with no scaling or units.
            AddFieldToStringBuilder(sb, Properties.Resources.TyreNum, TyreNum.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.TyrePressure, TyrePressure.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.TyreTemperature, TyreTemperature.ToString());
            return sb.ToString();
        }
    }
}
