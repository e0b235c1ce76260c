/*
 * Draws a region-of-interest marker: a translucent violet diamond with a white crosshair and a
 * caption at its upper right.
 */
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>A point the camera looks at: a crosshair in a diamond with its caption.</summary>
    public class GMapMarkerROI : GMapMarker
    {
        const int Half = 10;
        readonly string m_caption;

        public GMapMarkerROI(PointLatLng p, string tag, string caption) : base(p)
        {
            m_caption = caption;
            Tag = tag;
            // The size matches the 20 px diamond, so the hit area covers the whole shape.
            Size = new Size(Half * 2, Half * 2);
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            var p = LocalPosition;
            // The corners are Half pixels above, right of, below and left of the centre.
            var diamond = new[] { new Point(p.X, p.Y - Half), new Point(p.X + Half, p.Y), new Point(p.X, p.Y + Half), new Point(p.X - Half, p.Y) };
            using (var fill = new SolidBrush(Color.FromArgb(180, Color.DarkViolet)))
                g.FillPolygon(fill, diamond);
            g.DrawPolygon(Pens.White, diamond);
            // Crosshair arms reach 4 px from the centre, inside the diamond.
            g.DrawLine(Pens.White, p.X - 4, p.Y, p.X + 4, p.Y);
            g.DrawLine(Pens.White, p.X, p.Y - 4, p.X, p.Y + 4);
            // The caption starts at the diamond's right corner and sits a little above its top.
            using (var font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold))
                g.DrawString(m_caption, font, Brushes.White, p.X + Half, p.Y - Half - 4);
        }
    }
}
