/*
 * Holds one speed-check record of 23 bytes after the base fields: a 32-bit time, signed 32-bit
 * latitude and longitude, a 32-bit geofence id, a 16-bit speed, two 16-bit thresholds and a
 * trailing byte. ReadFromBinaryReader lets the base read its part first, then reads the fields in
 * the same order that GetDataBytes appends them, so the two must be edited together. ToShortString
 * labels each field through localized resource strings, and ToString puts the base text in front
 * of that.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs.DataPacks
{
	public class SpeedViolationDebugPack : DataPack
	{
		#region Поля

		public uint PointTime { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		/// <summary>
		/// Signed raw 32-bit value. The code neither scales nor converts it, so both the bytes and
		/// the text form carry the integer exactly as stored.
		/// </summary>
		public int Latitude { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public int Longtitude { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public uint GeofenceUid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public ushort Speed { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public ushort SpeedThreshold1 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public ushort SpeedThreshold2 { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public byte Sv { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		#endregion

		#region Работа с байтами

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			base.ReadFromBinaryReader(br, size);
			PointTime = br.ReadUInt32();
			Latitude = br.ReadInt32();
			Longtitude = br.ReadInt32();
			GeofenceUid = br.ReadUInt32();
			Speed = br.ReadUInt16();
			SpeedThreshold1 = br.ReadUInt16();
			SpeedThreshold2 = br.ReadUInt16();
			// Sv is the last of the 23 bytes. This method reads no further and does not use size
			// itself.
			Sv = br.ReadByte();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override List<byte> GetDataBytes()
		{
			var field = base.GetDataBytes();
			// Widths match the reads above: 4 + 4 + 4 + 4 + 2 + 2 + 2 + 1 = 23 bytes appended to
			// the base list.
			field.AddRange(ByteArrayConverter.ToByteArray(PointTime));
			field.AddRange(ByteArrayConverter.ToByteArray(Latitude));
			field.AddRange(ByteArrayConverter.ToByteArray(Longtitude));
			field.AddRange(ByteArrayConverter.ToByteArray(GeofenceUid));
			field.AddRange(ByteArrayConverter.ToByteArray(Speed));
			field.AddRange(ByteArrayConverter.ToByteArray(SpeedThreshold1));
			field.AddRange(ByteArrayConverter.ToByteArray(SpeedThreshold2));
			field.Add(Sv);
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
			AddFieldToStringBuilder(sb, Properties.Resources.SpeedViolationDebugPack_PointTime, PointTime.ToString());
			// Latitude and longitude use the shared PointLat and PointLon labels rather than
			// pack-specific ones, and print as raw integers.
			AddFieldToStringBuilder(sb, Properties.Resources.PointLat, Latitude.ToString());
			AddFieldToStringBuilder(sb, Properties.Resources.PointLon, Longtitude.ToString());
			AddFieldToStringBuilder(sb, Properties.Resources.SpeedViolationDebugPack_GeofenceUid, GeofenceUid.ToString());
			AddFieldToStringBuilder(sb, Properties.Resources.SpeedViolationDebugPack_Speed, Speed.ToString());
			AddFieldToStringBuilder(sb, Properties.Resources.SpeedViolationDebugPack_SpeedThreshold1, SpeedThreshold1.ToString());
			AddFieldToStringBuilder(sb, Properties.Resources.SpeedViolationDebugPack_SpeedThreshold2, SpeedThreshold2.ToString());
			AddFieldToStringBuilder(sb, Properties.Resources.SpeedViolationDebugPack_Sv, Sv.ToString());

			return sb.ToString();
		}
		#endregion
	}
}
