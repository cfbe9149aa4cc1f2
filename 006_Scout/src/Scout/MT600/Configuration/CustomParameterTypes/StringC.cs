/*
 * Wraps a single string value for configuration parameters, raising PropertyChanged when it
 * changes, and converts it to and from a binary stream. The bounds passed to the stream methods
 * choose the layout: equal bounds mean a fixed-width, NUL-padded field, different bounds mean a
 * length-prefixed field. CheckFromValue limits the value by a parameter type's maximum, and
 * ParseFromString wraps text without any check.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using Scout.MT600.Common;
using Scout.MT600.Properties;

namespace Scout.MT600.Configuration.CustomParameterTypes
{
    /// <summary>
    /// StringC custom class
    /// </summary>
    public class StringC : INotifyPropertyChanged, ICloneable
    {
        #region Fields

        /// <summary>
        /// Value
        /// </summary>
        private string stringCValue;

        #endregion

        #region Properties

        public string StringCValue
        {
            get { return this.stringCValue; }
            set
            {
                this.stringCValue = value;
                NotifyPropertyChanged(GlobalConstants.ParameterPropertyNames.StringCValue);
            }
        }

        #endregion

        /// <summary>
        /// A null value prints as an empty string.
        /// </summary>
        public override string ToString()
        {
            return StringCValue ?? string.Empty;
        }

        #region PropertyChanged event

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            var e = this.PropertyChanged;
            if (e != null)
            {
                e(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            var resultStringC = new StringC {StringCValue = StringCValue};
            return resultStringC;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// When minValue equals maxValue the field has a fixed width: the UTF-8 bytes of the value are
        /// padded with NUL bytes, or cut, to exactly maxValue bytes. Example: "ab" with width 4 gives 61 62 00 00.
        /// Otherwise one length byte is written, followed by the UTF-8 bytes; an empty value writes
        /// only 00.
        /// </summary>
        public void WriteToStream(BinaryWriter bw, int minValue, int maxValue)
        {
            // Treating null as empty means a missing value is written the same way as an empty
            // one.
            var value = StringCValue ?? string.Empty;
            if (maxValue == minValue)
            {
                var fixedBuff = new byte[maxValue];
                var valueBytes = Encoding.UTF8.GetBytes(value);
                // Bytes past maxValue are dropped, and the rest of the buffer stays zero as
                // padding.
                Array.Copy(valueBytes, fixedBuff, Math.Min(valueBytes.Length, maxValue));
                bw.Write(fixedBuff);
            }
            else
            {
                var buff = Encoding.UTF8.GetBytes(value);
                bw.Write((byte)buff.Length);
                if (buff.Length > 0)
                {
                    bw.Write(buff);
                }
            }
        }

        /// <summary>
        /// Creates a new instance and reads it with the same bounds the value was written with.
        /// </summary>
        public static StringC GetFromStream(BinaryReader br, int minValue, int maxValue)
        {
            var param = new StringC();
            param.ReadFromStream(br, minValue, maxValue);
            return param;
        }

        /// <summary>
        /// The bounds must match those given to WriteToStream, or the field width and the stream
        /// position will be wrong.
        /// </summary>
        public void ReadFromStream(BinaryReader br, int minValue, int maxValue)
        {
            string value;
            if (minValue == maxValue)
            {
                var buff = new byte[maxValue];
                br.Read(buff, 0, buff.Length);
                // All NUL characters are removed, the padding and any inside the text, so "ab"
                // padded to four bytes reads back as "ab".
                value = Encoding.UTF8.GetString(buff, 0, buff.Length).Replace("\0", string.Empty);
            }
            else
            {
                // The first byte gives the number of UTF-8 bytes that follow.
                var len = br.ReadByte();
                var buff = new byte[len];
                br.Read(buff, 0, buff.Length);
                value = Encoding.UTF8.GetString(buff, 0, buff.Length).Replace("\0", string.Empty);
            }
            StringCValue = value;
        }

        #endregion

        #region Check

        /// <summary>
        /// Returns null when there is no type, returns the same object when its value is null, and
        /// otherwise checks the length against the type's maximum.
        /// </summary>
        public static StringC CheckFromValue(ParameterType type, StringC value, bool isSetDefault)
        {
            if (type == null)
            {
                return null;
            }
            if (value.StringCValue == null)
            {
                return value;
            }
            // The limit is one less than MaxValue and counts characters, not encoded bytes; with
            // MaxValue 10, up to 9 characters pass.
            var resultMaxValue = type.MaxValue - 1;
            if (value.StringCValue.Length > resultMaxValue)
            {
                if (isSetDefault)
                {
                    // With isSetDefault a too-long value is replaced by an empty instance whose
                    // value is null; without it an exception reports the limit.
                    return new StringC();
                }
                throw new Exception(Resources.ValueShouldBeSmaller + resultMaxValue);
            }
            return value;
        }

        #endregion

        #region Parser

        /// <summary>
        /// No length or content check is made here; CheckFromValue does that.
        /// </summary>
        public static StringC ParseFromString(string value)
        {
            var gParam = new StringC
                             {
                                 StringCValue = value
                             };
            return gParam;
        }

        #endregion
    }
}
