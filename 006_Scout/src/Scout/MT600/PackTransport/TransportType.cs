namespace Scout.MT600.PackTransport
{
    /// <summary>
    /// Режимы транспортирования посылок
    /// </summary>
    public enum TransportType : byte
    {
        /// <summary>
        /// Посылка адресована устройству по протоколу без доп. информации.
        /// </summary>
        Local = 0,
        /// <summary>
        /// Server and Transfer take byte codes 1 and 2, after Local at 0.
        /// </summary>
        Server = 1,
        Transfer = 2
    }
}
