/*
 * Wraps one of four version-specific CAN-base implementations, chosen by a protocol byte, and
 * forwards the model list and the selected model to it, raising change notifications for data
 * binding. Instances come from the constructor, from a semicolon-separated string or from a binary
 * stream, and each way fixes the version first. Writing to a stream is handed on to the wrapped
 * object. Two static properties lazily read a document version and date from an XML file next to
 * the assembly, falling back to an embedded resource, and the bytes stay cached for the process's
 * lifetime.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using CanBase;
using Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions;
using Scout.MT600.Properties;

namespace Scout.MT600.Configuration.CustomParameterTypes
{    
    #region CanBaseParameter

    public class CanBaseParameter : INotifyPropertyChanged, ICloneable
    {
        #region Fields
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Set once in the constructor; every property and serialization call is delegated to it,
        /// so the version can't change after construction.
        /// </summary>
        readonly ICanBaseParameter _canBase;

        #endregion

        #region Constructors

        public CanBaseParameter(byte version)
        {
            // Only 0x02 to 0x05 are accepted; a byte such as 0x01 or 0x06 throws
            // NotSupportedException.
            if (version == 0x02)
                _canBase = new Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions.CanBaseV2();
            else if (version == 0x03)
                _canBase= new Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions.CanBaseV3();
            else if (version == 0x04)
                _canBase = new Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions.CanBaseV4();
			else if (version == 0x05)
                _canBase = new Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions.CanBaseV5();
				
            else
                throw new NotSupportedException(String.Format("Protocol version {0} is not supported!", version));
        
        }

        
        #endregion

        #region Properties
        private static string _documentVersion;
        public static string DocumentVersion
        {
            get
            {               
                // If the XML has no Document element or Version attribute, the value stays null or
                // empty, so the file is parsed again on every read.
                if (String.IsNullOrEmpty(_documentVersion))
                    InitializeVersionDate();

                return _documentVersion;
            }
            private set
            {
                _documentVersion = value;
            }
        
        }

        private static string _documentDate;
        public static string DocumentDate
        {
            get
            {
                if (String.IsNullOrEmpty(_documentDate))
                    InitializeVersionDate();

                return _documentDate;
            }
            private set
            {
                _documentDate = value;
            }
        
        }

        public List<ICanBaseModel> AllowableModelDatas
        {
            get
            {
                return _canBase.AllowableModelDatas;
            }
            set
            {
                _canBase.AllowableModelDatas = value;
                OnPropertyChanged(@"AllowableModelDatas");
            }
        }

        public ICanBaseModel SelectedModel
        {
            get
            {
                return _canBase.SelectedModel;
            }
            set
            {
                // Both names are raised because SelectedModelValue is derived from this property
                // and has no setter of its own.
                _canBase.SelectedModel = value;
                OnPropertyChanged(@"SelectedModel");
                OnPropertyChanged(@"SelectedModelValue");
            }
        }

        public string SelectedModelValue { get { return SelectedModel == null ? string.Empty : SelectedModel.ToString(); } }

        #endregion

        #region Methods
        void OnPropertyChanged(string propertyName)
        {
            // Copying to a local first stops a subscriber that leaves between the null check and
            // the call from causing a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public object Clone()
        {
            // The clone gets a fresh version object; only the selected model is carried over, as
            // its own clone, and no other state of _canBase is copied here.
            CanBaseParameter temp = new CanBaseParameter(_canBase.Version);

            temp.SelectedModel = SelectedModel == null ? null : SelectedModel.Clone();

            return temp;
        }

        public override string ToString()
        {
            if (SelectedModel == null)
                return string.Empty;
            return SelectedModel.ToString();
        }

        public static CanBaseParameter ParseFromString(string stringValue, byte canBaseVersion)
        {
            string[] parts = stringValue.Split(';');

            // A string with eight or fewer fields is taken as empty and yields an unselected
            // parameter of canBaseVersion. For example, "3;a;b;c;d;e;f;g;h" has nine fields and
            // gets parsed.
            if (parts.Length <= 8)
            {
                return new CanBaseParameter(canBaseVersion);
            }

            // Past that check the first field decides the version, and the canBaseVersion argument
            // is ignored. A non-numeric first field makes Byte.Parse throw.
            byte version = Byte.Parse(parts[0]);
            CanBaseParameter cbTemp = new CanBaseParameter(version);
            // The whole string, not the split parts, goes to the version-specific parser.
            ICanBaseModel modelTemp = cbTemp._canBase.ParseModelFromString(stringValue);
            cbTemp.SelectedModel = modelTemp;

            return cbTemp;
        }

        public void WriteToStream(BinaryWriter bw)
        {
            _canBase.WriteToStream(bw);
           
        }

        public static CanBaseParameter GetFromStream(BinaryReader br, byte canBaseVersion)
        {
            // The stream gives no version here, so the caller must pass the same one the data was
            // written with.
            CanBaseParameter cp = new CanBaseParameter(canBaseVersion);       
            cp._canBase.ReadFromStream(br);

            return cp;
        }

        static byte[] _canBaseContent = null;
        public static byte[] GetCanBaseXmlFileContent()
        {
            if (_canBaseContent == null)
            {
                string filePath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Configuration", "CustomParameterTypes", "CanBaseVersions", "CanBase.xml");

                // A file on disk takes precedence over the built-in resource. Once loaded, the
                // bytes are never reloaded.
                _canBaseContent = File.Exists(filePath) ? File.ReadAllBytes(filePath) : System.Text.Encoding.UTF8.GetBytes(Resources.CanBase);
            }
            return _canBaseContent;
        }

        #endregion

        #region Private Methods

        private static void InitializeVersionDate()
        {
            byte[] canBaseXMLContent = GetCanBaseXmlFileContent();

            System.IO.MemoryStream stream = new System.IO.MemoryStream(canBaseXMLContent);

            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            settings.DtdProcessing = System.Xml.DtdProcessing.Parse;
            // DTDs are parsed, but with no resolver no external resources are fetched.
            settings.XmlResolver = null;

            System.Xml.XPath.XPathDocument navigatorCanbase = new System.Xml.XPath.XPathDocument(System.Xml.XmlReader.Create(stream, settings));
            System.Xml.XPath.XPathNavigator nav = navigatorCanbase.CreateNavigator();

            nav = nav.SelectSingleNode("//Document");
            if (nav == null)
                return;

            DocumentVersion = nav.GetAttribute("Version", "");

            // The search starts with //, so it looks for a Date element anywhere in the document,
            // not only under Document.
            nav = nav.SelectSingleNode("//Date");
            if (nav == null)
                return;

            DocumentDate = nav.GetAttribute("Date", "");

            stream.Close();
        }

        #endregion
    }



    #endregion
}
