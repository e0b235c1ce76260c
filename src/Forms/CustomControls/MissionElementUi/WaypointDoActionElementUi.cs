using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Class to generate a set of UI controls associated with a DO_DELAY mission command waypoint item.
    /// </summary>
    public static class UI_DelayTime
    {
        /// <summary>
        /// Returns a set of UI controls for a DO_DELAY mission command.
        /// </summary>
        public static System.Windows.Forms.Control[] GenerateControls(int WaypointID, Utilities.Locationwp wp)
        {
            // List of controls to return.
            List<Control> uiControls = new List<Control>();

            // Temp apply row
            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel
                ("Apply", "Cancel", true, true)
            {
                Name = "ApplyButton",
                Visible = false
            };

            // Delay parameters
            SingleRowTextBox holdParam1Row = new SingleRowTextBox("Hold (sec):", wp.p1, 0, 3600, 5);
            // Hour, minute and second are bounded to 0-23, 0-59 and 0-59 UTC.
            SingleRowTextBox holdParam2Row = new SingleRowTextBox("Hour (UTC):", wp.p2, 0, 23, 1);
            SingleRowTextBox holdParam3Row = new SingleRowTextBox("Minute (UTC):", wp.p3, 0, 59, 5);
            SingleRowTextBox holdParam4Row = new SingleRowTextBox("Second (UTC):", wp.p4, 0, 59, 30);

            #region Value change event handler defenitions
            // Bind a value change event
            holdParam1Row.OnValueChanged += ((sender, e) =>
            {
                applyActionButton.Visible = true;
            });
            holdParam2Row.OnValueChanged += ((sender, e) =>
            {
                applyActionButton.Visible = true;
            });
            holdParam3Row.OnValueChanged += ((sender, e) =>
            {
                applyActionButton.Visible = true;
            });
            holdParam4Row.OnValueChanged += ((sender, e) =>
            {
                applyActionButton.Visible = true;
            });

            applyActionButton.OnApplyPressed += ((sender, e) =>
            {
                // The four values are sent together only on Apply; editing a row just shows the
                // Apply row.
                MainView.Mission.ModifyParams(WaypointID, holdParam1Row.Value, holdParam2Row.Value, holdParam3Row.Value, holdParam4Row.Value, ignoreResult: false);
            });
            applyActionButton.OnCancelPressed += ((sender, e) =>
            {
                // Cancel restores the values from wp as it was passed in, not from any values
                // applied since.
                holdParam1Row.Value = wp.p1;
                holdParam2Row.Value = wp.p2;
                holdParam3Row.Value = wp.p3;
                holdParam4Row.Value = wp.p4;
                applyActionButton.Visible = false;
            });
            #endregion
            // Add controls to final list
            uiControls.Add(applyActionButton);
            // Added in reverse so the top-docked rows read Hold, Hour, Minute, Second from the
            // top.
            uiControls.Add(holdParam4Row);
            uiControls.Add(holdParam3Row);
            uiControls.Add(holdParam2Row);
            uiControls.Add(holdParam1Row);

            // Return list
            return uiControls.ToArray();
        }   // END UI GENERATOR
    }       // END COMPONENT CLASS

    /// <summary>
    /// Class to generate a set of UI controls associated with a DO_CHANGE_SPEED mission command waypoint item.
    /// </summary>
    public static class UI_DoChangeSpeed
    {
        /// <summary>
        /// Returns a set of UI controls for a DO_CHANGE_SPEED mission command.
        /// </summary>
        public static Control[] GenerateControls(int WaypointID, Utilities.Locationwp wp)
        {
            // List of controls to return.
            List<Control> uiControls = new List<Control>();

            // Apply row
            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel
                ("Apply", "Cancel", true, true)
            {
                Name = "ApplyButton",
                Visible = false
            };
            // Limits are given in display units: from MainView.MissionMinAirspeed up to 35 in
            // autopilot units.
            SingleRowTextBox changeAirspeedRow = new SingleRowTextBox("Airspeed (" + MainView.UnitsConverter.GetSpeedUnits + "):",
                (float)MainView.UnitsConverter.SpeedToDisplayUnits(wp.p2),
                (float)MainView.UnitsConverter.SpeedToDisplayUnits(MainView.MissionMinAirspeed),
                (float)MainView.UnitsConverter.SpeedToDisplayUnits(35),
                1);
            #region Value change event handler defenitions
            // Bind a value change event
            changeAirspeedRow.OnValueChanged += ((sender, e) =>
            {
                applyActionButton.Visible = true;
            });
            applyActionButton.OnApplyPressed += ((sender, e) =>
            {
                // Param1 is sent as 0 and param3 and param4 as NaN; the speed is converted back to
                // autopilot units.
                MainView.Mission.ModifyParams(WaypointID, 0, (float)MainView.UnitsConverter.SpeedToApUnits(changeAirspeedRow.Value), Single.NaN, Single.NaN, ignoreResult: false);
            });
            applyActionButton.OnCancelPressed += ((sender, e) =>
            {
                // Cancel converts wp.p2 again, so a units change after creation shows in the
                // restored value.
                changeAirspeedRow.Value = (float)MainView.UnitsConverter.SpeedToDisplayUnits(wp.p2);
                applyActionButton.Visible = false;
            });
            #endregion

            // add controls to final list to as our output. There should be an apply row to apply any recent changes to the mission element. 
            uiControls.Add(applyActionButton);
            uiControls.Add(changeAirspeedRow);

            // Return list
            return uiControls.ToArray();
        }   // UI GENERATOR
    }       // COMPONENT CLASS
}           // NAMESPACE
