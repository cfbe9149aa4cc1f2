using System;
using System.IO;

namespace ScoutConfig.Common.LoginWindow.Settings
{
    public partial class MainAppPreferences
    {
        /// <summary>
        /// The settings file beside the program.
        /// </summary>
        public static string DefaultFilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScoutConfigSettings.xml"); }
        }

        /// <summary>
        /// After a change of language the default server profile is announced again, so that the
        /// views showing it draw it anew.
        /// </summary>
        public void ChangeLanguageDefaultProfile()
        {
            OnPropertyChanged("DefaultServerProfile");
        }
    }
}
