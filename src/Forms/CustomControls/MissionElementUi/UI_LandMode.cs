/*
 * Builds the editor rows for a land waypoint: two check boxes for param 1 and param 2, a button
 * that moves the point to the vehicle's position, the shared altitude rows and a hidden
 * Apply/Cancel row. Any edit reveals Apply/Cancel. Apply writes both flags as 1 or 0 and then the
 * altitude, and Cancel resets every row from wp as it was when the controls were built.
 */
using torsaFen.Forms.CustomControls.MissionElementUi;
using System.Collections.Generic;
using System.Linq;
using Utilities;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_LandMode
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            List<Control> Result = new List<Control>();

            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel("Apply", "Cancel", true, true)
            {
                Name = "ApplyButton",
                Visible = false
            };

            // Checked only when param 1 is exactly 1; any other stored value opens unchecked.
            SingleRowCheckBox landModeRow = new SingleRowCheckBox("Continue mission?", "", wp.p1 == 1);

            SingleRowCheckBox landAtTakeoff = new SingleRowCheckBox("Land at Takeoff", "", wp.p2 == 1);

            SingleRowButton useUavAltitudeButton = new SingleRowButton("Set at UAV position", true);

            // The altitude text box is taken to be the last element returned. The callback reveals
            // Apply whenever an altitude row changes.
            Control[] SingleRowAltitudeControls = SingleRowAltitudeControl.GenerateControls(new int[] { WaypointID }, wp, () => applyActionButton.Visible = true);
            SingleRowTextBox altitudeRow = SingleRowAltitudeControls[SingleRowAltitudeControls.Length - 1] as SingleRowTextBox;


            landModeRow.OnValueChanged += (sender, e) => applyActionButton.Visible = true;

            landAtTakeoff.OnValueChanged += (sender, e) => applyActionButton.Visible = true;

            useUavAltitudeButton.OnPressed += (sender, e) =>
            {
                // Moves the point only when the link is open, the vehicle is disarmed and neither
                // coordinate reads 0. It keeps wp.alt as the altitude and hides Apply, but check
                // box edits not yet applied stay in their rows.
                if (MainView.MavInterface.BaseStream.IsOpen && !MainView.MavInterface.MAV.cs.IsVehicleArmed && MainView.MavInterface.MAV.cs.VehicleLatitude != 0 && MainView.MavInterface.MAV.cs.VehicleLongitude != 0)
                {
                    MainView.Mission.ModifyPosition(WaypointID, new PointLatLngAlt(MainView.MavInterface.MAV.cs.VehicleLatitude, MainView.MavInterface.MAV.cs.VehicleLongitude, wp.alt), true, false);
                    applyActionButton.Visible = false;
                }
            };

            applyActionButton.OnApplyPressed += (sender, e) =>
            {
                MainView.Mission.ModifyParam1(WaypointID, landModeRow.IsChecked ? 1 : 0, true);
                MainView.Mission.ModifyParam2(WaypointID, landAtTakeoff.IsChecked ? 1 : 0, true);
                // altitudeRow.Value goes to ModifyAltitude without any unit conversion, unlike the
                // distance rows.
                MainView.Mission.ModifyAltitude(WaypointID, altitudeRow.Value, false);
            };

            applyActionButton.OnCancelPressed += (sender, e) =>
            {
                // Cancel restores the altitude and the two check boxes to the stored values.
                altitudeRow.Value = wp.alt;
                landModeRow.IsChecked = wp.p1 == 1;
                landAtTakeoff.IsChecked = wp.p2 == 1;
                applyActionButton.Visible = false;
            };

            Result.Add(applyActionButton);
            Result.Add(useUavAltitudeButton);
            Result.Add(landAtTakeoff);
            Result.Add(landModeRow);
            Result.AddRange(SingleRowAltitudeControls);

            return Result.ToArray();
        }
    }
}
