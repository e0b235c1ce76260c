using System;
using System.Collections.Generic;
using System.Windows.Forms;
using torsaFen.MissionStorage;
using torsaFen.SeldaTra;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Class to generation a set of UI controls associated with a CorridorMissionItem.
    /// </summary>
    public static class UI_CorridorGrid
    {
        /// <summary>
        /// Returns a set of UI controls for CorridorMissionItem operations.
        /// </summary>
        public static Control[] GenerateControls(int WaypointID, MissionStorage.CorridorMissionItem cGrid)
        {
            // List of controls to return
            List<Control> uiControls = new List<Control>();

            // Altitude
            SingleRowTextBox corridorAltitude = new SingleRowTextBox(
                cGrid.frame == (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT ? "Altitude Relative (m):" : "Altitude Absolute (m):",
                (float)cGrid.Altitude, 0, float.MaxValue, 10, false);
            // Allow the user to also set the frame choice for the mission takeoff altitude
            //  Create the menu with the two available choices
            corridorAltitude.LabelContextMenu = new ContextMenu();
            // Picking a frame changes both the corridor item and the stored waypoint, then
            // relabels the row from cGrid.frame, so the label always matches the frame just set.
            MenuItem absItem = new MenuItem("Absolute");
            MenuItem relItem = new MenuItem("Relative");
            //  Create the menu handlers
            absItem.Click += ((s, e) =>
            {
                cGrid.frame = (int)MAVLink.MAV_FRAME.GLOBAL;
                // With ignoreResult false the mission acts on the result of this frame change.
                MainView.Mission.ModifyWaypointFrame(WaypointID, MAVLink.MAV_FRAME.GLOBAL, ignoreResult: false);
                corridorAltitude.LabelText = (cGrid.frame == (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT ? "Altitude Relative (m):" : "Altitude Absolute (m):");
            });
            relItem.Click += ((s, e) =>
            {
                cGrid.frame = (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT;
                MainView.Mission.ModifyWaypointFrame(WaypointID, MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT, ignoreResult: false);
                corridorAltitude.LabelText = (cGrid.frame == (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT ? "Altitude Relative (m):" : "Altitude Absolute (m):");
            });
            //  Attach menu items to the context menu object
            corridorAltitude.LabelContextMenu.MenuItems.AddRange(new MenuItem[] { absItem, relItem });
            // Altitude value change event handler
            corridorAltitude.OnValueChanged += ((sender, e) =>
            {
                // Altitude is used as typed with no unit conversion, unlike the distance rows
                // below.
                cGrid.Altitude = corridorAltitude.Value;
                // Apply new settings to the field
                cGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            });
            // Spacing
            SingleRowTextBox corridorSpacingRow = new SingleRowTextBox(
                "Spacing (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Spacing),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(1),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10));
            // Trigger distance
            SingleRowTextBox corridorTriggerDistanceRow = new SingleRowTextBox(
                "Trigger distance (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.TrigDist),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(1),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10));
            // Width
            SingleRowTextBox corridorWidthRow = new SingleRowTextBox(
                "Width (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Width),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(1),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10));
            // Adjust Turnaround distance buffer 0-100000m
            SingleRowTextBox corridorTurnaroundRow = new SingleRowTextBox("Turnaround (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Overshoot),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(0),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10));
            // Camera sensor presets
            SingleRowComboBox cameraPreset = new SingleRowComboBox("Camera preset", cGrid.Camera.CameraPresetName.Length > 0 ? cGrid.Camera.CameraPresetName : "Not Set", CameraPreset.GetInstance().GetCameraPresets());
            // Sidelap
            SingleRowTextBox corridorSidelap = new SingleRowTextBox("Sidelap %:", cGrid.Camera.Sidelap, 0, 100, 1);
            // Overlap
            SingleRowTextBox corridorOverlap = new SingleRowTextBox("Overlap %:", cGrid.Camera.Overlap, 0, 100, 1);
            // Corridor type
            Panel corridorTypePanel = new Panel { Dock = DockStyle.Top, Height = 27, Padding = new Padding(3) };
            corridorTypePanel.Controls.Add(new Label { Text = "Corridor type:", AutoSize = true, Location = new System.Drawing.Point(6, 7) });
            CheckBox corridorTypeCB = new CheckBox
            {
                Checked = cGrid.isGrid,
                Dock = DockStyle.Right,
                Width = 110,
                Text = "Grid Mode"
            };
            corridorTypePanel.Controls.Add(corridorTypeCB);
            // Swap start point
            SingleRowButton corridorSwapStartPoint = new SingleRowButton("Swap start point", true);

            #region Value change event handler defenitions
            // Corridor type
            corridorTypeCB.CheckedChanged += ((sender, e) =>
            {
                // Spacing is only editable in grid mode, so the spacing row is enabled and
                // disabled with this box.
                cGrid.isGrid = ((CheckBox)sender).Checked;
                // Spacing is irrelevant for corridor type
                corridorSpacingRow.Enabled = corridorTypeCB.Checked;
                // Apply new settings to the field
                cGrid.Update();

                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            });
            // Corridor spacing
            corridorSpacingRow.OnValueChanged += ((sender, e) =>
            {
                // A zero or negative spacing is ignored, leaving the previous spacing and the
                // mission unchanged.
                if (corridorSpacingRow.Value > 0)
                {
                    cGrid.Spacing = MainView.UnitsConverter.DistanceToApUnits(corridorSpacingRow.Value);
                    // Apply new settings to the field
                    cGrid.Update();
                    MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
                }
            });
            // Corridor trigger distance
            corridorTriggerDistanceRow.OnValueChanged += ((sender, e) =>
            {
                // Trigger distance changes the corridor, but the mission is not refreshed here.
                cGrid.TrigDist = MainView.UnitsConverter.DistanceToApUnits(corridorTriggerDistanceRow.Value);
                // Apply new settings to the field
                cGrid.Update();
                // No need to Force Update the mission as it has no direct effect on it
            });
            // Corridor width
            corridorWidthRow.OnValueChanged += ((sender, e) =>
            {
                cGrid.Width = MainView.UnitsConverter.DistanceToApUnits(corridorWidthRow.Value);
                // Apply new settings to the field
                cGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            });
            // Corridor turnaround
            corridorTurnaroundRow.OnValueChanged += ((sender, e) =>
            {
                cGrid.Overshoot = MainView.UnitsConverter.DistanceToApUnits(corridorTurnaroundRow.Value);
                // Apply new settings to the field
                cGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            });
            // Camera sensor selection
            cameraPreset.OnValueChanged += ((sender, e) =>
            {
                // When nothing is selected, the preset name is kept but camera settings are still
                // recomputed.
                if (cameraPreset.SelectedValue != null)
                    cGrid.Camera.CameraPresetName = cameraPreset.SelectedValue;
                // (Tentatively) update camera settings
                cGrid.UpdateCameraSettings();
                // Reflect change on UI
                corridorSpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Spacing);
                // Writes the recomputed spacing and trigger distance back to the rows, in display
                // units as in the constructors.
                corridorTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.TrigDist);
                // Apply camera settings to corridor
                cGrid.Update();

                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            });
            // Corridor sidelap
            corridorSidelap.OnValueChanged += ((sender, e) =>
            {
                // Both sidelap and overlap are copied so the camera update always sees the pair as
                // shown, whichever one changed.
                cGrid.Camera.Sidelap = (int)corridorSidelap.Value;
                // Force sidelap + overlap conditions
                cGrid.Camera.Overlap = (int)corridorOverlap.Value;
                // (Tentatively) update camera settings
                cGrid.UpdateCameraSettings();
                // Reflect change on UI
                corridorSpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Spacing);
                corridorTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.TrigDist);
                // Update settings
                cGrid.Update();

                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            });
            // Corridor overlap
            corridorOverlap.OnValueChanged += ((sender, e) =>
            {
                // Force sidelap + overlap conditions
                cGrid.Camera.Sidelap = (int)corridorSidelap.Value;
                // Both values are copied for the same reason as in the sidelap handler.
                cGrid.Camera.Overlap = (int)corridorOverlap.Value;
                // (Tentatively) update camera settings
                cGrid.UpdateCameraSettings();
                // Reflect change on UI
                corridorSpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.Spacing);
                corridorTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(cGrid.TrigDist);
                // Update settings
                cGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            });
            // Swap corridor start point
            corridorSwapStartPoint.OnPressed += ((sender, e) =>
            {
                // Swaps the start point, then rebuilds the corridor before the mission refresh so
                // the new path is sent.
                cGrid.SwitchGridStartPoint();
                cGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            });
            #endregion Value change event handler definitions
            // Add controls to final list
            uiControls.Add(corridorSidelap);
            // Rows dock to the top, so the last one added shows first; the altitude row, added
            // last, appears at the top.
            uiControls.Add(corridorOverlap);
            uiControls.Add(cameraPreset);
            uiControls.Add(corridorSwapStartPoint);
            uiControls.Add(corridorTypePanel);
            uiControls.Add(corridorTurnaroundRow);
            uiControls.Add(corridorWidthRow);
            uiControls.Add(corridorTriggerDistanceRow);
            uiControls.Add(corridorSpacingRow);
            uiControls.Add(corridorAltitude);

            // Return list
            return uiControls.ToArray();
        }   // GenerateControls
    }       // Component class
}           // Namespace
