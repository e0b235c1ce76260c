/*
 * Holds the settings of a corridor survey and turns them into a waypoint list. Update rebuilds
 * Grid from Bounds through Grid.CreatePath or, when isGrid is set, Grid.CreateCorridor.
 * GenerateWaypoints calls Update and converts the tagged grid points into WAYPOINT commands, with
 * camera trigger-distance commands added around them. UpdateCameraSettings derives TrigDist and
 * Spacing from Camera at the current Altitude.
 */
using System;
using System.Collections.Generic;
using torsaFen.MissionStorage;

namespace torsaFen.MissionStorage
{
    public class CorridorMissionItem : GenericMissionItem
    {
        public PhotoCamera Camera;
        public GroundResolution GroundRes;

        public double Altitude = 100;
        public double Spacing = 50; //distance between each pass
        public double TrigDist = 30;
        public double Overshoot = 0; //overshoot distance
        public double Width = 100; //corridor width
        public double AcceptableWPRadius = 0;

        /// <summary>
        /// SwitchGridStartPoint cycles it 0, 1, 2, 3, 0.
        /// </summary>
        public int GridStartPoint = 0; //be in range 0...3
        /// <summary>
        /// This frame is passed to the grid builders and to every generated command.
        /// </summary>
        public byte frame = (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT;

        public bool isGrid = false;

        public CorridorMissionItem()
        {
            Bounds = new List<Utilities.PointLatLngAlt>();
            this.Grid = new List<Utilities.PointLatLngAlt>();

            Camera = new PhotoCamera();
        }

        /// <summary>
        /// Seeds Bounds with three points: p shifted by gps_offset(0, -offset), p itself, and p
        /// shifted by gps_offset(0, offset). Grid stays empty until Update runs.
        /// </summary>
        public CorridorMissionItem(Utilities.PointLatLngAlt p, int offset = 100)
        {
            Position = p;
            Bounds = new List<Utilities.PointLatLngAlt>();
            this.Grid = new List<Utilities.PointLatLngAlt>();
            Camera = new PhotoCamera();

            Bounds.Add(p.gps_offset(0, -offset));
            Bounds.Add(p);
            Bounds.Add(p.gps_offset(0, offset));
        }

        public void SwitchGridStartPoint()
        {
            GridStartPoint++;
            if (GridStartPoint >= 4)
                GridStartPoint = 0;
        }

        /// <summary>
        /// The old grid is cleared and trimmed before a forced collection, then replaced by a new
        /// list. Only corridor mode uses Spacing; path mode passes Width alone.
        /// </summary>
        public override void Update()
        {
            this.Grid.Clear();
            this.Grid.TrimExcess(); // clean up mem
            GC.Collect();
            if(!isGrid) this.Grid = torsaFen.MissionStorage.Grid.CreatePath(Bounds, Altitude, (float)Width, Overshoot, GridStartPoint, frame);
            else this.Grid = torsaFen.MissionStorage.Grid.CreateCorridor(Bounds, Altitude, Spacing, (float)Width, Overshoot, GridStartPoint, frame);
        }

        public void UpdateCameraSettings()
        {
            // Both derived values are rounded to three decimals, e.g. 12.34567 becomes 12.346.
            GroundRes = Camera.GetGroundResolution(Altitude);
            TrigDist = Math.Round(GroundRes.TriggerDistance, 3);
            Spacing = Math.Round(GroundRes.Spacing, 3);
        }

        public override List<Utilities.Locationwp> GenerateWaypoints()
        {
                Update();
                Waypoints = new List<Utilities.Locationwp>();
                // With zero overshoot the flag starts false, so one trigger-distance command at
                // Grid[0] with p1 = TrigDist is emitted after the first grid point. With positive
                // overshoot that command comes from the SM case instead.
                bool overshoot1_added = Overshoot != 0;
                Utilities.Locationwp temp = new Utilities.Locationwp();
                Utilities.PointLatLngAlt prev_point = Utilities.PointLatLngAlt.Zero;

                foreach (Utilities.PointLatLngAlt point in Grid)
                {
                    // A point with the same lat, lng and alt as the one before it emits nothing,
                    // though prev_point still advances. Tags other than the five handled cases are
                    // skipped the same way.
                    if (!(point.Lat == prev_point.Lat && point.Lng == prev_point.Lng && point.Alt == prev_point.Alt))
                    {
                        switch (point.Tag)
                        {
                            case "M":
                                Waypoints.Add(temp.Set(point.Lat, point.Lng, point.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT,frame));
                                break;
                            case "S":
                                Waypoints.Add(temp.Set(point.Lat, point.Lng, point.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT,frame));
                                break;
                            case "E":                   // grid end
                                Waypoints.Add(temp.Set(point.Lat, point.Lng, point.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT,frame));
                                // After a grid end with positive overshoot, a trigger-distance
                                // command is added at the previous point, with p1 left at a new
                                // Locationwp's default.
                                if (Overshoot > 0)
                                {
                                    Utilities.Locationwp endpnt = new Utilities.Locationwp().Set(prev_point.Lat, prev_point.Lng, prev_point.Alt, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame);
                                    Waypoints.Add(endpnt);
                                }
                                break;
                            case "SM":
                                Waypoints.Add(temp.Set(point.Lat, point.Lng, point.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                                if (Overshoot > 0)
                                {
                                    Utilities.Locationwp walkpath = new Utilities.Locationwp().Set(this.Grid[0].Lat, this.Grid[0].Lng, this.Grid[0].Alt, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame);
                                    walkpath.p1 = (float)TrigDist;
                                    Waypoints.Add(walkpath);
                                }
                                break;
                            case "ME":
                                Waypoints.Add(temp.Set(point.Lat, point.Lng, point.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT,frame));
                                break;
                        }
                    }

                    // This runs after the first point even when that point was skipped as a
                    // duplicate or an unknown tag.
                    if (!overshoot1_added)
                    {
                        Utilities.Locationwp walkpath = new Utilities.Locationwp().Set(this.Grid[0].Lat, this.Grid[0].Lng, this.Grid[0].Alt, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame);
                        walkpath.p1 = (float)TrigDist;
                        Waypoints.Add(walkpath);
                        overshoot1_added = true;
                    }

                    prev_point = point;
                }

                // With zero overshoot the list ends with a trigger-distance command at the last
                // grid point. A negative Overshoot meets none of the trigger branches, so no
                // trigger-distance commands are produced at all.
                if (Overshoot == 0)
                {
                    Utilities.Locationwp endpnt = new Utilities.Locationwp().Set(prev_point.Lat, prev_point.Lng, prev_point.Alt, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame);
                    Waypoints.Add(endpnt);
                }

                return Waypoints;
        }
    }
}
