/*
 * Lists the logs stored on the vehicle and saves chosen ones to disk. Refresh, which also runs
 * once when the window handle is created, clears the list and sends LOG_REQUEST_LIST. OnPacket
 * receives every packet from the link, records each new LOG_ENTRY by id under a lock, and adds its
 * row on the UI thread. DownloadChecked saves the ticked logs one at a time on a worker task
 * through LogDownloadController, passing this form as the progress reporter. Progress text is only
 * stored by UpdateStatus, and a 250 ms timer copies it to the label. Cancel raises Aborted, which
 * stops the batch before its next log.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DarkUI.Controls;
using DarkUI.Docking;
using DarkUI.Forms;
using static MAVLink;

namespace torsaFen.Forms
{
    /// <summary>
    /// The vehicle's log files: "Refresh" asks for the list (LOG_REQUEST_LIST, answered with LOG_ENTRY), "Download"
    /// fetches the ticked logs one after the other through LogDownloadController into Settings LogDir, and
    /// "Cancel" stops the running download.
    /// </summary>
    public class LogDownload : DarkDocument, Utilities.IProgressReporterDialog
    {
        readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true, BackColor = Color.FromArgb(69, 73, 74), ForeColor = Color.FromArgb(220, 220, 220) };
        readonly DarkLabel _status = new DarkLabel { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        readonly DarkButton _refresh = new DarkButton { Text = "Refresh", Dock = DockStyle.Left, Width = 100 };
        readonly DarkButton _download = new DarkButton { Text = "Download", Dock = DockStyle.Left, Width = 100 };
        readonly DarkButton _cancel = new DarkButton { Text = "Cancel", Dock = DockStyle.Left, Width = 100, Enabled = false };
        /// <summary>
        /// These are the listed entries keyed by log id. Access is locked because OnPacket fills
        /// the dictionary from the packet thread while the UI clears it and reads sizes.
        /// </summary>
        readonly Dictionary<ushort, mavlink_log_entry_t> _entries = new Dictionary<ushort, mavlink_log_entry_t>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so it may touch the label that worker
        /// threads must not touch.
        /// </summary>
        readonly Timer _statusTimer = new Timer { Interval = 250 };
        /// <summary>
        /// Any thread writes this field and only the timer reads it, so the label lags by at most
        /// one tick.
        /// </summary>
        string _statusText = "";

        public event EventHandler Aborted;

        public LogDownload()
        {
            DockText = "Log download";
            Padding = new Padding(5);
            _list.Columns.Add("Log", 60);
            _list.Columns.Add("Date", 160);
            _list.Columns.Add("Size (kB)", 100);
            var buttons = new Panel { Dock = DockStyle.Top, Height = 32, Padding = new Padding(0, 0, 0, 4) };
            buttons.Controls.Add(_status);
            buttons.Controls.Add(_cancel);
            buttons.Controls.Add(_download);
            buttons.Controls.Add(_refresh);
            Controls.Add(_list);
            Controls.Add(buttons);

            _refresh.Click += (s, e) => RequestList();
            _download.Click += (s, e) => DownloadChecked();
            // Aborted's handlers include the flag that DownloadChecked adds for the length of a
            // download.
            _cancel.Click += (s, e) => Aborted?.Invoke(this, EventArgs.Empty);
            _statusTimer.Tick += (s, e) => _status.Text = _statusText;
            _statusTimer.Start();
            // The packet handler is removed again on Disposed, so a closed window stops receiving
            // link packets.
            MainView.MavInterface.MAV.OnPacketReceived += OnPacket;
            Disposed += (s, e) =>
            {
                _statusTimer.Dispose();
                MainView.MavInterface.MAV.OnPacketReceived -= OnPacket;
            };
            // The first request waits for the handle because OnPacket's BeginInvokeIfRequired
            // needs one to post rows.
            HandleCreated += (s, e) => RequestList();
        }

        /// <summary>Shows a progress line; called often from the download thread, so it is only stored here.</summary>
        public void UpdateStatus(string status)
        {
            // Assigning a string reference is a single write, so no lock is needed for the timer
            // to read it.
            _statusText = status;
        }

        void RequestList()
        {
            if (!MainView.MavInterface.BaseStream.IsOpen)
            {
                UpdateStatus("Please connect first.");
                return;
            }
            // Both the dictionary and the rows are cleared so that every entry in the new reply is
            // added again rather than dropped as a duplicate.
            lock (_entries) _entries.Clear();
            _list.Items.Clear();
            UpdateStatus("Asking the vehicle for its logs...");
            MainView.MavInterface.generatePacket((int)MAVLINK_MSG_ID.LOG_REQUEST_LIST, new mavlink_log_request_list_t
            {
                target_system = MainView.MavInterface.MAV.sysid,
                target_component = MainView.MavInterface.MAV.compid,
                start = 0,
                end = 0xffff
            });
        }

        void OnPacket(object sender, MAVLinkMessage message)
        {
            if (message.msgid != (uint)MAVLINK_MSG_ID.LOG_ENTRY) return;
            var entry = message.ToStructure<mavlink_log_entry_t>();
            // A LOG_ENTRY with num_logs 0 is the vehicle's way of saying it has no logs at all.
            if (entry.num_logs == 0)
            {
                UpdateStatus("The vehicle has no logs.");
                return;
            }
            lock (_entries)
            {
                // Repeated entries, such as after a second Refresh reply, are ignored and the
                // first copy is kept.
                if (_entries.ContainsKey(entry.id)) return;
                _entries[entry.id] = entry;
            }
            this.BeginInvokeIfRequired(() =>
            {
                // time_utc is in seconds since the Unix epoch, and 0 means the vehicle had no
                // clock, shown as "-".
                string date = entry.time_utc == 0 ? "-" : new DateTime(1970, 1, 1).AddSeconds(entry.time_utc).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
                // The size is shown in kB, so 2048 bytes appears as "2.0". Tag keeps the id that
                // DownloadChecked reads back.
                _list.Items.Add(new ListViewItem(new[] { entry.id.ToString(), date, (entry.size / 1024.0).ToString("0.0") }) { Tag = entry.id });
                UpdateStatus(_entries.Count + " of " + entry.num_logs + " logs listed.");
            });
        }

        async void DownloadChecked()
        {
            // Ids are collected before any await, so ticking boxes during a download does not
            // change the batch.
            var ids = _list.CheckedItems.Cast<ListViewItem>().Select(i => (ushort)i.Tag).ToList();
            if (ids.Count == 0)
            {
                UpdateStatus("Tick the logs to download.");
                return;
            }
            // The download is refused while the vehicle is armed.
            if (MainView.MavInterface.MAV.cs.IsVehicleArmed)
            {
                DarkMessageBox.ShowWarning("Logs cannot be downloaded while the vehicle is armed.", "Log download", DarkDialogButton.Ok);
                return;
            }
            string folder = Utilities.Settings.Instance.LogDir;
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(folder);
            bool aborted = false;
            // The flag belongs to this run only; the handler is removed in finally on every exit
            // path.
            EventHandler onAbort = (s, e) => aborted = true;
            Aborted += onAbort;
            _refresh.Enabled = _download.Enabled = false;
            _cancel.Enabled = true;
            MainView.LogIsDownloading = true;
            try
            {
                foreach (ushort id in ids)
                {
                    // Cancel takes effect between logs. A log that has already started runs until
                    // DownloadToFile returns.
                    if (aborted) break;
                    uint size;
                    // The size comes from the listed entry and is passed to the controller along
                    // with the id.
                    lock (_entries) size = _entries[id].size;
                    string file = Path.Combine(folder, "vehicle-log-" + id + ".bin");
                    // Each log gets its own controller on a worker task. The await resumes on the
                    // UI thread, so the button changes in finally run there.
                    await Task.Run(() => new LogDownloadController(MainView.MavInterface).DownloadToFile(this, id, file, size));
                }
                UpdateStatus(aborted ? "Download cancelled." : "Downloaded to " + folder);
            }
            catch (Exception ex)
            {
                MainView.log.Error("Log download failed", ex);
                UpdateStatus("Download failed: " + ex.Message);
            }
            finally
            {
                MainView.LogIsDownloading = false;
                Aborted -= onAbort;
                _refresh.Enabled = _download.Enabled = true;
                _cancel.Enabled = false;
            }
        }
    }
}
