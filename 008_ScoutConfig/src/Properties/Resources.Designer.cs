namespace ScoutConfig.Common.Properties {
    using System;


    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ScoutConfig.Common.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string ConnectionTypeWindow_CheckConnectionType {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_CheckConnectionType", resourceCulture);
            }
        }

        internal static string ConnectionTypeWindow_ConnectTypeChecking {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_ConnectTypeChecking", resourceCulture);
            }
        }

        internal static string ConnectionTypeWindow_LanguageLabel {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_LanguageLabel", resourceCulture);
            }
        }

        internal static string ConnectionTypeWindow_ServerProfilies {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_ServerProfilies", resourceCulture);
            }
        }

        internal static string ConnectionTypeWindow_btnAppPreferencesCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_btnAppPreferencesCaption", resourceCulture);
            }
        }

        internal static string ConnectionTypeWindow_btnUpdateComPortListTip {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_btnUpdateComPortListTip", resourceCulture);
            }
        }

        internal static string ConnectionTypeWindow_grbLocalPreferencesCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_grbLocalPreferencesCaption", resourceCulture);
            }
        }

        internal static string ConnectionTypeWindow_grbServerPreferencesCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_grbServerPreferencesCaption", resourceCulture);
            }
        }

        internal static string ConnectionTypeWindow_grbTypeOfConnectionCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_grbTypeOfConnectionCaption", resourceCulture);
            }
        }

        internal static string ConnectionTypeWindow_lblComPortCaption {
            get {
                return ResourceManager.GetString("ConnectionTypeWindow_lblComPortCaption", resourceCulture);
            }
        }

        internal static string ConnectionWindow_Title {
            get {
                return ResourceManager.GetString("ConnectionWindow_Title", resourceCulture);
            }
        }

        internal static string ErrorLogClass_ErrorString {
            get {
                return ResourceManager.GetString("ErrorLogClass_ErrorString", resourceCulture);
            }
        }

        internal static string LogView_NoDataToCreateLogFile {
            get {
                return ResourceManager.GetString("LogView_NoDataToCreateLogFile", resourceCulture);
            }
        }

        internal static string MainWindow_CantDeleteFile {
            get {
                return ResourceManager.GetString("MainWindow_CantDeleteFile", resourceCulture);
            }
        }

        internal static string MainWindow_ConfigProfileFile {
            get {
                return ResourceManager.GetString("MainWindow_ConfigProfileFile", resourceCulture);
            }
        }

        internal static string MainWindow_FileNotFound {
            get {
                return ResourceManager.GetString("MainWindow_FileNotFound", resourceCulture);
            }
        }

        internal static string MainWindow_SaveDataLogFile {
            get {
                return ResourceManager.GetString("MainWindow_SaveDataLogFile", resourceCulture);
            }
        }

        internal static string MainWindow_TextFileType {
            get {
                return ResourceManager.GetString("MainWindow_TextFileType", resourceCulture);
            }
        }

        internal static string SettingsWindow_CreateProfile {
            get {
                return ResourceManager.GetString("SettingsWindow_CreateProfile", resourceCulture);
            }
        }

        internal static string SettingsWindow_DeleteProfileQuestion {
            get {
                return ResourceManager.GetString("SettingsWindow_DeleteProfileQuestion", resourceCulture);
            }
        }

        internal static string SettingsWindow_EnterprofileName {
            get {
                return ResourceManager.GetString("SettingsWindow_EnterprofileName", resourceCulture);
            }
        }

        internal static string SettingsWindow_NoProfileNotification {
            get {
                return ResourceManager.GetString("SettingsWindow_NoProfileNotification", resourceCulture);
            }
        }

        internal static string SettingsWindow_ProfileIsExist {
            get {
                return ResourceManager.GetString("SettingsWindow_ProfileIsExist", resourceCulture);
            }
        }

        internal static string SettingsWindow_ProfileRemove {
            get {
                return ResourceManager.GetString("SettingsWindow_ProfileRemove", resourceCulture);
            }
        }
    }
}
