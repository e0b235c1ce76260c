using Utilities;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Rally point stored as a mission item location with an optional name.
    /// </summary>
    public class RallyPoint
    {
        public Locationwp Waypoint { get; set; }
        public string Name { get; set; }

        public RallyPoint()
        {
            Waypoint = new Locationwp(); 
        }

        public RallyPoint(Locationwp wp)
        {
            this.Waypoint = wp;
        }

        public RallyPoint(Utilities.PointLatLngAlt pt)
        {
            // The command and frame are those of a rally point placed on the map.
            Waypoint = new Locationwp() { lat = pt.Lat, lng = pt.Lng, alt = (float)pt.Alt, id = (ushort)MAVLink.MAV_CMD.RALLY_POINT, frame = (byte)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT };
        }
    }
}
