/*
 * Byte-sized enumerations describing camera files: which cameras are involved, the kind of file,
 * and why it was recorded.
 */
using System;

namespace Scout.MT600.Packs
{
    /// <summary>
    /// Номер камеры
    /// </summary>
    [Flags]
    public enum CameraNumber : byte
    {
        /// <summary>
        /// Values are single bits, so cameras combine with OR; for example Camera1 | Camera3 is 5,
        /// and None (0) means no camera.
        /// </summary>
        None = 0,
        Camera1 = 1,
        Camera2 = 2,
        Camera3 = 4,
        Camera4 = 8,
    }

    /// <summary>
    /// Тип файла
    /// </summary>
    public enum FileTypeMask : byte
    {
        Image = 0,
        Video = 1,
        Gpx = 2,
    }

    /// <summary>
    /// Причина записи
    /// </summary>
    public enum RecordReason : byte
    {
        None = 0,
        OnRequest = 1,
        Acceleration = 2,
        Braking = 3,
        Turn = 4,
        HittingSuspension = 5,
        ExceededCriticalSpeed = 6,
        AbortingCriticalSpeed = 7,
        Accident = 8,
        MoveWithNotFastenedSeatBelt = 9,
        StartRecordingCamera = 10,
        AlarmButton = 11,
        Timeout = 12,
    }
}
