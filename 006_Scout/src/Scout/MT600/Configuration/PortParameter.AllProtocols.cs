using System;
using System.Collections.Generic;

namespace Scout.MT600.Configuration
{
    public partial class PortParameterType
    {
        /// <summary>
        /// A parameter that applies to every protocol.
        /// </summary>
        public PortParameterType(string name, string caption, string tip, int minValue, int maxValue, string measuringEnds,
            Type type, object defaultValue, double factor, byte canBaseVersion)
            : this(name, caption, tip, minValue, maxValue, measuringEnds, type, defaultValue, factor, new List<Protocols>(), canBaseVersion)
        {
        }
    }
}
