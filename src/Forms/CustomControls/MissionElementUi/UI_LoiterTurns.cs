/*
 * Builds the editor rows for a loiter-turns waypoint: the number of turns from param 1, radius
 * from param 3, an optional figure-eight yaw from param 4, the shared altitude rows and a hidden
 * Apply/Cancel row. A NaN in param 4 means figure-eight off, so the check box starts unchecked and
 * the yaw row starts hidden. Any edit reveals Apply/Cancel. Apply writes params 1, 3 and 4 and
 * then the altitude, and Cancel resets the text rows from wp as captured when built.
 */
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_LoiterTurns
    {
        public static System.Windows.Forms.Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            System.Collections.Generic.List<System.Windows.Forms.Control> Result = new System.Collections.Generic.List<System.Windows.Forms.Control>();

            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel("Apply", "Cancel", true, true)
            {
                Name = "ApplyButton",
                Visible = false
            };

            // A NaN p4 opens the yaw box at 0; its range is 0 to 359 in steps of 10.
            SingleRowTextBox loiterYawRow = new SingleRowTextBox($"8 shape yaw (deg):", float.IsNaN(wp.p4) ? 0 : wp.p4, 0, 359, 10);

            SingleRowCheckBox useLoiterYaw = new SingleRowCheckBox($"Loiter 8 shape:", $"Enable", !float.IsNaN(wp.p4));

            // A radius of 0 in param 3 opens as 100 before display conversion; the range is -1000
            // to 1000.
            SingleRowTextBox loiterRadiusRow = new SingleRowTextBox($"Loiter radius ({MainView.UnitsConverter.GetDistanceUnits}):", (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p3 == 0 ? 100 : wp.p3), (float)MainView.UnitsConverter.DistanceToDisplayUnits(-1000), (float)MainView.UnitsConverter.DistanceToDisplayUnits(1000), (float)MainView.UnitsConverter.DistanceToDisplayUnits(10));

            // Turns range from 1 to 1000 in whole steps, positive only.
            SingleRowTextBox loiterTurnsRow = new SingleRowTextBox("Turns:", wp.p1, 1, 1000, 1, true);

            System.Windows.Forms.Control[] SingleRowAltitudeControls = SingleRowAltitudeControl.GenerateControls(new int[] { WaypointID }, wp, () => applyActionButton.Visible = true);
            SingleRowTextBox altitudeRow = SingleRowAltitudeControls[SingleRowAltitudeControls.Length - 1] as SingleRowTextBox;

            loiterYawRow.Visible = useLoiterYaw.IsChecked;

            loiterYawRow.OnValueChanged += (s, e) => applyActionButton.Visible = true;

            // Toggling both shows or hides the yaw row and reveals Apply.
            useLoiterYaw.OnValueChanged += (sender, e) =>
            {
                loiterYawRow.Visible = useLoiterYaw.IsChecked;
                applyActionButton.Visible = true;
            };

            loiterRadiusRow.OnValueChanged += (s, e) => applyActionButton.Visible = true;

            loiterTurnsRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;

            applyActionButton.OnApplyPressed += (sender, e) =>
            {
                // With the check box cleared, param 4 is written as NaN in both calls, matching
                // how the row is read back on build. Param 2 is passed NaN.
                MainView.Mission.ModifyParams(WaypointID, loiterTurnsRow.Value, float.NaN, (float)MainView.UnitsConverter.DistanceToApUnits(loiterRadiusRow.Value), useLoiterYaw.IsChecked ? loiterYawRow.Value : float.NaN, true);
                MainView.Mission.ModifyParam4(WaypointID, useLoiterYaw.IsChecked ? loiterYawRow.Value : float.NaN, true);
                MainView.Mission.ModifyAltitude(WaypointID, altitudeRow.Value, false);
            };

            applyActionButton.OnCancelPressed += (sender, e) =>
            {
                loiterYawRow.Value = float.IsNaN(wp.p4) ? 0 : wp.p4;
                loiterRadiusRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p3 == 0 ? 100 : wp.p3);
                loiterTurnsRow.Value = wp.p1;
                altitudeRow.Value = wp.alt;
                applyActionButton.Visible = false;
            };

            Result.Add(applyActionButton);
            Result.Add(loiterYawRow);
            Result.Add(useLoiterYaw);
            Result.Add(loiterRadiusRow);
            Result.Add(loiterTurnsRow);
            Result.AddRange(SingleRowAltitudeControls);
            return Result.ToArray();
        }
    }
}
