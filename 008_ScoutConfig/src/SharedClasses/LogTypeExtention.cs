/*
 * Maps a log type to its display colour from LogColors, so DataLogItem gets its colour from its
 * type.
 */
using System.Windows.Media;
using Scout.MT600;

namespace ScoutConfig.SharedClasses
{
    public static class LogTypeExtention
    {
        /// <summary>
        /// Called on every LogType assignment in DataLogItem. Types not listed here, such as
        /// Answer, get the Default colour.
        /// </summary>
        public static Color ToColor(this LogTypes logType)
        {
            // Each of the ten LogColors properties has exactly one case here. A new colour there
            // needs a case here, or its type falls to the default branch.
            switch (logType)
            {
                case LogTypes.AckError:
                    return LogColors.AckError;
                case LogTypes.CrcError:
                    return LogColors.CrcError;
                case LogTypes.Default:
                    return LogColors.Default;
                case LogTypes.DeviceConnect:
                    return LogColors.DeviceConnect;
                case LogTypes.DeviceDisconnect:
                    return LogColors.DeviceDisconnect;
                case LogTypes.Error:
                    return LogColors.Error;
                case LogTypes.NoAnswer:
                    return LogColors.NoAnswer;
                case LogTypes.OwnMessage:
                    return LogColors.OwnMessage;
                case LogTypes.Settings:
                    return LogColors.Settings;
                case LogTypes.WorkMode:
                    return LogColors.WorkMode;
                default:
                    return LogColors.Default;
            }
        }
    }
}
