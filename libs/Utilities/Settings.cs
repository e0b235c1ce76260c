using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Utilities
{
    /// <summary>
    /// The program's key/value settings, kept as an XML file in the user's torsaFen folder.
    /// </summary>
    public class Settings
    {
        static Settings _instance;
        readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public Settings(string fileName)
        {
            FileName = fileName;
        }

        public static Settings Instance => _instance ?? (_instance = new Settings(Path.Combine(GetUserDataDirectory(), "config.xml")));

        public string FileName { get; }

        /// <summary>The value of a key, or null when it is not set.</summary>
        public string this[string key]
        {
            get { lock (_values) return _values.TryGetValue(key, out string value) ? value : null; }
            set { lock (_values) _values[key] = value; }
        }

        public bool ContainsKey(string key)
        {
            lock (_values) return _values.ContainsKey(key);
        }

        public int GetInt32(string key) => (int)GetDouble(key);

        public float GetFloat(string key) => (float)GetDouble(key);

        /// <summary>Reads a number written in this machine's culture or the invariant one; 0 when absent or unreadable.</summary>
        public double GetDouble(string key)
        {
            string value = this[key];
            if (value == null) return 0;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out double result)) return result;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>Folder for the .tlog and .csv logs: the LogDir setting, else logs in the user's torsaFen folder.</summary>
        public string LogDir => this["LogDir"] ?? Path.Combine(GetUserDataDirectory(), "logs");

        /// <summary>Reads the file; a missing file leaves the settings empty.</summary>
        public void Load()
        {
            if (!File.Exists(FileName)) return;
            var doc = XDocument.Load(FileName);
            lock (_values)
            {
                _values.Clear();
                foreach (var element in doc.Root.Elements("setting"))
                    _values[(string)element.Attribute("key")] = (string)element.Attribute("value");
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            XDocument doc;
            lock (_values)
                doc = new XDocument(new XElement("settings",
                    _values.Where(kv => kv.Value != null).OrderBy(kv => kv.Key)
                        .Select(kv => new XElement("setting", new XAttribute("key", kv.Key), new XAttribute("value", kv.Value)))));
            doc.Save(FileName);
        }

        /// <summary>The user's torsaFen folder, where settings, layouts and connections live.</summary>
        public static string GetUserDataDirectory() =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "torsaFen");

        public static string GetMapCacheDirectory() => Path.Combine(GetUserDataDirectory(), "gmapcache") + Path.DirectorySeparatorChar;

        /// <summary>The program's own folder, with a trailing separator.</summary>
        public static string GetRunningDirectory()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            return Path.GetDirectoryName(assembly.Location) + Path.DirectorySeparatorChar;
        }
    }
}
