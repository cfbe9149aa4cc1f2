/*
 * Turns a VirtualWorkMode into its localized status text from the application resources, with one
 * resource string per listed mode.
 */
using ScoutConfig.Properties;

namespace ScoutConfig.Terminal
{
    public static class VirtualWorkModeExtension
    {
        public static string ToLocalizationString(this VirtualWorkMode workMode)
        {
            switch(workMode)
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
                // Any other value falls back to the enum name, or to its number when the value has
                // no named member, so new modes show unlocalized text instead of failing.
                default:
                    return workMode.ToString();
            }
        }

    }
}
