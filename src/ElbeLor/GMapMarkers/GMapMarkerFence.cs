/*
 * Draws a polygon geofence with a red outline, and for type 1 a translucent red fill. It also lets
 * a caller select, move, delete and insert vertices using screen coordinates. The vertices are the
 * lat/lng list passed to the constructor, shared by reference, so every edit here changes the
 * caller's list. Each OnRender rebuilds pixel positions for the vertices and for the edge
 * midpoints from that list. BoundsPicker and MidpointsPicker test against those pixels, so they
 * use positions from the last render. A typical edit is BoundsPicker to select, then
 * MoveSelectedBound with the new position, then a redraw.
 */
using torsaFen.CytaTia;
using GMap.NET;
using GMap.NET.WindowsForms;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace torsaFen.ElbeLor.GMapMarkers
{
    /// <summary>
    /// Used to mark a polygon geofence on the gmap
    /// </summary>
    [Serializable]
    public class GMapMarkerFence : GMapMarker
    {
        readonly int m_wprad = 12;
        readonly int m_fenceType = 0;
        PointF[] m_polygon;

        /// <summary>
        /// Index into m_bounds of the vertex picked last; -1 means no vertex is selected.
        /// </summary>
        public int m_selectedIndex = -1;
        public Boolean m_editable = false;

        List<GPoint> m_points = new List<GPoint>();        //  marker polygon position
        List<GPoint> m_midPoints = new List<GPoint>();        //  marker midpoint position
        List<Utilities.PointLatLngAlt> m_bounds = new List<Utilities.PointLatLngAlt>();
        
        /// <summary>
        /// base(bounds[0]) makes the first vertex the marker position and needs a non-empty list.
        /// </summary>
        public GMapMarkerFence(List<Utilities.PointLatLngAlt> bounds, string tag, int gf_type, Boolean editable) : base(bounds[0])
        {
            // Clearing the initial empty list affects nothing. The assignment after it shares the
            // caller's list itself, not a copy.
            m_bounds.Clear();
            m_bounds = bounds;
            m_fenceType = gf_type;                      // GeoFence type: 0 - Polyfence Inclusion, 1 - Polyfence Exclustion
            m_editable = editable;
        }
        
        /// <summary>
        /// Returns true only when a vertex was deleted. A plain hit selects the vertex and returns
        /// false, and a miss clears the selection and also returns false.
        /// </summary>
        public bool BoundsPicker(int x, int y, int picker_offset = 15, Boolean doDeletePt = false)
        {
            if (m_editable==false)
                return false;

            m_selectedIndex = -1;
            int i = 0;

            foreach (var p in m_points)
            {
                // The hit box is a square, not a circle. With the default offset of 15, a point up
                // to 14 px away on each axis hits, for example (x+14, y-14).
                if (Math.Abs(x - p.X) < picker_offset && Math.Abs(y - p.Y) < picker_offset)
                {
                    // Delete selected bound.
                    if (doDeletePt && m_bounds.Count > 3)
                    {
                        m_bounds.RemoveAt(i);
                        m_selectedIndex = -1;
                        return true;
                    }

                    m_selectedIndex = i;
                    return false;
                }
                i++; 
            }
            return false;
        }

        /// <summary>
        /// Midpoint i lies on the edge from vertex i to vertex i+1, and the last midpoint lies on
        /// the edge from the last vertex back to the first. Inserting at i+1 therefore puts the new
        /// vertex inside that edge; for the closing edge, i+1 equals Count and the vertex is
        /// appended. The new vertex takes the cursor position rather than the midpoint itself, and
        /// its altitude is 0.
        /// </summary>
        public bool MidpointsPicker(int x, int y, int cusorX, int cursorY, int picker_offset = 15)
        {      
            // Add new point at midpoint location. 
            int i = 0;

            foreach (var p in m_midPoints)
            {
                if (Math.Abs(x - p.X) < picker_offset && Math.Abs(y - p.Y) < picker_offset)
                {
                    // Get new midpoint coords
                    PointLatLng ptNew = Overlay.Control.FromLocalToLatLng(cusorX, cursorY);
                    Utilities.PointLatLngAlt newMidpt = new Utilities.PointLatLngAlt(ptNew.Lat, ptNew.Lng, 0);
                    // Insert new point at midpoint location.
                    m_bounds.Insert(i + 1, newMidpt);
                    return true;
                }
                i++;
            }
            return false;
        }

        /// <summary>
        /// Works only after BoundsPicker has set a selection. It changes the selected vertex object
        /// in place, so the shared list sees the new position.
        /// </summary>
        public void MoveSelectedBound(PointLatLng pnew)
        {
            if (m_selectedIndex < 0)
                return;

            m_bounds[m_selectedIndex].Lat = pnew.Lat;
            m_bounds[m_selectedIndex].Lng = pnew.Lng;
        }

        private void ReGenerateBoundPoints()
        {
            m_points.Clear();
            m_midPoints.Clear();
            m_polygon = new PointF[(Int32)m_bounds.Count];
            int bPoints = 0;

            foreach (var p in m_bounds)
            {
                PointLatLng ptPos = p;     //  marker postion
              
                // Each vertex's pixel is found as an offset from the marker's own LocalPosition:
                // the difference between the projected marker position and the projected vertex.
                GPoint pnt = new GPoint(LocalPosition.X - (Overlay.Control.FromLatLngToLocal(Position).X - Overlay.Control.FromLatLngToLocal(ptPos).X),
                LocalPosition.Y - (Overlay.Control.FromLatLngToLocal(Position).Y - Overlay.Control.FromLatLngToLocal(ptPos).Y)
                );
                m_polygon[bPoints++] = new PointF((float)pnt.X, (float)pnt.Y);
                m_points.Add(pnt);
                //  generate midpoints
                if (bPoints > 1)
                {
                    // The midpoint is the previous vertex plus half the offset to the current one,
                    // truncated to whole pixels. For example, (10,10) and (31,20) give (10+10,
                    // 10+5) = (20,15).
                    m_midPoints.Add(m_points[bPoints - 2] + new GPoint((int)((m_points[bPoints - 1].X - m_points[bPoints - 2].X) * 0.5), (int)((m_points[bPoints - 1].Y - m_points[bPoints - 2].Y) * 0.5)));
                }
            }
            // Last polygon point to first.
            m_midPoints.Add(m_points[0] + new GPoint((int)((m_points[m_points.Count-1].X - m_points[0].X) * 0.5), (int)((m_points[m_points.Count - 1].Y - m_points[0].Y) * 0.5)));
        }
        
        public override void OnRender(Graphics g)
        {
            base.OnRender(g);
            
            // Half of the 12 px diameter, so the handle circles are centred on their points.
            int size = (int)(this.m_wprad * 0.5);
            // This must run before drawing, because m_polygon, m_points and m_midPoints all come
            // from it. The pickers also read the pixel lists it leaves behind.
            ReGenerateBoundPoints();

            // Fill polygon
            if(m_fenceType == 1)
                g.FillPolygon(new SolidBrush(Color.FromArgb(50, Color.Red)), m_polygon);

            // Polygon border
            g.DrawPolygon(new Pen(Color.Red, 2.0f), m_polygon);

            if (m_editable == true)
            {
                // Polygon drag points
                foreach (var p in m_points)
                {
                    g.FillEllipse(new SolidBrush(Color.White), (int)(p.X - size), (int)(p.Y - size), this.m_wprad, this.m_wprad);
                }

                foreach (var m in m_midPoints)
                {
                    g.DrawEllipse(new Pen(Color.LightGray, 2.0f), (int)(m.X - size), (int)(m.Y - size), this.m_wprad, this.m_wprad);
                }
            }
        }
    }
}
