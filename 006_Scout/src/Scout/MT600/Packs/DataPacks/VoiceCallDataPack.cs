/*
 * Records one call event after the base pack fields as a one-byte VoiceStatus and a phone number
 * in a fixed 15-byte field encoded with code page 1251. GetDataBytes writes this layout and
 * ReadFromBinaryReader reads it back in the same order. ToShortString shows the number and the
 * status text from VoiceCallStatusExtension.
 */
namespace Scout.MT600.Packs.DataPacks
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    using Scout.MT600.Packs;
    using Encoding = System.Text.Encoding;

    public class VoiceCallDataPack : DataPack
    {
        private VoiceStatus status;

        private string phoneNumber;

        public enum VoiceStatus : byte 
        {
            InputCall = 0,

            OutputCall,

            ConversationStarts,

            ConversationEnds
        };

        public VoiceStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public string PhoneNumber
        {
            get { return this.phoneNumber; }
            set { this.phoneNumber = value; }
        }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            base.ReadFromBinaryReader(br, size);

            // The cast is unchecked, so bytes above 3 give an undefined VoiceStatus, which is
            // shown as its number.
            Status = (VoiceStatus)br.ReadByte();
            // All 15 bytes are decoded, so the zero bytes that pad a shorter number stay in the
            // string as NUL characters.
            PhoneNumber = Encoding.GetEncoding(1251).GetString(br.ReadBytes(15));
        }

        public override List<byte> GetDataBytes()
        {
            var byteArray = base.GetDataBytes();
            byteArray.Add((byte)Status);
            byte[] phoneNumberBytes = new byte[15];
            // PhoneNumber must not be null here, because Encoding.GetBytes rejects a null string.
            byte[] phoneNumberReadBytes = Encoding.GetEncoding(1251).GetBytes(PhoneNumber);

            // Copies at most 15 bytes: a longer number is cut to its first 15, and a shorter one,
            // say 11 bytes, leaves bytes 11 to 14 as zero padding.
            for (int i = 0; i < 15; i++)
            {
                if (i >= phoneNumberReadBytes.Length) 
                {
                    break;
                }

                phoneNumberBytes[i] = phoneNumberReadBytes[i];
            }

            byteArray.AddRange(phoneNumberBytes);

            return byteArray;
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(base.ToString());
            str.Append(this.ToShortString());

            return str.ToString();
        }

        public override string ToShortString()
        {
            StringBuilder result = new StringBuilder(base.ToString());
            AddFieldToStringBuilder(result, Properties.Resources.VoiceCallPack_Phone, this.PhoneNumber);
            result.AppendFormat(Properties.Resources.VoiceCallPack_CallStatus, this.Status.ToLocalizationString());

            return result.ToString();
        }
    }
}
