/*
 * Holds one log line for display: its text, a timestamp, a log category and the color the line is
 * drawn in. Every time LogType is set, the color is recomputed from the category through the
 * ToColor extension, so whichever of LogType or Color is assigned last decides the color.
 */
namespace ScoutConfig.SharedClasses 
{
    using Scout.MT600;
    using System.Windows.Media;
    using System;
    using System.Runtime.CompilerServices;

    public class DataLogItem 
    {
        private Color _color;
        private LogTypes _logType;

        public Color Color 
        { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _color; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _color = value; } 
        }
        /// <summary>
        /// No constructor sets this, so it stays DateTime.MinValue until a caller assigns it.
        /// </summary>
        public DateTime Date { [MethodImpl(MethodImplOptions.NoInlining)] get ; [MethodImpl(MethodImplOptions.NoInlining)] set ; }
        public string LogString { [MethodImpl(MethodImplOptions.NoInlining)] get ; [MethodImpl(MethodImplOptions.NoInlining)] set ; }

        public LogTypes LogType 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _logType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                    _logType = value;
                    _color = LogType.ToColor();
                }
        }

        public string ColorString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Color.ToString(); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataLogItem(string logString)
            :this(logString, LogTypes.Default)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataLogItem(string logString, LogTypes logtype)
        {
            LogString = logString;
            LogType = logtype;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataLogItem(string logString, LogTypes logtype, Color color)
        {
            LogString = logString;
            LogType = logtype;
            // Assigned after LogType so that the explicit color replaces the one the LogType
            // setter just derived.
            Color = color;
        }
    }
}
