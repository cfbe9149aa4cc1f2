/*
 * Shows one port's wire settings in enlarged form and keeps the selected sensor and the sensor
 * controls in step with the bound WireValues. The view is its own data context, and a property
 * descriptor watches Wire. Each new wire moves the PropertyChanged subscription from the old wire
 * to the new one and selects its first sensor. Wire property changes run on the dispatcher, where
 * parameter grid visibility is recomputed and, for a new Sensors collection, the collection
 * subscription moves and the sensor bindings are rebuilt. Dispose must be called to detach every
 * handler the view attached.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using ScoutConfig.ControlsExtensions.Converters;
using ScoutConfig.Terminal;
using Scout.MT600.Configuration;

namespace ScoutConfig.ControlsExtensions.Views
{
    /// <summary>
    ///     Логика мнтерэкции для LargePortView.xaml
    /// </summary>
    public partial class LargePortView : UserControl, IDisposable, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protocol of the port last shown large. Static, so all views share it; PortItemViewModel
        /// sets it and the stand manager reads it.
        /// </summary>
        public static Protocols CurrentProtocol { get; set; }

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot leave a null delegate to invoke.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Events

        public event CreatePackDataDelegate OnCreateOutputPack;

        /// <summary>
        /// Re-raises the nested output view's pack event with its original sender, so subscribers
        /// see the inner view as the source.
        /// </summary>
        public void InvokeOnCreatePack(object sender, CreatePackDataEventArgs e)
        {
            var handler = OnCreateOutputPack;
            if (handler != null) handler(sender, e);
        }

        #endregion Events

        /// <summary>
        /// Kept so Dispose can remove the same WireChanged handler that the constructor registered.
        /// </summary>
        private DependencyPropertyDescriptor _wireChangedDescriptor;
        /// <summary>
        /// The wire currently subscribed to. WireChanged runs after Wire already holds the new
        /// value, so only this field can reach the old wire to unsubscribe it.
        /// </summary>
        private WireValues _wirePrev;
        /// <summary>
        /// The sensor collection whose CollectionChanged is hooked. It is set only when the wire
        /// reports a "Sensors" change, not when the wire itself is replaced.
        /// </summary>
        private ObservableCollection<Sensor> _sensorsPrev;

        public LargePortView()
        {
            InitializeComponent();

            // XAML bindings without an explicit source resolve against this view's own properties.
            DataContext = this;

            _wireChangedDescriptor = DependencyPropertyDescriptor.FromProperty(WireProperty, typeof (LargePortView));
            if (_wireChangedDescriptor != null)
            {
                _wireChangedDescriptor.AddValueChanged(this, WireChanged);
            }

            if (Wire != null && Wire.Sensors != null)
                Sensor = Wire.Sensors.FirstOrDefault();

            // Paired with the removal in Dispose.
            sensorView.sensorOutputView.OnCreatePack += InvokeOnCreatePack;
        }

        /// <summary>
        /// Undoes each subscription the view made: the wire, the descriptor, the sensor collection,
        /// the nested view's event and the current sensor.
        /// </summary>
        public void Dispose()
        {
            if (_wirePrev != null)
            {
                _wirePrev.PropertyChanged -= WireOnPropertyChanged;
            }

            if (_wireChangedDescriptor != null)
            {
                _wireChangedDescriptor.RemoveValueChanged(this, WireChanged);
                _wireChangedDescriptor = null;
            }

            if (_sensorsPrev != null)
                _sensorsPrev.CollectionChanged -= OnCollectionChanged;

            sensorView.sensorOutputView.OnCreatePack -= InvokeOnCreatePack;

            if (Sensor != null)
                Sensor.PropertyChanged -= OnSensor_PropertyChanged;
        }

        #region Wire

        /// <summary>
        /// Registered without metadata callbacks, so change tracking comes from the descriptor. The
        /// CLR setter, with its OnPropertyChanged call, runs only for assignments from code, not
        /// for bindings.
        /// </summary>
        public static DependencyProperty WireProperty = DependencyProperty.Register("Wire",
            typeof(WireValues), typeof(LargePortView));
        public WireValues Wire
        {
            get { return (WireValues)GetValue(WireProperty); }
            set
            {
                SetValue(WireProperty, value);
                OnPropertyChanged("Wire");
            }
        }

        #endregion Wire

        #region Device

        public static DependencyProperty DeviceProperty = DependencyProperty.Register("Device", typeof(ScoutDevice),
            typeof(LargePortView));
        public ScoutDevice Device
        {
            get { return (ScoutDevice)GetValue(DeviceProperty); }
            set
            {
                SetValue(DeviceProperty, value);
                OnPropertyChanged("Wire");
            }
        }
        #endregion Device

        #region Sensor

        public static DependencyProperty SensorProperty = DependencyProperty.Register("Sensor", typeof(Sensor),
            typeof(LargePortView));
        /// <summary>
        /// Only an assignment through this setter moves the sensor subscription: it unhooks the old
        /// sensor before SetValue and hooks the new one after, so one sensor at a time is watched.
        /// </summary>
        public Sensor Sensor
        {
            get { return (Sensor)GetValue(SensorProperty); }
            set
            {
                if (Sensor != null)
                    Sensor.PropertyChanged -= OnSensor_PropertyChanged;
                SetValue(SensorProperty, value);
                if (Sensor != null)
                    Sensor.PropertyChanged += OnSensor_PropertyChanged;
            }
        }

        void OnSensor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (( e.PropertyName == "OutputConfiguratorData" ))
            {
            }
        }

        #endregion Sensor

        /// <summary>
        /// Joins the device type and the wire image name with a space, e.g. Tip "A" and ImageName
        /// "b.png" give "A b.png". If either is missing, it is empty.
        /// </summary>
        public string ImageName
        {
            get
            {
                if (Device != null && Wire != null)
                    return Device.Tip + " " + Wire.ImageName;
                return string.Empty;
            }
        }

        /// <summary>
        /// Moves the PropertyChanged subscription to the new wire and selects its first sensor. For
        /// a null wire, the old subscription is still dropped and _wirePrev becomes null.
        /// </summary>
        private void WireChanged(object sender, EventArgs e)
        {
            if (_wirePrev != null)
                _wirePrev.PropertyChanged -= WireOnPropertyChanged;
            if (Wire != null)
                Wire.PropertyChanged += WireOnPropertyChanged;
            _wirePrev = Wire;

            if (Wire != null && Wire.Sensors != null)
                Sensor = Wire.Sensors.FirstOrDefault();
        }

        /// <summary>
        /// The wire may raise changes off the UI thread. Dispatcher.Invoke runs the update on the
        /// UI thread at DataBind priority and blocks the caller until it finishes.
        /// </summary>
        private void WireOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.Invoke((Action) (() =>
            {
                switch (e.PropertyName)
                {
                    case "ProtocolParameters":
                        // The converter is called by hand with the current culture. Wire is read
                        // again inside the delegate, and a null wire collapses the grid.
                        wpgProtocolParameter.Visibility = Wire == null
                            ? Visibility.Collapsed
                            : (Visibility)
                                new SensorParametersToGridVisibilityConverter().Convert(Wire.ProtocolParameters,
                                    typeof(ObservableCollection<Parameter>),
                                    null,
                                    System.Threading.Thread.CurrentThread.CurrentCulture);
                        break;
                    case "PortParameters":
                        wpgPortParameter.Visibility = Wire == null
                            ? Visibility.Collapsed
                            : (Visibility)
                                new SensorParametersToGridVisibilityConverter().Convert(Wire.PortParameters,
                                    typeof(ObservableCollection<Parameter>),
                                    null,
                                    System.Threading.Thread.CurrentThread.CurrentCulture);
                        break;
                    // A replaced Sensors collection moves the collection subscription and selects
                    // its first sensor, or null if it is empty.
                    case "Sensors":
                        if (_sensorsPrev != null)
                            _sensorsPrev.CollectionChanged -= OnCollectionChanged;
                        if (Wire != null && Wire.Sensors != null)
                        {
                            _sensorsPrev = Wire.Sensors;
                            Sensor = _sensorsPrev.FirstOrDefault();
                            _sensorsPrev.CollectionChanged += OnCollectionChanged;
                        }
                        else
                        {
                            _sensorsPrev = null;
                        }
                        // The bindings use the path Wire, whose reference has not changed, so they
                        // would not re-evaluate by themselves. Setting them again forces the
                        // converters to see the new sensor list.
                        SetSensorsContainerState();
                        break;
                }
            }), DispatcherPriority.DataBind);
        }

        /// <summary>
        /// After an Add, the last item is selected, which is the sensor just appended at the end.
        /// Any other change selects the first item. For example, removing the selected sensor
        /// leaves the first remaining one selected, and an emptied list gives null.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    Sensor = ((ObservableCollection<Sensor>)sender).LastOrDefault();
                    break;
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                    Sensor = ((ObservableCollection<Sensor>)sender).FirstOrDefault();
                    break;
            }
            SetSensorsContainerState();
        }

        /// <summary>
        /// Wire is dereferenced without a check, so a wire must be bound. A single added
        /// ProtocolCapabilities item supplies the protocol; otherwise SelectedValue is cast to
        /// Protocols. Wire.Protocol is written only when it differs, avoiding redundant change
        /// notifications.
        /// </summary>
        private void cmbProtocols_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 1)
            {
                var capab = e.AddedItems[0] as ProtocolCapabilities;
                if (capab != null && Wire.Protocol != capab.ProtocolType)
                {
                    Wire.Protocol = capab.ProtocolType;
                }
            }
            else
            {
                if (cmbProtocols.SelectedValue != null && Wire.Protocol != (Protocols)cmbProtocols.SelectedValue)
                    Wire.Protocol = (Protocols)cmbProtocols.SelectedValue;
            }
        }

        #region Sensors block visibility

        /// <summary>
        /// Each call replaces the earlier bindings on these controls. ConverterParameter picks
        /// which rule the converter applies: 0 and 1 drive the add and delete buttons, 2 the list
        /// and caption, and 3 the whole sensor group.
        /// </summary>
        private void SetSensorsContainerState()
        {
            // Если протокол не поддерживает сенсоры, ни кнопку удаления, ни добавления, д.б. скрыты
            btnAddSensor.SetBinding(VisibilityProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("Wire"),
                Converter = new WireSensorVisibilityConverter(),
                ConverterParameter = 0,
            });

            // Если протокол не поддерживает сенсоры, ни кнопку удаления, ни добавления, д.б. скрыты
            btnAddSensor.SetBinding(IsEnabledProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("Wire"),
                Converter = new WireSensorEnabledConverter(),
                ConverterParameter = 0,
            });

            // Если число сенсоров минимально, кнопка удаления д.б. скрыта
            btnDeleteSensor.SetBinding(VisibilityProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("Wire"),
                Converter = new WireSensorVisibilityConverter(),
                ConverterParameter = 1,
            });

            // Если список сенсоров пустой, список д.б. скрыт
            sensorList.SetBinding(VisibilityProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("Wire"),
                Converter = new WireSensorVisibilityConverter(),
                ConverterParameter = 2,
            });

            // Если список сенсоров пустой, Заголовок д.б. скрыт
            txtSensorCaption.SetBinding(VisibilityProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("Wire"),
                Converter = new WireSensorVisibilityConverter(),
                ConverterParameter = 2,
            });

            // Если набор сенсоров не поддерживается, группу элементов для работы с сенсорами д.б. скрыта
            sensorBorder.SetBinding(VisibilityProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("Wire"),
                Converter = new WireSensorVisibilityConverter(),
                ConverterParameter = 3,
            });
        }

        private void sensorList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
            }
        }

        #endregion Sensors block visibility

        /// <summary>
        /// Deletes the sensor selected in the list, not the Sensor property. The last sensor is
        /// kept when MaxSensorCount is nonzero; for example, 1 sensor with a maximum of 4 shows a
        /// warning, while 1 sensor with a maximum of 0 is removed. ProtocolCapability is
        /// dereferenced without a null check here.
        /// </summary>
        private void BtnDeleteSensorClick(object sender, RoutedEventArgs e)
        {
            if (Wire == null) return;
            if (Wire.Sensors == null || Sensor == null) return;
            var sensor = sensorList.SelectedItem as Sensor;
            if (sensor==null||!Wire.Sensors.Contains(sensor)) return;
            if (Wire.Sensors.Count == 1 && Wire.ProtocolCapability.MaxSensorCount!=0)
            {
                MessageBox.Show(
                    Main.Properties.Resources.LargePortView_BtnDeleteSensorClick_CantDeleteSensor,
                    Main.Properties.Resources.LargePortView_BtnDeleteSensorClick_DeleteSensor, MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }
            // The sensor is unhooked before removal. The hooked collection's Remove event also
            // selects the first sensor, and the lines below repeat that and sync the list
            // selection.
            sensor.PropertyChanged -= OnSensor_PropertyChanged;
            Wire.Sensors.Remove(sensor);
            Sensor = Wire.Sensors.FirstOrDefault();
            sensorList.SelectedItem = Sensor;
        }

        /// <summary>
        /// A wire without a collection gets an empty one first. A sensor is added only while the
        /// count is below MaxSensorCount: with a maximum of 4, three sensors allow a fourth, four
        /// block it, and a maximum of 0 never adds.
        /// </summary>
        private void BtnAddSensorClick(object sender, RoutedEventArgs e)
        {
            if (Wire == null) return;
            if (Wire.Sensors == null)
                Wire.Sensors = new ObservableCollection<Sensor>();

            if (Wire.ProtocolCapability != null && Wire.ProtocolCapability.MaxSensorCount > Wire.Sensors.Count)
            {
                // The capability's DefaultDataType is cast to the common DataType enum for the new
                // sensor.
                var newSensDesc = new Sensor(Wire.ProtocolCapability.SupportedSensors,
                    (Scout.Common.Enums.DataType) Wire.ProtocolCapability.DefaultDataType);
                newSensDesc.SetNoFixedDataType();
                Wire.Sensors.Add(newSensDesc);
                // Selects the new sensor directly, so it is also chosen when the collection's Add
                // event is not hooked.
                Sensor = Wire.Sensors.LastOrDefault();
            }
        }
    }
}
