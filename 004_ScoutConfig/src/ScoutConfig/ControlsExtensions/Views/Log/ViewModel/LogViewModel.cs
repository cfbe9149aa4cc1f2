/*
 * Holds the state behind the log tab: the log collection, an auto-scroll flag and a filter
 * predicate, each raising a property-change notification when set. ShowOnlyData picks one of two
 * static predicates and stores it through FilterPredicate, so a view listening for FilterPredicate
 * can re-run its filter. Saving and clearing are exposed as commands created on first access.
 * Saving asks for a path, deletes any file already there, then writes the log lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Microsoft.Win32;
using Scout.MT600;
using ScoutConfig.MVVM;
using ScoutConfig.Properties;
using ScoutConfig.SharedClasses;

namespace ScoutConfig.ControlsExtensions.Views.Log.ViewModel
{
    /// <summary>
    /// Логика вью-модели вкладки лога в главном окне
    /// </summary>
    public class LogViewModel : ViewModelBase
    {
        private bool _autoScroll;
        private DataLogItems _dataLogItems;
        /// <summary>
        /// The constructor sets this to ItemsShowAll by assigning ShowOnlyData, so it holds a
        /// predicate before the view's filter first calls it.
        /// </summary>
        private Predicate<DataLogItem> _filterPredicate;
        private RelayCommand _saveLogCmd;
        private RelayCommand _clearLogCmd;
        private bool _showOnlyData;

        /// <summary>
        /// Предикат на фильтрацию лога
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

        /// <summary>
        /// Лог
        /// </summary>
        public DataLogItems LogItems
        {
            get { return _dataLogItems; }
            set
            {
                _dataLogItems = value;
                OnPropertyChanged("LogItems");
            }
        }

        /// <summary>
        /// Автоскроллинг
        /// </summary>
        public bool AutoScroll
        {
            get { return _autoScroll; }
            set
            {
                _autoScroll = value;
                OnPropertyChanged("AutoScroll");
            }
        }

        /// <summary>
        /// Показать только данные
        /// </summary>
        public bool ShowOnlyData
        {
            get { return _showOnlyData; }
            set
            {
                _showOnlyData = value;
                // Switching the flag replaces the predicate; LogView re-applies its Items.Filter
                // on the FilterPredicate change.
                FilterPredicate = _showOnlyData ? ItemsShowOnlyData : (Predicate<DataLogItem>)ItemsShowAll;
                OnPropertyChanged("ShowOnlyData");
            }
        }

        /// <summary>
        /// Вью-модель вкладки с логом
        /// </summary>
        public LogViewModel()
        {
            AutoScroll = true;
            // Assigning false still runs the setter, which stores ItemsShowAll in FilterPredicate
            // and raises both notifications.
            ShowOnlyData = false;
        }

        /// <summary>
        /// Сохранить лог в файл
        /// </summary>
        public ICommand SaveLogCommand { get { return _saveLogCmd ?? (_saveLogCmd = new RelayCommand(s => SaveLog())); } }

        /// <summary>
        /// Writes every item in LogItems, whatever the current filter hides, because it reads the
        /// collection directly and not the view.
        /// </summary>
        private void SaveLog()
        {
            var dlg = new Microsoft.Win32.SaveFileDialog()
            {
                Title = Resources.MainWindow_SaveDataLogFile,
                Filter = Resources.MainWindow_TextFileType,
                FileName = null
            };

            if (dlg.ShowDialog().GetValueOrDefault(false))
            {
                // The old file is removed first because AppendAllText below would otherwise add to
                // its existing contents. If deletion throws, the exception text is shown after the
                // message and nothing is written.
                if (File.Exists(dlg.FileName))
                {
                    try
                    {
                        System.IO.File.Delete(dlg.FileName);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(Resources.MainWindow_CantDeleteFile + ex);
                        return;
                    }
                }

                // When LogItems is null a message is shown instead, and no file is created.
                // Aggregate builds one string with each LogString followed by Environment.NewLine,
                // so items "a" and "b" give "a\r\nb\r\n" on Windows.
                var itemSource = LogItems;

                if (itemSource == null)
                    MessageBox.Show(Resources.LogView_NoDataToCreateLogFile);
                else
                    System.IO.File.AppendAllText(dlg.FileName, itemSource.Aggregate("", (b, c) => b + c.LogString + Environment.NewLine));
            }
        }

        /// <summary>
        /// Очистить лог
        /// </summary>
        public ICommand ClearLogCommand { get { return _clearLogCmd ?? (_clearLogCmd = new RelayCommand(s => ClearLog())); } }

        private void ClearLog()
        {
            LogItems.Clear();
            // Clear changes the same collection instance without calling the LogItems setter, so
            // the notification is raised here by hand.
            OnPropertyChanged("LogItems");
        }

        /// <summary>
        /// предикат для фильтрации
        /// </summary>
        private static bool ItemsShowOnlyData(DataLogItem data)
        {
            // Data entries pass, and the three system-log types are hidden. The default branch
            // returns true, so any other LogTypes value stays visible while ShowOnlyData is on.
            switch (data.LogType)
            {               
                case LogTypes.DataLog:
                case LogTypes.ModemStartDataLog:
                case LogTypes.ModemStopDataLog:
                case LogTypes.ModemStopNoDataLog:
                case LogTypes.DeviceDataLog:
                case LogTypes.DeviceStartDataLog:
                case LogTypes.DeviceStopDataLog:
                case LogTypes.DeviceStopNoDataLog:
                    return true;
                case LogTypes.ModemSystemLog:
                case LogTypes.DeviceSystemLog:
                case LogTypes.ModemStopSystemLog:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// предикат для фильтрации
        /// </summary>
        private static bool ItemsShowAll(DataLogItem data)
        {
            // Used while ShowOnlyData is false, so every entry passes the view's filter.
            return true;
        }


    }
}
