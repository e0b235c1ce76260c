/*
 * Exercises the utility layer without a vehicle: metric and imperial unit conversion, the XML
 * settings store, geometry on PointLatLngAlt, and SRTM height lookup from a hand-built tile. Each
 * test that writes files puts them under a fresh GUID folder in the temp directory and deletes
 * that folder at the end. The srtm test sets a static data directory that later lookups share.
 */
using System;
using System.IO;
using Utilities;
using Xunit;

namespace torsaFen.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void Units_ImperialConvertsBothWaysAndNamesTheUnits()
        {
            // A new converter starts metric, where distances pass through unchanged (100 stays
            // 100).
            var units = new UnitsConverter();
            Assert.Equal(UNITS_TYPE.METRIC, units.GetUnitsType);
            Assert.Equal(100, units.DistanceToDisplayUnits(100), 6);
            Assert.Equal("m/s", units.GetSpeedUnits);

            units.Initialize(UNITS_TYPE.IMPERIAL);
            // 100 m times 3.28084 ft per metre gives 328.084; the next line checks that converting
            // back returns 100 to nine places.
            Assert.Equal(328.084, units.AltitudeToDisplayUnits(100), 3);
            Assert.Equal(100, units.AltitudeToApUnits(units.AltitudeToDisplayUnits(100)), 9);
            // 10 m/s at about 1.9438 kn per m/s gives 19.438 knots.
            Assert.Equal(19.438, units.SpeedToDisplayUnits(10), 3);
            Assert.Equal(10, units.SpeedToApUnits(units.SpeedToDisplayUnits(10)), 9);
            // 20 °C becomes 20 × 9/5 + 32 = 68 °F.
            Assert.Equal(68, units.TemperatureToDisplayUnits(20), 9);
            Assert.Equal("ft", units.GetDistanceUnits);
            Assert.Equal("kn", units.GetSpeedUnits);
            Assert.Equal("°F", units.GetTemperatureUnits);
        }

        [Fact]
        public void Settings_AreSavedAndLoadedBack_AndAMissingKeyIsNull()
        {
            // The GUID folder does not exist yet, so Save must create it for the final
            // Directory.Delete to succeed.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "config.xml");
            var settings = new Settings(file);
            settings["MainWidth"] = "1280";
            // Written with the current culture's ToString, so GetDouble has to parse it back the
            // same way.
            settings["maplast_lat"] = 51.25.ToString();
            // Angle brackets, ampersand and quotes must survive the XML round trip and read back
            // exactly.
            settings["PortName"] = "vehicle <1> & \"2\"";
            settings.Save();

            var loaded = new Settings(file);
            loaded.Load();

            Assert.Equal(1280, loaded.GetInt32("MainWidth"));
            Assert.Equal(51.25, loaded.GetDouble("maplast_lat"));
            Assert.Equal("vehicle <1> & \"2\"", loaded["PortName"]);
            Assert.True(loaded.ContainsKey("MainWidth"));
            // A key never set reads as null rather than throwing.
            Assert.Null(loaded["Units"]);
            Assert.False(loaded.ContainsKey("Units"));
            Directory.Delete(Path.GetDirectoryName(file), true);
        }

        [Fact]
        public void PointLatLngAlt_DistanceBearingAndNewposAgreeOnKnownPoints()
        {
            var origin = new PointLatLngAlt(0, 0, 50);
            var oneDegreeEast = new PointLatLngAlt(0, 1, 50);

            // One degree along the equator is π/180 × 6 371 000 m ≈ 111 194.9 m.
            Assert.Equal(111194.9, origin.GetDistance(oneDegreeEast), 1);
            Assert.Equal(90, origin.GetBearing(oneDegreeEast), 6);
            Assert.Equal(0, new PointLatLngAlt(51, 10).GetBearing(new PointLatLngAlt(52, 10)), 6);
            // From (1,1) to (0,0) heads south-west, about 225°, checked only to whole degrees.
            Assert.Equal(225, new PointLatLngAlt(1, 1).GetBearing(new PointLatLngAlt(0, 0)), 0);

            // Moving that distance due east from the origin must land on one degree east, keeping
            // latitude 0 and the altitude.
            var moved = origin.newpos(90, 111194.9);
            Assert.Equal(0, moved.Lat, 6);
            Assert.Equal(1, moved.Lng, 5);
            Assert.Equal(50, moved.Alt);

            // The asserts read the arguments as 100 m east and −200 m north: longitude alone moves
            // 100 m, latitude alone 200 m, southward.
            var offset = new PointLatLngAlt(51, 10).gps_offset(100, -200);
            Assert.Equal(100, new PointLatLngAlt(51, 10).GetDistance(new PointLatLngAlt(51, offset.Lng)), 1);
            Assert.Equal(200, new PointLatLngAlt(51, 10).GetDistance(new PointLatLngAlt(offset.Lat, 10)), 1);
            Assert.True(offset.Lat < 51);
        }

        [Fact]
        public void Srtm_InterpolatesATileAndAnswersInvalidOutsideIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            // A 3x3 tile for N51E010: rows run north to south, heights in big-endian metres.
            short[] heights = { 300, 400, 500, 200, 300, 400, 100, 200, -32768 };
            // Each height is written big-endian, high byte then low byte; −32768, the SRTM void
            // value, becomes 0x80 0x00.
            byte[] data = new byte[heights.Length * 2];
            for (int i = 0; i < heights.Length; i++)
            {
                data[2 * i] = (byte)(heights[i] >> 8);
                data[2 * i + 1] = (byte)heights[i];
            }
            File.WriteAllBytes(Path.Combine(dir, "N51E010.hgt"), data);
            // Static setting: every later srtm lookup in the process reads tiles from this folder.
            srtm.datadirectory = dir;

            // Three samples per side give a half-degree grid; lat 51 is the bottom row and lng 10
            // the first column, so this south-west corner is 100.
            Assert.Equal(100, srtm.getAltitude(51, 10).alt, 6);
            Assert.Equal(300, srtm.getAltitude(51.5, 10.5, 16).alt, 6);
            // Halfway between 400 at lat 52 and 300 at lat 51.5 on the middle column gives 350.
            Assert.Equal(350, srtm.getAltitude(51.75, 10.5).alt, 6);
            // The cell's corners are 200, 300, 100 and 200, and its centre averages to 200.
            Assert.Equal(200, srtm.getAltitude(51.25, 10.25).alt, 6);
            // This cell touches the void sample, so the lookup returns the shared Invalid
            // instance.
            Assert.Same(srtm.altresponce.Invalid, srtm.getAltitude(51.1, 10.9));
            // No tile file exists for N48E010.
            Assert.Same(srtm.altresponce.Invalid, srtm.getAltitude(48.5, 10.5));
            Directory.Delete(dir, true);
        }
    }
}
