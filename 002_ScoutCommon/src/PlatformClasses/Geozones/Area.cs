/*
 * Holds a latitude-longitude bounding box. The constructor takes south, west, north and east in
 * that order and checks neither their order nor their range.
 */
namespace Scout.Common.PlatformClasses.Geozones
{
    /// <summary>
    /// A bounding box in degrees.
    /// </summary>
    public struct Area
    {
        public Area(double southLatitude, double westLongitude, double northLatitude, double eastLongitude)
            : this()
        {
            SouthLatitude = southLatitude;
            WestLongitude = westLongitude;
            NorthLatitude = northLatitude;
            EastLongitude = eastLongitude;
        }

        public double SouthLatitude { get; private set; }
        public double WestLongitude { get; private set; }
        public double NorthLatitude { get; private set; }
        public double EastLongitude { get; private set; }
    }
}
