/*
 * Carries a file name as NUL-terminated text.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Scout.MT600.Packs
{
	public class GetFileByNamePack : BasePack
	{
		public string FileName { get; set; }

		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			FileName = "";
			char tempIn;
			// Reads characters with the reader's own encoding until a NUL character; the
			// terminator is consumed but not kept.
			while ((tempIn = br.ReadChar()) != 0)
			{
				FileName += tempIn.ToString();
			}
		}

		public override List<byte> GetDataBytes()
		{
			var result = new List<byte>();
			result.AddRange(Encoding.GetEncoding(1251).GetBytes(FileName));
			// The trailing zero byte is the terminator that the reader stops on.
			result.Add(0x00);
			return result;
		}

		public override string ToString()
		{
			var temp = new StringBuilder(base.ToString());
			AddFieldToStringBuilder(temp, "FileName: ", FileName);
			return temp.ToString();
		}
	}
}
