/*
 * Builds editor rows for a waypoint whose command has no dedicated editor, and a mode picker for
 * VTOL transitions. In the generic editor, editing any row only reveals the hidden Apply/Cancel
 * row. Apply writes the four parameters and then a new position, and Cancel puts back the values
 * of wp as passed in. The VTOL picker writes param1 as soon as the choice changes.
 */
using DarkUI.Controls;
using Utilities;
using System.Windows.Forms;
using System;
using System.Collections.Generic;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    public static class UI_UnknownCommand
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            List<Control> res = new List<Control>();
            // The Apply/Cancel row starts hidden and any edit shows it, including altitude edits
            // through the callback passed to SingleRowAltitudeControl.
            SingleRowButtonApplyCancel applyActionButton = new SingleRowButtonApplyCancel("Apply", "Cancel", true, true) { Name = "ApplyButton", Visible = false };
            Control[] altControl = SingleRowAltitudeControl.GenerateControls(new int[] { WaypointID }, wp, () => applyActionButton.Visible = true);
            // The altitude text box is taken as the last control from SingleRowAltitudeControl; if
            // that control is not a SingleRowTextBox, the cast yields null.
            SingleRowTextBox altitudeRow = altControl[altControl.Length-1] as SingleRowTextBox;
            // Latitude, longitude and the four parameters accept any float value; no range is
            // enforced here.
            SingleRowTextBox latitudeRow = new SingleRowTextBox("Latitude:", (float)wp.lat, Single.MinValue, Single.MaxValue, 1, false);
            SingleRowTextBox longitudeRow = new SingleRowTextBox("Longitude:", (float)wp.lng, Single.MinValue, Single.MaxValue, 1, false);
            SingleRowTextBox holdParam1Row = new SingleRowTextBox("Parameter 1:", wp.p1,Single.MinValue, Single.MaxValue, 1, false);
            SingleRowTextBox holdParam2Row = new SingleRowTextBox("Parameter 2:", wp.p2, Single.MinValue, Single.MaxValue, 1, false);
            SingleRowTextBox holdParam3Row = new SingleRowTextBox("Parameter 3:", wp.p3, Single.MinValue, Single.MaxValue, 1, false);
            SingleRowTextBox holdParam4Row = new SingleRowTextBox("Parameter 4:", wp.p4, Single.MinValue, Single.MaxValue, 1, false);
            holdParam1Row.OnValueChanged += (object sender, EventArgs e) => applyActionButton.Visible = true;
            holdParam2Row.OnValueChanged += (object sender, EventArgs e) => applyActionButton.Visible = true;
            holdParam3Row.OnValueChanged += (object sender, EventArgs e) => applyActionButton.Visible = true;
            holdParam4Row.OnValueChanged += (object sender, EventArgs e) => applyActionButton.Visible = true;
            latitudeRow.OnValueChanged += (object sender, EventArgs e) => applyActionButton.Visible = true;
            longitudeRow.OnValueChanged += (object sender, EventArgs e) => applyActionButton.Visible = true;
            applyActionButton.OnApplyPressed += (object sender, EventArgs e) =>
            {
                // Parameters are written first, then the position built from the latitude,
                // longitude and altitude rows.
                MainView.Mission.ModifyParams(WaypointID, holdParam1Row.Value, holdParam2Row.Value, holdParam3Row.Value, holdParam4Row.Value, true);
                PointLatLngAlt newLoc = new PointLatLngAlt(latitudeRow.Value, longitudeRow.Value, altitudeRow.Value);
                MainView.Mission.ModifyPosition(newLoc);
            };
            applyActionButton.OnCancelPressed += (object sender, EventArgs e) =>
            {
                // Cancel restores every row from the wp passed in and hides the button again.
                altitudeRow.Value = wp.alt;
                latitudeRow.Value = (float)wp.lat;
                longitudeRow.Value = (float)wp.lng;
                holdParam1Row.Value = wp.p1;
                holdParam2Row.Value = wp.p2;
                holdParam3Row.Value = wp.p3;
                holdParam4Row.Value = wp.p4;
                applyActionButton.Visible = false;
            };
            res.Add(applyActionButton);
            res.Add(holdParam4Row);
            res.Add(holdParam3Row);
            res.Add(holdParam2Row);
            res.Add(holdParam1Row);
            res.Add(longitudeRow);
            res.Add(latitudeRow);
            res.AddRange(altControl);

            return res.ToArray();
        }
    }
    public static class UI_VtolTransitionMode
    {
        public static Control[] GenerateControls(int WaypointID, Locationwp wp)
        {
            List<Control> res = new List<Control>();
            string currentValue = "";
            // Param1 of 3 shows Copter mode and 4 shows Airplane mode; any other value shows
            // "Unknown mode", which is not one of the list's choices.
            if (wp.p1 == 3) currentValue = "Copter mode";
            else if (wp.p1 == 4) currentValue = "Airplane mode";
            else currentValue = "Unknown mode";
            SingleRowComboBox transitionModeRow = new SingleRowComboBox("Mode:", currentValue, new string[] {"Copter mode", "Airplane mode"});
            transitionModeRow.OnValueChanged += (object sender, EventArgs e) =>
            {
                // The index maps back by adding 3: index 0 writes 3 and index 1 writes 4, matching
                // the reading above.
                MainView.Mission.ModifyParam1(WaypointID, transitionModeRow.SelectedIndex + 3, false);
            };
            res.Add(transitionModeRow);
            return res.ToArray();
        }
    }
}
