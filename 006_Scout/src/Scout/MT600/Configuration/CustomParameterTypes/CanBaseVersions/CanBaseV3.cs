/*
 * Holds the CAN model descriptions found for format version 3 in the embedded XML, plus the one
 * the user has picked, and raises change notifications for binding. The pick travels three ways.
 * CanBaseModel.ToString writes a semicolon string that ParseModelFromString reads back.
 * WriteToStream emits a binary record of the selected model. ReadFromStream walks such a record
 * only far enough to find its GUID among the loaded models and select that model. The nested
 * Params, Sensor and SensorOption classes form the tree that every path walks in the same order:
 * model, sensors, options, then the optional request.
 */
using CanBase;
namespace Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml.XPath;

    public class CanBaseV3 : INotifyPropertyChanged, ICanBaseParameter
    {
        #region Fields

        /// <summary>
        /// Filled by LoadAllowableModelDatas, which returns an empty list rather than null when the
        /// XML has no version-3 models.
        /// </summary>
        private List<ICanBaseModel> _allowableModelDatas;
        private ICanBaseModel _selectedModel;
        /// <summary>
        /// Backing delegate for the explicit PropertyChanged accessors; OnPropertyChanged is the
        /// only place it is raised.
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged;

        #endregion

        #region Constructors

        public CanBaseV3()
        {
            AllowableModelDatas = LoadAllowableModelDatas();
            // Defaults to the first loaded model so SelectedModelValue and WriteToStream have a
            // model to work on; with no models the selection stays null.
            SelectedModel = AllowableModelDatas == null || AllowableModelDatas.Count == 0 ? null : AllowableModelDatas[0];
        }

        #endregion

        #region Properties

        public byte Version
        {
            // Matches the 0x03 that LoadAllowableModelDatas searches the XML for and stamps on
            // every model it builds.
            get { return 0x03; }
        }

        public List<ICanBaseModel> AllowableModelDatas
        {
            get { return _allowableModelDatas; }
            set
            {
                _allowableModelDatas = value;
                OnPropertyChanged("AllowableModelDatas");
            }
        }

        public ICanBaseModel SelectedModel
        {
            get { return _selectedModel; }
            set
            {
                _selectedModel = value;
                OnPropertyChanged("SelectedModel");
                // SelectedModelValue is derived from SelectedModel, so bindings to it must be told
                // that it changed as well.
                OnPropertyChanged("SelectedModelValue");
            }
        }

        public string SelectedModelValue
        {
            // Gives the semicolon string from CanBaseModel.ToString, the format
            // ParseModelFromString reads; it is empty when nothing is selected.
            get { return SelectedModel != null ? SelectedModel.ToString() : String.Empty; }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        private void OnPropertyChanged(string info)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler ph = _propertyChanged;
            if (ph != null)
            {
                ph(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds a model from the string CanBaseModel.ToString writes, reading fields strictly
        /// in order with a moving position index. Fewer than nine pieces returns null, while bad
        /// numbers or too few pieces for the counts throw. Example: one sensor with one option and
        /// no request gives 6 header pieces, 3 sensor pieces, 5 option pieces and a trailing empty
        /// piece, 15 in all.
        /// </summary>
        public ICanBaseModel ParseModelFromString(string stringValue)
        {
            string[] values = stringValue.Split(new[] { ';' });

            CanBaseModel val = new CanBaseModel();
            int position = 0;

            // Version + model guid + model name + speed_1 + speed_2 + number of sensors
            if (values.Length <= (9 - 1))
                return null;

            val.Version = byte.Parse(values[position++]);
            val.ModelId = Guid.Parse(values[position++]);
            val.ModelName = values[position++];
            val.Params = new Params();
            val.Params.Speed1 = byte.Parse(values[position++]);
            val.Params.Speed2 = byte.Parse(values[position++]);

            // The counts drive the loops below, so they decide how far position advances, and
            // every later field is found only if they are right.
            int sensorsCount = int.Parse(values[position++]);

            val.Sensors = new List<Sensor>(sensorsCount);

            for (int sensors = 0; sensors < sensorsCount; sensors++)
            {
                Sensor sensor = new Sensor
                                    {
                                        SensorId = ushort.Parse(values[position++])
                                    };
                sensor.SensorType = values[position++];

                int optionsCount = int.Parse(values[position++]);

                sensor.SensorOptions = new List<SensorOption>(optionsCount);

                for (int sensorOptions = 0; sensorOptions < optionsCount; sensorOptions++)
                {
                    ushort frame_id = ushort.Parse(values[position++]);
                    string formula = values[position++];
                    ushort period = ushort.Parse(values[position++]);
                    byte channel = byte.Parse(values[position++]);
                    // Only 0x01 means a request follows; any other value leaves RequestId and
                    // RequestData null, matching the 1 or 0 that ToString writes.
                    byte reqIsAvailable = byte.Parse(values[position++]);
                    ushort? requestId = null;
                    byte[] requestData = null;

                    if (reqIsAvailable == 0x01)
                    {
                        requestId = ushort.Parse(values[position++]);
                        int dataLength = int.Parse(values[position++]);
                        requestData = new byte[dataLength];
                        for (int datL = 0; datL < dataLength; datL++)
                        {
                            requestData[datL] = byte.Parse(values[position++]);
                        }
                    }

                    SensorOption option = new SensorOption
                                              {
                                                  FrameId = frame_id,
                                                  Formula = formula,
                                                  Period = period,
                                                  Channel = channel,
                                                  RequestId = requestId,
                                                  RequestData = requestData
                                              };

                    sensor.SensorOptions.Add(option);
                }

                val.Sensors.Add(sensor);
            }

            return val;
        }


        /// <summary>
        /// Consumes one record in the layout WriteToStream produces. The model GUID is the only
        /// value kept; speeds, sensor ids, formulas, channels and requests are read just to move
        /// past them. The reader is left just past the record.
        /// </summary>
        public void ReadFromStream(BinaryReader br)
        {
            br.ReadByte();
            byte length = br.ReadByte();
            // The length byte says how many GUID bytes follow; WriteToStream writes 16 there, the
            // size of Guid.ToByteArray.
            Guid id = new Guid(br.ReadBytes(length));
            // Skips Speed1 and Speed2.
            br.ReadBytes(2);
            for (int sensor = br.ReadByte(); sensor > 0; sensor--)
            {
                br.ReadUInt16();
                for (int option = br.ReadByte(); option > 0; option--)
                {
                    br.ReadUInt16();
                    // A ushort formula length, then that many encoded formula bytes.
                    br.ReadBytes(br.ReadUInt16());
                    // Channel byte; the binary form carries no period.
                    br.ReadByte();
                    // Request flag: 1 means a ushort request id and length-prefixed data follow.
                    if (br.ReadByte() == 1)
                    {
                        br.ReadUInt16();
                        br.ReadBytes(br.ReadUInt16());
                    }
                }
            }

            // A GUID matching no loaded model leaves SelectedModel as it was; if GUIDs repeat, the
            // last match wins.
            if (AllowableModelDatas != null)
            {
                foreach (ICanBaseModel model in AllowableModelDatas)
                {
                    if (id == model.ModelId)
                    {
                        SelectedModel = model;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the selected model in the layout ReadFromStream walks, so SelectedModel must be
        /// set. Each formula is split on spaces, put in prefix order by
        /// MathParser4.ConvertFormulaStringToArray, then encoded by ConvertFormulaToBytes. For
        /// example, "X1 * 2" becomes bytes 1, 26, 1, 130.
        /// </summary>
        public void WriteToStream(BinaryWriter bw)
        {
            // Works on a Clone of the selection; the cast relies on the selection being this
            // file's CanBaseModel.
            CanBaseModel cloned = SelectedModel.Clone() as CanBaseModel;

            // Version + modelId length + model guid + speed_1 + speed_2 + number of sensors
            bw.Write(cloned.Version);
            // The GUID length goes ahead of the GUID bytes so ReadFromStream knows how many to
            // read.
            bw.Write((byte)cloned.ModelId.ToByteArray().Length);
            bw.Write(cloned.ModelId.ToByteArray());
            bw.Write(cloned.Params.Speed1);
            bw.Write(cloned.Params.Speed2);



            // Sensor and option counts take one byte each, which ReadFromStream reads back with
            // ReadByte.
            bw.Write((byte)cloned.Sensors.Count);


            foreach (Sensor cl in cloned.Sensors)
            {
                bw.Write(cl.SensorId);
                bw.Write((byte)cl.SensorOptions.Count);



                foreach (SensorOption st in cl.SensorOptions)
                {
                    bw.Write(st.FrameId);
                    // Formula tokens must be separated by spaces; the empty pieces left by
                    // repeated spaces are dropped.
                    string[] formula = MathParser4.ConvertFormulaStringToArray(st.Formula.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries));
                    byte[] inverted = MathParser4.ConvertFormulaToBytes(formula);
                    // The ushort length prefix matches the ReadUInt16 that ReadFromStream does
                    // before the formula bytes.
                    bw.Write((ushort)inverted.Length);
                    bw.Write(inverted);
                    bw.Write(st.Channel);
                    byte IsAvailable = 0x00;
                    // Both request parts must be present; if either is null, only flag 0 is
                    // written for the request.
                    if (st.RequestId != null && st.RequestData != null)
                        IsAvailable = 0x01;

                    bw.Write(IsAvailable);

                    if (IsAvailable == 0x01)
                    {
                        bw.Write((ushort)st.RequestId);
                        // A ushort data length, then each data byte.
                        bw.Write((ushort)st.RequestData.Length);
                        foreach (byte data in st.RequestData)
                            bw.Write(data);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a CanBaseModel for every model under the version-3 element of the embedded XML.
        /// Under /models it looks for the first "model" child whose version attribute is 3, then
        /// steps down two levels and reads each element there as one model. Below each model it
        /// reads hex speeds, then sensors and their options. After each level it climbs back with
        /// MoveToParent so that MoveToNext reaches the right siblings. With no /models node or no
        /// version-3 model, the list comes back empty.
        /// </summary>
        private static List<ICanBaseModel> LoadAllowableModelDatas()
        {
            List<ICanBaseModel> retVal = new List<ICanBaseModel>();

            byte[] canBaseXml = CanBaseParameter.GetCanBaseXmlFileContent();
            MemoryStream ms = new MemoryStream(canBaseXml);
            var doc = new XPathDocument(ms);
            var nav = doc.CreateNavigator();

            nav = nav.SelectSingleNode("/models");

            if (nav == null)
            {
                ms.Close();
                return retVal;
            }

            // Finding correct version to use
            bool iter = false;

            // Moves across children of "models" looking for a "model" element whose version is 3;
            // a version that is missing or not a byte throws.
            bool more = nav.MoveToFirstChild();
            while (more)
            {
                if (nav.Name == "model")
                {
                    string current = nav.GetAttribute("version", "");
                    var currentParsed = Byte.Parse(current);
                    if (currentParsed == 0x03)
                    {
                        iter = true;
                        break;
                    }
                }
                more = nav.MoveToNext();
            }


            // Got version
            if (iter && nav.MoveToFirstChild() && nav.MoveToFirstChild())
            {
                // Each pass handles one model; the two MoveToFirstChild calls above moved from the
                // matched element to its first child and then to that child's first child.
                do
                {
                    // model_id must be a valid GUID or Guid.Parse throws; model_name may be empty.
                    Guid modelId = Guid.Parse(nav.GetAttribute("model_id", ""));
                    string modelName = nav.GetAttribute("model_name", "");

                    CanBaseModel Model = new CanBaseModel
                                             {
                                                 Version = 0x03,
                                                 ModelId = modelId,
                                                 ModelName = modelName,
                                                 Params = new Params(),
                                                 Sensors = new List<Sensor>()
                                             };

                    // The model is added before its children are read, so one without version,
                    // params or sensors still appears with zero speeds and no sensors.
                    retVal.Add(Model);

                    if (nav.MoveToFirstChild())
                    {
                        if (nav.Name == "version")
                        {
                            if (!nav.MoveToFirstChild())
                                continue;

                            if (nav.Name == "params")
                            {
                                // Speeds are hex in the XML, so "1A" gives 26.
                                Model.Params.Speed1 =
                                    Byte.Parse(nav.GetAttribute("speed_1", ""), NumberStyles.HexNumber);
                                Model.Params.Speed2 =
                                    Byte.Parse(nav.GetAttribute("speed_2", ""), NumberStyles.HexNumber);
                            }

                            // The name check below decides whether the element after params is
                            // read as sensors.
                            nav.MoveToNext();

                            if (nav.Name == "sensors")
                            {
                                if (!nav.MoveToFirstChild())
                                    continue;

                                do
                                {
                                    // Sensor ids are hex, so "7DF" gives 2015.
                                    ushort sensorId = ushort.Parse(nav.GetAttribute("id", ""), NumberStyles.HexNumber);
                                    // The sensor type comes from the sensor element's model_name
                                    // attribute.
                                    string sensorType = nav.GetAttribute("model_name", "");

                                    Sensor sensor = new Sensor
                                                        {
                                                            SensorId = sensorId
                                                        };
                                    sensor.SensorType = sensorType;
                                    sensor.SensorOptions = new List<SensorOption>();

                                    Model.Sensors.Add(sensor);

                                    if (nav.MoveToFirstChild())
                                    {
                                        if (nav.Name == "options")
                                        {
                                            if (!nav.MoveToFirstChild())
                                                continue;

                                            do
                                            {
                                                ushort frame_id = ushort.Parse(nav.GetAttribute("frame_id", ""),
                                                                     NumberStyles.HexNumber);
                                                string formula = nav.GetAttribute("formula", "");
                                                ushort period = 0;
                                                // Period is parsed as decimal, not hex, and defaults
                                                // to 0 when absent.
                                                string periodStr = nav.GetAttribute("period", "");
                                                if (periodStr != String.Empty) // optional param
                                                    period = ushort.Parse(periodStr);
                                                byte channel = byte.Parse(nav.GetAttribute("channel", ""),
                                                                          NumberStyles.HexNumber);
                                                ushort? requestId = null;
                                                byte[] requestData = null;
                                                string reqId = nav.GetAttribute("request_id", "");
                                                string reqData = nav.GetAttribute("request_data", "");

                                                // A request is kept only when both attributes are
                                                // non-empty; request_data is space-separated hex
                                                // bytes, so "01 0C" gives {1, 12}.
                                                if (!String.IsNullOrEmpty(reqId) && !String.IsNullOrEmpty(reqData))
                                                {
                                                    string[] reqData2 = reqData.Trim().Split(new[] { ' ' });
                                                    byte[] reqData3 = new byte[reqData2.Length];
                                                    for (int i = 0; i < reqData2.Length; i++)
                                                    {
                                                        reqData3[i] = byte.Parse(reqData2[i], NumberStyles.HexNumber);
                                                    }

                                                    requestId = ushort.Parse(reqId, NumberStyles.HexNumber);
                                                    requestData = reqData3;
                                                }

                                                SensorOption option = new SensorOption
                                                                          {
                                                                              FrameId = frame_id,
                                                                              Formula = formula,
                                                                              Period = period,
                                                                              Channel = channel,
                                                                              RequestId = requestId,
                                                                              RequestData = requestData
                                                                          };

                                                sensor.SensorOptions.Add(option);
                                            } while (nav.MoveToNext());
                                            // This call and the next climb from the last option to
                                            // options and then to the sensor, so the sensor loop's
                                            // MoveToNext reaches the next sensor.
                                            nav.MoveToParent();
                                        }
                                        nav.MoveToParent();
                                    }
                                    // sensor
                                } while (nav.MoveToNext());

                                // Together with the two calls below, climbs from the last sensor
                                // to sensors, then to version, then to the model, so the model
                                // loop's MoveToNext reaches the next model.
                                nav.MoveToParent();
                            }
                            nav.MoveToParent();
                        }
                        nav.MoveToParent();
                    }
                } while (nav.MoveToNext());
            }

            ms.Close();

            return retVal;
        }

        #endregion
        
        /// <summary>
        /// A version-3 model tree. Clone gives the copy its own Params, sensors and options, but
        /// each option's RequestData array stays shared with the original.
        /// </summary>
        class CanBaseModel : ICanBaseModel
        {
            #region Fields

            private byte _version;
            private Guid _modelId;
            private string _modelName;

            private Params _params;

            private List<Sensor> _sensors;

            #endregion

            #region Properties

            public byte Version
            {
                get { return _version; }
                set { _version = value; }
            }

            public Guid ModelId
            {
                get { return _modelId; }
                set { _modelId = value; }
            }

            public string ModelName
            {
                get { return _modelName; }
                set { _modelName = value; }
            }

            public Params Params
            {
                get { return _params; }
                set { _params = value; }
            }

            public List<Sensor> Sensors
            {
                get { return _sensors; }
                set { _sensors = value; }
            }

            #endregion

            #region Methods

            public ICanBaseModel Clone()
            {
                CanBaseModel retVal = new CanBaseModel();

                retVal.Version = Version;
                retVal.ModelId = ModelId;
                retVal.ModelName = ModelName;
                retVal.Params = Params == null ? null : Params.Clone();
                retVal.Sensors = Sensors == null ? null : Sensors.ConvertAll(s => s.Clone());

                return retVal;
            }

            /// <summary>
            /// Writes the header fields, then id, type and option count for each sensor. For each
            /// option it writes frame id, formula, period, channel and a 1 or 0 request flag, then
            /// id, length and bytes when the flag is 1. Every field, the last included, is followed
            /// by ";". Numbers go out as decimal text, which is how ParseModelFromString parses
            /// them.
            /// </summary>
            public override string ToString()
            {
                StringBuilder ret = new StringBuilder();

                ret.Append(Version);
                ret.Append(";");

                ret.Append(ModelId);
                ret.Append(";");

                ret.Append(ModelName);
                ret.Append(";");

                ret.Append(Params.Speed1);
                ret.Append(";");
                ret.Append(Params.Speed2);
                ret.Append(";");

                ret.Append(Sensors.Count);
                ret.Append(";");

                foreach (Sensor sensor in Sensors)
                {
                    ret.Append(sensor.SensorId);
                    ret.Append(";");

                    ret.Append(sensor.SensorType);
                    ret.Append(";");

                    ret.Append(sensor.SensorOptions.Count);
                    ret.Append(";");


                    foreach (SensorOption option in sensor.SensorOptions)
                    {
                        ret.Append(option.FrameId);
                        ret.Append(";");

                        ret.Append(option.Formula);
                        ret.Append(";");

                        ret.Append(option.Period);
                        ret.Append(";");

                        ret.Append(option.Channel);
                        ret.Append(";");

                        bool IsAvailable = option.RequestId != null && option.RequestData != null;
                        ret.Append(IsAvailable ? "1" : "0");
                        ret.Append(";");
                        if (IsAvailable)
                        {
                            ret.Append(option.RequestId.Value);
                            ret.Append(";");
                            ret.Append(option.RequestData.Length);
                            ret.Append(";");
                            foreach (byte data in option.RequestData)
                            {
                                ret.Append(data);
                                ret.Append(";");
                            }
                        }
                    }
                }
                return ret.ToString();
            }

            #endregion
        }

        class Params
        {
            #region Fields

            private byte _speed1;
            private byte _speed2;

            #endregion

            #region Properties

            public byte Speed1
            {
                get { return _speed1; }
                set { _speed1 = value; }
            }

            public byte Speed2
            {
                get { return _speed2; }
                set { _speed2 = value; }
            }

            #endregion

            #region Methods

            public Params Clone()
            {
                Params val = new Params { Speed1 = Speed1, Speed2 = Speed2 };


                return val;
            }

            #endregion
        }

        class Sensor
        {
            #region Fields

            private string _sensorType;
            private ushort _sensorId;
            private List<SensorOption> _sensorOptions;

            #endregion

            #region Properties

            public string SensorType
            {
                get { return _sensorType; }
                set { _sensorType = value; }
            }

            public ushort SensorId
            {
                get { return _sensorId; }
                set { _sensorId = value; }
            }

            public List<SensorOption> SensorOptions
            {
                get { return _sensorOptions; }
                set { _sensorOptions = value; }
            }

            #endregion

            #region Methods

            /// <summary>
            /// Copies each option through SensorOption.Clone; SensorOptions must be non-null here.
            /// </summary>
            public Sensor Clone()
            {
                Sensor retVal = new Sensor();
                retVal.SensorType = SensorType;
                retVal.SensorId = SensorId;
                retVal.SensorOptions = SensorOptions.ConvertAll(z => z.Clone());
                return retVal;
            }

            #endregion
        }

        class SensorOption
        {
            #region Fields

            private ushort _frameId;
            private string _formula;
            private ushort _period;
            private byte _channel;
            /// <summary>
            /// Null together with RequestData marks an option without a request; writers treat
            /// either one being null as no request.
            /// </summary>
            private ushort? _requestId;
            private byte[] _requestData;

            #endregion

            #region Properties

            public ushort FrameId
            {
                get { return _frameId; }
                set { _frameId = value; }
            }

            public string Formula
            {
                get { return _formula; }
                set { _formula = value; }
            }

            public ushort Period
            {
                get { return _period; }
                set { _period = value; }
            }

            public byte Channel
            {
                get { return _channel; }
                set { _channel = value; }
            }

            public ushort? RequestId
            {
                get { return _requestId; }
                set { _requestId = value; }
            }

            public byte[] RequestData
            {
                get { return _requestData; }
                set { _requestData = value; }
            }

            #endregion

            #region Methods

            public SensorOption Clone()
            {
                SensorOption retVal = new SensorOption();

                retVal.FrameId = FrameId;
                retVal.Formula = Formula;
                retVal.Period = Period;
                retVal.Channel = Channel;
                retVal.RequestId = RequestId;
                // Only the array reference is copied, so the clone and the original share one
                // RequestData array.
                retVal.RequestData = RequestData;

                return retVal;
            }

            #endregion
        }
    }
}
