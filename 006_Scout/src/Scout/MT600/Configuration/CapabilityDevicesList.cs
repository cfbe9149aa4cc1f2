/*
 * Builds a catalogue of device capabilities from an XML database, read from a file when one exists
 * and from an embedded resource otherwise. ReadCapabilities takes the root's generation number and
 * hands the document to one of four readers (2 to 5; other values load no devices). Each reader
 * walks packages, versions, connectors, wires, protocols, sensors and parameters with one
 * navigator that every nested step moves down and back up. An entry may start as a copy of an
 * earlier-loaded item named by its dynamic_fix path, then override what its own attributes and
 * children give. GetDevice falls back to the all-zero entry.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using Scout.MT600.Common;
using System.Collections.Generic;
using Scout.MT600.Properties;
using System.IO;
using System.Text;
using System.Linq;
using Scout.Common.Enums;
using System.ComponentModel;

namespace Scout.MT600.Configuration
{

    /// <summary>
    /// Being a List&lt;DeviceCapability&gt;, the catalogue is enumerated and searched directly. The
    /// reference lookups below (this.FirstOrDefault) see every device appended so far, including
    /// those added earlier in the same read. Entries are appended in document order, and a re-read
    /// version is removed and re-appended at the end, so list position reflects load order rather
    /// than device type.
    /// </summary>
    public class CapabilityDevicesList : List<DeviceCapability>
    {
        /// <summary>
        /// Tells GetParametr which level of a resolved base wire holds the inherited parameter: the
        /// wire's own list, a protocol's list, or a sensor's list. Each level expects a different
        /// dynamic_fix segment layout, so the value passed must match where the parametr element
        /// sits in the document.
        /// </summary>
        enum SearchParameterType
        {
            WireParameter,
            ProtocolParameter,
            SensorParameter
        }

        /// <summary>
        /// Backing field for Instance. It stays null until a construction succeeds, so a
        /// constructor that throws leaves it null and the next access tries the whole load again.
        /// </summary>
        static CapabilityDevicesList instance;

        /// <summary>
        /// Creates the catalogue on first access, which runs the whole database load and parse
        /// inside this getter; later accesses return the same object. The constructor is public as
        /// well, so code that calls it directly gets a separate catalogue that loads the database
        /// on its own.
        /// </summary>
        public static CapabilityDevicesList Instance
        {
            get
            {
                if (instance == null)
                    instance = new CapabilityDevicesList();
                return instance;
            }
        }

        /// <summary>
        /// Maps a protocol element's name to the Protocols enum, with UNKNOWN for anything else.
        /// Enum.IsDefined compares the string with member names exactly. So a name that differs
        /// only in letter case, or a numeric string such as "3", yields UNKNOWN, even though the
        /// case-insensitive Enum.Parse would have accepted it.
        /// </summary>
        public static Protocols StringToProtocol(string protocol)
        {
            return Enum.IsDefined(typeof(Protocols), protocol) ? (Protocols)Enum.Parse(typeof(Protocols), protocol, true) : Protocols.UNKNOWN;
        }

        /// <summary>
        /// Name and id pairs from preferences/preferences_categories. The generation 3 to 5 readers
        /// use them to give each MainPreferenceGroup its Id by name. The list is cleared only when
        /// that element is present, so a later read without it keeps the earlier table.
        /// </summary>
        readonly List<XmlEnumElement> mainPreferencesGroups;
        /// <summary>
        /// Name and id pairs from preferences/parametr. FindMainBrefs and the generation-4 copy
        /// paths look each MainPreferenceType up here by name and copy the Id. A preference whose
        /// name is not listed keeps the Id its constructor gave it.
        /// </summary>
        readonly List<XmlEnumElement> mainPreferences;
        /// <summary>
        /// Tab entries read from tabSelection. Every generation 3 to 5 read clears this list first,
        /// while a generation-2 read leaves it as it was.
        /// </summary>
        readonly List<XmlEnumElement> wireTabs;

        /// <summary>
        /// Creates the three lookup lists before loading, because the readers clear and refill them
        /// and FindMainBrefs reads MainPreferences while preferences are parsed.
        /// </summary>
        public CapabilityDevicesList()
            : base()
        {
            this.mainPreferencesGroups = new List<XmlEnumElement>();
            this.mainPreferences = new List<XmlEnumElement>();
            this.wireTabs = new List<XmlEnumElement>();
            // Any exception from the load propagates out of the constructor, for example malformed
            // XML, an unparsable required number or a missing required element. No instance is
            // then produced.
            LoadDataBase();
        }

        /// <summary>
        /// The generation attribute of the root scout_capabilities element, kept as text.
        /// ReadCapabilities parses it as a byte to pick the reader, so an empty value or anything
        /// above 255 throws before any device is read.
        /// </summary>
        public string DataBaseVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// The version attribute of scout_capabilities/documentation, stored as text without
        /// validation.
        /// </summary>
        public string DocumentVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// The date attribute of scout_capabilities/documentation/document. It is stored as text
        /// with no date parsing, so whatever format the file uses passes through unchanged.
        /// </summary>
        public string DocumentDate
        {
            get;
            private set;

        }

        /// <summary>
        /// Returns the field itself, not a copy. A caller who edits it changes the table that later
        /// group Id lookups use.
        /// </summary>
        public List<XmlEnumElement> MainPreferencesGroups
        {
            get
            {
                return this.mainPreferencesGroups;
            }
        }

        /// <summary>
        /// Also returns the live list. Edits by callers affect the Id lookups in FindMainBrefs and
        /// in the generation-4 preference copies on any later read.
        /// </summary>
        public List<XmlEnumElement> MainPreferences
        {
            get
            {
                return this.mainPreferences;
            }
        }

        /// <summary>
        /// Live list of tab entries, rebuilt only by generation 3 to 5 reads.
        /// </summary>
        public List<XmlEnumElement> WireTabs
        {
            get
            {
                return this.wireTabs;
            }
        }

        /// <summary>
        /// Prefers the database file at Constants.ScoutDataBaseCapabilitiesFullPath and falls back
        /// to the embedded resource when the file is absent. File bytes go in unchanged, so the XML
        /// reader detects their encoding from a byte order mark or declaration. The resource string
        /// is first encoded as UTF-8.
        /// </summary>
        void LoadDataBase()
        {
            byte[] xsdData;
            if (File.Exists(Constants.ScoutDataBaseCapabilitiesFullPath))
                xsdData = File.ReadAllBytes(Constants.ScoutDataBaseCapabilitiesFullPath);
            else
                xsdData = Encoding.UTF8.GetBytes(Resources.ScoutDataBase);

            // The boolean result is ignored; failures surface as exceptions from the parse.
            ReadCapabilities(xsdData);
        }

        /// <summary>
        /// Parses one capabilities document and merges its devices into this list without clearing
        /// it, so it can be called again after construction to layer another document on top.
        /// Versions already present are replaced and new ones appended; preference tables are
        /// rebuilt only when the new document carries them. Returns true whenever it finishes.
        /// Malformed XML, an unparsable required number or a missing required element end it with
        /// an exception, leaving the devices already added in place.
        /// </summary>
        public bool ReadCapabilities(byte[] xmlFileContent)
        {
            MemoryStream dataStream = new MemoryStream(xmlFileContent);
            // XmlResolver set to null stops the reader from fetching external resources such as
            // external DTDs or entities. ExpandEntities replaces entity references with their
            // text, so attribute values reach the navigator already expanded.
            XmlTextReader xmlReader = new XmlTextReader(dataStream) { XmlResolver = null, EntityHandling = EntityHandling.ExpandEntities };
            // XPathDocument holds the whole document in a read-only tree; every navigator below
            // moves over that tree and never changes it.
            XPathDocument xmlCapabilities = new XPathDocument(xmlReader);
            XPathNavigator nav = xmlCapabilities.CreateNavigator();
            // The chain scout_capabilities, documentation, document must exist in that order. A
            // missing element makes SelectSingleNode return null, and the next GetAttribute
            // throws. Afterwards nav sits on the document element, and every reader looks up its
            // sections as children of that element.
            nav = nav.SelectSingleNode("scout_capabilities");
            // GetAttribute returns an empty string, not null, for an absent attribute. That is why
            // the optional values below are tested with IsNullOrEmpty, TryParse or comparison with
            // string.Empty.
            DataBaseVersion = nav.GetAttribute("generation", "");
            nav = nav.SelectSingleNode("documentation");
            DocumentVersion = nav.GetAttribute("version", "");
            nav = nav.SelectSingleNode("document");
            DocumentDate = nav.GetAttribute("date", "");
            // Chooses the reader by generation: "2" is parsed inline below, "3" to "5" go to their
            // readers, and "1" loads nothing. Any other byte, such as "7", also loads nothing yet
            // still returns true. A non-numeric generation throws FormatException.
            switch (byte.Parse(DataBaseVersion))
            {
                case 2:
                    // Generation 2 keeps packages directly under the document element and reads no
                    // preference tables or tabs. MainPreferencesGroups, MainPreferences and
                    // WireTabs therefore keep whatever an earlier read left, and no Id is assigned
                    // to groups here.
                    nav = nav.SelectSingleNode("packages");
                    // Each child of packages is one device, and its element name becomes
                    // deviceName. Each child of a device is one firmware/hardware version, and
                    // each version becomes its own DeviceCapability.
                    if (nav.MoveToFirstChild())
                    {
                        do
                        {
                            //Device
                            string deviceName = nav.Name;
                            // type, fw_block_size and max_settings_size are required on the device
                            // element; Parse throws on a missing or non-numeric value. They are
                            // shared by every version below the device, and fw_block_size can be
                            // overridden per version.
                            byte bType = byte.Parse(nav.GetAttribute("type", ""));
                            uint fwBlockSize = uint.Parse(nav.GetAttribute("fw_block_size", ""));
                            int maxSettingsLenght = int.Parse(nav.GetAttribute("max_settings_size", ""));
                            string deviceTip = nav.GetAttribute("tip", "");
                            // A device element without version children adds nothing to the list.
                            if (nav.MoveToFirstChild())
                            {
                                do
                                {
                                    // Fresh lists per version. A wire that references its own
                                    // version through dynamic_fix can only inherit from wires
                                    // already parsed in this same version.
                                    List<WireCapabilities> wiresCapabilities = new List<WireCapabilities>();
                                    List<MainPreferenceType> mainPreference = new List<MainPreferenceType>();

                                    // firmware_version is required. hardware_version defaults to 1
                                    // only when absent or empty; a present but non-numeric value
                                    // throws. The other optional numbers below fall back silently
                                    // instead.
                                    byte firmwareVersion = byte.Parse(nav.GetAttribute("firmware_version", ""));
                                    byte hardwareVersion = 1;
                                    if (!string.IsNullOrEmpty(nav.GetAttribute("hardware_version", "")))
                                    {
                                        hardwareVersion = byte.Parse(nav.GetAttribute("hardware_version", ""));
                                    }
                                    byte parserVersion;
                                    // A missing or invalid parser_version becomes 1. An explicit
                                    // "0" is also turned into 1 when the device is built, so the
                                    // stored value is never 0.
                                    if (!byte.TryParse(nav.GetAttribute("parser_version", ""), out parserVersion))
                                        parserVersion = 1;

                                    uint fwBlockSizeOverride;
                                    // A version's own fw_block_size wins over the device's. With
                                    // 256 on the device and 512 on the version, the version gets
                                    // 512; without the version attribute it gets 256.
                                    if (!uint.TryParse(nav.GetAttribute("fw_block_size", ""), out fwBlockSizeOverride))
                                        fwBlockSizeOverride = fwBlockSize;

                                    byte debugLogVersion;
                                    // Defaults to 0 when absent or unparsable.
                                    if (!byte.TryParse(nav.GetAttribute("debug_log_version", ""), out debugLogVersion))
                                        debugLogVersion = (byte)0;
                                    // Stays 3 when the version has no connector element.
                                    byte connectorColumnsCount = 3;

                                    if (nav.MoveToFirstChild())
                                    {
                                        do
                                        {
                                            // Only main_preferences and connector children are
                                            // read; this switch passes over any other child
                                            // element of a version.
                                            switch (nav.Name)
                                            {
                                                case ("main_preferences"):
                                                    if (nav.MoveToFirstChild())
                                                    {
                                                        do
                                                        {
                                                            // Each child of main_preferences is a group,
                                                            // identified by its element name and tip. Its own
                                                            // children are the preferences, which FindMainBrefs
                                                            // reads.
                                                            MainPreferenceGroup group = new MainPreferenceGroup()
                                                            {
                                                                Name = nav.Name,
                                                                Tip = nav.GetAttribute("tip", "")
                                                            };
                                                            // Appends the group's preferences to this version's
                                                            // list with canBase version 2. The navigator comes
                                                            // back on the group element, so MoveToNext continues
                                                            // with the next group.
                                                            FindMainBrefs(nav, mainPreference, group, 2);
                                                        } while (nav.MoveToNext());
                                                        // Back on main_preferences after the last group,
                                                        // ready for the version's next child.
                                                        nav.MoveToParent();
                                                    }
                                                    break;
                                                case ("connector"):
                                                    // TryParse sets the out value to 0 on failure, so it
                                                    // is reset to 3. columns="abc" gives 3, while an
                                                    // explicit columns="0" keeps 0.
                                                    if (!byte.TryParse(nav.GetAttribute("columns", ""), out connectorColumnsCount))
                                                        connectorColumnsCount = 3;

                                                    if (nav.MoveToFirstChild())
                                                    {
                                                        // Position of each wire within this connector
                                                        // element. It starts at 0 and counts wires in
                                                        // document order, whether or not a wire has a number
                                                        // attribute. A second connector element in the same
                                                        // version restarts it at 0.
                                                        byte numberInDevice = 0;
                                                        do
                                                        {
                                                            string wireName = nav.Name;
                                                            string tip = nav.GetAttribute("tip", "");
                                                            bool hasNumberInConnector = false;
                                                            byte numberInConnector = 0;
                                                            // hasNumberInConnector keeps an absent number apart
                                                            // from number="0". That matters when choosing
                                                            // between null, the wire's own number and the base
                                                            // wire's.
                                                            if (byte.TryParse(nav.GetAttribute("number", ""), out numberInConnector))
                                                            {
                                                                hasNumberInConnector = true;
                                                            }
                                                            List<ProtocolCapabilities> allowableProtocols = new List<ProtocolCapabilities>();
                                                            List<PortParameterType> baseWireParameters = new List<PortParameterType>();
                                                            // The version path passed as defaultDeviceName is
                                                            // name, hardware and firmware joined by backslashes;
                                                            // device "Dev" with hardware 1 and firmware 3 gives
                                                            // "Dev\1\3". GetWire returns null unless the wire
                                                            // element's dynamic_fix names a wire it can find.
                                                            WireCapabilities baseWire = GetWire(string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, nav);
                                                            if (baseWire != null)
                                                            {
                                                                // The base wire's protocols and parameters are
                                                                // cloned, so the overrides below edit copies and the
                                                                // base device's wire is left as it was.
                                                                allowableProtocols.AddRange(baseWire.SupportedProtocols.Select(i => i.Clone()));
                                                                baseWireParameters.AddRange(baseWire.SupportedParameters.Select(i => i.Clone()));
                                                            }
                                                            if (nav.MoveToFirstChild())
                                                            {
                                                                do
                                                                {
                                                                    // A parametr child carries wire-level parameters.
                                                                    // continue in a do-while jumps to the MoveToNext
                                                                    // condition, so the navigator still advances to the
                                                                    // next sibling.
                                                                    if (nav.Name == "parametr")
                                                                    {
                                                                        LoadParameters(nav, baseWireParameters, SearchParameterType.WireParameter, string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, 2);
                                                                        continue;
                                                                    }

                                                                    ProtocolCapabilities baseProtocol;
                                                                    string protocolName = nav.Name;
                                                                    List<PortParameterType> protocolParameters = new List<PortParameterType>();
                                                                    List<SensorCapability> protocolSensors = new List<SensorCapability>();

                                                                    // An explicit dynamic_fix on the protocol element
                                                                    // wins. Otherwise the protocol of the same name
                                                                    // inherited from the base wire is used.
                                                                    baseProtocol = GetProtocol(string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, nav);

                                                                    if (baseProtocol == null)
                                                                    {
                                                                        // Matched by enum name: the inherited protocol's
                                                                        // ProtocolType.ToString() must equal the element
                                                                        // name exactly.
                                                                        baseProtocol = allowableProtocols.FirstOrDefault(x => x.ProtocolType.ToString() == protocolName);
                                                                    }
                                                                    else if (protocolName == baseProtocol.ProtocolType.ToString())
                                                                    {
                                                                        // An explicit base of the same protocol type
                                                                        // displaces the inherited copy, so only the rebuilt
                                                                        // protocol remains for that type. If the explicit
                                                                        // base has another type than the element's name, the
                                                                        // inherited copy stays until the type check further
                                                                        // down removes it.
                                                                        allowableProtocols.RemoveAll(x => x.ProtocolType == baseProtocol.ProtocolType);
                                                                    }

                                                                    if (baseProtocol != null)
                                                                    {
                                                                        // The new protocol starts from cloned copies of the
                                                                        // base's parameters and sensors; with no base, both
                                                                        // lists start empty.
                                                                        protocolParameters.AddRange(baseProtocol.Parameters.Select(i => i.Clone()));
                                                                        protocolSensors.AddRange(baseProtocol.SupportedSensors.Select(i => i.Clone()));
                                                                    }

                                                                    byte maxSensorCount;
                                                                    // max_sensors falls back to the base protocol's
                                                                    // maximum, or to 1 when there is no base.
                                                                    if (!byte.TryParse(nav.GetAttribute("max_sensors", ""), out maxSensorCount))
                                                                        maxSensorCount = baseProtocol != null ? (byte)baseProtocol.MaxSensorCount : (byte)1;

                                                                    byte minSensorCount;
                                                                    // min_sensors falls back to the base protocol's
                                                                    // minimum. With no base it is 0 when the maximum is
                                                                    // 0 and 1 otherwise: max_sensors="0" alone gives
                                                                    // minimum 0, and max_sensors="4" alone gives minimum
                                                                    // 1.
                                                                    if (!byte.TryParse(nav.GetAttribute("min_sensors", ""), out minSensorCount))
                                                                        minSensorCount = baseProtocol != null ? baseProtocol.MinSensorCount : (byte)(maxSensorCount < 1 ? 0 : 1);

                                                                    // A protocol's children are parametr elements and
                                                                    // grouping elements. The children of a grouping
                                                                    // element are the sensors; the grouping element's
                                                                    // own name is not read.
                                                                    if (nav.MoveToFirstChild())
                                                                    {
                                                                        do
                                                                        {
                                                                            if (nav.Name == "parametr")
                                                                            {
                                                                                LoadParameters(nav, protocolParameters, SearchParameterType.ProtocolParameter, string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, 2);
                                                                            }
                                                                            else if (nav.MoveToFirstChild())
                                                                            {
                                                                                do
                                                                                {
                                                                                    string sensorName = nav.Name;
                                                                                    SensorCapability sensor;
                                                                                    SensorCapability baseSensor;
                                                                                    // Sensor base resolution mirrors the protocol one.
                                                                                    // An explicit dynamic_fix match is cloned, and any
                                                                                    // inherited sensor with the same identifier is
                                                                                    // removed so the clone replaces it. Otherwise the
                                                                                    // inherited sensor with this element's name is
                                                                                    // reused.
                                                                                    baseSensor = GetSensor(string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, nav);
                                                                                    if (baseSensor == null)
                                                                                    {
                                                                                        // This is the object already held in
                                                                                        // protocolSensors, itself a clone of the base
                                                                                        // protocol's sensor, so the overrides below change
                                                                                        // it in place.
                                                                                        baseSensor = protocolSensors.FirstOrDefault(x => x.XmlIdentifikator == sensorName);
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        baseSensor = baseSensor.Clone();
                                                                                        protocolSensors.RemoveAll(x => x.XmlIdentifikator == baseSensor.XmlIdentifikator);
                                                                                    }

                                                                                    if (baseSensor == null)
                                                                                    {
                                                                                        // A sensor with no base at all is built from its
                                                                                        // attributes; read_only and fixed count only when
                                                                                        // they are exactly "true".
                                                                                        DataTypesWithCaption type = new DataTypesWithCaption(DataTypesWithCaption.GetDataTypeByShortUniqueName(nav.GetAttribute("type", "")));
                                                                                        bool readOnly = nav.GetAttribute("read_only", "") == "true";
                                                                                        bool fixed1 = nav.GetAttribute("fixed", "") == "true";
                                                                                        sensor = new SensorCapability(type, sensorName, readOnly, fixed1);
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        sensor = baseSensor;
                                                                                        // Overrides on an inherited sensor only add. A type
                                                                                        // attribute replaces the data type, and read_only or
                                                                                        // fixed can switch IsOutput or IsFixed on but never
                                                                                        // off.
                                                                                        if (nav.GetAttribute("type", "") != string.Empty)
                                                                                            sensor.DataType = new DataTypesWithCaption(DataTypesWithCaption.GetDataTypeByShortUniqueName(nav.GetAttribute("type", "")));

                                                                                        if (nav.GetAttribute("read_only", "") == "true")
                                                                                            sensor.IsOutput = true;

                                                                                        if (nav.GetAttribute("fixed", "") == "true")
                                                                                            sensor.IsFixed = true;
                                                                                    }
                                                                                    // Generation 2 reads only the parametr children of a
                                                                                    // sensor; button elements are not read in this
                                                                                    // format.
                                                                                    if (nav.MoveToFirstChild())
                                                                                    {
                                                                                        do
                                                                                        {
                                                                                            if (nav.Name == "parametr")
                                                                                            {
                                                                                                LoadParameters(nav, sensor.Parameters, SearchParameterType.SensorParameter, string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, 2);
                                                                                            }
                                                                                        } while (nav.MoveToNext());
                                                                                        nav.MoveToParent();
                                                                                    }
                                                                                    // A reused inherited sensor is already in the list
                                                                                    // and is skipped here. A clone of an explicit base,
                                                                                    // or a newly built sensor, is appended at the end.
                                                                                    if (!protocolSensors.Exists(x => x.XmlIdentifikator == sensor.XmlIdentifikator))
                                                                                    {
                                                                                        protocolSensors.Add(sensor);
                                                                                    }
                                                                                } while (nav.MoveToNext());
                                                                                nav.MoveToParent();
                                                                            }
                                                                        } while (nav.MoveToNext());
                                                                        nav.MoveToParent();
                                                                    }
                                                                    // Builds the protocol from the element's name. A
                                                                    // name that is not an exact Protocols member becomes
                                                                    // UNKNOWN, so several such elements on one wire
                                                                    // collapse into one UNKNOWN entry through the
                                                                    // replacement below.
                                                                    ProtocolCapabilities protocol = new ProtocolCapabilities(StringToProtocol(protocolName), protocolSensors)
                                                                    {
                                                                        MaxSensorCount = maxSensorCount,
                                                                        MinSensorCount = minSensorCount,
                                                                        Parameters = protocolParameters
                                                                    };

                                                                    // Removes every remaining entry of the same type,
                                                                    // whether inherited or from an earlier sibling
                                                                    // element. The rebuilt protocol therefore replaces
                                                                    // them all and is appended at the end of the list.
                                                                    if (allowableProtocols.Exists(x => x.ProtocolType == protocol.ProtocolType))
                                                                    {
                                                                        allowableProtocols.RemoveAll(x => x.ProtocolType == protocol.ProtocolType);
                                                                    }

                                                                    allowableProtocols.Add(protocol);
                                                                } while (nav.MoveToNext());
                                                                // Back on the wire element after its last protocol
                                                                // or parameter block.
                                                                nav.MoveToParent();
                                                            }
                                                            // A wire without a base takes its own name where
                                                            // later formats pass tipOverride, uses group id 0,
                                                            // and gets a null NumberInConnector when no number
                                                            // attribute was read.
                                                            if (baseWire == null)
                                                            {
                                                                WireCapabilities wireCapabilities = new WireCapabilities(numberInDevice, wireName, tip, allowableProtocols, wireName, 0)
                                                                {
                                                                    NumberInConnector = hasNumberInConnector ? numberInConnector : (byte?)null,
                                                                    SupportedParameters = baseWireParameters
                                                                };
                                                                wiresCapabilities.Add(wireCapabilities);
                                                            }
                                                            else
                                                            {
                                                                // With a base wire, an empty tip and a missing
                                                                // number fall back to the base wire's values. The
                                                                // protocols and parameters are the merged lists
                                                                // built above.
                                                                WireCapabilities wireCapabilities = new WireCapabilities(numberInDevice, wireName, tip == string.Empty ? baseWire.Tip : tip, allowableProtocols, wireName, 0)
                                                                {
                                                                    NumberInConnector = hasNumberInConnector ? numberInConnector : baseWire.NumberInConnector,
                                                                    SupportedParameters = baseWireParameters
                                                                };
                                                                wiresCapabilities.Add(wireCapabilities);
                                                            }
                                                            // Advanced after every wire, so the next wire's
                                                            // position is one higher.
                                                            numberInDevice++;
                                                        } while (nav.MoveToNext());
                                                        // Back on the connector element once all its wires
                                                        // are read.
                                                        nav.MoveToParent();
                                                    }
                                                    break;
                                            }

                                        } while (nav.MoveToNext());
                                        // Back on the version element before the device entry is
                                        // assembled.
                                        nav.MoveToParent();
                                    }

                                    // One DeviceCapability per version element, combining the
                                    // device-level attributes with the version's own values and
                                    // the wires and preferences just collected.
                                    DeviceCapability device = new DeviceCapability();
                                    device.DeviceType = bType;
                                    device.FirmwareVersion = firmwareVersion;
                                    device.HardwareVersion = hardwareVersion;
                                    device.Tip = deviceTip;
                                    device.Name = deviceName;
                                    // Uses the per-version override computed above, which already
                                    // holds the device value when the version has none.
                                    device.FwBlockSize = fwBlockSizeOverride;
                                    device.Wires = wiresCapabilities;
                                    device.MaxSettingsLenght = maxSettingsLenght;
                                    device.MainPreferences = mainPreference;
                                    // Turns an explicit parser_version="0" into 1.
                                    device.ParserVersion = parserVersion > 0 ? parserVersion : (byte)1;
                                    device.ConnectorColumnsCount = connectorColumnsCount;
                                    device.DebugLogVersion = debugLogVersion;
                                    // Generation 2 always stores CanBase version 2.
                                    device.CanBaseVersion = 2;

                                    // GetDevice returns the exact type, firmware and hardware
                                    // match when there is one, and otherwise the all-zero fallback
                                    // entry if it is loaded.
                                    DeviceCapability removeDevice = GetDevice(device.DeviceType, device.FirmwareVersion, device.HardwareVersion);
                                    // Only an entry with nonzero hardware and firmware is removed,
                                    // so the all-zero fallback returned on a miss is never
                                    // dropped. Reloading type 5, firmware 3, hardware 1 removes
                                    // the old entry and appends the new one. With firmware 0 the
                                    // old entry stays, both are kept, and Find-based lookups keep
                                    // returning the earlier one.
                                    if (removeDevice != null && removeDevice.HardwareVersion != 0 && removeDevice.FirmwareVersion != 0 && removeDevice.FirmwareVersion != 0)
                                    {
                                        Remove(removeDevice);
                                    }

                                    // Appended at the end, so the newest copy of a replaced
                                    // version moves to the back of the list.
                                    Add(device);
                                } while (nav.MoveToNext());
                                // Back on the device element, so MoveToNext reaches the device's
                                // next sibling.
                                nav.MoveToParent();
                            }
                        } while (nav.MoveToNext());
                        nav.MoveToParent();
                    }

                    break;

                case 3:
                    ReadCapabilitiesV3(nav);
                    break;
                case 4:
                    ReadCapabilitiesV4(nav);
                    break;
                case 5:
                    ReadCapabilitiesV5(nav);
                    break;
                case 1:
                    break;
            }

            // Closes the memory stream after the readers have finished with the navigator tree.
            dataStream.Close();
            // Always true when reached; every failure is reported by an exception instead of a
            // false result.
            return true;
        }

        /// <summary>
        /// Reads generation 3: first the preference id tables and tabs, then the packages tree as
        /// in generation 2. On top of generation 2 it adds wire group ids, tipOverride text, sensor
        /// buttons and group Ids looked up by name. One navigator, navSelectDevice, is shared by
        /// every step, and where it stands after each section decides where the next
        /// SelectSingleNode looks.
        /// </summary>
        void ReadCapabilitiesV3(XPathNavigator nav)
        {
            #region wire_category

            // preferences must be a child of the document element. If it is missing,
            // navSelectDevice is null and the next call throws.
            XPathNavigator navSelectDevice = nav.SelectSingleNode("preferences");
            if (navSelectDevice.MoveToFirstChild())
            {
                do
                {
                    // Only two child kinds are read: preferences_categories fills the group table
                    // and parametr fills the preference table. Each of their children contributes
                    // its element name and a required byte id attribute.
                    if (navSelectDevice.Name == "preferences_categories")
                    {
                        // Cleared just before refilling, so a second document that carries this
                        // element replaces the table rather than extending it.
                        MainPreferencesGroups.Clear();
                        navSelectDevice.MoveToFirstChild();
                        do
                        {
                            // A child such as <X id="4"/> becomes an entry named "X" with id 4; a
                            // missing or non-numeric id throws.
                            MainPreferencesGroups.Add(new XmlEnumElement(navSelectDevice.Name, byte.Parse(navSelectDevice.GetAttribute("id", ""))));
                        } while (navSelectDevice.MoveToNext());
                        navSelectDevice.MoveToParent();
                    }
                    else if (navSelectDevice.Name == "parametr")
                    {
                        MainPreferences.Clear();
                        navSelectDevice.MoveToFirstChild();
                        do
                        {
                            MainPreferences.Add(new XmlEnumElement(navSelectDevice.Name, byte.Parse(navSelectDevice.GetAttribute("id", ""))));
                        } while (navSelectDevice.MoveToNext());
                        navSelectDevice.MoveToParent();
                    }
                } while (navSelectDevice.MoveToNext());
                // Returns to the preferences element, where the tabSelection lookup below starts.
                navSelectDevice.MoveToParent();
            }

            // Because the navigator sits on preferences, tabSelection is looked up as a child of
            // preferences.
            navSelectDevice = navSelectDevice.SelectSingleNode("tabSelection");
            // Cleared even when tabSelection has no children, so such a document leaves the tab
            // list empty.
            WireTabs.Clear();
            if (navSelectDevice.MoveToFirstChild())
            {
                do
                {
                    WireTabs.Add(new XmlEnumElement(navSelectDevice.Name, byte.Parse(navSelectDevice.GetAttribute("id", ""))));
                } while (navSelectDevice.MoveToNext());
                navSelectDevice.MoveToParent();
            }

            // The navigator is now on tabSelection, so packages must be its child. When it is
            // absent, the null result makes the next call throw.
            navSelectDevice = navSelectDevice.SelectSingleNode("packages");
            if (navSelectDevice.MoveToFirstChild())
                do
                {
                    string deviceName = navSelectDevice.Name;
                    byte bType = byte.Parse(navSelectDevice.GetAttribute("type", ""));
                    uint fwBlockSize = uint.Parse(navSelectDevice.GetAttribute("fw_block_size", ""));
                    int maxSettingsLenght = int.Parse(navSelectDevice.GetAttribute("max_settings_size", ""));
                    string deviceTip = navSelectDevice.GetAttribute("tip", "");
                    if (navSelectDevice.MoveToFirstChild())
                    {
                        do
                        {
                            List<WireCapabilities> wiresCapabilities = new List<WireCapabilities>();
                            List<MainPreferenceType> mainPreference = new List<MainPreferenceType>();

                            byte firmwareVersion = byte.Parse(navSelectDevice.GetAttribute("firmware_version", ""));
                            byte hardwareVersion = 1;
                            if (!string.IsNullOrEmpty(navSelectDevice.GetAttribute("hardware_version", "")))
                            {
                                hardwareVersion = byte.Parse(navSelectDevice.GetAttribute("hardware_version", ""));
                            }
                            byte parserVersion;
                            if (!byte.TryParse(navSelectDevice.GetAttribute("parser_version", ""), out parserVersion))
                                parserVersion = 1;

                            uint fwBlockSizeOverride;
                            if (!uint.TryParse(navSelectDevice.GetAttribute("fw_block_size", ""), out fwBlockSizeOverride))
                                fwBlockSizeOverride = fwBlockSize;

                            byte debugLogVersion;
                            if (!byte.TryParse(navSelectDevice.GetAttribute("debug_log_version", ""), out debugLogVersion))
                                debugLogVersion = (byte)0;
                            byte connectorColumnsCount = 3;
                            if (navSelectDevice.MoveToFirstChild())
                            {
                                do
                                {
                                    // The same two children as in generation 2 are read; here
                                    // groups also get Ids and wires carry wire_group and
                                    // tipOverride.
                                    switch (navSelectDevice.Name)
                                    {
                                        case ("main_preferences"):
                                            if (navSelectDevice.MoveToFirstChild())
                                            {
                                                do
                                                {
                                                    // The group Id is copied from MainPreferencesGroups
                                                    // by name and is 0 when the name is not listed. A
                                                    // group element named "X" with no "X" entry under
                                                    // preferences_categories gets Id 0.
                                                    MainPreferenceGroup group = new MainPreferenceGroup()
                                                    {
                                                        Name = navSelectDevice.Name,
                                                        Tip = navSelectDevice.GetAttribute("tip", ""),
                                                        Id = MainPreferencesGroups.FirstOrDefault(x => x.Name == navSelectDevice.Name) == null ? (byte)0 : MainPreferencesGroups.FirstOrDefault(x => x.Name == navSelectDevice.Name).Id
                                                    };
                                                    // Generation 3 has no per-version canBase override,
                                                    // so preferences are built with version 2.
                                                    FindMainBrefs(navSelectDevice, mainPreference, group, 2);
                                                } while (navSelectDevice.MoveToNext());
                                                navSelectDevice.MoveToParent();
                                            }
                                            break;
                                        case ("connector"):
                                            if (!byte.TryParse(navSelectDevice.GetAttribute("columns", ""), out connectorColumnsCount))
                                                connectorColumnsCount = 3;

                                            if (navSelectDevice.MoveToFirstChild())
                                            {
                                                byte numberInDevice = 0;
                                                do
                                                {

                                                    string wireName = navSelectDevice.Name;
                                                    string tip = navSelectDevice.GetAttribute("tip", "");
                                                    bool hasNumberInConnector = false;
                                                    byte numberInConnector = 0;
                                                    if (byte.TryParse(navSelectDevice.GetAttribute("number", ""), out numberInConnector))
                                                    {
                                                        hasNumberInConnector = true;
                                                    }
                                                    // wire_group is optional, and TryParse leaves 0 on
                                                    // failure. hasWireGroupId records whether a value
                                                    // was really given, so a base wire's group can be
                                                    // kept otherwise.
                                                    byte wireGroupId = 0;
                                                    bool hasWireGroupId = byte.TryParse(navSelectDevice.GetAttribute("wire_group", ""), out wireGroupId);

                                                    // An empty or absent tipOverride becomes the wire's
                                                    // element name; it is never inherited from a base
                                                    // wire.
                                                    string tipOverride = navSelectDevice.GetAttribute("tipOverride", "");
                                                    if (string.IsNullOrEmpty(tipOverride))
                                                        tipOverride = wireName;

                                                    List<ProtocolCapabilities> allowableProtocols = new List<ProtocolCapabilities>();
                                                    List<PortParameterType> baseWireParameters = new List<PortParameterType>();
                                                    // Same base-wire lookup as in generation 2: the
                                                    // wires of this version parsed so far, or a device
                                                    // loaded earlier.
                                                    WireCapabilities baseWire = GetWire(string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, navSelectDevice);
                                                    if (baseWire != null)
                                                    {
                                                        allowableProtocols.AddRange(baseWire.SupportedProtocols.Select(i => i.Clone()));
                                                        baseWireParameters.AddRange(baseWire.SupportedParameters.Select(i => i.Clone()));
                                                    }
                                                    if (navSelectDevice.MoveToFirstChild())
                                                    {
                                                        do
                                                        {
                                                            if (navSelectDevice.Name == "parametr")
                                                            {
                                                                // Wire-level parameters here are created with
                                                                // canBase version 2.
                                                                LoadParameters(navSelectDevice, baseWireParameters, SearchParameterType.WireParameter, string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, 2);
                                                                continue;
                                                            }

                                                            ProtocolCapabilities baseProtocol;
                                                            string protocolName = navSelectDevice.Name;
                                                            List<PortParameterType> protocolParameters = new List<PortParameterType>();
                                                            List<SensorCapability> protocolSensors = new List<SensorCapability>();

                                                            baseProtocol = GetProtocol(string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, navSelectDevice);

                                                            if (baseProtocol == null)
                                                            {
                                                                baseProtocol = allowableProtocols.FirstOrDefault(x => x.ProtocolType.ToString() == protocolName);
                                                            }
                                                            else if (protocolName == baseProtocol.ProtocolType.ToString())
                                                            {
                                                                allowableProtocols.RemoveAll(x => x.ProtocolType == baseProtocol.ProtocolType);
                                                            }

                                                            if (baseProtocol != null)
                                                            {
                                                                protocolParameters.AddRange(baseProtocol.Parameters.Select(i => i.Clone()));
                                                                protocolSensors.AddRange(baseProtocol.SupportedSensors.Select(i => i.Clone()));
                                                            }

                                                            byte maxSensorCount;
                                                            if (!byte.TryParse(navSelectDevice.GetAttribute("max_sensors", ""), out maxSensorCount))
                                                                maxSensorCount = baseProtocol != null ? (byte)baseProtocol.MaxSensorCount : (byte)1;

                                                            byte minSensorCount;
                                                            if (!byte.TryParse(navSelectDevice.GetAttribute("min_sensors", ""), out minSensorCount))
                                                                minSensorCount = baseProtocol != null ? baseProtocol.MinSensorCount : (byte)(maxSensorCount < 1 ? 0 : 1);

                                                            if (navSelectDevice.MoveToFirstChild())
                                                            {
                                                                do
                                                                {
                                                                    if (navSelectDevice.Name == "parametr")
                                                                    {
                                                                        LoadParameters(navSelectDevice, protocolParameters, SearchParameterType.ProtocolParameter, string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, 2);
                                                                    }
                                                                    else if (navSelectDevice.MoveToFirstChild())
                                                                    {
                                                                        do
                                                                        {
                                                                            string sensorName = navSelectDevice.Name;
                                                                            SensorCapability sensor;
                                                                            SensorCapability baseSensor;
                                                                            // Sensors resolve their base the same way as in
                                                                            // generation 2 before their buttons and parameters
                                                                            // are applied.
                                                                            baseSensor = GetSensor(string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, navSelectDevice);
                                                                            if (baseSensor == null)
                                                                            {
                                                                                baseSensor = protocolSensors.FirstOrDefault(x => x.XmlIdentifikator == sensorName);
                                                                            }
                                                                            else
                                                                            {
                                                                                baseSensor = baseSensor.Clone();
                                                                                protocolSensors.RemoveAll(x => x.XmlIdentifikator == baseSensor.XmlIdentifikator);
                                                                            }

                                                                            if (baseSensor == null)
                                                                            {
                                                                                DataTypesWithCaption type = new DataTypesWithCaption(DataTypesWithCaption.GetDataTypeByShortUniqueName(navSelectDevice.GetAttribute("type", "")));
                                                                                bool readOnly = navSelectDevice.GetAttribute("read_only", "") == "true";
                                                                                bool fixed1 = navSelectDevice.GetAttribute("fixed", "") == "true";
                                                                                sensor = new SensorCapability(type, sensorName, readOnly, fixed1);
                                                                            }
                                                                            else
                                                                            {
                                                                                sensor = baseSensor;
                                                                                if (navSelectDevice.GetAttribute("type", "") != string.Empty)
                                                                                    sensor.DataType = new DataTypesWithCaption(DataTypesWithCaption.GetDataTypeByShortUniqueName(navSelectDevice.GetAttribute("type", "")));

                                                                                if (navSelectDevice.GetAttribute("read_only", "") == "true")
                                                                                    sensor.IsOutput = true;

                                                                                if (navSelectDevice.GetAttribute("fixed", "") == "true")
                                                                                    sensor.IsFixed = true;
                                                                            }
                                                                            if (navSelectDevice.MoveToFirstChild())
                                                                            {
                                                                                do
                                                                                {
                                                                                    // Sensor children may be parametr or button
                                                                                    // elements; children with other names are ignored.
                                                                                    if (navSelectDevice.Name == "parametr")
                                                                                    {
                                                                                        LoadParameters(navSelectDevice, sensor.Parameters, SearchParameterType.SensorParameter, string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, 2);
                                                                                        continue;
                                                                                    }
                                                                                    if (navSelectDevice.Name == "button")
                                                                                    {
                                                                                        // GetSensorButton turns each button element into a
                                                                                        // SensorButton, which is handed to the sensor.
                                                                                        sensor.AddSensorButton(GetSensorButton(navSelectDevice));
                                                                                    }
                                                                                } while (navSelectDevice.MoveToNext());
                                                                                navSelectDevice.MoveToParent();
                                                                            }
                                                                            if (!protocolSensors.Exists(x => x.XmlIdentifikator == sensor.XmlIdentifikator))
                                                                            {
                                                                                protocolSensors.Add(sensor);
                                                                            }
                                                                        } while (navSelectDevice.MoveToNext());
                                                                        navSelectDevice.MoveToParent();
                                                                    }
                                                                } while (navSelectDevice.MoveToNext());
                                                                navSelectDevice.MoveToParent();
                                                            }
                                                            ProtocolCapabilities protocol = new ProtocolCapabilities(StringToProtocol(protocolName), protocolSensors)
                                                            {
                                                                MaxSensorCount = maxSensorCount,
                                                                MinSensorCount = minSensorCount,
                                                                Parameters = protocolParameters
                                                            };

                                                            if (allowableProtocols.Exists(x => x.ProtocolType == protocol.ProtocolType))
                                                            {
                                                                allowableProtocols.RemoveAll(x => x.ProtocolType == protocol.ProtocolType);
                                                            }

                                                            allowableProtocols.Add(protocol);
                                                        } while (navSelectDevice.MoveToNext());
                                                        navSelectDevice.MoveToParent();
                                                    }
                                                    if (baseWire == null)
                                                    {
                                                        // Without a base wire the group is wireGroupId,
                                                        // which is 0 when wire_group is absent or invalid.
                                                        WireCapabilities wireCapabilities = new WireCapabilities(numberInDevice, wireName, tip, allowableProtocols, tipOverride, wireGroupId)
                                                        {
                                                            NumberInConnector = hasNumberInConnector ? numberInConnector : (byte?)null,
                                                            SupportedParameters = baseWireParameters
                                                        };
                                                        wiresCapabilities.Add(wireCapabilities);
                                                    }
                                                    else
                                                    {
                                                        // With a base wire, an absent or invalid wire_group
                                                        // keeps the base wire's group. A base group of 2 and
                                                        // no attribute give 2, while wire_group="5" gives 5.
                                                        WireCapabilities wireCapabilities = new WireCapabilities(numberInDevice, wireName, tip == string.Empty ? baseWire.Tip : tip, allowableProtocols, tipOverride, hasWireGroupId ? wireGroupId : baseWire.WireGroupId)
                                                        {
                                                            NumberInConnector = hasNumberInConnector ? numberInConnector : baseWire.NumberInConnector,
                                                            SupportedParameters = baseWireParameters
                                                        };
                                                        wiresCapabilities.Add(wireCapabilities);
                                                    }
                                                    numberInDevice++;
                                                } while (navSelectDevice.MoveToNext());

                                                navSelectDevice.MoveToParent();
                                            }
                                            break;
                                    }
                                } while (navSelectDevice.MoveToNext());
                                navSelectDevice.MoveToParent();
                            }

                            DeviceCapability device = new DeviceCapability();
                            device.DeviceType = bType;
                            device.FirmwareVersion = firmwareVersion;
                            device.HardwareVersion = hardwareVersion;
                            device.Tip = deviceTip;
                            device.Name = deviceName;
                            device.FwBlockSize = fwBlockSizeOverride;
                            device.Wires = wiresCapabilities;
                            device.MaxSettingsLenght = maxSettingsLenght;
                            device.MainPreferences = mainPreference;
                            device.ParserVersion = parserVersion > 0 ? parserVersion : (byte)1;
                            device.ConnectorColumnsCount = connectorColumnsCount;
                            device.DebugLogVersion = debugLogVersion;
                            // Generation 3 still stores CanBase version 2 for every device.
                            device.CanBaseVersion = 2;

                            DeviceCapability removeDevice = GetDevice(device.DeviceType, device.FirmwareVersion, device.HardwareVersion);
                            // Same replacement rule as in generation 2: only an exact match with
                            // nonzero versions is removed before the new entry is added.
                            if (removeDevice != null && removeDevice.HardwareVersion != 0 && removeDevice.FirmwareVersion != 0 && removeDevice.FirmwareVersion != 0)
                            {
                                Remove(removeDevice);
                            }

                            Add(device);
                        } while (navSelectDevice.MoveToNext());
                        navSelectDevice.MoveToParent();
                    }

                } while (navSelectDevice.MoveToNext());
            navSelectDevice.MoveToParent();

            #endregion

        }

        /// <summary>
        /// Reads generation 4, with the same preference tables, tabs and packages layout as
        /// generation 3. It adds a per-version canBaseVersion that is passed to new preferences and
        /// parameters and stored on the device. It also adds dynamic_fix references that copy main
        /// preferences from another device version.
        /// </summary>
        void ReadCapabilitiesV4(XPathNavigator nav)
        {
            #region wire_category

            XPathNavigator navSelectDevice = nav.SelectSingleNode("preferences");
            if (navSelectDevice.MoveToFirstChild())
            {
                do
                {
                    if (navSelectDevice.Name == "preferences_categories")
                    {
                        MainPreferencesGroups.Clear();
                        navSelectDevice.MoveToFirstChild();
                        do
                        {
                            MainPreferencesGroups.Add(new XmlEnumElement(navSelectDevice.Name, byte.Parse(navSelectDevice.GetAttribute("id", ""))));
                        } while (navSelectDevice.MoveToNext());
                        navSelectDevice.MoveToParent();
                    }
                    else if (navSelectDevice.Name == "parametr")
                    {
                        MainPreferences.Clear();
                        navSelectDevice.MoveToFirstChild();
                        do
                        {
                            MainPreferences.Add(new XmlEnumElement(navSelectDevice.Name, byte.Parse(navSelectDevice.GetAttribute("id", ""))));
                        } while (navSelectDevice.MoveToNext());
                        navSelectDevice.MoveToParent();
                    }
                } while (navSelectDevice.MoveToNext());
                navSelectDevice.MoveToParent();
            }

            // tabSelection and then packages are found relative to the navigator's current
            // element, exactly as in generation 3.
            navSelectDevice = navSelectDevice.SelectSingleNode("tabSelection");
            WireTabs.Clear();
            if (navSelectDevice.MoveToFirstChild())
            {
                do
                {
                    WireTabs.Add(new XmlEnumElement(navSelectDevice.Name, byte.Parse(navSelectDevice.GetAttribute("id", ""))));
                } while (navSelectDevice.MoveToNext());
                navSelectDevice.MoveToParent();
            }

            navSelectDevice = navSelectDevice.SelectSingleNode("packages");
            if (navSelectDevice.MoveToFirstChild())
                do
                {
                    string deviceName = navSelectDevice.Name;
                    byte bType = byte.Parse(navSelectDevice.GetAttribute("type", ""));
                    uint fwBlockSize = uint.Parse(navSelectDevice.GetAttribute("fw_block_size", ""));
                    int maxSettingsLenght = int.Parse(navSelectDevice.GetAttribute("max_settings_size", ""));
                    string deviceTip = navSelectDevice.GetAttribute("tip", "");

                    if (navSelectDevice.MoveToFirstChild())
                    {
                        do
                        {
                            List<WireCapabilities> wiresCapabilities = new List<WireCapabilities>();
                            List<MainPreferenceType> mainPreference = new List<MainPreferenceType>();

                            byte firmwareVersion = byte.Parse(navSelectDevice.GetAttribute("firmware_version", ""));
                            byte hardwareVersion = 1;
                            if (!string.IsNullOrEmpty(navSelectDevice.GetAttribute("hardware_version", "")))
                            {
                                hardwareVersion = byte.Parse(navSelectDevice.GetAttribute("hardware_version", ""));
                            }
                            byte parserVersion;
                            if (!byte.TryParse(navSelectDevice.GetAttribute("parser_version", ""), out parserVersion))
                                parserVersion = 1;

                            uint fwBlockSizeOverride;
                            if (!uint.TryParse(navSelectDevice.GetAttribute("fw_block_size", ""), out fwBlockSizeOverride))
                                fwBlockSizeOverride = fwBlockSize;

                            byte debugLogVersion;
                            if (!byte.TryParse(navSelectDevice.GetAttribute("debug_log_version", ""), out debugLogVersion))
                                debugLogVersion = (byte)0;

                            byte overrideCanBaseVersion;
                            // canBaseVersion on a version element defaults to 2 when absent or
                            // invalid. It feeds FindMainBrefs, LoadParameters, the base-wire
                            // clones and the device's CanBaseVersion.
                            if (!byte.TryParse(navSelectDevice.GetAttribute("canBaseVersion", ""), out overrideCanBaseVersion))
                                overrideCanBaseVersion = 2;

                            byte connectorColumnsCount = 3;

                            if (navSelectDevice.MoveToFirstChild())
                            {
                                do
                                {
                                    switch (navSelectDevice.Name)
                                    {
                                        case ("main_preferences"):
                                            // The main_preferences element itself can carry a
                                            // four-segment dynamic_fix,
                                            // name\hardware\firmware\main, that selects a whole
                                            // preference list to copy. The helper returns null
                                            // when there is none.
                                            List<MainPreferenceType> mainPreferencesList = FindMainBrefsDytyFix(string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), mainPreference, navSelectDevice);

                                            if (mainPreferencesList != null)
                                            {
                                                // The copied list replaces this version's list with
                                                // clones, so the Id updates never touch the source
                                                // device. Ids are refreshed from the current
                                                // MainPreferences table. The element's children are
                                                // not read in this case.
                                                mainPreference = mainPreferencesList.Select(x => x.Clone()).ToList();
                                                foreach (MainPreferenceType preference in mainPreference)
                                                {
                                                    XmlEnumElement element = MainPreferences.FirstOrDefault(x => x.Name == preference.Name);
                                                    if (element != null)
                                                    {
                                                        preference.Id = element.Id;
                                                    }
                                                }
                                            }
                                            else if (navSelectDevice.MoveToFirstChild())
                                            {
                                                do
                                                {
                                                    // Without a whole-list copy, each group child may
                                                    // carry a five-segment main_external path whose last
                                                    // segment names a group. The matching preferences of
                                                    // the base are appended as clones.
                                                    List<MainPreferenceType> mainPreferencesListExternal = FindMainBrefsDytyFixExternal(string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), mainPreference, navSelectDevice);
                                                    if (mainPreferencesListExternal != null)
                                                    {
                                                        mainPreference.AddRange(mainPreferencesListExternal.Select(x => x.Clone()));
                                                        // Refreshes Ids over the whole list, including
                                                        // entries added earlier; repeating it gives the same
                                                        // result, because each lookup depends only on the
                                                        // preference's name.
                                                        foreach (MainPreferenceType preference in mainPreference)
                                                        {
                                                            XmlEnumElement element = MainPreferences.FirstOrDefault(x => x.Name == preference.Name);
                                                            if (element != null)
                                                            {
                                                                preference.Id = element.Id;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A group without a copy reference is built from its
                                                        // own children as in generation 3, but with this
                                                        // version's canBase value.
                                                        MainPreferenceGroup group = new MainPreferenceGroup()
                                                        {
                                                            Name = navSelectDevice.Name,
                                                            Tip = navSelectDevice.GetAttribute("tip", ""),
                                                            Id = MainPreferencesGroups.FirstOrDefault(x => x.Name == navSelectDevice.Name) == null ? (byte)0 : MainPreferencesGroups.FirstOrDefault(x => x.Name == navSelectDevice.Name).Id
                                                        };

                                                        FindMainBrefs(navSelectDevice, mainPreference, group, overrideCanBaseVersion);
                                                    }
                                                } while (navSelectDevice.MoveToNext());
                                                navSelectDevice.MoveToParent();
                                            }
                                            break;
                                        case ("connector"):
                                            if (!byte.TryParse(navSelectDevice.GetAttribute("columns", ""), out connectorColumnsCount))
                                                connectorColumnsCount = 3;

                                            if (navSelectDevice.MoveToFirstChild())
                                            {
                                                byte numberInDevice = 0;
                                                do
                                                {

                                                    string wireName = navSelectDevice.Name;
                                                    string tip = navSelectDevice.GetAttribute("tip", "");
                                                    bool hasNumberInConnector = false;
                                                    byte numberInConnector = 0;
                                                    if (byte.TryParse(navSelectDevice.GetAttribute("number", ""), out numberInConnector))
                                                    {
                                                        hasNumberInConnector = true;
                                                    }
                                                    byte wireGroupId = 0;
                                                    bool hasWireGroupId = byte.TryParse(navSelectDevice.GetAttribute("wire_group", ""), out wireGroupId);

                                                    string tipOverride = navSelectDevice.GetAttribute("tipOverride", "");
                                                    if (string.IsNullOrEmpty(tipOverride))
                                                        tipOverride = wireName;

                                                    List<ProtocolCapabilities> allowableProtocols = new List<ProtocolCapabilities>();
                                                    List<PortParameterType> baseWireParameters = new List<PortParameterType>();
                                                    WireCapabilities baseWire = GetWire(string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, navSelectDevice);
                                                    if (baseWire != null)
                                                    {
                                                        // Base-wire protocols and parameters are copied
                                                        // through CloneAndUpdateCanbaseVersion with this
                                                        // version's value. The protocol-level and
                                                        // sensor-level copies below use plain Clone().
                                                        allowableProtocols.AddRange(baseWire.SupportedProtocols.Select(i => i.CloneAndUpdateCanbaseVersion(overrideCanBaseVersion)));
                                                        baseWireParameters.AddRange(baseWire.SupportedParameters.Select(i => i.CloneAndUpdateCanbaseVersion(overrideCanBaseVersion)));
                                                    }
                                                    if (navSelectDevice.MoveToFirstChild())
                                                    {
                                                        do
                                                        {
                                                            if (navSelectDevice.Name == "parametr")
                                                            {
                                                                // New wire parameters get this version's canBase
                                                                // value.
                                                                LoadParameters(navSelectDevice, baseWireParameters, SearchParameterType.WireParameter, string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, overrideCanBaseVersion);
                                                                continue;
                                                            }

                                                            ProtocolCapabilities baseProtocol;
                                                            string protocolName = navSelectDevice.Name;
                                                            List<PortParameterType> protocolParameters = new List<PortParameterType>();
                                                            List<SensorCapability> protocolSensors = new List<SensorCapability>();

                                                            baseProtocol = GetProtocol(string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, navSelectDevice);

                                                            if (baseProtocol == null)
                                                            {
                                                                baseProtocol = allowableProtocols.FirstOrDefault(x => x.ProtocolType.ToString() == protocolName);
                                                            }
                                                            else if (protocolName == baseProtocol.ProtocolType.ToString())
                                                            {
                                                                allowableProtocols.RemoveAll(x => x.ProtocolType == baseProtocol.ProtocolType);
                                                            }

                                                            if (baseProtocol != null)
                                                            {
                                                                protocolParameters.AddRange(baseProtocol.Parameters.Select(i => i.Clone()));
                                                                protocolSensors.AddRange(baseProtocol.SupportedSensors.Select(i => i.Clone()));
                                                            }

                                                            byte maxSensorCount;
                                                            if (!byte.TryParse(navSelectDevice.GetAttribute("max_sensors", ""), out maxSensorCount))
                                                                maxSensorCount = baseProtocol != null ? (byte)baseProtocol.MaxSensorCount : (byte)1;

                                                            byte minSensorCount;
                                                            if (!byte.TryParse(navSelectDevice.GetAttribute("min_sensors", ""), out minSensorCount))
                                                                minSensorCount = baseProtocol != null ? baseProtocol.MinSensorCount : (byte)(maxSensorCount < 1 ? 0 : 1);

                                                            if (navSelectDevice.MoveToFirstChild())
                                                            {
                                                                do
                                                                {
                                                                    if (navSelectDevice.Name == "parametr")
                                                                    {
                                                                        // Protocol parameters also receive the version's
                                                                        // canBase value.
                                                                        LoadParameters(navSelectDevice, protocolParameters, SearchParameterType.ProtocolParameter, string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, overrideCanBaseVersion);
                                                                    }
                                                                    else if (navSelectDevice.MoveToFirstChild())
                                                                    {
                                                                        do
                                                                        {
                                                                            string sensorName = navSelectDevice.Name;
                                                                            SensorCapability sensor;
                                                                            SensorCapability baseSensor;
                                                                            baseSensor = GetSensor(string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, navSelectDevice);
                                                                            if (baseSensor == null)
                                                                            {
                                                                                baseSensor = protocolSensors.FirstOrDefault(x => x.XmlIdentifikator == sensorName);
                                                                            }
                                                                            else
                                                                            {
                                                                                baseSensor = baseSensor.Clone();
                                                                                protocolSensors.RemoveAll(x => x.XmlIdentifikator == baseSensor.XmlIdentifikator);
                                                                            }

                                                                            if (baseSensor == null)
                                                                            {
                                                                                DataTypesWithCaption type = new DataTypesWithCaption(DataTypesWithCaption.GetDataTypeByShortUniqueName(navSelectDevice.GetAttribute("type", "")));
                                                                                bool readOnly = navSelectDevice.GetAttribute("read_only", "") == "true";
                                                                                bool fixed1 = navSelectDevice.GetAttribute("fixed", "") == "true";
                                                                                sensor = new SensorCapability(type, sensorName, readOnly, fixed1);
                                                                            }
                                                                            else
                                                                            {
                                                                                sensor = baseSensor;
                                                                                if (navSelectDevice.GetAttribute("type", "") != string.Empty)
                                                                                    sensor.DataType = new DataTypesWithCaption(DataTypesWithCaption.GetDataTypeByShortUniqueName(navSelectDevice.GetAttribute("type", "")));

                                                                                if (navSelectDevice.GetAttribute("read_only", "") == "true")
                                                                                    sensor.IsOutput = true;

                                                                                if (navSelectDevice.GetAttribute("fixed", "") == "true")
                                                                                    sensor.IsFixed = true;
                                                                            }
                                                                            if (navSelectDevice.MoveToFirstChild())
                                                                            {
                                                                                do
                                                                                {
                                                                                    if (navSelectDevice.Name == "parametr")
                                                                                    {
                                                                                        LoadParameters(navSelectDevice, sensor.Parameters, SearchParameterType.SensorParameter, string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, overrideCanBaseVersion);
                                                                                        continue;
                                                                                    }
                                                                                    if (navSelectDevice.Name == "button")
                                                                                    {
                                                                                        sensor.AddSensorButton(GetSensorButton(navSelectDevice));
                                                                                    }
                                                                                } while (navSelectDevice.MoveToNext());
                                                                                navSelectDevice.MoveToParent();
                                                                            }
                                                                            if (!protocolSensors.Exists(x => x.XmlIdentifikator == sensor.XmlIdentifikator))
                                                                            {
                                                                                protocolSensors.Add(sensor);
                                                                            }
                                                                        } while (navSelectDevice.MoveToNext());
                                                                        navSelectDevice.MoveToParent();
                                                                    }
                                                                } while (navSelectDevice.MoveToNext());
                                                                navSelectDevice.MoveToParent();
                                                            }
                                                            ProtocolCapabilities protocol = new ProtocolCapabilities(StringToProtocol(protocolName), protocolSensors)
                                                            {
                                                                MaxSensorCount = maxSensorCount,
                                                                MinSensorCount = minSensorCount,
                                                                Parameters = protocolParameters
                                                            };

                                                            if (allowableProtocols.Exists(x => x.ProtocolType == protocol.ProtocolType))
                                                            {
                                                                allowableProtocols.RemoveAll(x => x.ProtocolType == protocol.ProtocolType);
                                                            }

                                                            allowableProtocols.Add(protocol);
                                                        } while (navSelectDevice.MoveToNext());
                                                        navSelectDevice.MoveToParent();
                                                    }
                                                    if (baseWire == null)
                                                    {
                                                        WireCapabilities wireCapabilities = new WireCapabilities(numberInDevice, wireName, tip, allowableProtocols, tipOverride, wireGroupId)
                                                        {
                                                            NumberInConnector = hasNumberInConnector ? numberInConnector : (byte?)null,
                                                            SupportedParameters = baseWireParameters
                                                        };
                                                        wiresCapabilities.Add(wireCapabilities);
                                                    }
                                                    else
                                                    {
                                                        WireCapabilities wireCapabilities = new WireCapabilities(numberInDevice, wireName, tip == string.Empty ? baseWire.Tip : tip, allowableProtocols, tipOverride, hasWireGroupId ? wireGroupId : baseWire.WireGroupId)
                                                        {
                                                            NumberInConnector = hasNumberInConnector ? numberInConnector : baseWire.NumberInConnector,
                                                            SupportedParameters = baseWireParameters
                                                        };
                                                        wiresCapabilities.Add(wireCapabilities);
                                                    }

                                                    numberInDevice++;
                                                } while (navSelectDevice.MoveToNext());

                                                navSelectDevice.MoveToParent();
                                            }
                                            break;
                                    }
                                } while (navSelectDevice.MoveToNext());
                                navSelectDevice.MoveToParent();
                            }

                            DeviceCapability device = new DeviceCapability();
                            device.DeviceType = bType;
                            device.FirmwareVersion = firmwareVersion;
                            device.HardwareVersion = hardwareVersion;
                            device.Tip = deviceTip;
                            device.Name = deviceName;
                            device.FwBlockSize = fwBlockSizeOverride;
                            device.Wires = wiresCapabilities;
                            device.MaxSettingsLenght = maxSettingsLenght;
                            device.MainPreferences = mainPreference;
                            device.ParserVersion = parserVersion > 0 ? parserVersion : (byte)1;
                            device.ConnectorColumnsCount = connectorColumnsCount;
                            device.DebugLogVersion = debugLogVersion;
                            // Unlike generations 2 and 3, the device stores the per-version
                            // canBase value.
                            device.CanBaseVersion = overrideCanBaseVersion;

                            DeviceCapability removeDevice = GetDevice(device.DeviceType, device.FirmwareVersion, device.HardwareVersion);
                            if (removeDevice != null && removeDevice.HardwareVersion != 0 && removeDevice.FirmwareVersion != 0 && removeDevice.FirmwareVersion != 0)
                            {
                                Remove(removeDevice);
                            }

                            Add(device);
                        } while (navSelectDevice.MoveToNext());
                        navSelectDevice.MoveToParent();
                    }

                } while (navSelectDevice.MoveToNext());
            navSelectDevice.MoveToParent();

            #endregion

        }

        /// <summary>
        /// Reads generation 5: the generation-3 layout plus the per-version canBaseVersion of
        /// generation 4, without generation 4's main-preference copying. It adds a device-level
        /// fixed flag. A missing or empty packages element ends the read quietly instead of
        /// throwing.
        /// </summary>
        void ReadCapabilitiesV5(XPathNavigator nav)
        {
            #region wire_category

            XPathNavigator navSelectDevice = nav.SelectSingleNode("preferences");
            if (navSelectDevice.MoveToFirstChild())
            {
                do
                {
                    if (navSelectDevice.Name == "preferences_categories")
                    {
                        MainPreferencesGroups.Clear();
                        navSelectDevice.MoveToFirstChild();
                        do
                        {
                            MainPreferencesGroups.Add(new XmlEnumElement(navSelectDevice.Name, byte.Parse(navSelectDevice.GetAttribute("id", ""))));
                        } while (navSelectDevice.MoveToNext());
                        navSelectDevice.MoveToParent();
                    }
                    else if (navSelectDevice.Name == "parametr")
                    {
                        MainPreferences.Clear();
                        navSelectDevice.MoveToFirstChild();
                        do
                        {
                            MainPreferences.Add(new XmlEnumElement(navSelectDevice.Name, byte.Parse(navSelectDevice.GetAttribute("id", ""))));
                        } while (navSelectDevice.MoveToNext());
                        navSelectDevice.MoveToParent();
                    }
                } while (navSelectDevice.MoveToNext());
                navSelectDevice.MoveToParent();
            }

            navSelectDevice = navSelectDevice.SelectSingleNode("tabSelection");
            WireTabs.Clear();
            if (navSelectDevice.MoveToFirstChild())
            {
                do
                {
                    WireTabs.Add(new XmlEnumElement(navSelectDevice.Name, byte.Parse(navSelectDevice.GetAttribute("id", ""))));
                } while (navSelectDevice.MoveToNext());
                navSelectDevice.MoveToParent();
            }

            navSelectDevice = navSelectDevice.SelectSingleNode("packages");
            // Returns before reading any device when packages is missing or has no children; the
            // preference tables and tabs read above stay loaded.
            if (navSelectDevice == null || !navSelectDevice.MoveToFirstChild()) return;

            do
            {
                string deviceName = navSelectDevice.Name;
                byte bType = byte.Parse(navSelectDevice.GetAttribute("type", ""));
                uint fwBlockSize = uint.Parse(navSelectDevice.GetAttribute("fw_block_size", ""));
                int maxSettingsLenght = int.Parse(navSelectDevice.GetAttribute("max_settings_size", ""));
                string deviceTip = navSelectDevice.GetAttribute("tip", "");
                string isFixed = navSelectDevice.GetAttribute("fixed", "");
                // fixed on the device element is parsed with bool.Parse, which accepts "true" or
                // "false" in any letter case. An absent attribute gives false, and a value such as
                // "1" or "yes" throws FormatException.
                bool isFixedDevice = isFixed != string.Empty && bool.Parse(isFixed);
                if (navSelectDevice.MoveToFirstChild())
                {
                    do
                    {
                        List<WireCapabilities> wiresCapabilities = new List<WireCapabilities>();
                        List<MainPreferenceType> mainPreference = new List<MainPreferenceType>();

                        byte firmwareVersion = byte.Parse(navSelectDevice.GetAttribute("firmware_version", ""));
                        byte hardwareVersion = 1;
                        if (!string.IsNullOrEmpty(navSelectDevice.GetAttribute("hardware_version", "")))
                        {
                            hardwareVersion = byte.Parse(navSelectDevice.GetAttribute("hardware_version", ""));
                        }
                        byte parserVersion;
                        if (!byte.TryParse(navSelectDevice.GetAttribute("parser_version", ""), out parserVersion))
                            parserVersion = 1;

                        uint fwBlockSizeOverride;
                        if (!uint.TryParse(navSelectDevice.GetAttribute("fw_block_size", ""), out fwBlockSizeOverride))
                            fwBlockSizeOverride = fwBlockSize;

                        byte debugLogVersion;
                        if (!byte.TryParse(navSelectDevice.GetAttribute("debug_log_version", ""), out debugLogVersion))
                            debugLogVersion = (byte)0;

                        byte overrideCanBaseVersion;
                        // Same canBaseVersion default of 2 as in generation 4.
                        if (!byte.TryParse(navSelectDevice.GetAttribute("canBaseVersion", ""), out overrideCanBaseVersion))
                            overrideCanBaseVersion = 2;

                        byte connectorColumnsCount = 3;

                        if (navSelectDevice.MoveToFirstChild())
                        {
                            do
                            {
                                switch (navSelectDevice.Name)
                                {
                                    case ("main_preferences"):
                                        if (navSelectDevice.MoveToFirstChild())
                                        {
                                            do
                                            {
                                                MainPreferenceGroup group = new MainPreferenceGroup()
                                                {
                                                    Name = navSelectDevice.Name,
                                                    Tip = navSelectDevice.GetAttribute("tip", ""),
                                                    Id = MainPreferencesGroups.FirstOrDefault(x => x.Name == navSelectDevice.Name) == null ? (byte)0 : MainPreferencesGroups.FirstOrDefault(x => x.Name == navSelectDevice.Name).Id
                                                };
                                                // Groups are built here with the per-version canBase
                                                // value; no dynamic_fix copying of preferences is
                                                // read in this format.
                                                FindMainBrefs(navSelectDevice, mainPreference, group, overrideCanBaseVersion);
                                            } while (navSelectDevice.MoveToNext());
                                            navSelectDevice.MoveToParent();
                                        }
                                        break;
                                    case ("connector"):
                                        if (!byte.TryParse(navSelectDevice.GetAttribute("columns", ""), out connectorColumnsCount))
                                            connectorColumnsCount = 3;

                                        if (navSelectDevice.MoveToFirstChild())
                                        {
                                            byte numberInDevice = 0;
                                            do
                                            {
                                                string wireName = navSelectDevice.Name;
                                                string tip = navSelectDevice.GetAttribute("tip", "");
                                                byte numberInConnector;
                                                // hasNumberInConnector is TryParse's result; the out
                                                // value is used only when parsing succeeded.
                                                bool hasNumberInConnector = byte.TryParse(navSelectDevice.GetAttribute("number", ""), out numberInConnector);
                                                byte wireGroupId;
                                                // On failure wireGroupId is 0, which is the group a
                                                // wire without a base then receives.
                                                bool hasWireGroupId = byte.TryParse(navSelectDevice.GetAttribute("wire_group", ""), out wireGroupId);

                                                string tipOverride = navSelectDevice.GetAttribute("tipOverride", "");
                                                if (string.IsNullOrEmpty(tipOverride))
                                                    tipOverride = wireName;

                                                List<ProtocolCapabilities> allowableProtocols = new List<ProtocolCapabilities>();
                                                List<PortParameterType> baseWireParameters = new List<PortParameterType>();
                                                WireCapabilities baseWire = GetWire(string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, navSelectDevice);
                                                if (baseWire != null)
                                                {
                                                    // Base-wire copies here use plain Clone(), not the
                                                    // CloneAndUpdateCanbaseVersion call of generation 4.
                                                    allowableProtocols.AddRange(baseWire.SupportedProtocols.Select(i => i.Clone()));
                                                    baseWireParameters.AddRange(baseWire.SupportedParameters.Select(i => i.Clone()));
                                                }
                                                if (navSelectDevice.MoveToFirstChild())
                                                {
                                                    do
                                                    {
                                                        if (navSelectDevice.Name == "parametr")
                                                        {
                                                            LoadParameters(navSelectDevice, baseWireParameters, SearchParameterType.WireParameter, string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, overrideCanBaseVersion);
                                                            continue;
                                                        }

                                                        ProtocolCapabilities baseProtocol;
                                                        string protocolName = navSelectDevice.Name;
                                                        List<PortParameterType> protocolParameters = new List<PortParameterType>();
                                                        List<SensorCapability> protocolSensors = new List<SensorCapability>();

                                                        baseProtocol = GetProtocol(string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, navSelectDevice);

                                                        if (baseProtocol == null)
                                                        {
                                                            baseProtocol = allowableProtocols.FirstOrDefault(x => x.ProtocolType.ToString() == protocolName);
                                                        }
                                                        else if (protocolName == baseProtocol.ProtocolType.ToString())
                                                        {
                                                            allowableProtocols.RemoveAll(x => x.ProtocolType == baseProtocol.ProtocolType);
                                                        }

                                                        if (baseProtocol != null)
                                                        {
                                                            protocolParameters.AddRange(baseProtocol.Parameters.Select(i => i.Clone()));
                                                            protocolSensors.AddRange(baseProtocol.SupportedSensors.Select(i => i.Clone()));
                                                        }

                                                        byte maxSensorCount;
                                                        if (!byte.TryParse(navSelectDevice.GetAttribute("max_sensors", ""), out maxSensorCount))
                                                            maxSensorCount = baseProtocol != null ? (byte)baseProtocol.MaxSensorCount : (byte)1;

                                                        byte minSensorCount;
                                                        if (!byte.TryParse(navSelectDevice.GetAttribute("min_sensors", ""), out minSensorCount))
                                                            minSensorCount = baseProtocol != null ? baseProtocol.MinSensorCount : (byte)(maxSensorCount < 1 ? 0 : 1);

                                                        if (navSelectDevice.MoveToFirstChild())
                                                        {
                                                            do
                                                            {
                                                                if (navSelectDevice.Name == "parametr")
                                                                {
                                                                    LoadParameters(navSelectDevice, protocolParameters, SearchParameterType.ProtocolParameter, string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, overrideCanBaseVersion);
                                                                }
                                                                else if (navSelectDevice.MoveToFirstChild())
                                                                {
                                                                    do
                                                                    {
                                                                        string sensorName = navSelectDevice.Name;
                                                                        SensorCapability sensor;
                                                                        SensorCapability baseSensor;
                                                                        // The version path is built once per sensor and used
                                                                        // for the base lookup.
                                                                        string baseSensorPath = string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion);

                                                                        baseSensor = GetSensor(baseSensorPath, wiresCapabilities, navSelectDevice);
                                                                        if (baseSensor == null)
                                                                        {
                                                                            baseSensor = protocolSensors.FirstOrDefault(x => x.XmlIdentifikator == sensorName);
                                                                        }
                                                                        else
                                                                        {
                                                                            baseSensor = baseSensor.Clone();
                                                                            protocolSensors.RemoveAll(x => x.XmlIdentifikator == baseSensor.XmlIdentifikator);
                                                                        }

                                                                        if (baseSensor == null)
                                                                        {
                                                                            DataTypesWithCaption type = new DataTypesWithCaption(DataTypesWithCaption.GetDataTypeByShortUniqueName(navSelectDevice.GetAttribute("type", "")));
                                                                            bool readOnly = navSelectDevice.GetAttribute("read_only", "") == "true";
                                                                            bool fixed1 = navSelectDevice.GetAttribute("fixed", "") == "true";
                                                                            sensor = new SensorCapability(type, sensorName, readOnly, fixed1);
                                                                        }
                                                                        else
                                                                        {
                                                                            sensor = baseSensor;
                                                                            if (navSelectDevice.GetAttribute("type", "") != string.Empty)
                                                                                sensor.DataType = new DataTypesWithCaption(DataTypesWithCaption.GetDataTypeByShortUniqueName(navSelectDevice.GetAttribute("type", "")));

                                                                            if (navSelectDevice.GetAttribute("read_only", "") == "true")
                                                                                sensor.IsOutput = true;

                                                                            if (navSelectDevice.GetAttribute("fixed", "") == "true")
                                                                                sensor.IsFixed = true;
                                                                        }
                                                                        if (navSelectDevice.MoveToFirstChild())
                                                                        {
                                                                            do
                                                                            {
                                                                                if (navSelectDevice.Name == "parametr")
                                                                                {
                                                                                    LoadParameters(navSelectDevice, sensor.Parameters, SearchParameterType.SensorParameter, string.Format("{0}\\{1}\\{2}", deviceName, hardwareVersion, firmwareVersion), wiresCapabilities, overrideCanBaseVersion);
                                                                                    continue;
                                                                                }
                                                                                if (navSelectDevice.Name == "button")
                                                                                {
                                                                                    sensor.AddSensorButton(GetSensorButton(navSelectDevice));
                                                                                }
                                                                            } while (navSelectDevice.MoveToNext());
                                                                            navSelectDevice.MoveToParent();
                                                                        }
                                                                        if (!protocolSensors.Exists(x => x.XmlIdentifikator == sensor.XmlIdentifikator))
                                                                        {
                                                                            protocolSensors.Add(sensor);
                                                                        }
                                                                    } while (navSelectDevice.MoveToNext());
                                                                    navSelectDevice.MoveToParent();
                                                                }
                                                            } while (navSelectDevice.MoveToNext());
                                                            navSelectDevice.MoveToParent();
                                                        }
                                                        ProtocolCapabilities protocol = new ProtocolCapabilities(StringToProtocol(protocolName), protocolSensors)
                                                        {
                                                            MaxSensorCount = maxSensorCount,
                                                            MinSensorCount = minSensorCount,
                                                            Parameters = protocolParameters
                                                        };

                                                        if (allowableProtocols.Exists(x => x.ProtocolType == protocol.ProtocolType))
                                                        {
                                                            allowableProtocols.RemoveAll(x => x.ProtocolType == protocol.ProtocolType);
                                                        }

                                                        allowableProtocols.Add(protocol);
                                                    } while (navSelectDevice.MoveToNext());
                                                    navSelectDevice.MoveToParent();
                                                }
                                                if (baseWire == null)
                                                {
                                                    WireCapabilities wireCapabilities = new WireCapabilities(numberInDevice, wireName, tip, allowableProtocols, tipOverride, wireGroupId)
                                                    {
                                                        NumberInConnector = hasNumberInConnector ? numberInConnector : (byte?)null,
                                                        SupportedParameters = baseWireParameters
                                                    };
                                                    wiresCapabilities.Add(wireCapabilities);
                                                }
                                                else
                                                {
                                                    WireCapabilities wireCapabilities = new WireCapabilities(numberInDevice, wireName, tip == string.Empty ? baseWire.Tip : tip, allowableProtocols, tipOverride, hasWireGroupId ? wireGroupId : baseWire.WireGroupId)
                                                    {
                                                        NumberInConnector = hasNumberInConnector ? numberInConnector : baseWire.NumberInConnector,
                                                        SupportedParameters = baseWireParameters
                                                    };
                                                    wiresCapabilities.Add(wireCapabilities);
                                                }

                                                numberInDevice++;
                                            } while (navSelectDevice.MoveToNext());

                                            navSelectDevice.MoveToParent();
                                        }
                                        break;
                                }
                            } while (navSelectDevice.MoveToNext());
                            navSelectDevice.MoveToParent();
                        }

                        DeviceCapability device = new DeviceCapability();
                        device.DeviceType = bType;
                        device.FirmwareVersion = firmwareVersion;
                        device.HardwareVersion = hardwareVersion;
                        device.Tip = deviceTip;
                        device.Name = deviceName;
                        device.FwBlockSize = fwBlockSizeOverride;
                        device.Wires = wiresCapabilities;
                        device.MaxSettingsLenght = maxSettingsLenght;
                        device.MainPreferences = mainPreference;
                        device.ParserVersion = parserVersion > 0 ? parserVersion : (byte)1;
                        device.ConnectorColumnsCount = connectorColumnsCount;
                        device.DebugLogVersion = debugLogVersion;
                        device.CanBaseVersion = overrideCanBaseVersion;
                        // IsFixed comes from the device element, so every version of that device
                        // shares the same value.
                        device.IsFixed = isFixedDevice;

                        DeviceCapability removeDevice = GetDevice(device.DeviceType, device.FirmwareVersion, device.HardwareVersion);
                        if (removeDevice != null && removeDevice.HardwareVersion != 0 && removeDevice.FirmwareVersion != 0 && removeDevice.FirmwareVersion != 0)
                        {
                            Remove(removeDevice);
                        }

                        Add(device);
                    } while (navSelectDevice.MoveToNext());
                    navSelectDevice.MoveToParent();
                }
            } while (navSelectDevice.MoveToNext());
            navSelectDevice.MoveToParent();

            #endregion

        }

        /// <summary>
        /// Reads the preferences under one group element into mainPrefs, and recursively into
        /// ColumnParameters for multiple-parameter entries. The navigator arrives on the group
        /// element and leaves on it, so the caller's sibling loop continues correctly. With no
        /// children it returns at once without moving.
        /// </summary>
        void FindMainBrefs(XPathNavigator nav, List<MainPreferenceType> mainPrefs, MainPreferenceGroup group, byte canBaseVersion = 2)
        {
            if (!nav.MoveToFirstChild()) return;
            do
            {
                // group is optional: absent or empty gives -1, otherwise int.Parse runs and throws
                // on non-numeric text.
                int groupId = string.IsNullOrEmpty(nav.GetAttribute("group", "")) ? -1 : int.Parse(nav.GetAttribute("group", ""));

                string min = nav.GetAttribute("min", "");
                string max = nav.GetAttribute("max", "");

                // A non-negative group number replaces both bounds with itself; group="3" makes
                // min and max "3" whatever the min and max attributes say.
                if (groupId >= 0)
                {
                    max = groupId.ToString();
                    min = groupId.ToString();
                }

                // Bounds, factor, type, default and fixed are passed as raw attribute strings, and
                // absent attributes arrive as empty strings.
                MainPreferenceType preferenceType = new MainPreferenceType(@group, nav.Name, nav.GetAttribute("caption", ""), nav.GetAttribute("tip", ""), min, max, nav.GetAttribute("factor", ""), nav.GetAttribute("type", ""), nav.GetAttribute("default", ""), nav.GetAttribute("fixed", ""), canBaseVersion);
                // ascii must be exactly "true", while list_editable, multiple_parameter and
                // read_only are compared after ToLower, so "True" also counts for those three.
                preferenceType.IsAscii = nav.GetAttribute("ascii", "") == "true";

                preferenceType.ListIsEditable = nav.GetAttribute("list_editable", "").ToLower() == "true";

                bool isMutipleParameter = nav.GetAttribute("multiple_parameter", "").ToLower() == "true";

                preferenceType.ReadOnly = nav.GetAttribute("read_only", "").ToLower() == "true";

                // The Id comes from the MainPreferences table by name; with no match the
                // constructor's Id stays.
                XmlEnumElement element = MainPreferences.FirstOrDefault(x => x.Name == preferenceType.Name);
                if (element != null)
                {
                    preferenceType.Id = element.Id;
                }

                // For a multiple parameter the children are column definitions, read recursively
                // with the same group and canBase value. They are not turned into allowable
                // values.
                if (isMutipleParameter)
                {
                    FindMainBrefs(nav, preferenceType.ColumnParameters, group, canBaseVersion);
                }
                else if (nav.MoveToFirstChild())
                {
                    do
                    {
                        // Otherwise each child is one allowable value. Its value is converted to
                        // the preference's type and its caption kept as text; a value the
                        // converter rejects is stored as null.
                        preferenceType.AllowableValues.Add(new ParameterValueAndCode(ConvertToObject(preferenceType, nav.GetAttribute("value", "")), nav.GetAttribute("caption", "")));
                    } while (nav.MoveToNext());
                    nav.MoveToParent();
                }
                // The preference is added only after its children are read, so its column
                // parameters and allowable values are complete when it enters the list.
                mainPrefs.Add(preferenceType);
            } while (nav.MoveToNext());
            nav.MoveToParent();
        }

        /// <summary>
        /// Converts text to the parameter's .NET type with the TypeConverter registered for
        /// type.Type. Any exception, for example from "abc" for an integer type, is caught and null
        /// returned. Callers therefore cannot tell a failed conversion from a converter that yields
        /// null.
        /// </summary>
        public static object ConvertToObject(ParameterType type, string value)
        {
            try
            {
                TypeConverter converter = TypeDescriptor.GetConverter(type.Type);
                return converter.ConvertFromString(value);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Finds the wire named by a five-segment dynamic_fix,
        /// name\hardware\firmware\wire\wireName. It searches either baseWires, the wires parsed so
        /// far in the current version, or a device already in this list. Returns null for an absent
        /// attribute, another segment count, a type other than "wire", or no match. Non-numeric
        /// version segments throw.
        /// </summary>
        WireCapabilities GetWire(string defaultDeviceName, IEnumerable<WireCapabilities> baseWires, XPathNavigator nav)
        {
            WireCapabilities baseWire = null;
            string id = nav.GetAttribute("dynamic_fix", "");

            if (id == string.Empty) return baseWire;
            // Splits on backslashes; "Dev\1\3\wire\IN1" gives five parts.
            string[] substr = id.Split('\\');
            if (substr.Length != 5) return baseWire;

            string baseDeviceName = substr[0];
            byte baseDeviceHardwareVersion;
            byte baseDeviceFirmwareVersion;

            // A first segment of "_" is replaced by defaultDeviceName as a whole, the full
            // name\hardware\firmware string, before the comparison below.
            if (baseDeviceName == "_")
                baseDeviceName = defaultDeviceName;

            baseDeviceHardwareVersion = byte.Parse(substr[1]);
            baseDeviceFirmwareVersion = byte.Parse(substr[2]);

            string type = substr[3];
            switch (type)
            {
                case "wire":
                    string baseWireName = substr[4];
                    // The parsed versions are formatted back, so leading zeros vanish. Inside
                    // version "Dev\1\3", the path "Dev\01\03\wire\IN1" still equals
                    // defaultDeviceName and searches the current wires.
                    if (string.Format("{0}\\{1}\\{2}", baseDeviceName, baseDeviceHardwareVersion, baseDeviceFirmwareVersion) != defaultDeviceName)
                    {
                        // A reference to another version searches the devices already loaded, by
                        // name and both versions, and takes the first match. A device that appears
                        // later in the document is not found yet.
                        DeviceCapability baseDevice = this.FirstOrDefault(x => x.Name == baseDeviceName
                                                                           && x.HardwareVersion == baseDeviceHardwareVersion
                                                                           && x.FirmwareVersion == baseDeviceFirmwareVersion);

                        if (baseDevice != null)
                        {
                            baseWire = baseDevice.Wires.FirstOrDefault(x => x.Name == baseWireName);
                        }
                    }
                    else
                    {
                        // At this point baseWires holds only the wires that come earlier within
                        // this version's connector elements.
                        baseWire = baseWires.FirstOrDefault(x => x.Name == baseWireName);
                    }
                    break;
            }
            return baseWire;
        }

        /// <summary>
        /// Resolves a four-segment dynamic_fix, name\hardware\firmware\main, to a whole list of
        /// main preferences. It gives the referenced loaded device's own list, or a copy of
        /// baseMainPreferenceTypes when the path names the version being read. Returns null for any
        /// other shape or type, or when that device is not loaded.
        /// </summary>
        List<MainPreferenceType> FindMainBrefsDytyFix(string defaultDeviceName, IEnumerable<MainPreferenceType> baseMainPreferenceTypes, XPathNavigator nav)
        {
            List<MainPreferenceType> mainPreferenceTypes = null;
            string id = nav.GetAttribute("dynamic_fix", "");

            if (id == string.Empty) return mainPreferenceTypes;
            string[] substr = id.Split('\\');
            if (substr.Length != 4) return mainPreferenceTypes;

            string baseDeviceName = substr[0];
            byte baseDeviceHardwareVersion;
            byte baseDeviceFirmwareVersion;

            if (baseDeviceName == "_")
                baseDeviceName = defaultDeviceName;

            baseDeviceHardwareVersion = byte.Parse(substr[1]);
            baseDeviceFirmwareVersion = byte.Parse(substr[2]);

            string type = substr[3];

            switch (type)
            {
                case "main":
                    if (string.Format("{0}\\{1}\\{2}", baseDeviceName, baseDeviceHardwareVersion, baseDeviceFirmwareVersion) != defaultDeviceName)
                    {
                        DeviceCapability baseDevice = this.FirstOrDefault(x => x.Name == baseDeviceName
                                                                           && x.HardwareVersion == baseDeviceHardwareVersion
                                                                           && x.FirmwareVersion == baseDeviceFirmwareVersion);

                        if (baseDevice != null)
                        {
                            // The base device's list itself is returned; the caller clones its
                            // elements before changing Ids.
                            mainPreferenceTypes = baseDevice.MainPreferences;
                        }
                    }
                    else
                    {
                        // ToList makes a new list that holds the same preference objects.
                        mainPreferenceTypes = baseMainPreferenceTypes.ToList();
                    }
                    break;
            }
            return mainPreferenceTypes;
        }

        /// <summary>
        /// Works like FindMainBrefsDytyFix with five segments,
        /// name\hardware\firmware\main_external\groupName. It returns only the preferences whose
        /// group has that name, in a new list of the original objects.
        /// </summary>
        List<MainPreferenceType> FindMainBrefsDytyFixExternal(string defaultDeviceName, IEnumerable<MainPreferenceType> baseMainPreferenceTypes, XPathNavigator nav)
        {
            List<MainPreferenceType> mainPreferenceTypes = null;
            string id = nav.GetAttribute("dynamic_fix", "");

            if (id == string.Empty) return mainPreferenceTypes;
            string[] substr = id.Split('\\');
            if (substr.Length != 5) return mainPreferenceTypes;

            string baseDeviceName = substr[0];
            byte baseDeviceHardwareVersion;
            byte baseDeviceFirmwareVersion;

            if (baseDeviceName == "_")
                baseDeviceName = defaultDeviceName;

            baseDeviceHardwareVersion = byte.Parse(substr[1]);
            baseDeviceFirmwareVersion = byte.Parse(substr[2]);

            string type = substr[3];

            switch (type)
            {
                case "main_external":
                    string baseGroupName = substr[4];
                    if (string.Format("{0}\\{1}\\{2}", baseDeviceName, baseDeviceHardwareVersion, baseDeviceFirmwareVersion) != defaultDeviceName)
                    {
                        DeviceCapability baseDevice = this.FirstOrDefault(x => x.Name == baseDeviceName
                                                                           && x.HardwareVersion == baseDeviceHardwareVersion
                                                                           && x.FirmwareVersion == baseDeviceFirmwareVersion);

                        if (baseDevice != null)
                        {
                            // An empty list, not null, comes back when the device has no
                            // preference in that group. The caller then treats the reference as
                            // resolved and appends nothing.
                            mainPreferenceTypes = baseDevice.MainPreferences.Where(x => x.Group.Name == baseGroupName).ToList();
                        }
                    }
                    else
                    {
                        mainPreferenceTypes = baseMainPreferenceTypes.Where(x => x.Group.Name == baseGroupName).ToList();
                    }
                    break;
            }
            return mainPreferenceTypes;
        }

        /// <summary>
        /// Finds the parameter that a parameter element inherits through its dynamic_fix. The path
        /// starts name\hardware\firmware\wire\wireName, and its last segment is always the
        /// parameter name; the segments in between depend on searchParameterType. Returns null when
        /// the wire, protocol, sensor or parameter is not found.
        /// </summary>
        PortParameterType GetParametr(string defaultDeviceName, IEnumerable<WireCapabilities> baseWires, XPathNavigator nav, SearchParameterType searchParameterType)
        {
            PortParameterType baseParametr = null;
            WireCapabilities baseWire = null;
            string id = nav.GetAttribute("dynamic_fix", "");

            if (id != string.Empty)
            {
                string[] substr = id.Split('\\');
                // An absent attribute or fewer than six segments give null.
                if (substr.Length >= 6)
                {
                    // Taken from the last segment whatever the count;
                    // "Dev\1\3\wire\IN1\parametr\P1" names P1.
                    string parametrName = substr[substr.Length - 1];
                    string baseDeviceName = substr[0];
                    byte baseDeviceHardwareVersion;
                    byte baseDeviceFirmwareVersion;

                    if (baseDeviceName == "_")
                        baseDeviceName = defaultDeviceName;

                    baseDeviceHardwareVersion = byte.Parse(substr[1]);
                    baseDeviceFirmwareVersion = byte.Parse(substr[2]);

                    string type = substr[3];

                    switch (type)
                    {
                        case ("wire"):
                            string baseWireName = substr[4];
                            if (string.Format("{0}\\{1}\\{2}", baseDeviceName, baseDeviceHardwareVersion, baseDeviceFirmwareVersion) != defaultDeviceName)
                            {
                                DeviceCapability baseDevice = this.FirstOrDefault(x => x.Name == baseDeviceName
                                                                                   && x.HardwareVersion == baseDeviceHardwareVersion
                                                                                   && x.FirmwareVersion == baseDeviceFirmwareVersion);

                                if (baseDevice != null)
                                {
                                    baseWire = baseDevice.Wires.FirstOrDefault(x => x.Name == baseWireName);
                                }
                            }
                            else
                            {
                                baseWire = baseWires.FirstOrDefault(x => x.Name == baseWireName);
                            }
                            break;
                    }

                    // A type segment other than "wire" leaves baseWire null and ends the search
                    // here.
                    if (baseWire == null)
                        return null;

                    switch (searchParameterType)
                    {
                        case SearchParameterType.WireParameter:
                            string string5 = substr[5];
                            // A wire-level reference must have "parametr" as its sixth segment.
                            if (string5 != "parametr")
                                return null;
                            baseParametr = baseWire.SupportedParameters.FirstOrDefault(x => x.Name == parametrName);
                            break;
                        case SearchParameterType.ProtocolParameter:
                            // A protocol-level reference names the protocol in the sixth segment,
                            // matched against ProtocolType.ToString(). The segments between it and
                            // the last are not checked.
                            ProtocolCapabilities protocol = baseWire.SupportedProtocols.FirstOrDefault(x => x.ProtocolType.ToString() == substr[5]);
                            if (protocol == null)
                                return null;
                            baseParametr = protocol.Parameters.FirstOrDefault(x => x.Name == parametrName);
                            break;
                        case SearchParameterType.SensorParameter:
                            // A sensor-level reference needs at least eight segments: the protocol
                            // sixth and the sensor identifier eighth, with the seventh not
                            // checked. An example is "Dev\1\3\wire\IN1\Proto\grp\S1\P1".
                            if (substr.Length < 8) break;
                            ProtocolCapabilities protocol1 = baseWire.SupportedProtocols.FirstOrDefault(x => x.ProtocolType.ToString() == substr[5]);
                            if (protocol1 == null)
                                return null;

                            string sensorName = substr[7];

                            SensorCapability sensor = protocol1.SupportedSensors.FirstOrDefault(x => x.XmlIdentifikator == sensorName);
                            if (sensor == null)
                                break;

                            baseParametr = sensor.Parameters.FirstOrDefault(x => x.Name == parametrName);
                            break;
                    }
                }
            }
            return baseParametr;
        }

        /// <summary>
        /// Finds the protocol a protocol element inherits, from at least six segments,
        /// name\hardware\firmware\wire\wireName\protocolName. Any further segments are ignored, so
        /// a longer sensor-level path on a protocol element also resolves its protocol.
        /// </summary>
        ProtocolCapabilities GetProtocol(string defaultDeviceName, IEnumerable<WireCapabilities> baseWires, XPathNavigator nav)
        {
            ProtocolCapabilities baseProtocol = null;
            WireCapabilities baseWire = null;
            string id = nav.GetAttribute("dynamic_fix", "");

            if (id != string.Empty)
            {
                string[] substr = id.Split('\\');
                if (substr.Length >= 6)
                {
                    string baseDeviceName = substr[0];
                    byte baseDeviceHardwareVersion;
                    byte baseDeviceFirmwareVersion;

                    if (baseDeviceName == "_")
                        baseDeviceName = defaultDeviceName;

                    baseDeviceHardwareVersion = byte.Parse(substr[1]);
                    baseDeviceFirmwareVersion = byte.Parse(substr[2]);

                    string type = substr[3];

                    switch (type)
                    {
                        case ("wire"):
                            string baseWireName = substr[4];
                            if (string.Format("{0}\\{1}\\{2}", baseDeviceName, baseDeviceHardwareVersion, baseDeviceFirmwareVersion) != defaultDeviceName)
                            {
                                DeviceCapability baseDevice = this.FirstOrDefault(x => x.Name == baseDeviceName
                                                                                   && x.HardwareVersion == baseDeviceHardwareVersion
                                                                                   && x.FirmwareVersion == baseDeviceFirmwareVersion);

                                if (baseDevice != null)
                                {
                                    baseWire = baseDevice.Wires.FirstOrDefault(x => x.Name == baseWireName);
                                }
                            }
                            else
                            {
                                baseWire = baseWires.FirstOrDefault(x => x.Name == baseWireName);
                            }
                            break;
                    }

                    if (baseWire == null)
                        return null;

                    if (substr.Length >= 6)
                    {
                        baseProtocol = baseWire.SupportedProtocols.FirstOrDefault(x => x.ProtocolType.ToString() == substr[5]);
                    }
                }
            }
            return baseProtocol;
        }

        /// <summary>
        /// Finds the sensor a sensor element inherits, from at least eight segments: the protocol
        /// name sixth and the sensor identifier eighth, with the seventh not checked. Six or seven
        /// segments return null once the wire is resolved.
        /// </summary>
        SensorCapability GetSensor(string defaultDeviceName, IEnumerable<WireCapabilities> baseWires, XPathNavigator nav)
        {
            SensorCapability baseSensor = null;
            WireCapabilities baseWire = null;
            string id = nav.GetAttribute("dynamic_fix", "");

            if (id != string.Empty)
            {
                string[] substr = id.Split('\\');
                if (substr.Length >= 6)
                {
                    string baseDeviceName = substr[0];
                    byte baseDeviceHardwareVersion;
                    byte baseDeviceFirmwareVersion;

                    if (baseDeviceName == "_")
                        baseDeviceName = defaultDeviceName;

                    baseDeviceHardwareVersion = byte.Parse(substr[1]);
                    baseDeviceFirmwareVersion = byte.Parse(substr[2]);

                    string type = substr[3];

                    switch (type)
                    {
                        case ("wire"):
                            string baseWireName = substr[4];
                            if (string.Format("{0}\\{1}\\{2}", baseDeviceName, baseDeviceHardwareVersion, baseDeviceFirmwareVersion) != defaultDeviceName)
                            {
                                DeviceCapability baseDevice = this.FirstOrDefault(x => x.Name == baseDeviceName
                                                                                   && x.HardwareVersion == baseDeviceHardwareVersion
                                                                                   && x.FirmwareVersion == baseDeviceFirmwareVersion);

                                if (baseDevice != null)
                                {
                                    baseWire = baseDevice.Wires.FirstOrDefault(x => x.Name == baseWireName);
                                }
                            }
                            else
                            {
                                baseWire = baseWires.FirstOrDefault(x => x.Name == baseWireName);
                            }
                            break;
                    }

                    if (baseWire == null)
                        return null;

                    if (substr.Length >= 8)
                    {
                        ProtocolCapabilities baseProtocol = baseWire.SupportedProtocols.FirstOrDefault(x => x.ProtocolType.ToString() == substr[5]);
                        if (baseProtocol == null)
                            return null;

                        string sensorName = substr[7];
                        baseSensor = baseProtocol.SupportedSensors.FirstOrDefault(x => x.XmlIdentifikator == sensorName);
                    }
                }
            }
            return baseSensor;
        }

        List<PortParameterType> GetParametrDytyFix(string defaultDeviceName, IEnumerable<WireCapabilities> baseWires, XPathNavigator nav, SearchParameterType searchParameterType)
        {
            List<PortParameterType> parameters = null;
            WireCapabilities baseWire = null;
            string id = nav.GetAttribute("dynamic_fix", "");

            if (id != string.Empty)
            {
                string[] substr = id.Split('\\');
                if (substr.Length >= 6)
                {
                    if (substr[substr.Length - 1] != "external") return null;
                    string baseDeviceName = substr[0];
                    byte baseDeviceHardwareVersion;
                    byte baseDeviceFirmwareVersion;

                    if (baseDeviceName == "_")
                        baseDeviceName = defaultDeviceName;

                    baseDeviceHardwareVersion = byte.Parse(substr[1]);
                    baseDeviceFirmwareVersion = byte.Parse(substr[2]);

                    string type = substr[3];
                    switch (type)
                    {
                        case ("wire"):
                            string baseWireName = substr[4];
                            if (string.Format("{0}\\{1}\\{2}", baseDeviceName, baseDeviceHardwareVersion, baseDeviceFirmwareVersion) != defaultDeviceName)
                            {
                                DeviceCapability baseDevice = this.FirstOrDefault(x => x.Name == baseDeviceName
                                                                                   && x.HardwareVersion == baseDeviceHardwareVersion
                                                                                   && x.FirmwareVersion == baseDeviceFirmwareVersion);

                                if (baseDevice != null)
                                {
                                    baseWire = baseDevice.Wires.FirstOrDefault(x => x.Name == baseWireName);
                                }
                            }
                            else
                            {
                                baseWire = baseWires.FirstOrDefault(x => x.Name == baseWireName);
                            }
                            break;
                    }

                    if (baseWire == null)
                        return null;

                    switch (searchParameterType)
                    {
                        case SearchParameterType.WireParameter:
                            parameters = baseWire.SupportedParameters;
                            break;
                        case SearchParameterType.ProtocolParameter:
                            ProtocolCapabilities protocol = baseWire.SupportedProtocols.FirstOrDefault(x => x.ProtocolType.ToString() == substr[5]);
                            if (protocol == null)
                                return null;
                            parameters = protocol.Parameters;
                            break;
                        case SearchParameterType.SensorParameter:
                            if (substr.Length < 7) break;
                            ProtocolCapabilities protocol1 = baseWire.SupportedProtocols.FirstOrDefault(x => x.ProtocolType.ToString() == substr[5]);
                            if (protocol1 == null)
                                return null;
                            string sensorName = substr[6];
                            SensorCapability sensor = protocol1.SupportedSensors.FirstOrDefault(x => x.XmlIdentifikator == sensorName);
                            if (sensor == null)
                                break;
                            parameters = sensor.Parameters;
                            break;
                    }
                }
            }
            return parameters;
        }

        /// <summary>
        /// Reads the children of one parametr element into parameters, a list the caller owns:
        /// wire, protocol or sensor parameters. Each child is one parameter named by its element.
        /// It may inherit from a base found by GetParametr, edit an entry already in the list, or
        /// be created from its attributes. The navigator arrives on the parametr element and is
        /// returned there.
        /// </summary>
        void LoadParameters(XPathNavigator nav, List<PortParameterType> parameters, SearchParameterType searchParameterType, string processingDeviceName, IEnumerable<WireCapabilities> baseWires, byte canBaseVersion = 2)
        {
            // A parametr element with no children leaves the list unchanged and the navigator
            // where it was.
            if (!nav.MoveToFirstChild()) return;
            do
            {
                PortParameterType baseParametr = GetParametr(processingDeviceName, baseWires, nav, searchParameterType);

                string parameterName = nav.Name;
                if (baseParametr != null)
                {
                    // A resolved base displaces any entry carrying the base's name. An inherited
                    // P1 is dropped when the element's dynamic_fix names a P1 elsewhere, so the
                    // explicitly referenced base is used instead.
                    parameters.RemoveAll(x => x.Name == baseParametr.Name);
                }


                PortParameterType portParameter;
                // An entry with this element's name that is still present, inherited through the
                // cloned wire, protocol or sensor, is edited in place and keeps its position. Only
                // non-empty attributes override.
                if (parameters.Exists(x => x.Name == parameterName))
                {
                    portParameter = parameters.Find(x => x.Name == parameterName);

                    SetParametrValuesFromXml(nav, portParameter);
                }
                else
                {
                    if (baseParametr != null)
                    {
                        // Otherwise the explicit base is cloned and the element's attributes are
                        // applied on top.
                        portParameter = baseParametr.Clone();
                        SetParametrValuesFromXml(nav, portParameter);
                    }
                    else
                    {
                        // With no base and no existing entry, the parameter is built from its
                        // attributes, including the element's canBaseVersion text and the reader's
                        // canBase value. list_editable counts only as exactly "true"; read_only is
                        // compared after ToLower.
                        portParameter = new PortParameterType(
                            nav.Name,
                            nav.GetAttribute("caption", ""),
                            nav.GetAttribute("tip", ""),
                            nav.GetAttribute("min", ""),
                            nav.GetAttribute("max", ""),
                            nav.GetAttribute("factor", ""),
                            nav.GetAttribute("type", ""),
                            nav.GetAttribute("default", ""),
                            nav.GetAttribute("fixed", ""),
                            nav.GetAttribute("canBaseVersion", ""),
                            canBaseVersion)
                            {
                                ListIsEditable = nav.GetAttribute("list_editable", "") == "true" ? true : false,
                                ReadOnly = nav.GetAttribute("read_only", "").ToLower() == "true" ? true : false
                            };
                    }
                    // New parameters are appended at the end of the list.
                    parameters.Add(portParameter);
                }

                // The children of a parameter element are its allowable values. They replace the
                // whole inherited list rather than extending it.
                if (nav.MoveToFirstChild())
                {
                    if (parameters.Exists(x => x.Name == parameterName))
                    {
                        PortParameterType portParam = parameters.Find(x => x.Name == parameterName);
                        portParam.AllowableValues.Clear();
                        do
                        {
                            portParam.AllowableValues.Add(new ParameterValueAndCode(ConvertToObject(portParam, nav.GetAttribute("value", "")), nav.GetAttribute("caption", "")));
                        } while (nav.MoveToNext());
                    }
                    else
                    {
                        // When no entry carries the element's name, the values go to the last
                        // entry, which is the one appended just above.
                        PortParameterType portParam = parameters[parameters.Count - 1];
                        portParam.AllowableValues.Clear();
                        do
                        {
                            portParam.AllowableValues.Add(new ParameterValueAndCode(ConvertToObject(portParam, nav.GetAttribute("value", "")), nav.GetAttribute("caption", "")));
                        } while (nav.MoveToNext());
                    }
                    // Back on the parameter element, so MoveToNext moves on to the next parameter.
                    nav.MoveToParent();
                }

            } while (nav.MoveToNext());
            // Leaves the navigator on the parametr element the caller passed in.
            nav.MoveToParent();
        }

        /// <summary>
        /// Builds a button from its name and tip attributes and the text of its first script child;
        /// children with other names are skipped.
        /// </summary>
        SensorButton GetSensorButton(XPathNavigator nav)
        {
            SensorButton button = new SensorButton();
            button.Tip = nav.GetAttribute("tip", "");
            button.Name = nav.GetAttribute("name", "");

            if (nav.MoveToFirstChild())
            {
                do
                {
                    if (nav.Name == "script")
                    {
                        // Value is the XPath string value, the concatenated text inside the script
                        // element. The loop stops at the first script.
                        button.ScriptText = nav.Value;
                        break;
                    }
                } while (nav.MoveToNext());
                // Returns the navigator to the button element for the caller's sibling loop.
                nav.MoveToParent();
            }
            return button;
        }

        /// <summary>
        /// Applies the element's caption, tip, min, max, factor and default to an existing
        /// parameter, each only when non-empty, so an empty attribute never clears an inherited
        /// value. type, fixed, read_only, list_editable and canBaseVersion are not read here, so an
        /// inherited parameter keeps those.
        /// </summary>
        static void SetParametrValuesFromXml(XPathNavigator nav, PortParameterType portParameter)
        {
            if (nav.GetAttribute("caption", "") != string.Empty)
            {
                portParameter.Caption = nav.GetAttribute("caption", "");
            }

            if (nav.GetAttribute("tip", "") != string.Empty)
            {
                portParameter.Tip = nav.GetAttribute("tip", "");
            }

            if (nav.GetAttribute("min", "") != string.Empty)
            {
                portParameter.SetMinValue(nav.GetAttribute("min", ""));
            }

            if (nav.GetAttribute("max", "") != string.Empty)
            {
                portParameter.SetMaxValue(nav.GetAttribute("max", ""));
            }

            if (nav.GetAttribute("factor", "") != string.Empty)
            {
                portParameter.SetFactor(nav.GetAttribute("factor", ""));
            }

            if (nav.GetAttribute("default", "") != string.Empty)
            {
                portParameter.DefaultValue = nav.GetAttribute("default", "");
            }
        }

        /// <summary>
        /// Looks up a device by type, firmware and hardware, in that parameter order. With no exact
        /// match it falls back once to the entry for type 0, firmware 0, hardware 0, and returns
        /// null when that is missing too. GetDevice(7, 12, 1) with no such entry returns the
        /// all-zero entry if one is loaded.
        /// </summary>
        public DeviceCapability GetDevice(byte bType, byte firmwareVersion, byte hardwareVersion)
        {
            DeviceCapability device = Find(device1 => device1.FirmwareVersion == firmwareVersion && device1.DeviceType == bType && device1.HardwareVersion == hardwareVersion);
            if (device == null)
            {
                // The all-zero request is not retried, which stops the recursion after one step.
                if (bType != 0 || firmwareVersion != 0 || hardwareVersion != 0)
                    return GetDevice(0, 0, 0);
            }

            return device;
        }
    }
}
