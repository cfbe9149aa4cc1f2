/*
 * Shows one process-wide GMap control inside the most recently constructed MapView and keeps a
 * single marker on it at a sensor's last reported position. Each new view takes the shared map out
 * of the previous view's Border, swaps in its own Loaded handler, map-type binding and marker. The
 * view watches a dictionary of sensor values keyed by byte sensor number. When the bound Sensor or
 * dictionary changes, or an entry for that sensor number is added, the view picks that entry as
 * SensorValue and subscribes to it. Each "LastPack" change is decoded through AdapterNaviPack; if
 * decoding succeeds, the marker moves to the decoded coordinates and the map recenters.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using GMap.NET;
using GMap.NET.WindowsPresentation;
using Scout.MT600.Common.ErrorLog;
using ScoutConfig.Main.ControlsExtensions.Map;
using ScoutConfig.SharedClasses;
using ScoutConfig.Terminal;
using Sensor = Scout.MT600.Configuration.Sensor;

namespace ScoutConfig.ControlsExtensions.Map{
    public partial class MapView : INotifyPropertyChanged
    {
        // ReSharper disable once InconsistentNaming
        private static readonly GMapControl map = new GMapControl{
            Name = "map"
        };

        /// <summary>
        /// Marker added to the shared map; its shape is the image created in the constructor, and
        /// its offset follows that image's size.
        /// </summary>
        private readonly GMapMarker _gMapMarker;
        /// <summary>
        /// Wraps the marker; all location changes and recentering go through this wrapper.
        /// </summary>
        private readonly DependencyMarker _dependencyMarker;

        // Loaded handler of the view that currently holds the shared map.
        private static RoutedEventHandler _mapLoadedHandler;

        /// <summary>
        /// Static, so every MapView instance hands out the same control.
        /// </summary>
        public static GMapControl Map{
            get => map;
        }

        public MapView()
        {
            InitializeComponent();

            try
            {
                // A WPF element can have only one parent, so the map must leave the previous
                // view's Border before mapBorder can take it. The previous view's Loaded handler
                // is removed too, otherwise loading the map would also recenter that view's
                // marker.
                if (Map.Parent != null && Map.Parent is Border)
                {
                    ((Border)Map.Parent).Child = null;
                    Map.Loaded -= _mapLoadedHandler;
                }

                mapBorder.Child = Map;

                Map.MaxZoom = 17;
                Map.Zoom = 12;

                // Kept in a static field so the next constructed view can unsubscribe it.
                _mapLoadedHandler = MapLoaded;
                Map.Loaded += _mapLoadedHandler;

                Map.ShowCenter = false;
                Map.DragButton = MouseButton.Left;

                Map.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                Map.VerticalContentAlignment = System.Windows.VerticalAlignment.Stretch;
                Map.MinHeight = 500;

                // Set on the shared map each time a view is constructed, replacing the previous
                // view's map-type binding with one to this view's SelectedMapType.
                Binding mtBinding = new Binding
                {
                    ElementName = "mapView",
                    Path = new PropertyPath("SelectedMapType")
                };

                Map.SetBinding(GMapControl.MapTypeProperty, mtBinding);

                // Removes the previous view's marker, so only this view's marker is drawn.
                Map.Markers.Clear();

                _gMapMarker = new GMapMarker();
                var image = new Image
                {
                    Source = new BitmapImage(new Uri("pack://application:,,,/ScoutConfig.Main;component/Images/autostop.png"))
                };

                image.SizeChanged += (send, args) =>
                {
                    // Centers the image horizontally and lifts it by about 60% of its height. For
                    // a 32x32 image the offset is (-16, -19.28).
                    _gMapMarker.Offset = new Point(-args.NewSize.Width / 2, -args.NewSize.Height / 1.66);
                };

                _gMapMarker.Shape = image;
                _gMapMarker.ZIndex = 1;
                _dependencyMarker = new DependencyMarker(_gMapMarker);
                Map.Markers.Add(_gMapMarker);

                // Offers every MapType enum value for selection.
                MapTypes = new List<MapType>();
                foreach (MapType mapType in Enum.GetValues(typeof (MapType)))
                {
                    MapTypes.Add(mapType);
                }
                OnPropertyChanged("MapTypes");
                SelectedMapType = MapType.GoogleMap;
            }
            catch (Exception ex)
            {
                ErrorLogClass.WriteErrorLog(ex);
                ErrorLogClass.GetError(ex);
            }
            // Kept in its own try, so a failure here only switches GMap to server-only access; the
            // map set up above stays in place.
            try
            {
                SharedStaticClass.InitializeGMapPreferences();
                // Tile cache goes in the current working directory; the trailing backslash is part
                // of the path.
                Map.CacheLocation = $@"{Directory.GetCurrentDirectory()}\";
            }
            catch (Exception ex)
            {
                GMaps.Instance.Mode = AccessMode.ServerOnly;
                ErrorLogClass.WriteErrorLog(ex);
            }
        }

        #region ValueChangedInView
        public static DependencyProperty SensorValuesProperty = DependencyProperty.Register (
            nameof(SensorValues), typeof(ObservableDictionary<byte, SensorValues>), typeof(MapView),
            new FrameworkPropertyMetadata{
                DefaultValue = null,
                PropertyChangedCallback = OnSensorValuesPropertyChanged
            });


        public static DependencyProperty SensorValueProperty = DependencyProperty.Register (
            nameof(SensorValue), typeof(SensorValues), typeof(MapView));


        public static DependencyProperty SensorProperty = DependencyProperty.Register (
            nameof(Sensor), typeof(Sensor), typeof(MapView),
            new FrameworkPropertyMetadata{
                DefaultValue = null,
                PropertyChangedCallback = OnSensorPropertyChanged
            });


        private static void OnSensorValuesPropertyChanged (DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MapView)d).SensorValuesPropertyChanged ();
        }

        private static void OnSensorPropertyChanged (DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MapView)d).UpdateSensorValue();
        }

        /// <summary>
        /// When this callback runs, the dependency property already holds the new dictionary. The
        /// old one is reached through _sensorValues, so its CollectionChanged handler can be
        /// removed before the new one is subscribed.
        /// </summary>
        protected void SensorValuesPropertyChanged ()
        {
            if(_sensorValues != null){
            	_sensorValues.CollectionChanged -= SensorValuesCollectionChanged;
			}
            
			if(SensorValues != null){
				SensorValues.CollectionChanged += SensorValuesCollectionChanged;
			}
			
			_sensorValues = SensorValues;
			UpdateSensorValue ();
        }

        private void UpdateLastPosition()
        {
            // Returns without moving the marker when there is no sensor value for this view.
            if(SensorValue == null || SensorValue.LastDataPacks == null)
            {
	            return;
            }
            // A false result leaves the marker where it is. On success, the coordinates are read
            // from AdapterNaviPack's static Latitude and Longitude.
            if (AdapterNaviPack.ConverterNaviPack(SensorValue.LastPack.Pack))
            {
                _dependencyMarker.Location = new PointLatLng(AdapterNaviPack.Latitude, AdapterNaviPack.Longitude);
                _dependencyMarker.SetLocationToCenter();
            }
        }

        public ObservableDictionary<byte, SensorValues> SensorValues
        {
			get => (ObservableDictionary<byte, SensorValues>)GetValue(SensorValuesProperty);
            set{
                SetValue(SensorValuesProperty, value);
                OnPropertyChanged("SensorValues");
            }
        }

        private void SensorValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
	        // With no sensor selected there is nothing to match, so SensorValue is cleared.
	        if(Sensor == null)
	        {
				SensorValue = null;
			}
            else if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                // Only Add actions are handled here. Entries whose key differs from Sensor.Number
                // are skipped. For a matching entry, the old value's PropertyChanged handler is
                // removed before switching, so the replaced value no longer moves the marker.
                foreach (KeyValuePair<byte, SensorValues> item in e.NewItems)
                {
                    if (item.Key != Sensor.Number)
                    {
                        continue;
                    }
                    if (SensorValue != null)
                    {
                        SensorValue.PropertyChanged -= SensorValuePropertyChanged;
                    }
                    SensorValue = item.Value;

                    if (SensorValue != null)
                    {
                        SensorValue.PropertyChanged += SensorValuePropertyChanged;
                        UpdateLastPosition();
                    }
                }
            }
        }

        /// <summary>
        /// Re-selects SensorValue after the sensor or the dictionary changes. For example, with
        /// Sensor.Number 3 and keys {1, 3}, entry 3 is chosen, subscribed and plotted. With keys
        /// {1} only, SensorValue becomes null.
        /// </summary>
        private void UpdateSensorValue(){
            if(Sensor == null  || SensorValues == null){
                if(SensorValue != null)
				{
					SensorValue.PropertyChanged -= SensorValuePropertyChanged;
				}
                SensorValue = null;
                return;
            }
			if(SensorValue != null)
			{
				SensorValue.PropertyChanged -= SensorValuePropertyChanged;
			}
			SensorValue = SensorValues.ContainsKey(Sensor.Number) ? SensorValues[Sensor.Number] : null;

			if(SensorValue != null)
			{
				SensorValue.PropertyChanged += SensorValuePropertyChanged;
                UpdateLastPosition();
			}
		}

        private void SensorValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a new last pack moves the marker; other property changes are ignored.
            if (e.PropertyName == "LastPack")
            {
                UpdateLastPosition();
            }
        }

        public SensorValues SensorValue
        {
			get => (SensorValues)GetValue(SensorValueProperty);
            set{
                SetValue(SensorValueProperty, value);
                OnPropertyChanged("SensorValue");
            }
        }

        public Sensor Sensor{
			get => (Sensor)GetValue(SensorProperty);
            set{
                SetValue(SensorProperty, value);
                OnPropertyChanged("Sensor");
            }
        }

        public static DependencyProperty SelectedMapTypeProperty =
            DependencyProperty.Register(nameof(SelectedMapType), typeof(MapType), typeof(MapView));

        public MapType SelectedMapType{
            get => (MapType)GetValue(SelectedMapTypeProperty);
			set{
                SetValue(SelectedMapTypeProperty, value);
                OnPropertyChanged("SelectedMapType");
            }
        }

        public static DependencyProperty MapTypesProperty =
            DependencyProperty.Register(nameof(MapTypes), typeof (List<MapType>), typeof (MapView));

        public List<MapType> MapTypes{
            get => (List<MapType>)GetValue(MapTypesProperty);
			set{
                SetValue(MapTypesProperty, value);
                OnPropertyChanged("MapTypes");
            }
        }

        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this,
                                new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region User events
        /// <summary>
        /// Runs each time the shared map loads while this view holds it. It reloads the tiles and
        /// centers on the marker; errors go to ErrorLogClass.GetError.
        /// </summary>
        private void MapLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Map.ReloadMap();
                _dependencyMarker?.SetLocationToCenter();
            }
            catch (Exception ex)
            {
                ErrorLogClass.GetError(ex);
            }
        }

        /// <summary>
        /// Recenters the map on the marker's current location.
        /// </summary>
        private void BtnCenterClick(object sender, RoutedEventArgs e)
        {
            _dependencyMarker.SetLocationToCenter();
        }

        /// <summary>
        /// The last dictionary this view subscribed to, kept so it can be unsubscribed after the
        /// dependency property has moved on.
        /// </summary>
        private ObservableDictionary<byte, SensorValues> _sensorValues;

        /// <summary>
        /// Detaches from the dictionary when the view unloads, so later additions no longer reach
        /// this view.
        /// </summary>
        private void MapViewUnloaded(object sender, RoutedEventArgs e)
        {
            if (_sensorValues != null)
            {
                _sensorValues.CollectionChanged -= SensorValuesCollectionChanged;
            }
        }
        #endregion
    }
}
