/*
 * Builds the editor rows for a camera-trigger-distance waypoint: a hidden Apply/Cancel row and one
 * distance box shown in display units. Editing the distance reveals the Apply/Cancel row. Apply
 * converts the displayed number back to autopilot units and writes it as param 1, and Cancel
 * restores the box from wp.p1.
 */
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_DoSetCameraTrigger
    {
        public static System.Windows.Forms.Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            System.Collections.Generic.List<System.Windows.Forms.Control> Result = new System.Collections.Generic.List<System.Windows.Forms.Control>();
            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel("Apply", "Cancel", true, true)
            {
                Name = "ApplyButton",
                Visible = false
            };
            // The limits of 0 and 1000 and the step of 1 go through the same display-unit
            // conversion as the value, so they stay in the units shown. The final true allows only
            // positive input.
            SingleRowTextBox triggerDistanceRow = new SingleRowTextBox($"Distance ({MainView.UnitsConverter.GetDistanceUnits}):", (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p1), (float)MainView.UnitsConverter.DistanceToDisplayUnits(0), (float)MainView.UnitsConverter.DistanceToDisplayUnits(1000), (float)MainView.UnitsConverter.DistanceToDisplayUnits(1), true);

            triggerDistanceRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;

            applyActionButton.OnApplyPressed += (sender, e) =>
            {
                // Only param 1 carries a value; the other three slots receive NaN.
                MainView.Mission.ModifyParams(WaypointID, (float)MainView.UnitsConverter.DistanceToApUnits(triggerDistanceRow.Value), float.NaN, float.NaN, float.NaN, false);
                return;
            };

            applyActionButton.OnCancelPressed += (sender, e) =>
            {
                // Resets the box from wp as captured when the controls were generated. Apply is
                // hidden after the reset, so the reset cannot leave it showing.
                triggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p1);
                applyActionButton.Visible = false;
            };

            Result.Add(applyActionButton);
            Result.Add(triggerDistanceRow);
            return Result.ToArray();
        }
    }
}
