/*
 * Wraps an event log entry for display. It copies the entry's fields and adds IsHaveData and
 * IsChecked flags that raise change notifications. It also exposes a localized type caption and
 * time-of-day text.
 */
using System;
using Scout.Common.Protocols.Enums;
using Scout.MT600.EventLog;

namespace ScoutConfig.Terminal {

    public class EventInfoEx : EventInfo, IComparable<EventInfo> {

        private bool _isHaveData;
        private bool _isChecked;

        /// <summary>
        /// Copies five fields from the source entry. Setting EventDate here goes through the hiding
        /// setter below, so it also raises EventTime changed.
        /// </summary>
        public EventInfoEx(EventInfo eventInfo) {
            Crc = eventInfo.Crc;
            EndAddress = eventInfo.EndAddress;
            EventDate = eventInfo.EventDate;
            EventType = eventInfo.EventType;
            StartAddress = eventInfo.StartAddress;

            IsHaveData = false;
        }

        public bool IsHaveData {
            get { return _isHaveData; }
            set {
                _isHaveData = value;
                OnPropertyChanged("IsHaveData");
            }
        }

        public bool IsChecked {
            get { return _isChecked; }
            set {
                _isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public string EventTypeCaption {
            get { return EventType.ToLocalizationString(); }
        }

        /// <summary>
        /// Hides the base property so that a date change also refreshes the EventTime text that is
        /// derived from it. Code holding an EventInfo reference bypasses this setter.
        /// </summary>
        public DateTime EventDate {
            get { return base.EventDate; }
            set {
                base.EventDate = value;
                OnPropertyChanged("EventTime");
            }
        }

        public string EventTime {
            get { return EventDate.ToLongTimeString(); }
        }

        /// <summary>
        /// Forwards to the base comparison so it can be called through the
        /// IComparable&lt;EventInfo&gt; interface of this type.
        /// </summary>
        public new int CompareTo(EventInfo other) {
            return base.CompareTo(other);
        }
    }
}
