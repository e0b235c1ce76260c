using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using Utilities;

namespace torsaFen.Forms.Dialogs
{
    /// <summary>
    /// Checks the update server and installs a newer program. The server holds version.txt: the published
    /// version on the first line and the update file's name on the second. The UpdateServer setting, when set,
    /// replaces updateURL.
    /// </summary>
    public class UpdateWizard : IDisposable
    {
        readonly WebClient _client = new WebClient();
        string _file;

        public string updateURL { get; set; }
        public bool updateFailed { get; private set; }

        string BaseUrl
        {
            get
            {
                string url = Settings.Instance["UpdateServer"] ?? updateURL;
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        /// <summary>Whether the published version is newer than this program's; throws when the server cannot be read.</summary>
        public bool CheckForUpdate()
        {
            string[] lines = _client.DownloadString(BaseUrl + "version.txt").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Version published = Version.Parse(lines[0].Trim());
            _file = lines.Length > 1 ? lines[1].Trim() : null;
            return IsNewer(published, Assembly.GetExecutingAssembly().GetName().Version);
        }

        public static bool IsNewer(Version published, Version own)
        {
            return Normalize(published) > Normalize(own);
        }

        static Version Normalize(Version v) => new Version(v.Major, v.Minor, Math.Max(0, v.Build), Math.Max(0, v.Revision));

        /// <summary>Downloads the update file next to the temporary files and starts it.</summary>
        public void doUpdate()
        {
            updateFailed = true;
            if (_file == null && !CheckForUpdate()) return;
            if (string.IsNullOrEmpty(_file) || Path.GetFileName(_file) != _file) return;
            string target = Path.Combine(Path.GetTempPath(), _file);
            _client.DownloadFile(BaseUrl + Uri.EscapeDataString(_file), target);
            Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
            updateFailed = false;
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }
}
