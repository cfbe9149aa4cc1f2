/*
 * Shows the location of one selected sensor as a pin on a map, using a single map control that
 * every MapView shares. Each new view moves the shared map into its own border, clears the map's
 * markers and adds its own pin, so only the most recently built view shows the map. The Sensor and
 * SensorValues dependency properties decide which SensorValues entry is watched. Additions to the
 * dictionary and property changes on that entry both lead to SelectedDevice_PropertyChanged, which
 * moves the pin when the latest pack is a navigation pack. Handlers are swapped whenever the
 * dictionary or the entry changes, and the view detaches from the dictionary when it unloads.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using Scout.MT600.Configuration;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Scout.MT600.Packs.DataPacks;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ScoutConfig.ControlsExtensions.Map
{
    /// <summary>
    /// Логика взаимодействия для MapView.xaml
    /// </summary>
    public partial class MapView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Pin marker owned by this view; it is assigned only inside the constructor's first try
        /// block, so it stays null if that block throws before reaching it.
        /// </summary>
        private readonly GMapMarker _marker;
        /// <summary>
        /// One map instance for the whole process, created in the static constructor; each
        /// constructor moves it into its own border.
        /// </summary>
        private readonly static GMapControl _gMapControl;

        /// <summary>
        /// Last view that took the shared map, kept so the next view can remove its Loaded handler
        /// before adding its own.
        /// </summary>
        private static MapView _hostView;


        /// <summary>
        /// Dictionary whose CollectionChanged this view is subscribed to, kept so the handler can
        /// be removed when SensorValues is replaced or the view unloads.
        /// </summary>
        private ObservableDictionary<byte, SensorValues> _sensorValuesForSensor;

        private readonly MyMarkerWithInfo _myMarkerWithInfo;

        /// <summary>
        /// Pack last handled, compared by reference in SelectedDevice_PropertyChanged so the same
        /// pack is not processed twice.
        /// </summary>
        private NaviPack _lastPack = null;

        static MapView()
        {
            _gMapControl = new GMapControl
            {
                Name = "MapEditor"
            };
        }

        public static GMapControl Map
        {
            get { return _gMapControl; }
        }

        #region Свойства

        //Словарь значений сенсоров
        public static DependencyProperty SensorValuesProperty =
            DependencyProperty.Register("SensorValues", typeof(ObservableDictionary<byte, SensorValues>),
            typeof(MapView), new FrameworkPropertyMetadata((null), SensorValuesPropertyChanged));

        public ObservableDictionary<byte, SensorValues> SensorValues
        {
            get { return (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty); }
            // WPF bindings and styles call SetValue directly, so PropertyChanged fires here only
            // when code assigns through this setter; the change callback runs either way.
            set
            {
                SetValue(SensorValuesProperty, value);
                OnPropertyChanged("SensorValues");
            }
        }

        //Свойство для того, чтобы определить, было ли обновлено местоположение (при изменении словаря сенсоров не всегда приходит пакет местоположения)
        public static DependencyProperty SensorValueProperty =
            DependencyProperty.Register("SensorValue", typeof(SensorValues),
            typeof(MapView));

        public SensorValues SensorValue
        {
            get { return (SensorValues)GetValue(SensorValueProperty); }
            set
            {
                SetValue(SensorValueProperty, value);
                OnPropertyChanged("SensorValue");
            }
        }

        //Сенсор, местоположения которого отображаются на карте


        public static DependencyProperty SensorProperty =
           DependencyProperty.Register("Sensor", typeof(Sensor),
           typeof(MapView), new FrameworkPropertyMetadata((null), SensorChanged));

        public Sensor Sensor
        {
            get { return (Sensor)GetValue(SensorProperty); }
            set
            {
                SetValue(SensorProperty, value);
                OnPropertyChanged("Sensor");
            }
        }

        //Выбранный тип карты



        public static DependencyProperty SelectedMapTypeProperty =
            DependencyProperty.Register("SelectedMapType", typeof(MapType),
            typeof(MapView));

        public MapType SelectedMapType
        {
            get { return (MapType)GetValue(SelectedMapTypeProperty); }
            set
            {
                SetValue(SelectedMapTypeProperty, value);
                OnPropertyChanged("SelectedMapType");
            }
        }

        //Типы карт




        public static DependencyProperty MapTypesProperty =
            DependencyProperty.Register("MapTypes", typeof(List<MapType>),
            typeof(MapView));

        public List<MapType> MapTypes
        {
            get { return (List<MapType>)GetValue(MapTypesProperty); }
            set
            {
                SetValue(MapTypesProperty, value);
                OnPropertyChanged("MapTypes");
            }
        }


        #endregion





        //Конструктор
        public MapView()
        {
            
            

            InitializeComponent();

            try
            {
                // A WPF element can have only one logical parent, so the map is taken out of the
                // previous view's border and that view's Loaded handler is dropped before the map
                // joins this one.
                if (Map.Parent != null)
                    if (Map.Parent is Border)
                    {
                        ((Border)Map.Parent).Child = null;
                        if (_hostView != null)
                            Map.Loaded -= _hostView.MapLoaded;
                    }
                mapBorder.Child = Map;

                Map.MaxZoom = 17;
                Map.Zoom = 12;

                Map.Loaded += MapLoaded;
                _hostView = this;

                

                Map.ShowCenter = false;
                Map.DragButton = MouseButton.Left;
                Map.VerticalAlignment = VerticalAlignment.Stretch;

                Control MapControl = Map as Control;

                if (MapControl != null)
                    MapControl.VerticalContentAlignment = VerticalAlignment.Stretch;

                Map.MinHeight = 500;

                //Привязываем выбранный тип карты
                Binding b = new Binding
                {
                    ElementName = "mapsCombobox",
                    Path = new PropertyPath("SelectedItem"),
                };
                // The map type follows whatever item is selected in the element named
                // mapsCombobox, not SelectedMapType directly.
                Map.SetBinding(GMapControl.MapTypeProperty, b);

                // Removes pins left by earlier views, because the map and its marker collection
                // are shared.
                Map.Markers.Clear();

                _marker = new GMapMarker();

                // The offset is recomputed on each size change: it centres the image horizontally
                // and lifts it by its height divided by 1.66. A 30x50 image gets an offset of
                // (-15, about -30.1), so the point about 60% of the way down the image sits on the
                // location.
                _marker.Shape = new Image { Source = new BitmapImage(new Uri("/images/Locator.png", UriKind.Relative)) };
                 ((Image)_marker.Shape).SizeChanged += (sender, e)=> _marker.Offset = new Point(-e.NewSize.Width / 2, -e.NewSize.Height / 1.66);
                _marker.ZIndex = 1;

                _myMarkerWithInfo = new MyMarkerWithInfo(_marker);

                
                Map.Markers.Add(_marker);


                ///Заполняем типы карт
                MapTypes = new List<MapType>();
                // Every MapType enum value is offered as a choice.
                foreach (MapType type in Enum.GetValues(typeof(MapType)))
                    MapTypes.Add(type);

                // The setter already raised MapTypes with an empty list, and adding items to a
                // List raises nothing, so this notification reports the filled list.
                OnPropertyChanged("MapTypes");

              
                SelectedMapType = MapType.OpenStreetMap;
            }
            catch (Exception ex) { ErrorLogClass.WriteErrorLog(ex); ErrorLogClass.GetError(ex); }
            

            try
            {
                
                SharedStaticClass.InitializeGMapPreferences();

                // Tiles are cached in a GMapCache folder under the process's working directory,
                // which can differ from the executable's folder.
                Map.CacheLocation = string.Format(@"{0}\GMapCache\",
                            System.IO.Directory.GetCurrentDirectory()
                            );
            }
            catch (Exception ex)
            {
                // If preference or cache setup throws, tiles are fetched only from the server,
                // without the local cache.
                GMaps.Instance.Mode = AccessMode.ServerOnly;
                ErrorLogClass.WriteErrorLog(ex);
            }
        }



        /// <summary>
        /// Runs when the shared map loads inside the current host view: it reloads the tiles and
        /// rewrites the pin's info, and sends any exception only to GetError.
        /// </summary>
        private void MapLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //перезагружаем карту
                Map.ReloadMap();
                if (_myMarkerWithInfo != null)
                    _myMarkerWithInfo.WriteMarkerInfo();
            }
            catch (Exception ex) { ErrorLogClass.GetError(ex); }
        }

        #region Работа с маркером

        //Пересоздаём словарь при изменении коллекции словарей
        private static void SensorValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Callback for changes to SensorValues; d is a MapView because the property is
            // registered on that type.
            var s = d as MapView;
            s.SensorValuesPropertyChanged();
        }

        //Пересоздаём словарь при изменении коллекции словарей
        protected void SensorValuesPropertyChanged()
        {
            // Moves the collection handler from the old dictionary to the new one, so additions to
            // a replaced dictionary no longer reach this view, then selects the entry again for
            // the current sensor.
            if (_sensorValuesForSensor != null)
            {
                _sensorValuesForSensor.CollectionChanged -= Sensorsv_CollectionChanged;
            }

            if (this.SensorValues != null)
            {
                this.SensorValues.CollectionChanged += Sensorsv_CollectionChanged;
            }
            _sensorValuesForSensor = this.SensorValues;
            SensorChanged();
        }



        
        //Пересоздаём координаты маркера при изменении местоположении (пакет означения или смены местоположения вместе с данными)
        private void SensorValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change named SensorValue on the watched entry refreshes the pin; other
            // property names are ignored.
            if (e.PropertyName == "SensorValue")
            {
                SelectedDevice_PropertyChanged();
            }
        }

        private void SelectedDevice_PropertyChanged()
        {
            // Nothing happens until the entry has a LastDataPacks collection.
            if (SensorValue == null || SensorValue.LastDataPacks == null)
                return;

            // Only navigation packs carry coordinates; any other pack type, or no pack, gives null
            // here.
            var pack = SensorValue.LastPack == null ? null : SensorValue.LastPack.Pack as NaviPack;

            // Example: two non-navigation packs in a row both give null, so the second one returns
            // here. A non-navigation pack after a NaviPack leaves the pin where it was but still
            // rewrites its info.
            if (_lastPack == pack)
                return;

            if (pack != null)
            {
                _myMarkerWithInfo.Location = new PointLatLng(pack.Latitude, pack.Longitude);
            }
            _myMarkerWithInfo.WriteMarkerInfo();
            _lastPack = pack;
        }

        /// <summary>
        /// Reacts only to additions; removals, replacements and resets leave SensorValue as it is.
        /// </summary>
        private void Sensorsv_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Sensor == null)
            {
                SensorValue = null;
                return;
            }

            if (e.Action != NotifyCollectionChangedAction.Add || e.NewItems == null)
                return;

            // Items are read as byte-to-SensorValues pairs. The handler moves from the previous
            // entry to the new one before the pin is updated.
            foreach (KeyValuePair<byte, SensorValues> kvp in e.NewItems)
            {
                // Only an addition for the selected sensor replaces SensorValue.
                if (kvp.Key != Sensor.Number)
                    continue;
                if (SensorValue != null)
                    SensorValue.PropertyChanged -= SensorValue_PropertyChanged;
                SensorValue = kvp.Value;
                // A null value for the selected key leaves SensorValue null and unsubscribed.
                if (SensorValue == null)
                    continue;

                SensorValue.PropertyChanged += SensorValue_PropertyChanged;
                SelectedDevice_PropertyChanged();
            }
        }

        private static void SensorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = d as MapView;
            s.SensorChanged();
        }

        //Пересоздаём словарь при смене сенсора
        private void SensorChanged()
        {
            // With no sensor or no dictionary there is nothing to show, so the watched entry is
            // released.
            if (Sensor == null || SensorValues == null)
            {
                if (SensorValue != null)
                {
                    SensorValue.PropertyChanged -= SensorValue_PropertyChanged;
                }
                SensorValue = null;
                return;
            }

            // Lookup is by Sensor.Number. A sensor with no entry yet gets null here, and
            // Sensorsv_CollectionChanged picks it up once its entry is added.
            SensorValue = SensorValues.ContainsKey(Sensor.Number) ? SensorValues[Sensor.Number] : null;

            if (SensorValue != null)
            {
                SensorValue.PropertyChanged += SensorValue_PropertyChanged;
                SelectedDevice_PropertyChanged();
            }
        }
        #endregion



        

        #region InotifyPropertyChache

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void btnCenter_Click(object sender, RoutedEventArgs e)
        {
            // Rewrites the pin's info from the marker's current state; it does not read a new
            // pack.
            _myMarkerWithInfo.WriteMarkerInfo();
        }
        #endregion

        private void mapView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches from the dictionary so that later additions no longer call into this
            // unloaded view.
            if (_sensorValuesForSensor != null)
            {
                _sensorValuesForSensor.CollectionChanged -= Sensorsv_CollectionChanged;
            }
        }
    }
}
