/*
 * Distance, speed, area and degree-conversion helpers for coordinates given in degrees, with
 * results in kilometres. CalcDistance first takes a cheap flat-earth estimate and recomputes with
 * the spherical formula only when that estimate exceeds the approximation limit. CalcSpeed and the
 * degree-conversion helpers go through that same path. Polygon area uses a spherical summation
 * over the vertices. Distances are rounded to a caller-chosen number of decimal places.
 */
using System;

namespace Scout.Common.PlatformClasses.Geo
{
    public static class GisHelper
    {
        /// <summary>
        /// EarthRadiusM is in metres. MetersInGrad converts a degree difference to metres in the
        /// flat estimate.
        /// </summary>
        public const double EarthRadiusM = 6378137; //m
        public const double MetersInGrad = 111319.5;
        public const int DefaultLocationAccuracyPlacesCount = 5;
        public const int DefaultAltitudeMAccuracyPlacesCount = 2;
        public const int DefaultSpeedKmhAccuracyPlacesCount = 2;
        public const int DefaultDistanceKmAccuracyPlacesCount = 3;

        // Approximate calculation used when distance between 2 locations less than this limit.
        private const double DefaultApproximationLimitKm = 20;

        public static double CalcDistance(Location location1, Location location2, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount, double approximationLimitKm = DefaultApproximationLimitKm)
        {
            return CalcDistance(location1.Latitude, location1.Longitude, location2.Latitude, location2.Longitude,
                accuracyPlacesCount, approximationLimitKm);
        }

        /// <summary>
        /// The approximate distance in km is compared with approximationLimit, which defaults to 20
        /// km. Only values above the limit are recomputed precisely, so short hops stay on the flat
        /// formula.
        /// </summary>
        public static double CalcDistance(double lat1, double lon1, double lat2, double lon2, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount, double approximationLimit = DefaultApproximationLimitKm)
        {
            var approxDistance = CalcApproximateDistance(lat1, lon1, lat2, lon2, accuracyPlacesCount);
            if (approxDistance > approximationLimit)
            {
                return CalcPreciseDistance(lat1, lon1, lat2, lon2, accuracyPlacesCount);
            }
            
            return approxDistance;
        }

        public static double CalcPreciseDistance(Location location1, Location location2, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            return CalcPreciseDistance(location1.Latitude, location1.Longitude, location2.Latitude, location2.Longitude,
                accuracyPlacesCount);
        }

