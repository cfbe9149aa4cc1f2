/*
 * Turns each named VirtualWorkMode value into its localized status text from the application's
 * resource strings, for display.
 */
using ScoutConfig.Main.Properties;

namespace ScoutConfig.Terminal
{
    public static class VirtualWorkModeExtension
    {
        public static string ToLocalizationString(this VirtualWorkMode workMode)
        {
            switch (workMode)
            {
                case VirtualWorkMode.Off:
                    return Resources.TerminalVirtualWorkModeStatuses_OFF;
                case VirtualWorkMode.Work:
                    return Resources.TerminalVirtualWorkModeStatuses_WRK;
                case VirtualWorkMode.Slave:
                    return Resources.TerminalVirtualWorkModeStatuses_SLV;
                case VirtualWorkMode.Command:
                    return Resources.TerminalVirtualWorkModeStatuses_CMD;
                case VirtualWorkMode.Calibration:
                    return Resources.TerminalVirtualWorkModeStatuses_CLB;
                case VirtualWorkMode.Connected:
                    return Resources.TerminalVirtualWorkModeStatuses_Connection;
                case VirtualWorkMode.WaitingConnection:
                    return Resources.TerminalVirtualWorkModeStatuses_WaitingConnection;
            }
            // A value not covered by the switch falls back to the enum's own ToString, which gives
            // its name or, for an undefined value, its number, so the method never returns through
            // an exception.
            return workMode.ToString();
        }
    }
}
