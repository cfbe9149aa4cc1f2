/*
 * Defines the fixed palette of WPF colors used to draw log lines, with one property per log
 * category, and LogTypeExtention.ToColor picks among them. Color is a struct, so each getter hands
 * callers their own copy and they cannot change the palette.
 */
namespace ScoutConfig.SharedClasses 
{
    using System.Windows.Media;
    using System.Runtime.CompilerServices;

    public static class LogColors
    {
        /// <summary>
        /// FromRgb sets alpha to 255, so this color is fully opaque like the named colors below. It
        /// is also the fallback for log types that have no mapping.
        /// </summary>
        public static Color Default
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Color.FromRgb(63, 176, 235); }
        }

        public static Color Error
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Colors.Red; }
        }

        public static Color CrcError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Colors.OrangeRed; }
        }

        public static Color AckError
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Colors.PaleVioletRed; }
        }

        public static Color NoAnswer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Colors.Sienna; }
        }

        public static Color OwnMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Colors.DarkGray; }
        }

        public static Color Settings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Colors.BlueViolet; }
        }

        public static Color WorkMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Colors.CadetBlue; }
        }

        public static Color DeviceConnect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Colors.Green; }
        }

        public static Color DeviceDisconnect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Colors.Yellow; }
        }
    }
}
