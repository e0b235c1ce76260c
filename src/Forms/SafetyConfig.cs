/*
 * A docking panel that loads the vehicle's safety parameters from the shared parameter table on
 * MainView.MavInterface.MAV.param and shows them in radio-button groups and text boxes, then
 * writes the edited values back with setParam. The constructor runs in a fixed order: it builds
 * the controls, requests the needed parameters, fills the controls with UpdateUI, wires the
 * enable/disable handlers and attaches the tooltips. On Apply, each text value goes through
 * ValidateFields, which colours a bad box orange and clears the shared allTestsPassed flag. A bad
 * field is skipped, but every other value is still sent, and the panel closes only when every
 * check passes. Each radio group stores its choice as the option's position, counted from zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using DarkUI.Controls;
using DarkUI.Docking;
using DarkUI.Forms;

namespace torsaFen.Forms
{
    /// <summary>
    /// Shows the safety parameters as a docked document and has no public members except the
    /// constructor.
    /// </summary>
    internal class SafetyConfig : DarkDocument
    {
        private GroupBox groupBox1;
        /// <summary>
        /// Shows BAT_EMERGEN_THR as a whole percentage; the parameter itself is a fraction.
        /// </summary>
        private DarkUI.Controls.DarkTextBox TB_BatteryEmergency;
        private DarkUI.Controls.DarkTextBox TB_BatteryFailsafe;
        /// <summary>
        /// Shows BAT_LOW_THR as a percentage, converted the same way as the emergency and failsafe
        /// boxes.
        /// </summary>
        private DarkUI.Controls.DarkTextBox TB_BatteryWarn;
        private DarkUI.Controls.DarkLabel darkLabel4;
        private DarkUI.Controls.DarkLabel darkLabel3;
        private DarkUI.Controls.DarkLabel darkLabel2;
        private GroupBox groupBox2;
        /// <summary>
        /// Takes the RC loss timeout in seconds; it is disabled while RCLossOption_1 is checked.
        /// </summary>
        private DarkUI.Controls.DarkTextBox TB_RcLossTimeout;
        private DarkUI.Controls.DarkLabel darkLabel6;
        private GroupBox groupBox3;
        private GroupBox groupBox4;
        private GroupBox groupBox5;
        /// <summary>
        /// Takes the data-link loss timeout in seconds; it is disabled while TelemetryLossOption_1
        /// is checked.
        /// </summary>
        private DarkUI.Controls.DarkTextBox TB_DataLinkLossTimeout;
        private DarkUI.Controls.DarkLabel darkLabel7;
        private DarkUI.Controls.DarkTextBox TB_GeofenceAltitude;
        private DarkUI.Controls.DarkTextBox TB_GeofenceRadius;
        private DarkUI.Controls.DarkTextBox TB_RTL_LoiterAltitude;
        private DarkUI.Controls.DarkLabel darkLabel13;
        private DarkUI.Controls.DarkTextBox TB_RTL_Altitude;
        private DarkUI.Controls.DarkLabel darkLabel10;
        private DarkUI.Controls.DarkButton BTN_ApplySettings;
        private DarkUI.Controls.DarkButton BTN_Close;
        /// <summary>
        /// RTL_Type0 through RTL_Type3 stand for RTL_TYPE values 0 to 3, and RTL_Type0 is also the
        /// choice for any other value.
        /// </summary>
        private DarkRadioButton RTL_Type0;
        private DarkRadioButton RTL_Type1;
        /// <summary>
        /// In each LowBatteryOption, RCLossOption, TelemetryLossOption and GeoBreachOption group,
        /// option _N stands for parameter value N-1.
        /// </summary>
        private DarkRadioButton LowBatteryOption_2;
        private DarkRadioButton LowBatteryOption_1;
        private DarkRadioButton RCLossOption_1;
        private DarkRadioButton LowBatteryOption_3;
        private DarkRadioButton LowBatteryOption_4;
        private DarkRadioButton RCLossOption_4;
        private DarkRadioButton RCLossOption_3;
        private DarkRadioButton RCLossOption_2;
        private DarkRadioButton TelemetryLossOption_4;
        private DarkRadioButton TelemetryLossOption_3;
        private DarkRadioButton TelemetryLossOption_2;
        private DarkRadioButton TelemetryLossOption_1;
        private DarkRadioButton GeoBreachOption_4;
        private DarkRadioButton GeoBreachOption_3;
        private DarkRadioButton GeoBreachOption_2;
        private DarkRadioButton GeoBreachOption_1;
        private DarkUI.Controls.DarkLabel darkLabel5;
        private DarkUI.Controls.DarkLabel darkLabel1;
        /// <summary>
        /// Each ToolTipIcon is a question-mark picture whose hover text is set in SetTooltips; the
        /// icons are numbered by creation, not by position on screen.
        /// </summary>
        private PictureBox ToolTipIcon_1;
        private PictureBox ToolTipIcon_2;
        private PictureBox ToolTipIcon_3;
        private PictureBox ToolTipIcon_4;
        private PictureBox ToolTipIcon_5;
        private PictureBox ToolTipIcon_6;
        private PictureBox ToolTipIcon_7;
        private PictureBox ToolTipIcon_8;
        private PictureBox ToolTipIcon_9;
        private PictureBox ToolTipIcon_10;
        private PictureBox ToolTipIcon_11;
        private PictureBox ToolTipIcon_12;
        private PictureBox ToolTipIcon_13;
        private PictureBox ToolTipIcon_14;
        private PictureBox ToolTipIcon_15;
        private PictureBox ToolTipIcon_16;
        private PictureBox ToolTipIcon_17;
        private PictureBox ToolTipIcon_18;
        /// <summary>
        /// Owned by the components container, so it is released in Dispose.
        /// </summary>
        private ToolTip uiToolTip;
        private PictureBox ToolTipIcon_19;
        private PictureBox ToolTipIcon_20;
        private Panel panel1;
        private Panel panel2;
        private GroupBox groupBox6;
        private PictureBox ToolTipIcon_21;
        private DarkUI.Controls.DarkTextBox TB_CruiseAirspeed;
        private DarkUI.Controls.DarkLabel darkLabel8;
        private DarkRadioButton RTL_Type3;
        private DarkRadioButton RTL_Type2;
        private PictureBox ToolTipIcon_23;
        private PictureBox ToolTipIcon_22;
        // Variable for parameter checking
        bool allTestsPassed = true;
        /// <summary>
        /// Container for non-control components such as uiToolTip; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public SafetyConfig()
        {
            // The controls must exist before UpdateUI writes into them.
            InitializeComponent();
            // The panel is filled, wired and given tooltips only when the parameter request
            // reports success; otherwise the controls keep their designer defaults and the user is told.
            if (RequestSafetyParams())
            {
                // UpdateUI reports a failing parameter group in its own message box; its result is
                // not checked here, so hooks and tooltips are attached either way.
                UpdateUI();
                // Hooked after UpdateUI, which sets the timeout boxes' Enabled state directly from
                // the loaded selection; the handlers keep it in step afterwards.
                HookEvents();
                SetTooltips();
            }
            else
            {
                // In this branch the controls keep their designer defaults, and Apply would still
                // send those defaults if clicked.
                DarkMessageBox.ShowError("Not all safety parameters were received from the UAV.", "Communication error", DarkDialogButton.Ok);
            }
        }

        /// <summary>
        /// This blocks until every parameter the panel needs has been received, then returns true,
        /// or returns false when some are still missing after three passes.
        /// </summary>
        private bool RequestSafetyParams()
        {
            // Maps each parameter name to whether it has been seen in the table. BAT1_N_CELLS and
            // BAT1_CAPACITY are read by UpdateUI but not listed, so they are used only if already
            // present.
            Dictionary<string, bool> requests = new Dictionary<string, bool>()
                {
                    { "COM_LOW_BAT_ACT", false },
                    { "BAT_LOW_THR", false },
                    { "BAT_CRIT_THR", false },
                    { "BAT_EMERGEN_THR", false },
                    { "NAV_RCL_ACT", false },
                    { "COM_RC_LOSS_T", false },
                    { "NAV_DLL_ACT", false },
                    { "COM_DL_LOSS_T", false },
                    { "GF_ACTION", false },
                    { "GF_MAX_HOR_DIST", false },
                    { "GF_MAX_VER_DIST", false },
                    { "RTL_RETURN_ALT", false },
                    { "RTL_TYPE", false },
                    { "RTL_DESCEND_ALT", false },
                    { "FW_AIRSPD_TRIM", false }
                };

            // Copying the keys into an array lets the loop assign requests[key] without
            // enumerating the dictionary it is changing.
            string[] keys = new string[requests.Keys.Count];
            requests.Keys.CopyTo(keys, 0);

            // This loop exits once every listed key has a value in the parameter table, or after
            // three passes. Each pass requests just the keys that are still missing, each with the
            // link's own retries, so a parameter that never arrives ends the wait.
            for (int pass = 0; pass < 3; pass++)
            {
                for (int i = 0; i < keys.Length; i++)
                {
                    // A null entry means the value has not arrived yet. A key marked true stays
                    // true in later passes, even if it is checked again.
                    if (MainView.MavInterface.MAV.param[keys[i]] != null) { requests[keys[i]] = true; }
                    else MainView.MavInterface.RequestParam(keys[i]);
                }

                // Presence is checked before the request in each pass, so a key that arrives only
                // through the third pass's request still counts as missing in the result below.
                if (!requests.ContainsValue(false)) break;
            }

            // True only when all fifteen listed keys were seen in the table during one of the
            // passes.
            return !requests.ContainsValue(false);
        }

        /// <summary>
        /// Attaches help text to each question-mark icon. Icons 1, 2, 22 and 23 belong to the
        /// return types, 3–6 to low battery, 7–10 to RC loss, 11–14 to telemetry loss, 15–18 to
        /// geofence actions, 19 and 20 to the geofence limits and 21 to airspeed.
        /// </summary>
        private void SetTooltips()
        {
            // The texts use \r\n to break long tooltips into lines; ToolTip shows them as typed.
            uiToolTip.SetToolTip(this.ToolTipIcon_1,
                                    "Return to arming position via direct path. \r\n" +
                                    "Climb to 'Return Home Altitude' if lower, otherwise stay at current altitude. \r\n" +
                                    "Do a transition to fixed-wing when in copter and far away from arming point. \r\n" +
                                    "Fly toward the arming position in a strait line at constant altitude. \r\n" +
                                    "Begin a loiter down to 'Loiter Altitude' when close to the home point. \r\n" +
                                    "Do transition to multi-rotor when reaching 'Loiter Altitude'. \r\n" +
                                    "Land vertical at arming position.");
            uiToolTip.SetToolTip(this.ToolTipIcon_2,
                                    "Return to a planned mission landing, if available, via direct path, \r\n" +
                                    "else return to home via direct path.");
            uiToolTip.SetToolTip(this.ToolTipIcon_22,
                                    "This return type uses the mission (if defined) to provide a safe return path, \r\n" +
                                    "and the mission landing pattern (if defined) to provide landing behaviour. \r\n" +
                                    "If there is a mission but no mission landing pattern, the mission is flown in reverse. \r\n" +
                                    "Rally points, if any, are ignored.");
            uiToolTip.SetToolTip(this.ToolTipIcon_23,
                                    "Return via direct path to closest destination: home, start of mission \r\n" +
                                    "landing pattern or safe point. If the destination is a mission landing pattern, follow the pattern to land.");
            uiToolTip.SetToolTip(this.ToolTipIcon_3,
                                    "Only display warning messages. \r\n" +
                                    "No automatic action will be triggered at any battery level. \r\n" +
                                    "The pilot has the full responsibility to land before the battery is empty.");
            uiToolTip.SetToolTip(this.ToolTipIcon_4,
                                    "The 'Return Home Mode' is activated \r\n" +
                                    "when reaching the 'Battery Action Level' according to the settings for 'Return Home Settings'.  \r\n" +
                                    "It can be overruled by sending variant commands via the GCS or manual flight control.");
            uiToolTip.SetToolTip(this.ToolTipIcon_5,
                                    "When reaching the 'Battery Action Level', \r\n" +
                                    "a transition to copter mode is performed immediately and a vertical descent \r\n" +
                                    "with maximum sink rate is performed at the current position. \r\n" +
                                    "This emergency landing could damage the airframe even when landing on a level surface.\r\n" +
                                    "It can be aborted by sending variant commands via the GCS or manual flight control.");
            uiToolTip.SetToolTip(this.ToolTipIcon_6,
                                    "A combination of the above: \r\n" +
                                    "The 'Return Mode' is activated when reaching the 'Battery Action Level'. \r\n" +
                                    "If the landing is not completed when the 'Battery Emergency Level' is reached, \r\n" +
                                    "a transition to multi-rotor mode and fast descent at the current position are performed. \r\n" +
                                    "All actions can be overruled by sending variant commands via the GCS or manual flight control.");
            uiToolTip.SetToolTip(this.ToolTipIcon_7,
                                    "No Action, the current Flight mode is not changed.");
            uiToolTip.SetToolTip(this.ToolTipIcon_8,
                                    "Switch to Loiter mode. Vehicle will circle around its current GPS position and altitude.");
            uiToolTip.SetToolTip(this.ToolTipIcon_9,
                                    "The 'Return Home Mode' is activated according to the settings for 'Return Home Settings'");
            uiToolTip.SetToolTip(this.ToolTipIcon_10,
                                    "A transition to copter mode is performed and a vertical decent with maximum sink rate \r\n" +
                                    "at the current position and altitude. \r\n" +
                                    "This emergency landing could damage the airframe even when landing on a level surface");
            uiToolTip.SetToolTip(this.ToolTipIcon_11,
                                    "No Action, the current Flight mode is not changed.");
            uiToolTip.SetToolTip(this.ToolTipIcon_12,
                                    "Switch to Loiter mode. Vehicle will circle around its current GPS position and altitude.");
            uiToolTip.SetToolTip(this.ToolTipIcon_13,
                                    "The 'Return Home Mode' is activated according to the settings for 'Return Home Settings'");
            uiToolTip.SetToolTip(this.ToolTipIcon_14,
                                    "A transition to copter mode is performed and a vertical decent with maximum sink rate \r\n" +
                                    "at the current position and altitude. \r\n" +
                                    "This emergency landing could damage the airframe even when landing on a level surface");
            uiToolTip.SetToolTip(this.ToolTipIcon_15,
                                    "No Action, the current Flight mode is not changed.");
            uiToolTip.SetToolTip(this.ToolTipIcon_16,
                                    "Only display warning messages. No automatic action will be triggered.");
            uiToolTip.SetToolTip(this.ToolTipIcon_17,
                                    "Switch to Loiter mode. Vehicle will circle around its current GPS position and altitude.");
            uiToolTip.SetToolTip(this.ToolTipIcon_18,
                                    "The 'Return Home Mode' is activated according to the settings for 'Return Home Settings'");
            uiToolTip.SetToolTip(this.ToolTipIcon_19,
                                    "Default geofence radius around the home point(arming position). \r\n" +
                                    "this will independent of other geofences that are defined in mission. \r\n" +
                                    "Set to 0 when the function is not in use.");
            uiToolTip.SetToolTip(this.ToolTipIcon_20,
                                    "Default geofence altitude around the home point(arming position). \r\n" +
                                    "this will independent of other geofences that are defined in mission. \r\n" +
                                    "Set to 0 when the function is not in use.");
            uiToolTip.SetToolTip(this.ToolTipIcon_21,
                                    "Default fixed wing cruise airspeed.");
        }

        private void HookEvents()
        {
            // CheckedChanged fires on both check and uncheck, so choosing any other telemetry
            // option turns the timeout box back on.
            TelemetryLossOption_1.CheckedChanged +=
                new EventHandler((object sender, EventArgs e) => { TB_DataLinkLossTimeout.Enabled = !TelemetryLossOption_1.Checked; });
            // The same rule for RC loss: a timeout only means something when an action is
            // selected.
            RCLossOption_1.CheckedChanged +=
                new EventHandler((object sender, EventArgs e) => { TB_RcLossTimeout.Enabled = !RCLossOption_1.Checked; });
        }

        /// <summary>
        /// Fills the controls section by section, and each section has its own try. The first
        /// section with a missing parameter shows an error and returns false, leaving later
        /// sections at their current values. A failing airspeed section only shows its message, and
        /// true is still returned.
        /// </summary>
        private bool UpdateUI()
        {
            // Update low battery parameters
            try
            {
                // Throwing on purpose sends a missing parameter to the section's catch, which
                // shows the message for its group.
                if (MainView.MavInterface.MAV.param["COM_LOW_BAT_ACT"] == null) throw new NullReferenceException();
                // A value outside 0–3 matches no case and leaves the current selection, which is
                // LowBatteryOption_1 from the designer.
                switch ((int)MainView.MavInterface.MAV.param["COM_LOW_BAT_ACT"])
                {
                    case 0: LowBatteryOption_1.Checked = true; break;
                    case 1: LowBatteryOption_2.Checked = true; break;
                    case 2: LowBatteryOption_3.Checked = true; break;
                    case 3: LowBatteryOption_4.Checked = true; break;
                }

                if (MainView.MavInterface.MAV.param["BAT_LOW_THR"] == null) throw new NullReferenceException();
                // The fraction becomes a rounded whole percent, so 0.15 shows as "15". Math.Round
                // rounds half to even, so an exact .5 goes to the even neighbour.
                TB_BatteryWarn.Text = string.Format("{0:D}", (int)Math.Round(MainView.MavInterface.MAV.param["BAT_LOW_THR"].GetValue() * 100));
                if (MainView.MavInterface.MAV.param["BAT_CRIT_THR"] == null) throw new NullReferenceException();
                TB_BatteryFailsafe.Text = string.Format("{0:D}", (int)Math.Round(MainView.MavInterface.MAV.param["BAT_CRIT_THR"].GetValue() * 100));
                if (MainView.MavInterface.MAV.param["BAT_EMERGEN_THR"] == null) throw new NullReferenceException();
                TB_BatteryEmergency.Text = string.Format("{0:D}", (int)Math.Round(MainView.MavInterface.MAV.param["BAT_EMERGEN_THR"].GetValue() * 100));
                // The relabel happens only when both battery-description parameters are already in
                // the table; neither is requested by RequestSafetyParams.
                if ((MainView.MavInterface.MAV.param["BAT1_N_CELLS"] != null) && (MainView.MavInterface.MAV.param["BAT1_CAPACITY"] != null))
                {
                    LowBatteryOption_4.Text = "Return at critical level, land at emergency level";
                }
            }
            catch { DarkMessageBox.ShowError("Battery parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel); return false; }

            // Update RC Link loss parameters
            try
            {
                if (MainView.MavInterface.MAV.param["NAV_RCL_ACT"] == null) throw new NullReferenceException();
                // The cast truncates toward zero, so a stored 2.0 selects RCLossOption_3.
                switch ((int)MainView.MavInterface.MAV.param["NAV_RCL_ACT"].GetValue())
                {
                    case 0: RCLossOption_1.Checked = true; break;
                    case 1: RCLossOption_2.Checked = true; break;
                    case 2: RCLossOption_3.Checked = true; break;
                    case 3: RCLossOption_4.Checked = true; break;
                }
                if (MainView.MavInterface.MAV.param["COM_RC_LOSS_T"] == null) throw new NullReferenceException();
                // F2 uses the current culture, so 10 may show as "10.00" or "10,00".
                // ValidateFields turns commas back into dots before parsing.
                TB_RcLossTimeout.Text = string.Format("{0:F2}", (float)MainView.MavInterface.MAV.param["COM_RC_LOSS_T"].GetValue());
                // Sets the enabled state for the loaded value, because the CheckedChanged handler
                // is not wired yet.
                TB_RcLossTimeout.Enabled = !RCLossOption_1.Checked;
            }
            catch { DarkMessageBox.ShowError("RC Link loss parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel); return false; }

            // Update Telemetry Link loss parameters
            try
            {
                if (MainView.MavInterface.MAV.param["NAV_DLL_ACT"] == null) throw new NullReferenceException();
                // Same 0–3 mapping as RC loss; other values keep TelemetryLossOption_1.
                switch ((int)MainView.MavInterface.MAV.param["NAV_DLL_ACT"].GetValue())
                {
                    case 0: TelemetryLossOption_1.Checked = true; break;
                    case 1: TelemetryLossOption_2.Checked = true; break;
                    case 2: TelemetryLossOption_3.Checked = true; break;
                    case 3: TelemetryLossOption_4.Checked = true; break;
                }
                if (MainView.MavInterface.MAV.param["COM_DL_LOSS_T"] == null) throw new NullReferenceException();
                // Same culture-dependent two-decimal format as the RC timeout.
                TB_DataLinkLossTimeout.Text = string.Format("{0:F2}", (float)MainView.MavInterface.MAV.param["COM_DL_LOSS_T"].GetValue());
                TB_DataLinkLossTimeout.Enabled = !TelemetryLossOption_1.Checked;
            }
            catch { DarkMessageBox.ShowError("Data Link loss parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel); return false; }

            // Update Geofence parameters
            try
            {
                if (MainView.MavInterface.MAV.param["GF_ACTION"] == null) throw new NullReferenceException();
                // Values outside 0–3 leave GeoBreachOption_1 checked.
                switch ((int)MainView.MavInterface.MAV.param["GF_ACTION"].GetValue())
                {
                    case 0: GeoBreachOption_1.Checked = true; break;
                    case 1: GeoBreachOption_2.Checked = true; break;
                    case 2: GeoBreachOption_3.Checked = true; break;
                    case 3: GeoBreachOption_4.Checked = true; break;
                }
                if (MainView.MavInterface.MAV.param["GF_MAX_HOR_DIST"] == null) throw new NullReferenceException();
                // Rounded to whole metres, so 150.6 shows as "151", and Apply writes back that
                // rounded value.
                TB_GeofenceRadius.Text = string.Format("{0:D}", (int)Math.Round(MainView.MavInterface.MAV.param["GF_MAX_HOR_DIST"].GetValue()));
                if (MainView.MavInterface.MAV.param["GF_MAX_VER_DIST"] == null) throw new NullReferenceException();
                TB_GeofenceAltitude.Text = string.Format("{0:D}", (int)Math.Round(MainView.MavInterface.MAV.param["GF_MAX_VER_DIST"].GetValue()));
            }
            catch { DarkMessageBox.ShowError("Geofence parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel); return false; }

            // Update Return parameters
            try
            {
                if (MainView.MavInterface.MAV.param["RTL_RETURN_ALT"] == null) throw new NullReferenceException();
                TB_RTL_Altitude.Text = string.Format("{0:D}", (int)Math.Round(MainView.MavInterface.MAV.param["RTL_RETURN_ALT"].GetValue()));
                // Also copies the return altitude into the shared mission object, so mission code
                // sees the vehicle's value without asking for it again.
                MainView.Mission.ReturnAltitude = (float)MainView.MavInterface.MAV.param["RTL_RETURN_ALT"].GetValue();
            }
            catch { DarkMessageBox.ShowError("RTL altitude parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel); return false; }

            // Update Return type parameters
            try
            {
                if (MainView.MavInterface.MAV.param["RTL_TYPE"] == null) throw new NullReferenceException();
                switch ((int)MainView.MavInterface.MAV.param["RTL_TYPE"].GetValue())
                {
                    case 0: RTL_Type0.Checked = true; break;
                    case 1: RTL_Type1.Checked = true; break;
                    case 2: RTL_Type2.Checked = true; break;
                    case 3: RTL_Type3.Checked = true; break;
                    // Unlike the other groups, an unknown RTL_TYPE explicitly selects RTL_Type0.
                    default: RTL_Type0.Checked = true; break;
                }
            }
            catch { DarkMessageBox.ShowError("RTL type parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel); return false; }

            // Update Loiter parameters
            try
            {
                if (MainView.MavInterface.MAV.param["RTL_DESCEND_ALT"] == null) throw new NullReferenceException();
                // Rounded to whole metres like the return altitude.
                TB_RTL_LoiterAltitude.Text = string.Format("{0:D}", (int)Math.Round(MainView.MavInterface.MAV.param["RTL_DESCEND_ALT"].GetValue()));
            }
            catch { DarkMessageBox.ShowError("RTL loiter parameters are not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel); return false; }
            //Update airspeed parameters
            try
            {
                if (MainView.MavInterface.MAV.param["FW_AIRSPD_TRIM"] == null) throw new NullReferenceException();
                // Two decimals, so 18.5 shows as "18.50" in a dot culture.
                TB_CruiseAirspeed.Text = string.Format("{0:F2}", (float)MainView.MavInterface.MAV.param["FW_AIRSPD_TRIM"].GetValue());
            }
            catch { DarkMessageBox.ShowError("Fixed wing mission cruise airspeed not available. Please retry...", "Parameters reading error", DarkDialogButton.OkCancel); }

            // Also reached after the airspeed error, since that catch does not return.
            return true;
        }
        /// <summary>
        /// Closes the panel without writing anything; edits made in the boxes are dropped.
        /// </summary>
        private void BTN_Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Checks the text's form only: digits, comma, dot and hyphen are allowed, and there may be
        /// at most one decimal separator and no leading separator. The range is checked in
        /// ValidateFields.
        /// </summary>
        private bool ValidateInput(string value)
        {
            bool ret = false;

            // Counts every character that is not a digit, comma, dot or hyphen. For "12a" this
            // gives 1, and the input is rejected.
            int error = Regex.Matches(value, @"[^0-9,.,.-]").Count;
            value = value.Replace(",", ".");
            // The number of dot-separated pieces. "12.5" gives 2 and passes, while "1.2.3" gives 3
            // and fails.
            int dig = value.Split('.').Length;
            // Empty text, or text starting with a separator such as ".5", adds an error. Indexing
            // value[0] is safe because the length test comes first.
            if (value.Length == 0 || value[0] == '.' || value[0] == ',') error++;
            if (error == 0 && dig <= 2) ret = true;

            return ret;
        }

        /// <summary>
        /// Validates one control and colours it to match the result. A failing control also clears
        /// allTestsPassed, which BTN_ApplySettings_Click reset before its first check. Bounds are
        /// inclusive: with 0 and 100, "100" passes and "100.5" fails.
        /// </summary>
        private bool ValidateFields(Control ctr, float minValue = float.MinValue, float maxValue = float.MaxValue)
        {
            bool fieldValid = false;
            // A combo box passes only with non-empty text that exactly matches one of its items.
            if (ctr is ComboBox)
            {
                ComboBox cb = ctr as ComboBox;
                fieldValid = true;
                if (cb.Text.Length == 0) fieldValid = false;
                if (!cb.Items.Contains(cb.Text))
                {
                    fieldValid = false;
                }
            }
            else if (ctr is DarkTextBox)
            {
                DarkTextBox tb = ctr as DarkTextBox;
                // Rewrites the box's own text to use dots. This matters because invariant-culture
                // parsing with NumberStyles.Any would read "1,5" as 15, with the comma taken as a
                // thousands separator.
                tb.Text = tb.Text.Replace(",", ".");
                fieldValid = ValidateInput(tb.Text);
                // An empty box fails here even before the parse below.
                if (tb.Text.Length == 0) fieldValid = false;
                // Validate field value to be in predefined range
                float x = float.NaN;
                // Parsed with the invariant culture, so the dot is always the decimal separator,
                // whatever the user's culture.
                if (float.TryParse(tb.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out x))
                {
                    // For cruise airspeed, bounded to 14–37, "13.9" fails and "14" passes.
                    if ((x > maxValue) || (x < minValue)) fieldValid = false;
                }
                else fieldValid = false;
            }
            else
            {
                // Any other control type is treated as invalid and marked.
                fieldValid = false;
            }

            if (!fieldValid)
            {
                // Orange marks the box the user must fix, and black text keeps it readable on that
                // background.
                ctr.BackColor = System.Drawing.Color.Orange;
                ctr.ForeColor = System.Drawing.Color.Black;
                // Keeps the panel open after Apply so the marked boxes stay visible.
                allTestsPassed = false;
            }
            else
            {
                // A valid box gets the theme's colours back, which also clears an earlier orange
                // mark. The colours replace the designer's fixed dark colours.
                SeldaTra.ColorTheme theme = new SeldaTra.ColorTheme();
                theme.Theme = MainView.isDayMode ? SeldaTra.ColorTheme.ColorScheme.Day : SeldaTra.ColorTheme.ColorScheme.Night;
                ctr.BackColor = theme.BackColorLight;
                ctr.ForeColor = theme.ForeColor;
            }

            return fieldValid;
        }

        /// <summary>
        /// Sends every setting to the vehicle. Radio choices are always written, and each text
        /// value only when it passes ValidateFields. The panel closes only when nothing failed or
        /// threw.
        /// </summary>
        private void BTN_ApplySettings_Click(object sender, EventArgs e)
        {
            // With no connection, nothing is validated or written.
            if (MainView.GetInstance().IsConnected)
            {
                // Cleared by any failed field or by the catch below; read at the end to decide
                // whether to close.
                allTestsPassed = true;

                try
                {
                    double value;

                    // Set Critical Battery action type
                    int lowBatteryAction = 0;
                    // If none of the four is checked, the value stays 0.
                    if (LowBatteryOption_1.Checked) { lowBatteryAction = 0; }
                    else if (LowBatteryOption_2.Checked) { lowBatteryAction = 1; }
                    else if (LowBatteryOption_3.Checked) { lowBatteryAction = 2; }
                    else if (LowBatteryOption_4.Checked) { lowBatteryAction = 3; }
                    // Action choices are written without any validation, even when a text field
                    // later fails.
                    MainView.MavInterface.setParam("COM_LOW_BAT_ACT", lowBatteryAction,false);

                    // Write battery parameters
                    if (ValidateFields(TB_BatteryWarn, 0, 100))
                    {
                        // The TryParse result is not checked, because ValidateFields has already
                        // parsed the same text (now with dots) as a float.
                        double.TryParse(TB_BatteryWarn.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
                        // The percent becomes a fraction again, so "25" is sent as about 0.25.
                        MainView.MavInterface.setParam("BAT_LOW_THR", value * 0.01f, false);
                    }
                    if (ValidateFields(TB_BatteryFailsafe, 0, 100))
                    {
                        double.TryParse(TB_BatteryFailsafe.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
                        MainView.MavInterface.setParam("BAT_CRIT_THR", value * 0.01f, false);
                    }
                    if (ValidateFields(TB_BatteryEmergency, 0, 100))
                    {
                        double.TryParse(TB_BatteryEmergency.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
                        MainView.MavInterface.setParam("BAT_EMERGEN_THR", value * 0.01f, false);
                    }

                    // Set RC Loss action type
                    int rcLossAction = 0;
                    if (RCLossOption_1.Checked) { rcLossAction = 0; }
                    else if (RCLossOption_2.Checked) { rcLossAction = 1; }
                    else if (RCLossOption_3.Checked) { rcLossAction = 2; }
                    else if (RCLossOption_4.Checked) { rcLossAction = 3; }
                    // Written even if its timeout box below fails validation.
                    MainView.MavInterface.setParam("NAV_RCL_ACT", rcLossAction, false);

                    // Write RC Loss parameters
                    if (ValidateFields(TB_RcLossTimeout, 0, 300))
                    {
                        double.TryParse(TB_RcLossTimeout.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
                        // Validated and written even while the box is disabled by the no-action
                        // choice; an empty disabled box therefore fails and keeps the panel open.
                        MainView.MavInterface.setParam("COM_RC_LOSS_T", value, false);
                    }

                    // Set DataLink Loss action type
                    int dataLinkLossAction = 0;
                    if (TelemetryLossOption_1.Checked) { dataLinkLossAction = 0; }
                    else if (TelemetryLossOption_2.Checked) { dataLinkLossAction = 1; }
                    else if (TelemetryLossOption_3.Checked) { dataLinkLossAction = 2; }
                    else if (TelemetryLossOption_4.Checked) { dataLinkLossAction = 3; }
                    // Same position-to-value mapping as on load: TelemetryLossOption_1 gives 0.
                    MainView.MavInterface.setParam("NAV_DLL_ACT", dataLinkLossAction, false);

                    // Write Telemetry Loss parameters
                    if (ValidateFields(TB_DataLinkLossTimeout, 0, 300))
                    {
                        double.TryParse(TB_DataLinkLossTimeout.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
                        // Timeout limited to 0–300 seconds, the same range as the RC loss timeout.
                        MainView.MavInterface.setParam("COM_DL_LOSS_T", value, false);
                    }

                    // Set Geo Breach action type
                    int geofenceAction = 0;
                    if (GeoBreachOption_1.Checked) { geofenceAction = 0; }
                    else if (GeoBreachOption_2.Checked) { geofenceAction = 1; }
                    else if (GeoBreachOption_3.Checked) { geofenceAction = 2; }
                    else if (GeoBreachOption_4.Checked) { geofenceAction = 3; }
                    // GeoBreachOption_1 gives 0 and GeoBreachOption_4 gives 3, matching the
                    // UpdateUI switch.
                    MainView.MavInterface.setParam("GF_ACTION", geofenceAction, false);

                    // Write Geofence parameters
                    if (ValidateFields(TB_GeofenceRadius, float.MinValue, float.MaxValue))
                    {
                        // No bounds are passed, so any value that parses is accepted, including a
                        // negative one.
                        double.TryParse(TB_GeofenceRadius.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
                        MainView.MavInterface.setParam("GF_MAX_HOR_DIST", value, false);
                    }
                    if (ValidateFields(TB_GeofenceAltitude, float.MinValue, float.MaxValue))
                    {
                        double.TryParse(TB_GeofenceAltitude.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
                        MainView.MavInterface.setParam("GF_MAX_VER_DIST", value, false);
                    }

                    // Set RTL type
                    if (RTL_Type0.Checked) MainView.MavInterface.setParam("RTL_TYPE", 0, false);
                    else if (RTL_Type1.Checked) MainView.MavInterface.setParam("RTL_TYPE", 1, false);
                    else if (RTL_Type2.Checked) MainView.MavInterface.setParam("RTL_TYPE", 2, false);
                    else if (RTL_Type3.Checked) MainView.MavInterface.setParam("RTL_TYPE", 3, false);
                    else MainView.MavInterface.setParam("RTL_TYPE", 0, false);// Set RTL as default

                    // Write RTL parameters
                    if (ValidateFields(TB_RTL_Altitude, 0, float.MaxValue))
                    {
                        // The return altitude must be zero or more and has no upper limit.
                        double.TryParse(TB_RTL_Altitude.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
                        MainView.MavInterface.setParam("RTL_RETURN_ALT", value, false);
                        // Kept equal to the value sent, as UpdateUI does on load.
                        MainView.Mission.ReturnAltitude = (float)value;
                    }

                    // Write Loiter parameters
                    if (ValidateFields(TB_RTL_LoiterAltitude, 0, float.MaxValue))
                    {
                        // Same lower bound of zero as the return altitude.
                        double.TryParse(TB_RTL_LoiterAltitude.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
                        MainView.MavInterface.setParam("RTL_DESCEND_ALT", value, false);

                    }
                    //write airspeed trim
                    if (ValidateFields(TB_CruiseAirspeed, 14, 37))
                    {
                        // Cruise airspeed accepts only 14 to 37 inclusive; anything else marks the
                        // box and is not sent.
                        double.TryParse(TB_CruiseAirspeed.Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value);
                        MainView.MavInterface.setParam("FW_AIRSPD_TRIM", value, false);
                    }
                }
                catch
                {
                    // Any exception from a setParam call ends this block. Parameters sent before
                    // it stay changed on the vehicle, and later ones are not sent.
                    DarkMessageBox.ShowError("Unable to write parameters. Please retry...", "Ooops, something went wrong", DarkDialogButton.OkCancel);
                    // Keeps the panel open after the error, just as a failed field does.
                    allTestsPassed = false;
                }

                if (allTestsPassed)
                {
                    // The panel is closed first; the message box follows as a separate dialog.
                    this.Close();
                    DarkMessageBox.ShowInformation("Safety parameters are changed. Please replug aircraft battery.", "Safety settings", DarkDialogButton.Ok);
                }

            }
            else
            {
                // The panel stays open with its values unchanged.
                DarkMessageBox.ShowError("No connection between GCS and UAV. Please connect first.", "Communication error");
            }
        }

        /// <summary>
        /// Releases the components container, including the tooltip, before the base class disposes
        /// the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the six group boxes, the two panels and the Apply and Close buttons. Each radio
        /// group defaults to its first option, with RTL_Type0 for the return type. The text boxes
        /// get fixed dark colours until ValidateFields applies the theme. Only the two button
        /// clicks are wired here; the radio CheckedChanged handlers are added later in HookEvents.
        /// The tooltip's 32767 ms auto-pop delay keeps long help texts on screen while the pointer
        /// rests on an icon.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.LowBatteryOption_4 = new DarkUI.Controls.DarkRadioButton();
            this.LowBatteryOption_3 = new DarkUI.Controls.DarkRadioButton();
            this.LowBatteryOption_2 = new DarkUI.Controls.DarkRadioButton();
            this.LowBatteryOption_1 = new DarkUI.Controls.DarkRadioButton();
            this.TB_BatteryEmergency = new DarkUI.Controls.DarkTextBox();
            this.TB_BatteryFailsafe = new DarkUI.Controls.DarkTextBox();
            this.TB_BatteryWarn = new DarkUI.Controls.DarkTextBox();
            this.darkLabel4 = new DarkUI.Controls.DarkLabel();
            this.darkLabel3 = new DarkUI.Controls.DarkLabel();
            this.darkLabel2 = new DarkUI.Controls.DarkLabel();
            this.ToolTipIcon_3 = new System.Windows.Forms.PictureBox();
            this.ToolTipIcon_4 = new System.Windows.Forms.PictureBox();
            this.ToolTipIcon_6 = new System.Windows.Forms.PictureBox();
            this.ToolTipIcon_5 = new System.Windows.Forms.PictureBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.RCLossOption_4 = new DarkUI.Controls.DarkRadioButton();
            this.RCLossOption_3 = new DarkUI.Controls.DarkRadioButton();
            this.RCLossOption_2 = new DarkUI.Controls.DarkRadioButton();
            this.TB_RcLossTimeout = new DarkUI.Controls.DarkTextBox();
            this.darkLabel6 = new DarkUI.Controls.DarkLabel();
            this.RCLossOption_1 = new DarkUI.Controls.DarkRadioButton();
            this.ToolTipIcon_7 = new System.Windows.Forms.PictureBox();
            this.ToolTipIcon_8 = new System.Windows.Forms.PictureBox();
            this.ToolTipIcon_10 = new System.Windows.Forms.PictureBox();
            this.ToolTipIcon_9 = new System.Windows.Forms.PictureBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.TelemetryLossOption_4 = new DarkUI.Controls.DarkRadioButton();
            this.TelemetryLossOption_3 = new DarkUI.Controls.DarkRadioButton();
            this.TelemetryLossOption_2 = new DarkUI.Controls.DarkRadioButton();
            this.TelemetryLossOption_1 = new DarkUI.Controls.DarkRadioButton();
            this.ToolTipIcon_14 = new System.Windows.Forms.PictureBox();
            this.TB_DataLinkLossTimeout = new DarkUI.Controls.DarkTextBox();
            this.ToolTipIcon_13 = new System.Windows.Forms.PictureBox();
            this.darkLabel7 = new DarkUI.Controls.DarkLabel();
            this.ToolTipIcon_12 = new System.Windows.Forms.PictureBox();
            this.ToolTipIcon_11 = new System.Windows.Forms.PictureBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.ToolTipIcon_19 = new System.Windows.Forms.PictureBox();
            this.ToolTipIcon_20 = new System.Windows.Forms.PictureBox();
            this.ToolTipIcon_18 = new System.Windows.Forms.PictureBox();
            this.darkLabel5 = new DarkUI.Controls.DarkLabel();
            this.ToolTipIcon_17 = new System.Windows.Forms.PictureBox();
            this.darkLabel1 = new DarkUI.Controls.DarkLabel();
            this.ToolTipIcon_16 = new System.Windows.Forms.PictureBox();
            this.GeoBreachOption_4 = new DarkUI.Controls.DarkRadioButton();
            this.ToolTipIcon_15 = new System.Windows.Forms.PictureBox();
            this.GeoBreachOption_3 = new DarkUI.Controls.DarkRadioButton();
            this.GeoBreachOption_2 = new DarkUI.Controls.DarkRadioButton();
            this.GeoBreachOption_1 = new DarkUI.Controls.DarkRadioButton();
            this.TB_GeofenceAltitude = new DarkUI.Controls.DarkTextBox();
            this.TB_GeofenceRadius = new DarkUI.Controls.DarkTextBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.ToolTipIcon_23 = new System.Windows.Forms.PictureBox();
            this.ToolTipIcon_22 = new System.Windows.Forms.PictureBox();
            this.RTL_Type3 = new DarkUI.Controls.DarkRadioButton();
            this.RTL_Type2 = new DarkUI.Controls.DarkRadioButton();
            this.RTL_Type1 = new DarkUI.Controls.DarkRadioButton();
            this.RTL_Type0 = new DarkUI.Controls.DarkRadioButton();
            this.TB_RTL_LoiterAltitude = new DarkUI.Controls.DarkTextBox();
            this.darkLabel13 = new DarkUI.Controls.DarkLabel();
            this.TB_RTL_Altitude = new DarkUI.Controls.DarkTextBox();
            this.darkLabel10 = new DarkUI.Controls.DarkLabel();
            this.ToolTipIcon_1 = new System.Windows.Forms.PictureBox();
            this.ToolTipIcon_2 = new System.Windows.Forms.PictureBox();
            this.BTN_ApplySettings = new DarkUI.Controls.DarkButton();
            this.BTN_Close = new DarkUI.Controls.DarkButton();
            this.uiToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.ToolTipIcon_21 = new System.Windows.Forms.PictureBox();
            this.TB_CruiseAirspeed = new DarkUI.Controls.DarkTextBox();
            this.darkLabel8 = new DarkUI.Controls.DarkLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_5)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_9)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_11)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_18)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_15)).BeginInit();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_23)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_22)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_2)).BeginInit();
            this.panel1.SuspendLayout();
            this.groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_21)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.LowBatteryOption_4);
            this.groupBox1.Controls.Add(this.LowBatteryOption_3);
            this.groupBox1.Controls.Add(this.LowBatteryOption_2);
            this.groupBox1.Controls.Add(this.LowBatteryOption_1);
            this.groupBox1.Controls.Add(this.TB_BatteryEmergency);
            this.groupBox1.Controls.Add(this.TB_BatteryFailsafe);
            this.groupBox1.Controls.Add(this.TB_BatteryWarn);
            this.groupBox1.Controls.Add(this.darkLabel4);
            this.groupBox1.Controls.Add(this.darkLabel3);
            this.groupBox1.Controls.Add(this.darkLabel2);
            this.groupBox1.Controls.Add(this.ToolTipIcon_3);
            this.groupBox1.Controls.Add(this.ToolTipIcon_4);
            this.groupBox1.Controls.Add(this.ToolTipIcon_6);
            this.groupBox1.Controls.Add(this.ToolTipIcon_5);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox1.Location = new System.Drawing.Point(341, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(322, 207);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Low battery emergency actions";
            // 
            // LowBatteryOption_4
            // 
            this.LowBatteryOption_4.Location = new System.Drawing.Point(6, 102);
            this.LowBatteryOption_4.Name = "LowBatteryOption_4";
            this.LowBatteryOption_4.Size = new System.Drawing.Size(286, 21);
            this.LowBatteryOption_4.TabIndex = 12;
            this.LowBatteryOption_4.Text = "A combination of the above.";
            // 
            // LowBatteryOption_3
            // 
            this.LowBatteryOption_3.Location = new System.Drawing.Point(6, 74);
            this.LowBatteryOption_3.Name = "LowBatteryOption_3";
            this.LowBatteryOption_3.Size = new System.Drawing.Size(286, 21);
            this.LowBatteryOption_3.TabIndex = 11;
            this.LowBatteryOption_3.Text = "The \'Land\' mode is activated.";
            // 
            // LowBatteryOption_2
            // 
            this.LowBatteryOption_2.Location = new System.Drawing.Point(6, 46);
            this.LowBatteryOption_2.Name = "LowBatteryOption_2";
            this.LowBatteryOption_2.Size = new System.Drawing.Size(286, 21);
            this.LowBatteryOption_2.TabIndex = 10;
            this.LowBatteryOption_2.Text = "The \'Return\' mode is activated.";
            // 
            // LowBatteryOption_1
            // 
            this.LowBatteryOption_1.Checked = true;
            this.LowBatteryOption_1.Location = new System.Drawing.Point(6, 19);
            this.LowBatteryOption_1.Name = "LowBatteryOption_1";
            this.LowBatteryOption_1.Size = new System.Drawing.Size(286, 21);
            this.LowBatteryOption_1.TabIndex = 9;
            this.LowBatteryOption_1.TabStop = true;
            this.LowBatteryOption_1.Text = "Only display warning messages.";
            // 
            // TB_BatteryEmergency
            // 
            this.TB_BatteryEmergency.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(73)))), ((int)(((byte)(74)))));
            this.TB_BatteryEmergency.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_BatteryEmergency.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.TB_BatteryEmergency.Location = new System.Drawing.Point(196, 181);
            this.TB_BatteryEmergency.Name = "TB_BatteryEmergency";
            this.TB_BatteryEmergency.Size = new System.Drawing.Size(121, 20);
            this.TB_BatteryEmergency.TabIndex = 7;
            // 
            // TB_BatteryFailsafe
            // 
            this.TB_BatteryFailsafe.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(73)))), ((int)(((byte)(74)))));
            this.TB_BatteryFailsafe.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_BatteryFailsafe.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.TB_BatteryFailsafe.Location = new System.Drawing.Point(196, 155);
            this.TB_BatteryFailsafe.Name = "TB_BatteryFailsafe";
            this.TB_BatteryFailsafe.Size = new System.Drawing.Size(121, 20);
            this.TB_BatteryFailsafe.TabIndex = 6;
            // 
            // TB_BatteryWarn
            // 
            this.TB_BatteryWarn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(73)))), ((int)(((byte)(74)))));
            this.TB_BatteryWarn.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_BatteryWarn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.TB_BatteryWarn.Location = new System.Drawing.Point(196, 129);
            this.TB_BatteryWarn.Name = "TB_BatteryWarn";
            this.TB_BatteryWarn.Size = new System.Drawing.Size(121, 20);
            this.TB_BatteryWarn.TabIndex = 5;
            // 
            // darkLabel4
            // 
            this.darkLabel4.AutoSize = true;
            this.darkLabel4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.darkLabel4.Location = new System.Drawing.Point(4, 183);
            this.darkLabel4.Name = "darkLabel4";
            this.darkLabel4.Size = new System.Drawing.Size(134, 13);
            this.darkLabel4.TabIndex = 3;
            this.darkLabel4.Text = "Battery emergency level %:";
            // 
            // darkLabel3
            // 
            this.darkLabel3.AutoSize = true;
            this.darkLabel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.darkLabel3.Location = new System.Drawing.Point(4, 157);
            this.darkLabel3.Name = "darkLabel3";
            this.darkLabel3.Size = new System.Drawing.Size(111, 13);
            this.darkLabel3.TabIndex = 2;
            this.darkLabel3.Text = "Battery action level %:";
            // 
            // darkLabel2
            // 
            this.darkLabel2.AutoSize = true;
            this.darkLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.darkLabel2.Location = new System.Drawing.Point(4, 131);
            this.darkLabel2.Name = "darkLabel2";
            this.darkLabel2.Size = new System.Drawing.Size(119, 13);
            this.darkLabel2.TabIndex = 1;
            this.darkLabel2.Text = "Battery warning level %:";
            // 
            // ToolTipIcon_3
            // 
            this.ToolTipIcon_3.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_3.Location = new System.Drawing.Point(300, 19);
            this.ToolTipIcon_3.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_3.Name = "ToolTipIcon_3";
            this.ToolTipIcon_3.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_3.TabIndex = 10;
            this.ToolTipIcon_3.TabStop = false;
            // 
            // ToolTipIcon_4
            // 
            this.ToolTipIcon_4.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_4.Location = new System.Drawing.Point(300, 46);
            this.ToolTipIcon_4.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_4.Name = "ToolTipIcon_4";
            this.ToolTipIcon_4.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_4.TabIndex = 11;
            this.ToolTipIcon_4.TabStop = false;
            // 
            // ToolTipIcon_6
            // 
            this.ToolTipIcon_6.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_6.Location = new System.Drawing.Point(300, 102);
            this.ToolTipIcon_6.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_6.Name = "ToolTipIcon_6";
            this.ToolTipIcon_6.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_6.TabIndex = 13;
            this.ToolTipIcon_6.TabStop = false;
            // 
            // ToolTipIcon_5
            // 
            this.ToolTipIcon_5.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_5.Location = new System.Drawing.Point(300, 74);
            this.ToolTipIcon_5.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_5.Name = "ToolTipIcon_5";
            this.ToolTipIcon_5.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_5.TabIndex = 12;
            this.ToolTipIcon_5.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.RCLossOption_4);
            this.groupBox2.Controls.Add(this.RCLossOption_3);
            this.groupBox2.Controls.Add(this.RCLossOption_2);
            this.groupBox2.Controls.Add(this.TB_RcLossTimeout);
            this.groupBox2.Controls.Add(this.darkLabel6);
            this.groupBox2.Controls.Add(this.RCLossOption_1);
            this.groupBox2.Controls.Add(this.ToolTipIcon_7);
            this.groupBox2.Controls.Add(this.ToolTipIcon_8);
            this.groupBox2.Controls.Add(this.ToolTipIcon_10);
            this.groupBox2.Controls.Add(this.ToolTipIcon_9);
            this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox2.Location = new System.Drawing.Point(13, 227);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(322, 179);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "RC loss action";
            // 
            // RCLossOption_4
            // 
            this.RCLossOption_4.Location = new System.Drawing.Point(6, 102);
            this.RCLossOption_4.Name = "RCLossOption_4";
            this.RCLossOption_4.Size = new System.Drawing.Size(286, 21);
            this.RCLossOption_4.TabIndex = 12;
            this.RCLossOption_4.Text = "The \'Land\' mode is activated.";
            // 
            // RCLossOption_3
            // 
            this.RCLossOption_3.Location = new System.Drawing.Point(6, 74);
            this.RCLossOption_3.Name = "RCLossOption_3";
            this.RCLossOption_3.Size = new System.Drawing.Size(286, 21);
            this.RCLossOption_3.TabIndex = 11;
            this.RCLossOption_3.Text = "The \'Return\' mode is activated.";
            // 
            // RCLossOption_2
            // 
            this.RCLossOption_2.Location = new System.Drawing.Point(6, 46);
            this.RCLossOption_2.Name = "RCLossOption_2";
            this.RCLossOption_2.Size = new System.Drawing.Size(286, 21);
            this.RCLossOption_2.TabIndex = 9;
            this.RCLossOption_2.TabStop = true;
            this.RCLossOption_2.Text = "Switch to \'Loiter\' mode.";
            // 
            // TB_RcLossTimeout
            // 
            this.TB_RcLossTimeout.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(73)))), ((int)(((byte)(74)))));
            this.TB_RcLossTimeout.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_RcLossTimeout.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.TB_RcLossTimeout.Location = new System.Drawing.Point(194, 132);
            this.TB_RcLossTimeout.Name = "TB_RcLossTimeout";
            this.TB_RcLossTimeout.Size = new System.Drawing.Size(121, 20);
            this.TB_RcLossTimeout.TabIndex = 8;
            // 
            // darkLabel6
            // 
            this.darkLabel6.AutoSize = true;
            this.darkLabel6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.darkLabel6.Location = new System.Drawing.Point(4, 133);
            this.darkLabel6.Name = "darkLabel6";
            this.darkLabel6.Size = new System.Drawing.Size(105, 13);
            this.darkLabel6.TabIndex = 7;
            this.darkLabel6.Text = "RC Loss Timeout (s):";
            // 
            // RCLossOption_1
            // 
            this.RCLossOption_1.Checked = true;
            this.RCLossOption_1.Location = new System.Drawing.Point(6, 19);
            this.RCLossOption_1.Name = "RCLossOption_1";
            this.RCLossOption_1.Size = new System.Drawing.Size(286, 21);
            this.RCLossOption_1.TabIndex = 8;
            this.RCLossOption_1.TabStop = true;
            this.RCLossOption_1.Text = "No Action, the current Flight mode is not changed.";
            // 
            // ToolTipIcon_7
            // 
            this.ToolTipIcon_7.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_7.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_7.Location = new System.Drawing.Point(298, 19);
            this.ToolTipIcon_7.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_7.Name = "ToolTipIcon_7";
            this.ToolTipIcon_7.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_7.TabIndex = 14;
            this.ToolTipIcon_7.TabStop = false;
            // 
            // ToolTipIcon_8
            // 
            this.ToolTipIcon_8.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_8.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_8.Location = new System.Drawing.Point(298, 46);
            this.ToolTipIcon_8.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_8.Name = "ToolTipIcon_8";
            this.ToolTipIcon_8.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_8.TabIndex = 15;
            this.ToolTipIcon_8.TabStop = false;
            // 
            // ToolTipIcon_10
            // 
            this.ToolTipIcon_10.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_10.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_10.Location = new System.Drawing.Point(298, 102);
            this.ToolTipIcon_10.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_10.Name = "ToolTipIcon_10";
            this.ToolTipIcon_10.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_10.TabIndex = 17;
            this.ToolTipIcon_10.TabStop = false;
            // 
            // ToolTipIcon_9
            // 
            this.ToolTipIcon_9.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_9.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_9.Location = new System.Drawing.Point(298, 74);
            this.ToolTipIcon_9.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_9.Name = "ToolTipIcon_9";
            this.ToolTipIcon_9.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_9.TabIndex = 16;
            this.ToolTipIcon_9.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.TelemetryLossOption_4);
            this.groupBox3.Controls.Add(this.TelemetryLossOption_3);
            this.groupBox3.Controls.Add(this.TelemetryLossOption_2);
            this.groupBox3.Controls.Add(this.TelemetryLossOption_1);
            this.groupBox3.Controls.Add(this.ToolTipIcon_14);
            this.groupBox3.Controls.Add(this.TB_DataLinkLossTimeout);
            this.groupBox3.Controls.Add(this.ToolTipIcon_13);
            this.groupBox3.Controls.Add(this.darkLabel7);
            this.groupBox3.Controls.Add(this.ToolTipIcon_12);
            this.groupBox3.Controls.Add(this.ToolTipIcon_11);
            this.groupBox3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox3.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox3.Location = new System.Drawing.Point(13, 412);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(322, 158);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Telemetry loss action";
            // 
            // TelemetryLossOption_4
            // 
            this.TelemetryLossOption_4.Location = new System.Drawing.Point(6, 102);
            this.TelemetryLossOption_4.Name = "TelemetryLossOption_4";
            this.TelemetryLossOption_4.Size = new System.Drawing.Size(286, 21);
            this.TelemetryLossOption_4.TabIndex = 16;
            this.TelemetryLossOption_4.Text = "The \'Land\' mode is activated.";
            // 
            // TelemetryLossOption_3
            // 
            this.TelemetryLossOption_3.Location = new System.Drawing.Point(6, 74);
            this.TelemetryLossOption_3.Name = "TelemetryLossOption_3";
            this.TelemetryLossOption_3.Size = new System.Drawing.Size(286, 21);
            this.TelemetryLossOption_3.TabIndex = 15;
            this.TelemetryLossOption_3.Text = "The \'Return\' mode is activated.";
            // 
            // TelemetryLossOption_2
            // 
            this.TelemetryLossOption_2.Location = new System.Drawing.Point(6, 46);
            this.TelemetryLossOption_2.Name = "TelemetryLossOption_2";
            this.TelemetryLossOption_2.Size = new System.Drawing.Size(286, 21);
            this.TelemetryLossOption_2.TabIndex = 14;
            this.TelemetryLossOption_2.TabStop = true;
            this.TelemetryLossOption_2.Text = "Switch to \'Loiter\' mode.";
            // 
            // TelemetryLossOption_1
            // 
            this.TelemetryLossOption_1.Checked = true;
            this.TelemetryLossOption_1.Location = new System.Drawing.Point(6, 19);
            this.TelemetryLossOption_1.Name = "TelemetryLossOption_1";
            this.TelemetryLossOption_1.Size = new System.Drawing.Size(286, 21);
            this.TelemetryLossOption_1.TabIndex = 13;
            this.TelemetryLossOption_1.TabStop = true;
            this.TelemetryLossOption_1.Text = "No Action, the current Flight mode is not changed.";
            // 
            // ToolTipIcon_14
            // 
            this.ToolTipIcon_14.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_14.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_14.Location = new System.Drawing.Point(298, 102);
            this.ToolTipIcon_14.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_14.Name = "ToolTipIcon_14";
            this.ToolTipIcon_14.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_14.TabIndex = 21;
            this.ToolTipIcon_14.TabStop = false;
            // 
            // TB_DataLinkLossTimeout
            // 
            this.TB_DataLinkLossTimeout.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(73)))), ((int)(((byte)(74)))));
            this.TB_DataLinkLossTimeout.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_DataLinkLossTimeout.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.TB_DataLinkLossTimeout.Location = new System.Drawing.Point(194, 132);
            this.TB_DataLinkLossTimeout.Name = "TB_DataLinkLossTimeout";
            this.TB_DataLinkLossTimeout.Size = new System.Drawing.Size(121, 20);
            this.TB_DataLinkLossTimeout.TabIndex = 12;
            // 
            // ToolTipIcon_13
            // 
            this.ToolTipIcon_13.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_13.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_13.Location = new System.Drawing.Point(298, 74);
            this.ToolTipIcon_13.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_13.Name = "ToolTipIcon_13";
            this.ToolTipIcon_13.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_13.TabIndex = 20;
            this.ToolTipIcon_13.TabStop = false;
            // 
            // darkLabel7
            // 
            this.darkLabel7.AutoSize = true;
            this.darkLabel7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.darkLabel7.Location = new System.Drawing.Point(4, 133);
            this.darkLabel7.Name = "darkLabel7";
            this.darkLabel7.Size = new System.Drawing.Size(136, 13);
            this.darkLabel7.TabIndex = 11;
            this.darkLabel7.Text = "Data Link Loss Timeout (s):";
            // 
            // ToolTipIcon_12
            // 
            this.ToolTipIcon_12.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_12.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_12.Location = new System.Drawing.Point(298, 46);
            this.ToolTipIcon_12.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_12.Name = "ToolTipIcon_12";
            this.ToolTipIcon_12.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_12.TabIndex = 19;
            this.ToolTipIcon_12.TabStop = false;
            // 
            // ToolTipIcon_11
            // 
            this.ToolTipIcon_11.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_11.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_11.Location = new System.Drawing.Point(298, 19);
            this.ToolTipIcon_11.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_11.Name = "ToolTipIcon_11";
            this.ToolTipIcon_11.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_11.TabIndex = 18;
            this.ToolTipIcon_11.TabStop = false;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.ToolTipIcon_19);
            this.groupBox4.Controls.Add(this.ToolTipIcon_20);
            this.groupBox4.Controls.Add(this.ToolTipIcon_18);
            this.groupBox4.Controls.Add(this.darkLabel5);
            this.groupBox4.Controls.Add(this.ToolTipIcon_17);
            this.groupBox4.Controls.Add(this.darkLabel1);
            this.groupBox4.Controls.Add(this.ToolTipIcon_16);
            this.groupBox4.Controls.Add(this.GeoBreachOption_4);
            this.groupBox4.Controls.Add(this.ToolTipIcon_15);
            this.groupBox4.Controls.Add(this.GeoBreachOption_3);
            this.groupBox4.Controls.Add(this.GeoBreachOption_2);
            this.groupBox4.Controls.Add(this.GeoBreachOption_1);
            this.groupBox4.Controls.Add(this.TB_GeofenceAltitude);
            this.groupBox4.Controls.Add(this.TB_GeofenceRadius);
            this.groupBox4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox4.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox4.Location = new System.Drawing.Point(341, 227);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(322, 179);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Geofence breach action";
            // 
            // ToolTipIcon_19
            // 
            this.ToolTipIcon_19.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_19.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_19.Location = new System.Drawing.Point(300, 130);
            this.ToolTipIcon_19.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_19.Name = "ToolTipIcon_19";
            this.ToolTipIcon_19.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_19.TabIndex = 27;
            this.ToolTipIcon_19.TabStop = false;
            // 
            // ToolTipIcon_20
            // 
            this.ToolTipIcon_20.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_20.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_20.Location = new System.Drawing.Point(300, 155);
            this.ToolTipIcon_20.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_20.Name = "ToolTipIcon_20";
            this.ToolTipIcon_20.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_20.TabIndex = 26;
            this.ToolTipIcon_20.TabStop = false;
            // 
            // ToolTipIcon_18
            // 
            this.ToolTipIcon_18.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_18.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_18.Location = new System.Drawing.Point(300, 102);
            this.ToolTipIcon_18.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_18.Name = "ToolTipIcon_18";
            this.ToolTipIcon_18.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_18.TabIndex = 25;
            this.ToolTipIcon_18.TabStop = false;
            // 
            // darkLabel5
            // 
            this.darkLabel5.AutoSize = true;
            this.darkLabel5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.darkLabel5.Location = new System.Drawing.Point(4, 155);
            this.darkLabel5.Name = "darkLabel5";
            this.darkLabel5.Size = new System.Drawing.Size(84, 13);
            this.darkLabel5.TabIndex = 22;
            this.darkLabel5.Text = "Max altitude (m):";
            // 
            // ToolTipIcon_17
            // 
            this.ToolTipIcon_17.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_17.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_17.Location = new System.Drawing.Point(300, 74);
            this.ToolTipIcon_17.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_17.Name = "ToolTipIcon_17";
            this.ToolTipIcon_17.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_17.TabIndex = 24;
            this.ToolTipIcon_17.TabStop = false;
            // 
            // darkLabel1
            // 
            this.darkLabel1.AutoSize = true;
            this.darkLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.darkLabel1.Location = new System.Drawing.Point(4, 130);
            this.darkLabel1.Name = "darkLabel1";
            this.darkLabel1.Size = new System.Drawing.Size(78, 13);
            this.darkLabel1.TabIndex = 21;
            this.darkLabel1.Text = "Max radius (m):";
            // 
            // ToolTipIcon_16
            // 
            this.ToolTipIcon_16.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_16.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_16.Location = new System.Drawing.Point(300, 46);
            this.ToolTipIcon_16.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_16.Name = "ToolTipIcon_16";
            this.ToolTipIcon_16.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_16.TabIndex = 23;
            this.ToolTipIcon_16.TabStop = false;
            // 
            // GeoBreachOption_4
            // 
            this.GeoBreachOption_4.Location = new System.Drawing.Point(6, 102);
            this.GeoBreachOption_4.Name = "GeoBreachOption_4";
            this.GeoBreachOption_4.Size = new System.Drawing.Size(286, 21);
            this.GeoBreachOption_4.TabIndex = 20;
            this.GeoBreachOption_4.Text = "The \'Return\' mode is activated.";
            // 
            // ToolTipIcon_15
            // 
            this.ToolTipIcon_15.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_15.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_15.Location = new System.Drawing.Point(300, 19);
            this.ToolTipIcon_15.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_15.Name = "ToolTipIcon_15";
            this.ToolTipIcon_15.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_15.TabIndex = 22;
            this.ToolTipIcon_15.TabStop = false;
            // 
            // GeoBreachOption_3
            // 
            this.GeoBreachOption_3.Location = new System.Drawing.Point(6, 74);
            this.GeoBreachOption_3.Name = "GeoBreachOption_3";
            this.GeoBreachOption_3.Size = new System.Drawing.Size(286, 21);
            this.GeoBreachOption_3.TabIndex = 19;
            this.GeoBreachOption_3.TabStop = true;
            this.GeoBreachOption_3.Text = "Switch to \'Loiter\' mode.";
            // 
            // GeoBreachOption_2
            // 
            this.GeoBreachOption_2.Location = new System.Drawing.Point(6, 46);
            this.GeoBreachOption_2.Name = "GeoBreachOption_2";
            this.GeoBreachOption_2.Size = new System.Drawing.Size(286, 21);
            this.GeoBreachOption_2.TabIndex = 18;
            this.GeoBreachOption_2.Text = "Only display warning messages.";
            // 
            // GeoBreachOption_1
            // 
            this.GeoBreachOption_1.Checked = true;
            this.GeoBreachOption_1.Location = new System.Drawing.Point(6, 19);
            this.GeoBreachOption_1.Name = "GeoBreachOption_1";
            this.GeoBreachOption_1.Size = new System.Drawing.Size(286, 21);
            this.GeoBreachOption_1.TabIndex = 17;
            this.GeoBreachOption_1.TabStop = true;
            this.GeoBreachOption_1.Text = "No Action, the current Flight mode is not changed.";
            // 
            // TB_GeofenceAltitude
            // 
            this.TB_GeofenceAltitude.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(73)))), ((int)(((byte)(74)))));
            this.TB_GeofenceAltitude.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_GeofenceAltitude.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.TB_GeofenceAltitude.Location = new System.Drawing.Point(196, 154);
            this.TB_GeofenceAltitude.Name = "TB_GeofenceAltitude";
            this.TB_GeofenceAltitude.Size = new System.Drawing.Size(96, 20);
            this.TB_GeofenceAltitude.TabIndex = 14;
            // 
            // TB_GeofenceRadius
            // 
            this.TB_GeofenceRadius.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(73)))), ((int)(((byte)(74)))));
            this.TB_GeofenceRadius.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_GeofenceRadius.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.TB_GeofenceRadius.Location = new System.Drawing.Point(196, 128);
            this.TB_GeofenceRadius.Name = "TB_GeofenceRadius";
            this.TB_GeofenceRadius.Size = new System.Drawing.Size(96, 20);
            this.TB_GeofenceRadius.TabIndex = 13;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.ToolTipIcon_23);
            this.groupBox5.Controls.Add(this.ToolTipIcon_22);
            this.groupBox5.Controls.Add(this.RTL_Type3);
            this.groupBox5.Controls.Add(this.RTL_Type2);
            this.groupBox5.Controls.Add(this.RTL_Type1);
            this.groupBox5.Controls.Add(this.RTL_Type0);
            this.groupBox5.Controls.Add(this.TB_RTL_LoiterAltitude);
            this.groupBox5.Controls.Add(this.darkLabel13);
            this.groupBox5.Controls.Add(this.TB_RTL_Altitude);
            this.groupBox5.Controls.Add(this.darkLabel10);
            this.groupBox5.Controls.Add(this.ToolTipIcon_1);
            this.groupBox5.Controls.Add(this.ToolTipIcon_2);
            this.groupBox5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox5.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox5.Location = new System.Drawing.Point(13, 13);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(322, 207);
            this.groupBox5.TabIndex = 4;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Return home settings";
            // 
            // ToolTipIcon_23
            // 
            this.ToolTipIcon_23.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_23.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_23.Location = new System.Drawing.Point(298, 108);
            this.ToolTipIcon_23.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_23.Name = "ToolTipIcon_23";
            this.ToolTipIcon_23.Size = new System.Drawing.Size(15, 15);
            this.ToolTipIcon_23.TabIndex = 29;
            this.ToolTipIcon_23.TabStop = false;
            // 
            // ToolTipIcon_22
            // 
            this.ToolTipIcon_22.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_22.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_22.Location = new System.Drawing.Point(298, 75);
            this.ToolTipIcon_22.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_22.Name = "ToolTipIcon_22";
            this.ToolTipIcon_22.Size = new System.Drawing.Size(15, 15);
            this.ToolTipIcon_22.TabIndex = 28;
            this.ToolTipIcon_22.TabStop = false;
            // 
            // RTL_Type3
            // 
            this.RTL_Type3.Location = new System.Drawing.Point(6, 108);
            this.RTL_Type3.Name = "RTL_Type3";
            this.RTL_Type3.Size = new System.Drawing.Size(286, 32);
            this.RTL_Type3.TabIndex = 27;
            this.RTL_Type3.TabStop = true;
            this.RTL_Type3.Text = "Return via direct path to closest destination: home, start of mission landing pat" +
    "ern or safe point";
            // 
            // RTL_Type2
            // 
            this.RTL_Type2.Location = new System.Drawing.Point(6, 74);
            this.RTL_Type2.Name = "RTL_Type2";
            this.RTL_Type2.Size = new System.Drawing.Size(286, 32);
            this.RTL_Type2.TabIndex = 26;
            this.RTL_Type2.TabStop = true;
            this.RTL_Type2.Text = "Return type uses the mission (if defined) to provide a safe return path";
            // 
            // RTL_Type1
            // 
            this.RTL_Type1.Location = new System.Drawing.Point(6, 46);
            this.RTL_Type1.Name = "RTL_Type1";
            this.RTL_Type1.Size = new System.Drawing.Size(286, 21);
            this.RTL_Type1.TabIndex = 25;
            this.RTL_Type1.TabStop = true;
            this.RTL_Type1.Text = "Return to a planned mission landing.";
            // 
            // RTL_Type0
            // 
            this.RTL_Type0.Checked = true;
            this.RTL_Type0.Location = new System.Drawing.Point(6, 19);
            this.RTL_Type0.Name = "RTL_Type0";
            this.RTL_Type0.Size = new System.Drawing.Size(286, 21);
            this.RTL_Type0.TabIndex = 24;
            this.RTL_Type0.TabStop = true;
            this.RTL_Type0.Text = "Return to arming position via direct path.";
            // 
            // TB_RTL_LoiterAltitude
            // 
            this.TB_RTL_LoiterAltitude.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(73)))), ((int)(((byte)(74)))));
            this.TB_RTL_LoiterAltitude.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_RTL_LoiterAltitude.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.TB_RTL_LoiterAltitude.Location = new System.Drawing.Point(194, 181);
            this.TB_RTL_LoiterAltitude.Name = "TB_RTL_LoiterAltitude";
            this.TB_RTL_LoiterAltitude.Size = new System.Drawing.Size(121, 20);
            this.TB_RTL_LoiterAltitude.TabIndex = 22;
            // 
            // darkLabel13
            // 
            this.darkLabel13.AutoSize = true;
            this.darkLabel13.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.darkLabel13.Location = new System.Drawing.Point(7, 183);
            this.darkLabel13.Name = "darkLabel13";
            this.darkLabel13.Size = new System.Drawing.Size(91, 13);
            this.darkLabel13.TabIndex = 21;
            this.darkLabel13.Text = "Loiter Altitude (m):";
            // 
            // TB_RTL_Altitude
            // 
            this.TB_RTL_Altitude.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(73)))), ((int)(((byte)(74)))));
            this.TB_RTL_Altitude.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_RTL_Altitude.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.TB_RTL_Altitude.Location = new System.Drawing.Point(194, 155);
            this.TB_RTL_Altitude.Name = "TB_RTL_Altitude";
            this.TB_RTL_Altitude.Size = new System.Drawing.Size(121, 20);
            this.TB_RTL_Altitude.TabIndex = 14;
            // 
            // darkLabel10
            // 
            this.darkLabel10.AutoSize = true;
            this.darkLabel10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.darkLabel10.Location = new System.Drawing.Point(7, 157);
            this.darkLabel10.Name = "darkLabel10";
            this.darkLabel10.Size = new System.Drawing.Size(125, 13);
            this.darkLabel10.TabIndex = 13;
            this.darkLabel10.Text = "Return home altitude (m):";
            // 
            // ToolTipIcon_1
            // 
            this.ToolTipIcon_1.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_1.Location = new System.Drawing.Point(298, 21);
            this.ToolTipIcon_1.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_1.Name = "ToolTipIcon_1";
            this.ToolTipIcon_1.Size = new System.Drawing.Size(15, 15);
            this.ToolTipIcon_1.TabIndex = 8;
            this.ToolTipIcon_1.TabStop = false;
            // 
            // ToolTipIcon_2
            // 
            this.ToolTipIcon_2.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_2.Location = new System.Drawing.Point(298, 46);
            this.ToolTipIcon_2.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_2.Name = "ToolTipIcon_2";
            this.ToolTipIcon_2.Size = new System.Drawing.Size(15, 15);
            this.ToolTipIcon_2.TabIndex = 9;
            this.ToolTipIcon_2.TabStop = false;
            // 
            // BTN_ApplySettings
            // 
            this.BTN_ApplySettings.Location = new System.Drawing.Point(3, 3);
            this.BTN_ApplySettings.Name = "BTN_ApplySettings";
            this.BTN_ApplySettings.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_ApplySettings.Size = new System.Drawing.Size(102, 27);
            this.BTN_ApplySettings.TabIndex = 5;
            this.BTN_ApplySettings.Text = "Apply Settings";
            this.BTN_ApplySettings.Click += new System.EventHandler(this.BTN_ApplySettings_Click);
            // 
            // BTN_Close
            // 
            this.BTN_Close.Location = new System.Drawing.Point(111, 3);
            this.BTN_Close.Name = "BTN_Close";
            this.BTN_Close.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_Close.Size = new System.Drawing.Size(102, 27);
            this.BTN_Close.TabIndex = 6;
            this.BTN_Close.Text = "Close";
            this.BTN_Close.Click += new System.EventHandler(this.BTN_Close_Click);
            // 
            // uiToolTip
            // 
            this.uiToolTip.AutomaticDelay = 32767;
            this.uiToolTip.AutoPopDelay = 32767;
            this.uiToolTip.InitialDelay = 500;
            this.uiToolTip.ReshowDelay = 100;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox6);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.groupBox4);
            this.panel1.Controls.Add(this.groupBox5);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.groupBox3);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(5, 5);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(10);
            this.panel1.Size = new System.Drawing.Size(674, 639);
            this.panel1.TabIndex = 7;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.ToolTipIcon_21);
            this.groupBox6.Controls.Add(this.TB_CruiseAirspeed);
            this.groupBox6.Controls.Add(this.darkLabel8);
            this.groupBox6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox6.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupBox6.Location = new System.Drawing.Point(341, 412);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(322, 51);
            this.groupBox6.TabIndex = 5;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Default airspeed settings";
            // 
            // ToolTipIcon_21
            // 
            this.ToolTipIcon_21.BackgroundImage = global::torsaFen.Properties.Resources.questionMark;
            this.ToolTipIcon_21.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ToolTipIcon_21.Location = new System.Drawing.Point(301, 22);
            this.ToolTipIcon_21.Margin = new System.Windows.Forms.Padding(2);
            this.ToolTipIcon_21.Name = "ToolTipIcon_21";
            this.ToolTipIcon_21.Size = new System.Drawing.Size(16, 16);
            this.ToolTipIcon_21.TabIndex = 27;
            this.ToolTipIcon_21.TabStop = false;
            // 
            // TB_CruiseAirspeed
            // 
            this.TB_CruiseAirspeed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(73)))), ((int)(((byte)(74)))));
            this.TB_CruiseAirspeed.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TB_CruiseAirspeed.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.TB_CruiseAirspeed.Location = new System.Drawing.Point(196, 19);
            this.TB_CruiseAirspeed.Name = "TB_CruiseAirspeed";
            this.TB_CruiseAirspeed.Size = new System.Drawing.Size(96, 20);
            this.TB_CruiseAirspeed.TabIndex = 24;
            // 
            // darkLabel8
            // 
            this.darkLabel8.AutoSize = true;
            this.darkLabel8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.darkLabel8.Location = new System.Drawing.Point(6, 22);
            this.darkLabel8.Name = "darkLabel8";
            this.darkLabel8.Size = new System.Drawing.Size(149, 13);
            this.darkLabel8.TabIndex = 23;
            this.darkLabel8.Text = "Mission cruise airspeed  (m/s):";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.BTN_Close);
            this.panel2.Controls.Add(this.BTN_ApplySettings);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(10, 595);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(654, 34);
            this.panel2.TabIndex = 0;
            // 
            // SafetyConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.panel1);
            this.Name = "SafetyConfig";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(684, 649);
            this.Tag = "SafetyConfigTool";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_5)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_9)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_11)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_18)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_15)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_23)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_22)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_2)).EndInit();
            this.panel1.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ToolTipIcon_21)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
