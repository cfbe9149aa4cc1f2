/*
 * Serializes a variable-length list of 16-bit codes as a 16-bit count followed by the codes, reads
 * it back the same way, and lists the codes in hexadecimal in its text form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs.DataPacks
{
	public class Obd2ErrorsPack : DataPack
	{
		#region Поля

		public ushort[] Errors { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		#endregion

		#region Работа с байтами

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override List<byte> GetDataBytes()
		{
			var field = base.GetDataBytes();

			// The count prefix is a ushort, so Errors must hold at most 65535 codes for the prefix
			// to match the codes that follow.
			field.AddRange(ByteArrayConverter.ToByteArray((ushort)Errors.Length));
			foreach (ushort err in Errors)
				field.AddRange(ByteArrayConverter.ToByteArray(err));

			return field;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			base.ReadFromBinaryReader(br, size);
			ushort len = br.ReadUInt16();
			List<ushort> errors = new List<ushort>();
			for (int i = 0; i < len; i++)
				errors.Add(br.ReadUInt16());

			Errors = errors.ToArray();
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
			StringBuilder sb = new StringBuilder(base.ToShortString());

			// A null list prints as an empty string. Codes print in uppercase hex with no prefix,
			// so 305 becomes "131".
			var errStr = String.Join(", ", (Errors ?? new ushort[0]).Select(i => i.ToString("X")));

			AddFieldToStringBuilder(sb, Properties.Resources.OBD2_Errors, errStr);
			
			return sb.ToString();
		}

		#endregion
	}
}
