/*
 * Maps a log category to its display color from LogColors. DataLogItem calls it whenever its
 * LogType is set.
 */
using Scout.MT600;

namespace ScoutConfig.SharedClasses
{
    using System.Windows.Media;
    using System.Runtime.CompilerServices;

    public static class LogTypeExtention
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Color ToColor (this LogTypes logType)
        {
            switch(logType)
            {
                case LogTypes.AckError:
                    return LogColors.AckError;

                case LogTypes.CrcError:
                    return LogColors.CrcError;

                // Default is listed explicitly, though the default branch returns the same color.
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

                // Reached by any value without its own case, for example an integer cast to
                // LogTypes, which then shows in the Default color.
                default:
                    return LogColors.Default;
            }
        }
    }
}
