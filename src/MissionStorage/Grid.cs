using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Flight paths for survey and corridor items. Each lane gives the points S (start, lead-in before the area),
    /// SM (camera on), M (photo points inside, full grids only), ME (camera off) and E (end, overshoot past the
    /// area); with no lead-in or overshoot S and E repeat SM and ME.
    /// </summary>
    public static class Grid
    {
        /// <summary>
        /// Mean Earth radius in metres; the local frame treats the Earth as a sphere.
        /// </summary>
        const double EarthRadius = 6371000;

        /// <summary>Converts between degrees and metres east/north of an origin.</summary>
        class LocalFrame
        {
            readonly PointLatLngAlt _origin;
            readonly double _cos;

            public LocalFrame(double lat, double lng)
            {
                _origin = new PointLatLngAlt(lat, lng);
                // East distances shrink with the cosine of the origin's latitude. The cosine is
                // fixed at the origin, so error grows with distance north or south of it.
                _cos = Math.Cos(lat * Math.PI / 180);
            }

            public double[] ToLocal(PointLatLngAlt p) => new[]
            {
                (p.Lng - _origin.Lng) * Math.PI / 180 * EarthRadius * _cos,
                (p.Lat - _origin.Lat) * Math.PI / 180 * EarthRadius
            };

            public PointLatLngAlt ToGlobal(double x, double y, double alt, string tag)
            {
                var p = _origin.gps_offset(x, y);
                // Every generated point gets the same altitude; only position and tag differ.
                p.Alt = alt;
                p.Tag = tag;
                return p;
            }
        }

        public static List<PointLatLngAlt> CreateGrid(List<PointLatLngAlt> polygon, double altitude, double laneSpacing, double triggerDistance, double angle,
            double overshoot1, double overshoot2, int laneSeparation, float leadIn, int startPoint, PointLatLngAlt lastPoint, byte frame)
        {
            // The same path with pointSpacing 0, so no M points are produced.
            return Lawnmower(polygon, altitude, laneSpacing, 0, angle, overshoot1, overshoot2, laneSeparation, leadIn, startPoint, lastPoint);
        }

        /// <summary>As CreateGrid, with an M point every pointSpacing metres along each lane.</summary>
        public static List<PointLatLngAlt> CreateGridFull(List<PointLatLngAlt> polygon, double altitude, double laneSpacing, double triggerDistance, double pointSpacing,
            double angle, double overshoot1, double overshoot2, int laneSeparation, float leadIn, int startPoint, PointLatLngAlt lastPoint, byte frame)
        {
            return Lawnmower(polygon, altitude, laneSpacing, pointSpacing, angle, overshoot1, overshoot2, laneSeparation, leadIn, startPoint, lastPoint);
        }

        /// <summary>
        /// Parallel lanes across the polygon, laneSpacing apart, running at angle degrees from north, flown back and
        /// forth. laneSeparation leaves that many lanes between two flown one after the other (the skipped ones
        /// follow on later passes); startPoint 0-3 picks the entry corner, -1 the corner nearest lastPoint.
        /// </summary>
        static List<PointLatLngAlt> Lawnmower(List<PointLatLngAlt> polygon, double altitude, double laneSpacing, double pointSpacing, double angle,
            double overshoot1, double overshoot2, int laneSeparation, double leadIn, int startPoint, PointLatLngAlt lastPoint)
        {
            var result = new List<PointLatLngAlt>();
            if (polygon == null || polygon.Count < 3 || laneSpacing <= 0) return result;
            // The frame's origin is the mean of the vertices, which keeps local distances short.
            var frame = new LocalFrame(polygon.Average(p => p.Lat), polygon.Average(p => p.Lng));
            var local = polygon.Select(frame.ToLocal).ToList();
            double rad = angle * Math.PI / 180;
            // along is the lane direction: angle 0 gives (0, 1), north, and 90 gives (1, 0), east.
            // across is along turned 90° clockwise.
            double[] along = { Math.Sin(rad), Math.Cos(rad) };
            double[] across = { Math.Cos(rad), -Math.Sin(rad) };
            Func<double[], double[], double> dot = (u, v) => u[0] * v[0] + u[1] * v[1];

            double min = local.Min(p => dot(p, across)), max = local.Max(p => dot(p, across));
            var lanes = new List<double[]>();
            // The first lane sits half a spacing inside the polygon. An across extent of 100 m
            // with spacing 30 gives lanes at 15, 45 and 75 m.
            for (double offset = min + laneSpacing / 2; offset < max; offset += laneSpacing)
            {
                var hits = new List<double>();
                for (int i = 0; i < local.Count; i++)
                {
                    double[] a = local[i], b = local[(i + 1) % local.Count];
                    double da = dot(a, across) - offset, db = dot(b, across) - offset;
                    // Skips edges that stay on one side of the lane line or run parallel to it. A
                    // vertex exactly on the line counts as the non-positive side.
                    if (da == db || (da > 0) == (db > 0)) continue;
                    // The fraction along the edge where it meets the line: da = 2 and db = -6 give
                    // t = 0.25.
                    double t = da / (da - db);
                    hits.Add(dot(a, along) + t * (dot(b, along) - dot(a, along)));
                }
                // A lane that meets the polygon in fewer than two places is dropped.
                if (hits.Count < 2) continue;
                // Only the outermost hits are kept, so in a concave polygon a lane spans any gap
                // between them. Each lane is stored as {offset, start, end}.
                lanes.Add(new[] { offset, hits.Min(), hits.Max() });
            }
            if (lanes.Count == 0) return result;

            var order = new List<int>();
            // 7 lanes with laneSeparation 1 give step 2 and the order 0, 2, 4, 6, 1, 3, 5. A
            // negative laneSeparation counts as 0.
            int step = Math.Max(0, laneSeparation) + 1;
            for (int first = 0; first < step; first++)
                for (int i = first; i < lanes.Count; i += step) order.Add(i);

            if (startPoint == -1 && lastPoint != null)
            {
                double[] last = frame.ToLocal(lastPoint);
                double best = double.MaxValue;
                for (int corner = 0; corner < 4; corner++)
                {
                    // Bit 2 of a corner picks the last lane of the order, which is then reversed
                    // to come first. Bit 1 picks the lane's far end, so the first lane is flown
                    // backward.
                    var lane = lanes[(corner & 2) != 0 ? order.Last() : order.First()];
                    double s = (corner & 1) != 0 ? lane[2] : lane[1];
                    double dx = lane[0] * across[0] + s * along[0] - last[0], dy = lane[0] * across[1] + s * along[1] - last[1];
                    // Squared distances are compared, which picks the same corner as true
                    // distances.
                    if (dx * dx + dy * dy < best) { best = dx * dx + dy * dy; startPoint = corner; }
                }
            }
            // -1 without a lastPoint, or any other negative value, falls back to corner 0. Only
            // bits 0 and 1 are read, so 4 behaves as 0.
            if (startPoint < 0) startPoint = 0;
            if ((startPoint & 2) != 0) order.Reverse();
            bool forward = (startPoint & 1) == 0;

            foreach (int index in order)
            {
                var lane = lanes[index];
                double begin = forward ? lane[1] : lane[2], end = forward ? lane[2] : lane[1];
                // sign is +1 when flying from start to end and -1 when flying back.
                double sign = forward ? 1 : -1;
                Func<double, string, PointLatLngAlt> at = (s, tag) =>
                    frame.ToGlobal(lane[0] * across[0] + s * along[0], lane[0] * across[1] + s * along[1], altitude, tag);
                // S lies leadIn metres before SM, against the direction of flight; with leadIn 0
                // the two coincide.
                result.Add(at(begin - sign * leadIn, "S"));
                result.Add(at(begin, "SM"));
                if (pointSpacing > 0)
                    for (double s = pointSpacing; s < Math.Abs(end - begin); s += pointSpacing)
                        result.Add(at(begin + sign * s, "M"));
                result.Add(at(end, "ME"));
                // E lies overshoot1 metres past ME in the direction of flight.
                result.Add(at(end + sign * overshoot1, "E"));
                // Direction alternates with each lane in flight order, not by lane index.
                forward = !forward;
            }
            return result;
        }

        /// <summary>One pass along the centre line, reversed for an odd startPoint.</summary>
        public static List<PointLatLngAlt> CreatePath(List<PointLatLngAlt> centreline, double altitude, float width, double overshoot, int startPoint, byte frame)
        {
            var result = new List<PointLatLngAlt>();
            if (centreline == null || centreline.Count < 2) return result;
            var frameLocal = new LocalFrame(centreline[0].Lat, centreline[0].Lng);
            var line = centreline.Select(frameLocal.ToLocal).ToList();
            // A negative odd startPoint gives -1 from %, so it does not reverse the line.
            if (startPoint % 2 == 1) line.Reverse();
            AddPass(result, line, 0, altitude, overshoot, frameLocal);
            return result;
        }

        /// <summary>Passes spacing apart across the corridor's width, flown back and forth, reversed for an odd startPoint.</summary>
        public static List<PointLatLngAlt> CreateCorridor(List<PointLatLngAlt> centreline, double altitude, double laneSpacing, float width, double overshoot, int startPoint, byte frame)
        {
            var result = new List<PointLatLngAlt>();
            if (centreline == null || centreline.Count < 2) return result;
            var frameLocal = new LocalFrame(centreline[0].Lat, centreline[0].Lng);
            var line = centreline.Select(frameLocal.ToLocal).ToList();
            if (startPoint % 2 == 1) line.Reverse();
            // The number of passes is width / spacing rounded down, at least one: width 50 with
            // spacing 20 gives 2.
            int passes = laneSpacing > 0 ? Math.Max(1, (int)Math.Floor(width / laneSpacing)) : 1;
            // Each pass sits at the centre of an equal strip: width 50 with 2 passes gives offsets
            // -12.5 and 12.5.
            var offsets = Enumerable.Range(0, passes).Select(i => -width / 2.0 + width / (2.0 * passes) * (2 * i + 1)).ToList();
            // A startPoint of 2 or more starts from the opposite side of the corridor.
            if (startPoint >= 2) offsets.Reverse();
            for (int i = 0; i < offsets.Count; i++)
            {
                var pass = new List<double[]>(line);
                if (i % 2 == 1) pass.Reverse();
                // Reversing a pass flips its right-hand side, so the offset is negated to keep the
                // pass where its strip lies.
                AddPass(result, pass, i % 2 == 1 ? -offsets[i] : offsets[i], altitude, overshoot, frameLocal);
            }
            return result;
        }

        /// <summary>A polyline shifted sideways by offset metres (to the right of its direction), with overshoot at both ends.</summary>
        static void AddPass(List<PointLatLngAlt> result, List<double[]> line, double offset, double altitude, double overshoot, LocalFrame frame)
        {
            var shifted = new List<double[]>();
            for (int i = 0; i < line.Count; i++)
            {
                // The direction at each vertex runs from its previous neighbour to its next one;
                // the end vertices use their single neighbour.
                double[] prev = line[Math.Max(0, i - 1)], next = line[Math.Min(line.Count - 1, i + 1)];
                double dx = next[0] - prev[0], dy = next[1] - prev[1], len = Math.Sqrt(dx * dx + dy * dy);
                // Repeated points give no direction and stay unshifted.
                if (len == 0) { shifted.Add(line[i]); continue; }
                // (dy, -dx) is the right-hand normal: heading north, the shift is east.
                shifted.Add(new[] { line[i][0] + dy / len * offset, line[i][1] - dx / len * offset });
            }
            Func<double[], double[], double, double[]> extend = (from, to, d) =>
            {
                double dx = to[0] - from[0], dy = to[1] - from[1], len = Math.Sqrt(dx * dx + dy * dy);
                // Moves d metres past to, along the direction from → to. A zero-length step leaves
                // to where it is.
                return len == 0 ? to : new[] { to[0] + dx / len * d, to[1] + dy / len * d };
            };
            // shifted[1] and the second-to-last point exist because both callers pass at least two
            // points. S extends the first point backward and E the last point forward.
            double[] s = extend(shifted[1], shifted[0], overshoot), e = extend(shifted[shifted.Count - 2], shifted[shifted.Count - 1], overshoot);
            result.Add(frame.ToGlobal(s[0], s[1], altitude, "S"));
            result.Add(frame.ToGlobal(shifted[0][0], shifted[0][1], altitude, "SM"));
            for (int i = 1; i < shifted.Count - 1; i++)
                result.Add(frame.ToGlobal(shifted[i][0], shifted[i][1], altitude, "M"));
            result.Add(frame.ToGlobal(shifted[shifted.Count - 1][0], shifted[shifted.Count - 1][1], altitude, "ME"));
            result.Add(frame.ToGlobal(e[0], e[1], altitude, "E"));
        }

        /// <summary>The photo positions of a grid (its SM, M and ME points); images is set to their number.</summary>
        public static List<PointLatLngAlt> GenerateFootprintPoints(List<PointLatLngAlt> grid, ref int images)
        {
            // Only exact tags count. S and E, the lead-in and overshoot points, are not photo
            // positions.
            var points = grid.Where(p => p.Tag == "SM" || p.Tag == "M" || p.Tag == "ME").ToList();
            images = points.Count;
            return points;
        }
    }
}
