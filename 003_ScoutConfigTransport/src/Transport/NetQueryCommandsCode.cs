using Scout.MT600.Packs.Enums;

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
        RemoteCalibrate = (ushort)PackType.CalibrateParameter,
        /// <summary>
        /// PackType.Settings: the main settings dump (MainSettingsDataPack).
        /// </summary>
        RemoteSettingsRead = (ushort)PackType.Settings,
        /// <summary>
        /// PackType.WiresSettings: the wire settings dump (WireSettingsDataPack).
        /// </summary>
        RemoteWiresSettingsRead = (ushort)PackType.WiresSettings
    }
}
