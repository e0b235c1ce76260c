/*
 * Keeps one editable mission in memory as three lists: mission items (simple commands plus survey
 * and corridor grid items), geofences and rally points. Every edit reads an item's Waypoint,
 * changes it, writes it back and then raises OnCollectionChanged. That handler marks the mission
 * dirty, takes HomePosition from the first mission item, renumbers the WaypointTag offsets that
 * map items onto flattened waypoint indices, and forwards the event to subscribers.
 * GeneratePlainMission expands grids into plain waypoints for upload, CSV export and distance
 * sums. DownloadWPS and UploadWPS move all three lists over MAVLinkInterface in the order mission,
 * fence, rally, and LoadFromFile and SaveToFile map them to and from QGPlan JSON.
 */
using DarkUI.Forms;
using torsaFen.CytaTia.MissionFile;
using GMap.NET;
using static MAVLink;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Utilities;
using MavLinkProtocol;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// One instance owns the three lists and three selection indices. The list references are
    /// created once in the constructor and are never reassigned, only cleared or changed in place,
    /// so a list returned by GetWaypoints, GetGeoFences or GetRallyPoints stays the live list.
    /// Changing such a list directly skips OnCollectionChanged, which leaves tags, HomePosition and
    /// IsDirty out of date until the next event.
    /// </summary>
    public class Mission
    {
        /// <summary>
        /// Enum for collection change types
        /// </summary>
        public enum Action
        {
            Add,
            Insert,
            Remove,
            Modify,
            Reverse,
            Load,
            Reset,
            Swapped,
            BoundChanged
        }

        /// <summary>
        /// ItemID is the list index of the affected item for single-item changes, and -1 for most
        /// whole-list changes such as range add, swap, reorder, reverse, reset and file load. A
        /// download raises Load with ItemID 0. OnCollectionChanged treats only a Modify with an ID
        /// other than -1 differently from the rest.
        /// </summary>
        public class CollectionChangedEventArguments : EventArgs
        {
            public Action Action { get; set; }
            public int ItemID { get; set; }
        }

        #region Events
        /// <summary>
        /// Event that fires when the selected waypoint has changed
        /// </summary>
        public event EventHandler<int> SelectedWaypointChanged;
        /// <summary>
        /// Event that fires when the selected point of allignment changed
        /// </summary>
        public event EventHandler<int> SelectedRallyPointChanged;
        /// <summary>
        /// Event that fires when the selected geofence point has changed
        /// </summary>
        public event EventHandler<int> SelectedGeofenceChanged;
        /// <summary>
        /// Event that fires when any waypoint or geofence items has changed
        /// </summary>
        public event EventHandler<CollectionChangedEventArguments> CollectionChanged;

        /// <summary>
        /// Event called when collection has changed
        /// </summary>
        private void OnCollectionChanged(object sender, CollectionChangedEventArguments e)
        {
            // mission not saved
            IsDirty = true;

            // wp home
            if (_waypoints.Count > 0)
            {
                // Home follows whatever item is at index 0 after each change, so deleting,
                // reordering or reversing the list moves home with it. When the mission list is
                // empty this block is skipped and HomePosition keeps its previous value, including
                // after a clear.
                HomePosition = _waypoints[0].Waypoint;
                // The altitude is replaced by the terrain height from srtm at the home
                // coordinates, so home holds ground elevation rather than the first item's own
                // alt. SaveToFile writes this value as plannedHomePosition, and the CSV export
                // adds it to every item's altitude.
                HomePosition.alt = (float)srtm.getAltitude(_waypoints[0].Waypoint.lat, _waypoints[0].Waypoint.lng, 16).alt;
            }

            // Only a Modify that carries an index can skip renumbering. Every other action, and a
            // Modify with -1, renumbers all tags. The ItemID is resolved through
            // GetWaypointIndexByTag, so it is matched against the tag values held in _waypoints.
            if (e.Action == Action.Modify && e.ItemID != -1)
            {
                int wpIndex = GetWaypointIndexByTag(e.ItemID);

                // A grid at any position, the first one included, renumbers the tags.
                if (wpIndex >= 0 && wpIndex < _waypoints.Count)
                {
                    // A grid item can produce a different number of waypoints after an edit, which
                    // shifts the tag of every later item. A change to a simple item leaves the
                    // layout as it was, so the renumbering is skipped.
                    if (_waypoints[wpIndex] is SurveyMissionItem || _waypoints[wpIndex] is CorridorMissionItem)
                    {
                        // If single way point of poligon grid changed update all wp tags
                        UpdateWaypointTags();
                    }
                }
            }
            else
                UpdateWaypointTags();

            // The delegate is copied into a local before the null check, so a subscriber that
            // detaches between the check and the call cannot cause a null invocation.
            var handler = CollectionChanged;
            if (handler != null)
            {
                // Subscribers get the original sender: the changed list for most edits, and the
                // Mission itself for downloads and file loads.
                handler(sender, e);
            }
        }

        /// <summary>
        /// Method for update all waypoints tags (for grid items)
        /// </summary>
        private void UpdateWaypointTags()
        {
            // Each tag is the index at which the item starts in the flattened output of
            // GeneratePlainMission. For example, [Takeoff, Survey producing 12 waypoints,
            // Waypoint] gets tags 0, 1 and 13: the takeoff takes 0 and moves index to 1, the
            // survey takes 1 and moves it to 13, and the waypoint takes 13.
            int index = 0;
            for(int i = 0; i < _waypoints.Count; i++)
            {
                // The choice depends on the command id, not on the item's class. Any item whose
                // Waypoint.id is a survey or corridor command is expanded, and any other item
                // counts as one waypoint.
                switch (_waypoints[i].Waypoint.id)
                {
                    case (ushort)MAVLink.MAV_CMD.SURVEY_BOX:
                    case (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN:
                        {
                            _waypoints[i].WaypointTag = index;
                            // GenerateWaypoints runs again on every renumbering, so the cost of
                            // each collection change grows with the size of the grids in the
                            // mission.
                            index += _waypoints[i].GenerateWaypoints().Count;
                            break;
                        }
                    default:
                        {
                            _waypoints[i].WaypointTag = index;
                            index++;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Method for force mission update and collection changed event (incfase it not lanched, for exmaple - Mission Optimize)
        /// </summary>
        /// <param name="wpId">Waypoint ID</param>
        public void ForceMissionUpdate(int wpId, Action action = Action.Modify)
        {
            // wpId is used as a list index unless it is larger than WaypointCount. In that case it
            // is taken as a tag and resolved through MainView.Mission. With 5 items, 3 stays index
            // 3, 7 is looked up as a tag, and 5 is kept as is.
            var index = wpId;

            // If WP Tag got
            if (wpId > WaypointCount)
                index = MainView.Mission.GetWaypointIndexByTag(wpId);

            // No WP  -  close
            if (index < 0)
                return;

            // This goes through the normal handler, so a forced update also sets IsDirty,
            // refreshes HomePosition and may renumber tags, just like a real edit.
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = action, ItemID = index });
        }
        #endregion

        #region Got-Set
        /// <summary>
        /// Waypoint mission datatable
        /// </summary>
        public List<GenericMissionItem> GetWaypoints() { return _waypoints; }
        /// <summary>
        /// Amount of waypoints in mission
        /// </summary>
        public int WaypointCount { get { return _waypoints.Count; }}

        /// <summary>
        /// Geofence polygon table
        /// </summary>
        public List<GeoFence> GetGeoFences() { return _geofences; }
        /// <summary>
        /// Amount geofence polygons
        /// </summary>
        public int GeofenceCount { get { return _geofences.Count; } }

        /// <summary>
        /// Point of alignment (PiL-GS) waypoints storage table
        /// </summary>
        public List<RallyPoint> GetRallyPoints() { return _rallypoints; }
        /// <summary>
        /// Amount of alignment (Pil-GS) waypoints
        /// </summary>
        public int RallypointCount { get { return _rallypoints.Count; } }
        #endregion

        #region Mission
        /// <summary>
        /// Set by every OnCollectionChanged. It is cleared only at the end of downloadWPS_MAV and
        /// after uploadWPS_MAV returns true. Loading or saving a file leaves it set.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// A plain flag that stops DownloadWPS and UploadWPS from starting while either is running.
        /// There is no lock, so two threads could both pass the check at the same moment.
        /// </summary>
        private bool _syncInProgress;

        /// <summary>
        /// Public and written directly by OnCollectionChanged. LoadFromFile reads it to place grid
        /// items before the new mission's own first item has refreshed it.
        /// </summary>
        public Locationwp HomePosition;

        /// <summary>
        /// All three selections start at 0 even while their lists are empty, so GetCurrentWaypoint
        /// throws until an item exists.
        /// </summary>
        private int _selectedWaypoint = 0;
        private int _selectedRallyWaypoint = 0;
        private int _selectedGeofence = 0;
        private List<GenericMissionItem> _waypoints = null;
        private List<GeoFence> _geofences = null;
        private List<RallyPoint> _rallypoints = null;

        /// <summary>
        /// The tracker gets this instance. Only ModifyPosition with history enabled adds entries to
        /// it in this class.
        /// </summary>
        private MissionActionsTracker _missionActionsTracker;

        public float ReturnAltitude = 0;

        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        public bool SyncInProgress
        {
            get { return _syncInProgress; }
            set { _syncInProgress = value; }
        }

        /// <summary>
        /// Set by LoadFromFile and SaveToFile, and reset to an empty string by ClearMission, which
        /// a download also calls.
        /// </summary>
        public string MissionFilename { get; set; }
        #endregion

        public Mission()
        {
            _waypoints = new List<GenericMissionItem>();
            _geofences = new List<GeoFence>();
            _rallypoints = new List<RallyPoint>();
            // The tracker is built last, after the three lists exist, so it never sees a Mission
            // whose lists are null.
            _missionActionsTracker = new MissionActionsTracker(this);
            MissionFilename = "";
        }

        public int SelectedWaypoint {
            get { return _selectedWaypoint; }
            set {
                // The event fires with the raw requested value before any clamping, and it fires
                // even when the value equals the current selection. Listeners can therefore
                // receive -1 or an index past the end.
                SelectedWaypointChanged?.Invoke(this, value);
                // Out-of-range values are clamped rather than rejected. With 3 items, setting 10
                // selects 2 and setting -4 selects 0. With an empty list, any change to a
                // non-negative value gives Count - 1, which is -1.
                if (value != _selectedWaypoint)
                {
                    if(value < 0)
                    {
                        _selectedWaypoint = 0;
                    }
                    else if (value >= _waypoints.Count)
                    {
                        _selectedWaypoint = _waypoints.Count - 1;
                    }
                    else
                    {
                        _selectedWaypoint = value;
                    }
                } 
            }
        }
        public int SelectedRallyWaypoint {
            get { return _selectedRallyWaypoint; }
            set {
                // Follows the same rules as SelectedWaypoint: the event carries the unclamped
                // value, and the stored index is clamped to the rally list bounds.
                SelectedRallyPointChanged?.Invoke(this, value);
                if (value != _selectedRallyWaypoint)
                {
                    if (value < 0)
                    {
                        _selectedRallyWaypoint = 0;
                    }
                    else if (value >= _rallypoints.Count)
                    {
                        _selectedRallyWaypoint = _rallypoints.Count - 1;
                    }
                    else
                    {
                        _selectedRallyWaypoint = value;
                    }
                }
            }
        }
        public int SelectedGeofence { 
            get { return _selectedGeofence; }
            set {
                // Follows the same rules as SelectedWaypoint: the event carries the unclamped
                // value, and the stored index is clamped to the geofence list bounds.
                SelectedGeofenceChanged?.Invoke(this, value);
                if (value != _selectedGeofence)
                {
                    if (value < 0)
                    {
                        _selectedGeofence = 0;
                    }
                    else if (value >= _geofences.Count)
                    {
                        _selectedGeofence = _geofences.Count - 1;
                    }
                    else
                    {
                        _selectedGeofence = value;
                    }
                }
            }
        }

        #region Point Of Alignment (Rally Point)
        public void AddRally(Locationwp wp)
        {
            _rallypoints.Add(new RallyPoint(wp));
            // A rally-only change still runs the full handler, which refreshes HomePosition and
            // renumbers waypoint tags.
            OnCollectionChanged(_rallypoints, new CollectionChangedEventArguments() { Action = Action.Add, ItemID = _rallypoints.Count - 1 });
        }
        public void DeleteRally(int index, bool silent = false)
        {
            // An invalid index throws here, unlike DeleteWaypoint, which returns quietly. With
            // silent set, the item is removed without an event, so IsDirty and listeners are not
            // updated.
            if (index < 0 || index >= _rallypoints.Count)
                throw new IndexOutOfRangeException();
            int itemId = index;
            _rallypoints.RemoveAt(itemId);
            if (silent)
                return;
            OnCollectionChanged(_rallypoints, new CollectionChangedEventArguments() { Action = Action.Remove, ItemID = index });
        }
        public void ModifyRallyPosition(int index, PointLatLngAlt pnew)
        {
            if (index < 0 || index >= _rallypoints.Count)
                throw new IndexOutOfRangeException();
            // Only latitude and longitude are copied from pnew; the stored altitude is kept. The
            // changed Waypoint has to be assigned back for the edit to take effect.
            var wp = _rallypoints[index].Waypoint;
            wp.lat = pnew.Lat;
            wp.lng = pnew.Lng;
            _rallypoints[index].Waypoint = wp;

            OnCollectionChanged(_rallypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = index });
        }
        public void SetRallyName(int index, string name)
        {
            // Renames without raising an event and without marking the mission dirty. A bad index
            // fails in the list indexer.
            _rallypoints[index].Name = name;
        }
        public RallyPoint GetRally(int id){
            if (id >= 0 && id < _rallypoints.Count)
                return _rallypoints[id];
            else
                throw new IndexOutOfRangeException();
        }
        #endregion

        #region Geofence
        public void AddFence(GeoFence gf)
        {
            _geofences.Add(gf);
            OnCollectionChanged(_geofences, new CollectionChangedEventArguments() { Action = Action.Add, ItemID = _geofences.Count - 1 });
        }
        public void AddFence(Locationwp wp)
        {
            // The GeoFence is built from the point and 100, then its Waypoint is overwritten with
            // wp exactly as given, so wp's own id and parameters take effect.
            var gf = new GeoFence(new PointLatLngAlt(wp), 100);
            gf.Waypoint = wp;
            _geofences.Add(gf);
            OnCollectionChanged(_geofences, new CollectionChangedEventArguments() { Action = Action.Add, ItemID = _geofences.Count - 1 });
        }
        public void DeleteFence(int index, bool silent = false)
        {
            if (index < 0 || index >= _geofences.Count)
            {
                throw new IndexOutOfRangeException();
            }
            int itemId = index;
            _geofences.RemoveAt(itemId);
            if (silent)
                return;
            OnCollectionChanged(_geofences, new CollectionChangedEventArguments() { Action = Action.Remove, ItemID = index });
        }
        public void ModifyFencePosition(int index, PointLatLngAlt pnew)
        {
            if (index < 0 || index >= _geofences.Count)
                throw new IndexOutOfRangeException();
            // Moves only the fence's Waypoint lat and lng. The Bounds list is not changed by this
            // method.
            var wp = _geofences[index].Waypoint;
            wp.lat = pnew.Lat;
            wp.lng = pnew.Lng;
            _geofences[index].Waypoint = wp;

            OnCollectionChanged(_geofences, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = index });
        }
        public GeoFence GetFence(int id)
        {
            if (id >= 0 && id < _geofences.Count)
                return _geofences[id];
            else
                throw new IndexOutOfRangeException();
        }
        public void SetFenceName(int index, string name)
        {
            _geofences[index].Name = name;
        }
        public void ModifyFenceRadius(int index, float radius)
        {
            // For circles, p1 holds the radius, as ImportGeofence and SaveToFile treat it. For
            // polygon fences the uploader overwrites p1 with the vertex count, so a value set here
            // does not reach the autopilot for them.
            Locationwp itemWP = _geofences[index].Waypoint;
            itemWP.p1 = radius;
            _geofences[index].Waypoint = itemWP;
            OnCollectionChanged(_geofences, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = index });
        }
        public void ModifyFence(int index, bool exclusion)
        {
            Locationwp itemWP = _geofences[index].Waypoint;
            bool isCircle = false;
            // When the current id is a polygon vertex command, the fence stays a polygon and only
            // inclusion or exclusion changes. Any other id, a circle or anything else, becomes a
            // circle command of the requested kind.
            if (itemWP.id == (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION || itemWP.id == (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION)
                isCircle = true;

            if (isCircle)
                itemWP.id = exclusion ? (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION : (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION;
            else
                itemWP.id = exclusion ? (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION : (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION;
            _geofences[index].Waypoint = itemWP;
            OnCollectionChanged(_geofences, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = index });
        }
        #endregion

        #region Flight Manually

        /// <summary>
        /// Method for add range of waypoints
        /// </summary>
        /// <param name="wps">Waypoints list</param>
        /// <param name="silent">Silent add (required for loaded mission from file)</param>
        public void AddWPRange(List<Locationwp> wps, bool silent = false)
        {
            // Every entry becomes a SimpleMissionItem even when its id is a survey or corridor
            // command, so no grid item is built here.
            var items = new List<GenericMissionItem>();
            foreach (var wp in wps)
                items.Add(new SimpleMissionItem { Waypoint = wp });
            _waypoints.AddRange(items);

            // A silent add raises no event, so tags, HomePosition and IsDirty stay as they were
            // until the next change. LoadFromFile-style callers rely on a later Load event for
            // that.
            if (silent)
                return;

            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Insert, ItemID = -1 });
        }

        /// <summary>
        /// Add new waypoint in mission
        /// </summary>
        public void AddWP(Locationwp wp, bool autoAltitude = false)
        {
            // Only add alt if wp is not Land/VTOL Land
            if (_waypoints.Count > 0 && wp.id != (ushort)MAVLink.MAV_CMD.LAND && wp.id != (ushort)MAVLink.MAV_CMD.VTOL_LAND && autoAltitude)
            {
                // No alt set - plane will crash into ground if rtl or land
                float useAlt = _waypoints[_waypoints.Count - 1].Waypoint.alt;
                // These two values are the fallback for when the backward search below finds no
                // navigation command, which leaves the last item's alt and frame in place.
                byte useFrame = _waypoints[_waypoints.Count - 1].Waypoint.frame;

                // loop through waypoints and find the last alt and frame
                for (int a = _waypoints.Count - 1; a >= 0; a--) {
                    if (Common.isNavigationCommand(_waypoints[a].Waypoint.id))
                    {
                        useAlt = _waypoints[a].Waypoint.alt;
                        useFrame = _waypoints[a].Waypoint.frame;
                        break;
                    }
                }

                // A found altitude of 0 or less is not copied, and then wp keeps both its own alt
                // and its own frame.
                if (useAlt > 0)
                {
                    wp.alt = useAlt;
                    wp.frame = useFrame;
                }
            }

            // The item class follows the command id, so a grid command gets a grid item that
            // ModifyAltitude and UpdateWaypointTags can expand. The 100 passed to the grid
            // constructors comes before the Waypoint assignment.
            switch (wp.id)
            {
                case (ushort)MAVLink.MAV_CMD.SURVEY_BOX:
                    {
                        _waypoints.Add(new SurveyMissionItem(new PointLatLngAlt(wp), 100) { Waypoint = wp });
                        break;
                    }
                case (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN:
                    {
                        _waypoints.Add(new CorridorMissionItem(new PointLatLngAlt(wp), 100) { Waypoint = wp });
                        break;
                    }
                default:
                    {
                        _waypoints.Add(new SimpleMissionItem() { Waypoint = wp });
                        break;
                    }
            }
            

            // The field is set directly, so SelectedWaypointChanged does not fire for this
            // selection.
            if (autoAltitude)
                _selectedWaypoint = _waypoints.Count - 1;

            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Add, ItemID = _waypoints.Count - 1 });
        }

        #region Modify Mission

        /// <summary>
        /// Method for modify the waypoint altimetric frame 
        /// </summary>
        /// <param name="frame">Selected frame</param>
        /// <param name="silent">Вtillness if needed</param>
        public void ModifyWaypointFrame(MAV_FRAME frame, bool silent = false)
        {
            // The silent argument is passed on as ignoreResult, so both names mean no event.
            ModifyWaypointFrame(_selectedWaypoint, frame, silent);
        }

        public void ModifyWaypointFrame(int wpID, MAV_FRAME frame, bool ignoreResult = false)
        {
            // An index outside the list throws from the indexer. The frame is stored as a raw byte
            // cast of the enum.
            Locationwp itemWP = _waypoints[wpID].Waypoint;
            itemWP.frame = (byte)frame;
            _waypoints[wpID].Waypoint = itemWP;
            if (ignoreResult)
                return;

            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// Metohod modificate command
        /// </summary>
        /// <param name="commandID">MAVLink command</param>
        public void ModifyCommand(ushort commandID)
        {
            ModifyCommand(_selectedWaypoint, commandID);
        }

        /// <summary>
        /// Modify Waypoint command
        /// </summary>
        /// <param name="wpID">Waypoint index</param>
        /// <param name="commandID">Mavlink command</param>
        public void ModifyCommand(int wpID, ushort commandID)
        {
            // Changing the command of a grid item replaces it with a SimpleMissionItem at the same
            // index and keeps only its Waypoint, so polygon and camera settings are lost. This
            // happens even when the new command is the grid's own command.
            if(_waypoints[wpID] is SurveyMissionItem || _waypoints[wpID] is CorridorMissionItem)
            {
                var baseWp = _waypoints[wpID].Waypoint;
                _waypoints.RemoveAt(wpID);
                _waypoints.Insert(wpID, new SimpleMissionItem());
                _waypoints[wpID].Waypoint = baseWp;
            }

            Locationwp wpItem = _waypoints[wpID].Waypoint;
            wpItem.id = commandID;
            // Set ground altitude for ROI location command
            if (wpItem.id == (ushort)MAV_CMD.DO_SET_ROI_LOCATION)
                wpItem.alt = (float)srtm.getAltitude(wpItem.lat, wpItem.lng, 16).alt;
            // Defaults are applied after the ROI altitude is set, because SetDefaultValues leaves
            // ROI untouched. Every other listed command has its parameters overwritten whenever it
            // is chosen, even if the item already had that command.
            SetDefaultValues(ref wpItem);
            _waypoints[wpID].Waypoint = wpItem;
            // The event carries the list index. The handler rebuilds tags only if that value, read
            // as a tag, lands on a grid item.
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        private void SetDefaultValues(ref Locationwp waypoint)
        {
            // Only the listed commands are changed; any other command keeps its parameters.
            // Altitude floors work like this: WAYPOINT with alt -5 becomes 100 and alt 50 is kept,
            // while LAND with alt 40 becomes 0.
            switch (waypoint.id)
            {
                case (ushort)MAV_CMD.TAKEOFF:
                case (ushort)MAV_CMD.VTOL_TAKEOFF:
                {
                    if (waypoint.alt <= 0)
                        waypoint.alt = 35;  // default takeoff alt
                    waypoint.p1 = 0;
                    waypoint.p2 = 3;
                    waypoint.p3 = 0;
                    waypoint.p4 = float.NaN;
                    break;
                }
                case (ushort)MAV_CMD.LAND:
                case (ushort)MAV_CMD.VTOL_LAND:
                {
                    if (waypoint.alt > 0) // not always required - wp loiter radius
                        waypoint.alt = 0;  // Adding LAND alt as 0
                    waypoint.p1 = 0;
                    waypoint.p2 = 0;
                    waypoint.p3 = 0;
                    waypoint.p4 = float.NaN;
                    break;
                }
                case (ushort)MAV_CMD.DO_LAND_START:
                {
                    // Every parameter is set to NaN.
                    waypoint.p1 = float.NaN;
                    waypoint.p2 = float.NaN;
                    waypoint.p3 = float.NaN;
                    waypoint.p4 = float.NaN;
                    break;
                }
                case (ushort)MAV_CMD.DO_VTOL_TRANSITION:
                {
                    if (waypoint.p1 != 3 && waypoint.p1 != 4) // transition state (3 - multicopter, 4 - fixed wing)
                        waypoint.p1 = 3;
                    waypoint.p2 = 0;
                    waypoint.p3 = 0;
                    waypoint.p4 = 0;
                    break;
                }
                case (ushort)MAV_CMD.LOITER_TO_ALT:
                {
                    // All four loiter commands get an altitude floor of 100. Each puts 100 in the
                    // slot that ModifyLoiterRadius writes later: p2 for LOITER_TO_ALT and p3 for
                    // the others.
                    if (waypoint.alt <= 0) // not null alt
                        waypoint.alt = 100;
                    waypoint.p1 = 0;
                    waypoint.p2 = 100;
                    waypoint.p3 = float.NaN;
                    waypoint.p4 = 1;
                    break;
                }
                case (ushort)MAV_CMD.LOITER_UNLIM:
                {
                    if (waypoint.alt <= 0) // not null alt
                        waypoint.alt = 100;
                    waypoint.p1 = 0;
                    waypoint.p2 = float.NaN;
                    waypoint.p3 = 100;
                    waypoint.p4 = float.NaN;
                    break;
                }
                case (ushort)MAV_CMD.LOITER_TURNS:
                {
                    if (waypoint.alt <= 0) // not null alt
                        waypoint.alt = 100;
                    waypoint.p1 = 5;
                    waypoint.p2 = float.NaN;
                    waypoint.p3 = 100;
                    waypoint.p4 = float.NaN;
                    break;
                }
                case (ushort)MAV_CMD.LOITER_TIME:
                {
                    if (waypoint.alt <= 0) // not null alt
                        waypoint.alt = 100;
                    // LOITER_TIME differs from LOITER_TURNS and LOITER_UNLIM only in p1: 60 here,
                    // 5 for turns and 0 for unlimited.
                    waypoint.p1 = 60;
                    waypoint.p2 = float.NaN;
                    waypoint.p3 = 100;
                    waypoint.p4 = float.NaN;
                    break;
                }
                case (ushort)MAV_CMD.DO_CHANGE_SPEED:
                {
                    waypoint.p1 = 0;
                    waypoint.p2 = 18;
                    waypoint.p3 = 0;
                    waypoint.p4 = 0;
                    break;
                }
                case (ushort)MAV_CMD.DO_SET_CAM_TRIGG_DIST:
                {
                    waypoint.p1 = 25;
                    waypoint.p2 = float.NaN;
                    waypoint.p3 = float.NaN;
                    waypoint.p4 = float.NaN;
                    break;
                }
                case (ushort)MAV_CMD.DO_SET_ROI_LOCATION:
                {
                    // alt required
                    break;
                }
                case (ushort)MAV_CMD.DO_DIGICAM_CONTROL:
                {
                    waypoint.p1 = 0;
                    waypoint.p2 = 0;
                    waypoint.p3 = 0;
                    waypoint.p4 = 0;
                    // This command also resets lat, lng and alt, not just p1 to p4, so choosing it
                    // drops the item's map position.
                    waypoint.lat = 1;
                    waypoint.lng = 0;
                    waypoint.alt = 0;
                    break;
                }
                case (ushort)MAV_CMD.DELAY:
                {
                    waypoint.p1 = 30;
                    waypoint.p2 = 0;
                    waypoint.p3 = 0;
                    waypoint.p4 = 0;
                    break;
                }
                case (ushort)MAV_CMD.DO_JUMP:
                {
                    // DO_JUMP starts with p1 and p2 both at 1 and the other two parameters at 0.
                    waypoint.p1 = 1;
                    waypoint.p2 = 1;
                    waypoint.p3 = 0;
                    waypoint.p4 = 0;
                    break;
                }
                case (ushort)MAV_CMD.RETURN_TO_LAUNCH:
                {
                    // Every parameter is set to NaN, as for DO_LAND_START.
                    waypoint.p1 = float.NaN;
                    waypoint.p2 = float.NaN;
                    waypoint.p3 = float.NaN;
                    waypoint.p4 = float.NaN;
                    break;
                }
                case (ushort)MAV_CMD.WAYPOINT:
                {
                    if (waypoint.alt <= 0)
                        waypoint.alt = 100;
                    waypoint.p1 = 0;
                    waypoint.p2 = 0;
                    waypoint.p3 = 0;
                    waypoint.p4 = float.NaN;
                    break;
                }
                default:
                    break;
            }
        }

        /// <summary>
        /// Modify command parameter 1
        /// </summary>
        /// <param name="wpID">Waypoint index</param>
        /// <param name="p1">Updated  parameter value</param>
        /// <param name="ignoreResult">Silent mode</param>
        public void ModifyParam1(int wpID, float p1, bool ignoreResult = false)
        {
            // All four single-parameter setters follow the same pattern: read, change one field,
            // write back, then raise Modify unless the skip flag is set. The flag is called
            // ignoreResult here and silent in the other three, but it means the same thing.
            Locationwp wpItem = _waypoints[wpID].Waypoint;
            wpItem.p1 = p1;
            _waypoints[wpID].Waypoint = wpItem;
            if (ignoreResult)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }
        /// <summary>
        /// Modify command parameter 2
        /// </summary>
        /// <param name="wpID">Waypoint index</param>
        /// <param name="p2">Updated  parameter value</param>
        /// <param name="silent">Silent mode</param>
        public void ModifyParam2(int wpID, float p2, bool silent = false)
        {
            Locationwp wpItem = _waypoints[wpID].Waypoint;
            wpItem.p2 = p2;
            _waypoints[wpID].Waypoint = wpItem;
            if (silent)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// Modify command parameter 3
        /// </summary>
        /// <param name="wpID">Waypoint index</param>
        /// <param name="p3">Updated  parameter value</param>
        /// <param name="silent">Silent mode</param>
        public void ModifyParam3(int wpID, float p3, bool silent = false)
        {
            Locationwp wpItem = _waypoints[wpID].Waypoint;
            wpItem.p3 = p3;
            _waypoints[wpID].Waypoint = wpItem;
            if (silent)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// Modify command parameter 4
        /// </summary>
        /// <param name="wpID">Waypoint index</param>
        /// <param name="p4">Updated  parameter value</param>
        /// <param name="silent">Silent mode</param>
        public void ModifyParam4(int wpID, float p4, bool silent = false)
        {
            Locationwp wpItem = _waypoints[wpID].Waypoint;
            wpItem.p4 = p4;
            _waypoints[wpID].Waypoint = wpItem;
            if (silent)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// Modify Waypoint Params
        /// </summary>
        /// <param name="wpID">Waypoint ID</param>
        /// <param name="p1">p1 value</param>
        /// <param name="p2">p2 value</param>
        /// <param name="p3">p3 value</param>
        /// <param name="p4">p4 value</param>
        public void ModifyParams(int wpID, float p1 = float.NaN, float p2 = float.NaN, float p3 = float.NaN, float p4 = float.NaN, bool ignoreResult = false)
        {
            // NaN means keep the current value, so this method can never store NaN. ModifyParam1
            // to ModifyParam4 can. For example, ModifyParams(3, p2: 5) changes only p2 of item 3.
            Locationwp wpItem = _waypoints[wpID].Waypoint;
            if (!float.IsNaN(p1))
                wpItem.p1 = p1;
            if (!float.IsNaN(p2))
                wpItem.p2 = p2;
            if (!float.IsNaN(p3))
                wpItem.p3 = p3;
            if (!float.IsNaN(p4))
                wpItem.p4 = p4;
            _waypoints[wpID].Waypoint = wpItem;
            if (ignoreResult)
                return;

            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// Method for modify Waypoint Altitude
        /// </summary>
        /// <param name="wpID">Waypoint index</param>
        /// <param name="alt">New altidude value</param>
        public void ModifyAltitude(int wpID, float alt, bool silent = false)
        {
            Locationwp wpItem = _waypoints[wpID].Waypoint;
            // Grid items also get their Altitude property set, so the waypoints they generate use
            // the new height. The casts require an item with a grid command id to be an instance
            // of the matching grid class, or they throw InvalidCastException.
            switch (wpItem.id)
            {
                case (ushort)MAVLink.MAV_CMD.SURVEY_BOX:
                    ((SurveyMissionItem)_waypoints[wpID]).Altitude = alt;
                    break;
                case (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN:
                    ((CorridorMissionItem)_waypoints[wpID]).Altitude = alt;
                    break;
            }
            wpItem.alt = alt;
            _waypoints[wpID].Waypoint = wpItem;
            if (silent)
                return;

            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// Metod for modify loiter command radius
        /// </summary>
        /// <param name="wpID">Waypoint index</param>
        /// <param name="radius">Radius meters</param>
        public void ModifyLoiterRadius(int wpID, float radius)
        {
            Locationwp wpItem = _waypoints[wpID].Waypoint;
            // The radius slot depends on the command: p3 for turns, time and unlimited loiters, p2
            // for LOITER_TO_ALT. Any other command is left as it was, but the Modify event is
            // still raised.
            switch (wpItem.id)
            {
                case (ushort)MAV_CMD.LOITER_TURNS:
                case (ushort)MAV_CMD.LOITER_TIME:
                case (ushort)MAV_CMD.LOITER_UNLIM:
                    wpItem.p3 = radius;
                    break;
                case (ushort)MAV_CMD.LOITER_TO_ALT:
                    wpItem.p2 = radius;
                    break;
                default:
                    break;
            }
            _waypoints[wpID].Waypoint = wpItem;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
        }

        /// <summary>
        /// Method for modify Waypoint position
        /// </summary>
        /// <param name="pnew">New Position</param>
        public void ModifyPosition(PointLatLngAlt pnew)
        {
            ModifyPosition(_selectedWaypoint, pnew);
        }

        /// <summary>
        /// Method for modify Waypoint position
        /// </summary>
        /// <param name="wpID">Waypoint index</param>
        /// <param name="pnew">New position</param>
        public void ModifyPosition(int wpID, PointLatLngAlt pnew, bool history = true, bool ignoreResult = false)
        {
            // A negative index returns quietly. An index past the end throws from the list indexer
            // before anything changes.
            if (wpID < 0)
                return;

            // The state before the edit is captured first, so Undo can restore the exact previous
            // Waypoint.
            UserAction action = new UserAction();
            action.prevWaypointState = _waypoints[wpID].Waypoint;
            action.waypointID = wpID;
            action.type = USER_ACTION_TYPE.MODIFIED_POSITION;

            // Position is assigned separately from Waypoint, so both the item's own position and
            // its command coordinates follow the move.
            _waypoints[wpID].Position = pnew;
            Locationwp itemWP = _waypoints[wpID].Waypoint;
            itemWP.lat = pnew.Lat;
            itemWP.lng = pnew.Lng;
            // A NaN altitude in pnew keeps the stored altitude, so a 2-D move leaves the height as
            // it was.
            if (!double.IsNaN(pnew.Alt))
                itemWP.alt = (float)pnew.Alt;

            // A region-of-interest item always gets the terrain height at its new spot, even when
            // pnew carried an altitude.
            if (itemWP.id == (ushort)MAV_CMD.DO_SET_ROI_LOCATION)
                itemWP.alt = (float)srtm.getAltitude(itemWP.lat, itemWP.lng, 16).alt;

            _waypoints[wpID].Waypoint = itemWP;

            // The new state is read back after the write, so the history entry holds exactly what
            // is now stored.
            action.newWaypointState = _waypoints[wpID].Waypoint;
            // Passing false for history keeps this move out of the undo log. The edit itself still
            // happens.
            if (history)
                _missionActionsTracker.AddActionLog(action);

            if (!ignoreResult)
            {
                OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Modify, ItemID = wpID });
            }
        }

        public void SwapWaypoints(int indexA, int indexB)
        {
            GenericMissionItem wp = _waypoints[indexA];
            _waypoints[indexA] = _waypoints[indexB];
            _waypoints[indexB] = wp;

            // The items trade places as whole objects, so grid items keep their settings. The
            // event carries -1, which makes the handler renumber every tag.
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Swapped, ItemID = -1 });
        }

        public void ReorderWaypoints(int indexA, int indexB)
        {
            if (indexA == indexB)
            {
                return;
            }

            GenericMissionItem wpToInsert = _waypoints[indexA];
            // Removal is by reference, and indexB is then applied to the shortened list. For
            // [A,B,C,D], moving 0 to 2 removes A to give [B,C,D] and inserts it at 2, giving
            // [B,C,A,D]. Moving 3 to 0 gives [D,A,B,C].
            _waypoints.Remove(wpToInsert);
            _waypoints.Insert(indexB, wpToInsert);

            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Swapped, ItemID = -1 });
        }
        #endregion
        #endregion

        #region Mission
        /// <summary>
        /// Метод, позволяющий получить полетное задание по уникальному тегу
        /// </summary>
        /// <param name="tag">Tag (index, begin from 1</param>
        /// <returns>Waypoint with selected tag, or null, if it not exict</returns>
        public GenericMissionItem GetWaypointByTag(int tag)
        {
            // FindLast returns the last match, which matters when tags repeat. A grid that
            // produces no waypoints shares its tag with the next item: for [Survey tag 0 with no
            // waypoints, Waypoint tag 0], tag 0 returns the Waypoint. Returns null when nothing
            // matches.
            return _waypoints.FindLast(x => x.WaypointTag == tag);
        }

        public int GetWaypointIndexByTag(int tag)
        {
            // Uses the same last-match rule as GetWaypointByTag and returns -1 when no item has
            // the tag.
            return _waypoints.FindLastIndex(x => x.WaypointTag == tag);
        }

        /// <summary>
        /// Get Selected Waypoint
        /// </summary>
        /// <param name="id">Waypoint index</param>
        /// <returns>Waypoint</returns>
        public GenericMissionItem GetWaypoint(int id)
        {
            // Checks the range itself and throws IndexOutOfRangeException instead of the list's
            // own exception.
            if (id >= 0 && id < _waypoints.Count)
                return _waypoints[id];
            else
                throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Waypoint by index - from GUI
        /// </summary>
        /// <returns>Selected waypoint</returns>
        public GenericMissionItem GetCurrentWaypoint()
        {
            // Throws when the selection is -1 or the list is empty, which a clamped selection on
            // an empty list produces.
            return GetWaypoint(_selectedWaypoint);
        }

        /// <summary>
        /// Get Last waypont in mission
        /// </summary>
        /// <returns>Lat waypoint in mission</returns>
        public GenericMissionItem GetLastWaypoint()
        {
            if (_waypoints.Count > 0)
                return _waypoints[_waypoints.Count - 1];
            else
                throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Method for clear waypoints
        /// </summary>
        public void ClearWaypoints()
        {
            _waypoints.Clear();
            // TrimExcess also frees the list's spare capacity. The Reset event then runs the full
            // handler with the geofence and rally lists unchanged.
            _waypoints.TrimExcess();
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Reset, ItemID = -1 });
        }
        /// <summary>
        /// Clear geder polygons
        /// </summary>
        public void ClearGeofences()
        {
            _geofences.Clear();
            _geofences.TrimExcess();
            OnCollectionChanged(_geofences, new CollectionChangedEventArguments() { Action = Action.Reset, ItemID = -1 });
        }
        /// <summary>
        /// Metho for clear alignment waypoints
        /// </summary>
        public void ClearRallyPoints()
        {
            _rallypoints.Clear();
            _rallypoints.TrimExcess();
            OnCollectionChanged(_rallypoints, new CollectionChangedEventArguments() { Action = Action.Reset, ItemID = -1 });
        }
        /// <summary>
        /// Метод для очистки всего полетного плана целиком
        /// </summary>
        /// <param name="downloading">Процесс загрузки</param>
        public void ClearMission(bool downloading = false)
        {
            // Clears all three lists in place, without TrimExcess. HomePosition is kept because
            // the handler only refreshes it when items exist.
            _waypoints.Clear();
            _geofences.Clear();
            _rallypoints.Clear();

            MissionFilename = "";
            // A download passes true so that clearing does not mark the mission dirty or notify
            // listeners before any data has arrived. The download raises its own Load event at the
            // end.
            if (!downloading)
            {
                OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Reset, ItemID = -1 });
            }
        }

        /// <summary>
        /// Delete current selected waypoint
        /// </summary>
        public void DeleteCurrentWaypoint()
        {
            if (_selectedWaypoint < 0 || _selectedWaypoint >= _waypoints.Count)
            {
                throw new IndexOutOfRangeException();
            }
            int itemId = _selectedWaypoint;
            _waypoints.RemoveAt(itemId);
            // The event carries the removed index, and the handler renumbers tags because the
            // action is not Modify.
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Remove, ItemID = itemId });
        }

        /// <summary>
        /// Метод для удаления выбраной позиции полета
        /// </summary>
        /// <param name="index">Index выбранного</param>
        /// <param name="silent">Без отправки сообщения в контроллер</param>
        public void DeleteWaypoint(int index, bool silent = false)
        {
            // An out-of-range index is ignored rather than thrown. A silent delete skips the
            // event, so tags and HomePosition wait for the next change.
            if (index < 0 || index >= _waypoints.Count)
            {
                return;
            }
            int itemId = index;
            _waypoints.RemoveAt(itemId);
            if (silent)
                return;
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Remove, ItemID = itemId });
        }

        /// <summary>
        /// Method help in insert new waypoint before current
        /// </summary>
        /// <returns>Index new waypoint</returns>
        public int InsertWaypointBefore()
        {
            // Needs an item before the selection, so selecting index 0 or having no selection
            // throws.
            if (_selectedWaypoint - 1 < 0)
            {
                throw new IndexOutOfRangeException();
            }
            int nextID = 1;
            // The start point defaults to the item just before the selection. The loop below
            // replaces it with the nearest earlier navigation command and counts every
            // DO_LAND_START it passes on the way.
            Locationwp wp = _waypoints[_selectedWaypoint - 1].Waypoint;
            int walker = _selectedWaypoint - 1;
            int skipCount = 0;
            while (walker >= 0)
            {
                if(_waypoints[walker].Waypoint.id == (ushort)MAV_CMD.DO_LAND_START)
                    skipCount++;
                if (Common.isNavigationCommand(_waypoints[walker].Waypoint))
                {
                    wp = _waypoints[walker].Waypoint;
                    if(wp.id == (ushort)MAV_CMD.CORRIDOR_SCAN || wp.id == (ushort)MAV_CMD.SURVEY_BOX)
                    {
                        // For a grid item, the start point is the last point of its grid, so the
                        // new waypoint goes between where the grid ends and the selected item.
                        wp.lat = _waypoints[walker].Grid.Last().Lat;
                        wp.lng = _waypoints[walker].Grid.Last().Lng;
                        wp.alt = (float)_waypoints[walker].Grid.Last().Alt;
                    }
                    break;
                }
                walker--;
                nextID++;
            }

            // The end point is always the selected item itself. The nearest navigation command is
            // searched for only on the earlier side.
            Locationwp newwp = _waypoints[_selectedWaypoint].Waypoint;
            Locationwp prevwp = wp;

            // The new item copies the start item's remaining fields, such as frame, and is turned
            // into a plain WAYPOINT.
            prevwp.id = (ushort)MAV_CMD.WAYPOINT;
            PointLatLngAlt prev = new PointLatLngAlt(wp.lat, wp.lng, wp.alt);
            PointLatLngAlt next = new PointLatLngAlt(newwp.lat, newwp.lng, newwp.alt);
            // Takes the midpoint height: a start at 100 and an end at 50 gives 75.
            double altdiff = (prev.Alt + (next.Alt - prev.Alt) / 2);
            double targetbearing = prev.GetBearing(next);
            double distance = prev.GetDistance(next);

            // Moves half the great-circle distance along the bearing from start to end. Points 400
            // apart give a position 200 from the start.
            PointLatLng newpos = prev.newpos(targetbearing, distance / 2);

            prevwp.lat = newpos.Lat;
            prevwp.lng = newpos.Lng;
            prevwp.alt = (float)altdiff;
            prevwp.p1 = 0; prevwp.p2 = 0; prevwp.p3 = 0; prevwp.p4 = float.NaN;

            // Each DO_LAND_START passed moves the insert position back by one. With the selection
            // at 5 and a DO_LAND_START at 4, the new item goes in at 4, ahead of that command. The
            // field changes without raising SelectedWaypointChanged.
            if (skipCount > 0)
                _selectedWaypoint -= skipCount;

            // When the shift goes below zero, nothing is inserted and 0 is returned.
            if (_selectedWaypoint < 0)
                return 0;

            _waypoints.Insert(_selectedWaypoint, new SimpleMissionItem() { Waypoint = prevwp });
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Insert, ItemID = _selectedWaypoint });
            // The returned index and _selectedWaypoint now both point at the new item.
            return _selectedWaypoint;
        }

        public int InsertWaypointAfter()
        {
            // Needs an item after the selection; selecting the last item throws.
            if (_selectedWaypoint + 1 >= _waypoints.Count)
            {
                throw new IndexOutOfRangeException();
            }
            Locationwp wp = _waypoints[_selectedWaypoint].Waypoint;

            int nextID = 0;
            int walker = _selectedWaypoint + 1;
            // The end point defaults to the item right after the selection. If no navigation
            // command follows, the loop leaves walker equal to Count and this default stays in
            // use.
            Locationwp newwp = _waypoints[_selectedWaypoint +1].Waypoint;
            int skipCount = 0;
            while (walker < _waypoints.Count)
            {
                if (_waypoints[walker].Waypoint.id == (ushort)MAV_CMD.DO_LAND_START)
                    skipCount++;
                if (Common.isNavigationCommand(_waypoints[walker].Waypoint))
                {
                    newwp = _waypoints[walker].Waypoint;
                    if (newwp.id == (ushort)MAV_CMD.CORRIDOR_SCAN || newwp.id == (ushort)MAV_CMD.SURVEY_BOX)
                    {
                        // For a grid item, the end point is the first point of its grid, so the
                        // new waypoint leads into where the grid starts.
                        newwp.lat = _waypoints[walker].Grid.First().Lat;
                        newwp.lng = _waypoints[walker].Grid.First().Lng;
                        newwp.alt = (float)_waypoints[walker].Grid.First().Alt;
                    }
                    break;
                }
                walker++;
                nextID++;
            }

            Locationwp prevwp = wp;

            prevwp.id = (ushort)MAV_CMD.WAYPOINT;
            PointLatLngAlt prev = new PointLatLngAlt(wp.lat, wp.lng, wp.alt);
            PointLatLngAlt next = new PointLatLngAlt(newwp.lat, newwp.lng, newwp.alt);
            double altdiff = (prev.Alt + (next.Alt - prev.Alt) / 2);
            double targetbearing = prev.GetBearing(next);
            double distance = prev.GetDistance(next);

            PointLatLng newpos = prev.newpos(targetbearing, distance / 2);

            prevwp.lat = newpos.Lat;
            prevwp.lng = newpos.Lng;
            prevwp.alt = (float)altdiff;
            prevwp.p1 = 0; prevwp.p2 = 0; prevwp.p3 = 0; prevwp.p4 = float.NaN;

            // If new way point inset in diferrent route
            if (Math.Abs(_selectedWaypoint - walker) > 1)
            {
                if(skipCount > 0 && walker > 0)
                    walker -= skipCount;
                _waypoints.Insert(walker, new SimpleMissionItem() { Waypoint = prevwp });
                OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Insert, ItemID = walker });
                return walker;
            }
            // When the end point is the next item, the new one goes directly after the selection.
            // The selection itself stays unchanged in both branches.
            _waypoints.Insert(_selectedWaypoint + 1, new SimpleMissionItem() { Waypoint = prevwp });
            OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Insert, ItemID = _selectedWaypoint });
            return _selectedWaypoint + 1;
        }

        public void ReverseMission()
        {
            if (_waypoints.Count > 0)
            {
                // Reverses in place. The two checks below then swap the VTOL end commands, and
                // each ModifyCommand call raises its own Modify event before the final Reverse
                // event.
                _waypoints.Reverse();

                if (_waypoints[0].Waypoint.id == (ushort)MAV_CMD.VTOL_LAND)
                {
                    // ModifyCommand applies the takeoff defaults, so an altitude of 0 or less
                    // becomes 35 at this step.
                    ModifyCommand(0, (ushort)MAV_CMD.VTOL_TAKEOFF);
                    float targetalt = 35;
                    // This check must come before the block below: the old takeoff, now at the
                    // end, is still a VTOL_TAKEOFF here, so its altitude can be read before it
                    // becomes a landing.
                    if (_waypoints[_waypoints.Count - 1].Waypoint.id == (ushort)MAV_CMD.VTOL_TAKEOFF)
                        targetalt = _waypoints[_waypoints.Count - 1].Waypoint.alt;
                    if (_waypoints[0].Waypoint.alt == 0) // dont modi click alt
                        ModifyAltitude(0, targetalt);
                }

                if (_waypoints[_waypoints.Count - 1].Waypoint.id == (ushort)MAV_CMD.VTOL_TAKEOFF)
                {
                    // The former takeoff becomes a landing through ModifyCommand, whose landing
                    // defaults already force a positive altitude to 0.
                    ModifyCommand(_waypoints.Count - 1, (ushort)MAV_CMD.VTOL_LAND);
                    if (_waypoints[_waypoints.Count - 1].Waypoint.alt > 0) // be sure we have an alt of 0
                        ModifyAltitude(_waypoints.Count - 1, 0);
                }
                OnCollectionChanged(_waypoints, new CollectionChangedEventArguments() { Action = Action.Reverse, ItemID = -1 });
            }
        }

        /// <summary>
        /// Produces the list of commands that is actually sent or measured. For example, [Takeoff,
        /// Survey producing 12, RTL] gives 14 entries. Each item's WaypointTag is the index where
        /// its entries begin.
        /// </summary>
        public List<Locationwp> GeneratePlainMission()
        {
            var missionItems = new List<Locationwp>();

            foreach (var wp in _waypoints)
            {
                switch (wp.Waypoint.id)
                {
                    case (ushort)MAVLink.MAV_CMD.SURVEY_BOX:
                    case (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN:
                        {
                            missionItems.AddRange(wp.GenerateWaypoints());
                            break;
                        }
                    default:
                        {
                            missionItems.Add(wp.Waypoint);
                            break;
                        }
                }
            }
            return missionItems;
        }
        #endregion

        #region Sync

        /// <summary>
        /// Method for download all mission from autopilot
        /// </summary>
        /// <param name="progressBar">Progress bar</param>
        public void DownloadWPS(ProgressBar progressBar)
        {
            // The flag is set and cleared around a synchronous call, so the caller's thread is
            // blocked for the whole transfer.
            if (_syncInProgress)
                return;
            _syncInProgress = true;
            downloadWPS_MAV(progressBar);
            _syncInProgress = false;
        }

        /// <summary>
        /// Download flight plan for new MAVLink library
        /// </summary>
        /// <param name="progressBar">Downloading progress</param>
        private void downloadWPS_MAV(ProgressBar progressBar)
        {
            try
            {
                MAVLinkInterface port = MainView.MavInterface;

                // This exception is caught by the method's own catch, so the user sees the timeout
                // warning, not this text, and the mission is cleared.
                if (!port.BaseStream.IsOpen)
                {
                    throw new Exception("Please connect first!");
                }

                // The lists are cleared silently before the transfer, so on any failure below the
                // mission stays partly filled or empty rather than keeping its earlier contents.
                ClearMission(true);

                // The type byte picks the list being transferred: 0 for mission items here, then 1
                // for fences and 2 for rally points, in that fixed order.
                byte type = 0;

                var count = port.getWaypointCount(type);

                for (ushort i = 0; i < count; i++)
                {
                    // Progress is computed in integers and clamped to Maximum. Item 3 of 12 gives
                    // 3*100/12 = 25.
                    ControlPropertyHelper.SetControlPropertyThreadSafe(progressBar, "Value",
                        (i * 100 / count) > progressBar.Maximum ? progressBar.Maximum : (i * 100 / count));

                    var wp = port.getWaypoint(i, type);
                    // Each download must land at the index equal to its sequence number. Otherwise
                    // the user gets an error, the mission is cleared with a Reset event, and the
                    // return skips the closing Load event.
                    if (_waypoints.Count == i)
                        _waypoints
                            .Add(new SimpleMissionItem(new PointLatLngAlt(wp.lat, wp.lng, wp.alt)) { Waypoint = wp });
                    else
                    {
                        DarkMessageBox.ShowError("Mission download failed. Please check connection and try again...",
                            "Download failed", DarkDialogButton.OkCancel);
                        ClearMission(false);
                        return;
                    }
                }

                // A second check on the total count. A mismatch clears the mission and returns the
                // same way, without the Load event at the end.
                if (count != _waypoints.Count)
                {
                    DarkMessageBox.ShowError(
                        "Not all waypoints are downloaded from UAV. Please check connection and try again...",
                        "Download failed", DarkDialogButton.Ok);
                    ClearMission(false);
                    return;
                }

                // Each of the three lists is acknowledged before the next type is requested.
                port.sendMissionAck(type);
                type = 1;

                var fence = port.getWaypointCount(type);

                for (ushort i = 0; i < fence; i++)
                {
                    // A polygon arrives as one item per vertex, and p1 of the first vertex holds
                    // the vertex count. The inner loop reads the remaining vertices by moving i
                    // forward. For a polygon at 0 with p1 = 4, items 1 to 3 are read there and the
                    // outer loop continues at 4.
                    var flightplan = new GeoFence(port.getWaypoint(i, type));

                    if (flightplan.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION ||
                        flightplan.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION)
                    {
                        flightplan.Bounds.Add(
                            new PointLatLngAlt(flightplan.Waypoint.lat, flightplan.Waypoint.lng, flightplan.Waypoint.alt));

                        // With p1 at 1 or less, only the first vertex is stored. Circles and any
                        // other fence command take the else branch as single items.
                        for (int z = 1; z < flightplan.Waypoint.p1; z++)
                        {
                            Locationwp wpdata = port.getWaypoint(++i, type);

                            flightplan.Bounds.Add(new PointLatLngAlt(wpdata.lat, wpdata.lng, wpdata.alt));
                            ControlPropertyHelper.SetControlPropertyThreadSafe(progressBar, "Value",
                                (i * 100 / fence) > progressBar.Maximum ? progressBar.Maximum : (i * 100 / fence));
                        }
                    }
                    else
                    {
                        ControlPropertyHelper.SetControlPropertyThreadSafe(progressBar, "Value",
                            (i * 100 / fence) > progressBar.Maximum ? progressBar.Maximum : (i * 100 / fence));
                    }

                    _geofences.Add(flightplan);
                }

                port.sendMissionAck(type);
                type = 2;

                var rally = port.getWaypointCount(type);

                for(ushort i = 0; i < rally; i++)
                {
                    var rally_wp = port.getWaypoint(i, type);
                    // An out-of-order rally item is skipped, and a warning line goes to the
                    // connection's message list. The download goes on rather than failing.
                    if (_rallypoints.Count == i)
                        _rallypoints.Add(new RallyPoint(rally_wp));
                    else
                        port.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[WARN]:\tWrong rallypoints sequence.");
                }

                port.sendMissionAck(type);
            }
            catch
            {
                // Any exception, including the not-connected case, ends up here. The mission is
                // cleared with a Reset event, and execution then continues to the closing lines
                // below.
                DarkMessageBox.ShowWarning("Autopilot: Operation timeout. Please retry...", "Warning",
                    DarkDialogButton.Ok);
                ClearMission(false);
            }

            // The Load event sets IsDirty to true, so the flag has to be cleared after raising it.
            // Swapping these two lines would leave a freshly downloaded mission marked as unsaved.
            // This runs after a successful download and after the catch.
            _selectedWaypoint = 0;
            OnCollectionChanged(this, new CollectionChangedEventArguments() { Action = Action.Load, ItemID = _selectedWaypoint });
            _isDirty = false;
        }

        /// <summary>
        /// Upload all mission data in autopilot
        /// </summary>
        /// <param name="progressBar">Uploading progress</param>
        public void UploadWPS(ProgressBar progressBar)
        {
            if (_syncInProgress)
                return;

            _syncInProgress = true;

            // Grids are expanded before the transfer. Fences and rally points are read straight
            // from their lists inside the upload.
            List<Locationwp> wps = GeneratePlainMission();

            // IsDirty is cleared only when the whole upload of mission, fences and rally points
            // returns true.
            if(uploadWPS_MAV(wps, progressBar))
                _isDirty = false;
            _syncInProgress = false;
        }

        /// <summary>
        /// Method for upload all mission
        /// </summary>
        /// <param name="waypoints"></param>
        /// <param name="progressBar"></param>
        /// <returns></returns>
        private bool uploadWPS_MAV(List<Locationwp> waypoints, ProgressBar progressBar)
        {
            MAVLinkInterface port = MainView.MavInterface;

            // Returns false when not connected, without showing any message.
            if (!port.BaseStream.IsOpen)
            {
                return false;
            }

            try
            {
                // The count is cast to ushort and announced before any item is sent.
                ushort totalwpcountforloop = (ushort)waypoints.Count;

                MAV_FRAME frame = MAV_FRAME.GLOBAL_RELATIVE_ALT;

                byte type = 0; // mission item
                port.setWaypointCount(totalwpcountforloop, type);

                for (int a = 0; a < waypoints.Count; a++)
                {
                    Locationwp cmd = waypoints[a];

                    // A fixed 100 ms pause before each item means 200 items take at least 20
                    // seconds.
                    System.Threading.Thread.Sleep(100);

                    ControlPropertyHelper.SetControlPropertyThreadSafe(progressBar, "Value", (a * 100 / waypoints.Count) > progressBar.Maximum ? progressBar.Maximum : (a * 100 / waypoints.Count));

                    // The frame is derived per item from its command id and stored frame, so items
                    // in one mission can go out with different frames.
                    frame = Common.getWaypointFrame(cmd.id, (MAVLink.MAV_FRAME)waypoints[a].frame);

                    var result = port.setWaypoint(cmd, (ushort)a, frame, 1, 1, type); // 1 = perm
                    switch (result)
                    {
                        case (MAV_MISSION_RESULT.MAV_MISSION_ERROR): //timeout
                            // On MAV_MISSION_ERROR, the item is sent once more after
                            // setWPPartialUpdate for this index, with the fourth argument 0
                            // instead of 1. The retried result is not checked again.
                            port.setWPPartialUpdate((ushort)a, totalwpcountforloop);
                            result = port.setWaypoint(cmd, (ushort)a, frame, 0, 1, type); // 1 = perm
                            break;
                        case (MAV_MISSION_RESULT.MAV_MISSION_NO_SPACE):  // 4 - not enough space
                            DarkMessageBox.ShowWarning("Upload failed, please reduce the number of wp's", "Warning",
                                DarkDialogButton.Ok);
                            return false;
                        case (MAV_MISSION_RESULT.MAV_MISSION_INVALID): //5
                            DarkMessageBox.ShowError("Upload failed, mission was rejected by the UAV,\n item had a bad option wp# " + a + " " + result,
                                "Error", DarkDialogButton.Ok);
                            return false;
                        case (MAV_MISSION_RESULT.MAV_MISSION_INVALID_SEQUENCE): // wrong sequence
                            // Setting a to the requested number minus one means the loop's a++
                            // resends exactly the item the autopilot asked for. The value is
                            // clamped at -1, so a request for item 0 resends item 0.
                            a = (int)port.getRequestedWPNo() -1; // resend requested wp
                            if (a < -1)
                                a = -1;
                            break;
                        case (MAV_MISSION_RESULT.MAV_MISSION_DENIED):
                            DarkMessageBox.ShowError("Upload waypoints error. Denied.", "Mission upload error.",
                                DarkDialogButton.Ok);
                            return false;
                        case (MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED): // ok
                            
                            break;
                        default:
                            // Enum.Parse turns the command id text into its MAV_CMD name for the
                            // message.
                            DarkMessageBox.ShowError("Upload wps failed " + Enum.Parse(typeof(MAVLink.MAV_CMD), cmd.id.ToString())
                                + " " + result, "Error", DarkDialogButton.Ok);
                            return false;
                    }
                }

                port.sendMissionAck(type);

                // The current mission item is reset to 0 only when at least one item was sent.
                if (waypoints.Count > 0)
                    port.setWPCurrent(0);

                type = 1; // fence items

                int i = 0;

                ushort fencecount = 0;

                // Polygons add one upload item per vertex and circles add one each. Fences with
                // any other id are neither counted nor sent. A 5-vertex polygon plus 2 circles
                // gives 7.
                foreach (var fenceItem in _geofences)
                {
                    if (fenceItem.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION || fenceItem.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION)
                    {
                        fencecount += (ushort)fenceItem.Bounds.Count();
                    }
                    else if(fenceItem.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION || fenceItem.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION)
                    {
                        fencecount++;
                    }
                }

                // The count is sent even when it is zero, and the fence acknowledgement below
                // follows in that case too.
                port.setWaypointCount(fencecount, type); // send fencepoint	

                if (fencecount > 0)
                {
                    ushort fenceSeq = 0;

                    foreach (var fenceItem in _geofences)
                    {
                        ControlPropertyHelper.SetControlPropertyThreadSafe(progressBar, "Value",
                            (fenceSeq * 100 / _geofences.Count) > progressBar.Maximum ? progressBar.Maximum : (fenceSeq * 100 / _geofences.Count));

                        MAV_MISSION_RESULT result;

                        if (fenceItem.Waypoint.id == (ushort) MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION ||
                            fenceItem.Waypoint.id == (ushort) MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION)
                        {
                            for (i = 0; i < fenceItem.Bounds.Count; i++)
                            {
                                PointLatLng pointll = fenceItem.Bounds[i];
                                Locationwp bounds = fenceItem.Waypoint;
                                bounds.lat = pointll.Lat;
                                bounds.lng = pointll.Lng;
                                // Every vertex carries the polygon's vertex count in p1, which is
                                // how the download learns how many following items belong to the
                                // same polygon.
                                bounds.p1 = (ushort) fenceItem.Bounds.Count();

                                // fenceSeq is the running sequence number across all fences, so polygon
                                // vertices and circles share one numbering.
                                result = port.setWaypoint(bounds, fenceSeq++, MAV_FRAME.GLOBAL, 0, 1, type);

                                ControlPropertyHelper.SetControlPropertyThreadSafe(progressBar, "Value",
                                    (fenceSeq * 100 / fenceItem.Bounds.Count) > progressBar.Maximum ? progressBar.Maximum : (fenceSeq * 100 / fenceItem.Bounds.Count));

                                switch (result)
                                {
                                    case (MAV_MISSION_RESULT.MAV_MISSION_NO_SPACE):
                                        DarkMessageBox.ShowWarning("Geofence upload failed, please try again.",
                                            "Warning", DarkDialogButton.Ok);
                                        return false;
                                    case (MAV_MISSION_RESULT.MAV_MISSION_INVALID):
                                        DarkMessageBox.ShowError("Geofence upload failed, mission was rejected by the UAV,\n item had a bad option wp# " + i + " " + result,
                                            "Error", DarkDialogButton.Ok);
                                        return false;
                                    case (MAV_MISSION_RESULT.MAV_MISSION_INVALID_SEQUENCE):
                                        i = (int)port.getRequestedWPNo() - 1; // resend requested wp
                                        break;
                                    case (MAV_MISSION_RESULT.MAV_MISSION_DENIED):
                                        DarkMessageBox.ShowError("Geofence upload finished with error.",
                                            "Mission upload error.", DarkDialogButton.Ok);
                                        return false;
                                    case (MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED): // ok
                                        break;
                                    default:
                                        DarkMessageBox.ShowError("Upload geofence failed: " + Enum.Parse(typeof(MAV_MISSION_RESULT), result.ToString()), "Error",
                                            DarkDialogButton.Ok);
                                        return false;
                                }
                            }
                        }
                        else if (fenceItem.Waypoint.id == (ushort) MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION ||
                                 fenceItem.Waypoint.id == (ushort) MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION)
                        {
                            // A circle goes out as its stored Waypoint, with p1 holding the
                            // radius. Its result is not checked.
                            result = port.setWaypoint(fenceItem.Waypoint, fenceSeq++, MAV_FRAME.GLOBAL, 0, 1, type);
                        }
                    }
                }

                // The fence acknowledgement is sent whether or not any fence items went out.
                port.sendMissionAck(type);

                type = 2; // rally items

                int rallySeq = 0;

                port.setWaypointCount((ushort)_rallypoints.Count, type);

                foreach(var rally in _rallypoints)
                {
                    ControlPropertyHelper.SetControlPropertyThreadSafe(progressBar, "Value",
                            (rallySeq * 100 / _rallypoints.Count) > progressBar.Maximum ? progressBar.Maximum : (rallySeq * 100 / _rallypoints.Count));

                    // The rally frame comes from Common.getWaypointFrame with GLOBAL_RELATIVE_ALT
                    // as the starting frame, not from the stored frame.
                    frame = Common.getWaypointFrame(rally.Waypoint.id, MAV_FRAME.GLOBAL_RELATIVE_ALT);

                    // Each rally point is sent with its own sequence number; its result is not
                    // inspected.
                    var result = port.setWaypoint(rally.Waypoint, (ushort)rallySeq, frame, 0, 0, type);

                    rallySeq++;
                }

                // Unlike the mission and fence stages, the rally acknowledgement is sent only when
                // at least one rally point went out.
                if (rallySeq > 0)
                    port.sendMissionAck(type);

            }
            catch
            {
                // Any exception in the upload shows this warning and returns false, so IsDirty
                // stays set.
                DarkMessageBox.ShowWarning("Autopilot: Operation timeout. Please retry...", "Warning", DarkDialogButton.Ok);
                return false;
            }
            return true;
        }
        #endregion

        #region Files
        public void LoadFromFile(string file)
        {
            // Clearing first raises a Reset event. HomePosition is left as it was because the list
            // is empty, and the grid items below are placed at that earlier home.
            ClearMission(false);
            MissionFilename = file;
            _selectedWaypoint = 0;
            try
            {
                // The whole file is read and deserialized at once. A read or parse failure goes to
                // the catch with the mission already cleared.
                QGPlan plan = JsonConvert.DeserializeObject<QGPlan>(System.IO.File.ReadAllText(file));

                // Fences and rally points are imported before the mission items. All three lists
                // start empty because of the clear above.
                ImportGeofence(plan);
                ImportRally(plan);

                foreach (var item in plan.mission.items)
                {
                    if (item.type == "ComplexItem")
                    {
                        // Only "corridor" and "survey" are handled; any other complex type is
                        // skipped without notice.
                        switch (item.complexItemType)
                        {
                            case "corridor":
                                {
                                    var cWP = new Locationwp();
                                    cWP.id = (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN;
                                    cWP.alt = item.grid.altitude;
                                    cWP.lat = HomePosition.lat;
                                    cWP.lng = HomePosition.lng;
                                    // Version 1 files do not have their frame read and always get
                                    // GLOBAL_RELATIVE_ALT. Later versions use the stored frame.
                                    cWP.frame = plan.version != 1 ? (byte)item.frame : (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT;
                                    var wp = new CorridorMissionItem { Waypoint = cWP };
                                    wp.Altitude = item.grid.altitude;
                                    wp.GridStartPoint = item.grid.entryLocation;
                                    wp.TrigDist = item.cameraTriggerDistance;
                                    wp.Spacing = item.grid.spacing;
                                    wp.Width = item.grid.width;
                                    wp.Overshoot = item.grid.turnAroundDistance;
                                    wp.isGrid = item.grid.isGrid;

                                    wp.frame = plan.version != 1 ? (byte)item.frame : (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT;

                                    // Vertices are strings parsed with the invariant culture. A
                                    // value that fails to parse becomes 0. Position ends up at the
                                    // last vertex.
                                    for (int p = 0; p < item.polygon.Count; p++)
                                    {
                                        float.TryParse(item.polygon[p][0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float lat);
                                        float.TryParse(item.polygon[p][1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float lng);

                                        PointLatLngAlt tmp = new PointLatLngAlt(lat, lng, wp.Altitude);
                                        wp.Bounds.Add(tmp);
                                        wp.Position = tmp;
                                    }
                                    // Load camera settings
                                    wp.Camera.focalLength = item.camera.focalLength;
                                    wp.Camera.sensorHeight = item.camera.sensorHeight;
                                    wp.Camera.sensorWidth = item.camera.sensorWidth;
                                    wp.Camera.imageHeight = item.camera.resolutionHeight;
                                    wp.Camera.imageWidth = item.camera.resolutionWidth;
                                    wp.Camera.Overlap = item.camera.imageFrontalOverlap;
                                    wp.Camera.Sidelap = item.camera.imageSideOverlap;
                                    wp.Camera.CameraPresetName = item.camera.name != null ? item.camera.name : "";
                                    _waypoints.Add(wp);
                                    break;
                                }
                            case "survey":
                                {
                                    var sWP = new Locationwp();
                                    sWP.id = (ushort)MAVLink.MAV_CMD.SURVEY_BOX;
                                    sWP.alt = item.grid.altitude;
                                    sWP.lat = HomePosition.lat;
                                    sWP.lng = HomePosition.lng;
                                    sWP.frame = plan.version != 1 ? (byte)item.frame : (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT;
                                    var wp = new SurveyMissionItem { Waypoint = sWP };
                                    wp.Altitude = item.grid.altitude;
                                    wp.Altitude2 = item.grid.altitude2;
                                    wp.Angle = item.grid.angle;
                                    wp.DoCrosspattern = item.grid.doCrossPattern;
                                    wp.GridStartPoint = item.grid.entryLocation;
                                    wp.TrigDist = item.cameraTriggerDistance;
                                    wp.Spacing = item.grid.spacing;
                                    wp.Overshoot = item.grid.turnAroundDistance;
                                    wp.LaneSeparation = item.grid.laneSeparation;

                                    wp.frame = plan.version != 1 ? (byte)item.frame : (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT;

                                    for (int p = 0; p < item.polygon.Count; p++)
                                    {
                                        float.TryParse(item.polygon[p][0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float lat);
                                        float.TryParse(item.polygon[p][1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float lng);

                                        PointLatLngAlt tmp = new PointLatLngAlt(lat, lng, wp.Altitude);
                                        wp.Bounds.Add(tmp);
                                        wp.Position = tmp;
                                    }
                                    // Load camera settings
                                    wp.Camera.focalLength = item.camera.focalLength;
                                    wp.Camera.sensorHeight = item.camera.sensorHeight;
                                    wp.Camera.sensorWidth = item.camera.sensorWidth;
                                    wp.Camera.imageHeight = item.camera.resolutionHeight;
                                    wp.Camera.imageWidth = item.camera.resolutionWidth;
                                    wp.Camera.Overlap = item.camera.imageFrontalOverlap;
                                    wp.Camera.Sidelap = item.camera.imageSideOverlap;
                                    wp.Camera.CameraPresetName = item.camera.name != null ? item.camera.name : "";
                                    wp.UpdateCameraSettings();
                                    _waypoints.Add(wp);
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // The seven _params strings map in this order: p1 to p4, then lat, lng and
                        // alt, which is the same order SaveToFile writes. Any field that fails to
                        // parse becomes 0.
                        Locationwp temp = new Locationwp();
                        temp.id = (ushort)item.command;
                        double.TryParse(item._params[4], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp.lat);
                        double.TryParse(item._params[5], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp.lng);
                        float.TryParse(item._params[6], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp.alt);
                        float.TryParse(item._params[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp.p1);
                        float.TryParse(item._params[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp.p2);
                        float.TryParse(item._params[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp.p3);
                        float.TryParse(item._params[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out temp.p4);

                        temp.frame = plan.version != 1 ? (byte)item.frame : (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT;

                        var full = new SimpleMissionItem(new PointLatLngAlt(temp.lat, temp.lng, temp.alt)) { Waypoint = temp };
                        _waypoints.Add(full);
                    }
                }
            }
            catch(Exception ex)
            {
                // The failure is only logged. Items read before the exception stay in the lists,
                // and the Load event below still fires.
                MainView.log.Error("Mission: Load mission from file failed", ex);
            }
            // Because the handler sets IsDirty, a mission that was just loaded is reported as
            // unsaved.
            OnCollectionChanged(this, new CollectionChangedEventArguments() { Action = Action.Load, ItemID = -1 });
        }

        private void ImportRally(QGPlan plan)
        {
            // Each point is read as lat, lng and alt from a three-element array. Points are added
            // to the existing list without clearing it.
            if (plan.rallyPoints.points != null)
            {
                foreach (var rallyitem in plan.rallyPoints.points)
                {
                    var rally = new RallyPoint(new PointLatLngAlt(rallyitem.point[0], rallyitem.point[1], rallyitem.point[2]));
                    _rallypoints.Add(rally);
                }
            }
        }

        private void ImportGeofence(QGPlan plan)
        {
            // Polygon vertices get altitude 0. The polygon's Waypoint holds only the inclusion or
            // exclusion id, so its lat and lng stay 0.
            if (plan.geoFence.polygons != null)
            {
                foreach (var fencePolygon in plan.geoFence.polygons)
                {
                    GeoFence geofence = new GeoFence();
                    geofence.Bounds = new List<PointLatLngAlt>();

                    for (int i = 0; i < fencePolygon.polygon.Count; i++)
                    {
                        float.TryParse(fencePolygon.polygon[i][0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float lat);
                        float.TryParse(fencePolygon.polygon[i][1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float lng);
                        PointLatLngAlt tmp = new PointLatLngAlt(lat, lng, 0);
                        geofence.Bounds.Add(tmp);
                    }

                    Locationwp p = new Locationwp();
                    if (fencePolygon.exclusion)
                        p.id = (ushort)MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION;
                    else
                        p.id = (ushort)MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION;
                    geofence.Waypoint = p;
                    geofence.Name = fencePolygon.name;
                    _geofences.Add(geofence);
                }
            }
            if (plan.geoFence.circles != null)
            {
                foreach (var fenceCircle in plan.geoFence.circles)
                {
                    GeoFence geofence = new GeoFence();
                    geofence.Bounds = new List<PointLatLngAlt>();
                    // The circle's three params are lat, lng and radius, and the radius is stored
                    // in p1. This matches SaveToFile and ModifyFenceRadius.
                    float.TryParse(fenceCircle._params[0], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float lat);
                    float.TryParse(fenceCircle._params[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float lng);
                    float.TryParse(fenceCircle._params[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out float radius);
                    Locationwp p = new Locationwp();
                    if (fenceCircle.exclusion)
                        p.id = (ushort)MAV_CMD.FENCE_CIRCLE_EXCLUSION;
                    else
                        p.id = (ushort)MAV_CMD.FENCE_CIRCLE_INCLUSION;
                    p.lat = lat;
                    p.lng = lng;
                    p.p1 = radius;
                    geofence.Waypoint = p;
                    geofence.Name = fenceCircle.name;
                    _geofences.Add(geofence);
                }
            }
        }

        public void ImportGeofenceFromFile(string file)
        {
            try
            {
                QGPlan plan = JsonConvert.DeserializeObject<QGPlan>(System.IO.File.ReadAllText(file));
                // Imported fences are added after the existing ones; nothing is cleared first.
                ImportGeofence(plan);

            }
            catch (Exception ex)
            {
                MainView.log.Error("Mission: Load mission from file failed", ex);
            }
            OnCollectionChanged(this, new CollectionChangedEventArguments() { Action = Action.Load, ItemID = -1 });
        }

        public void SaveToFile(string file)
        {
            // The file name is recorded before the save is tried, so it changes even when writing
            // fails. IsDirty is not touched.
            MissionFilename = file;
            try
            {
                var qgFile = new QGPlan();
                qgFile.fileType = "Plan";
                qgFile.groundStation = "TORSAFEN";
                qgFile.version = 2;

                #region Geofence
                qgFile.geoFence = new QGGeofence();
                qgFile.geoFence.polygons = new List<QGGeofencePolygon>();
                qgFile.geoFence.circles = new List<QGGeofenceCircle>();

                // Polygons and circles are collected in two separate passes. A saved and reloaded
                // file therefore lists all polygons before all circles, whatever their order
                // before.
                foreach (var master in _geofences)
                {
                    if (master.Waypoint.id == (ushort)MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION || master.Waypoint.id == (ushort)MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION)
                    {
                        QGGeofencePolygon wp = new QGGeofencePolygon();
                        wp.polygon = new List<List<string>>();

                        if (master.Waypoint.id == (ushort)MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION)
                            wp.exclusion = true;
                        else
                            wp.exclusion = false;

                        wp.name = master.Name;

                        // Only lat and lng of each vertex are written; vertex altitude is not
                        // kept.
                        foreach(var point in master.Bounds)
                        {
                            var location = new List<string>();

                            location.Add(point.Lat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            location.Add(point.Lng.ToString(System.Globalization.CultureInfo.InvariantCulture));

                            wp.polygon.Add(location);
                        }

                        qgFile.geoFence.polygons.Add(wp);
                    }
                }

                foreach(var master in _geofences)
                {
                    if (master.Waypoint.id == (ushort)MAV_CMD.FENCE_CIRCLE_EXCLUSION || master.Waypoint.id == (ushort)MAV_CMD.FENCE_CIRCLE_INCLUSION)
                    {
                        var wp = new QGGeofenceCircle();
                        wp._params = new List<string>();

                        if (master.Waypoint.id == (ushort)MAV_CMD.FENCE_CIRCLE_EXCLUSION)
                            wp.exclusion = true;
                        else
                            wp.exclusion = false;

                        wp.name = master.Name;

                        wp._params.Add(master.Waypoint.lat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        wp._params.Add(master.Waypoint.lng.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        wp._params.Add(master.Waypoint.p1.ToString(System.Globalization.CultureInfo.InvariantCulture));

                        qgFile.geoFence.circles.Add(wp);
                    }
                }
                #endregion

                qgFile.rallyPoints = new QGRallyPoints();
                qgFile.rallyPoints.version = 2;
                qgFile.rallyPoints.points = new List<QGRallyPoint>();

                foreach (var rallypoint in _rallypoints)
                {
                    // Rally coordinates are cast to float, which narrows lat and lng precision.
                    // Rally names are not written.
                    qgFile.rallyPoints.points.Add(new QGRallyPoint()
                    {
                        point = new float[] { (float)rallypoint.Waypoint.lat, (float)rallypoint.Waypoint.lng, rallypoint.Waypoint.alt }
                    });
                }

                #region Mission
                qgFile.mission = new QGMission();
                // These mission-level settings are fixed values, not taken from the mission being
                // saved.
                qgFile.mission.cruiseSpeed = 18;
                qgFile.mission.firmwareType = 12;
                qgFile.mission.hoverSpeed = 5;
                qgFile.mission.items = new List<QGMissionItem>();
                qgFile.mission.vehicleType = 20; // 20 = VTOL
                qgFile.mission.version = 2;

                foreach (var wpmaster in _waypoints)
                {
                    switch (wpmaster.Waypoint.id)
                    {
                        case (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN:
                            {
                                // The as-cast gives null if the item's class does not match its
                                // corridor id. The NullReferenceException that follows ends the
                                // save in the catch, and no file is written.
                                var wp = wpmaster as CorridorMissionItem;
                                var item = new QGMissionItem();
                                item.autoContinue = true;
                                item.command = wpmaster.Waypoint.id;
                                item.frame = wp.frame;
                                item.complexItemType = "corridor";
                                item.grid = new QGGrid();
                                item.polygon = new List<List<string>>();

                                item.camera = new QGCameraSetting();
                                item.camera.focalLength = (int)wp.Camera.focalLength;
                                item.camera.sensorHeight = wp.Camera.sensorHeight;
                                item.camera.sensorWidth = wp.Camera.sensorWidth;
                                item.camera.resolutionHeight = (int)wp.Camera.imageHeight;
                                item.camera.resolutionWidth = (int)wp.Camera.imageWidth;
                                item.camera.imageFrontalOverlap = wp.Camera.Overlap;
                                item.camera.imageSideOverlap = wp.Camera.Sidelap;
                                item.camera.name = wp.Camera.CameraPresetName;

                                item.grid.altitude = (float)wp.Altitude;
                                item.grid.entryLocation = wp.GridStartPoint;
                                item.cameraTriggerDistance = (float)wp.TrigDist;
                                item.grid.spacing = (float)wp.Spacing;
                                // Width, Overshoot and Angle are truncated to int, so 12.7 is
                                // saved as 12.
                                item.grid.width = (int)wp.Width;
                                item.grid.turnAroundDistance = (int)wp.Overshoot;
                                item.grid.isGrid = wp.isGrid;

                                foreach (var vertex in wp.Bounds)
                                {
                                    var coordinates = new List<string>();
                                    coordinates.Add(vertex.Lat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    coordinates.Add(vertex.Lng.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    item.polygon.Add(coordinates);
                                }
                                item.type = "ComplexItem";
                                qgFile.mission.items.Add(item);
                                break;
                            }
                        case (ushort)MAVLink.MAV_CMD.SURVEY_BOX:
                            {
                                var wp = wpmaster as SurveyMissionItem;
                                var item = new QGMissionItem();
                                item.autoContinue = true;
                                item.command = wpmaster.Waypoint.id;
                                item.frame = wp.frame;
                                item.complexItemType = "survey";
                                item.grid = new QGGrid();
                                item.polygon = new List<List<string>>();

                                item.camera = new QGCameraSetting();
                                item.camera.focalLength = (int)wp.Camera.focalLength;
                                item.camera.sensorHeight = wp.Camera.sensorHeight;
                                item.camera.sensorWidth = wp.Camera.sensorWidth;
                                item.camera.resolutionHeight = (int)wp.Camera.imageHeight;
                                item.camera.resolutionWidth = (int)wp.Camera.imageWidth;
                                item.camera.imageFrontalOverlap = wp.Camera.Overlap;
                                item.camera.imageSideOverlap = wp.Camera.Sidelap;
                                item.camera.name = wp.Camera.CameraPresetName;

                                item.grid.altitude = (float)wp.Altitude;
                                item.grid.altitude2 = (float)wp.Altitude2;
                                item.grid.doCrossPattern = wp.DoCrosspattern;
                                item.grid.angle = (int)wp.Angle;
                                item.grid.entryLocation = wp.GridStartPoint;
                                item.cameraTriggerDistance = (float)wp.TrigDist;
                                item.grid.spacing = (float)wp.Spacing;
                                item.grid.turnAroundDistance = (int)wp.Overshoot;
                                item.grid.laneSeparation = wp.LaneSeparation;

                                foreach (var vertex in wp.Bounds)
                                {
                                    var coordinates = new List<string>();
                                    coordinates.Add(vertex.Lat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    coordinates.Add(vertex.Lng.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                    item.polygon.Add(coordinates);
                                }
                                item.type = "ComplexItem";
                                qgFile.mission.items.Add(item);
                                break;
                            }
                        default:
                            {
                                var item = new QGMissionItem();
                                item.autoContinue = true;
                                item.command = wpmaster.Waypoint.id;
                                item.frame = wpmaster.Waypoint.frame;
                                item._params = new List<string>();
                                // Parameters are written as invariant-culture text. A NaN
                                // parameter becomes the text NaN, which the invariant
                                // float.TryParse in LoadFromFile reads back as NaN.
                                item._params.Add(wpmaster.Waypoint.p1.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                item._params.Add(wpmaster.Waypoint.p2.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                item._params.Add(wpmaster.Waypoint.p3.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                item._params.Add(wpmaster.Waypoint.p4.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                item._params.Add(wpmaster.Waypoint.lat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                item._params.Add(wpmaster.Waypoint.lng.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                item._params.Add(wpmaster.Waypoint.alt.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                item.type = "SimpleItem";
                                qgFile.mission.items.Add(item);
                                break;
                            }
                    }
                }

                // Written from HomePosition, which holds terrain altitude. LoadFromFile does not
                // read this field back.
                qgFile.mission.plannedHomePosition = new List<string>();
                qgFile.mission.plannedHomePosition.Add(HomePosition.lat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                qgFile.mission.plannedHomePosition.Add(HomePosition.lng.ToString(System.Globalization.CultureInfo.InvariantCulture));
                qgFile.mission.plannedHomePosition.Add(HomePosition.alt.ToString(System.Globalization.CultureInfo.InvariantCulture));

                // Serialization finishes before the write begins, so a serialization error leaves
                // any existing file untouched.
                System.IO.File.WriteAllText(file, JsonConvert.SerializeObject(qgFile, Formatting.Indented));
                #endregion
            }
            catch (Exception ex)
            {
                MainView.log.Error("Mission: Save mission to file failed", ex);
            }
        }

        private void addCSVText(System.IO.FileStream fs, string value)
        {
            // GetBytes does not add a byte-order mark, even though the encoding was created with
            // one enabled. That mark would only come from GetPreamble, so the file has no mark.
            var data = new UTF8Encoding(true).GetBytes(value);
            if(fs != null)
                fs.Write(data, 0, data.Length);
        }

        public void SaveToFile_CSV(string file)
        {
            // File.Create overwrites any existing file at that path.
            var fs = System.IO.File.Create(file);

            addCSVText(fs, "Waypoint #;Lattitude;Longitude;AMSL(meter);AMSL(feets);\r\n");

            // The export uses the expanded list, so each generated grid waypoint gets its own row.
            List<Locationwp> cmds = GeneratePlainMission();

            int count = 0;

            foreach (var element in cmds)
            {
                count++;
                string line = "";
                // Rows are numbered from 1, not 0, in the order of GeneratePlainMission.
                line += count.ToString() + ";";
                line += element.lat.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
                line += element.lng.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
                // for UAV
                float homeasl = (float)(HomePosition.alt + element.alt);
                // The AMSL column is HomePosition.alt, the terrain height, plus the item's alt.
                // Home 120 and alt 100 give 220 metres, and the next column gives 220 × 3.281 =
                // 721.82 feet.
                line += homeasl.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
                // for glogal usage
                line += (homeasl * 3.281f).ToString(System.Globalization.CultureInfo.InvariantCulture) + ";";
                line += "\r\n";
                addCSVText(fs, line);
            }

            fs.Close();
        }
        #endregion

        #region get distnaces
        /// <summary>
        /// Total mission distance
        /// </summary>
        /// <param name="fromPoint">Start point</param>
        /// <param name="toPoint">End point (default last waypoint)</param>
        /// <returns></returns>
        public int GetMissionDistance(int fromPoint = 0, int toPoint = -1)
        {
            List<Locationwp> cmds = GeneratePlainMission();

            int TotalMissionDistance = 0;

            // A toPoint that is negative or past the end means the last entry. Indices refer to
            // the expanded list, not to mission items.
            if (toPoint >= cmds.Count || toPoint < 0)
                toPoint = cmds.Count - 1;

            for (int i = fromPoint; i <= toPoint; i++)
            {
                if (i >= cmds.Count)
                {
                    break;
                }

                // Non-navigation entries add nothing themselves, but they can still be the
                // preceding entry for the next leg.
                if (!Common.isNavigationCommand(cmds[i]))
                    continue;

                if(i > 0)
                {
                    // Each leg is measured from the entry just before, even when that entry is not
                    // a navigation command. Every leg's distance is truncated to int before it is
                    // added.
                    var prev = cmds[i-1];
                    var next = cmds[i];

                    TotalMissionDistance += (int)prev.toLatLonAlt().GetDistance(next.toLatLonAlt());

                    if (next.id == (ushort)MAV_CMD.LOITER_TURNS ||
                        next.id == (ushort)MAV_CMD.LOITER_TIME ||
                        next.id == (ushort)MAV_CMD.LOITER_UNLIM)
                    {
                        // For these loiters, p3 is used as a loop count. A p3 of 100 subtracts 100
                        // and adds (int)(2π × 100) = 628, a net +528.
                        int loops = (int)Math.Abs(Math.Floor(next.p3));
                        TotalMissionDistance -= loops; // remove last distance
                        TotalMissionDistance += (int)((2 * Math.PI) * loops); // replace with loiter distance
                    }

                    if (next.id == (ushort)MAV_CMD.LOITER_TO_ALT)
                    {
                        // LOITER_TO_ALT reads p2 instead, so its default of 100 also changes the
                        // total by +528.
                        int loops = (int)Math.Abs(Math.Floor(next.p2));
                        TotalMissionDistance -= loops; // remove last distance
                        TotalMissionDistance += (int)((2 * Math.PI) * loops); // replace with loiter distance
                    }
                }
            }

            return TotalMissionDistance;
        }
        #endregion
        #region Undo/ Redo

        /// <summary>
        /// Method for Undo last user action in mission
        /// </summary>
        public void Undo()
        {
            // Only moves logged by ModifyPosition with history enabled are tracked, so other edits
            // are not undone here.
            _missionActionsTracker.Undo();
        }

        /// <summary>
        /// Method for Redo last user undo action in mission
        /// </summary>
        public void Redo()
        {
            _missionActionsTracker.Redo();
        }

        #endregion
    }
}
