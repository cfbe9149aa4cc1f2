/*
 * Holds the application's user preferences as bindable properties and saves them to, and loads
 * them from, a flat XML file whose root element is ScoutConfigSettings. Each property setter
 * stores its value and raises PropertyChanged through OnPropertyChanged, so bound views refresh
 * when ReadFromFile applies loaded values. ReadFromDefaultFile builds an instance with the private
 * constructor and fills it through ReadFromFile, which parses into local variables first and only
 * then copies them onto the properties. WriteToDefaultFile passes DefaultFilePath to WriteToFile,
 * which writes the server profiles block first, the position ReadFromFile expects, followed by one
 * element per setting. Read and write errors are passed to ErrorLogClass.OnGetError instead of
 * being thrown to the caller.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using System.Xml.XPath;
using System.IO;

using ScoutConfig.Transport.Transport;

namespace ScoutConfig.Common.LoginWindow.Settings
{
    public partial class MainAppPreferences : INotifyPropertyChanged
    {
        private ObservableCollection<ServerProfile> _ServersProfilies;
        /// <summary>
        /// The setter reports only a change of the collection reference. ReadFromFile refills the
        /// existing collection instead of assigning a new one, so observers see item-level
        /// collection changes rather than this notification.
        /// </summary>
        public ObservableCollection<ServerProfile> ServersProfilies
        {
            get { return _ServersProfilies; }
            set
            {
                // This setter and the ones below raise PropertyChanged on every assignment, even
                // when the new value equals the old one.
                _ServersProfilies = value;
                this.OnPropertyChanged("ServersProfilies");
            }
        }

        private string _DefaultComPort;
        public string DefaultComPort
        {
            get { return _DefaultComPort; }
            set
            {
                _DefaultComPort = value;
                this.OnPropertyChanged("DefaultComPort");
            }
        }


        private ConnectionType _DefaultConnectionType;
        public ConnectionType DefaultConnectionType
        {
            get { return _DefaultConnectionType; }
            set
            {
                _DefaultConnectionType = value;
                this.OnPropertyChanged("DefaultConnectionType");
            }
        }



        private string _CultureName;
        public string CultureName
        {
            get { return _CultureName; }
            set
            {
                _CultureName = value;
                this.OnPropertyChanged("CultureName");
            }
        }

        private ServerProfile _DefaultServerProfile;
        public ServerProfile DefaultServerProfile
        {
            get { return _DefaultServerProfile; }
            set
            {
                _DefaultServerProfile = value;
                this.OnPropertyChanged("DefaultServerProfile");
            }
        }

        private ScoutConfig.Transport.Transport.ServerSettings.NetworkSettings _NetworkSettings;
        /// <summary>
        /// ReadFromFile never replaces this object. It copies the loaded proxy values into it
        /// member by member, so anyone holding this reference sees the new values.
        /// </summary>
        public ScoutConfig.Transport.Transport.ServerSettings.NetworkSettings NetworkSettings
        {
            get { return _NetworkSettings; }
            set
            {
                _NetworkSettings = value;
                this.OnPropertyChanged("NetworkSettings");
            }
        }

        private bool _IsPanelsFixed = false;



        public bool IsPanelsFixed
        {
            get { return _IsPanelsFixed; }
            set
            {
                _IsPanelsFixed = value;
                this.OnPropertyChanged("IsPanelsFixed");
            }
        }



        private bool _IsDataLogPanelVisible = false;

        public bool IsDataLogPanelVisible
        {
            get { return _IsDataLogPanelVisible; }
            set
            {
                _IsDataLogPanelVisible = value;
                this.OnPropertyChanged("IsDataLogPanelVisible");
            }
        }

        private bool _IsNetDataLogPanelVisible = false;

        public bool IsNetDataLogPanelVisible
        {
            get { return _IsNetDataLogPanelVisible; }
            set
            {
                _IsNetDataLogPanelVisible = value;
                this.OnPropertyChanged("IsNetDataLogPanelVisible");
            }
        }

        private bool _IsEventLogPanelVisible = false;

        public bool IsEventLogPanelVisible
        {
            get { return _IsEventLogPanelVisible; }
            set
            {
                _IsEventLogPanelVisible = value;
                this.OnPropertyChanged("IsEventLogPanelVisible");
            }
        }


        private bool _IsStandPanelVisible = false;
        
        public bool IsStandPanelVisible
        {
            get { return _IsStandPanelVisible; }
            set
            {
                _IsStandPanelVisible = value;
                this.OnPropertyChanged("IsStandPanelVisible");
            }
        }
        private bool _IsProfyStandPanel = false;

        public bool IsProfyStandPanel
        {
            get { return _IsProfyStandPanel; }
            set
            {
                _IsProfyStandPanel = value;
                this.OnPropertyChanged("IsProfyStandPanel");
            }
        }

        private bool _IsOpenedToFullScreenOnStart = false;
        public bool IsOpenedToFullScreenOnStart
        {
            get { return _IsOpenedToFullScreenOnStart; }
            set
            {
                _IsOpenedToFullScreenOnStart = value;
                this.OnPropertyChanged("IsOpenedToFullScreenOnStart");
            }
        }



        private bool _IsAutoRefreshLocalVersion = true;
        
        public bool IsAutoRefreshLocalVersion
        {
            get { return _IsAutoRefreshLocalVersion; }
            set
            {
                _IsAutoRefreshLocalVersion = value;
                this.OnPropertyChanged("IsAutoRefreshLocalVersion");
            }
        }

        /// <summary>
        /// The value 14 is also the fallback that ReadFromFile uses when the stored value is
        /// missing or not an integer.
        /// </summary>
        private int _HistoryDays = 14;

        public int HistoryDays
        {
            get { return _HistoryDays; }
            set
            {
                _HistoryDays = value;
                this.OnPropertyChanged("HistoryDays");
            }
        }

        private bool _HandshakeByte = false;

        public bool Handshake
        {
            get { return _HandshakeByte; }
            set
            {
                _HandshakeByte = value;
                this.OnPropertyChanged("Handshake");
            }
        }

        private bool _IsLogicScriptVisible = false;

        public bool IsLogicScriptVisible
        {
            get { return _IsLogicScriptVisible; }
            set
            {
                _IsLogicScriptVisible = value;
                this.OnPropertyChanged("IsLogicScriptVisible");
            }
        }

        private bool _IsOnlineCheckVisible = false;

        public bool IsOnlineCheckVisible
        {
            get { return _IsOnlineCheckVisible; }
            set
            {
                _IsOnlineCheckVisible = value;
                this.OnPropertyChanged("IsOnlineCheckVisible");
            }
        }

        /// <summary>
        /// Private, so instances are created only by members of this class, such as
        /// ReadFromDefaultFile. It seeds a non-null collection and a non-null NetworkSettings,
        /// which ReadFromFile needs because it calls Clear on the collection and sets members of
        /// NetworkSettings directly.
        /// </summary>
        private MainAppPreferences()
        {
            ServersProfilies = new ObservableCollection<ServerProfile>();
            DefaultComPort = "";
            DefaultConnectionType = ConnectionType.Local;
            CultureName = "ru-RU";
            DefaultServerProfile = null;
            NetworkSettings = new ScoutConfig.Transport.Transport.ServerSettings.NetworkSettings();
        }

        /// <summary>
        /// Loads settings in two phases: it parses into locals, then assigns every local to its
        /// property after the try block. A missing file therefore resets each setting to the local
        /// defaults. A parse error stops reading at the failing element, but the values gathered
        /// before it are still applied, and everything after it stays at its default.
        /// </summary>
        public void ReadFromFile(string fileName)
        {
            string cultureName = "ru-RU";
            ObservableCollection<ServerProfile> profilesList = new ObservableCollection<ServerProfile>();
            string defaultComPortName = "";
            ConnectionType defaultConnectionType = ConnectionType.Local;
            string defaultProfileName = "";
            // netSettings starts with Enabled false. A file without a NetworkSettings element
            // leaves the proxy disabled and the other proxy members at whatever a new
            // NetworkSettings holds.
            ScoutConfig.Transport.Transport.ServerSettings.NetworkSettings netSettings = new ScoutConfig.Transport.Transport.ServerSettings.NetworkSettings();
            netSettings.Enabled = false;

            bool isAutoRefreshLocalVersion = true;
            bool isEventLogPanelVisible = false;
            bool isDataLogPanelVisible = false;
            bool isNetDataLogPanelVisible = false;
            // Unlike the field initializer, which is false, the fallback for IsPanelsFixed here is
            // true. A missing file or a missing IsPanelsFixed element therefore sets it to true.
            bool isPanelsFixed = true;
            bool isStandPanelVisible = false;
            bool isProfyStandPanel = false;
            bool isOpenedToFullScreenOnStart = false;
            bool isLogicScriptVisible = false;
            bool isOnlineCheckVisible = false;
            
            int historyDays = 14;


            // When the file does not exist, nothing is parsed, and the defaults above are still
            // applied below.
            if (File.Exists(fileName))
            {
                try
                {
                    // XPathDocument loads the whole file into memory. Malformed XML throws here
                    // and is caught below, so every setting falls back to its default.
                    XPathDocument xmlDoc = new XPathDocument(fileName);
                    XPathNavigator navigator = xmlDoc.CreateNavigator();

                    // SelectSingleNode returns null when the document root is not
                    // ScoutConfigSettings. The following MoveToFirstChild call then throws, the
                    // catch logs it, and the defaults are applied.
                    navigator = navigator.SelectSingleNode("ScoutConfigSettings");
                    if (navigator.MoveToFirstChild())
                    {//profies
                        // Profiles are recognised only when ServersProfilies is the first child of
                        // the root, which is the order WriteToFile produces.
                        if (navigator.Name == "ServersProfilies")
                        {
                            // Each child element of ServersProfilies is passed to the
                            // ServerProfile constructor with the navigator positioned on it.
                            // MoveToNext then steps through the sibling profiles until none
                            // remain.
                            if (navigator.MoveToFirstChild())
                            {
                                do
                                {
                                    profilesList.Add(new ServerProfile(navigator));
                                } while (navigator.MoveToNext());
                                // Stepping back up to the ServersProfilies element puts the
                                // navigator among the root's children again, so the MoveToNext
                                // below continues with the element that follows the profiles
                                // block. When ServersProfilies is empty, the navigator never
                                // leaves it, so no step back is needed.
                                navigator.MoveToParent();
                            }
                        }
                    }

                    // Walks the remaining children of the root in file order. If an element
                    // appears twice, the later one overwrites the value read from the earlier one.
                    if (navigator.MoveToNext())
                    {
                        do
                        {
                            // Element names not listed below fall through the switch and are
                            // ignored without error.
                            switch (navigator.Name)
                            {
                                case "DefaultProfile":
                                    defaultProfileName = navigator.GetAttribute("Value", "");
                                    break;

                                case "DefaultComPort":
                                    defaultComPortName = navigator.GetAttribute("Value", "");
                                    break;

                                case "DefaultConnectionType":
                                    // WriteToFile stores the enum's integer value, and it is read
                                    // back through byte. For example, Value="1" becomes
                                    // (ConnectionType)1, while non-numeric text or a number above
                                    // 255 throws and ends the read.
                                    defaultConnectionType = (ConnectionType)byte.Parse(navigator.GetAttribute("Value", ""));
                                    break;

                                case "CurrentCultureName":
                                    cultureName = navigator.GetAttribute("Value", "");
                                    break;

                                case "NetworkSettings":
                                    // A fresh NetworkSettings is built for each such element, so a
                                    // later duplicate element replaces every proxy value, not just
                                    // some of them.
                                    netSettings = new ScoutConfig.Transport.Transport.ServerSettings.NetworkSettings();
                                    // An absent or malformed Enabled or ProxyPort attribute makes
                                    // its Parse call throw. netSettings is then left partly
                                    // filled, and those partial values are still copied onto
                                    // NetworkSettings below.
                                    netSettings.Enabled = bool.Parse(navigator.GetAttribute("Enabled", ""));
                                    netSettings.ProxyHost = navigator.GetAttribute("ProxyHost", "");
                                    netSettings.ProxyLogin = navigator.GetAttribute("ProxyLogin", "");
                                    netSettings.ProxyPassword = navigator.GetAttribute("ProxyPassword", "");
                                    netSettings.ProxyPort = int.Parse(navigator.GetAttribute("ProxyPort", ""));
                                    break;

                                case "IsAutoRefreshLocalVersion":
                                    // GetAttribute returns an empty string for a missing
                                    // attribute, and bool.Parse throws on it, ending the read.
                                    // bool.Parse accepts true or false in any letter case, which
                                    // covers the lowercase form XmlWriter writes.
                                    isAutoRefreshLocalVersion = bool.Parse(navigator.GetAttribute("Value", ""));
                                    break;

                                case "IsEventLogPanelVisible":
                                    isEventLogPanelVisible = bool.Parse(navigator.GetAttribute("Value", ""));
                                    break;

                                case "IsDataLogPanelVisible":
                                    isDataLogPanelVisible = bool.Parse(navigator.GetAttribute("Value", ""));
                                    break;

                                case "IsNetDataLogPanelVisible":
                                    isNetDataLogPanelVisible = bool.Parse(navigator.GetAttribute("Value", ""));
                                    break;

                                case "IsPanelsFixed":
                                    isPanelsFixed = bool.Parse(navigator.GetAttribute("Value", ""));
                                    break;

                                case "IsStandPanelVisible":
                                    isStandPanelVisible = bool.Parse(navigator.GetAttribute("Value", ""));
                                    break;

                                case "IsProfyStandPanel":
                                    isProfyStandPanel = bool.Parse(navigator.GetAttribute("Value", ""));
                                    break;

                                case "IsOpenedToFullScreenOnStart":
                                    isOpenedToFullScreenOnStart = bool.Parse(navigator.GetAttribute("Value", ""));
                                    break;

                                case "HistoryDays":
                                    // TryParse sets historyDays to 0 when it fails, so the
                                    // fallback has to be assigned again. For example, Value="abc"
                                    // or a missing attribute gives 14, Value="30" gives 30, and a
                                    // negative value such as -5 parses and is kept.
                                    if (!int.TryParse(navigator.GetAttribute("Value", ""), out historyDays))
                                    {
                                        historyDays = 14;// значение с которого все начинают
                                    }
                                    break;

                                case "IsLogicScriptVisible":
                                    isLogicScriptVisible = bool.Parse(navigator.GetAttribute("Value", ""));
                                    break;

                                case "IsOnlineCheckVisible":
                                    isOnlineCheckVisible = bool.Parse(navigator.GetAttribute("Value", ""));
                                    break;

                            }

                        } while (navigator.MoveToNext());

                    }

                }
                catch (Exception ex)
                {
                    // The exception is logged and not rethrown. Control continues to the
                    // assignments below with whatever was parsed before the failure.
                    ErrorLogClass.OnGetError(ex);
                }
            }


            //загрузка основных параметров в объект
            ServersProfilies.Clear();
            // The existing collection is cleared and refilled instead of being replaced. Bound
            // views therefore keep the same instance and receive its collection change events.
            foreach (ServerProfile profile in profilesList)
            {
                ServersProfilies.Add(profile);
            }

            // Takes the first profile whose Name equals the stored default name. When none
            // matches, DefaultServerProfile keeps the value it had before this call rather than
            // becoming null.
            foreach (ServerProfile profile in ServersProfilies.Where(profile => profile.Name == defaultProfileName))
            {
                DefaultServerProfile = profile;
                break;
            }

            this.DefaultComPort = defaultComPortName;
            this.CultureName = cultureName;
            this.DefaultConnectionType = defaultConnectionType;
            // Proxy values are copied into the existing NetworkSettings object instead of
            // assigning netSettings, so no PropertyChanged for NetworkSettings is raised here.
            this.NetworkSettings.Enabled = netSettings.Enabled;
            this.NetworkSettings.ProxyHost = netSettings.ProxyHost;
            this.NetworkSettings.ProxyLogin = netSettings.ProxyLogin;
            this.NetworkSettings.ProxyPassword = netSettings.ProxyPassword;
            this.NetworkSettings.ProxyPort = netSettings.ProxyPort;

            this.IsAutoRefreshLocalVersion = isAutoRefreshLocalVersion;

            this.IsDataLogPanelVisible = isDataLogPanelVisible;
            this.IsEventLogPanelVisible = isEventLogPanelVisible;
            this.IsNetDataLogPanelVisible = isNetDataLogPanelVisible;
            this.IsPanelsFixed = isPanelsFixed;

            this.IsStandPanelVisible = isStandPanelVisible;
            this.IsProfyStandPanel = isProfyStandPanel;
            
            this.IsOpenedToFullScreenOnStart = isOpenedToFullScreenOnStart;

            // No range check is applied, so zero or negative values from the file reach the
            // property unchanged.
            this.HistoryDays = historyDays;

            this.IsLogicScriptVisible = isLogicScriptVisible;
            this.IsOnlineCheckVisible = isOnlineCheckVisible;
        }

        /// <summary>
        /// Rewrites the file entirely from the current property values. Errors are logged rather
        /// than thrown, and the finally block releases the writer and the stream whether or not
        /// writing succeeded.
        /// </summary>
        public void WriteToFile(string fileName)
        {
            FileStream fs = null;
            XmlWriter writer = null;
            try
            {
                // The old file is removed before the new one is created, so an exception after
                // this point leaves either no file or a partly written one.
                if (File.Exists(fileName))
                    File.Delete(fileName);

                fs = File.Create(fileName);
                writer = XmlWriter.Create(fs);
                if (writer == null) return;

                writer.WriteStartDocument();
                // The root name must match the node that ReadFromFile selects, or the whole file
                // is ignored on the next load.
                writer.WriteStartElement("ScoutConfigSettings");

                //блок профилей
                if (ServersProfilies != null)
                {
                    // Written first under the root because ReadFromFile looks for profiles only in
                    // the first child position. Each profile's content comes from its own
                    // AddSeriaizeBlock call, and ReadFromFile hands each child element back to the
                    // ServerProfile constructor.
                    writer.WriteStartElement("ServersProfilies");
                    foreach (ServerProfile sp in ServersProfilies)
                    {
                        sp.AddSeriaizeBlock(writer);
                    }
                    writer.WriteEndElement();
                }

                //имя профиля соппла по умолчанию (то, которое было выбрано в последний раз)
                if (DefaultServerProfile != null)
                {
                    // Only the profile's Name is stored. ReadFromFile resolves it back to an
                    // object by matching names, so if that profile is renamed or removed, nothing
                    // matches and the previously held default stays.
                    writer.WriteStartElement("DefaultProfile");
                    writer.WriteStartAttribute("Value");
                    writer.WriteValue(DefaultServerProfile.Name);
                    writer.WriteEndAttribute();
                    writer.WriteEndElement();
                }

                writer.WriteStartElement("DefaultComPort");
                writer.WriteStartAttribute("Value");
                writer.WriteValue(DefaultComPort);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                writer.WriteStartElement("DefaultConnectionType");
                writer.WriteStartAttribute("Value");
                // The enum is written as an int but read back with byte.Parse, so it round-trips
                // only for values from 0 to 255.
                writer.WriteValue((int)DefaultConnectionType);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                writer.WriteStartElement("CurrentCultureName");
                writer.WriteStartAttribute("Value");
                writer.WriteValue(CultureName);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                if (NetworkSettings != null)
                {
                    // NetworkSettings uses five named attributes instead of a single Value
                    // attribute. The reader parses Enabled and ProxyPort strictly, so both must be
                    // present for the rest of the file to load.
                    writer.WriteStartElement("NetworkSettings");
                    writer.WriteStartAttribute("Enabled");
                    writer.WriteValue(NetworkSettings.Enabled);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("ProxyHost");
                    writer.WriteValue(NetworkSettings.ProxyHost);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("ProxyLogin");
                    writer.WriteValue(NetworkSettings.ProxyLogin);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("ProxyPassword");
                    writer.WriteValue(NetworkSettings.ProxyPassword);
                    writer.WriteEndAttribute();
                    writer.WriteStartAttribute("ProxyPort");
                    writer.WriteValue(NetworkSettings.ProxyPort);
                    writer.WriteEndAttribute();
                    writer.WriteEndElement();
                }

                // Each remaining setting uses the element-with-Value-attribute shape that the
                // switch in ReadFromFile matches by element name. The names written here and the
                // case labels there must stay identical, or the setting silently reverts to its
                // default on load.
                writer.WriteStartElement("IsAutoRefreshLocalVersion");
                writer.WriteStartAttribute("Value");
                writer.WriteValue(this.IsAutoRefreshLocalVersion);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                writer.WriteStartElement("IsDataLogPanelVisible");
                writer.WriteStartAttribute("Value");
                writer.WriteValue(this.IsDataLogPanelVisible);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                writer.WriteStartElement("IsEventLogPanelVisible");
                writer.WriteStartAttribute("Value");
                writer.WriteValue(this.IsEventLogPanelVisible);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                writer.WriteStartElement("IsNetDataLogPanelVisible");
                writer.WriteStartAttribute("Value");
                writer.WriteValue(this.IsNetDataLogPanelVisible);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                writer.WriteStartElement("IsPanelsFixed");
                writer.WriteStartAttribute("Value");
                writer.WriteValue(this.IsPanelsFixed);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                writer.WriteStartElement("IsStandPanelVisible");
                writer.WriteStartAttribute("Value");
                writer.WriteValue(this.IsStandPanelVisible);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                writer.WriteStartElement("IsProfyStandPanel");
                writer.WriteStartAttribute("Value");
                writer.WriteValue(this.IsProfyStandPanel);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                writer.WriteStartElement("IsOpenedToFullScreenOnStart");
                writer.WriteStartAttribute("Value");
                writer.WriteValue(this.IsOpenedToFullScreenOnStart);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                writer.WriteStartElement("HistoryDays");
                writer.WriteStartAttribute("Value");
                writer.WriteValue(this.HistoryDays);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                writer.WriteStartElement("IsLogicScriptVisible");
                writer.WriteStartAttribute("Value");
                writer.WriteValue(this.IsLogicScriptVisible);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                writer.WriteStartElement("IsOnlineCheckVisible");
                writer.WriteStartAttribute("Value");
                writer.WriteValue(this.IsOnlineCheckVisible);
                writer.WriteEndAttribute();
                writer.WriteEndElement();

                // WriteEndDocument closes any elements that are still open. The writer is closed
                // before the stream so that buffered XML reaches the file first.
                writer.WriteEndDocument();
                writer.Close();

                fs.Close();
            }
            catch(Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
            finally
            {
                // Runs after both success and failure. Closing the writer and stream again after
                // the normal path's Close calls is harmless, and on the error path it releases the
                // file handle.
                if (writer != null) writer.Close();
                if (fs != null) fs.Close();
            }
        }

        /// <summary>
        /// Saves to DefaultFilePath, the same path that ReadFromDefaultFile loads from.
        /// </summary>
        public void WriteToDefaultFile()
        {
            WriteToFile(DefaultFilePath);
        }
        
        /// <summary>
        /// Builds an instance with the constructor's defaults and overlays what the default file
        /// contains. Because ReadFromFile logs parse errors instead of throwing them, an object is
        /// returned even when the file is missing or unreadable.
        /// </summary>
        static public MainAppPreferences ReadFromDefaultFile()
        {
            MainAppPreferences pref = new MainAppPreferences();
            pref.ReadFromFile(DefaultFilePath);
            return pref;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a null invocation.
            var eh = PropertyChanged;
            if (eh != null)
            {
                eh(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        

    }
}
