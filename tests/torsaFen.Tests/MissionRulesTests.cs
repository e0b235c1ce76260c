/*
 * Checks mission rules that run without a window: geofence violations along a leg, survey grid and
 * corridor geometry, polygon area, flight time home and the value dialog's input check. Fences and
 * areas are laid around one fixed Centre with gps_offset, whose offsets the asserted distances
 * show to be metres. The survey area is 400 m by 300 m, with the lanes running along its 300 m
 * side.
 */
using System.Collections.Generic;
using System.Linq;
using torsaFen.Forms.Dialogs;
using torsaFen.MissionStorage;
using Utilities;
using Xunit;
using static MAVLink;

namespace torsaFen.Tests
{
    public class MissionRulesTests
    {
        static readonly PointLatLngAlt Centre = new PointLatLngAlt(51, 10);

        /// <summary>
        /// Polygon fence built from Centre and 500. Its Waypoint supplies only the kind (inclusion
        /// or exclusion) and the position.
        /// </summary>
        static GeoFence Polygon(MAV_CMD kind) =>
            new GeoFence(Centre, 500) { Waypoint = new Locationwp { id = (ushort)kind, lat = Centre.Lat, lng = Centre.Lng } };

        /// <summary>
        /// Circle fence made from a single item at Centre with 300 in p1.
        /// </summary>
        static GeoFence Circle(MAV_CMD kind) =>
            new GeoFence(new Locationwp { id = (ushort)kind, lat = Centre.Lat, lng = Centre.Lng, p1 = 300 });

        [Fact]
        public void Geofence_InclusionIsBrokenByLeavingIt()
        {
            // A point 100 m from Centre lies inside both fences and a point 900 m away lies
            // outside both. The leg to the far point therefore leaves the inclusion fence.
            var inside = Centre.gps_offset(100, 0);
            var outside = Centre.gps_offset(900, 0);
            foreach (var fence in new[] { Polygon(MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION), Circle(MAV_CMD.FENCE_CIRCLE_INCLUSION) })
            {
                Assert.False(fence.CheckGeofenceViolationVector(Centre, inside));
                Assert.True(fence.CheckGeofenceViolationVector(Centre, outside));
            }
        }

        [Fact]
        public void Geofence_ExclusionIsBrokenByCrossingIt()
        {
            var west = Centre.gps_offset(-900, 0);
            var east = Centre.gps_offset(900, 0);
            var north = Centre.gps_offset(-900, 900);
            foreach (var fence in new[] { Polygon(MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION), Circle(MAV_CMD.FENCE_CIRCLE_EXCLUSION) })
            {
                // For exclusion fences the whole leg matters, not just its end. West to east
                // passes through Centre and violates. West to a point 900 m north of west stays
                // 900 m off and does not. A leg ending 50 m east and 50 m north of Centre ends
                // inside.
                Assert.True(fence.CheckGeofenceViolationVector(west, east));
                Assert.False(fence.CheckGeofenceViolationVector(west, north));
                Assert.True(fence.CheckGeofenceViolationVector(west, Centre.gps_offset(50, 50)));
            }
        }

        [Fact]
        public void SurveyGrid_LanesCoverTheAreaAtTheSpacing()
        {
            var area = new List<PointLatLngAlt> { Centre, Centre.gps_offset(400, 0), Centre.gps_offset(400, 300), Centre.gps_offset(0, 300) };
            // With lanes 50 m apart across the 400 m side, the grid has 8 lanes, each starting
            // with an SM point.
            var grid = Grid.CreateGrid(area, 100, 50, 20, 0, 30, 30, 0, 30, 0, null, 3);

            var starts = grid.Where(p => p.Tag == "SM").ToList();
            Assert.Equal(8, starts.Count);
            Assert.All(grid, p => Assert.Equal(100, p.Alt));
            // Each lane is a run of S, SM, ME, E points. grid[1] to grid[2] is the first lane's SM
            // to ME over the full 300 m, and grid[2] to grid[3] is the 30 m run past the area.
            // grid[5] and grid[6] are the second lane's SM and ME, flown the other way.
            Assert.Equal(new[] { "S", "SM", "ME", "E" }, grid.Take(4).Select(p => p.Tag));
            // Lanes run north-south, 50 m apart, flown back and forth, overshooting the area by 30 m.
            Assert.Equal(50, starts[0].GetDistance(new PointLatLngAlt(starts[0].Lat, starts[1].Lng)), 0);
            Assert.Equal(300, grid[1].GetDistance(grid[2]), 0);
            Assert.Equal(30, grid[2].GetDistance(grid[3]), 0);
            Assert.True(grid[1].Lat < grid[2].Lat);
            Assert.True(grid[5].Lat > grid[6].Lat);

            int images = 0;
            // CreateGridFull takes one more argument than CreateGrid. GenerateFootprintPoints
            // returns one footprint per image and adds them to images, which here comes to 16 per
            // lane over 8 lanes.
            var full = Grid.CreateGridFull(area, 100, 50, 20, 20, 0, 30, 30, 0, 30, 0, null, 3);
            var footprints = Grid.GenerateFootprintPoints(full, ref images);
            Assert.Equal(footprints.Count, images);
            Assert.Equal(8 * 16, images);
        }

