/*
 * Reads and writes a wireless device binding: protocol byte, 32-bit Id, 16-bit IdExt, port byte
 * and a length-prefixed code page 1251 comment, in the same order both ways.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Scout.MT600.Packs
{
	public class BindWirelessPack : BasePack
	{
		public byte Protocol { get; set; }

		public uint Id { get; set; }

		public ushort IdExt { get; set; }

		/// <summary>
		/// Входной порт беспроводного устройства
		/// </summary>
		public byte Port { get; set; }

		public string UserComment { get; set; }

		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			Protocol = br.ReadByte();
			Id = br.ReadUInt32();
			IdExt = br.ReadUInt16();
			Port = br.ReadByte();
			UserComment = ReadString(br);
		}

		/// <summary>
		/// Reads UserComment
		/// </summary>
		public string ReadString(BinaryReader reader)
		{
			// One length byte, then that many bytes, so a comment is at most 255 bytes and a zero
			// length yields an empty string.
			Encoding encoding = Encoding.GetEncoding(1251);
			byte strLen = reader.ReadByte();
			byte[] stringBytes = reader.ReadBytes(strLen);
			return encoding.GetString(stringBytes);
		}

		public override List<byte> GetDataBytes()
		{
			var result = new List<byte>();
			result.Add(Protocol);
			result.AddRange(BitConverter.GetBytes(Id));
			result.AddRange(BitConverter.GetBytes(IdExt));
			result.Add(Port);

			if (UserComment != null)
			{
				// Code page 1251 maps each character to one byte, so the character count equals
				// the number of bytes written after it.
				result.Add((byte)UserComment.Length);
				result.AddRange(Encoding.GetEncoding(1251).GetBytes(UserComment));
			}
			else
			{
				// A null comment is sent as length 0, which reads back as an empty string rather
				// than null.
				result.Add(0x00); // добавляем 0-вой байт в конец пакета без комментария
			}

			return result;
		}
	}
}
