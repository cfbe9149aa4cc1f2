/*
 * One log line with its type, display colour and timestamp field, plus a parser that reads the
 * date and time from the start of the text. The colour follows the type unless a constructor
 * supplies one.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using Scout.MT600;

namespace ScoutConfig.SharedClasses
{
    public class DataLogItem
    {
        private Color _color;
        private LogTypes _logType;

        public Color Color
        {
            get { return _color; }
                set { _color = value; }
        }

        public DateTime Date { get; set; }

        public string LogString { get; set; }

        public LogTypes LogType
        {
            get { return _logType; }

            set
                {
                    _logType = value;
                    // Every type assignment overwrites the colour with that type's colour from
                    // ToColor.
                    _color = LogType.ToColor();
                }
        }

        public string ColorString
        {
            get { return Color.ToString(); }
        }

        public DataLogItem(string logString)
                : this(logString, LogTypes.Default)
        {
        }

        public DataLogItem(string logString, LogTypes logtype)
        {
            LogString = logString;

            LogType = logtype;
        }

        public DataLogItem(string logString, LogTypes logtype, Color color)
        {
            LogString = logString;
            // The type is set before the colour because the type setter would otherwise replace
            // the given colour.
            LogType = logtype;
            Color = color;
        }

        public bool TryGetDateTime(out DateTime dateTimeLogItem)
        {
            dateTimeLogItem = DateTime.MinValue;
            // The first two space-separated tokens are rejoined and parsed as date and time. A
            // time such as 7:04:09, with a one-digit hour, fails the two-digit pattern and passes
            // the second. On failure the method returns false and the out value is
            // DateTime.MinValue.
            var splitTime = LogString.Split(' ');

            if (splitTime.Length > 1)
            {
                var dtLogString = String.Format("{0} {1}", splitTime[0], splitTime[1]);

                if (DateTime.TryParseExact(dtLogString, "dd.MM.yyyy HH:mm:ss",
                                           CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeLogItem))
                {
                    return true;
                }

                if (DateTime.TryParseExact(dtLogString, "dd.MM.yyyy H:mm:ss",
                                           CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTimeLogItem))
                {
                    return true;
                }
            }

            return false;
        }

    }
}
