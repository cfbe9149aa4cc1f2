/*
 * View model for the device log. It owns the full LogItems collection, a list of filter entries
 * and a text filter, and builds FilteredLogItems from them by case-insensitive substring matching
 * on each LogString. The first entry is a master switch, the last covers lines that contain no
 * category name, and the entries between are category names searched for in the text. ShowOnlyData
 * instead publishes FilterPredicate, which LogView applies to its list. Commands save LogItems to
 * a text file, copy selected lines, clear the log and lift the row limit.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Input;
using System.Windows.Forms;
using Microsoft.Win32;
using ScoutConfig.Common.MVVM;
using ScoutConfig.SharedClasses;
using ScoutConfig.Common.Log.ViewModel;
using ScoutConfig.Common.Properties;
using Scout.MT600;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace ScoutConfig.ControlsExtensions.Views.Log.ViewModel
{
    public class LogViewModel : ViewModelBase
    {
        private bool _autoScroll;
        private DataLogItems _logItems;
        private DataLogItems _filteredLogItems;
        private Predicate<DataLogItem> _filterPredicate;

        private RelayCommand _saveLogCommand;
        private RelayCommand _clearLogCommand;
        RelayCommand _copyToClipboardCommand;
        private List<FilterItem> _filters;        
        private string _filterText;
        private bool _showOnlyData;
        private bool _isFilteredMessages;
        /// <summary>
        /// Index of the last filter entry, the catch-all for lines that contain none of the
        /// category names. The constructor sets it once, to 15.
        /// </summary>
        private int OtherIndexFilter;
        /// <summary>
        /// Set when unchecking a category also clears the first entry. It stops that entry's
        /// handler from copying the unchecked state to every other category.
        /// </summary>
        private bool isFirstOnlyFlag;

        private IList<DataLogItem> _selectedItems;

        #region Properties

        public List<FilterItem> Filters
        {
            get
            {
                return _filters;
            }

            set
            {
                _filters = value;
                OnPropertyChanged("Filters");
            }
        }

        /// <summary>
        /// Setting the text rebuilds FilteredLogItems at once through logItems_CollectionChanged,
        /// so FilteredLogItems must already be assigned.
        /// </summary>
        public string FilterText
        {
            get { return _filterText; }
            set
            {
                _filterText = value;

                logItems_CollectionChanged(null, null);
                OnPropertyChanged("FilterText");
            }
        }

        /// <summary>
        /// LogView listens for this property's change and refreshes its item filter.
        /// </summary>
        public Predicate<DataLogItem> FilterPredicate
        {
            get { return _filterPredicate; }
            set
            {
                _filterPredicate = value;
                OnPropertyChanged("FilterPredicate");
            }
        }

        public DataLogItems LogItems
        {
            get { return _logItems; }
            set
            {
                _logItems = value;
                OnPropertyChanged("LogItems");
            }
        }

        /// <summary>
        /// Rebuilds FilteredLogItems from LogItems and ignores sender and e. With the first entry
        /// checked, FilterText alone narrows the list. Otherwise an item is kept when it contains
        /// FilterText. Failing that, the first category name found in it decides, and the item is
        /// kept only if that entry is checked. An item with no category name is kept only if the
        /// last entry is checked.
        /// </summary>
        private void logItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _filteredLogItems.Clear();

            if (Filters[0].IsSelected)
            {
                foreach (DataLogItem item in LogItems)
                {
                    if (!String.IsNullOrEmpty(FilterText))
                    {
                        if (item.LogString.Contains(FilterText, StringComparison.OrdinalIgnoreCase))
                        {
                            _filteredLogItems.Add(item);
                        }
                    }
                    else
                    {
                        _filteredLogItems.Add(item);
                    }
                }
            }
            else
            {
                bool FlagVozmoginoSrabotaet = false;

                foreach (DataLogItem item in LogItems)
                {
                    FlagVozmoginoSrabotaet = false;

                    // A FilterText hit is added whatever the check state of its category.
                    if (!String.IsNullOrEmpty(FilterText) && item.LogString.Contains(FilterText, StringComparison.OrdinalIgnoreCase))
                    {
                        _filteredLogItems.Add(item);
                        continue;
                    }
                     
                    // This scans entries 1 to Count - 2. Example: with GSM unchecked and no
                    // FilterText, a line containing "GSM" matches entry 1 and is not added, and
                    // the flag stops the catch-all from adding it.
                    for (int i = 1; i < Filters.Count - 1; i++)
                    {
                        if (item.LogString.Contains(Filters[i].FilterName, StringComparison.OrdinalIgnoreCase))
                        {
                            if (Filters[i].IsSelected)
                            {
                                _filteredLogItems.Add(item);
                            }
                            FlagVozmoginoSrabotaet = true;
                            break;
                        }
                    }


                    if (Filters[OtherIndexFilter].IsSelected && ( !FlagVozmoginoSrabotaet ))
                    {
                        _filteredLogItems.Add(item);
                    }
                }
            }
        }

        public DataLogItems FilteredLogItems
        {
            get { return _filteredLogItems; }
            set
            {
                _filteredLogItems = value;
                OnPropertyChanged("FilteredLogItems");
            }
        }

        public bool AutoScroll
        {
            get { return _autoScroll; }
            set
            {
                _autoScroll = value;
                OnPropertyChanged("AutoScroll");
            }
        }

        public bool ShowOnlyData
        {
            get { return _showOnlyData; }
            set
            {
                _showOnlyData = value;
                // The cast gives both branches of the conditional one type. True hides NoAnswer,
                // OwnMessage and Answer lines through OnlyData.
                FilterPredicate = _showOnlyData ? OnlyData : (Predicate<DataLogItem>)null;
                OnPropertyChanged("ShowOnlyData");
            }
        }

        public bool IsFilteredMessages
        {
            get
            {
                return _isFilteredMessages;
            }

            set
            {
                _isFilteredMessages = value;
                OnPropertyChanged("IsFilteredMessages");
            }
        }
        #endregion

        #region Constructors
        public LogViewModel()
        {
            AutoScroll = true;
            ShowOnlyData = false;

            // The lambda reads _logItems when it runs, not now, so LogItems must be assigned
            // before the command executes.
            DisableMaxQuantityLimitCommand =
                new DelegateCommand(() => { _logItems.UseMaxQuantityLimit = false; });
 
            // All sixteen entries start checked. The matching code relies on the master switch
            // being first and the catch-all last.
            Filters = new List<FilterItem>();
            Filters.Add(new FilterItem(true, "Все сообщения"));
            Filters.Add(new FilterItem(true, "GSM"));
            Filters.Add(new FilterItem(true, "Connections manager")); 
            Filters.Add(new FilterItem(true, "Соединение #1"));
            Filters.Add(new FilterItem(true, "Соединение #2"));
            Filters.Add(new FilterItem(true, "Соединение #3"));
            Filters.Add(new FilterItem(true, "Соединение #4"));
            Filters.Add(new FilterItem(true, "Сторожевой таймер"));
            Filters.Add(new FilterItem(true, "Power manager"));
            Filters.Add(new FilterItem(true, "I2C"));
            Filters.Add(new FilterItem(true, "NMEA"));
            Filters.Add(new FilterItem(true, "Egts"));
            Filters.Add(new FilterItem(true, "Main"));
            Filters.Add(new FilterItem(true, "System"));
            Filters.Add(new FilterItem(true, "Selftest"));
            Filters.Add(new FilterItem(true, "Другие"));

            OtherIndexFilter = Filters.Count - 1;

            // Each entry reports its own check changes to ChangeFilterSelectedItem.
            foreach (FilterItem Item in Filters)
            {
                Item.ChangeSelectedItem += ChangeFilterSelectedItem;
            }

            OnPropertyChanged("Filters");
        }

        /// <summary>
        /// Handles a check change on any filter entry and rebuilds FilteredLogItems, using the same
        /// matching rules as logItems_CollectionChanged.
        /// </summary>
        private void ChangeFilterSelectedItem(object sender, EventArgs e)
        {
            _filteredLogItems.Clear();

            FilterItem temp = (FilterItem)sender;

            if (temp.FilterName == "Все сообщения")
            {
                // A pending flag means this change came from a category being unchecked. The flag
                // is consumed, and the other entries keep their states.
                if (isFirstOnlyFlag)
                {
                    isFirstOnlyFlag = false;
                }
                else
                {
                    // Otherwise the first entry's new state is copied to every other entry. Each
                    // entry is compared first, so only entries that differ are set.
                    for(int i = 1; i < Filters.Count; i++)
                    {
                        if (Filters[i].IsSelected != temp.IsSelected)
                            Filters[i].IsSelected = temp.IsSelected;
                    }
                }

                // In this branch the list is refilled only when the first entry is checked, using
                // FilterText alone.
                if (temp.IsSelected)
                {
                    _filteredLogItems.Clear();
                    foreach (DataLogItem item in LogItems)
                    {
                        if (!String.IsNullOrEmpty(FilterText))
                        {
                            if (item.LogString.Contains(FilterText, StringComparison.OrdinalIgnoreCase))
                            {
                                _filteredLogItems.Add(item);
                            }
                        }
                        else
                        {
                            _filteredLogItems.Add(item);
                        }
                    }
                }
            }
            else
            {
                // Unchecking any category while the first entry is checked clears the first entry
                // too. The flag is set first, so that entry's handler leaves the other entries
                // alone.
                if ( (! temp.IsSelected) && Filters[0].IsSelected)
                {
                    isFirstOnlyFlag = true;
                    Filters[0].IsSelected = false;
                }

                bool FlagVozmoginoSrabotaet = false;
                foreach (DataLogItem item in LogItems)
                {
                    FlagVozmoginoSrabotaet = false;
                    if (!String.IsNullOrEmpty(FilterText) && item.LogString.Contains(FilterText, StringComparison.OrdinalIgnoreCase))
                    {
                        _filteredLogItems.Add(item);
                        continue;
                    }

                    // This scan covers entries 1 through Count - 1. The first name found decides,
                    // and a line with no name goes to the catch-all check below.
                    for (int i = 1; i < Filters.Count; i++)
                    {
                        if (item.LogString.Contains(Filters[i].FilterName, StringComparison.OrdinalIgnoreCase))
                        {
                            if (Filters[i].IsSelected)
                            {
                                _filteredLogItems.Add(item);
                            }
                            FlagVozmoginoSrabotaet = true;
                            break;
                        }
                    }


                    if (Filters[OtherIndexFilter].IsSelected && (!FlagVozmoginoSrabotaet))
                    {
                        _filteredLogItems.Add(item);
                    }
                }
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// False when there is no LogItems. It is computed on each read and raises no change
        /// notification, so LogView reads it at double-click time.
        /// </summary>
        public bool IsMaxQuantityLimitDisabled
        {
            get { return _logItems != null && ! _logItems.UseMaxQuantityLimit; }
        }

        public DelegateCommand DisableMaxQuantityLimitCommand { get; private set; }

        /// <summary>
        /// The command is created on first access and reused afterwards.
        /// </summary>
        public ICommand SaveLogCommand
        {
            get
            {
                return _saveLogCommand ??
                       (_saveLogCommand = new RelayCommand(
                           param => SaveLog()));
            }
        }

        public ICommand CopyToClipboardCommand
        {
            get
            {
                return _copyToClipboardCommand ??
                       (_copyToClipboardCommand = new RelayCommand(param => CopyToClipboard()));
            }
        }

        /// <summary>
        /// LogView fills this on each selection change, and CopyToClipboard reads it.
        /// </summary>
        public IList<DataLogItem> SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            set
            {
                _selectedItems = value;
                OnPropertyChanged("SelectedItems");
            }
        }
        #endregion
        #region Functions

        private void CopyToClipboard()
        {
            // Nothing is copied until a selection has been reported. Each line ends with a
            // newline, including the last.
            if (SelectedItems != null)
            {
                var sBuilder = new System.Text.StringBuilder(64);
                foreach (var item in SelectedItems)
                {
                    sBuilder.AppendLine(item.LogString);
                }
                Clipboard.SetDataObject(sBuilder.ToString());
            }
        }

        private void SaveLog()
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                Title = Resources.MainWindow_SaveDataLogFile,
                Filter = Resources.MainWindow_TextFileType,
                FileName = null,
            };

            if (saveFileDialog.ShowDialog() != true)
            {
                return;
            }
            
            // An existing file is deleted first because AppendAllText would add to its contents.
            // If deletion fails, the error text is shown and nothing is written.
            if (File.Exists(saveFileDialog.FileName))
            {
                try
                {
                    File.Delete(saveFileDialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Resources.MainWindow_CantDeleteFile + ex);
                    return;
                }
            }

            var items = LogItems;

            if (items == null)
            {
                MessageBox.Show(Resources.LogView_NoDataToCreateLogFile);
                return;
            }

            // Builds one string with a CRLF after every LogString. An empty LogItems gives an
            // empty file.
            File.AppendAllText(saveFileDialog.FileName,
                items.Aggregate("", (current, item) => current + (item.LogString + "\r\n")));
        }

        public ICommand ClearLogCommand
        {
            get
            {
                return _clearLogCommand ??
                       (_clearLogCommand = new RelayCommand(
                           param => ClearLog()));
            }
        }

        private void  ClearLog()
        {
            // The property notification follows the collection's own reset, so bindings on
            // LogItems are told as well.
            LogItems.Clear();
            OnPropertyChanged("LogItems");
        }

        /// <summary>
        /// The predicate for ShowOnlyData. It hides NoAnswer, OwnMessage and Answer entries and
        /// keeps every other type, including unlisted ones.
        /// </summary>
        private static bool OnlyData(DataLogItem item)
        {
            switch (item.LogType)
            {
                case LogTypes.Default:
                case LogTypes.Error:
                case LogTypes.CrcError:
                case LogTypes.AckError:
                case LogTypes.DeviceConnect:
                case LogTypes.DeviceDisconnect:
                case LogTypes.Settings:
                case LogTypes.WorkMode:
                    return true;
                case LogTypes.NoAnswer:
                case LogTypes.OwnMessage:
                case LogTypes.Answer:
                    return false;
                default:
                    return true;
            }
        }
        #endregion
    }
}
