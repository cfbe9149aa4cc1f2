using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;

namespace Scout.MT600.Packs
{
    /// <summary>
    /// Пакет запроса/ответа передачи файла на рабочий узел
    /// </summary>
    public class FileTransferPack: BasePack
    {
        /// <summary>
        /// Тип файла
        /// </summary>
        public TransferFileType FileType { get; set; }

        /// <summary>
        /// Смещение
        /// </summary>
        public uint Offset { get; set; }

        /// <summary>
        /// данные
        /// </summary>
        public byte[] Dump { get; set; }

        /// <summary>
        /// Размер данных для требуемой передачи
        /// </summary>
        public ushort? RequestFileSize { get; set; }

        /// <summary>
        /// Является ли запросом
        /// </summary>
        public bool IsRequest { get; set; }

        /// <summary>
        /// Считывание пака из потока
        /// </summary>
        /// <param name="br"></param>
        /// <param name="size"></param>
        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            // The header is a type byte, a 4-byte offset and a 2-byte size, and it is read the
            // same way for requests and answers. IsRequest must be set before this call, because
            // it alone decides how the rest is parsed.
            FileType = (TransferFileType) br.ReadByte();
            Offset = br.ReadUInt32();
            var fileSize = br.ReadUInt16();
            if (IsRequest)
            {
                // In a request the size field is kept as the requested amount, not as the length
                // of the bytes that follow.
                RequestFileSize = fileSize;
                switch (FileType)
                {
                    // A day-info request always carries 4 bytes, whatever the size field says.
                    case TransferFileType.TahoDayInfo:
                        Dump = br.ReadBytes(4);
                        break;
                    case TransferFileType.TahoCardInfo:
                        // The first byte chooses the layout. A value of 0 is followed by one more
                        // byte, so Dump is 2 bytes. Any other value is followed by 16 bytes, so
                        // Dump is 17. The selector byte is kept at Dump[0] in both cases.
                        var type = br.ReadByte();
                        if (type == 0)
                        {
                            Dump = new byte[2];
                            Dump[0] = type;
                            Dump[1] = br.ReadByte();
                            break;
                        }
                        var dump = br.ReadBytes(16);
                        Dump = new byte[17];
                        Dump[0] = type;
                        for (int i = 0; i < dump.Length; i++)
                        {
                            Dump[i+1] = dump[i];
                        }
                        break;
                    default:
                        // Other request types carry no data on the wire. Dump is only a
                        // zero-filled buffer of the requested size, and nothing more is read from
                        // the stream.
                        Dump = new byte[fileSize];
                        break;
                }
            }
            else
            {
               // In an answer the size field gives the exact number of data bytes that follow.
               Dump = br.ReadBytes(fileSize);
            }
        }

        /// <summary>
        /// Возвращает байты самого пака без заголовка
        /// </summary>
        /// <returns></returns>
        public override List<byte> GetDataBytes()
        {
            // Field order mirrors the reader: type byte, 4-byte offset, 2-byte size, then the
            // data.
            var result = new List<byte>() { (byte)FileType };
            result.AddRange(Offset.ToByteArray());
            // A request with RequestFileSize set sends that value as the size, not Dump.Length.
            // Dump is still appended below if it is non-empty.
            if (IsRequest && RequestFileSize != null)
            {
                result.AddRange(RequestFileSize.Value.ToByteArray());
            }
            else
            {
                if (Dump !=null)
                    result.AddRange(ByteArrayConverter.ToByteArray((ushort)Dump.Length));
                else
                {
                    // A null Dump is sent as a size of zero.
                    result.Add(0);
                    result.Add(0);
                }
            }
            // Null and empty Dump both add nothing after the header.
            if (Dump != null && Dump.Length > 0)
            {
                result.AddRange(Dump);
            }
            return result;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.FileTransferPack_FileTypeCaption,
                                    FileType.ToString());
            AddFieldToStringBuilder(sb, Properties.Resources.FileTransferPack_OffsetCaption,
                                    Offset.ToString());
            if (Dump != null)
            {
                AddFieldToStringBuilder(sb, Properties.Resources.DumpSize, Dump.Length.ToString());
                AddFieldToStringBuilder(sb, Properties.Resources.Dump,
                                        HexStringConverter.ToPrintableHexString(Dump));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Типы файлов пересылки
    /// </summary>
    // Another numbering of TransferFileType, out of the build: the one the program uses stands in
    // Packs/TransferFileType.cs.
#if TRANSFER_FILE_TYPE_OTHER_VERSION
    public enum TransferFileType 
    {
        /// <summary>
        /// Each value is the type byte sent on the wire.
        /// </summary>
        Firmware = 0x01,
        CalibrationTable = 0x02,
        IdList = 0x03,
        MainSettings = 0x04,
        WireSettings = 0x05,
        OnePortSettings = 0x06,
        TahoDayInfo = 0x07,
        TahoCardInfo = 0x08,
        OnePortSettingsObsolete = 0xFF
    }
#endif

    /// <summary>
    /// Расширения для типов передаваемых файлов
    /// </summary>
    public static class TransferFileTypeHelper
    {
        /// <summary>
        /// Возвращает имя типа файла
        /// </summary>
        /// <param name="fileType"></param>
        /// <returns></returns>
        public static string ToCaption(this TransferFileType fileType)
        {
            // Types with no case here fall back to the enum name: TahoDayInfo, TahoCardInfo, and
            // any undefined byte value.
            switch (fileType)
            {
                case TransferFileType.Firmware:
                    return Properties.Resources.TransferFileType_FirmwareCaption;
                case TransferFileType.CalibrationTable:
                    return Properties.Resources.TransferFileType_CalibrationTableCaption;
                case TransferFileType.IdList:
                    return Properties.Resources.TransferFileType_IdListCaption;
                case TransferFileType.MainSettings:
                    return Properties.Resources.TransferFileType_MainSettingsCaption;
                case TransferFileType.WireSettings:
                    return Properties.Resources.TransferFileType_WireSettingsCaption;
                case TransferFileType.OnePortSettings:
                    return Properties.Resources.TransferFileType_OnePortSettingsCaption;
                case TransferFileType.OnePortSettingsObsolete:
                    return Properties.Resources.TransferFileType_OnePortSettingsObsoleteCaption;
            }
            return fileType.ToString();
        }
    }
}
