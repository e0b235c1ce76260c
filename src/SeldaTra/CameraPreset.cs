using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace torsaFen.SeldaTra
{
    /// <summary>Sensor size (mm), image size (px) and focal length (mm) of one camera.</summary>
    public class CameraPresetData
    {
        public string Name;
        public float FocusLength;
        public float SensorWidth;
        public float SensorHeight;
        public float ImageWidth;
        public float ImageHeight;
    }

    /// <summary>
    /// The named camera presets, read from xml_definitions/cameras.csv (name, focal length, sensor width and
    /// height, image width and height per line).
    /// </summary>
    public class CameraPreset
    {
        static CameraPreset _instance;
        readonly List<CameraPresetData> _presets = new List<CameraPresetData>();

        CameraPreset(string file)
        {
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file).Skip(1))
            {
                string[] c = line.Split(',');
                if (c.Length < 6) continue;
                Func<int, float> f = i => float.Parse(c[i], CultureInfo.InvariantCulture);
                _presets.Add(new CameraPresetData { Name = c[0].Trim(), FocusLength = f(1), SensorWidth = f(2), SensorHeight = f(3), ImageWidth = f(4), ImageHeight = f(5) });
            }
        }

        public static CameraPreset GetInstance() =>
            _instance ?? (_instance = new CameraPreset(Path.Combine(Utilities.Settings.GetRunningDirectory(), "xml_definitions", "cameras.csv")));

        public string[] GetCameraPresets() => _presets.Select(p => p.Name).ToArray();

        /// <summary>The preset of that name; an unknown name gives the first preset.</summary>
        public CameraPresetData GetPresetByName(string name) =>
            _presets.FirstOrDefault(p => p.Name == name) ?? _presets.FirstOrDefault() ?? new CameraPresetData { Name = name };
    }
}
