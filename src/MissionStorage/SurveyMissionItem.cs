/*
 * Describes a survey as a boundary polygon plus flight and camera settings. It builds a grid of
 * points with the Grid helpers and converts that grid into MAVLink waypoint and camera
 * trigger-distance commands. UpdateCameraSettings derives TrigDist and Spacing from the camera at
 * Altitude, so it must run again after either of those changes. Update rebuilds Grid, and when
 * CalculateFootPrints is set it also rebuilds the footprint points and image count.
 * GenerateWaypoints rebuilds the grid before converting it, using the full-grid builder when
 * terrain following is on. A cross pattern appends a second pass at Angle+90 and Altitude2.
 */
using torsaFen.SeldaTra;
using torsaFen.CytaTia;
using System;
using System.Collections.Generic;
using Utilities;

namespace torsaFen.MissionStorage
{
    public class SurveyMissionItem : GenericMissionItem
    {
        public PhotoCamera Camera;
        public GroundResolution GroundRes;

        /// <summary>
        /// The default Spacing and TrigDist are overwritten in both constructors by
        /// UpdateCameraSettings.
        /// </summary>
        public double Altitude = (double)100;
        public double Angle = (double)0;
        public double Spacing = (double)100;
        public double TrigDist = (double)30;
        public double Overshoot = (double)150;

