/*
 * Tests how plug-ins are found, version-checked, unpacked and updated. MenuPlugin is loaded by the
 * program once this test assembly is copied into a Plugins folder under the working directory, and
 * its MenuPath puts it under a top-level menu. The extraction and pending-update tests call
 * PluginLoader directly on files. The pending lists are text files in the working directory.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using DarkUI.Docking;
using FenvaRa;
using Xunit;

namespace torsaFen.Tests
{
    /// <summary>A plug-in with its own top-level menu: the program loads it from this test assembly, copied into Plugins/.</summary>
    public class MenuPlugin : IPlugin
    {
        public DarkToolWindow pluginUI { get; set; }
        public bool isWidget => false;
        public string Name => "Menu plugin";
        /// <summary>
        /// The text before the slash becomes the top-level menu the loading test looks for.
        /// </summary>
        public string MenuPath => "Test plugins/Menu plugin";
        public string gcsVersion => "1.0.0";
        public bool isLicenseValidated { get; set; }
        public void RunOnStart() { }
        public void RunOnClose() { }
        public void Run() { }
    }

    [Collection("Program")]
    public class PluginTests
    {
        [Fact]
        public void MenuPlugin_IsLoadedOnAConfigWithoutPortName()
        {
            string plugins = Path.Combine(Directory.GetCurrentDirectory(), "Plugins");
            Directory.CreateDirectory(plugins);
            // The whole test assembly, MenuPlugin included, is copied into Plugins under another
            // name. The folder and everything in it is deleted when the test ends.
            File.Copy(typeof(MenuPlugin).Assembly.Location, Path.Combine(plugins, "MenuPlugin.dll"));
            // PortName is cleared so the program starts from a config that has none.
            Utilities.Settings.Instance["PortName"] = null;
            var main = new MainView(false, true);
            main.Show();
            try
            {
                var menu = main.TopMenuToolStrip.Items.OfType<ToolStripDropDownButton>().Single(m => m.Text == "Test plugins");
                Assert.Equal("Menu plugin", menu.DropDownItems[0].Text);
            }
            finally
            {
                main.Hide();
                Directory.Delete(plugins, true);
            }
        }

        [Theory]
        [InlineData("1.0.0", "1.0.0", true)]
        [InlineData("2.0.0", "1.9.9", true)]
        [InlineData("1.4.2", "1.10.0", false)]
        [InlineData("2.1.0", "2.1.3", false)]
        [InlineData("1.0", "1.0.0", false)]
        public void Plugin_IsLoadedOnlyWhenTheProgramIsRecentEnough(string program, string needed, bool compatible)
        {
            // Versions compare part by part as numbers, so 1.4.2 is older than 1.10.0 even though
            // it sorts later as text. 1.0 is not taken as meeting 1.0.0.
            Assert.Equal(compatible, PluginLoader.isPluginCompatible(program, needed));
        }

        [Fact]
        public void ArchiveEntry_OutsideTheTargetIsRefused()
        {
            string target = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string zipFile = target + ".zip";
            using (var zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
            {
                using (var w = new StreamWriter(zip.CreateEntry("Plugins/ok.txt").Open())) w.Write("ok");
                // This entry's name climbs out of the target with .., so it would land beside the
                // target rather than inside it.
                using (var w = new StreamWriter(zip.CreateEntry("../escaped.txt").Open())) w.Write("no");
            }
            try
            {
                using (var zip = ZipFile.OpenRead(zipFile))
                    Assert.Throws<IOException>(() => PluginLoader.ExtractToDirectory(zip, target, true));
                Assert.True(File.Exists(Path.Combine(target, "Plugins", "ok.txt")));
                Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(target), "escaped.txt")));
            }
            finally
            {
                File.Delete(zipFile);
                Directory.Delete(target, true);
            }
        }

        [Fact]
        public void PendingDeletesAndUpdates_AreAppliedAtStart()
        {
            string plugins = Path.Combine(Directory.GetCurrentDirectory(), "Plugins");
            Directory.CreateDirectory(plugins);
            string old = Path.Combine(plugins, "pending-old.dll");
            File.WriteAllText(old, "old");
            // to_be_deleted.txt names plug-ins by base name, one per line, so pending-old removes
            // Plugins/pending-old.dll.
            File.WriteAllText("to_be_deleted.txt", "pending-old\n");
            string zipFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".zip");
            using (var zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
            using (var w = new StreamWriter(zip.CreateEntry("Plugins/pending-new.txt").Open()))
                w.Write("new");
            // to_be_updated.txt lists archives to unpack, one path per line. Entry paths are taken
            // relative to the working directory, so Plugins/pending-new.txt lands in plugins.
            File.WriteAllText("to_be_updated.txt", zipFile + "\n");
            try
            {
                // Both steps return true. Afterwards the old plug-in, the archive and both list
                // files are gone.
                Assert.True(PluginLoader.DeletePendingPlugins(true));
                Assert.True(PluginLoader.ExtractPendingPlugins(true));

                Assert.False(File.Exists(old));
                Assert.Equal("new", File.ReadAllText(Path.Combine(plugins, "pending-new.txt")));
                Assert.False(File.Exists(zipFile));
                Assert.False(File.Exists("to_be_deleted.txt"));
                Assert.False(File.Exists("to_be_updated.txt"));
            }
            finally
            {
                Directory.Delete(plugins, true);
            }
        }
    }
}
