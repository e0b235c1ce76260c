using System;
using System.Net;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Utilities;

namespace torsaFen.SeldaTra.Lic
{
    /// <summary>
    /// Asks the licence server whether a machine id is licensed, and keeps the local activation in step with the
    /// answer. The server address is the LicenseServer setting.
    /// </summary>
    public class LicenseValidator
    {
        const string DefaultServer = "http://127.0.0.1:8765/licence/";
        static LicenseValidator _instance;

        public static LicenseValidator Instance() => _instance ?? (_instance = new LicenseValidator());

        string Server
        {
            get
            {
                string url = Settings.Instance["LicenseServer"] ?? DefaultServer;
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        /// <summary>
        /// True when the server confirms the licence of this machine id; the activation is then stored locally.
        /// Throws when the server cannot be asked.
        /// </summary>
        public bool Validate(string guid)
        {
            string answer;
            using (var client = new WebClient())
                answer = client.DownloadString(Server + "validate?guid=" + Uri.EscapeDataString(guid));
            bool valid = JObject.Parse(answer).Value<bool>("valid");
            if (valid)
                using (var key = Registry.CurrentUser.CreateSubKey(License.RegistryKey))
                    key.SetValue("Activation", License.ActivationFor(guid));
            return valid;
        }

        /// <summary>Removes the stored activation of a machine id.</summary>
        public bool RemoveRegistryEntry(string guid)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(License.RegistryKey, true))
            {
                if (key?.GetValue("Activation") == null) return false;
                key.DeleteValue("Activation");
                return true;
            }
        }
    }
}
