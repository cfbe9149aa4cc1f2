/*
 * Carries a time range and the debug messages reported for it. The payload is two 32-bit Unix
 * timestamps, DateFrom then DateTo, followed by DebugMessage records that fill the rest of the
 * pack. ReadFromBinaryReader and GetDataBytes handle this layout without calling the base
 * versions. IsOnline is true only when both dates equal UnixTimeConverter.OriginTime.
 */
namespace Scout.MT600.Packs
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using Scout.Common.Converting;
    using Scout.Common.Converting.Bytes;
    using Scout.MT600.EventLog.DebugData;

    public class DebugData1Pack : BasePack
    {
        /// <summary>
        /// Created once in the constructor and exposed without a setter, so callers fill or clear
        /// it in place.
        /// </summary>
        private readonly List<DebugMessage> debugMessages;

        private DateTime dateFrom;

        private DateTime dateTo;

        private bool isFirstRequest;
        
        public DateTime DateFrom
        {
            get { return dateFrom; }
            set { dateFrom = value; }
        }

        public DateTime DateTo
        {
            get { return dateTo; }
            set { dateTo = value; }
        }

        public List<DebugMessage> DebugMessages
        {
            get { return this.debugMessages; }
        }

        /// <summary>
        /// Not part of the payload that this class writes or reads.
        /// </summary>
        public bool IsFirstRequest
        {
            get
            {
                return this.isFirstRequest;
            }

            set
            {
                this.isFirstRequest = value;
            }
        }

        public bool IsOnline
        {
            get
            {
                return DateFrom == UnixTimeConverter.OriginTime && DateTo == UnixTimeConverter.OriginTime;
            }
        }

        public override void ReadFromBinaryReader(BinaryReader br, int size)
        {
            this.DateFrom = UnixTimeConverter.ConvertFromUnixTimestamp((int)br.ReadUInt32());
            this.DateTo = UnixTimeConverter.ConvertFromUnixTimestamp((int)br.ReadUInt32());
            // The 8 bytes of the two timestamps are taken off the total, so a pack of size 8 holds
            // no messages.
            int dataLength = size - 8;
            // The loop stops only when dataLength reaches exactly zero, so each DebugMessage read
            // must subtract its own length through the ref argument.
            while (dataLength != 0)
            {
                DebugMessage debugMessage = new DebugMessage();
                debugMessage.ReadFromBinaryReader(br, ref dataLength);
                // Messages are appended to whatever the list already holds.
                this.DebugMessages.Add(debugMessage);
            }
        }

        public override List<byte> GetDataBytes()
        {
            var dataPack = new List<byte>();

            dataPack.AddRange(((uint)UnixTimeConverter.ConvertToUnixTimestamp(this.DateFrom)).ToByteArray());
            dataPack.AddRange(((uint)UnixTimeConverter.ConvertToUnixTimestamp(this.DateTo)).ToByteArray());

            foreach (DebugMessage debugMessage in this.DebugMessages)
            {
                dataPack.AddRange(debugMessage.GetDataBytes());
            }

            return dataPack;
        }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(base.ToString());

            AddFieldToStringBuilder(str, Properties.Resources.DebugData1Pack_DateFrom, this.DateFrom.ToString("g"));
            AddFieldToStringBuilder(str, Properties.Resources.DebugData1Pack_DateTo, this.DateTo.ToString("g"));

            // The first message goes straight after the date fields, and each later one starts on
            // a new line.
            if (DebugMessages.Count > 0)
            {
                str.Append(DebugMessages[0].ToString());
            }

            for (int i = 1; i < this.DebugMessages.Count; i++)
            {
                DebugMessage message = this.DebugMessages[i];
                str.Append(Environment.NewLine);
                str.Append(message.ToString());
            }

            return str.ToString();
        }

        public DebugData1Pack()
        {
            debugMessages = new List<DebugMessage>();
        }
    }
}
