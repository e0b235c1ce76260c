/*
 * Builds the altitude editor for one or more selected waypoints. Altitude edits only reveal the
 * Apply/Cancel row. Apply writes the row's altitude to every ID in WaypointID, and Cancel restores
 * wp.alt.
 */
using DarkUI.Controls;
using torsaFen.MissionStorage;
using Utilities;
using System.Windows.Forms;
using System;
using System.Collections.Generic;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_Waypoint
    {
        public static Control[] GenerateControls(int[] WaypointID, Locationwp wp)
        {
            List<Control> res = new List<Control>();
            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel("Apply", "Cancel", true, true) { Name = "ApplyButton", Visible = false };

            //Shared controls
            Control[] altControl = SingleRowAltitudeControl.GenerateControls(WaypointID, wp, () =>
            {
                applyActionButton.Visible = true;
            });
            SingleRowTextBox altitudeRow = altControl[altControl.Length - 1] as SingleRowTextBox;

            applyActionButton.OnApplyPressed += (object sender, EventArgs e) =>
            {
                for (int i = 0; i < WaypointID.Length; i++)
                    MainView.Mission.ModifyAltitude(WaypointID[i], altitudeRow.Value, true);
                // A single ForceMissionUpdate for the first ID follows all the altitude writes; an
                // empty WaypointID array skips it.
                if(WaypointID.Length > 0)
                    MainView.Mission.ForceMissionUpdate(WaypointID[0], Mission.Action.Modify);
                applyActionButton.Visible = false;
            };
            applyActionButton.OnCancelPressed += (object sender, EventArgs e) =>
            {
                // Cancel uses wp's altitude for every selected waypoint, since only one Locationwp
                // is given.
                altitudeRow.Value = wp.alt;
                applyActionButton.Visible = false;
            };
            res.Add(applyActionButton);
            res.AddRange(altControl);

            return res.ToArray();
        }
    }
}
