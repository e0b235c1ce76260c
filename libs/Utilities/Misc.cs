/*
 * Holds small shared helpers for the ground station. MathHelper does integer range mapping and
 * radian-to-degree conversion. MeasurementType and DisplayTextAttribute label values with a
 * caption, an alarm range, a number of decimals and a kind of measurement. IProgressReporterDialog
 * is a contract for a status dialog that can be aborted. Airports builds one static, lock-guarded
 * list of airports from CSV files, and each read adds to what earlier reads left.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Utilities
{
    public static class MathHelper
    {
        /// <summary>
        /// Multiply radians by rad2deg to get degrees, or degrees by deg2rad to get radians; for
        /// example, π × rad2deg = 180.
        /// </summary>
        public const double rad2deg = 180.0 / Math.PI;
        public const double deg2rad = Math.PI / 180.0;

        /// <summary>Maps x from one range onto another, linearly.</summary>
        public static int map(int x, int in_min, int in_max, int out_min, int out_max)
        {
            // All of this is integer arithmetic, so the product is formed before the division and
            // the result is truncated toward zero. For example, map(5, 0, 10, 0, 100) = 5 × 100 /
            // 10 + 0 = 50, and map(3, 0, 4, 0, 10) = 30 / 4 = 7. If in_min equals in_max, this
            // throws DivideByZeroException.
            return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
        }

        public static double Degrees(double radians) => radians * rad2deg;
    }

    public enum MeasurementType
    {
        None,
        Unknown,
        Speed,
        Altitude,
        Distance,
        Temperature
    }

    /// <summary>Marks a CurrentState value that the telemetry tiles can show, with its alarm range.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DisplayTextAttribute : Attribute
    {
        /// <summary>
        /// The two thresholds are stored as given; nothing here checks that tresholdMin is not
        /// greater than tresholdMax.
        /// </summary>
        public DisplayTextAttribute(string text, float tresholdMin, float tresholdMax, int decimals, MeasurementType type)
        {
            Text = text;
            TresholdMin = tresholdMin;
            TresholdMax = tresholdMax;
            Decimals = decimals;
            MeasurementType = type;
        }

        public string Text { get; }
        public float TresholdMin { get; }
        public float TresholdMax { get; }
        public int Decimals { get; }
        public MeasurementType MeasurementType { get; }
    }

    public interface IProgressReporterDialog
    {
        event EventHandler Aborted;
        void UpdateStatus(string status);
    }

    /// <summary>Airports read from a CSV file (ident, name, latitude, longitude per line, first line a header).</summary>
    public static class Airports
    {
        public class Airport
        {
            public string Ident;
            public string Name;
            public double Lat;
            public double Lng;
        }

        /// <summary>
        /// Every read appends to this one list, and it is also the object that is locked while a
        /// file is being read.
        /// </summary>
        static readonly List<Airport> List = new List<Airport>();

        /// <summary>When set, an airport with an ident already read is not added again.</summary>
        public static bool checkdups { get; set; }

        public static void ReadOurairports(string path)
        {
            // A missing file is not an error: the call returns and the list stays as it was.
            if (!File.Exists(path)) return;
            var seen = new HashSet<string>();
            lock (List)
            {
                // The idents of airports from earlier reads are loaded first, so the duplicate
                // check also covers files that were read before.
                foreach (var a in List) seen.Add(a.Ident);
                foreach (string line in File.ReadLines(path))
                {
                    // The line is split at every comma, whether or not the comma is inside quotes.
                    string[] cols = line.Split(',');
                    if (cols.Length < 4) continue;
                    // The header line is skipped only because its third and fourth columns do not
                    // parse as invariant-culture numbers.
                    if (!double.TryParse(cols[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double lat) ||
                        !double.TryParse(cols[3], NumberStyles.Float, CultureInfo.InvariantCulture, out double lng))
                        continue;
                    string ident = cols[0].Trim('"');
                    if (checkdups && seen.Contains(ident)) continue;
                    // The ident is recorded even when checkdups is off, so turning checkdups on
                    // for a later read still sees the airports already added.
                    seen.Add(ident);
                    List.Add(new Airport { Ident = ident, Name = cols[1].Trim('"'), Lat = lat, Lng = lng });
                }
            }
        }
    }
}
