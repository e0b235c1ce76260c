/*
 * Draws a waypoint-style badge: a circle 24 px across with the caption text on top. The badge can
 * be pushed sideways by a whole number of diameters. The caption is rendered into a bitmap once in
 * the constructor, and OnRender only blits that bitmap. The circle is filled green when the
 * caption equals the text of the vehicle's next-waypoint value, and black otherwise.
 */
using GMap.NET.WindowsForms;
using System.Collections.Generic;
using System.Drawing;

namespace torsaFen.ElbeLor.GMapMarkers
{
    class GMapMarkerCommand : GMapMarker
    {
        readonly string m_wpno = "";
        readonly string m_caption = "";
        readonly int m_wprad = 24;
        readonly Color m_wpcolor = Color.Gray;
        readonly int m_shift = 1;
        /// <summary>
        /// An instance field, so each marker keeps its own cache. The constructor stores the one
        /// entry that OnRender looks up by m_caption.
        /// </summary>
        Dictionary<string, Bitmap> m_fontBitmaps = new Dictionary<string, Bitmap>();

        public string Caption
        {
            get
            {
                return m_caption;
            }
        }

        public GMapMarkerCommand(GMap.NET.PointLatLng p, string wpno, string caption, int shift) : base(p)
        {
            this.m_wpno = wpno;           
            this.m_caption = caption;
            this.m_shift = shift;

            Font cmdFont = SystemFonts.DefaultFont;
            if (!m_fontBitmaps.ContainsKey(caption))
            {
                // The caption is drawn into a fixed 100x40 transparent bitmap, so any text beyond
                // that area is clipped.
                var bmp = new Bitmap(100, 40, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (var gfx = System.Drawing.Graphics.FromImage(bmp))
                {
                    gfx.DrawString(caption, cmdFont, Brushes.White, new PointF(0, 0));
                }
                m_fontBitmaps[caption] = bmp;
            }
        }
        
        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            if (this.m_wprad == 0 || Overlay.Control == null)
                return;
            
            int size = this.m_wprad / 2;
            // The horizontal offset is shift times the diameter; for example, m_shift 2 moves the
            // circle 48 px to the right.
            int shift = m_shift * m_wprad;

            Brush fill;
            // This is a string comparison of the next-waypoint value's ToString against the
            // caption, so the caption must match that text exactly.
            if (MainView.MavInterface.MAV.cs.NextWaypoint.ToString() == m_caption)
                fill = Brushes.Green;
            else
                fill = Brushes.Black;
            
            g.FillEllipse(fill, LocalPosition.X - size + shift, LocalPosition.Y - size, this.m_wprad, this.m_wprad);
            g.DrawArc(new Pen(this.m_wpcolor, 2.0f), LocalPosition.X - size + shift, LocalPosition.Y - size, this.m_wprad, this.m_wprad, 0, 360);

            int posX = LocalPosition.X - 5 + shift;
            int posY = LocalPosition.Y - 6;

            // Captions longer than one character start 2 px further left to allow for the wider
            // text.
            if (this.m_caption.Length > 1)
                posX = posX - 2;
          
            // The tooltip anchor follows the shifted circle, not the raw marker position.
            ToolTipPosition = new Point(LocalPosition.X + shift, LocalPosition.Y);

            g.DrawImageUnscaled(m_fontBitmaps[m_caption], posX, posY);
        }
    }
}
