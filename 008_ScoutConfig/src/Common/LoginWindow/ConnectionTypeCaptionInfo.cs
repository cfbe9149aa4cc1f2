/*
 * Ties a connection type to a display name and the action that starts it with the given
 * MainAppPreferences. All three values are set once in the constructor and cannot change later.
 */
using System;
using ScoutConfig.Common.LoginWindow.Settings;

namespace ScoutConfig.Common.LoginWindow
{
    public class ConnectionTypeCaptionInfo
    {
        public ConnectionTypeCaptionInfo(ConnectionType connectionType, string name, Action<MainAppPreferences> startAction)
        {
            ConnectionType = connectionType;
            Name = name;
            StartAction = startAction;
        }

        public ConnectionType ConnectionType { get; private set; }       
        public string Name { get; private set; }


        public Action<MainAppPreferences> StartAction { get; private set; }
    }
}
