/*
 * Models an SMS data pack whose payload follows the base data pack fields: a send time in whole
 * seconds from PosixNullDate, a length-prefixed phone number and text in code page 1251, and a
 * one-byte status. ReadFromBinaryReader and GetDataBytes must keep the same field order so that
 * each can read what the other writes. The Text setter caps the text at 127 characters for callers
 * and for the reader alike.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Scout.Common.Converting.Bytes;
using Scout.MT600.Properties;

#endregion Using Directives

namespace Scout.MT600.Packs.DataPacks
{
    public static class SmsStatusExtensions
    {
        /// <summary>
        /// Known statuses map to resource strings. Any other value, such as an out-of-range byte
        /// cast on read, falls back to its ToString form, which is the number.
        /// </summary>
        public static string ToLocalizationString(this SmsPack.SmsStatus type)
        {
            switch (type)
            {
                case SmsPack.SmsStatus.Processed:
                    return Resources.SmsPack_State_Processed;
                case SmsPack.SmsStatus.ReadyToSend:
                    return Resources.SmsPack_State_ReadyToSend;
                case SmsPack.SmsStatus.Refused:
                    return Resources.SmsPack_State_Refused;
                case SmsPack.SmsStatus.SendError:
                    return Resources.SmsPack_State_SendError;
                case SmsPack.SmsStatus.Success:
                    return Resources.SmsPack_State_Success;
                case SmsPack.SmsStatus.UnknownSender:
                    return Resources.SmsPack_State_UnknownSender;
                default:
                    return type.ToString();
            }
        }
    }

    public class SmsPack: DataPack
    {
        /// <summary>
        /// Values are numbered from 0 in declared order, and that number is the status byte that is
        /// written and read.
        /// </summary>
        public enum SmsStatus
        {
            UnknownSender,
            Refused,
            Processed,
            Success,
            SendError,
            ReadyToSend,
        }

        #region Properties

        public DateTime SendDate { get; set; }

        public string PhoneNumber { get; set; }

        /// <summary>
        /// Text limited to 127 characters.
        /// </summary>
        ///
        /// <value>
        /// The text.
        /// </value>
        public string Text
        {
            get { return _text; }
            // Null is stored as an empty string so the encoders always get a value. Text over 127
            // characters is refused, which keeps its byte length within the one-byte prefix.
            set
            {
                if (value == null)
                {
                    _text = "";
                    return;
                }
                else if (value.Length > 127)
                {
                    throw new System.ArgumentOutOfRangeException();
                }

                _text = value;
            }
        }

        public SmsStatus Status { get; set; }

        #endregion Properties

        #region Protected methods

        #endregion Non-Public methods

        #region Public methods

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);
            // The 32-bit value counts whole seconds, and each second is 10,000,000 ticks, so 60
            // gives PosixNullDate plus 600,000,000 ticks, one minute later.
            var milliseconds = br.ReadInt32();
            SendDate = new DateTime(PosixNullDate + (milliseconds * 10000000L));

            // Code page 1251 uses one byte per character, so the length prefix is both the byte
            // count and the character count.
            var phoneLength = br.ReadByte();
            PhoneNumber = System.Text.Encoding.GetEncoding(1251).GetString(br.ReadBytes(phoneLength));

            var textLength = br.ReadByte();
            // Assigning through Text means a received text longer than 127 bytes throws
            // ArgumentOutOfRangeException.
            Text = System.Text.Encoding.GetEncoding(1251).GetString(br.ReadBytes(textLength));

            Status = (SmsStatus)br.ReadByte();
        }

        public override List<byte> GetDataBytes()
        {
            List<byte> data = base.GetDataBytes();

            // Integer division drops sub-second ticks, so a time 1.9 seconds after PosixNullDate
            // is written as 1.
            data.AddRange(ByteArrayConverter.ToByteArray((uint)((SendDate.Ticks - PosixNullDate) / 10000000)));

            data.Add((byte)System.Text.Encoding.GetEncoding(1251).GetByteCount(PhoneNumber));
            data.AddRange(System.Text.Encoding.GetEncoding(1251).GetBytes(PhoneNumber));

            data.Add((byte)System.Text.Encoding.GetEncoding(1251).GetByteCount(Text));
            data.AddRange(System.Text.Encoding.GetEncoding(1251).GetBytes(Text));

            data.Add((byte)Status);

            return data;
        }

        public override string ToString()
        {
            var stringBuilder = new StringBuilder(base.ToString());

            stringBuilder.Append(ToShortString());

            return stringBuilder.ToString();
        }

        public override string ToShortString()
        {
            // The date is shown in local time, and the status is appended after a tab in its
            // localized form.
            var stringBuilder = new StringBuilder(base.ToString());

            AddFieldToStringBuilder(stringBuilder, Resources.SmsPack_SendDate, SendDate.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss"));
            AddFieldToStringBuilder(stringBuilder, Resources.SmsPack_Phone, PhoneNumber);
            AddFieldToStringBuilder(stringBuilder, Resources.SmsPack_Text, Text);

            stringBuilder.AppendFormat("\t{0}", Status.ToLocalizationString());

            return stringBuilder.ToString();
        }

        #endregion Public methods

        #region Non-Public fields

        #endregion Non-Public fields

        private string _text;
    }
}
