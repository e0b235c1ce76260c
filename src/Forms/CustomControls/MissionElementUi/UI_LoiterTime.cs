/*
 * Builds the editor rows for a timed loiter waypoint: hold time from param 1, radius from param 3,
 * an optional figure-eight yaw from param 4, the shared altitude rows and a hidden Apply/Cancel
 * row. A NaN in param 4 means the figure-eight check box starts unchecked and the yaw row starts
 * hidden. Apply writes params 1, 3 and 4 and then the altitude. Cancel resets the text rows from
 * wp as captured at build time.
 */
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_LoiterTime
    {
        public static System.Windows.Forms.Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            System.Collections.Generic.List<System.Windows.Forms.Control> Result = new System.Collections.Generic.List<System.Windows.Forms.Control>();

            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel("Apply", "Cancel", true, true)
            {
                Name = "ApplyButton",
                Visible = false
            };

            // When p4 is NaN the yaw box opens at 0; its range is 0 to 359 in steps of 10.
            SingleRowTextBox loiterYawRow = new SingleRowTextBox($"8 shape yaw (deg):", float.IsNaN(wp.p4) ? 0 : wp.p4, 0, 359, 10);
            SingleRowCheckBox useLoiterYaw = new SingleRowCheckBox($"Loiter 8 shape:", $"Enable", !float.IsNaN(wp.p4));


            // A stored radius of 0 opens as 100 before display conversion. The limits of -1000 to
            // 1000 let a signed radius through.
            SingleRowTextBox loiterRadiusRow = new SingleRowTextBox($"Loiter radius ({MainView.UnitsConverter.GetDistanceUnits}):", (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p3 == 0 ? 100 : wp.p3), (float)MainView.UnitsConverter.DistanceToDisplayUnits(-1000), (float)MainView.UnitsConverter.DistanceToDisplayUnits(1000), (float)MainView.UnitsConverter.DistanceToDisplayUnits(10));
            // Hold time ranges from 0 to 60000 in steps of 30 and accepts only positive input.
            SingleRowTextBox loiterTimeRow = new SingleRowTextBox("Hold (sec):", wp.p1, 0, 60000, 30, true);

            System.Windows.Forms.Control[] SingleRowAltitudeControls = SingleRowAltitudeControl.GenerateControls(new int[] { WaypointID }, wp, () => applyActionButton.Visible = true);
            SingleRowTextBox altitudeRow = SingleRowAltitudeControls[SingleRowAltitudeControls.Length - 1] as SingleRowTextBox;


            // The starting visibility must match the check box, because the toggle handler below
            // runs only on later changes.
            loiterYawRow.Visible = useLoiterYaw.IsChecked;

            loiterYawRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;

            useLoiterYaw.OnValueChanged += (sender, e) =>
            {
                loiterYawRow.Visible = useLoiterYaw.IsChecked;
                applyActionButton.Visible = true;
            };

            loiterRadiusRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;

            loiterTimeRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;

            applyActionButton.OnApplyPressed += (sender, e) =>
            {
                // With the check box cleared, param 4 is sent as NaN through both ModifyParams and
                // ModifyParam4, which is the value read back on build as figure-eight off. Param 2
                // receives NaN.
                MainView.Mission.ModifyParams(WaypointID, loiterTimeRow.Value, float.NaN, (float)MainView.UnitsConverter.DistanceToApUnits(loiterRadiusRow.Value), useLoiterYaw.IsChecked ? loiterYawRow.Value : float.NaN, true);
                MainView.Mission.ModifyParam4(WaypointID, useLoiterYaw.IsChecked ? loiterYawRow.Value : float.NaN, true);
                MainView.Mission.ModifyAltitude(WaypointID, altitudeRow.Value, false);
            };

            applyActionButton.OnCancelPressed += (sender, e) =>
            {
                loiterYawRow.Value = float.IsNaN(wp.p4) ? 0 : wp.p4;
                loiterRadiusRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p3 == 0 ? 100 : wp.p3);
                loiterTimeRow.Value = wp.p1;
                altitudeRow.Value = wp.alt;
                applyActionButton.Visible = false;
            };

            Result.Add(applyActionButton);
            Result.Add(loiterYawRow);
            Result.Add(useLoiterYaw);
            Result.Add(loiterRadiusRow);
            Result.Add(loiterTimeRow);
            Result.AddRange(SingleRowAltitudeControls);
            return Result.ToArray();
        }
    }
}
