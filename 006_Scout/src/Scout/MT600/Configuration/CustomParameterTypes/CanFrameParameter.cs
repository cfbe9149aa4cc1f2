/*
 * Keeps a selected CAN-frame car model along with a library of allowed models, which is read from
 * XML and raises change notifications for bindings. The library comes from the XML bytes returned
 * by GetCanFramesXmlFileContent: an external CanFramesExt.xml next to the assembly if it exists,
 * otherwise the embedded resource. Those bytes are cached, and ReadFromXml parses them into
 * CanFrameModelData entries every time a CanFrameParameter is constructed. The selection can be
 * turned into a semicolon-separated string and rebuilt by ParseFromString, or written as a binary
 * record. On reading that record back, only the model id is used, to pick the matching library
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Xml.XPath;
using System.Globalization;

using System.ComponentModel;

namespace Scout.MT600.Configuration.CustomParameterTypes
{
    public class CanFrameParameter : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Rebuilt from the XML library for each instance, so instances never share this list.
        /// </summary>
        List<CanFrameModelData> allowableModelDatas;
        /// <summary>
        /// May point at a library entry (after construction or ReadFromStream) or at a model that
        /// is not in the list (after Clone or ParseFromString).
        /// </summary>
        CanFrameModelData selectedModel;

        /// <summary>
        /// Перечень допустимых CAN-кадров (из ресурса)
        /// </summary>
        public List<CanFrameModelData> AllowableModelDatas
        {
            get { return allowableModelDatas; }
            set 
            { 
                allowableModelDatas = value;
                OnPropertyChanged("AllowableModelDatas");
            }
        }

        /// <summary>
        /// выбранный CAN-кадр
        /// </summary>
        public CanFrameModelData SelectedModel
        {
            get { return selectedModel; }
            set
            {
                selectedModel = value;
                OnPropertyChanged("SelectedModel");
                // SelectedModelValue is computed from SelectedModel, so bound views are told to
                // refresh it too.
                OnPropertyChanged("SelectedModelValue");
            }
        }


        /// <summary>
        /// Строковое представление
        /// </summary>
        public string SelectedModelValue
        {
            get
            {
                if (SelectedModel != null)
                {
                    return SelectedModel.ToString();
                }
                else return string.Empty;
            }
        }


        /// <summary>
        /// The first library entry becomes the default selection, or null when the library is empty
        /// or missing.
        /// </summary>
        public CanFrameParameter()
        {
            AllowableModelDatas = ReadFromXml();
            SelectedModel = (AllowableModelDatas != null && AllowableModelDatas.Count > 0) ? AllowableModelDatas[0] : null;
        }

        //=============================================================================================================================
        #region Property Changed Implementation
        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string property)
        {
            // Copying the delegate first means the null check and the call use the same handler
            // list, even if a subscriber detaches in between.
            PropertyChangedEventHandler propertyChangedHandler = PropertyChanged;
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion

        //=============================================================================================================================
        public object Clone()
        {
            // The clone runs the constructor, so it gets its own freshly parsed library, and then
            // its selection is replaced with a copy of this one.
            CanFrameParameter clone = new CanFrameParameter();
            clone.SelectedModel = (SelectedModel == null) ? null : SelectedModel.Clone();
            return clone;
        }

        public override string ToString()
        {
            // Gives the same text as SelectedModelValue and the same format that ParseFromString
            // reads.
            if (SelectedModel == null) return string.Empty;
            return SelectedModel.ToString();
        }

        public static CanFrameParameter ParseFromString(string stringValue)
        {
            // A string from CanFrameModelData.ToString ends with ';', so the split leaves a
            // trailing empty item, which the index walk never reaches.
            string[] arrItems = stringValue.Split(new char[] { ';' });

            CanFrameModelData modelData = new CanFrameModelData();
            int pos = 0;

            // версия + id + модель + кол-во кадров
            if (arrItems.Length < 4)
            {
                // Input with fewer than four fields falls back to the default parameter, which has
                // the first library model selected.
                return new CanFrameParameter();
            }

            modelData.Version = byte.Parse(arrItems[pos++]);
            modelData.ModelId = Guid.Parse(arrItems[pos++]);
            modelData.ModelName = arrItems[pos++];

            // Example: "1;<guid>;Car;1;256;2;2;10;20;" gives one sensor with frame 256, channel 2,
            // data length 2 and bytes [10, 20], read in that order as pos advances.
            int sensorsCount = int.Parse(arrItems[pos++]);

            // запись данных кадров
            modelData.Sensors = new List<CanFrameModelSensor>(sensorsCount);

            for (int i = 0; i < sensorsCount; i++)
            {
                ushort frameId = ushort.Parse(arrItems[pos++]);
                byte channel = byte.Parse(arrItems[pos++]);

                int dataSize = int.Parse(arrItems[pos++]);
                byte[] data = new byte[dataSize];

                for (int dataPtr = 0; dataPtr < dataSize; dataPtr++)
                {
                    data[dataPtr] = byte.Parse(arrItems[pos++]);
                }

                CanFrameModelSensor sensor = new CanFrameModelSensor { FrameId = frameId, Channel = channel, Data = data };

                modelData.Sensors.Add(sensor);
            }

            // The parsed model is used as it is and is not looked up in the library, so it may
            // differ from every library entry.
            return new CanFrameParameter { SelectedModel = modelData };
        }
        
        #region Байтовое представление
        /// <summary>
        /// Reads the version, the id length and the id, then reads past the sensor list written by
        /// WriteToStream, so the stream is left at the end of this record. The
        /// model is matched by id against the library, and if no id matches, the current selection
        /// is kept.
        /// </summary>
        public void ReadFromStream(BinaryReader br)
        {
            // The version, sensor ids, channels and data are read only to move the stream forward;
            // only modelId decides anything.
            byte version = br.ReadByte();

            byte modelIdSize = br.ReadByte();
            byte[] modelIdBytes = br.ReadBytes(modelIdSize);
            Guid modelId = new Guid(modelIdBytes);

            byte sensorsCount = br.ReadByte();
            for (int i = 0; i < sensorsCount; i++)
            {
                br.ReadUInt16();
                br.ReadByte();
                ushort dataSize = br.ReadUInt16();
                br.ReadBytes(dataSize);
            }

            if (AllowableModelDatas != null)
            {
                // The loop has no break, so if ids repeat, the last matching entry is selected.
                foreach (CanFrameModelData model in AllowableModelDatas)
                {
                    if (modelId == model.ModelId)
                    {
                        this.SelectedModel = model;
                    }
                }
            }
        }

        public void WriteToStream(BinaryWriter bw)
        {
            // The record is laid out as: version byte, id length byte (16 for a Guid), id bytes,
            // sensor count byte, then for each sensor a ushort frame id, a channel byte, a ushort
            // data length and the data. One sensor with 2 data bytes gives 1+1+16+1+7 = 26 bytes.
            CanFrameModelData model = this.SelectedModel.Clone();

            bw.Write(model.Version);
            bw.Write((byte)model.ModelId.ToByteArray().Length);
            bw.Write(model.ModelId.ToByteArray());
            bw.Write((byte)model.Sensors.Count);

            foreach (CanFrameModelSensor sensor in model.Sensors)
            {
                bw.Write((ushort)sensor.FrameId);
                bw.Write(sensor.Channel);
                bw.Write((ushort)sensor.Data.Length);

                foreach (byte dataByte in sensor.Data)
                {
                    bw.Write(dataByte);
                }
            }
        }

        public static CanFrameParameter GetFromStream(BinaryReader br)
        {
            // Starts from the default selection, so if no library id matches, the first library
            // model stays selected.
            CanFrameParameter canFrameParameter = new CanFrameParameter();
            canFrameParameter.ReadFromStream(br);

            return canFrameParameter;
        }
        #endregion

        #region Уровень XML-файла
        public static List<CanFrameModelData> ReadFromXml()
        {
            List<CanFrameModelData> result = new List<CanFrameModelData>();

            byte[] bytes = GetCanFramesXmlFileContent();

            MemoryStream memoryStream = new MemoryStream(bytes);
            // The bytes are decoded as an XML document, so a file in any encoding XML allows is
            // read correctly.
            XPathDocument xpathDoc = new XPathDocument(memoryStream);
            XPathNavigator xPathNavigator = xpathDoc.CreateNavigator();

            xPathNavigator = xPathNavigator.SelectSingleNode("//Library");
            if (xPathNavigator == null)
            {
                return result;
            }

            string version = xPathNavigator.GetAttribute("version", "");
            // The version attribute is parsed as a decimal byte; only version 1 is understood.
            byte versionNum = byte.Parse(version);

            switch (versionNum)
            {
                case 0x01:
                    xPathNavigator = xPathNavigator.SelectSingleNode("//Carmodels");

                    if (xPathNavigator == null)
                    {
                        return result;
                    }
                    // Each child of Carmodels is one model, with an id attribute (Guid) and a
                    // description attribute.
                    if (xPathNavigator.MoveToFirstChild())
                    {
                        do
                        {
                            Guid modelId = Guid.Parse(xPathNavigator.GetAttribute("id", ""));
                            string modelName = xPathNavigator.GetAttribute("description", "");

                            CanFrameModelData currentModel = new CanFrameModelData { Version = versionNum, ModelId = modelId, ModelName = modelName };
                            currentModel.Sensors = new List<CanFrameModelSensor>();
                            result.Add(currentModel);

                            // Only the model's first child is examined, and only if it is named
                            // "version"; inside it, only the first child is used, and only if it
                            // is named "sensor".
                            if (xPathNavigator.MoveToFirstChild())
                            {
                                if (xPathNavigator.Name == "version")
                                {
                                    if (!xPathNavigator.MoveToFirstChild())
                                    {
                                        // Back on the model element before continue jumps to
                                        // the MoveToNext condition.
                                        xPathNavigator.MoveToParent();
                                        continue;
                                    }
                                    if (xPathNavigator.Name == "sensor")
                                    {
                                        if (!xPathNavigator.MoveToFirstChild())
                                        {
                                            // Two levels up, from the sensor element back through
                                            // version to the model element, so MoveToNext steps to
                                            // the next model.
                                            xPathNavigator.MoveToParent();
                                            xPathNavigator.MoveToParent();
                                            continue;
                                        }
                                        do
                                        {
                                            // frameId and channel are hexadecimal, so frameId
                                            // "1A0" becomes 416.
                                            ushort frameId = ushort.Parse(xPathNavigator.GetAttribute("frameId", ""), NumberStyles.HexNumber);
                                            byte channel = byte.Parse(xPathNavigator.GetAttribute("channel", ""), NumberStyles.HexNumber);

                                            List<byte> dataBytes = new List<byte>();
                                            // bytes holds hex pairs separated by spaces, so "0A
                                            // FF" gives [10, 255]; an empty or missing attribute
                                            // gives an empty array.
                                            string byteValues = xPathNavigator.GetAttribute("bytes", String.Empty).Trim();
                                            if (!string.IsNullOrEmpty(byteValues))
                                            {
                                                foreach (string byteValue in byteValues.Split(new char[] { ' ' }))
                                                {
                                                    byte b = byte.Parse(byteValue, NumberStyles.HexNumber);
                                                    dataBytes.Add(b);
                                                }
                                            }

                                            CanFrameModelSensor sensor = new CanFrameModelSensor { Channel = channel, FrameId = frameId, Data = dataBytes.ToArray() };

                                            currentModel.Sensors.Add(sensor);
                                        } while (xPathNavigator.MoveToNext());

                                        // Climbing back up must match the descents exactly
                                        // (sensor, version, model), or the outer MoveToNext would
                                        // walk the wrong siblings.
                                        xPathNavigator.MoveToParent();
                                    }
                                    xPathNavigator.MoveToParent();
                                }
                                xPathNavigator.MoveToParent();
                            }
                        } while (xPathNavigator.MoveToNext());
                    }

                    break;
                default:
                    // A library version other than 1 gives an empty library, and the constructor
                    // then leaves nothing selected.
                    result = new List<CanFrameModelData>();
                    break;
            }

            memoryStream.Close();
            return result;
        }

        /// <summary>
        /// Filled on the first call and kept for the life of the process, so later changes to the
        /// external file are not seen.
        /// </summary>
        static byte[] _xmlBytesContent;

        public static byte[] GetCanFramesXmlFileContent()
        {
            if (_xmlBytesContent == null)
            {
                // Loading additional 'car model' library from file if any found
                string location = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CanFramesExt.xml");

                // If the external file exists, it replaces the embedded resource entirely; the two
                // are not merged.
                _xmlBytesContent = File.Exists(location) ? System.IO.File.ReadAllBytes(location) : Encoding.UTF8.GetBytes(Properties.Resources.CanFrames);
            }

            return _xmlBytesContent;
        }
        #endregion

        /// <summary>
        /// Сущность с подробной информацией о кадре от разных датчиков (различается версией конфигуратора)
        /// </summary>
        public class CanFrameModelData
        {
            /// <summary>
            /// На случай, если что-то поменяется в структуре файла с ресурсами
            /// </summary>
            public byte Version { get; set; }

            /// <summary>
            /// Идентификатор модели CAN-кадра
            /// </summary>
            public Guid ModelId { get; set; }
            /// <summary>
            /// Описание модели (ид в *.resx)
            /// </summary>
            public string ModelName { get; set; }

            /// <summary>
            /// Сенсоры (штуки, которые загорается с нужными с нужной фазой)
            /// </summary>
            public List<CanFrameModelSensor> Sensors { get; set; }

            public CanFrameModelData Clone()
            {
                CanFrameModelData clone = new CanFrameModelData();
                clone.Version = this.Version;
                clone.ModelId = this.ModelId;
                clone.ModelName = this.ModelName;
                // The sensor list and its sensor objects are new, but each sensor's Data array is
                // shared with the original, as CanFrameModelSensor.Clone shows.
                clone.Sensors = (this.Sensors == null) ? null : this.Sensors.ConvertAll(i => i.Clone());

                return clone;
            }

            /// <summary>
            /// Версия + идентификатор + описание + датчики с каждым одержимым (кадр + канал + данные)
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Example: version 1, one sensor with frame 256, channel 2 and data [10, 20] gives
                // "1;<guid>;<name>;1;256;2;2;10;20;". Numbers are written in decimal, unlike the
                // hexadecimal used in the XML.
                StringBuilder sb = new StringBuilder();

                sb.Append(Version);
                sb.Append(";");
                sb.Append(ModelId);
                sb.Append(";");
                sb.Append(ModelName);
                sb.Append(";");
                sb.Append(Sensors.Count);
                sb.Append(";");

                foreach (CanFrameModelSensor sensor in this.Sensors)
                {
                    sb.Append(sensor.FrameId);
                    sb.Append(";");
                    sb.Append(sensor.Channel);
                    sb.Append(";");
                    sb.Append(sensor.Data.Length);
                    sb.Append(";");

                    foreach (byte dataByte in sensor.Data)
                    {
                        sb.Append(dataByte);
                        sb.Append(";");
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Датчик, который моргает в нужной фазе в зависимости от данных в кадре
        /// </summary>
        public class CanFrameModelSensor
        {
            /// <summary>
            /// Идентификатор CAN-кадра
            /// </summary>
            public ushort FrameId { get; set; }

            /// <summary>
            /// Данные
            /// </summary>
            public byte[] Data { get; set; }

            /// <summary>
            /// Канал (BB, MS, HS1, HS2, LS)
            /// </summary>
            public byte Channel { get; set; }

            public CanFrameModelSensor Clone()
            {
                // Only the reference to Data is copied, so changing a byte through either object
                // changes it for both.
                CanFrameModelSensor clone = new CanFrameModelSensor()
                {
                    FrameId = this.FrameId,
                    Data = this.Data,
                    Channel = this.Channel
                };

                return clone;
            }
        }
    }
}
