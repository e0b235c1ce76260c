/*
 * Builds a single check box that marks a fence item as an exclusion. It starts checked when the
 * item's command is either the polygon-vertex or the circle exclusion command, and each toggle is
 * written straight to the mission through ModifyFence with no Apply step.
 */
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_GeofenceMode
    {
        public static System.Windows.Forms.Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            System.Collections.Generic.List<System.Windows.Forms.Control> result = new System.Collections.Generic.List<System.Windows.Forms.Control>();

            SingleRowCheckBox geofenceModeRow = new SingleRowCheckBox("Fence rule:", $"EXCLUSION", wp.id == (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION | wp.id == (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION);

            geofenceModeRow.OnValueChanged += (sender, e) =>
                MainView.Mission.ModifyFence(WaypointID, geofenceModeRow.IsChecked);

            result.Add(geofenceModeRow);
            return result.ToArray();
        }
    }
}
