namespace ScoutConfig.Transport.Transport
{
    /// <summary>
    /// Wires of a fuel-level sensor. A wire of the device's capability has the type whose member
    /// name equals the wire's name; the values are not port numbers.
    /// </summary>
    public enum PetrolXWireType
    {
        /// <summary>
        /// Уровень топлива
        /// </summary>
        IntensityFuelLevel,
        /// <summary>
        /// Частота
        /// </summary>
        Frequency,
        /// <summary>
        /// Температура
        /// </summary>
        Temperature,
        /// <summary>
        /// Уровень по протоколу ЛЛС
        /// </summary>
        IntensityLLS,
        /// <summary>
        /// Измеренное значение
        /// </summary>
        Source,
        /// <summary>
        /// Флаги ошибок
        /// </summary>
        ErrorFlags,
        /// <summary>
        /// Настройки измерения: пустой и полный бак, температура, фильтрация
        /// </summary>
        PetrolXSettingsWire,
        /// <summary>
        /// Настройки частотного выхода
        /// </summary>
        PetrolXFrequencySettingsWire,
        /// <summary>
        /// Настройки выхода ЛЛС
        /// </summary>
        OmnicommSettingsWire,
        /// <summary>
        /// Настройки выхода PrivaDor
        /// </summary>
        PrivaDor
    }
}
