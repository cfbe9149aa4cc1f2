/*
 * Backs the event log view: Events maps each EventInfoEx key to its recorded events, and EventData
 * is the flat list shown, rebuilt from the entries whose key is checked. Assigning Events
 * refreshes that list; CheckedAll, SelectAllCommand and UnSelectAllCommand change the keys'
 * IsChecked flags. DateFrom and DateTo hold the chosen range and both start at today.
 */
using System;
using System.Collections.ObjectModel;
using ScoutConfig.SharedClasses;
using System.Windows.Input;
using Scout.MT600.EventLog;
using ScoutConfig.Common.MVVM;
using ScoutConfig.Terminal;


namespace ScoutConfig.ControlsExtensions.Views.EventLog.ViewModel
{
    public class EventLogViewModel : ViewModelBase
    {
        private ObservableDictionary<EventInfoEx, ObservableCollection<EventData>> _events;
        private ObservableCollection<EventData> _eventData;
        private DateTime _dateFrom;
        private DateTime _dateTo;
        private RelayCommand _selectAll;
        private RelayCommand _unSelectAll;
        private string _mainInfo;
        private bool _checkedAll;

        public ObservableDictionary<EventInfoEx, ObservableCollection<EventData>> Events
        {
            get { return _events; }
            set
            {
                _events = value;
                OnPropertyChanged("Events");
                // Refreshes the flat list straight away so it matches the new dictionary; this
                // needs EventData to exist already, because Clear is called on it.
                UpdateEventDataList();
            }
        }

        public ObservableCollection<EventData> EventData
        {
            get { return _eventData; }
            set
            {
                _eventData = value;
                OnPropertyChanged("EventData");
            }
        }

        public DateTime DateFrom
        {
            get { return _dateFrom; }
            set
            {
                _dateFrom = value;
                OnPropertyChanged("DateFrom");
            }
        }
        public DateTime DateTo
        {
            get { return _dateTo; }
            set
            {
                _dateTo = value;
                OnPropertyChanged("DateTo");
            }
        }

        public string MainInfo
        {
            get { return _mainInfo; }
            set
            {
                _mainInfo = value;
                OnPropertyChanged("MainInfo");
            }
        }

        public bool CheckedAll
        {
            get { return _checkedAll; }
            set
            {
                _checkedAll = value;
                OnPropertyChanged("CheckedAll");
                // The checkbox value routes to the same helpers that the two commands use.
                if (value)
                {
                    SelectAll();
                }
                else
                {
                    UnSelectAll();
                }
            }
        }

        public EventLogViewModel()
        {
            // EventData must be created before UpdateEventDataList, which clears it; with Events
            // still null the call only leaves the list empty.
            EventData = new ObservableCollection<EventData>();

            UpdateEventDataList();
            // Both bounds start as the current date at midnight.
            DateFrom = DateTime.Now.Date;
            DateTo = DateTime.Now.Date;

        }


        /// <summary>
        /// Clears and refills the existing collection rather than replacing it, so bindings to
        /// EventData keep the same instance; keys are visited in dictionary order and their events
        /// appended in collection order.
        /// </summary>
        public void UpdateEventDataList()
        {
            EventData.Clear();

            if (Events == null)
            {
                return;
            }

            foreach (var pair in Events)
            {
                if (pair.Key.IsChecked)
                {
                    foreach (var eventData in pair.Value)
                    {
                        EventData.Add(eventData);
                    }
                }
            }
        }

        public ICommand SelectAllCommand
        {
            get
            {
                // Created on first access and cached, so every read returns the same command
                // instance.
                return _selectAll ?? (_selectAll = new RelayCommand(param =>
                {
                    SelectAll();
                }));
            }
        }
        private void SelectAll()
        {
            if (Events == null)
            {
                return;
            }
            foreach (var pair in Events)
            {
                // Select all only checks keys that report data; keys without data end up unchecked
                // even if they were checked before.
                pair.Key.IsChecked = pair.Key.IsHaveData;
            }
        }

        public ICommand UnSelectAllCommand
        {
            get
            {
                return _unSelectAll ?? (_unSelectAll = new RelayCommand(param =>
                {
                    UnSelectAll();
                }));
            }
        }
        private void UnSelectAll()
        {
            if (Events == null)
            {
                return;
            }
            foreach (var pair in Events)
            {
                pair.Key.IsChecked = false;
            }
        }
        
    }
}
