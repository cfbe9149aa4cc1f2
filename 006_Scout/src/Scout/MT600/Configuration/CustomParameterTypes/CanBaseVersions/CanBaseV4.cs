/*
 * Holds the version 4 CAN parameter block: a list of allowed models read from an embedded XML
 * file, one selected model, and conversion of that model to and from a delimited string and a
 * binary stream. The constructor loads the models and selects the first one. WriteToStream turns
 * each sensor option's text formula into prefix order with BankingAlgorithm and then encodes it as
 * bytes. ReadFromStream walks the same binary layout but keeps only the model id, which it matches
 * against the loaded models. Changing SelectedModel raises change notifications for both it and
 * its derived string value.
 */
using CanBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.XPath;

namespace Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions
{
    /// <summary>
    /// Версия обменного протокола с устройством, 4
    /// </summary>
    public partial class CanBaseV4 : INotifyPropertyChanged, ICanBaseParameter
    {
        /// <summary>
        /// One model entry: a name and Guid, two speed bytes and a list of sensors. Instances come
        /// from the XML file or from ParseModelFromString.
        /// </summary>
        private class CanBaseV4Model : ICanBaseModel
        {
            public byte Version { get; set; }
            public Guid ModelId { get; set; }
            public string ModelName { get; set; }
            public CanBaseV4Params Params { get; set; }
            public List<CanBaseV4Sensor> Sensors { get; set; }

            /// <summary>
            /// Clones Params and each sensor through their CloneAsV4 methods. Null Params or a null
            /// Sensors list stay null in the copy.
            /// </summary>
            public ICanBaseModel Clone()
            {
                CanBaseV4Model res = new CanBaseV4Model()
                {
                    Version = this.Version,
                    ModelId = this.ModelId,
                    ModelName = this.ModelName,
                    Params = this.Params == null ? null : this.Params.CloneAsV4(),
                    Sensors = this.Sensors == null ? null : this.Sensors.ConvertAll<CanBaseV4Sensor>(x => x.CloneAsV4())
                };

                return res;
            }

            /// <summary>
            /// Writes the fields in the same order that ParseModelFromString reads them, each one
            /// followed by ParamsString. Params and Sensors must be non-null here.
            /// </summary>
            public override string ToString()
            {
                StringBuilder res = new StringBuilder();

                res.Append(this.Version);
                res.Append(ParamsString);
                res.Append(this.ModelId);
                res.Append(ParamsString);
                res.Append(this.ModelName);
                res.Append(ParamsString);
                res.Append(this.Params.Speed1);
                res.Append(ParamsString);
                res.Append(this.Params.Speed2);
                res.Append(ParamsString);

                // Each list is written with its count first, so a reader knows how many entries
                // follow.
                res.Append(this.Sensors.Count);
                res.Append(ParamsString);

                foreach (var item in this.Sensors) 
                {
                    res.Append(item.Id);
                    res.Append(ParamsString);
                    res.Append(item.Factor);
                    res.Append(ParamsString);

                    res.Append(item.SensorOptions.Count);
                    res.Append(ParamsString);

                    foreach (var sensorOption in item.SensorOptions)
                    {
                        res.Append(sensorOption.FrameId);
                        res.Append(ParamsString);
                        res.Append(sensorOption.Formula);
                        res.Append(ParamsString);
                        res.Append(sensorOption.Period);
                        res.Append(ParamsString);
                        res.Append(sensorOption.Channel);
                        res.Append(ParamsString);
                        // The request part counts as present only when both RequestId and
                        // RequestData are set. Otherwise the flag is "0" and no request values
                        // follow.
                        var isRequest = sensorOption.RequestId != null && sensorOption.RequestData != null;
                        res.Append(isRequest ? "1" : "0");
                        res.Append(ParamsString);

                        // With a request, the id, the byte count and then each byte as a decimal
                        // number follow the flag.
                        if (isRequest)
                        {
                            res.Append(sensorOption.RequestId.Value);
                            res.Append(ParamsString);
                            res.Append(sensorOption.RequestData.Length);
                            res.Append(ParamsString);

                            foreach (var requestByteItem in sensorOption.RequestData)
                            {
                                res.Append(requestByteItem);
                                res.Append(ParamsString);
                            }
                        }
                    }
                }

                return res.ToString();
            }
        }

