/*
 * Draws a rally point as a steel-blue square labelled "R", with its caption to the upper right.
 */
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>An emergency landing (rally) point: a flag marked R with its caption.</summary>
    public class GMapMarkerRallyPoint : GMapMarker
    {
        const int Half = 10;
        readonly string m_caption;

        public GMapMarkerRallyPoint(PointLatLng p, string tag, string caption) : base(p)
        {
            m_caption = caption;
            Tag = tag;
            // The hit area matches the 20 px square that is drawn.
            Size = new Size(Half * 2, Half * 2);
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            var p = LocalPosition;
            using (var fill = new SolidBrush(Color.FromArgb(200, Color.SteelBlue)))
                g.FillRectangle(fill, p.X - Half, p.Y - Half, Half * 2, Half * 2);
            g.DrawRectangle(Pens.AliceBlue, p.X - Half, p.Y - Half, Half * 2, Half * 2);
            using (var font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold))
            {
                // The fixed offsets place the "R" roughly in the middle of the square.
                g.DrawString("R", font, Brushes.White, p.X - 5, p.Y - 7);
                // The caption starts 2 px past the square's right edge, level with its top.
                g.DrawString(m_caption, font, Brushes.White, p.X + Half + 2, p.Y - Half - 4);
            }
        }
    }
}
