/*
 * Immutable record of a geozone's id, name and optional area in hectares. Instances order by name,
 * so sorting a collection of them sorts by name.
 */
using System;

namespace Scout.Common.PlatformClasses.AgroControl
{
    internal class AcGeozoneInfo : IComparable<AcGeozoneInfo>
    {
        public AcGeozoneInfo(int geozoneId, String geozoneName, double? geozoneAreaHa)
        {
            GeozoneId = geozoneId;
            GeozoneName = geozoneName;
            GeozoneAreaHa = geozoneAreaHa;
        }

        public int GeozoneId { get; private set; }

        public String GeozoneName { get; private set; }

        public double? GeozoneAreaHa { get; private set; }

        /// <summary>
        /// Compares names ordinally, so the comparison is case-sensitive. A null name sorts before
        /// any other name, and a null other throws NullReferenceException.
        /// </summary>
        public int CompareTo(AcGeozoneInfo other)
        {
            return String.Compare(GeozoneName, other.GeozoneName, StringComparison.Ordinal);
        }
    }
}
