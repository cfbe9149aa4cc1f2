namespace ScoutConfig.Terminal
{
    /// <summary>
    /// A scout main work mode.
    /// </summary>
    public enum VirtualWorkMode
    {
        /// <summary>
        /// Values are explicit and not contiguous: WaitingConnection is 0xff and Connected is 0xf4,
        /// set apart from the modes 0x00 to 0x04.
        /// </summary>
        Off = 0x00,
        Command = 0x01,
        Work = 0x02,
        Slave = 0x03,
        Calibration = 0x04,
        WaitingConnection = 0xff,
        Connected = 0xf4
    }
}
