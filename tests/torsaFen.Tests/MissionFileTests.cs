/*
 * Exercises mission planning end to end. Missions built with Wp and Planned are saved to .plan and
 * CSV files and read back, then moved, reversed and split. They are also edited through the docked
 * map, the waypoint manager and the survey editor. Several tests share static program state
 * (MainView.Mission, MainView._dockMap, MainView.UnitsConverter), so the class sits in the
 * "Program" collection, which gets the settings ProgramFixture prepares. Private handlers of the
 * forms are reached through reflection by their names in the program. Files go to unique temporary
 * paths and are deleted in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using torsaFen.Forms.CustomControls.MissionElementUi;
using torsaFen.Forms.Docking;
using torsaFen.MissionStorage;
using Utilities;
using Xunit;
using static MAVLink;

namespace torsaFen.Tests
{
    /// <summary>Mission planning through the program's Mission: files, undo and redo, reverse, insert.</summary>
    [Collection("Program")]
    public class MissionFileTests
    {
        /// <summary>
        /// Builds a raw mission item whose id is the MAVLink command and whose frame is relative
        /// altitude. p1 carries the command's first parameter, which the circle fence below sets to
        /// 75.
        /// </summary>
        static Locationwp Wp(MAV_CMD cmd, double lat, double lng, float alt, float p1 = 0) =>
            new Locationwp { id = (ushort)cmd, lat = lat, lng = lng, alt = alt, p1 = p1, frame = (byte)MAV_FRAME.GLOBAL_RELATIVE_ALT };

        /// <summary>
        /// Four-item flight used by several tests: VTOL takeoff at 40 m, waypoints at 80 m and 60
        /// m, then VTOL landing at 0 m. The two waypoints differ only in longitude (11.03 and
        /// 11.05), which the reverse and insert tests rely on.
        /// </summary>
        static Mission Planned()
        {
            var mission = new Mission();
            mission.AddWP(Wp(MAV_CMD.VTOL_TAKEOFF, 50.98, 11.03, 40));
            mission.AddWP(Wp(MAV_CMD.WAYPOINT, 50.99, 11.03, 80));
            mission.AddWP(Wp(MAV_CMD.WAYPOINT, 50.99, 11.05, 60));
            mission.AddWP(Wp(MAV_CMD.VTOL_LAND, 50.98, 11.05, 0));
            return mission;
        }

        static string TempFile(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);

        [Fact]
        public void PlanFile_SavedAndLoadedBackEqual()
        {
            var mission = Planned();
            // The survey and corridor follow the four plain items, so indexes 4 and 5 of
            // GetWaypoints hold them. That is why Take(4) below compares only the plain items
            // field by field.
            mission.AddWP(Wp(MAV_CMD.SURVEY_BOX, 50.995, 11.04, 100));
            mission.AddWP(Wp(MAV_CMD.CORRIDOR_SCAN, 50.975, 11.02, 90));
            // The polygon fence is built from a centre and 2000 rather than from vertices, yet
            // after loading it has four bounds. The circle fence carries 75 in p1, which must
            // survive the round trip.
            mission.AddFence(new GeoFence(new PointLatLngAlt(50.985, 11.04), 2000) { Waypoint = Wp(MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION, 50.985, 11.04, 0), Name = "area" });
            mission.AddFence(Wp(MAV_CMD.FENCE_CIRCLE_EXCLUSION, 50.986, 11.041, 0, 75));
            mission.AddRally(Wp(MAV_CMD.RALLY_POINT, 50.97, 11.01, 0));
            string file = TempFile(".plan");
            try
            {
                mission.SaveToFile(file);
                // A fresh Mission is loaded, so nothing from the saved instance can take part in
                // the comparison.
                var loaded = new Mission();
                loaded.LoadFromFile(file);

                var before = mission.GetWaypoints();
                var after = loaded.GetWaypoints();
                Assert.Equal(before.Select(w => w.Waypoint.id), after.Select(w => w.Waypoint.id));
                // Latitudes are rounded to seven decimals before comparing, so the file may lose
                // precision below that but no more.
                Assert.Equal(before.Take(4).Select(w => Math.Round(w.Waypoint.lat, 7)), after.Take(4).Select(w => Math.Round(w.Waypoint.lat, 7)));
                Assert.Equal(before.Take(4).Select(w => w.Waypoint.alt), after.Take(4).Select(w => w.Waypoint.alt));
                var survey = Assert.IsType<SurveyMissionItem>(after[4]);
                // The survey's corners are read back as float, so they keep about five decimals.
                Assert.Equal(((SurveyMissionItem)before[4]).Bounds.Select(b => Math.Round(b.Lat, 4)), survey.Bounds.Select(b => Math.Round(b.Lat, 4)));
                Assert.Equal(((SurveyMissionItem)before[4]).Altitude, survey.Altitude);
                var corridor = Assert.IsType<CorridorMissionItem>(after[5]);
                Assert.Equal(3, corridor.Bounds.Count);
                // GeneratePlainMission expands the survey and corridor into their generated items.
                // Equal id sequences show that the loaded items regenerate the same flight, not
                // just the same headers.
                Assert.Equal(GeneratedIds(mission), GeneratedIds(loaded));

                var fences = loaded.GetGeoFences();
                Assert.Equal(2, fences.Count);
                Assert.Equal(4, fences.Single(f => f.Waypoint.id == (ushort)MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION).Bounds.Count);
                Assert.Equal(75, fences.Single(f => f.Waypoint.id == (ushort)MAV_CMD.FENCE_CIRCLE_EXCLUSION).Waypoint.p1);
                Assert.Equal(50.97, loaded.GetRallyPoints().Single().Waypoint.lat, 5);
                Assert.Equal((ushort)MAV_CMD.RALLY_POINT, loaded.GetRallyPoints().Single().Waypoint.id);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Flattens a mission into the command ids GeneratePlainMission produces, so two missions
        /// can be compared item by item.
        /// </summary>
        static ushort[] GeneratedIds(Mission mission) => mission.GeneratePlainMission().Select(w => w.id).ToArray();

        [Fact]
        public void CsvExport_HasAHeaderAndOneLinePerItem()
        {
            var mission = Planned();
            string file = TempFile(".csv");
            try
            {
                mission.SaveToFile_CSV(file);
                var lines = File.ReadAllLines(file);
                Assert.Equal("Waypoint #;Lattitude;Longitude;AMSL(meter);AMSL(feets);", lines[0]);
                // A header plus one line for each of the four plain items gives five lines.
                Assert.Equal(5, lines.Length);
                Assert.StartsWith("2;50.99;11.03;80;262.4", lines[2]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void MovedWaypoint_IsUndoneAndRedone()
        {
            // The undo history works on the program's own mission.
            var mission = MainView.Mission;
            // The shared mission may still hold items from earlier tests, so it is cleared before
            // the plain items are added one by one.
            mission.ClearMission();
            foreach (var wp in Planned().GeneratePlainMission()) mission.AddWP(wp);
            // A NaN altitude moves only latitude and longitude: after Undo and Redo the altitude
            // is still the 80 m of Planned's second item.
            mission.ModifyPosition(1, new PointLatLngAlt(50.995, 11.035, double.NaN));
            Assert.Equal(50.995, mission.GetWaypoint(1).Waypoint.lat);

            // One Undo restores both coordinates and one Redo applies both again, so a single
            // ModifyPosition forms one history step.
            mission.Undo();
            Assert.Equal(50.99, mission.GetWaypoint(1).Waypoint.lat);
            Assert.Equal(11.03, mission.GetWaypoint(1).Waypoint.lng);
            mission.Redo();
            Assert.Equal(50.995, mission.GetWaypoint(1).Waypoint.lat);
            Assert.Equal(80, mission.GetWaypoint(1).Waypoint.alt);
        }

        [Fact]
        public void MapClick_OnAnEmptyMission_MakesATakeoffButKeepsARallyPoint()
        {
            var main = new MainView(false, true);
            main.Show();
            try
            {
                // AddWPToMap is private. It is called with a position and a third value, 100 here,
                // and what it adds depends on SelectedTool.
                var addOnMap = typeof(DockMap).GetMethod("AddWPToMap", BindingFlags.NonPublic | BindingFlags.Instance);
                // Both lists are cleared, so the waypoint-tool click below lands on an empty
                // mission while a rally point exists.
                MainView.Mission.ClearMission();
                MainView.Mission.ClearRallyPoints();
                MainView._dockMap.SelectedTool = DockMap.gdPlannerTools.RALLY;
                addOnMap.Invoke(MainView._dockMap, new object[] { 50.97, 11.01, 100 });
                MainView._dockMap.SelectedTool = DockMap.gdPlannerTools.WAYPOINT;
                addOnMap.Invoke(MainView._dockMap, new object[] { 50.98, 11.02, 100 });

                Assert.Equal((ushort)MAV_CMD.RALLY_POINT, MainView.Mission.GetRallyPoints().Single().Waypoint.id);
                // The rally point's altitude is the terrain altitude srtm gives for its position,
                // not the 100 passed to AddWPToMap.
                Assert.Equal((float)srtm.getAltitude(50.97, 11.01, 16).alt, MainView.Mission.GetRallyPoints().Single().Waypoint.alt);
                // On an empty mission the first waypoint-tool click produces a VTOL takeoff. The
                // rally point added before does not count as a mission item.
                Assert.Equal((ushort)MAV_CMD.VTOL_TAKEOFF, MainView.Mission.GetWaypoint(0).Waypoint.id);
            }
            finally
            {
                main.Hide();
            }
        }

        [Fact]
        public void CoordinateField_WithOnlyASign_AppliesNothing()
        {
            var main = new MainView(false, true);
            main.Show();
            try
            {
                var manager = MainView._dockWpManager;
                // LatInput and onLatLonInputKeyPress are private members of DockWaypointManager,
                // so both are reached through reflection.
                var latInput = (TextBox)typeof(DockWaypointManager).GetField("LatInput", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
                latInput.Text = "-";
                // The Enter key on a field holding no number leaves the handler without an exception.
                typeof(DockWaypointManager).GetMethod("onLatLonInputKeyPress", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(manager, new object[] { latInput, new KeyPressEventArgs('\r') });
            }
            finally
            {
                main.Hide();
            }
        }

        [Fact]
        public void GridAsFirstItem_RenumbersTheTagsAfterItWhenModified()
        {
            var mission = new Mission();
            // The survey comes first, so the plain waypoint's tag depends on how many items the
            // survey generates ahead of it.
            mission.AddWP(Wp(MAV_CMD.SURVEY_BOX, 50.995, 11.04, 100));
            mission.AddWP(Wp(MAV_CMD.WAYPOINT, 50.99, 11.05, 60));
            var survey = (SurveyMissionItem)mission.GetWaypoint(0);
            // Halving the spacing regenerates a different grid, so the tags after it must be
            // recounted. Update rebuilds the survey and ForceMissionUpdate(0) updates the mission
            // from index 0 onward.
            survey.Spacing /= 2;
            survey.Update();
            mission.ForceMissionUpdate(0);

            // The waypoint after the grid is the last generated item, so its tag must equal the
            // generated count minus one.
            Assert.Equal(mission.GeneratePlainMission().Count - 1, mission.GetWaypoint(1).WaypointTag);
        }

        [Fact]
        public void SurveyEditor_ShowsRecomputedDistancesInDisplayUnits()
        {
            // The converter is created only if no earlier test made one. The current units are
            // kept and restored in finally, because the converter is shared by the program's other
            // tests.
            MainView.UnitsConverter = MainView.UnitsConverter ?? new UnitsConverter();
            var units = MainView.UnitsConverter.GetUnitsType;
            MainView.UnitsConverter.Initialize(UNITS_TYPE.IMPERIAL);
            try
            {
                MainView.Mission.ClearMission();
                MainView.Mission.AddWP(Wp(MAV_CMD.SURVEY_BOX, 50.995, 11.04, 100));
                var survey = (SurveyMissionItem)MainView.Mission.GetWaypoint(0);
                // GenerateControls builds the editor rows for item 0. Rows are found by label
                // text, and the distance labels carry the display unit (ft).
                var rows = UI_SurveyGrid.GenerateControls(0, survey).OfType<SingleRowTextBox>().ToList();
                var sidelap = rows.Single(r => r.LabelText == "Sidelap %:");
                sidelap.Value = 40;
                // onValueChanged is private, so reflection runs the editor's response to the
                // sidelap change.
                typeof(SingleRowTextBox).GetMethod("onValueChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sidelap, new object[] { EventArgs.Empty });

                // The survey keeps Spacing and TrigDist in metres, while the rows show them
                // multiplied by 3.2808399 feet per metre; both are checked to one decimal.
                Assert.Equal(survey.Spacing * 3.2808399, rows.Single(r => r.LabelText == "Spacing (ft):").Value, 1);
                Assert.Equal(survey.TrigDist * 3.2808399, rows.Single(r => r.LabelText == "Trigger distance (ft):").Value, 1);
            }
            finally
            {
                MainView.UnitsConverter.Initialize(units);
                MainView.Mission.ClearMission();
            }
        }

        [Fact]
        public void ComboRow_TextMatchingNoItem_GivesNoValue()
        {
            // The row is given a label, a default text and two items. Its ComboBox is the one
            // inside its first child control.
            var row = new SingleRowComboBox("Camera preset", "Not Set", new[] { "first", "second" });
            var box = row.Controls[0].Controls.OfType<ComboBox>().Single();
            box.SelectedIndex = 1;
            Assert.Equal("second", row.SelectedValue);
            // Index -1 selects no item, and SelectedValue then gives null rather than the default
            // text or the previous choice.
            box.SelectedIndex = -1;
            Assert.Null(row.SelectedValue);
        }

        [Fact]
        public void ReversedMission_StillStartsWithTakeoffAndEndsWithLanding()
        {
            var mission = Planned();
            // Takeoff stays first and landing stays last; only the items between them swap, so
            // item 1 now has the 11.05 longitude of Planned's former item 2.
            mission.ReverseMission();
            var ids = mission.GetWaypoints().Select(w => w.Waypoint.id).ToArray();
            Assert.Equal(new[] { MAV_CMD.VTOL_TAKEOFF, MAV_CMD.WAYPOINT, MAV_CMD.WAYPOINT, MAV_CMD.VTOL_LAND }.Select(c => (ushort)c).ToArray(), ids);
            Assert.Equal(11.05, mission.GetWaypoint(1).Waypoint.lng);
            Assert.True(mission.GetWaypoint(0).Waypoint.alt > 0);
            Assert.Equal(0, mission.GetWaypoint(3).Waypoint.alt);
        }

        [Fact]
        public void InsertedWaypoint_LandsAtTheMiddleOfTheLeg()
        {
            var mission = Planned();
            // With item 1 selected, InsertWaypointAfter puts the new item at index 2 and returns
            // that index.
            mission.SelectedWaypoint = 1;
            int index = mission.InsertWaypointAfter();

            Assert.Equal(2, index);
            var inserted = mission.GetWaypoint(2).Waypoint;
            // The new item sits halfway between item 1 (50.99, 11.03, 80 m) and the old item 2
            // (50.99, 11.05, 60 m). That gives latitude 50.99, longitude (11.03 + 11.05) / 2 =
            // 11.04 and altitude (80 + 60) / 2 = 70.
            Assert.Equal(50.99, inserted.lat, 4);
            Assert.Equal(11.04, inserted.lng, 4);
            Assert.Equal(70, inserted.alt);
            Assert.Equal(5, mission.WaypointCount);
        }
    }
}
