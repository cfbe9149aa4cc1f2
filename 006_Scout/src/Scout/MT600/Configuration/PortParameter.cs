using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Scout.MT600.Configuration
{
    /// <summary>
    /// Параметр, необходимый для работы порта (его настройки)
    /// </summary>
    public class Parameter : INotifyPropertyChanged
    {
        /// <summary>
        /// Описатель параметра
        /// </summary> 
        public PortParameterType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                OnPropertyChanged("Type");
            }
        }
        private PortParameterType _type;

        /// <summary>
        /// Значение параметра
        /// </summary>
        public object Value
        {
            get { return _value; }
            set
            {
                // Every assignment passes through CheckFormValue against the current Type, so Type
                // must be set first, as both constructors do.
                _value = ParameterType.CheckFormValue(Type, value, false);
                OnPropertyChanged("Value");
            }
        }
        private object _value;

        /// <summary>
        /// Наименование параметра с единицами измерения
        /// </summary>
        public string ParameterName
        {
            get
            {
                // A caption with empty MeasuringEnds is shown as is; otherwise the unit is
                // appended, so "Speed" with "km/h" becomes "Speed (km/h)".
                return Type.Caption + (Type.MeasuringEnds.Length==0 ? "" : " (" + Type.MeasuringEnds + ")");
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="type">Описатель параметра</param>
        /// <param name="value">Значение параметра</param>
        public Parameter(PortParameterType type, object value)
        {
            Type = type;
            // Goes through the Value setter, so the initial value is checked the same way as later
            // edits.
            Value = value;
        }

        /// <summary>
        /// Чтение настроек из потока
        /// </summary>
        /// <param name="br">Ридер</param>
        /// <param name="type">Описатель параметра</param>
        public Parameter(BinaryReader br, PortParameterType type, DeviceCapability deviceCapability)
        {
            Type = type;
            // The reader is advanced by whatever ReadValueFromReader consumes, so parameters must
            // be read in the same order they are written.
            Value = ParameterType.ReadValueFromReader(br, type, deviceCapability);
        }

        /// <summary>
        /// Raises the event only when a handler is attached; with no subscriber nothing happens.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Запись параметра в поток
        /// </summary>
        /// <param name="bw">Писатель</param>
        public void Write(BinaryWriter bw, DeviceCapability deviceCapability)
        {
            // Writes through the same type and device capability that Read uses, keeping the
            // binary layout symmetrical.
            ParameterType.WriteValueToWriter(bw, Type, Value, deviceCapability);
        }

        /// <summary>
        /// Чтение параметра из потока
        /// </summary>
        /// <param name="br">Ридер</param>
        public void Read(BinaryReader br, DeviceCapability deviceCapability)
        {
            // Reassigning through the setter runs the check again and raises PropertyChanged for
            // the value just read.
            Value = ParameterType.ReadValueFromReader(br, Type, deviceCapability);
        }

        /// <summary>
        /// Клонирование объекта
        /// </summary>
        public Parameter Clone()
        {
            // Cloneable values are duplicated so that editing the copy does not affect the
            // original; other values, such as boxed numbers and strings, are shared as they are.
            if (Value != null && Value is ICloneable)
            {
                ICloneable value = (ICloneable)Value;
                return new Parameter(Type, value.Clone());
            }
            // The Type descriptor is shared, not cloned, between the original and the copy.
            return new Parameter(Type, Value);
        }
    }


    /// <summary>
    /// Класс для элемента комбобокса для параметра порта
    /// </summary>
    public class ParameterValueAndCode
    {
        /// <summary>
        /// Текущее значение данных (отображается в ComboBox)
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Текстовое описание (заголовок)
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="value">текущее значение данных (отображается в ComboBox)</param>
        /// <param name="caption">текстовое описание (заголовок)</param>
        public ParameterValueAndCode(object value, string caption)
        {
            Value = value;
            Caption = caption;
        }

        public override string ToString()
        {
            return Caption;
        }

        /// <summary>
        /// Приведение элемента комбобокса к short
        /// </summary>
        public static explicit operator short(ParameterValueAndCode value)
        {
            // Unboxing needs the exact stored type: a combobox item holding an int boxed as object
            // throws InvalidCastException when cast to short.
            return (short) value.Value;
        }

        /// <summary>
        /// Приведение элемента комбобокса к ushort
        /// </summary>
        public static explicit operator ushort(ParameterValueAndCode value)
        {
            // The same exact-type unboxing rule applies: Value must hold a boxed ushort.
            return (ushort) value.Value;
        }

        /// <summary>
        /// Приведение элемента комбобокса к int
        /// </summary>
        public static explicit operator int(ParameterValueAndCode value)
        {
            // The same exact-type unboxing rule applies: Value must hold a boxed int.
            return (int) value.Value;
        }
    }


    /// <summary>
    /// Параметр порта
    /// </summary>
    public partial class PortParameterType : ParameterType
    {
        /// <summary>
        /// Список поддерживаемых протоколов
        /// </summary>
        public List<Protocols> SupportedProtocols {get; set;}

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="name">имя параметра</param>
        /// <param name="caption">заголовок</param>
        /// <param name="tip">подсказка</param>
        /// <param name="minValue">минимальное значение</param>
        /// <param name="maxValue">максимальное значение</param>
        /// <param name="measuringEnds">Единицы измерения промежутка между минимальным максимальным значернием (без него учитывается в заголовке)</param>
        /// <param name="type">тип - соответствует свойству Type</param>
        /// <param name="defaultValue">значение параметра по умолчанию</param>
        /// <param name="factor">фактор увеличения, если двоичное значение необходимо умножить</param>
        /// <param name="supportedProtocols"> список поддерживаемых протоколов </param>
        /// <param name="canBaseVersion">Версия бэйза, в которой появилась опция (0 для версий до 3)</param>
        public PortParameterType(string name, string caption, string tip, int minValue, int maxValue, string measuringEnds, 
            Type type, object defaultValue, double factor, List<Protocols> supportedProtocols, byte canBaseVersion)
            : base(name, caption, tip, minValue, maxValue, measuringEnds, type, defaultValue, factor, canBaseVersion)
        {
            // A null or empty list means the parameter applies to every protocol; see
            // ProtocolIsSupported.
            SupportedProtocols = supportedProtocols;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="name">имя параметра</param>
        /// <param name="caption">заголовок</param>
        /// <param name="tip">подсказка</param>
        /// <param name="minValue">минимальное значение</param>
        /// <param name="maxValue">максимальное значение</param>
        /// <param name="measuringEnds">Единицы измерения промежутка между минимальным максимальным значернием (без него учитывается в заголовке)</param>
        /// <param name="type">тип - соответствует свойству Type</param>
        /// <param name="defaultValue">значение параметра по умолчанию</param>
        /// <param name="factor">фактор увеличения, если двоичное значение необходимо умножить</param>
        /// <param name="canBaseVersion">Версия бэйза, в котопрой появилась опция (0 для версий до 3)</param>
        public PortParameterType(string name, string caption, string tip, string minValue, string maxValue, string measuringEnds, 
            string type, string defaultValue, string factor, byte canBaseVersion)
            : this(name, caption, tip, minValue, maxValue, measuringEnds, type, defaultValue, factor, "", canBaseVersion)
        {
            // Redundant after the chained constructor, which already yields an empty list from the
            // empty protocol string.
            SupportedProtocols = new List<Protocols>();
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="name">имя параметра</param>
        /// <param name="caption">заголовок</param>
        /// <param name="tip">подсказка</param>
        /// <param name="minValue">минимальное значение</param>
        /// <param name="maxValue">максимальное значение</param>
        /// <param name="measuringEnds">Единицы измерения промежутка между минимальным максимальным значернием (без него учитывается в заголовке)</param>
        /// <param name="type">тип - соответствует свойству Type</param>
        /// <param name="defaultValue">значение параметра по умолчанию</param>
        /// <param name="factor">фактор увеличения, если двоичное значение необходимо умножить</param>
        /// <param name="supportedProtocols">список протоколов, доступных в портах</param>
        /// <param name="canBaseVersion">Версия бэйза, в которой появилась опция (0 для версий до 3)</param>
        public PortParameterType(string name, string caption, string tip, string minValue, string maxValue, 
            string measuringEnds, string type, string defaultValue, string factor, string supportedProtocols, byte canBaseVersion)
            : base(name, caption, tip, minValue, maxValue, measuringEnds, type, defaultValue, factor, canBaseVersion)
        {
            SupportedProtocols = new List<Protocols>();
            // Protocols are separated by ';', and empty entries are dropped, so "DI;;AI;" gives
            // two protocols and "" gives none.
            var protocols = supportedProtocols.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (protocols.Count() != 0)
                SupportedProtocols.AddRange(protocols.Select(CapabilityDevicesList.StringToProtocol));
        }

        /// <summary>
        /// Проверяет, поддерживается ли параметр для используемого протокола
        /// </summary>
        /// <param name="protocol">проверяемый протокол</param>
        public bool ProtocolIsSupported(Protocols protocol)
        {
            // An empty or null list is treated as "no restriction", so the parameter is offered
            // for every protocol.
            return SupportedProtocols == null || SupportedProtocols.Count == 0 || SupportedProtocols.Contains(protocol);
        }

        /// <summary>
        /// Клонирование
        /// </summary>
        /// <returns>клонированный параметр</returns>
        public PortParameterType Clone()
        {
            // This string constructor leaves the clone with an empty protocol list, so
            // SupportedProtocols is copied from the original right after construction.
            PortParameterType result = new PortParameterType(Name, Caption, Tip, MinValue, MaxValue,
                    MeasuringEnds, Type, DefaultValue == null ? "" : DefaultValue.ToString(), Factor, CanBaseVersion);
            result.SupportedProtocols = SupportedProtocols == null ? null : new List<Protocols>(SupportedProtocols);
            // These properties are not constructor arguments and must be copied by hand; a new
            // property added to the type needs a line here too.
            result.ReadOnly = ReadOnly;
            result.Id = Id;
            result.ListIsEditable = ListIsEditable;
            result.AllowableValues.AddRange(AllowableValues);
            return result;
        }

        /// <summary>
        /// Клонирование и изменение версии бэйза таким образом, что опция отображается вне зависимости от версии бэйза
        /// </summary>
        /// <returns>клонированный параметр</returns>
        public PortParameterType CloneAndUpdateCanbaseVersion(byte canBaseVersion)
        {
            // Identical to Clone except that the passed base version replaces CanBaseVersion, so
            // the option is shown regardless of the device's base version.
            PortParameterType result = new PortParameterType(Name, Caption, Tip, MinValue, MaxValue,
                    MeasuringEnds, Type, DefaultValue == null ? "" : DefaultValue.ToString(), Factor, canBaseVersion);
            result.SupportedProtocols = SupportedProtocols == null ? null : new List<Protocols>(SupportedProtocols);
            result.ReadOnly = ReadOnly;
            result.Id = Id;
            result.ListIsEditable = ListIsEditable;
            result.AllowableValues.AddRange(AllowableValues);
            return result;
        }
    }
}
