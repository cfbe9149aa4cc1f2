/*
 * Parses the result of a Bluetooth scan. The payload is a record count byte, then for each record
 * a length-prefixed name, a MAC length byte with the MAC bytes, a length-prefixed tag and a signed
 * 16-bit RSSI. Each record becomes a BluetoothDescriptor, whose MACHex gives the MAC as hex text
 * for display.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Libraries.Converting.HexStrings;

namespace Scout.MT600.Packs
{
	public class BluetoothDescriptor
	{
		public string DeviceName { get; set; }

		public byte MacSize { get; set; }

		public byte[] MAC { get; set; }

		public string MACHex
		{
			// A null MAC is shown as the hex text of an empty array instead of failing.
			get { return HexStringConverter.ToHexString(MAC ?? new byte[0]); }
		}

		public string Tag { get; set; }

		public short Rssi { get; set; }
	}
	public class ScanDataPack : BasePack
	{
		public byte RecordsNumber { get; set; }

		public BluetoothDescriptor[] Descriptors { get; set; }

		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			RecordsNumber = br.ReadByte();
			Descriptors = new BluetoothDescriptor[RecordsNumber];

			for (int i = 0; i < RecordsNumber; i++)
			{
				string deviceName = ReadString(br);
				byte macSize = br.ReadByte();
				// The MAC length comes from the data, so MACs of any size up to 255 bytes are
				// accepted.
				byte[] mac = br.ReadBytes(macSize);
				string tag = ReadString(br);
				short rssi = br.ReadInt16();

				Descriptors[i] = new BluetoothDescriptor
				{
					DeviceName = deviceName,
					MacSize = macSize,
					MAC = mac,
					Tag = tag,
					Rssi = rssi
				};
			}
		}

		public override List<byte> GetDataBytes()
		{
			// No body is produced here; only reading fills this pack.
			var result = new List<byte>();
			return result;
		}

		/// <summary>
		/// Reads DeviceName
		/// </summary>
		public string ReadString(BinaryReader reader)
		{
			// Also used for Tag: one length byte, then that many code page 1251 bytes.
			Encoding encoding = Encoding.GetEncoding(1251);
			byte strLen = reader.ReadByte();
			byte[] stringBytes = reader.ReadBytes(strLen);
			return encoding.GetString(stringBytes);
		}

		public override string ToString()
		{
			var temp = new StringBuilder(base.ToString());

			AddFieldToStringBuilder(temp, "RecordsNumber: ", RecordsNumber.ToString());

			for (int i = 0; i < RecordsNumber; i++)
			{
				// DeviceName is not null after a read, since decoding returns a string even for
				// zero bytes.
				AddFieldToStringBuilder(temp, "DeviceName: ", Descriptors[i].DeviceName.ToString());
				AddFieldToStringBuilder(temp, "MacSize: ", Descriptors[i].MacSize.ToString());
				AddFieldToStringBuilder(temp, "Mac: ", Descriptors[i].MACHex.ToString());
				AddFieldToStringBuilder(temp, "Tag: ", Descriptors[i].Tag);
				AddFieldToStringBuilder(temp, "Rssi: ", Descriptors[i].Rssi.ToString());
			}

			return temp.ToString();
		}
	}
}
