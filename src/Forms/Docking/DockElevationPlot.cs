/*
 * Draws a side profile of the planned route: route altitude above sea level as a green line over a
 * brown filled terrain area, both plotted against distance along the route. The constructor
 * subscribes to the map's route event. SetRoute cuts each leg into samples, looks up the terrain
 * height at each one, and hands three parallel lists to the UI thread. There the lists are swapped
 * in together and the picture box is repainted. On every paint, Draw fits the current lists to the
 * box size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DarkUI.Docking;
using Utilities;

namespace torsaFen.Forms.Docking
{
    /// <summary>
    /// The planned route's altitude above sea level against the terrain under it, along the route's length. It
    /// follows DockMap.OnFlightRouteGenerated; route altitudes are relative to home, whose height is the mission's
    /// home altitude.
    /// </summary>
    internal class DockElevationPlot : DarkToolWindow
    {
        /// <summary>
        /// This is the target gap between samples along a leg. A leg is cut into floor(leg / 50)
        /// equal steps, with a minimum of one.
        /// </summary>
        const double SampleSpacing = 50;
        readonly PictureBox _plot = new PictureBox { Dock = DockStyle.Fill, BackColor = Color.FromArgb(60, 63, 65) };
        /// <summary>
        /// The three lists are parallel, so index i of each describes the same sample. They are
        /// only ever replaced as whole lists, never edited in place, so Draw never sees a
        /// half-built set.
        /// </summary>
        List<double> _distance = new List<double>(), _route = new List<double>(), _terrain = new List<double>();

        public DockElevationPlot()
        {
            Controls.Add(_plot);
            DefaultDockArea = DarkDockArea.Bottom;
            DockText = "Elevation";
            SerializationKey = "DockElevationPlot";
            Name = "DockElevationPlot";
            Size = new Size(600, 230);
            _plot.Paint += (s, e) => Draw(e.Graphics, _plot.ClientSize);
            // Repaint on resize because the scaling in Draw depends on the current client size.
            _plot.Resize += (s, e) => _plot.Invalidate();
            MainView._dockMap.OnFlightRouteGenerated += (s, e) => SetRoute(e.Route);
        }

        /// <summary>Samples the route every 50 m: its altitude (home + relative) and the terrain height there.</summary>
        void SetRoute(List<PointLatLngAlt> route)
        {
            double home = MainView.Mission.HomePosition.alt;
            var distance = new List<double>();
            var altitude = new List<double>();
            var terrain = new List<double>();
            double travelled = 0;
            for (int i = 1; i < route.Count; i++)
            {
                PointLatLngAlt a = route[i - 1], b = route[i];
                double leg = a.GetDistance(b);
                // A 130 leg gives 2 steps, with samples at 0, 65 and 130 along it. A 30 leg still
                // gets 1 step, which means just its two ends.
                int steps = Math.Max(1, (int)(leg / SampleSpacing));
                for (int s = 0; s <= steps; s++)
                {
                    // Each leg after the first starts where the previous one ended. That point is
                    // already sampled, so skipping it avoids a repeated distance.
                    if (s == 0 && i > 1) continue;
                    double f = (double)s / steps;
                    // Latitude and longitude are interpolated linearly between the leg's ends, and
                    // the terrain is looked up at that point.
                    var ground = srtm.getAltitude(a.Lat + (b.Lat - a.Lat) * f, a.Lng + (b.Lng - a.Lng) * f, 16);
                    distance.Add(travelled + leg * f);
                    // Relative altitudes are interpolated first and then lifted by home. For
                    // example, home 120, a.Alt 50, b.Alt 100 and f 0.5 give 195.
                    altitude.Add(home + a.Alt + (b.Alt - a.Alt) * f);
                    // NaN marks a point with no terrain data; Draw leaves such points out of both
                    // the scale and the ground shape.
                    terrain.Add(ground == srtm.altresponce.Invalid ? double.NaN : ground.alt);
                }
                travelled += leg;
            }
            // Everything is built in locals and assigned together on the UI thread, so a paint in
            // between sees either the old route or the new one, never a mix.
            this.BeginInvokeIfRequired(() =>
            {
                _distance = distance;
                _route = altitude;
                _terrain = terrain;
                _plot.Invalidate();
            });
        }

        void Draw(Graphics g, Size size)
        {
            g.Clear(_plot.BackColor);
            var units = MainView.UnitsConverter;
            var font = Font;
            // An empty route or a one-point route produces no samples, and a line needs at least
            // two points.
            if (_distance.Count < 2)
            {
                g.DrawString("No route", font, Brushes.Gray, 10, 10);
                return;
            }
            // The vertical scale covers the route and any known terrain. The route list is
            // non-empty here, so Min and Max have values.
            var heights = _route.Concat(_terrain.Where(t => !double.IsNaN(t))).ToList();
            // The range is rounded outward to tens with 10 extra on each side. Heights of 123 to
            // 187 give 110 to 200, and max is always above min, so the division in the mapping
            // below is safe.
            double min = Math.Floor(heights.Min() / 10) * 10 - 10, max = Math.Ceiling(heights.Max() / 10) * 10 + 10;
            // This is at least 1 so that a route whose points all coincide does not divide by
            // zero.
            double length = Math.Max(1, _distance.Last());
            // The plot leaves 50 px on the left for the height labels and 20 px at the bottom for
            // the length label, and never shrinks below 1 px.
            var area = new RectangleF(50, 10, Math.Max(1, size.Width - 60), Math.Max(1, size.Height - 30));
            // This maps a sample index and a height to pixels. x is proportional to distance; y is
            // flipped so higher values are drawn higher.
            Func<int, double, PointF> at = (i, h) => new PointF(area.X + (float)(_distance[i] / length) * area.Width, area.Bottom - (float)((h - min) / (max - min)) * area.Height);

            using (var axis = new Pen(Color.Gray))
            {
                g.DrawRectangle(axis, area.X, area.Y, area.Width, area.Height);
                g.DrawString(units.AltitudeToDisplayUnits(max).ToString("0") + " " + units.GetAltitudeUnits, font, Brushes.LightGray, 2, area.Y);
                g.DrawString(units.AltitudeToDisplayUnits(min).ToString("0") + " " + units.GetAltitudeUnits, font, Brushes.LightGray, 2, area.Bottom - font.Height);
                g.DrawString(units.DistanceToDisplayUnits(length).ToString("0") + " " + units.GetDistanceUnits, font, Brushes.LightGray, area.Right - 60, area.Bottom + 2);
            }
            var ground = new List<PointF>();
            // Only samples with terrain data join the ground line, so gaps in the data are bridged
            // by straight segments.
            for (int i = 0; i < _distance.Count; i++)
                if (!double.IsNaN(_terrain[i])) ground.Add(at(i, _terrain[i]));
            if (ground.Count > 1)
            {
                // Two corners on the bottom edge close the terrain line into a polygon, so the
                // fill covers everything below the ground.
                var fill = new List<PointF>(ground) { new PointF(ground.Last().X, area.Bottom), new PointF(ground[0].X, area.Bottom) };
                using (var brush = new SolidBrush(Color.FromArgb(120, 139, 90, 43)))
                    g.FillPolygon(brush, fill.ToArray());
            }
            using (var pen = new Pen(Color.LimeGreen, 2))
                g.DrawLines(pen, Enumerable.Range(0, _distance.Count).Select(i => at(i, _route[i])).ToArray());
        }
    }
}
