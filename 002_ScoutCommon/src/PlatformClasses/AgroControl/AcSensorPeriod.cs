/*
 * Plain mutable holder that pairs a time range with an optional mileage in km and the navigation
 * points recorded in it.
 */
using System.Collections.Generic;
using Scout.Common.PlatformClasses.Geo;

namespace Scout.Common.PlatformClasses.AgroControl
{
    public class AcSensorPeriod
    {
        public DateTimeRange Period { get; set; }

        public double? MileageKm { get; set; }

        public IList<Location> NavigationPoints { get; set; }
    }
}
