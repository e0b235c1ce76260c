using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using DarkUI.Controls;
using DarkUI.Docking;
using DarkUI.Forms;
using DarkUI.Win32;
using DLogger;
using torsaFen.Forms;
using torsaFen.Forms.CustomControls;
using torsaFen.Forms.Dialogs;
using torsaFen.Forms.Docking;
using torsaFen.SeldaTra;
using torsaFen.SeldaTra.Lic;
using torsaFen.ModuleManager;
using torsaFen.MissionStorage;
using GMap.NET;
using GMap.NET.MapProviders;
using MavLinkProtocol;
using FenvaRa;
using Communication;
using Settings = Utilities.Settings;

namespace torsaFen
{
    public class MainView : Form
    {
        private SeldaTra.Lic.License _license;
        public static readonly ILogger log = LogManager.GetLogger();
        /// <summary>
        /// Creates the license object only once. isLicenseValidated reads it, so it must run before
        /// the license check.
        /// </summary>
        void InitLicense()
        {
            if (_license == null) _license = new SeldaTra.Lic.License();
        }

        private bool isLicenseValidated
        {
            get { return _license.IsValidLicense; }
        }

        private static MainView m_mainViewInstance;
        private const string MainFormTitle = "Dranerel GCS";

        public static MainView GetInstance()
        {
            return m_mainViewInstance;
        }
        
        #region Modules

        public static event EventHandler Connected;
        protected virtual void onConnected(EventArgs e)
        {
            EventHandler handler = Connected;
            if (handler != null)
                handler(this, e);
        }

        public static event EventHandler Disconnected;
        protected virtual void onDisconnected(EventArgs e)
        {
            EventHandler handler = Disconnected;
            if (handler != null)
                handler(this, e);
        }

