/*
 * Draws a circular geofence around the marker position with a radius of m_fenceRadius metres,
 * converted to pixels at the current zoom on each render. Type 1 adds a translucent red fill. When
 * the marker is editable, a white handle is drawn on the circle's right edge. RadiusPicker tests a
 * screen point against that handle as placed by the last render. DragRadius then sets the radius
 * to the distance from the centre to a new lat/lng.
 */
using System;
using System.Windows.Forms;
using GMap.NET;
using GMap.NET.WindowsForms;
using System.Drawing;
using GMap.NET.WindowsForms.Markers;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Used to mark a circular geofence on the gmap
    /// </summary>
    [Serializable]
    public class GMapMarkerFenceCircle : GMapMarker
    {
        /// <summary>
        /// The constructor's cast truncates the given radius toward zero, so 99.9 becomes 99.
        /// </summary>
        public int m_fenceRadius;
        /// <summary>
        /// This stays at (0,0) until the first render of an editable marker. Until then,
        /// RadiusPicker tests against the control's top-left corner.
        /// </summary>
        GPoint m_radiusScroller;

        readonly int m_fenceType = 0;
        Boolean m_editable = false;

        public GMapMarkerFenceCircle(GMap.NET.PointLatLng p, double radius, int gf_type, string tag, Boolean editable) : base(p)
        {
            m_fenceRadius = (int)radius;
            m_fenceType = gf_type;
            m_editable = editable;
        }

        public bool RadiusPicker(int x, int y, int picker_offset = 15)
        {
            if (m_editable == false)
                return false;

            if (Math.Abs(x - m_radiusScroller.X) < picker_offset && Math.Abs(y - m_radiusScroller.Y) < picker_offset)
            {
                return true;
            }
            return false;
        }

        public void DragRadius(PointLatLng pnew)
        {
            Utilities.PointLatLngAlt ptCenter = new Utilities.PointLatLngAlt(Position.Lat, Position.Lng, 0);
            Utilities.PointLatLngAlt ptRadius = new Utilities.PointLatLngAlt(pnew.Lat, pnew.Lng, 0);
            double ptDist = ptCenter.GetDistance(ptRadius);
            // Floor drops the fractional part, so a measured distance of 57.9 becomes a radius of
            // 57.
            m_fenceRadius = (Int32)Math.Floor(ptDist);
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);

            if (Overlay.Control == null)
                return;

            double mapScale = Overlay.Control.MapProvider.Projection.GetDistance(Overlay.Control.FromLocalToLatLng(0, 0), Overlay.Control.FromLocalToLatLng(Overlay.Control.Width, 0)) * 1000.0;
            // Pixels per metre. For example, an 800 px control spanning 4000 m gives 0.2, so a
            // radius of 100 gives safetyOffset 40 px across and a half size of 20 px.
            double m = Overlay.Control.Width / mapScale;
            GPoint safetyCircle = new GPoint((int)(LocalPosition.X - m * m_fenceRadius * 2), LocalPosition.Y);
            int safetyOffset = (int)Math.Abs(safetyCircle.X - LocalPosition.X);
            int safetyOffsetHalf = safetyOffset / 2;

            if (m_fenceType == 1)
                g.FillEllipse(new SolidBrush(Color.FromArgb(50, Color.Red)), (int)LocalPosition.X - safetyOffsetHalf, (int)LocalPosition.Y - safetyOffsetHalf, safetyOffset, safetyOffset);

            // At far zoom levels the radius can round to 0 px. In that case the outline is
            // skipped.
            if (safetyOffset > 0)
                g.DrawArc(new Pen(Color.Red, 2.0f), LocalPosition.X - safetyOffsetHalf, LocalPosition.Y - safetyOffsetHalf, safetyOffset, safetyOffset, 0, 360);

            if (m_editable == true)
            {
                // The handle sits one pixel radius to the right of the centre, which is on the
                // circle's edge.
                m_radiusScroller = new GPoint(LocalPosition.X + safetyOffsetHalf, LocalPosition.Y);
                g.FillEllipse(new SolidBrush(Color.White), m_radiusScroller.X - 6, m_radiusScroller.Y - 6, 12, 12);
            }
        }
    }
}
