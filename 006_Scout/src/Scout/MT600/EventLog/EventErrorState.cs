namespace Scout.MT600.EventLog
{
    /// <summary>
    /// Уровень важности сообщения
    /// </summary>
    public enum EventErrorState : byte
    {
        /// <summary>
        /// 0-usual record
        /// </summary>
        Usual = 0x00,
        /// <summary>
        /// 1-Notification
        /// </summary>
        Notification = 0x01,
        /// <summary>
        /// 2-Fault
        /// </summary>
        Error = 0x02,
        /// <summary>
        /// 3-Information
        /// </summary>
        Information = 0x03,
        /// <summary>
        /// 4-Entry arrived
        /// </summary>
        SourceData = 0x04
    }
}