        public static bool AdminPrivilegesGranted
        {
            get
            {
                using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                {
                    var principal = new WindowsPrincipal(identity);
                    return principal.IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
        }
        
        /// <summary>
        /// Closes this instance, then restarts the same executable elevated through the "runas"
        /// verb with "module_manager". The elevated instance then opens the module manager.
        /// </summary>
        public bool ExecuteAsAdmin()
        {
            if (MavInterface.BaseStream.IsOpen)
            {
                if (DarkMessageBox.ShowWarning("UAV is still connected. Exit GCS anyway?", "Exit GCS?", DarkDialogButton.YesNo) == DialogResult.No) return false;
                // Tells MainView_FormClosing the user already confirmed, so Close below does not
                // ask a second time.
                isReloadRequested = true;
            }
                                
            // The program's own file: under Mono the process's main module is the runtime.
            var exeName = System.Reflection.Assembly.GetEntryAssembly().Location;
            // Close runs before the new process starts, so the settings and dock layout are saved
            // first and the new instance reads them.
            Close();
            var process = new Process();
            process.StartInfo.FileName = exeName;
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.Verb = "runas";
            process.StartInfo.Arguments = "module_manager";
            process.Start();
            try
            {
                // Ends this process right away so the two instances do not share the settings and
                // layout files.
                Process.GetCurrentProcess().Kill();
            }
            catch { }
            
            return true;
        }

        #endregion 

        private bool isReloadRequested = false;
        private List<DarkDockContent> _toolWindows = new List<DarkDockContent>();

        public static DateTime isGuidedModeSetTime;

        // Dock Windows
        public static DockMap _dockMap;
        internal static DockTelemetry _dockTelemetry;
        internal static DockAHRS _dockAHRS;
        internal static DockWaypointManager _dockWpManager;
        internal static DockMessages _dockMessages;
        internal static DockElevationPlot _dockElevationPlot;

        /// <summary>
        /// A leading space separates the version from the title.
        /// </summary>
        string getAppVersion() => " " + Application.ProductVersion;

        public MainView(bool startModuleManager = false, bool ignoreLicenseCheck = false)
        {
            InitializeComponent();
            InitLicense();
            
            try
            {
                Settings.Instance.Load();
            }
            catch
            {
                log.Info("There was a problem during restore config.");
            }
            KeyPreview = true;
            // The scroll, drag and resize filters are installed for the whole application, so they
            // also see messages for plugin windows.
            Application.AddMessageFilter(new ControlScrollFilter());
            Application.AddMessageFilter(DockPanel.DockContentDragFilter);
            Application.AddMessageFilter(DockPanel.DockResizeFilter);            
            UnitsConverter = new Utilities.UnitsConverter();
            if (Settings.Instance["Units"] != null)
            {
                switch (Settings.Instance["Units"].ToString())
                {
                    case "METRIC":
                        UnitsConverter.Initialize(Utilities.UNITS_TYPE.METRIC);
                        break;
                    case "IMPERIAL":
                        UnitsConverter.Initialize(Utilities.UNITS_TYPE.IMPERIAL);
                        break;
                }
            }

            // Initialize dock windows
            _dockAHRS = new DockAHRS();
            _dockTelemetry = new DockTelemetry();
            _dockMessages = new DockMessages();
            _dockMap = new DockMap();
            _dockElevationPlot = new DockElevationPlot();
            _dockWpManager = new DockWaypointManager();

            // _toolWindows is the lookup list for layout restore by SerializationKey and for
            // theming. A panel missing from it is dropped from a saved layout.
            _toolWindows.Add(_dockAHRS);
            _toolWindows.Add(_dockTelemetry);
            _toolWindows.Add(_dockMessages);
            _toolWindows.Add(_dockElevationPlot);
            _toolWindows.Add(_dockWpManager);
            _toolWindows.Add(_dockMap);
            InitUI(true);
            HookEvents();
            HookEventsTopActions();
            InitializeSafetyTimer(500);
            StartSafetyTimer();
            // The static instance is published before plugins load, so plugin RunOnStart code can
            // reach the main view through GetInstance.
            MainView.m_mainViewInstance = this;
            
            try
            {
                // A failure while reading plugins, including a bad dockpanel.config read by
                // GetSerializationKeysFromConfig, skips the remaining plugins but does not stop
                // startup.
                ReadPlugins();
            }
            catch { }
            // Order matters here. ReadPlugins adds widget panels to _toolWindows before the menu
            // and layout are built. RestoreDockLayout can only place panels that are already in
            // that list. BuildWindowMenu then syncs the check marks with the restored layout.
            InitWindowMenu();
            RestoreDockLayout();
            BuildWindowMenu();
            // Applies the network state read in HookEvents to the map cache mode.
            ToggleMapCacheMode();
                      
            
            if (!ignoreLicenseCheck)
            {
                bool isLicValid = false;
                bool isLicValidationError = false;
                try
                {
                    isLicValid = LicenseValidator.Instance().Validate(_license.GetGuid());
                }
                catch
                {
                    isLicValidationError = true;
                }

                // The local license state is checked first. If no valid local license exists the
                // activation form is shown whatever the server said.
                if (!isLicenseValidated)
                {
                    ShowActivationForm();
                } else if (!isLicValidationError && !isLicValid)
                {
                    LicenseValidator.Instance().RemoveRegistryEntry(_license.GetGuid());
                    ShowActivationForm();
                }
            }

            if (startModuleManager) CreateActivateDocument(new ModuleManagerUI(), "ModuleManagerUI");

            // The first power plan in the list is activated while the GCS runs. The plan that was
            // active at start is restored when the form closes.
            IPowerManager powerManager = PowerManagerProvider.CreatePowerManager();
            PowerPlan plan = powerManager.GetCurrentPlan();
            List<PowerPlan> powerPlans = powerManager.GetPlans();
            if(powerPlans.Count > 0)
            {
                if (powerPlans[0] != null)
                {
                    powerManager.SetActive(powerPlans[0]);
                }
            }

            // This handler is added in the constructor, after the designer wired
            // MainView_FormClosing, so it runs after the close prompt; a cancelled close keeps
            // the plan set above.
            FormClosing += (sender, e) =>
            {
                if(plan != null && !e.Cancel)
                    powerManager.SetActive(plan);
            };
        }

        private void ShowActivationForm()
        {
            // The main window stays disabled while the activation form is open. Nothing in this
            // class enables it again.
            Enabled = false;
            LicenseForm licenseForm = new LicenseForm(_license.GetGuid())
            {
                TopMost = true,
                StartPosition = FormStartPosition.CenterScreen,
                FormBorderStyle = FormBorderStyle.None
            };
            licenseForm.Show();
        }

        public static MAVLinkInterface MavInterface
        {
            get { return _mavInterface; }
            set
            {
                // Assigning the same instance does nothing.
                if (_mavInterface == value) return;
                _mavInterface = value;
            }
        }

        public bool IsConnected
        {
            get
            {
                return MavInterface.BaseStream.IsOpen;
            }
        }

        public static bool MissionLocked { get; set; }

        public void InitUI(bool mode_dark = true)
        {
            Text = MainFormTitle + getAppVersion();
            if(UnitsConverter.GetUnitsType != Utilities.UNITS_TYPE.METRIC)
                Text += " imperial units";

            log.Info(string.Format("GCS Application version {0} started at {1}", Text, DateTime.Now));
            try
            {
                // set the size
                if (Settings.Instance["MainWidth"] != null)
                    Width = Settings.Instance.GetInt32("MainWidth");
                else
                    Width = 1024;
                if (Settings.Instance["MainHeight"] != null)
                    Height = Settings.Instance.GetInt32("MainHeight");
                else
                    Height = 768;

                // make sure it does not open off screen
                if (Settings.Instance["MainLocX"] != null && Settings.Instance["MainLocY"] != null)
                {
                    int yoffset = 0;

                    // Reads the "WindowState" key before the null check further down. If that key
                    // is absent this throws, and the outer catch logs it.
                    if (Settings.Instance["WindowState"].Contains("Maximized")) yoffset = 8; // window frame size

                    int locX = Settings.Instance.GetInt32("MainLocX");
                    int locY = Settings.Instance.GetInt32("MainLocY");

                    foreach (Screen screen in Screen.AllScreens)
                    {
                        // A maximized window is stored with a location pushed outward by the
                        // frame, e.g. (-8, -8). Shifting the point 8 px toward the origin tests
                        // (0, 0), so the saved position is still found on that screen.
                        // Non-maximized windows use an offset of zero.
                        if (screen.Bounds.Contains(new Point(locX - (Math.Sign(locX) * yoffset),
                            locY - (Math.Sign(locY) * yoffset))))
                        {
                            // The saved location is applied only if it lies on a connected screen.
                            // Otherwise Windows places the form, so a monitor that has been
                            // unplugged cannot leave it off screen.
                            StartPosition = FormStartPosition.Manual;
                            Location = new Point(locX, locY);
                            break;
                        }
                    }
                }

                if (Settings.Instance["WindowState"] != null)
                {
                    if (Settings.Instance["WindowState"].Contains("Maximized"))
                        WindowState = FormWindowState.Maximized;
                }
            }
            catch (Exception ex)
            {
                log.Error("GCS crashed at InitUI", ex);
            }

            if (Settings.Instance["maplast_lat"] != null && Settings.Instance["maplast_lng"] != null)
            {
                try
                {
                    _dockMap.MainMap.Position = new PointLatLng(Settings.Instance.GetDouble("maplast_lat"),
                        Settings.Instance.GetDouble("maplast_lng"));
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    _dockMap.MainMap.Position = new PointLatLng(51.05269146237120000, 10.32714843750000000);
                }
                catch
                {

                }
            }

            // Zoom 7 is the default when no zoom was saved.
            if (Settings.Instance["maplast_zoom"] != null)
                _dockMap.MainMap.Zoom = Settings.Instance.GetFloat("maplast_zoom");
            else
                _dockMap.MainMap.Zoom = 7;

            // A missing or empty port name falls back to "AUTO".
            if (!string.IsNullOrEmpty(Settings.Instance["PortName"]))
                CMB_ConnectionDropDown.Text = Settings.Instance["PortName"];
            else
                CMB_ConnectionDropDown.Text = "AUTO";

            //Force set Night colors as default
            ColorTheme theme = new ColorTheme();
            theme.Theme = ColorTheme.ColorScheme.Night;
            theme.ApplyTheme(Controls);

            foreach (DarkDockContent dockContent in _toolWindows)
                theme.ApplyTheme(dockContent.Controls);
        }

        /// <summary>
        /// No saved layout gives no keys. Throws if dockpanel.config is unreadable; in the
        /// constructor this aborts ReadPlugins through its empty catch.
        /// </summary>
        List<string> GetSerializationKeysFromConfig()
        {
            string userAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string dirPath = userAppDataPath + Path.DirectorySeparatorChar + "torsaFen" + Path.DirectorySeparatorChar;
            string filename = Path.Combine(dirPath, "dockpanel.config");
            if (!File.Exists(filename)) return new List<string>();
            DockPanelState state = SerializerHelper.Deserialize<DockPanelState>(filename);
            
            List<string> keys = new List<string>();
            foreach (DockRegionState region in state.Regions)
                foreach (DockGroupState groupState in region.Groups)
                    keys.AddRange(groupState.Contents.ToArray());
            return keys;
        }

        void RestoreDockLayout()
        {
            string userAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string dirPath = userAppDataPath + Path.DirectorySeparatorChar + "torsaFen" + Path.DirectorySeparatorChar;
            string filename = Path.Combine(dirPath, "dockpanel.config");
            string defaultLayout = Environment.CurrentDirectory + Path.DirectorySeparatorChar + @"xml_definitions" + Path.DirectorySeparatorChar + "defaultLayout.xml";


            // The user's saved layout is tried first, then the shipped default, then the
            // hard-coded arrangement below.
            if (!DeserializeDockPanel(filename))
            {
                if (!DeserializeDockPanel(defaultLayout))
                {
                    _dockAHRS.DefaultDockArea = DarkUI.Docking.DarkDockArea.Left;
                    _dockTelemetry.DefaultDockArea = DarkUI.Docking.DarkDockArea.Left;
                    _dockMessages.DefaultDockArea = DarkUI.Docking.DarkDockArea.Left;
                    _dockWpManager.DefaultDockArea = DarkUI.Docking.DarkDockArea.Right;
                    _dockElevationPlot.DefaultDockArea = DarkUI.Docking.DarkDockArea.Bottom;
                    foreach (DarkDockContent dockContent in _toolWindows)
                        DockPanel.AddContent(dockContent, DarkDockArea.None);
                    // The indexes follow the region order inside DockPanel.Controls: 1 is sized as
                    // the bottom region, 2 and 3 as the side regions.
                    DockPanel.Controls[1].Height = 230;
                    DockPanel.Controls[2].Width = 325;
                    DockPanel.Controls[3].Width = 245;

                    foreach (DarkDockContent dockContent in _toolWindows)
                    {
                        // Panels that declare no minimum size get 300×300. The others start at
                        // their minimum.
                        if (dockContent.MinimumSize.Width == 0)
                            dockContent.Parent.Size = new Size(300, 300);
                        else
                            dockContent.Parent.Size = dockContent.MinimumSize;
                    }
                }
            }
        }

        bool isFullscreen = false;

        void ReadPlugins()
        {
            // Pending plugin removals run before extractions, and both run before loading, so a
            // plugin that is being replaced is never loaded in its old form.
            PluginLoader.DeletePendingPlugins(AdminPrivilegesGranted);
            PluginLoader.ExtractPendingPlugins(AdminPrivilegesGranted);
            ICollection<IPlugin> plugins = PluginLoader.LoadPlugins("Plugins");
            if (plugins == null) return;

            ToolStripDropDownButton tsMenu = new ToolStripDropDownButton()
            {
                Name = "Plugins",
                Alignment = ToolStripItemAlignment.Left,
                Text = "Plugins"
            };
                        
            // The keys of the saved layout decide which widget menu items start checked. Widgets
            // found there are restored as docked.
            List<String> KeysFromConfig = GetSerializationKeysFromConfig();

            foreach (IPlugin plugin in plugins)
            {
                try
                {
                    plugin.RunOnStart();
                    // Each plugin gets its own close hook, so RunOnClose runs once per loaded
                    // plugin when the form closes.
                    FormClosing += (sender, e) =>
                    {
                        plugin.RunOnClose();
                    };

                    if (plugin.MenuPath.Length > 0)
                    {
                        ToolStripMenuItem newItem = new ToolStripMenuItem(plugin.Name);
                        // The dock serialization key comes from the plugin name, e.g. "Flight
                        // Timer" gives "PG_Flight_Timer". Renaming a plugin loses its saved dock
                        // position.
                        String serializationKey = "PG_" + plugin.Name.Replace(" ","_");

                        newItem.Click += (sender, e) =>
                        {
                            // Run is called only when the item is being switched on. Switching it
                            // off goes straight to the close search below.
                            if (!newItem.Checked)
                                plugin.Run();

                            if (plugin.pluginUI != null)
                            {
                                plugin.pluginUI.SerializationKey = serializationKey;
                                plugin.pluginUI.DockText = plugin.Name;

                                // Searches every dock region and group for a tool window with this
                                // plugin's key. If one is found, the click closes it and unchecks
                                // the item. Otherwise the panel is added.
                                for (int i = 0; i < DockPanel.Controls.Count; i++)
                                {
                                    foreach (Control ctrl in DockPanel.Controls[i].Controls)
                                    {
                                        if (ctrl is DarkDockGroup)
                                        {
                                            foreach (object obj in ctrl.Controls)
                                            {
                                                if (obj is DarkUI.Docking.DarkToolWindow)
                                                    if ((obj as DarkToolWindow).SerializationKey == plugin.pluginUI.SerializationKey)
                                                    {
                                                        (obj as DarkToolWindow).Close();
                                                        (sender as ToolStripMenuItem).Checked = false;
                                                        return;
                                                    }
                                            }
                                        }
                                    }
                                }
                                DockPanel.AddContent(plugin.pluginUI, DarkDockArea.None);
                                (sender as ToolStripMenuItem).Checked = DockPanel.ContainsContent(plugin.pluginUI);
                                // A new handler is added on every open, so closing a window that
                                // was opened several times clears the check mark once per open.
                                plugin.pluginUI.WindowClosed += (UI_sender, UI_e) =>
                                {
                                    newItem.Checked = false;
                                };
                            }
                        };

                        if (plugin.isWidget)
                        {

                            // Widget plugins are run at startup so their panel exists before
                            // RestoreDockLayout, which is called after ReadPlugins.
                            if (plugin.pluginUI == null)
                                plugin.Run();

                            if (plugin.pluginUI != null)
                            {
                                plugin.pluginUI.SerializationKey = serializationKey;
                                plugin.pluginUI.DockText = plugin.Name;
                                _toolWindows.Add(plugin.pluginUI);
                                if (KeysFromConfig.Contains(serializationKey))
                                    newItem.Checked = true;
                            }
                        }

                        // A path with a "/" goes under the top-level drop-down named by its first
                        // segment only. That drop-down is created when missing. Deeper segments
                        // are not used.
                        if (plugin.MenuPath.Split('/').Length > 1)
                        {
                            string[] levels = plugin.MenuPath.Split('/');
                            bool isFound = false;

                            foreach (object item in TopMenuToolStrip.Items)
                            {
                                if (item is ToolStripDropDownButton)
                                {
                                    if ((item as ToolStripDropDownButton).Text.Equals(levels[0]))
                                    {
                                        isFound = true;
                                        ToolStripDropDownButton tsItem = item as ToolStripDropDownButton;
                                        tsItem.DropDownItems.Add(newItem);
                                        break;
                                    }
                                }
                            }
                            if(!isFound)
                            {
                                ToolStripDropDownButton tsItem = new ToolStripDropDownButton { Text = levels[0] };
                                tsItem.DropDownItems.Add(newItem);
                                TopMenuToolStrip.Items.Add(tsItem);
                            }
                        }
                        else
                        {
                            // A path without "/" groups the item under the "Plugins" menu, with
                            // one submenu per distinct MenuPath.
                            ToolStripMenuItem rootItem = null;

                            foreach (ToolStripMenuItem item in tsMenu.DropDownItems)
                            {
                                if (item.Text == plugin.MenuPath)
                                    rootItem = item;
                            }

                            if (rootItem == null)
                            {
                                rootItem = new ToolStripMenuItem()
                                {
                                    Name = plugin.MenuPath,
                                    Alignment = ToolStripItemAlignment.Left,
                                    Text = plugin.MenuPath
                                };
                                tsMenu.DropDownItems.Add(rootItem);
                            }

                            rootItem.DropDownItems.Add(newItem);
                            
                        }

                        if (tsMenu.DropDownItems.Count > 0)
                            TopMenuToolStrip.Items.Add(tsMenu);

                    }
                }
                catch(Exception ex)
                {
                    // A failing plugin is logged and skipped. Menu items it had already added stay
                    // in place.
                    log.Error("Plugin " + plugin.Name +" was not loaded, skipped", ex);
                }

            }
        }

        void SerializeDockPanel(string filename)
        {
            DockPanelState state = DockPanel.GetDockPanelState();

            SerializerHelper.Serialize(state, filename);
        }
                
        /// <summary>
        /// Returns false when the file is missing, or when reading or restoring throws. The caller
        /// then tries the next layout source.
        /// </summary>
        bool DeserializeDockPanel(string filename)
        {
            if (File.Exists(filename))
            {
                try
                {
                    DockPanelState state = SerializerHelper.Deserialize<DockPanelState>(filename);
                    DockPanel.RestoreDockPanelState(state, GetContentBySerializationKey);
                    for (int i=0;i < DockPanel.Controls.Count;i++)
                    {
                        // Regions saved on a larger screen are shrunk back to the default sizes,
                        // 325 wide and 230 high, so they cannot exceed the panel.
                        if(DockPanel.Controls[i].Width > DockPanel.Width)
                            DockPanel.Controls[i].Width = 325;
                        if (DockPanel.Controls[i].Height > DockPanel.Height)
                            DockPanel.Controls[i].Height = 230;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    log.Warning("Deserialize dock panel failed.", ex);
                    return false;
                }
            }
            return false;
        }

        DarkDockContent GetContentBySerializationKey(string key)
        {
            // Returns null for a key that no current panel has, e.g. a plugin that was removed.
            return _toolWindows.Find(x => x.SerializationKey == key);
        }

        Thread deviceManagerThread;
        bool deviceManagerThreadRun = false;
        /// <summary>
        /// A background thread, so it never keeps the process alive. It stops only through
        /// deviceManagerThreadRun.
        /// </summary>
        void StartDeviceManager()
        {
            deviceManagerThread = new Thread(DeviceManager)
            {
                IsBackground = true,
                Priority = ThreadPriority.Lowest,
                Name = "Device Manager Thread"
            };
            deviceManagerThreadRun = true;
            deviceManagerThread.Start();
        }

        private struct ConnectionConfig
        {
            public string Name;
            public string Address;
            public string Port;
            public string Key;
            public string SystemID;
        }

        List<ConnectionConfig> ConnectionConfigs = new List<ConnectionConfig>();

        /// <summary>
        /// Any parse error leaves the fields read so far and "" for the rest. The caller then drops
        /// a config without a name, address or port.
        /// </summary>
        ConnectionConfig getConnectionConfig(string full_path)
        {
            ConnectionConfig cfg;
            cfg.Name = "";
            cfg.Address = "";
            cfg.Port = "";
            cfg.Key = "";
            cfg.SystemID = "";
            using (XmlReader reader = XmlReader.Create(full_path))
            {
                try
                {
                    while (reader.Read())
                    {
                        // loop
                        if (reader.IsStartElement())
                        {
                            // Element names are matched by substring and in this order, so an
                            // element whose name contains "name" is taken as the name before any
                            // later test is tried.
                            if (reader.Name.Contains("name"))
                            {
                                // Moves to the element's text node. An empty element yields the
                                // value of whatever node comes next.
                                reader.Read();
                                cfg.Name = reader.Value;
                            }
                            else
                            if (reader.Name.Contains("address"))
                            {
                                reader.Read();
                                cfg.Address = reader.Value;
                            }
                            else
                            if (reader.Name.Contains("port"))
                            {
                                reader.Read();
                                cfg.Port = reader.Value;
                            }
                            else
                            if (reader.Name.Contains("key"))
                            {
                                reader.Read();
                                cfg.Key = reader.Value;
                            }
                            else
                            if (reader.Name.Contains("systemid"))
                            {
                                reader.Read();
                                cfg.SystemID = reader.Value;
                            }
                        }

                        // end reading
                        if (reader.EOF)
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            return cfg;
        }

        void saveConnectionConfig(string filename, ConnectionConfig config)
        {
            string userAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string dirPath = userAppDataPath + Path.DirectorySeparatorChar + "torsaFen" + Path.DirectorySeparatorChar;
            string full_path = Path.Combine(dirPath, filename);
            using (XmlWriter writer = XmlWriter.Create(full_path))
            {
                writer.WriteStartElement("uav");
                writer.WriteElementString("name", config.Name);
                writer.WriteElementString("address", config.Address);
                writer.WriteElementString("port", config.Port);
                // The key element is written only when a key exists. On reading, the field then
                // stays "".
                if(config.Key.Length>0)
                    writer.WriteElementString("key", config.Key);
                writer.WriteElementString("systemid", config.SystemID);
                writer.WriteEndElement();
                writer.Flush();
            }
        }
        
        void GetConnectionConfigs()
        {
            string userAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string dirPath = userAppDataPath + Path.DirectorySeparatorChar + "torsaFen" + Path.DirectorySeparatorChar;
            // Throws if the torsaFen folder does not exist. RebuildConnectionMenu catches and logs
            // it.
            string[] files = Directory.GetFiles(dirPath, "*.uav", SearchOption.TopDirectoryOnly);
            ConnectionConfigs.Clear();

            foreach (string filename in files)
            {
                string full_path = Path.Combine(dirPath, filename);

                if (!File.Exists(full_path))
                {
                    continue;
                }
                long len = new System.IO.FileInfo(full_path).Length;
                if (len == 0) continue;
                ConnectionConfig cfg = getConnectionConfig(full_path);
                // Only configs with a name, address and port are offered. Empty files are skipped
                // before parsing.
                if (cfg.Name.Length > 0 && cfg.Address.Length > 0 && cfg.Port.Length > 0)
                {
                    ConnectionConfigs.Add(cfg);
                }
            }
        }
                
        /// <summary>
        /// Polls once a second. It keeps the port menu in step with plugged and unplugged serial
        /// devices and locks the selection while connected.
        /// </summary>
        void DeviceManager()
        {
            while (deviceManagerThreadRun)
            {
                if (!IsConnected)
                {
                    try
                    {
                        // BeginInvoke throws until the window handle exists, and this thread
                        // starts from the constructor.
                        if (this.Created)
                        {
                            this.BeginInvoke((MethodInvoker)(() => {
                                CMB_ConnectionDropDown.Enabled = true;
                            }));
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Warning("Can't invoke CMB_SerialPort", ex);
                    }
                    RebuildConnectionMenu();
                }
                else
                {
                    try
                    {
                        this.BeginInvoke((MethodInvoker)(() => {
                            CMB_ConnectionDropDown.Enabled = false;
                        }));
                    }
                    catch (Exception ex)
                    {
                        log.Warning("Can't invoke CMB_SerialPort in thread", ex);
                    }
                }

                Thread.Sleep(1000);
            }
        }

        public static event EventHandler ColorModeSwitched;
        protected virtual void OnColorModeSwitched(EventArgs e)
        {
            EventHandler handler = ColorModeSwitched;
            if (handler != null)
            {
                handler(this, e);
            }
            try
            {
                ApplyThemeToConnectionMenu();   
            } catch
            {
                log.Error("Rebuild connection menu on theme change is failed");
            }
        }

        void ApplyThemeToConnectionMenu()
        {
            foreach (var dropDownItem in CMB_ConnectionDropDown.DropDownItems)
            {
                if (dropDownItem is ToolStripDropDownButton)
                {
                    var item = dropDownItem as ToolStripDropDownButton;

                    // Night mode gives black text on connection items and day mode gives white.
                    if (!isDayMode)
                        item.ForeColor = Color.Black;
                    else
                        item.ForeColor = Color.White;

                    item.Invalidate();
                }
            }
        }

        void RebuildConnectionMenu(bool forceRebuild=false)
        {
            try
            {
                string userAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string dirPath = userAppDataPath + Path.DirectorySeparatorChar + "torsaFen" + Path.DirectorySeparatorChar;
                string[] files = Directory.GetFiles(dirPath, "*.uav", SearchOption.TopDirectoryOnly);

                // Reloads the .uav configs only when the number of files on disk differs from the
                // number loaded. An edited file with the same count is not reread here.
                if (files.Length != ConnectionConfigs.Count)
                {
                    GetConnectionConfigs();
                }

                string[] deviceList = Communication.CommSerial.GetPortNames();
                // The expected item count is one "AUTO" item, one separator, one "Add new..."
                // item, one per serial port and one per saved UDP config. For example 2 ports and
                // 1 config expect 6 items. The menu is rebuilt only when the count differs or a
                // rebuild is forced.
                if (CMB_ConnectionDropDown.DropDownItems.Count != deviceList.Length+3 + ConnectionConfigs.Count || forceRebuild)
                {
                    if (this.Created)
                    {
                        // Rebuilding runs on the UI thread because this method is called from the
                        // device manager thread. It is skipped until the form handle exists.
                        this.BeginInvoke((MethodInvoker)(() => {
                            CMB_ConnectionDropDown.DropDownItems.Clear();
                            // The "AUTO" text is matched literally in BTN_Connect_Click and in
                            // InitUI, so the wording must stay in step with those places.
                            AddConnectionToDropDown("AUTO");
                            foreach (string devicename in Communication.CommSerial.GetPortNames())
                            {
                                AddConnectionToDropDown(devicename, Properties.Resources.radioTelemetry);
                            }
                            CMB_ConnectionDropDown.DropDownItems.Add(new ToolStripSeparator());
                            foreach (ConnectionConfig cfg in ConnectionConfigs)
                            {
                                AddConnectionToDropDown(cfg.Name, Properties.Resources.lte_telemetry);
                            }
                            // "Add new..." is matched literally in doConnect to start the
                            // new-UDP-connection dialog.
                            AddConnectionToDropDown("Add new...");
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Crashed at usb plug-unplug moment", ex);
            }
        }

        private void AddConnectionToDropDown(string text, Bitmap image=null)
        {
            CMB_ConnectionDropDown.DropDownItems.Add(
                new ToolStripDropDownButton(text, image, new EventHandler(delegate (object sender, EventArgs e)
                {
                    CMB_ConnectionDropDown.Text = (sender as ToolStripDropDownButton).Text;
                })) {
                    ShowDropDownArrow = false,
                    ImageAlign = ContentAlignment.MiddleLeft,
                    TextImageRelation = TextImageRelation.ImageBeforeText,
                    Height = 30,
                }
            );
        }

        void StopDeviceManager()
        {
            deviceManagerThreadRun = false;
        }

        void HookEvents()
        {            
            // Dockpanel events
            DockPanel.ContentAdded += (sender, e) =>
            {
                BuildWindowMenu();
            };
            DockPanel.ContentRemoved += (sender, e) =>
            {
                BuildWindowMenu();
            };
            
            // Blocks the constructor until the pings in GetIsNetworkAvailable return.
            isNetworkAvailable = GetIsNetworkAvailable();
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);

            // thread safe winforms events
            StartDeviceManager();
            this.KeyPreview = true;
            this.KeyDown += new KeyEventHandler(ParseHotkeyAction);
            
            // Connected and Disconnected are raised from the connect button's text changes. They
            // fire on every change of that text, not on link events.
            BTN_Connect.TextChanged += (sender, e) =>
            {
                if (IsConnected)
                    onConnected(EventArgs.Empty);
                else
                    onDisconnected(EventArgs.Empty);
            };
        }

        /// <summary>
        /// Any exception, e.g. a name that cannot be resolved, counts as offline.
        /// </summary>
        private bool GetIsNetworkAvailable()
        {
            try
            {
                var ping = new Ping();
                var buffer = new byte[32];
                var options = new PingOptions();
                // The three hosts come from the OnlineCheckHosts setting (comma-separated).
                string[] hosts = (Settings.Instance["OnlineCheckHosts"] ?? "google.com,youtube.com,8.8.8.8").Split(',');

                // Treated as online if any of the three pings succeeds. Evaluation stops at the
                // first success, and each ping waits up to 1000 ms, so a fully offline check
                // blocks for about 3 s on the calling thread.
                return !(ping.Send(hosts[0], 1000, buffer, options).Status != IPStatus.Success &&
                    ping.Send(hosts[1], 1000, buffer, options).Status != IPStatus.Success) ||
                    ping.Send(hosts[2], 1000, buffer, options).Status == IPStatus.Success;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Wired to NetworkAddressChanged, which fires on a thread-pool thread. This is why
        /// ToggleMapCacheMode marshals its icon updates with BeginInvoke once the form exists.
        /// </summary>
        private void NetworkChange_NetworkAvailabilityChanged(object sender, EventArgs e)
        {
            isNetworkAvailable = GetIsNetworkAvailable();
            ToggleMapCacheMode();
        }

        /// <summary>
        /// Online means tiles come from the server and are cached. Offline means the local cache is
        /// used only. The map is reloaded only once its handle exists, because this also runs from
        /// the constructor.
        /// </summary>
        protected void ToggleMapCacheMode()
        {
            if (isNetworkAvailable)
            {
                GMaps.Instance.Mode = AccessMode.ServerAndCache;
                if (_dockMap.IsHandleCreated)
                    _dockMap.MainMap.ReloadMap();
                try
                {
                    if (this.Created)
                    {
                        this.BeginInvoke((MethodInvoker)(() =>
                        {
                            BTN_NetworkStatus.Image = Properties.Resources.online;
                            BTN_NetworkStatus.ToolTipText = "Online";
                        }));
                    }
                    else
                    {
                        BTN_NetworkStatus.Image = Properties.Resources.online;
                        BTN_NetworkStatus.ToolTipText = "Online";
                    }
                }
                catch
                {
                    log.Warning("Crashed on networkstatus icons switch");
                }
            }
            else
            {
                //Check for Filesystem provider
                if (_dockMap.MainMap.MapProvider is FileSystemMapProvider) GMaps.Instance.Mode = AccessMode.ServerOnly;
                else GMaps.Instance.Mode = AccessMode.CacheOnly;
                
                try
                {
                    if (this.Created)
                    {
                        this.BeginInvoke((MethodInvoker)(() =>
                        {
                            BTN_NetworkStatus.Image = Properties.Resources.offline;
                            BTN_NetworkStatus.ToolTipText = "Offline";
                        }));
                    }
                    else
                    {
                        BTN_NetworkStatus.Image = Properties.Resources.offline;
                        BTN_NetworkStatus.ToolTipText = "Offline";
                    }
                }
                catch
                {
                    log.Warning("Crashed on networkstatus icons switch");
                }
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F11)
            {
                ToggleFullScreen();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        void MainView_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Gives the worker threads time to finish a pass before the link state is read below.
            Thread.Sleep(500); //thread safe

            // Closing while connected needs confirmation, unless a reload from ExecuteAsAdmin was
            // already confirmed.
            if (MavInterface.BaseStream.IsOpen && !isReloadRequested)
            {
                if (DarkMessageBox.ShowWarning("UAV is still connected. Exit GCS anyway?", "Exit GCS?", DarkDialogButton.YesNo) == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Both loops stop by flag only. The threads are background threads and are not joined.
            MainLoopThreadRun = false;
            StopDeviceManager();

            // save the config

            string userAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string dirPath = userAppDataPath + Path.DirectorySeparatorChar + "torsaFen" + Path.DirectorySeparatorChar;
            string filename = Path.Combine(dirPath, "dockpanel.config");

            SerializeDockPanel(filename);

            // flush and close telemetry log

            try
            {
                if (MavInterface.logfile != null)
                    MavInterface.logfile.Close();
                MavInterface.logfile = null;
                Logger.StopBackgroundLogger();
            }
            catch
            {
                log.Warning("Crashed on stopping background logger.");
            }

            try
            {
                // The error log is kept only if errors were recorded during this session.
                if (log.GetErrorCount() == 0) log.ClearLog();
            }
            catch
            { }

            GMaps.Instance.CacheOnIdleRead = false;
            GMaps.Instance.BoostCacheEngine = true;

            // These keys are read back by InitUI at the next start. The names must match there.
            Settings.Instance["MainHeight"] = Height.ToString();
            Settings.Instance["MainWidth"] = Width.ToString();
            Settings.Instance["WindowState"] = WindowState.ToString();

            Settings.Instance["MainLocX"] = Location.X.ToString();
            Settings.Instance["MainLocY"] = Location.Y.ToString();
            
            Settings.Instance["maplast_zoom"] = _dockMap.MainMap.Zoom.ToString();
            Settings.Instance["maplast_lat"] = _dockMap.MainMap.Position.Lat.ToString();
            Settings.Instance["maplast_lng"] = _dockMap.MainMap.Position.Lng.ToString();

            // Stores the selected connection, including a UDP config name or "AUTO". InitUI
            // restores it into the drop-down.
            Settings.Instance["PortName"] = CMB_ConnectionDropDown.Text;
            Settings.Instance["ColorTheme"] = isDayMode == false ? "Light" : "Dark";
            Settings.Instance["Units"] = Enum.GetName(typeof(Utilities.UNITS_TYPE), UnitsConverter.GetUnitsType);
            Settings.Instance.Save();
        }

        DateTime heartbeatSend = DateTime.Now;

        DateTime readStreamStart = DateTime.Now;

        private bool MainLoopThreadRun;
        private Thread MainLoopThread;
        
        private async void BTN_Connect_Click(object sender, EventArgs e)
        {
            // if mainloop is already running, det is disconnected, and vis-versa
            if (IsConnected)
            {
                // Clearing the flag ends the main loop on its next pass. The state is reset first,
                // so no stale telemetry is drawn after disconnect.
                MainLoopThreadRun = false;
                MavInterface.MAV.cs.ResetInternals();
                MavInterface.MAV.cs.ResetState();
                MissionLocked = false;
                CMB_ConnectionDropDown.Enabled = true;

                try
                {
                    Logger.StopBackgroundLogger();
                } catch
                {

                }
                // Kill the connection threads
                MavInterface.BaseStream.DtrEnable = false;
                MavInterface.BaseStream.Close();
                MavInterface.Close();
                BTN_Connect.Text = "Connect";


                // Redraws the route without the vehicle and shows the "Not connected" overlay.
                _dockMap.GenerateFlightRoute();
                _dockMap.MainMap.ShowWarningOverlay = true; 
                _dockMap.MainMap.CleanWarningMessages();
                _dockMap.MainMap.PushWarningMessage("Not connected", null);
                _dockMap.MainMap.Invalidate();
            }
            else
            {
                string portname = CMB_ConnectionDropDown.Text;

                // "AUTO" scans the serial ports until one is found or the scan stops running. The
                // port found replaces the selection, so it is saved as PortName on close.
                if (portname.Equals("AUTO"))
                {
                    SerialScan.Scan(false);
                    while (!SerialScan.foundport)
                    {
                        if (SerialScan.running == 0)
                        {
                            break;
                        }
                    }

                    if (SerialScan.portName == null)
                    {
                        DarkMessageBox.ShowWarning("No serial ports were found", "Communication error", DarkDialogButton.Ok);
                        return;
                    }
                    switch (SerialScan.portName.Length)
                    {
                        case 0:
                            DarkMessageBox.ShowWarning("No serial ports were found", "Communication error", DarkDialogButton.Ok);
                            return;
                        default:
                            CMB_ConnectionDropDown.Text = SerialScan.portName;
                            break;
                    }
                }

                // The baud rate is used only by the serial link. UDP links ignore it.
                doConnect(CMB_ConnectionDropDown.Text, "57600");

                // If the open failed, the button keeps "Connect" and no loop or log is started.
                if (!IsConnected) return;

                // setup main loop to run
                if (!MainLoopThreadRun)
                {
                    MainLoopThread = new Thread(mainloop)
                    {
                        IsBackground = true,
                        Priority = ThreadPriority.Normal,
                        Name = "Mainloop Thread"
                    };
                    MainLoopThreadRun = true;
                    MainLoopThread.Start();
                }
                
                // change the button text to disconnect
                BTN_Connect.Text = "Disconnect";
                try { startLoggingSession(); } catch { }

                try
                {
                    _dockMap.ElbeLor.planeoverlay.Routes.Clear();
                    _dockMap.ElbeLor.planetrack.Points.Clear();
                }
                catch (Exception ex)
                {
                    log.Error("Routes clear on BTN_Connect failed.", ex);
                }
                
                try
                {
                    // Parameter requests block, so they run off the UI thread. The progress bar is
                    // updated through the thread-safe helper.
                    await Task.Run(() =>
                    {
                        ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", true);
                        RequestAPData();
                        ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", false);
                    });
                }
                catch
                {
                    MainProgressBar.Visible = false;
                }
                
                // An empty local mission is filled from the vehicle. A local mission that already
                // has waypoints is only flagged dirty, so the blinking upload warning asks the
                // user to sync it.
                if (Mission.WaypointCount == 0)
                {
                    BTN_Download.PerformClick();
                } else
                {
                    Mission.IsDirty = true;
                }
                
                MavInterface.setTrip2ReportFrequency(2, 1, 1);
                MavInterface.sendSystemTime(255, 190);
            }
        }

        /// <summary>
        /// Do connect.
        /// </summary>
        /// <param name="portname">The port to use</param>
        /// <param name="baud">The baud rate to use</param>
        void doConnect(string portname, string baud)
        {
            if (portname == null) return;
            if (portname.Length == 0)
            {
                MessageBox.Show("Please select Port");
                return;
            }
            else
            {
                // Every attempt gets a new interface. Its current state is reset before Open.
                MavInterface = new MAVLinkInterface();

                if (portname.Equals("Add new..."))
                {
                    // The fields of a new UDP config start with system ID "1" and an empty key and
                    // name. Address and port come from the dialogs. Cancelling either dialog ends
                    // the attempt.
                    ConnectionConfig cfg;
                    cfg.Key = "";
                    cfg.Name = "";
                    cfg.SystemID = "1";
                    ValueInputDialog input = new ValueInputDialog("Enter destination IP (127.0.0.1): ", "127.0.0.1", float.MinValue, float.MaxValue, false, false, "Confirm", "Cancel");
                    if(input.Result == DialogResult.OK)
                    {
                        cfg.Address = input.Value;
                    }
                    else return;
                    input = new ValueInputDialog("Enter destination port(14550): ", "14550", float.MinValue, float.MaxValue, true, false, "Confirm", "Cancel");
                    if (input.Result == DialogResult.OK)
                    {
                        cfg.Port = input.Value;
                    }
                    else return;

                    input = new ValueInputDialog("Enter encryption key AES-256 (optional): ", "", float.MinValue, float.MaxValue, false, false, "Confirm", "Skip");
                    if (input.Result == DialogResult.OK)
                    {
                        cfg.Key = input.Value;
                        try
                        {
                            // A key is accepted only as base64 that decodes to exactly 32 bytes,
                            // the AES-256 key size. Anything else ends the attempt with an error.
                            byte[] keyBytes = Convert.FromBase64String(cfg.Key);
                            if (keyBytes.Length != 32)
                                throw new Exception();
                        }
                        catch
                        {
                            DarkMessageBox.ShowError("Wrong AES key length.", "AES key error", DarkDialogButton.Ok);
                            return;
                        }
                    }

                    input = new ValueInputDialog("Enter UAV system ID (default is 1): ", "1", float.MinValue, float.MaxValue, true, false, "Confirm", "Skip");
                    if (input.Result == DialogResult.OK)
                    {
                        cfg.SystemID = input.Value;
                        byte sysID;
                        byte.TryParse(cfg.SystemID, out sysID);
                        // sysID is a byte, so the range check can only fail on zero. That is also
                        // what TryParse leaves for text that does not parse, e.g. "300" or "abc".
                        if (sysID <= 0 || sysID > 255)
                        {
                            DarkMessageBox.ShowError("Wrong UAV system ID. (must be in range 1-255)", "System ID error", DarkDialogButton.Ok);
                            return;
                        }
                        
                    }

                    // An empty name asks again. A name already in use warns and asks again. Skip
                    // connects without saving the config.
                    while (true)
                    {
                        input = new ValueInputDialog("Enter connection name to save (optional): ", cfg.Name, float.MinValue, float.MaxValue, false, false, "Confirm", "Skip");
                        if (input.Result == DialogResult.OK)
                        {
                            cfg.Name = input.Value;
                            if (cfg.Name.Length == 0)
                            {
                                continue;
                            }
                            ConnectionConfig iCfg = ConnectionConfigs.Find(o => o.Name.Equals(cfg.Name));
                            // Find on a struct list returns default(ConnectionConfig) when nothing
                            // matches, so a null Name means "not found".
                            if (iCfg.Name != null)
                            {
                                DarkMessageBox.ShowWarning("Given connection name is already exists. Please enter other name.", "Connection exists.", DarkDialogButton.Ok);
                                continue;
                            }
                            // The file name is the connection name plus ".uav". It is picked up by
                            // the next menu rebuild.
                            saveConnectionConfig(cfg.Name + ".uav", cfg);
                            CMB_ConnectionDropDown.Text = cfg.Name;
                            break;
                        } break;
                    }
                    
                    CommUdp baseStream = new CommUdp(Convert.FromBase64String(cfg.Key));
                    baseStream.DestIP = cfg.Address;
                    baseStream.DestPort = cfg.Port;
                    MavInterface.BaseStream = baseStream;
                    int SystemID = 1;

                    // A system ID that fails to parse leaves SystemID at 0.
                    if (cfg.SystemID.Length > 0)
                        int.TryParse(cfg.SystemID, out SystemID);

                    MavInterface.sysidcurrent = SystemID;
                }
                else
                {
                    ConnectionConfig connectionCfg = ConnectionConfigs.Find(o => o.Name.Equals(portname));
                    // A name that is not a saved UDP config is treated as a serial port name.
                    if (connectionCfg.Name == null)
                    {
                        MavInterface.BaseStream = new CommSerial();
                        MavInterface.sysidcurrent = 1;
                        MavInterface.BaseStream.PortName = portname;
                        MavInterface.BaseStream.BaudRate = int.Parse(baud);
                    }
                    else                    
                    {
                        CommUdp baseStream = new CommUdp(Convert.FromBase64String(connectionCfg.Key));
                        baseStream.DestIP = connectionCfg.Address;
                        baseStream.DestPort = connectionCfg.Port;
                        MavInterface.BaseStream = baseStream;
                        int SystemID = 1;

                        if (connectionCfg.SystemID.Length > 0)
                            int.TryParse(connectionCfg.SystemID, out SystemID);

                        MavInterface.sysidcurrent = SystemID;
                    }
                }

                MavInterface.MAV.cs.ResetInternals();

                // Tell Mavinterface to use the values (just setup above) and open the port and start receiving
                MavInterface.Open(false);
            }
        }

        private void RequestAPData()
        {

            try
            {
                // A failure is only reported in the message panel. The parameter requests below
                // still run.
                MavInterface.doCommandFast(MAVLink.MAV_CMD.REQUEST_AUTOPILOT_CAPABILITIES, 1, 0, 0, 0, 0, 0, 0);
            }
            catch {
                MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString()+"\t[WARN]:\tAutopilot version request failed");
            }

            ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Value", 25);

            // Callbacks run when each value arrives and write their results to the message panel.
            // Decimal commas are replaced so the text reads the same in every locale.
            MavInterface.RequestParam("FW_AIRSPD_MIN", (param) =>
            {
                MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() +"\t[INFO]:\tAircraft minimum allowed airspeed is "+UnitsConverter.SpeedToDisplayUnits(param.GetValue()).ToString("0.0").Replace(',','.') +" "+ UnitsConverter.GetSpeedUnits);

            }
            );
            
            MavInterface.RequestParam("FW_AIRSPD_MAX");
            
            MavInterface.RequestParam("RTL_RETURN_ALT", (param) =>
            {
                // The vehicle's RTL_RETURN_ALT becomes the mission return altitude.
                Mission.ReturnAltitude = (float)param.GetValue();
            }
            );
            
            MavInterface.RequestParam("FW_AIRSPD_TRIM", (param) =>
            {
                MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tAircraft cruise airspeed is " + UnitsConverter.SpeedToDisplayUnits(param.GetValue()).ToString("0.0").Replace(',', '.') + " " + UnitsConverter.GetSpeedUnits);
            }
            );
            ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Value", 50);

            MavInterface.RequestParam("BAT_CAPACITY", (param) =>
            {
                int value = (int)param.GetValue();
                MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString()+"\t[INFO]:\tAircraft battery capacity: " + value.ToString() + " mAh");
            }
            );

            MavInterface.RequestParam("BAT1_CAPACITY");

            MavInterface.RequestParam("BAT_N_CELLS", (param) =>
            {
                int value = (int)param.GetValue();

                MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tAircraft battery cells: " + value.ToString());
            }
            );

            MavInterface.RequestParam("BAT1_N_CELLS");

            ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Value", 70);

            MavInterface.getAPTotalFlightTime();
            
            ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Value", 80);
            
            MavInterface.RequestParam("LND_FLIGHT_COUNT", (param) =>
            {
                int value = (int)param.GetValue();
                MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tAircraft total flights: " + value.ToString() + " times.");
            }
            );
            ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Value", 95);
            
            MavInterface.RequestParam("NAV_LOITER_RAD");
            MavInterface.RequestParam("RTL_TYPE");
            MavInterface.RequestParam("BAT_LOW_THR");
            MavInterface.RequestParam("BAT_CRIT_THR");
            ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Value", 100);

        }

        /// <summary>
        /// The mission is locked while armed and unlocked when disarmed. The route is redrawn only
        /// when the lock actually changes.
        /// </summary>
        void LockUnlockMission_UI()
        {
            if (MavInterface.MAV.cs.IsVehicleArmed && !MissionLocked && IsConnected)
            {
                MissionLocked = MavInterface.MAV.cs.IsVehicleArmed;
                _dockMap.GenerateFlightRoute();
            }
            else if (!MavInterface.MAV.cs.IsVehicleArmed  && MissionLocked)
            {
                MissionLocked = MavInterface.MAV.cs.IsVehicleArmed;
                _dockMap.GenerateFlightRoute();
            }
        }

        private void mainloop()
        {
            while (MainLoopThreadRun)
            {
                try
                {
                    // Sends a heartbeat whenever the wall-clock second differs from the one stored
                    // at the last send, so about one per second. The gap is not fixed: a send at
                    // 12:00:05.990 and the next at 12:00:06.001 are 11 ms apart. The RSSI refresh
                    // is queued to the UI thread on the same beat.
                    if (heartbeatSend.Second != DateTime.Now.Second)
                    {
                        MavInterface.sendHeartBeat();
                        heartbeatSend = DateTime.Now;
                        this.BeginInvoke((MethodInvoker)(()=>
                        {
                            // A radio RSSI of zero means the serial radio reports nothing, so the
                            // LTE value is shown instead. The same fallback is repeated for rssi
                            // and remRssi below.
                            sQualityIndicator.RSSI = MavInterface.MAV.cs.Radio_RSSI == 0 ? MavInterface.MAV.cs.LTE_RSSI : MavInterface.MAV.cs.Radio_RSSI;
                            int rssi = MavInterface.MAV.cs.Radio_RSSI == 0 ? MavInterface.MAV.cs.LTE_RSSI : MavInterface.MAV.cs.Radio_RSSI;
                            int remRssi = MavInterface.MAV.cs.Radio_RemRSSI == 0 ? MavInterface.MAV.cs.LTE_RemRSSI : MavInterface.MAV.cs.Radio_RemRSSI;

                            // Scales a 0–255 link value to a percentage, e.g. 128 / 255 × 100 =
                            // 50.2, which rounds to 50, and 255 gives 100.
                            sQualityIndicator.LocalQuality = (int)Math.Round(rssi / 255f * 100f);
                            sQualityIndicator.RemoteQuality = (int)Math.Round(remRssi / 255f * 100f);
                            sQualityIndicator.Invalidate();
                        }));
                    }

                    // Runs when the link drops without the Disconnect button. It resets the panels
                    // and state on the UI thread and clears MainLoopThreadRun, which ends this
                    // loop.
                    if (!IsConnected)
                    {
                        this.BeginInvoke((MethodInvoker)(() =>
                        {
                            if (BTN_Connect.Text != "Connect") BTN_Connect.Text = "Connect";

                            MainLoopThreadRun = false;
                            _dockAHRS.ResetState();
                            _dockTelemetry.ResetState();
                            MavInterface.MAV.cs.ResetState();
                            MissionLocked = MavInterface.MAV.cs.IsVehicleArmed;
                            _dockMap.GenerateFlightRoute();
                        }));
                    }

                    if (!LogIsDownloading)
                    {                      
                        readStreamStart = DateTime.Now;
                        while (IsConnected && MavInterface.BaseStream.BytesToRead > 0 && MainLoopThreadRun)
                        {
                            // Caps each read pass at 175 ms so a steady byte stream cannot starve
                            // the state update and arm check below.
                            if (DateTime.Now > readStreamStart.AddMilliseconds(175))
                            {
                                break;
                            }
                            try
                            {
                                MavInterface.ReadPacket();
                            } 
                            catch { }
                        }
                        try
                        {
                            MavInterface.MAV.cs.UpdateCurrentState(true, MavInterface, MavInterface.MAV);
                        }
                        catch (Exception)
                        {

                        }
                        LockUnlockMission_UI();
                    } else
                    {
                        // During a log download only whole-looking chunks are consumed (more than
                        // 97 bytes buffered), and the current-state update and mission lock are
                        // skipped for the whole download.
                        while (IsConnected && MavInterface.BaseStream.BytesToRead > 97 && MainLoopThreadRun)
                        {
                            try{
                                 MavInterface.ReadPacket();
                            }
                            catch { }
                        }
                    }
                }

                catch
                {

                }
            }
            // Makes sure the flag reads false after any exit, so the next Connect creates a new
            // thread.
            MainLoopThreadRun = false;
        }

        private void googleSateliteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GMaps.Instance.Mode = isNetworkAvailable ? AccessMode.ServerAndCache : AccessMode.CacheOnly;
            _dockMap.MainMap.MapProvider = GoogleHybridMapProvider.Instance;
        }

        private void hybridTerrainToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GMaps.Instance.Mode = isNetworkAvailable ? AccessMode.ServerAndCache : AccessMode.CacheOnly;
            _dockMap.MainMap.MapProvider = GoogleTerrainMapProvider.Instance;
        }

        private void openStreetMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GMaps.Instance.Mode = isNetworkAvailable ? AccessMode.ServerAndCache : AccessMode.CacheOnly;
            _dockMap.MainMap.MapProvider = OpenStreetMapProvider.Instance;
        }

        private void cleanMapCacheToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The cache is cleared in ServerOnly mode with an empty provider, so no tiles are read
            // while files are deleted. The previous mode and provider are restored even on
            // failure.
            AccessMode previousMode = GMaps.Instance.Mode;
            var previousProvider = _dockMap.MainMap.MapProvider;

            try
            {
                GMaps.Instance.Mode = AccessMode.ServerOnly;
                GMaps.Instance.PrimaryCache.CleanCache();
                GMaps.Instance.MemoryCache.Clear();
                _dockMap.MainMap.MapProvider = EmptyProvider.Instance;
                Thread.Sleep(100);
            }
            catch
            {
                DarkMessageBox.ShowError("Unable to delete cache folder. Folder is read-only.", "Write protection error.", DarkDialogButton.Ok);
            }

            GMaps.Instance.Mode = previousMode;
            _dockMap.MainMap.MapProvider = previousProvider;
            // Points the map at the configured cache folder again after clearing.
            _dockMap.MainMap.CacheLocation = Settings.GetMapCacheDirectory();
        }
        
        private async void BTN_Download_Click(object sender, EventArgs e)
        {
            if (!IsConnected)
            {
                DarkMessageBox.ShowInformation("Please check your connection", "Communication error", DarkDialogButton.Ok);
            }
            else
            {
                try
                {
                    // DownloadWPS blocks, so it runs on a worker thread. The map zoom is
                    // marshalled back through the progress bar's handle.
                    await Task.Run(() => {
                        ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", true);
                        Mission.DownloadWPS(MainProgressBar);
                        ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", false);
                        // Clearing the dirty flag stops the blinking upload warning. A failed
                        // download sets it again in the catch.
                        Mission.IsDirty = false;
                        MainProgressBar.BeginInvoke((MethodInvoker)(() => {
                            _dockMap.ElbeLor.MapControl.ZoomAndCenterMarkers("objects");
                        }));
                        if (Mission.WaypointCount == 0)
                        {                            
                            DarkMessageBox.ShowWarning("There is no planned waypoints on UAV", "Mission is empty", DarkDialogButton.Ok);
                        }
                    });
                }
                catch (Exception ex)
                {
                    ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", false);
                    Mission.IsDirty = true;
                    log.Error("BTN_Download click action fails.", ex);
                }
            }
        }

        public async void BTN_Upload_Click(object sender, EventArgs e)
        {
            if (!IsConnected)
            {
                DarkMessageBox.ShowInformation("Please check your connection", "Communication error", DarkDialogButton.Ok);
            }
            else
            {
               // While armed, the mission can be uploaded only in LOITER. A disarmed vehicle can
               // always receive one.
               if (MavInterface.MAV.cs.IsVehicleArmed && !MavInterface.MAV.cs.VehicleFlightMode.Equals("LOITER"))
                {
                    DarkMessageBox.ShowWarning("Not in loiter mode. Mission can't be uploaded.", "Warning", DarkDialogButton.Ok);
                    return;
                } 
                try
                {
                    await Task.Run(() =>
                    {
                        ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", true);
                        Mission.UploadWPS(MainProgressBar);
                        ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", false);
                    });
                }
                catch (Exception ex)
                {
                    ControlPropertyHelper.SetControlPropertyThreadSafe(MainProgressBar, "Visible", false);
                    Mission.IsDirty = true;
                    log.Error("BTN_Upload click action fails.", ex);
                }
            }
        }

        private void loadMissionFromFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog fd = new OpenFileDialog())
            {
                fd.Filter = "Mission File|*.plan";
                fd.ShowDialog();
                string file = fd.FileName;

                if (File.Exists(file))
                {
                    Mission.LoadFromFile(file);
                    // The window title shows the loaded mission file name. New missions and InitUI
                    // reset it to the plain title.
                    Text = MainFormTitle + getAppVersion() + "  ["+Mission.MissionFilename+"]";
                }
            }

            _dockMap.ElbeLor.MapControl.ZoomAndCenterMarkers("objects");
            // A mission loaded or imported from file is always flagged for upload, even if the
            // dialog was cancelled.
            Mission.IsDirty = true;
        }

        private void importGeofenceFromPlanFile(object sender, EventArgs e)
        {
            using (OpenFileDialog fd = new OpenFileDialog())
            {
                fd.Filter = "Mission File|*.plan";
                fd.ShowDialog();
                string file = fd.FileName;

                if (File.Exists(file))
                    Mission.ImportGeofenceFromFile(file);
            }

            _dockMap.ElbeLor.MapControl.ZoomAndCenterMarkers("objects");
            Mission.IsDirty = true;
        }

        private void exportMissionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sf = new SaveFileDialog())
            {
                sf.Filter = "CSV File|*.csv";
                sf.DefaultExt = ".csv";
                sf.FileName = "export";
                DialogResult result = sf.ShowDialog();
                if (result != DialogResult.OK) return;
                Mission.SaveToFile_CSV(sf.FileName);
            }
        }

        private void saveMissionToFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sf = new SaveFileDialog())
            {
                sf.Filter = "Mission File|*.plan";
                sf.DefaultExt = ".plan";
                sf.FileName = Mission.MissionFilename.Length > 0 ? Mission.MissionFilename : "untitled";
                DialogResult result = sf.ShowDialog();
                if (result != DialogResult.OK) return;
                Mission.SaveToFile(sf.FileName);
                Text = MainFormTitle + getAppVersion() + "  [" + Mission.MissionFilename + "]";
            }
        }
                                
        /// <summary>
        /// A tool window with no dock panel is treated as closed, so the call opens it. Otherwise
        /// it closes it.
        /// </summary>
        void ToggleToolWindow(DarkToolWindow toolWindow)
        {
            if (toolWindow.DockPanel == null)
                DockPanel.AddContent(toolWindow, DarkDockArea.None);
            else
                DockPanel.RemoveContent(toolWindow);
        }

        void InitWindowMenu()
        {
            Menu_View.DropDownItems.Clear();

            foreach (DarkDockContent tool in _toolWindows)
            {
                // The map cannot be closed from the View menu. Panels without a title get no item.
                if (tool is DockMap) continue;
                if (tool.DockText.Length == 0)
                    continue;

                ToolStripMenuItem menuItem = new ToolStripMenuItem(tool.DockText);
                menuItem.Checked = DockPanel.ContainsContent(tool);
                menuItem.Click += (sender, e) =>
                {
                    ToggleToolWindow(tool as DarkToolWindow);
                    ToolStripMenuItem item = sender as ToolStripMenuItem;
                    item.Checked = DockPanel.Contains(tool);
                };

                Menu_View.DropDownItems.Add(menuItem);
            }
        }

        /// <summary>
        /// Items are matched to panels by title, so two panels with the same DockText share a check
        /// state.
        /// </summary>
        void BuildWindowMenu()
        {            
            foreach (ToolStripMenuItem item in Menu_View.DropDownItems)
            {
                DarkDockContent tool = _toolWindows.Find(x => x.DockText == item.Text);
                item.Checked = DockPanel.ContainsContent(tool);
            }
        }

        private void planNewMissionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            createNewMission();
        }

        private void createNewMission()
        {
            // While armed, the mission can be cleared only in LOITER. A non-empty mission also
            // asks for confirmation.
            if (MavInterface.MAV.cs.IsVehicleArmed && !MavInterface.MAV.cs.VehicleFlightMode.Equals("LOITER"))
            {
                DarkMessageBox.ShowWarning("Not in loiter mode! Mission can't be cleared now.", "Warning", DarkDialogButton.Ok);
                return;
            }

            if (Mission.WaypointCount > 0)
            {
                if (DarkMessageBox.ShowWarning("This action will create a new empty mission. \nContinue?", "Create new mission.", DarkDialogButton.YesNo) == DialogResult.No)
                    return;
            }

            Mission.ClearMission(false);
            Text = MainFormTitle + getAppVersion();
        }

        private void MainView_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.Exit();
        }

        public static TextLogger Logger = new TextLogger();
        public static Utilities.UnitsConverter UnitsConverter;

        public static bool LogIsDownloading;

        /// <summary>
        /// The .tlog records the full raw stream. The .csv is the background logger of selected
        /// values. Both share one timestamp base name, e.g. "2024-03-01 14-05-09".
        /// </summary>
        private void startLoggingSession()
        {
            try
            {
                // flush any old logs
                if (MavInterface.logfile != null) MavInterface.logfile.Close();
            }
            catch
            { }

            MavInterface.logfile = null;

            try
            {
                // create loging dir
                Directory.CreateDirectory(Settings.Instance.LogDir);

                lock (this) // cant open twice on the same file
                {
                    string dt = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");

                    string telemlog = Settings.Instance.LogDir + Path.DirectorySeparatorChar + dt + ".tlog";
                    // Tlog - full telemetry session retranslation
                    MavInterface.logfile = new BufferedStream(File.Open(telemlog, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None));
                    // TelemetryLogger - important parameters retranslation
                    try {
                        Logger.StartBackgroundLogger(Settings.Instance.LogDir + Path.DirectorySeparatorChar + dt + ".csv", MavInterface.MAV.cs);
                    } catch {
                        DarkMessageBox.ShowError("Background logger unable to create file.", "Background Logger Error", DarkDialogButton.Close);
                    }
                }
            }
            catch
            {
            }
        }

        private void safetySettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!IsConnected)
            {
                DarkMessageBox.ShowError("Please connect first.", "Communication error", DarkDialogButton.Ok);
                return;
            }
            CreateActivateDocument(new SafetyConfig(), "SafetyConfigUI");
        }
        
