/*
 * Returns an empty array, so a rally point gets no editable rows and its WaypointID and wp are
 * never read.
 */
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_RallyPoint
    {
        public static System.Windows.Forms.Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            System.Collections.Generic.List<System.Windows.Forms.Control> Result = new System.Collections.Generic.List<System.Windows.Forms.Control>();



            return Result.ToArray();
        }
    }
}
