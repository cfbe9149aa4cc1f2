namespace Scout.Common.PlatformClasses.AgroControl
{
    /// <summary>
    /// The covered stretches of one scan line at its latitude.
    /// </summary>
    public class AcAreaCalculationData
    {
        public AcAreaCalculationData(double baseLatitude, AcAreaSegment[] segments)
        {
            BaseLatitude = baseLatitude;
            Segments = segments;
        }

        public double BaseLatitude { get; private set; }

        public AcAreaSegment[] Segments { get; private set; }
    }
}
