/*
 * Builds the editor rows for a loiter-to-altitude waypoint: a loiter radius box fed from param 2,
 * the shared altitude rows and a hidden Apply/Cancel row that any edit reveals. Apply writes the
 * radius back as param 2 in autopilot units and then the altitude. Cancel resets both from wp as
 * captured at build time.
 */
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_LoiterAltitude
    {
        public static System.Windows.Forms.Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            System.Collections.Generic.List<System.Windows.Forms.Control> Result = new System.Collections.Generic.List<System.Windows.Forms.Control>();

            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel("Apply", "Cancel", true, true)
            {
                Name = "ApplyButton",
                Visible = false
            };

            // A stored radius of 0 is shown as 100 before conversion, so an unset radius opens as
            // 100. The limits run from -1000 to 1000 with OnlyPositive left false, so a signed
            // radius is passed through.
            SingleRowTextBox loiterRadiusRow = new SingleRowTextBox($"Loiter radius ({MainView.UnitsConverter.GetDistanceUnits}):", (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p2 == 0 ? 100 : wp.p2), (float)MainView.UnitsConverter.DistanceToDisplayUnits(-1000), (float)MainView.UnitsConverter.DistanceToDisplayUnits(1000), (float)MainView.UnitsConverter.DistanceToDisplayUnits(10));

            System.Windows.Forms.Control[] SingleRowAltitudeControls = SingleRowAltitudeControl.GenerateControls(new int[] { WaypointID }, wp, () => applyActionButton.Visible = true);
            SingleRowTextBox altitudeRow = SingleRowAltitudeControls[SingleRowAltitudeControls.Length - 1] as SingleRowTextBox;

            loiterRadiusRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;

            applyActionButton.OnApplyPressed += (sender, e) =>
            {
                // Only param 2 is set; the other slots receive NaN.
                MainView.Mission.ModifyParams(WaypointID, float.NaN, (float)MainView.UnitsConverter.DistanceToApUnits(loiterRadiusRow.Value), float.NaN, float.NaN, true);
                MainView.Mission.ModifyAltitude(WaypointID, altitudeRow.Value, false);
            };

            applyActionButton.OnCancelPressed += (sender, e) =>
            {
                loiterRadiusRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(wp.p2 == 0 ? 100 : wp.p2);
                altitudeRow.Value = wp.alt;
                applyActionButton.Visible = false;
            };

            Result.Add(applyActionButton);
            Result.Add(loiterRadiusRow);
            Result.AddRange(SingleRowAltitudeControls);
            return Result.ToArray();
        }
    }
}
