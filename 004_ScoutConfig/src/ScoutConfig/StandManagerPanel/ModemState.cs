namespace ScoutConfig.StandManagerPanel
{

    /// <summary>
    /// An enum representing the modem state.
    /// </summary>
    public enum ModemState : byte
    {
        /// <summary>
        /// Backed by a byte with explicit values from 0x00 to 0x05; NoData is 0x00 and so is the
        /// default value.
        /// </summary>
        NoData = 0x00,
        NoNetwork = 0x01,
        SignalIsZero = 0x02,
        NoConnection = 0x03,
        Connecting = 0x04,
        Connected = 0x05
    }
}
