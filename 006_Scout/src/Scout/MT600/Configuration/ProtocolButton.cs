/*
 * Plain data holder with three settable strings, Name, Tip and ScriptText, and no behavior.
 */
using System;

namespace Scout.MT600.Configuration
{
    public class ProtocolButton
    {
        #region Свойства

        public String Name { get; set; }
        public String Tip { get; set; }
        public String ScriptText { get; set; }

        #endregion

        #region Общедоступные методы

        #endregion
    }
}
