using System;
using System.IO;

namespace Scout.MT600.Common
{
    public static class Constants
    {
        /// <summary>
        /// The capabilities database beside the program.
        /// </summary>
        public static readonly string ScoutDataBaseCapabilitiesFullPath =
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScoutDataBase.xml");
    }
}
