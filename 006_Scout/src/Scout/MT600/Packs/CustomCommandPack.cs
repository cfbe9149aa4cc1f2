/*
 * Carries a free-text command whose body is the whole payload as code page 1251 text, with no
 * length prefix or terminator.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.MT600.Packs.DataPacks;

namespace Scout.MT600.Packs
{
	public class CustomCommandPack : DataPack
	{
		public string Message { get; set; }

		public override List<byte> GetDataBytes()
		{
			return new List<byte>(Encoding.GetEncoding(1251).GetBytes(Message));
		}

		#region Overrides of DataPack

		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			// Takes exactly size bytes as text, so size must cover the text alone; the base fields
			// are not read here.
			Message = Encoding.GetEncoding(1251).GetString(br.ReadBytes(size));
		}
		#endregion
	}
}
