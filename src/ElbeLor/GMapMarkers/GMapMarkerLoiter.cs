/*
 * Draws a loiter waypoint: a dark dot with a caption, a dashed orange circle scaled to the map, an
 * arrow for the direction of turn, and an optional yaw line. An editable marker also draws a
 * handle on the circle. OnRender stores where that handle is, RadiusPicker hit-tests it, and
 * DragRadius resets the radius from the dragged position. m_loiterRadius is public, so the caller
 * can read the new radius after a drag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// A loiter point with its circle (radius in metres; negative circles counter-clockwise, 0 draws none) and,
    /// when the yaw is a number, a line in that direction. An editable marker has a handle on its circle that
    /// drags the radius.
    /// </summary>
    public class GMapMarkerLoiter : GMapMarker
    {
        /// <summary>
        /// The radius of the centre dot in pixels, not the radius of the loiter circle.
        /// </summary>
        const int Radius = 10;
        readonly string m_caption;
        readonly float m_yaw;
        readonly bool m_editable;
        /// <summary>
        /// Set only while rendering, so it is not updated when the circle is too small to draw or
        /// the marker is not editable.
        /// </summary>
        GPoint m_radiusScroller;

        /// <summary>
        /// Metres. The sign gives the direction of turn (negative means counter-clockwise), and 0
        /// means no circle is drawn.
        /// </summary>
        public float m_loiterRadius;

        public GMapMarkerLoiter(PointLatLng p, double radius, int wpno, string caption, float yaw, bool editable) : base(p)
        {
            m_loiterRadius = (float)radius;
            m_caption = caption;
            m_yaw = yaw;
            m_editable = editable;
            Size = new Size(Radius * 2, Radius * 2);
        }

        public bool RadiusPicker(int x, int y, int picker_offset = 15)
        {
            // Markers that are not editable never report a hit on the radius handle.
            if (!m_editable) return false;
            return Math.Abs(x - m_radiusScroller.X) < picker_offset && Math.Abs(y - m_radiusScroller.Y) < picker_offset;
        }

        /// <summary>Sets the radius to the distance of a point, keeping the direction of turn.</summary>
        public void DragRadius(PointLatLng pnew)
        {
            // The radius becomes the distance GetDistance returns from the loiter centre to the
            // dragged point.
            double distance = new Utilities.PointLatLngAlt(Position).GetDistance(new Utilities.PointLatLngAlt(pnew));
            // The distance is floored to whole units and the old sign is kept. For example, a
            // radius of -50 dragged to a point 72.6 away becomes -72.
            m_loiterRadius = (float)Math.Floor(distance) * (m_loiterRadius < 0 ? -1 : 1);
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            var p = LocalPosition;
            if (Overlay?.Control != null && m_loiterRadius != 0)
            {
                var control = Overlay.Control;
                // GMap's projection distance is in kilometres, so × 1000 gives the metres spanned
                // by the control's width.
                double mapScale = control.MapProvider.Projection.GetDistance(control.FromLocalToLatLng(0, 0), control.FromLocalToLatLng(control.Width, 0)) * 1000.0;
                // Convert metres to pixels. For example, an 800 px wide control spanning 400 m
                // gives 2 px per metre, so a 50 m radius is drawn as 100 px.
                int r = (int)(control.Width / mapScale * Math.Abs(m_loiterRadius));
                // A circle smaller than one pixel is skipped, together with its arrow and handle.
                if (r > 0)
                {
                    using (var pen = new Pen(Color.Orange, 2) { DashStyle = DashStyle.Dash })
                        g.DrawEllipse(pen, p.X - r, p.Y - r, r * 2, r * 2);
                    // The arrow head on top of the circle shows the direction of turn.
                    int dir = m_loiterRadius > 0 ? 1 : -1;
                    g.FillPolygon(Brushes.Orange, new[] { new Point(p.X + dir * 6, p.Y - r), new Point(p.X - dir * 2, p.Y - r - 5), new Point(p.X - dir * 2, p.Y - r + 5) });
                    if (m_editable)
                    {
                        // The drag handle sits at the rightmost point of the circle.
                        m_radiusScroller = new GPoint(p.X + r, p.Y);
                        g.FillEllipse(Brushes.White, p.X + r - 6, p.Y - 6, 12, 12);
                    }
                }
            }
            // NaN yaw means no heading is given, so no yaw line is drawn.
            if (!float.IsNaN(m_yaw))
            {
                // Screen angle 0 points right and y grows downward, so subtracting 90° makes yaw 0
                // point up and yaw 90 point right; the 30 px line then turns clockwise with yaw.
                double a = (m_yaw - 90) * Math.PI / 180;
                using (var pen = new Pen(Color.Yellow, 2) { EndCap = LineCap.ArrowAnchor })
                    g.DrawLine(pen, p.X, p.Y, p.X + (float)Math.Cos(a) * 30, p.Y + (float)Math.Sin(a) * 30);
            }
            // The dot and caption are drawn last so they cover the circle and the yaw line.
            using (var fill = new SolidBrush(Color.FromArgb(200, Color.Black)))
                g.FillEllipse(fill, p.X - Radius, p.Y - Radius, Radius * 2, Radius * 2);
            g.DrawEllipse(Pens.Orange, p.X - Radius, p.Y - Radius, Radius * 2, Radius * 2);
            using (var font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold))
            {
                var size = g.MeasureString(m_caption, font);
                g.DrawString(m_caption, font, Brushes.White, p.X - size.Width / 2, p.Y - size.Height / 2);
            }
        }
    }
}