        public int LaneSeparation = 0;
        public int GridStartPoint = 0;
        /// <summary>
        /// This frame is stamped on every command that GenerateWaypoints produces.
        /// </summary>
        public byte frame = ((byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT);

        public double Altitude2 = (double)100;

        public bool DoCrosspattern = false;
        public bool doTerrainFollowing = false;
        public bool CalculateFootPrints = false;

        public List<PointLatLngAlt> FootPrintPoints = new List<PointLatLngAlt>();

        /// <summary>
        /// Set only through the ref argument of GenerateFootprintPoints, so it keeps the value from
        /// the last footprint run.
        /// </summary>
        private int _images = 0;
        

        /// <summary>
        /// Recomputed from Bounds on each read.
        /// </summary>
        public double AreaCoverage
        {
            get
            {
                return GridHelpers.CalculatePolygonArea(Bounds); 
            }
        }

        public int ImagesCount
        {
            get
            {
                return _images;
            }
        }

        public SurveyMissionItem()
        {
            this.Bounds = new List<PointLatLngAlt>();
            this.Grid = new List<PointLatLngAlt>();
            Camera = new PhotoCamera();
            UpdateCameraSettings();
        }

        /// <summary>
        /// Position is set only here. Bounds starts as four corners at ±offset around p, in the
        /// order (-,-), (-,+), (+,+), (+,-).
        /// </summary>
        public SurveyMissionItem(PointLatLngAlt p, int offset = 100)
        {
            Position = p;
            this.Bounds = new List<PointLatLngAlt>();
            this.Grid = new List<PointLatLngAlt>();
            Camera = new PhotoCamera();

            Bounds.Add(p.gps_offset(-offset, -offset));
            Bounds.Add(p.gps_offset(-offset, offset));
            Bounds.Add(p.gps_offset(offset, offset));
            Bounds.Add(p.gps_offset(offset, -offset));
            UpdateCameraSettings();
        }

        public void SwitchGridStartPoint()
        {
            // Cycles through 0, 1, 2, 3 and back to 0; from 3, the increment gives 4, which is
            // reset to 0.
            GridStartPoint = ++GridStartPoint;
            if (GridStartPoint >= 4)
            {
                GridStartPoint = 0;
            }
               
        }

        public override void Update()
        {
            Grid.Clear();
            Grid.TrimExcess();
            FootPrintPoints.Clear();
            GC.Collect();

            if (!CalculateFootPrints)
            {
                Grid.AddRange(torsaFen.MissionStorage.Grid.CreateGrid(Bounds, Altitude, Spacing, TrigDist, Angle, Overshoot, Overshoot, LaneSeparation, (float)Overshoot, GridStartPoint, null, frame));
                // The cross pass is added only when the first pass produced points, because it
                // reads the first pass's last point. The cross pass gets -1 and that point in
                // place of GridStartPoint.
                if (DoCrosspattern && Grid.Count > 0)
                    Grid.AddRange(torsaFen.MissionStorage.Grid.CreateGrid(Bounds, Altitude2, Spacing, TrigDist, Angle + 90, Overshoot, Overshoot, LaneSeparation, (float)Overshoot, -1, Grid[Grid.Count - 1], frame));
            }
            else
            {
                // This branch replaces the Grid list object instead of filling it. It passes 3 as
                // the last argument where the other branch passes frame.
                Grid = torsaFen.MissionStorage.Grid.CreateGridFull(Bounds, Altitude, Spacing, TrigDist, TrigDist, Angle, Overshoot, Overshoot, LaneSeparation, (float)Overshoot, GridStartPoint, null, 3); 
                if (DoCrosspattern && Grid.Count > 0)
                    Grid.AddRange(torsaFen.MissionStorage.Grid.CreateGridFull(Bounds, Altitude2, Spacing, TrigDist, TrigDist, Angle + 90, Overshoot, Overshoot, LaneSeparation, (float)Overshoot, -1, Grid[Grid.Count - 1], 3));
                // FootPrintPoints is replaced, and _images is written through ref, so ImagesCount
                // changes only here.
                FootPrintPoints = torsaFen.MissionStorage.Grid.GenerateFootprintPoints(Grid, ref _images);
            }
        }

        public void UpdateCameraSettings()
        {
            // For the default camera at 100 m, this sets TrigDist to 13.069 and Spacing to 19.582,
            // both rounded to three decimals.
            GroundRes = Camera.GetGroundResolution(this.Altitude);
            TrigDist = Math.Round(GroundRes.TriggerDistance, 3);
            Spacing = Math.Round(GroundRes.Spacing, 3);
        }

        public override List<Locationwp> GenerateWaypoints()
        {
            // Terrain following builds a full grid with frame and returns without calling Update.
            // FootPrintPoints and ImagesCount therefore keep their previous values.
            if(doTerrainFollowing)
            {
                Grid.Clear();
                Grid = torsaFen.MissionStorage.Grid.CreateGridFull(Bounds, Altitude, Spacing, TrigDist, TrigDist, Angle, Overshoot, Overshoot, LaneSeparation, (float)Overshoot, GridStartPoint, null, frame);

                if (DoCrosspattern && Grid.Count > 0)
                    Grid.AddRange(torsaFen.MissionStorage.Grid.CreateGridFull(Bounds, Altitude2, Spacing, TrigDist, TrigDist, Angle + 90, Overshoot, Overshoot, LaneSeparation, (float)Overshoot, -1, Grid[Grid.Count - 1], frame));

                return GenerateWaypoints(Grid); 
            }

            if(CalculateFootPrints)
            {
                // Clearing the flag makes Update take the CreateGrid branch, and restoring it
                // keeps the caller's setting. Update still empties FootPrintPoints first.
                CalculateFootPrints = false;
                this.Update(); 
                CalculateFootPrints = true; 
            }
            else
                this.Update();

            return GenerateWaypoints(Grid);

        }

        /// <summary>
        /// Walks the grid and skips any point equal to the one before it in lat, lng and alt. It
        /// maps tags to commands: S, ME, and M under terrain following each add one waypoint; E and
        /// SM add a waypoint and, when Overshoot is positive, a trigger-distance command. Any other
        /// tag adds nothing.
        /// </summary>
        private List<Locationwp> GenerateWaypoints(List<PointLatLngAlt> grid)
        {
            List<Locationwp> commandlist = new List<Locationwp>();

            // first starts false only when Overshoot is 0. In that case a single trigger-distance
            // command at the first grid point is added after that point's own commands.
            bool first = (Overshoot == 0 ? false : true);

            // The first point is compared with PointLatLngAlt.Zero, so a first point equal to it
            // in all three values adds no waypoint.
            PointLatLngAlt lastone = PointLatLngAlt.Zero;

            foreach (PointLatLngAlt temp in grid)
            {
                if (temp.Lat == lastone.Lat && temp.Lng == lastone.Lng && temp.Alt == lastone.Alt)
                {
                    // last point was the same - might get used as a split / join
                }
                else
                {
                    switch (temp.Tag)
                    {
                        case "M":
                            if (this.doTerrainFollowing)
                                commandlist.Add(new Locationwp().Set(temp.Lat, temp.Lng, temp.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                            break;
                        case "S":
                            commandlist.Add(new Locationwp().Set(temp.Lat, temp.Lng, temp.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame)); 
                            break;
                        case "E":
                            commandlist.Add(new Locationwp().Set(temp.Lat, temp.Lng, temp.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                            if (Overshoot > 0)
                            {
                                // The trigger-distance command uses lastone, the grid point before
                                // this one, and p1 is not set here.
                                commandlist.Add(new Locationwp().Set(lastone.Lat, lastone.Lng, lastone.Alt, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame));
                            }
                            break;
                        case "SM":
                            commandlist.Add(new Locationwp().Set(temp.Lat, temp.Lng, temp.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                            if (Overshoot > 0)
                            {
                                Locationwp item = new Locationwp().Set(lastone.Lat, lastone.Lng, lastone.Alt, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame);
                                // Here p1 carries TrigDist, unlike the E case above.
                                item.p1 = (float)TrigDist;
                                commandlist.Add(item);
                            }

                            break;
                        case "ME":
                            commandlist.Add(new Locationwp().Set(temp.Lat, temp.Lng, temp.Alt, (ushort)MAVLink.MAV_CMD.WAYPOINT, frame));
                            break;
                    }

                }

                // keep this last
                if (!first)
                {

                    Locationwp item = new Locationwp().Set(grid[0].Lat, grid[0].Lng, grid[0].Alt, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame);
                    item.p1 = (float)TrigDist;
                    commandlist.Add(item);

                    first = true;
                }

                lastone = temp;
            }

            // Only when Overshoot is 0 does the walk end with a trigger-distance command at the
            // last point, with p1 not set. A negative Overshoot counts as nonzero above, so it
            // gets neither the opening nor the closing command, and E and SM add none either.
            if (Overshoot == 0)
            {
                Locationwp item = new Locationwp().Set(lastone.Lat, lastone.Lng, lastone.Alt, (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST, frame);

                commandlist.Add(item);
            }


            return commandlist;
        }

    }
}
