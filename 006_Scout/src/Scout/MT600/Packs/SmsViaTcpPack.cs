/*
 * Carries a text message tied to a 36-character identifier. Writing emits both as NUL-terminated
 * UTF-8, and reading splits a payload of the given size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.MT600.Packs.DataPacks;

namespace Scout.MT600.Packs
{
	public class SmsViaTcpPack : DataPack
	{
		public string Guid { get; set; }

		public string Message { get; set; }

		/// <summary>
		/// Дата время регистрации в промежуточном контейнере
		/// </summary>
		public long Created { get; set; }
		
		private Guid _guid;

		public override List<byte> GetDataBytes()
		{
			var ret = new List<byte>();
			ret.AddRange(Encoding.UTF8.GetBytes(Guid));
			ret.AddRange(Encoding.UTF8.GetBytes("\0"));
			ret.AddRange(Encoding.UTF8.GetBytes(Message));
			ret.AddRange(Encoding.UTF8.GetBytes("\0"));
			return ret;
		}

		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			// The layout is 36 identifier bytes, one separator, size - 38 message bytes and one
			// trailing byte; e.g. size 50 gives a 12-byte message, since 36 + 1 + 12 + 1 = 50.
			Guid = Encoding.GetEncoding(1251).GetString(br.ReadBytes(36));
			br.ReadByte();
			Message = Encoding.GetEncoding(1251).GetString(br.ReadBytes(size - 38));
			br.ReadByte();
			// Created takes the Ticks of the inherited DateTime value.
			Created = DateTime.Ticks;
		}

		public override string ToString()
		{
			var tempStr = new StringBuilder(base.ToString());

			tempStr.Append(String.Format("GUID: {0}; ", Guid))
				.Append(String.Format("Сообщение: {0}", Message));

			return tempStr.ToString();
		}
	}
}
