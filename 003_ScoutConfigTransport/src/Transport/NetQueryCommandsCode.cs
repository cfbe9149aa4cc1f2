namespace ScoutConfig.Transport.Transport
{
    /// <summary>
    /// Pack types of the sensor link's commands and replies. Each value is the code of the
    /// matching PackType.
    /// </summary>
    public enum NetQueryCommandsCode : ushort
    {
        /// <summary>
        /// PackType.CalibrateParameter: one byte, the calibrated parameter.
        /// </summary>
        RemoteCalibrate = 0x7FE5,
        /// <summary>
        /// PackType.Settings: the main settings dump (MainSettingsDataPack).
        /// </summary>
        RemoteSettingsRead = 0x7FF7,
        /// <summary>
        /// PackType.WiresSettings: the wire settings dump (WireSettingsDataPack).
        /// </summary>
        RemoteWiresSettingsRead = 0x7FF8
    }
}
