/*
 * Draws a bitmap at a map position, rotated by the heading fixed at construction and turned back
 * by the map's bearing, with a white pixel-sized dot at the exact spot. When the constructor gets
 * a positive takeoff_min_distance, it also draws a translucent half-disc of that radius in metres,
 * converted to pixels at the current zoom on each render. The marker never takes hit tests and
 * never shows a tooltip.
 */
using System;
using GMap.NET;
using GMap.NET.WindowsForms;
using System.Drawing;
using System.Drawing.Drawing2D;
using GMap.NET.WindowsForms.Markers;
using torsaFen.Properties;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Used to mark the planes location on the gmap
    /// </summary>
    [Serializable]
    public class GMapMarkerArrow : GMap.NET.WindowsForms.GMapMarker
    {
        readonly Bitmap m_icon = torsaFen.Properties.Resources.planetrackerArrow;
        readonly float m_heading = 0.0f;
        readonly bool m_drawSafetyRadius = true;
        readonly float m_takeoffMinDistance = 0.0f;

        public GMapMarkerArrow(GMap.NET.PointLatLng p, float heading, float takeoff_min_distance = 0f)
            : base(p)
        {
            m_heading = heading;
            IsHitTestVisible = false;
            ToolTipMode = MarkerTooltipMode.Never;
            m_takeoffMinDistance = takeoff_min_distance;
            // A distance of zero or below turns the half-disc off, so only a positive value draws
            // it.
            if (takeoff_min_distance > 0f)
                m_drawSafetyRadius = true;
            else
                m_drawSafetyRadius = false;

            Size = m_icon.Size;
        }
        
        public override void OnRender(Graphics g)
        {
            if (m_drawSafetyRadius)
            { 
                // Ground distance across the full control width: GMap's projection returns
                // kilometres, and the 1000 factor turns that into metres.
                double mapScale = Overlay.Control.MapProvider.Projection.GetDistance(Overlay.Control.FromLocalToLatLng(0, 0), Overlay.Control.FromLocalToLatLng(Overlay.Control.Width, 0)) * 1000.0;
                // Pixels per metre. For example, a 1000 px control spanning 2000 m gives 0.5, so a
                // distance of 40 gives safetyOffset = 0.5*40*2 = 40 px. That is a 20 px radius
                // standing for 40 m.
                double m = Overlay.Control.Width / mapScale;
                GPoint safetyCircle = new GPoint((int)(LocalPosition.X - m * m_takeoffMinDistance * 2), LocalPosition.Y);
                int safetyOffset = (int)Math.Abs(safetyCircle.X - LocalPosition.X);
                int safetyOffsetHalf = safetyOffset / 2;
                // GDI+ angles run clockwise from the positive x axis. With heading 0, the 180°
                // sweep from 180° covers the upper half of the circle. A heading of 90 starts the
                // sweep at 270° and covers the right half.
                g.FillPie(new SolidBrush(Color.FromArgb(50, Color.Black)), LocalPosition.X - safetyOffsetHalf, LocalPosition.Y - safetyOffsetHalf, safetyOffset, safetyOffset, 180f + m_heading, 180.0f);
                g.DrawArc(Pens.Black, LocalPosition.X - safetyOffsetHalf, LocalPosition.Y - safetyOffsetHalf, safetyOffset, safetyOffset, 180f + m_heading, 180.0f);
            }

            // The transform is saved so it can be restored after drawing the rotated icon. Without
            // the restore, the dot below and any later drawing on g would inherit the translation
            // and rotation.
            Matrix temp = g.Transform;
            g.TranslateTransform(LocalPosition.X, LocalPosition.Y);
            g.RotateTransform(-Overlay.Control.Bearing);

            try
            {
                // A NaN heading skips the heading rotation, so the icon is turned only by the map
                // bearing.
                if (!float.IsNaN(m_heading))
                    g.RotateTransform(m_heading);
            }
            catch
            {
            }

            // The origin is now the marker position, so negative half offsets centre the bitmap on
            // it.
            g.DrawImageUnscaled(m_icon, m_icon.Width / -2, m_icon.Height / -2);
            g.Transform = temp;

            g.DrawEllipse(new Pen(Color.White, 1), new Rectangle(LocalPosition.X, LocalPosition.Y, 1, 1)); 
        }
    }
}