        private void testCameraTriggerToolStripMenuItem_Click(object sender, EventArgs e) {
            if (!IsConnected)
            {
                MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tPlease connect first");
                return;
            }
            Task.Run(() =>
            {
                try
                {
                    MavInterface.doCommand(MAVLink.MAV_CMD.DO_DIGICAM_CONTROL, 0, 0, 0, 0, 1, 0, 1);
                }
                catch
                {
                    MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[GCS]:\tCamera trigger command failed");
                }
            }
                );

        }
        private void downloadLogFilesToolStripMenuItem_Click(object sender, EventArgs e) {
            if (MavInterface.MAV.cs.IsVehicleArmed && IsConnected)
            {
                DarkMessageBox.ShowWarning("UAV is Armed! Log download function is not allowed.", "Warning", DarkDialogButton.Ok);
                return;
            }
            CreateActivateDocument(new Forms.LogDownload(), "LogDownloadTool");
        }

        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {               
            using (UpdateWizard wiz = new UpdateWizard())
            {
                wiz.updateURL = "https://updates.example/pub/gcs/";

                bool isUpdateAvailable = false;

                try
                {
                    isUpdateAvailable = wiz.CheckForUpdate();
                }
                catch
                {
                    DarkMessageBox.ShowError("Update service not available. Please retry later.", "Update wizard", DarkDialogButton.Close);
                    return;
                }
                if (isUpdateAvailable)
                {
                    if (DarkMessageBox.ShowInformation("New software update is available. Proceed update?", "Update wizard", DarkDialogButton.YesNo) == DialogResult.Yes)
                    {
                        try
                        {
                            wiz.doUpdate();
                            if (!wiz.updateFailed)
                                Close();
                        }
                        catch
                        {
                            DarkMessageBox.ShowError("Update service not available. Please retry later.", "Update wizard", DarkDialogButton.Close);
                        }
                    }
                }
                else
                {
                    DarkMessageBox.ShowInformation("No new update were published. Already up to date.", "Update wizard", DarkDialogButton.Close);
                }
            }
        }

