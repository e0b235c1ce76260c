using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Class to generate a set of UI controls associated with a DO_JUMP mission command waypoint item.
    /// </summary>
    public static class UI_DoJump
    {
        /// <summary>
        /// Returns a set of UI controls for a DO_JUMP mission command.
        /// </summary>
        public static Control[] GenerateControls(int WaypointID, Utilities.Locationwp wp)
        {
            // List of controls to return
            List<Control> uiControls = new List<Control>();

            // Temp apply row
            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel
                ("Apply", "Cancel", true, true)
            {
                Name = "ApplyButton",
                Visible = false
            };
            // Target waypoint ID
            SingleRowTextBox waypointIdRow = new SingleRowTextBox("Jump to waypoint #:", wp.p1 + 1, 1, MainView.Mission.WaypointCount - 1, 1);
            // Repeat number of times
            SingleRowTextBox repeatRow = new SingleRowTextBox("Repeat times:", wp.p2, 1, 100, 1);

            #region Value change event handler defenitions
            // Bind a value change event
            waypointIdRow.OnValueChanged += ((sender, e) =>
            {
                applyActionButton.Visible = true;
            });
            repeatRow.OnValueChanged += ((sender, e) =>
            {
                applyActionButton.Visible = true;
            });

            applyActionButton.OnApplyPressed += ((sender, e) =>
            {
                // Two separate writes, NaN leaving the other params alone. The first ignores its
                // result, so only the repeat write is reported.
                MainView.Mission.ModifyParams(WaypointID, waypointIdRow.Value - 1, Single.NaN, Single.NaN, Single.NaN, ignoreResult: true);
                MainView.Mission.ModifyParams(WaypointID, Single.NaN, repeatRow.Value, Single.NaN, Single.NaN, ignoreResult: false);
            });
            applyActionButton.OnCancelPressed += ((sender, e) =>
            {
                // Cancel restores the one-based target and the repeat count from wp as passed in.
                waypointIdRow.Value = wp.p1 + 1;
                repeatRow.Value = wp.p2;
                applyActionButton.Visible = false;
            });
            #endregion
            // Add controls to final list
            uiControls.Add(applyActionButton);
            // Added in reverse so the target row appears above the repeat row.
            uiControls.Add(repeatRow);
            uiControls.Add(waypointIdRow);

            // Return list
            return uiControls.ToArray();
        }   // END UI GENERATOR
    }       // END COMPONENT CLASS
}           // END NAMESPACE
