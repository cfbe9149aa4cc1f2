/*
 * Describes one configuration parameter (caption, tip, limits, factor, value type and default) and
 * converts its values between binary streams and checked .NET objects. An instance is built either
 * from typed arguments or from text fields; in the text form the limits and type name are parsed,
 * and the default is coerced to the chosen type through the Type and DefaultValue setters. The
 * static ReadValueFromReader and WriteValueToWriter choose the wire layout by the name of Type.
 * CheckFormValue checks input against MinValue and MaxValue. The custom types StatusParameter,
 * CanBaseParameter, CanFrameParameter and StringC hand off to their own stream and parse methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Scout.MT600.Configuration.CustomParameterTypes;
using Scout.MT600.Properties;

namespace Scout.MT600.Configuration
{
    public class ParameterType
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string Tip { get; set; }
        /// <summary>
        /// Assigned in this class only through the DefaultValue and Type setters, so it can still
        /// hold a raw string until Type has been set.
        /// </summary>
        object _defaultValue;
        string _measuringEnds;
        /// <summary>
        /// For numbers the limits apply in CheckFormValue only when MinValue is less than MaxValue.
        /// For String and StringC they also act as byte lengths on the wire.
        /// </summary>
        int _maxValue;
        int _minValue;
        double _factor;
        public List<ParameterValueAndCode> AllowableValues { get; private set; }

        public bool ListIsEditable { get; set; }

        public bool ReadOnly { get; set; }
        Type _type;

        public byte Id { get; set; }

        /// <summary>
        /// Passed to CanBaseParameter when the default is built and when text is parsed in
        /// CheckFormValue. Reading from a stream uses the DeviceCapability version instead.
        /// </summary>
        public byte CanBaseVersion { get; private set; }

        public Type Type
        {
            get { return _type; }
            // Assigning a type re-checks an existing default with isSetDefault true, so a bad
            // default never throws here. If conversion or the range check fails, the fallback is
            // stored instead: the unchanged old value for numbers, or an empty string for a String
            // that is too long. For example, a Single type with a default of 2.5 as double stores
            // 2.5f.
            set
            {
                _type = value;
                // Если изменился тип парметра, нужно изменить и тип его дефолтного значения.
                // Ибо когда сделаны были дефолтные значения в xml для параметров, было гарантировано, что пристуствует значение в точке, а потом автоматаическая конвентация
                // из double в float. После перехода на конфигурацию с использоаанием кодированных дебейсов возникла проблема, когда давались дефолтные настройки, которые отличались от таковых на самом устройстве.
                if (_type != null && DefaultValue != null)
                {
                    _defaultValue = ParameterType.CheckFormValue(this, DefaultValue, true);
                }
            }
        }

        public string MeasuringEnds
        {
            get { return _measuringEnds; }
            set { _measuringEnds = value; }
        }

        public int MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        public int MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }


        public object DefaultValue
        {
            get { return _defaultValue; }
            // Converts only when Type is already set. Convert.ChangeType applies no range check
            // and throws for a value that cannot become that type, such as "abc" for UInt16.
            set
            {
                _defaultValue = value;
                // Если дефолтное значение установлено после типа, а тип был float, нужно привести дефолтное значение к типу
                if (_type != null && DefaultValue != null)
                {
                    _defaultValue = Convert.ChangeType(DefaultValue, _type);
                }
            }
        }

        public double Factor
        {
            get { return _factor; }
            set { _factor = value; }
        }

        /// <summary>
        /// DefaultValue is assigned while Type is still null, so no conversion happens at that
        /// step. The later Type assignment then converts it through CheckFormValue. Putting Type
        /// first would send the default down the unchecked Convert.ChangeType path instead.
        /// </summary>
        public ParameterType(string name, string caption, string tip, int minValue, int maxValue, string measuringEnds, Type type, object defaultValue, double factor, byte canBaseVersion)
        {
            Name = name;
            Caption = caption;
            Tip = tip;
            MinValue = minValue;
            MaxValue = maxValue;
            MeasuringEnds = measuringEnds;
            DefaultValue = defaultValue;
            Factor = factor;
            AllowableValues = new List<ParameterValueAndCode>();
            CanBaseVersion = canBaseVersion;
            Type = type;
            ReadOnly = false;
        }

        /// <summary>
        /// Empty or non-integer text gives 0. Limits only apply when MinValue &lt; MaxValue, so
        /// blank text for both limits gives 0 and 0, which means no range check.
        /// </summary>
        public void SetMaxValue(string maxValue)
        {
            if (string.IsNullOrEmpty(maxValue))
            {
                MaxValue = 0;
                return;
            }

            int val;
            if (!Int32.TryParse(maxValue, out val))
            {
                val = 0;
            }
            MaxValue = val;
        }

        /// <summary>
        /// Same rules as SetMaxValue: empty or unparseable text gives 0.
        /// </summary>
        public void SetMinValue(string minValue)
        {
            if (string.IsNullOrEmpty(minValue))
            {
                MinValue = 0;
                return;
            }

            int val;
            if (!Int32.TryParse(minValue, out val))
            {
                val = 0;
            }
            MinValue = val;
        }



        /// <summary>
        /// Empty or unparseable text gives 1. Double.TryParse here uses the current culture's
        /// separators.
        /// </summary>
        public void SetFactor(string factor)
        {
            if (string.IsNullOrEmpty(factor))
            {
                Factor = 1;
                return;
            }

            double val;
            if (!Double.TryParse(factor, out val))
            {
                val = 1;
            }
            Factor = val;
        }

        /// <summary>
        /// Built from text fields. The limits and factor are parsed with fallbacks of 0, 0 and 1,
        /// and the default stays a string until Type is set. For built-in types, assigning Type
        /// then converts it. For example, type "System.UInt16", default "5", min "0" and max "10"
        /// gives (ushort)5, while a default of "42" fails the range check and stays the string
        /// "42".
        /// </summary>
        public ParameterType(string name, string caption, string tip,
            string minValue, string maxValue, string measuringEnds, string type, string defaultValue, string factor,
            byte canBaseVersion)
        {
            Name = name;
            Caption = caption;
            Tip = tip;
            CanBaseVersion = canBaseVersion;

            SetMinValue(minValue);

            SetMaxValue(maxValue);

            MeasuringEnds = measuringEnds;
            DefaultValue = defaultValue;


            SetFactor(factor);

            AllowableValues = new List<ParameterValueAndCode>();

            // For custom types, setting Type first sends the string default through
            // CheckFormValue. The next line then overwrites that result with a new object of the
            // custom type.
            if (type == "StatusParameter")
            {
                Type = typeof(StatusParameter);
                DefaultValue = new StatusParameter();

                // A default of the form "name;code", such as "Engine;3", sets StatusName to
                // "Engine" and ImageCode to 3 and marks the status as used. byte.Parse throws for
                // a code outside 0–255, and text without ';' leaves the new StatusParameter
                // unchanged.
                if (defaultValue.Length > 0)
                {
                    var results = defaultValue.Split(new[]{';'});
                    if (results.Length > 1)
                    {
                        ((StatusParameter) DefaultValue).StatusName = results[0];
                        ((StatusParameter) DefaultValue).ImageCode = byte.Parse(results[1]);
                        ((StatusParameter)DefaultValue).IsUsed = true;
                    }
                }
            }
            else if (type == "CanBaseParameter")
            {
                Type = typeof(CanBaseParameter);
                DefaultValue = new CanBaseParameter(canBaseVersion);
            }  else if (type == "CanFrameParameter")
            {
                Type = typeof(CanFrameParameter);
                DefaultValue = new CanFrameParameter();
            }
            else if (type == "StringC")
            {
                Type = typeof(StringC);
                DefaultValue = StringC.ParseFromString(defaultValue);
            } else
            {
                // Type.GetType resolves core types only by their namespace-qualified names, such
                // as "System.Int32", so a bare "Int32" or an empty name falls back to UInt16.
                if (type == "" || Type.GetType(type) == null) // Если тип неизвестен для программы
                {
                    Type = typeof(UInt16);
                }
                else
                {
                     Type = Type.GetType(type);
                } 
            }
        }

        /// <summary>
        /// Reads one value in the layout chosen by the name of type.Type. A null deviceCapability
        /// means CAN base version 0. A type name with no case returns null and consumes no bytes.
        /// Multi-byte numbers use BinaryReader's little-endian layout.
        /// </summary>
        public static object ReadValueFromReader(BinaryReader br, ParameterType type, DeviceCapability deviceCapability)
        {
            var CanBaseVersion = (Byte)0;
            if (deviceCapability != null) CanBaseVersion = deviceCapability.CanBaseVersion;
            switch (type.Type.Name)
            {
                case "String":
                    // Equal limits mean a fixed-width field of MaxValue bytes with NUL characters
                    // removed. Otherwise a one-byte length (0–255) comes before the UTF-8 bytes.
                    if (type.MinValue == type.MaxValue)
                    {
                        byte[] vals = new byte[type.MaxValue];
                        br.Read(vals, 0, vals.Length);
                        return System.Text.Encoding.UTF8.GetString(vals, 0, vals.Length).Replace("\0", string.Empty);
                    }
                    byte count = br.ReadByte();
                    byte[] value = new byte[count];
                    br.Read(value, 0, value.Length);
                    return System.Text.Encoding.UTF8.GetString(value, 0, value.Length).Replace("\0", string.Empty);
                case "DateTime":
                    // The stored number is a count of seconds added to the default DateTime, so
                    // 3600 reads as one hour past that value.
                    DateTime dt = new DateTime();
                    dt = dt.AddSeconds(br.ReadUInt32());
                    return dt;
                case "UInt32":
                    return br.ReadUInt32();
                case "UInt16":
                    return br.ReadUInt16();
                case "Int16":
                    return br.ReadInt16();
                case "Int32":
                    return br.ReadInt32();
                case "Boolean":
                    return br.ReadBoolean();
                case "Byte":
                    return br.ReadByte();
                case "SByte":
                    return br.ReadSByte();
                case "Byte[]":
                    // A one-byte length comes first, so an array holds at most 255 bytes.
                    byte count1 = br.ReadByte();
                    return br.ReadBytes(count1);
                case "Single":
                    return br.ReadSingle();
                case "StatusParameter":
                    return StatusParameter.GetFromStream(br);
                case "CanBaseParameter":
                    return CanBaseParameter.GetFromStream(br, CanBaseVersion);
                case "CanFrameParameter":
                    return CanFrameParameter.GetFromStream(br);
                case "StringC":
                    return StringC.GetFromStream(br, type.MinValue, type.MaxValue);
            }

            return null;
        }


        /// <summary>
        /// Uses the same layouts as ReadValueFromReader, and a null value writes nothing. Numbers
        /// are written by parsing value.ToString() as the target type: a long 5 for UInt16 becomes
        /// two bytes, and text that does not fit makes Parse throw.
        /// </summary>
        public static void WriteValueToWriter(BinaryWriter bw, ParameterType type, object value, DeviceCapability deviceCapability)
        {
            if (value == null) return;
            switch (type.Type.Name)
            {
                case "String":
                    if (type.MaxValue == type.MinValue)
                    {
                        // The UTF-8 bytes are cut or NUL-padded to exactly MinValue bytes.
                        var fixedVals = new byte[type.MinValue];
                        var strBytes = System.Text.Encoding.UTF8.GetBytes(value.ToString());
                        Array.Copy(strBytes, fixedVals, Math.Min(strBytes.Length, fixedVals.Length));
                        bw.Write(fixedVals);
                    }
                    else
                    {
                        // The UTF-8 byte count is written as a single length byte followed by the
                        // bytes, so an empty string is written as one zero byte.
                        var capVals = System.Text.Encoding.UTF8.GetBytes(value.ToString());
                        bw.Write((byte) capVals.Length);
                        if (capVals.Length != 0) bw.Write(capVals);
                    }
                    break;
                case "DateTime":
                    if (value is DateTime)
                        bw.Write((uint) ((DateTime) value).TimeOfDay.TotalSeconds);
                    else
                        bw.Write((UInt32) 0);
                    break;
                case "UInt32":
                    bw.Write(UInt32.Parse(value.ToString()));
                    break;
                case "UInt16":
                    bw.Write(UInt16.Parse(value.ToString()));
                    break;
                case "Int16":
                    bw.Write(Int16.Parse(value.ToString()));
                    break;
                case "Int32":
                    bw.Write(Int32.Parse(value.ToString()));
                    break;
                case "Boolean":
                    bw.Write(Boolean.Parse(value.ToString()));
                    break;
                case "Byte":
                    bw.Write(Byte.Parse(value.ToString()));
                    break;
                case "SByte":
                    bw.Write(SByte.Parse(value.ToString()));
                    break;
                case "Byte[]":
                    // The cast throws InvalidCastException when value is not a byte array.
                    var arrByte = (Byte[]) value;
                    bw.Write((byte) arrByte.Length);
                    bw.Write(arrByte);
                    break;
                case "Single":
                    bw.Write(Single.Parse(value.ToString()));
                    break;
                case "StatusParameter":
                    ((StatusParameter) value).WriteToStream(bw);
                    break;
                case "CanBaseParameter":
                    ((CanBaseParameter) value).WriteToStream(bw);
                    break;
                case "CanFrameParameter":
                    ((CanFrameParameter) value).WriteToStream(bw);
                    break;
                case "StringC":
                    ((StringC) value).WriteToStream(bw, type.MinValue, type.MaxValue);
                    break;
            }
        }

        /// <summary>
        /// Checks and converts input for the given parameter. With isSetDefault false, a rejected
        /// value throws an Exception with a localized message. With true, a fallback is returned
        /// instead, usually type.DefaultValue. A null value passes through unchanged.
        /// </summary>
        public static object CheckFormValue(ParameterType type, object value, bool isSetDefault)
        {
            if (value == null) { return value; }

            switch (type.Type.Name)
            {
                case "String":
                    // Length is counted in characters, not in the UTF-8 bytes written to the
                    // stream.
                    if (value.ToString().Length > type.MaxValue)
                    {
                        if (isSetDefault)
                        {
                            return "";
                        }
                        throw
                            new Exception(Resources.ValueShouldBeSmaller + type.MaxValue);
                    }
                    return value is String ? (String)value : value.ToString();
                case "DateTime":
                    return value;
                case "UInt32":
                case "UInt16":
                case "Int16":
                case "Int32":
                case "Byte":
                case "SByte":
                    {
                        // Every integer type is parsed as long first. So "300" for Byte with
                        // limits 0 and 255 fails the range check. With equal limits there is no
                        // check, and Convert.ChangeType throws OverflowException instead. Text
                        // such as "2.5" fails the parse.
                        long val;
                        if (long.TryParse(value.ToString(), out val) == false)
                        {
                            if (isSetDefault)
                            {
                                return type.DefaultValue;
                            }
                            throw new Exception(Resources.EnterNumberCorrectly);
                        }
                        if (type.MinValue < type.MaxValue && (val < type.MinValue || val > type.MaxValue))
                        {
                            if (isSetDefault)
                            {
                                return type.DefaultValue;
                            }
                            throw new Exception(Resources.ValueNeddBeetween + type.MinValue + Resources.For + type.MaxValue + " - " + val + " - " + type.Caption);
                        }
                        return Convert.ChangeType(val, type.Type);
                    }
                case "Boolean":
                    // Boolean.TryParse ignores case and surrounding white space. Any other text
                    // gives the default or the exception.
                    bool res;
                    if (Boolean.TryParse(value.ToString(), out res) == false)
                    {
                        if (value.ToString() == "false")
                        {
                            return false;
                        }
                        if (value.ToString() == "true")
                        {
                            return true;
                        }
                        if (isSetDefault)
                        {
                            return type.DefaultValue;
                        }
                        throw new Exception(Resources.MainPreference_Value_Enter_bool_value);
                    }
                    return res;
                case "Byte[]":
                    // Anything that is not a byte array yields an empty array for defaults and an
                    // exception otherwise.
                    if (value is Byte[])
                    {
                        return value;
                    }
                    if (isSetDefault)
                    {
                        return new Byte[0];
                    }
                    throw new Exception(Resources.MainPreference_Value_Unknown_type);
                case "Single":
                    float resSingle;
                    // float and double values are taken directly. Other values go through
                    // TryParseToFloat, so "1.5" and "1,5" both give 1.5f.
                    if (value is float)
                    {
                        resSingle = (float)value;
                    }
                    else if (value is Double)
                    {
                        var valDouble = (double) value;
                        resSingle = (float) valDouble;
                    }
                    else
                    {
                        if (TryParseToFloat(value.ToString(), out resSingle) == false)
                        {
                            if (isSetDefault)
                            {
                              
                                return type.DefaultValue;
                            }
                            throw new Exception(Resources.EnterNumberCorrectly);
                        }
                    }

                    // Bounds are compared as floats, so with limits 0 and 10 a value of 10.5 is
                    // rejected or replaced by the default.
                    if (type.MinValue < type.MaxValue && (resSingle < type.MinValue || resSingle > type.MaxValue))
                    {
                        if (isSetDefault)
                        {
                            
                            return type.DefaultValue;
                        }
                        throw new Exception(Resources.ValueNeddBeetween + type.MinValue + " " + Resources.For + " " + type.MaxValue + " - " + resSingle + " - " + type.Caption);
                    }
                    return Convert.ChangeType(resSingle, type.Type);
                case "StatusParameter":
                    return value as StatusParameter;
                case "CanBaseParameter":
                    // Strings are parsed with this parameter's CanBaseVersion. Any other object
                    // that is not a CanBaseParameter becomes null through the as cast.
                    return value is string ? CanBaseParameter.ParseFromString(value.ToString(), type.CanBaseVersion) : value as CanBaseParameter;
                case "CanFrameParameter":
                    return value is string ? CanFrameParameter.ParseFromString(value.ToString()) : value as CanFrameParameter;
                case "StringC":
                    // A value that is neither a string nor a StringC makes the cast throw
                    // InvalidCastException before CheckFromValue runs.
                    var valueAsStringC = value is string ? StringC.ParseFromString(value as string) : (StringC)value;

                    return StringC.CheckFromValue(type, valueAsStringC, isSetDefault);
                default:
                    // Types with no case here, such as Int64 or Double, are rejected or replaced
                    // by the default.
                    if (isSetDefault)
                    {
                        return type.DefaultValue;
                    }
                    throw new Exception(Resources.MainPreference_Value_Unknown_type);
            }
        }

        /// <summary>
        /// Every '.' becomes ',' and the text is parsed with the ru-RU culture, whose decimal
        /// separator is a comma, so the result does not depend on the machine's culture. For
        /// example, "3.25" becomes "3,25" and parses to 3.25f. Null or empty text returns false
        /// with 0.
        /// </summary>
        private static bool TryParseToFloat(string val, out float fVal)
        {
            fVal = 0;
            if (String.IsNullOrEmpty(val))
            {
                return false;
            }

            var valForTranslate = val.Replace(".", ",");
            var cultureInfo = System.Globalization.CultureInfo.GetCultureInfo("ru-RU");

            return float.TryParse(valForTranslate,
                                                      System.Globalization.NumberStyles.Any, cultureInfo, out fVal);
        }
    }
}
