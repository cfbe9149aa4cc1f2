/*
 * Holds one event-log record from a device dump and converts it to and from a fixed 14-byte
 * layout: a four-byte Unix timestamp, four-byte start and end addresses, a one-byte event type and
 * a one-byte CRC. ReadEvents walks a whole dump record by record through ReadEvent. WriteToStream
 * writes the same fields in the same order. Every property setter raises PropertyChanged, so bound
 * views see each change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Scout.Common.Converting;
using Scout.Common.Converting.Bytes;
using Scout.Common.Libraries.Converting.HexStrings;

namespace Scout.MT600.EventLog
{
    /// <summary>
    /// CompareTo looks only at StartAddress and EndAddress, while Equals compares date, type and
    /// both addresses but leaves Crc out.
    /// </summary>
    public class EventInfo : IComparable, IEquatable<EventInfo>, INotifyPropertyChanged
    {
        private DateTime eventDate;
        private uint startAddress;
        private EventType eventType;
        private uint endAddress;
        private byte crc;

        public DateTime EventDate
        {
            get { return eventDate; }
            set
            {
                eventDate = value;
                OnPropertyChanged("EventDate");
            }
        }

        public uint StartAddress
        {
            get { return startAddress; }
            set
            {
                startAddress = value;
                OnPropertyChanged("StartAddress");
            }
        }

        public uint EndAddress
        {
            get { return endAddress; }
            set
            {
                endAddress = value;
                OnPropertyChanged("EndAddress");
            }
        }

        public EventType EventType
        {
            get { return eventType; }
            set
            {
                eventType = value;
                OnPropertyChanged("EventType");
            }
        }
        public byte Crc
        {
            get { return crc; }
            set
            {
                crc = value;
                OnPropertyChanged("Crc");
            }
        }

        #region Implementation of INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // PropertyChanged fires on every set, even when the new value equals the old one; with
            // no subscriber nothing happens.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        public EventInfo() { }
        
        /// <summary>
        /// Assigns through the properties, so each value passes through OnPropertyChanged, though
        /// no handler can be attached yet.
        /// </summary>
        public EventInfo(EventType eventType, DateTime eventDate, uint startAddress, uint endAddress, byte crc)
        {
            EventType = eventType;
            EventDate = eventDate;
            StartAddress = startAddress;
            EndAddress = endAddress;
            Crc = crc;
        }

        public static List<EventInfo> ReadEvents(byte[] dump)
        {
            // The reader is passed to the BinaryReader overload and disposed when the using block
            // ends, after every record has been read.
            using (var br = new BytesReader(dump))
                return ReadEvents(br);
        }

        public static List<EventInfo> ReadEvents(BinaryReader br)
        {
            List<EventInfo> result = new List<EventInfo>();
            // Reads until the position reaches the stream length; a trailing fragment shorter than
            // 14 bytes makes BinaryReader throw EndOfStreamException partway through a record.
            while (br.BaseStream.Position < br.BaseStream.Length)
                result.Add(ReadEvent(br));
            return result;
        }

        public static EventInfo ReadEvent(BinaryReader br)
        {
            EventInfo eventInfo = new EventInfo();
            // The raw uint is reinterpreted as a signed int before conversion, so stored values
            // above 2147483647 turn into negative timestamps; the result is then shifted to local
            // time.
            eventInfo.EventDate = ((int) br.ReadUInt32()).ConvertFromUnixTimestamp().ToLocalTime();
            eventInfo.StartAddress = br.ReadUInt32();
            eventInfo.EndAddress = br.ReadUInt32();
            // Any byte is accepted; a value with no EventType member is kept as a plain number.
            eventInfo.EventType = (EventType)br.ReadByte();
            eventInfo.Crc = br.ReadByte();
            return eventInfo;
        }

        public void WriteToStream(BinaryWriter bw)
        {
            // Field order must match ReadEvent, and the cast to uint makes the timestamp take
            // exactly four bytes.
            bw.Write((uint)EventDate.ConvertToUnixTimestamp());
            bw.Write(StartAddress);
            bw.Write(EndAddress);
            bw.Write((byte)EventType);
            bw.Write(Crc);
        }

        public int CompareTo(object obj)
        {
            // Any argument that is not an EventInfo, null included, returns -1.
            if (!(obj is EventInfo))
                return -1;

            return StartAddress.CompareTo((obj as EventInfo).StartAddress) + EndAddress.CompareTo((obj as EventInfo).EndAddress);
        }

        public bool Equals(EventInfo other)
        {
            return (EventDate == other.EventDate 
                        && EventType == other.EventType
                	&& StartAddress == other.StartAddress
                	&& EndAddress == other.EndAddress);
        }
    }
}
