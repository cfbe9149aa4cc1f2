using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;

namespace Scout.MT600.Packs
{
    /// <summary>
    /// пакет общей информации о состояния узла MT600-1/2 (Расширенная версия с информацией о канальном адресе)
    /// </summary>
    public class NodeExPack : BasePack
    {
        /// <summary>
        /// \brief Сетевой адрес устройства
        /// </summary>
        public byte NetNumber { get; set; }
        /// <summary>
        /// *< тип устройства
        /// </summary>
        public byte DeviceType { get; set; }
        /// <summary>
        /// *< версия аппаратной части
        /// </summary>
        public byte HardwareVersion { get; set; }
        /// <summary>
        /// *< версия загрузчика
        /// </summary>
        public byte BootloaderVersion { get; set; }
        /// <summary>
        /// *< версия прошивки
        /// </summary>
        public byte FirmwareVersion { get; set; }
        /// <summary>
        /// *< номер билда
        /// </summary>
        public byte BuildNumber { get; set; }
        /// <summary>
        /// \brief Crc настроек устройства. Обязятельно должен быть равен соответствующей настройке в индентификационной матрице, чтобы запрос работал
        /// </summary>
        public ushort SettingsCrc { get; set; }
        /// <summary>
        /// \brief Crc проводной сети устройства
        /// </summary>
        public ushort WireSettingsCrc { get; set; }
        /// <summary>
        /// \brief Crc таблицы калибровки
        /// </summary>
        public ushort CalibrationTableCrc { get; set; }
        /// <summary>
        /// \brief Уникальный id устройства
        /// </summary>
        public uint NodeSerialId { get; set; }
        /// <summary>
        /// Считывание пака из потока
        /// </summary>
        /// <param name="br"></param>
        /// <param name="size"></param>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // Fixed wire layout: six single bytes, then the settings, wire settings and
            // calibration CRCs of 2 bytes each, then the id. The order must match GetDataBytes.
            NetNumber = br.ReadByte();
            DeviceType = br.ReadByte();
            HardwareVersion = br.ReadByte();
            BootloaderVersion = br.ReadByte();
            FirmwareVersion = br.ReadByte();
            BuildNumber = br.ReadByte();
            SettingsCrc = br.ReadUInt16();
            WireSettingsCrc = br.ReadUInt16();
            CalibrationTableCrc = br.ReadUInt16();
            NodeSerialId = br.ReadUInt32();
        }
        /// <summary>
        /// Возвращает байты самого пака без заголовка
        /// </summary>
        /// <returns></returns>
        public override List<byte> GetDataBytes()
        {
            // The six single-byte fields go first, in the same order the reader expects.
            var result = new List<byte>() { NetNumber, DeviceType, HardwareVersion, BootloaderVersion, FirmwareVersion, BuildNumber };
            result.AddRange(SettingsCrc.ToByteArray());
            result.AddRange(WireSettingsCrc.ToByteArray());
            result.AddRange(CalibrationTableCrc.ToByteArray());
            result.AddRange(NodeSerialId.ToByteArray());
            return result;
        }

        /// <summary>
        /// Вывод строки
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.NetNumber, NetNumber.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.DeviceType, DeviceType.ToString());
            sb.Append(HardwareVersion);
            sb.Append(".");
            sb.Append(BootloaderVersion);
            sb.Append(".");
            sb.Append(FirmwareVersion);
            sb.Append(".");
            sb.Append(BuildNumber);
            sb.Append(" (");
            // Each CRC is printed as four upper-case hex digits. For example 6699 gives "1A2B".
            AddFieldToStringBuilder(sb, Properties.Resources.SettingsCRC, 
                SettingsCrc.ToString("X4"));
            AddFieldToStringBuilder(sb, Properties.Resources.WireSettingsCRC, 
                WireSettingsCrc.ToString("X4"));
            AddFieldToStringBuilder(sb, Properties.Resources.XmlCRC, 
                CalibrationTableCrc.ToString("X4"));
            AddFieldToStringBuilder(sb, Properties.Resources.NodeExPack_Device_id, 
                NodeSerialId.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return sb.ToString();
        }
    }
}
