/*
 * Reads and writes per-port calibration tables as one binary block: a 2-byte total length, a
 * 2-byte CRC16 of the body, then a body made of a port count byte followed by each item's bytes.
 * CalibrationTable owns the item list and passes each item's fields to CalibrationTableItem.
 * CalibrationTableItem's ReadFromStream and ToByteArray mirror each other field by field, so any
 * change to one must be made in the other. HaveCalibrationTable marks which data type carries such
 * a table.
 */
namespace Scout.MT600.Configuration
{
	using Scout.Common.Converting.Bytes;
	using Scout.Common.Enums;
	using Scout.Common.Libraries.Converting.Bytes;
	using Scout.MT600.Crc;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.CompilerServices;

	public static class CalibrationDataTypeCheck
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HaveCalibrationTable(this DataType dataType)
		{
			// Only Frequency yields true; every other DataType value reports no table.
			return dataType == DataType.Frequency;
		}
	}

	public class CalibrationTable
	{
		private List<CalibrationTableItem> _portItems;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CalibrationTable()
		{
			_portItems = new List<CalibrationTableItem>();
		}

		public List<CalibrationTableItem> PortItems
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _portItems; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _portItems = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReadFromStream(BinaryReader br)
		{
			PortItems.Clear();

			// With fewer than two bytes left there is no table block, so PortItems stays empty
			// after the Clear above.
			if (br.BaseStream.Position >= br.BaseStream.Length - 1)
			{
				return;
			}

			// Consumes the length and CRC header that ToByteArray writes, so the reader lands on
			// the port count byte.
			var totalLength = br.ReadUInt16();
			var crc16 = br.ReadUInt16();

			// The count is one byte, so there are at most 255 items; each item reads its own
			// fields and leaves the reader at the start of the next one.
			var portItemCount = br.ReadByte();
			for (int i = 0; i < portItemCount; i++)
			{
				var item = new CalibrationTableItem();
				item.ReadFromStream(br);
				PortItems.Add(item);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReadFromStream(byte[] data)
		{
			using (var ms = new MemoryStream(data))
			{
				using (var br = new BinaryReader(ms))
				{
					ReadFromStream(br);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ToByteArray()
		{
			byte[] data;
			using (var bw = new BytesWriter())
			{
				bw.Write((byte)PortItems.Count);
				foreach (var item in PortItems)
				{
					bw.Write(item.ToByteArray());
				}

				data = bw.ToArray();
			}

			// The length includes the 4 header bytes: one item with two entries gives a 1 + 21
			// byte body, so the length is 26.
			var length = data.Length + 4;
			// The CRC covers only the body (the count byte and the items), not the length field.
			var crc16 = Crc16.Calculate(data);

			var lengthBytes = ByteArrayConverter.ToByteArray((ushort)length);
			var crc16Bytes = ByteArrayConverter.ToByteArray(crc16);

			var bytes = new List<byte>();
			bytes.AddRange(lengthBytes);
			bytes.AddRange(crc16Bytes);
			bytes.AddRange(data);

			return bytes.ToArray();
		}
	}

	public class CalibrationTableItem
	{
		private Dictionary<int, int> _calibrationTable;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CalibrationTableItem()
		{
			_calibrationTable = new Dictionary<int, int>();
		}

		public byte Port { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public byte Sensor {[MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public DataType DataType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		
		public Dictionary<int, int> CalibrationTable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _calibrationTable; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _calibrationTable = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReadFromStream(BinaryReader br)
		{
			Port = br.ReadByte();
			Sensor = br.ReadByte();
			// DataType takes 2 bytes, matching the ushort cast in ToByteArray.
			DataType = (DataType)br.ReadUInt16();

			var count = br.ReadByte();

			for (int i = 0; i < count; i++)
			{
				// Entries are added to whatever the dictionary already holds, and a key that is
				// already present makes Add throw.
				CalibrationTable.Add(br.ReadInt32(), br.ReadInt32());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] ToByteArray()
		{
			byte[] bytes;
			using (var bw = new BytesWriter())
			{
				bw.Write(Port);
				bw.Write(Sensor);
				bw.Write((ushort)DataType);

				// The count is cast to byte, so the layout holds at most 255 entries; each entry
				// then takes 8 bytes, key before value.
				bw.Write((byte)CalibrationTable.Keys.Count);
				foreach (var key in CalibrationTable.Keys)
				{
					bw.Write(key);
					bw.Write(CalibrationTable[key]);
				}

				bytes = bw.ToArray();
			}

			return bytes;
		}
	}
}