        /// <summary>
        /// The two speed bytes of a model. In the XML they are read as hex, and in the binary
        /// layout they are written directly after the model id.
        /// </summary>
        private class CanBaseV4Params
        {
            public byte Speed1 { get; set; }
            public byte Speed2 { get; set; }

            public CanBaseV4Params CloneAsV4()
            {
                CanBaseV4Params res = new CanBaseV4Params()
                {
                    Speed1 = this.Speed1,
                    Speed2 = this.Speed2,
                };

                return res;
            }
        }

        /// <summary>
        /// A sensor id with its factor text and its sensor options. In the binary layout each
        /// option also becomes one encoded formula.
        /// </summary>
        private class CanBaseV4Sensor
        {
            public ushort Id { get; set; }
            public string Factor { get; set; }
            public List<CanBaseV4SensorOption> SensorOptions { get; set; }

            /// <summary>
            /// Expects SensorOptions to be non-null, because ConvertAll is called on it directly.
            /// </summary>
            public CanBaseV4Sensor CloneAsV4()
            {
                CanBaseV4Sensor res = new CanBaseV4Sensor()
                {
                    Id = this.Id,
                    Factor = this.Factor,
                    SensorOptions = this.SensorOptions.ConvertAll<CanBaseV4SensorOption>(x => x.CloneAsV4())
                };

                return res;
            }
        }

        /// <summary>
        /// One option of a sensor: frame id, formula text, period, channel and an optional request
        /// made of an id plus data bytes.
        /// </summary>
        private class CanBaseV4SensorOption
        {
            public ushort FrameId { get; set; }
            public string Formula { get; set; }
            public ushort Period { get; set; }
            public byte Channel { get; set; }
            public ushort? RequestId { get; set; }
            public byte[] RequestData { get; set; }

            /// <summary>
            /// The RequestData assignment copies the array reference, so the clone and the source
            /// share one byte array.
            /// </summary>
            public CanBaseV4SensorOption CloneAsV4()
            {
                CanBaseV4SensorOption res = new CanBaseV4SensorOption()
                {
                    FrameId = this.FrameId,
                    Formula = this.Formula,
                    Period = this.Period,
                    Channel = this.Channel,
                    RequestId = this.RequestId,
                    RequestData = this.RequestData,
                };

                return res;
            }
        }

        /// <summary>
        /// Converts infix formula tokens to prefix order and encodes the tokens as bytes for the
        /// binary stream.
        /// </summary>
        private static class BankingAlgorithm
        {
            /// <summary>
            /// Always the first byte of every encoded formula, written before any token.
            /// </summary>
            private static readonly byte CountofBytesNotEnoughTransition = 1;
            
            /// <summary>
            /// Operator precedence, where a higher number binds tighter. There is one entry for
            /// each BracketType member, so lookups in IsBracketTypeBefore always find a key.
            /// Non-operators map to Undefined and get weight 0.
            /// </summary>
            private static readonly Dictionary<BracketType, byte> formulaTypeWeight = new Dictionary<BracketType, byte>()
            {
                {BracketType.Undefined, 0},
                {BracketType.MultimodalFormula, 0},
                {BracketType.BinaryExtruded, 1},
                {BracketType.UnaryPlus, 2},
                {BracketType.Division, 4},
                {BracketType.Multiply, 4},
                {BracketType.Power, 5},
                {BracketType.Factorial, 6},
                {BracketType.Percentage, 6},
                {BracketType.Square, 7},
                {BracketType.Cube, 7},
                {BracketType.Exponent, 7},
                {BracketType.Radical, 7},
                {BracketType.Decibels, 8},
                {BracketType.Logarithmic, 8},
                {BracketType.Sine, 9},
                {BracketType.Cosine, 9},
                {BracketType.Strength, 10},
                {BracketType.Rarefaction, 10},
                {BracketType.Nonlinear, 11},
                {BracketType.Linearization, 11}
            };

