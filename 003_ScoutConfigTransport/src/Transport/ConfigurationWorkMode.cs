using Scout.MT600.Packs.Enums;

namespace ScoutConfig.Transport.Transport
{
    /// <summary>
    /// Work modes the sensor link asks for. The value is the byte of the work-mode command
    /// (SetWorkModePack.WorkMode).
    /// </summary>
    public enum ConfigurationWorkMode : byte
    {
        /// <summary>
        /// Режим ретранслятора: the terminal passes the sensor bus through.
        /// </summary>
        SlaveWorkMode = (byte)WorkModes.Slv,
        /// <summary>
        /// Режим обновления прошивки.
        /// </summary>
        UpdateFirmwareMode = (byte)WorkModes.StartFirmwareUpdate
    }
}
