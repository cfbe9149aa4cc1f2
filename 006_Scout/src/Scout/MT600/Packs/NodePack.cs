/*
 * Holds a node's identity block: a network number, a device type, four version bytes and three
 * 16-bit checksums. ReadFromBinaryReader fills the properties from a stream in a fixed order.
 * GetDataBytes emits them back in that same order. ToString builds a readable line from the base
 * description followed by these fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Scout.Common.Converting.Bytes;
using Scout.MT600.Properties;

namespace Scout.MT600.Packs
{
    public class NodePack : BasePack
    {
        // uint8
        public byte NetNumber { get; set; }

        // uint8
        public byte DeviceType { get; set; }

        // uint8
        public byte HardwareVersion { get; set; }

        // uint8
        public byte BootloaderVersion { get; set; }

        // uint8
        public byte FirmwareVersion { get; set; }

        // uint8
        public byte BuildNumber { get; set; }

        // uint16  
        public UInt16 SettingsCrc { get; set; }

        // uint16
        public UInt16 WireSettingsCrc { get; set; }

        // uint16
        public UInt16 CalibrationTableCrc { get; set; }

        #region BasePack Members

        /// <summary>
        /// Consumes exactly 12 bytes: six single bytes, then three two-byte values, which
        /// BinaryReader reads little-endian. Reordering these reads shifts every later field.
        /// </summary>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            NetNumber = br.ReadByte();
            DeviceType = br.ReadByte();
            HardwareVersion = br.ReadByte();
            BootloaderVersion = br.ReadByte();
            FirmwareVersion = br.ReadByte();
            BuildNumber = br.ReadByte();

            SettingsCrc = br.ReadUInt16();
            WireSettingsCrc = br.ReadUInt16();
            CalibrationTableCrc = br.ReadUInt16();
        }

        public override List<byte> GetDataBytes()
        {
            // The six byte fields come first, in the order they are read. A pack written here
            // therefore reads back the same through ReadFromBinaryReader, as long as
            // ByteArrayConverter writes the checksum bytes in the reader's byte order.
            List<Byte> res = new List<Byte>
                                 {
                                     NetNumber,
                                     DeviceType,
                                     HardwareVersion,
                                     BootloaderVersion,
                                     FirmwareVersion,
                                     BuildNumber
                                 };
            res.AddRange(ByteArrayConverter.ToByteArray(SettingsCrc));
            res.AddRange(ByteArrayConverter.ToByteArray(WireSettingsCrc));
            res.AddRange(ByteArrayConverter.ToByteArray(CalibrationTableCrc));

            return res;
        }

        public override string ToString()
        {
            StringBuilder res = new StringBuilder(base.ToString());

            AddFieldToStringBuilder(res, Resources.NetNumber, NetNumber.ToString());
            AddFieldToStringBuilder(res, Resources.DeviceType, DeviceType.ToString());

            res.Append(HardwareVersion);
            res.Append(".");
            res.Append(BootloaderVersion);
            res.Append(".");
            res.Append(FirmwareVersion);
            res.Append(".");
            res.Append(BuildNumber);

            res.Append(@"{0x");

            // Checksums are shown in uppercase hex without padding, so 4660 becomes "1234" and 10
            // becomes "A".
            AddFieldToStringBuilder(res, Resources.SettingsCRC, SettingsCrc.ToString("X"));
            AddFieldToStringBuilder(res, Resources.WireSettingsCRC, WireSettingsCrc.ToString("X"));
            AddFieldToStringBuilder(res, Resources.XmlCRC, CalibrationTableCrc.ToString("X"));
            
            return res.ToString();
        }

        #endregion
    }
}
