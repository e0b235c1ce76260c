/*
 * Drives the real main window against a simulated connected vehicle through ConnectedProgram,
 * clicking menus and buttons and then checking vehicle parameters, vehicle state and the dialogs
 * that appeared. State updates arrive asynchronously, so checks that depend on them go through
 * DialogCloser.Pump, which takes a condition and a limit and whose result the tests assert as
 * whether the condition came true. The xUnit collection keeps these tests from running in
 * parallel, since they share static state such as MainView.MavInterface and MainView._dockMap.
 * Private members are reached by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace torsaFen.Tests
{
    /// <summary>Jobs on the connected vehicle, from the program's main window.</summary>
    [Collection("Program")]
    public class VehicleJobsTests
    {
        [Fact]
        public void Connecting_FillsTheStateAndStartsTheLogs()
        {
            using (var app = new ConnectedProgram())
            {
                // cs holds the vehicle state read from the connection; the expected values are
                // those the simulated vehicle reports.
                var cs = MainView.MavInterface.MAV.cs;
                Assert.True(app.Main.IsConnected);
                Assert.False(cs.IsVehicleArmed);
                Assert.Equal("LOITER", cs.VehicleFlightMode);
                Assert.Equal(50.9787, cs.VehicleLatitude, 4);
                Assert.Equal(11.0328, cs.VehicleLongitude, 4);
                // The battery message can arrive after the connection is up, so the test waits for
                // it.
                Assert.True(DialogCloser.Pump(() => cs.messages.Any(m => m.Contains("Aircraft battery cells: 6")), 10));
                // Connecting must already have opened a telemetry log and a CSV log in the
                // fixture's log folder.
                Assert.True(Directory.GetFiles(ProgramFixture.LogDir, "*.tlog").Length > 0);
                Assert.True(Directory.GetFiles(ProgramFixture.LogDir, "*.csv").Length > 0);
            }
        }

        [Fact]
        public void SavedConnection_IsReadBack()
        {
            var view = typeof(MainView);
            // ConnectionConfig is private and nested, so it is created and filled by reflection.
            var configType = view.GetNestedType("ConnectionConfig", BindingFlags.NonPublic);
            object config = Activator.CreateInstance(configType);
            // Each pair is split at its first colon only, so a value may itself contain colons.
            foreach (var field in new[] { "Name:roundtrip", "Address:10.0.0.7", "Port:14551", "Key:" + Convert.ToBase64String(new byte[32]), "SystemID:3" })
                configType.GetField(field.Split(':')[0]).SetValue(config, field.Substring(field.IndexOf(':') + 1));
            // An uninitialized MainView skips its constructor and creates no window; the test
            // relies on the save and load methods not needing constructor state.
            var main = (MainView)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(view);
            string file = Path.Combine(Utilities.Settings.GetUserDataDirectory(), "roundtrip.uav");
            try
            {
                // Saving takes a bare file name while loading takes the full path in the user data
                // directory, where the file is expected to land.
                view.GetMethod("saveConnectionConfig", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new[] { "roundtrip.uav", config });
                object back = view.GetMethod("getConnectionConfig", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { file });
                // All five fields must come back equal.
                foreach (string name in new[] { "Name", "Address", "Port", "Key", "SystemID" })
                    Assert.Equal(configType.GetField(name).GetValue(config), configType.GetField(name).GetValue(back));
            }
            finally
            {
                // Deleting in finally keeps a failed assertion from leaving the file in the user's
                // data folder.
                File.Delete(file);
            }
        }

        [Fact]
        public void EmergencyActions_WriteTheChangedParametersToTheVehicle()
        {
            using (var app = new ConnectedProgram())
            {
                app.MenuItem("Settings", "Emergency actions").PerformClick();
                var safety = app.Document("SafetyConfigUI");
                Assert.NotNull(safety);
                // The form opens showing 15 in the battery warning box.
                Assert.Equal("15", safety.Controls.Find("TB_BatteryWarn", true).Single().Text);
                // Each return type's help icon explains its own type.
                var tips = (ToolTip)typeof(Forms.SafetyConfig).GetField("uiToolTip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(safety);
                Assert.StartsWith("This return type uses the mission", tips.GetToolTip(safety.Controls.Find("ToolTipIcon_22", true).Single()));
                Assert.StartsWith("Return via direct path to closest", tips.GetToolTip(safety.Controls.Find("ToolTipIcon_23", true).Single()));
                Assert.Equal("Default fixed wing cruise airspeed.", tips.GetToolTip(safety.Controls.Find("ToolTipIcon_21", true).Single()));
                safety.Controls.Find("TB_BatteryWarn", true).Single().Text = "25";
                safety.Controls.Find("TB_CruiseAirspeed", true).Single().Text = "21.5";
                ((Button)safety.Controls.Find("BTN_ApplySettings", true).Single()).PerformClick();

                // The 25 typed into the box is stored as the fraction 0.25, while the airspeed
                // 21.5 is written unchanged.
                Assert.Equal(0.25, app.Vehicle.GetParam("BAT_LOW_THR"), 5);
                Assert.Equal(21.5, app.Vehicle.GetParam("FW_AIRSPD_TRIM"), 5);
                Assert.Contains(app.Dialogs.Seen, m => m.Contains("Safety parameters are changed"));
            }
        }

        [Fact]
        public void EmergencyActions_WithAParameterThatNeverArrives_StopWaiting()
        {
            using (var app = new ConnectedProgram())
            {
                // Removing COM_DL_LOSS_T from the simulated autopilot's parameter table, under the
                // lock on its _state object, means the vehicle never answers for it.
                var parameters = (System.Collections.IDictionary)typeof(Vehicle.Autopilot).GetField("_params", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app.Vehicle);
                lock (typeof(Vehicle.Autopilot).GetField("_state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app.Vehicle))
                    parameters.Remove("COM_DL_LOSS_T");
                var started = DateTime.Now;
                app.MenuItem("Settings", "Emergency actions").PerformClick();

                // Opening the dialog must give up on the missing value within 60 seconds and
                // report it rather than block.
                Assert.True(DateTime.Now - started < TimeSpan.FromSeconds(60));
                // Seen is enumerated under its own lock while dialogs may still be added.
                lock (app.Dialogs.Seen) Assert.Contains(app.Dialogs.Seen, m => m.Contains("Not all safety parameters"));
            }
        }

        [Fact]
        public void MapControls_FollowTheArmingState()
        {
            using (var app = new ConnectedProgram())
            {
                var map = MainView._dockMap;
                // Disarmed, the map keeps the menu that a right click chose, here none.
                map.MainMap.ContextMenuStrip = null;
                // A condition that never holds makes Pump just let updates run up to its limit;
                // the menu must still be null afterwards.
                DialogCloser.Pump(() => false, 1);
                Assert.Null(map.MainMap.ContextMenuStrip);

                // Two passes check that arming again after a disarm shows the airspeed button and
                // the actions menu once more.
                for (int arming = 0; arming < 2; arming++)
                {
                    Assert.True(MainView.MavInterface.doARM(true, false));
                    Assert.True(DialogCloser.Pump(() => map.ITB_ChangeAirspeed.Visible, 10));
                    // Once armed, the map uses its actions menu as the context menu.
                    Assert.Same(map.MapActionsMenu, map.MainMap.ContextMenuStrip);
                    Assert.True(MainView.MavInterface.doARM(false, true));
                    Assert.True(DialogCloser.Pump(() => !map.ITB_ChangeAirspeed.Visible, 10));
                }
            }
        }

        [Fact]
        public void LogDownload_IsRefusedWhileArmed()
        {
            using (var app = new ConnectedProgram())
            {
                // Arm first and wait until the state reports it, since the refusal depends on the
                // armed flag.
                Assert.True(MainView.MavInterface.doARM(true, false));
                Assert.True(DialogCloser.Pump(() => MainView.MavInterface.MAV.cs.IsVehicleArmed, 10));

                app.MenuItem("Tools", "Download log files").PerformClick();

                // No LogDownloadTool document opens; a refusal message is shown instead.
                Assert.Null(app.Document("LogDownloadTool"));
                Assert.Contains(app.Dialogs.Seen, m => m.Contains("Log download function is not allowed"));
                // Disarm and wait for the state to follow before ConnectedProgram is disposed.
                Assert.True(MainView.MavInterface.doARM(false, true));
                Assert.True(DialogCloser.Pump(() => !MainView.MavInterface.MAV.cs.IsVehicleArmed, 10));
            }
        }
    }
}
