using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// A geofence: a polygon (FENCE_POLYGON_VERTEX_*, vertices in Bounds) or a circle (FENCE_CIRCLE_*, centre in
    /// Waypoint, radius in metres in Waypoint.p1), each an inclusion or an exclusion zone.
    /// </summary>
    public class GeoFence
    {
        public GeoFence() { }

        public GeoFence(Locationwp wp)
        {
            Waypoint = wp;
            // A fence built from one waypoint starts with no vertices. A polygon needs at least
            // three before it can report a violation.
            Bounds = new List<PointLatLngAlt>();
        }

        /// <summary>A square of vertices size metres to each side of p.</summary>
        public GeoFence(PointLatLngAlt p, int size)
        {
            // Four corners in order around p, each size metres east and north of it or against, so
            // a size of 50 gives a 100 m square.
            Bounds = new List<PointLatLngAlt>
            {
                p.gps_offset(-size, -size), p.gps_offset(-size, size), p.gps_offset(size, size), p.gps_offset(size, -size)
            };
        }

        public Locationwp Waypoint { get; set; }
        public string Name { get; set; }
        public List<PointLatLngAlt> Bounds { get; set; } = new List<PointLatLngAlt>();

        /// <summary>
        /// Only the two circle ids make a circle; every other id, including the polygon vertex ids,
        /// is handled as a polygon.
        /// </summary>
        bool IsCircle => Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION || Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION;
        bool IsExclusion => Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION || Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION;

        /// <summary>
        /// Whether the straight flight from one point to another breaks this fence: it enters an exclusion zone, or
        /// leaves (or ends outside) an inclusion zone.
        /// </summary>
        public bool CheckGeofenceViolationVector(PointLatLngAlt from, PointLatLngAlt to)
        {
            var origin = from;
            // Flat metre coordinates around the start point: x is east, scaled by the cosine of
            // its latitude, and y is north. 0.001° of latitude is about 111 m. The result holds
            // only over short distances.
            Func<PointLatLngAlt, double[]> local = p => new[]
            {
                (p.Lng - origin.Lng) * Math.PI / 180 * 6371000 * Math.Cos(origin.Lat * Math.PI / 180),
                (p.Lat - origin.Lat) * Math.PI / 180 * 6371000
            };
            double[] a = local(from), b = local(to);

            if (IsCircle)
            {
                double[] c = local(new PointLatLngAlt(Waypoint.lat, Waypoint.lng));
                // p1 is read as the radius in metres.
                double radius = Waypoint.p1;
                double nearest = DistanceToSegment(c, a, b);
                bool endInside = Math.Sqrt(Sq(b[0] - c[0]) + Sq(b[1] - c[1])) <= radius;
                // An exclusion circle is broken when any point of the segment comes within the
                // radius. For an inclusion circle only the end point is tested.
                return IsExclusion ? nearest <= radius : !endInside;
            }

            // Fewer than three vertices enclose no area, so such a polygon never reports a
            // violation.
            if (Bounds.Count < 3) return false;
            var polygon = Bounds.Select(local).ToList();
            bool crosses = false;
            for (int i = 0; i < polygon.Count; i++)
                if (SegmentsIntersect(a, b, polygon[i], polygon[(i + 1) % polygon.Count])) crosses = true;
            bool toInside = Inside(b, polygon);
            // Crossing any edge counts for both kinds. Otherwise the end point decides: inside
            // breaks an exclusion, outside breaks an inclusion.
            return IsExclusion ? crosses || toInside : crosses || !toInside;
        }

        static double Sq(double v) => v * v;

        static double DistanceToSegment(double[] p, double[] a, double[] b)
        {
            double dx = b[0] - a[0], dy = b[1] - a[1];
            double len = dx * dx + dy * dy;
            // t is clamped to 0..1 so the nearest point stays on the segment. A zero-length
            // segment measures from a.
            double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p[0] - a[0]) * dx + (p[1] - a[1]) * dy) / len));
            return Math.Sqrt(Sq(a[0] + t * dx - p[0]) + Sq(a[1] + t * dy - p[1]));
        }

        static double Cross(double[] o, double[] a, double[] b) => (a[0] - o[0]) * (b[1] - o[1]) - (a[1] - o[1]) * (b[0] - o[0]);

        static bool SegmentsIntersect(double[] p1, double[] p2, double[] q1, double[] q2)
        {
            double d1 = Cross(q1, q2, p1), d2 = Cross(q1, q2, p2), d3 = Cross(p1, p2, q1), d4 = Cross(p1, p2, q2);
            // True when each segment's ends lie on opposite sides of the other's line. An end
            // exactly on a line counts as its non-positive side.
            return (d1 > 0) != (d2 > 0) && (d3 > 0) != (d4 > 0);
        }

        static bool Inside(double[] p, List<double[]> polygon)
        {
            bool inside = false;
            // Even-odd rule: counts the edges crossed by a ray running in +x from p. The first
            // condition makes the two y values differ, so the division never divides by zero.
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
                if ((polygon[i][1] > p[1]) != (polygon[j][1] > p[1]) &&
                    p[0] < (polygon[j][0] - polygon[i][0]) * (p[1] - polygon[i][1]) / (polygon[j][1] - polygon[i][1]) + polygon[i][0])
                    inside = !inside;
            return inside;
        }
    }
}
