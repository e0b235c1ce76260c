/*
 * Draws the vehicle as a red plane outline that is rotated to its heading and kept right for the
 * map's own rotation. It is shown only, with no hit-testing or tooltip. The rotation is applied to
 * the Graphics transform, which is restored afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>The VTOL vehicle: a plane outline turned to its heading.</summary>
    public class GMapMarkerPlane : GMapMarker
    {
        readonly float m_heading;

        public GMapMarkerPlane(PointLatLng p, float heading, float takeoff_min_distance = 0f) : base(p)
        {
            m_heading = heading;
            // Clicks and hover pass through to markers underneath.
            IsHitTestVisible = false;
            ToolTipMode = MarkerTooltipMode.Never;
            Size = new Size(32, 32);
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            // The caller's transform is saved here and restored at the end, so later markers are
            // not drawn rotated.
            Matrix temp = g.Transform;
            g.TranslateTransform(LocalPosition.X, LocalPosition.Y);
            // Rotating back by the map's bearing keeps the heading measured from true north.
            g.RotateTransform(-(Overlay?.Control?.Bearing ?? 0));
            // A NaN heading skips this rotation, so the nose points to map north.
            if (!float.IsNaN(m_heading)) g.RotateTransform(m_heading);
            // The nose is at (0, -15), pointing up before rotation; the outline spans about 30 px.
            var outline = new[]
            {
                new PointF(0, -15), new PointF(2, -6), new PointF(15, 0), new PointF(15, 3), new PointF(2, 1), new PointF(2, 9),
                new PointF(6, 13), new PointF(6, 15), new PointF(0, 13), new PointF(-6, 15), new PointF(-6, 13), new PointF(-2, 9),
                new PointF(-2, 1), new PointF(-15, 3), new PointF(-15, 0), new PointF(-2, -6)
            };
            g.FillPolygon(Brushes.Red, outline);
            g.DrawPolygon(Pens.Black, outline);
            g.Transform = temp;
        }
    }
}
