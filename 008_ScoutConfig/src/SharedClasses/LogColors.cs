/*
 * Fixed colours for each log category. ToColor reads them whenever a DataLogItem's type is set.
 */
using System.Windows.Media;

namespace ScoutConfig.SharedClasses
{
    public static class LogColors
    {
        public static Color Default
        {
            // The only colour built from RGB components. Each read returns a new Color value.
            get { return Color.FromRgb(63, 176, 235); }
        }

        public static Color Error
        {
            get { return Colors.Red; }
        }

        public static Color CrcError
        {
            get { return Colors.OrangeRed; }
        }

        public static Color AckError
        {
            get { return Colors.PaleVioletRed; }
        }

        public static Color NoAnswer
        {
            // NoAnswer and OwnMessage lines are hidden while ShowOnlyData is on, so this colour
            // and OwnMessage's show only with it off.
            get { return Colors.Sienna; }
        }

        public static Color OwnMessage
        {
            get { return Colors.DarkGray; }
        }

        public static Color Settings
        {
            get { return Colors.BlueViolet; }
        }

        public static Color WorkMode
        {
            get { return Colors.CadetBlue; }
        }

        public static Color DeviceConnect
        {
            get { return Colors.Green; }
        }

        public static Color DeviceDisconnect
        {
            get { return Colors.Yellow; }
        }
    }
}
