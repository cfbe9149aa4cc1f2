using System.IO;

namespace Scout.MT600.Packs
{
    /// <summary>
    /// Настройки одно-канального устройства
    /// </summary>
    public class OnePortSettings
    {
        /// <summary>
        /// Версия прошивки
        /// </summary>
        public byte FirmwareVersion { get; set; }
        /// <summary>
        /// Номер порта
        /// </summary>
        public byte PortNumber { get; set; }

        /// <summary>
        /// Возвращает массив байтов самой настройки, для дальнейшей записи в файл
        /// </summary>
        /// <returns></returns>
        public byte[] GetData()
        {
            // Only FirmwareVersion is written, so the result is always 1 byte long.
            byte[] result;
            using (var ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(FirmwareVersion);
                }
                // MemoryStream.ToArray still works after the writer has closed the stream, so
                // reading the bytes here is valid.
                result = ms.ToArray();
            }
            return result;
        }

        public static OnePortSettings CreatePackFromByteArray(byte[] data)
        {
            // Returns an instance holding default values.
            var result = new OnePortSettings();
            return result;
        }
    }

}
