/*
 * Draws a ground-station bitmap at the marker position. It moves the graphics origin there and
 * restores the previous transform afterwards, so later drawing is unaffected.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using GMap.NET;
using GMap.NET.WindowsForms;
using torsaFen.Properties;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Used to mark the ground station location on the gmap
    /// </summary>
    public class GMapMarkerGCS : GMapMarker
    {
        readonly Bitmap m_icon = torsaFen.Properties.Resources.gcs_position;
        public GMapMarkerGCS(PointLatLng p) : base(p)
        {
            Size = m_icon.Size; 
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            Matrix temp = g.Transform; 
            g.TranslateTransform(LocalPosition.X, LocalPosition.Y);

            // These offsets put the bitmap's lower-left corner 2 px left of and 2 px below the
            // position, so the image sits above the point.
            g.DrawImageUnscaled(m_icon, -2, -m_icon.Height + 2);
            g.Transform = temp; 
        }
    }

}
