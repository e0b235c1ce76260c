/*
 * Shows and edits a vehicle mission on a GMap control and tracks the connected vehicle. Mission
 * change events call DrawMarkers, which rebuilds ElbeLor's object overlay; GenerateFlightRoute
 * then redraws the route and the distance label. The mouse handlers share picking and drag state
 * in ElbeLor: a press picks a handle, a move drags or pans, and a release commits the new geometry
 * to MainView.Mission. While connected, a background loop hands warnings, menus and vehicle
 * markers to the UI thread about every 100 ms. Quick buttons and value boxes send mode,
 * reposition, altitude, radius, yaw and speed commands on worker tasks after range, terrain and
 * geofence checks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Utilities;
using System.Diagnostics;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using torsaFen.ElbeLor.GMapMarkers;
using torsaFen.Maps;
using torsaFen.MissionStorage;
using DarkUI.Forms;
using DarkUI.Controls;
using torsaFen.Forms.Dialogs;
using torsaFen.Forms.CustomControls;
using DarkUI.Docking;
using torsaFen.SeldaTra;
using System.Globalization;
using DarkUI.Config;

namespace torsaFen.Forms.Docking
{
    /// <summary>
    /// A dock document that owns MainMap and the planning, fence and rally tool panels. Most shared
    /// state lives in ElbeLor and in MainView statics; the fields below only hold the tool choice,
    /// thread flags and drag bookkeeping.
    /// </summary>
    public class DockMap : DarkDocument
    {
        // ElbeLor = core for all planner routines
        public GMapClass ElbeLor = new GMapClass();
        /// <summary>
        /// Assigned in InitGeolocationUpdate from Geolocation.GetInstance and read by
        /// updateLaptopMarker on every timer tick.
        /// </summary>
        public Geolocation geoLocation;

        /// <summary>
        /// Used as the loiter radius box's starting value and as the fallback in holdLocationModify
        /// when NAV_LOITER_RAD is absent. The radius checks further down use a literal 80 rather
        /// than this constant, so changing it does not move those limits.
        /// </summary>
        private const int DEFAULT_LOITER_RADIUS = 80;

        /// <summary>
        /// Tool panel mode as mapped in SetToolsMode: 0 is mission planning, 1 is fences, 2 is
        /// rally points. Context menus and survey or corridor bound picking only act when it is 0.
        /// </summary>
        private int _toolsMode = 0;
        /// <summary>
        /// The tool picked with the side-panel buttons. AddWPToMap switches on it to decide which
        /// mission, fence or rally item a double-click creates.
        /// </summary>
        public enum gdPlannerTools
        {
            WAYPOINT,
            TAKEOFF,
            LOITER,
            SURVEY_GRID_PATTERN,
            LAND,
            CORRIDOR_PATTERN,
            POI,
            GEOFENCE,
            GEOFENCE_CIRCLE,
            RALLY
        }
        /// <summary>
        /// Backing field for SelectedTool. The setter repaints only when the value changes, so the
        /// constructor's later assignment of TAKEOFF differs from this WAYPOINT start and the
        /// highlight is drawn.
        /// </summary>
        private gdPlannerTools _selectedTool = gdPlannerTools.WAYPOINT;

        /// <summary>
        /// UpdateWeather queries it for the map centre; getWindForecast reads its WindSpeed right
        /// after a query.
        /// </summary>
        private WeatherForecast weatherForecast = new WeatherForecast();
        /// <summary>
        /// Set to (true, tag) when a press lands on the selected survey or corridor polygon.
        /// onMouseUp then forces a BoundChanged update for that tag and stores (false, -1). It is
        /// null until the first such press.
        /// </summary>
        private Tuple<bool, int> pickedPolygonToRedraw;

        /// <summary>
        /// Raised through onFollowUAV_StatusChanged when the user pans by hand while FollowUAV is
        /// true.
        /// </summary>
        public event EventHandler FollowUAV_StatusChanged;

        /// <summary>
        /// When true, each updatePlaneMarker call passes the vehicle position to followUAV, which
        /// recentres the map near the edges.
        /// </summary>
        public bool FollowUAV = false;
        /// <summary>
        /// Passed to ElbeLor.RegeneratePolygon on every GenerateFlightRoute call.
        /// </summary>
        public bool DisplayDistances = false;

        /// <summary>
        /// Last position drawn for the ground marker. Starting as Empty means the first valid
        /// location always differs from it and gets drawn.
        /// </summary>
        private GMap.NET.PointLatLng laptopMarkerPosition = PointLatLng.Empty;        
        /// <summary>
        /// Serves both as the number of track points kept before each append and as the count of
        /// updatePlaneMarker calls between appends.
        /// </summary>
        private int MAX_TRACK_POINTS = 50;
        /// <summary>
        /// Counts updatePlaneMarker calls since the last track append; reset to 0 when an append
        /// happens.
        /// </summary>
        private int updatesCount = 0;

        /// <summary>
        /// Read by mainloop on the background thread each pass; RunThread sets it and StopThread
        /// clears it from event handlers.
        /// </summary>
        private bool UI_UpdateThreadRun = false;
        /// <summary>
        /// Set on telemetry loss and cleared on recovery. While set, mainloop still refreshes
        /// warnings and menus but skips the vehicle and loiter markers.
        /// </summary>
        private bool UI_UpdateThreadSuspended = false;
        /// <summary>
        /// Created anew by RunThread on each start; nothing else keeps or joins it.
        /// </summary>
        private Thread UI_UpdateThread;

        /// <summary>
        /// The flight mode the quick value boxes were last laid out for. ToggleQuickControls
        /// compares against it to skip repeat work and sets it to null when the boxes are hidden.
        /// </summary>
        private string _flightModeQuickControls = "";
        /// <summary>
        /// GoToLocationAction compares the getDistance result against this; larger targets need a
        /// confirmation.
        /// </summary>
        private const int maxGotoHereDistance = 2000;

        /// <summary>
        /// Builds the map and its controls, wires every mouse, button and value box handler, and
        /// seeds the boxes with their ranges. InitializeComponent has to run first, because every
        /// line after it uses the controls it creates.
        /// </summary>
        public DockMap() //main constructor
        {
            InitializeComponent();
            // Hands the control to ElbeLor, whose overlays and MapControl the mouse handlers and
            // drawing methods use from here on.
            ElbeLor.InitializeMap(MainMap);
            MainMap.ForceDoubleBuffer = true;
            MainMap.MapProvider = GMap.NET.MapProviders.GoogleHybridMapProvider.Instance;
            // Tiles come from the map server and are also kept in the cache folder set on the next
            // line.
            GMap.NET.GMaps.Instance.Mode = GMap.NET.AccessMode.ServerAndCache;
            MainMap.CacheLocation = Settings.GetMapCacheDirectory();
            MainMap.MapScaleInfoEnabled = true;
            MainMap.DisableFocusOnMouseEnter = true;

            // The three mouse handlers cooperate through ElbeLor's flags: down records the start
            // point and picks handles, move drags or pans, and up commits drags.
            MainMap.MouseDown += new MouseEventHandler(onMouseDown);
            MainMap.MouseUp += new MouseEventHandler(onMouseUp);
            MainMap.MouseMove += new MouseEventHandler(onMouseMove);
            MainMap.OnMarkerEnter += new MarkerEnter(onMarkerEnter);
            MainMap.OnMarkerLeave += new MarkerLeave(onMarkerLeave);
            MainMap.OnMarkerClick += new MarkerClick(onMarkerClick);

            // Event handlers module
            BTN_wp_Takeoff.Click += (sender, e) => SelectedTool = gdPlannerTools.TAKEOFF;
            BTN_wp_Waypoint.Click += (sender, e) => SelectedTool = gdPlannerTools.WAYPOINT;
            BTN_wp_Loiter.Click += (sender, e) => SelectedTool = gdPlannerTools.LOITER;
            BTN_wp_Survey.Click += (sender, e) => SelectedTool = gdPlannerTools.SURVEY_GRID_PATTERN;
            BTN_wp_Coridor.Click += (sender, e) => SelectedTool = gdPlannerTools.CORRIDOR_PATTERN;
            BTN_wp_Land.Click += (sender, e) => SelectedTool = gdPlannerTools.LAND;
            BTN_wp_POI.Click += (sender, e) => SelectedTool = gdPlannerTools.POI;
            BTN_wp_NoFlyRect.Click += (sender, e) => SelectedTool = gdPlannerTools.GEOFENCE;
            BTN_wp_NoFlyCircle.Click += (sender, e) => SelectedTool = gdPlannerTools.GEOFENCE_CIRCLE;
            BTN_wp_RallyPoint.Click += (sender, e) => SelectedTool = gdPlannerTools.RALLY;
            // Both labels can change width with their text, so the bottom panel is resized to fit
            // the sum of its children.
            LBL_MissionDistance.TextChanged += (sender, e) => { resizeBottomInfoPanel(); };
            LBL_ASL.TextChanged += (sender, e) => { resizeBottomInfoPanel(); };


            // Assigned after the button handlers so the takeoff button is shown highlighted at
            // start.
            SelectedTool = gdPlannerTools.TAKEOFF;

            #region Tooltips
            toolTip.SetToolTip(BTN_wp_Takeoff, "Takeoff waypoint tool");
            toolTip.SetToolTip(BTN_wp_Waypoint, "Navigation Waypoint Tool");
            toolTip.SetToolTip(BTN_wp_Loiter, "Loiter waypoint Tool");
            toolTip.SetToolTip(BTN_wp_Survey, "Grid survey Tool");
            toolTip.SetToolTip(BTN_wp_Coridor, "Coridor survey Tool");
            toolTip.SetToolTip(BTN_wp_Land, "Land waypoint Tool");
            toolTip.SetToolTip(BTN_wp_NoFlyRect, "Define no-fly zone polygon area");
            toolTip.SetToolTip(BTN_wp_NoFlyCircle, "Define no-fly zone circle area");
            toolTip.SetToolTip(BTN_wp_RallyPoint, "Define Rally point position");
            toolTip.SetToolTip(ITB_ChangeAirspeed, "Change mission airspeed");
            toolTip.SetToolTip(ITB_ChangeAltitude, "Change loiter altitude");
            toolTip.SetToolTip(ITB_ChangeLoiterRadius, "Change loiter radius parameter");
            toolTip.SetToolTip(ITB_ChangeLoiterYaw, "Change loiter yaw parameter");
            toolTip.SetToolTip(BTN_StartAutoMission, "Start mission flight immediately");
            toolTip.SetToolTip(BTN_Hold, "Start loitering at current position");
            toolTip.SetToolTip(BTN_Resume, "Resume mission flight mode");
            toolTip.SetToolTip(BTN_Return, "Go to take-off position and wait");
            toolTip.SetToolTip(BTN_Land, "Emergency land at current position immediately");
            #endregion
            

            // The fence and rally panels sit on the same spot as the planning panel; SetToolsMode
            // shows at most one of the three.
            FenceToolsPanel.Visible = false;
            FenceToolsPanel.Location = ToolsPanel.Location;
            RallyToolsPanel.Visible = false;
            RallyToolsPanel.Location = ToolsPanel.Location;
            base.DockText = "Main Map";
            // Kept off during setup, then turned on below with a single "Not connected" message;
            // updateWarning rebuilds the list once the loop runs.
            MainMap.ShowWarningOverlay = false;
            // UI event hooks

            BTN_StartAutoMission.Click += StartAutoMissionQuick;
            BTN_Hold.Click += HoldQuick;
            BTN_Resume.Click += ResumeMissionQuick;
            BTN_Return.Click += ReturnQuick;
            BTN_Land.Click += LandQuick;

            // Event hooks
            HookEvents();

            // The map starts with no context menu; right-clicks call toggleContextMenu to choose
            // one.
            disableContextMenu();
            MainMap.ShowWarningOverlay = true;            
            MainMap.CleanWarningMessages();
            MainMap.PushWarningMessage("Not connected");
            // Forces a first repaint so the warning overlay set just above is drawn.
            MainMap.Invalidate(); //crutch, but without this visual element some rendering issues occured on first tab open

            ((ToolStripDropDown)this.MapPlanningToolsMenu).Closing += (sender, e) => {
                if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
                    ElbeLor.SelectedPointReset();
            };

            // Interactive controls init values
            SetInitialValuesToITB(ITB_ChangeLoiterYaw, 0, 10, new List<InteractiveTextBox.Range>() {
                new InteractiveTextBox.Range ()
                {
                    // The yaw box starts at 0, steps by 10 and accepts 0 to 359.
                    minValue = 0,
                    maxValue = 359
                }
            }
            );
            // The radius box starts at 80 and steps by 10, both converted to display units. It
            // accepts either sign with a magnitude from 80 to 1000, so an entry such as 50 or -50
            // falls in the gap between the two ranges.
            SetInitialValuesToITB(ITB_ChangeLoiterRadius, (float)MainView.UnitsConverter.DistanceToDisplayUnits(Math.Abs(DEFAULT_LOITER_RADIUS)), (float)MainView.UnitsConverter.DistanceToDisplayUnits(10), new List<InteractiveTextBox.Range>()
            {
                new InteractiveTextBox.Range()
                {
                    minValue = (float)MainView.UnitsConverter.DistanceToDisplayUnits(-1000),
                    maxValue = (float)MainView.UnitsConverter.DistanceToDisplayUnits(-80)
                },
                new InteractiveTextBox.Range()
                {
                    minValue = (float)MainView.UnitsConverter.DistanceToDisplayUnits(80),
                    maxValue = (float)MainView.UnitsConverter.DistanceToDisplayUnits(1000)
                }
            }
            );
            // The altitude box starts at 100, steps by 10 and has a floor of 35 and no upper
            // bound, all in display units. Cs_OnVtolStatusChanged later replaces this range.
            SetInitialValuesToITB(ITB_ChangeAltitude, (float)MainView.UnitsConverter.AltitudeToDisplayUnits(100), (float)MainView.UnitsConverter.AltitudeToDisplayUnits(10), new List<InteractiveTextBox.Range>()
            {
                new InteractiveTextBox.Range()
                {
                    minValue = (float)MainView.UnitsConverter.AltitudeToDisplayUnits(35),
                    maxValue = float.MaxValue
                }
            }
            );
            // The airspeed box starts at 18, steps by 0.5 and accepts 17 to 35, converted to
            // display units. ChangeAirspeed later replaces this range with the autopilot's own
            // limits.
            SetInitialValuesToITB(ITB_ChangeAirspeed, (float)MainView.UnitsConverter.SpeedToDisplayUnits(18), (float)MainView.UnitsConverter.SpeedToDisplayUnits(0.5), new List<InteractiveTextBox.Range>()
            {
                new InteractiveTextBox.Range()
                {
                    minValue = (float)MainView.UnitsConverter.SpeedToDisplayUnits(17),
                    maxValue = (float)MainView.UnitsConverter.SpeedToDisplayUnits(35)
                }
            }
            );
            HookEventsToITB();
            // A separate Connected subscription from the one in HookEvents. It attaches the VTOL
            // state handler and refreshes both button groups for the current mode.
            MainView.Connected += (s, e) => {
                MainView.MavInterface.MAV.cs.OnVtolStatusChanged += Cs_OnVtolStatusChanged;
                ToggleQuickActions(MainView.MavInterface.MAV.cs.VehicleFlightMode);
                ToggleQuickControls(MainView.MavInterface.MAV.cs.VehicleFlightMode);
            };
            // Detaches the VTOL handler so a later reconnect does not attach it twice, then hides
            // or resets the quick controls.
            MainView.Disconnected += (s, e) => {
                MainView.MavInterface.MAV.cs.OnVtolStatusChanged -= Cs_OnVtolStatusChanged;
                ToggleQuickActions(MainView.MavInterface.MAV.cs.VehicleFlightMode);
                ToggleQuickControls(MainView.MavInterface.MAV.cs.VehicleFlightMode);
            };
            // The Name values here are the keys addSpecialCommand_Click switches on; Text is only
            // the menu label.
            insertSpecialActionWaypoint.DropDownItems.AddRange(new ToolStripItem[] {
                new ToolStripMenuItem() { Name = "do_TransitionToPlane", Text = "Transition to Plane" },
                new ToolStripMenuItem() { Name = "do_TransitionToCopter", Text = "Transition to Copter" },
                new ToolStripMenuItem() { Name = "do_ChangeSpeed", Text = "Change Airspeed" },
                new ToolStripMenuItem() { Name = "do_LandStart", Text = "Land Start" },
                new ToolStripMenuItem() { Name = "do_Trigger", Text = "Trigger Camera" },
                new ToolStripMenuItem() { Name = "do_JumpToWp", Text = "Jump to Waypoint" },
                new ToolStripMenuItem() { Name = "do_Delay", Text = "Delay" }
            });
            // Every entry added above is a ToolStripMenuItem, so the typed foreach over
            // DropDownItems does not fail.
            foreach (ToolStripMenuItem command in insertSpecialActionWaypoint.DropDownItems)
                command.Click += addSpecialCommand_Click;

            // The map's wind readout uses the same speed units as the rest of the UI.
            MainMap.WindSpeedUnits = MainView.UnitsConverter.GetSpeedUnits;

            InitGeolocationUpdate();
        }

        /// <summary>
        /// Starts a 5-second Windows Forms timer. Its ticks run on the UI thread, so
        /// updateLaptopMarker can touch the overlay directly.
        /// </summary>
        private void InitGeolocationUpdate()
        {
            geoLocation = Geolocation.GetInstance();
            System.Windows.Forms.Timer mapGeolocationUpdate = new System.Windows.Forms.Timer();
            mapGeolocationUpdate.Enabled = true;
            mapGeolocationUpdate.Interval = 5000;
            mapGeolocationUpdate.Tick += (sender, e) => { updateLaptopMarker(); };
        }

        /// <summary>
        /// Redraws the ground marker only when the location is known and differs from the last
        /// drawn one. Clearing groundoverlay first keeps a single marker, and turning off hit
        /// testing keeps it out of pickMarker.
        /// </summary>
        private void updateLaptopMarker()
        {
            if (!laptopMarkerPosition.Equals(geoLocation.GetLocation) && geoLocation.GetLocation != PointLatLng.Empty)
            {                
                ElbeLor.groundoverlay.Markers.Clear();
                ElbeLor.groundoverlay.Markers.Add(new GMapMarkerGCS(geoLocation.GetLocation)
                {
                    ToolTipMode = MarkerTooltipMode.Never,
                    IsHitTestVisible = false
                });
                laptopMarkerPosition = geoLocation.GetLocation;
            }
        }        

        /// <summary>
        /// Resets the altitude box floor to 35 in the VTOL_QCLIMB state and to 3 in the fixed-wing
        /// state; other states leave the range as it is. The loiter marker is redrawn because
        /// updateLoiterMarker shows a radius only in VTOL_QCLIMB.
        /// </summary>
        private void Cs_OnVtolStatusChanged(object sender, uint e)
        {

            switch (e)
            {
                case (uint)VtolState.VTOL_QCLIMB:
                    ITB_ChangeAltitude.SetAllowedRange(new List<InteractiveTextBox.Range>()
                        {
                            new InteractiveTextBox.Range()
                            {
                                minValue = 35,
                                maxValue = float.MaxValue
                            }
                        });
                    updateLoiterMarker(true);
                    break;
                case (uint)VtolState.VTOL_FIXED_WING:
                    ITB_ChangeAltitude.SetAllowedRange(new List<InteractiveTextBox.Range>()
                        {
                            new InteractiveTextBox.Range()
                            {
                                minValue = 3,
                                maxValue = float.MaxValue
                            }
                        });
                    updateLoiterMarker(true);
                    break;
            }
        }

        /// <summary>
        /// Applies range, text value and step to one value box, in that order.
        /// </summary>
        private void SetInitialValuesToITB(InteractiveTextBox control, float value, float increment, List<InteractiveTextBox.Range> allowedRange)
        {
            control.SetAllowedRange(allowedRange);
            control.Value = value.ToString();
            control.Increment = increment;
        }

        /// <summary>
        /// Each value box has four hooks: the main button loads the current vehicle value into the
        /// box, a changed value sends it, and the + and - buttons step it. Altitude and airspeed
        /// have their own step handlers; radius and yaw send through the same handler as a typed
        /// value.
        /// </summary>
        private void HookEventsToITB()
        {

            ITB_ChangeAltitude.OnMainButtonClicked += (sender, e) =>
            {
                // Truncates to a whole number in display units, for example 123.7 becomes "123".
                ITB_ChangeAltitude.Value = ((int)MainView.UnitsConverter.AltitudeToDisplayUnits(MainView.MavInterface.MAV.cs.GuidedPositionRelativeAlt)).ToString();
            };
            ITB_ChangeAltitude.OnValueChanged += (sender, e) => BTN_ChangeAltitude_Click(sender, e);
            ITB_ChangeAltitude.OnIncreaseClicked += (sender, e) =>
            {
                BTN_IncreaseAltitude_Click(sender, e);
            };
            ITB_ChangeAltitude.OnDecreaseClicked += (sender, e) =>
            {
                BTN_DecreaseAltitude_Click(sender, e);
            };


            ITB_ChangeAirspeed.OnMainButtonClicked += (sender, e) =>
            {
                // The comma is swapped for a dot so the text parses later with InvariantCulture
                // under any locale, for example "18,00" becomes "18.00".
                ITB_ChangeAirspeed.Value = MainView.UnitsConverter.SpeedToDisplayUnits(MainView.MavInterface.MAV.cs.VehicleAirSpeed).ToString("0.00").Replace(',', '.');
            };
            ITB_ChangeAirspeed.OnValueChanged += (sender, e) => BTN_ChangeAirspeed_Click(sender, e);
            ITB_ChangeAirspeed.OnIncreaseClicked += (sender, e) =>
            {
                BTN_IncreaseAirspeed_Click(sender, e);
            };
            ITB_ChangeAirspeed.OnDecreaseClicked += (sender, e) =>
            {
                BTN_DecreaseAirspeed_Click(sender, e);
            };

            // Loads the current guided radius into the box in display units with two decimals and
            // a dot separator.
            ITB_ChangeLoiterRadius.OnMainButtonClicked += (sender, e) => { ITB_ChangeLoiterRadius.Value = MainView.UnitsConverter.DistanceToDisplayUnits(MainView.MavInterface.MAV.cs.GuidedPositionRadius).ToString("0.00").Replace(',', '.'); };
            ITB_ChangeLoiterRadius.OnValueChanged += (sender, e) => BTN_ChangeLoiterRadius_Click(sender, e);
            ITB_ChangeLoiterRadius.OnIncreaseClicked += (sender, e) => BTN_ChangeLoiterRadius_Click(sender, e);
            ITB_ChangeLoiterRadius.OnDecreaseClicked += (sender, e) => BTN_ChangeLoiterRadius_Click(sender, e);

            // Shows "NaN" when no yaw is set, otherwise the yaw rounded to whole degrees.
            ITB_ChangeLoiterYaw.OnMainButtonClicked += (sender, e) => { ITB_ChangeLoiterYaw.Value = double.IsNaN(MainView.MavInterface.MAV.cs.GuidedPositionYaw) ? "NaN" : ((int)Math.Round(MainView.MavInterface.MAV.cs.GuidedPositionYaw)).ToString(); };
            ITB_ChangeLoiterYaw.OnValueChanged += (sender, e) => BTN_ChangeLoiterYaw_Click(sender, e);
            ITB_ChangeLoiterYaw.OnIncreaseClicked += (sender, e) => BTN_ChangeLoiterYaw_Click(sender, e);
            ITB_ChangeLoiterYaw.OnDecreaseClicked += (sender, e) => BTN_ChangeLoiterYaw_Click(sender, e);
            // With reset on, the box can go back to NaN, which BTN_ChangeLoiterYaw_Click parses
            // and ChangeLoiterYaw reports as "Loiter yaw disabled".
            ITB_ChangeLoiterYaw.DefaultValue = float.NaN;
            ITB_ChangeLoiterYaw.UseResetFunction = true;
        }

        /// <summary>
        /// Mission events are subscribed once for the control's life. Vehicle events are subscribed
        /// on each connect and removed on each disconnect, so reconnecting does not add duplicate
        /// handlers.
        /// </summary>
        private void HookEvents()
        {
            MainView.Mission.CollectionChanged += Mission_CollectionChanged;
            MainView.Mission.SelectedGeofenceChanged += Mission_SelectedGeofenceChanged;
            MainView.Connected += (cs, ce) =>
            {
                // Starts the update loop; RunThread returns early if it is already running.
                RunThread();
                MainView.MavInterface.MAV.cs.OnTelemetryLost += Cs_OnTelemetryLost;
                MainView.MavInterface.MAV.cs.OnTelemetryRecover += Cs_OnTelemetryRecover;
                MainView.MavInterface.MAV.cs.OnArmingStateChanged += Cs_OnArmingStateChanged;
                MainView.MavInterface.MAV.cs.OnFlightModeChanged += Cs_OnFlightModeChanged;
            };
            MainView.Disconnected += (cs, ce) =>
            {
                // Stops the loop and restores the tool panels before the vehicle events are
                // detached.
                StopThread();
                MainView.MavInterface.MAV.cs.OnTelemetryLost -= Cs_OnTelemetryLost;
                MainView.MavInterface.MAV.cs.OnTelemetryRecover -= Cs_OnTelemetryRecover;
                MainView.MavInterface.MAV.cs.OnArmingStateChanged -= Cs_OnArmingStateChanged;
                MainView.MavInterface.MAV.cs.OnFlightModeChanged -= Cs_OnFlightModeChanged;
            };
        }

        /// <summary>
        /// Called from the vehicle layer; Invoke blocks until the UI thread has queued both
        /// toggles, and any exception is logged rather than thrown.
        /// </summary>
        private void Cs_OnFlightModeChanged(object sender, EventArgs e)
        {
            try
            {
                Invoke((MethodInvoker)(() => {
                    ToggleQuickActions(MainView.MavInterface.MAV.cs.VehicleFlightMode);
                    ToggleQuickControls(MainView.MavInterface.MAV.cs.VehicleFlightMode);
                }));
            }
            catch (Exception ex)
            {
                MainView.log.Error("Map toggle controls failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Hides the tool panels while armed and brings back the current mode's panel when
        /// disarmed, then refreshes the quick buttons and boxes.
        /// </summary>
        private void Cs_OnArmingStateChanged(object sender, CurrentState.ArmingStateEventArgs e)
        {
            try
            {
                Invoke((MethodInvoker)(() => {
                    SetToolsModeVisibility(!MainView.MavInterface.MAV.cs.IsVehicleArmed);
                }));
            }
            catch (Exception ex)
            {
                MainView.log.Error("Map context menu failed: " + ex.Message);
            }
            try
            {
                Invoke((MethodInvoker)(() => {
                    ToggleQuickActions(MainView.MavInterface.MAV.cs.VehicleFlightMode);
                    ToggleQuickControls(MainView.MavInterface.MAV.cs.VehicleFlightMode);
                }));
            }
            catch (Exception ex)
            {
                MainView.log.Error("Map toggle controls failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Clears the suspend flag so mainloop resumes drawing the vehicle and loiter markers.
        /// </summary>
        private void Cs_OnTelemetryRecover(object sender, EventArgs e) => RecoverThread();
        /// <summary>
        /// Sets the suspend flag so mainloop skips marker updates while telemetry is lost; warnings
        /// keep updating.
        /// </summary>
        private void Cs_OnTelemetryLost(object sender, EventArgs e) => SuspendThread();
        /// <summary>
        /// On a Reset action, ElbeLor.MapCleanup runs first; every change then redraws all markers
        /// and the route from the current mission.
        /// </summary>
        private void Mission_CollectionChanged(object sender, Mission.CollectionChangedEventArguments e)
        {
            if (e.Action == Mission.Action.Reset)
                ElbeLor.MapCleanup();
            DrawMarkers(ref MainView.Mission);
        }

        /// <summary>
        /// Redraws everything with the given geofence index highlighted; the selected waypoint is
        /// passed as -1.
        /// </summary>
        private void Mission_SelectedGeofenceChanged(object sender, int e)
        {
            DrawMarkers(ref MainView.Mission, -1, e);
        }

        //---------------------------------------------------UTILS---------------------------------------------------
        public float getWindForecast
        {
            // Every read runs UpdateWeather for the map centre before returning WindSpeed. If the
            // fetch is skipped or fails, the value from the last successful forecast is returned.
            get
            {
                UpdateWeather();
                return weatherForecast.WindSpeed;
            }
        }

        /// <summary>
        /// The handler is copied to a local before the null test, so a subscriber removed in
        /// between does not cause a null call.
        /// </summary>
        protected virtual void onFollowUAV_StatusChanged(EventArgs e)
        {
            EventHandler h = FollowUAV_StatusChanged;
            if (h != null) h(this, e);
        }

        /// <summary>
        /// The control counts as docked whenever it has a parent; mainloop only sleeps while it has
        /// none.
        /// </summary>
        private bool IsOnDock { get { return this.Parent != null; } }

        /// <summary>
        /// Fetches a forecast for the map centre and fills the weather panel. It returns without
        /// changes when the network flag is off or GetForecast reports failure.
        /// </summary>
        private void UpdateWeather()
        {                 
            if (!MainView.isNetworkAvailable) return;
            if (!weatherForecast.GetForecast(MainMap.Position.Lat, MainMap.Position.Lng)) return;

            // draw weather
            if (weatherForecast.CloudsType.Length != 0)
            {
                // The panel first appears only once a forecast with cloud text arrives; empty text
                // leaves the panel and labels as they were.
                WeatherPanel.Visible = true;
                // Cloud text is matched exactly; any other string falls to the clear-sky icon.
                switch (weatherForecast.CloudsType)
                {
                    case "clear sky":
                        WeatherIcon.Image = Properties.Resources.clear_sky;
                        break;
                    case "few clouds":
                        WeatherIcon.Image = Properties.Resources.few_clouds;
                        break;
                    case "scattered clouds":
                        WeatherIcon.Image = Properties.Resources.scattered_clouds;
                        break;
                    case "broken clouds":
                        WeatherIcon.Image = Properties.Resources.broken_clouds;
                        break;
                    case "shower rain":
                        WeatherIcon.Image = Properties.Resources.shower_rain;
                        break;
                    case "rain":
                        WeatherIcon.Image = Properties.Resources.rain;
                        break;
                    case "thunderstorm":
                        WeatherIcon.Image = Properties.Resources.thunderstorm;
                        break;
                    case "snow":
                        WeatherIcon.Image = Properties.Resources.snow;
                        break;
                    case "mist":
                        WeatherIcon.Image = Properties.Resources.mist;
                        break;
                    default:
                        WeatherIcon.Image = Properties.Resources.clear_sky;
                        break;
                }

                // Each band spans 45 degrees around a compass point, for example 100 degrees lies
                // in 67.5 to 112.5 and gives "E". A value that matches none of the listed bands
                // keeps the initial "N".
                string wind_direction = "N";
                if ((weatherForecast.WindDirection >= 337.5f && weatherForecast.WindDirection < 22.5f)) wind_direction = "N";
                else if ((weatherForecast.WindDirection >= 22.5f && weatherForecast.WindDirection < 67.5f)) wind_direction = "NE";
                else if ((weatherForecast.WindDirection >= 67.5f && weatherForecast.WindDirection < 112.5f)) wind_direction = "E";
                else if ((weatherForecast.WindDirection >= 112.5f && weatherForecast.WindDirection < 157.5f)) wind_direction = "SE";
                else if ((weatherForecast.WindDirection >= 157.5f && weatherForecast.WindDirection < 202.5f)) wind_direction = "S";
                else if ((weatherForecast.WindDirection >= 202.5f && weatherForecast.WindDirection < 247.5f)) wind_direction = "SW";
                else if ((weatherForecast.WindDirection >= 247.5f && weatherForecast.WindDirection < 292.5f)) wind_direction = "W";
                else if ((weatherForecast.WindDirection >= 292.5f && weatherForecast.WindDirection < 337.5f)) wind_direction = "NW";

                // Temperature and wind speed go through the units converter and are shown with one
                // decimal.
                WeatherInfoString.Text = "Temp: " + MainView.UnitsConverter.TemperatureToDisplayUnits(weatherForecast.Temperature).ToString("0.0") + " " + MainView.UnitsConverter.GetTemperatureUnits;
                WeatherInfoString.Text += "   ";
                WeatherInfoString.Text += "Wind: " + wind_direction + " " + MainView.UnitsConverter.SpeedToDisplayUnits(weatherForecast.WindSpeed).ToString("0.0") + " " + MainView.UnitsConverter.GetSpeedUnits;
            }
        }

        /// <summary>
        /// Sets the panel width to the sum of its child widths plus 10. With the layout sizes 90,
        /// 24, 80 and 24 this gives 218 + 10 = 228.
        /// </summary>
        private void resizeBottomInfoPanel()
        {
            int width = 0;
            foreach (Control control in MapInfoPanel.Controls)
            {
                width += control.Width;
            }
            MapInfoPanel.Width = width + 10;
        }

        #region UI updates
        /// <summary>
        /// Reads BAT_CRIT_THR as a fraction and converts it to a percentage, for example 0.15
        /// becomes 15. It returns 10 when the parameter is missing or reading it throws.
        /// </summary>
        ushort batCriticalTreshold
        {
            get
            {
                ushort defaultCriticalTreshold = 10;
                try
                {
                    if (MainView.MavInterface.MAV.param["BAT_CRIT_THR"] != null)
                        defaultCriticalTreshold = (ushort)Math.Round(MainView.MavInterface.MAV.param["BAT_CRIT_THR"].GetValue() * 100);
                }
                catch { }
                return defaultCriticalTreshold;
            }
        }

        /// <summary>
        /// Rebuilds the warning list from scratch on each mainloop pass, so a message lasts only
        /// while its condition holds.
        /// </summary>
        private void updateWarning()
        {
            MainMap.CleanWarningMessages();
            if (!MainView.GetInstance().IsConnected)
            {
                MainMap.ShowWarningOverlay = true;
                MainMap.PushWarningMessage("Not connected");
            }
            // Once telemetry has been lost for more than 2 seconds, only that message is added;
            // the other checks in the else branch are skipped until data returns.
            if (MainView.GetInstance().IsConnected && MainView.MavInterface.MAV.cs.telemetryLostSeconds > 2)
            {
                MainMap.ShowWarningOverlay = true;
                MainMap.PushWarningMessage("Telemetry lost: " + MainView.MavInterface.MAV.cs.telemetryLostSeconds.ToString());
            }
            else
            {
                // While disarmed, a next waypoint other than 1 is flagged in red.
                if (!MainView.MavInterface.MAV.cs.IsVehicleArmed && MainView.MavInterface.MAV.cs.NextWaypoint != 1)
                {
                    MainMap.ShowWarningOverlay = true;
                    MainMap.PushWarningMessage("Next waypoint is not equal 1", Color.Red);
                }
                // Armed in any mode other than MISSION, LOITER, LAND or RETURN is flagged as
                // manual.
                if (MainView.MavInterface.MAV.cs.IsVehicleArmed 
                    && !MainView.MavInterface.MAV.cs.VehicleFlightMode.Equals("MISSION")
                    && !MainView.MavInterface.MAV.cs.VehicleFlightMode.Equals("LOITER")
                    && !MainView.MavInterface.MAV.cs.VehicleFlightMode.Equals("LAND")
                    && !MainView.MavInterface.MAV.cs.VehicleFlightMode.Equals("RETURN"))
                {
                    MainMap.ShowWarningOverlay = true;
                    MainMap.PushWarningMessage("WARNING: MANUAL MODE!", Color.Red);
                }
                // A throttle reading of 98 or more raises the overload message.
                if (MainView.GetInstance().IsConnected && MainView.MavInterface.MAV.cs.VehicleThrottle >= 98)
                {
                    MainMap.ShowWarningOverlay = true;
                    MainMap.PushWarningMessage("Throttle overload!");
                }
                if (MainView.GetInstance().IsConnected && MainView.MavInterface.MAV.cs.VehicleGPS_Count <= 0)
                {
                    MainMap.ShowWarningOverlay = true;
                    MainMap.PushWarningMessage("No GPS lock!");
                }
                // A reading of 0 or below never warns; a positive reading under
                // batCriticalTreshold, for example 8 against 10, does.
                if (MainView.MavInterface.MAV.cs.VehicleBatteryRemaining > 0 && MainView.MavInterface.MAV.cs.VehicleBatteryRemaining < batCriticalTreshold)
                {
                    MainMap.ShowWarningOverlay = true;
                    MainMap.PushWarningMessage("Battery power is critical low!", Color.Red);
                }
                // Applies only in the VTOL_QCLIMB state; the expected altitude is truncated to
                // whole metres in the text.
                if (MainView.MavInterface.MAV.cs.VehicleAltitudeAGLExpected < 30 && MainView.MavInterface.MAV.cs.VehicleVTOL_Status == (uint)VtolState.VTOL_QCLIMB)
                {
                    double tmpAlt = MainView.MavInterface.MAV.cs.VehicleAltitudeAGLExpected;
                    MainMap.ShowWarningOverlay = true;
                    MainMap.PushWarningMessage("WARNING: Low over terrain: " + ((int)tmpAlt).ToString() + " m");
                }
                // The last critical message stays on the overlay for 5 seconds after
                // criticalMessageTime.
                if (DateTime.Now < MainView.MavInterface.MAV.cs.criticalMessageTime.AddSeconds(5))
                {
                    MainMap.ShowWarningOverlay = true;
                    MainMap.PushWarningMessage(MainView.MavInterface.MAV.cs.criticalMessage);
                }                
            }
            // The overlay is hidden once no message was pushed in this pass.
            if (MainMap.GetWarningMessagesCount == 0 && MainMap.ShowWarningOverlay)
            {
                MainMap.ShowWarningOverlay = false;
            }
        }

        /// <summary>
        /// Recentres the map only when the vehicle is within 50 pixels of an edge or off screen. On
        /// a 1000-pixel-wide map, x = 30 or x = 980 triggers it and x = 500 does not.
        /// </summary>
        private void followUAV(PointLatLng current)
        {
            // A position with either coordinate exactly 0 is ignored, so the map does not jump
            // there before a position arrives.
            if(current.Lng != 0 && current.Lat != 0)
            {
                GPoint localPoint = MainMap.FromLatLngToLocal(current);
                if(!(localPoint.X >= 50
                     && localPoint.X <= MainMap.Width - 50
                     && localPoint.Y >= 50
                     && localPoint.Y <= MainMap.Height - 50))
                {
                    MainMap.Position = current;
                }
            }
        }

        /// <summary>
        /// Clears and redraws the plane overlay on every call. The home marker is drawn only while
        /// armed, and a failure to draw it is logged without stopping the vehicle marker.
        /// </summary>
        private void updatePlaneMarker()
        {
            ElbeLor.planeoverlay.Markers.Clear();

            if (MainView.MavInterface.MAV.cs.IsVehicleArmed)
            {
                try
                {
                    ElbeLor.planeoverlay.Markers.Add(new GMapMarkerWP(MainView.MavInterface.MAV.cs.VehicleHomeLatLon, -1, "H"));
                }
                catch (Exception ex) {
                    MainView.log.Error("DockMap: Update plane marker failed.", ex);
                }
            }
            PointLatLng vehiclePosition = new PointLatLng(MainView.MavInterface.MAV.cs.VehicleLatitude, MainView.MavInterface.MAV.cs.VehicleLongitude);
            // A track point is appended once per 50 calls, the first on the 52nd call. The track
            // is first trimmed to its newest 50 points, so with 60 points RemoveRange(0, 10)
            // leaves 50 and the append makes 51. The route is taken off and added back so the
            // overlay picks up the change.
            if (updatesCount > MAX_TRACK_POINTS)
            {
                ElbeLor.planeoverlay.Routes.Clear();
                if (ElbeLor.planetrack.Points.Count > MAX_TRACK_POINTS)
                {
                    ElbeLor.planetrack.Points.RemoveRange(0, ElbeLor.planetrack.Points.Count - MAX_TRACK_POINTS);
                }
                // Positions with a zero coordinate are not appended to the track.
                if(MainView.MavInterface.MAV.cs.VehicleLatitude != 0 && MainView.MavInterface.MAV.cs.VehicleLongitude != 0)
                    ElbeLor.planetrack.Points.Add(vehiclePosition);
                ElbeLor.planeoverlay.Routes.Add(ElbeLor.planetrack);
                updatesCount = 0;
            }
            // Counts every call, including the one that just appended, which starts the next cycle
            // at 1.
            updatesCount++;
            // A VTOL status of 0 draws the arrow marker; any other status draws the plane marker,
            // both turned by VehicleYaw.
            if (MainView.MavInterface.MAV.cs.VehicleVTOL_Status == 0)
                ElbeLor.planeoverlay.Markers.Add(new GMapMarkerArrow(vehiclePosition, MainView.MavInterface.MAV.cs.VehicleYaw, 0f));
            else
                ElbeLor.planeoverlay.Markers.Add(new GMapMarkerPlane(vehiclePosition, MainView.MavInterface.MAV.cs.VehicleYaw, 0f));
            if (FollowUAV)
                followUAV(vehiclePosition);

            try
            {
                // Wind values from the vehicle feed the map's wind readout; a failure here is
                // logged and leaves the rest of the update in place.
                MainMap.WindDirection = MainView.MavInterface.MAV.cs.WindDirection;
                MainMap.WindSpeedTelemetry = (float)MainView.UnitsConverter.SpeedToDisplayUnits(MainView.MavInterface.MAV.cs.WindSpeed);
            }
            catch (Exception ex) {
                MainView.log.Error("DockMap: Wind direction update failed", ex);
            }

        }
        /// <summary>
        /// Shows the guided target in LOITER mode. It redraws only when a new target was received
        /// or a redraw is forced, and clears the guided overlay in any other mode.
        /// </summary>
        private void updateLoiterMarker(bool forceRedraw = false)
        {
            if (MainView.MavInterface.MAV.cs.VehicleFlightMode == "LOITER")
            {
                if (MainView.MavInterface.MAV.cs.TargetGlobalIntUpdated | forceRedraw)
                {
                    ElbeLor.guidedoverlay.Markers.Clear();
                    // Math.Floor cuts away the inconsistencies in terrain height compared to the waypoint markers and the vehicle
                    int AGL = (int)Math.Floor(MainView.MavInterface.MAV.cs.GuidedPositionAlt - srtm.getAltitude(MainView.MavInterface.MAV.cs.GuidedPositionLat, MainView.MavInterface.MAV.cs.GuidedPositionLon, 16).alt);
                    // The loiter circle gets the guided radius only in VTOL_QCLIMB; in other
                    // states 0 is passed, and the label still shows the radius.
                    ElbeLor.addGotoHereMarker(-1, MainView.MavInterface.MAV.cs.GuidedPositionLon, MainView.MavInterface.MAV.cs.GuidedPositionLat, MainView.MavInterface.MAV.cs.VehicleVTOL_Status == (uint) VtolState.VTOL_QCLIMB ? MainView.MavInterface.MAV.cs.GuidedPositionRadius : 0, MainView.MavInterface.MAV.cs.GuidedPositionYaw
                        , $"Altitude({MainView.UnitsConverter.GetDistanceUnits}): {(int)(MainView.MavInterface.MAV.cs.GuidedPositionRelativeAlt)} \nAGL({MainView.UnitsConverter.GetDistanceUnits}): {AGL} \nRadius({MainView.UnitsConverter.GetDistanceUnits}): {MainView.MavInterface.MAV.cs.GuidedPositionRadius}");
                }
            }
            else
            {
                // Leaving LOITER removes the target marker, once.
                if (ElbeLor.guidedoverlay.Markers.Count > 0)
                    ElbeLor.guidedoverlay.Markers.Clear();
            }
        }

        /// <summary>
        /// Resolves a hovered or clicked marker to its tag and records the selection in ElbeLor.
        /// Rect markers select a waypoint or a rally point depending on their inner marker; command
        /// markers set SelectedPoint. It returns -1 when nothing can be picked.
        /// </summary>
        int pickMarker(GMapMarker item) // pick marker in overlay (search tag)
        {
            // Nothing new is picked during a drag, so the marker being dragged keeps the selection
            // when the cursor crosses other markers.
            if (ElbeLor.isMouseDraging) return -1;

            if (item is GMapMarkerRect)
            {
                // Markers tagged temp_grid are never picked.
                if (item.Tag != null && item.Tag.ToString().Contains("temp_grid")) return -1;

                GMapMarkerRect rectMarker = item as GMapMarkerRect;

                int sel = -1;

                // While armed, fence markers cannot be picked, so fences cannot be dragged in
                // flight.
                if (MainView.MavInterface.MAV.cs.IsVehicleArmed
                    && (rectMarker.InnerMarker is GMapMarkerFenceCircle || rectMarker.InnerMarker is GMapMarkerFence))
                    return -1;

                // The selection changes only when the outer tag exists and the inner marker's tag
                // parses as an integer. Rally points update the rally selection; any other inner
                // marker maps its tag to a mission index through GetWaypointIndexByTag.
                if (item.Tag != null && rectMarker.InnerMarker != null && int.TryParse(rectMarker.InnerMarker.Tag.ToString(), out sel))
                {
                    if (rectMarker.InnerMarker is GMapMarkerRallyPoint)
                    {
                        ElbeLor.SelectedRallyPoint = sel;
                        MainView.Mission.SelectedRallyWaypoint = ElbeLor.SelectedRallyPoint;
                    }
                    else
                    {
                        ElbeLor.SelectedPoint = sel;
                        MainView.Mission.SelectedWaypoint = MainView.Mission.GetWaypointIndexByTag(ElbeLor.SelectedPoint);
                    }
                }
                // Kept as the drag handle even when the tag did not parse; onMouseMove drags it
                // only when a waypoint or rally selection is also set.
                ElbeLor.CurrentRectMarker = rectMarker;

                return sel;
            }
            else if (item is GMapMarkerCommand)
            {
                // Command markers carry their waypoint tag, which becomes SelectedPoint when it
                // parses.
                int sel = 0;
                if (int.TryParse(item.Tag.ToString(), out sel))
                    ElbeLor.SelectedPoint = sel;
                return sel;
            }
            
            return -1;
        }

        /// <summary>
        /// Hover picking runs only with the button up, so dragging across other markers does not
        /// change the selection.
        /// </summary>
        void onMarkerEnter(GMapMarker item)
        {
            if (!ElbeLor.isMouseDown)
                pickMarker(item);
        }

        /// <summary>
        /// With the button up, leaving a marker drops the rect handle and the selected point;
        /// during a drag both are kept.
        /// </summary>
        void onMarkerLeave(GMapMarker item)
        {
            if (!ElbeLor.isMouseDown)
            {
                if (item is GMapMarkerRect) ElbeLor.CurrentRectMarker = null;
                ElbeLor.SelectedPointReset();
            }
        }
        
        /// <summary>
        /// Selects the clicked marker. While armed, it offers to make it the next mission waypoint
        /// and then to switch to MISSION mode. Markers without a tag are ignored, and any exception
        /// is logged.
        /// </summary>
        private void onMarkerClick(GMapMarker item, MouseEventArgs e)
        {
            try
            {
                if (item.Tag == null)
                {
                    return;
                }
                pickMarker(item);
                if (ElbeLor.SelectedPoint >= 0)
                {
                    MainView.Mission.SelectedWaypoint = MainView.Mission.GetWaypointIndexByTag(ElbeLor.SelectedPoint);
                    if (MainView.MavInterface.MAV.cs.IsVehicleArmed)
                    {
                        bool modeIsReturn = MainView.MavInterface.MAV.cs.VehicleFlightMode.Equals("RETURN");
                        // The dialog shows SelectedPoint + 1, for example SelectedPoint 3 appears
                        // as "#4"; setWPCurrent receives SelectedPoint itself.
                        ConfirmationDialog dialog = new ConfirmationDialog("NEXT WAYPOINT", "Set next mission waypoint to #" + (ElbeLor.SelectedPoint + 1).ToString(), "", "");
                        if (dialog.Result == DialogResult.Yes)
                        {
                            // The commands run on a worker task so the UI is not blocked; a
                            // failure is added to the message list and logged.
                            Task.Run(() =>
                            {
                                try
                                {
                                    // In RETURN, the current waypoint is sent, the mode is
                                    // switched to MISSION, and the waypoint is sent again.
                                    if (modeIsReturn)
                                    {
                                        MainView.MavInterface.setWPCurrent((ushort)ElbeLor.SelectedPoint);
                                        MainView.MavInterface.setFlightModeAndValidate("MISSION");
                                        MainView.MavInterface.setWPCurrent((ushort)ElbeLor.SelectedPoint);
                                    }
                                    else
                                        MainView.MavInterface.setWPCurrent((ushort)ElbeLor.SelectedPoint);
                                }
                                catch (Exception ex)
                                {
                                    MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tSwitch waypoint command failed");
                                    MainView.log.Warning("DockMap:Switch waypoint command failed", ex);
                                }
                            });
                           
                        }
                        else
                            return;
                        // In RETURN the mode switch was already queued above, so the second prompt
                        // is not shown.
                        if (modeIsReturn) return;
                        // The second prompt appears only when the vehicle is not already in
                        // MISSION mode.
                        if (!MainView.MavInterface.MAV.cs.VehicleFlightMode.Equals("MISSION"))
                        {
                            ConfirmationDialog confirmDialog = new ConfirmationDialog("CONTINUE MISSION", "Switch flight mode to mission?", "", "");
                            if (confirmDialog.Result == DialogResult.Yes)
                            {
                                Task.Run(() =>
                                {
                                    try
                                    {
                                        MainView.MavInterface.setFlightModeAndValidate("MISSION");
                                    }
                                    catch (Exception ex)
                                    {
                                        MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tSwitch flight mode command failed");
                                        MainView.log.Warning("DockMap: Switch flightmode failed", ex);
                                    }
                                });
                                
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MainView.log.Warning("DockMap:Onmapclick method failed", ex);
            }
        }

        /// <summary>
        /// Asks for a 1-based waypoint number and sends it as the vehicle's current waypoint. Both
        /// a null interface and a closed connection give the same error box and stop here.
        /// </summary>
        private void goNextWaypointDialog(object sender, System.EventArgs e)
        {
            if (MainView.MavInterface == null)
            {
                DarkMessageBox.ShowError("Please connect to UAV.", "UAV is not connected", DarkDialogButton.OkCancel);
                return;
            }
            if (!MainView.GetInstance().IsConnected)
            {
                DarkMessageBox.ShowError("Please connect to UAV.", "UAV is not connected", DarkDialogButton.OkCancel);
                return;
            }
            using (ValueInputDialog dialog = new ValueInputDialog(String.Format("Enter waypoint ID to continue(1-{0})", MainView.Mission.WaypointCount), String.Format("{0}", MainView.MavInterface.MAV.cs.NextWaypoint), 1, 65000, true, false, "Confirm", "Cancel"))
            {
                if (dialog.Result == DialogResult.OK)
                {
                    // The number entered is 1-based and the mission index 0-based, for example 5
                    // becomes index 4. The selection is set at once; the command is sent on a
                    // worker task.
                    int dialogValue = int.Parse(dialog.Value) - 1;
                    MainView.Mission.SelectedWaypoint = dialogValue;
                    Task.Run(() =>
                    {
                        try
                        {
                            MainView.MavInterface.setWPCurrent((ushort)dialogValue);
                        }
                        catch (Exception ex)
                        {
                            MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tSwitch waypoint command failed");
                            MainView.log.Warning("DockMap:Switch waypoint command failed", ex);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Chooses the right-click menu. Armed always gets the flight actions menu. Disarmed in
        /// planning mode, a selected non-navigation item gets a delete-only menu, a navigation item
        /// gets the full planning menu, and no selection or other modes get none.
        /// </summary>
        private void toggleContextMenu()
        {
            if (MainView.MavInterface.MAV.cs.IsVehicleArmed)
            {
                MainMap.ContextMenuStrip = MapActionsMenu;
            }
            else
            {
                if (MainView.Mission.WaypointCount > 0 && _toolsMode == 0)
                {
                    int index = MainView.Mission.GetWaypointIndexByTag(ElbeLor.SelectedPoint);
                    bool isNavigationPoint = false;
                    if (index >= 0)
                    {
                        // Common.isNavigationCommand decides between the planning menu and the
                        // delete-only menu.
                        isNavigationPoint = Common.isNavigationCommand(MainView.Mission.GetWaypoint(index).Waypoint);
                        if (!isNavigationPoint)
                        {
                            // A new delete-only menu is built on every right-click over a
                            // non-navigation item.
                            DarkContextMenu context = new DarkContextMenu();
                            ToolStripMenuItem deleteWp = new ToolStripMenuItem();
                            deleteWp.Text = "Delete waypoint";
                            deleteWp.Click += deleteSelectedWaypointToolStripMenuItem_Click;
                            context.Items.AddRange(new ToolStripItem[] { deleteWp });
                            MainMap.ContextMenuStrip = context;
                        }
                        else
                        {
                            MainMap.ContextMenuStrip = MapPlanningToolsMenu;
                        }
                    }
                    else MainMap.ContextMenuStrip = null;
                }
                else MainMap.ContextMenuStrip = null;
            }
        }

        private void disableContextMenu()
        {
            MainMap.ContextMenuStrip = null;
        }

        /// <summary>
        /// Records the press position and picks fence, loiter, survey and corridor handles under
        /// the cursor. For a left press it then marks the mouse as down for onMouseMove.
        /// </summary>
        void onMouseDown(object sender, MouseEventArgs e)
        {
            // While ElbeLor.isMouseClickOffMenu is set, the press is ignored entirely and no drag
            // state is set up.
            if (ElbeLor.isMouseClickOffMenu) return;
            // MouseDownStart is the anchor for panning and the target for the right-click actions
            // such as goToLocation and pointCamera.
            ElbeLor.MouseDownStart = ElbeLor.MapControl.FromLocalToLatLng(e.X, e.Y);
            // The menu is chosen before the pickers run, so a survey or corridor bound picked on
            // this right-click can still clear it below.
            if (e.Button == MouseButtons.Right)
                toggleContextMenu();
            try
            {
                #region Picking fence bound/midpoint

                // Every object marker is tested in turn; any that accept the press set its
                // Current* handle in ElbeLor, which onMouseMove then drags.
                foreach (GMapMarker o in ElbeLor.objectsoverlay.Markers)
                {
                    #region Pick polygon fence bound
                    if (o is GMapMarkerFence)
                    {
                        GMapMarkerFence fenceMarker = o as GMapMarkerFence;
                        // The pickers take the cursor offset from the map centre: on a
                        // 1000-pixel-wide map, a press at x = 600 passes 100. All of them use a
                        // 15-pixel tolerance. The last argument is true only for a right-click on
                        // an unlocked mission.
                        var selected = fenceMarker.BoundsPicker((int)(e.X - MainMap.Width * 0.5f), (int)(e.Y - MainMap.Height * 0.5f), 15, e.Button == MouseButtons.Right && !MainView.MissionLocked);
                        if (!MainView.MissionLocked)
                        {
                            // Edge midpoints are tried only when the mission is unlocked; a picked
                            // index makes this marker the fence drag handle.
                            fenceMarker.MidpointsPicker((int)(e.X - MainMap.Width * 0.5f), (int)(e.Y - MainMap.Height * 0.5f), e.X, e.Y, 15);
                            if (fenceMarker.m_selectedIndex >= 0)
                                ElbeLor.CurrentFenceMarker = fenceMarker;
                        }
                    }
                    #endregion

                    #region Pick circle fence bound
                    if (o is GMapMarkerFenceCircle)
                    {
                        GMapMarkerFenceCircle fenceCircle = o as GMapMarkerFenceCircle;
                        if (!MainView.MissionLocked)
                        {
                            // Only the circle's radius handle is tested here; dragging the centre
                            // goes through its rect marker and pickMarker.
                            var selected = fenceCircle.RadiusPicker((int)(e.X - MainMap.Width * 0.5f), (int)(e.Y - MainMap.Height * 0.5f), 15);
                            if (selected)
                                ElbeLor.CurrentFenceMarkerCircle = fenceCircle;
                        }
                    }
                    #endregion
                    #region Pick loiter marker bounds
                    if (o is GMapMarkerLoiter)
                    {
                        GMapMarkerLoiter loiterWp = o as GMapMarkerLoiter;
                        if (!MainView.MissionLocked)
                        {
                            // Same for loiter circles: a picked radius handle becomes the loiter
                            // drag handle for onMouseMove.
                            var selected = loiterWp.RadiusPicker((int)(e.X - MainMap.Width * 0.5f), (int)(e.Y - MainMap.Height * 0.5f), 15);
                            if (selected)
                                ElbeLor.CurrentLoiterMarker = loiterWp;
                        }
                    }
                    #endregion

                    #region Survey flight plan
                    if (o is GMapMarkerSurvey)
                    {
                        // Bounds are editable only when the selected mission item is a SURVEY_BOX.
                        bool isSurveySelected = MainView.Mission.GetCurrentWaypoint().Waypoint.id == (ushort)MAVLink.MAV_CMD.SURVEY_BOX;
                        GMapMarkerSurvey surveyMarker = o as GMapMarkerSurvey;
                        int tag = 0;
                        try
                        {
                            int.TryParse(surveyMarker.Tag.ToString(), out tag);
                        }
                        catch { }

                        // The survey must also be the selected waypoint and the planning tools
                        // must be active; a tag that fails to parse stays 0.
                        if (MainView.Mission.SelectedWaypoint == MainView.Mission.GetWaypointIndexByTag(tag) && isSurveySelected && _toolsMode == 0/*only in planning tool mode*/)
                        {
                            var selected = surveyMarker.BoundsPicker((int)(e.X - MainMap.Width * 0.5f), (int)(e.Y - MainMap.Height * 0.5f), 15, e.Button == MouseButtons.Right && !MainView.MissionLocked);
                            // When a bound is picked with the right button, the map menu is
                            // cleared so no menu opens for this press.
                            if(selected && e.Button == MouseButtons.Right)
                                disableContextMenu();
                            if (!MainView.MissionLocked)
                            {
                                surveyMarker.MidpointsPicker((int)(e.X - MainMap.Width * 0.5f), (int)(e.Y - MainMap.Height * 0.5f), e.X, e.Y, 15);
                                if (surveyMarker.m_selectedIndex >= 0)
                                    ElbeLor.CurrentSurveyMarker = surveyMarker;
                            }

                            // Marks this survey for the forced BoundChanged update that onMouseUp
                            // sends.
                            pickedPolygonToRedraw = new Tuple<bool, int>(true, tag);
                            if (selected)
                            {
                                // Stops the scan once a bound is picked, so later markers cannot
                                // take the same press.
                                break;
                            }
                        }
                    }
                    #endregion

                    #region Coridor flight plan
                    if (o is GMapMarkerCoridor)
                    {
                        // The corridor mirrors the survey logic, gated on CORRIDOR_SCAN as the
                        // selected item's command.
                        bool isSelected = MainView.Mission.GetCurrentWaypoint().Waypoint.id == (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN;
                        GMapMarkerCoridor corridorMarker = o as GMapMarkerCoridor;
                        int tag = 0;
                        try
                        {
                            int.TryParse(corridorMarker.Tag.ToString(), out tag);
                        }
                        catch { }

                        if (MainView.Mission.SelectedWaypoint == MainView.Mission.GetWaypointIndexByTag(tag) && isSelected && _toolsMode == 0/*only in planning tool mode*/)
                        {
                            var selected = corridorMarker.BoundsPicker((int)(e.X - MainMap.Width * 0.5f), (int)(e.Y - MainMap.Height * 0.5f), 15, e.Button == MouseButtons.Right && !MainView.MissionLocked);
                            if (selected && e.Button == MouseButtons.Right)
                                disableContextMenu();
                            if (!MainView.MissionLocked)
                            {
                                corridorMarker.MidpointsPicker((int)(e.X - MainMap.Width * 0.5f), (int)(e.Y - MainMap.Height * 0.5f), e.X, e.Y, 15);
                            }
                            // This check sits outside the lock test, so a corridor can become the
                            // drag handle while locked; onMouseMove clears it on the first move in
                            // that case.
                            if (corridorMarker.m_selectedIndex >= 0)
                                ElbeLor.CurrentCoridorMarker = corridorMarker;

                            pickedPolygonToRedraw = new Tuple<bool, int>(true, tag);
                            if (selected)
                            {
                                break;
                            }
                        }
                    }
                    #endregion
                }

                #endregion
            }
            catch(Exception ex)
            {
                MainView.log.Error("DockMap: OnMouseDown method failed.", ex);
            }

            // Only a left press starts a drag or pan; the dragging flag is cleared here and set
            // again by onMouseMove once a marker moves.
            if (e.Button == MouseButtons.Left)
            {
                ElbeLor.isMouseDown = true;
                ElbeLor.isMouseDraging = false;
            }
        }

        /// <summary>
        /// Updates the terrain readout, moves CurrentMarker with the cursor, and then either drags
        /// the current handle or pans while the left button is held. With no button held, it
        /// commits any pending handle to the mission and clears it.
        /// </summary>
        void onMouseMove(object sender, MouseEventArgs e)
        {
            PointLatLng p = ElbeLor.MapControl.FromLocalToLatLng(e.X, e.Y);
            
            //Update Altitude ASL Info
            if (srtm.getAltitude(p.Lat, p.Lng, 16) != srtm.altresponce.Invalid)
            {
                // The altitude is floored after conversion, for example 123.8 shows as "123" with
                // the altitude units.
                double alt = MainView.UnitsConverter.AltitudeToDisplayUnits(srtm.getAltitude(p.Lat, p.Lng, 16).alt);
                LBL_ASL.Text = string.Format("{0} {1}", (int)Math.Floor(alt), MainView.UnitsConverter.GetAltitudeUnits);
            }            
            else
                LBL_ASL.Text = "N/A";

            // The altitude readout above still updates when this return is taken.
            if (ElbeLor.MouseDownStart == p) // Don't do anything if the mouse didn't move
                return;

            // MainMap_MouseDoubleClick reads this marker's position to place new items.
            ElbeLor.CurrentMarker.Position = p;            

            // Only one handle is dragged per move, tried in this order: loiter radius, fence
            // circle radius, fence vertex, survey vertex, corridor vertex, waypoint, rally point;
            // with none set the map pans.
            if (e.Button == MouseButtons.Left
                && ElbeLor.isMouseDown) // Left Click and Drag
            {
                bool redraw = false;

                if (ElbeLor.CurrentLoiterMarker != null)
                {
                    // A locked mission drops the handle and ends the move, so nothing is dragged.
                    if (MainView.MissionLocked)
                    {
                        ElbeLor.CurrentLoiterMarker = null;
                        return;
                    }
                    PointLatLng newPos = MainMap.FromLocalToLatLng(e.X, e.Y);
                    ElbeLor.CurrentLoiterMarker.DragRadius(newPos);
                    redraw = true;
                }
                else if(ElbeLor.CurrentFenceMarkerCircle != null)
                {
                    if (MainView.MissionLocked)
                    {
                        ElbeLor.CurrentFenceMarkerCircle = null;
                        return;
                    }
                    PointLatLng newPos = MainMap.FromLocalToLatLng(e.X, e.Y);
                    ElbeLor.CurrentFenceMarkerCircle.DragRadius(newPos);
                    redraw = true;
                }
                else if (ElbeLor.CurrentFenceMarker != null)
                {
                    if (MainView.MissionLocked)
                    {
                        ElbeLor.CurrentFenceMarker = null;
                        return;
                    }
                    PointLatLng newPos = MainMap.FromLocalToLatLng(e.X, e.Y);
                    ElbeLor.CurrentFenceMarker.MoveSelectedBound(newPos);
                    redraw = true;
                }                
                else if (ElbeLor.CurrentSurveyMarker != null)
                {
                    if (MainView.MissionLocked)
                    {
                        ElbeLor.CurrentSurveyMarker = null;
                        return;
                    }
                    PointLatLng newPos = MainMap.FromLocalToLatLng(e.X, e.Y);
                    ElbeLor.CurrentSurveyMarker.MoveSelectedBound(newPos);
                    redraw = true;
                }
                else if (ElbeLor.CurrentCoridorMarker != null)
                {
                    if (MainView.MissionLocked)
                    {
                        ElbeLor.CurrentCoridorMarker = null;
                        return;
                    }
                    PointLatLng newPos = MainMap.FromLocalToLatLng(e.X, e.Y);
                    ElbeLor.CurrentCoridorMarker.MoveSelectedBound(newPos);
                    redraw = true;
                }
                else if (ElbeLor.CurrentRectMarker != null
                         && ElbeLor.SelectedPoint >= 0) // Drag waypoints and other markers
                {
                    if (MainView.MissionLocked)
                    {
                        ElbeLor.CurrentRectMarker = null;
                        return;
                    }
                    // Setting this stops pickMarker from changing the selection and tells
                    // onMouseUp to write the new position back.
                    ElbeLor.isMouseDraging = true;
                    PointLatLng pnew = MainMap.FromLocalToLatLng(e.X, e.Y);
                    // A fence circle's inner marker is moved first, then its rect. Other markers
                    // move the rect and then the inner marker when one exists.
                    if (ElbeLor.CurrentRectMarker.InnerMarker is GMapMarkerFenceCircle)
                    {
                        ElbeLor.CurrentRectMarker.InnerMarker.Position = pnew;
                        ElbeLor.CurrentRectMarker.Position = pnew;
                    }
                    else
                    {
                        ElbeLor.CurrentRectMarker.Position = pnew;
                        if (ElbeLor.CurrentRectMarker.InnerMarker != null)
                            ElbeLor.CurrentRectMarker.InnerMarker.Position = pnew;

                    }
                }
                else if (ElbeLor.CurrentRectMarker != null
                         && ElbeLor.SelectedRallyPoint >= 0) // Drag waypoints and other markers
                {
                    if (MainView.MissionLocked)
                    {
                        ElbeLor.CurrentRectMarker = null;
                        return;
                    }
                    ElbeLor.isMouseDraging = true;
                    PointLatLng pnew = MainMap.FromLocalToLatLng(e.X, e.Y);
                    // Only rect markers whose inner marker is a rally point move in this branch.
                    if (ElbeLor.CurrentRectMarker.InnerMarker is GMapMarkerRallyPoint)
                    {
                        ElbeLor.CurrentRectMarker.Position = pnew;
                        if (ElbeLor.CurrentRectMarker.InnerMarker != null)
                            ElbeLor.CurrentRectMarker.InnerMarker.Position = pnew;
                    }
                }
                else // left click pan
                {
                    // Subscribers are told that the user panned while following; FollowUAV itself
                    // is not changed here.
                    if (FollowUAV) onFollowUAV_StatusChanged(EventArgs.Empty);
                    // The offset from the press point to the cursor's current map point.
                    double latdif = ElbeLor.MouseDownStart.Lat - p.Lat;
                    double lngdif = ElbeLor.MouseDownStart.Lng - p.Lng;

                    // After a zoom change, the position is set to the point under the control's
                    // centre pixel and the flag is cleared before the pan offset is applied.
                    if (ElbeLor.MapControl.IsZoomChanged)
                    {
                        PointF pKeep = new PointF(ElbeLor.MapControl.Width / 2, ElbeLor.MapControl.Height / 2);
                        ElbeLor.MapControl.Position = ElbeLor.MapControl.FromLocalToLatLng((int)pKeep.X, (int)pKeep.Y);
                        ElbeLor.MapControl.IsZoomChanged = false;
                    }
                    // Shifting the map by the offset brings the press point back under the cursor,
                    // approximately. If the cursor's point moved 0.001 degrees north of the press
                    // point, the centre moves 0.001 degrees south, so each move keeps the grab
                    // point anchored.
                    ElbeLor.MapControl.Position = new PointLatLng(ElbeLor.MapControl.Position.Lat + latdif, ElbeLor.MapControl.Position.Lng + lngdif);
                }
                // Only handle drags repaint here; panning changes Position, which the control
                // redraws itself.
                if (redraw)
                    MainMap.Invalidate();
            }
            else if(e.Button==MouseButtons.None) // Release mouse button update markers after changes
            {
                // After the button is released, the next move writes the dragged loiter radius
                // into the mission item found by the marker's tag.
                if(ElbeLor.CurrentLoiterMarker!=null)
                {
                    int tag;
                    int.TryParse(ElbeLor.CurrentLoiterMarker.Tag.ToString(), out tag);
                    int wpIndex = MainView.Mission.GetWaypointIndexByTag(tag);
                    MainView.Mission.ModifyLoiterRadius(wpIndex, ElbeLor.CurrentLoiterMarker.m_loiterRadius);
                    ElbeLor.CurrentLoiterMarker = null;
                }
                // A fence polygon handle is only dropped; nothing is written back from it here.
                if (ElbeLor.CurrentFenceMarker != null)
                {
                   ElbeLor.CurrentFenceMarker = null;
                }
                if (ElbeLor.CurrentFenceMarkerCircle != null)
                {
                    int tag = 0;
                    try
                    { 
                        int.TryParse(ElbeLor.CurrentFenceMarkerCircle.Tag.ToString(), out tag);
                    }
                    catch(Exception ex)
                    {
                        MainView.log.Error($"DockMap:OnMouseMove CurrentFenceMarker failed", ex);
                    }
                    // The circle's new radius is stored on the fence with the marker's tag, 0 if
                    // the tag did not parse.
                    MainView.Mission.ModifyFenceRadius(tag, ElbeLor.CurrentFenceMarkerCircle.m_fenceRadius);
                    ElbeLor.CurrentFenceMarkerCircle = null;
                }
                if (ElbeLor.CurrentSurveyMarker != null)
                {
                    int tag = 0;
                    try
                    {
                        int.TryParse(ElbeLor.CurrentSurveyMarker.Tag.ToString(), out tag);
                    }
                    catch (Exception ex)
                    {
                        MainView.log.Error($"DockMap:OnMouseMove CurrentSurveyMarker failed", ex);
                    }
                    // The survey item is updated so it recomputes from its moved bounds.
                    MainView.Mission.GetWaypoint(MainView.Mission.GetWaypointIndexByTag(tag)).Update();
                    ElbeLor.CurrentSurveyMarker = null;
                }
                if (ElbeLor.CurrentCoridorMarker != null)
                {
                    int tag = 0;
                    try
                    {
                        int.TryParse(ElbeLor.CurrentCoridorMarker.Tag.ToString(), out tag);
                    }
                    catch (Exception ex)
                    {
                        MainView.log.Error($"DockMap:OnMouseMove CurrentCorridorMarker failed", ex);
                    }
                    MainView.Mission.GetWaypoint(MainView.Mission.GetWaypointIndexByTag(tag)).Update();
                    ElbeLor.CurrentCoridorMarker = null;
                }
                // Closes the press that onMouseDown opened.
                ElbeLor.isMouseDown = false;
            }
        }

        /// <summary>
        /// Records the release point and refreshes the weather after a press. It then writes a
        /// dragged waypoint, rally point or fence circle to the mission, and sends the pending
        /// polygon redraw.
        /// </summary>
        void onMouseUp(object sender, MouseEventArgs e)
        {
            ElbeLor.MouseDownEnd = MainMap.FromLocalToLatLng(e.X, e.Y);

            // Weather is fetched after any press that onMouseDown recorded, including pans, so the
            // panel follows the map centre.
            if (ElbeLor.isMouseDown)
            {
                if (e.Button == MouseButtons.Left)
                {
                    ElbeLor.isMouseDown = false;
                }               
                try
                {
                    if(MainView.isNetworkAvailable) UpdateWeather();                    
                }
                catch(Exception ex)
                {
                    MainView.log.Warning("DockMap: Update weather failed.", ex);
                }
            }

            // Only a completed left-button marker drag writes a position; the release point is
            // used as the new position.
            if (ElbeLor.isMouseDraging) // Mouse up after moving - do something
            {
                if (e.Button == MouseButtons.Left)
                {
                    int tag;
                    // A tag that does not parse becomes -1 before any branch uses it.
                    if (!int.TryParse(ElbeLor.CurrentRectMarker.Tag.ToString(), out tag))
                    {
                        tag = -1;
                    }

                    // Rally points are moved by the rally selection index, not by the tag, with
                    // altitude 0.
                    if (ElbeLor.CurrentRectMarker.InnerMarker is GMapMarkerRallyPoint)
                    {
                        MainView.Mission.ModifyRallyPosition(MainView.Mission.SelectedRallyWaypoint, new PointLatLngAlt(ElbeLor.MouseDownEnd.Lat, ElbeLor.MouseDownEnd.Lng, 0));
                    }
                    else if (ElbeLor.CurrentRectMarker.InnerMarker is GMapMarkerFenceCircle)
                    {
                        // Fence circles use the rect marker's tag as the fence index; parse and
                        // update errors are swallowed.
                        int fenceTag = 0;
                        try
                        {
                            int.TryParse(ElbeLor.CurrentRectMarker.Tag.ToString(), out fenceTag);
                        }
                        catch { }
                        try
                        {
                            MainView.Mission.ModifyFencePosition(fenceTag, new PointLatLngAlt(ElbeLor.MouseDownEnd.Lat, ElbeLor.MouseDownEnd.Lng, 0));
                        }
                        catch{ }
                    }
                    else if (ElbeLor.CurrentRectMarker != null)
                    {
                        // Waypoints are found by tag; the altitude is passed as NaN.
                        MainView.Mission.ModifyPosition(MainView.Mission.GetWaypointIndexByTag(tag), new PointLatLngAlt(ElbeLor.MouseDownEnd.Lat, ElbeLor.MouseDownEnd.Lng, double.NaN), true, false);
                    }
                    
                    // The drag handle and selection are cleared so the next hover starts fresh.
                    ElbeLor.CurrentRectMarker = null;
                    ElbeLor.SelectedPointReset();
                }

            }

            //restoring absent polygon markers
            if (pickedPolygonToRedraw != null)
            {
                // Sends a BoundChanged update for the survey or corridor picked on mouse down,
                // then disarms the request.
                if (pickedPolygonToRedraw.Item1 && pickedPolygonToRedraw.Item2 >= 0)
                {
                    MainView.Mission.ForceMissionUpdate(pickedPolygonToRedraw.Item2, Mission.Action.BoundChanged);
                    pickedPolygonToRedraw = new Tuple<bool, int>(false, -1);
                }
            }
            // Cleared on every release, with either button, so a drag never carries over to the
            // next press.
            ElbeLor.isMouseDraging = false;
        }

        /// <summary>
        /// Adds an item at the cursor with the selected tool. Locked missions, non-left buttons and
        /// a running mission sync are ignored.
        /// </summary>
        private void MainMap_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (MainView.MissionLocked) return;
            if (e.Button != MouseButtons.Left) return; // ignore right clicks
            if (MainView.Mission.SyncInProgress) return;

            // Starting altitude only; AddWPToMap replaces it for every tool.
            int altitude = 100;

            AddWPToMap(ElbeLor.CurrentMarker.Position.Lat, ElbeLor.CurrentMarker.Position.Lng, altitude);
        }

        /// <summary>
        /// Carries the list of points built by GenerateFlightRoute to OnFlightRouteGenerated
        /// subscribers.
        /// </summary>
        public class FlightRouteEventArgs : EventArgs
        {
            public List<PointLatLngAlt> Route { get; set; }
        }

        /// <summary>
        /// Raised each time GenerateFlightRoute finishes drawing a route.
        /// </summary>
        public event EventHandler<FlightRouteEventArgs> OnFlightRouteGenerated;

        /// <summary>
        /// Same copy-then-test pattern as onFollowUAV_StatusChanged.
        /// </summary>
        protected virtual void onFlightRouteGenerated(FlightRouteEventArgs e)
        {
            EventHandler<FlightRouteEventArgs> h = OnFlightRouteGenerated;
            if (h != null) h(this, e);
        }

        /// <summary>
        /// Adds waypoint to the map. If added waypoint is Survey point, it will be added with polygon of couple points.
        /// </summary>
        /// <param name="lat">Latitude</param>
        /// <param name="lng">Longitude</param>
        /// <param name="alt">Altitude</param>
        private void AddWPToMap(double lat, double lng, int alt)
        {
            // Every new item starts with relative-altitude framing; later steps set the command id
            // and parameters.
            Locationwp location = new Locationwp() { lat = lat, lng = lng, alt = alt, frame = (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT };
            
            // Depending on the currently selected tool, the approriate waypoint type and settings is chosen.
            switch (SelectedTool)
            {
                // Landing items get altitude 0, p2 = 1 and a NaN p4.
                case gdPlannerTools.LAND: // do land
                    {
                        location.id = (ushort)MAVLink.MAV_CMD.VTOL_LAND;
                        location.alt = 0;
                        location.p4 = float.NaN;
                        location.p2 = 1;
                    }
                    break;
                // Takeoff items climb to 35.
                case gdPlannerTools.TAKEOFF: // do takeoff
                    {
                        location.id = (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF;
                        location.alt = 35;
                        location.p4 = float.NaN;
                    }
                    break;
                // Loiters default to altitude 100 with p1 = 60 and p3 = 100.
                case gdPlannerTools.LOITER: // do loiter
                    {
                        location.id = (ushort)MAVLink.MAV_CMD.LOITER_TIME;
                        location.alt = 100;
                        location.p1 = 60;
                        location.p3 = 100; // Radius in meters
                        location.p4 = float.NaN;
                    }
                    break;
                // A survey starts as a single SURVEY_BOX item at altitude 100.
                case gdPlannerTools.SURVEY_GRID_PATTERN: // do grid survey
                    {
                        location.id = (ushort)MAVLink.MAV_CMD.SURVEY_BOX;
                        location.alt = 100;
                    }
                    break;
                // While the last mission item is a corridor, each click adds a point to its bounds
                // and regenerates the route instead of adding an item. With an empty mission, no
                // command id is set here and the takeoff rule below decides it.
                case gdPlannerTools.CORRIDOR_PATTERN:
                    {
                        if (MainView.Mission.WaypointCount > 0)
                        {
                            if (MainView.Mission.GetLastWaypoint().Waypoint.id == (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN)
                            {
                                GenericMissionItem lastWaypoint = MainView.Mission.GetLastWaypoint();
                                lastWaypoint.Bounds.Add(new PointLatLngAlt(lat, lng, alt));
                                lastWaypoint.Update();

                                GenerateFlightRoute();
                                return; // if last waypoint is corridor type: update and break.
                            }
                            location.id = (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN;
                            location.alt = 100;
                        }
                        break;
                    }
                // Polygon fences are exclusion vertices at altitude 35.
                case gdPlannerTools.GEOFENCE:
                    {
                        location.id = (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION;
                        location.alt = 35;
                    }
                    break;
                // Circle fences start with p1 = 100, which DrawMarkers later passes as the
                // circle's radius.
                case gdPlannerTools.GEOFENCE_CIRCLE:
                    {
                        location.id = (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION;
                        location.alt = 35;
                        location.p1 = 100;
                    }
                    break;
                // Points of interest take the terrain elevation at the click as their altitude.
                case gdPlannerTools.POI: // do Point Of Interest
                    {
                        location.id = (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION;
                        location.alt = (float)srtm.getAltitude(location.lat, location.lng, 16).alt;
                    }
                    break;
                // Rally points also take the terrain elevation as their altitude.
                case gdPlannerTools.RALLY:
                    {
                        location.id = (ushort)MAVLink.MAV_CMD.RALLY_POINT;
                        location.alt = (float)srtm.getAltitude(location.lat, location.lng, 16).alt;
                    }
                    break;
                // Anything else is a plain waypoint at 100.
                default: // navigation waypoint
                    {
                        location.id = (ushort)MAVLink.MAV_CMD.WAYPOINT;
                        location.alt = 100;
                    }
                    break;
            }

            // In case no waypoints exist, use takeoff as the first waypoint. The takeoff altitude is always the first
            // altitude for the mission.
            if (SelectedTool != gdPlannerTools.TAKEOFF && MainView.Mission.WaypointCount == 0)
            {
                // For example, a first double-click with the loiter tool gives a VTOL_TAKEOFF at
                // 35 that still carries loiter's p1 = 60 and p3 = 100.
                location.id = (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF;
                location.alt = 35;
            }
            // In case takeoff tool was used more than once, any additional uses of the tool is converted to navigation waypoints
            else if (SelectedTool == gdPlannerTools.TAKEOFF && MainView.Mission.WaypointCount > 0)
            {
                // The altitude of 35 from the takeoff case is kept; only the command and p4
                // change.
                location.id = (ushort)MAVLink.MAV_CMD.WAYPOINT;
                location.p4 = 0;
            }
            
            // Fences and rally points go to their own lists, POI items are added with false as the
            // second argument, and everything else with true.
            switch (SelectedTool)
            {
                case gdPlannerTools.GEOFENCE:
                    {
                        // On an empty mission the rule above has changed the id to VTOL_TAKEOFF,
                        // so the fence command is set again before the fence is stored.
                        location.id = (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION;
                        MainView.Mission.AddFence(location);
                    }
                    break;
                case gdPlannerTools.GEOFENCE_CIRCLE:
                    {
                        location.id = (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION;
                        // Same restore for circle fences, whose p1 radius survived the first-item
                        // rule.
                        MainView.Mission.AddFence(location);
                    }
                    break;
                case gdPlannerTools.RALLY:
                    {
                        // The id and the terrain altitude are set again for the same reason as the
                        // fence id above.
                        location.id = (ushort)MAVLink.MAV_CMD.RALLY_POINT;
                        location.alt = (float)srtm.getAltitude(location.lat, location.lng, 16).alt;
                        MainView.Mission.AddRally(location);
                    }
                    break;
                case gdPlannerTools.POI:
                    {
                        // Points of interest are added to the mission list with false as the
                        // second argument.
                        MainView.Mission.AddWP(location, false);
                    }
                    break;
                default:
                    {
                        MainView.Mission.AddWP(location, true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears the object overlay and draws one marker per drawable mission item, then all
        /// geofences and rally points, then the route. Command items without a position are drawn
        /// beside the last navigation item. A failure on one item is logged and the loop moves on
        /// to the next.
        /// </summary>
        private void DrawMarkers(ref Mission mission, int selectedWaypoint = -1, int selectedGeofence = -1, int selectedRally = -1)
        {
            if (ElbeLor.objectsoverlay != null)
            {
                ElbeLor.objectsoverlay.Markers.Clear();
            }

            // Commands that come before any navigation item are drawn at 0, 0.
            PointLatLngAlt currentWPpos = new PointLatLngAlt(0,0,0);
            int currentWPCommandCounter = 0;

            for (int i = 0; i < mission.WaypointCount; i++)
            {                
                bool isWPselected = i == selectedWaypoint;
                try
                {
                    GenericMissionItem wp = mission.GetWaypoint(i);
                    ushort wpCommand = wp.Waypoint.id;
                    int waypointTag = wp.WaypointTag;

                    // Items that Common.isWaypointDrawable rejects get no marker at all.
                    if (Common.isWaypointDrawable(wpCommand))
                    {
                        #region Read waypoint params
                        double alt = wp.Waypoint.alt;

                        double lat = wp.Waypoint.lat;
                        double lng = wp.Waypoint.lng;
                        
                        float param1 = wp.Waypoint.p1;
                        float param2 = wp.Waypoint.p2;
                        float param3 = wp.Waypoint.p3;
                        float param4 = wp.Waypoint.p4;
                        #endregion

                        #region Process AGL / AMSL
                        // Relative altitude plus home altitude minus terrain: home 250 m with alt
                        // 100 m over terrain 300 m gives 50 m AGL.
                        int AGL = (int)Math.Floor(mission.HomePosition.alt + alt - srtm.getAltitude(lat, lng, 16).alt);
                        // The GLOBAL frame means the altitude is already absolute, so only the terrain is
                        // subtracted. Example: alt 400 m over terrain 250 m gives 150 m AGL.
                        if (wp.Waypoint.frame == (byte)MAVLink.MAV_FRAME.GLOBAL)
                            AGL = (int)Math.Floor(alt - srtm.getAltitude(lat, lng, 16).alt);

                        // Labels show the altitude rounded down to whole units.
                        alt = Math.Floor(alt);
                        #endregion
                        #region Process navigation waypoint
                        // Each navigation item becomes the anchor for the commands after it and
                        // restarts their stacking counter at 0.
                        if (Common.isNavigationCommand(wpCommand))
                        {
                            currentWPpos = new PointLatLngAlt(lat, lng, alt);
                            currentWPCommandCounter = 0;
                        }
                        #endregion
                        #region Process command waypoint
                        switch (wpCommand)
                        {
                            case (ushort)MAVLink.MAV_CMD.DO_DIGICAM_CONTROL:
                                {
                                    string description = "Trigger onboard camera once.";
                                    if (param1 == 2)
                                        description = param2 > 0 ? "Record ON" : "Record OFF";
                                    else if (param1 == 3)
                                        description = param2 > 0 ? "Camera mode: IR" : "Camera mode: DAY";
                                    else if (param1 == 26)
                                        description = param2 < 0 ? "Camera mode: PILOT" : "Camera mode: STOW";

                                    // Commands after one anchor get counters 1, 2, 3 in order.
                                    // After a DO_LAND_START has pushed the counter to -1, the next
                                    // increment lands on 0 and is bumped to 1, so no command is
                                    // drawn with counter 0.
                                    currentWPCommandCounter++;
                                    if (currentWPCommandCounter == 0)
                                        currentWPCommandCounter++;
                                    ElbeLor.addCommandMarker(waypointTag.ToString(), waypointTag.ToString(), description, currentWPpos.Lng, currentWPpos.Lat, currentWPCommandCounter);
                                }
                                break;
                            case (ushort)MAVLink.MAV_CMD.DO_JUMP:
                                {
                                    currentWPCommandCounter++;
                                    if (currentWPCommandCounter == 0)
                                        currentWPCommandCounter++;
                                    // The jump target is shown 1-based, for example param1 = 4 is
                                    // shown as "Jump to waypoint : 5".
                                    ElbeLor.addCommandMarker(waypointTag.ToString(), waypointTag.ToString(), string.Format("Jump to waypoint : {0} \nRepeat {1} times.", param1 + 1, param2), currentWPpos.Lng, currentWPpos.Lat, currentWPCommandCounter);
                                }
                                break;
                            case (ushort)MAVLink.MAV_CMD.DELAY:
                                {
                                    string description = "";
                                    // With params 2 to 4 all zero, param1 is shown as seconds, for
                                    // example 30 gives "Wait for 30 seconds"; otherwise the three
                                    // are shown as hours, minutes and seconds.
                                    if (param2 + param3 + param4 == 0)
                                        description = string.Format("Wait for {0} seconds", param1);
                                    else
                                        description = string.Format("Wait for (H:M:S) {0}:{1}:{2}", param2, param3, param4);

                                    currentWPCommandCounter++;
                                    if (currentWPCommandCounter == 0)
                                        currentWPCommandCounter++;
                                    ElbeLor.addCommandMarker(waypointTag.ToString(), waypointTag.ToString(), description, currentWPpos.Lng, currentWPpos.Lat, currentWPCommandCounter);
                                }
                                break;
                            case (ushort)MAVLink.MAV_CMD.DO_VTOL_TRANSITION:
                                {
                                    string description = "Do transition to ";
                                    // param1 = 3 is labelled Copter and any other value Airplane,
                                    // matching the 3 and 4 that addSpecialCommand_Click writes.
                                    description += param1 == 3 ? "Copter" : "Airplane";
                                    currentWPCommandCounter++;
                                    if (currentWPCommandCounter == 0)
                                        currentWPCommandCounter++;
                                    ElbeLor.addCommandMarker(waypointTag.ToString(), waypointTag.ToString(),
                                        description,
                                        currentWPpos.Lng, currentWPpos.Lat, currentWPCommandCounter);
                                }
                                break;
                            case (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST:
                            {
                                currentWPCommandCounter++;
                                if (currentWPCommandCounter == 0)
                                    currentWPCommandCounter++;
                                // param1 = 0 is labelled as disabling the trigger; any other value
                                // shows it as a distance in display units.
                                ElbeLor.addCommandMarker(waypointTag.ToString(), waypointTag.ToString(),
                                    param1 != 0 ? "Enable camera trigger. \nDistance: " + MainView.UnitsConverter.DistanceToDisplayUnits(param1).ToString("0.00") + " (" + MainView.UnitsConverter.GetDistanceUnits + ")." :
                                    "Disable camera trigger", currentWPpos.Lng, currentWPpos.Lat, currentWPCommandCounter);
                            }
                            break;
                            case (ushort)MAVLink.MAV_CMD.RETURN_TO_LAUNCH:
                                {
                                    currentWPCommandCounter++;
                                    if (currentWPCommandCounter == 0)
                                        currentWPCommandCounter++;
                                    ElbeLor.addCommandMarker(waypointTag.ToString(), waypointTag.ToString(), "Return to launch and land.", currentWPpos.Lng, currentWPpos.Lat, currentWPCommandCounter);
                                }
                                break;
                            case (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED:
                            {
                                currentWPCommandCounter++;
                                if (currentWPCommandCounter == 0)
                                    currentWPCommandCounter++;
                                ElbeLor.addCommandMarker(waypointTag.ToString(), waypointTag.ToString(), "Change airspeed to " + MainView.UnitsConverter.SpeedToDisplayUnits(param2).ToString("0.00") + " (" + MainView.UnitsConverter.GetSpeedUnits + ")", currentWPpos.Lng, currentWPpos.Lat, currentWPCommandCounter);
                            }
                            break;
                            // The land start marker is drawn on the first navigation item at or
                            // after this one, stacked on the negative side so it does not clash
                            // with the commands drawn at that point.
                            case (ushort)MAVLink.MAV_CMD.DO_LAND_START:
                                {
                                    bool landWPFound = false;

                                    // Find the next NAV waypoint after the DO_LAND_START.
                                    for (int nextWpIndex = i; nextWpIndex < mission.WaypointCount; nextWpIndex++)
                                    {
                                        ushort nextWpCommand = mission.GetWaypoint(nextWpIndex).Waypoint.id;

                                        if (Common.isNavigationCommand(nextWpCommand))
                                        {
                                            double tempLat = mission.GetWaypoint(nextWpIndex).Waypoint.lat;
                                            double tempLng = mission.GetWaypoint(nextWpIndex).Waypoint.lng;
                                            // The counter steps down and skips 0: from 1 it goes
                                            // to 0 and then -1, and from 0 straight to -1.
                                            currentWPCommandCounter--;
                                            if (currentWPCommandCounter == 0)
                                                currentWPCommandCounter--;
                                            ElbeLor.addCommandMarker(waypointTag.ToString(), "LS", "Land start", tempLng, tempLat, currentWPCommandCounter);
                                            landWPFound = true;
                                            break;
                                        }
                                    }
                                    // Without a later navigation item, the marker falls back to
                                    // the current anchor with a positive counter.
                                    if (!landWPFound)
                                    {
                                        currentWPCommandCounter++;
                                        if (currentWPCommandCounter == 0)
                                            currentWPCommandCounter++;
                                        ElbeLor.addCommandMarker(waypointTag.ToString(), "LS", "Land start", currentWPpos.Lng, currentWPpos.Lat, currentWPCommandCounter);
                                    }
                                }
                                break;

                                #endregion
                                #region Navigation waypoints
                            case (ushort)MAVLink.MAV_CMD.TAKEOFF:
                            case (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF:
                                {
                                    // Altitude and AGL are shown as whole numbers in display
                                    // units.
                                    ElbeLor.addTakeoffMarker(waypointTag, string.Format("Altitude ({0}): {1} ", MainView.UnitsConverter.GetAltitudeUnits, (int)MainView.UnitsConverter.AltitudeToDisplayUnits(alt)) + string.Format("\nAGL ({0}): {1}", MainView.UnitsConverter.GetAltitudeUnits, (int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL)), lng, lat, null);
                                }
                                break;
                            case (ushort)MAVLink.MAV_CMD.LAND:
                            case (ushort)MAVLink.MAV_CMD.VTOL_LAND:
                                {
                                    // A positive param2 adds a "Land at Takeoff" line to the
                                    // label.
                                    string note = param2 > 0 ? "\nLand at Takeoff" : ""; //param2 land back disabled

                                    ElbeLor.addLandMarker(waypointTag, string.Format("Altitude ({0}): {1} ", MainView.UnitsConverter.GetAltitudeUnits, (int)MainView.UnitsConverter.AltitudeToDisplayUnits(alt))
                                        + string.Format("\nAGL ({0}): {1} {2}", MainView.UnitsConverter.GetAltitudeUnits, (int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL), note)
                                        , lng, lat);
                                }
                                break;
                            case (ushort)MAVLink.MAV_CMD.LOITER_TO_ALT:
                                {
                                    // For LOITER_TO_ALT, param2 is the radius drawn and shown, and
                                    // no yaw is passed.
                                    ElbeLor.addLoiterMarker(waypointTag, string.Format("Target altitude ({0}): {1} ", MainView.UnitsConverter.GetAltitudeUnits, (int)MainView.UnitsConverter.AltitudeToDisplayUnits(alt))
                                        + string.Format("\nAGL ({0}): {1} ", MainView.UnitsConverter.GetAltitudeUnits, (int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL))
                                        + string.Format("\nRadius ({0}): {1}", MainView.UnitsConverter.GetDistanceUnits, (int)MainView.UnitsConverter.DistanceToDisplayUnits(param2)), lng, lat, null, (int)param2, float.NaN);
                                }
                                break;
                            case (ushort)MAVLink.MAV_CMD.LOITER_TIME:
                            {
                                // A NaN yaw adds no line; otherwise the yaw is shown in whole
                                // degrees and drawn with the circle.
                                string yaw = float.IsNaN(param4) ? "" : $"\nYaw: {(int)param4}";
                                // Here param1 is the hold time, param3 the radius and param4 the
                                // yaw.
                                ElbeLor.addLoiterMarker(waypointTag, $"Altitude ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(alt)} " +
                                    $"\nAGL ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL)} " +
                                    $"\nHold time (sec): {param1} " +
                                    $"\nRadius ({MainView.UnitsConverter.GetDistanceUnits}): {(int)MainView.UnitsConverter.DistanceToDisplayUnits(param3)} {yaw}", lng, lat, null, (int)param3, param4);
                            }
                            break;
                            case (ushort)MAVLink.MAV_CMD.LOITER_UNLIM:
                            {
                                string yaw = float.IsNaN(param4) ? "" : $"\nYaw: {(int)param4}";
                                ElbeLor.addLoiterMarker(waypointTag, $"Altitude ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(alt)} " +
                                    $"\nAGL ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL)} " +
                                    $"\nRadius ({MainView.UnitsConverter.GetDistanceUnits}): {(int)MainView.UnitsConverter.DistanceToDisplayUnits(param3)} {yaw}", lng, lat, null, (int)param3, param4);
                            }
                            break;
                            case (ushort)MAVLink.MAV_CMD.LOITER_TURNS:
                            {
                                    string yaw = float.IsNaN(param4) ? "" : $"\nYaw: {(int)param4}";
                                    // For turns, param1 is shown as the number of turns, with
                                    // param3 and param4 used as above.
                                    ElbeLor.addLoiterMarker(waypointTag, $"Altitude ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(alt)} " +
                                    $"\nAGL ({MainView.UnitsConverter.GetAltitudeUnits}): {(int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL)} " +
                                    $"\nTurns: {param1} " +
                                    $"\nRadius ({MainView.UnitsConverter.GetDistanceUnits}): {(int)MainView.UnitsConverter.DistanceToDisplayUnits(param3)} {yaw}", lng, lat, null, (int)param3, param4);
                            }
                            break;
                            #endregion
                            #region Non navigation waypoints
                            case (ushort)MAVLink.MAV_CMD.SURVEY_BOX:
                                {
                                    GenericMissionItem surveyWaypoint = MainView.Mission.GetWaypoint(i);
                                    // The item is recomputed before drawing so area, photo count
                                    // and bounds are current.
                                    surveyWaypoint.Update();
                                    string surveyInfo = "";
                                    if (surveyWaypoint is SurveyMissionItem)
                                    {
                                        SurveyMissionItem survey = surveyWaypoint as SurveyMissionItem;
                                        int area = (int)Math.Round(survey.AreaCoverage);
                                        // The area is rounded and divided by one million, for
                                        // example 2,500,000 shows as "Area: 2.500 km²".
                                        surveyInfo = "Area: " + (area / 1e6).ToString("0.000") + " km²";
                                        if (survey.ImagesCount > 0)
                                            surveyInfo += string.Format("\nPhotos count:{0}", survey.ImagesCount);
                                        surveyInfo += string.Format("\nOverlap:{0}", survey.Camera.Overlap);
                                        surveyInfo += string.Format("\nSidelap:{0}", survey.Camera.Sidelap);
                                    }
                                    ElbeLor.addSurveyGridMarker(waypointTag.ToString(), surveyWaypoint.Bounds, surveyWaypoint.Position, surveyInfo);
                                }
                                break;
                            case (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN:
                                {
                                    GenericMissionItem coridor = MainView.Mission.GetWaypoint(i);
                                    coridor.Update();
                                    // The corridor is recomputed and drawn from its bounds and
                                    // position.
                                    ElbeLor.addCoridorGridMarker(waypointTag.ToString(), coridor.Bounds, coridor.Position);
                                }
                                break;
                            #endregion
                            case (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION:
                            {
                                ElbeLor.addROIMarker(waypointTag.ToString(), "Camera ROI", lng, lat);
                            }
                                break;
                            default:
                                // Altitude buttons are drawn only when
                                // MainView.drawAltitudeButtons is on and the mission is unlocked.
                                ElbeLor.addWaypointMarker(waypointTag, string.Format("Altitude ({0}): {1} ", MainView.UnitsConverter.GetAltitudeUnits, (int)MainView.UnitsConverter.AltitudeToDisplayUnits(alt)) + string.Format("\nAGL ({0}): {1}", MainView.UnitsConverter.GetAltitudeUnits, (int)MainView.UnitsConverter.AltitudeToDisplayUnits(AGL)), lng, lat, null, true, MainView.drawAltitudeButtons && !MainView.MissionLocked);
                                break;
                        }
                    }                    
                }
                catch(Exception ex)
                {
                    MainView.log.Warning("DockMap: DrawMarkers method failed.", ex);
                }
            }

            // Draw geo fence.
            int fenceIndex = 0;
            // Fence markers are tagged with their index in the fence list, which pickMarker and
            // the mouse handlers pass back to the mission.
            foreach (GeoFence geoFence in mission.GetGeoFences())
            {
                // Only the fence whose index matches selectedGeofence is drawn highlighted.
                bool selected = fenceIndex == selectedGeofence;

                // Inclusion fences give geoId 0 and exclusion fences 1. The planner tools add
                // exclusion fences.
                if (geoFence.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION || geoFence.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION)
                {
                    int geoId = geoFence.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION ? 0 : 1;
                    
                    //pollygon view
                    ElbeLor.addGeoFenceMarker(fenceIndex.ToString(), geoFence.Bounds, geoId, selected);
                }
                else if (geoFence.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION || geoFence.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION)
                {
                    int geoId = geoFence.Waypoint.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION ? 0 : 1;
                    // Circle fences are drawn from the item's position with p1 as the radius.
                    ElbeLor.addGeoFenceCircleMarker(fenceIndex.ToString(), geoFence.Waypoint.lng, geoFence.Waypoint.lat, geoFence.Waypoint.p1, geoId, selected);
                }
                fenceIndex++;
            }
            
            // Draw rallypoints.
            int rallyIndex = 0;
            // Rally markers are tagged with their list index, the value pickMarker stores as the
            // rally selection.
            foreach (RallyPoint rallyPoint in mission.GetRallyPoints())
            {
                bool selected = rallyIndex == selectedRally;
                ElbeLor.addRallyPointMarker(rallyIndex.ToString(), "Rally Point", rallyPoint.Waypoint.lng, rallyPoint.Waypoint.lat);
                rallyIndex++;
            }
            // The route goes on top of the freshly drawn markers.
            GenerateFlightRoute();
        }

        /// <summary>
        /// Builds the planned route from the mission items in order and hands it to ElbeLor to
        /// draw. Survey footprints are added as markers, the route is raised to subscribers, and
        /// the distance label is updated on the UI thread. Drawing errors from other threads are
        /// swallowed.
        /// </summary>
        public void GenerateFlightRoute()
        {
            List<PointLatLngAlt> Route = new List<PointLatLngAlt>();
            List<PointLatLngAlt> footprintPath = new List<PointLatLngAlt>();
            // The last position reached, used to place commands that have no position of their
            // own.
            PointLatLngAlt lastAltPoint = new PointLatLngAlt(0,0,0);
            int routeNoDrawIndex = -1;
            for (int i = 0; i < MainView.Mission.WaypointCount; i++)
            {
                ushort wpCommand = MainView.Mission.GetWaypoint(i).Waypoint.id;
                if (Common.isWaypointDrawable(wpCommand))
                {
                    // Navigation items update the point that later positionless commands repeat.
                    if(Common.isNavigationCommand(wpCommand))
                    {
                        lastAltPoint = new PointLatLngAlt(MainView.Mission.GetWaypoint(i).Waypoint.lat, MainView.Mission.GetWaypoint(i).Waypoint.lng, MainView.Mission.GetWaypoint(i).Waypoint.alt);
                    }
                    switch (wpCommand)
                    {
                        // Positionless commands repeat the last point, so a waypoint A, a DELAY
                        // and a waypoint B give A, A, B, a zero-length leg that adds no distance.
                        case (ushort)MAVLink.MAV_CMD.RETURN_TO_LAUNCH:  
                        case (ushort)MAVLink.MAV_CMD.DELAY:
                        case (ushort)MAVLink.MAV_CMD.DO_JUMP:
                        case (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED: 
                        case (ushort)MAVLink.MAV_CMD.DO_LAND_START:
                        case (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION:
                        case (ushort)MAVLink.MAV_CMD.DO_DIGICAM_CONTROL:
                        case (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST:
                        case (ushort)MAVLink.MAV_CMD.DO_VTOL_TRANSITION:
                            Route.Add(lastAltPoint);
                            break;
                        // Survey and corridor items add their whole generated grid; the grid's
                        // last point becomes the anchor for the commands after it.
                        case (ushort)MAVLink.MAV_CMD.SURVEY_BOX:
                        case (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN:
                            GenericMissionItem wp = MainView.Mission.GetWaypoint(i);
                            Route.AddRange(wp.Grid);
                            if (wp.Grid.Count > 0)
                                lastAltPoint = wp.Grid[wp.Grid.Count - 1];

                            // Only survey items have footprints, which are collected and drawn
                            // after the route.
                            if(wp is SurveyMissionItem)
                                footprintPath.AddRange((wp as SurveyMissionItem).FootPrintPoints);
                            break;
                        // Any other drawable item adds its own position.
                        default: Route.Add(new PointLatLngAlt(MainView.Mission.GetWaypoint(i).Waypoint.lat, MainView.Mission.GetWaypoint(i).Waypoint.lng, MainView.Mission.GetWaypoint(i).Waypoint.alt));
                            break;
                    }
                }
                // routeNoDrawIndex is the index of the first unlimited loiter, or -1 when there is none. It is
                // handed to route drawing.
                if (wpCommand == (ushort)MAVLink.MAV_CMD.LOITER_UNLIM && routeNoDrawIndex < 0) routeNoDrawIndex = i;
            } 
            try
            {
                // routeNoDrawIndex marks the first unlimited loiter for the route drawing; the
                // event is raised only if drawing succeeded.
                ElbeLor.RegeneratePolygon(Route, DisplayDistances, routeNoDrawIndex, true);
                onFlightRouteGenerated(new FlightRouteEventArgs() { Route = Route });
            }
            catch { } // thread issue        
            try
            {
                // Footprint markers go on the object overlay that DrawMarkers cleared, so they are
                // rebuilt with every redraw.
                foreach (PointLatLngAlt pt in footprintPath)
                    ElbeLor.objectsoverlay.Markers.Add(new GMapMarkerFootprint(pt.ToPointLatLng()));
            }
            catch { } // thread issue
            // The label and panel width change on the UI thread through MainView._dockMap, the
            // shared map instance.
            this.BeginInvoke((MethodInvoker)delegate
            {
                try 
                {
                    MainView._dockMap.LBL_MissionDistance.Text = MainView.UnitsConverter.DistanceToDisplayUnits(ElbeLor.getMissionDistance(Route)).ToString("0.00") + " " + MainView.UnitsConverter.GetDistanceUnits;                    
                    // The panel width is its horizontal padding plus the child widths, 6 more than
                    // the children with padding 3, unlike the fixed 10 in resizeBottomInfoPanel.
                    MainView._dockMap.MapInfoPanel.Width = MainView._dockMap.MapInfoPanel.Padding.Left + MainView._dockMap.MapInfoPanel.Padding.Right;
                    foreach (Control item in MainView._dockMap.MapInfoPanel.Controls)
                    {
                        MainView._dockMap.MapInfoPanel.Width += item.Width;
                    }
                }
                catch(Exception ex)
                {
                    MainView.log.Error("DockMap: GenerateFlight route failed.", ex);
                }            
            });
        }

        #endregion
        #region Background thread

        /// <summary>
        /// Starts the update loop on a new background thread unless the run flag says one is
        /// already running.
        /// </summary>
        private void RunThread()
        {
            if (UI_UpdateThreadRun == true) return;

            // A background thread does not keep the process alive; below-normal priority leaves
            // the UI thread ahead of it.
            UI_UpdateThread = new Thread(mainloop)
            {
                IsBackground = true,
                Priority = ThreadPriority.BelowNormal,
                Name = "MAP Thread"
            };
            UI_UpdateThreadRun = true;

            UI_UpdateThread.Start();
        }
        /// <summary>
        /// Only clears the run flag; the loop ends at its next check after the current pass. The
        /// tool panels are shown again for the current mode.
        /// </summary>
        private void StopThread()
        {
            UI_UpdateThreadRun = false;
            SetToolsModeVisibility(true);
        }

        /// <summary>
        /// Only sets the flag; repeated calls do nothing more.
        /// </summary>
        private void SuspendThread()
        {
            if (!UI_UpdateThreadSuspended)
            {
                UI_UpdateThreadSuspended = true;
            }
        }

        /// <summary>
        /// Only clears the flag; repeated calls do nothing more.
        /// </summary>
        private void RecoverThread()
        {
            if (UI_UpdateThreadSuspended == true)
            {
                UI_UpdateThreadSuspended = false;
            }
        }

        /// <summary>
        /// Runs while the run flag is set. Each pass refreshes warnings, keeps the context menu in
        /// step with the arming state, and draws the vehicle and loiter markers unless suspended,
        /// all through Invoke on the UI thread, then sleeps 100 ms. While undocked it sleeps a
        /// second per pass and does nothing else.
        /// </summary>
        private void mainloop()
        {
            while (UI_UpdateThreadRun == true)
            {
                if (!IsOnDock)
                {
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }
                #region UI warning updates
                try
                {
                    // Invoke waits for the UI thread, so the passes never overlap; exceptions are
                    // logged and the loop continues.
                    Invoke((MethodInvoker)(() => {
                        updateWarning();                       
                    }));
                }
                catch(Exception ex)
                {
                    MainView.log.Error("Map update warning failed: " + ex.Message);
                }
                try
                {
                    // On the UI thread. Disarmed, the actions menu is replaced by what
                    // toggleContextMenu picks, and that choice is otherwise left alone.
                    Invoke((MethodInvoker)(() => {
                        if (MainView.MavInterface.MAV.cs.IsVehicleArmed)
                        {
                            if (MainMap.ContextMenuStrip != MapActionsMenu) MainMap.ContextMenuStrip = MapActionsMenu;
                        }
                        else
                        {
                            if (MainMap.ContextMenuStrip == MapActionsMenu) toggleContextMenu();
                        }
                    }));
                }
                catch (Exception ex) {
                    MainView.log.Error("Map context menu switch error: " + ex.Message);
                }
                #endregion
                try
                {
                    // The suspend and dock checks run again on the UI thread, right before
                    // drawing.
                    Invoke((MethodInvoker)(() => {
                        if (!UI_UpdateThreadSuspended && IsOnDock)
                        {
                            updatePlaneMarker();
                            updateLoiterMarker();
                        }
                    }));
                }
                catch (Exception ex) {
                    MainView.log.Error("Map update plane marker failed: " + ex.Message);
                }
                // The pause comes on top of the time the three Invoke calls take, so a pass lasts
                // at least 100 ms.
                System.Threading.Thread.Sleep(100);
            }
        }
        #endregion
        /// <summary>
        /// The distance is truncated to a whole number.
        /// </summary>
        private int getDistance(PointLatLngAlt vehiclePosition, PointLatLngAlt targetPosition)
        {
            return (int)vehiclePosition.GetDistance(targetPosition);
        }
        /// <summary>
        /// Samples terrain along the straight path and reports a collision when any sample plus
        /// minHeight reaches the vehicle's altitude. It returns false for paths too short to sample
        /// and as soon as a terrain value of 0 or less is met.
        /// </summary>
        private bool checkTerrainCollision(PointLatLngAlt vehiclePosition, PointLatLngAlt targetPosition, int minHeight = 50)
        {
            // One sample per 50 units of distance, for example 520 gives 10 samples; a distance
            // under 50 gives 0 and returns false.
            int linestep = (int)(vehiclePosition.GetDistance(targetPosition) / 50);
            if (linestep == 0) return false;

            float progressLat = (float)(targetPosition.Lat - vehiclePosition.Lat) / linestep;
            float progressLng = (float)(targetPosition.Lng - vehiclePosition.Lng) / linestep;
            float VehicleDesiredHeight = (float)vehiclePosition.Alt;
            // Samples start at the vehicle and stop one step short of the target, so 10 samples
            // cover 0% to 90% of the path.
            for (int i = 0; i < linestep; i++)
            {
                float tmpAltitude = (float)srtm.getAltitude(vehiclePosition.Lat + i * progressLat, vehiclePosition.Lng + i * progressLng, 16).alt;
                if (tmpAltitude <= 0) return false; // terrain undefined
                // With the vehicle at 400 and minHeight 50, terrain of 360 gives 410 >= 400, which
                // counts as a collision.
                if ((tmpAltitude + minHeight) >= VehicleDesiredHeight)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Checks 36 points on the loiter circle, every 10 degrees from 0 to 350, against the
        /// target altitude with the same rule and the same stop on undefined terrain.
        /// </summary>
        private bool checkTerrainRadiusCollision(PointLatLngAlt targetPosition, int radius, int minHeight = 50)
        {
            float VehicleDesiredHeight = (float)targetPosition.Alt;
            for (int i = 0; i < 360; i += 10)
            {
                // newpos takes a bearing and a distance and returns the point on the circle.
                PointLatLngAlt tmpPosition = targetPosition.newpos(i, radius);
                float tmpAltitude = (float)srtm.getAltitude(tmpPosition.Lat, tmpPosition.Lng, 16).alt;
                if (tmpAltitude <= 0) return false; // terrain undefined
                if ((tmpAltitude + minHeight) >= VehicleDesiredHeight)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// All three menu actions aim at MouseDownStart, the point of the right-click that opened
        /// the menu.
        /// </summary>
        private void pointCamera(object sender, System.EventArgs e) => PointCameraAction(new PointLatLng(ElbeLor.MouseDownStart.Lat, ElbeLor.MouseDownStart.Lng), false);
        private void goToLocation(object sender, System.EventArgs e) => GoToLocationAction(new PointLatLng(ElbeLor.MouseDownStart.Lat, ElbeLor.MouseDownStart.Lng), false, true);
        private void goToLocationPTC(object sender, System.EventArgs e) => GoToLocationAction(new PointLatLng(ElbeLor.MouseDownStart.Lat, ElbeLor.MouseDownStart.Lng), true, true);
        /// <summary>
        /// Returns NaN unless the mode name contains LOITER or GUIDED; otherwise the current guided
        /// yaw is kept for a reposition.
        /// </summary>
        private float toggleLoiterYaw()
        {
            if (!MainView.MavInterface.MAV.cs.VehicleFlightMode.Contains("LOITER") && !MainView.MavInterface.MAV.cs.VehicleFlightMode.Contains("GUIDED"))
                return float.NaN;
            return (float)MainView.MavInterface.MAV.cs.GuidedPositionYaw;
        }
        /// <summary>
        /// Sends DO_SET_ROI_LOCATION on a worker task. The altitude sent is the terrain elevation
        /// at the target, plus the target's own altitude when forceAltitudeOverride is set. A
        /// failure is added to the message list.
        /// </summary>
        public void PointCameraAction(PointLatLngAlt targetPoint, bool forceAltitudeOverride = false)
        {
            Task.Run((() => {
                try
                {
                    double AGL = srtm.getAltitude(targetPoint.Lat, targetPoint.Lng, 16).alt;
                    if (forceAltitudeOverride)
                        AGL += targetPoint.Alt;
                    MainView.MavInterface.doCommandFast(MAVLink.MAV_CMD.DO_SET_ROI_LOCATION, 0, 0, 0, 0, (float)targetPoint.Lat, (float)targetPoint.Lng, (float)AGL, false, false);
                }
                catch
                {
                    MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tCamera Do-Set-Roi failed");
                }
            }));
        }
        /// <summary>
        /// Records the loiter radius, NAV_LOITER_RAD or 80 when absent, with a NaN yaw through the
        /// two-argument SetTargetGlobalInt; the lat and lng arguments are not read.
        /// </summary>
        public void holdLocationModify(double lat, double lng)
        {
            double radius = (double)DEFAULT_LOITER_RADIUS;
            if (MainView.MavInterface.MAV.param["NAV_LOITER_RAD"] != null) radius = (double)MainView.MavInterface.MAV.param["NAV_LOITER_RAD"].GetValue();
            MainView.MavInterface.MAV.cs.SetTargetGlobalInt(radius, double.NaN);
        }
        /// <summary>
        /// Checks connection, position, distance, radius, terrain and geofences in that order, with
        /// each check able to stop the request. Only then is DO_REPOSITION sent on a worker task,
        /// and the target is recorded only if the command reports success.
        /// </summary>
        public void GoToLocationAction(PointLatLng targetPosition, bool doPTC = false, bool askRadius = true, float newAltitude = float.NaN, float platformYaw = float.NaN)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
                return;
            }
            // A negative AMSL altitude stops the request with a message.
            if (MainView.MavInterface.MAV.cs.VehicleAltitudeAMSL < 0)
            {
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tUnable to go to location, vehicle position not known.");
                return;
            }
            // Without newAltitude the vehicle keeps its AMSL altitude; otherwise newAltitude is
            // added to the home altitude, for example 120 over home 300 gives 420. The yaw falls
            // back to toggleLoiterYaw.
            Locationwp newLocation = new Locationwp()
            {
                lat = targetPosition.Lat,
                lng = targetPosition.Lng,
                alt = float.IsNaN(newAltitude) ? MainView.MavInterface.MAV.cs.VehicleAltitudeAMSL : newAltitude + (float)MainView.MavInterface.MAV.cs.VehicleHomeAltitude, // No negative altitude with bad value
                p4 = float.IsNaN(platformYaw) ? toggleLoiterYaw() : platformYaw
            };
            float newRadius = 0;
            // A zero latitude or longitude stops the request.
            if (newLocation.lat == 0 || newLocation.lng == 0)
            {
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tUnable to go to location, vehicle loiter location is unknown.");
                return;
            }
            // Beyond maxGotoHereDistance the user must confirm; only an Abort result cancels.
            if (getDistance(new PointLatLngAlt(MainView.MavInterface.MAV.cs.VehicleLatitude, MainView.MavInterface.MAV.cs.VehicleLongitude, 0), new PointLatLngAlt(newLocation.lat, newLocation.lng, 0)) > maxGotoHereDistance)
            {
                ConfirmationDialog dialog = new ConfirmationDialog("GO TO LOCATION", "Target location is too far. Proceed?", "", "");
                if (dialog.Result == DialogResult.Abort)
                    return;
            }
            // The radius is asked for only in VTOL_QCLIMB and only when askRadius is set;
            // otherwise the current guided radius is kept.
            if (askRadius && MainView.MavInterface.MAV.cs.VehicleVTOL_Status == (uint)VtolState.VTOL_QCLIMB)
            {
                ValueInputDialog rad = new ValueInputDialog("Enter loiter radius (" + MainView.UnitsConverter.GetDistanceUnits + "):", MainView.UnitsConverter.DistanceToDisplayUnits(MainView.MavInterface.MAV.cs.GuidedPositionRadius).ToString("0.00"), (float)MainView.UnitsConverter.DistanceToDisplayUnits(-999), (float)MainView.UnitsConverter.DistanceToDisplayUnits(999), true, true, "Confirm", "Cancel");
                if (rad.Result == DialogResult.OK)
                {
                    // A comma is accepted as the decimal separator before the invariant parse.
                    if (rad.Value.Contains(",")) rad.Value = rad.Value.Replace(",", ".");
                    newRadius = (float)float.Parse(rad.Value, System.Globalization.CultureInfo.InvariantCulture);
                    // Only the magnitude is checked, so negative radii of 80 m or more in size pass.
                    // Anything inside ±80 m is refused with a message, and nothing is sent.
                    if (Math.Abs(MainView.UnitsConverter.DistanceToApUnits(newRadius)) < 80)
                    {
                        MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tLoiter radius is invalid.");
                        return;
                    }
                }
                else return;
            }
            else
                newRadius = (float)MainView.UnitsConverter.DistanceToDisplayUnits(MainView.MavInterface.MAV.cs.GuidedPositionRadius);

            // Both branches leave the radius in display units, and it is converted to autopilot
            // units here.
            newRadius = (float)MainView.UnitsConverter.DistanceToApUnits(newRadius);


            // Checks the straight path from the vehicle at its absolute altitude, then the loiter
            // circle at the target at that same altitude.
            if (checkTerrainCollision(new PointLatLngAlt(MainView.MavInterface.MAV.cs.VehicleLatitude, MainView.MavInterface.MAV.cs.VehicleLongitude, MainView.MavInterface.MAV.cs.VehicleAltitudeAbs), new PointLatLngAlt(newLocation.lat, newLocation.lng, 0)) || checkTerrainRadiusCollision(new PointLatLngAlt(newLocation.lat, newLocation.lng, MainView.MavInterface.MAV.cs.VehicleAltitudeAbs), (int)newRadius))
            {
                // The warning dialog appears only in VTOL_QCLIMB, but the altitude check below
                // runs in either state.
                if (MainView.MavInterface.MAV.cs.VehicleVTOL_Status == (uint)VtolState.VTOL_QCLIMB)
                {
                    ConfirmationDialog dialog = new ConfirmationDialog("WARNING!", "Dangerous altitude! Proceed anyway?", "", "");
                    if (dialog.Result == DialogResult.Abort)
                        return;
                }
                // Uses terrain at home and at the target. With home terrain 200 and target terrain
                // 260, targetAltAGL is 60; a drone_alt of 80 leaves 20, under 35, so a new
                // altitude of at least 95 is asked for, defaulting to 95.
                float homeAltitude = (float)srtm.getAltitude(MainView.Mission.HomePosition.lat, MainView.Mission.HomePosition.lng, 16).alt;
                float targetAltitude = (float)srtm.getAltitude(newLocation.lat, newLocation.lng, 16).alt;
                float targetAltAGL = targetAltitude - homeAltitude;
                float drone_alt = MainView.MavInterface.MAV.cs.VehicleAltitude;
                if ((targetAltAGL > 0) && ((drone_alt - targetAltAGL) < 35) && (MainView.MavInterface.MAV.cs.VehicleVTOL_Status == (uint)VtolState.VTOL_QCLIMB))
                {
                    int minAltitude = (int)Math.Floor(targetAltAGL + 35);
                    ValueInputDialog alt = new ValueInputDialog("Enter new loiter altitude (meters):", (drone_alt < minAltitude) ? minAltitude.ToString() : ((int)drone_alt).ToString(), minAltitude, float.MaxValue, true, false, "Confirm", "Cancel");
                    if (alt.Result == DialogResult.OK)
                    {
                        if (alt.Value.Contains(",")) alt.Value = alt.Value.Replace(",", ".");
                        newLocation.alt = (float)float.Parse(alt.Value, System.Globalization.CultureInfo.InvariantCulture);
                        // The entered altitude is relative, so the AMSL offset is added back: AMSL
                        // 480 with relative 80 gives an offset of 400, and an entry of 100 becomes
                        // 500.
                        float altitude_offset = (MainView.MavInterface.MAV.cs.VehicleAltitudeAMSL - drone_alt);
                        newLocation.alt += altitude_offset;
                    }
                    else
                        return;
                }
            }

            // Each fence checks the straight move from the current position to the target; the
            // first violation stops the request with a warning.
            if (MainView.Mission.GeofenceCount > 0)
            {
                foreach (var geoFence in MainView.Mission.GetGeoFences())
                {
                    var fenceViolationStatus = geoFence.CheckGeofenceViolationVector(MainView.MavInterface.MAV.cs.VehiclePosition, new PointLatLngAlt(newLocation.lat, newLocation.lng, newLocation.alt));
                    if (fenceViolationStatus)
                    {
                        MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[WARN]:\tGeofence violation. Unable to go to location.");
                        return;
                    }
                }
            }

            Task.Run((() =>
            {
                try
                {
                    // Sent with a radius already in autopilot units; the guided target and
                    // MainView's guided-mode flag and time are updated only when the command
                    // returns true.
                    bool status = MainView.MavInterface.doCommand(MAVLink.MAV_CMD.DO_REPOSITION, -1, 1, newRadius, newLocation.p4, (float)newLocation.lat, (float)newLocation.lng, newLocation.alt, true);
                    if (status)
                    {
                        MainView.MavInterface.MAV.cs.SetTargetGlobalInt(newLocation.lat, newLocation.lng, newLocation.alt, newRadius, newLocation.p4);
                        MainView.isGuidedModeSet = true;
                        MainView.isGuidedModeSetTime = DateTime.Now;
                    }
                }
                catch
                {
                    MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tGo to location command failed");
                }
                try
                {
                    // The radius box refreshes on the UI thread after the command attempt, whether
                    // it succeeded or not.
                    this.BeginInvoke((MethodInvoker)(() => 
                    {
                        ITB_ChangeLoiterRadius.Value = ((int)MainView.MavInterface.MAV.cs.GuidedPositionRadius).ToString();
                    }));
                }
                catch { }
            }));
            // The camera is pointed at MouseDownStart, not at targetPosition.
            if (doPTC) PointCameraAction(new PointLatLng(ElbeLor.MouseDownStart.Lat, ElbeLor.MouseDownStart.Lng), false);
        }
        #region Quick Commands
        /// <summary>
        /// Parses the yaw box and sends it. It refuses when disconnected or when no guided target
        /// has been set yet.
        /// </summary>
        private void BTN_ChangeLoiterYaw_Click(object sender, System.EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
            else if (MainView.MavInterface.MAV.cs.GuidedPositionLat == 0 || MainView.MavInterface.MAV.cs.GuidedPositionLon == 0)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tUnable to change loiter yaw, loiter location is not set.");
            else
            {
                string newAngle = ITB_ChangeLoiterYaw.Value;
                newAngle = newAngle.Replace(",", ".");
                // "NaN" parses with the invariant culture, which is how the reset value reaches
                // ChangeLoiterYaw.
                float newLoiterYaw = float.Parse(newAngle, System.Globalization.CultureInfo.InvariantCulture);
                ChangeLoiterYaw(newLoiterYaw);
            }
        }
        /// <summary>
        /// Repositions to the current guided target with the new yaw on a worker task. A radius
        /// under 80 in magnitude is sent as 80, and the same value is recorded in the target.
        /// </summary>
        private void ChangeLoiterYaw(float newLoiterYaw)
        {
            Task.Run((() => {
                try
                {
                    MainView.MavInterface.doCommand(MAVLink.MAV_CMD.DO_REPOSITION, -1, 1, Math.Abs(MainView.MavInterface.MAV.cs.GuidedPositionRadius) < 80 ? 80f : (float)MainView.MavInterface.MAV.cs.GuidedPositionRadius, newLoiterYaw, (float)MainView.MavInterface.MAV.cs.GuidedPositionLat, (float)MainView.MavInterface.MAV.cs.GuidedPositionLon, float.NaN, true);
                    MainView.MavInterface.MAV.cs.SetTargetGlobalInt(MainView.MavInterface.MAV.cs.GuidedPositionLat, MainView.MavInterface.MAV.cs.GuidedPositionLon, MainView.MavInterface.MAV.cs.GuidedPositionAlt, Math.Abs(MainView.MavInterface.MAV.cs.GuidedPositionRadius) < 80 ? 80f : (float)MainView.MavInterface.MAV.cs.GuidedPositionRadius, newLoiterYaw);
                    if (float.IsNaN(newLoiterYaw)) MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tLoiter yaw disabled");
                    else MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tLoiter yaw changed to : " + ((int)newLoiterYaw).ToString());
                }
                catch
                {
                    MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tChange loiter yaw command failed");
                }
            }));
        }
        /// <summary>
        /// Parses the altitude box and passes it to ChangeAltitude, which runs the terrain check.
        /// </summary>
        private void BTN_ChangeAltitude_Click(object sender, System.EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
            else if (MainView.MavInterface.MAV.cs.VehicleAltitudeAMSL < 0)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tUnable to change altitude, home position altitude unknown.");
            else
            {
                string newAlt = ITB_ChangeAltitude.Value;
                newAlt = newAlt.Replace(",", ".");
                float targetAlt = float.Parse(newAlt, System.Globalization.CultureInfo.InvariantCulture);
                ChangeAltitude(targetAlt);
            }
        }
        /// <summary>
        /// In VTOL_QCLIMB, the target is the current relative altitude plus the box's step, for
        /// example 100 plus 10 gives 110. A positive number typed in the active box replaces it.
        /// Other states step by 1. The terrain check is skipped, and the box shows the new target.
        /// </summary>
        private void BTN_IncreaseAltitude_Click(object sender, System.EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
            }
            else if (MainView.MavInterface.MAV.cs.VehicleVTOL_Status == (uint)VtolState.VTOL_QCLIMB)
            {
                int newAlt = (int)Math.Round(MainView.UnitsConverter.AltitudeToDisplayUnits(MainView.MavInterface.MAV.cs.VehicleAltitude) + ITB_ChangeAltitude.Increment);
                if ((sender as InteractiveTextBox).IsInputActive)
                {
                    int.TryParse((sender as InteractiveTextBox).Value, NumberStyles.Any, CultureInfo.InvariantCulture, out int val);
                    if (val > 0)
                        newAlt = val;
                }
                ChangeAltitude(newAlt, false);
                ITB_ChangeAltitude.Value = newAlt.ToString();
            }
            else
            {
                // Outside VTOL_QCLIMB the step is always 1, whatever the box's increment.
                int newAlt = (int)Math.Round(MainView.UnitsConverter.AltitudeToDisplayUnits(MainView.MavInterface.MAV.cs.VehicleAltitude) + 1);
                ChangeAltitude(newAlt, false);
                ITB_ChangeAltitude.Value = newAlt.ToString();
            }
        }
        /// <summary>
        /// Mirrors the increase handler, but in VTOL_QCLIMB the lower target goes through the
        /// terrain check.
        /// </summary>
        private void BTN_DecreaseAltitude_Click(object sender, System.EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
            }
            else if (MainView.MavInterface.MAV.cs.VehicleVTOL_Status == (uint)VtolState.VTOL_QCLIMB)
            {
                int newAlt = (int)Math.Round(MainView.UnitsConverter.AltitudeToDisplayUnits(MainView.MavInterface.MAV.cs.VehicleAltitude) - ITB_ChangeAltitude.Increment);
                if ((sender as InteractiveTextBox).IsInputActive)
                {
                    int.TryParse((sender as InteractiveTextBox).Value, NumberStyles.Any, CultureInfo.InvariantCulture, out int val);
                    if (val > 0)
                        newAlt = val;
                }
                ChangeAltitude(newAlt, true);
                ITB_ChangeAltitude.Value = newAlt.ToString();
            }
            else 
            {
                int newAlt = (int)Math.Round(MainView.UnitsConverter.AltitudeToDisplayUnits(MainView.MavInterface.MAV.cs.VehicleAltitude) - 1);
                ChangeAltitude(newAlt, false);
                ITB_ChangeAltitude.Value = newAlt.ToString();
            }
        }
        /// <summary>
        /// Turns a relative altitude in display units into an AMSL target by adding the current
        /// AMSL-minus-relative offset, checks the loiter circle in VTOL_QCLIMB when asked, and
        /// sends DO_REPOSITION on a worker task. With AMSL 450 and relative 100 the offset is 350,
        /// so a request of 120 becomes 470.
        /// </summary>
        public void ChangeAltitude(float newAlt, bool doCheckAltitude = true)
        {
            newAlt = (float)MainView.UnitsConverter.AltitudeToApUnits(newAlt);
            float newAlt_original = newAlt;

            float AGL =  MainView.MavInterface.MAV.cs.VehicleAltitude; //altitude over home
            float currentOS = MainView.MavInterface.MAV.cs.VehicleAltitudeAMSL - AGL; //altitude offset between back of AMSL and home
            newAlt = newAlt + currentOS;

            // Only a dialog result of Abort cancels; other results go on to send the command.
            if (doCheckAltitude && MainView.MavInterface.MAV.cs.VehicleVTOL_Status == (uint)VtolState.VTOL_QCLIMB)
            {
                if (checkTerrainRadiusCollision(new PointLatLngAlt(MainView.MavInterface.MAV.cs.GuidedPositionLat, MainView.MavInterface.MAV.cs.GuidedPositionLon, newAlt), (int)MainView.MavInterface.MAV.cs.GuidedPositionRadius))
                {
                    ConfirmationDialog dialog = new ConfirmationDialog("WARNING!", "Dangerous altitude! Proceed anyway?", "", "");
                    if (dialog.Result == DialogResult.Abort)
                        return;
                }
            }
            Task.Run((() => {
                try
                {
                    // Latitude and longitude are sent as NaN; the radius is at least 80 in
                    // magnitude and the current guided yaw is kept.
                    MainView.MavInterface.doCommand(MAVLink.MAV_CMD.DO_REPOSITION, -1, 1, Math.Abs(MainView.MavInterface.MAV.cs.GuidedPositionRadius) < 80 ? 80f : (float)MainView.MavInterface.MAV.cs.GuidedPositionRadius, (float)MainView.MavInterface.MAV.cs.GuidedPositionYaw, float.NaN, float.NaN, newAlt, true);
                    MainView.MavInterface.MAV.cs.SetTargetGlobalInt(MainView.MavInterface.MAV.cs.GuidedPositionLat, MainView.MavInterface.MAV.cs.GuidedPositionLon, newAlt, Math.Abs(MainView.MavInterface.MAV.cs.GuidedPositionRadius) < 80 ? 80f : (float)MainView.MavInterface.MAV.cs.GuidedPositionRadius, MainView.MavInterface.MAV.cs.GuidedPositionYaw);
                    MainView.isGuidedModeSet = true;
                    MainView.isGuidedModeSetTime = DateTime.Now;
                }
                catch
                {
                    MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tChange altitude command failed");
                }
            }));
            // This message is added as soon as the task is queued, before the command result is
            // known, and shows the requested value, for example "120.00".
            MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tLoiter altitude changed to : " + ((int)MainView.UnitsConverter.AltitudeToDisplayUnits(newAlt_original)).ToString("0.00") + "(" + MainView.UnitsConverter.GetAltitudeUnits + ")");
		}
        /// <summary>
        /// Parses the radius box and passes it to ChangeLoiterRadius; refuses when disconnected or
        /// with no guided target.
        /// </summary>
        private void BTN_ChangeLoiterRadius_Click(object sender, System.EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
            else if (MainView.MavInterface.MAV.cs.GuidedPositionLat == 0 || MainView.MavInterface.MAV.cs.GuidedPositionLon == 0)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tUnable to change loiter radius, loiter location is not set.");
            else
            {
                string newRad = ITB_ChangeLoiterRadius.Value;
                newRad = newRad.Replace(",", ".");
                float targetRad = float.Parse(newRad, System.Globalization.CultureInfo.InvariantCulture);
                ChangeLoiterRadius(targetRad);
            }
        }
        /// <summary>
        /// Converts to autopilot units and rejects magnitudes under 80. A risky circle needs
        /// confirmation. The reposition, the recorded target and the info message all happen on a
        /// worker task.
        /// </summary>
        private void ChangeLoiterRadius(float newRadius)
        {
            newRadius = (float)MainView.UnitsConverter.DistanceToApUnits(newRadius);
            if (MainView.MavInterface.MAV.cs.GuidedPositionLat == 0 || MainView.MavInterface.MAV.cs.GuidedPositionLon == 0)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tUnable to change loiter radius, loiter location is not set.");
            else if (Math.Abs(newRadius) < 80)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tLoiter radius is invalid.");
            else
            {
                // The circle is tested at the vehicle's absolute altitude around the current
                // guided target.
                if (checkTerrainRadiusCollision(new PointLatLngAlt(MainView.MavInterface.MAV.cs.GuidedPositionLat, MainView.MavInterface.MAV.cs.GuidedPositionLon, MainView.MavInterface.MAV.cs.VehicleAltitudeAbs), (int)newRadius))
                {
                    ConfirmationDialog dialog = new ConfirmationDialog("WARNING!", "Dangerous altitude! Proceed anyway?", "", "");
                    if (dialog.Result == DialogResult.Abort)
                        return;
                }
                Task.Run((() => {
                    try
                    {
                        MainView.MavInterface.doCommand(MAVLink.MAV_CMD.DO_REPOSITION, -1, 1, newRadius, (float)MainView.MavInterface.MAV.cs.GuidedPositionYaw, (float)MainView.MavInterface.MAV.cs.GuidedPositionLat, (float)MainView.MavInterface.MAV.cs.GuidedPositionLon, float.NaN, true);
                        MainView.MavInterface.MAV.cs.SetTargetGlobalInt(MainView.MavInterface.MAV.cs.GuidedPositionLat, MainView.MavInterface.MAV.cs.GuidedPositionLon, MainView.MavInterface.MAV.cs.GuidedPositionAlt, newRadius, MainView.MavInterface.MAV.cs.GuidedPositionYaw);
                        MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tLoiter radius changed to : " + MainView.UnitsConverter.DistanceToDisplayUnits(newRadius).ToString("0.00") + "(" + MainView.UnitsConverter.GetDistanceUnits + ")");
                    }
                    catch
                    {
                        MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tChange loiter radius command failed");
                    }
                }));
            }
        }
        /// <summary>
        /// Parses the airspeed box and passes it to ChangeAirspeed; the value read from
        /// FW_AIRSPD_TRIM is not used further.
        /// </summary>
        private void BTN_ChangeAirspeed_Click(object sender, System.EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
            }
            else
            {                
                float currentAirSpeed = (float)MainView.UnitsConverter.SpeedToDisplayUnits(18);
                try
                {
                    currentAirSpeed = (float)(float)MainView.MavInterface.MAV.param["FW_AIRSPD_TRIM"];
                }
                catch { }

                string newSpd = ITB_ChangeAirspeed.Value;
                newSpd = newSpd.Replace(",", ".");
                float targetSpd = float.Parse(newSpd, System.Globalization.CultureInfo.InvariantCulture);
                ChangeAirspeed(targetSpd);
            }
        }
        /// <summary>
        /// A positive number typed in the active box replaces the step-based value; the box then
        /// shows the result.
        /// </summary>
        private void BTN_IncreaseAirspeed_Click(object sender, System.EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
            else
            {
                // Add increment to current air speed
                float newSpd = (float)MainView.UnitsConverter.SpeedToDisplayUnits(MainView.MavInterface.MAV.cs.VehicleAirSpeed) + ITB_ChangeAirspeed.Increment;
                if ((sender as InteractiveTextBox).IsInputActive)
                {
                    float.TryParse((sender as InteractiveTextBox).Value, NumberStyles.Any, CultureInfo.InvariantCulture, out float val);
                    if (val > 0)
                        newSpd = val;
                }
                ChangeAirspeed(newSpd);
                // The format keeps one decimal and at least two integer digits, for example 9.5
                // shows as "09.5".
                ITB_ChangeAirspeed.Value = $"{newSpd.ToString("00.0").Replace(',', '.')}";
            }
        }
        /// <summary>
        /// Mirrors the increase handler with the step subtracted.
        /// </summary>
        private void BTN_DecreaseAirspeed_Click(object sender, System.EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
            else
            {
                // Subtract increment from current air speed
                float newSpd = (float)MainView.UnitsConverter.SpeedToDisplayUnits(MainView.MavInterface.MAV.cs.VehicleAirSpeed) - ITB_ChangeAirspeed.Increment;
                if ((sender as InteractiveTextBox).IsInputActive)
                {
                    float.TryParse((sender as InteractiveTextBox).Value, NumberStyles.Any, CultureInfo.InvariantCulture, out float val);
                    if (val > 0)
                        newSpd = val;
                }
                ChangeAirspeed(newSpd);
                ITB_ChangeAirspeed.Value = $"{newSpd.ToString("00.0").Replace(',', '.')}";
            }
        }
        /// <summary>
        /// Converts to autopilot units and checks against FW_AIRSPD_MIN and FW_AIRSPD_MAX, which
        /// also become the box's range. The change is sent on a worker task and the info message is
        /// added at once.
        /// </summary>
        private void ChangeAirspeed(float newAirspeed)
        {
            newAirspeed = (float)MainView.UnitsConverter.SpeedToApUnits(newAirspeed);
            try
            {
                // The box's range is replaced with the autopilot's limits before the check.
                ITB_ChangeAirspeed.SetAllowedRange(new List<InteractiveTextBox.Range>()
                {
                    new InteractiveTextBox.Range()
                    {
                        minValue = (float)MainView.MavInterface.MAV.param["FW_AIRSPD_MIN"],
                        maxValue = (float)MainView.MavInterface.MAV.param["FW_AIRSPD_MAX"]
                    }
                });
                if (newAirspeed < (float)MainView.MavInterface.MAV.param["FW_AIRSPD_MIN"] || newAirspeed > (float)MainView.MavInterface.MAV.param["FW_AIRSPD_MAX"])
                {
                    MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tMission airspeed is invalid.");
                    return;
                }
            }
            catch 
            { 
                // If reading either parameter throws, a fixed 10 to 40 range in autopilot units is
                // used instead.
                if (newAirspeed < 10 || newAirspeed > 40)
                {
                    MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tMission airspeed is invalid.");
                    return;
                }
            }
            Task.Run((() => {
                try
                {
                    MainView.MavInterface.doCommand(MAVLink.MAV_CMD.DO_CHANGE_SPEED, 0, newAirspeed, -1, 0, 0, 0, 0, true);
                }
                catch
                {
                    MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tChange mission airspeed command failed");
                }
            }));
            // Added right after the task is queued, before the result is known; a failure adds a
            // second message from the task.
            MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tMission airspeed changed to : " + MainView.UnitsConverter.SpeedToDisplayUnits(newAirspeed).ToString("0.00") + "(" + MainView.UnitsConverter.GetSpeedUnits + ")");
        }
        
        #endregion
        #region Safe controls
        private void BTN_ZoomIn_Click(object sender, System.EventArgs e)
        {
            // The GMap control clamps Zoom to its MinZoom and MaxZoom.
            MainMap.Zoom++;
        }
        private void BTN_ZoomOut_Click(object sender, System.EventArgs e)
        {
            MainMap.Zoom--;
        }

        
        /// <summary>
        /// Armed and connected: LOITER shows all four boxes and any other mode only airspeed, and
        /// the layout is applied only when the mode differs from the last one. Otherwise all boxes
        /// are hidden. Runs on the UI thread through BeginInvoke.
        /// </summary>
        private void ToggleQuickControls(string flightMode)
        {
            this.BeginInvoke((MethodInvoker)(() =>
            {

                if (MainView.MavInterface.MAV.cs.IsVehicleArmed && MainView.GetInstance().IsConnected)
                {
                    if(_flightModeQuickControls != flightMode)
                    {
                        if (flightMode != "LOITER")
                        {
                            ITB_ChangeAirspeed.Visible = true;
                            ITB_ChangeAltitude.Visible = false;
                            ITB_ChangeLoiterRadius.Visible = false;
                            ITB_ChangeLoiterYaw.Visible = false;
                        }
                        else
                        {
                            ITB_ChangeAirspeed.Visible = true;
                            ITB_ChangeAltitude.Visible = true;
                            ITB_ChangeLoiterRadius.Visible = true;
                            ITB_ChangeLoiterYaw.Visible = true;
                        }
                        _flightModeQuickControls = flightMode;
                    }
                }
                else
                {
                    ITB_ChangeAirspeed.Visible = false;
                    ITB_ChangeAltitude.Visible = false;
                    ITB_ChangeLoiterRadius.Visible = false;
                    ITB_ChangeLoiterYaw.Visible = false;
                    // Hidden controls are rebuilt for whatever mode comes with the next arming.
                    _flightModeQuickControls = null;
                }
            }));
        }

        /// <summary>
        /// Toggles controls with commands to UAV.
        /// </summary>
        /// <param name="flightMode">Current flight mode.</param>
        private void ToggleQuickActions(string flightMode)
        {
            // Disconnected hides every button. Disarmed shows only Start Mission. Armed shows the
            // flight buttons: MISSION disables Resume, LOITER disables Hold, and any other mode
            // enables both. Runs through BeginInvoke.
            this.BeginInvoke((MethodInvoker)(() =>
            {
                if (!MainView.GetInstance().IsConnected)
                {
                    BTN_StartAutoMission.Visible = false;
                    BTN_Hold.Visible = false;
                    BTN_Resume.Visible = false;
                    BTN_Land.Visible = false;
                    BTN_Return.Visible = false;
                }
                else if (MainView.MavInterface.MAV.cs.IsVehicleArmed)
                {
                    switch(flightMode)
                    {
                        case "MISSION":
                            BTN_StartAutoMission.Visible = false;
                            BTN_Hold.Visible = true;
                            BTN_Hold.Enabled = true;
                            BTN_Resume.Visible = true;
                            BTN_Resume.Enabled = false;
                            BTN_Land.Visible = true;
                            BTN_Return.Visible = true;
                            break;
                        case "LOITER":
                            BTN_StartAutoMission.Visible = false;
                            BTN_Hold.Visible = true;
                            BTN_Hold.Enabled = false;
                            BTN_Resume.Visible = true;
                            BTN_Resume.Enabled = true;
                            BTN_Land.Visible = true;
                            BTN_Return.Visible = true;
                            break;
                        default:
                            BTN_StartAutoMission.Visible = false;
                            BTN_Hold.Visible = true;
                            BTN_Hold.Enabled = true;
                            BTN_Resume.Visible = true;
                            BTN_Resume.Enabled = true;
                            BTN_Land.Visible = true;
                            BTN_Return.Visible = true;
                            break;
                    }
                }
                else
                {
                    BTN_StartAutoMission.Visible = true;
                    BTN_Hold.Visible = false;
                    BTN_Resume.Visible = false;
                    BTN_Land.Visible = false;
                    BTN_Return.Visible = false;
                }
            }));
        }
        /// <summary>
        /// Optionally resets the next waypoint to the first item, then asks for confirmation,
        /// switches to MISSION and arms if needed on a worker task. The button stays disabled until
        /// the task ends.
        /// </summary>
        private void StartAutoMissionQuick(object sender, System.EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
            else
            {
                // The offer appears only while disarmed with a next waypoint other than 1; a
                // failure adds a message and the start prompt still follows.
                if (MainView.MavInterface.MAV.cs.NextWaypoint != 1 && !MainView.MavInterface.MAV.cs.IsVehicleArmed)
                {
                    ConfirmationDialog confirmationDialog = new ConfirmationDialog("Target waypoint warning", "First navigation waypoint is not equal 1.\nReset mission waypoint to 1?", "Yes", "No");
                    if (confirmationDialog.Result == DialogResult.Yes)
                    {
                        try
                        {
                            if (MainView.Mission.WaypointCount > 0)
                            {
                                // Index 0 is what the vehicle reports as waypoint 1.
                                MainView.MavInterface.setWPCurrent(0);
                                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tStart waypoint is set to 1");
                            }
                        }
                        catch
                        {
                            MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tSwitch waypoint command failed");
                        }
                    }
                }
                ConfirmationDialog dialog = new ConfirmationDialog("START MISSION", "Please confirm mission flight", "", "");
                if (dialog.Result == DialogResult.Yes)
                {
                    ((Button)sender).Enabled = false;
                    // Arming waits for a validated switch to MISSION plus one second, and happens
                    // only if the vehicle is still disarmed.
                    Task.Run((() => {
                        try
                        {
                            if (MainView.MavInterface.setFlightModeAndValidate("MISSION"))
                            {
                                System.Threading.Thread.Sleep(1000);
                                if (!MainView.MavInterface.MAV.cs.IsVehicleArmed)
                                    MainView.MavInterface.doARM(true, false);
                            }
                        }
                        catch
                        {
                            MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tMission command failed");
                        }
                        // The button comes back once the commands are done.
                        BeginInvoke((MethodInvoker)(() => ((Button)sender).Enabled = true));
                    }));
                }
            }
        }
        /// <summary>
        /// Outside LOITER, the radius is recorded through holdLocationModify before switching to
        /// LOITER on a worker task. Unlike StartAutoMissionQuick, the button is enabled again as
        /// soon as the task is queued.
        /// </summary>
        private void HoldQuick(object sender, System.EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
            else
            {
                ((Button)sender).Enabled = false;
                Task.Run((() => {
                    try
                    {
                        if (MainView.MavInterface.MAV.cs.VehicleFlightMode != "LOITER")
                        {
                            MainView._dockMap.holdLocationModify(MainView.MavInterface.MAV.cs.VehicleLatitude, MainView.MavInterface.MAV.cs.VehicleLongitude);
                        }
                        MainView.MavInterface.setFlightModeAndValidate("LOITER");
                    }
                    catch
                    {
                        MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tLoiter command failed");
                    }
                }));
                ((Button)sender).Enabled = true;
            }
        }
        /// <summary>
        /// Asks for confirmation and switches to MISSION on a worker task; the button is enabled
        /// again right after queuing.
        /// </summary>
        public void ResumeMissionQuick(object sender, System.EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
            else
            {
                ConfirmationDialog dialog = new ConfirmationDialog("RESUME MISSION", "Please confirm resume mission flight.", "", "");
                if (dialog.Result == DialogResult.Yes)
                {
                    ((Button)sender).Enabled = false;
                    Task.Run((() => {
                        try
                        {
                            MainView.MavInterface.setFlightModeAndValidate("MISSION");
                        }
                        catch
                        {
                            MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tMission command failed");
                        }
                    }));
                    ((Button)sender).Enabled = true;
                }
            }
        }
        /// <summary>
        /// Switches to RETURN on a worker task without a confirmation dialog.
        /// </summary>
        public void ReturnQuick(object sender, System.EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
            else
            {
                ((Button)sender).Enabled = false;
                Task.Run((() => {
                    try
                    {
                        MainView.MavInterface.setFlightModeAndValidate("RETURN");
                    }
                    catch
                    {
                        MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tReturn Home command failed");
                    }
                }));
                ((Button)sender).Enabled = true;
            }
        }
        /// <summary>
        /// Asks for confirmation and switches to LAND on a worker task.
        /// </summary>
        public void LandQuick(object sender, System.EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
            else
            {
                ConfirmationDialog dialog = new ConfirmationDialog("LAND AT CURRENT POSITION", "Please confirm land at current position", "", "");
                if (dialog.Result == DialogResult.Yes)
                {
                    ((Button)sender).Enabled = false;
                    Task.Run((() => {
                        try
                        {
                            MainView.MavInterface.setFlightModeAndValidate("LAND");
                        }
                        catch
                        {
                            MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tEmergency land command failed");
                        }
                    }));
                    ((Button)sender).Enabled = true;
                }
            }
        }
        #endregion

        #region Waypoint Context Menu Actions

        /// <summary>
        /// Sends SelectedPoint as the current waypoint on a worker task; a failure adds a message.
        /// </summary>
        private void setAsCurrentWaypointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                DarkMessageBox.ShowError("Please connect to UAV.", "UAV is not connected", DarkDialogButton.OkCancel);
                return;
            }
            Task.Run(() =>
            {
                try
                {
                    MainView.MavInterface.setWPCurrent((ushort)ElbeLor.SelectedPoint);
                }
                catch
                {
                    MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tSwitch waypoint command failed");
                }
            });
        }

        /// <summary>
        /// Hands the reversal to the mission, whose change event redraws the map.
        /// </summary>
        private void reverseMissionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainView.Mission.ReverseMission();
        }

        /// <summary>
        /// Maps the selected tag to an index, deletes that item, and clears the drag handle and
        /// selection.
        /// </summary>
        private void deleteSelectedWaypointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int index = MainView.Mission.GetWaypointIndexByTag(ElbeLor.SelectedPoint);

            MainView.Mission.DeleteWaypoint((ushort)index, false);
            ElbeLor.CurrentRectMarker = null;
            ElbeLor.SelectedPointReset();
        }

        /// <summary>
        /// Raises the selected item's relative altitude by its terrain above home: terrain 300 with
        /// home 250 and alt 100 gives 150, keeping 100 over the ground at that point. Negative
        /// altitudes, takeoffs and landings are left alone, and any error is swallowed.
        /// </summary>
        private void setAltitudeOverTerrainToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Locationwp selectedWaypoint = MainView.Mission.GetWaypoint((ushort)MainView.Mission.GetWaypointIndexByTag(ElbeLor.SelectedPoint)).Waypoint;
                if (selectedWaypoint.alt < 0)
                    return;
                if (selectedWaypoint.id == (ushort)MAVLink.MAV_CMD.TAKEOFF || selectedWaypoint.id == (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF || selectedWaypoint.id == (ushort)MAVLink.MAV_CMD.LAND || selectedWaypoint.id == (ushort)MAVLink.MAV_CMD.VTOL_LAND)
                    return;
                float newAlt = (float)(srtm.getAltitude(selectedWaypoint.lat, selectedWaypoint.lng, 16).alt - MainView.Mission.HomePosition.alt + selectedWaypoint.alt);
                int index = MainView.Mission.GetWaypointIndexByTag(ElbeLor.SelectedPoint);
                MainView.Mission.ModifyAltitude((ushort)index, newAlt, false);
                ElbeLor.SelectedPointReset();
            }
            catch { return; }
        }

        /// <summary>
        /// Refused for the first item or when nothing is selected; the inserted item clears the
        /// handle and selection.
        /// </summary>
        private void insertWaypointBeforeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MainView.Mission.SelectedWaypoint <= 0)
                return;
            try
            {
                MainView.Mission.InsertWaypointBefore();
                ElbeLor.CurrentRectMarker = null;
                ElbeLor.SelectedPointReset();
            }
            catch { return; }
            return;
        }

        /// <summary>
        /// Refused when the selection is the last item.
        /// </summary>
        private void insertWaypointAfterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MainView.Mission.SelectedWaypoint + 1 >= MainView.Mission.WaypointCount)
                return;

            try
            {
                MainView.Mission.InsertWaypointAfter();
                ElbeLor.CurrentRectMarker = null;
                ElbeLor.SelectedPointReset();
            }
            catch { return; }
        }

        /// <summary>
        /// Inserts an item after the selection, turns it into DO_SET_ROI_LOCATION and sets its
        /// altitude to the terrain elevation at its position.
        /// </summary>
        private void insertPTCAfterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MainView.Mission.SelectedWaypoint + 1 >= MainView.Mission.WaypointCount)
                return;

            try
            {
                int index = MainView.Mission.InsertWaypointAfter();
                MainView.Mission.ModifyCommand(index, (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION);
                float terrainOffet = (float)(srtm.getAltitude(
                    MainView.Mission.GetWaypoint(index).Waypoint.lat,
                    MainView.Mission.GetWaypoint(index).Waypoint.lng, 16)
                    .alt);
                MainView.Mission.ModifyAltitude(index, terrainOffet, true);
                ElbeLor.CurrentRectMarker = null;
                ElbeLor.SelectedPointReset();
            }
            catch { return; }
        }

        /// <summary>
        /// Inserts a command item chosen by the menu item's Name. Land start goes before the
        /// selection and the rest after; it is refused when the selection is the last item.
        /// </summary>
        private void addSpecialCommand_Click(object sender, EventArgs e)
        {
            if (MainView.Mission.SelectedWaypoint + 1 >= MainView.Mission.WaypointCount)
                return;

            ToolStripMenuItem item = sender as ToolStripMenuItem;
            int index;
            if (item.Name == "do_LandStart")
                index = MainView.Mission.InsertWaypointBefore();
            else
                index = MainView.Mission.InsertWaypointAfter();

            switch (item.Name)
            {
                case "do_TransitionToPlane":
                    MainView.Mission.ModifyCommand(index, (ushort)MAVLink.MAV_CMD.DO_VTOL_TRANSITION);
                    // Transition items get param1 = 4 for plane and 3 for copter, the values
                    // DrawMarkers labels.
                    MainView.Mission.ModifyParams(index, 4, 0, 0, 0);
                    break;
                case "do_TransitionToCopter":
                MainView.Mission.ModifyCommand(index, (ushort)MAVLink.MAV_CMD.DO_VTOL_TRANSITION);
                    MainView.Mission.ModifyParams(index, 3, 0, 0, 0);
                    break;
                case "do_ChangeSpeed":
                MainView.Mission.ModifyCommand(index, (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED);
                    // Change speed starts with 18 in param2, the field DrawMarkers shows as the
                    // speed.
                    MainView.Mission.ModifyParams(index, 0, 18, 0, 0);
                    break;
                case "do_LandStart":
                MainView.Mission.ModifyCommand(index, (ushort)MAVLink.MAV_CMD.DO_LAND_START);
                    break;
                case "do_Trigger":
                MainView.Mission.ModifyCommand(index, (ushort)MAVLink.MAV_CMD.DO_DIGICAM_CONTROL);
                    MainView.Mission.ModifyParams(index, 0, 0, 0, 1);
                    break;
                case "do_JumpToWp":
                MainView.Mission.ModifyCommand(index, (ushort)MAVLink.MAV_CMD.DO_JUMP);
                    // Jump starts with param1 = 1 and param2 = 1, shown on the map as "waypoint :
                    // 2" with 1 repeat.
                    MainView.Mission.ModifyParams(index, 1, 1, 0, 0);
                    break;
                case "do_Delay":
                MainView.Mission.ModifyCommand(index, (ushort)MAVLink.MAV_CMD.DELAY);
                    // Delay starts at 30 seconds in param1.
                    MainView.Mission.ModifyParams(index, 30, 0, 0, 0);
                    break;
                default:
                    // An unknown Name removes the item just inserted.
                    MainView.Mission.DeleteWaypoint(index);
                    break;
            }
            ElbeLor.SelectedPointReset();
        }

        #endregion

        #region Mission planning tools UI actions
        /// <summary>
        /// Switches to the default tool of a new mode, takeoff, polygon fence or rally, then shows
        /// only that mode's panel, and only while disarmed. Calling it again with the same mode
        /// keeps the current tool.
        /// </summary>
        public void SetToolsMode(int toolsMode)
        {
            if (_toolsMode != toolsMode)
            {
                if (toolsMode == 0) SelectedTool = gdPlannerTools.TAKEOFF;
                if (toolsMode == 1) SelectedTool = gdPlannerTools.GEOFENCE;
                if (toolsMode == 2) SelectedTool = gdPlannerTools.RALLY;
                _toolsMode = toolsMode;
            }

            if (toolsMode == 0)
            {
                ToolsPanel.Visible = !MainView.MavInterface.MAV.cs.IsVehicleArmed;

                FenceToolsPanel.Visible = false;
                RallyToolsPanel.Visible = false;
            }
            else if (toolsMode == 1)
            {
                ToolsPanel.Visible = false;
                FenceToolsPanel.Visible = !MainView.MavInterface.MAV.cs.IsVehicleArmed;
                RallyToolsPanel.Visible = false;
            }
            else if (toolsMode == 2)
            {
                ToolsPanel.Visible = false;
                FenceToolsPanel.Visible = false;
                RallyToolsPanel.Visible = !MainView.MavInterface.MAV.cs.IsVehicleArmed;
            }
        }

        /// <summary>
        /// Hides all three panels, or restores the current mode's panel through SetToolsMode.
        /// </summary>
        private void SetToolsModeVisibility(bool isVisible)
        {
            if (!isVisible)
            {
                if (ToolsPanel.Visible)
                    ToolsPanel.Visible = false;
                if (FenceToolsPanel.Visible)
                    FenceToolsPanel.Visible = false;
                if (RallyToolsPanel.Visible)
                    RallyToolsPanel.Visible = false;
            }
            else
            {
                SetToolsMode(_toolsMode);
            }
        }

        /// <summary>
        /// Setting a new tool resets the colours in the visible panels and highlights the matching
        /// button. Buttons in hidden panels keep their colour until their panel is visible during a
        /// later change.
        /// </summary>
        public gdPlannerTools SelectedTool
        {
            get
            {
                return _selectedTool;
            }
            set
            {
                if (_selectedTool != value)
                {
                    // If the tool has changed, enable the new tool, unselect all others
                    _selectedTool = value;

                    if(ToolsPanel.Visible)
                    {
                        foreach (Control item in ToolsPanel.Controls)
                        {
                            item.BackColor = DarkUI.Config.Colors.GreyBackground;
                        }
                    }

                    if (FenceToolsPanel.Visible)
                    {
                        foreach (Control item in FenceToolsPanel.Controls)
                        {
                            item.BackColor = DarkUI.Config.Colors.GreyBackground;
                        }
                    }

                    if (RallyToolsPanel.Visible)
                    {
                        foreach (Control item in RallyToolsPanel.Controls)
                        {
                            item.BackColor = DarkUI.Config.Colors.GreyBackground;
                        }
                    }

                    Color selected = Color.FromArgb(72, 95, 154); // Blue color
                    switch (_selectedTool)
                    {
                        case gdPlannerTools.TAKEOFF:                            
                            BTN_wp_Takeoff.BackColor = selected;
                            break;
                        case gdPlannerTools.WAYPOINT:
                            BTN_wp_Waypoint.BackColor = selected;
                            break;
                        case gdPlannerTools.LOITER:                            
                            BTN_wp_Loiter.BackColor = selected;
                            break;
                        case gdPlannerTools.SURVEY_GRID_PATTERN:                            
                            BTN_wp_Survey.BackColor = selected;
                            break;
                        case gdPlannerTools.CORRIDOR_PATTERN:                            
                            BTN_wp_Coridor.BackColor = selected;
                            break;
                        case gdPlannerTools.LAND:                            
                            BTN_wp_Land.BackColor = selected;
                            break;
                        case gdPlannerTools.POI:                        
                            BTN_wp_POI.BackColor = selected;
                            break;
                        case gdPlannerTools.GEOFENCE:                            
                            BTN_wp_NoFlyRect.BackColor = selected;
                            break;
                        case gdPlannerTools.GEOFENCE_CIRCLE:                            
                            BTN_wp_NoFlyCircle.BackColor = selected;
                            break;
                        case gdPlannerTools.RALLY:                            
                            BTN_wp_RallyPoint.BackColor = selected;
                            break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Disposes the container that holds the tooltip, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Holds the components created with it, such as the tooltip, for Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;       

        #region Component Designer generated code
        /// <summary>
        /// Creates, styles and places the menus, panels, buttons, labels, value boxes and the map.
        /// It also wires the click handlers not hooked in the constructor: zoom, double-click, and
        /// the planning and flight menu items.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.MapPlanningToolsMenu = new DarkUI.Controls.DarkContextMenu();
            this.insertSpecialActionWaypoint = new System.Windows.Forms.ToolStripMenuItem();
            this.reverseMissionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteSelectedWaypointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setAltitudeOverTerrainToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.insertWaypointBeforeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertWaypointAfterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertPTCAfterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setAsCurrentWaypointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MapActionsMenu = new DarkUI.Controls.DarkContextMenu();
            this.flyHereAndLoiterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flyToWaypointDialogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolsPanel = new System.Windows.Forms.Panel();
            this.BTN_wp_Takeoff = new System.Windows.Forms.Button();
            this.BTN_wp_POI = new System.Windows.Forms.Button();
            this.BTN_wp_Coridor = new System.Windows.Forms.Button();
            this.BTN_wp_Survey = new System.Windows.Forms.Button();
            this.BTN_wp_Loiter = new System.Windows.Forms.Button();
            this.BTN_wp_Land = new System.Windows.Forms.Button();
            this.BTN_wp_Waypoint = new System.Windows.Forms.Button();
            this.WeatherPanel = new System.Windows.Forms.Panel();
            this.WeatherIcon = new System.Windows.Forms.PictureBox();
            this.WeatherInfoString = new DarkUI.Controls.DarkLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.BTN_ZoomOut = new System.Windows.Forms.Button();
            this.BTN_ZoomIn = new System.Windows.Forms.Button();
            this.MapInfoPanel = new System.Windows.Forms.Panel();
            this.LBL_ASL = new DarkUI.Controls.DarkLabel();
            this.darkLabel2 = new DarkUI.Controls.DarkLabel();
            this.LBL_MissionDistance = new DarkUI.Controls.DarkLabel();
            this.darkLabel1 = new DarkUI.Controls.DarkLabel();
            this.MainMap = new GMap.NET.WindowsForms.GMapControl();
            this.BTN_StartAutoMission = new DarkUI.Controls.DarkButton();
            this.BTN_Hold = new DarkUI.Controls.DarkButton();
            this.BTN_Resume = new DarkUI.Controls.DarkButton();
            this.BTN_Land = new DarkUI.Controls.DarkButton();
            this.BTN_Return = new DarkUI.Controls.DarkButton();
            this.FenceToolsPanel = new System.Windows.Forms.Panel();
            this.BTN_wp_RallyPoint = new System.Windows.Forms.Button();
            this.BTN_wp_NoFlyCircle = new System.Windows.Forms.Button();
            this.BTN_wp_NoFlyRect = new System.Windows.Forms.Button();
            this.ITB_ChangeLoiterYaw = new torsaFen.Forms.CustomControls.InteractiveTextBox();
            this.ITB_ChangeLoiterRadius = new torsaFen.Forms.CustomControls.InteractiveTextBox();
            this.ITB_ChangeAltitude = new torsaFen.Forms.CustomControls.InteractiveTextBox();
            this.ITB_ChangeAirspeed = new torsaFen.Forms.CustomControls.InteractiveTextBox();
            this.RallyToolsPanel = new System.Windows.Forms.Panel();
            this.MapPlanningToolsMenu.SuspendLayout();
            this.MapActionsMenu.SuspendLayout();
            this.ToolsPanel.SuspendLayout();
            this.WeatherPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.WeatherIcon)).BeginInit();
            this.MapInfoPanel.SuspendLayout();
            this.FenceToolsPanel.SuspendLayout();
            this.RallyToolsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // MapPlanningToolsMenu
            // 
            this.MapPlanningToolsMenu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(63)))), ((int)(((byte)(65)))));
            this.MapPlanningToolsMenu.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.MapPlanningToolsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertSpecialActionWaypoint,
            this.reverseMissionToolStripMenuItem,
            this.deleteSelectedWaypointToolStripMenuItem,
            this.setAltitudeOverTerrainToolStripMenuItem,
            this.toolStripSeparator1,
            this.insertWaypointBeforeToolStripMenuItem,
            this.insertWaypointAfterToolStripMenuItem,
            this.insertPTCAfterToolStripMenuItem,
            this.toolStripSeparator1,
            this.setAsCurrentWaypointToolStripMenuItem});
            this.MapPlanningToolsMenu.Name = "MapPlanningToolsMenu";
            this.MapPlanningToolsMenu.Size = new System.Drawing.Size(198, 172);
            // 
            // insertSpecialActionWaypoint
            // 
            this.insertSpecialActionWaypoint.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.insertSpecialActionWaypoint.Name = "insertSpecialActionWaypoint";
            this.insertSpecialActionWaypoint.Size = new System.Drawing.Size(197, 22);
            this.insertSpecialActionWaypoint.Text = "Add action here";
            // 
            // reverseMissionToolStripMenuItem
            // 
            this.reverseMissionToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.reverseMissionToolStripMenuItem.Name = "reverseMissionToolStripMenuItem";
            this.reverseMissionToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.reverseMissionToolStripMenuItem.Text = "Reverse mission";
            this.reverseMissionToolStripMenuItem.Click += new System.EventHandler(this.reverseMissionToolStripMenuItem_Click);
            // 
            // deleteSelectedWaypointToolStripMenuItem
            // 
            this.deleteSelectedWaypointToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.deleteSelectedWaypointToolStripMenuItem.Name = "deleteSelectedWaypointToolStripMenuItem";
            this.deleteSelectedWaypointToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.deleteSelectedWaypointToolStripMenuItem.Text = "Delete waypoint";
            this.deleteSelectedWaypointToolStripMenuItem.Click += new System.EventHandler(this.deleteSelectedWaypointToolStripMenuItem_Click);
            // 
            // setAltitudeOverTerrainToolStripMenuItem
            // 
            this.setAltitudeOverTerrainToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.setAltitudeOverTerrainToolStripMenuItem.Name = "setAltitudeOverTerrainToolStripMenuItem";
            this.setAltitudeOverTerrainToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.setAltitudeOverTerrainToolStripMenuItem.Text = "Set altitude over terrain";
            this.setAltitudeOverTerrainToolStripMenuItem.Click += new System.EventHandler(this.setAltitudeOverTerrainToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(194, 6);
            // 
            // insertWaypointBeforeToolStripMenuItem
            // 
            this.insertWaypointBeforeToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.insertWaypointBeforeToolStripMenuItem.Name = "insertWaypointBeforeToolStripMenuItem";
            this.insertWaypointBeforeToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.insertWaypointBeforeToolStripMenuItem.Text = "Insert waypoint before";
            this.insertWaypointBeforeToolStripMenuItem.Click += new System.EventHandler(this.insertWaypointBeforeToolStripMenuItem_Click);
            // 
            // insertWaypointAfterToolStripMenuItem
            // 
            this.insertWaypointAfterToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.insertWaypointAfterToolStripMenuItem.Name = "insertWaypointAfterToolStripMenuItem";
            this.insertWaypointAfterToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.insertWaypointAfterToolStripMenuItem.Text = "Insert waypoint after";
            this.insertWaypointAfterToolStripMenuItem.Click += new System.EventHandler(this.insertWaypointAfterToolStripMenuItem_Click);
            // 
            // insertPTCAfterToolStripMenuItem
            // 
            this.insertPTCAfterToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.insertPTCAfterToolStripMenuItem.Name = "insertPTCAfterToolStripMenuItem";
            this.insertPTCAfterToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.insertPTCAfterToolStripMenuItem.Text = "Insert PTC after";
            this.insertPTCAfterToolStripMenuItem.Click += new System.EventHandler(this.insertPTCAfterToolStripMenuItem_Click);
            // 
            // setAsCurrentWaypointToolStripMenuItem
            // 
            this.setAsCurrentWaypointToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.setAsCurrentWaypointToolStripMenuItem.Name = "setAsCurrentWaypointToolStripMenuItem";
            this.setAsCurrentWaypointToolStripMenuItem.Size = new System.Drawing.Size(197, 22);
            this.setAsCurrentWaypointToolStripMenuItem.Text = "Set as current waypoint";
            this.setAsCurrentWaypointToolStripMenuItem.Click += new System.EventHandler(this.setAsCurrentWaypointToolStripMenuItem_Click);
            // 
            // MapActionsMenu
            // 
            this.MapActionsMenu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(63)))), ((int)(((byte)(65)))));
            this.MapActionsMenu.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.MapActionsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.flyHereAndLoiterToolStripMenuItem,
            this.flyToWaypointDialogToolStripMenuItem});
            this.MapActionsMenu.Name = "darkContextMenu";
            this.MapActionsMenu.Size = new System.Drawing.Size(131, 26);
            this.MapActionsMenu.Text = "Point Camera Here";
            // 
            // flyHereAndLoiterToolStripMenuItem
            // 
            this.flyHereAndLoiterToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.flyHereAndLoiterToolStripMenuItem.Name = "flyHereAndLoiterToolStripMenuItem";
            this.flyHereAndLoiterToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.flyHereAndLoiterToolStripMenuItem.Text = "Loiter here";
            this.flyHereAndLoiterToolStripMenuItem.Click += new System.EventHandler(this.goToLocation);
            // 
            // flyToWaypointDialogToolStripMenuItem
            // 
            this.flyToWaypointDialogToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.flyToWaypointDialogToolStripMenuItem.Name = "flyToWaypointDialogToolStripMenuItem";
            this.flyToWaypointDialogToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.flyToWaypointDialogToolStripMenuItem.Text = "Set next waypoint.";
            this.flyToWaypointDialogToolStripMenuItem.Click += new System.EventHandler(this.goNextWaypointDialog);
            // 
            // ToolsPanel
            // 
            this.ToolsPanel.Controls.Add(this.BTN_wp_Takeoff);
            this.ToolsPanel.Controls.Add(this.BTN_wp_Waypoint);
            this.ToolsPanel.Controls.Add(this.BTN_wp_Loiter);
            this.ToolsPanel.Controls.Add(this.BTN_wp_Coridor);
            this.ToolsPanel.Controls.Add(this.BTN_wp_Survey);
            this.ToolsPanel.Controls.Add(this.BTN_wp_Land);
            this.ToolsPanel.Controls.Add(this.BTN_wp_POI);
            this.ToolsPanel.Location = new System.Drawing.Point(6, 6);
            this.ToolsPanel.Name = "ToolsPanel";
            this.ToolsPanel.Padding = new System.Windows.Forms.Padding(3);
            this.ToolsPanel.Size = new System.Drawing.Size(36, 254);
            this.ToolsPanel.TabIndex = 19;
            // 
            // BTN_wp_Takeoff
            // 
            this.BTN_wp_Takeoff.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BTN_wp_Takeoff.BackColor = System.Drawing.Color.Transparent;
            this.BTN_wp_Takeoff.BackgroundImage = global::torsaFen.Properties.Resources.takeoff;
            this.BTN_wp_Takeoff.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BTN_wp_Takeoff.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            this.BTN_wp_Takeoff.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(95)))), ((int)(((byte)(154)))));
            this.BTN_wp_Takeoff.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_wp_Takeoff.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTN_wp_Takeoff.Location = new System.Drawing.Point(3, 3);
            this.BTN_wp_Takeoff.Name = "BTN_wp_Takeoff";
            this.BTN_wp_Takeoff.Size = new System.Drawing.Size(30, 30);
            this.BTN_wp_Takeoff.TabIndex = 7;
            this.BTN_wp_Takeoff.Tag = "Takeoff";
            this.BTN_wp_Takeoff.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BTN_wp_Takeoff.UseVisualStyleBackColor = false;
            // 
            // BTN_wp_POI
            // 
            this.BTN_wp_POI.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BTN_wp_POI.BackgroundImage = global::torsaFen.Properties.Resources.poi;
            this.BTN_wp_POI.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BTN_wp_POI.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            this.BTN_wp_POI.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(95)))), ((int)(((byte)(154)))));
            this.BTN_wp_POI.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_wp_POI.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTN_wp_POI.Location = new System.Drawing.Point(3, 219);
            this.BTN_wp_POI.Name = "BTN_wp_POI";
            this.BTN_wp_POI.Size = new System.Drawing.Size(30, 30);
            this.BTN_wp_POI.TabIndex = 0;
            this.BTN_wp_POI.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolTip.SetToolTip(this.BTN_wp_POI, "Point Camera");
            this.BTN_wp_POI.UseVisualStyleBackColor = true;
            // 
            // BTN_wp_Coridor
            // 
            this.BTN_wp_Coridor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BTN_wp_Coridor.BackgroundImage = global::torsaFen.Properties.Resources.corridor;
            this.BTN_wp_Coridor.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BTN_wp_Coridor.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            this.BTN_wp_Coridor.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(95)))), ((int)(((byte)(154)))));
            this.BTN_wp_Coridor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_wp_Coridor.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTN_wp_Coridor.Location = new System.Drawing.Point(3, 147);
            this.BTN_wp_Coridor.Name = "BTN_wp_Coridor";
            this.BTN_wp_Coridor.Size = new System.Drawing.Size(30, 30);
            this.BTN_wp_Coridor.TabIndex = 13;
            this.BTN_wp_Coridor.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BTN_wp_Coridor.UseVisualStyleBackColor = true;
            // 
            // BTN_wp_Survey
            // 
            this.BTN_wp_Survey.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BTN_wp_Survey.BackgroundImage = global::torsaFen.Properties.Resources.survey;
            this.BTN_wp_Survey.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BTN_wp_Survey.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            this.BTN_wp_Survey.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(95)))), ((int)(((byte)(154)))));
            this.BTN_wp_Survey.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_wp_Survey.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTN_wp_Survey.Location = new System.Drawing.Point(3, 111);
            this.BTN_wp_Survey.Name = "BTN_wp_Survey";
            this.BTN_wp_Survey.Size = new System.Drawing.Size(30, 30);
            this.BTN_wp_Survey.TabIndex = 11;
            this.BTN_wp_Survey.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BTN_wp_Survey.UseVisualStyleBackColor = true;
            // 
            // BTN_wp_Loiter
            // 
            this.BTN_wp_Loiter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BTN_wp_Loiter.BackgroundImage = global::torsaFen.Properties.Resources.loiter;
            this.BTN_wp_Loiter.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BTN_wp_Loiter.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            this.BTN_wp_Loiter.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(95)))), ((int)(((byte)(154)))));
            this.BTN_wp_Loiter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_wp_Loiter.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTN_wp_Loiter.Location = new System.Drawing.Point(3, 75);
            this.BTN_wp_Loiter.Name = "BTN_wp_Loiter";
            this.BTN_wp_Loiter.Size = new System.Drawing.Size(30, 30);
            this.BTN_wp_Loiter.TabIndex = 10;
            this.BTN_wp_Loiter.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BTN_wp_Loiter.UseVisualStyleBackColor = true;
            // 
            // BTN_wp_Land
            // 
            this.BTN_wp_Land.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BTN_wp_Land.BackgroundImage = global::torsaFen.Properties.Resources.land;
            this.BTN_wp_Land.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BTN_wp_Land.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            this.BTN_wp_Land.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(95)))), ((int)(((byte)(154)))));
            this.BTN_wp_Land.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_wp_Land.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTN_wp_Land.Location = new System.Drawing.Point(3, 183);
            this.BTN_wp_Land.Name = "BTN_wp_Land";
            this.BTN_wp_Land.Size = new System.Drawing.Size(30, 30);
            this.BTN_wp_Land.TabIndex = 9;
            this.BTN_wp_Land.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BTN_wp_Land.UseVisualStyleBackColor = true;
            // 
            // BTN_wp_Waypoint
            // 
            this.BTN_wp_Waypoint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BTN_wp_Waypoint.BackgroundImage = global::torsaFen.Properties.Resources.waypoint;
            this.BTN_wp_Waypoint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BTN_wp_Waypoint.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            this.BTN_wp_Waypoint.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(95)))), ((int)(((byte)(154)))));
            this.BTN_wp_Waypoint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_wp_Waypoint.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTN_wp_Waypoint.Location = new System.Drawing.Point(3, 39);
            this.BTN_wp_Waypoint.Name = "BTN_wp_Waypoint";
            this.BTN_wp_Waypoint.Size = new System.Drawing.Size(30, 30);
            this.BTN_wp_Waypoint.TabIndex = 8;
            this.BTN_wp_Waypoint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BTN_wp_Waypoint.UseVisualStyleBackColor = true;
            // 
            // WeatherPanel
            // 
            this.WeatherPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.WeatherPanel.Controls.Add(this.WeatherIcon);
            this.WeatherPanel.Controls.Add(this.WeatherInfoString);
            this.WeatherPanel.Location = new System.Drawing.Point(776, 6);
            this.WeatherPanel.Name = "WeatherPanel";
            this.WeatherPanel.Size = new System.Drawing.Size(223, 32);
            this.WeatherPanel.TabIndex = 25;
            this.WeatherPanel.Visible = false;
            // 
            // WeatherIcon
            // 
            this.WeatherIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.WeatherIcon.Location = new System.Drawing.Point(3, 3);
            this.WeatherIcon.Name = "WeatherIcon";
            this.WeatherIcon.Size = new System.Drawing.Size(25, 25);
            this.WeatherIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.WeatherIcon.TabIndex = 2;
            this.WeatherIcon.TabStop = false;
            // 
            // WeatherInfoString
            // 
            this.WeatherInfoString.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.WeatherInfoString.Location = new System.Drawing.Point(34, 9);
            this.WeatherInfoString.Name = "WeatherInfoString";
            this.WeatherInfoString.Size = new System.Drawing.Size(222, 17);
            this.WeatherInfoString.TabIndex = 0;
            this.WeatherInfoString.Text = "No Weather Info";
            // 
            // BTN_ZoomOut
            // 
            this.BTN_ZoomOut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BTN_ZoomOut.BackgroundImage = global::torsaFen.Properties.Resources.minus;
            this.BTN_ZoomOut.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BTN_ZoomOut.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            this.BTN_ZoomOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_ZoomOut.Location = new System.Drawing.Point(6, 578);
            this.BTN_ZoomOut.Name = "BTN_ZoomOut";
            this.BTN_ZoomOut.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_ZoomOut.Size = new System.Drawing.Size(31, 31);
            this.BTN_ZoomOut.TabIndex = 27;
            this.toolTip.SetToolTip(this.BTN_ZoomOut, "Zoom out");
            this.BTN_ZoomOut.UseVisualStyleBackColor = true;
            this.BTN_ZoomOut.Click += new System.EventHandler(this.BTN_ZoomOut_Click);
            // 
            // BTN_ZoomIn
            // 
            this.BTN_ZoomIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BTN_ZoomIn.BackgroundImage = global::torsaFen.Properties.Resources.plus;
            this.BTN_ZoomIn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.BTN_ZoomIn.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            this.BTN_ZoomIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_ZoomIn.Location = new System.Drawing.Point(6, 541);
            this.BTN_ZoomIn.Name = "BTN_ZoomIn";
            this.BTN_ZoomIn.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_ZoomIn.Size = new System.Drawing.Size(31, 31);
            this.BTN_ZoomIn.TabIndex = 26;
            this.toolTip.SetToolTip(this.BTN_ZoomIn, "Zoom in");
            this.BTN_ZoomIn.UseVisualStyleBackColor = true;
            this.BTN_ZoomIn.Click += new System.EventHandler(this.BTN_ZoomIn_Click);
            // 
            // MapInfoPanel
            // 
            this.MapInfoPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MapInfoPanel.Controls.Add(this.LBL_ASL);
            this.MapInfoPanel.Controls.Add(this.darkLabel2);
            this.MapInfoPanel.Controls.Add(this.LBL_MissionDistance);
            this.MapInfoPanel.Controls.Add(this.darkLabel1);
            this.MapInfoPanel.Location = new System.Drawing.Point(43, 589);
            this.MapInfoPanel.Name = "MapInfoPanel";
            this.MapInfoPanel.Padding = new System.Windows.Forms.Padding(3);
            this.MapInfoPanel.Size = new System.Drawing.Size(238, 20);
            this.MapInfoPanel.TabIndex = 29;
            // 
            // LBL_ASL
            // 
            this.LBL_ASL.AutoSize = true;
            this.LBL_ASL.Dock = System.Windows.Forms.DockStyle.Left;
            this.LBL_ASL.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.LBL_ASL.Location = new System.Drawing.Point(197, 3);
            this.LBL_ASL.Name = "LBL_ASL";
            this.LBL_ASL.Size = new System.Drawing.Size(24, 13);
            this.LBL_ASL.TabIndex = 3;
            this.LBL_ASL.Text = "0 m";
            // 
            // darkLabel2
            // 
            this.darkLabel2.AutoSize = true;
            this.darkLabel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.darkLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.darkLabel2.Location = new System.Drawing.Point(117, 3);
            this.darkLabel2.Name = "darkLabel2";
            this.darkLabel2.Size = new System.Drawing.Size(80, 13);
            this.darkLabel2.TabIndex = 2;
            this.darkLabel2.Text = "AMSL Altitude: ";
            // 
            // LBL_MissionDistance
            // 
            this.LBL_MissionDistance.AutoSize = true;
            this.LBL_MissionDistance.Dock = System.Windows.Forms.DockStyle.Left;
            this.LBL_MissionDistance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.LBL_MissionDistance.Location = new System.Drawing.Point(93, 3);
            this.LBL_MissionDistance.Name = "LBL_MissionDistance";
            this.LBL_MissionDistance.Size = new System.Drawing.Size(24, 13);
            this.LBL_MissionDistance.TabIndex = 1;
            this.LBL_MissionDistance.Text = "0 m";
            // 
            // darkLabel1
            // 
            this.darkLabel1.AutoSize = true;
            this.darkLabel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.darkLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.darkLabel1.Location = new System.Drawing.Point(3, 3);
            this.darkLabel1.Name = "darkLabel1";
            this.darkLabel1.Size = new System.Drawing.Size(90, 13);
            this.darkLabel1.TabIndex = 0;
            this.darkLabel1.Text = "Mission Distance:";
            // 
            // MainMap
            // 
            this.MainMap.BackColor = System.Drawing.Color.Black;
            this.MainMap.Bearing = 0F;
            this.MainMap.CanDragMap = true;
            this.MainMap.ContextMenuStrip = this.MapPlanningToolsMenu;
            this.MainMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainMap.EmptyTileColor = System.Drawing.Color.Gray;
            this.MainMap.GrayScaleMode = false;
            this.MainMap.HelperLineOption = GMap.NET.WindowsForms.HelperLineOptions.DontShow;
            this.MainMap.IsZoomChanged = false;
            this.MainMap.LevelsKeepInMemory = 5;
            this.MainMap.Location = new System.Drawing.Point(3, 3);
            this.MainMap.MarkersEnabled = true;
            this.MainMap.MaxZoom = 24;
            this.MainMap.MinZoom = 0;
            this.MainMap.MouseWheelZoomEnabled = true;
            this.MainMap.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionWithoutCenter;
            this.MainMap.Name = "MainMap";
            this.MainMap.NegativeMode = false;
            this.MainMap.PolygonsEnabled = true;
            this.MainMap.RetryLoadTile = 0;
            this.MainMap.RoutesEnabled = true;
            this.MainMap.ScaleMode = GMap.NET.WindowsForms.ScaleModes.Fractional;
            this.MainMap.SelectedAreaFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(65)))), ((int)(((byte)(105)))), ((int)(((byte)(225)))));
            this.MainMap.ShowTileGridLines = false;
            this.MainMap.Size = new System.Drawing.Size(999, 609);
            this.MainMap.TabIndex = 18;
            this.MainMap.Zoom = 3D;
            this.MainMap.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.MainMap_MouseDoubleClick);
            // 
            // BTN_StartAutoMission
            // 
            this.BTN_StartAutoMission.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.BTN_StartAutoMission.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BTN_StartAutoMission.Location = new System.Drawing.Point(424, 579);
            this.BTN_StartAutoMission.Name = "BTN_StartAutoMission";
            this.BTN_StartAutoMission.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_StartAutoMission.Size = new System.Drawing.Size(156, 30);
            this.BTN_StartAutoMission.TabIndex = 0;
            this.BTN_StartAutoMission.Text = "Start Mission";
            this.BTN_StartAutoMission.Visible = false;
            // 
            // BTN_Hold
            // 
            this.BTN_Hold.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.BTN_Hold.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BTN_Hold.Location = new System.Drawing.Point(342, 579);
            this.BTN_Hold.Name = "BTN_Hold";
            this.BTN_Hold.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_Hold.Size = new System.Drawing.Size(75, 30);
            this.BTN_Hold.TabIndex = 1;
            this.BTN_Hold.Text = "Hold";
            this.BTN_Hold.Visible = false;
            // 
            // BTN_Resume
            // 
            this.BTN_Resume.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.BTN_Resume.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BTN_Resume.Location = new System.Drawing.Point(423, 579);
            this.BTN_Resume.Name = "BTN_Resume";
            this.BTN_Resume.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_Resume.Size = new System.Drawing.Size(75, 30);
            this.BTN_Resume.TabIndex = 2;
            this.BTN_Resume.Text = "Resume";
            this.BTN_Resume.Visible = false;
            // 
            // BTN_Land
            // 
            this.BTN_Land.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.BTN_Land.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BTN_Land.Location = new System.Drawing.Point(504, 579);
            this.BTN_Land.Name = "BTN_Land";
            this.BTN_Land.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_Land.Size = new System.Drawing.Size(75, 30);
            this.BTN_Land.TabIndex = 36;
            this.BTN_Land.Text = "Land";
            this.BTN_Land.Visible = false;
            // 
            // BTN_Return
            // 
            this.BTN_Return.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.BTN_Return.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BTN_Return.Location = new System.Drawing.Point(585, 579);
            this.BTN_Return.Name = "BTN_Return";
            this.BTN_Return.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_Return.Size = new System.Drawing.Size(75, 30);
            this.BTN_Return.TabIndex = 37;
            this.BTN_Return.Text = "Return";
            this.BTN_Return.Visible = false;
            // 
            // FenceToolsPanel
            // 
            this.FenceToolsPanel.Controls.Add(this.BTN_wp_NoFlyCircle);
            this.FenceToolsPanel.Controls.Add(this.BTN_wp_NoFlyRect);
            this.FenceToolsPanel.Location = new System.Drawing.Point(45, 6);
            this.FenceToolsPanel.Name = "FenceToolsPanel";
            this.FenceToolsPanel.Padding = new System.Windows.Forms.Padding(3);
            this.FenceToolsPanel.Size = new System.Drawing.Size(36, 72);
            this.FenceToolsPanel.TabIndex = 42;
            // 
            // BTN_wp_RallyPoint
            // 
            this.BTN_wp_RallyPoint.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BTN_wp_RallyPoint.BackgroundImage = global::torsaFen.Properties.Resources.rally;
            this.BTN_wp_RallyPoint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BTN_wp_RallyPoint.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            this.BTN_wp_RallyPoint.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(95)))), ((int)(((byte)(154)))));
            this.BTN_wp_RallyPoint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_wp_RallyPoint.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTN_wp_RallyPoint.Location = new System.Drawing.Point(3, 3);
            this.BTN_wp_RallyPoint.Name = "BTN_wp_RallyPoint";
            this.BTN_wp_RallyPoint.Size = new System.Drawing.Size(30, 30);
            this.BTN_wp_RallyPoint.TabIndex = 17;
            this.BTN_wp_RallyPoint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BTN_wp_RallyPoint.UseVisualStyleBackColor = true;
            // 
            // BTN_wp_NoFlyCircle
            // 
            this.BTN_wp_NoFlyCircle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BTN_wp_NoFlyCircle.BackgroundImage = global::torsaFen.Properties.Resources.geoCircle;
            this.BTN_wp_NoFlyCircle.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BTN_wp_NoFlyCircle.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            this.BTN_wp_NoFlyCircle.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(95)))), ((int)(((byte)(154)))));
            this.BTN_wp_NoFlyCircle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_wp_NoFlyCircle.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTN_wp_NoFlyCircle.Location = new System.Drawing.Point(3, 39);
            this.BTN_wp_NoFlyCircle.Name = "BTN_wp_NoFlyCircle";
            this.BTN_wp_NoFlyCircle.Size = new System.Drawing.Size(30, 30);
            this.BTN_wp_NoFlyCircle.TabIndex = 16;
            this.BTN_wp_NoFlyCircle.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BTN_wp_NoFlyCircle.UseVisualStyleBackColor = true;
            // 
            // BTN_wp_NoFlyRect
            // 
            this.BTN_wp_NoFlyRect.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BTN_wp_NoFlyRect.BackgroundImage = global::torsaFen.Properties.Resources.geoPoly;
            this.BTN_wp_NoFlyRect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.BTN_wp_NoFlyRect.FlatAppearance.BorderColor = System.Drawing.Color.DimGray;
            this.BTN_wp_NoFlyRect.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(95)))), ((int)(((byte)(154)))));
            this.BTN_wp_NoFlyRect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.BTN_wp_NoFlyRect.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.BTN_wp_NoFlyRect.Location = new System.Drawing.Point(3, 3);
            this.BTN_wp_NoFlyRect.Name = "BTN_wp_NoFlyRect";
            this.BTN_wp_NoFlyRect.Size = new System.Drawing.Size(30, 30);
            this.BTN_wp_NoFlyRect.TabIndex = 15;
            this.BTN_wp_NoFlyRect.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.BTN_wp_NoFlyRect.UseVisualStyleBackColor = true;
            // 
            // ITB_ChangeLoiterYaw
            // 
            this.ITB_ChangeLoiterYaw.ActionText = "Set Loiter Yaw (deg)";
            this.ITB_ChangeLoiterYaw.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ITB_ChangeLoiterYaw.Increment = 1F;
            this.ITB_ChangeLoiterYaw.IsDegreesValue = true;
            this.ITB_ChangeLoiterYaw.IsInputActive = false;
            this.ITB_ChangeLoiterYaw.Location = new System.Drawing.Point(800, 471);
            this.ITB_ChangeLoiterYaw.Name = "ITB_ChangeLoiterYaw";
            this.ITB_ChangeLoiterYaw.Size = new System.Drawing.Size(190, 25);
            this.ITB_ChangeLoiterYaw.TabIndex = 38;
            this.ITB_ChangeLoiterYaw.UseResetFunction = false;
            this.ITB_ChangeLoiterYaw.Value = "NaN";
            this.ITB_ChangeLoiterYaw.Visible = false;
            // 
            // ITB_ChangeLoiterRadius
            // 
            this.ITB_ChangeLoiterRadius.ActionText = "Set Loiter Radius (" + MainView.UnitsConverter.GetDistanceUnits + ")";
            this.ITB_ChangeLoiterRadius.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ITB_ChangeLoiterRadius.Increment = 1F;
            this.ITB_ChangeLoiterRadius.IsDegreesValue = false;
            this.ITB_ChangeLoiterRadius.IsInputActive = false;
            this.ITB_ChangeLoiterRadius.Location = new System.Drawing.Point(800, 543);
            this.ITB_ChangeLoiterRadius.Name = "ITB_ChangeLoiterRadius";
            this.ITB_ChangeLoiterRadius.Size = new System.Drawing.Size(190, 25);
            this.ITB_ChangeLoiterRadius.TabIndex = 39;
            this.ITB_ChangeLoiterRadius.UseResetFunction = false;
            this.ITB_ChangeLoiterRadius.Value = "NaN";
            this.ITB_ChangeLoiterRadius.Visible = false;
            // 
            // ITB_ChangeAltitude
            // 
            this.ITB_ChangeAltitude.ActionText = "Set Altitude (" + MainView.UnitsConverter.GetAltitudeUnits + ")";
            this.ITB_ChangeAltitude.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ITB_ChangeAltitude.Increment = 1F;
            this.ITB_ChangeAltitude.IsDegreesValue = false;
            this.ITB_ChangeAltitude.IsInputActive = false;
            this.ITB_ChangeAltitude.Location = new System.Drawing.Point(800, 507);
            this.ITB_ChangeAltitude.Name = "ITB_ChangeAltitude";
            this.ITB_ChangeAltitude.Size = new System.Drawing.Size(190, 25);
            this.ITB_ChangeAltitude.TabIndex = 40;
            this.ITB_ChangeAltitude.UseResetFunction = false;
            this.ITB_ChangeAltitude.Value = "NaN";
            this.ITB_ChangeAltitude.Visible = false;
            // 
            // ITB_ChangeAirspeed
            // 
            this.ITB_ChangeAirspeed.ActionText = "Set Airspeed (" + MainView.UnitsConverter.GetSpeedUnits + ")";
            this.ITB_ChangeAirspeed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ITB_ChangeAirspeed.Increment = 0.5F;
            this.ITB_ChangeAirspeed.IsDegreesValue = false;
            this.ITB_ChangeAirspeed.IsInputActive = false;
            this.ITB_ChangeAirspeed.Location = new System.Drawing.Point(800, 579);
            this.ITB_ChangeAirspeed.Name = "ITB_ChangeAirspeed";
            this.ITB_ChangeAirspeed.Size = new System.Drawing.Size(190, 25);
            this.ITB_ChangeAirspeed.TabIndex = 41;
            this.ITB_ChangeAirspeed.UseResetFunction = false;
            this.ITB_ChangeAirspeed.Value = "NaN";
            this.ITB_ChangeAirspeed.Visible = false;
            // 
            // RallyToolsPanel
            // 
            this.RallyToolsPanel.Controls.Add(this.BTN_wp_RallyPoint);
            this.RallyToolsPanel.Location = new System.Drawing.Point(84, 6);
            this.RallyToolsPanel.Name = "RallyToolsPanel";
            this.RallyToolsPanel.Size = new System.Drawing.Size(36, 36);
            this.RallyToolsPanel.TabIndex = 43;
            // 
            // DockMap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.RallyToolsPanel);
            this.Controls.Add(this.FenceToolsPanel);
            this.Controls.Add(this.BTN_Return);
            this.Controls.Add(this.BTN_Land);
            this.Controls.Add(this.BTN_Resume);
            this.Controls.Add(this.BTN_Hold);
            this.Controls.Add(this.BTN_StartAutoMission);
            this.Controls.Add(this.MapInfoPanel);
            this.Controls.Add(this.BTN_ZoomOut);
            this.Controls.Add(this.BTN_ZoomIn);
            this.Controls.Add(this.WeatherPanel);
            this.Controls.Add(this.ITB_ChangeLoiterYaw);
            this.Controls.Add(this.ITB_ChangeLoiterRadius);
            this.Controls.Add(this.ITB_ChangeAltitude);
            this.Controls.Add(this.ITB_ChangeAirspeed);
            this.Controls.Add(this.ToolsPanel);
            this.Controls.Add(this.MainMap);
            this.DockText = "";
            this.Name = "DockMap";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.SerializationKey = "DockMap";
            this.Size = new System.Drawing.Size(1005, 615);
            this.MapPlanningToolsMenu.ResumeLayout(false);
            this.MapActionsMenu.ResumeLayout(false);
            this.ToolsPanel.ResumeLayout(false);
            this.WeatherPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.WeatherIcon)).EndInit();
            this.MapInfoPanel.ResumeLayout(false);
            this.MapInfoPanel.PerformLayout();
            this.FenceToolsPanel.ResumeLayout(false);
            this.RallyToolsPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Public so other views can reach the map; GenerateFlightRoute likewise updates
        /// LBL_MissionDistance and MapInfoPanel through MainView._dockMap.
        /// </summary>
        public GMap.NET.WindowsForms.GMapControl MainMap;
        public System.Windows.Forms.Panel ToolsPanel;
        public System.Windows.Forms.Button BTN_wp_Survey;
        public System.Windows.Forms.Button BTN_wp_Loiter;
        public System.Windows.Forms.Button BTN_wp_Land;
        public System.Windows.Forms.Button BTN_wp_Waypoint;
        public System.Windows.Forms.Button BTN_wp_Takeoff;
        public System.Windows.Forms.Button BTN_wp_Coridor;
        public torsaFen.Forms.CustomControls.InteractiveTextBox ITB_ChangeLoiterYaw;
        public torsaFen.Forms.CustomControls.InteractiveTextBox ITB_ChangeAltitude;
        public torsaFen.Forms.CustomControls.InteractiveTextBox ITB_ChangeAirspeed;
        public torsaFen.Forms.CustomControls.InteractiveTextBox ITB_ChangeLoiterRadius;
        /// <summary>
        /// Armed-state right-click menu; mainloop and toggleContextMenu switch the map to it.
        /// </summary>
        public DarkUI.Controls.DarkContextMenu MapActionsMenu;
        private System.Windows.Forms.ToolStripMenuItem flyHereAndLoiterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem flyToWaypointDialogToolStripMenuItem;
        private System.Windows.Forms.Panel WeatherPanel;
        private DarkUI.Controls.DarkLabel WeatherInfoString;
        private System.Windows.Forms.PictureBox WeatherIcon;
        private System.Windows.Forms.ToolTip toolTip;
        public System.Windows.Forms.Button BTN_wp_NoFlyRect;
        public System.Windows.Forms.Button BTN_wp_POI;
        public System.Windows.Forms.Button BTN_ZoomIn;
        public System.Windows.Forms.Button BTN_ZoomOut;
        /// <summary>
        /// Disarmed planning menu; its Closing handler in the constructor clears the selection
        /// unless an item was clicked.
        /// </summary>
        public DarkUI.Controls.DarkContextMenu MapPlanningToolsMenu;
        private System.Windows.Forms.ToolStripMenuItem reverseMissionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteSelectedWaypointToolStripMenuItem;
        private DarkUI.Controls.DarkLabel darkLabel1;
        public DarkUI.Controls.DarkLabel LBL_MissionDistance;
        public System.Windows.Forms.Panel MapInfoPanel;
        public DarkUI.Controls.DarkLabel LBL_ASL;
        public DarkUI.Controls.DarkLabel darkLabel2;
        private System.Windows.Forms.ToolStripMenuItem setAltitudeOverTerrainToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem insertWaypointBeforeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem insertWaypointAfterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem insertPTCAfterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setAsCurrentWaypointToolStripMenuItem;
        private DarkUI.Controls.DarkButton BTN_StartAutoMission;
        private DarkUI.Controls.DarkButton BTN_Hold;
        private DarkUI.Controls.DarkButton BTN_Resume;
        private DarkUI.Controls.DarkButton BTN_Land;
        private DarkUI.Controls.DarkButton BTN_Return;
        private System.Windows.Forms.ToolStripMenuItem insertSpecialActionWaypoint;
        public System.Windows.Forms.Button BTN_wp_NoFlyCircle;
        public System.Windows.Forms.Panel FenceToolsPanel;
        public System.Windows.Forms.Button BTN_wp_RallyPoint;
        private System.Windows.Forms.Panel RallyToolsPanel;
    }
}
