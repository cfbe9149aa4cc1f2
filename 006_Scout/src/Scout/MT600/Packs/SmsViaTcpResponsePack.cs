/*
 * Acknowledges a message by its 36-character identifier, followed by a zero separator and a count
 * byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.MT600.Packs.DataPacks;

namespace Scout.MT600.Packs
{
	public class SmsViaTcpResponsePack : DataPack
	{
		public string Guid { get; set; }

		public byte SmsQuantity { get; set; }

		public override List<byte> GetDataBytes()
		{
			var result = new List<byte>();
			// Writes the identifier, the zero separator and then the count, matching the 36 + 1 +
			// 1 byte layout that ReadFromBinaryReader expects.
			result.AddRange(Encoding.Default.GetBytes(Guid));
			result.Add(0);
			result.Add(SmsQuantity);
			return result;
		}

		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			Guid = Encoding.GetEncoding(1251).GetString(br.ReadBytes(36));
			// Skips the separator so that SmsQuantity comes from the 38th byte.
			br.ReadByte();
			SmsQuantity = br.ReadByte();
		}

		public override string ToString()
		{
			var tempStr = new StringBuilder(base.ToString());

			tempStr.Append(
				String.Format("GUID: {0}; ", Guid)).Append(
				String.Format("Ожидается сообщений: {0}", SmsQuantity));

			return tempStr.ToString();
		}
	}
}
