/*
 * Starts the main window in two ways. With the second MainView argument true, it checks the dock
 * panels, map and menus the window builds. With it false, it checks that the window is disabled
 * beneath a LicenseForm. Docked walks the dock panel's regions, their groups and each group's
 * contents to collect the docked windows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DarkUI.Docking;
using torsaFen.Forms.Dialogs;
using Xunit;

namespace torsaFen.Tests
{
    [Collection("Program")]
    public class ProgramStartTests
    {
        static List<DarkDockContent> Docked(DarkDockPanel panel) =>
            panel.Controls.Cast<Control>().SelectMany(region => region.Controls.OfType<DarkDockGroup>())
                .SelectMany(group => group.Controls.OfType<DarkDockContent>()).ToList();

        [Fact]
        public void StartPath_BuildsEveryPanelTheMapAndTheMenus()
        {
            // The windows stay (hidden) for the rest of the run: their panels keep listening to the program's mission.
            var main = new MainView(false, true);
            main.Show();
            try
            {
                var titles = Docked(main.DockPanel).Select(c => c.DockText).ToList();
                Assert.Contains("Artificial Horizon", titles);
                Assert.Contains("Telemetry", titles);
                Assert.Contains("Messages", titles);
                Assert.Contains("Waypoint manager", titles);
                Assert.Contains("Elevation", titles);
                Assert.Contains(main.DockPanel.GetDocuments(), d => d.SerializationKey == "DockMap");
                Assert.NotNull(MainView._dockMap.MainMap.MapProvider);

                // Drop-down buttons without text are skipped, so ToDictionary can key the menus by
                // name.
                var menus = main.TopMenuToolStrip.Items.OfType<ToolStripDropDownButton>().Where(m => m.Text != null).ToDictionary(m => m.Text);
                var view = menus["View"].DropDownItems.OfType<ToolStripMenuItem>().ToList();
                Assert.Equal(5, view.Count);
                Assert.All(view, item => Assert.True(item.Checked));
                Assert.True(main.Enabled);
            }
            finally
            {
                main.Hide();
            }
        }

        [Fact]
        public void WithoutLicence_TheMainWindowIsDisabledUnderTheActivationForm()
        {
            var main = new MainView(false, false);
            main.Show();
            // The activation form is looked up among the application's open forms right after
            // Show, and exactly one must be visible.
            var activation = Application.OpenForms.OfType<LicenseForm>().ToList();
            try
            {
                Assert.False(main.Enabled);
                Assert.Single(activation);
                Assert.True(activation[0].Visible);
            }
            finally
            {
                // Activation forms are disposed so they do not stay open during later tests in the
                // collection.
                activation.ForEach(f => f.Dispose());
                main.Hide();
            }
        }
    }
}
