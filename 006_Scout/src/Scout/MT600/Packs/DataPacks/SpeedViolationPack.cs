/*
 * Holds a compact speed-violation record of 12 bytes after the base fields: a 32-bit geofence id,
 * two 16-bit thresholds, two single bytes and a 16-bit processing time. ReadFromBinaryReader reads
 * these after the base in the same order that GetDataBytes appends them, so a change to one needs
 * the same change in the other. ToShortString labels each value with a resource string, and
 * ToString puts the base text before it.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs.DataPacks
{
    public class SpeedViolationPack : DataPack
    {
        #region Поля

        public uint GeofenceUid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public ushort SpeedThreshold1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public ushort SpeedThreshold2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Sv1 and Sv2 are separate single bytes on the wire, one after the other, between the
        /// thresholds and ProcessingTime.
        /// </summary>
        public byte Sv1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public byte Sv2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public ushort ProcessingTime { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        #endregion

        #region Работа с байтами

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            GeofenceUid = br.ReadUInt32();
            SpeedThreshold1 = br.ReadUInt16();
            SpeedThreshold2 = br.ReadUInt16();
            Sv1 = br.ReadByte();
            Sv2 = br.ReadByte();
            // ProcessingTime is the final two bytes, and nothing after it is read.
            ProcessingTime = br.ReadUInt16();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<byte> GetDataBytes()
        {
            var field = base.GetDataBytes();
            // Field widths here match the reads above: 4 + 2 + 2 + 1 + 1 + 2 = 12 bytes appended
            // to the base list.
            field.AddRange(ByteArrayConverter.ToByteArray(GeofenceUid));
            field.AddRange(ByteArrayConverter.ToByteArray(SpeedThreshold1));
            field.AddRange(ByteArrayConverter.ToByteArray(SpeedThreshold2));
            field.Add(Sv1);
            field.Add(Sv2);
            field.AddRange(ByteArrayConverter.ToByteArray(ProcessingTime));

            return field;
        }

        #endregion

        #region Output

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.Append(ToShortString());

            return sb.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToShortString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            // Most labels reuse the SpeedViolationDebugPack resource keys, so editing those
            // strings changes the text of both packs. Only ProcessingTime has its own key.
            AddFieldToStringBuilder(sb, Properties.Resources.SpeedViolationDebugPack_GeofenceUid, GeofenceUid.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.SpeedViolationDebugPack_SpeedThreshold1, SpeedThreshold1.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.SpeedViolationDebugPack_SpeedThreshold2, SpeedThreshold2.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.SpeedViolationDebugPack_Sv1, Sv1.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.SpeedViolationDebugPack_Sv2, Sv2.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.SpeedViolationPack_ProcessingTime, ProcessingTime.ToString());

            return sb.ToString();
        }
        #endregion
    }
}
