using System.Globalization;

/// <summary>
/// Карты взяты с foto.maps.yandex.ru, но и за пределами России Яндекс карты стоит использовать, т.к. лучше работают
/// Примера для google взяты с http://greatmaps.codeplex.com/
/// </summary>
namespace ScoutConfig.ControlsExtensions.Map.CustomMapProviders
{
    /// <summary>
    /// Класс - маппинг карт
    /// </summary>
    public static class MapsMapping
    {
        #region property url

        public const string GoogleAerialUrl = @"http://mt.google.com/vt/v=w2p.106&hl=ru&z={2}&x={0}&y={1}";

        public const string GoogleBirdUrl = @"http://khm1.google.com/kh/v=69&x={0}&y={1}&z={2}&s=Galil";

        public const string GoogleRoadUrl = @"http://mt0.google.com/vt/lyrs=m@132&hl=ru&x={0}&y={1}&z={2}&s=Gal";

        public const string YandexRoadUrl = @"http://vec.maps.yandex.net/tiles?l=map&v=2.16.0&x=&x={0}&y={1}&z={2}";

        public const string YandexBirdUrl = @"http://piter-sat01.maps.yandex.net/tiles?l=sat&v=1.16.0&x={0}&y={1}&z={2}";

        #endregion

        /// <summary>
        /// Проще один раз объявить метод, чем каждый раз повторяться
        /// </summary>
        public static string MapAddress(string mappingString, int zoomLevel, double tilePositionX, double tilePositionY)
        {
            // Templates use {0} for x, {1} for y and {2} for zoom; invariant culture keeps a
            // decimal point, e.g. x 1234.5 becomes "1234.5", never "1234,5".
            return string.Format(mappingString, tilePositionX.ToString(CultureInfo.InvariantCulture), tilePositionY.ToString(CultureInfo.InvariantCulture), zoomLevel.ToString(CultureInfo.InvariantCulture));
        }
    }
}
