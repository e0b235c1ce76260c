/*
 * Wraps a GMap.NET map control for mission display. InitializeMap attaches the control, centres
 * and zooms it, attaches four overlays and loads airport data. The add methods each build a marker
 * at a lat/lng point and put it in one overlay. Most of them pair an inner marker with a
 * GMapMarkerRect that holds it as InnerMarker and shares its Tag, so both can be matched to the
 * same item. RegeneratePolygon redraws the mission path as a route, and MapCleanup empties
 * objectsoverlay. The public mouse-state, selection and Current* fields are shared state that
 * callers read and write.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using torsaFen.ElbeLor.GMapMarkers;

namespace torsaFen.Maps
{
    public class GMapClass
    {
        //---prerequisites
        GMapControl m_mapControl = null;

        //---drawing variables
        public GMapRoute planetrack = new GMapRoute("planetrack");
        /// <summary>
        /// Holds only the go-here markers from addGotoHereMarker.
        /// </summary>
        public GMapOverlay guidedoverlay = new GMapOverlay("guided");
        public GMapOverlay planeoverlay = new GMapOverlay("plane");
        /// <summary>
        /// Receives the waypoint, ROI, rally, command, loiter, takeoff, land, fence, survey and
        /// corridor markers and the mission route; MapCleanup clears only this overlay.
        /// </summary>
        public GMapOverlay objectsoverlay = new GMapOverlay("objects");
        public GMapOverlay groundoverlay = new GMapOverlay("groundinfo");

        //---helper variables
        public bool isMouseDown = false;
        public bool isMouseDraging = false;
        public bool isMouseClickOffMenu = false;

        /// <summary>
        /// All are null here; of these, only CurrentMarker is assigned in this class, in
        /// InitializeMap.
        /// </summary>
        public GMapMarkerRect CurrentRectMarker = null;
        public GMapMarkerFence CurrentFenceMarker = null;
        public GMapMarkerFenceCircle CurrentFenceMarkerCircle = null;
        public GMapMarkerLoiter CurrentLoiterMarker = null;
        public GMapMarkerSurvey CurrentSurveyMarker = null;
        public GMapMarkerCoridor CurrentCoridorMarker = null;

        public GMapMarker CurrentMarker = null;

        public PointLatLng MouseDownStart;
        public PointLatLng MouseDownEnd;

        /// <summary>
        /// -1 means nothing is selected; because each property setter resets the other field, at
        /// most one of the two is non-negative after a property set.
        /// </summary>
        int _selectedPoint = -1;
        int _selectedRallyPoint = -1;


        /// <summary>
        /// Setting either property clears the other, e.g. SelectedPoint = 3 leaves
        /// SelectedRallyPoint at -1.
        /// </summary>
        public int SelectedPoint { get { return _selectedPoint; } set { _selectedPoint = value; _selectedRallyPoint = -1; } }
        public int SelectedRallyPoint { get { return _selectedRallyPoint; } set { _selectedPoint = -1; _selectedRallyPoint = value; } }
        /// <summary>
        /// Clears both selections in one call, which neither property setter can do.
        /// </summary>
        public void SelectedPointReset()
        {
            _selectedPoint = -1;
            _selectedRallyPoint = -1;
        }
        

        /// <summary>
        /// The setter only stores the control; unlike InitializeMap it attaches no overlays and
        /// sets no position or zoom.
        /// </summary>
        public GMapControl MapControl { get { return m_mapControl; }
                                        set {
                                            if (value == m_mapControl) return;
                                            m_mapControl = value;
                                            
                                        }
        }

        public GMapClass()
        {
            
        }

        
        /// <summary>
        /// A null argument is ignored and the previous control stays in place. The steps run in
        /// this order: keyword lookup for the centre, fill the parent, zoom 10, style the track,
        /// attach the overlays, place CurrentMarker at the resulting centre, then read airport
        /// data.
        /// </summary>
        public void InitializeMap(GMapControl mapControl)
        {
            if (mapControl == null) return;
            m_mapControl = mapControl;
            m_mapControl.SetPositionByKeywords("Berlin, Germany");

            m_mapControl.Dock = System.Windows.Forms.DockStyle.Fill;
            m_mapControl.Zoom = 10;

            planetrack.Stroke = new System.Drawing.Pen(System.Drawing.Color.Red, 2);
            planetrack.RenderAsSpline = true;

            // The overlays exist from construction, so markers added to them before this call
            // appear once they are attached here.
            m_mapControl.Overlays.Add(guidedoverlay);
            m_mapControl.Overlays.Add(objectsoverlay);
            m_mapControl.Overlays.Add(planeoverlay);
            m_mapControl.Overlays.Add(groundoverlay);

            // Takes the position set by the keyword lookup above, so it has to follow that call.
            CurrentMarker = new GMarkerCross(m_mapControl.Position);

            loadMapDependencies();
        }



        /// <summary>
        /// Needs a control; with m_mapControl still null the assignment throws a
        /// NullReferenceException.
        /// </summary>
        public void PointTo(PointLatLng point)
        {
            m_mapControl.Position = point;
        }


        void loadMapDependencies()
        {
            // The path is the running directory plus a relative folder; duplicate checking is
            // switched on only after this read.
            Utilities.Airports.ReadOurairports(Utilities.Settings.GetRunningDirectory() + "xml_definitions//airports.csv");
            Utilities.Airports.checkdups = true;
        }




        /// <summary>
        /// Adds a waypoint marker labelled with the one-based number (waypointId 0 shows "1"). When
        /// dynamic is true it also adds a LimeGreen GMapMarkerRect around it that carries the
        /// tooltip. Any exception is swallowed, so a failure stops the method silently and leaves
        /// any marker already added in place.
        /// </summary>
        public void addWaypointMarker(int waypointId, string toolTip, double lng, double lat, Color? color, bool dynamic = true, bool drawButtons = false)
        {
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);

                GMapMarkerWP mBorders = new GMapMarkerWP(point, waypointId, (waypointId + 1).ToString(), color);
                mBorders.drawButtons = drawButtons;
                // The Tag is the zero-based id as text and is shared by both markers.
                mBorders.Tag = waypointId.ToString();
                objectsoverlay.Markers.Add(mBorders);

                // With dynamic false only the inner marker is added, so no hover tooltip is set.
                if (dynamic)
                {
                    GMapMarkerRect mBorders2 = new GMapMarkerRect(point);
                    mBorders2.InnerMarker = mBorders;
                    mBorders2.Tag = waypointId.ToString();
                    mBorders2.wprad = 24;
                    mBorders2.Color = System.Drawing.Color.LimeGreen;
                    mBorders2.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                    mBorders2.ToolTipText = toolTip;
                    objectsoverlay.Markers.Add(mBorders2);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Adds an ROI marker plus a LightGray rect wrapper. Both keep the raw tag as Tag; only the
        /// displayed name may be shifted by one.
        /// </summary>
        public void addROIMarker(string tag, string toolTip, double lng, double lat)
        {
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);

                string tagName = tag;

                // The pattern matches any character other than a digit, comma, dot or minus sign,
                // so only tags made solely of those characters are tried as numbers. "3" becomes
                // "4". "1.5" or "-" pass the test but fail int.Parse, and the inner catch keeps
                // the tag unchanged.
                if (System.Text.RegularExpressions.Regex.Matches(tagName, "[^0-9,.,.-]").Count == 0)
                {
                    try
                    {
                        tagName = (int.Parse(tagName) + 1).ToString();
                    }
                    catch{}
                }

                GMapMarkerROI mBorders = new GMapMarkerROI(point, tag, tagName);
                mBorders.Tag = tag;
                objectsoverlay.Markers.Add(mBorders);

                GMapMarkerRect mBorders2 = new GMapMarkerRect(point);
                mBorders2.InnerMarker = mBorders;
                mBorders2.Tag = tag;
                mBorders2.wprad = 24;
                mBorders2.Color = System.Drawing.Color.LightGray;
                mBorders2.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                mBorders2.ToolTipText = toolTip;
                objectsoverlay.Markers.Add(mBorders2);
            }
            catch { }

        }

        /// <summary>
        /// Uses the same tag numbering as addROIMarker, with an AliceBlue wrapper. Both markers are
        /// added only after both are built, so an exception while building adds neither.
        /// </summary>
        public void addRallyPointMarker(string tag, string toolTip, double lng, double lat)
        {
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);

                string tagName = tag;

                if (System.Text.RegularExpressions.Regex.Matches(tagName, "[^0-9,.,.-]").Count == 0)
                {
                    try
                    {
                        tagName = (int.Parse(tagName) + 1).ToString();
                    }
                    catch { }
                }

                GMapMarkerRallyPoint mBorders1 = new GMapMarkerRallyPoint(point, tag, tagName);
                mBorders1.Tag = tag;

                GMapMarkerRect mBorders2 = new GMapMarkerRect(point);
                mBorders2.InnerMarker = mBorders1;
                mBorders2.Tag = tag;
                mBorders2.wprad = 24;
                mBorders2.Color = System.Drawing.Color.AliceBlue;
                mBorders2.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                mBorders2.ToolTipText = toolTip;

                objectsoverlay.Markers.Add(mBorders1);
                objectsoverlay.Markers.Add(mBorders2);
            }
            catch { }
        }


        /// <summary>
        /// Adds a single marker with no rect wrapper. The tag stays the Tag while a numeric caption
        /// is shown one higher, e.g. "7" as "8". A null caption makes Regex.Matches throw, and the
        /// outer catch swallows it, so no marker is added.
        /// </summary>
        public void addCommandMarker(string tag, string caption, string toolTip, double lng, double lat, int shift)
        {
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);

                if (System.Text.RegularExpressions.Regex.Matches(caption, "[^0-9,.,.-]").Count == 0)
                {
                    try
                    {
                        caption = (int.Parse(caption) + 1).ToString();
                    }
                    catch {}
                }

                GMapMarkerCommand mBorders = new GMapMarkerCommand(point, tag, caption, shift);
                // An empty or null tooltip leaves both the tooltip mode and the text at the
                // marker's defaults.
                if(!string.IsNullOrEmpty(toolTip)) mBorders.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                mBorders.Tag = tag;
                if (!string.IsNullOrEmpty(toolTip)) mBorders.ToolTipText = toolTip;
                objectsoverlay.Markers.Add(mBorders);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a loiter marker with the one-based label and loiterRadius, and wraps it in a rect
        /// coloured by color, or Orange when color is null.
        /// </summary>
        public void addLoiterMarker(int waypointId, string toolTip, double lng, double lat, Color? color, int loiterRadius, float loiterYaw = 0)
        {
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);

                GMapMarkerLoiter mBorders1 = new GMapMarkerLoiter(point, loiterRadius, waypointId, (waypointId + 1).ToString(), loiterYaw, true);
                mBorders1.Tag = waypointId.ToString();

                GMapMarkerRect mBorders2 = new GMapMarkerRect(point);
                mBorders2.InnerMarker = mBorders1;
                mBorders2.Tag = waypointId.ToString();
                mBorders2.wprad = 24;
                mBorders2.Color = color.HasValue ? color.Value : Color.Orange;
                mBorders2.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                mBorders2.ToolTipText = toolTip;

                objectsoverlay.Markers.Add(mBorders1);
                objectsoverlay.Markers.Add(mBorders2);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Coordinates of exactly 0,0 are treated as unset and nothing is drawn. The marker is
        /// labelled "G", has no rect wrapper and goes to guidedoverlay rather than objectsoverlay.
        /// </summary>
        public void addGotoHereMarker(int tag, double lng, double lat, double loiterRadius, double loiterYaw = 0, string toolTipText = "")
        {
            //don' show if lat lon zero
            if (lng == 0 && lat == 0)
                return;

            try
            {
                PointLatLng point = new PointLatLng(lat, lng);

                GMapMarkerLoiter marker = new GMapMarkerLoiter(point, loiterRadius, tag, "G", (float)loiterYaw, false);
                marker.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                marker.Size = new Size(24, 24);

                marker.ToolTipText = toolTipText;

                marker.Tag = tag.ToString();

                guidedoverlay.Markers.Add(marker);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Takeoff is drawn as a waypoint labelled "T" instead of a number, with a Lime rect
        /// wrapper.
        /// </summary>
        public void addTakeoffMarker(int waypointId, string toolTip, double lng, double lat, Color? color)
        {
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);

                GMapMarker m = new GMapMarkerWP(point, waypointId, "T", color);
                m.Tag = waypointId.ToString();

                GMapMarkerRect mBorders2 = new GMapMarkerRect(point);
                mBorders2.InnerMarker = m;
                mBorders2.Tag = waypointId.ToString();
                mBorders2.wprad = 24;
                mBorders2.Color = System.Drawing.Color.Lime;
                mBorders2.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                mBorders2.ToolTipText = toolTip;

                objectsoverlay.Markers.Add(m);
                objectsoverlay.Markers.Add(mBorders2);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Works like addTakeoffMarker, but the label is "L" and no colour is passed to
        /// GMapMarkerWP.
        /// </summary>
        public void addLandMarker(int waypointId, string toolTip, double lng, double lat)
        {
            try
            {
                PointLatLng point = new PointLatLng(lat, lng);

                GMapMarker m = new GMapMarkerWP(point, waypointId, "L");
                m.Tag = waypointId.ToString();

                GMapMarkerRect mBorders2 = new GMapMarkerRect(point);
                mBorders2.InnerMarker = m;
                mBorders2.Tag = waypointId.ToString();
                mBorders2.wprad = 24;
                mBorders2.Color = System.Drawing.Color.Lime;
                mBorders2.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                mBorders2.ToolTipText = toolTip;

                objectsoverlay.Markers.Add(m);
                objectsoverlay.Markers.Add(mBorders2);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Polygon fences get no wrapper. The tooltip text is set to tag, but mode Never keeps it
        /// hidden.
        /// </summary>
        public void addGeoFenceMarker(string tag, List<Utilities.PointLatLngAlt> bounds, int gf_type, bool editable = false)
        {
            try
            {
                GMapMarkerFence mBorders = new GMapMarkerFence(bounds, tag, gf_type, editable);
                mBorders.ToolTipMode = MarkerTooltipMode.Never;
                mBorders.ToolTipText = tag;
                mBorders.Tag = tag;
                objectsoverlay.Markers.Add(mBorders);
            }
            catch{}
        }

        /// <summary>
        /// The circle gets a smaller LightBlue rect (wprad 10) at its centre. That wrapper uses
        /// hover mode but is given no tooltip text.
        /// </summary>
        public void addGeoFenceCircleMarker(string tag, double lng, double lat, double radius, int gf_type, bool editable = false)
        {
            try
            {
                GMapMarkerFenceCircle mBorders = new GMapMarkerFenceCircle(new PointLatLng(lat, lng), radius, gf_type, tag, editable);
                mBorders.ToolTipMode = MarkerTooltipMode.Never;
                mBorders.ToolTipText = tag;
                mBorders.Tag = tag;

                GMapMarkerRect mBorders2 = new GMapMarkerRect(new PointLatLng(lat, lng));
                mBorders2.InnerMarker = mBorders;
                mBorders2.Tag = tag;
                mBorders2.wprad = 10;
                mBorders2.Color = System.Drawing.Color.LightBlue;
                mBorders2.ToolTipMode = MarkerTooltipMode.OnMouseOver;

                objectsoverlay.Markers.Add(mBorders);
                objectsoverlay.Markers.Add(mBorders2);
            }
            catch{}
        }

        public void addSurveyGridMarker(string tag, List<Utilities.PointLatLngAlt> bounds, Utilities.PointLatLngAlt point, string textInfo)
        {
            try
            {
                // The PointLatLngAlt is cast to PointLatLng for the marker's anchor; bounds are
                // passed as given.
                GMapMarkerSurvey mBorders = new GMapMarkerSurvey(bounds, (PointLatLng)point, tag, textInfo);
                mBorders.ToolTipMode = MarkerTooltipMode.Never;
                mBorders.ToolTipText = tag;
                mBorders.Tag = tag;
                objectsoverlay.Markers.Add(mBorders);
            }
            catch { }
        }

        public void addCoridorGridMarker(string tag, List<Utilities.PointLatLngAlt> bounds, Utilities.PointLatLngAlt point)
        {
            try
            {
                GMapMarkerCoridor mBorders = new GMapMarkerCoridor(bounds, (PointLatLng)point, tag);
                mBorders.ToolTipMode = MarkerTooltipMode.Never;
                mBorders.ToolTipText = tag;
                mBorders.Tag = tag;
                objectsoverlay.Markers.Add(mBorders);
            }
            catch { }
        }


        /// <summary>
        /// Sums the leg lengths between consecutive points and truncates each leg to int before
        /// adding, so legs of 10.7 and 20.9 give 30, not 31. Empty or single-point lists return 0.
        /// The unit is whatever GetDistance returns.
        /// </summary>
        public int getMissionDistance(List<Utilities.PointLatLngAlt> wps)
        {
            int count = 0;
            int totaldist = 0;
            // starting wp
            foreach (var point in wps)
            {
                // count is the index of point, so wps[count - 1] is the previous point.
                if (count > 0)
                    totaldist += (int)(wps[count - 1].GetDistance(point));
                count++;
            }
            return totaldist;

        }

        /// <summary>
        /// Rebuilds the mission path. Routes in objectsoverlay are cleared first, so a list with
        /// fewer than two points leaves no route drawn. The route is orange while the vehicle is
        /// armed and LimeGreen otherwise, with distance labels in the units reported by
        /// UnitsConverter. With doVisualize false the route is built but never added.
        /// </summary>
        public void RegeneratePolygon(List<Utilities.PointLatLngAlt> wps, bool renderDistances, int routeNoDrawIndex = -1, bool doVisualize = true)
        {
            // Clearing the plane track while armed happens even when wps turns out too short to
            // draw.
            if (MainView.MavInterface.MAV.cs.IsVehicleArmed) planetrack.Points.Clear();
            objectsoverlay.Routes.Clear();

            if (wps.Count < 2)
                return;

            GMapRoute homeroute = new GMapRoute("wp path");

            //Markers and line rendering
            homeroute.RenderDistances = renderDistances;
            homeroute.DistanceDisplayUnits = (int)MainView.UnitsConverter.GetUnitsType;
            homeroute.DistanceDisplayMultiplier = MainView.UnitsConverter.GetDistanceMultiplier;

            homeroute.RouteNoDrawIndex = routeNoDrawIndex;

            homeroute.Stroke = MainView.MavInterface.MAV.cs.IsVehicleArmed ?
                new System.Drawing.Pen(System.Drawing.Color.Orange, 2):
                new System.Drawing.Pen(System.Drawing.Color.LimeGreen, 2);

            homeroute.Stroke.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;

            foreach (var loc in wps)
            {
                homeroute.Points.Add(new PointLatLng(loc.Lat, loc.Lng));
            }

            if(doVisualize) objectsoverlay.Routes.Add(homeroute);
        }



        /// <summary>
        /// Only objectsoverlay is emptied; the guided, plane and ground overlays and the plane
        /// track keep their content. GC.Collect forces a full collection on every call.
        /// </summary>
        public void MapCleanup()
        {
            objectsoverlay.Routes.Clear();
            objectsoverlay.Markers.Clear();
            System.GC.Collect();
        }

    }
}
