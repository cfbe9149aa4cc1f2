using System.Collections.Generic;
using Scout.Common;

namespace Scout.MT600.Configuration
{
    /// <summary>
    /// Класс описания возможностей управляющего устройства
    /// </summary>
    public class DeviceCapability
    {
        /// <summary>
        /// Starts with an empty wire list, so callers can add to Wires without a null check;
        /// MainPreferences gets no list here and stays null until something assigns it.
        /// </summary>
        public DeviceCapability()
        {
            // Wires has a public setter, so a caller can later replace this list with null; only a
            // freshly built instance is sure to hold a list.
            Wires = new List<WireCapabilities>();
            // The feature-request protocol version defaults to 1 rather than 0, so a capability
            // that never has its version set still reads as the first protocol version.
            ParserVersion = 1;
        }
        /// <summary>
        /// Провода описаннеы как WireCapability
        /// </summary>
        public List<WireCapabilities> Wires { get; set; }
        /// <summary>
        /// Тилп устройства
        /// </summary>
        public byte DeviceType { get; set; }
        /// <summary>
        /// Версия прошивки
        /// </summary>
        public byte FirmwareVersion { get; set; }
        /// <summary>
        /// Версия "железки"
        /// </summary>
        public byte HardwareVersion { get; set; }
        /// <summary>
        /// Версия протокола запроса фичей
        /// </summary>
        public byte ParserVersion { get; set; }
        /// <summary>
        /// Размер блока памяи для ПО
        /// </summary>
        public uint FwBlockSize { get; set; }
        /// <summary>
        /// Что читать с устройства
        /// </summary>
        public List<MainPreferenceType> MainPreferences { get; set; }
        /// <summary>
        /// Название пойнта
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Описание возможностей
        /// </summary>
        public string Tip { get; set; }
        /// <summary>
        /// Максимальная длина фичей в байтах
        /// </summary>
        public int MaxSettingsLenght { get; set; }
        /// <summary>
        /// Уникальный номер (ид анализатора)
        /// </summary>
        public ushort Identificator { get; set; }
        /// <summary>
        /// Количество столбцов разъёмов
        /// </summary>
        public ushort ConnectorColumnsCount { get; set; }
        /// <summary>
        /// Версия лога отладки
        /// </summary>
        public byte DebugLogVersion { get; set; }
        /// <summary>
        /// Протокол обмена данными по CAN шине
        /// </summary>
        public byte CanBaseVersion { get; set; }
        /// <summary>
        /// Заморожена ли задача на устройстве
        /// </summary>
        public bool IsFixed { get; set; }
    }
}
