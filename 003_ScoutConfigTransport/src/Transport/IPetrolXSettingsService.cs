using System;

namespace ScoutConfig.Transport.Transport
{
    /// <summary>
    /// Operations on a found fuel-level sensor that the settings view needs: firmware update,
    /// writing the wire settings and calibrating a parameter.
    /// </summary>
    public interface IPetrolXSettingsService
    {
        /// <summary>
        /// updateTaskState receives the progress of the upload, from 0 to 1.
        /// </summary>
        bool UpdateFirmware(byte[] firmware, TimeSpan timeOut, Action<double> updateTaskState = null);

        bool WriteSettings(PetrolXDevice petrolXDevice, TimeSpan waitingTimeout);

        /// <summary>
        /// parameterType is the byte carried by the calibration command.
        /// </summary>
        bool CalibrateParameter(PetrolXDevice petrolXDevice, byte parameterType);
    }
}
