using System.Collections.Generic;
using Utilities;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// One entry of the mission list: a plain item, or a survey or corridor that expands into several
    /// waypoints. WaypointTag is the index of its first waypoint in the flattened mission.
    /// </summary>
    public abstract class GenericMissionItem
    {
        public Locationwp Waypoint { get; set; }
        public int WaypointTag { get; set; }
        /// <summary>Where the item's marker sits on the map.</summary>
        public PointLatLngAlt Position { get; set; }
        /// <summary>The area (survey) or centre line (corridor) the item covers.</summary>
        public List<PointLatLngAlt> Bounds { get; set; } = new List<PointLatLngAlt>();
        /// <summary>The generated flight path, tagged S, SM, M, ME and E.</summary>
        public List<PointLatLngAlt> Grid { get; set; } = new List<PointLatLngAlt>();
        protected List<Locationwp> Waypoints { get; set; } = new List<Locationwp>();

        /// <summary>Rebuilds the generated path from the bounds and settings.</summary>
        public abstract void Update();

        /// <summary>The mission items this entry becomes on upload.</summary>
        public abstract List<Locationwp> GenerateWaypoints();
    }

    /// <summary>A mission item that is exactly one waypoint.</summary>
    public class SimpleMissionItem : GenericMissionItem
    {
        public SimpleMissionItem() { }

        public SimpleMissionItem(PointLatLngAlt p)
        {
            Position = p;
        }

        public override void Update() { }

        public override List<Locationwp> GenerateWaypoints() => new List<Locationwp> { Waypoint };
    }
}