            /// <summary>
            /// Encodes tokens as bytes. A token starting with "X" becomes the digit after it ("X3"
            /// gives 3). A byte number becomes value + 128 ("5" gives 133). An operator becomes its
            /// enum value + 8 ("+" is 1 and gives 9, "*" is 6 and gives 14). Any other token is
            /// dropped.
            /// </summary>
            public static byte[] FormulaToByteArray(string[] formula)
            {
                // The capacity counts the lead byte plus one byte per token.
                List<byte> res = new List<byte>(formula.Length + 1);
                res.Add(CountofBytesNotEnoughTransition);

                foreach (string item in formula)
                {
                    // The continue keeps index tokens out of the number and operator checks below.
                    if (item.StartsWith("X"))
                    {
                        byte indexValue = (byte)char.GetNumericValue(item[1]);
                        res.Add(indexValue);
                        continue;
                    }

                    byte val;
                    // A number token also falls through to the operator lookup. It maps to
                    // Undefined there, so nothing more is added for it.
                    if (byte.TryParse(item, out val))
                    {
                        res.Add((byte)(val + 128));
                    }

                    // The wire code comes from the enum's numeric value, so reordering BracketType
                    // changes the encoded bytes.
                    var bracketValue = GetBracketTypeFromString(item);
                    var code = (byte)bracketValue + 8;
                    if (bracketValue != BracketType.Undefined)
                    {
                        res.Add((byte)(code));
                    }
                }

                return res.ToArray();
            }

            /// <summary>
            /// Despite its name, it converts infix tokens to prefix (Polish) order. It scans from
            /// right to left with a weight-based operator stack. For example, X1 + X2 * 3 pushes 3,
            /// X2, *, X1, + onto the output stack, and ToArray returns + X1 * X2 3.
            /// </summary>
            public static string[] FormulaFromByteArray(string[] formula)
            {
                // Wrapping the tokens in parentheses means the final "(" pops every remaining
                // operator off the stack.
                string[] tempFormula = new string[formula.Length + 2];
                tempFormula[0] = "(";

                Array.Copy(formula, 0, tempFormula, 1, formula.Length);
                
                tempFormula[formula.Length + 1] = ")";

                Stack<string> stack = new Stack<string>();
                Stack<string> polskaNotation = new Stack<string>();

                // The scan runs right to left, so ")" opens a group and "(" closes it.
                for (var i = tempFormula.Length - 1; i >= 0; --i)
                {
                    var item = tempFormula[i];

                    // Null slots in the input are skipped.
                    if (item == null)
                    {
                        continue;
                    }

                    // Anything that is not an operator or a parenthesis is an operand and goes
                    // straight to the output.
                    if (!IsOperator(item) && item != ")" && item != "(")
                    {
                        polskaNotation.Push(item);
                        continue;
                    }

                    // ")" stays on the operator stack as the marker for the group's bottom.
                    if (item == ")")
                    {
                        stack.Push(item);
                        continue;
                    }

                    // An operator is pushed directly when the stack is empty, when the top is a
                    // parenthesis, or when its weight is at least the weight of the top. Equal
                    // weights therefore stack rather than pop.
                    if (IsOperator(item))
                    {
                        if (stack.Count == 0 || !IsOperator(stack.Peek()) || IsBracketTypeBefore(item, stack.Peek()))
                        {
                            stack.Push(item);
                        }
                        else
                        {
                            // Otherwise, operators that bind tighter than the current one are
                            // popped to the output. This stops at the first top whose weight is
                            // less than or equal to the current one. A ")" on top has weight 0 and
                            // so ends the loop.
                            do
                            {
                                if (stack.Count == 0)
                                {
                                    break;
                                }

                                var pop = stack.Pop();
                                if (IsOperator(pop))
                                {
                                    polskaNotation.Push(pop);
                                }
                            }
                            while (!IsBracketTypeBefore(item, stack.Peek()));

                            stack.Push(item);
                        }

                        continue;
                    }

                    // "(" pops operators to the output until the matching ")" has been removed.
                    if (item == "(")
                    {
                        do
                        {
                            if (stack.Count == 0)
                            {
                                break;
                            }

                            item = stack.Pop();
                            if (IsOperator(item))
                            {
                                polskaNotation.Push(item);
                            }
                        }
                        while (item != ")");
                    }
                }

                // Stack.ToArray lists items from last pushed to first pushed, which gives the
                // prefix order.
                return polskaNotation.ToArray();
            }

