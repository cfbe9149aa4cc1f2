namespace ScoutConfig.Transport.Transport
{
    /// <summary>
    /// Work modes the sensor link asks for. The value is the byte of the work-mode command
    /// (SetWorkModePack.WorkMode).
    /// </summary>
    public enum ConfigurationWorkMode : byte
    {
        /// <summary>
        /// Режим ретранслятора (WorkModes.Slv): the terminal passes the sensor bus through.
        /// </summary>
        SlaveWorkMode = 0x03,
        /// <summary>
        /// Режим обновления прошивки. The first code after the modes 0x00 to 0x05 of WorkModes.
        /// </summary>
        UpdateFirmwareMode = 0x06
    }
}