        private void HookEventsTopActions()
        {            
            _dockMap.FollowUAV_StatusChanged += ((object sender, EventArgs e) =>
            {
                ToggleFollowUAV();
            });

            BTN_Fullscreen.Click += ((object sender, EventArgs e) =>
            {
                ToggleFullScreen();
            });

            BTN_ShowDistances.Click += ((object sender, EventArgs e) =>
            {
                _dockMap.DisplayDistances = !_dockMap.DisplayDistances;
                _dockMap.GenerateFlightRoute();
            });

            BTN_FollowUAV.Click += ((object sender, EventArgs e) =>
            {
                ToggleFollowUAV();
            });
        }

        private void dayNightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleDayNightMode();
        }

        public void ToggleFollowUAV()
        {
            _dockMap.FollowUAV = !_dockMap.FollowUAV;
            if (_dockMap.FollowUAV)
                BTN_FollowUAV.Image = isDayMode ? Properties.Resources.folowEnabled : Properties.Resources.folowEnabled_b;
            else
                BTN_FollowUAV.Image = isDayMode ? Properties.Resources.folowDisabled : Properties.Resources.folowDisabled_b;
        }

        /// <summary>
        /// These statics are shared by all panels and the theming code. isDayMode starts false,
        /// matching the Night scheme that InitUI applies.
        /// </summary>
        public static bool isDayMode = false;
        public static bool isRadioLinkShow = false;
        public static bool isGuidedModeSet = false;
        public static bool drawAltitudeButtons = false;
        public static bool isNetworkAvailable = false;
        public static float MissionMinAirspeed = 16f;
        public static Mission Mission = new Mission();
        private static MAVLinkInterface _mavInterface = new MAVLinkInterface();

        private void ToggleDayNightMode()
        {
            ColorTheme theme = new ColorTheme();

            isDayMode = !isDayMode;

            theme.Theme = isDayMode ? ColorTheme.ColorScheme.Day : ColorTheme.ColorScheme.Night;
            theme.ApplyTheme(Controls);
            theme.SwitchIcons(isDayMode ? ColorTheme.ColorScheme.Day : ColorTheme.ColorScheme.Night);

            foreach (DarkDockContent dockContent in _toolWindows)
                theme.ApplyTheme(dockContent.Controls);

            // The map panel's color is set directly, in addition to the control theming above.
            _dockMap.BackColor = theme.BackColor;

            foreach (object ctrl in TopMenuToolStrip.Items)
            {
                if(ctrl is ToolStripButton)
                {
                    (ctrl as ToolStripButton).ForeColor = theme.ForeColor;
                } else if (ctrl is ToolStripDropDownButton)
                {
                    (ctrl as ToolStripDropDownButton).ForeColor = theme.ForeColor;
                }
            }

            if (isDayMode)
            {
                BTN_Fullscreen.Image = Properties.Resources.droneSize;
                BTN_ShowDistances.Image = Properties.Resources.ruler;
                BTN_FollowUAV.Image = _dockMap.FollowUAV ? Properties.Resources.folowEnabled : Properties.Resources.folowDisabled;
                Menu_Sync.Image = Properties.Resources.sync_b;
            } else
            {
                BTN_Fullscreen.Image = Properties.Resources.droneSize_b;
                BTN_ShowDistances.Image = Properties.Resources.ruler_b;
                BTN_FollowUAV.Image = _dockMap.FollowUAV ? Properties.Resources.folowEnabled_b : Properties.Resources.folowDisabled_b;
                Menu_Sync.Image = Properties.Resources.sync;
            }
            // Raises ColorModeSwitched for listeners, then recolors the connection menu items.
            OnColorModeSwitched(EventArgs.Empty);
        }

        private void ToggleFullScreen()
        {
            // The border is removed and the state set to Normal before the size is saved, so a
            // maximized window cannot be restored to maximized bounds.
            if (!isFullscreen)
            {
                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Normal;
                formPrevSize = Size;
                formPrevLocation = Location;

                foreach (Screen screen in Screen.AllScreens)
                {
                    // Fills the screen that holds the window's top-left corner. If no screen does,
                    // the primary screen is used.
                    if (screen.Bounds.Contains(new Point(Left, Top)))
                    {
                        Left = screen.Bounds.X;
                        Top = screen.Bounds.Y;
                        Width = screen.Bounds.Width;
                        Height = screen.Bounds.Height;
                        isFullscreen = true;
                        return;
                    }
                }

                Left = 0;
                Top = 0;
                Width = Screen.PrimaryScreen.Bounds.Width;
                Height = Screen.PrimaryScreen.Bounds.Height;
                isFullscreen = true;
            }
            else
            {
                // Returns to the size and place saved on entry, with a sizable border.
                Size = formPrevSize;
                Location = formPrevLocation;
                FormBorderStyle = FormBorderStyle.Sizable;
                WindowState = FormWindowState.Normal;
                isFullscreen = false;
            }
        }

        Size formPrevSize = new Size();
        Point formPrevLocation = new Point();
        private void ParseHotkeyAction(object sender, KeyEventArgs e)
        {
          
            // Undo and redo act on the mission only while disarmed.
            if (e.Modifiers == Keys.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.C:
                        break;
                    case Keys.V:
                        break;
                    case Keys.E:
                        break;
                    case Keys.Z:
                        if (!_mavInterface.MAV.cs.IsVehicleArmed)
                            Mission.Undo();
                        break;
                    case Keys.Y:
                        if (!_mavInterface.MAV.cs.IsVehicleArmed)
                            Mission.Redo();
                        break;
                    case Keys.W:
                        break;
                    case Keys.X:
                        break;
                    default:
                        break;

                }
            }
            else if (e.Modifiers == Keys.Shift)
            {

            }
            else if (e.Modifiers == Keys.Alt)
            {

            }
            else if (e.Modifiers == Keys.None)
            {
                switch (e.KeyCode)
                {
                    case Keys.PageUp:
                        _dockMap.MainMap.Zoom++;
                        break;
                    case Keys.PageDown:
                        _dockMap.MainMap.Zoom--;
                        break;
                    default:
                        break;
                }
            }
        }

        private void InitializeSafetyTimer(int interval = 500)
        {
            safetyTimer.Enabled = false;
            safetyTimer.Interval = interval;
            safetyTimer.Tick += (sender, e) =>
            {

                // Blinks the upload warning by swapping its color on every 500 ms tick while the
                // mission is dirty and a link is up.
                if (Mission.IsDirty && IsConnected)
                {
                    MissionWarning.Visible = true;
                    MissionWarning.AutoSize = true;
                    if (MissionWarning.ForeColor != Color.Orange)
                        MissionWarning.ForeColor = Color.Orange;
                    else
                        MissionWarning.ForeColor = DarkUI.Config.Colors.LightText;
                }
                else if (!Mission.IsDirty || !IsConnected)
                {
                    MissionWarning.Visible = false;
                }
            };
        }

        private void StartSafetyTimer()
        {
            safetyTimer.Enabled = true;
        }

        private void StopSafetyTimer()
        {
            safetyTimer.Enabled = false;
        }

        System.Windows.Forms.Timer safetyTimer = new System.Windows.Forms.Timer();
        private void manageModulesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateActivateDocument(new ModuleManagerUI(), "ModuleManagerUI");
        }

        /// <summary>
        /// If exactly one document already has the key, it is selected instead of opened again.
        /// Duplicates are all removed and a new one is added.
        /// </summary>
        public void CreateActivateDocument(DarkDockContent dockContent, string serializationKey)
        {
            dockContent.SerializationKey = serializationKey;
            var contentList = DockPanel.GetDocuments().FindAll(x => x.SerializationKey.Equals(serializationKey));
            if (contentList.Count > 1) {
                foreach (var content in contentList) DockPanel.RemoveContent(content);
            }
            else if (contentList.Count == 1){
                contentList[0].Select();
                return;
            }

            ColorTheme theme = new ColorTheme();
            theme.Theme = isDayMode ? ColorTheme.ColorScheme.Day : ColorTheme.ColorScheme.Night;
            theme.ApplyTheme(dockContent.Controls);

            DockPanel.AddContent(dockContent, DarkDockArea.None);
            // Only one document is kept open next to the map. All other documents are closed after
            // the new one is added.
            foreach (DarkDockContent content in DockPanel.GetDocuments())
                if (content.SerializationKey.Equals("DockMap") || content.SerializationKey.Equals(serializationKey)) continue;
                else content.Close();
        }

        private void userManualToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string cd = Directory.GetCurrentDirectory();
            string manLocation = cd + Path.DirectorySeparatorChar + "Manual" + Path.DirectorySeparatorChar;
            if (Directory.Exists(manLocation))
            {
                string[] pdfs = Directory.GetFiles(manLocation, "*.pdf");
                if (pdfs.Length > 0)
                {
                    // Opens the first PDF found in the Manual folder with its default viewer.
                    // Nothing happens if the folder or the file is missing.
                    Process.Start(pdfs[0]);
                }
            }
        }

        #region Designer

        private System.ComponentModel.IContainer components = null;

        public DarkDockPanel DockPanel;
        private ToolStripDropDownButton Menu_File;
        private ToolStripMenuItem planNewMissionToolStripMenuItem;
        private ToolStripMenuItem loadMissionFromFileToolStripMenuItem;
        private ToolStripMenuItem importGeofenceFromFileToolStripMenuItem;
        private ToolStripMenuItem saveMissionToFileToolStripMenuItem;
        private ToolStripDropDownButton Menu_Map_Tools;
        private ToolStripDropDownButton Menu_View;
        private ToolStripDropDownButton Menu_Settings;
        private ToolStripButton BTN_DayNight;
        private ToolStripButton BTN_Connect;
        private ToolStripDropDownButton CMB_ConnectionDropDown;
        private ToolStripDropDownButton Menu_Sync;
        public ToolStripMenuItem BTN_Upload;
        private ToolStripMenuItem BTN_Download;
        public DarkToolStrip TopMenuToolStrip;
        private ToolStripMenuItem switchMapToolStripMenuItem;
        private ToolStripMenuItem safetySettingsToolStripMenuItem;
        public ToolStripButton BTN_FollowUAV;
        public ToolStripButton MissionWarning;
        public ToolStripButton BTN_ShowDistances;
        public ToolStripButton BTN_Fullscreen;
        private ToolStripMenuItem exportMissionToolStripMenuItem;
        private ToolStripButton BTN_NetworkStatus;
        private SignalQuality sQualityIndicator;
        private ToolStripDropDownButton Menu_Tools;
        private ToolStripMenuItem downloadLogFilesToolStripMenuItem;
        private ToolStripMenuItem checkForUpdatesToolStripMenuItem;
        private ToolStripMenuItem googleSateliteToolStripMenuItem;
        private ToolStripMenuItem hybridTerrainToolStripMenuItem;
        private ToolStripMenuItem openStreetMapToolStripMenuItem;
        private ToolStripMenuItem cleanMapCacheToolStripMenuItem;
        private ToolStripMenuItem testCameraTriggerToolStripMenuItem;
        public ProgressBar MainProgressBar;
        private ToolStripMenuItem manageModulesToolStripMenuItem;
        private ToolStripDropDownButton TS_Help;
        private ToolStripMenuItem userManualToolStripMenuItem;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainView));
            this.TopMenuToolStrip = new DarkToolStrip();
            this.Menu_File = new ToolStripDropDownButton();
            this.planNewMissionToolStripMenuItem = new ToolStripMenuItem();
            this.saveMissionToFileToolStripMenuItem = new ToolStripMenuItem();
            this.loadMissionFromFileToolStripMenuItem = new ToolStripMenuItem();
            this.importGeofenceFromFileToolStripMenuItem = new ToolStripMenuItem();
            this.exportMissionToolStripMenuItem = new ToolStripMenuItem();
            this.Menu_View = new ToolStripDropDownButton();
            this.Menu_Map_Tools = new ToolStripDropDownButton();
            this.switchMapToolStripMenuItem = new ToolStripMenuItem();
            this.googleSateliteToolStripMenuItem = new ToolStripMenuItem();
            this.hybridTerrainToolStripMenuItem = new ToolStripMenuItem();
            this.openStreetMapToolStripMenuItem = new ToolStripMenuItem();
            this.cleanMapCacheToolStripMenuItem = new ToolStripMenuItem();
            this.Menu_Settings = new ToolStripDropDownButton();
            this.safetySettingsToolStripMenuItem = new ToolStripMenuItem();
            this.testCameraTriggerToolStripMenuItem = new ToolStripMenuItem();
            this.Menu_Tools = new ToolStripDropDownButton();
            this.downloadLogFilesToolStripMenuItem = new ToolStripMenuItem();
            this.checkForUpdatesToolStripMenuItem = new ToolStripMenuItem();
            this.manageModulesToolStripMenuItem = new ToolStripMenuItem();
            this.BTN_DayNight = new ToolStripButton();
            this.BTN_Connect = new ToolStripButton();
            this.CMB_ConnectionDropDown = new ToolStripDropDownButton();
            this.Menu_Sync = new ToolStripDropDownButton();
            this.BTN_Upload = new ToolStripMenuItem();
            this.BTN_Download = new ToolStripMenuItem();
            this.BTN_FollowUAV = new ToolStripButton();
            this.BTN_ShowDistances = new ToolStripButton();
            this.BTN_Fullscreen = new ToolStripButton();
            this.BTN_NetworkStatus = new ToolStripButton();
            this.sQualityIndicator = new SignalQuality();
            this.MissionWarning = new ToolStripButton();
            this.DockPanel = new DarkDockPanel();
            this.MainProgressBar = new ProgressBar();
            this.TS_Help = new ToolStripDropDownButton();
            this.userManualToolStripMenuItem = new ToolStripMenuItem();
            this.TopMenuToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // TopMenuToolStrip
            // 
            this.TopMenuToolStrip.AutoSize = false;
            this.TopMenuToolStrip.BackColor = Color.FromArgb(60, 63, 65);
            this.TopMenuToolStrip.Font = new Font("Microsoft Sans Serif", 8.25f);
            this.TopMenuToolStrip.ForeColor = Color.FromArgb(220, 220, 220);
            this.TopMenuToolStrip.Items.AddRange(new ToolStripItem[] {
                this.Menu_File,
                this.Menu_View,
                this.Menu_Map_Tools,
                this.Menu_Settings,
                this.Menu_Tools,
                this.BTN_DayNight,
                this.BTN_Connect,
                this.CMB_ConnectionDropDown,
                this.Menu_Sync,
                this.BTN_FollowUAV,
                this.BTN_ShowDistances,
                this.BTN_Fullscreen,
                this.BTN_NetworkStatus,
                this.sQualityIndicator,
                this.MissionWarning,
                this.TS_Help});
            this.TopMenuToolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.TopMenuToolStrip.Location = new Point(0, 0);
            this.TopMenuToolStrip.Name = "TopMenuToolStrip";
            this.TopMenuToolStrip.Padding = new Padding(5, 0, 1, 0);
            this.TopMenuToolStrip.Size = new Size(1284, 32);
            this.TopMenuToolStrip.TabIndex = 19;
            this.TopMenuToolStrip.Text = "darkToolStrip1";
            // 
            // Menu_File
            // 
            this.Menu_File.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_File.DropDownItems.AddRange(new ToolStripItem[] {
                this.planNewMissionToolStripMenuItem,
                this.loadMissionFromFileToolStripMenuItem,
                this.importGeofenceFromFileToolStripMenuItem,
                this.saveMissionToFileToolStripMenuItem,
                new ToolStripSeparator(),
                this.exportMissionToolStripMenuItem});
            this.Menu_File.ForeColor = Color.FromArgb(220, 220, 220);
            this.Menu_File.ImageTransparentColor = Color.Magenta;
            this.Menu_File.Name = "Menu_File";
            this.Menu_File.Padding = new Padding(0, 0, 5, 0);
            this.Menu_File.Size = new Size(41, 29);
            this.Menu_File.Text = "File";
            // 
            // planNewMissionToolStripMenuItem
            // 
            this.planNewMissionToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.planNewMissionToolStripMenuItem.Name = "planNewMissionToolStripMenuItem";
            this.planNewMissionToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.N;
            this.planNewMissionToolStripMenuItem.Size = new Size(212, 22);
            this.planNewMissionToolStripMenuItem.Text = "Plan new mission";
            this.planNewMissionToolStripMenuItem.Click += new EventHandler(this.planNewMissionToolStripMenuItem_Click);
            // 
            // saveMissionToFileToolStripMenuItem
            // 
            this.saveMissionToFileToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.saveMissionToFileToolStripMenuItem.Name = "saveMissionToFileToolStripMenuItem";
            this.saveMissionToFileToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.S;
            this.saveMissionToFileToolStripMenuItem.Size = new Size(212, 22);
            this.saveMissionToFileToolStripMenuItem.Text = "Save mission to file";
            this.saveMissionToFileToolStripMenuItem.Click += new EventHandler(this.saveMissionToFileToolStripMenuItem_Click);
            // 
            // loadMissionFromFileToolStripMenuItem
            // 
            this.loadMissionFromFileToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.loadMissionFromFileToolStripMenuItem.Name = "loadMissionFromFileToolStripMenuItem";
            this.loadMissionFromFileToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.O;
            this.loadMissionFromFileToolStripMenuItem.Size = new Size(212, 22);
            this.loadMissionFromFileToolStripMenuItem.Text = "Open mission from file";
            this.loadMissionFromFileToolStripMenuItem.Click += new EventHandler(this.loadMissionFromFileToolStripMenuItem_Click);
            // 
            // importGeofenceFromFileToolStripMenuItem
            // 
            this.importGeofenceFromFileToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.importGeofenceFromFileToolStripMenuItem.Name = "importGeofenceFromFileToolStripMenuItem";
            this.importGeofenceFromFileToolStripMenuItem.Size = new Size(212, 22);
            this.importGeofenceFromFileToolStripMenuItem.Text = "Import geofence from file";
            this.importGeofenceFromFileToolStripMenuItem.Click += new EventHandler(this.importGeofenceFromPlanFile);
            // 
            // exportMissionToolStripMenuItem
            // 
            this.exportMissionToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.exportMissionToolStripMenuItem.Name = "exportMissionToolStripMenuItem";
            this.exportMissionToolStripMenuItem.Size = new Size(212, 22);
            this.exportMissionToolStripMenuItem.Text = "Export mission csv";
            this.exportMissionToolStripMenuItem.Click += new EventHandler(this.exportMissionToolStripMenuItem_Click);
            // 
            // Menu_View
            // 
            this.Menu_View.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_View.ForeColor = Color.FromArgb(220, 220, 220);
            this.Menu_View.Image = (Image)resources.GetObject("Menu_View.Image");
            this.Menu_View.ImageTransparentColor = Color.Magenta;
            this.Menu_View.Name = "Menu_View";
            this.Menu_View.Padding = new Padding(0, 0, 5, 0);
            this.Menu_View.Size = new Size(48, 29);
            this.Menu_View.Text = "View";
            // 
            // Menu_Map_Tools
            // 
            this.Menu_Map_Tools.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_Map_Tools.DropDownItems.AddRange(new ToolStripItem[] {
                this.switchMapToolStripMenuItem,
                this.cleanMapCacheToolStripMenuItem});
            this.Menu_Map_Tools.ForeColor = Color.FromArgb(220, 220, 220);
            this.Menu_Map_Tools.Image = (Image)resources.GetObject("Menu_Map_Tools.Image");
            this.Menu_Map_Tools.ImageTransparentColor = Color.Magenta;
            this.Menu_Map_Tools.Name = "Menu_Map_Tools";
            this.Menu_Map_Tools.Padding = new Padding(0, 0, 5, 0);
            this.Menu_Map_Tools.Size = new Size(71, 29);
            this.Menu_Map_Tools.Text = "Map tools";
            // 
            // switchMapToolStripMenuItem
            // 
            this.switchMapToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.googleSateliteToolStripMenuItem,
                this.hybridTerrainToolStripMenuItem,
                this.openStreetMapToolStripMenuItem});
            this.switchMapToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.switchMapToolStripMenuItem.Name = "switchMapToolStripMenuItem";
            this.switchMapToolStripMenuItem.Size = new Size(157, 22);
            this.switchMapToolStripMenuItem.Text = "Map provider";
            // 
            // googleSateliteToolStripMenuItem
            // 
            this.googleSateliteToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.googleSateliteToolStripMenuItem.Name = "googleSateliteToolStripMenuItem";
            this.googleSateliteToolStripMenuItem.ShortcutKeys = Keys.Alt | Keys.D1;
            this.googleSateliteToolStripMenuItem.Size = new Size(201, 22);
            this.googleSateliteToolStripMenuItem.Text = "Google Satelite Map";
            this.googleSateliteToolStripMenuItem.Click += new EventHandler(this.googleSateliteToolStripMenuItem_Click);
            // 
            // hybridTerrainToolStripMenuItem
            // 
            this.hybridTerrainToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.hybridTerrainToolStripMenuItem.Name = "hybridTerrainToolStripMenuItem";
            this.hybridTerrainToolStripMenuItem.ShortcutKeys = Keys.Alt | Keys.D2;
            this.hybridTerrainToolStripMenuItem.Size = new Size(201, 22);
            this.hybridTerrainToolStripMenuItem.Text = "Google Terrain Map";
            this.hybridTerrainToolStripMenuItem.Click += new EventHandler(this.hybridTerrainToolStripMenuItem_Click);
            // 
            // openStreetMapToolStripMenuItem
            // 
            this.openStreetMapToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.openStreetMapToolStripMenuItem.Name = "openStreetMapToolStripMenuItem";
            this.openStreetMapToolStripMenuItem.ShortcutKeys = Keys.Alt | Keys.D3;
            this.openStreetMapToolStripMenuItem.Size = new Size(201, 22);
            this.openStreetMapToolStripMenuItem.Text = "Open Street Map";
            this.openStreetMapToolStripMenuItem.Click += new EventHandler(this.openStreetMapToolStripMenuItem_Click);
            // 
            // cleanMapCacheToolStripMenuItem
            // 
            this.cleanMapCacheToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.cleanMapCacheToolStripMenuItem.Name = "cleanMapCacheToolStripMenuItem";
            this.cleanMapCacheToolStripMenuItem.Size = new Size(157, 22);
            this.cleanMapCacheToolStripMenuItem.Text = "Clean map cache";
            this.cleanMapCacheToolStripMenuItem.Click += new EventHandler(this.cleanMapCacheToolStripMenuItem_Click);
            // 
            // Menu_Settings
            // 
            this.Menu_Settings.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_Settings.DropDownItems.AddRange(new ToolStripItem[] {
                this.safetySettingsToolStripMenuItem,
                this.testCameraTriggerToolStripMenuItem});
            this.Menu_Settings.ForeColor = Color.FromArgb(220, 220, 220);
            this.Menu_Settings.Image = (Image)resources.GetObject("Menu_Settings.Image");
            this.Menu_Settings.ImageTransparentColor = Color.Magenta;
            this.Menu_Settings.Name = "Menu_Settings";
            this.Menu_Settings.Padding = new Padding(0, 0, 5, 0);
            this.Menu_Settings.Size = new Size(63, 29);
            this.Menu_Settings.Text = "Settings";
            // 
            // safetySettingsToolStripMenuItem
            // 
            this.safetySettingsToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.safetySettingsToolStripMenuItem.Name = "safetySettingsToolStripMenuItem";
            this.safetySettingsToolStripMenuItem.Size = new Size(200, 22);
            this.safetySettingsToolStripMenuItem.Text = "Emergency actions";
            this.safetySettingsToolStripMenuItem.Click += new EventHandler(this.safetySettingsToolStripMenuItem_Click);
            // 
            // testCameraTriggerToolStripMenuItem
            // 
            this.testCameraTriggerToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.testCameraTriggerToolStripMenuItem.Name = "testCameraTriggerToolStripMenuItem";
            this.testCameraTriggerToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.T;
            this.testCameraTriggerToolStripMenuItem.Size = new Size(200, 22);
            this.testCameraTriggerToolStripMenuItem.Text = "Test camera trigger";
            this.testCameraTriggerToolStripMenuItem.Click += new EventHandler(this.testCameraTriggerToolStripMenuItem_Click);
            // 
            // Menu_Tools
            // 
            this.Menu_Tools.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.Menu_Tools.DropDownItems.AddRange(new ToolStripItem[] {
                this.downloadLogFilesToolStripMenuItem,
                this.checkForUpdatesToolStripMenuItem,
                this.manageModulesToolStripMenuItem});
            this.Menu_Tools.ForeColor = Color.FromArgb(220, 220, 220);
            this.Menu_Tools.Image = (Image)resources.GetObject("Menu_Tools.Image");
            this.Menu_Tools.ImageTransparentColor = Color.Magenta;
            this.Menu_Tools.Name = "Menu_Tools";
            this.Menu_Tools.Size = new Size(46, 29);
            this.Menu_Tools.Text = "Tools";
            // 
            // downloadLogFilesToolStripMenuItem
            // 
            this.downloadLogFilesToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.downloadLogFilesToolStripMenuItem.Name = "downloadLogFilesToolStripMenuItem";
            this.downloadLogFilesToolStripMenuItem.Size = new Size(180, 22);
            this.downloadLogFilesToolStripMenuItem.Text = "Download log files";
            this.downloadLogFilesToolStripMenuItem.Click += new EventHandler(this.downloadLogFilesToolStripMenuItem_Click);
            // 
            // checkForUpdatesToolStripMenuItem
            // 
            this.checkForUpdatesToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
            this.checkForUpdatesToolStripMenuItem.Size = new Size(180, 22);
            this.checkForUpdatesToolStripMenuItem.Text = "Check for updates";
            this.checkForUpdatesToolStripMenuItem.Click += new EventHandler(this.checkForUpdatesToolStripMenuItem_Click);
            // 
            // manageModulesToolStripMenuItem
            // 
            this.manageModulesToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.manageModulesToolStripMenuItem.Name = "manageModulesToolStripMenuItem";
            this.manageModulesToolStripMenuItem.Size = new Size(180, 22);
            this.manageModulesToolStripMenuItem.Text = "Manage modules";
            this.manageModulesToolStripMenuItem.Click += new EventHandler(this.manageModulesToolStripMenuItem_Click);
            // 
            // BTN_DayNight
            // 
            this.BTN_DayNight.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.BTN_DayNight.ForeColor = Color.FromArgb(220, 220, 220);
            this.BTN_DayNight.Image = (Image)resources.GetObject("BTN_DayNight.Image");
            this.BTN_DayNight.ImageTransparentColor = Color.Magenta;
            this.BTN_DayNight.Name = "BTN_DayNight";
            this.BTN_DayNight.Padding = new Padding(0, 0, 5, 0);
            this.BTN_DayNight.Size = new Size(65, 29);
            this.BTN_DayNight.Text = "Day/Night";
            this.BTN_DayNight.Click += new EventHandler(this.dayNightToolStripMenuItem_Click);
            // 
            // BTN_Connect
            // 
            this.BTN_Connect.Alignment = ToolStripItemAlignment.Right;
            this.BTN_Connect.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.BTN_Connect.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Bold);
            this.BTN_Connect.ForeColor = Color.FromArgb(220, 220, 220);
            this.BTN_Connect.Image = (Image)resources.GetObject("BTN_Connect.Image");
            this.BTN_Connect.ImageTransparentColor = Color.Magenta;
            this.BTN_Connect.Margin = new Padding(7, 1, 7, 2);
            this.BTN_Connect.Name = "BTN_Connect";
            this.BTN_Connect.Padding = new Padding(5, 0, 5, 0);
            this.BTN_Connect.Size = new Size(73, 29);
            this.BTN_Connect.Text = "Connect";
            this.BTN_Connect.Click += new EventHandler(this.BTN_Connect_Click);
            // 
            // CMB_ConnectionDropDown
            // 
            this.CMB_ConnectionDropDown.Alignment = ToolStripItemAlignment.Right;
            this.CMB_ConnectionDropDown.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.CMB_ConnectionDropDown.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Bold);
            this.CMB_ConnectionDropDown.ForeColor = Color.FromArgb(220, 220, 220);
            this.CMB_ConnectionDropDown.ImageScaling = ToolStripItemImageScaling.None;
            this.CMB_ConnectionDropDown.ImageTransparentColor = Color.Magenta;
            this.CMB_ConnectionDropDown.Margin = new Padding(7, 1, 0, 2);
            this.CMB_ConnectionDropDown.Name = "CMB_ConnectionDropDown";
            this.CMB_ConnectionDropDown.Size = new Size(56, 29);
            this.CMB_ConnectionDropDown.Text = "AUTO";
            // 
            // Menu_Sync
            // 
            this.Menu_Sync.Alignment = ToolStripItemAlignment.Right;
            this.Menu_Sync.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.Menu_Sync.DropDownItems.AddRange(new ToolStripItem[] {
                this.BTN_Upload,
                this.BTN_Download});
            this.Menu_Sync.Font = new Font("Microsoft Sans Serif", 9f);
            this.Menu_Sync.ForeColor = Color.FromArgb(220, 220, 220);
            this.Menu_Sync.Image = Properties.Resources.sync_b;
            this.Menu_Sync.ImageScaling = ToolStripItemImageScaling.None;
            this.Menu_Sync.ImageTransparentColor = Color.Magenta;
            this.Menu_Sync.Margin = new Padding(7, 1, 0, 2);
            this.Menu_Sync.Name = "Menu_Sync";
            this.Menu_Sync.Size = new Size(35, 29);
            this.Menu_Sync.Text = "Sync";
            // 
            // BTN_Upload
            // 
            this.BTN_Upload.ForeColor = Color.FromArgb(220, 220, 220);
            this.BTN_Upload.Name = "BTN_Upload";
            this.BTN_Upload.ShortcutKeys = Keys.Control | Keys.Shift | Keys.U;
            this.BTN_Upload.Size = new Size(248, 22);
            this.BTN_Upload.Text = "Upload mission";
            this.BTN_Upload.Click += new EventHandler(this.BTN_Upload_Click);
            // 
            // BTN_Download
            // 
            this.BTN_Download.ForeColor = Color.FromArgb(220, 220, 220);
            this.BTN_Download.Name = "BTN_Download";
            this.BTN_Download.ShortcutKeys = Keys.Control | Keys.Shift | Keys.D;
            this.BTN_Download.Size = new Size(248, 22);
            this.BTN_Download.Text = "Download mission";
            this.BTN_Download.Click += new EventHandler(this.BTN_Download_Click);
            // 
            // BTN_FollowUAV
            // 
            this.BTN_FollowUAV.Alignment = ToolStripItemAlignment.Right;
            this.BTN_FollowUAV.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.BTN_FollowUAV.ForeColor = Color.FromArgb(220, 220, 220);
            this.BTN_FollowUAV.Image = Properties.Resources.folowDisabled;
            this.BTN_FollowUAV.ImageScaling = ToolStripItemImageScaling.None;
            this.BTN_FollowUAV.ImageTransparentColor = Color.Magenta;
            this.BTN_FollowUAV.Margin = new Padding(7, 1, 0, 2);
            this.BTN_FollowUAV.Name = "BTN_FollowUAV";
            this.BTN_FollowUAV.Size = new Size(26, 29);
            this.BTN_FollowUAV.Text = "Follow UAV";
            this.BTN_FollowUAV.ToolTipText = "Follow UAV";
            // 
            // BTN_ShowDistances
            // 
            this.BTN_ShowDistances.Alignment = ToolStripItemAlignment.Right;
            this.BTN_ShowDistances.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.BTN_ShowDistances.ForeColor = Color.FromArgb(220, 220, 220);
            this.BTN_ShowDistances.Image = Properties.Resources.ruler;
            this.BTN_ShowDistances.ImageScaling = ToolStripItemImageScaling.None;
            this.BTN_ShowDistances.ImageTransparentColor = Color.Magenta;
            this.BTN_ShowDistances.Margin = new Padding(7, 1, 0, 2);
            this.BTN_ShowDistances.Name = "BTN_ShowDistances";
            this.BTN_ShowDistances.Size = new Size(26, 29);
            this.BTN_ShowDistances.Text = "Show Distances";
            this.BTN_ShowDistances.ToolTipText = "Show/Hide distances between waypoints";
            // 
            // BTN_Fullscreen
            // 
            this.BTN_Fullscreen.Alignment = ToolStripItemAlignment.Right;
            this.BTN_Fullscreen.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.BTN_Fullscreen.ForeColor = Color.FromArgb(220, 220, 220);
            this.BTN_Fullscreen.Image = Properties.Resources.droneSize;
            this.BTN_Fullscreen.ImageScaling = ToolStripItemImageScaling.None;
            this.BTN_Fullscreen.ImageTransparentColor = Color.Magenta;
            this.BTN_Fullscreen.Margin = new Padding(7, 1, 0, 2);
            this.BTN_Fullscreen.Name = "BTN_Fullscreen";
            this.BTN_Fullscreen.Size = new Size(26, 29);
            this.BTN_Fullscreen.Text = "Toggle Fullscreen";
            this.BTN_Fullscreen.ToolTipText = "Toggle fullscreen";
            // 
            // BTN_NetworkStatus
            // 
            this.BTN_NetworkStatus.Alignment = ToolStripItemAlignment.Right;
            this.BTN_NetworkStatus.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.BTN_NetworkStatus.ForeColor = Color.FromArgb(220, 220, 220);
            this.BTN_NetworkStatus.Image = Properties.Resources.offline;
            this.BTN_NetworkStatus.ImageScaling = ToolStripItemImageScaling.None;
            this.BTN_NetworkStatus.ImageTransparentColor = Color.Magenta;
            this.BTN_NetworkStatus.Margin = new Padding(7, 1, 0, 2);
            this.BTN_NetworkStatus.Name = "BTN_NetworkStatus";
            this.BTN_NetworkStatus.Size = new Size(26, 29);
            this.BTN_NetworkStatus.Text = "Internet Status";
            this.BTN_NetworkStatus.ToolTipText = "Internet status";
            // 
            // sQualityIndicator
            // 
            this.sQualityIndicator.Alignment = ToolStripItemAlignment.Right;
            this.sQualityIndicator.AutoSize = false;
            this.sQualityIndicator.ForeColor = Color.FromArgb(220, 220, 220);
            this.sQualityIndicator.Margin = new Padding(7, 1, 0, 2);
            this.sQualityIndicator.Name = "sQualityIndicator";
            this.sQualityIndicator.RSSI = 0;
            this.sQualityIndicator.Size = new Size(25, 29);
            this.sQualityIndicator.ToolTipText = "Signal quality indicator";
            this.sQualityIndicator.LocalQuality = 0;
            this.sQualityIndicator.RemoteQuality = 0;
            // 
            // MissionWarning
            // 
            this.MissionWarning.Alignment = ToolStripItemAlignment.Right;
            this.MissionWarning.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.MissionWarning.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Bold);
            this.MissionWarning.ForeColor = Color.FromArgb(220, 220, 220);
            this.MissionWarning.Image = (Image)resources.GetObject("MissionWarning.Image");
            this.MissionWarning.ImageTransparentColor = Color.Magenta;
            this.MissionWarning.Margin = new Padding(0, 1, 7, 2);
            this.MissionWarning.Name = "MissionWarning";
            this.MissionWarning.Size = new Size(128, 29);
            this.MissionWarning.Text = "UPLOAD MISSION";
            this.MissionWarning.Visible = false;
            this.MissionWarning.Click += new EventHandler(this.BTN_Upload_Click);
            // 
            // DockPanel
            // 
            this.DockPanel.BackColor = Color.FromArgb(60, 63, 65);
            this.DockPanel.Dock = DockStyle.Fill;
            this.DockPanel.Location = new Point(0, 0);
            this.DockPanel.Name = "DockPanel";
            this.DockPanel.Padding = new Padding(2, 36, 2, 2);
            this.DockPanel.Size = new Size(1284, 734);
            this.DockPanel.TabIndex = 16;
            // 
            // MainProgressBar
            // 
            this.MainProgressBar.BackColor = Color.FromArgb(60, 63, 65);
            this.MainProgressBar.Dock = DockStyle.Top;
            this.MainProgressBar.Location = new Point(0, 32);
            this.MainProgressBar.Margin = new Padding(2);
            this.MainProgressBar.Name = "MainProgressBar";
            this.MainProgressBar.Size = new Size(1284, 3);
            this.MainProgressBar.TabIndex = 20;
            this.MainProgressBar.Visible = false;
            // 
            // TS_Help
            // 
            this.TS_Help.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.TS_Help.DropDownItems.AddRange(new ToolStripItem[] {
                this.userManualToolStripMenuItem});
            this.TS_Help.ForeColor = Color.FromArgb(220, 220, 220);
            this.TS_Help.Image = (Image)resources.GetObject("TS_Help.Image");
            this.TS_Help.ImageTransparentColor = Color.Magenta;
            this.TS_Help.Name = "TS_Help";
            this.TS_Help.Size = new Size(42, 29);
            this.TS_Help.Text = "Help";
            // 
            // userManualToolStripMenuItem
            // 
            this.userManualToolStripMenuItem.ForeColor = Color.FromArgb(220, 220, 220);
            this.userManualToolStripMenuItem.Name = "userManualToolStripMenuItem";
            this.userManualToolStripMenuItem.ShortcutKeys = Keys.F1;
            this.userManualToolStripMenuItem.Size = new Size(180, 22);
            this.userManualToolStripMenuItem.Text = "User manual";
            this.userManualToolStripMenuItem.ToolTipText = "Opens user manual";
            this.userManualToolStripMenuItem.Click += new EventHandler(this.userManualToolStripMenuItem_Click);
            // 
            // MainView
            // 
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1284, 734);
            this.Controls.Add(this.MainProgressBar);
            this.Controls.Add(this.TopMenuToolStrip);
            this.Controls.Add(this.DockPanel);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MinimumSize = new Size(1024, 768);
            this.Name = "MainView";
            this.Text = MainFormTitle;
            this.FormClosing += new FormClosingEventHandler(this.MainView_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.MainView_FormClosed);
            this.TopMenuToolStrip.ResumeLayout(false);
            this.TopMenuToolStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
