/*
 * Backs a window that lists wireless sensors found by a stand scan and lets the user bind the
 * selected one with a comment. UpdateCommand runs the blocking scan on a worker task. Then, on the
 * UI thread, it clears the busy flag, reports a failure or duplicate Id values, and refills
 * WirelessSensorCache. BindSensorCommand is enabled only while a sensor is selected. It shows a
 * modal comment dialog, records Comment and IsCancelled, and then raises Finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ScoutConfig.Common.MVVM;
using ScoutConfig.Main.StandManagerPanel.Models;
using ScoutConfig.StandManagerPanel;
using ScoutConfig.Main.StandManagerPanel.Cache;
using ScoutConfig.Main.StandManagerPanel.Views;

namespace ScoutConfig.Main.StandManagerPanel.ViewModels
{
    public class WirelessSensorViewModel : ViewModelBase
    {
        public string _caption;
        public bool _isScanningSensors;

        public List<WirelessSensor> _wirelessSensors;
        public WirelessSensor _selectedSensor;


        #region Команды

        public DelegateCommand BindSensorCommand { get; private set; }

        public DelegateCommand UpdateCommand { get; private set; }

        #endregion Команды

        #region Свойства

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; OnPropertyChanged("Caption"); }
        }

        public bool IsScanningSensors
        {
            get { return _isScanningSensors; }

            set { _isScanningSensors = value; OnPropertyChanged("IsScanningSensors"); }
        }

        public List<WirelessSensor> WirelessSensors
        {
            get { return _wirelessSensors; }
            set { _wirelessSensors = value; OnPropertyChanged("WirelessSensors"); }
        }

        public WirelessSensor SelectedSensor
        {
            get { return _selectedSensor; }

            set
            {
                _selectedSensor = value;
                
                OnPropertyChanged("SelectedSensor");

                // Re-queries CanExecuteBindSensor so the bind button follows each selection
                // change. The null check covers a set made before the constructor creates the
                // command.
                if (BindSensorCommand != null)
                {
                    BindSensorCommand.RaiseCanExecuteChanged();
                }
            }
        }
        public String Comment { get; set; }
        public Boolean IsCancelled { get; set; }


        #endregion Свойства

        #region Конструкторы

        public WirelessSensorViewModel()
        {
            BindSensorCommand = new DelegateCommand(ExecuteBindSensor, CanExecuteBindSensor);
            UpdateCommand = new DelegateCommand(ExecuteUpdateCommand, () => { return true; });

            Caption = "Беспроводные датчики";
        }

        #endregion Конструкторы

        #region Реализация

        private void ExecuteUpdateCommand()
        {
            IsScanningSensors = true;

            // The scan blocks, so it runs off the UI thread. The cache is cleared first so sensors
            // from an earlier scan do not linger if this one fails.
            Task.Factory.StartNew(() =>
            {
                // Очищаем кэш датчиков
                WirelessSensorCache.Clear();

                // Выполняем сканирование датчиков на стенде
                List<WirelessSensor> wirelessSensors;
                LuaAdapter.Instance.ScanSensors(out wirelessSensors);
                // Assigned on the worker thread. A null result is caught in the continuation
                // rather than here.
                WirelessSensors = wirelessSensors;
            })
            .ContinueWith(t =>
            {
                // This continuation runs whether or not the scan threw. It runs on the context
                // captured when the command was invoked, which must be the UI thread for
                // MessageBox and the bound properties.
                IsScanningSensors = false;

                if (t.IsFaulted || WirelessSensors == null)
                {
                    // GetBaseException unwraps the task's AggregateException down to the scan's
                    // own error message.
                    MessageBox.Show(t.IsFaulted
                        ? "Ошибка сканирования датчиков: " + t.Exception.GetBaseException().Message
                        : "Ошибка сканирования датчиков");
                    return;
                }

                // Duplicates are checked on Id, but the cache keys on IdExt. Two sensors sharing
                // Id 100 raise this warning, yet both are still cached if their IdExt values
                // differ. Of two sensors with equal IdExt, only the first is kept.
                if (WirelessSensors.GroupBy(w => w.Id).Where(g => g.Count() > 1).Any())
                {
                    MessageBox.Show("Обнаружено дублирование серийных номеров! Для устранения проблемы обратитесь в техподдержку ГК ТрекСервис");
                }

                WirelessSensorCache.AddRange(WirelessSensors);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void ExecuteBindSensor()
        {
            CommentViewModel viewModel = new CommentViewModel();

            CommentView view = new CommentView { ViewModel = viewModel };

            viewModel.Finished += (o, e) =>
            {
                Comment = viewModel.Comment;
                view.Close();
                IsCancelled = false;
            };
            viewModel.Cancelled += (o, e) =>
            {
                view.Close();
                IsCancelled = true;
            };

            // ShowDialog blocks until a handler closes the view. Finished is raised afterwards in
            // both outcomes, so subscribers must check IsCancelled before using Comment.
            view.ShowDialog();

            OnFinished(EventArgs.Empty);
        }

        public event EventHandler Finished;

        public void OnFinished(EventArgs e)
        {
            if (Finished != null)
                Finished(this, e);
        }

        /// <summary>
        /// Drives the enabled state of BindSensorCommand and is re-evaluated each time
        /// SelectedSensor is set.
        /// </summary>
        private bool CanExecuteBindSensor()
        {
            return SelectedSensor != null;
        }
        #endregion Реализация

    }
}
