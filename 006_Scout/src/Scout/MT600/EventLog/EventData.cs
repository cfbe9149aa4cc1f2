/*
 * Models one terminal event and moves it between three forms: pipe-separated text records in a
 * device dump, a binary stream layout and display text. EventDataFromDump splits a code page 1251
 * dump into records and tracks each record's offset to fill LogAddress and Lenght. WriteToStream
 * and ReadFromStream share one field order, and CompareTo orders events by Time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Scout.Common.Converting;
using Scout.Common.Converting.Bytes;
using Scout.MT600.Configuration;
using Scout.MT600.Properties;

namespace Scout.MT600.EventLog
{
    public class EventData : IComparable
    {
        public EventInfo ParentTerminalEvent { get; set; }

        public EventErrorState State { get; set; }
        public Protocols Protocol { get; set; }
        public string Sender { get; set; }
        public DateTime Time { get; set; }
        public string Text { get; set; }
        public uint LogAddress { get; set; }
        public uint Lenght { get; set; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<EventData> EventDataFromDump(byte[] dump, uint logAddress)
        {
            var eventList = new List<EventData>();
            var tempText = Encoding.GetEncoding(1251).GetString(dump, 0, dump.Length);
            // An empty dump gives null, while a dump with no usable records gives an empty list.
            if (tempText.Length == 0) return null;

            // tempAddress is the char offset in the dump, which equals the byte offset because
            // code page 1251 maps one byte to each char. Each '\r' separator counts as one.
            int tempAddress = 0;
            var eventStrings = tempText.Split('\r');
            EventData temp;
            foreach (var sEvent in eventStrings)
            {
                if (sEvent.Length == 0) { tempAddress++; continue; }
                int startAddress = tempAddress;

                // LogAddress is the absolute address of the record start, or 0 when logAddress is
                // 0.
                temp = new EventData { LogAddress = logAddress == 0 ? 0 : (uint)(logAddress + tempAddress) };
                try
                {
                    byte length = 0;
                    var segment = new StringBuilder();
                    for (int i = 0; i < sEvent.Length; i++)
                    {
                        char symbol = sEvent[i];
                        // A '|' ends a field: field 0 is state, 1 is protocol, 2 is sender and 3
                        // is time. Any later fields are dropped, and whatever follows the last '|'
                        // becomes Text. A '|' at position 0 is skipped without counting a field.
                        if (symbol == '|')
                        {
                            if (i != 0)
                            {
                                switch (length)
                                {
                                    case 0:
                                        temp.State = (EventErrorState) byte.Parse(segment.ToString());
                                        break;
                                    case 1:
                                        temp.Protocol = (Protocols)byte.Parse(segment.ToString());
                                        break;
                                    case 2:
                                        temp.Sender = segment.ToString();
                                        break;
                                    case 3:
                                        // AssumeUniversal reads the text as UTC, and Parse returns
                                        // it converted to local time.
                                        temp.Time = DateTime.Parse(segment.ToString(), CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal);
                                        break;
                                }
                                length++;
                                segment = new StringBuilder();
                            }
                        }
                        else
                        {
                            segment.Append(symbol);
                        }
                        tempAddress++;
                    }
                    // Lenght works out to sEvent.Length. With logAddress 1000 and a 30-char record
                    // at offset 0, LogAddress is 1000, Lenght is 30, and the next record starts at
                    // 1031.
                    temp.Lenght = logAddress == 0 ? 0 : (uint)(tempAddress + (long) logAddress - temp.LogAddress);
                    // The '\n' is removed because a "\r\n" line ending leaves it at the start of
                    // the next piece. A piece holding only "\n" gets an empty Text and is dropped.
                    temp.Text = segment.ToString().Replace("\n", "");
                    tempAddress++;
                }
                catch (Exception)
                {
                    // A parse failure stops the loop midway, so the offset is reset to the end of
                    // the record. The record is kept as an Error entry with Lenght 0, and its raw
                    // text is appended to a fixed message.
                    tempAddress = startAddress + sEvent.Length + 1;
                    temp.State = EventErrorState.Error;
                    temp.Protocol = Protocols.Agreggate;
                    temp.Time = DateTime.Now;
                    temp.Text = "Ошибка. Неверный формат: " + sEvent;
                }
                if (temp.Text.Length > 0)
                {
                    eventList.Add(temp);
                }
            }

            return eventList;
        }

        public string TimeCaption
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return Time.ToString("dd.MM.yyyy HH:mm:ss");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void WriteToStream(BinaryWriter bw)
        {
            // The layout is: state and protocol bytes, Sender as a length-prefixed string, Unix
            // seconds, LogAddress, Lenght, then an Int32 byte count and the UTF-8 Text. Text must
            // not be null here, unlike Sender.
            bw.Write((byte)State);
            bw.Write((byte)Protocol);
            bw.Write(Sender ?? string.Empty);
            bw.Write((uint)UnixTimeConverter.ConvertToUnixTimestamp(Time));
            bw.Write(LogAddress);
            bw.Write(Lenght);
            var stringData = Encoding.UTF8.GetBytes(Text);
            bw.Write(stringData.Length);
            bw.Write(stringData);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static EventData ReadFromBytes(byte[] fileData)
        {
            // The reader is disposed once the single record has been read.
            using (var br = new BytesReader(fileData))
            {
                var data = ReadFromStream(br);
                return data;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static EventData ReadFromStream(BinaryReader br)
        {
            var data = new EventData
            {
                State = (EventErrorState) br.ReadByte(),
                Protocol = (Protocols) br.ReadByte(),
                Sender = br.ReadString(),
                // Stored as Unix seconds by WriteToStream; shown in local time, as it was read.
                Time = UnixTimeConverter.ConvertFromUnixTimestamp((int) br.ReadUInt32()).ToLocalTime(),
                LogAddress = br.ReadUInt32(),
                Lenght = br.ReadUInt32(),
            };

            var length = br.ReadInt32();
            var text = br.ReadBytes(length);
            data.Text = Encoding.UTF8.GetString(text, 0, text.Length);
            return data;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int CompareTo(object obj)
        {
            EventData temp = obj as EventData;

            if (temp == null) return 1;
            // Equals is not overridden in this class, so only the same instance returns 0
            // directly, and other events compare by Time. This instance is reported as greater
            // than anything that isn't an EventData.
            if (!Equals(obj))
            {
                return Time.CompareTo(temp.Time);
            }
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Agreggate entries, such as parse errors, leave out the protocol and the sender
            // label.
            if (Protocol != Protocols.Agreggate)
            {
                return String.Format("{0} Отправитель: {1} ({2}), {3}", Protocol, Sender, Time.ToString("dd.MM.yyyy HH:mm:ss"), Text);
            }
            return String.Format("{0} ({1}), {2}", Sender, Time.ToString("dd.MM.yyyy HH:mm:ss"), Text);
        }
    }

    public static class EventErrorStateCaptionExtension
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ToLocalizationString(this EventErrorState value)
        {
            switch (value)
            {
                case EventErrorState.Error:
                    return Resources.EventErrorStateCaptionExtension_ToLocalizationString_Error;
                case EventErrorState.Information:
                    return Resources.EventErrorStateCaptionExtension_ToLocalizationString_Information;
                case EventErrorState.Notification:
                    return Resources.EventErrorStateCaptionExtension_ToLocalizationString_Notification;
                case EventErrorState.SourceData:
                    return Resources.EventErrorStateCaptionExtension_ToLocalizationString_SourceData;
                case EventErrorState.Usual:
                    return Resources.EventErrorStateCaptionExtension_ToLocalizationString_Usual;
                default:
                    // Values that have no resource string fall back to the enum name.
                    return value.ToString();
            }
        }
    }
}
