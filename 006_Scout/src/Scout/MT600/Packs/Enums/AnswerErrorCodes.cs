namespace Scout.MT600.Packs.Enums
{
    /// <summary>
    /// Типы ошибок для NAck-ответа.
    /// </summary>
    public enum AnswerErrorCodes : byte
    {
        /// <summary>
        /// Параметры посланной команды не отличались от текущих параметров настроек.
        /// </summary>
        Ask = 0x00,
        /// <summary>
        /// Параметры посланной команды отличались от текущих параметров настроек.
        /// </summary>
        Nask = 0x01,
        /// <summary>
        /// Нет данных для выражения команды.
        /// </summary>
        NoData = 0x02,
        /// <summary>
        /// Параметры выполнения команды неправильны, например неверное значение страницы для чтения памяти.
        /// </summary>
        Invalidparams = 0x03,
        /// <summary>
        /// Неизвестная ошибка.
        /// </summary>
        Unknown = 0x04,
        /// <summary>
        /// Устройство занято, идет выполнение предыдущей команды.
        /// </summary>
        CommandInProcessing = 0x05,
        /// <summary>
        /// Устройство находится в состоянии, в котором выполнить данную команду невозможно.
        /// </summary>
        UnknownState = 0x06,
        /// <summary>
        /// Устройство находится в состоянии сбоя. Необходимо выполнить команду на сброс ошибки.
        /// </summary>
        ErrorInProcessing = 0x07,
        /// <summary>
        /// Нет ответа.
        /// </summary>
        NoAnswer = 0x08,
        /// <summary>
        /// Неверный пароль.
        /// </summary>
        WrongPassword = 0x09,
        /// <summary>
        /// Роутер закрыл сокет
        /// </summary>
        SocketClosed = 0x0A,
        /// <summary>
        /// The codes run without gaps from 0x00 to 0x0C. The number is the value carried in the
        /// NAck answer, so existing members must keep their values.
        /// </summary>
        ResetNeeded = 0x0B,
        /// <summary>
        /// This is the last defined code, so a new error code would take 0x0D.
        /// </summary>
        UnknownFileType = 0x0C,

        // The names the serial transport checks answers by: accepted, a bad pack or block
        // checksum, and a setting the terminal refuses for now.
        Ok = Ask,
        BadChecksum = 0x0D,
        BadBlockCrc = 0x0E,
        SetupDenied = 0x0F
    }
}
