/*
 * Holds the version-5 CAN-BASE parameter: the models that a distributed XML file allows, and the
 * one currently selected, with change notification for both. The constructor loads the list
 * through ParseModelDatas and selects its first entry. The selected model is saved in two forms.
 * One is a ';'-joined text, made by Model.ToString and read back by ParseModelFromString. The
 * other is a binary record made by WriteToStream, which splits each sensor formula on spaces,
 * reorders it with ExpressionConverter.ToPostfix and encodes it with StringToExpression;
 * ReadFromStream walks that record but keeps only the model GUID, selecting the matching loaded
 * entry.
 */
using CanBase;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml.XPath;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions
{
    /// <summary>
    /// Implements ICanBaseParameter. SelectedModel is null when the XML lists no version-5 models,
    /// and WriteToStream needs it set.
    /// </summary>
    public class CanBaseV5 : INotifyPropertyChanged, ICanBaseParameter
    {
        public CanBaseV5()
        {
            // Reads the XML on every construction. A malformed GUID or number in the file throws
            // out of the constructor, because ParseModelDatas has no try block.
            AllowableModelDatas = ParseModelDatas();
            // Leaves SelectedModel null when no models were found, so SelectedModelValue is then
            // the empty string.
            SelectedModel = (AllowableModelDatas == null || AllowableModelDatas.Count == 0) ? null : AllowableModelDatas[0];
        }

        #region ICanBaseVersion

        /// <summary>
        /// Fixed at 5. ParseModelDatas looks for the versions element whose value attribute is 5
        /// and stamps each model it builds with this same number.
        /// </summary>
        public byte Version { get { return 5; } }

        private System.Collections.Generic.List<ICanBaseModel> allowableModelDatas;
        public System.Collections.Generic.List<ICanBaseModel> AllowableModelDatas
        {
            get { return allowableModelDatas; }
            set
            {
                allowableModelDatas = value;
                // Notifies on every assignment, even when the same list is assigned again.
                OnPropertyChanged("AllowableModelDatas");
            }
        }

        private ICanBaseModel selectedModel;
        public ICanBaseModel SelectedModel
        {
            get { return selectedModel; }
            set
            {
                selectedModel = value;
                OnPropertyChanged("SelectedModel");
                // SelectedModelValue is derived from SelectedModel and has no setter of its own,
                // so its change is announced here as well.
                OnPropertyChanged("SelectedModelValue");
            }
        }

        public string SelectedModelValue
        {
            get
            {
                // For models built here, this is Model.ToString, the text form that
                // ParseModelFromString reads back.
                if (SelectedModel != null) { return SelectedModel.ToString(); }
                return string.Empty;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propName)
        {
            // Skipped when nothing has subscribed, since invoking a null delegate would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Rebuilds a model from the ';'-separated text that Model.ToString writes, moving one
        /// shared cursor, position, through the fields in the order they were appended. The result
        /// is a new Model: it is not looked up in AllowableModelDatas and does not become the
        /// selected model. A bad number throws FormatException or OverflowException, and too few
        /// fields throw IndexOutOfRangeException.
        /// </summary>
        public ICanBaseModel ParseModelFromString(string stringValue)
        {
            // Each ';' starts a new field, so a name or formula must not contain ';'. The trailing
            // ';' that ToString always writes leaves one empty string at the end, which the cursor
            // never reaches.
            var split = stringValue.Split(';');
            var model = new Model();

            int position = 0;
            // Needs at least nine fields. A model with no sensors, such as '5;<guid>;Name;1;2;0;',
            // splits into seven (six values plus the empty tail) and so returns null.
            if (split.Length <= 8)
            {
                return null;
            }

            // The version comes from the text and is not forced to 5.
            model.Version = byte.Parse(split[position++]);
            model.ModelId = Guid.Parse(split[position++]);
            model.ModelName = split[position++];
            model.Params = new CanBaseParams();
            model.Params.Speed1 = byte.Parse(split[position++]);
            model.Params.Speed2 = byte.Parse(split[position++]);

            // The counts stored in the text size each nested loop, so every sensor and option
            // consumes exactly the fields ToString wrote for it.
            int numSensor = int.Parse(split[position++]);
            model.Sensors = new List<Sensor>(numSensor);

            for (int sensor = 0; sensor < numSensor; ++sensor)
            {
                Sensor addedSensor = new Sensor()
                {
                    Id = ushort.Parse(split[position++]),
                    Name = split[position++]
                };

                int numSensorOption = int.Parse(split[position++]);
                addedSensor.SensorOptions = new List<SensorOption>(numSensorOption);

                for (int so = 0; so < numSensorOption; ++so)
                {
                    // Option fields come in this order: FrameId, Formula, Period, Channel, the
                    // request flag, the optional request block, then Integrate.
                    ushort frameId = ushort.Parse(split[position++]);
                    string formula = split[position++];
                    ushort period = ushort.Parse(split[position++]);
                    byte channel = byte.Parse(split[position++]);
                    byte requestHas = byte.Parse(split[position++]);

                    ushort? requestId = null;
                    byte[] requestData = null;

                    // Only a flag of 1 means a request block follows. Any other value leaves
                    // RequestId and RequestData null, and Integrate is read next.
                    if (requestHas == 1)
                    {
                        requestId = ushort.Parse(split[position++]);

                        int numRequestParams = int.Parse(split[position++]);

                        // The count sets the array length. A count of 0 gives an empty array, not
                        // null, so the option still counts as having a request.
                        requestData = new byte[numRequestParams];
                        for (int r = 0; r < numRequestParams; ++r)
                        {
                            requestData[r] = byte.Parse(split[position++]);
                        }
                    }

                    ushort integrate = ushort.Parse(split[position++]);

                    SensorOption newSensorOption = new SensorOption()
                    {
                        FrameId = frameId,
                        Formula = formula,
                        Period = period,
                        Channel = channel,
                        RequestId = requestId,
                        RequestData = requestData,
                        Integrate = integrate
                    };
                    addedSensor.SensorOptions.Add(newSensorOption);
                }

                model.Sensors.Add(addedSensor);
            }

            return model;
        }

        /// <summary>
        /// Reads the layout that WriteToStream produces. Only the model GUID is used; the rest of
        /// the record is read past.
        /// </summary>
        public void ReadFromStream(BinaryReader br)
        {
            // Version byte, not checked.
            br.ReadByte();

            // WriteToStream always writes 16 here, and new Guid(byte[]) throws ArgumentException
            // for any other length.
            byte modelIdLength = br.ReadByte();
            Byte[] modelById = br.ReadBytes(modelIdLength);
            Guid modelGuid = new Guid(modelById);
            // Skips Speed1 and Speed2.
            br.ReadBytes(2);
            // Each count is read once as the loop's start value and then counted down, so a count
            // of 0 skips the body.
            for (int sensor = br.ReadByte(); sensor > 0; sensor--)
            {
                // Sensor Id.
                br.ReadUInt16();
                for (int option = br.ReadByte(); option > 0; option--)
                {
                    // Skips FrameId, then the expression bytes (after reading their ushort
                    // length), then the channel byte.
                    br.ReadUInt16();
                    br.ReadBytes(br.ReadUInt16());
                    br.ReadByte();
                    // Request flag. Only 1 is followed by the RequestId and a length-prefixed
                    // RequestData block, as WriteToStream writes them.
                    if (br.ReadByte() == 1)
                    {
                        br.ReadUInt16();
                        br.ReadBytes(br.ReadUInt16());
                    }
                    // Integrate. Period is not part of the record, so nothing is read for it. A
                    // stream that ends early throws EndOfStreamException.
                    br.ReadUInt16();
                }
            }

            // Every entry is compared without stopping, so with duplicate GUIDs the last match
            // wins. When none matches, SelectedModel keeps its earlier value.
            if (AllowableModelDatas != null)
            {
                foreach (var item in AllowableModelDatas)
                {
                    if (modelGuid == item.ModelId)
                    {
                        SelectedModel = item;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the selected model as a little-endian binary record that ReadFromStream walks in
        /// the same order. Sensor names and Period are not written, and each formula is stored as
        /// its encoded byte expression instead of its text.
        /// </summary>
        public void WriteToStream(BinaryWriter bw)
        {
            // A null SelectedModel throws here, and the 'as' cast yields null for any
            // ICanBaseModel that is not this class's Model, so a Model must be selected first.
            var model = (SelectedModel.Clone() as Model);

            bw.Write(model.Version);
            // Guid.ToByteArray returns 16 bytes, so the length byte is 16.
            bw.Write((byte)model.ModelId.ToByteArray().Length);
            bw.Write(model.ModelId.ToByteArray());

            bw.Write(model.Params.Speed1);
            bw.Write(model.Params.Speed2);

            // Counts are cast to a byte, which keeps only the low 8 bits: 256 sensors would be
            // written as 0.
            bw.Write((byte)model.Sensors.Count);
            foreach (var sensor in model.Sensors)
            {
                // BinaryWriter picks its overload from the static type, so Id and FrameId go out
                // as two-byte ushorts and Channel as one byte, matching the reads.
                bw.Write(sensor.Id);
                bw.Write((byte)sensor.SensorOptions.Count);

                foreach (var option in sensor.SensorOptions)
                {
                    bw.Write(option.FrameId);

                    // convert expression
                    var infix = option.Formula.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    // Formula tokens must be separated by spaces. '2*3' stays one token that
                    // matches no operator or number and adds no byte. Example: '%1 * 2 + 3'
                    // becomes {"+","*","%1","2","3"} and then the bytes 1, 24, 26, 1, 130, 131.
                    var postfix = ExpressionConverter.ToPostfix(infix);
                    var expression = ExpressionConverter.StringToExpression(postfix);

                    // The length goes out as a ushort before the bytes, and ReadFromStream uses it
                    // to skip them.
                    bw.Write((ushort)expression.Length);
                    bw.Write(expression);

                    bw.Write(option.Channel);

                    byte requestHas = 0;

                    // Both parts must be present. If only one is set, the flag is written as 0 and
                    // the request is dropped.
                    if (option.RequestId != null && option.RequestData != null)
                    {
                        requestHas = 1;
                    }

                    bw.Write(requestHas);

                    if (requestHas == 1)
                    {
                        bw.Write(option.RequestId.Value);
                        // Request bytes get a ushort length prefix and are then written one at a
                        // time.
                        bw.Write((ushort)option.RequestData.Length);

                        foreach (var item in option.RequestData)
                        {
                            bw.Write(item);
                        }
                    }

                    // Integrate closes every option and is the last field ReadFromStream skips for
                    // each option.
                    bw.Write(option.Integrate);
                }
            }
        }

        #endregion

        /// <summary>
        /// 配布したXMLから使用できるCAN-BASEモデル一覧を取得する
        /// </summary>
        private static List<ICanBaseModel> ParseModelDatas()
        {
            List<ICanBaseModel> results = new List<ICanBaseModel>();

            // The content arrives as bytes and is parsed from an in-memory stream. Every early
            // return gives an empty list, never null.
            var xmlFilePath = CanBaseParameter.GetCanBaseXmlFileContent();
            var stream = new MemoryStream(xmlFilePath);

            XPathDocument doc = new XPathDocument(stream);
            XPathNavigator nav = doc.CreateNavigator();

            // Starts on the canbase element, and the versions entries are searched among its
            // following siblings, so canbase itself is never checked.
            nav = nav.SelectSingleNode("/data/canbase");

            if (nav == null)
            {
                stream.Close();
                return results;
            }

            bool isFoundVersion = false;
            // 自分のバージョンが登録されている領域にまで移動する
            while (nav.MoveToNext())
            {
                // A versions element whose value attribute is missing, or is not a number from 0
                // to 255, throws and ends the whole load.
                if (nav.Name == "versions")
                {
                    var versionText = nav.GetAttribute("value", string.Empty);
                    var versionId = byte.Parse(versionText);
                    if (versionId == 5)
                    {
                        isFoundVersion = true;
                        break;
                    }
                }
            }

            // 自分のバージョンが含まれていない
            if (!isFoundVersion)
            {
                stream.Close();
                return results;
            }

            // Goes two levels down: first to the versions element's first child, then to that
            // child's first child, which is the first model element. The do loop below walks that
            // level's siblings.
            if (!nav.MoveToFirstChild())
            {
                stream.Close();
                return results;
            }

            if (!nav.MoveToFirstChild())
            {
                stream.Close();
                return results;
            }

            // Each model element is expected to hold value (GUID) and name attributes, plus a
            // first child param. The first child of param is speed, and the next sibling of speed
            // is sensors. Any other layout leaves default speeds or no sensors; only bad attribute
            // values throw.
            do
            {
                var id = Guid.Parse(nav.GetAttribute("value", string.Empty));
                var name = nav.GetAttribute("name", string.Empty);

                Model addedModel = new Model()
                {
                    Version = 5,
                    ModelId = id,
                    ModelName = name,
                    Params = new CanBaseParams(),
                    Sensors = new List<Sensor>()
                };
                results.Add(addedModel);

                if (nav.MoveToFirstChild())
                {
                    if (nav.Name == "param")
                    {
                        if (nav.MoveToFirstChild())
                        {
                            if (nav.Name == "speed")
                            {
                                // Speeds are hexadecimal: speed1='1F' gives 31.
                                addedModel.Params.Speed1 = byte.Parse(nav.GetAttribute("speed1", ""), System.Globalization.NumberStyles.HexNumber);
                                addedModel.Params.Speed2 = byte.Parse(nav.GetAttribute("speed2", ""), System.Globalization.NumberStyles.HexNumber);
                            }

                            // Steps from speed to its next sibling. If there is none, the
                            // navigator stays on speed, the sensors check fails, and the
                            // MoveToParent below returns to param.
                            nav.MoveToNext();

                            if (nav.Name == "sensors")
                            {
                                if (nav.MoveToFirstChild())
                                {

                                    do
                                    {
                                        // Sensor ids are hexadecimal, so value='100' gives 256.
                                        var sensorId = ushort.Parse(nav.GetAttribute("value", ""), System.Globalization.NumberStyles.HexNumber);
                                        var sensorName = nav.GetAttribute("name", string.Empty);

                                        Sensor addedSensor = new Sensor()
                                        {
                                            Id = sensorId,
                                            Name = sensorName,
                                            SensorOptions = new List<SensorOption>()
                                        };
                                        addedModel.Sensors.Add(addedSensor);

                                        // Each sensor entry's first child must be named sensor,
                                        // and that element's children are the frame options.
                                        if (nav.MoveToFirstChild())
                                        {
                                            if (nav.Name == "sensor")
                                            {
                                                if (nav.MoveToFirstChild())
                                                {
                                                    do
                                                    {
                                                        // value, ch and the request attributes are
                                                        // hexadecimal. speed and integrate are decimal and
                                                        // default to 0 when absent.
                                                        var frameId = ushort.Parse(nav.GetAttribute("value", ""), System.Globalization.NumberStyles.HexNumber);
                                                        var expression = nav.GetAttribute("expression", string.Empty);

                                                        ushort period = 0;
                                                        if(nav.GetAttribute("speed", "") != string.Empty)
                                                        {
                                                            period = ushort.Parse(nav.GetAttribute("speed", ""));
                                                        }

                                                        var channel = byte.Parse(nav.GetAttribute("ch", ""), System.Globalization.NumberStyles.HexNumber);

                                                        ushort? requestId = null;
                                                        byte[] requestData = null;

                                                        var requestIdText = nav.GetAttribute("request", "");
                                                        var requestParamText = nav.GetAttribute("param", "");
                                                        // A request is stored only when both request and
                                                        // param are non-empty; otherwise both stay null.
                                                        // param holds hex bytes separated by single spaces:
                                                        // '01 02 0A' gives {1, 2, 10}. Two spaces in a row
                                                        // leave an empty entry that byte.Parse rejects.
                                                        if (!string.IsNullOrEmpty(requestIdText) && !string.IsNullOrEmpty(requestParamText))
                                                        {
                                                            var requestParamSplit = requestParamText.Trim().Split(' ');
                                                            var requestParam = new byte[requestParamSplit.Length];

                                                            for (int i = 0; i < requestParamSplit.Length; ++i)
                                                            {
                                                                requestParam[i] = byte.Parse(requestParamSplit[i], System.Globalization.NumberStyles.HexNumber);
                                                            }

                                                            requestId = ushort.Parse(requestIdText, System.Globalization.NumberStyles.HexNumber);
                                                            requestData = requestParam;
                                                        }

                                                        ushort integrate = 0;
                                                        if (nav.GetAttribute("integrate", "") != string.Empty)
                                                        {
                                                            integrate = ushort.Parse(nav.GetAttribute("integrate", ""));
                                                        }

                                                        SensorOption addedOption = new SensorOption()
                                                        {
                                                            FrameId = frameId,
                                                            Formula = expression,
                                                            Period = period,
                                                            Channel = channel,
                                                            RequestId = requestId,
                                                            RequestData = requestData,
                                                            Integrate = integrate
                                                        };
                                                        addedSensor.SensorOptions.Add(addedOption);

                                                    } while (nav.MoveToNext());

                                                    // Back from the last option to the sensor element.
                                                    nav.MoveToParent();
                                                }
                                            }
                                            // Back to the sensor entry, so MoveToNext continues
                                            // with the next entry.
                                            nav.MoveToParent();
                                        }

                                    } while (nav.MoveToNext());

                                    // Back from the last entry to sensors.
                                    nav.MoveToParent();
                                }
                            }

                            // Back to param.
                            nav.MoveToParent();
                        }
                    }

                    // Back on the model element, ready for the sibling step that fetches the next
                    // model. Each MoveToParent pairs with one successful MoveToFirstChild above.
                    nav.MoveToParent();
                }

            } while (nav.MoveToNext());

            stream.Close();
            return results;
        }

        /// <summary>
        /// The concrete ICanBaseModel built by ParseModelDatas and ParseModelFromString.
        /// WriteToStream casts to it, so other ICanBaseModel types cannot be written.
        /// </summary>
        class Model : ICanBaseModel
        {
            private const string SplitChar = ";";

            public byte Version { get; set; }

            public Guid ModelId { get; set; }

            public string ModelName { get; set; }

            public CanBaseParams Params { get; set; }

            public List<Sensor> Sensors { get; set; }

            /// <summary>
            /// Copies Params, Sensors and each sensor's options into new objects. The RequestData
            /// arrays stay shared with the copy, because SensorOption.Clone copies only the
            /// reference.
            /// </summary>
            public ICanBaseModel Clone()
            {
                var result = new Model()
                {
                    Version = this.Version,
                    ModelId = this.ModelId,
                    ModelName = this.ModelName,
                    Params = this.Params == null ? null : this.Params.Clone(),
                    Sensors = this.Sensors == null ? null : this.Sensors.ConvertAll(m => m.Clone())
                };
                return result;
            }

            /// <summary>
            /// Writes every field followed by ';', the last one included, in the order
            /// ParseModelFromString reads. Numbers are decimal, and the GUID uses its default
            /// hyphenated form. Example: one sensor with Id 256 named Temp, holding one option with
            /// FrameId 2024, formula '%1', Period 100, channel 0, no request and Integrate 0, ends
            /// in '1;256;Temp;1;2024;%1;100;0;0;0;'. Params and Sensors must be non-null.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(Version);
                sb.Append(SplitChar);
                sb.Append(ModelId);
                sb.Append(SplitChar);
                sb.Append(ModelName);
                sb.Append(SplitChar);
                sb.Append(Params.Speed1);
                sb.Append(SplitChar);
                sb.Append(Params.Speed2);
                sb.Append(SplitChar);
                sb.Append(Sensors.Count);
                sb.Append(SplitChar);

                foreach (var sensor in Sensors)
                {
                    sb.Append(sensor.Id);
                    sb.Append(SplitChar);
                    sb.Append(sensor.Name);
                    sb.Append(SplitChar);
                    sb.Append(sensor.SensorOptions.Count);
                    sb.Append(SplitChar);

                    foreach (var option in sensor.SensorOptions)
                    {
                        sb.Append(option.FrameId);
                        sb.Append(SplitChar);
                        sb.Append(option.Formula);
                        sb.Append(SplitChar);
                        sb.Append(option.Period);
                        sb.Append(SplitChar);
                        sb.Append(option.Channel);
                        sb.Append(SplitChar);

                        bool requestHas = option.RequestId != null && option.RequestData != null;
                        // The request flag is written as 1 or 0, the byte ParseModelFromString reads.
                        string requestHasText = requestHas ? "1" : "0";
                        sb.Append(requestHasText);
                        sb.Append(SplitChar);

                        if (requestHas)
                        {
                            sb.Append(option.RequestId.Value);
                            sb.Append(SplitChar);

                            sb.Append(option.RequestData.Length);
                            sb.Append(SplitChar);

                            foreach (var p in option.RequestData)
                            {
                                sb.Append(p);
                                sb.Append(SplitChar);
                            }
                        }

                        sb.Append(option.Integrate);
                        sb.Append(SplitChar);
                    }
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Two speed bytes, read from hexadecimal XML attributes and written to the binary record
        /// as single bytes.
        /// </summary>
        class CanBaseParams
        {
            public byte Speed1 { get; set; }

            public byte Speed2 { get; set; }

            public CanBaseParams Clone()
            {
                var result = new CanBaseParams()
                {
                    Speed1 = this.Speed1,
                    Speed2 = this.Speed2,
                };
                return result;
            }
        }

        /// <summary>
        /// Clone expects SensorOptions to be non-null. Name appears only in the text form and never
        /// reaches the binary record.
        /// </summary>
        class Sensor
        {
            public string Name { get; set; }

            public ushort Id { get; set; }

            public List<SensorOption> SensorOptions { get; set; }

            public Sensor Clone()
            {
                var result = new Sensor()
                {
                    Name = this.Name,
                    Id = this.Id,
                    SensorOptions = this.SensorOptions.ConvertAll(m => m.Clone()),
                };
                return result;
            }
        }

        /// <summary>
        /// One frame option of a sensor. RequestId and RequestData count as a request only when
        /// both are set. Period is kept in the text form but not in the binary record.
        /// </summary>
        class SensorOption
        {
            public ushort FrameId { get; set; }
            public string Formula { get; set; }
            public ushort Period { get; set; }
            public byte Channel { get; set; }
            public ushort? RequestId { get; set; }
            public byte[] RequestData { get; set; }
            public ushort Integrate { get; set; }

            /// <summary>
            /// Copies the RequestData reference, so the original and the clone share one array.
            /// </summary>
            public SensorOption Clone()
            {
                var result = new SensorOption()
                {
                    FrameId = this.FrameId,
                    Formula = this.Formula,
                    Period = this.Period,
                    Channel = this.Channel,
                    RequestId = this.RequestId,
                    RequestData = this.RequestData,
                    Integrate = this.Integrate
                };
                return result;
            }
        }

        /// <summary>
        /// インフィックス記法の数式をexpressionコードに変換するクラス
        /// </summary>
        static class ExpressionConverter
        {
            /// <summary>
            /// 補正数の接頭語
            /// </summary>
            private const byte CORRECTION_ID = 1;

            /// <summary>
            /// 演算子
            /// </summary>
            private static readonly Dictionary<Operator, byte> operators;
            /// <summary>
            /// 括弧開始文字
            /// </summary>
            private const string LEFT_PARENTHESES = "(";
            /// <summary>
            /// 括弧終了文字
            /// </summary>
            private const string RIGHT_PARENTHESES = ")";

            /// <summary>
            /// ポストフィックス記法への変換
            /// </summary>
            /// <param name="infix">変換対象 インフィックス</param>
            /// <returns>変換後</returns>
            public static string[] ToPostfix(string[] infix)
            {
                // Wrapping the tokens in '(' and ')' puts a ')' at the bottom of the operator
                // stack. It maps to Non, ranked 0, so IsHigh against it is always true and the
                // popping loop below stops before the stack runs empty.
                var arr = new string[infix.Length + 2];
                arr[0] = LEFT_PARENTHESES;
                Array.Copy(infix, 0, arr, 1, infix.Length);
                arr[arr.Length - 1] = RIGHT_PARENTHESES;

                var stackOperator = new Stack<string>();
                var stackPostfix = new Stack<string>();

                // Scans right to left, so ')' opens a group and '(' closes it. The result comes
                // from Stack.ToArray, which lists the last pushed item first, so operators come
                // before their operands: 'a + b' returns {"+","a","b"}, and 'a - b - c' returns
                // {"-","-","a","b","c"}.
                for (int i = arr.Length - 1; 0 <= i; i--)
                {
                    if (arr[i] == null)
                    {
                        continue;
                    }

                    switch (arr[i])
                    {
                        case RIGHT_PARENTHESES:
                            stackOperator.Push(arr[i]);
                            break;
                        // Closes a group by moving its operators to the output until the matching
                        // ')' is popped and dropped.
                        case LEFT_PARENTHESES:
                            while (stackOperator.Count > 0)
                            {
                                var ope = stackOperator.Pop();
                                if (IsOperator(ope))
                                {
                                    stackPostfix.Push(ope);
                                }
                                if (ope == RIGHT_PARENTHESES)
                                {
                                    break;
                                }
                            }
                            break;
                        default:
                            if (IsOperator(arr[i]))
                            {
                                // An operator is pushed directly when it ranks at least as high as
                                // the top operator. Equal ranks are pushed too, which keeps 'a - b
                                // - c' grouped from the left.
                                if (stackOperator.Count == 0 || !IsOperator(stackOperator.Peek()) || IsHigh(arr[i], stackOperator.Peek()))
                                {
                                    stackOperator.Push(arr[i]);
                                    break;
                                }
                                // Otherwise, higher-ranked operators move to the output one by one
                                // until the new top ranks no higher than the incoming operator,
                                // which is then pushed.
                                while (stackOperator.Count > 0)
                                {
                                    var ope = stackOperator.Pop();
                                    if (IsOperator(ope))
                                    {
                                        stackPostfix.Push(ope);
                                    }
                                    if (IsHigh(arr[i], stackOperator.Peek()))
                                    {
                                        break;
                                    }
                                }
                                stackOperator.Push(arr[i]);
                            }
                            else
                            {
                                // Operands, numbers and '%' terms alike, go straight to the
                                // output.
                                stackPostfix.Push(arr[i]);
                            }
                            break;
                    }
                }

                return stackPostfix.ToArray();
            }

            /// <summary>
            /// 補正数式に変換します
            /// </summary>
            /// <param name="data">ポストフィックス記法の補正数式</param>
            /// <returns>補正数式のバイナリ</returns>
            public static byte[] StringToExpression(string[] data)
            {
                // The output starts with CORRECTION_ID (1), then has one byte for each recognised
                // token, in the order ToPostfix produced.
                var list = new List<byte>(data.Length + 1);
                list.Add(CORRECTION_ID);

                byte type;
                byte value;
                Operator op;

                foreach (var item in data)
                {
                    // 数式の項の場合
                    if (item.StartsWith("%") && item.Length > 1)
                    {
                        // A term such as '%3' becomes its digit, 3. Only the first character after
                        // '%' is read, so '%12' also gives 1.
                        type = (byte)char.GetNumericValue(item[1]);
                        list.Add(type);
                        continue;
                    }

                    // Numbers 0 to 255 are shifted by 128: '2' gives 130. In the default unchecked
                    // context, values above 127 wrap, so '200' gives 72.
                    if (byte.TryParse(item, out value))
                    {
                        list.Add((byte)(value + 128));
                    }

                    // Operators become their enum value plus 8: '+' (16) gives 24, '*' (18) gives
                    // 26, '?' (20) gives 28. Parentheses and unknown tokens add nothing. A number
                    // also reaches this check but maps to Non, so it is not written twice.
                    op = GetOperatorType(item);
                    if (op != Operator.Non)
                    {
                        list.Add((byte)((byte)op + 8));
                    }
                }

                return list.ToArray();
            }

            /// <summary>
            /// 演算子の種類を取得します
            /// </summary>
            /// <param name="value">文字</param>
            /// <returns>演算子の種類を返します</returns>
            private static Operator GetOperatorType(string value)
            {
                // Matches the whole token exactly. Equality is the single token '=', and anything
                // unlisted, including '(' and ')', maps to Non.
                switch (value)
                {
                    case "+":
                        return Operator.Add;
                    case "-":
                        return Operator.Sub;
                    case "/":
                        return Operator.Div;
                    case "*":
                        return Operator.Mul;
                    case "%":
                        return Operator.Ref;
                    case "&":
                        return Operator.And;
                    case "^":
                        return Operator.Xor;
                    case "|":
                        return Operator.Or;
                    case "<<":
                        return Operator.LShift;
                    case ">>":
                        return Operator.RShift;
                    case ">=":
                        return Operator.Ge;
                    case "<=":
                        return Operator.Le;
                    case "=":
                        return Operator.Eq;
                    case "!=":
                        return Operator.Ne;
                    case ">":
                        return Operator.Gt;
                    case "<":
                        return Operator.Lt;
                    case "&&":
                        return Operator.LogAnd;
                    case "||":
                        return Operator.LogOr;
                    case "?":
                        return Operator.Sel;
                    default:
                        return Operator.Non;
                }
            }

            /// <summary>
            /// True for every token GetOperatorType maps, a lone '%' included. Parentheses, numbers
            /// and terms like '%1' are not operators.
            /// </summary>
            private static bool IsOperator(string value)
            {
                return GetOperatorType(value) != Operator.Non;
            }

            /// <summary>
            /// 比較演算子の優先度がhighが高いか
            /// </summary>
            /// <param name="high">優先度高い方</param>
            /// <param name="low">優先度低い方</param>
            /// <returns>判定結果 true:高い、false:低い</returns>
            private static bool IsHigh(string high, string low)
            {
                // Looks up both ranks in the operators table, where a non-operator such as ')'
                // ranks 0, so any operator counts as high against it. IsHigh("*", "+") compares 10
                // with 9 and is true; IsHigh("+", "*") is false.
                var hv = operators[GetOperatorType(high)];
                var lv = operators[GetOperatorType(low)];

                return hv >= lv;
            }

            /// <summary>
            /// Precedence ranks for IsHigh, where higher binds tighter: Ref at 11, Mul and Div
            /// above Add and Sub, and so on down to LogOr at 1. Non and Sel share the lowest rank,
            /// 0. Not has a rank, but GetOperatorType maps no token to it.
            /// </summary>
            static ExpressionConverter()
            {
                operators = new Dictionary<Operator, byte>
                {
                    { Operator.Non, 0 },
                    { Operator.Sel, 0 },

                    { Operator.LogOr, 1 },

                    { Operator.LogAnd, 2 },

                    { Operator.Or, 3 },

                    { Operator.Xor, 4 },

                    { Operator.And, 5 },

                    { Operator.Eq, 6 },
                    { Operator.Ne, 6 },

                    { Operator.Lt, 7 },
                    { Operator.Gt, 7 },
                    { Operator.Le, 7 },
                    { Operator.Ge, 7 },

                    { Operator.LShift, 8 },
                    { Operator.RShift, 8 },

                    { Operator.Add, 9 },
                    { Operator.Sub, 9 },

                    { Operator.Mul, 10 },
                    { Operator.Div, 10 },

                    { Operator.Ref, 11 },
                    { Operator.Not, 11 }
                };
            }

            /// <summary>
            /// 演算子の種類
            /// </summary>
            private enum Operator : byte
            {
                /// <summary>
                /// These values plus 8 are the bytes StringToExpression emits. They are separate
                /// from the precedence ranks in the operators table.
                /// </summary>
                Non = 0,
                LogOr = 1,
                LogAnd = 2,
                Ref = 3,
                Not = 4,
                Or = 5,
                Xor = 6,
                And = 7,
                Eq = 8,
                Ne = 9,
                Lt = 10,
                Gt = 11,
                Le = 12,
                Ge = 13,
                LShift = 14,
                RShift = 15,
                Add = 16,
                Sub = 17,
                Mul = 18,
                Div = 19,
                Sel = 20
            }
        }
    }
}
