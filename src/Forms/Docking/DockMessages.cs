/*
 * Shows the vehicle's message list, newest first, in a read-only text box inside a dockable tool
 * window. On connect, a background polling thread starts and handlers are subscribed that add
 * warnings for telemetry loss, telemetry recovery, and arming with a next waypoint other than 1.
 * On disconnect, the thread stops and those handlers are removed. Each refresh runs on the UI
 * thread and rebuilds the text only when the message count has changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace torsaFen.Forms.Docking
{
    internal class DockMessages : DarkUI.Docking.DarkToolWindow
    {
        /// <summary>
        /// Count of messages last rendered; the loop compares it with the list count to skip
        /// rebuilds that would show the same text.
        /// </summary>
        int messagecount = 0;
        /// <summary>
        /// Flag shared by both threads; it is set before Start so the loop runs, and StopThread
        /// clears it so the loop exits on its next pass.
        /// </summary>
        private bool UI_UpdateThreadRun = false;
        Thread UI_UpdateThread;

        public DarkUI.Controls.DarkTextBox MessagesBox;
        private DarkUI.Controls.DarkContextMenu DockMessagesMenu;
        private ToolStripMenuItem clearMessagesToolStripMenuItem;
        private IContainer components = null;

        public bool IsOnDock => this.Parent != null;

        #region UIThread

        // Data update thread
        void RunThread()
        {
            // Stops a repeated Connected event from starting a second polling thread while one is
            // still running.
            if (UI_UpdateThreadRun)
                return;

            UI_UpdateThread = new Thread(mainloop)
            {
                IsBackground = true,
                Priority = ThreadPriority.Normal,
                Name = "MessagesTab Thread"
            };

            UI_UpdateThreadRun = true;

            UI_UpdateThread.Start();
        }

        // Thread stop
        void StopThread()
        {
            // Does not join the thread, so the loop may run one more pass, up to about a second
            // later.
            UI_UpdateThreadRun = false;
        }
        

        #endregion Thread

        #region Update Contents

        void mainloop()
        {
            while (UI_UpdateThreadRun)
            {
                // While undocked (no parent), the loop only sleeps and does not invoke onto the
                // hidden control.
                if (!this.IsOnDock)
                {
                    Thread.Sleep(1000);
                    continue;
                }

                // Invoke blocks this thread until the UI thread runs the delegate, so the list is
                // read and the box is written on the UI thread.
                this.Invoke((MethodInvoker)(() =>
                {
                    var count = MainView.MavInterface.MAV.cs.messages.Count;
                    // Rebuilds only when the count changes; clearing the messages resets the count.
                    if(messagecount != count)
                    try
                    {
                        StringBuilder message = new StringBuilder();
                        // Inserting each entry at index 0 reverses the order: for the list [a, b,
                        // c] the text becomes "c\r\nb\r\na\r\n".
                        MainView.MavInterface.MAV.cs.messages.ForEach(x => { message.Insert(0, (x + "\r\n")); });
                        MessagesBox.Text = message.ToString();
                        messagecount = count;
                    }
                    catch (Exception ex)
                    {
                        MainView.log.Error("DockMessages: mainloop thread failed.", ex);
                    }
                }));

                Thread.Sleep(500);
            }
        }
        #endregion Update Contents
        public DockMessages()
        {
            InitializeComponent();
            // Handlers are attached per connection and detached on disconnect, so repeated
            // connects do not duplicate warnings.
            MainView.Connected += (sender, e) => { 
                RunThread(); 
                MainView.MavInterface.MAV.cs.OnTelemetryLost += Cs_OnTelemetryLost;
                MainView.MavInterface.MAV.cs.OnTelemetryRecover += Cs_OnTelemetryRecover;
                MainView.MavInterface.MAV.cs.OnArmingStateChanged += Cs_OnArmingStateChanged;
            };
            MainView.Disconnected += (sender, e) => { 
                StopThread();
                MainView.MavInterface.MAV.cs.OnTelemetryLost -= Cs_OnTelemetryLost;
                MainView.MavInterface.MAV.cs.OnTelemetryRecover -= Cs_OnTelemetryRecover;
                MainView.MavInterface.MAV.cs.OnArmingStateChanged -= Cs_OnArmingStateChanged;
            };
        }

        private void Cs_OnTelemetryLost(object sender, EventArgs e)
        {
            // Adds the warning only if the last message is not already one, so consecutive loss
            // events leave a single line; an empty list always gets it.
            if (MainView.MavInterface.MAV.cs.messages.Count == 0 || !MainView.MavInterface.MAV.cs.messages[MainView.MavInterface.MAV.cs.messages.Count - 1].Contains("TELEMETRY LOST"))
            {
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[WARN]:\tTELEMETRY LOST.");
            }
        }

        private void Cs_OnTelemetryRecover(object sender, EventArgs e)
        {
            if (MainView.MavInterface.MAV.cs.messages.Count == 0 || !MainView.MavInterface.MAV.cs.messages[MainView.MavInterface.MAV.cs.messages.Count - 1].Contains("TELEMETRY REGAINED"))
            {
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[WARN]:\tTELEMETRY REGAINED.");
            }
        }

        private void Cs_OnArmingStateChanged(object sender, CurrentState.ArmingStateEventArgs e)
        {
            // Only the armed transition is checked; disarming adds nothing.
            if (e.isArmed && MainView.MavInterface.MAV.cs.NextWaypoint != 1)
            {
                MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[WARN]:\tWAYPOINT ID IS NOT 1.");
            }
        }

        private void clearMessagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                MainView.MavInterface.MAV.cs.messages.Clear();
                MessagesBox.Clear();
                // Matches the now-empty list, so the next added message (count 1) triggers a
                // redraw.
                messagecount = 0;
            }
            catch (Exception ex)
            {
                MainView.log.Error("DockMessages: clear messages failed.", ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.MessagesBox = new DarkUI.Controls.DarkTextBox();
            this.DockMessagesMenu = new DarkUI.Controls.DarkContextMenu();
            this.clearMessagesToolStripMenuItem = new ToolStripMenuItem();
            this.DockMessagesMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // MessagesBox
            // 
            this.MessagesBox.BackColor = Color.FromArgb(69, 73, 74);
            this.MessagesBox.BorderStyle = BorderStyle.FixedSingle;
            this.MessagesBox.ContextMenuStrip = this.DockMessagesMenu;
            this.MessagesBox.Cursor = Cursors.Arrow;
            this.MessagesBox.Dock = DockStyle.Fill;
            this.MessagesBox.Font = new Font("Microsoft YaHei UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MessagesBox.ForeColor = Color.FromArgb(220, 220, 220);
            this.MessagesBox.Location = new Point(0, 25);
            this.MessagesBox.Multiline = true;
            this.MessagesBox.Name = "MessagesBox";
            this.MessagesBox.ReadOnly = true;
            this.MessagesBox.ScrollBars = ScrollBars.Vertical;
            this.MessagesBox.Size = new Size(294, 276);
            this.MessagesBox.TabIndex = 4;
            // 
            // DockMessagesMenu
            // 
            this.DockMessagesMenu.BackColor = Color.FromArgb(60, 63, 65);
            this.DockMessagesMenu.ForeColor = Color.FromArgb(220, 220, 220);
            this.DockMessagesMenu.Items.AddRange(new ToolStripItem[] {
            this.clearMessagesToolStripMenuItem});
            this.DockMessagesMenu.Name = "DockMessagesMenu";
            this.DockMessagesMenu.Size = new Size(181, 48);
            // 
            // clearMessagesToolStripMenuItem
            // 
            this.clearMessagesToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.clearMessagesToolStripMenuItem.Name = "clearMessagesToolStripMenuItem";
            this.clearMessagesToolStripMenuItem.Size = new Size(180, 22);
            this.clearMessagesToolStripMenuItem.Text = "Clear messages";
            this.clearMessagesToolStripMenuItem.Click += new EventHandler(this.clearMessagesToolStripMenuItem_Click);
            // 
            // DockMessages
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.MessagesBox);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Left;
            this.DockText = "Messages";
            this.Name = "DockMessages";
            this.SerializationKey = "DockMessages";
            this.Size = new Size(294, 301);
            this.DockMessagesMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
