/*
 * Holds the version 2 CAN base model choice for a configuration parameter. The constructor loads
 * models, with their sensors and sensor options, from the first version 2 'model' element of the
 * CAN base XML, and selects the first one. The selected model leaves in three ways. Its ToString
 * gives a semicolon-delimited text that ParseModelFromString reads back. WriteToStream writes it
 * to a binary stream. ReadFromStream reads that stream and matches the stored GUID against the
 * loaded list. Writing turns each option's space-separated formula into an operator-first token
 * order with Packer.ToRPN, then into bytes with Packer.Pack. Setters raise PropertyChanged so
 * bound views refresh.
 */
using CanBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.XPath;

namespace Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions
{
    public class CanBaseV2 : INotifyPropertyChanged, ICanBaseParameter
    {
        public byte Version { get { return 2; } }

        private List<ICanBaseModel> allowableModelDatas;
        public List<ICanBaseModel> AllowableModelDatas
        {
            get { return this.allowableModelDatas; }
            set
            {
                // Replacing the list raises PropertyChanged; adding to or removing from the
                // existing list does not.
                this.allowableModelDatas = value;
                this.OnPropertyChanged("AllowableModelDatas");
            }
        }

        private ICanBaseModel selectedModel;
        public ICanBaseModel SelectedModel
        {
            get { return this.selectedModel; }
            set
            {
                this.selectedModel = value;
                this.OnPropertyChanged("SelectedModel");
                // SelectedModelValue is computed from the selection and has no setter of its own,
                // so it is announced here.
                this.OnPropertyChanged("SelectedModelValue");
            }
        }

