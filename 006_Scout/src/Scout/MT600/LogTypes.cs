namespace Scout.MT600
{
    /// <summary>
    /// Тип записи журнала данных
    /// </summary>
    public enum LogTypes : byte
    {
        /// <summary>
        /// Пустой тип сообщения
        /// </summary>
        Default = 0x00,
        /// <summary>
        /// Сообщение о ошибке
        /// </summary>
        Error = 0x01,
        /// <summary>
        /// Сообщение о ошибке Crc
        /// </summary>
        CrcError = 0x02,
        /// <summary>
        /// Сообщение об ошибке приема подтверждения
        /// </summary>
        AckError = 0x03,
        /// <summary>
        /// Сообщение об ожидании подтверждения
        /// </summary>
        NoAnswer = 0x04,
        /// <summary>
        /// Сообщение о посыле собственного сообщения
        /// </summary>
        OwnMessage = 0x05,
        /// <summary>
        /// Сообщение, информирующее о посылке нового слова данных
        /// </summary>
        Settings = 0x06,
        /// <summary>
        /// Сообщение, информирующее о изменении режима работы
        /// </summary>
        WorkMode = 0x07,
        /// <summary>
        /// Сообщение о подключении устройства
        /// </summary>
        DeviceConnect = 0x08,
        /// <summary>
        /// Сообщение об отключении устройства
        /// </summary>
        DeviceDisconnect = 0x09,
        /// <summary>
        /// Сообщение-ответ от блока
        /// </summary>
        Answer = 0x0A,
        Full = 0x0B,
        FullError = 0x0C,
        /// <summary>
        /// Строка отладочных данных с комментарием терминала (оканчивается на "!")
        /// </summary>
        CommentaryLine = 0x0D,
        /// <summary>
        /// Строка отладочных данных без выделения
        /// </summary>
        ClearTransparentRow = 0x0E
    }
}
