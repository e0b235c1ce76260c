using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// The hover and drag handle laid over another marker (InnerMarker): a square of wprad pixels that carries the
    /// tooltip and is the hit-test target.
    /// </summary>
    public class GMapMarkerRect : GMapMarker
    {
        int m_wprad = 24;

        public GMapMarkerRect(PointLatLng p) : base(p)
        {
            Size = new Size(m_wprad, m_wprad);
        }

        public GMapMarker InnerMarker { get; set; }
        public Color Color { get; set; } = Color.White;

        public int wprad
        {
            get { return m_wprad; }
            set
            {
                m_wprad = value;
                Size = new Size(value, value);
            }
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            int half = m_wprad / 2;
            using (var pen = new Pen(Color, 2))
                g.DrawRectangle(pen, LocalPosition.X - half, LocalPosition.Y - half, m_wprad, m_wprad);
        }
    }
}
