/*
 * Builds the editor rows for one survey-grid mission item and ties every row back to the
 * SurveyMissionItem it was built from. Each handler writes the edited value into sGrid, calls
 * sGrid.Update, then calls MainView.Mission.ForceMissionUpdate with Modify for WaypointID. Camera,
 * overlap and altitude edits first run UpdateCameraSettings and refresh the ground-resolution
 * readouts and the spacing and trigger rows from sGrid. Distance rows show values through
 * MainView.UnitsConverter and convert them back to AP units when edited. The handlers hold sGrid
 * and the rows in closures, so the returned controls stay bound to this item.
 */
using DarkUI.Controls;
using torsaFen.MissionStorage;
using Utilities;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using torsaFen.SeldaTra;
using torsaFen.Forms.CustomControls;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Static factory with no state of its own; all state lives in sGrid and in the closures made
    /// by GenerateControls.
    /// </summary>
    public static class UI_SurveyGrid
    {
        /// <summary>
        /// Returns a fresh set of rows on each call, and each call wires handlers to its own rows
        /// only, so building twice for the same sGrid gives two independent sets that both write to
        /// it.
        /// </summary>
        public static Control[] GenerateControls(int WaypointID, SurveyMissionItem sGrid)
        {
            List<Control> res = new List<Control>();
            // Read-only readouts of sGrid.GroundRes, with two decimals for GSD and one for width
            // and height; only the camera, overlap and altitude handlers rewrite them.
            SingleRowTable GroundSampling = new SingleRowTable("Ground Sampling(cm/pix):", sGrid.GroundRes.GSD_CM.ToString("0.00"));
            SingleRowTable GroundResWidth = new SingleRowTable("GroundRes Width(m):", sGrid.GroundRes.GroundResWidth.ToString("0.0"));
            SingleRowTable GroundResHeight = new SingleRowTable("GroundRes Height(m):", sGrid.GroundRes.GroundResHeight.ToString("0.0"));
            // GLOBAL_RELATIVE_ALT reads as relative altitude; any other frame reads as absolute, or as
            // height over terrain when terrain following is on. The same label rule is repeated in
            // the three menu handlers and must stay in step with this one.
            SingleRowTextBox surveyAltitude = new SingleRowTextBox(sGrid.frame == (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT ? "Altitude Relative (m):" : sGrid.doTerrainFollowing ? "Over Terrain (m):" : "Altitude Absolute (m):", (float)sGrid.Altitude, 10, float.MaxValue, 10, false);
            // Both altitude rows have a minimum of 10 and a step of 10; the second row uses the
            // same label rule with a 2 in the text.
            SingleRowTextBox surveyAltitude2 = new SingleRowTextBox(sGrid.frame == (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT ? "Altitude2 Relative (m):" : sGrid.doTerrainFollowing ? "Over Terrain2 (m):" : "Altitude2 Absolute (m):", (float)sGrid.Altitude2, 10, float.MaxValue, 10, false);
            // A height of 27 shows the second altitude row and 0 hides it, so the row appears only
            // when the cross pattern is on; the cross-pattern handler repeats this rule.
            surveyAltitude2.Height = sGrid.DoCrosspattern ? 27 : 0;
            // Angle is limited to 0 to 359 degrees and stored in sGrid as raw degrees, with no
            // unit conversion.
            SingleRowTextBox surveyAngleRow = new SingleRowTextBox("Angle (deg):", (float)sGrid.Angle, 0, 359, 10, false);
            // The limits are 1 and 100000 AP distance units and the step is 10, each converted to
            // display units, so the range follows the selected unit system; the handler converts
            // the value back with DistanceToApUnits.
            SingleRowTextBox surveySpacingRow = new SingleRowTextBox("Spacing (" + MainView.UnitsConverter.GetDistanceUnits + "):", 
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(1), 
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10),
                true);
            SingleRowTextBox surveyTriggerDistanceRow = new SingleRowTextBox("Trigger distance (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.TrigDist), 
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(1), 
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10), true);
            // Turnaround uses the same converted limits and step as spacing and is stored in sGrid
            // as Overshoot.
            SingleRowTextBox surveyTurnaroundDistanceRow = new SingleRowTextBox("Turnaround (" + MainView.UnitsConverter.GetDistanceUnits + "):",
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Overshoot),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(1),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(100000),
                (float)MainView.UnitsConverter.DistanceToDisplayUnits(10), true);
            // Lane separation is a plain count from 0 to 30 with no unit conversion; the handler
            // truncates it to int, so 2.7 is stored as 2.
            SingleRowTextBox surveySeparationRow = new SingleRowTextBox("Lane separation:",
                sGrid.LaneSeparation, 
                0, 30, 1, true);
            // An empty preset name shows as "Not Set"; the choices come from the shared
            // CameraPreset instance.
            SingleRowComboBox cameraPreset = new SingleRowComboBox("Camera preset", 
                sGrid.Camera.CameraPresetName.Length > 0 ? sGrid.Camera.CameraPresetName : "Not Set", 
                CameraPreset.GetInstance().GetCameraPresets());
            // Sidelap and overlap are percentages from 0 to 100, truncated to int when stored.
            SingleRowTextBox surveySidelap = new SingleRowTextBox("Sidelap %:", 
                sGrid.Camera.Sidelap, 
                0, 100, 1, true);
            SingleRowTextBox surveyOverlap = new SingleRowTextBox("Overlap %:", 
                sGrid.Camera.Overlap, 
                0, 100, 1, true);
            SingleRowButton surveySwapButton = new SingleRowButton("Swap start point", true);
            SingleRowCheckBox footprintDrawRow = new SingleRowCheckBox("Helper: ", "Draw footprints", sGrid.CalculateFootPrints);
            SingleRowCheckBox doCrossFlight = new SingleRowCheckBox("Cross pattern: ", "Enable", sGrid.DoCrosspattern);

            // One menu serves both altitude labels, so picking a frame from either row relabels
            // both rows.
            var optionsMenu = new ContextMenu();
            surveyAltitude.LabelContextMenu = optionsMenu;
            surveyAltitude2.LabelContextMenu = optionsMenu;
            var menuAbsolute = new MenuItem("Absolute");
            var menuRelative = new MenuItem("Relative");
            var menuTerrain = new MenuItem("Terrain");

            // Each frame handler sets sGrid and the stored waypoint to the same frame, then
            // recomputes both labels from sGrid using the constructor's rule.
            menuAbsolute.Click += (s, e) =>
            {
                sGrid.doTerrainFollowing = false;
                sGrid.frame = (int)MAVLink.MAV_FRAME.GLOBAL;
                MainView.Mission.ModifyWaypointFrame(WaypointID, MAVLink.MAV_FRAME.GLOBAL, false);
                surveyAltitude.LabelText = (sGrid.frame == (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT ? "Altitude Relative (m):" : sGrid.doTerrainFollowing ? "Over Terrain (m):" : "Altitude Absolute (m):");
                surveyAltitude2.LabelText = (sGrid.frame == (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT ? "Altitude2 Relative (m):" : sGrid.doTerrainFollowing ? "Over Terrain2 (m):" : "Altitude2 Absolute (m):");
            };

            menuRelative.Click += (s, e) =>
            {
                // Relative is the only choice that sets the frame to GLOBAL_RELATIVE_ALT; the
                // other two choices set it back to GLOBAL.
                sGrid.doTerrainFollowing = false;
                sGrid.frame = (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT;
                MainView.Mission.ModifyWaypointFrame(WaypointID, MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT, false);
                surveyAltitude.LabelText = (sGrid.frame == (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT ? "Altitude Relative (m):" : sGrid.doTerrainFollowing ? "Over Terrain (m):" : "Altitude Absolute (m):");
                surveyAltitude2.LabelText = (sGrid.frame == (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT ? "Altitude2 Relative (m):" : sGrid.doTerrainFollowing ? "Over Terrain2 (m):" : "Altitude2 Absolute (m):");
            };

            // Terrain uses the GLOBAL frame, like Absolute; only doTerrainFollowing tells them
            // apart, which is why the label rule checks that flag after the frame.
            menuTerrain.Click += (s, e) =>
            {
                sGrid.doTerrainFollowing = true;
                sGrid.frame = (int)MAVLink.MAV_FRAME.GLOBAL;
                MainView.Mission.ModifyWaypointFrame(WaypointID, MAVLink.MAV_FRAME.GLOBAL, false);
                surveyAltitude.LabelText = (sGrid.frame == (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT ? "Altitude Relative (m):" : sGrid.doTerrainFollowing ? "Over Terrain (m):" : "Altitude Absolute (m):");
                surveyAltitude2.LabelText = (sGrid.frame == (int)MAVLink.MAV_FRAME.GLOBAL_RELATIVE_ALT ? "Altitude2 Relative (m):" : sGrid.doTerrainFollowing ? "Over Terrain2 (m):" : "Altitude2 Absolute (m):");
            };
            optionsMenu.MenuItems.AddRange(new MenuItem[] { menuAbsolute, menuRelative, menuTerrain });

            //Action events
            surveyAngleRow.OnValueChanged += (object sender, System.EventArgs e) =>
            {
                // Angle edits change only the grid, so no camera recalculation or readout refresh
                // runs here.
                sGrid.Angle = surveyAngleRow.Value;
                // In every handler sGrid.Update runs before ForceMissionUpdate, so the mission
                // update follows the grid rebuild.
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            surveySpacingRow.OnValueChanged += (object sender, System.EventArgs e) => 
            { 
                // A zero or negative spacing is ignored: sGrid keeps its previous spacing and no
                // mission update is sent.
                if(surveySpacingRow.Value > 0) {
                    sGrid.Spacing = (float)MainView.UnitsConverter.DistanceToApUnits(surveySpacingRow.Value);
                    sGrid.Update(); 
                    MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
                } 
            };
            surveyTriggerDistanceRow.OnValueChanged += (object sender, System.EventArgs e) => 
            { 
                // Unlike spacing, trigger distance has no positive check; any value the row
                // accepts is converted and stored.
                sGrid.TrigDist = (float)MainView.UnitsConverter.DistanceToApUnits(surveyTriggerDistanceRow.Value); 
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            surveyTurnaroundDistanceRow.OnValueChanged += (object sender, System.EventArgs e) =>
            {
                sGrid.Overshoot = (float)MainView.UnitsConverter.DistanceToApUnits(surveyTurnaroundDistanceRow.Value);
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            surveySeparationRow.OnValueChanged += (object sender, System.EventArgs e) =>
            {
                sGrid.LaneSeparation = (int)surveySeparationRow.Value;
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            cameraPreset.OnValueChanged += (object sender, System.EventArgs e) =>
            {
                // A null selection keeps the previous preset name, but the camera settings are
                // still recalculated and the mission is still updated.
                if(cameraPreset.SelectedValue != null) sGrid.Camera.CameraPresetName = cameraPreset.SelectedValue;
                // The readouts below are read after UpdateCameraSettings, so they show whatever
                // GroundRes, Spacing and TrigDist values it leaves in sGrid.
                sGrid.UpdateCameraSettings();
                //Update controls
                GroundSampling.Value = sGrid.GroundRes.GSD_CM.ToString("0.00");
                GroundResHeight.Value = sGrid.GroundRes.GroundResHeight.ToString("0.0");
                GroundResWidth.Value = sGrid.GroundRes.GroundResWidth.ToString("0.0");
                // These rows show sGrid values in display units, as in their constructors.
                surveySpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing);
                surveyTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.TrigDist);
                //Update Mission
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            surveySidelap.OnValueChanged += (object sender, System.EventArgs e) =>
            {
                // Both percentages are read from their rows on an edit of either one, so sGrid
                // always receives the current value of both.
                sGrid.Camera.Sidelap = (int)surveySidelap.Value;
                sGrid.Camera.Overlap = (int)surveyOverlap.Value;
                sGrid.UpdateCameraSettings();
                //Update controls
                GroundSampling.Value = sGrid.GroundRes.GSD_CM.ToString("0.00");
                GroundResHeight.Value = sGrid.GroundRes.GroundResHeight.ToString("0.0");
                GroundResWidth.Value = sGrid.GroundRes.GroundResWidth.ToString("0.0");
                surveyTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.TrigDist);
                surveySpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing);
                //Update Mission
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            // Same as the sidelap handler: both percentages are copied before the recalculation.
            surveyOverlap.OnValueChanged += (object sender, System.EventArgs e) =>
            {
                sGrid.Camera.Sidelap = (int)surveySidelap.Value;
                sGrid.Camera.Overlap = (int)surveyOverlap.Value;
                sGrid.UpdateCameraSettings();
                //Update controls
                GroundSampling.Value = sGrid.GroundRes.GSD_CM.ToString("0.00");
                GroundResHeight.Value = sGrid.GroundRes.GroundResHeight.ToString("0.0");
                GroundResWidth.Value = sGrid.GroundRes.GroundResWidth.ToString("0.0");
                surveyTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.TrigDist);
                surveySpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing);
                //Update Mission
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            // Altitude edits run the same camera recalculation and readout refresh as the camera
            // rows; the frame and the labels stay unchanged.
            surveyAltitude.OnValueChanged += (object sender, System.EventArgs e) =>
            {
                sGrid.Altitude = surveyAltitude.Value;
                sGrid.UpdateCameraSettings();
                //Update controls
                GroundSampling.Value = sGrid.GroundRes.GSD_CM.ToString("0.00");
                GroundResHeight.Value = sGrid.GroundRes.GroundResHeight.ToString("0.0");
                GroundResWidth.Value = sGrid.GroundRes.GroundResWidth.ToString("0.0");
                surveyTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.TrigDist);
                surveySpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing);
                //Update Mission
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            surveyAltitude2.OnValueChanged += (object sender, System.EventArgs e) =>
            {
                // The second altitude runs the same recalculation and refresh as the first.
                sGrid.Altitude2 = surveyAltitude2.Value;
                sGrid.UpdateCameraSettings();
                //Update controls
                GroundSampling.Value = sGrid.GroundRes.GSD_CM.ToString("0.00");
                GroundResHeight.Value = sGrid.GroundRes.GroundResHeight.ToString("0.0");
                GroundResWidth.Value = sGrid.GroundRes.GroundResWidth.ToString("0.0");
                surveyTriggerDistanceRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.TrigDist);
                surveySpacingRow.Value = (float)MainView.UnitsConverter.DistanceToDisplayUnits(sGrid.Spacing);
                //Update Mission
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            surveySwapButton.OnPressed += (object sender, System.EventArgs e) =>
            {
                // Swapping changes only where the grid starts; Update then rebuilds the grid.
                sGrid.SwitchGridStartPoint();
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            footprintDrawRow.OnValueChanged += (object sender, System.EventArgs e) =>
            {
                // Only the flag is stored; no camera recalculation runs for this row.
                sGrid.CalculateFootPrints = footprintDrawRow.IsChecked;
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };
            doCrossFlight.OnValueChanged += (sender, e) =>
            {
                sGrid.DoCrosspattern = doCrossFlight.IsChecked;
                // Showing or hiding the second altitude row here keeps it in step with the
                // checkbox, using the same rule as at construction.
                surveyAltitude2.Height = sGrid.DoCrosspattern ? 27 : 0;
                sGrid.Update();
                MainView.Mission.ForceMissionUpdate(WaypointID, Mission.Action.Modify);
            };

            //Add results
            res.Add(GroundSampling);
            res.Add(GroundResWidth);
            res.Add(GroundResHeight);
            res.Add(surveySidelap);
            res.Add(surveyOverlap);
            res.Add(cameraPreset);
            res.Add(footprintDrawRow);
            res.Add(doCrossFlight);
            res.Add(surveySwapButton);
            res.Add(surveySeparationRow);
            res.Add(surveyTurnaroundDistanceRow);
            res.Add(surveyTriggerDistanceRow);
            res.Add(surveySpacingRow);
            res.Add(surveyAngleRow);
            res.Add(surveyAltitude2);
            // The order of res is the order the caller receives, with the readouts first and the
            // altitude rows last.
            res.Add(surveyAltitude);
            return res.ToArray();
        }
    }
}