        /// <summary>
        /// This is the text form from CanBaseModel.ToString, the same format ParseModelFromString
        /// reads back, or an empty string when nothing is selected.
        /// </summary>
        public string SelectedModelValue
        {
            get
            {
                if (this.SelectedModel != null)
                {
                    return this.SelectedModel.ToString();
                }
                return string.Empty;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public CanBaseV2()
        {
            this.AllowableModelDatas = GetAllowableModelDatas();

            // Selects the first loaded model, or null when the XML yields none. WriteToStream
            // needs a selection, so a null here must be replaced before writing.
            this.SelectedModel = this.AllowableModelDatas == null || this.AllowableModelDatas.Count == 0
                ? null
                : this.AllowableModelDatas[0];
        }

        /// <summary>
        /// Consumes parts in order with a running index: version, GUID, name and sensor count. Each
        /// sensor then gives its id, name and option count, and each option gives its frame id,
        /// formula, period and channel. One sensor with one option,
        /// '2;{guid};M;1;5;S;1;10;x0;100;3;', splits into 12 parts, the last one empty because of
        /// the trailing separator. A count larger than the parts present throws.
        /// </summary>
        public ICanBaseModel ParseModelFromString(string stringValue)
        {
            string[] parts = stringValue.Split(';');

            CanBaseModel result = new CanBaseModel();
            int index = 0;

            // Inputs of eight parts or fewer return null before any field is parsed.
            if (parts.Length <= 8)
            {
                return null;
            }

            result.Version = byte.Parse(parts[index++]);

            // Guid.Parse accepts the hyphenated form that ToString writes for a Guid.
            result.ModelId = Guid.Parse(parts[index++]);
            result.ModelName = parts[index++];

            int sensorCount = int.Parse(parts[index++]);
            result.Sensors = new List<CanBaseSensor>(sensorCount);

            for (int i = 0; i < sensorCount; i++)
            {
                var tempSensor = new CanBaseSensor
                {
                    SensorId = ushort.Parse(parts[index++]),
                    SensorName = parts[index++]
                };

                int sensorOptionsCount = int.Parse(parts[index++]);
                tempSensor.SensorOptions = new List<CanBaseSensorOption>(sensorOptionsCount);

                for (int j = 0; j < sensorOptionsCount; j++)
                {
                    ushort tempFrameId = ushort.Parse(parts[index++]);
                    string tempFormula = parts[index++];
                    ushort tempPeriod = ushort.Parse(parts[index++]);
                    byte tempChannel = byte.Parse(parts[index++]);

                    var tempSensorOption = new CanBaseSensorOption
                    {
                        FrameId = tempFrameId,
                        Formula = tempFormula,
                        Period = tempPeriod,
                        Channel = tempChannel
                    };
                    tempSensor.SensorOptions.Add(tempSensorOption);
                }
                result.Sensors.Add(tempSensor);
            }
            return result;
        }

        /// <summary>
        /// This is the concrete ICanBaseModel for this version. WriteToStream casts the selection
        /// back to this type, so it expects the selection to be one of these.
        /// </summary>
        private class CanBaseModel : ICanBaseModel
        {
            public byte Version { get; set; }
            public Guid ModelId { get; set; }
            public string ModelName { get; set; }
            public List<CanBaseSensor> Sensors { get; set; }

            /// <summary>
            /// Makes a deep copy: every sensor and option is cloned, so edits to the copy don't
            /// reach this model. Sensors must not be null.
            /// </summary>
            public ICanBaseModel Clone()
            {
                var result = new CanBaseModel()
                {
                    Version = this.Version,
                    ModelId = this.ModelId,
                    ModelName = this.ModelName,
                    Sensors = this.Sensors.ConvertAll(sensor => sensor.Clone())
                };
                return result;
            }

            /// <summary>
            /// Writes every field followed by ';', including the last, so the output ends in a
            /// separator. A count comes before each list so the reader knows how many entries
            /// follow.
            /// </summary>
            public override string ToString()
            {
                var result = new System.Text.StringBuilder();
                result.Append(this.Version);
                result.Append(';');
                result.Append(this.ModelId);
                result.Append(';');
                result.Append(this.ModelName);
                result.Append(';');

                result.Append(this.Sensors.Count);
                result.Append(';');

                foreach (var sensor in this.Sensors)
                {
                    result.Append(sensor.SensorId);
                    result.Append(';');

                    result.Append(sensor.SensorName);
                    result.Append(';');

                    result.Append(sensor.SensorOptions.Count);
                    result.Append(';');

                    foreach (var sensorOption in sensor.SensorOptions)
                    {
                        result.Append(sensorOption.FrameId);
                        result.Append(';');

                        result.Append(sensorOption.Formula);
                        result.Append(';');

                        result.Append(sensorOption.Period);
                        result.Append(';');

                        result.Append(sensorOption.Channel);
                        result.Append(';');
                    }
                }
                return result.ToString();
            }
        }

        private class CanBaseSensor
        {
            public ushort SensorId { get; set; }
            public string SensorName { get; set; }
            public List<CanBaseSensorOption> SensorOptions { get; set; }

            /// <summary>
            /// Copies each option as well, so the clone shares no option objects with this sensor.
            /// </summary>
            public CanBaseSensor Clone()
            {
                var result = new CanBaseSensor
                {
                    SensorName = this.SensorName,
                    SensorId = this.SensorId,
                    SensorOptions = this.SensorOptions.ConvertAll(sensorOption => sensorOption.Clone())
                };
                return result;
            }
        }

        /// <summary>
        /// Holds one reading of a sensor: frame id, formula text, period and channel. Period is
        /// kept in the text form, but WriteToStream does not write it.
        /// </summary>
        private class CanBaseSensorOption
        {
            public ushort FrameId { get; set; }
            public string Formula { get; set; }
            public ushort Period { get; set; }
            public byte Channel { get; set; }

            public CanBaseSensorOption Clone()
            {
                var result = new CanBaseSensorOption
                {
                    FrameId = this.FrameId,
                    Formula = this.Formula,
                    Period = this.Period,
                    Channel = this.Channel
                };
                return result;
            }
        }

        /// <summary>
        /// Turns a formula's token list into bytes in two steps. ToRPN reorders the tokens so each
        /// operator comes before its operands. Pack then maps each token to one byte behind a
        /// leading OP_ID byte.
        /// </summary>
        private static class Packer
        {
            /// <summary>
            /// These are operator codes. Pack writes each one as its value plus 8, so PLUS becomes
            /// 9 and POW becomes 27. NONE marks a token that is not an operator and is never
            /// written.
            /// </summary>
            private enum Op : byte
            {
                NONE = 0,
                PLUS = 1,
                MINUS = 2,
                MULTIPLY = 3,
                DIVIDE = 4,
                FN_SIN = 5,
                FN_COS = 6,
                FN_TAN = 7,
                FN_CTAN = 8,
                FN_ASIN = 9,
                FN_ACOS = 10,
                FN_ATAN = 11,
                FN_ATAN2 = 12,
                FN_EXP = 13,
                FN_ABS = 14,
                FN_LOG = 15,
                FN_SGN = 16,
                FN_SQRT = 17,
                FN_AVER = 18,
                FN_POW = 19
            }

            /// <summary>
            /// This is the first byte of every packed formula. The static constructor sets it to 1.
            /// </summary>
            private static readonly byte OP_ID;
            /// <summary>
            /// Gives each operator its rank for ToRPN. NONE ranks 0, so any non-operator, including
            /// a parenthesis, compares as lowest.
            /// </summary>
            private static readonly Dictionary<Op, byte> Precedence;

            /// <summary>
            /// Adds one byte per recognized token after OP_ID. A token starting with 'x' is a
            /// variable whose byte is the digit after the x, so 'x3' packs as 3, and such a token
            /// needs at least two characters. Tokens '*', 'x0', '2' pack to 1, 11, 0, 130. A token
            /// that is not a variable, a byte constant or an operator adds nothing.
            /// </summary>
            public static byte[] Pack(string[] tokens)
            {
                List<byte> result = new List<byte>(tokens.Length + 1);
                result.Add(OP_ID);
                foreach (var token in tokens)
                {
                    if (token.StartsWith("x"))
                    {
                        // Only the character right after the x is read.
                        byte value = (byte)char.GetNumericValue(token[1]);
                        result.Add(value);
                        continue;
                    }
                    byte number;
                    if (byte.TryParse(token, out number))
                    {
                        // Constants are offset by 128 so they cannot collide with variable indices
                        // or operator codes. "5" packs as 133; past 127 there is no code.
                        if (number >= 128)
                            throw new ArgumentOutOfRangeException(nameof(tokens), token, "A formula constant must be 0..127");
                        result.Add((byte)(number + 128));
                    }
                    // A parsed constant also reaches this point. GetOpFromToken returns NONE for
                    // it, so it is not written a second time.
                    Op op = GetOpFromToken(token);
                    if (op != Op.NONE)
                    {
                        result.Add((byte)((byte)op + 8));
                    }
                }
                return result.ToArray();
            }

            /// <summary>
            /// Matches exact, case-sensitive token text. Anything else, including parentheses and
            /// operands, gives NONE.
            /// </summary>
            private static Op GetOpFromToken(string token)
            {
                switch (token)
                {
                    case "+": return Op.PLUS;
                    case "-": return Op.MINUS;
                    case "SIN": return Op.FN_SIN;
                    case "COS": return Op.FN_COS;
                    case "TAN": return Op.FN_TAN;
                    case "CTAN": return Op.FN_CTAN;
                    case "ASIN": return Op.FN_ASIN;
                    case "ACOS": return Op.FN_ACOS;
                    case "ATAN": return Op.FN_ATAN;
                    case "ATAN2": return Op.FN_ATAN2;
                    case "EXP": return Op.FN_EXP;
                    case "ABS": return Op.FN_ABS;
                    case "LOG": return Op.FN_LOG;
                    case "SGN": return Op.FN_SGN;
                    case "SQRT": return Op.FN_SQRT;
                    case "AVER": return Op.FN_AVER;
                    case "POW": return Op.FN_POW;
                    case "*": return Op.MULTIPLY;
                    case "/": return Op.DIVIDE;
                }
                return Op.NONE;
            }

            private static bool IsOp(string token)
            {
                return GetOpFromToken(token) != Op.NONE;
            }

            /// <summary>
            /// Scans right to left in a shunting-yard style. Operands go straight onto result, and
            /// operators wait on s. An operator ranked below the one on top of s first moves
            /// higher-ranked ones to result. Because result is a stack, ToArray returns it
            /// last-pushed first, which puts operators before their operands. 'a * b + c' yields
            /// '+', '*', 'a', 'b', 'c', and 'a + b * c' yields '+', 'a', '*', 'b', 'c'.
            /// </summary>
            public static string[] ToRPN(string[] tokens)
            {
                // Wrapping in parentheses puts a ')' under everything else on s. The loops that
                // Peek after a Pop then find that ')' beneath the operators, and the final '('
                // moves every operator still waiting onto result.
                string[] fullsizeTokens = new string[tokens.Length + 2];
                fullsizeTokens[0] = "(";
                Array.Copy(tokens, 0, fullsizeTokens, 1, tokens.Length);
                fullsizeTokens[tokens.Length + 1] = ")";

                Stack<string> s = new Stack<string>();
                Stack<string> result = new Stack<string>();
                for (int i = fullsizeTokens.Length - 1; i >= 0; i--)
                {
                    string token = fullsizeTokens[i];
                    // Null entries in the input are skipped.
                    if (token == null)
                    {
                        continue;
                    }
                    if (!IsOp(token) && token != ")" && token != "(")
                    {
                        result.Push(token);
                    }
                    else if (token == ")")
                    {  // )
                        s.Push(token);
                    }
                    else if (IsOp(token))
                    { // +
                        // An operator goes straight onto s when s is empty or a ')' is on top.
                        if (s.Count == 0 || !IsOp(s.Peek()))
                        {
                            s.Push(token);
                            continue;
                        }
                        // Equal rank also pushes without popping. With the right-to-left scan, 'a
                        // - b - c' comes out as '-', '-', 'a', 'b', 'c', which is (a - b) - c.
                        if (IsHigherOrEqualPriority(token, s.Peek()))
                        {
                            s.Push(token);
                            continue;
                        }

                        // Moves waiting operators to result until the top of s ranks no higher
                        // than the current token. A ')' on top ranks 0 and ends the loop.
                        while (true)
                        {
                            if (s.Count == 0)
                            {
                                break;
                            }

                            string t = s.Pop();
                            if (IsOp(t))
                            {
                                result.Push(t);
                            }

                            if (IsHigherOrEqualPriority(token, s.Peek()))
                            {
                                break;
                            }
                        }
                        s.Push(token);
                    }
                    else if (token == "(")
                    { // (
                        // A '(' closes a group. Everything on s down to and including the matching
                        // ')' is popped; operators go to result and the ')' is dropped.
                        while (true)
                        {
                            if (s.Count == 0)
                            {
                                break;
                            }
                            token = s.Pop();
                            if (IsOp(token))
                            {
                                result.Push(token);
                            }

                            if (token == ")")
                            {
                                break;
                            }
                        }
                    }
                }
                return result.ToArray();
            }


            /// <summary>
            /// Ranks come from Precedence, and a non-operator looks up NONE at rank 0. '+' is 1,
            /// '-' is 2, the functions run from 3 to 10, and '*' and '/' are 11.
            /// </summary>
            private static bool IsHigherOrEqualPriority(string t, string s)
            {
                var tOp = Precedence[GetOpFromToken(t)];
                var sOp = Precedence[GetOpFromToken(s)];
                return tOp >= sOp;
            }

            /// <summary>
            /// Fills Precedence with an entry for every Op member, so the lookups in
            /// IsHigherOrEqualPriority find a key for any token.
            /// </summary>
            static Packer()
            {
                OP_ID = 1;
                Precedence = new Dictionary<Op, byte>
                {
                    { Op.NONE, 0},
                    { Op.PLUS, 1},
                    { Op.MINUS, 2},
                    { Op.FN_SIN, 3},
                    { Op.FN_COS, 4},
                    { Op.FN_TAN, 5},
                    { Op.FN_CTAN, 6},
                    { Op.FN_ASIN, 6},
                    { Op.FN_ACOS, 7},
                    { Op.FN_ATAN, 7},
                    { Op.FN_ATAN2, 7},
                    { Op.FN_EXP, 7},
                    { Op.FN_ABS, 8},
                    { Op.FN_LOG, 8},
                    { Op.FN_SGN, 9},
                    { Op.FN_SQRT, 9},
                    { Op.FN_AVER, 10},
                    { Op.FN_POW, 10},
                    { Op.MULTIPLY, 11},
                    { Op.DIVIDE, 11}
                };
            }
        }


        /// <summary>
        /// Only the version byte and model GUID are used. The sensor data that WriteToStream emits
        /// after them is read past.
        /// </summary>
        public void ReadFromStream(BinaryReader br)
        {
            byte versionByte = br.ReadByte();

            // The GUID bytes carry a one-byte length prefix, written by WriteToStream as 16.
            byte guidLength = br.ReadByte();
            Guid canBaseGuid = new Guid(br.ReadBytes(guidLength));
            // Steps over the rest of WriteToStream's layout. For each sensor it reads a UInt16 id
            // and a byte option count. For each option it reads a UInt16 frame id, a packed
            // formula with a UInt16 length prefix, and a byte channel. The counts must match what
            // was written, or later reads fall out of step.
            for (int sensor = br.ReadByte(); sensor > 0; sensor--)
            {
                br.ReadUInt16();
                for (int option = br.ReadByte(); option > 0; option--)
                {
                    br.ReadUInt16();
                    br.ReadBytes(br.ReadUInt16());
                    br.ReadByte();
                }
            }

            // Selects the loaded model whose ModelId equals the stored GUID. With no match the
            // selection stays as it was; if several match, the last one wins.
            if (this.AllowableModelDatas != null)
            {
                foreach (var modelData in this.AllowableModelDatas)
                {
                    if (canBaseGuid == modelData.ModelId)
                    {
                        this.SelectedModel = modelData;
                    }
                }
            }
        }

        /// <summary>
        /// Requires a selected model of type CanBaseModel. It writes the version byte, a
        /// length-prefixed GUID and a one-byte sensor count. Each sensor adds a UInt16 id and a
        /// one-byte option count, and each option adds its UInt16 frame id, its packed formula with
        /// a UInt16 length prefix, and its byte channel.
        /// </summary>
        public void WriteToStream(BinaryWriter bw)
        {
            // Works from a deep copy, so the selected model is only read.
            CanBaseModel modelData = this.SelectedModel.Clone() as CanBaseModel;
            bw.Write(modelData.Version);

            bw.Write((byte)modelData.ModelId.ToByteArray().Length);
            bw.Write(modelData.ModelId.ToByteArray());

            bw.Write((byte)modelData.Sensors.Count);
            foreach (var sensor in modelData.Sensors)
            {
                bw.Write(sensor.SensorId);

                bw.Write((byte)sensor.SensorOptions.Count);
                foreach (var sensorOption in sensor.SensorOptions)
                {
                    bw.Write(sensorOption.FrameId);

                    // Formula tokens must be separated by spaces: 'x0 * 2' is three tokens, but
                    // 'x0*2' is one. 'x0 * 2' becomes '*', 'x0', '2' after ToRPN and packs to 1,
                    // 11, 0, 130, written with length 4.
                    string[] tokens = sensorOption.Formula.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);

                    string[] postix = Packer.ToRPN(tokens);

                    byte[] binaryFormula = Packer.Pack(postix);

                    bw.Write((ushort)binaryFormula.Length);

                    bw.Write(binaryFormula);

                    bw.Write(sensorOption.Channel);
                }
            }
        }


        /// <summary>
        /// Under the 'base' root it finds the first 'model' element whose version attribute is 2
        /// and steps into that element's first child. Each child of that is a model entry with
        /// modelId and name attributes. An entry's first child must be 'version', whose first child
        /// must be 'sensors', whose children are sensors. A sensor's first child must be 'options',
        /// whose children are options. A missing 'base' root gives an empty list.
        /// </summary>
        private static List<ICanBaseModel> GetAllowableModelDatas()
        {
            List<ICanBaseModel> result = new List<ICanBaseModel>();

            byte[] xmlData = CanBaseParameter.GetCanBaseXmlFileContent();
            MemoryStream stream = new MemoryStream(xmlData);

            XPathDocument doc = new XPathDocument(stream);
            XPathNavigator xpath = doc.CreateNavigator();

            xpath = xpath.SelectSingleNode("base");

            if (xpath == null)
            {
                stream.Close();
                return result;
            }

            bool canBaseFind = false;
            for (bool hasNode = xpath.MoveToFirstChild(); hasNode; hasNode = xpath.MoveToNext())
            {
                if (xpath.Name == "model")
                {
                    string versionByteString = xpath.GetAttribute("version", "");
                    // byte.Parse throws if a 'model' element checked before the match lacks a
                    // numeric version attribute.
                    byte tempVersionByte = byte.Parse(versionByteString);

                    if (tempVersionByte == 2)
                    {
                        canBaseFind = true;
                        break;
                    }
                }
            }

            // Without a version 2 element, the list is returned empty.
            if (canBaseFind)
            {
                // Model entries sit two levels below the matched element. If either level has no
                // children, no models are added.
                if (xpath.MoveToFirstChild())
                {
                    if (xpath.MoveToFirstChild())
                    {
                        do
                        {
                            Guid modelId = Guid.Parse(xpath.GetAttribute("modelId", ""));
                            string modelName = xpath.GetAttribute("name", "");

                            // Each entry is tagged version 2 and added before its sensors are
                            // read. An entry without the 'version'/'sensors' path still appears,
                            // with an empty sensor list.
                            var item = new CanBaseModel()
                            {
                                Version = 2,
                                ModelId = modelId,
                                ModelName = modelName,
                                Sensors = new List<CanBaseSensor>()
                            };

                            result.Add(item);

                            if (xpath.MoveToFirstChild())
                            {
                                if (xpath.Name == "version")
                                {
                                    if (xpath.MoveToFirstChild())
                                    {
                                        if (xpath.Name == "sensors")
                                        {
                                            if (xpath.MoveToFirstChild())
                                            {
                                                do
                                                {
                                                    // sensorId, frameId and channel are hexadecimal, so
                                                    // '1A' parses as 26.
                                                    ushort sensorId = ushort.Parse(
                                                        xpath.GetAttribute("sensorId", ""), NumberStyles.HexNumber);
                                                    string sensorName = xpath.GetAttribute("name", "");

                                                    var sensorsItem = new CanBaseSensor()
                                                    {
                                                        SensorId = sensorId,
                                                        SensorName = sensorName,
                                                        SensorOptions = new List<CanBaseSensorOption>()
                                                    };

                                                    item.Sensors.Add(sensorsItem);

                                                    if (xpath.MoveToFirstChild())
                                                    {
                                                        if (xpath.Name == "options")
                                                        {
                                                            if (xpath.MoveToFirstChild())
                                                            {
                                                                do
                                                                {
                                                                    ushort frameId = ushort.Parse(
                                                                        xpath.GetAttribute("frameId", ""),
                                                                        NumberStyles.HexNumber);
                                                                    string formula = xpath.GetAttribute("formula", "");

                                                                    // period is decimal and optional; a missing or empty
                                                                    // attribute leaves 0.
                                                                    ushort period = 0;
                                                                    if (xpath.GetAttribute("period", "") != string.Empty)
                                                                    {
                                                                        period = ushort.Parse(xpath.GetAttribute("period", ""));
                                                                    }
                                                                    byte channel = byte.Parse(
                                                                        xpath.GetAttribute("channel", ""),
                                                                        NumberStyles.HexNumber);

                                                                    var sensorOptions = new CanBaseSensorOption()
                                                                    {
                                                                        FrameId = frameId,
                                                                        Formula = formula,
                                                                        Period = period,
                                                                        Channel = channel
                                                                    };

                                                                    sensorsItem.SensorOptions.Add(sensorOptions);
                                                                } while (xpath.MoveToNext());

                                                                // Each MoveToParent undoes one MoveToFirstChild, so
                                                                // the following MoveToNext walks siblings at the
                                                                // right level.
                                                                xpath.MoveToParent();
                                                            }
                                                        }
                                                        xpath.MoveToParent();
                                                    }
                                                } while (xpath.MoveToNext());

                                                xpath.MoveToParent();
                                            }
                                        }

                                        xpath.MoveToParent();
                                    }
                                }

                                // This returns to the model entry even when its first child was
                                // not 'version', so the next MoveToNext finds the next entry.
                                xpath.MoveToParent();
                            }
                        } while (xpath.MoveToNext());
                    }
                }
            }

            // The stream is closed on both return paths.
            stream.Close();
            return result;
        }

    }
}
