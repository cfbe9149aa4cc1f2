namespace ScoutConfig.StandManagerPanel
{

    /// <summary>
    /// An enum representing the modem adapter state.
    /// </summary>
    public enum AdapterState
    {
        /// <summary>
        /// Explicit values from 0x00 to 0x04; Running is 0x00 and so is the default value.
        /// </summary>
        Running      = 0x00,
        Stopping     = 0x01,
        Stopped      = 0x02,
        Pausing      = 0x03,
        Paused       = 0x04,
    }
}
