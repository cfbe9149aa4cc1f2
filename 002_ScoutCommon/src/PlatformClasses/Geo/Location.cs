/*
 * Immutable latitude/longitude pair in degrees with value equality: two locations are equal only
 * when both coordinates match exactly.
 */
using System;

namespace Scout.Common.PlatformClasses.Geo
{
    public struct Location : IEquatable<Location>
    {
        public double Latitude { get; private set; }
        public double Longitude { get; private set; }

        public Location(double latitude, double longitude)
            : this()
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        #region Equals

        public bool Equals(Location other)
        {
            // Uses double.Equals, so two NaN coordinates compare equal here even though == on the
            // raw doubles would say they differ.
            return other.Latitude.Equals(Latitude) && other.Longitude.Equals(Longitude);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            return obj is Location && Equals((Location)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (Latitude.GetHashCode() * 397) ^ Longitude.GetHashCode();
            }
        }

        public static bool operator ==(Location a, Location b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Location a, Location b)
        {
            return !a.Equals(b);
        }

        #endregion
    }
}
