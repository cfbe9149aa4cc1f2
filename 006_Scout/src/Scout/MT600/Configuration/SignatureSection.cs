/*
 * Holds a device's identification bytes and formats them as numbered labels. ToString prints
 * product type, bootloader, hardware and firmware, but not BuildNum.
 */
namespace Scout.MT600.Configuration
{
using System.Runtime.CompilerServices;

	public class SignatureSection
	{
		public byte BootloaderVersion;

		public byte BuildNum;

		public byte DeviceType;

		public byte FirmwareVersion;

		public byte HardwareVersion;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return string.Format("1) Product {0}, 2) Bootloader {1}, 3) Hardware {2}, 4) Firmware {3}", this.DeviceType, this.BootloaderVersion, this.HardwareVersion, this.FirmwareVersion);
		}
	}
}
