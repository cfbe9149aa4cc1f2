namespace Scout.Common.PlatformClasses.AgroControl
{
    /// <summary>
    /// One covered stretch of a scan line, from west to east, in degrees of longitude.
    /// </summary>
    public class AcAreaSegment
    {
        public AcAreaSegment(double beginLongitude, double endLongitude)
        {
            BeginLongitude = beginLongitude;
            EndLongitude = endLongitude;
        }

        public double BeginLongitude { get; private set; }

        public double EndLongitude { get; private set; }
    }
}
