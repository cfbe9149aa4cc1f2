/*
 * Parses a list of wireless sensors. The payload is a record count byte, then for each record a
 * protocol byte, a 32-bit Id, a 16-bit IdExt, a length-prefixed code page 1251 user id and a
 * signed 16-bit RSSI. Records are parsed in order into WirelessDescriptor objects, and ToString
 * prints every field of each one.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Scout.MT600.Packs
{
	public class WirelessDescriptor
	{
		public byte Protocol { get; set; }

		public uint Id { get; set; }

		public ushort IdExt { get; set; }

		public string UserId { get; set; }

		public short Rssi { get; set; }
	}

	public class GetWirelessPack : BasePack
	{
		/// <summary>
		/// количество записей беспроводных датчиков, которые в данный момент принимаются на МТ600
		/// </summary>
		public byte RecordsNumber { get; set; }

		public WirelessDescriptor[] Descriptors { get; set; }

		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			RecordsNumber = br.ReadByte();
			// The array is sized from the count byte, so at most 255 records are read.
			Descriptors = new WirelessDescriptor[RecordsNumber];

			for (int i = 0; i < RecordsNumber; i++)
			{
				byte protocol = br.ReadByte();
				uint id = br.ReadUInt32();
				ushort idExt = br.ReadUInt16();
				// The user id is length-prefixed, so where the RSSI sits depends on that length.
				string userId = ReadString(br);
				short rssi = br.ReadInt16();

				Descriptors[i] = new WirelessDescriptor
				{
					Protocol = protocol,
					Id = id,
					IdExt = idExt,
					UserId = userId,
					Rssi = rssi
				};
			}
		}

		public override List<byte> GetDataBytes()
		{
			// No body is produced here; this pack is only filled by reading.
			var result = new List<byte>();
			return result;
		}

		/// <summary>
		/// Reads userId
		/// </summary>
		public string ReadString(BinaryReader reader)
		{
			Encoding encoding = Encoding.GetEncoding(1251);
			// One length byte, then that many bytes, so a string is at most 255 bytes and a zero
			// length gives an empty string.
			byte strLen = reader.ReadByte();
			byte[] stringBytes = reader.ReadBytes(strLen);
			return encoding.GetString(stringBytes);
		}

		public override string ToString()
		{
			var temp = new StringBuilder(base.ToString());

			AddFieldToStringBuilder(temp, "RecordsNumber: ", RecordsNumber.ToString());

			// Uses RecordsNumber, so Descriptors must have been filled by a read or hold at least
			// that many entries.
			for (int i = 0; i < RecordsNumber; i++)
			{
				AddFieldToStringBuilder(temp, "protocol: ", Descriptors[i].Protocol.ToString());
				AddFieldToStringBuilder(temp, "id: ", Descriptors[i].Id.ToString());
				AddFieldToStringBuilder(temp, "idExt: ", Descriptors[i].IdExt.ToString());
				AddFieldToStringBuilder(temp, "userId: ", Descriptors[i].UserId);
				AddFieldToStringBuilder(temp, "rssi: ", Descriptors[i].Rssi.ToString());
			}

			return temp.ToString();
		}

	}
}
