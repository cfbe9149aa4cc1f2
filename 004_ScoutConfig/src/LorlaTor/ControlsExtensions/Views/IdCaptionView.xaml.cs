/*
 * Shows and copies an identifier for one sensor, using the control itself as its data context. It
 * takes a Sensor and a dictionary of SensorValues keyed by sensor number, and from them resolves
 * the single SensorValue entry for that sensor. Replacing Sensor or the dictionary recomputes
 * SensorValue by lookup, while additions to the dictionary are watched through CollectionChanged
 * so an entry that arrives later is picked up. The copy command puts on the clipboard the
 * identifier of the entry's last pack, read from an IdDataPack or built from an IdAttachmentsPack.
 */
using Scout.MT600.Configuration;
using Scout.MT600.Packs.DataPacks;
using LorlaTor.MVVM;
using LorlaTor.SharedClasses;
using LorlaTor.Terminal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorlaTor.ControlsExtensions.Views
{
    /// <summary>
    /// Логика взаимодействия для IdCaptionView.xaml
    /// </summary>
    public partial class IdCaptionView : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        private LorlaTor.MVVM.RelayCommand copyToBufferCommand;
        public RelayCommand CopyToBufferCommand
        {
            get { return copyToBufferCommand; }
            set { copyToBufferCommand = value; }
        }

        public IdCaptionView()
        {
            InitializeComponent();
            // Binding to itself lets the markup reach Sensor, SensorValue and CopyToBufferCommand
            // directly, in place of any inherited data context.
            DataContext = this;
            // The setters and callbacks call RaiseCanExecuteChanged on this command, so it has to
            // be assigned before any of them runs.
            CopyToBufferCommand = new RelayCommand(CopyToBuffer_Execute, CopyToBuffer_CanExecute);
        }

        private bool CopyToBuffer_CanExecute(object obj)
        {
            // Always true, so the RaiseCanExecuteChanged calls elsewhere only prompt a re-query
            // with the same answer.
            return true;
        }

        private void CopyToBuffer_Execute(object obj)
        {
            // Each level is checked for null; when the last pack is neither IdDataPack nor
            // IdAttachmentsPack, nothing is copied.
            if (SensorValue != null)
            {
                if (SensorValue.LastPack != null)
                {
                    if (SensorValue.LastPack.Pack is IdDataPack)
                    {
                        IdDataPack sensorValue = (IdDataPack)SensorValue.LastPack.Pack;
                        Clipboard.SetText(sensorValue.Identificator);
                    }
                    if (SensorValue.LastPack.Pack is IdAttachmentsPack)
                    {
                        IdAttachmentsPack sensorValue = (IdAttachmentsPack)SensorValue.LastPack.Pack;
                        Clipboard.SetText(sensorValue.CreateIdString());
                    }
                }
            }
        }

        /// <summary>
        /// Sensor and SensorValues changes run static callbacks that recompute SensorValue;
        /// SensorValue itself is registered without a callback.
        /// </summary>
        public static readonly DependencyProperty SensorValuesProperty =
            DependencyProperty.Register("SensorValues", typeof(ObservableDictionary<byte, SensorValues>), typeof(IdCaptionView), 
                                        new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnSensorValuesPropertyChanged)));
        public static readonly DependencyProperty SensorProperty =
                DependencyProperty.Register("Sensor", typeof(Sensor), typeof(IdCaptionView), 
                                            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnSensorPropertyChanged)));
        public static readonly DependencyProperty SensorValueProperty =
                DependencyProperty.Register("SensorValue", typeof(SensorValues), typeof(IdCaptionView));

        private static void OnSensorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IdCaptionView c = (IdCaptionView)d;
            c.UpdateSensorValue();
            c.CopyToBufferCommand.RaiseCanExecuteChanged();
        }

        private static void OnSensorValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IdCaptionView c = (IdCaptionView)d;
            // Detach from the dictionary being replaced so its later changes no longer drive this
            // control.
            var oldValues = e.OldValue as ObservableDictionary<byte, SensorValues>;
            if (oldValues != null)
                oldValues.CollectionChanged -= c.SensorValues_CollectionChanged;
            c.SensorValuesPropertyChanged();
        }

        protected void SensorValuesPropertyChanged()
        {
            if (SensorValues != null)
            {
                // Removing before adding keeps a single subscription when the same dictionary is
                // set again, so one change doesn't run the handler twice.
                SensorValues.CollectionChanged -= SensorValues_CollectionChanged;
                SensorValues.CollectionChanged += SensorValues_CollectionChanged;    
            }
            UpdateSensorValue();
        }

        //создаем SensorValue по изменениям в SensorValues
        void SensorValues_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add actions are inspected: a new entry whose key equals Sensor.Number becomes
            // SensorValue, and the early return skips the call below because the SensorValue
            // setter raises it anyway. With Sensor.Number 3, adding key 5 changes nothing and
            // adding key 3 selects that entry; removals and resets leave SensorValue as it was.
            if (Sensor == null)
                SensorValue = null;
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                foreach (KeyValuePair<byte, SensorValues> itm in e.NewItems.Cast<KeyValuePair<byte, SensorValues>>().Where(v => v.Key == Sensor.Number))
                {
                    SensorValue = itm.Value;
                    return;
                }
            }

            CopyToBufferCommand.RaiseCanExecuteChanged();
        }

        //создаем SensorValue по изменениям в SensorValues и Sensor
        protected void UpdateSensorValue()
        {
            if (Sensor == null || SensorValues == null)
                SensorValue = null;
            else
            {
                // A missing key gives null instead of an exception from the indexer.
                SensorValue = SensorValues.ContainsKey(Sensor.Number) ? SensorValues[Sensor.Number] : null;
            }
        }

        public ObservableDictionary<byte, SensorValues> SensorValues
        {
            get
            {
                return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty);
            }
            set
            {
                SetValue(SensorValuesProperty, value);
                // Bindings and SetValue calls from elsewhere bypass this wrapper and run only the
                // dependency callback, so this notification fires only for direct assignment in
                // code.
                OnPropertyChanged("SensorValues");
                CopyToBufferCommand.RaiseCanExecuteChanged();
            }
        }

        public Sensor Sensor
        {
            get
            {
                return (Sensor)GetValue(SensorProperty);
            }
            set
            {
                SetValue(SensorProperty, value);
                OnPropertyChanged("Sensor");
                CopyToBufferCommand.RaiseCanExecuteChanged();
            }
        }
        public SensorValues SensorValue
        {
            get
            {
                return (SensorValues)GetValue(SensorValueProperty);
            }
            set
            {
                // Raised before SetValue, so a listener reading SensorValue during the event still
                // sees the previous value.
                OnPropertyChanged("SensorValue");
                SetValue(SensorValueProperty, value);
                CopyToBufferCommand.RaiseCanExecuteChanged();
            }
        }

        #region NotifyClass


        /// <summary>
        /// Event, который вызывается, когда свойство изменилось
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Вызов события (проверка подписки и вызов)
        /// </summary>
        /// <param name="propertyName">Имя свойства, изменения которого отслеживаются</param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion //NotifyClass
    }
}
