/*
 * Geozone shapes, numbered 0 (Polygon) through 4 (Poi).
 */
namespace Scout.Common.PlatformClasses.Geozones
{
    public enum GeozoneType
    {
        Polygon,
        Rectangle,
        Ellipse,
        Tunnel,
        Poi
    }
}
