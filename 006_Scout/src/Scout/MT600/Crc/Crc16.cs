namespace Scout.MT600.Crc
{
	/// <summary>
	/// CRC-16 over a whole buffer (reflected polynomial 0xA001, register starting at 0xFFFF), the
	/// check word of settings, calibration tables, identity files and compressed configurations.
	/// </summary>
	public static class Crc16
	{
		public static ushort Calculate(byte[] data)
		{
			ushort result = 0xFFFF;

			for (int i = 0; i < data.Length; i++)
			{
				result ^= data[i];
				for (int bit = 0; bit < 8; bit++)
				{
					result = (result & 1) != 0 ? (ushort)((result >> 1) ^ 0xA001) : (ushort)(result >> 1);
				}
			}

			return result;
		}
	}
}
