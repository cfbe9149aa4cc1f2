/*
 * Reads and writes a Bluetooth device binding as port byte, sensor byte, MAC length byte and then
 * the MAC bytes, in the same order both ways.
 */
using System.Collections.Generic;
using System.IO;

namespace Scout.MT600.Packs
{
	public class BindBluetoothDevicePack : BasePack
	{
		public byte PortNum { get; set; }

		public byte SensorNum { get; set; }

		public byte MacSize { get; set; }

		public byte[] MAC { get; set; }

		public override void ReadFromBinaryReader(BinaryReader br, int size)
		{
			PortNum = br.ReadByte();
			SensorNum = br.ReadByte();
			MacSize = br.ReadByte();
			MAC = br.ReadBytes(MacSize);
		}

		public override List<byte> GetDataBytes()
		{
			// MacSize is written as stored, not taken from MAC.Length, so the two must agree for
			// the payload to read back.
			var result = new List<byte> { PortNum, SensorNum, MacSize };
			result.AddRange(MAC);
			return result;
		}
	}
}