        [Fact]
        public void Corridor_PassesFollowTheCentreLine()
        {
            var line = new List<PointLatLngAlt> { Centre, Centre.gps_offset(0, 500) };
            // A single pass along the 500 m line: its SM and ME points lie at the line's two ends.
            var single = Grid.CreatePath(line, 80, 100, 0, 0, 3);
            Assert.Equal(500, single.First(p => p.Tag == "SM").GetDistance(single.First(p => p.Tag == "ME")), 0);

            // With two passes, the first pass's start and the last pass's end are 50 m apart, so
            // the second pass comes back along a parallel line.
            var passes = Grid.CreateCorridor(line, 80, 50, 100, 0, 0, 3);
            Assert.Equal(2, passes.Count(p => p.Tag == "SM"));
            Assert.Equal(50, passes.First(p => p.Tag == "SM").GetDistance(passes.Last(p => p.Tag == "ME")), 0);
        }

        [Fact]
        public void PolygonArea_LeavesTheCallersListAsItWas()
        {
            var open = new List<PointLatLngAlt> { Centre, Centre.gps_offset(400, 0), Centre.gps_offset(400, 300), Centre.gps_offset(0, 300) };
            var closed = open.Concat(new[] { Centre }).ToList();
            var single = new List<PointLatLngAlt> { Centre };

            // 400 m by 300 m is 120,000 square metres, and the range allows for the offsets being
            // geodesic. Repeating the first point at the end gives the same area, a single point
            // gives 0, and the counts below show the input lists are left unchanged.
            Assert.InRange(GridHelpers.CalculatePolygonArea(open), 119000, 121000);
            Assert.Equal(GridHelpers.CalculatePolygonArea(open), GridHelpers.CalculatePolygonArea(closed), 3);
            Assert.Equal(0, GridHelpers.CalculatePolygonArea(single));
            Assert.Equal(4, open.Count);
            Assert.Equal(5, closed.Count);
            Assert.Single(single);
        }

        [Fact]
        public void FlightTimeHome_WithNoCrosswindIsDistanceOverGroundSpeed()
        {
            // At sea level the apparent airspeed is the airspeed, so 1000 m at 20 m/s take 50 s.
            Assert.Equal(50, CurrentState.ComputeFlightTimeToHome(0, 20, 0, 0, 90, 1000), 0);
            // Wind straight along the course gives what the slightest crosswind beside it gives.
            double along = CurrentState.ComputeFlightTimeToHome(0, 20, 90, 5, 90, 1000);
            Assert.True(along > 0);
            Assert.Equal(CurrentState.ComputeFlightTimeToHome(0, 20, 90.01, 5, 90, 1000), along, 1);
        }

        [Theory]
        [InlineData("12", 1, 65000, true, false, true)]
        [InlineData("12,5", -999, 999, true, true, true)]
        [InlineData("12.5", 1, 65000, true, false, false)]
        [InlineData("0", 1, 65000, true, false, false)]
        [InlineData("abc", float.MinValue, float.MaxValue, true, false, false)]
        [InlineData("abc", float.MinValue, float.MaxValue, false, false, true)]
        public void ValueDialog_AcceptsOnlyValuesInRange(string text, float min, float max, bool numeric, bool allowDecimals, bool accepted)
        {
            // Check returns null when the text is accepted and something else otherwise. 12 within
            // 1..65000 passes, and 12,5 passes where decimals are allowed. 12.5 fails where they
            // are not, and 0 falls below the minimum 1. abc fails as a number but passes when
            // numeric is false.
            Assert.Equal(accepted, ValueInputDialog.Check(text, min, max, numeric, allowDecimals) == null);
        }
    }
}
