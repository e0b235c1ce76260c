/*
 * Draws a mission waypoint as a dark circle with a coloured ring and its caption centred inside.
 * When drawButtons is set, it also draws small up and down triangles to the right. WaypointNumber
 * is kept for callers; rendering uses only the caption.
 */
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// A numbered mission waypoint: a filled circle with its caption ("1", "T", "L", "H"...). With drawButtons
    /// an up and a down arrow beside it show that its altitude can be changed.
    /// </summary>
    public class GMapMarkerWP : GMapMarker
    {
        const int Radius = 10;
        readonly string m_caption;
        readonly Color m_color;

        public GMapMarkerWP(PointLatLng p, int wpno, string caption, Color? color = null) : base(p)
        {
            WaypointNumber = wpno;
            m_caption = caption;
            // With no colour given, the ring is lime green.
            m_color = color ?? Color.LimeGreen;
            // The hit area matches the 20 px circle.
            Size = new Size(Radius * 2, Radius * 2);
        }

        public int WaypointNumber { get; }
        public bool drawButtons { get; set; }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            var p = LocalPosition;
            using (var fill = new SolidBrush(Color.FromArgb(200, Color.Black)))
                g.FillEllipse(fill, p.X - Radius, p.Y - Radius, Radius * 2, Radius * 2);
            using (var pen = new Pen(m_color, 2))
                g.DrawEllipse(pen, p.X - Radius, p.Y - Radius, Radius * 2, Radius * 2);
            using (var font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold))
            {
                // Measuring the text centres any caption length on the marker position.
                var size = g.MeasureString(m_caption, font);
                g.DrawString(m_caption, font, Brushes.White, p.X - size.Width / 2, p.Y - size.Height / 2);
            }
            if (drawButtons)
            {
                // The up triangle sits 4 to 10 px right of the circle, with its point 9 px above
                // the centre.
                g.FillPolygon(Brushes.White, new[] { new Point(p.X + Radius + 4, p.Y - 3), new Point(p.X + Radius + 10, p.Y - 3), new Point(p.X + Radius + 7, p.Y - 9) });
                // The down triangle mirrors the up one below the centre, with its point 9 px down.
                g.FillPolygon(Brushes.White, new[] { new Point(p.X + Radius + 4, p.Y + 3), new Point(p.X + Radius + 10, p.Y + 3), new Point(p.X + Radius + 7, p.Y + 9) });
            }
        }
    }
}
