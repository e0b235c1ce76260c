/*
 * Shows a docked artificial horizon above a two-row status grid of flight time, GPS satellite
 * count and battery percentage, all fed from the vehicle's current state. The Connected event
 * starts a background loop that every 40 ms marshals onto the UI thread, copies attitude, speed
 * and altitude into the horizon control, refreshes the status texts and recolors grid cells
 * against thresholds. The Disconnected event clears the loop's run flag and zeroes the horizon.
 * Right-clicking a battery cell while the link is open and the vehicle is disarmed opens a
 * capacity menu; picking an entry writes BAT_CAPACITY and offers a reboot. The color setters
 * address grid cells by index, so they depend on the add order in the constructor: headers at 0–2,
 * then values at 3–5.
 */
using DarkUI.Controls;
using DarkUI.Docking;
using torsaFen.Forms.CustomControls;
using torsaFen.Forms.Dialogs;
using static MAVLink;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace torsaFen.Forms.Docking
{
    internal class DockAHRS : DarkToolWindow 
    {
        private Thread UI_UpdateThread;

        internal AHRS_Garmin PFD;
        TableLayoutPanel StatusGrid;
        Label FlightTimeValue = new Label() { Text = "00:00:00", AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        Label GPSValue = new Label() { Text = "Satellites: 0", AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        Label BatteryValue = new Label() { Text = "0 %", AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        /// <summary>
        /// Set by RunThread and cleared by StopThread; mainloop checks it once per pass, so the
        /// loop ends after its current sleep rather than at once.
        /// </summary>
        private bool UI_UpdateThreadRun = false;
        /// <summary>
        /// While the window has no parent, mainloop skips the UI update and polls once a second
        /// instead.
        /// </summary>
        private bool IsOnDock { get { return this.Parent != null; } }
        DarkContextMenu BatteryTypeMenu = new DarkContextMenu();
        /// <summary>
        /// Maps the menu text to a capacity in mAh; the click handler looks the value up by the
        /// item's text, so each text must be unique.
        /// </summary>
        Dictionary<string, float> BatterySet = new Dictionary<string, float>();

        private IContainer components = null;

        public DockAHRS()
        {
            InitializeComponent();
            PFD.AirspeedUnits = MainView.UnitsConverter.GetSpeedUnits;
            PFD.AltitudeUnits = MainView.UnitsConverter.GetAltitudeUnits;
            var font = new Font("Calibri", 9, FontStyle.Bold);
            var labelsFont = new Font("Calibri", 9, FontStyle.Bold);
            FlightTimeValue.Font = labelsFont;
            GPSValue.Font = labelsFont;
            BatteryValue.Font = labelsFont;


            // Top row
            StatusGrid.Controls.Add(new Label() { Text = "FLIGHT TIME", AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = font }, 0, 0);
            StatusGrid.Controls.Add(new Label() { Text = "GPS STATUS", AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = font }, 1, 0);
            StatusGrid.Controls.Add(new Label() { Text = "BATTERY", AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = font }, 2, 0);

            // Bottom row
            StatusGrid.Controls.Add(FlightTimeValue, 0, 1);
            StatusGrid.Controls.Add(GPSValue, 1, 1);
            StatusGrid.Controls.Add(BatteryValue, 2, 1);
            BatteryValue.Click += (object sender, EventArgs e) => ActivateBatteryMenu(e as MouseEventArgs);
            // Controls[2] is the "BATTERY" header, because the three headers are added first, so
            // the header and the value label both open the menu.
            StatusGrid.Controls[2].Click += (object sender, EventArgs e) => ActivateBatteryMenu(e as MouseEventArgs);

            // Replaces the designer's column widths with equal percentage columns.
            UpdateStatusGrid(3);
            MainView.ColorModeSwitched += (object sender, EventArgs e) => { updateStatusGridColors(ref MainView.MavInterface.MAV.cs); };

            HookEvents();
        }
        private void HookEvents()
        {
            // Each connection calls RunThread, which returns early if a loop is already flagged as
            // running.
            MainView.Connected += (object cs, EventArgs ce) =>
            {
                RunThread();
            };
            MainView.Disconnected += (object cs, EventArgs ce) =>
            {
                StopThread();
            };
        }

        /// <summary>
        /// BAT_LOW_THR is read as a fraction and scaled to a percent, e.g. 0.25 becomes 25; the
        /// default of 35 stays when the parameter is absent or reading it throws.
        /// </summary>
        private ushort batWarningTreshold
        {
            get 
            {
                ushort ret = 35;
                try
                {
                    if (MainView.MavInterface.MAV.param["BAT_LOW_THR"] != null)
                        ret = (ushort)Math.Round(MainView.MavInterface.MAV.param["BAT_LOW_THR"].GetValue() * 100f);
                }
                catch
                {

                }
                return ret; 
            }
        }
        /// <summary>
        /// Same scaling as the warning threshold, applied to BAT_CRIT_THR, with a default of 10
        /// percent.
        /// </summary>
        private ushort batCriticalTreshold
        {
            get
            {
                ushort ret = 10;
                try
                {
                    if (MainView.MavInterface.MAV.param["BAT_CRIT_THR"] != null)
                        ret = (ushort)Math.Round(MainView.MavInterface.MAV.param["BAT_CRIT_THR"].GetValue() * 100f);
                }
                catch
                {

                }
                return ret;
            }
        }
        private void ActivateBatteryMenu(MouseEventArgs e)
        {
            // Capacity changes are offered only over an open link with a disarmed vehicle;
            // otherwise the click is ignored.
            if (!MainView.MavInterface.BaseStream.IsOpen || MainView.MavInterface.MAV.cs.IsVehicleArmed)
                return;
            if (e.Button == MouseButtons.Right)
            {
                InitBatteryMenu();
                BatteryTypeMenu.Show(BatteryValue, new Point(0, BatteryValue.Height));
            }
        }
        /// <summary>
        /// Rebuilds the capacity list on every call: four fixed entries, then one entry per CSV
        /// file in Plugins/batt_data under the current directory, in file-name order.
        /// </summary>
        private void InitBatterySet()
        {
            BatterySet.Clear();
            BatterySet.Add("GD 10 Ah", 10000);
            BatterySet.Add("GD 12 Ah", 12000);
            BatterySet.Add("GD 20 Ah", 20000);
            BatterySet.Add("GD 24 Ah", 24000);
            var batteryDataDirPath = string.Format("{0}{1}Plugins{2}batt_data", Environment.CurrentDirectory, Path.DirectorySeparatorChar, Path.DirectorySeparatorChar);
            if (Directory.Exists(batteryDataDirPath))
            {
                var filesCsv = Directory.GetFiles(batteryDataDirPath, "*.*")
                    .Where(s => s.EndsWith(".csv") || s.EndsWith(".CSV"))
                    .OrderBy(f => f);
                foreach (var file in filesCsv)
                {
                    // Keeps only the text after the last backslash; the separator string's length
                    // is 1, so the separator itself is dropped too.
                    string fileName = file.Remove(0, file.LastIndexOf('\\') + Path.DirectorySeparatorChar.ToString().Length);
                    // Split keeps the captured groups, so a name like batt_6S22000.csv yields "",
                    // "batt_6S", "22000" and ".csv"; the first token that parses as a float, 22000
                    // here, becomes an entry titled "GD 22 Ah".
                    string[] tokens = System.Text.RegularExpressions.Regex.Split(fileName, @"(batt_{1}[0-9]+S{1})([0-9]+)(.[a-zA-Z]+)", System.Text.RegularExpressions.RegexOptions.Singleline);
                    foreach (var s in tokens)
                    {
                        float val;
                        if (float.TryParse(s, out val))
                        {
                            // A capacity already in the set is skipped. A file with no numeric
                            // token adds nothing.
                            if (!BatterySet.ContainsValue(val))
                            {
                                BatterySet.Add(string.Format("GD {0} Ah", val * 0.001f), val);
                            }
                            break;
                        }
                    }

                }
            }

        }
        /// <summary>
        /// Each menu item built in InitBatteryMenu is a ToolStripMenuItem, so the cast holds for
        /// every entry.
        /// </summary>
        private void UncheckAllBatteries()
        {
            foreach (var item in BatteryTypeMenu.Items)
            {
                (item as ToolStripMenuItem).Checked = false;
            }
        }
        /// <summary>
        /// The dialog's result is read straight after construction. The armed state is checked
        /// again at answer time, because the vehicle may have armed while the dialog was open.
        /// </summary>
        private void ShowRebootConfirmationDialog()
        {
            var confirmation = new ConfirmationDialog("Battery Capacity", "Battery capacity is changed, reboot vehicle now?", "", "");
            if (confirmation.Result == DialogResult.Yes)
            {
                if (MainView.MavInterface.MAV.cs.IsVehicleArmed)
                {
                    DarkUI.Forms.DarkMessageBox.ShowWarning("Vehicle is armed. Unable reboot vehicle.", "Battery settings");
                    return;
                }
                // In MAVLink, param1 = 1 on PREFLIGHT_REBOOT_SHUTDOWN asks the autopilot to
                // reboot, which is how the new capacity is applied.
                MainView.MavInterface.doCommand(MAVLink.MAV_CMD.PREFLIGHT_REBOOT_SHUTDOWN, 1, 0, 0, 0, 0, 0, 0);
            }
        }
        /// <summary>
        /// Runs on every right-click, so the menu always reflects the current file set and
        /// parameter value. BAT_CAPACITY is requested first so the check mark compares against a
        /// fresh value. If the request fails, it is only logged and the cached value is used.
        /// </summary>
        private void InitBatteryMenu()
        {
            InitBatterySet();

            BatteryTypeMenu.Items.Clear();


            try
            {
                MainView.MavInterface.RequestParam("BAT_CAPACITY");
            }
            catch (Exception ex)
            {
                torsaFen.MainView.log.Info("DockAHRS: Initbattery menu failed BAT_CAPACITY", ex);
            }

            // Records whether any preset matches the vehicle's capacity; that decides whether
            // "Other value" is checked.
            bool isFoundParam = false;
            foreach (var item in BatterySet)
            {
                var menuItem = new ToolStripMenuItem(item.Key);
                try
                {
                    // Exact float equality is used, so only a capacity equal to a preset's mAh
                    // checks that item. If the parameter is missing, the throw is logged and the
                    // item stays unchecked.
                    if (MainView.MavInterface.MAV.param["BAT_CAPACITY"].GetValue() == item.Value)
                    {
                        isFoundParam = true;
                        menuItem.Checked = true;
                    }
                    else
                        menuItem.Checked = false;
                }
                catch (Exception ex)
                {
                    torsaFen.MainView.log.Info("DockAHRS: Initbattery menu failed set BAT_CAPACITY", ex);
                }

                BatteryTypeMenu.Items.Add(menuItem);
                menuItem.Click += (object sender, EventArgs e) =>
                {
                    // The clicked item is checked even when the link has closed and nothing is
                    // sent.
                    UncheckAllBatteries();
                    var clickedItem = sender as ToolStripMenuItem;
                    clickedItem.Checked = true;
                    if (MainView.MavInterface.BaseStream.IsOpen)
                    {
                        try
                        {
                            // The capacity comes from the item's text, which is the set's key.
                            var selected = BatterySet[clickedItem.Text];
                            if (MainView.MavInterface.setParam("BAT_CAPACITY", selected, true))
                            {
                                // Success is reported in the vehicle message list before the
                                // reboot prompt.
                                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tAircraft battery capacity changed to " + selected.ToString() + " mAh");
                                ShowRebootConfirmationDialog();
                            }
                            else
                            {
                                DarkUI.Forms.DarkMessageBox.ShowError("Unable to change battery capacity parameter. Please retry.", "Battery settings", DarkUI.Forms.DarkDialogButton.OkCancel);
                                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tUnable to change aircraft battery capacity.");
                            }
                        }
                        catch (Exception ex)
                        {
                            torsaFen.MainView.log.Warning("DockAHRS: Unable to change battery capacity", ex);
                        }
                    }
                };
            }
            // Checked when no preset matched, meaning the vehicle holds a custom capacity or the
            // parameter could not be read.
            var ownMenuItem = new ToolStripMenuItem("Other value");
            if (!isFoundParam)
                ownMenuItem.Checked = true;
            ownMenuItem.Click += (object sender, EventArgs e) =>
            {
                // Show dialog to get own value for battery capacity
                ValueInputDialog inputDialog = new ValueInputDialog("Enter own battery capacity (mAh):", "10000",  float.MinValue, float.MaxValue, true, false, "Confirm", "Cancel");
                if (inputDialog.Result == DialogResult.OK)
                {
                    try
                    {
                        // Parsed with the invariant culture, so '.' is the decimal separator. A
                        // parse failure and a false from setParam both fall into the same catch.
                        var value = float.Parse(inputDialog.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
                        if(!MainView.MavInterface.setParam("BAT_CAPACITY", value, false))
                            throw new Exception();

                        MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tAircraft battery capacity changed to " + value.ToString() + " mAh");
                        ShowRebootConfirmationDialog();
                    }
                    catch(Exception ex)
                    {
                        DarkUI.Forms.DarkMessageBox.ShowError("Unable to change battery capacity parameter. Please retry.", "Battery settings", DarkUI.Forms.DarkDialogButton.OkCancel);
                        MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tUnable to change aircraft battery capacity.");
                        torsaFen.MainView.log.Error("DockAHRS: Unable to change aircraft battery capacity.", ex);
                    }
                }
            };
            BatteryTypeMenu.Items.Add(ownMenuItem);
        }

        /// <summary>
        /// Guarded by the run flag, so repeated Connected events start at most one loop at a time.
        /// </summary>
        private void RunThread()
        {
            if (UI_UpdateThreadRun) return;
            UI_UpdateThread = new Thread(new ThreadStart(mainloop))
            {
                IsBackground = true,
                Priority = ThreadPriority.Normal,
                Name = "AHRS Thread"
            };
            UI_UpdateThreadRun = true;
            UI_UpdateThread.Start();
        }
        /// <summary>
        /// Zeroes the horizon right away without waiting for the loop to see the cleared flag.
        /// </summary>
        private void StopThread()
        {
            UI_UpdateThreadRun = false;
            ResetState();
        }
        /// <summary>
        /// Polls the current state about 25 times a second while the run flag is set.
        /// </summary>
        private void mainloop()
        {
            while (UI_UpdateThreadRun)
            {
                if (!IsOnDock)
                {
                    Thread.Sleep(1000);
                    continue;
                }
                // Invoke blocks this thread until the UI thread has run the delegate, so updates
                // never pile up.
                this.Invoke(  (MethodInvoker)delegate {
                    PFD.Roll = MainView.MavInterface.MAV.cs.VehicleRoll;
                    PFD.Pitch = MainView.MavInterface.MAV.cs.VehiclePitch;
                    var heading = MainView.MavInterface.MAV.cs.VehicleYaw;
                    // A NaN yaw leaves the previous heading on the display.
                    if (!float.IsNaN(heading))
                    {
                        // One wrap only: 370 becomes 10. Abs then turns a negative yaw such as -30
                        // into 30.
                        if (heading > 360) heading -= 360;
                        PFD.Heading = Math.Abs(heading);
                    }
                    PFD.Airspeed = MainView.MavInterface.MAV.cs.VehicleAirSpeed;
                    PFD.Altitude = MainView.MavInterface.MAV.cs.VehicleAltitude;
                    PFD.VerticalSpeed = MainView.MavInterface.MAV.cs.climbrate;
                    PFD.LidarAltitude = MainView.MavInterface.MAV.cs.dist_sensor;
                    PFD.Invalidate();
                    FlightTimeValue.Text = MainView.MavInterface.MAV.cs.timeInAirHMS;
                    GPSValue.Text = "Sat: " + MainView.MavInterface.MAV.cs.VehicleGPS_Count.ToString();
                    // The second receiver's count is appended only when above zero, e.g. "Sat: 12
                    // GPS2: 10".
                    if (MainView.MavInterface.MAV.cs.VehicleGPS2_Count>0)
                        GPSValue.Text += " GPS2: " + MainView.MavInterface.MAV.cs.VehicleGPS2_Count.ToString();
                    updateStatusGridColors(ref MainView.MavInterface.MAV.cs);

                });
                Thread.Sleep(40);
            }
        }

        /// <summary>
        /// Re-reads both battery thresholds on each call. With the defaults 35 and 10, a battery at
        /// 20% turns orange, 10% or less turns red, and 36% stays at the normal background.
        /// Satellite counts of 6–7 turn orange, 5 or fewer red, 8 or more normal. With the link
        /// closed, every cell gets the normal background.
        /// </summary>
        private void updateStatusGridColors(ref CurrentState cs)
        {
            if (MainView.MavInterface.BaseStream.IsOpen)
            {
                setTimeHighlightColor(DarkUI.Config.Colors.LightBackground);
                if (cs.VehicleBatteryRemaining <= batWarningTreshold && cs.VehicleBatteryRemaining > batCriticalTreshold)
                    setBatteryHighlightColor(Color.Orange);
                else if (cs.VehicleBatteryRemaining <= batCriticalTreshold)
                    setBatteryHighlightColor(Color.Red);
                else
                    setBatteryHighlightColor(DarkUI.Config.Colors.LightBackground);
                if (cs.VehicleGPS_Count <= 7 && cs.VehicleGPS_Count > 5)
                    setSateliteHighlightColor(Color.Orange);
                else if (cs.VehicleGPS_Count <= 5)
                    setSateliteHighlightColor(Color.Red);
                else
                    setSateliteHighlightColor(DarkUI.Config.Colors.LightBackground);
            }
            else
            {
                setTimeHighlightColor(DarkUI.Config.Colors.LightBackground);
                setSateliteHighlightColor(DarkUI.Config.Colors.LightBackground);
                setBatteryHighlightColor(DarkUI.Config.Colors.LightBackground);
            }
            // BeginInvoke queues the battery text and returns without waiting, so the text may
            // land after this method ends.
            BeginInvoke((MethodInvoker)delegate { BatteryValue.Text = MainView.MavInterface.MAV.cs.VehicleBatteryRemaining.ToString() + " %"; });
        }

        /// <summary>
        /// Index 0 is the "FLIGHT TIME" header and 3 is its value label; the other setters follow
        /// the same column pairing.
        /// </summary>
        private void setTimeHighlightColor(Color color)
        {
            StatusGrid.Controls[0].BackColor = color;
            StatusGrid.Controls[3].BackColor = color;
        }
        private void setSateliteHighlightColor(Color color)
        {
            StatusGrid.Controls[1].BackColor = color;
            StatusGrid.Controls[4].BackColor = color;
        }
        private void setBatteryHighlightColor(Color color)
        {
            StatusGrid.Controls[2].BackColor = color;
            StatusGrid.Controls[5].BackColor = color;
        }
        private void DockAhrs_Resize(object sender, EventArgs e)
        {
            UpdateStatusGrid(3);
        }
        /// <summary>
        /// Uses integer division, so three columns each get 33 percent. Missing styles are added,
        /// and every column is forced to percent sizing, replacing the designer's absolute third
        /// column.
        /// </summary>
        private void UpdateStatusGrid(int colCount)
        {
            StatusGrid.ColumnCount = colCount;
            var columnWidth = 100 / StatusGrid.ColumnCount;
            for (int i = 0; i < StatusGrid.ColumnCount; i++)
            {
                if (StatusGrid.ColumnStyles.Count <= i)
                    StatusGrid.ColumnStyles.Add(new ColumnStyle());
                StatusGrid.ColumnStyles[i].SizeType = SizeType.Percent;
                StatusGrid.ColumnStyles[i].Width = columnWidth;
            }
        }

        /// <summary>
        /// Only the five attitude and air-data values are zeroed; vertical speed, lidar altitude
        /// and the status texts keep their last values.
        /// </summary>
        public void ResetState()
        {
            PFD.Roll = 0f;
            PFD.Pitch = 0f;
            PFD.Heading = 0f;
            PFD.Airspeed = 0f;
            PFD.Altitude = 0f;
            PFD.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the horizon and status grid. Its column widths are overridden by
        /// UpdateStatusGrid, which the constructor and every Resize run.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.StatusGrid = new System.Windows.Forms.TableLayoutPanel();
            this.PFD = new torsaFen.Forms.CustomControls.AHRS_Garmin();
            this.StatusGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // StatusGrid
            // 
            this.StatusGrid.ColumnCount = 3;
            this.StatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 49.20635F));
            this.StatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.79365F));
            this.StatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 107F));
            this.StatusGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.StatusGrid.Location = new System.Drawing.Point(0, 25);
            this.StatusGrid.Name = "ModeStatusGrid";
            this.StatusGrid.RowCount = 2;
            this.StatusGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.StatusGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.StatusGrid.Size = new System.Drawing.Size(283, 35);
            this.StatusGrid.TabIndex = 20;
            // 
            // PFD
            // 
            this.PFD.BackColor = System.Drawing.Color.Black;
            this.PFD.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PFD.Location = new System.Drawing.Point(0, 25);
            this.PFD.Name = "PFD";
            this.PFD.Size = new System.Drawing.Size(400, 400);
            this.PFD.TabIndex = 15;
            this.PFD.VSync = false;
            // 
            // DockAHRS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PFD);
            this.Controls.Add(this.StatusGrid);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Left;
            this.DockText = "Artificial Horizon";
            this.Name = "DockAHRS";
            this.SerializationKey = "DockAHRS";
            this.Size = new System.Drawing.Size(410, 410);
            this.Resize += new System.EventHandler(this.DockAhrs_Resize);
            this.StatusGrid.ResumeLayout(false);
            this.StatusGrid.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
