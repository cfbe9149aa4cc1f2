/*
 * Builds tile image addresses for custom map providers. Each constant is a format template in
 * which {0} takes the tile X, {1} the tile Y and {2} the zoom level, and MapAddress fills those
 * slots.
 */
using GMap.NET;
using System.Globalization;

namespace ScoutConfig.ControlsExtensions.Map.CustomMapProviders
{
    public static class MapsMapping
    {
        public const string GoogleAerialUrl = @"http://mt.google.com/vt/v=w2p.106&hl=ru&z={2}&x={0}&y={1}";

        public const string GoogleBirdUrl = "http://khm1.google.com/kh/v=69&x={0}&y={1}&z={2}&s=Galil";

        public const string GoogleRoadUrl = @"http://mt0.google.com/vt/lyrs=m@132&hl=ru&x={0}&y={1}&z={2}&s=Gal";

        public const string YandexRoadUrl = @"http://vec.maps.yandex.net/tiles?l=map&v=2.16.0&x=&x={0}&y={1}&z={2}";

        public const string YandexBirdUrl = @"http://piter-sat01.maps.yandex.net/tiles?l=sat&v=1.16.0&x={0}&y={1}&z={2}";

        public static string MapAddress(string mappingString, int zoomLevel, double tilePositionX, double tilePositionY)
        {
            // Every value is formatted with the invariant culture, so a fractional position keeps
            // a '.' separator on any system locale. For example, X 3, Y 5 and zoom 2 put "3", "5"
            // and "2" into slots {0}, {1} and {2}.
            return string.Format(mappingString, tilePositionX.ToString(CultureInfo.InvariantCulture), tilePositionY.ToString(CultureInfo.InvariantCulture), zoomLevel.ToString(CultureInfo.InvariantCulture));
        }

    }
}
