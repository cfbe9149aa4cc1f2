/*
 * Encodes a file list query as start and end times in 32-bit Unix timestamps, a camera selector
 * byte and a file type mask byte with one bit set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Scout.Common.Converting;

namespace Scout.MT600.Packs
{
	public class FileListRequestPack : BasePack
	{
		public DateTime Begin { get; set; }

		public DateTime End { get; set; }

		public CameraNumber CameraNumbers { get; set; }

		public FileTypeMask FileType { get; set; }

		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			int beginUnixDateTime = br.ReadInt32();
			int endUnixDateTime = br.ReadInt32();

			Begin = UnixTimeConverter.ConvertFromUnixTimestamp(beginUnixDateTime);
			End = UnixTimeConverter.ConvertFromUnixTimestamp(endUnixDateTime);

			CameraNumbers = (CameraNumber)br.ReadByte();

			byte tempFileType = br.ReadByte();

			// Enum.GetValues returns members sorted by value, so FileType becomes the lowest
			// member whose bit is set. Other set bits are ignored, and if no bit matches, FileType
			// keeps its previous value.
			foreach (FileTypeMask fileTypeMask in
				Enum.GetValues(typeof(FileTypeMask)).Cast<FileTypeMask>()
				.Where(fileTypeMask => (tempFileType & (1 << (byte)fileTypeMask)) != 0))
			{
				FileType = fileTypeMask;
				break;
			}
		}

		public override List<byte> GetDataBytes()
		{
			var result = new List<byte>();

			// Times are converted to Unix seconds and narrowed to int to fit the four-byte fields.
			var beginUnixDateTime = (int)UnixTimeConverter.ConvertToUnixTimestamp(Begin);
			var endUnixDateTime = (int)UnixTimeConverter.ConvertToUnixTimestamp(End);

			byte[] beginUnixDateTimeInByteArray = BitConverter.GetBytes(beginUnixDateTime);
			byte[] endUnixDateTimeInByteArray = BitConverter.GetBytes(endUnixDateTime);

			result.AddRange(beginUnixDateTimeInByteArray);
			result.AddRange(endUnixDateTimeInByteArray);
			result.Add((byte)CameraNumbers);

			// The enum value is a bit position: a FileType of 3 is sent as 1 << 3 = 0x08.
			int buffer = 1 << (byte)FileType;

			result.Add((byte)buffer);

			return result;
		}

		public override string ToString()
		{
			var temp = new StringBuilder(base.ToString());
			AddFieldToStringBuilder(temp, "Begin: ", Begin.ToString());
			AddFieldToStringBuilder(temp, "End: ", End.ToString());
			AddFieldToStringBuilder(temp, "CameraNumbers: ", CameraNumbers.ToString());
			AddFieldToStringBuilder(temp, "FileType: ", FileType.ToString());
			return temp.ToString();
		}
	}


}
