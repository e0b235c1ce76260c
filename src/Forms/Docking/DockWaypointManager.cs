/*
 * Shows one list of mission waypoints, geofences or rally points taken from MainView.Mission,
 * chosen by three tab buttons, and builds an editor panel under it for the selected row or group.
 * Each row index is used directly as the storage index in the collection of the current tab, so
 * rows must stay in storage order. User actions such as delete, rename, move, drag, command change
 * and Enter in the coordinate fields call Mission methods rather than editing rows. Mission then
 * raises CollectionChanged, and Mission_CollectionChanged patches single rows or rebuilds the
 * whole list. currentLayout and SELECTED_INDEX are shared by almost every method, and UI work is
 * routed through BeginInvokeIfRequired.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using torsaFen.Forms.CustomControls.MissionElementUi;
using torsaFen.SeldaTra;
using torsaFen.CytaTia;
using torsaFen.MissionStorage;
using DarkUI.Controls;
using torsaFen.Forms.Dialogs;

namespace torsaFen.Forms.Docking
{
    /// <summary>
    /// Dockable tool window. Every piece of wiring waits for HandleCreated, because updateFullList
    /// does nothing until a handle exists and the window is docked.
    /// </summary>
    public class DockWaypointManager : DarkUI.Docking.DarkToolWindow
    {
        /// <summary>
        /// Controls created and laid out by InitializeComponent. The rest of the class only fills
        /// them, shows or hides them, or reads them.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem wpContextMoveUp;
        private System.Windows.Forms.ToolStripMenuItem wpContextMoveDown;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem wpContextDelete;
        private DarkUI.Controls.DarkLabel InfoLabelText;
        private System.Windows.Forms.ToolStripMenuItem wpContextRename;
        /// <summary>
        /// Holds one entry per command display name from CmdParamName. It is filled once in
        /// InitChangeCommandMenu and opened under LBL_Command.
        /// </summary>
        private DarkUI.Controls.DarkContextMenu ChangeCommandMenu;
        /// <summary>
        /// Rows mirror the storage collection of the current tab in the same order. Row i is passed
        /// to Mission methods as item i.
        /// </summary>
        private DarkUI.Controls.DarkListView WaypointList;
        private System.Windows.Forms.Panel WaypointListContainer;
        private System.Windows.Forms.TableLayoutPanel TopMenuContainer;
        private System.Windows.Forms.SplitContainer MainContainer;
        private DarkUI.Controls.DarkButton BTN_WaypointTab;
        private DarkUI.Controls.DarkButton BTN_RallyTab;
        private System.Windows.Forms.Panel WaypointParamsContainer;
        private System.Windows.Forms.Panel HeadContainer;
        private DarkUI.Controls.DarkLabel LBL_Command;
        /// <summary>
        /// Host for the per-command editor controls. It is cleared and refilled on each selection,
        /// and its height is set to the sum of its children.
        /// </summary>
        private System.Windows.Forms.Panel DynamicControls;
        private DarkUI.Controls.DarkLabel WaypointInfoLabel;
        /// <summary>
        /// Holds the editor for a single item or a group. It is hidden when the list is reset, when
        /// several rows are selected, and at startup.
        /// </summary>
        private System.Windows.Forms.Panel ContentPanel;
        private DarkUI.Controls.DarkButton BTN_FenceTab;
        private DarkUI.Controls.DarkTextBox LonInput;
        private DarkUI.Controls.DarkTextBox LatInput;
        private DarkUI.Controls.DarkLabel LonLabel;
        private System.Windows.Forms.Panel LonContainer;
        private System.Windows.Forms.Panel LatContainer;
        private DarkUI.Controls.DarkLabel LatLabel;
        private DarkUI.Controls.DarkContextMenu WaypointListContextMenu;

        /// <summary>
        /// Docked means the window has a parent. Both updateFullList and IsChangesApplied skip
        /// their work when it has none.
        /// </summary>
        bool IsOnDock
        {
            get
            {
                return Parent != null;
            }
        }

        /// <summary>
        /// Decides which storage collection the list shows, which Mission methods the handlers
        /// call, and which events from Mission_CollectionChanged are acted on.
        /// </summary>
        private ToolsMode currentLayout = ToolsMode.MISSION;
        /// <summary>
        /// Passed as the isUTM flag when Enter applies the coordinate fields.
        /// </summary>
        private bool USEUTM = false;
        /// <summary>
        /// Row whose single-item editor is currently built, or -1 when none is. Coordinate edits
        /// and command changes target this index, so it is reset whenever the editor no longer
        /// belongs to one row.
        /// </summary>
        private int SELECTED_INDEX = -1;

        public DockWaypointManager()
        {
            // InitializeComponent must run before HookEvents, because HookEvents attaches handlers
            // to the controls it creates.
            InitializeComponent();
            HookEvents();
        }

        /// <summary>
        /// Move up passes -1 and move down passes +1 as the offset from the selected row.
        /// </summary>
        private void HookContextMenuEvents()
        {
            wpContextDelete.Click      += (object sender, EventArgs e) => deleteSelectedMissionElements();
            wpContextRename.Click      += (object sender, EventArgs e) => renameSelectedMissionElements();
            wpContextMoveUp.Click      += (object sender, EventArgs e) => WpContextMove(-1);
            wpContextMoveDown.Click    += (object sender, EventArgs e) => WpContextMove( 1);
        }

        /// <summary>
        /// Works only with exactly one selected row. It asks storage to swap that row with its
        /// neighbour; the list is rebuilt later when the Swapped event arrives.
        /// </summary>
        private void WpContextMove(int direction)
        {
            if (WaypointList.SelectedIndices == null) return;
            if (WaypointList.SelectedIndices.Count != 1) return;
            int selectedWp = WaypointList.SelectedIndices[0];
            int newWp = selectedWp + direction;
            // Example: with 5 rows, moving row 0 up gives -1 and moving row 4 down gives 5, so
            // both return without a swap.
            if (newWp >= WaypointList.Items.Count || newWp < 0) return;

            MainView.Mission.SwapWaypoints(selectedWp, newWp);
        }

        /// <summary>
        /// Renames only on the fence and rally tabs; a mission tab selection matches no case and
        /// nothing happens. Exactly one row must be selected.
        /// </summary>
        private void renameSelectedMissionElements()
        {
            if (WaypointList.SelectedIndices == null) return;
            if (WaypointList.SelectedIndices.Count != 1) return;

            switch (currentLayout)
            {
                case ToolsMode.FENCE:
                    int fenceIdx = WaypointList.SelectedIndices[0];

                    // The selected fence is recorded in storage first, so both the lookup and
                    // SetFenceName use the same index.
                    MainView.Mission.SelectedGeofence = fenceIdx;
                    MissionStorage.GeoFence fence = MainView.Mission.GetFence(MainView.Mission.SelectedGeofence);
                    // An unnamed fence is shown as "Geofence", the same fallback
                    // appendMissionElement uses, so the dialog starts from the label the user
                    // sees.
                    string oldName = String.IsNullOrEmpty(fence.Name) ? "Geofence" : fence.Name;

                    var renameFenceDialog = new ValueInputDialog("Rename geofence: ", oldName, float.MinValue, float.MaxValue, false, false, "Confirm", "Cancel");

                    if (renameFenceDialog.Result == DialogResult.OK)
                    {
                        MainView.Mission.SetFenceName(MainView.Mission.SelectedGeofence, renameFenceDialog.Value);
                        // The row text is rebuilt in the appendMissionElement format: "F" padded
                        // to three characters gives "00F", so a fence renamed North reads "[00F]
                        // North".
                        WaypointList.Items[fenceIdx].Text = $"[{"F".PadLeft(3, '0')}] {renameFenceDialog.Value}";
                    }
                    break;

                case ToolsMode.RALLY:
                    int rallyIdx = WaypointList.SelectedIndices[0];

                    // As for fences, the storage selection is set first so the lookup and
                    // SetRallyName share one index.
                    MainView.Mission.SelectedRallyWaypoint = rallyIdx;
                    MissionStorage.RallyPoint rallypoint = MainView.Mission.GetRally(MainView.Mission.SelectedRallyWaypoint);
                    string oldRallyName = String.IsNullOrEmpty(rallypoint.Name) ? "Rally" : rallypoint.Name;

                    var renameRallyDialog = new ValueInputDialog("Rename rally: ", oldRallyName, float.MinValue, float.MaxValue, false, false, "Confirm", "Cancel");
                    if (renameRallyDialog.Result == DialogResult.OK)
                    {
                        MainView.Mission.SetRallyName(MainView.Mission.SelectedRallyWaypoint, renameRallyDialog.Value);
                        // Same format as appendMissionElement for rallies, for example "[00R]
                        // Field" after renaming to Field.
                        WaypointList.Items[rallyIdx].Text = $"[{"R".PadLeft(3, '0')}] {renameRallyDialog.Value}";
                    }
                    break;
            }
        }

        #region WaypointListParameters
        private void HookLatLonEvents()
        {
            // Both coordinate boxes share one filter, so the same character rules and Enter
            // behaviour apply to latitude and longitude.
            LatInput.KeyPress += onLatLonInputKeyPress;
            LonInput.KeyPress += onLatLonInputKeyPress;
        }

        /// <summary>
        /// Each check below can only set Handled to true and none resets it, so a key is rejected
        /// if any rule rejects it. Example: typing '-' with the caret at position 3 passes the
        /// first rule but is rejected by the caret rule.
        /// </summary>
        private void onLatLonInputKeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters pass this first rule, which keeps Backspace working and lets
            // Enter reach the apply branch at the end.
            if (!char.IsControl(e.KeyChar)
                && !char.IsDigit(e.KeyChar)
                && e.KeyChar != '.'
                && e.KeyChar != '-')
                e.Handled = true;

            // only allow one decimal point
            if (e.KeyChar == '.' && (sender as TextBox).Text.IndexOf('.') > -1)
                e.Handled = true;

            // only allow one -
            if (e.KeyChar == '-' && (sender as TextBox).Text.IndexOf('-') > -1)
                e.Handled = true;

            // only allow one - at begining
            if (e.KeyChar == '-' && (sender as TextBox).SelectionStart != 0)
                e.Handled = true;

            // Enter applies both fields at once. An empty field counts as 0; text that is not a
            // number, such as a lone "-" or ".", applies nothing.
            if (e.KeyChar == '\r')
            {
                double lat = 0, lon = 0;
                // Parsing uses the invariant culture, so '.' is the decimal separator whatever the
                // system locale; buildInterfaceForMissionObject writes the fields the same way.
                // Example: "47.25" and an empty longitude apply 47.25 and 0.
                if (LatInput.Text.Length > 0 && !double.TryParse(LatInput.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out lat))
                    return;
                if (LonInput.Text.Length > 0 && !double.TryParse(LonInput.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out lon))
                    return;

                // The new position goes to SELECTED_INDEX in the current tab's collection. No
                // target check is made here.
                ApplyLatLonChanges(lat, lon, USEUTM);
            }
        }
        #endregion

        #region Helper_Coords
        /// <summary>
        /// Builds a utmpos from easting, northing and zone and converts it to a latitude/longitude
        /// point.
        /// </summary>
        private Utilities.PointLatLngAlt convertFromUTM(double x, double y, int zone)
        {
            return new Utilities.utmpos(x, y, zone).ToLLA();
        }
        /// <summary>
        /// Handle Lat/Lon Changes
        /// </summary>
        private void ApplyLatLonChanges(double latValue, double lonValue, bool isUTM = false, int zone = 0)
        {
            // Starts from PointLatLngAlt.Zero; only the non-UTM branch below replaces it.
            Utilities.PointLatLngAlt position = Utilities.PointLatLngAlt.Zero;
            if (isUTM)
            {
            }
            else
            {
                // Altitude is passed as NaN because only latitude and longitude come from the two
                // text fields.
                position = new Utilities.PointLatLngAlt(latValue, lonValue, double.NaN);
            }
            // The fence tab has no case, so Enter in the coordinate fields changes nothing there.
            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    MainView.Mission.ModifyPosition(SELECTED_INDEX, position, true, false);
                    break;

                case ToolsMode.RALLY:
                    MainView.Mission.ModifyRallyPosition(SELECTED_INDEX, position);
                    break;
            }
        }
        #endregion

        #region HelperFunctions

        /// <summary>
        /// Sets the content container height from bottom.
        /// </summary>
        /// <param name="height">The height.</param>
        private void SetBottomPanelHeight(int height)
        {
            // Converts a bottom-panel height into a splitter distance measured from the top.
            // Example: container 659 high and height 300 gives 359. A height larger than the
            // container is clamped to distance 0.
            this.BeginInvokeIfRequired(() =>
            {
                int splitterDistance = MainContainer.Height - height;
                if (splitterDistance < 0) splitterDistance = 0;
                MainContainer.SplitterDistance = splitterDistance;
            });
        }

        /// <summary>
        /// Sets the content container height based in the percentage based from bottom.
        /// </summary>
        /// <param name="percent">The percentage of the Content Container.</param>
        private void SetBottomPanelHeight(float percent)
        {
            // bind percent
            if (percent < 0) percent = 0.0f;
            // The percentage is clamped to 0..1 before use, so 1.5 behaves like 1, which puts the
            // splitter at 0.
            if (percent > 1) percent = 1.0f;

            this.BeginInvokeIfRequired(() =>
            {
                // Example: container 659 and 0.5 gives Math.Round(329.5) = 330, because rounding
                // goes to the even number, so the splitter ends at 329.
                int height = (int)Math.Round(MainContainer.Height * percent);
                int splitterDistance = MainContainer.Height - height;
                if (splitterDistance < 0) splitterDistance = 0;
                MainContainer.SplitterDistance = splitterDistance;
            });
        }
        /// <summary>
        /// Latitude and longitude rows always switch together. The getter is true only when both
        /// are visible.
        /// </summary>
        bool LatLonPanelVisible
        {
            get
            {
                return LatContainer.Visible && LonContainer.Visible;
            }
            set
            {
                LatContainer.Visible = value;
                LonContainer.Visible = value;
            }
        }

        /// <summary>
        /// Resizes the bottom pannel.
        /// </summary>
        private void ResizeBottomPannel()
        {
            // Adds up the visible editor parts to find the height the bottom panel needs. The
            // coordinate rows count only when both are visible.
            int height = DynamicControls.Height;
            height += WaypointInfoLabel.Height;
            height += LBL_Command.Height;
            if (LatContainer.Visible && LonContainer.Visible)
            {
                height += LatContainer.Height;
                height += LonContainer.Height;
            }

            // The panel only ever grows here, never shrinks. Example: 39 + 24 + 21 + 25 + 25 = 134
            // against a 120-high panel enlarges it to 134, while against a 200-high panel it stays
            // unchanged.
            if (height > MainContainer.Panel2.Height)
            {
                SetBottomPanelHeight(height);
            }
        }
        #endregion

        #region WaypointsListDrag&Drop

        private void HookDragNDropEvents()
        {
            // AllowDrop lets the list be the drop target for drags that start in onMouseDown.
            WaypointList.AllowDrop = true;
            WaypointList.MouseDown += onMouseDown;
            WaypointList.DragOver += onDragOver;
            WaypointList.DragDrop += onDragDrop;
        }

        private void onDragOver(object sender, DragEventArgs e)
        {
            // Every drag over the list is offered as a move, so a drop is accepted anywhere in it.
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// A right click opens the context menu and a left click may start a drag. Move up and down
        /// are enabled only on the mission tab, and Rename only on the other tabs.
        /// </summary>
        private void onMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (currentLayout == ToolsMode.MISSION)
                {
                    wpContextMoveUp.Enabled = true;
                    wpContextMoveDown.Enabled = true;
                    wpContextRename.Enabled = false;
                    // The menu opens at the click point converted from list coordinates to screen
                    // coordinates.
                    var p = WaypointList.PointToScreen(new System.Drawing.Point(e.X, e.Y));
                    WaypointListContextMenu.Show(p);
                }
                else
                {
                    wpContextMoveUp.Enabled = false;
                    wpContextMoveDown.Enabled = false;
                    wpContextRename.Enabled = true;
                    var p = WaypointList.PointToScreen(new System.Drawing.Point(e.X, e.Y));
                    WaypointListContextMenu.Show(p);
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                // Drag-n-drop supported only on mission tab
                if (currentLayout != ToolsMode.MISSION) return;
                // A drag needs exactly one selected row, and the press must land on that row.
                if (WaypointList.SelectedIndices == null) return;
                if (WaypointList.SelectedIndices.Count != 1) return;
                Rectangle viewport = WaypointList.Viewport;
                // The scroll offset in Viewport is added so the click point is in content
                // coordinates before the row lookup.
                int idx = WaypointList.IndexFromPoint(new System.Drawing.Point(e.X + viewport.Left, e.Y + viewport.Top));
                if (WaypointList.SelectedIndices.First() == idx)
                    WaypointList.DoDragDrop(WaypointList.SelectedIndices.First(), DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Uses the selected row as the source and the row under the cursor as the target, and
        /// leaves the reorder to storage. The list is not changed here; it changes only through
        /// later collection events.
        /// </summary>
        void onDragDrop(object sender, DragEventArgs e)
        {
            Rectangle viewport = WaypointList.Viewport;
            // DragEventArgs X and Y are screen coordinates, so they are converted with
            // PointToClient before the row lookup.
            Point point = WaypointList.PointToClient(new Point(e.X + viewport.Left, e.Y + viewport.Top));
            int drop_index = WaypointList.IndexFromPoint(point);
            int selected_index = WaypointList.SelectedIndices.First();
            MainView.Mission.ReorderWaypoints(selected_index, drop_index);
        }
        #endregion

        #region ChangeCommandMenu
        /// <summary>
        /// Lists every command display name except the three grid-pattern keys, so those commands
        /// cannot be chosen from this menu.
        /// </summary>
        private void InitChangeCommandMenu()
        {
            foreach (var kvp in CmdParamName.GetValue())
            {
                if (kvp.Key.Equals("SURVEY_GRID_PATTERN") || kvp.Key.Equals("CORRIDOR_GRID_PATTERN") || kvp.Key.Equals("CROSS_GRID_PATTERN"))
                    continue;
                ChangeCommandMenu.Items.Add(kvp.Value);
            }

            // One handler serves all entries and tells them apart by their text.
            ChangeCommandMenu.ItemClicked += ChangeCommandMenu_ItemClicked;
        }

        /// <summary>
        /// Turns the clicked display name back into a MAV_CMD number. The dictionary key that goes
        /// with the text is parsed as a MAV_CMD member name. Example: an entry whose key is
        /// LOITER_TIME sets that enum's value as the new command.
        /// </summary>
        private void ChangeCommandMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Guards against no single editor being active, for example -1 after a tab switch or
            // group selection, or a row that has since been removed.
            if (SELECTED_INDEX < 0 || SELECTED_INDEX >= WaypointList.Items.Count) return;
            ToolStripItem item = e.ClickedItem;
            // Every menu entry came from this same dictionary, so the first pair whose value
            // equals the text supplies the key. Duplicate display names would resolve to the first
            // such pair.
            string name = CmdParamName.GetValue().FirstOrDefault(x => x.Value == item.Text).Key;
            ushort command = (ushort)Enum.Parse(typeof(MAVLink.MAV_CMD), name);

            MainView.Mission.ModifyCommand(SELECTED_INDEX, command);
        }


        /// <summary>
        /// Opening the command menu is blocked only while a vehicle is both connected and armed.
        /// </summary>
        private void HookChangeCommandMenu()
        {
            LBL_Command.Click += (object sender, EventArgs e) =>
                {
                    if (MainView.MavInterface.MAV.cs.IsVehicleArmed && MainView.GetInstance().IsConnected) return;
                    Label l = (Label)sender;
                    // Point (0, label height) is the label's bottom-left corner, so the menu drops
                    // down just under the header.
                    Point p = new System.Drawing.Point(0, l.Height);
                    p = l.PointToScreen(p);
                    ChangeCommandMenu.Show(p);
                };
        }
        #endregion

        #region Event_Handlers
        /// <summary>
        /// Register Local events.
        /// </summary>
        private void HookEvents()
        {
            // Runs once a window handle exists, because updateFullList and the layout calls need
            // one. The list is filled before mission events are hooked, and the waypoint tab is
            // highlighted to match the starting MISSION layout.
            this.HandleCreated += (object sender, EventArgs e) =>
            {
                updateFullList();
                HookMissionEvents();
                SetBottomPanelHeight(0.5f);
                InitChangeCommandMenu();
                HookChangeCommandMenu();
                HookDragNDropEvents();
                HookContextMenuEvents();
                HookLatLonEvents();
                MainView.Connected += MainView_Connected;
                MainView.Disconnected += MainView_Disconnected;
                MainView.ColorModeSwitched += MainView_ColorModeSwitched;

                BTN_WaypointTab.BackColor = DarkUI.Config.Colors.BlueBackground;
            };
            // When closed, the window puts the map back into mission mode and stops listening to
            // mission and marker events.
            this.WindowClosed += (object sender, EventArgs e) =>
            {
                MainView._dockMap.SetToolsMode((int)ToolsMode.MISSION);
                UnHookMissionEvents();
            };

            // Components
            BTN_WaypointTab.Click += SwitchToolsLayout;
            // All three tab buttons share one handler, which tells them apart by control name.
            BTN_FenceTab.Click += SwitchToolsLayout;
            BTN_RallyTab.Click += SwitchToolsLayout;
            WaypointList.SelectedIndicesChanged += WaypointList_SelectedIndicesChanged;
            // The Delete key removes every selected row through the same path as the context menu.
            WaypointList.PreviewKeyDown += (object s, PreviewKeyDownEventArgs e) => {
                if (e.KeyCode == Keys.Delete)
                    deleteSelectedMissionElements();
            };
        }

        /// <summary>
        /// Switches the header's menu icon to match the day or night colour mode.
        /// </summary>
        private void MainView_ColorModeSwitched(object sender, EventArgs e)
        {
            if (!MainView.isDayMode)
                LBL_Command.Image = Properties.Resources.more_b;
            else
                LBL_Command.Image = Properties.Resources.more;
        }

        private void MainView_Disconnected(object sender, EventArgs e)
        {
            // Subscribed in MainView_Connected and removed here, so arming events are followed
            // only while a connection is open.
            MainView.MavInterface.MAV.cs.OnArmingStateChanged -= OnArmingStateChanged;
        }

        private void MainView_Connected(object sender, EventArgs e)
        {
            MainView.MavInterface.MAV.cs.OnArmingStateChanged += OnArmingStateChanged;
        }

        /// <summary>
        /// Hides the editor while the vehicle is armed and shows it again when it is disarmed. The
        /// handle check avoids queuing UI work before a handle exists; BeginInvokeIfRequired moves
        /// the change to the UI thread.
        /// </summary>
        private void OnArmingStateChanged(object sender, CurrentState.ArmingStateEventArgs e)
        {
            if(IsHandleCreated)
            {
                this.BeginInvokeIfRequired(() => {
                    WaypointParamsContainer.Visible = !e.isArmed;
                });
            }
        }

        /// <summary>
        /// Hooks the Mission Object Events.
        /// </summary>
        private void HookMissionEvents()
        {
            // Paired with UnHookMissionEvents; the two must subscribe and unsubscribe the same
            // handlers on the same objects.
            MainView.Mission.CollectionChanged += Mission_CollectionChanged;
            MainView._dockMap.MainMap.OnMarkerClick += MainMap_OnMarkerClick;
        }

        /// <summary>
        /// Unhooks the mission Object Events.
        /// </summary>
        private void UnHookMissionEvents()
        {
            MainView.Mission.CollectionChanged -= Mission_CollectionChanged;
            MainView._dockMap.MainMap.OnMarkerClick -= MainMap_OnMarkerClick;
        }
        #endregion

        /// <summary>
        /// Checks if there are changed not yet or lately confirmed.
        /// </summary>
        /// <returns></returns>
        public bool IsChangesApplied()
        {
            if (!IsOnDock)
                return true;

            if (!ContentPanel.Visible)
                return true;

            if (ContentPanel.Controls.Find("ApplyButton", true).Length > 0)
            {
                Control apply = ContentPanel.Controls.Find("ApplyButton", true)[0];
                if (apply.Visible)
                {
                    apply.BackColor = System.Drawing.Color.Red;
                    return false;
                }
                else
                    return true;
            }
            return true;

        }

        /// <summary>
        /// Called when MainList List Selection Changes.
        /// </summary>
        private void WaypointList_SelectedIndicesChanged(object sender, EventArgs e)
        {
            // The params container may have been hidden by a tab switch or by arming, so any
            // selection change shows it again first.
            if (!WaypointParamsContainer.Visible)
                WaypointParamsContainer.Visible = true;
            // An empty selection leaves the current editor unchanged.
            if (WaypointList.SelectedIndices.Count <= 0)
                return;
            if (WaypointList.SelectedIndices.Count > 1)
            {
                if(!LBL_Command.Visible)
                    LBL_Command.Visible = true;
                LBL_Command.Text = "Group";
                // Could not panels when its multiple selection!
                ContentPanel.Visible = false;
                // No single item is selected now, so choosing one again rebuilds its editor.
                SELECTED_INDEX = -1;
                // The selection list is handed to selectGroup, which sorts it in place.
                selectGroup(WaypointList.SelectedIndices);
            }
            else
            {
                int index = WaypointList.SelectedIndices[0];
                // Selecting the row that already owns the editor does nothing, so the editor is
                // rebuilt only when the row actually changes.
                if (SELECTED_INDEX != index)
                {
                    // Pending edits veto the change: the previous row is selected again. That
                    // fires this handler with index equal to SELECTED_INDEX, which returns without
                    // rebuilding the editor.
                    if (!IsChangesApplied())
                    {
                        WaypointList.SelectItem(SELECTED_INDEX);
                        return;
                    }

                    if (!ContentPanel.Visible)
                        ContentPanel.Visible = true;

                    if(!LBL_Command.Visible)
                        LBL_Command.Visible = true;
                    SELECTED_INDEX = index;
                    // The header copies the row label, for example "[003]  Waypoint".
                    LBL_Command.Text = WaypointList.Items[index].Text;
                    selectWaypoint(index);
                }
            }
        }

        /// <summary>
        /// This only apply to mission tab
        /// Called when Marker has been clicked on maps, then select the correct 
        /// waypoint List index.
        /// </summary>
        private void MainMap_OnMarkerClick(GMap.NET.WindowsForms.GMapMarker item, MouseEventArgs e)
        {
            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    int index = MainView.Mission.SelectedWaypoint;
                    // The index is range-checked against the row count, because the map selection
                    // may point past the list.
                    if (index >= 0 & index < WaypointList.Items.Count)
                    {
                        WaypointList.SelectItem(index);
                    }
                    break;
            }
        }

        private void SwitchToolsLayout(object sender, EventArgs e)
        {
            // The tab is chosen by comparing the sender's Name with each button's Name; exactly
            // one tab is highlighted blue.
            switch ((sender as Control).Name)
            {
                case string btn1 when btn1.Equals(BTN_WaypointTab.Name):
                    currentLayout = ToolsMode.MISSION;

                    BTN_WaypointTab.BackColor = DarkUI.Config.Colors.BlueBackground;
                    BTN_FenceTab.BackColor = DarkUI.Config.Colors.GreyBackground;
                    BTN_RallyTab.BackColor = DarkUI.Config.Colors.GreyBackground;
                    break;
                case string btn2 when btn2.Equals(BTN_FenceTab.Name):
                    currentLayout = ToolsMode.FENCE;

                    BTN_WaypointTab.BackColor = DarkUI.Config.Colors.GreyBackground;
                    BTN_FenceTab.BackColor = DarkUI.Config.Colors.BlueBackground;
                    BTN_RallyTab.BackColor = DarkUI.Config.Colors.GreyBackground;
                    break;
                case string btn3 when btn3.Equals(BTN_RallyTab.Name):
                    currentLayout = ToolsMode.RALLY;

                    BTN_WaypointTab.BackColor = DarkUI.Config.Colors.GreyBackground;
                    BTN_FenceTab.BackColor = DarkUI.Config.Colors.GreyBackground;
                    BTN_RallyTab.BackColor = DarkUI.Config.Colors.BlueBackground;
                    break;
            }
            // After the switch the map mode is set from the enum value and the list is refilled
            // for the new tab. The editor is then cleared until a row is chosen.
            MainView._dockMap.SetToolsMode((int)currentLayout);
            updateFullList();
            SELECTED_INDEX = -1;
            WaypointParamsContainer.Visible = false;
        }

        /// <summary>
        /// Called when monitored mission collection has been modified.
        /// </summary>
        private void Mission_CollectionChanged(object sender, MissionStorage.Mission.CollectionChangedEventArguments e)
        {
            // Save viewport position to restore after updating the list (since it resets to position 0)
            var viewport = WaypointList.Viewport;
            switch (e.Action)
            {
                case MissionStorage.Mission.Action.Load:
                    break;

                default:
                    if (sender is List<MissionStorage.GenericMissionItem> && currentLayout != ToolsMode.MISSION)
                        return;
                    if( sender is List<MissionStorage.GeoFence> && currentLayout != ToolsMode.FENCE)
                        return;
                    if (sender is List<MissionStorage.RallyPoint> && currentLayout != ToolsMode.RALLY)
                        return;
                break;
            }

            switch (e.Action)
            {
                // Reset clears the rows and hides both the editor and the header.
                case MissionStorage.Mission.Action.Reset:
                    this.BeginInvokeIfRequired(() =>
                    {
                        WaypointList.Items.Clear();
                        ContentPanel.Visible = false;
                        LBL_Command.Visible = false;
                    });
                    break;

                case MissionStorage.Mission.Action.Add:
                    // A new item is appended at the end. Selecting the last row then fires the
                    // selection handler, which builds its editor.
                    addSingleItem(e.ItemID);
                    selectLastWaypoint();
                    break;

                case MissionStorage.Mission.Action.Remove:
                    // The row is removed and tags from that position on are renumbered, because
                    // later rows shift up. The row above is then selected: removing item 3 selects
                    // row 2, and removing item 0 selects nothing.
                    deleteMissionElement(e.ItemID);
                    updateTags(e.ItemID);
                    int index = e.ItemID - 1;
                    if (index >= 0 && index < WaypointList.Items.Count)
                        WaypointList.SelectItem(index);
                    break;

                case MissionStorage.Mission.Action.Swapped:
                    // A swap changes two rows and their tags, so the whole list is rebuilt.
                    updateFullList();
                    break;

                // Modify refreshes the label and the editor unless several rows are selected.
                case MissionStorage.Mission.Action.Modify:
                    // Nothing to refresh while multiple items are selected.
                    if (WaypointList.SelectedIndices.Count > 1)
                    {
                        break;
                    }
                    else if (WaypointList.SelectedIndices.Count == 1 && WaypointList.SelectedIndices[0] == e.ItemID)
                    {
                        // For survey and corridor items only the label and tags are refreshed, so
                        // the grid editor's controls are not replaced while it is in use.
                        if (sender is List<MissionStorage.GenericMissionItem>)
                        {
                            var cmd = MainView.Mission.GetWaypoint(e.ItemID).Waypoint.id;
                            if (cmd == (ushort)MAVLink.MAV_CMD.DO_SURVEY || cmd == (ushort)MAVLink.MAV_CMD.DO_CORRIDOR)
                            {
                                updateSingleItem(e.ItemID);
                                updateTags(e.ItemID);
                                break;
                            }
                        }

                        updateSingleItem(e.ItemID);
                        selectWaypoint(e.ItemID);
                    }
                    else
                    {
                        // When the modified item is not the single selected row, the editor is
                        // still built for ItemID, not for the selected row.
                        updateSingleItem(e.ItemID);
                        selectWaypoint(e.ItemID);
                    }
                    break;

                case MissionStorage.Mission.Action.Insert:
                    // Storage more than one item ahead of the list means several inserts happened,
                    // so the list is rebuilt. Example: 5 rows against 6 items inserts one row,
                    // while 5 against 8 rebuilds.
                    if (MainView.Mission.WaypointCount - WaypointList.Items.Count > 1)
                    {
                        updateFullList();
                    }
                    else
                    {
                        // The row is inserted at its storage index, tags are renumbered from
                        // there, and the new row is selected.
                        insertWaypoint(e.ItemID);
                        updateTags(e.ItemID);
                        if (e.ItemID >= 0 && e.ItemID < WaypointList.Items.Count)
                            WaypointList.SelectItem(e.ItemID);
                    }
                    break;

                default:
                    // Load and any other action not handled above rebuild the list.
                    updateFullList();
                    break;
            }

            // Restores the scroll position saved at the start, since clearing or refilling the
            // list scrolls it to the top.
            WaypointList.VScrollTo(viewport.Top);
        }

        #region List_Related_Functions

        /// <summary>
        /// Updates the full waypoints list.
        /// </summary>
        private void updateFullList()
        {
            this.BeginInvokeIfRequired(() =>
            {

                if (!IsOnDock)
                    return;

                if (!this.IsHandleCreated)
                    return;

                WaypointList.Items.Clear();

                switch (currentLayout)
                {
                    case ToolsMode.MISSION:
                        for (int i = 0; i < MainView.Mission.WaypointCount; i++)
                            appendMissionElement(MainView.Mission.GetWaypoint(i));

                        // On the mission tab the storage selection is carried over to the list,
                        // which fires the selection handler for that row.
                        if (MainView.Mission.SelectedWaypoint >= 0 && MainView.Mission.SelectedWaypoint < WaypointList.Items.Count)
                            WaypointList.SelectItem(MainView.Mission.SelectedWaypoint);
                        // The mission and rally tabs clear the geofence selection; the fence tab
                        // keeps it.
                        MainView.Mission.SelectedGeofence = -1;
                        break;

                    case ToolsMode.FENCE:
                        for (int i = 0; i < MainView.Mission.GeofenceCount; i++)
                            appendMissionElement(MainView.Mission.GetFence(i));
                        break;

                    case ToolsMode.RALLY:
                        for (int i = 0; i < MainView.Mission.RallypointCount; i++)
                            appendMissionElement(MainView.Mission.GetRally(i));
                        MainView.Mission.SelectedGeofence = -1;
                        break;
                }
            });
        }


        /// <summary>
        /// Manage to deal with Single Items at the end of the list.
        /// </summary>
        /// <param name="itemId">Item identifier.</param>
        private void addSingleItem(int itemId)
        {
            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    var waypoint = MainView.Mission.GetWaypoint(itemId);
                    appendMissionElement(waypoint);
                    break;
                case ToolsMode.FENCE:
                    var fence = MainView.Mission.GetFence(itemId);
                    appendMissionElement(fence);
                    break;
                case ToolsMode.RALLY:
                    var rally = MainView.Mission.GetRally(itemId);
                    appendMissionElement(rally);
                    break;
            }
        }

        private void selectLastWaypoint()
        {
            // Selects the last row, the one just appended by addSingleItem.
            WaypointList.SelectItem(WaypointList.Items.Count - 1);
        }

        /// <summary>
        /// Called when waypoint list selection changes.
        /// </summary>
        /// <param name="itemId">Item identifier.</param>
        private void selectWaypoint(int itemId)
        {
            if (itemId < 0)
                return;

            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    buildInterfaceForMissionObject(new int[] { itemId });
                    break;
                case ToolsMode.FENCE:
                    buildInterfaceForFenceObject(itemId);
                    break;
                case ToolsMode.RALLY:
                    buildInterfaceForRallyObject(itemId);
                    break;
            }
            ResizeBottomPannel();
        }

        private void selectGroup(List<int> group)
        {
            if (group.Count <= 0)
                return;

            // Sorts the given list in place. The caller passes WaypointList.SelectedIndices, so
            // that list ends up ascending too, which displayFlightDistance relies on for its start
            // and end.
            group.Sort();

            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    // Check for group of the same objects
                    int cmd = -1;
                    foreach(var item in group)
                    {
                        var wp = MainView.Mission.GetWaypoint(item);
                        if (cmd < 0)
                            cmd = wp.Waypoint.id;
                        else if (cmd != wp.Waypoint.id)
                        {
                            // A mixed group shows only the header message, an empty editor and the
                            // two-point distance if it applies.
                            LBL_Command.Text = "Not the same waypoint type.";
                            ContentPanel.Visible = true;
                            LatLonPanelVisible = false;
                            WaypointInfoLabel.Visible = false;
                            DynamicControls.Controls.Clear();
                            displayFlightDistance();
                            return;
                        }
                    }

                    string command = Enum.GetName(typeof(MAVLink.MAV_CMD), cmd);
                    // The shared command's enum name is looked up in CmdParamName to get its
                    // display name for the header.
                    string curr_command_name = torsaFen.CytaTia.CmdParamName.GetValue().FirstOrDefault(x => x.Key == command).Value;

                    LBL_Command.Text = "Group of " + curr_command_name;

                    // Only groups of plain WAYPOINT items get a shared editor. Other same-type
                    // groups keep ContentPanel as the caller left it, hidden, and show only the
                    // header.
                    if(cmd == (ushort)MAVLink.MAV_CMD.WAYPOINT)
                    {
                        if (!ContentPanel.Visible)
                            ContentPanel.Visible = true;

                        buildInterfaceForMissionObject(group.ToArray());
                        displayFlightDistance();
                    }
                    break;
            }
            ResizeBottomPannel();
        }

        /// <summary>
        /// Shows the distance only when exactly two rows are selected, read in ascending order from
        /// the sorted selection. Any other count just hides the label.
        /// </summary>
        private void displayFlightDistance()
        {
            InfoLabelText.Visible = false;
            if (WaypointList.SelectedIndices == null) return;
            if (WaypointList.SelectedIndices.Count != 2) return;

            try
            {
                int start = WaypointList.SelectedIndices[0];
                int end = WaypointList.SelectedIndices[1];

                // Example: rows 2 and 5 call GetMissionDistance(3, 5), and the label reports
                // waypoints 2 and 5.
                int distance_in_meters = MainView.Mission.GetMissionDistance(start + 1, end);

                InfoLabelText.Text = String.Format("Flight distance between waypoints {0} and {1}:\n\n{2} m", start, end, distance_in_meters);
                InfoLabelText.Visible = true;
            }
            catch
            {
                InfoLabelText.Text = "Flight distance calculation failed.";
                InfoLabelText.Visible = true;
            }
        }
        /// <summary>
        /// Refresh Mission Info
        /// </summary>
        private void updateSingleItem(int itemId)
        {
            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    var item = MainView.Mission.GetWaypoint(itemId);
                    string command = Enum.GetName(typeof(MAVLink.MAV_CMD), item.Waypoint.id);
                    var name = CmdParamName.GetValue().FirstOrDefault(x => x.Key == command).Value;

                    var tag = (item.WaypointTag + 1).ToString();
                    if (item.Waypoint.id == (ushort)MAVLink.MAV_CMD.TAKEOFF || item.Waypoint.id == (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF)
                        tag = "T";
                    else if (item.Waypoint.id == (ushort)MAVLink.MAV_CMD.LAND || item.Waypoint.id == (ushort)MAVLink.MAV_CMD.VTOL_LAND)
                        tag = "L";

                    // Commands with no display name in CmdParamName show their enum name.
                    if (string.IsNullOrEmpty(name))
                        name = command;

                    WaypointList.Items[itemId].Text = $"[{tag.PadLeft(3, '0')}]  {name}";
                    LBL_Command.Text = $"[{tag.PadLeft(3, '0')}]  {name}";
                    break;
            }

        }

        /// <summary>
        /// Inserts one mission row at itemId, shifting later rows down. Other tabs return without
        /// inserting, so their rows are not touched here.
        /// </summary>
        private void insertWaypoint(int itemId)
        {
            DarkUI.Controls.DarkListItem listItem = new DarkUI.Controls.DarkListItem("UNKNOWN");
            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    var item = MainView.Mission.GetWaypoint(itemId);
                    string command = Enum.GetName(typeof(MAVLink.MAV_CMD), item.Waypoint.id);
                    var name = CmdParamName.GetValue().FirstOrDefault(x => x.Key == command).Value;
                    var tag = (item.WaypointTag + 1).ToString();
                    if (item.Waypoint.id == (ushort)MAVLink.MAV_CMD.TAKEOFF || item.Waypoint.id == (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF)
                        tag = "T";
                    else if (item.Waypoint.id == (ushort)MAVLink.MAV_CMD.LAND || item.Waypoint.id == (ushort)MAVLink.MAV_CMD.VTOL_LAND)
                        tag = "L";

                    if (string.IsNullOrEmpty(name))
                        name = command;

                    listItem.Text = $"[{tag.PadLeft(3, '0')}]  {name}";
                    break;

                default:
                    return;
            }
            // Rows after the insert point now carry stale tags; callers run updateTags from itemId
            // afterwards.
            WaypointList.Items.Insert(itemId, listItem);
        }

        /// <summary>
        /// Updates the waypoint tag.
        /// </summary>
        /// <param name="startItem">Start item.</param>
        private void updateTags(int startItem = 0)
        {
            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    for (int i = startItem; i < WaypointList.Items.Count; i++)
                    {
                        // Stops once the row index reaches the storage count, so rows left over
                        // from a pending update are not read.
                        if (i >= MainView.Mission.WaypointCount)
                            return;

                        var item = MainView.Mission.GetWaypoint(i);
                        string command = Enum.GetName(typeof(MAVLink.MAV_CMD), item.Waypoint.id);
                        var name = CmdParamName.GetValue().FirstOrDefault(x => x.Key == command).Value;
                        var tag = (item.WaypointTag + 1).ToString();
                        if (item.Waypoint.id == (ushort)MAVLink.MAV_CMD.TAKEOFF || item.Waypoint.id == (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF)
                            tag = "T";
                        else if (item.Waypoint.id == (ushort)MAVLink.MAV_CMD.LAND || item.Waypoint.id == (ushort)MAVLink.MAV_CMD.VTOL_LAND)
                            tag = "L";

                        if (string.IsNullOrEmpty(name))
                            name = command;
                        WaypointList.Items[i].Text = $"[{tag.PadLeft(3, '0')}]  {name}";
                    }
                    break;
            }

        }
        /// <summary>
        /// Indices outside the current rows are ignored.
        /// </summary>
        private void deleteMissionElement(int itemId)
        {
            if (itemId >= 0 && itemId < WaypointList.Items.Count)
                WaypointList.Items.RemoveAt(itemId);
        }

        /// <summary>
        /// Deletes every selected item in the current tab, then forces a full refresh. An empty
        /// selection deletes nothing but still refreshes.
        /// </summary>
        private void deleteSelectedMissionElements()
        {
            var wp = WaypointList.SelectedIndices;

            // Sorting ascending is what makes the index shift below correct; the sort also
            // reorders the list's own SelectedIndices.
            wp.Sort();

            int removed = 0;
            switch (currentLayout)
            {
                case ToolsMode.MISSION:
                    foreach (int index in wp)
                    {
                        // Each delete moves later items up by one, so the count already removed is
                        // subtracted. Example: rows 2, 5, 7 delete storage items 2, 4 and 5.
                        MainView.Mission.DeleteWaypoint(index - removed, true);
                        removed++;
                    }
                    break;

                case ToolsMode.FENCE:
                    foreach (int index in wp)
                    {
                        MainView.Mission.DeleteFence(index - removed, true);
                        removed++;
                    }
                    break;

                case ToolsMode.RALLY:
                    foreach (int index in wp)
                    {
                        MainView.Mission.DeleteRally(index - removed, true);
                        removed++;
                    }
                    break;
            }

            // Load is the action Mission_CollectionChanged lets through on every tab and answers
            // with a full rebuild.
            MainView.Mission.ForceMissionUpdate(0, MissionStorage.Mission.Action.Load);
        }

        /// <summary>
        /// Builds one row label from the item's type and appends it. Types other than the three
        /// known ones keep the "UNKNOWN" text.
        /// </summary>
        private void appendMissionElement(object item)
        {
            DarkUI.Controls.DarkListItem listItem = new DarkUI.Controls.DarkListItem("UNKNOWN");
            if (item is MissionStorage.GenericMissionItem)
            {
                var wp = item as MissionStorage.GenericMissionItem;

                string command = Enum.GetName(typeof(MAVLink.MAV_CMD), wp.Waypoint.id);
                var tag = (wp.WaypointTag + 1).ToString();
                if (wp.Waypoint.id == (ushort)MAVLink.MAV_CMD.TAKEOFF || wp.Waypoint.id == (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF)
                    tag = "T";
                else if (wp.Waypoint.id == (ushort)MAVLink.MAV_CMD.LAND || wp.Waypoint.id == (ushort)MAVLink.MAV_CMD.VTOL_LAND)
                    tag = "L";

                var name = CmdParamName.GetValue().FirstOrDefault(x => x.Key == command).Value;
                if (string.IsNullOrEmpty(name))
                    name = command;

                // Mission rows put two spaces after the tag, while fence and rally rows below put
                // one.
                listItem.Text = $"[{tag.PadLeft(3, '0')}]  {name}";
            }
            else if (item is MissionStorage.GeoFence)
            {
                var fence = item as MissionStorage.GeoFence;
                var fenceTag = "F";
                var name = String.IsNullOrEmpty(fence.Name) ? "Geofence" : fence.Name;
                listItem.Text = $"[{fenceTag.PadLeft(3, '0')}] {name}";
            }
            else if (item is MissionStorage.RallyPoint)
            {
                var rally = item as MissionStorage.RallyPoint;
                var rallyTag = "R";
                var name = String.IsNullOrEmpty(rally.Name) ? "Rally" : rally.Name;
                listItem.Text = $"[{rallyTag.PadLeft(3, '0')}] {name}";
            }
            WaypointList.Items.Add(listItem);
        }
        #endregion

        #region Interface_Building_Functions

        /// <summary>
        /// Updates the content panel(show).
        /// </summary>
        /// <param name="storage_indices_array">Storage indices.</param>
        private void buildInterfaceForMissionObject(int[] storage_indices_array)
        {
            // A null array builds nothing; callers pass at least one index.
            if (storage_indices_array == null)
                return;
            // Storage marks the item as selected only for a single index; a group sets -1.
            MainView.Mission.SelectedWaypoint = storage_indices_array.Length == 1 ? storage_indices_array[0] : -1;
            this.BeginInvokeIfRequired(() =>
            {
                // The first index decides the editor type and the coordinates shown. Groups reach
                // here only when every item is a WAYPOINT.
                int idx = storage_indices_array.First();
                var wp = MainView.Mission.GetWaypoint(idx).Waypoint;
                LatLonPanelVisible = true;
                // Coordinates are written in the invariant culture, the same format the Enter
                // handler parses back.
                LatInput.Text = wp.lat.ToString(System.Globalization.CultureInfo.InvariantCulture);
                LonInput.Text = wp.lng.ToString(System.Globalization.CultureInfo.InvariantCulture);

                WaypointInfoLabel.Visible = true;
                // For each command this sets the description, whether the coordinate rows stay
                // visible, and which generator fills DynamicControls; any other command gets the
                // unknown-command editor.
                switch (wp.id)
                {
                    case (ushort)MAVLink.MAV_CMD.TAKEOFF:
                    case (ushort)MAVLink.MAV_CMD.VTOL_TAKEOFF:
                        WaypointInfoLabel.Text =
                            "Takeoff in VTOL mode, transition to forward flight and fly to the specified location.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_Waypoint.GenerateControls(new int[] { idx }, wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_VTOL_TRANSITION:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text =
                            "Perform flight mode transition.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_VtolTransitionMode.GenerateControls(idx, wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.WAYPOINT:
                        WaypointInfoLabel.Text =
                            "Travel to a position in 3D space.";
                        DynamicControls.Controls.Clear();
                        // Only plain waypoints pass the whole index array, so a group's shared
                        // editor applies to every item in it.
                        DynamicControls.Controls.AddRange(UI_Waypoint.GenerateControls(storage_indices_array, wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.LAND:
                    case (ushort)MAVLink.MAV_CMD.VTOL_LAND:
                        WaypointInfoLabel.Text =
                            "Transition to VTOL and land.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_LandMode.GenerateControls(idx, wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_LAND_START:
                        WaypointInfoLabel.Text =
                            "Marker to indicate start of landing sequence.";
                        LatLonPanelVisible = false;
                        DynamicControls.Controls.Clear();
                        DynamicControls.Height = 27;
                        break;

                    case (ushort)MAVLink.MAV_CMD.LOITER_TO_ALT:
                        WaypointInfoLabel.Text =
                            "Loiter around specified position until altitude reached.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_LoiterAltitude.GenerateControls(idx, wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.LOITER_TIME:
                        WaypointInfoLabel.Text =
                            "Loiter around specified position for amount of time.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_LoiterTime.GenerateControls(idx, wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.LOITER_UNLIM:
                        WaypointInfoLabel.Text =
                            "Loiter around specified position indefinitely.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_LoiterUnlim.GenerateControls(idx, wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.LOITER_TURNS:
                        WaypointInfoLabel.Text =
                            "Loiter around this specified position for N turns.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_LoiterTurns.GenerateControls(idx, wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_SURVEY:
                        LatLonPanelVisible = false;
                        // Survey and corridor items are read as their derived storage types,
                        // because their editors need the grid data rather than the bare waypoint.
                        var survey = MainView.Mission.GetWaypoint(idx) as SurveyMissionItem;
                        WaypointInfoLabel.Text =
                            "Area scan pattern.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_SurveyGrid.GenerateControls(idx, survey));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_CORRIDOR:
                        LatLonPanelVisible = false;
                        var corridor = MainView.Mission.GetWaypoint(idx) as CorridorMissionItem;
                        WaypointInfoLabel.Text =
                            "Corridor scan pattern.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_CorridorGrid.GenerateControls(idx, corridor));
                        break;

                    case (ushort)MAVLink.MAV_CMD.RETURN_TO_LAUNCH:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text =
                            "Send the vehicle back to the home position.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Height = 27;
                        break;
                        
                    case (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text =
                            "Change airspeed (m/s).";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_DoChangeSpeed.GenerateControls(idx, wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text =
                            "Set camera trigger distance.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_DoSetCameraTrigger.GenerateControls(idx, wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_DIGICAM_CONTROL:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text =
                            "Onboard camera control.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_DoDigicamControl.GenerateControls(idx, wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION:
                        WaypointInfoLabel.Text =
                            "Point camera at location.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_Waypoint.GenerateControls(new int[] { idx }, wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DELAY:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text =
                            "Delay until the specified time is reached.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_DelayTime.GenerateControls(idx, wp));
                        break;

                    case (ushort)MAVLink.MAV_CMD.DO_JUMP:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text =
                            "Jump to specified waypoint number.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_DoJump.GenerateControls(idx, wp));
                        break;

                    default:
                        WaypointInfoLabel.Text = "Undefined command";
                        LatLonPanelVisible = false;
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_UnknownCommand.GenerateControls(idx, wp));
                        break;
                }

                // A group hides the coordinate rows, since they would show only the first item's
                // position.
                if (storage_indices_array.Length > 1)
                    LatLonPanelVisible = false;

                // The host is sized to the stacked children. Example: three 27-high controls give
                // 81, and no controls give 0.
                int combinedHeight = 0;
                foreach (Control control in DynamicControls.Controls)
                {
                    combinedHeight += control.Height;
                }
                DynamicControls.Height = combinedHeight;
                InfoLabelText.Visible = false;
            });
        }

        /// <summary>
        /// Sets the storage fence selection, then builds the editor on the UI thread. Only the four
        /// polygon and circle fence commands get controls.
        /// </summary>
        private void buildInterfaceForFenceObject(int item_index_in_storage)
        {
            MainView.Mission.SelectedGeofence = item_index_in_storage;
            this.BeginInvokeIfRequired(() =>
            {
                var fence = MainView.Mission.GetFence(item_index_in_storage).Waypoint;
                switch (fence.id)
                {
                    case (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION:
                    case (ushort)MAVLink.MAV_CMD.FENCE_POLYGON_VERTEX_EXCLUSION:
                    case (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_INCLUSION:
                    case (ushort)MAVLink.MAV_CMD.FENCE_CIRCLE_EXCLUSION:
                        LatLonPanelVisible = false;
                        WaypointInfoLabel.Text =
                            "Geo-Fence mission component.";
                        DynamicControls.Controls.Clear();
                        DynamicControls.Controls.AddRange(UI_GeofenceMode.GenerateControls(item_index_in_storage, fence));
                        break;
                }

                int combinedHeight = 0;
                foreach (Control control in DynamicControls.Controls)
                {
                    combinedHeight += control.Height;
                }
                DynamicControls.Height = combinedHeight;
                InfoLabelText.Visible = false;
            });
        }

        /// <summary>
        /// Sets the storage rally selection and shows its coordinates for editing. Rally points get
        /// no extra controls, so the host collapses to height 0.
        /// </summary>
        private void buildInterfaceForRallyObject(int item_index_in_storage)
        {
            MainView.Mission.SelectedRallyWaypoint = item_index_in_storage;
            this.BeginInvokeIfRequired(() =>
            {
                var rally = MainView.Mission.GetRally(item_index_in_storage).Waypoint;
                LatLonPanelVisible = true;
                LatInput.Text = rally.lat.ToString(System.Globalization.CultureInfo.InvariantCulture);
                LonInput.Text = rally.lng.ToString(System.Globalization.CultureInfo.InvariantCulture);

                switch (rally.id)
                {
                    case (ushort)MAVLink.MAV_CMD.RALLY_POINT:
                        LatLonPanelVisible = true;
                        WaypointInfoLabel.Text =
                            "Emergency landing point.";
                        DynamicControls.Controls.Clear();
                        break;
                }

                int combinedHeight = 0;
                foreach (Control control in DynamicControls.Controls)
                {
                    combinedHeight += control.Height;
                }
                DynamicControls.Height = combinedHeight;
                InfoLabelText.Visible = false;
            });
        }
        #endregion

        #region Designer
        /// <summary>
        /// Layout built in the designer: the top half of the split holds the tab row and the list,
        /// and the bottom half holds the header label above ContentPanel. Both the header and
        /// ContentPanel start hidden until a selection shows them.
        /// </summary>
        private void InitializeComponent()
        {
            this.MainContainer = new System.Windows.Forms.SplitContainer();
            this.WaypointListContainer = new System.Windows.Forms.Panel();
            this.WaypointList = new DarkUI.Controls.DarkListView();
            this.TopMenuContainer = new System.Windows.Forms.TableLayoutPanel();
            this.BTN_RallyTab = new DarkUI.Controls.DarkButton();
            this.BTN_FenceTab = new DarkUI.Controls.DarkButton();
            this.BTN_WaypointTab = new DarkUI.Controls.DarkButton();
            this.WaypointParamsContainer = new System.Windows.Forms.Panel();
            this.ContentPanel = new System.Windows.Forms.Panel();
            this.LonContainer = new System.Windows.Forms.Panel();
            this.LonInput = new DarkUI.Controls.DarkTextBox();
            this.LonLabel = new DarkUI.Controls.DarkLabel();
            this.LatContainer = new System.Windows.Forms.Panel();
            this.LatLabel = new DarkUI.Controls.DarkLabel();
            this.LatInput = new DarkUI.Controls.DarkTextBox();
            this.DynamicControls = new System.Windows.Forms.Panel();
            this.WaypointInfoLabel = new DarkUI.Controls.DarkLabel();
            this.HeadContainer = new System.Windows.Forms.Panel();
            this.LBL_Command = new DarkUI.Controls.DarkLabel();
            this.ChangeCommandMenu = new DarkUI.Controls.DarkContextMenu();
            this.WaypointListContextMenu = new DarkUI.Controls.DarkContextMenu();
            this.wpContextMoveUp = new System.Windows.Forms.ToolStripMenuItem();
            this.wpContextMoveDown = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.wpContextDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.wpContextRename = new System.Windows.Forms.ToolStripMenuItem();
            this.InfoLabelText = new DarkUI.Controls.DarkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.MainContainer)).BeginInit();
            this.MainContainer.Panel1.SuspendLayout();
            this.MainContainer.Panel2.SuspendLayout();
            this.MainContainer.SuspendLayout();
            this.WaypointListContainer.SuspendLayout();
            this.TopMenuContainer.SuspendLayout();
            this.WaypointParamsContainer.SuspendLayout();
            this.ContentPanel.SuspendLayout();
            this.LonContainer.SuspendLayout();
            this.LatContainer.SuspendLayout();
            this.HeadContainer.SuspendLayout();
            this.WaypointListContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainContainer
            // 
            this.MainContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainContainer.Location = new System.Drawing.Point(0, 25);
            this.MainContainer.Name = "MainContainer";
            this.MainContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.MainContainer.Panel1.Controls.Add(this.WaypointListContainer);
            this.MainContainer.Panel1.Controls.Add(this.TopMenuContainer);
            this.MainContainer.Panel1.Padding = new System.Windows.Forms.Padding(3);
            this.MainContainer.Panel2.Controls.Add(this.WaypointParamsContainer);
            this.MainContainer.Panel2.Padding = new System.Windows.Forms.Padding(3);
            this.MainContainer.Size = new System.Drawing.Size(310, 659);
            this.MainContainer.SplitterDistance = 363;
            this.MainContainer.TabIndex = 3;
            // 
            // WaypointListContainer
            // 
            this.WaypointListContainer.Controls.Add(this.WaypointList);
            this.WaypointListContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WaypointListContainer.Location = new System.Drawing.Point(3, 31);
            this.WaypointListContainer.Name = "WaypointListContainer";
            this.WaypointListContainer.Padding = new System.Windows.Forms.Padding(3);
            this.WaypointListContainer.Size = new System.Drawing.Size(302, 327);
            this.WaypointListContainer.TabIndex = 2;
            // 
            // WaypointList
            // 
            this.WaypointList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WaypointList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.WaypointList.Location = new System.Drawing.Point(3, 3);
            this.WaypointList.MultiSelect = true;
            this.WaypointList.Name = "WaypointList";
            this.WaypointList.Size = new System.Drawing.Size(296, 321);
            this.WaypointList.TabIndex = 0;
            // 
            // TopMenuContainer
            // 
            this.TopMenuContainer.ColumnCount = 3;
            this.TopMenuContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.TopMenuContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
            this.TopMenuContainer.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34F));
            this.TopMenuContainer.Controls.Add(this.BTN_RallyTab, 2, 0);
            this.TopMenuContainer.Controls.Add(this.BTN_FenceTab, 1, 0);
            this.TopMenuContainer.Controls.Add(this.BTN_WaypointTab, 0, 0);
            this.TopMenuContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopMenuContainer.Location = new System.Drawing.Point(3, 3);
            this.TopMenuContainer.Name = "TopMenuContainer";
            this.TopMenuContainer.RowCount = 1;
            this.TopMenuContainer.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TopMenuContainer.Size = new System.Drawing.Size(302, 28);
            this.TopMenuContainer.TabIndex = 3;
            // 
            // BTN_RallyTab
            // 
            this.BTN_RallyTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BTN_RallyTab.Location = new System.Drawing.Point(201, 3);
            this.BTN_RallyTab.Name = "BTN_RallyTab";
            this.BTN_RallyTab.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_RallyTab.Size = new System.Drawing.Size(98, 22);
            this.BTN_RallyTab.TabIndex = 2;
            this.BTN_RallyTab.Text = "Rally";
            // 
            // BTN_FenceTab
            // 
            this.BTN_FenceTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BTN_FenceTab.Location = new System.Drawing.Point(102, 3);
            this.BTN_FenceTab.Name = "BTN_FenceTab";
            this.BTN_FenceTab.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_FenceTab.Size = new System.Drawing.Size(93, 22);
            this.BTN_FenceTab.TabIndex = 1;
            this.BTN_FenceTab.Text = "Fence";
            // 
            // BTN_WaypointTab
            // 
            this.BTN_WaypointTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BTN_WaypointTab.Location = new System.Drawing.Point(3, 3);
            this.BTN_WaypointTab.Name = "BTN_WaypointTab";
            this.BTN_WaypointTab.Padding = new System.Windows.Forms.Padding(5);
            this.BTN_WaypointTab.Size = new System.Drawing.Size(93, 22);
            this.BTN_WaypointTab.TabIndex = 0;
            this.BTN_WaypointTab.Text = "Waypoint";
            // 
            // WaypointParamsContainer
            // 
            this.WaypointParamsContainer.Controls.Add(this.ContentPanel);
            this.WaypointParamsContainer.Controls.Add(this.HeadContainer);
            this.WaypointParamsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WaypointParamsContainer.Location = new System.Drawing.Point(3, 3);
            this.WaypointParamsContainer.Name = "WaypointParamsContainer";
            this.WaypointParamsContainer.Padding = new System.Windows.Forms.Padding(3);
            this.WaypointParamsContainer.Size = new System.Drawing.Size(302, 284);
            this.WaypointParamsContainer.TabIndex = 0;
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this.InfoLabelText);
            this.ContentPanel.Controls.Add(this.LonContainer);
            this.ContentPanel.Controls.Add(this.LatContainer);
            this.ContentPanel.Controls.Add(this.DynamicControls);
            this.ContentPanel.Controls.Add(this.WaypointInfoLabel);
            this.ContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContentPanel.Location = new System.Drawing.Point(3, 30);
            this.ContentPanel.Name = "ContentPanel";
            this.ContentPanel.Padding = new System.Windows.Forms.Padding(3);
            this.ContentPanel.Size = new System.Drawing.Size(296, 251);
            this.ContentPanel.TabIndex = 4;
            this.ContentPanel.Visible = false;
            // 
            // LonContainer
            // 
            this.LonContainer.Controls.Add(this.LonInput);
            this.LonContainer.Controls.Add(this.LonLabel);
            this.LonContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.LonContainer.Location = new System.Drawing.Point(3, 91);
            this.LonContainer.Name = "LonContainer";
            this.LonContainer.Padding = new System.Windows.Forms.Padding(3);
            this.LonContainer.Size = new System.Drawing.Size(290, 25);
            this.LonContainer.TabIndex = 7;
            // 
            // LonInput
            // 
            this.LonInput.BackColor = System.Drawing.Color.FromArgb(69, 73, 74);
            this.LonInput.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LonInput.Dock = System.Windows.Forms.DockStyle.Right;
            this.LonInput.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.LonInput.Location = new System.Drawing.Point(177, 3);
            this.LonInput.Name = "LonInput";
            this.LonInput.Size = new System.Drawing.Size(110, 20);
            this.LonInput.TabIndex = 5;
            // 
            // LonLabel
            // 
            this.LonLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.LonLabel.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.LonLabel.Location = new System.Drawing.Point(3, 3);
            this.LonLabel.Name = "LonLabel";
            this.LonLabel.Size = new System.Drawing.Size(57, 19);
            this.LonLabel.TabIndex = 3;
            this.LonLabel.Text = "Longitude:";
            this.LonLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LatContainer
            // 
            this.LatContainer.Controls.Add(this.LatLabel);
            this.LatContainer.Controls.Add(this.LatInput);
            this.LatContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.LatContainer.Location = new System.Drawing.Point(3, 66);
            this.LatContainer.Name = "LatContainer";
            this.LatContainer.Padding = new System.Windows.Forms.Padding(3);
            this.LatContainer.Size = new System.Drawing.Size(290, 25);
            this.LatContainer.TabIndex = 6;
            // 
            // LatLabel
            // 
            this.LatLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.LatLabel.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.LatLabel.Location = new System.Drawing.Point(3, 3);
            this.LatLabel.Name = "LatLabel";
            this.LatLabel.Size = new System.Drawing.Size(48, 19);
            this.LatLabel.TabIndex = 2;
            this.LatLabel.Text = "Latitude:";
            this.LatLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LatInput
            // 
            this.LatInput.BackColor = System.Drawing.Color.FromArgb(69, 73, 74);
            this.LatInput.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LatInput.Dock = System.Windows.Forms.DockStyle.Right;
            this.LatInput.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.LatInput.Location = new System.Drawing.Point(177, 3);
            this.LatInput.Name = "LatInput";
            this.LatInput.Size = new System.Drawing.Size(110, 20);
            this.LatInput.TabIndex = 4;
            // 
            // DynamicControls
            // 
            this.DynamicControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.DynamicControls.Location = new System.Drawing.Point(3, 27);
            this.DynamicControls.Name = "DynamicControls";
            this.DynamicControls.Size = new System.Drawing.Size(290, 39);
            this.DynamicControls.TabIndex = 2;
            // 
            // WaypointInfoLabel
            // 
            this.WaypointInfoLabel.AutoEllipsis = true;
            this.WaypointInfoLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.WaypointInfoLabel.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.WaypointInfoLabel.Location = new System.Drawing.Point(3, 3);
            this.WaypointInfoLabel.Name = "WaypointInfoLabel";
            this.WaypointInfoLabel.Padding = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.WaypointInfoLabel.Size = new System.Drawing.Size(290, 24);
            this.WaypointInfoLabel.TabIndex = 0;
            this.WaypointInfoLabel.Text = "Unknown Command";
            // 
            // HeadContainer
            // 
            this.HeadContainer.Controls.Add(this.LBL_Command);
            this.HeadContainer.Dock = System.Windows.Forms.DockStyle.Top;
            this.HeadContainer.Location = new System.Drawing.Point(3, 3);
            this.HeadContainer.Name = "HeadContainer";
            this.HeadContainer.Padding = new System.Windows.Forms.Padding(3);
            this.HeadContainer.Size = new System.Drawing.Size(296, 27);
            this.HeadContainer.TabIndex = 0;
            // 
            // LBL_Command
            // 
            this.LBL_Command.Cursor = System.Windows.Forms.Cursors.Hand;
            this.LBL_Command.Dock = System.Windows.Forms.DockStyle.Top;
            this.LBL_Command.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LBL_Command.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.LBL_Command.Image = Properties.Resources.more;
            this.LBL_Command.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.LBL_Command.Location = new System.Drawing.Point(3, 3);
            this.LBL_Command.Name = "LBL_Command";
            this.LBL_Command.Padding = new System.Windows.Forms.Padding(3);
            this.LBL_Command.Size = new System.Drawing.Size(290, 21);
            this.LBL_Command.TabIndex = 0;
            this.LBL_Command.Text = "Waypoint";
            this.LBL_Command.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.LBL_Command.Visible = false;
            // 
            // ChangeCommandMenu
            // 
            this.ChangeCommandMenu.BackColor = System.Drawing.Color.FromArgb(60, 63, 65);
            this.ChangeCommandMenu.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.ChangeCommandMenu.Name = "ChangeCommandMenu";
            this.ChangeCommandMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // WaypointListContextMenu
            // 
            this.WaypointListContextMenu.BackColor = System.Drawing.Color.FromArgb(60, 63, 65);
            this.WaypointListContextMenu.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.WaypointListContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.wpContextMoveUp,
            this.wpContextMoveDown,
            this.toolStripSeparator1,
            this.wpContextDelete,
            this.wpContextRename});
            this.WaypointListContextMenu.Name = "WaypointListContextMenu";
            this.WaypointListContextMenu.Size = new System.Drawing.Size(154, 99);
            // 
            // wpContextMoveUp
            // 
            this.wpContextMoveUp.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.wpContextMoveUp.Name = "wpContextMoveUp";
            this.wpContextMoveUp.Size = new System.Drawing.Size(153, 22);
            this.wpContextMoveUp.Text = "Move up";
            // 
            // wpContextMoveDown
            // 
            this.wpContextMoveDown.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.wpContextMoveDown.Name = "wpContextMoveDown";
            this.wpContextMoveDown.Size = new System.Drawing.Size(153, 22);
            this.wpContextMoveDown.Text = "Move down";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(150, 6);
            // 
            // wpContextDelete
            // 
            this.wpContextDelete.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.wpContextDelete.Name = "wpContextDelete";
            this.wpContextDelete.Size = new System.Drawing.Size(153, 22);
            this.wpContextDelete.Text = "Delete selected";
            // 
            // wpContextRename
            // 
            this.wpContextRename.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.wpContextRename.Name = "wpContextRename";
            this.wpContextRename.Size = new System.Drawing.Size(153, 22);
            this.wpContextRename.Text = "Rename";
            // 
            // InfoLabelText
            // 
            this.InfoLabelText.Dock = System.Windows.Forms.DockStyle.Top;
            this.InfoLabelText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InfoLabelText.ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.InfoLabelText.Location = new System.Drawing.Point(3, 116);
            this.InfoLabelText.Name = "InfoLabelText";
            this.InfoLabelText.Padding = new System.Windows.Forms.Padding(3);
            this.InfoLabelText.Size = new System.Drawing.Size(290, 80);
            this.InfoLabelText.TabIndex = 8;
            this.InfoLabelText.Text = "Information";
            // 
            // DockWaypointManager
            // 
            this.Controls.Add(this.MainContainer);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Right;
            this.DockText = "Waypoint manager";
            this.Name = "DockWaypointManager";
            this.SerializationKey = "DockWaypointManager";
            this.Size = new System.Drawing.Size(310, 684);
            this.MainContainer.Panel1.ResumeLayout(false);
            this.MainContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MainContainer)).EndInit();
            this.MainContainer.ResumeLayout(false);
            this.WaypointListContainer.ResumeLayout(false);
            this.TopMenuContainer.ResumeLayout(false);
            this.WaypointParamsContainer.ResumeLayout(false);
            this.ContentPanel.ResumeLayout(false);
            this.LonContainer.ResumeLayout(false);
            this.LonContainer.PerformLayout();
            this.LatContainer.ResumeLayout(false);
            this.LatContainer.PerformLayout();
            this.HeadContainer.ResumeLayout(false);
            this.WaypointListContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Which storage collection the list shows. The value is cast to int when passed to
        /// _dockMap.SetToolsMode.
        /// </summary>
        private enum ToolsMode
        {
            MISSION = 0,
            FENCE = 1,
            RALLY = 2,
        }
    }
}
