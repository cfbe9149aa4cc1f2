/*
 * Checks shared library helpers one at a time: great-circle distance, hectare areas of geozones
 * and tracks, bit reading and packing, profile repair and the error log. The tests share only the
 * static ErrorLogClass.GetError handler and the ErrorLog.log file in the working directory. The
 * error-log test sets that handler, resets it to null and reads the file back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Scout.Common.PlatformClasses.AgroControl;
using Scout.Common.PlatformClasses.Geo;
using Scout.Common.PlatformClasses.Geozones;
using Scout.Common.ProfileRepairer;
using Scout.Common.Protocols;
using Scout.MT600.Common.ErrorLog;
using Xunit;

namespace Scout.Tests.Common
{
    public class CommonLibraryTests
    {
        [Fact]
        public void GeoDistanceIsPreciseFarAndFlatNear()
        {
            // Moscow to Saint Petersburg, about 634 km along the sphere.
            var far = GisHelper.CalcDistance(new Location(55.7558, 37.6173), new Location(59.9343, 30.3351));
            // CalcDistance returns kilometres: this range brackets the roughly 634 km expected
            // here, and the near case below reads 0.111 for about 111 m.
            Assert.InRange(far, 625, 645);

            // One thousandth of a degree along a meridian is about 111 m.
            var near = GisHelper.CalcDistance(new Location(55.0, 37.0), new Location(55.001, 37.0));
            // Equal with precision 3 rounds both values to three decimals, so any result from
            // 0.1105 to 0.1115 km passes.
            Assert.Equal(0.111, near, 3);
        }

        [Fact]
        public void AgroAreaOfPolygonAndRectangle()
        {
            // A diamond inside a box of 0.001 degrees at latitude 55 (about 111 m by 64 m): half the box.
            var diamond = new[] { new Location(55.0, 37.0005), new Location(55.0005, 37.001), new Location(55.001, 37.0005), new Location(55.0005, 37.0) };
            IList<AcAreaCalculationData> segments;
            // The area comes back in hectares as a nullable value, and the out list holds the
            // strips later used to clip tracks. Worked: 111 m by about 64 m (0.001 degree of
            // longitude times cos 55) is about 0.71 ha, and the diamond covers half of it, about
            // 0.355 ha.
            var polygon = AgroControlAreaCalculation.CountGeozoneAreaHa(new GeozoneDto { Type = GeozoneType.Polygon, Locations = diamond }, out segments);
            Assert.InRange(polygon.Value, 0.32, 0.39);
            Assert.NotEmpty(segments);

            IList<AcAreaCalculationData> boxSegments;
            var rectangle = AgroControlAreaCalculation.CountGeozoneAreaHa(
                new GeozoneDto { Type = GeozoneType.Rectangle, OuterArea = new Area(55.0, 37.0, 55.001, 37.001) }, out boxSegments);
            Assert.InRange(rectangle.Value, 0.65, 0.78);

            // A slanting 6 m wide track through the diamond: clipped to the diamond's strips it
            // covers less than the whole track.
            var track = new List<AcSensorPeriod> { new AcSensorPeriod { NavigationPoints = new[] { new Location(54.9995, 36.9995), new Location(55.0015, 37.0015) } } };
            IList<AcAreaCalculationData> trackSegments;
            // With null segments the track is not clipped. Worked: it spans 0.002 degrees each
            // way, about 222 m north and 127 m east, so it is about 256 m long; at 6 m wide that
            // is about 1535 m², or 0.15 ha.
            var whole = AgroControlAreaCalculation.CountTrackAreaHa(track, 6, null, out trackSegments);
            var inside = AgroControlAreaCalculation.CountTrackAreaHa(track, 6, segments, out trackSegments);
            Assert.InRange(whole.Value, 0.1, 0.17);
            Assert.InRange(inside.Value, 0.2 * whole.Value, 0.5 * whole.Value);

            // Clipped to the rectangle's strips, whose west and east edges lie on the scan line's ends.
            var inBox = AgroControlAreaCalculation.CountTrackAreaHa(track, 6, boxSegments, out trackSegments);
            Assert.InRange(inBox.Value, 0.2 * whole.Value, whole.Value);
            // A Tunnel geozone gets no area: the call returns null.
            Assert.Null(AgroControlAreaCalculation.CountGeozoneAreaHa(new GeozoneDto { Type = GeozoneType.Tunnel }, out segments));
        }

        [Fact]
        public void BitHelperReadsAndBuildsBytes()
        {
            // Bit 7 for GetBitFromByte and bit 0 for GetBit both find the top bit of 0x80, so the
            // two helpers count bits from opposite ends.
            Assert.True(BitHelper.GetBitFromByte(0x80, 7));
            Assert.True(BitHelper.GetBit(0x80, 0));
            Assert.False(BitHelper.GetBit(0x80, 7));
            // The pattern is symmetric, so it checks the packing but fixes no bit order.
            Assert.Equal(0x81, BitHelper.BoolArrayToByte(new[] { true, false, false, false, false, false, false, true }));
            Assert.Throws<ArgumentException>(() => BitHelper.BoolArrayToByte(new bool[7]));
            Assert.Throws<ArgumentOutOfRangeException>(() => BitHelper.GetBit(0, 8));
        }

        [Fact]
        public void ProfileRepairerKeepsSixteenAnalogChannels()
        {
            var channels = string.Concat(Enumerable.Range(0, 20).Select(i => "<AinChannelInfo N=\"" + i + "\"/>"));
            var sensors = "<Sensors><SensorBase><Options><AinCollection>" + channels + "</AinCollection></Options></SensorBase></Sensors>";
            var repaired = ProfileRepairerFactory.CreateRepairer("<DeviceProfile>" + sensors + "</DeviceProfile>").Repair();
            Assert.Equal(16, XDocument.Parse(repaired).Descendants("AinChannelInfo").Count());

            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(path, "<Profiles><DeviceProfile>" + sensors + "</DeviceProfile></Profiles>");
            // Given a path, Repair rewrites the file in place and returns an empty string instead
            // of the XML.
            Assert.Equal(string.Empty, ProfileRepairerFactory.CreateRepairer(path).Repair());
            Assert.Equal(16, XDocument.Load(path).Descendants("AinChannelInfo").Count());
            File.Delete(path);

            // A .txt name gets no repairer at all.
            Assert.Null(ProfileRepairerFactory.CreateRepairer("profile.txt"));
        }

        [Fact]
        public void ErrorLogWritesTheErrorAndSkipsPortErrors()
        {
            Exception seen = null;
            ErrorLogClass.GetError = ex => seen = ex;
            var marker = Guid.NewGuid().ToString();
            ErrorLogClass.OnGetError(new InvalidOperationException(marker));
            // This COM port IOException still reaches the handler, so seen ends as this exception,
            // but its text must not be written to the log.
            ErrorLogClass.OnGetError(new IOException("COM7 " + marker + "-port"));
            // GetError is static; resetting it keeps the capturing lambda out of other tests.
            ErrorLogClass.GetError = null;

            var log = File.ReadAllText("ErrorLog.log");
            Assert.Contains(marker, log);
            Assert.DoesNotContain(marker + "-port", log);
            Assert.IsType<IOException>(seen);
        }
    }
}
