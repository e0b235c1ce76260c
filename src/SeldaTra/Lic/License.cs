using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace torsaFen.SeldaTra.Lic
{
    /// <summary>
    /// The local licence state, kept in the current user's registry: this machine's id, created once, and the
    /// activation that LicenseValidator writes when the licence server confirms the id.
    /// </summary>
    public class License
    {
        internal const string RegistryKey = @"Software\torsaFen\License";
        readonly string _guid;

        public License()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(RegistryKey))
            {
                _guid = key.GetValue("MachineGuid") as string;
                if (string.IsNullOrEmpty(_guid))
                {
                    _guid = Guid.NewGuid().ToString();
                    key.SetValue("MachineGuid", _guid);
                }
            }
        }

        public string GetGuid() => _guid;

        /// <summary>True when an activation for this machine id is stored.</summary>
        public bool IsValidLicense
        {
            get
            {
                using (var key = Registry.CurrentUser.OpenSubKey(RegistryKey))
                    return key?.GetValue("Activation") as string == ActivationFor(_guid);
            }
        }

        internal static string ActivationFor(string guid)
        {
            using (var sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes("torsaFen:" + guid))).Replace("-", "");
        }
    }
}
