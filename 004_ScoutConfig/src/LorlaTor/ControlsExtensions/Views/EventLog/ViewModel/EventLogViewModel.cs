/*
 * Holds the state for an event log screen: a dictionary from event types (EventInfoEx keys, each
 * with an IsChecked flag) to their recorded events, a flat EventData list for display, a date
 * range and a text field. UpdateEventDataList rebuilds the flat list from the checked keys only,
 * and runs whenever Events is replaced. CheckedAll and the two commands change IsChecked on every
 * key, and the flat list reflects those flags only when UpdateEventDataList runs again.
 */
using Scout.MT600.EventLog;
using LorlaTor.MVVM;
using LorlaTor.SharedClasses;
using LorlaTor.Terminal;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace LorlaTor.ControlsExtensions.Views.EventLog.ViewModel
{
    public class EventLogViewModel : ViewModelBase
    {
        private ObservableDictionary<EventInfoEx, ObservableCollection<EventData>> events;
        public ObservableDictionary<EventInfoEx, ObservableCollection<EventData>> Events
        {
            get { return events; }
            set
            {
                events = value;
                OnPropertyChanged("Events");
                // Rebuild after notifying so the flat list matches the new dictionary; assigning
                // null leaves EventData empty.
                UpdateEventDataList();
            }
        }

        private ObservableCollection<EventData> eventData;
        public ObservableCollection<EventData> EventData
        {
            get { return eventData; }
            set
            {
                eventData = value;
                OnPropertyChanged("EventData");
            }
        }

        private DateTime dateFrom;
        public DateTime DateFrom
        {
            get { return dateFrom; }
            set 
            {
                dateFrom = value;
                OnPropertyChanged("DateFrom");
            }
        }

        private DateTime dateTo;
        public DateTime DateTo
        {
            get { return dateTo; }
            set
            {
                dateTo = value;
                OnPropertyChanged("DateTo");
            }
        }

        private string mainInfo;
        public string MainInfo
        {
            get { return mainInfo; }
            set
            {
                mainInfo = value;
                OnPropertyChanged("MainInfo");
            }
        }

        private bool checkedAll;
        public bool CheckedAll
        {
            get { return checkedAll; }
            set
            {
                checkedAll = value;
                OnPropertyChanged("CheckedAll");
                // Pushes the flag to every key; true still leaves keys without data unchecked.
                if (value) SelectAll();
                else UnSelectAll();
            }
        }

        public EventLogViewModel()
        {
            // EventData must exist before UpdateEventDataList, which calls Clear on it without a
            // null check; Events is still null here, so the list stays empty.
            EventData = new ObservableCollection<Scout.MT600.EventLog.EventData>();
            UpdateEventDataList();
            DateFrom = DateTime.Now.Date;
            DateTo = DateTime.Now.Date;
        }

        public void UpdateEventDataList()
        {
            // Clearing and re-adding keeps the same collection instance, so controls bound to it
            // keep receiving change notifications.
            EventData.Clear();
            if (Events == null)
                return;
            foreach (var value in Events)
            {
                if (value.Key.IsChecked)
                {
                    foreach (var item in value.Value)
                    {
                        EventData.Add(item);
                    }
                }
            }
        }

        private ICommand selectAllCommand;
        public ICommand SelectAllCommand
        {
            get
            {
                // Created on first read and cached, so every read returns the same command.
                return selectAllCommand ?? (selectAllCommand = new RelayCommand(a => SelectAll()));
            }
        }

        private void SelectAll()
        {
            if (Events == null)
                return;
            foreach (var value in Events)
            {
                // Only keys reporting data get checked; with three event types of which one has
                // IsHaveData false, two end up checked.
                value.Key.IsChecked = value.Key.IsHaveData;
            }
        }

        private ICommand unSelectAllCommand;
        public ICommand UnSelectAllCommand
        {
            get
            {
                return unSelectAllCommand ?? (unSelectAllCommand = new RelayCommand(a => UnSelectAll()));
            }
        }

        private void UnSelectAll()
        {
            if (Events == null)
                return;
            foreach (var value in Events)
            {
                value.Key.IsChecked = false;
            }
        }
    }
}
