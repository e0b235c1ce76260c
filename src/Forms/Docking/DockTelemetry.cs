/*
 * Shows a dockable telemetry panel with an armed/disarmed label, flight-mode and VTOL-state
 * labels, and a grid of telemetry modules. Each module's Tag names a property on
 * MainView.MavInterface.MAV.cs. The constructor sizes the grid, restores the layout and per-module
 * bindings from Utilities.Settings, then hooks MainView's connect and disconnect events, which
 * start and stop a background loop. While the panel has a parent, that loop marshals onto the UI
 * thread about every 40 ms to refresh the labels and read each bound property by reflection.
 * Double-clicking a module opens a picker that rebinds it and saves the choice; the Get* helpers
 * read display text, decimals, thresholds and measurement type from the first custom attribute of
 * the CurrentState property.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DarkUI.Forms;

namespace torsaFen.Forms.Docking
{
    /// <summary>
    /// Controls are touched from two threads: event handlers run on the UI thread, while mainloop
    /// changes controls only inside its Invoke delegate.
    /// </summary>
    class DockTelemetry : DarkUI.Docking.DarkToolWindow
    {
        /// <summary>
        /// Holds the thread running mainloop; RunThread creates a fresh Thread each time, and a
        /// stopped loop exits when it next reads the run flag as false.
        /// </summary>
        private Thread UI_UpdateThread;
        /// <summary>
        /// Run flag shared by the UI side and the loop; RunThread checks it so a second loop is not
        /// started while one runs, and clearing it ends the loop at its next iteration.
        /// </summary>
        private bool UI_UpdateThreadRun = false;
        /// <summary>
        /// Time of the last missionTimeLeft recompute; it starts at the DateTime default, so the
        /// first one-second check in updateRemainingTime passes at once.
        /// </summary>
        private DateTime lastUpdate;

        /// <summary>
        /// Index of the waypoint being flown to, taken as NextWaypoint minus 1; the remaining
        /// mission distance is recomputed only when this index changes.
        /// </summary>
        private int currentNavPoint = 0;
        /// <summary>
        /// Mission distance from currentNavPoint onward as returned by GetMissionDistance; a
        /// Task.Run worker writes it and the telemetry thread reads it.
        /// </summary>
        private int remainingDistance = 0;

        /// <summary>
        /// The order of steps matters: default bindings go on the initial modules, the grid is
        /// normalized, saved rows, columns and bindings are applied, and the connection hooks are
        /// attached last.
        /// </summary>
        public DockTelemetry()
        {
            InitializeComponent();

            // Each Tag is looked up in mainloop as a property name on the live state; a Tag with
            // no matching public property is skipped there, and that module keeps its current
            // text.
            TM1.Description = "Battery voltage (V)"; TM1.Tag = "VehicleBateryVoltage";
            TM2.Description = "Battery current (A)"; TM2.Tag = "VehicleBatteryCurrent";
            TM3.Description = "Battery percentage (%)"; TM3.Tag = "VehicleBatteryRemaining";
            TM4.Description = "Altitude (AMSL)"; TM4.Tag = "VehicleAltitudeAMSL";
            TM5.Description = "Altitude (m)"; TM5.Tag = "VehicleAltitude";
            TM6.Description = "AltitudeABS (m)"; TM6.Tag = "VehicleAltitudeAbs";
            TM7.Description = "Wind direction (Deg)"; TM7.Tag = "WindDirection";
            TM8.Description = "Wind velocity (m/s)"; TM8.Tag = "WindSpeed";
            TM9.Description = "Airspeed (m/s)"; TM9.Tag = "VehicleAirSpeed";

            isArmed_Label.Text = "DISARMED";
            isArmed_Label.BackColor = Color.Red;

            // Double-click is hooked on the module's inner Value and Caption labels because clicks
            // on child controls do not reach the parent; TM_DoubleClick casts the sender to Label
            // and its Parent to the module.
            foreach (Forms.CustomControls.TelemetryModule c in TelemetryGrid.Controls)
            {
                c.Value.DoubleClick += new EventHandler(TM_DoubleClick);
                c.Caption.DoubleClick += new EventHandler(TM_DoubleClick);
            }

            // Forces a 3x3 grid with equal percentage columns and 65-pixel rows, replacing the
            // mixed styles of the initial layout for those rows and columns.
            updateTelemetryGrid(3, 3);
            ModeStatus1.Text = "MANUAL"; ModeStatus2.Text = "COPTER";

            //Fill Change Mode menu with modes
            ChangeModeMenu.Items.Clear();

            // Adds one item per mode name; the item's Text is later sent unchanged to
            // setFlightModeAndValidate and compared with VehicleFlightMode.
            foreach (String menu in Common.GetAvailableModes())
            {
                ToolStripMenuItem modeItem = new ToolStripMenuItem { Text = menu };
                modeItem.Click += new System.EventHandler(changeModeMenuItem_Click);
                ChangeModeMenu.Items.Add(modeItem);
            }

            ModeStatus1.Cursor = Cursors.Hand;
            ModeStatus2.Cursor = Cursors.Hand;

            // Pops the mode menu just under the label: the point (0, Height) is in label
            // coordinates and is converted to screen coordinates for Show.
            ModeStatus1.Click += ((sender, e) =>
            {
                Label senderLabel = (Label)sender;

                var loc = new Point(0, senderLabel.Height);
                loc = senderLabel.PointToScreen(loc);
                ChangeModeMenu.Show(loc);
            });

            // The VTOL label opens ChangeVTOL_Mode at the same spot below itself.
            ModeStatus2.Click += ((sender, e) =>
            {
                Label senderLabel = (Label)sender;

                var loc = new Point(0, senderLabel.Height);
                loc = senderLabel.PointToScreen(loc);
                ChangeVTOL_Mode.Show(loc);
            });


            // Only the rows key gates the restore; a failed TryParse leaves 0, and any exception
            // raised while applying the layout is logged instead of escaping the constructor.
            if (Utilities.Settings.Instance.ContainsKey("quickViewRows"))
            {
                try
                {
                    int numCols = 0, numRows = 0;
                    Int32.TryParse(Utilities.Settings.Instance["quickViewCols"], out numCols);
                    Int32.TryParse(Utilities.Settings.Instance["quickViewRows"], out numRows);
                    updateTelemetryGrid(numRows, numCols);
                }
                catch (Exception ex) { MainView.log.Error("DockTelemetry: restore from settings failed.", ex); }
            }

            // Saved bindings are keyed by module Name (TM1, TM2, ...), so a binding belongs to a
            // grid position; this runs after the resize so that modules created there also receive
            // their saved bindings.
            foreach (Forms.CustomControls.TelemetryModule c in TelemetryGrid.Controls)
            {
                if (Utilities.Settings.Instance.ContainsKey(c.Name))
                {
                    string propertyName = Utilities.Settings.Instance[c.Name];
                    c.Tag = propertyName;
                    c.Description = GetNameandUnit(propertyName);

                    float t_Min, t_Max;
                    // Both thresholds stay NaN when the property or its attribute is missing.
                    GetTresholds(propertyName, out t_Min, out t_Max);
                    c.TresholdMin = t_Min;
                    c.TresholdMax = t_Max;

                    int decimals;
                    GetDecimalPlaces(propertyName, out decimals);
                    c.Decimals = decimals;

                    Utilities.MeasurementType measurementType;
                    GetMeasurementType(propertyName, out measurementType);
                    c.MeasurementType = measurementType;
                }
                // Every module starts with the placeholder number, bound or not, until the loop
                // writes real values.
                c.Number = "0.00";
            }

            HookEvents();
        }

        /// <summary>
        /// Connection state drives the loop's lifetime: connecting starts it (no effect if it
        /// already runs), and disconnecting clears the flag and restores the idle labels.
        /// </summary>
        private void HookEvents()
        {
            MainView.Connected += ((cs, ce) => {
                RunThread();
            });

            MainView.Disconnected += ((cs, ce) => {
                StopThread();
            });
        }

        /// <summary>
        /// Restores the disconnected look; it writes controls directly, so it must run on the
        /// thread that owns them.
        /// </summary>
        public void ResetState()
        {
            isArmed_Label.Text = "DISARMED";
            isArmed_Label.BackColor = Color.Red;
            ModeStatus1.Text = "MANUAL"; ModeStatus2.Text = "COPTER";
            foreach (Forms.CustomControls.TelemetryModule c in TelemetryGrid.Controls)
            {
                c.Number = "0.00";
            }
        }

        private void RunThread()
        {
            // Prevents a second polling thread while the flag is still set.
            if (UI_UpdateThreadRun) return;

            // A background thread does not keep the process alive when the application exits.
            UI_UpdateThread = new Thread(mainloop)
            {
                IsBackground = true,
                Priority = ThreadPriority.Normal,
                Name = "Telemetry Thread"
            };

            // The flag is set before Start so the loop's first check already sees true.
            UI_UpdateThreadRun = true;
            UI_UpdateThread.Start();
        }

        private void StopThread()
        {
            // Does not wait for the thread; the loop notices the cleared flag at its next check,
            // so one more refresh may still run after ResetState.
            UI_UpdateThreadRun = false;
            ResetState();
        }

        /// <summary>
        /// Polls at about 25 times a second (40 ms sleep plus Invoke time); when the window has no
        /// parent it sleeps in one-second steps without touching the UI.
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

                try
                {
                    // Set inside the Invoke delegate; because Invoke is synchronous, the value is
                    // final by the time it is read after the call.
                    bool timeRemainIsActive = false;

                    // Invoke blocks this thread until the UI thread has run the delegate;
                    // exceptions thrown by it surface here and are logged by the catch below.
                    this.Invoke((MethodInvoker)delegate
                    {
                        // The arming edge is detected from the label text, so the one-time reset
                        // of distTraveled happens once per arming and not on every tick.
                        if (MainView.MavInterface.MAV.cs.IsVehicleArmed && MainView.GetInstance().IsConnected)
                        {
                            if (isArmed_Label.Text != "ARMED")
                            {
                                isArmed_Label.Text = "ARMED";
                                isArmed_Label.BackColor = Color.Green;
                                //then drone is ready to fly
                                MainView.MavInterface.MAV.cs.distTraveled = 0; //reset distance traveled when armed
                            }
                        }
                        else
                        {
                            // The disarm edge is acted on only while connected; comparing the text
                            // makes the flight-time request fire once per disarm.
                            if (isArmed_Label.Text != "DISARMED" && MainView.GetInstance().IsConnected)
                            {
                                isArmed_Label.Text = "DISARMED";
                                isArmed_Label.BackColor = Color.Red;
                                //get and update total flight time (async task, anting sync because this segments are on invoke)
                                Task.Run(() => {
                                    Thread.Sleep(1000);   //little workaround to add a delay
                                    MainView.MavInterface.getAPTotalFlightTime();
                                });
                            }
                        }

                        ModeStatus1.Text = MainView.MavInterface.MAV.cs.VehicleFlightMode;
                        // LOITER is displayed as GUIDED while MainView.isGuidedModeSet is true.
                        if (MainView.MavInterface.MAV.cs.VehicleFlightMode.Equals("LOITER") && MainView.isGuidedModeSet) ModeStatus1.Text = "GUIDED";
                        // Each VTOL state maps to text. Any other value leaves the previous
                        // text shown.
                        switch (MainView.MavInterface.MAV.cs.VehicleVTOL_Status)
                        {
                            case (uint)VtolState.VTOL_UNDEFINED:
                                ModeStatus2.Text = "UNKNOWN";
                                break;
                            case (uint)VtolState.VTOL_TRANSITION_TO_FW:
                                ModeStatus2.Text = "TRANSITION TO AIRPLANE";
                                break;
                            case (uint)VtolState.VTOL_TRANSITION_TO_MC:
                                ModeStatus2.Text = "TRANSITION TO COPTER";
                                break;
                            case (uint)VtolState.VTOL_QCLIMB:
                                ModeStatus2.Text = "COPTER";
                                break;
                            case (uint)VtolState.VTOL_FIXED_WING:
                                ModeStatus2.Text = "AIRPLANE";
                                break;
                            default:
                                break;
                        }

                        foreach (Forms.CustomControls.TelemetryModule c in TelemetryGrid.Controls)
                        {
                            // Modules without a Tag are left untouched.
                            if (c.Tag == null) continue;

                            // The property is resolved by name on every tick; a name with no
                            // public property, such as the "None" Tag of newly created modules,
                            // yields null, and the module is skipped.
                            System.Reflection.PropertyInfo property = MainView.MavInterface.MAV.cs.GetType().GetProperty(c.Tag.ToString());
                            if (property == null) continue;

                            // A bound missionTimeLeft property is what enables the remaining-time
                            // computation after the Invoke returns.
                            if (c.Tag.ToString().Contains("missionTimeLeft")) timeRemainIsActive = true;

                            switch (Type.GetTypeCode(property.PropertyType))
                            {
                                case TypeCode.Single:
                                case TypeCode.Double:
                                    // The format string is built from Decimals, for example
                                    // "{0:F2}", so 12.345 becomes "12.35"; commas are replaced
                                    // with dots so comma cultures show the same text, and text
                                    // containing NaN becomes "unknown".
                                    c.Number = string.Format("{0:F" + c.Decimals.ToString() + "}", property.GetValue(MainView.MavInterface.MAV.cs)).Replace(',', '.');
                                    if (c.Number.Contains("NaN")) c.Number = "unknown";
                                    break;
                                case TypeCode.Int16:
                                case TypeCode.Int32:
                                    // Integer properties use the plain "D" format, for example -42
                                    // gives "-42".
                                    c.Number = string.Format("{0:D}", property.GetValue(MainView.MavInterface.MAV.cs));
                                    if (c.Number.Contains("NaN")) c.Number = "unknown";
                                    break;
                                case TypeCode.String:
                                    // A null or empty string value is shown as "N/A".
                                    c.Number = property.GetValue(MainView.MavInterface.MAV.cs)?.ToString();
                                    if (string.IsNullOrEmpty(c.Number)) c.Number = "N/A";
                                    break;
                                default:
                                    // Every other type, such as bool, enums or unsigned integers,
                                    // is shown through ToString.
                                    c.Number = property.GetValue(MainView.MavInterface.MAV.cs).ToString();
                                    if (c.Number.Contains("NaN")) c.Number = "unknown";
                                    break;
                            }
                        }
                    });

                    // Runs on the telemetry thread after the UI work, only when some module shows
                    // missionTimeLeft.
                    if (timeRemainIsActive) updateRemainingTime();
                }
                catch (Exception ex) { MainView.log.Error("DockTelemetry: mainloop invoke failed.", ex); }

                Thread.Sleep(40);
            }
        }

        /// <summary>
        /// Parent is null while the tool window is not placed in a dock container; mainloop reads
        /// this to idle.
        /// </summary>
        bool IsOnDock { get { return Parent != null; } }

        private void changeModeMenuItem_Click(object sender, EventArgs e)
        {            
            // Without a connection the user gets an error box and no command is sent.
            if (!MainView.GetInstance().IsConnected)
            {
                DarkMessageBox.ShowError("Please connect to UAV.", "UAV is not connected", DarkDialogButton.Close);
                return;
            }

            ToolStripMenuItem item = sender as ToolStripMenuItem;
            bool isModeChanged = false;
            // The mode is compared on the UI thread at click time, before the worker starts.
            if (MainView.MavInterface.MAV.cs.VehicleFlightMode != item.Text) { isModeChanged = true; }

            // Runs the mode change off the UI thread; failures are only logged.
            Task.Run(() => {
                try
                {
                    // Switching into LOITER from another mode first moves the map's hold location
                    // to the vehicle's current latitude and longitude.
                    if (isModeChanged && item.Text == "LOITER") { MainView._dockMap.holdLocationModify(MainView.MavInterface.MAV.cs.VehicleLatitude, MainView.MavInterface.MAV.cs.VehicleLongitude); }
                    MainView.MavInterface.setFlightModeAndValidate(item.Text);
                }
                catch (Exception ex) { MainView.log.Error("DockTelemetry: change mode failed.", ex); }
            });
        }


        /// <summary>
        /// Rebuilds the grid's control collection in numeric name order so that positions fill as
        /// TM1, TM2, ... row by row.
        /// </summary>
        private void SortControlsByName()
        {
            try
            {
                List<CustomControls.TelemetryModule> controls = TelemetryGrid.Controls.OfType<CustomControls.TelemetryModule>().ToList();
                controls.Sort(delegate (CustomControls.TelemetryModule c1, CustomControls.TelemetryModule c2) {
                    string c1Name = c1.Name;
                    string c2Name = c2.Name;
                    // For TM2 and TM10 the prefix is stripped to 2 and 10, and 2 - 10 = -8 puts
                    // TM2 first, where ordinal string comparison would put TM10 first.
                    if (c1Name.Contains("TM") && c2Name.Contains("TM"))
                    {
                        c1Name = c1Name.Remove(0, 2);
                        c2Name = c2Name.Remove(0, 2);
                        // int.Parse throws for names such as "TMx"; the exception escapes Sort
                        // before Clear runs, so the catch leaves the grid as it was.
                        return int.Parse(c1Name) - int.Parse(c2Name);
                    }
                    else
                    {
                        return c1.Name.CompareTo(c2.Name);
                    }
                });
                // Clear and AddRange together re-insert the same module instances in sorted order.
                TelemetryGrid.Controls.Clear();
                TelemetryGrid.Controls.AddRange(controls.ToArray());
            }
            catch (Exception ex) { MainView.log.Error("DockTelemetry: sort controls failed.", ex); }
        }

        /// <summary>
        /// Trims surplus modules from the end, sets counts and styles, adds new modules until rows
        /// times columns is reached, then sorts.
        /// </summary>
        private void updateTelemetryGrid(int rowCount, int colCount)
        {
            // For example 2 rows by 4 columns gives 8 slots; with 9 modules the last one in the
            // collection is removed.
            int numControls = colCount * rowCount;
            while (TelemetryGrid.Controls.Count > numControls)
            {
                TelemetryGrid.Controls.RemoveAt(TelemetryGrid.Controls.Count - 1);
            }
            TelemetryGrid.RowCount = rowCount;
            TelemetryGrid.ColumnCount = colCount;
            // Integer division: 3 columns gives 33, not 33.3. The column dialog accepts only
            // counts of 1 or more.
            float columnWidth = 100 / TelemetryGrid.ColumnCount;
            // Provisional height; it is replaced below by RowCount times 65 once the modules are
            // in place.
            TelemetryGrid.Height = TelemetryGrid.Width / TelemetryGrid.ColumnCount * TelemetryGrid.RowCount;

            //This block sets relative size for modules
            for (int c = 0; c < TelemetryGrid.ColumnCount; c++)
            {
                // A style is added only when missing; styles beyond the current count are left in
                // place.
                if (!(TelemetryGrid.ColumnStyles.Count > c)) TelemetryGrid.ColumnStyles.Add(new ColumnStyle());
                TelemetryGrid.ColumnStyles[c].SizeType = SizeType.Percent;
                TelemetryGrid.ColumnStyles[c].Width = columnWidth;
            }

            for (int c = 0; c < TelemetryGrid.RowCount; c++)
            {
                if (!(TelemetryGrid.RowStyles.Count > c)) TelemetryGrid.RowStyles.Add(new RowStyle());
                // Rows have a fixed 65-pixel height, matching the final grid height: 3 rows give
                // 195.
                TelemetryGrid.RowStyles[c].SizeType = SizeType.Absolute;
                TelemetryGrid.RowStyles[c].Height = 65;
            }


            // New names continue from the current count, so 4 existing modules make the next one
            // TM5; names stay unique while existing modules are TM1 to TMcount.
            while (numControls != TelemetryGrid.Controls.Count)
            {
                Forms.CustomControls.TelemetryModule newControl = new Forms.CustomControls.TelemetryModule
                {
                    Name = "TM" + (TelemetryGrid.Controls.Count + 1).ToString(),
                    Dock = DockStyle.Fill,
                    Number = "0.00",
                    Description = "None",
                    Decimals = 2,
                    Tag = "None",
                    BorderStyle = BorderStyle.FixedSingle,
                    MeasurementType = Utilities.MeasurementType.Unknown,
                };

                newControl.Value.DoubleClick += new EventHandler(TM_DoubleClick);
                newControl.Caption.DoubleClick += new EventHandler(TM_DoubleClick);
                TelemetryGrid.Controls.Add(newControl);
                newControl.UpdateFontSize();
            }

            TelemetryGrid.Height = TelemetryGrid.RowCount * 65;
            // The status row always has 3 equal columns.
            UpdateModeStatusGrid(3);
            // Sorting after additions keeps the cell order numeric after rows or columns change.
            SortControlsByName();
        }

        private void UpdateModeStatusGrid(int colCount)
        {
            ModeStatusGrid.ColumnCount = colCount;
            // 100 / 3 with integers gives 33 for each column.
            float columnWidth = 100 / ModeStatusGrid.ColumnCount;

            //This block sets relative size for modules
            for (int c = 0; c < ModeStatusGrid.ColumnCount; c++)
            {
                if (!(ModeStatusGrid.ColumnStyles.Count > c)) ModeStatusGrid.ColumnStyles.Add(new ColumnStyle());
                ModeStatusGrid.ColumnStyles[c].SizeType = SizeType.Percent;
                ModeStatusGrid.ColumnStyles[c].Width = columnWidth;
            }
        }


        /// <summary>
        /// Asks for columns, then rows; cancelling either dialog returns with no change.
        /// </summary>
        private void changeColumnRowCountToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int newRows = TelemetryGrid.RowCount;
            int newCols = TelemetryGrid.ColumnCount;

            using (var form = new Dialogs.ValueInputDialog("Enter columns count:", newCols.ToString(), 1, float.MaxValue, true, false, "Confirm", "Cancel"))
            {
                if (form.Result == DialogResult.OK)
                {
                    // The dialog's minimum of 1 keeps the count from reaching zero.
                    newCols = Int32.Parse(form.Value);
                }
                else return;
            }

            using (var form = new Dialogs.ValueInputDialog("Enter rows count:", newRows.ToString(), 1, float.MaxValue, true, false, "Confirm", "Cancel"))
            {
                if (form.Result == DialogResult.OK)
                {
                    newRows = Int32.Parse(form.Value);
                }
                else return;
            }

            updateTelemetryGrid(newRows, newCols);
            // The applied counts are saved so the constructor restores the same layout on the next
            // start.
            Utilities.Settings.Instance["quickViewRows"] = TelemetryGrid.RowCount.ToString();
            Utilities.Settings.Instance["quickViewCols"] = TelemetryGrid.ColumnCount.ToString();
        }

        /// <summary>
        /// Builds a modal picker of checkboxes, one per state property that has display text and a
        /// supported value type; the current binding starts checked and green.
        /// </summary>
        private void TM_DoubleClick(object sender, EventArgs e)
        {
            CustomControls.TelemetryModule parent = (CustomControls.TelemetryModule)((Label)sender).Parent;

            Form currentForm = new Form
            {
                Name = "select",
                Width = 50,
                Height = 50,
                Text = "Display this",
                AutoSize = true,
                StartPosition = FormStartPosition.CenterParent,
                MaximizeBox = false,
                MinimizeBox = false,
                AutoScroll = true,
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                BackColor = DarkUI.Config.Colors.GreyBackground,
                ForeColor = DarkUI.Config.Colors.LightText
            };

            // Properties are listed from the runtime type of the live state, while display text is
            // looked up on typeof(CurrentState).
            object currentState = MainView.MavInterface.MAV.cs;
            Type stateType = currentState.GetType();

            int MaxWidth = 0;

            List<string> Labels = new List<string>();

            foreach (System.Reflection.PropertyInfo pi in stateType.GetProperties())
            {
                // Every property is read once; properties whose current value is null are left out
                // of the list.
                var value = pi.GetValue(currentState, null);
                if (value == null)
                {
                    continue;
                }
                // The filter uses the runtime type of the value: float, double, int, ushort and
                // string are kept.
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Single:
                    case TypeCode.Double:
                    case TypeCode.Int32:
                    case TypeCode.UInt16:  // pitch yaw etc
                    case TypeCode.String:
                        break;

                    default:
                        continue;
                }
                // Measured before the display-text filter, so MaxWidth also covers names that are
                // dropped afterwards.
                MaxWidth = Math.Max(MaxWidth, TextRenderer.MeasureText(pi.Name, currentForm.Font).Width); // measure now as we hide those without display text later
                // GetNameandUnit returns the name unchanged when no attribute exists, which serves
                // as the test for having display text.
                if (GetNameandUnit(pi.Name) == pi.Name)
                {
                    //Handle missing display text
                    continue;
                }
                Labels.Add(pi.Name);
            }

            MaxWidth = MaxWidth + 15;

            Labels.Sort();

            int minsize = 5;
            // Ceiling of Count / 5: 23 labels give 4 + 1 = 5, and the layout below uses it as the
            // number of boxes stacked per column (i % numcols) and steps to the next column with i
            // / numcols.
            int numcols = ((Labels.Count / minsize) + (Labels.Count % minsize == 0 ? 0 : 1));

            int txtHeight = 20;

            // Maps each index into the sorted Labels list to its display text, so boxes can be
            // ordered by caption while keys still lead back to property names.
            Dictionary<int, string> tempDict = new Dictionary<int, string>();

            for (int i = 0; i < Labels.Count; i++)
            {
                tempDict.Add(i, GetNameandUnit(Labels[i]));
            }

            // Reordered by caption; the loop below relies on the rebuilt dictionary enumerating in
            // the order it was filled.
            tempDict = tempDict.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

            for (int i = 0; i < Labels.Count; i++)
            {
                // Position i in caption order fixes where the box goes, and key gives the property
                // name stored in Name.
                string label = tempDict.Values.ToArray()[i];

                int key = tempDict.Keys.ToArray()[i];

                CheckBox chk_box_quickview = new CheckBox
                {
                    Checked = parent.Tag?.ToString() == Labels[key],
                    Text = label,
                    Name = Labels[key],
                    Tag = parent,
                    Location = new Point(5 + i / numcols * (MaxWidth + 5), 2 + (i % numcols) * txtHeight),
                    Size = new Size(MaxWidth, txtHeight)
                };
                chk_box_quickview.CheckedChanged += new EventHandler(chk_box_quickview_CheckedChanged);
                if (chk_box_quickview.Checked) chk_box_quickview.BackColor = Color.Green;
                currentForm.Controls.Add(chk_box_quickview);
            }

            // Shown modally over this window; the handler below closes it once a box is checked.
            currentForm.ShowDialog(this);
        }

        /// <summary>
        /// Only checking rebinds; unchecking does nothing.
        /// </summary>
        private void chk_box_quickview_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkBox = (CheckBox)sender;
            if (chkBox.Checked)
            {
                // Persisted under the module's Name, the same key the constructor reads at
                // startup.
                Utilities.Settings.Instance[((CustomControls.TelemetryModule)chkBox.Tag).Name] = chkBox.Name;
                string propertyName = chkBox.Name;
                ((CustomControls.TelemetryModule)chkBox.Tag).Tag = propertyName;

                float t_Min, t_Max;
                GetTresholds(propertyName, out t_Min, out t_Max);
                ((CustomControls.TelemetryModule)chkBox.Tag).TresholdMin = t_Min;
                ((CustomControls.TelemetryModule)chkBox.Tag).TresholdMax = t_Max;

                int decimals;
                GetDecimalPlaces(propertyName, out decimals);
                ((CustomControls.TelemetryModule)chkBox.Tag).Decimals = decimals;

                Utilities.MeasurementType measurementType;
                GetMeasurementType(propertyName, out measurementType);
                ((CustomControls.TelemetryModule)chkBox.Tag).MeasurementType = measurementType;

                string label = GetNameandUnit(propertyName);
                ((CustomControls.TelemetryModule)chkBox.Tag).Description = label;

                ((Form)chkBox.Parent).Close();
            }
        }

        private void DockTelemetry_Resize(object sender, EventArgs e)
        {
            // Re-applies the current counts, which resets styles and height and re-sorts the
            // modules after any size change.
            updateTelemetryGrid(TelemetryGrid.RowCount, TelemetryGrid.ColumnCount);
        }

        /// <summary>
        /// Returns NaN for both thresholds when the property or attribute is missing or the lookup
        /// throws.
        /// </summary>
        private void GetTresholds(string name, out float tresholdMin, out float tresholdMax)
        {
            tresholdMin = Single.NaN;
            tresholdMax = Single.NaN;

            try
            {
                // Only the first custom attribute is read and cast to DisplayTextAttribute; a
                // different first attribute makes the cast throw, which is logged and leaves the
                // defaults.
                System.Reflection.PropertyInfo pt = typeof(CurrentState).GetProperty(name);
                if (pt != null)
                {
                    var attributes = pt.GetCustomAttributes(false);
                    if (attributes.Length > 0)
                    {
                        tresholdMin = ((Utilities.DisplayTextAttribute)attributes[0]).TresholdMin;
                        tresholdMax = ((Utilities.DisplayTextAttribute)attributes[0]).TresholdMax;
                    }
                }
            }
            catch (Exception ex) { MainView.log.Error("DockTelemetry: get tresholds failed.", ex); }
        }

        /// <summary>
        /// Returns the attribute's Text plus the unit from UnitsConverter in parentheses for
        /// altitude, distance, speed and temperature; other types get no suffix, and a missing
        /// property or attribute returns the name unchanged.
        /// </summary>
        private string GetNameandUnit(string name)
        {
            string label = name;
            try
            {
                System.Reflection.PropertyInfo pt = typeof(CurrentState).GetProperty(name);
                if (pt != null)
                {
                    var attributes = pt.GetCustomAttributes(false);
                    if (attributes.Length > 0)
                    {
                        label = ((Utilities.DisplayTextAttribute)attributes[0]).Text;
                        switch (((Utilities.DisplayTextAttribute)attributes[0]).MeasurementType)
                        {
                            case Utilities.MeasurementType.Altitude:
                                label += " (" + MainView.UnitsConverter.GetAltitudeUnits + ")";
                                break;
                            case Utilities.MeasurementType.Distance:
                                label += " (" + MainView.UnitsConverter.GetDistanceUnits + ")";
                                break;
                            case Utilities.MeasurementType.Speed:
                                label += " (" + MainView.UnitsConverter.GetSpeedUnits + ")";
                                break;
                            case Utilities.MeasurementType.Temperature:
                                label += " (" + MainView.UnitsConverter.GetTemperatureUnits + ")";
                                break;
                        }
                    }
                }
            }
            catch (Exception ex) { MainView.log.Error("DockTelemetry: get name and unit failed.", ex); }
            
            return label;
        }

        private void GetDecimalPlaces(string name, out int decimals)
        {
            // Two decimals unless the attribute says otherwise.
            decimals = 2;
            try
            {
                System.Reflection.PropertyInfo pt = typeof(CurrentState).GetProperty(name);
                if (pt != null)
                {
                    var attributes = pt.GetCustomAttributes(false);
                    if (attributes.Length > 0)
                    {
                        decimals = ((Utilities.DisplayTextAttribute)attributes[0]).Decimals;
                    }
                }
            }
            catch (Exception ex) { MainView.log.Error("DockTelemetry: get name and unit failed.", ex); }
        }

        private void GetMeasurementType(string name, out Utilities.MeasurementType measurementType)
        {
            // Unknown unless the attribute gives a type.
            measurementType = Utilities.MeasurementType.Unknown;
            try
            {
                System.Reflection.PropertyInfo pt = typeof(CurrentState).GetProperty(name);
                if (pt != null)
                {
                    var attributes = pt.GetCustomAttributes(false);
                    if (attributes.Length > 0)
                    {
                        measurementType = ((Utilities.DisplayTextAttribute)attributes[0]).MeasurementType;
                    }
                }
            }
            catch (Exception ex) { MainView.log.Error("DockTelemetry: get name and unit failed.", ex); }
        }

        /// <summary>
        /// Runs on the telemetry thread and writes missionTimeLeft into the shared state, where
        /// mainloop displays it on a later tick.
        /// </summary>
        private void updateRemainingTime()
        {
            if (!MainView.GetInstance().IsConnected) return;
            if (MainView.MavInterface.MAV.cs.IsVehicleArmed)
            {
                // The distance is recomputed only when the target waypoint changes; the previous
                // remainingDistance stays in use until the worker finishes.
                if (MainView.MavInterface.MAV.cs.NextWaypoint - 1 != currentNavPoint)
                {
                    currentNavPoint = MainView.MavInterface.MAV.cs.NextWaypoint - 1;
                    //This is quite heavy
                    Task.Run(() => {
                        remainingDistance = MainView.Mission.GetMissionDistance(currentNavPoint, -1);
                    });
                }
                // Limits the time estimate to about once per second.
                if (DateTime.Now >= lastUpdate.AddSeconds(1))
                {
                    float distToClosestWP = 0;
                    // The index is bounds-checked because NextWaypoint minus 1 can fall outside
                    // the mission list.
                    if (currentNavPoint >= 0 && currentNavPoint < MainView.Mission.WaypointCount)
                    {
                        distToClosestWP = (float)MainView.Mission.GetWaypoint(currentNavPoint).Waypoint.toLatLonAlt().GetDistance(MainView.MavInterface.MAV.cs.VehiclePosition);
                    }
                    // Below a ground speed of 3 the estimate is not updated, so missionTimeLeft
                    // keeps its last value.
                    if (MainView.MavInterface.MAV.cs.VehicleGroundSpeed > 3)
                    {
                        // For example, a remaining distance of 1200, 300 to the current waypoint
                        // and a speed of 15 give (1200 + 300) / 15 = 100.
                        float timeRemaining = ((remainingDistance + distToClosestWP) / MainView.MavInterface.MAV.cs.VehicleGroundSpeed);
                        MainView.MavInterface.MAV.cs.missionTimeLeft = (int)Math.Floor(timeRemaining);
                    }
                    lastUpdate = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Requests a VTOL transition to VTOL_QCLIMB, which the status switch displays as COPTER.
        /// </summary>
        private void multirotorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                DarkMessageBox.ShowError("Please connect to UAV.", "UAV is not connected", DarkDialogButton.Close);
                return;
            }
            // The command is sent off the UI thread; if it throws, a GCS message records the
            // failure.
            Task.Run(() => {
                try
                {
                    MainView.MavInterface.doCommand(MAVLink.MAV_CMD.DO_VTOL_TRANSITION, (float)VtolState.VTOL_QCLIMB, 0, 0, 0, 0, 0, 0, true);
                }
                catch
                {
                    MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t" + "[GCS]:" + "\t" + "Change VTOL mode command failed");
                }
            });
            // This info line is added as soon as the task is queued; a failing command adds a
            // second message from the worker.
            MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t" + "[INFO]:" + "\t" + "VTOL mode switched to : " + "COPTER");
        }

        /// <summary>
        /// Requests a VTOL transition to VTOL_FIXED_WING, which the status switch displays as
        /// AIRPLANE.
        /// </summary>
        private void fixedWingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                DarkMessageBox.ShowError("Please connect to UAV.", "UAV is not connected", DarkDialogButton.Close);
                return;
            }
            Task.Run(() => {
                try
                {
                    // The target VTOL state is sent as the command's first parameter, with the
                    // other parameters at 0.
                    MainView.MavInterface.doCommand(MAVLink.MAV_CMD.DO_VTOL_TRANSITION, (float)VtolState.VTOL_FIXED_WING, 0, 0, 0, 0, 0, 0, true);
                }
                catch {
                    MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t" + "[GCS]:" + "\t" + "Change VTOL mode command failed");
                }
            });
            // As with the copter item, this message is added before the command has been tried.
            MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t" + "[INFO]:" + "\t" + "VTOL mode switched to : " + "AIRPLANE");
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Released by Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the initial layout: a grid of nine modules with four column styles and mixed row
        /// heights, which the constructor normalizes, plus the status row, the three context menus
        /// and the Resize hook.
        /// </summary>
        private void InitializeComponent()
        {
            this.TelemetryGrid = new System.Windows.Forms.TableLayoutPanel();
            this.TM9 = new torsaFen.Forms.CustomControls.TelemetryModule();
            this.TM8 = new torsaFen.Forms.CustomControls.TelemetryModule();
            this.TM7 = new torsaFen.Forms.CustomControls.TelemetryModule();
            this.TM6 = new torsaFen.Forms.CustomControls.TelemetryModule();
            this.TM5 = new torsaFen.Forms.CustomControls.TelemetryModule();
            this.TM4 = new torsaFen.Forms.CustomControls.TelemetryModule();
            this.TM3 = new torsaFen.Forms.CustomControls.TelemetryModule();
            this.TM2 = new torsaFen.Forms.CustomControls.TelemetryModule();
            this.TM1 = new torsaFen.Forms.CustomControls.TelemetryModule();
            this.TelemetryGridMenu = new DarkUI.Controls.DarkContextMenu();
            this.changeColumnRowCountToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ModeStatusGrid = new System.Windows.Forms.TableLayoutPanel();
            this.ModeStatus1 = new System.Windows.Forms.Label();
            this.isArmed_Label = new System.Windows.Forms.Label();
            this.ModeStatus2 = new System.Windows.Forms.Label();
            this.ChangeModeMenu = new DarkUI.Controls.DarkContextMenu();
            this.ChangeVTOL_Mode = new DarkUI.Controls.DarkContextMenu();
            this.multirotorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fixedWingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TelemetryGrid.SuspendLayout();
            this.TelemetryGridMenu.SuspendLayout();
            this.ModeStatusGrid.SuspendLayout();
            this.ChangeVTOL_Mode.SuspendLayout();
            this.SuspendLayout();
            // 
            // TelemetryGrid
            // 
            this.TelemetryGrid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TelemetryGrid.ColumnCount = 3;
            this.TelemetryGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TelemetryGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TelemetryGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 96F));
            this.TelemetryGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 94F));
            this.TelemetryGrid.ContextMenuStrip = this.TelemetryGridMenu;
            this.TelemetryGrid.Controls.Add(this.TM9, 0, 2);
            this.TelemetryGrid.Controls.Add(this.TM8, 3, 1);
            this.TelemetryGrid.Controls.Add(this.TM7, 2, 1);
            this.TelemetryGrid.Controls.Add(this.TM6, 1, 1);
            this.TelemetryGrid.Controls.Add(this.TM5, 0, 1);
            this.TelemetryGrid.Controls.Add(this.TM4, 3, 0);
            this.TelemetryGrid.Controls.Add(this.TM3, 2, 0);
            this.TelemetryGrid.Controls.Add(this.TM2, 1, 0);
            this.TelemetryGrid.Controls.Add(this.TM1, 0, 0);
            this.TelemetryGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.TelemetryGrid.Location = new System.Drawing.Point(0, 50);
            this.TelemetryGrid.Name = "TelemetryGrid";
            this.TelemetryGrid.RowCount = 3;
            this.TelemetryGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 53.57143F));
            this.TelemetryGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 46.42857F));
            this.TelemetryGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 65F));
            this.TelemetryGrid.Size = new System.Drawing.Size(306, 217);
            this.TelemetryGrid.TabIndex = 17;
            // 
            // TM9
            // 
            this.TM9.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM9.Description = "Unnamed";
            this.TM9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM9.Location = new System.Drawing.Point(211, 152);
            this.TM9.Margin = new System.Windows.Forms.Padding(1);
            this.TM9.Name = "TM9";
            this.TM9.Number = "N/A";
            this.TM9.Padding = new System.Windows.Forms.Padding(2);
            this.TM9.Size = new System.Drawing.Size(94, 64);
            this.TM9.TabIndex = 8;
            this.TM9.TresholdMax = 0F;
            this.TM9.TresholdMin = 0F;
            // 
            // TM8
            // 
            this.TM8.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM8.Description = "Unnamed";
            this.TM8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM8.Location = new System.Drawing.Point(106, 152);
            this.TM8.Margin = new System.Windows.Forms.Padding(1);
            this.TM8.Name = "TM8";
            this.TM8.Number = "N/A";
            this.TM8.Padding = new System.Windows.Forms.Padding(2);
            this.TM8.Size = new System.Drawing.Size(103, 64);
            this.TM8.TabIndex = 7;
            this.TM8.TresholdMax = 0F;
            this.TM8.TresholdMin = 0F;
            // 
            // TM7
            // 
            this.TM7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM7.Description = "Unnamed";
            this.TM7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM7.Location = new System.Drawing.Point(1, 152);
            this.TM7.Margin = new System.Windows.Forms.Padding(1);
            this.TM7.Name = "TM7";
            this.TM7.Number = "N/A";
            this.TM7.Padding = new System.Windows.Forms.Padding(2);
            this.TM7.Size = new System.Drawing.Size(103, 64);
            this.TM7.TabIndex = 6;
            this.TM7.TresholdMax = 0F;
            this.TM7.TresholdMin = 0F;
            // 
            // TM6
            // 
            this.TM6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM6.Description = "Unnamed";
            this.TM6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM6.Location = new System.Drawing.Point(211, 82);
            this.TM6.Margin = new System.Windows.Forms.Padding(1);
            this.TM6.Name = "TM6";
            this.TM6.Number = "N/A";
            this.TM6.Padding = new System.Windows.Forms.Padding(2);
            this.TM6.Size = new System.Drawing.Size(94, 68);
            this.TM6.TabIndex = 5;
            this.TM6.TresholdMax = 0F;
            this.TM6.TresholdMin = 0F;
            // 
            // TM5
            // 
            this.TM5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM5.Description = "Unnamed";
            this.TM5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM5.Location = new System.Drawing.Point(106, 82);
            this.TM5.Margin = new System.Windows.Forms.Padding(1);
            this.TM5.Name = "TM5";
            this.TM5.Number = "N/A";
            this.TM5.Padding = new System.Windows.Forms.Padding(2);
            this.TM5.Size = new System.Drawing.Size(103, 68);
            this.TM5.TabIndex = 4;
            this.TM5.TresholdMax = 0F;
            this.TM5.TresholdMin = 0F;
            // 
            // TM4
            // 
            this.TM4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM4.Description = "Unnamed";
            this.TM4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM4.Location = new System.Drawing.Point(1, 82);
            this.TM4.Margin = new System.Windows.Forms.Padding(1);
            this.TM4.Name = "TM4";
            this.TM4.Number = "N/A";
            this.TM4.Padding = new System.Windows.Forms.Padding(2);
            this.TM4.Size = new System.Drawing.Size(103, 68);
            this.TM4.TabIndex = 3;
            this.TM4.TresholdMax = 0F;
            this.TM4.TresholdMin = 0F;
            // 
            // TM3
            // 
            this.TM3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM3.Description = "Unnamed";
            this.TM3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM3.Location = new System.Drawing.Point(211, 1);
            this.TM3.Margin = new System.Windows.Forms.Padding(1);
            this.TM3.Name = "TM3";
            this.TM3.Number = "N/A";
            this.TM3.Padding = new System.Windows.Forms.Padding(2);
            this.TM3.Size = new System.Drawing.Size(94, 79);
            this.TM3.TabIndex = 2;
            this.TM3.TresholdMax = 0F;
            this.TM3.TresholdMin = 0F;
            // 
            // TM2
            // 
            this.TM2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM2.Description = "Unnamed";
            this.TM2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM2.Location = new System.Drawing.Point(106, 1);
            this.TM2.Margin = new System.Windows.Forms.Padding(1);
            this.TM2.Name = "TM2";
            this.TM2.Number = "N/A";
            this.TM2.Padding = new System.Windows.Forms.Padding(2);
            this.TM2.Size = new System.Drawing.Size(103, 79);
            this.TM2.TabIndex = 1;
            this.TM2.TresholdMax = 0F;
            this.TM2.TresholdMin = 0F;
            // 
            // TM1
            // 
            this.TM1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TM1.Description = "Unnamed";
            this.TM1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TM1.Location = new System.Drawing.Point(1, 1);
            this.TM1.Margin = new System.Windows.Forms.Padding(1);
            this.TM1.Name = "TM1";
            this.TM1.Number = "N/A";
            this.TM1.Padding = new System.Windows.Forms.Padding(2);
            this.TM1.Size = new System.Drawing.Size(103, 79);
            this.TM1.TabIndex = 0;
            this.TM1.TresholdMax = 0F;
            this.TM1.TresholdMin = 0F;
            // 
            // TelemetryGridMenu
            // 
            this.TelemetryGridMenu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(63)))), ((int)(((byte)(65)))));
            this.TelemetryGridMenu.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.TelemetryGridMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.changeColumnRowCountToolStripMenuItem});
            this.TelemetryGridMenu.Name = "TelemetryGridMenu";
            this.TelemetryGridMenu.Size = new System.Drawing.Size(226, 26);
            // 
            // changeColumnRowCountToolStripMenuItem
            // 
            this.changeColumnRowCountToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.changeColumnRowCountToolStripMenuItem.Name = "changeColumnRowCountToolStripMenuItem";
            this.changeColumnRowCountToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
            this.changeColumnRowCountToolStripMenuItem.Text = "Change Column/Row Count";
            this.changeColumnRowCountToolStripMenuItem.Click += new System.EventHandler(this.changeColumnRowCountToolStripMenuItem_Click);
            // 
            // ModeStatusGrid
            // 
            this.ModeStatusGrid.ColumnCount = 3;
            this.ModeStatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 41.5F));
            this.ModeStatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 58.5F));
            this.ModeStatusGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.ModeStatusGrid.Controls.Add(this.isArmed_Label, 1, 0);
            this.ModeStatusGrid.Controls.Add(this.ModeStatus2, 2, 0);
            this.ModeStatusGrid.Controls.Add(this.ModeStatus1, 0, 0);
            this.ModeStatusGrid.Dock = System.Windows.Forms.DockStyle.Top;
            this.ModeStatusGrid.Location = new System.Drawing.Point(0, 20);
            this.ModeStatusGrid.Name = "ModeStatusGrid";
            this.ModeStatusGrid.RowCount = 1;
            this.ModeStatusGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.ModeStatusGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.ModeStatusGrid.Size = new System.Drawing.Size(306, 30);
            this.ModeStatusGrid.TabIndex = 20;
            // 
            // ModeStatus1
            // 
            this.ModeStatus1.AutoSize = true;
            this.ModeStatus1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ModeStatus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ModeStatus1.Font = new System.Drawing.Font("Calibri", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ModeStatus1.Location = new System.Drawing.Point(1, 1);
            this.ModeStatus1.Margin = new System.Windows.Forms.Padding(1);
            this.ModeStatus1.Name = "ModeStatus1";
            this.ModeStatus1.Padding = new System.Windows.Forms.Padding(2);
            this.ModeStatus1.Size = new System.Drawing.Size(87, 28);
            this.ModeStatus1.TabIndex = 0;
            this.ModeStatus1.Text = "MODE";
            this.ModeStatus1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // isArmed_Label
            // 
            this.isArmed_Label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.isArmed_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.isArmed_Label.Font = new System.Drawing.Font("Calibri", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.isArmed_Label.Location = new System.Drawing.Point(90, 1);
            this.isArmed_Label.Margin = new System.Windows.Forms.Padding(1);
            this.isArmed_Label.Name = "isArmed_Label";
            this.isArmed_Label.Padding = new System.Windows.Forms.Padding(2);
            this.isArmed_Label.Size = new System.Drawing.Size(124, 28);
            this.isArmed_Label.TabIndex = 8;
            this.isArmed_Label.Text = "DISARMED";
            this.isArmed_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ModeStatus2
            // 
            this.ModeStatus2.AutoSize = true;
            this.ModeStatus2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ModeStatus2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ModeStatus2.Font = new System.Drawing.Font("Calibri", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ModeStatus2.Location = new System.Drawing.Point(216, 1);
            this.ModeStatus2.Margin = new System.Windows.Forms.Padding(1);
            this.ModeStatus2.Name = "ModeStatus2";
            this.ModeStatus2.Padding = new System.Windows.Forms.Padding(2);
            this.ModeStatus2.Size = new System.Drawing.Size(89, 28);
            this.ModeStatus2.TabIndex = 2;
            this.ModeStatus2.Text = "MODE";
            this.ModeStatus2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ChangeModeMenu
            // 
            this.ChangeModeMenu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(63)))), ((int)(((byte)(65)))));
            this.ChangeModeMenu.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.ChangeModeMenu.Name = "ChangeModeMenu";
            this.ChangeModeMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // ChangeVTOL_Mode
            // 
            this.ChangeVTOL_Mode.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(63)))), ((int)(((byte)(65)))));
            this.ChangeVTOL_Mode.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.ChangeVTOL_Mode.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.multirotorToolStripMenuItem,
            this.fixedWingToolStripMenuItem});
            this.ChangeVTOL_Mode.Name = "ChangeVTOL_Mode";
            this.ChangeVTOL_Mode.Size = new System.Drawing.Size(129, 48);
            // 
            // multirotorToolStripMenuItem
            // 
            this.multirotorToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.multirotorToolStripMenuItem.Name = "multirotorToolStripMenuItem";
            this.multirotorToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.multirotorToolStripMenuItem.Text = "COPTER";
            this.multirotorToolStripMenuItem.Click += new System.EventHandler(this.multirotorToolStripMenuItem_Click);
            // 
            // fixedWingToolStripMenuItem
            // 
            this.fixedWingToolStripMenuItem.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.fixedWingToolStripMenuItem.Name = "fixedWingToolStripMenuItem";
            this.fixedWingToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.fixedWingToolStripMenuItem.Text = "AIRPLANE";
            this.fixedWingToolStripMenuItem.Click += new System.EventHandler(this.fixedWingToolStripMenuItem_Click);
            // 
            // DockTelemetry
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(63)))), ((int)(((byte)(65)))));
            this.Controls.Add(this.TelemetryGrid);
            this.Controls.Add(this.ModeStatusGrid);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Bottom;
            this.DockText = "Telemetry";
            this.Name = "DockTelemetry";
            this.SerializationKey = "DockTelemetry";
            this.Size = new System.Drawing.Size(306, 296);
            this.Tag = "Telemetry";
            this.Resize += new System.EventHandler(this.DockTelemetry_Resize);
            this.TelemetryGrid.ResumeLayout(false);
            this.TelemetryGridMenu.ResumeLayout(false);
            this.ModeStatusGrid.ResumeLayout(false);
            this.ModeStatusGrid.PerformLayout();
            this.ChangeVTOL_Mode.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DarkUI.Controls.DarkContextMenu TelemetryGridMenu;
        private ToolStripMenuItem changeColumnRowCountToolStripMenuItem;
        private Forms.CustomControls.TelemetryModule TM1;
        private Forms.CustomControls.TelemetryModule TM8;
        private Forms.CustomControls.TelemetryModule TM7;
        private Forms.CustomControls.TelemetryModule TM6;
        private Forms.CustomControls.TelemetryModule TM5;
        private Forms.CustomControls.TelemetryModule TM4;
        private Forms.CustomControls.TelemetryModule TM3;
        private Forms.CustomControls.TelemetryModule TM2;
        private Forms.CustomControls.TelemetryModule TM9;
        /// <summary>
        /// TelemetryGrid and isArmed_Label are public so code outside this class can reach them;
        /// all other controls stay private.
        /// </summary>
        public TableLayoutPanel TelemetryGrid;
        private TableLayoutPanel ModeStatusGrid;
        public Label isArmed_Label;
        private Label ModeStatus2;
        private Label ModeStatus1;
        private DarkUI.Controls.DarkContextMenu ChangeModeMenu;
        private DarkUI.Controls.DarkContextMenu ChangeVTOL_Mode;
        private System.Windows.Forms.ToolStripMenuItem multirotorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fixedWingToolStripMenuItem;
    }
}