            /// <summary>
            /// Maps a token to its operator kind. Every unknown string, numbers and X indices
            /// included, gives Undefined. IsOperator relies on this.
            /// </summary>
            private static BracketType GetBracketTypeFromString(string bracketStringDescription)
            {
                switch (bracketStringDescription)
                {
                    case "+":
                        {
                            return BracketType.BinaryExtruded;
                        }
                    case "-":
                        {
                            return BracketType.UnaryPlus;
                        }
                    case "/":
                        {
                            return BracketType.Division;
                        }
                    case "*":
                        {
                            return BracketType.Multiply;
                        }
                    case "^":
                        {
                            return BracketType.Power;
                        }
                    case "!":
                        {
                            return BracketType.Factorial;
                        }
                    case "%":
                        {
                            return BracketType.Percentage;
                        }
                    case "^2":
                        {
                            return BracketType.Square;
                        }
                    case "^3":
                        {
                            return BracketType.Cube;
                        }
                    case "^.^":
                        {
                            return BracketType.Exponent;
                        }
                    case "^;^":
                        {
                            return BracketType.Radical;
                        }
                    case "$":
                        {
                            return BracketType.Decibels;
                        }
                    case "lg":
                        {
                            return BracketType.Logarithmic;
                        }
                    case "sin":
                        {
                            return BracketType.Sine;
                        }
                    case "cos":
                        {
                            return BracketType.Cosine;
                        }
                    case "=":
                        {
                            return BracketType.Strength;
                        }
                    case "<":
                        {
                            return BracketType.Rarefaction;
                        }
                    case "dx":
                        {
                            return BracketType.Nonlinear;
                        }
                    case "Fx":
                        {
                            return BracketType.Linearization;
                        }
                    case "FmMf":
                        {
                            return BracketType.MultimodalFormula;
                        }
                }

                return BracketType.Undefined;
            }

            /// <summary>
            /// True only for the tokens listed in GetBracketTypeFromString.
            /// </summary>
            private static bool IsOperator(string bracketDescriptionString)
            {
                return GetBracketTypeFromString(bracketDescriptionString) != BracketType.Undefined;
            }

            /// <summary>
            /// True when the first token's weight is at least the second's. For example, "+" (1)
            /// against "*" (4) is false, and "*" against ")" (0) is true.
            /// </summary>
            private static bool IsBracketTypeBefore(string bracketStringDescription, string bracketStringDescription2)
            {
                byte id1 = formulaTypeWeight[GetBracketTypeFromString(bracketStringDescription)];
                byte id2 = formulaTypeWeight[GetBracketTypeFromString(bracketStringDescription2)];

                return id1 >= id2;
            }
        }

        /// <summary>
        /// Backing fields for the bindable properties below.
        /// </summary>
        private List<ICanBaseModel> _allowableModelDatas;
        private ICanBaseModel _selectedModel;

        /// <summary>
        /// Конструктор
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CanBaseV4()
        {
            // Loaded once per instance from the embedded XML file.
            this.AllowableModelDatas = GetAllowableModelDatas();
            // The first loaded model becomes the default. With no models the selection stays null,
            // and SelectedModelValue then gives an empty string.
            this.SelectedModel = this.AllowableModelDatas == null || this.AllowableModelDatas.Count == 0
                ? null : this.AllowableModelDatas[0];
        }

        /// <summary>
        /// Версия
        /// </summary>
        public byte Version { [MethodImpl(MethodImplOptions.NoInlining)] get { return (byte)4; } }

