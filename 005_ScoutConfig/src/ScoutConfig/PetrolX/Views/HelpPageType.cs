namespace ScoutConfig.PetrolX.Views
{
    /// <summary>
    /// Help topics, stored as a byte. The values start at 1, so 0 is not a defined topic. Existing
    /// numbers should stay fixed if they are persisted or passed between components.
    /// </summary>
    public enum HelpPageType:byte
    {
        /// <summary>
        /// Фильтрация частотных сигналов
        /// </summary>
        FrqFiltration = 1,
        /// <summary>
        /// Пустой резервуар
        /// </summary>
        SetEmpty = 2,
        /// <summary>
        /// Полный резервуар
        /// </summary>
        SetFull = 3,
        /// <summary>
        /// Ошибка подключения
        /// </summary>
        ConnectionError = 4,
        /// <summary>
        /// Подтягивающий резистор
        /// </summary>
        PullUp = 5,
        /// <summary>
        /// Тип сигнала
        /// </summary>
        SignalType = 6,
        /// <summary>
        /// Фильтрация PrivaDor
        /// </summary>
        PrivaDorFiltration = 7,
        /// <summary>
        /// Фильтрация ЛЛС
        /// </summary>
        LlsFiltration = 8,
        /// <summary>
        /// Ошибка инициализации порта
        /// </summary>
        PortError = 9,
        /// <summary>
        /// Ошибка аналоговых значений
        /// </summary>
        AnalogError = 10,
        /// <summary>
        /// Ошибка частоты
        /// </summary>
        FrqError = 11,
        /// <summary>
        /// Ошибка датчика температуры
        /// </summary>
        TemperatureError = 12,
        /// <summary>
        /// Сетевой номер устройства
        /// </summary>
        NetNumber=13,
        /// <summary>
        /// Общая ошибка
        /// </summary>
        GeneralError = 14
    }

    /// <summary>
    /// Интерфейс для работы с помощью
    /// </summary>
    public interface IHelpService
    {
        /// <summary>
        /// Показать определённую страницу помощи
        /// </summary>
        /// <param name="pageType">Тип страницы</param>
        void ShowHelp(HelpPageType pageType);
    }
}
