/*
 * Models file transfer by name. A pack is either a request holding only the file name or a chunk
 * holding total size, offset, chunk length, name and bytes. AddFileByNamePack lets one pack act as
 * an accumulator that merges later chunks of the same file into its Data, and IsCompleteFile
 * reports when the accumulated length reaches FullSize. FileInfoPack lists files as a count
 * followed by a reason byte and a name for each.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs
{
	/// <summary>
	/// Holds either a file request (name only) or one chunk of a file. IsRequest selects the layout
	/// and must be set before reading; on the wire it is bit 15 of the type word, as for
	/// FileTransferPack, so ReadPack sets it.
	/// </summary>
	public class FileByNamePack : BasePack
	{
		/// <summary>
		/// Полный размер файла, байт
		/// </summary>
		public uint FullSize { get; set; }

		public uint Offset { get; set; }

		/// <summary>
		/// Размер данных в пакете
		/// </summary>
		public ushort DataSize { get; set; }

		public string FileName { get; set; }

		public byte[] Data { get; set; }

		/// <summary>
		/// Признак запроса файла
		/// </summary>
		public bool IsRequest { get; set; }

		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			// A request carries only the name; a chunk carries the sizes first, so DataSize is
			// known before the bytes are read.
			if (IsRequest)
			{
				FileName = ReadText(br);
			}
			else
			{
				FullSize = br.ReadUInt32();
				Offset = br.ReadUInt32();
				DataSize = br.ReadUInt16();
				FileName = ReadText(br);
				// DataSize, not the remaining size, decides how many bytes follow the name.
				Data = br.ReadBytes(DataSize);
			}
		}

		public override List<byte> GetDataBytes()
		{
			var result = new List<byte>();

			if (IsRequest)
			{
				WriteString(result, FileName);
			}
			else
			{
				result.AddRange(ByteArrayConverter.ToByteArray(FullSize));
				result.AddRange(ByteArrayConverter.ToByteArray(Offset));
				result.AddRange(ByteArrayConverter.ToByteArray(DataSize));
				WriteString(result, FileName);
				// Data is written as is, so its length has to match DataSize for the receiver to
				// read it back.
				result.AddRange(Data);
			}

			return result;
		}

		public void AddFileByNamePack(FileByNamePack fileByNamePack)
		{
			// Chunks without data are ignored, and so are chunks for another file name.
			if (fileByNamePack.Data == null)
			{
				return;
			}

			if (FileName == fileByNamePack.FileName)
			{
				// Computed as long so that offset plus length cannot overflow; a chunk ending past
				// FullSize is dropped.
				long end = (long)fileByNamePack.Offset + fileByNamePack.Data.Length;
				if (end > FullSize)
				{
					return;
				}

				// The buffer is resized to where the new chunk ends. E.g. Data of 100 bytes plus a
				// chunk of 50 bytes at offset 100 gives 150 bytes with the old 100 kept; a chunk
				// of 10 bytes at offset 20 gives 30 bytes, keeping only the first 30 old bytes.
				var newData = new byte[end];
				int copied = Math.Min(Data.Length, newData.Length);

				Array.Copy(Data, newData, copied);
				fileByNamePack.Data.CopyTo(newData, fileByNamePack.Offset);
				Data = newData;
				Offset = fileByNamePack.Offset;
			}
		}

		public bool IsCompleteFile
		{
			get
			{
				// True once the accumulated length equals FullSize.
				return Data.Length == FullSize;
			}
		}

		public override string ToString()
		{
			var temp = new StringBuilder(base.ToString());

			if (IsRequest)
			{
				AddFieldToStringBuilder(temp, "FileName: ", FileName);
			}
			else
			{
				AddFieldToStringBuilder(temp, "FullSize: ", FullSize.ToString());
				AddFieldToStringBuilder(temp, "Offset: ", Offset.ToString());
				AddFieldToStringBuilder(temp, "DataSize: ", DataSize.ToString());
				AddFieldToStringBuilder(temp, "FileName: ", FileName);
				AddFieldToStringBuilder(temp, "Data: ", Data.ToString());
			}

			return temp.ToString();
		}
	}

	public class FileInfo
	{
		public RecordReason RecordReason { get; set; }

		public string FileName { get; set; }
	}

	public class FileInfoPack : BasePack
	{
		public byte RecordsNumber { get; set; }

		public FileInfo[] FileInfo { get; set; }

		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			RecordsNumber = br.ReadByte();
			FileInfo = new FileInfo[RecordsNumber];

			// The count byte decides how many reason/name pairs follow, at most 255.
			for (int i = 0; i < RecordsNumber; i++)
			{
				var recordReason = (RecordReason)br.ReadByte();
				var fileName = ReadText(br);

				FileInfo[i] = new FileInfo
				{
					FileName = fileName,
					RecordReason = recordReason
				};
			}
		}

		public override List<byte> GetDataBytes()
		{
			var result = new List<byte>
				{
					RecordsNumber
				};

			// Loops over RecordsNumber rather than the array length, so FileInfo must hold at
			// least that many entries.
			for (int i = 0; i < RecordsNumber; i++)
			{
				result.Add((byte)FileInfo[i].RecordReason);
				WriteString(result, FileInfo[i].FileName);
			}

			return result;
		}

		public override string ToString()
		{
			var temp = new StringBuilder(base.ToString());

			AddFieldToStringBuilder(temp, "RecordsNumber: ", RecordsNumber.ToString());

			for (int i = 0; i < RecordsNumber; i++)
			{
				AddFieldToStringBuilder(temp, "RecordReason: ", FileInfo[i].RecordReason.ToString());
				AddFieldToStringBuilder(temp, "FileName: ", FileInfo[i].FileName);
			}

			return temp.ToString();
		}
	}
}
