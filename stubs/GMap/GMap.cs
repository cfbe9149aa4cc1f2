// Stand-in for GMap.NET: map settings, coordinates, the WPF map control and its markers. No tiles
// are fetched or drawn.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GMap.NET
{
    public struct PointLatLng
    {
        public static readonly PointLatLng Empty = new PointLatLng();

        public PointLatLng(double lat, double lng)
            : this()
        {
            Lat = lat;
            Lng = lng;
        }

        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    public enum AccessMode
    {
        ServerOnly,
        ServerAndCache,
        CacheOnly
    }

    public enum LanguageType
    {
        English,
        Russian
    }

    public enum MapType
    {
        GoogleMap,
        GoogleSatellite,
        GoogleHybrid,
        OpenStreetMap,
        YandexMap,
        YandexSatellite
    }

    public sealed class GMaps
    {
        public static readonly GMaps Instance = new GMaps();

        public AccessMode Mode { get; set; }
        public LanguageType Language { get; set; }
        public bool UseRouteCache { get; set; }
        public bool UseGeocoderCache { get; set; }
        public bool UsePlacemarkCache { get; set; }
        public bool UseMemoryCache { get; set; }
    }
}

namespace GMap.NET.WindowsPresentation
{
    public class GMapMarker
    {
        public PointLatLng Position { get; set; }
        public Point Offset { get; set; }
        public UIElement Shape { get; set; }
        public int ZIndex { get; set; }
        public GMapControl Map { get; internal set; }
    }

    public class GMapControl : ItemsControl
    {
        public static readonly DependencyProperty MapTypeProperty =
            DependencyProperty.Register("MapType", typeof(MapType), typeof(GMapControl));

        public GMapControl()
        {
            Markers = new ObservableCollection<GMapMarker>();
            Markers.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (GMapMarker marker in e.NewItems)
                    {
                        marker.Map = this;
                    }
                }
            };
        }

        public MapType MapType
        {
            get { return (MapType)GetValue(MapTypeProperty); }
            set { SetValue(MapTypeProperty, value); }
        }

        public ObservableCollection<GMapMarker> Markers { get; private set; }
        public PointLatLng Position { get; set; }
        public int MaxZoom { get; set; }
        public double Zoom { get; set; }
        public bool ShowCenter { get; set; }
        public MouseButton DragButton { get; set; }
        public string CacheLocation { get; set; }

        /// <summary>
        /// Empty in this stub, whereas GMap.NET reloads the map tiles here.
        /// </summary>
        public void ReloadMap()
        {
        }
    }
}