        /// <summary>
        /// Допустимые модели
        /// </summary>
        public List<ICanBaseModel> AllowableModelDatas
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._allowableModelDatas; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._allowableModelDatas = value;
                this.NotifyPropertyChanged("AllowableModelDatas");
            }
        }

        /// <summary>
        /// Выбранная модель
        /// </summary>
        public ICanBaseModel SelectedModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._selectedModel; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // SelectedModelValue is derived from SelectedModel, so both names are raised on
                // every set.
                this._selectedModel = value;
                this.NotifyPropertyChanged("SelectedModel");
                this.NotifyPropertyChanged("SelectedModelValue");
            }
        }

        /// <summary>
        /// Значение выбранной модели
        /// </summary>
        public string SelectedModelValue
        {
            // Goes through the model's ToString, which uses the same format that
            // ParseModelFromString reads.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.SelectedModel != null ? this.SelectedModel.ToString() : string.Empty; }
        }

        /// <summary>
        /// Событие - свойство изменилось
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = null;

        /// <summary>
        /// Уведомить о изменении свойства
        /// </summary>
        /// <param name="propertyName">Имя свойства</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NotifyPropertyChanged(string propertyName)
        {
            // The handler is copied into a local first, so an unsubscribe after the null check
            // cannot leave a null delegate to invoke.
            var pc = this.PropertyChanged;
            if (pc != null)
            {
                pc(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Прочитать параметры из строки
        /// </summary>
        /// <param name="stringValue">Строка</param>
        /// <returns>Параметры</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICanBaseModel ParseModelFromString(string stringValue)
        {
            // Tokens are read in order through a single running index. Too few tokens throws
            // IndexOutOfRangeException, and text that is not a number throws from Parse.
            var values = stringValue.Split(new char[] { ';' });

            CanBaseV4Model res = new CanBaseV4Model();
            int currentValueIndex = 0;

            // Inputs of 8 or fewer tokens return null instead of a model.
            if (values.Length <= 8)
            {
                return null;
            }

            // Header order: version, Guid, name, speed1, speed2, then the sensor count.
            res.Version = byte.Parse(values[currentValueIndex++]);
            res.ModelId = Guid.Parse(values[currentValueIndex++]);
            res.ModelName = values[currentValueIndex++];

            res.Params = new CanBaseV4Params()
            {
                Speed1 = byte.Parse(values[currentValueIndex++]),
                Speed2 = byte.Parse(values[currentValueIndex++]),
            };

            // Each count read here controls how many of the following tokens the next loop
            // consumes.
            var sensorsCount = int.Parse(values[currentValueIndex++]);

            res.Sensors = new List<CanBaseV4Sensor>(sensorsCount);
            for (var sensorIndex = 0; sensorIndex < sensorsCount; ++sensorIndex)
            {
                var sensor = new CanBaseV4Sensor()
                {
                    Id = ushort.Parse(values[currentValueIndex++]),
                    Factor = values[currentValueIndex++],
                };

                var sensorOptionCount = int.Parse(values[currentValueIndex++]);

                sensor.SensorOptions = new List<CanBaseV4SensorOption>(sensorOptionCount);

                for (var sensorOptionsIndex = 0; sensorOptionsIndex < sensorOptionCount; ++sensorOptionsIndex)
                {
                    var frameId = ushort.Parse(values[currentValueIndex++]);
                    var formula = values[currentValueIndex++];
                    var period = ushort.Parse(values[currentValueIndex++]);
                    var channel = byte.Parse(values[currentValueIndex++]);

                    ushort? requestId = null;
                    byte[] requestData = null;

                    // Only a flag of exactly 1 reads a request id, a length and that many data
                    // bytes. Any other value leaves both request fields null.
                    var isRequest = byte.Parse(values[currentValueIndex++]);
                    if (isRequest == 1)
                    {
                        requestId = ushort.Parse(values[currentValueIndex++]);
                        var requestLength = int.Parse(values[currentValueIndex++]);
                        requestData = new byte[requestLength];
                        for (var requestDataIndex = 0; requestDataIndex < requestLength; ++requestDataIndex)
                        {
                            requestData[requestDataIndex] = byte.Parse(values[currentValueIndex++]);
                        }
                    }

                    var sensorOption = new CanBaseV4SensorOption()
                    {
                        FrameId = frameId,
                        Formula = formula,
                        Period = period,
                        Channel = channel,
                        RequestId = requestId,
                        RequestData = requestData,
                    };

                    sensor.SensorOptions.Add(sensorOption);
                }

                res.Sensors.Add(sensor);
            }

            return res;
        }

        /// <summary>
        /// Прочитать параметры из потока
        /// </summary>
        /// <param name="br">Поток чтения</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFromStream(BinaryReader br)
        {
            // Reads the layout that WriteToStream writes, discarding everything except the model
            // id. The version byte is skipped first.
            br.ReadByte();
            var modelIdIndex = br.ReadByte();
            // The Guid byte count comes from the stream. The Guid(byte[]) constructor accepts only
            // 16 bytes.
            Guid modelId = new Guid(br.ReadBytes(modelIdIndex));
            // The two speed bytes are skipped.
            br.ReadBytes(2);
            // Sensor and option counts are single bytes, matching the byte casts in WriteToStream.
            for (int sensor = br.ReadByte(); sensor > 0; sensor--)
            {
                br.ReadUInt16();
                for (int option = br.ReadByte(); option > 0; option--)
                {
                    br.ReadUInt16();
                    // The formula length is a UInt16, and the encoded bytes follow it.
                    br.ReadBytes(br.ReadUInt16());
                    br.ReadByte();
                    if (br.ReadByte() == 1)
                    {
                        br.ReadUInt16();
                        br.ReadBytes(br.ReadUInt16());
                    }
                }
            }
            // The selection changes only if a loaded model has the read id. Without a match the
            // previous selection remains. If several match, the last one wins because the loop
            // does not stop.
            if (this.AllowableModelDatas != null)
            {
                foreach (var item in this.AllowableModelDatas)
                {
                    if (modelId == item.ModelId)
                    {
                        this.SelectedModel = item;
                    }
                }
            }
        }

        /// <summary>
        /// Записать параметры в поток
        /// </summary>
        /// <param name="bw">Поток записи</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteToStream(BinaryWriter bw) 
        {
            // Works on a clone of the selection. SelectedModel must be a non-null CanBaseV4Model,
            // otherwise the as-cast yields null and the writes below throw.
            var obj = this.SelectedModel.Clone() as CanBaseV4Model;

            // BinaryWriter writes multi-byte values little-endian. The order here must match
            // ReadFromStream.
            bw.Write(obj.Version);
            // A Guid always gives 16 bytes, so this length byte is 16.
            bw.Write((byte)obj.ModelId.ToByteArray().Length);
            bw.Write(obj.ModelId.ToByteArray());

            bw.Write(obj.Params.Speed1);
            bw.Write(obj.Params.Speed2);

            // Counts are stored as single bytes.
            bw.Write((byte)obj.Sensors.Count);

            foreach (var item in obj.Sensors)
            {
                bw.Write(item.Id);
                bw.Write((byte)item.SensorOptions.Count);

                foreach (var sensorOption in item.SensorOptions)
                {
                    bw.Write(sensorOption.FrameId);

                    // The formula text is split on ParamsString with empty entries removed,
                    // reordered into prefix form, and then encoded. The byte array is written
                    // after its UInt16 length.
                    var formula = BankingAlgorithm.FormulaFromByteArray(sensorOption.Formula.Split(new string[] { ParamsString }, 
                        StringSplitOptions.RemoveEmptyEntries));
                    var formulaAsByteArray = BankingAlgorithm.FormulaToByteArray(formula);
                    bw.Write((ushort)formulaAsByteArray.Length);
                    bw.Write(formulaAsByteArray);

                    bw.Write(sensorOption.Channel);

                    // A request is written only when both its id and its data are present. Then
                    // the id, a UInt16 length and the raw bytes follow the flag.
                    byte isRequest = 0;
                    if (sensorOption.RequestId != null && sensorOption.RequestData != null)
                    {
                        isRequest = 1;
                    }
                    bw.Write(isRequest);

                    if (isRequest == 1)
                    {
                        bw.Write(sensorOption.RequestId.Value);
                        bw.Write((ushort)sensorOption.RequestData.Length);
                        foreach (var requstByteItem in sensorOption.RequestData)
                        {
                            bw.Write(requstByteItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Загрузка допустимых моделей данных
        /// </summary>
        /// <returns>Допустимые модели</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<ICanBaseModel> GetAllowableModelDatas()
        {
            // Returns an empty list when the versions node or version 4 is not found.
            var res = new List<ICanBaseModel>();

            // The XML content comes as a byte array and is read through a MemoryStream.
            var content = CanBaseParameter.GetCanBaseXmlFileContent();

            var m = new MemoryStream(content);
            // DTDs are ignored and no resolver is set, so no external resources are loaded while
            // parsing.
            var readerSettings = new XmlReaderSettings()
            {
                DtdProcessing = DtdProcessing.Ignore,
                XmlResolver = null
            };
            XPathDocument doc = new XPathDocument(XmlReader.Create(m, readerSettings));
            XPathNavigator navigator = doc.CreateNavigator();

            // The navigator is placed on the canbase/versions element. MoveToNext below then steps
            // through the nodes that follow it at the same level.
            navigator = navigator.SelectSingleNode("canbase/versions");
            if (null == navigator)
            {
                m.Close();
                return res;
            }

            bool haveVersion = false;
            // Scanning stops at the first version element whose value attribute parses to 4. That
            // attribute must be a byte number.
            while (navigator.MoveToNext())
            {
                if (navigator.Name == "version")
                {
                    var valueStr = navigator.GetAttribute("value", "");
                    var value = byte.Parse(valueStr);

                    if (value == 4)
                    {
                        haveVersion = true;
                        break;
                    }
                }
            }

            // Two MoveToFirstChild calls go from the version element to the first model element
            // two levels down. Each model element carries an id Guid and a newmodel name.
            if (haveVersion)
            {
                if (navigator.MoveToFirstChild() && navigator.MoveToFirstChild())
                {
                    do
                    {
                        // The model is added before its children are read, so a model with no
                        // children is still listed with zero speeds and no sensors.
                        var param = new CanBaseV4Model()
                        {
                            Version = 4,
                            ModelId = Guid.Parse(navigator.GetAttribute("id", "")),
                            ModelName = navigator.GetAttribute("newmodel", ""),
                            Params = new CanBaseV4Params(),
                            Sensors = new List<CanBaseV4Sensor>()
                        };
                        res.Add(param);

                        // A continue inside a do-while jumps to its MoveToNext condition. Every
                        // early exit below first climbs back to the element that loop iterates.
                        if (navigator.MoveToFirstChild())
                        {
                            if ("value" == navigator.Name)
                            {
                                // A value element with no children: go back to the model element
                                // and move on to the next model.
                                if (!navigator.MoveToFirstChild())
                                {
                                    navigator.MoveToParent();
                                    continue;
                                }

                                if ("params" == navigator.Name)
                                {
                                    param.Params.Speed1 = byte.Parse(
                                        navigator.GetAttribute("speed1", ""),
                                        System.Globalization.NumberStyles.HexNumber);

                                    param.Params.Speed2 = byte.Parse(navigator.GetAttribute("speed2", ""),
                                        System.Globalization.NumberStyles.HexNumber);
                                }

                                // This assumes the params element is the first child and the
                                // sensor list comes right after it.
                                navigator.MoveToNext();

                                if ("sensor" == navigator.Name)
                                {
                                    // An empty sensor list: climb two levels, through value to the
                                    // model element, then continue with the next model.
                                    if (!navigator.MoveToFirstChild())
                                    {
                                        navigator.MoveToParent();
                                        navigator.MoveToParent();
                                        continue;
                                    }

                                    do
                                    {
                                        // Sensor ids, frame ids, channels, speeds and request
                                        // values are hex in the XML. Period is decimal.
                                        var sensorId = ushort.Parse(navigator.GetAttribute("id", ""),
                                            System.Globalization.NumberStyles.HexNumber);

                                        var factor = navigator.GetAttribute("newmodel", "");

                                        var sensor = new CanBaseV4Sensor()
                                        {
                                            Id = sensorId,
                                            Factor = factor,
                                            SensorOptions = new List<CanBaseV4SensorOption>()
                                        };

                                        param.Sensors.Add(sensor);

                                        // Each sensor entry may hold an instances element that
                                        // lists its options.
                                        if (navigator.MoveToFirstChild())
                                        {
                                            if ("instances" == navigator.Name)
                                            {
                                                // An empty instances element: go back to the sensor
                                                // entry and continue with the next sensor.
                                                if (!navigator.MoveToFirstChild())
                                                {
                                                    navigator.MoveToParent();
                                                    continue;
                                                }

                                                do
                                                {
                                                    var frameId =
                                                        ushort.Parse(navigator.GetAttribute("frameid", ""),
                                                                      System.Globalization.NumberStyles.HexNumber);

                                                    var formula = navigator.GetAttribute("newmodel", "");

                                                    // A missing or empty period attribute leaves the
                                                    // period at 0.
                                                    ushort period = 0;
                                                    if (navigator.GetAttribute("period", "") != string.Empty)
                                                    {
                                                        period = ushort.Parse(navigator.GetAttribute("period", ""));
                                                    }

                                                    byte channel =
                                                        byte.Parse(navigator.GetAttribute("channel", ""),
                                                                      System.Globalization.NumberStyles.HexNumber);

                                                    ushort? requestId = null;
                                                    byte[] requestData = null;
                                                    var requestIdStr = navigator.GetAttribute("request", "");
                                                    var requestDataStr = navigator.GetAttribute("requestdata", "");

                                                    // A request is taken only when both the request and
                                                    // requestdata attributes are non-empty.
                                                    if (!string.IsNullOrEmpty(requestIdStr) && 
                                                        !string.IsNullOrEmpty(requestDataStr))
                                                    {
                                                        // The request data is hex bytes separated by single
                                                        // spaces. Repeated spaces give empty entries, and
                                                        // parsing those throws.
                                                        var dataArray = requestDataStr.Trim().Split(new char[] { ' ' });
                                                        requestData = new byte[dataArray.Length];
                                                        for (var i = 0; i < dataArray.Length; ++i)
                                                        {
                                                            requestData[i] = byte.Parse(dataArray[i],
                                                                System.Globalization.NumberStyles.HexNumber);
                                                        }

                                                        requestId = ushort.Parse(requestIdStr,
                                                            System.Globalization.NumberStyles.HexNumber);
                                                    }

                                                    var option = new CanBaseV4SensorOption()
                                                    {
                                                        FrameId = frameId,
                                                        Formula = formula,
                                                        Period = period,
                                                        Channel = channel,
                                                        RequestId = requestId,
                                                        RequestData = requestData,
                                                    };

                                                    sensor.SensorOptions.Add(option);
                                                }
                                                while (navigator.MoveToNext());

                                                // Return from the option level to the instances
                                                // element.
                                                navigator.MoveToParent();
                                            }

                                            // Return to the sensor entry so the loop's MoveToNext
                                            // moves to the next sensor.
                                            navigator.MoveToParent();
                                        }
                                    }
                                    while (navigator.MoveToNext());

                                    // Leave the sensor entries for the sensor element.
                                    navigator.MoveToParent();
                                }

                                // Climb from the value element's children back to the value
                                // element.
                                navigator.MoveToParent();
                            }

                            // Return to the model element so the outer MoveToNext reaches the next
                            // model.
                            navigator.MoveToParent();
                        }
                    }
                    while (navigator.MoveToNext());
                }
            }

            // The stream is closed on both return paths.
            m.Close();

            return res;
        }

        /// <summary>
        /// Operator kinds. The numeric values are part of the formula encoding (value + 8), and
        /// Undefined marks tokens that are not operators.
        /// </summary>
        private enum BracketType
        {
            Undefined = 0,
            BinaryExtruded,
            UnaryPlus,
            Nonlinear,
            Linearization,
            Division,
            Multiply,
            Power,
            Factorial,
            Percentage,
            Square,
            Cube,
            Exponent,
            Radical,
            Decibels,
            Logarithmic,
            Sine,
            Cosine,
            Strength,
            Rarefaction,
            MultimodalFormula
        }
    }
}
