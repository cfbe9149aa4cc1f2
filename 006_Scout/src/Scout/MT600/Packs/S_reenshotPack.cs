/*
 * Encodes a screenshot request as a camera selector byte followed by a time in 32-bit Unix
 * seconds; reading and writing use the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting;

namespace Scout.MT600.Packs
{
	public class SсreenshotPack : BasePack
	{
		public CameraNumber CameraNumbers { get; set; }

		public DateTime DateTime { get; set; }

		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			CameraNumbers = (CameraNumber)br.ReadByte();

			int dateTime = br.ReadInt32();
			// The four bytes are read as signed Unix seconds and converted back to a DateTime.
			DateTime = UnixTimeConverter.ConvertFromUnixTimestamp(dateTime);
		}

		public override List<byte> GetDataBytes()
		{
			var result = new List<byte> { (byte)CameraNumbers };

			// The time is converted to Unix seconds and narrowed to int to fill the four-byte
			// field.
			byte[] dateTimeData = BitConverter.GetBytes((int)UnixTimeConverter.ConvertToUnixTimestamp(DateTime));
			result.AddRange(dateTimeData);

			return result;
		}

		public override string ToString()
		{
			var temp = new StringBuilder(base.ToString());
			AddFieldToStringBuilder(temp, "CameraNumbers: ", CameraNumbers.ToString());
			AddFieldToStringBuilder(temp, "DateTime: ", DateTime.ToString());
			return temp.ToString();
		}
	}
}
