/*
 * Builds the editor rows for a DO_DIGICAM_CONTROL waypoint: an action combo box that writes
 * param1, plus three hidden panels of paired radio buttons that each write param2 for one action.
 * The starting action and visible panel are chosen from wp.p1, and the combo box handler later
 * hides every panel and shows the one matching the new selection. All edits go straight to
 * MainView.Mission through WaypointID.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// Class to generate a set of UI controls associated with a DO_DIGICAM_CONTROL mission command waypoint item.
    /// </summary>
    public static class UI_DoDigicamControl
    {
        /// <summary>
        /// Returns a set of UI controls for a DO_DIGICAM_CONTROL mission command.
        /// </summary>
        public static Control[] GenerateControls(int WaypointID, Utilities.Locationwp wp)
        {
            // List of controls to return
            List<Control> uiControls = new List<Control>();
            #region UI Controls

            // Recording Control Panel
            Panel recordingControlPanel = new Panel { Name = "recordingControlPanel", Dock = DockStyle.Top, Visible = false, Height = 27 };
            // Each button is checked only when p2 is exactly 1 or 0, so any other p2 shows both
            // buttons unchecked.
            RadioButton cb_rec_on = new RadioButton { Text = "Record on.", Dock = DockStyle.Right, Checked = (wp.p2 == 1) };
            RadioButton cb_rec_off = new RadioButton { Text = "Record off.", Dock = DockStyle.Right, Checked = (wp.p2 == 0) };
            // Both handlers read cb_rec_on, so they write the same value. Checking one radio
            // button unchecks its sibling in the same panel, which raises CheckedChanged on both
            // and calls ModifyParam2 twice with that value.
            cb_rec_on.CheckedChanged += new EventHandler((_sender, _e) => MainView.Mission.ModifyParam2(WaypointID, (cb_rec_on.Checked) ? 1 : 0));
            cb_rec_off.CheckedChanged += new EventHandler((_sender, _e) => MainView.Mission.ModifyParam2(WaypointID, (cb_rec_on.Checked) ? 1 : 0));
            recordingControlPanel.Controls.Add(cb_rec_on);
            recordingControlPanel.Controls.Add(cb_rec_off);

            // IrStatus Control Panel
            Panel IrStatusControlPanel = new Panel { Name = "IrStatusControlPanel", Dock = DockStyle.Top, Visible = false, Height = 27 };
            // Day mode stands for p2 = 0 and IR mode for p2 = 1; both handlers derive the value
            // from cb_dayMode alone.
            RadioButton cb_dayMode = new RadioButton { Text = "Day mode.", Dock = DockStyle.Right, Checked = (wp.p2 == 0) };
            RadioButton cb_irMode = new RadioButton { Text = "IR mode.", Dock = DockStyle.Right, Checked = (wp.p2 == 1) };
            cb_dayMode.CheckedChanged += new EventHandler((_sender, _e) => MainView.Mission.ModifyParam2(WaypointID, (cb_dayMode.Checked) ? 0 : 1));
            cb_irMode.CheckedChanged += new EventHandler((_sender, _e) => MainView.Mission.ModifyParam2(WaypointID, (cb_dayMode.Checked) ? 0 : 1));
            IrStatusControlPanel.Controls.Add(cb_dayMode);
            IrStatusControlPanel.Controls.Add(cb_irMode);

            // ChangeCamMode Control Panel
            Panel ChangeCamModeControlPanel = new Panel { Name = "ChangeCamModeControlPanel", Dock = DockStyle.Top, Visible = false, Height = 27 };
            // Pilot is checked for any non-zero p2 and Stow only for 0. Selecting Pilot writes -35
            // rather than the value that was loaded.
            RadioButton cb_pilotMode = new RadioButton { Text = "Pilot", Dock = DockStyle.Right, Checked = (wp.p2 != 0) };
            RadioButton cb_stowMode = new RadioButton { Text = "Stow", Dock = DockStyle.Right, Checked = (wp.p2 == 0) };
            cb_pilotMode.CheckedChanged += new EventHandler((_sender, _e) => MainView.Mission.ModifyParam2(WaypointID, (cb_pilotMode.Checked) ? -35 : 0));
            cb_stowMode.CheckedChanged += new EventHandler((_sender, _e) => MainView.Mission.ModifyParam2(WaypointID, (cb_pilotMode.Checked) ? -35 : 0));
            ChangeCamModeControlPanel.Controls.Add(cb_pilotMode);
            ChangeCamModeControlPanel.Controls.Add(cb_stowMode);

            // DoDigicamControl Action Type
            string[] possibleActions = new string[] { "Trigger camera", "Recording control", "IR status Day/Night", "Change camera mode" };
            // The switch compares the float p1 exactly. For example, p1 = 3 gives index 2 and
            // shows the IR panel, while an unlisted p1 such as 5 shows "Trigger camera" with no
            // panel and leaves param1 unchanged until the user picks an action.
            int selectedIndex = 0;
            switch (wp.p1)
            {
                case 0f:  // 0, trigger camera
                    selectedIndex = 0;
                    break;
                case 2f:  // 2, recording control
                    selectedIndex = 1;
                    recordingControlPanel.Visible = true;
                    break;
                case 3f:  // 3, day night control
                    selectedIndex = 2;
                    IrStatusControlPanel.Visible = true;
                    break;
                case 26f:  // 26, change camera mode
                    selectedIndex = 3;
                    ChangeCamModeControlPanel.Visible = true;
                    break;
                default:  // Unknown
                    selectedIndex = 0;
                    break;
            }
            // The action name is passed only as display text, so SelectedValue stays null until an
            // item is actually chosen.
            SingleRowComboBox ActionType = new SingleRowComboBox("Action:", ((selectedIndex >= 0) && (selectedIndex < possibleActions.Length)) ? possibleActions[selectedIndex] : "Not Set", possibleActions);
            #region ActionType - Value change event handler
            ActionType.OnValueChanged += ((sender, e) =>
            {
                // Hiding every panel first ensures at most one panel is visible after any change.
                recordingControlPanel.Visible = false;
                IrStatusControlPanel.Visible = false;
                ChangeCamModeControlPanel.Visible = false;
                // Typed text that matches no item gives a null SelectedValue, so no case runs and
                // all panels stay hidden.
                switch (ActionType.SelectedValue)
                {
                    // Trigger pic
                    case "Trigger camera":
                        // 1,0 to match default location opts
                        MainView.Mission.ModifyPosition(WaypointID, new PointLatLngAlt(1, 0, 0), history: true, ignoreResult: true);
                        // The position call ignores its result, and only this second call, which
                        // zeroes all four params, reports one.
                        MainView.Mission.ModifyParams(WaypointID, 0, 0, 0, 0, ignoreResult: false);
                        break;
                    case "Recording control":
                        recordingControlPanel.Visible = true;
                        // Only param1 changes here; param2 keeps its earlier value, and the
                        // panel's radio buttons are not reset.
                        MainView.Mission.ModifyParam1(WaypointID, 2, ignoreResult: false);
                        break;
                    case "IR status Day/Night":
                        IrStatusControlPanel.Visible = true;
                        MainView.Mission.ModifyParam1(WaypointID, 3, ignoreResult: false);
                        break;
                    case "Change camera mode":
                        ChangeCamModeControlPanel.Visible = true;
                        MainView.Mission.ModifyParam1(WaypointID, 26, ignoreResult: false);
                        break;
                }
            });
            #endregion
            #endregion
            // Add controls to final list
            uiControls.Add(ChangeCamModeControlPanel);
            // The panels are added before ActionType, and the returned array keeps this order.
            uiControls.Add(IrStatusControlPanel);
            uiControls.Add(recordingControlPanel);
            uiControls.Add(ActionType);
            // Return list
            return uiControls.ToArray();
        }   // END UI GENERATOR
    }       // END COMPONENT CLASS
}           // END NAMESPACE
