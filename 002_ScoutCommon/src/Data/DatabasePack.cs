using System;

namespace Scout.Common.Data
{
    /// <summary>
    /// The last data a server holds for a terminal, as the configuration service hands it on.
    /// </summary>
    [Serializable]
    public class DatabasePack
    {
        /// <summary>
        /// When the data was received, in UTC.
        /// </summary>
        public DateTime DateTime { get; set; }
    }
}
