/*
 * Draws an editable polygon (a survey area) or polyline (a corridor) and edits the caller's list
 * of points in place. Each OnRender turns the points into screen positions and keeps them,
 * together with a mid-point handle for each edge. BoundsPicker, MidpointsPicker and
 * MoveSelectedBound then hit-test against those kept positions. This means a render has to happen
 * before picking, and an edit does not show up in the positions until the next render.
 * GMapMarkerSurvey and GMapMarkerCoridor fix whether the shape is closed and its colour, and the
 * survey also writes a text summary beside the shape.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// The editable outline of a survey area (closed) or corridor centre line (open). Like GMapMarkerFence it keeps
    /// the item's bounds list by reference and edits it in place: vertices are dragged, a mid-point handle inserts
    /// a vertex, and a vertex can be deleted while enough remain.
    /// </summary>
    public abstract class GMapMarkerBounds : GMapMarker
    {
        /// <summary>
        /// The handle diameter in pixels, used for both vertex and mid-point handles.
        /// </summary>
        const int HandleSize = 12;
        /// <summary>
        /// This is the caller's own list, not a copy, so inserts, removes and moves made here
        /// change the item's bounds directly.
        /// </summary>
        readonly List<Utilities.PointLatLngAlt> m_bounds;
        readonly bool m_closed;
        readonly Color m_color;
        /// <summary>
        /// Screen positions of the vertices from the last render, measured from the centre of the
        /// map control.
        /// </summary>
        readonly List<Point> m_points = new List<Point>();
        /// <summary>
        /// Entry i lies halfway between vertex i and vertex i + 1; for a closed shape the last
        /// entry lies on the edge back to vertex 0.
        /// </summary>
        readonly List<Point> m_midPoints = new List<Point>();

        /// <summary>
        /// Set to -1 when no vertex is selected; otherwise it is an index into m_bounds that
        /// MoveSelectedBound uses.
        /// </summary>
        public int m_selectedIndex = -1;

        protected GMapMarkerBounds(List<Utilities.PointLatLngAlt> bounds, PointLatLng p, bool closed, Color color) : base(p)
        {
            m_bounds = bounds;
            m_closed = closed;
            m_color = color;
            Size = new Size(20, 20);
        }

        /// <summary>
        /// A closed area needs at least 3 vertices and an open line at least 2, so deletion stops
        /// at those counts.
        /// </summary>
        int MinimumVertices => m_closed ? 3 : 2;

        /// <summary>Selects the vertex near (x, y), or deletes it with doDeletePt; true only when one was deleted.</summary>
        public bool BoundsPicker(int x, int y, int picker_offset = 15, bool doDeletePt = false)
        {
            // Any earlier selection is cleared first, so a click that misses every vertex leaves
            // nothing selected.
            m_selectedIndex = -1;
            for (int i = 0; i < m_points.Count; i++)
            {
                // A hit means a square box: both the x and the y difference must be smaller than
                // picker_offset. The first vertex in list order wins.
                if (Math.Abs(x - m_points[i].X) >= picker_offset || Math.Abs(y - m_points[i].Y) >= picker_offset) continue;
                // When deleting would leave too few vertices, the hit vertex is selected instead
                // of being removed.
                if (doDeletePt && m_bounds.Count > MinimumVertices)
                {
                    // Only m_bounds shrinks here; m_points keeps the old positions until the next
                    // OnRender.
                    m_bounds.RemoveAt(i);
                    return true;
                }
                m_selectedIndex = i;
                return false;
            }
            return false;
        }

        /// <summary>Inserts a vertex at the cursor when (x, y) is on a mid-point handle.</summary>
        public bool MidpointsPicker(int x, int y, int cursorX, int cursorY, int picker_offset = 15)
        {
            for (int i = 0; i < m_midPoints.Count; i++)
            {
                if (Math.Abs(x - m_midPoints[i].X) >= picker_offset || Math.Abs(y - m_midPoints[i].Y) >= picker_offset) continue;
                // The new vertex goes where the cursor is, not on the handle itself. Its altitude
                // is set to 0.
                PointLatLng at = Overlay.Control.FromLocalToLatLng(cursorX, cursorY);
                // Inserting at i + 1 places the new vertex between the two ends of edge i.
                m_bounds.Insert(i + 1, new Utilities.PointLatLngAlt(at.Lat, at.Lng, 0));
                return true;
            }
            return false;
        }

        public void MoveSelectedBound(PointLatLng pnew)
        {
            // This guards against a selection that is out of date, for example after a vertex was
            // deleted, as well as against the -1 "no selection" value.
            if (m_selectedIndex < 0 || m_selectedIndex >= m_bounds.Count) return;
            m_bounds[m_selectedIndex].Lat = pnew.Lat;
            m_bounds[m_selectedIndex].Lng = pnew.Lng;
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            // With no control or no points, the kept positions are not refreshed, so the pickers
            // keep working on the previous positions.
            if (Overlay?.Control == null || m_bounds.Count == 0) return;
            var control = Overlay.Control;
            m_points.Clear();
            m_midPoints.Clear();
            foreach (var b in m_bounds)
            {
                GPoint local = control.FromLatLngToLocal(b);
                // Points are stored relative to the centre of the control, so the x and y passed
                // to the pickers must be measured in the same frame.
                m_points.Add(new Point((int)local.X - control.Width / 2, (int)local.Y - control.Height / 2));
            }
            // A closed shape has one extra, closing edge: with 4 vertices there are 4 mid-points
            // when closed and 3 when open.
            int segments = m_closed ? m_points.Count : m_points.Count - 1;
            for (int i = 0; i < segments; i++)
            {
                // The modulo wraps only the closing edge from the last vertex back to vertex 0.
                Point a = m_points[i], b = m_points[(i + 1) % m_points.Count];
                m_midPoints.Add(new Point((a.X + b.X) / 2, (a.Y + b.Y) / 2));
            }
            using (var pen = new Pen(m_color, 2))
            {
                // A closed shape with only 2 points is drawn as a line, because a polygon needs at
                // least 3.
                if (m_closed && m_points.Count > 2)
                {
                    using (var fill = new SolidBrush(Color.FromArgb(40, m_color)))
                        g.FillPolygon(fill, m_points.ToArray());
                    g.DrawPolygon(pen, m_points.ToArray());
                }
                else if (m_points.Count > 1)
                    g.DrawLines(pen, m_points.ToArray());
            }
            // The handles are centred on each point by moving back half the handle size.
            int half = HandleSize / 2;
            foreach (var p in m_points)
                g.FillEllipse(Brushes.White, p.X - half, p.Y - half, HandleSize, HandleSize);
            using (var pen = new Pen(Color.LightGray, 2))
                foreach (var m in m_midPoints)
                    g.DrawEllipse(pen, m.X - half, m.Y - half, HandleSize, HandleSize);
        }
    }

    /// <summary>The area of a survey grid, with its summary (area, photos, overlap) written beside it.</summary>
    public class GMapMarkerSurvey : GMapMarkerBounds
    {
        readonly string m_textInfo;

        public GMapMarkerSurvey(List<Utilities.PointLatLngAlt> bounds, PointLatLng p, string tag, string textInfo)
            : base(bounds, p, true, Color.Yellow)
        {
            Tag = tag;
            m_textInfo = textInfo;
        }

        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            // With no summary text, the survey draws only the outline.
            if (string.IsNullOrEmpty(m_textInfo)) return;
            using (var font = new Font(FontFamily.GenericSansSerif, 8))
            using (var back = new SolidBrush(Color.FromArgb(160, Color.Black)))
            {
                var size = g.MeasureString(m_textInfo, font);
                // The dark box is sized to the measured text and starts 12 pixels to the right of
                // the marker position, behind the text.
                g.FillRectangle(back, LocalPosition.X + 12, LocalPosition.Y, size.Width, size.Height);
                g.DrawString(m_textInfo, font, Brushes.White, LocalPosition.X + 12, LocalPosition.Y);
            }
        }
    }

    /// <summary>The centre line of a corridor scan.</summary>
    public class GMapMarkerCoridor : GMapMarkerBounds
    {
        /// <summary>
        /// Open (not closed), so at least 2 points are kept and there is no closing edge.
        /// </summary>
        public GMapMarkerCoridor(List<Utilities.PointLatLngAlt> bounds, PointLatLng p, string tag)
            : base(bounds, p, false, Color.Cyan)
        {
            Tag = tag;
        }
    }
}
