/*
 * Mutable geozone description holding a type, vertices, an optional thickness and an outer area.
 * Clone detaches the vertex array from the original.
 */
using Scout.Common.PlatformClasses.Geo;

namespace Scout.Common.PlatformClasses.Geozones
{
    public class GeozoneDto
    {
        public GeozoneType Type { get; set; }

        public Location[] Locations { get; set; }

        public double? Thickness { get; set; }

        public Area? OuterArea { get; set; }

        public GeozoneDto Clone()
        {
            // A null Locations comes back as an empty array. Because Location is a struct, the
            // copied array shares no elements with the original.
            var oldLocations = Locations ?? new Location[0];
            var newLocations = new Location[oldLocations.Length];
            System.Array.Copy(oldLocations, newLocations, oldLocations.Length);

            return new GeozoneDto
            {
                Type = Type,
                Thickness = Thickness,
                Locations = newLocations,
                OuterArea = OuterArea,
            };
        }
    }
}
