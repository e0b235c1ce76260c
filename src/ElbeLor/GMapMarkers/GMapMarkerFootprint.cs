/*
 * Draws a plain orange-red dot 10 px across, centred on its position. It skips drawing while the
 * marker has no map control.
 */
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;


namespace torsaFen.ElbeLor.GMapMarkers
{
    public class GMapMarkerFootprint : GMapMarker
    {
        readonly int m_wprad = 10;

        public GMapMarkerFootprint(GMap.NET.PointLatLng p) : base(p)
        {
         
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            if (this.m_wprad == 0 || Overlay.Control == null)
                return;

            int size = this.m_wprad;

            g.FillEllipse(Brushes.OrangeRed, LocalPosition.X - size / 2, LocalPosition.Y - size / 2, this.m_wprad, this.m_wprad);
        }

    }
}
