/*
 * Gives the "Program" test collection a settings file of its own. The constructor backs up the
 * user's config and dock layout, writes a minimal config and reloads Settings, and Dispose puts
 * the backups back. FreePort supplies loopback ports, here for the licence URL and elsewhere for
 * the services process.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace torsaFen.Tests
{
    /// <summary>
    /// Runs the program's tests against settings of their own: the user's config.xml and dock layout are set aside
    /// and restored afterwards; the online check pings this machine and the licence server is a closed local port.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        readonly string _config = Utilities.Settings.Instance.FileName;
        readonly string _layout = Path.Combine(Utilities.Settings.GetUserDataDirectory(), "dockpanel.config");
        /// <summary>
        /// Static and unique per run through a GUID, so each run logs to a fresh temporary folder.
        /// </summary>
        public static readonly string LogDir = Path.Combine(Path.GetTempPath(), "torsaFen-test-logs-" + Guid.NewGuid());

        public ProgramFixture()
        {
            Directory.CreateDirectory(Utilities.Settings.GetUserDataDirectory());
            SetAside(_config);
            SetAside(_layout);
            File.WriteAllText(_config,
                "<settings>" +
                "<setting key=\"OnlineCheckHosts\" value=\"127.0.0.1,127.0.0.1,127.0.0.1\" />" +
                "<setting key=\"LicenseServer\" value=\"http://127.0.0.1:" + FreePort() + "/licence/\" />" +
                "<setting key=\"LogDir\" value=\"" + LogDir + "\" />" +
                "</settings>");
            // Load rereads the file just written, so the existing settings instance picks up the
            // test values.
            Utilities.Settings.Instance.Load();
        }

        static void SetAside(string file)
        {
            if (File.Exists(file)) File.Copy(file, file + ".testbackup", true);
        }

        static void Restore(string file)
        {
            // No backup means the file did not exist before the tests, so one written during the
            // run is deleted instead.
            if (File.Exists(file + ".testbackup")) File.Copy(file + ".testbackup", file, true);
            else if (File.Exists(file)) File.Delete(file);
            File.Delete(file + ".testbackup");
        }

        public static int FreePort()
        {
            // Port 0 lets the system choose a free port. The listener is released at once, so the
            // port is free when returned but held by nothing.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Restore(_config);
            Restore(_layout);
        }
    }

    /// <summary>
    /// xUnit shares one ProgramFixture across every class marked [Collection("Program")] and does
    /// not run those classes in parallel.
    /// </summary>
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture> { }
}