        /// <summary>
        /// Applies the spherical law of cosines to angles in radians. Points with practically equal
        /// latitude take a shortcut along the parallel: cos(lat) × Δlon × radius. Example: Δlon of
        /// 1° at latitude 60 gives about 55.660 km.
        /// </summary>
        public static double CalcPreciseDistance(double lat1, double lon1, double lat2, double lon2, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            try
            {
                var dDistLgLg = Math.Abs(lon2 - lon1);

                //rad
                var phi1 = (lat1 * Math.PI) / 180;
                var phi2 = (lat2 * Math.PI) / 180;
                var phiDist = (dDistLgLg * Math.PI) / 180;

                if (Math.Abs(lat1 - lat2) < 0.00000001)
                {
                    var dDist = Math.Cos(phi1) * phiDist * EarthRadiusM / 1000;
                    return Math.Round(dDist, accuracyPlacesCount);
                }
                // The variables named sinPhi hold cosines and those named cosPhi hold sines. That
                // is the arrangement the formula on the next lines combines into cos d = sin φ1
                // sin φ2 + cos φ1 cos φ2 cos Δλ.
                var sinPhi1 = Math.Cos(phi1);
                var sinPhi2 = Math.Cos(phi2);
                var cosPhi1 = Math.Sin(phi1);
                var cosPhi2 = Math.Sin(phi2);
                var cosDistPhi = Math.Cos(phiDist);

                var arg = cosPhi1 * cosPhi2 + sinPhi1 * sinPhi2 * cosDistPhi;

                var distRad = Math.Acos(arg);
                // Floating-point error can push arg slightly outside [-1, 1], where Acos returns
                // NaN. That case returns 0, and so does any exception caught below.
                if (double.IsNaN(distRad))
                {
                    return 0;
                }

                var distM = distRad * EarthRadiusM;
                var distKm = distM / 1000;
                return Math.Round(distKm, accuracyPlacesCount);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static double CalcApproximateDistance(Location location1, Location location2, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            return CalcApproximateDistance(location1.Latitude, location1.Longitude, location2.Latitude, location2.Longitude,
                accuracyPlacesCount);
        }

        /// <summary>
        /// Equirectangular estimate: each degree difference is scaled to metres, and the longitude
        /// part is shrunk by the cosine of the first latitude. Example: Δlat of 0.01° gives
        /// 1113.195 m, returned as 1.113 km. The result is rounded to three places.
        /// </summary>
        public static double CalcApproximateDistance(double lat1, double lon1, double lat2, double lon2, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            var dY = MetersInGrad * Math.Abs(lat2 - lat1);
            var dX = MetersInGrad * Math.Abs(lon2 - lon1) * Math.Cos(lat1 * Math.PI / 180);

            var distM = Math.Sqrt(dY * dY + dX * dX);

            var distKm = distM / 1000;
            distKm = Math.Round(distKm, 3);

            return distKm;
        }
        
        /// <summary>
        /// Speed (km/h)
        /// </summary>
        public static double? CalcSpeed(Location location1, DateTime dateTime1, Location location2, DateTime dateTime2, int accuracyPlacesCount = 3)
        {
            // Returns null when the second time is not after the first. Example: 10 km covered in
            // 30 minutes returns 20 km/h. accuracyPlacesCount rounds the distance, not the
            // resulting speed.
            if (dateTime1 >= dateTime2)
            {
                return null;
            }

            var diffTotalHours = dateTime2.Subtract(dateTime1).TotalHours;

            var distanceKm = CalcDistance(location1, location2, accuracyPlacesCount, DefaultApproximationLimitKm);

            if (Math.Abs(diffTotalHours) <= Double.Epsilon)
            {
                return null;
            }

            return distanceKm/diffTotalHours;
        }

        public static double CalcSquareKm2(Location[] locations)
        {
            //вычисление площади многоугольника

            //сначала проверка, может нам хватает данных
            if (locations == null || locations.Length < 3)
            {
                return 0;
            }

            double Square = 0.0;

            var lg = new double[locations.Length];
            var Ltd = new double[locations.Length];

            for (int i = 0; i < locations.Length; i++)
            {
                lg[i] = (locations[i].Longitude*Math.PI)/180;
                Ltd[i] = (locations[i].Latitude*Math.PI)/180;
            }

            // Each term uses the neighbours i-1 and i+1, wrapping around at the first and last
            // points.
            for (int i = 0; i < locations.Length; i++)
            {
                Square += Math.Sin(Ltd[i])*(lg[(i + 1) % locations.Length] - lg[(i - 1 + locations.Length) % locations.Length]);
            }

            // 40680631590769 is EarthRadiusM squared, so R²/2 times the sum gives square metres.
            // Abs makes clockwise and counter-clockwise rings give the same area, and dividing by
            // 1e6 converts the result to km².
            return Math.Abs(40680631590769*Square/2)/1000000;
        }

        /// <summary>
        /// Divides the requested km by the km spanned by one degree of latitude at the point, which
        /// gives degrees. One degree is about 111.32 km, above the approximation limit, so the
        /// precise formula is used. Example: 11.132 km gives about 0.1°.
        /// </summary>
        public static double KmToLatitude(double distanceKm, Location neighbourhoodPoint, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            var commonPoint = new Location(neighbourhoodPoint.Latitude + 1, neighbourhoodPoint.Longitude);
            var distKm = CalcDistance(neighbourhoodPoint, commonPoint, accuracyPlacesCount, DefaultApproximationLimitKm);

            return distanceKm/distKm;
        }

        /// <summary>
        /// Works like KmToLatitude, but the latitudes are equal, so the parallel shortcut gives
        /// 111.32 km × cos(latitude) per degree. The result therefore grows toward the poles.
        /// </summary>
        public static double KmToLongitude(double distanceKm, Location neighbourhoodPoint, int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            var commonPoint = new Location(neighbourhoodPoint.Latitude, neighbourhoodPoint.Longitude + 1);
            var distKm = CalcDistance(neighbourhoodPoint, commonPoint, accuracyPlacesCount, DefaultApproximationLimitKm);

            return distanceKm/distKm;
        }

        public static double CalcDistanceWithAltitude(double distanceFlatKm, double altitude1M, double altitude2M,
            int accuracyPlacesCount = DefaultDistanceKmAccuracyPlacesCount)
        {
            // Height differences under 1 mm return the flat distance unchanged and unrounded.
            // Otherwise the result is Pythagoras in km. Example: 3 km flat with a 4000 m climb
            // gives 5 km.
            if (Math.Abs(altitude2M - altitude1M) < 1e-3)
            {
                return distanceFlatKm;
            }

            var distAltKm = (Math.Abs(altitude2M - altitude1M) / 1000);
            var distKm = Math.Sqrt(distanceFlatKm * distanceFlatKm + distAltKm * distAltKm);
            return Math.Round(distKm, accuracyPlacesCount);
        }
    }
}
