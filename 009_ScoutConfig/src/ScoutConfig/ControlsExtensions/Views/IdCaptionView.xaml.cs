/*
 * Shows the reading of one selected sensor, taken from a byte-keyed dictionary of sensor readings,
 * and offers a command that copies that reading's identifier to the clipboard. Changing Sensor or
 * SensorValues looks up Sensor.Number in the dictionary and stores the match in SensorValue. The
 * control also listens to the dictionary's CollectionChanged, so an entry added later for the
 * selected sensor updates SensorValue. The copy command reads SensorValue.LastPack.Pack and picks
 * the text by the pack's type.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Scout.MT600.Configuration;
using Scout.MT600.Packs.DataPacks;
using ScoutConfig.Common;
using ScoutConfig.Common.MVVM;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace ScoutConfig.ControlsExtensions.Views
{
    /// <summary>
    /// Interaction logic for IdCaptionView.xaml
    /// </summary>
    public partial class IdCaptionView : UserControl, INotifyPropertyChanged
    {
        public RelayCommand CopyToBufferCommand { get; set; }

        public IdCaptionView()
        {
            InitializeComponent();
            // Bindings inside the XAML resolve against this control's own properties, and an
            // inherited DataContext no longer reaches them.
            DataContext = this;
            CopyToBufferCommand = new RelayCommand(CopyToBufferCommandExecute, CanCopyToBufferCommandExecute);
        }

        private bool CanCopyToBufferCommandExecute(Object obj)
        {
            // The command stays enabled at all times; the execute method makes its own null
            // checks.
            return true;
        }

        private void CopyToBufferCommandExecute(Object obj)
        {
            // Nothing is copied until a reading with at least one received pack exists.
            if (SensorValue != null && SensorValue.LastPack != null)
            {
                // IdDataPack and SimpleIdDataPack expose the identifier directly, while
                // IdAttachmentsPack builds it with CreateIdString; a pack of any other type copies
                // nothing.
                if (SensorValue.LastPack.Pack is IdDataPack)
                    System.Windows.Clipboard.SetText((SensorValue.LastPack.Pack as IdDataPack).Identificator);
                if (SensorValue.LastPack.Pack is SimpleIdDataPack)
                    System.Windows.Clipboard.SetText((SensorValue.LastPack.Pack as SimpleIdDataPack).Identificator);
                if (SensorValue.LastPack.Pack is IdAttachmentsPack)
                    System.Windows.Clipboard.SetText((SensorValue.LastPack.Pack as IdAttachmentsPack).CreateIdString());
            }
        }

        public static DependencyProperty SensorValuesProperty =
            DependencyProperty.Register("SensorValues", typeof(ObservableDictionary<Byte, SensorValues>),
                typeof(IdCaptionView), new FrameworkPropertyMetadata(null, OnSensorValuesPropertyChanged));

        public ObservableDictionary<Byte, SensorValues> SensorValues
        {
            get { return (ObservableDictionary<Byte, SensorValues>) GetValue(SensorValuesProperty); }
            // WPF bindings call SetValue directly and skip this setter, so the change callback in
            // the metadata is what recomputes SensorValue.
            set
            {
                SetValue(SensorValuesProperty, value);
                OnPropertyChanged("SensorValues");
                CopyToBufferCommand.RaiseCanExecuteChanged();
            }
        }

        public static DependencyProperty SensorProperty =
            DependencyProperty.Register("Sensor", typeof(Sensor), typeof(IdCaptionView),
                new FrameworkPropertyMetadata(null, OnSensorPropertyChanged));

        public Sensor Sensor
        {
            get { return (Sensor) GetValue(SensorProperty); }
            set
            {
                SetValue(SensorProperty, value);                
                OnPropertyChanged("Sensor");
                CopyToBufferCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Runs for every change of Sensor, whether it comes from code or from a binding.
        /// </summary>
        private static void OnSensorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var myControl = (d as IdCaptionView);
            myControl.UpdateSensorValue();
            myControl.CopyToBufferCommand.RaiseCanExecuteChanged();
        }

        private static void OnSensorValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Detaching from the replaced dictionary keeps its later changes from overwriting
            // SensorValue.
            var oldValues = e.OldValue as ObservableDictionary<Byte, SensorValues>;
            if (oldValues != null)
                oldValues.CollectionChanged -= (d as IdCaptionView).SensorValuesCollectionChanged;
            (d as IdCaptionView).SensorValuesPropertyChanged();
        }

        protected void SensorValuesPropertyChanged()
        {
            if (SensorValues != null)
            {
                // Removing the handler before adding it leaves exactly one subscription, even when
                // this runs again for the same dictionary.
                SensorValues.CollectionChanged -= SensorValuesCollectionChanged;
                SensorValues.CollectionChanged += SensorValuesCollectionChanged;
            }
            UpdateSensorValue();
        }

        private void SensorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // With no sensor selected, any change to the dictionary clears the reading.
            if (Sensor == null)
                SensorValue = null;
            else
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                // Only Add actions are checked. If Sensor.Number is 3 and an entry keyed 3 is
                // added, SensorValue takes that entry's value and the method returns. Removals,
                // replacements and resets leave SensorValue as it was.
                foreach (var changedValue in e.NewItems.Cast<KeyValuePair<Byte, SensorValues>>().Where(item => item.Key == Sensor.Number))
                {
                    SensorValue = changedValue.Value;
                    return;
                }
            }
            CopyToBufferCommand.RaiseCanExecuteChanged();
        }

        protected void UpdateSensorValue()
        {
            if (Sensor == null || SensorValues == null)
            {
                SensorValue = null;
                return;
            }
            // A sensor number missing from the dictionary gives null rather than an exception.
            SensorValue = SensorValues.ContainsKey(Sensor.Number) ? SensorValues[Sensor.Number] : null;           
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means an unsubscribe between the check and the call
            // cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// This property has no change callback. It is only filled by UpdateSensorValue and by the
        /// collection handler.
        /// </summary>
        public static DependencyProperty SensorValueProperty =
            DependencyProperty.Register("SensorValue", typeof(SensorValues), typeof(IdCaptionView));
        public SensorValues SensorValue
        {
            get { return (SensorValues)GetValue(SensorValueProperty); }
            set { OnPropertyChanged("SensorValue"); SetValue(SensorValueProperty, value); CopyToBufferCommand.RaiseCanExecuteChanged(); }
        }
    }
}
