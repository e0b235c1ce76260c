/*
 * Each test opens a main window, changes its layout, size, map view or colours, saves, and hides
 * it. It then opens a second window to check what came back. The finally blocks undo changes that
 * the saved state or static fields would otherwise carry into other tests. Saving calls the
 * window's private FormClosing handler by reflection, so the window is saved without being closed.
 * The map is reached through the static MainView._dockMap, not through a window instance. Being in
 * the "Program" collection, these tests do not run in parallel with the other tests of that
 * collection.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GMap.NET;
using Xunit;

namespace torsaFen.Tests
{
    /// <summary>What the main window saves when it closes and the next start restores.</summary>
    [Collection("Program")]
    public class LayoutAndSettingsTests
    {
        /// <summary>
        /// GetMethod gives null if the handler is renamed, and Invoke then throws
        /// NullReferenceException. The arguments describe a user close that is not cancelled.
        /// </summary>
        static void SaveAsAtClose(MainView main) =>
            typeof(MainView).GetMethod("MainView_FormClosing", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(main, new object[] { main, new FormClosingEventArgs(CloseReason.UserClosing, false) });

        /// <summary>
        /// Single throws unless there is exactly one View button and exactly one item with this
        /// text.
        /// </summary>
        static ToolStripMenuItem ViewItem(MainView main, string text) =>
            main.TopMenuToolStrip.Items.OfType<ToolStripDropDownButton>().Single(b => b.Text == "View")
                .DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);

        [Fact]
        public void Layout_IsRestoredByKey()
        {
            var first = new MainView(false, true);
            first.Show();
            ViewItem(first, "Messages").PerformClick();
            // The click toggles the panel, so this holds only when Messages started shown.
            Assert.False(ViewItem(first, "Messages").Checked);
            SaveAsAtClose(first);
            first.Hide();

            var next = new MainView(false, true);
            next.Show();
            try
            {
                Assert.False(ViewItem(next, "Messages").Checked);
                Assert.True(ViewItem(next, "Telemetry").Checked);
                Assert.True(ViewItem(next, "Waypoint manager").Checked);
                Assert.Contains(next.DockPanel.GetDocuments(), d => d.SerializationKey == "DockMap");
            }
            finally
            {
                // Shows Messages again and saves, so the next start is back to the layout this
                // test found.
                ViewItem(next, "Messages").PerformClick();
                SaveAsAtClose(next);
                next.Hide();
            }
        }

        [Fact]
        public void Settings_WrittenAtCloseAreReadAtStart()
        {
            var first = new MainView(false, true);
            first.Show();
            first.Size = new Size(1100, 720);
            MainView._dockMap.MainMap.Position = new PointLatLng(47.5, 8.25);
            MainView._dockMap.MainMap.Zoom = 12;
            SaveAsAtClose(first);
            first.Hide();

            var next = new MainView(false, true);
            next.Show();
            try
            {
                Assert.Equal(new Size(1100, 720), next.Size);
                // The position is compared to 6 decimal places, not exactly.
                Assert.Equal(47.5, MainView._dockMap.MainMap.Position.Lat, 6);
                Assert.Equal(8.25, MainView._dockMap.MainMap.Position.Lng, 6);
                Assert.Equal(12, MainView._dockMap.MainMap.Zoom);
            }
            finally
            {
                next.Hide();
            }
        }

        [Fact]
        public void DayNight_RecoloursTheMapAndThePanelsAndBack()
        {
            var main = new MainView(false, true);
            main.Show();
            var dayNight = main.TopMenuToolStrip.Items.OfType<ToolStripButton>().Single(b => b.Text == "Day/Night");
            // Walks the dock panel two levels down, first the regions and then their groups, to
            // the content titled Telemetry. Single throws unless exactly one is found.
            var telemetry = main.DockPanel.Controls.Cast<Control>()
                .SelectMany(region => region.Controls.Cast<Control>()).SelectMany(group => group.Controls.OfType<DarkUI.Docking.DarkDockContent>())
                .Single(c => c.DockText == "Telemetry");
            // The test expects night mode at the start, so this is the night colour to come back
            // to.
            var nightBack = telemetry.BackColor;
            try
            {
                dayNight.PerformClick();
                Assert.True(MainView.isDayMode);
                // ToArgb compares colour values only, since Color equality also compares how the
                // colour was made, for example by name.
                Assert.Equal(Color.FromArgb(240, 240, 240).ToArgb(), MainView._dockMap.BackColor.ToArgb());
                Assert.Equal(Color.FromArgb(240, 240, 240).ToArgb(), telemetry.BackColor.ToArgb());

                dayNight.PerformClick();
                Assert.False(MainView.isDayMode);
                Assert.Equal(nightBack.ToArgb(), telemetry.BackColor.ToArgb());
            }
            finally
            {
                // isDayMode is static, so a failure while in day mode would otherwise leave later
                // tests in day mode.
                if (MainView.isDayMode) dayNight.PerformClick();
                main.Hide();
            }
        }
    }
}
