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
            // Only position is copied. The command and frame keep the Locationwp defaults.
            Waypoint = new Locationwp() { lat = pt.Lat, lng = pt.Lng, alt = (float)pt.Alt };
        }
    }
}
