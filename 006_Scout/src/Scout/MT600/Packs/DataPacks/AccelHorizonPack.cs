/*
 * Extends the data pack with three signed 16-bit accelerometer axes stored after the base fields,
 * and adds the axes to both text forms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Scout.MT600.Packs.DataPacks
{
	public class AccelHorizonPack : DataPack
	{
		public short AxisX { get; set; }

		public short AxisY { get; set; }

		public short AxisZ { get; set; }

		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			// The base fields come first on the wire, so the axes are read only after the base
			// reader has consumed its part.
			base.ReadFromBinaryReader(br, size);
			AxisX = br.ReadInt16();
			AxisY = br.ReadInt16();
			AxisZ = br.ReadInt16();
		}

		/// <summary>
		/// Emits the base fields first and the three axes after them, matching ReadFromBinaryReader.
		/// </summary>
		public override List<byte> GetDataBytes()
		{
			var result = new List<byte>();
			result.AddRange(base.GetDataBytes());
			result.AddRange(BitConverter.GetBytes(AxisX));
			result.AddRange(BitConverter.GetBytes(AxisY));
			result.AddRange(BitConverter.GetBytes(AxisZ));
			return result;
		}

		public override string ToString()
		{
			// The full text is the base full text followed by ToShortString, which itself starts
			// with the base short text and then lists the axes.
			var temp = new StringBuilder(base.ToString());
			temp.Append(ToShortString());
			return temp.ToString();
		}

		public override string ToShortString()
		{
			var temp = new StringBuilder(base.ToShortString());
			AddFieldToStringBuilder(temp, "AxisX", AxisX.ToString());
			AddFieldToStringBuilder(temp, "AxisY", AxisY.ToString());
			AddFieldToStringBuilder(temp, "AxisZ", AxisZ.ToString());
			return temp.ToString();
		}
	}
}
