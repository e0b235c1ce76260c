using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Communication;
using DarkUI.Docking;
using Vehicle;

namespace torsaFen.Tests
{
    /// <summary>
    /// The program's main window connected, through its own connection menu and Connect button, to the vehicle
    /// stand-in on a loopback UDP port (saved as the connection "testvehicle").
    /// </summary>
    public sealed class ConnectedProgram : IDisposable
    {
        readonly string _uav;
        public readonly Autopilot Vehicle;
        public readonly MainView Main;
        public readonly DialogCloser Dialogs = new DialogCloser();

        public ConnectedProgram(string vehicleLogs = null)
        {
            int port = ProgramFixture.FreePort();
            Vehicle = new Autopilot(new CommUdp(new byte[0], port), 50.9787, 11.0328, vehicleLogs);
            Vehicle.Start();
            _uav = Path.Combine(Utilities.Settings.GetUserDataDirectory(), "testvehicle.uav");
            File.WriteAllText(_uav, "<uav><name>testvehicle</name><address>127.0.0.1</address><port>" + port + "</port><systemid>1</systemid></uav>");

            Main = new MainView(false, true);
            Main.Show();
            ToolStripDropDownButton connection = null;
            // If no drop-down lists testvehicle within 10 seconds, connection stays null and the
            // next line throws NullReferenceException.
            DialogCloser.Pump(() => (connection = Main.TopMenuToolStrip.Items.OfType<ToolStripDropDownButton>()
                .FirstOrDefault(b => b.DropDownItems.Cast<ToolStripItem>().Any(i => i.Text == "testvehicle"))) != null, 10);
            connection.Text = "testvehicle";
            Item("Connect").PerformClick();
            // The result of this wait is dropped. A vehicle that never reaches LOITER with a
            // non-zero latitude within 20 seconds still leaves a constructed object.
            DialogCloser.Pump(() => Main.IsConnected && MainView.MavInterface.MAV.cs.VehicleFlightMode == "LOITER" && MainView.MavInterface.MAV.cs.VehicleLatitude != 0, 20);
        }

        /// <summary>
        /// First throws InvalidOperationException when no top-menu item has this text.
        /// </summary>
        public ToolStripItem Item(string text) => Main.TopMenuToolStrip.Items.Cast<ToolStripItem>().First(i => i.Text == text);

        public ToolStripItem MenuItem(string menu, string text) =>
            ((ToolStripDropDownItem)Item(menu)).DropDownItems.Cast<ToolStripItem>().First(i => i.Text == text);

        /// <summary>
        /// Gives null when no open document has this serialization key.
        /// </summary>
        public DarkDockContent Document(string key) => Main.DockPanel.GetDocuments().FirstOrDefault(d => d.SerializationKey == key);

        /// <summary>Disconnects once the vehicle's state has settled and its panels have been updated.</summary>
        public void Dispose()
        {
            // With a condition that never holds, Pump runs for the whole second, so queued window
            // messages are handled before and after disconnecting.
            DialogCloser.Pump(() => false, 1);
            if (Main.IsConnected) Item("Disconnect").PerformClick();
            DialogCloser.Pump(() => false, 1);
            Main.Hide();
            Vehicle.Stop();
            File.Delete(_uav);
            Dialogs.Dispose();
        }
    }
}
