namespace Scout.MT600.Packs.Enums
{
    /// <summary>
    /// Режимы работы устройства.
    /// </summary>
	public enum WorkModes : byte
	{
        /// <summary>
        /// Запущен программный сброс устройства.
        /// </summary>
		Off = 0x00,
        /// <summary>
        /// Ожидание команды на запуск.
        /// </summary>
		Cmd = 0x01,
        /// <summary>
        /// Рабочий процесс.
        /// </summary>
		Wrk = 0x02,
        /// <summary>
        /// Режим ретранслятора.
        /// </summary>
		Slv = 0x03,
        /// <summary>
        /// Режим калибровки.
        /// </summary>
		Clb = 0x04,
        /// <summary>
        /// Режим производственной калибровки.
        /// </summary>
		PClb = 0x05,

		// The names the serial transport gives the modes it sets: normal work (also its "no
		// change" mark), the command mode that writes need, the data mode of live readings, the
		// waiting state after a node is first heard, and the two firmware-update modes.
		Default = Wrk,
		PackTransportMode = Cmd,
		Scanning = Slv,
		PreloadResetWaving = Off,
		StartFirmwareUpdate = 0x06,
		StopFirmwareUpdate = 0x07
	}
}
