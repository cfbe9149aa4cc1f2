/*
 * An event-log entry shaped for display. It copies an EventInfo's fields and adds a data-loaded
 * flag and a check mark. Changes are announced through the base's OnPropertyChanged so that bound
 * views update. A date change is announced under EventTime, the name of the time text derived from
 * the date.
 */
using System;
using Scout.MT600.EventLog;

namespace ScoutConfig.Terminal
{
    /// <summary>
    /// Информация о событии
    /// </summary>
    public class EventInfoEx : EventInfo, IComparable<EventInfo>
    {
        public EventInfoEx(EventInfo eventInfo)
        {
            Crc = eventInfo.Crc;
            EndAddress = eventInfo.EndAddress;
            EventDate = eventInfo.EventDate;
            EventType = eventInfo.EventType;
            StartAddress = eventInfo.StartAddress;
            // A new entry starts out marked as having no data loaded.
            IsHaveData = false;
        }

        #region Свойства

        private bool isHaveData;

        public bool IsHaveData
        {
            get { return isHaveData; }
            set
            {
                isHaveData = value;
                OnPropertyChanged("IsHaveData");
            }
        }

        private bool isChecked;

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        public string EventTypeCaption
        {
            get { return EventType.ToLocalizationString(); }
        }

        /// <summary>
        /// This property hides the base EventDate instead of overriding it. A set made through an
        /// EventInfo reference goes to the base setter and raises no EventTime notice.
        /// </summary>
        public DateTime EventDate
        {
            get { return base.EventDate; }
            set
            {
                base.EventDate = value;
                OnPropertyChanged("EventTime");
            }
        }

        public string EventTime
        {
            // The time is formatted in the current culture's long time pattern.
            get { return EventDate.ToLongTimeString(); }
        }

        #endregion

        public int CompareTo(EventInfo other)
        {
            return base.CompareTo(other);
        }
    }
}
