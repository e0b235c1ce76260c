using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;
using System.Windows.Forms;
using Communication;
using MavLinkProtocol;
using torsaFen.MissionStorage;
using Utilities;
using Vehicle;
using Xunit;
using static MAVLink;

namespace torsaFen.Tests
{
    /// <summary>The link to the vehicle, through the program's own mission, parameter and command code, against the vehicle stand-in on a loopback UDP port.</summary>
    [Collection("Program")]
    public class LinkTests : IDisposable
    {
        readonly Autopilot _vehicle;
        readonly MAVLinkInterface _link;

        /// <summary>
        /// A Guid gives each test its own log folder.
        /// </summary>
        readonly string _logs = Path.Combine(Path.GetTempPath(), "vehicle-logs-" + Guid.NewGuid());

        public LinkTests()
        {
            int port = ProgramFixture.FreePort();
            Directory.CreateDirectory(_logs);
            var log = new byte[1000];
            // Seed 7 gives the same bytes on every run, and LogDownload compares the downloaded
            // file with them.
            new Random(7).NextBytes(log);
            File.WriteAllBytes(Path.Combine(_logs, "flight1.ulg"), log);
            _vehicle = new Autopilot(new CommUdp(new byte[0], port), 50.9787, 11.0328, _logs);
            _vehicle.Start();
            _link = Connect(port);
            MainView.MavInterface = _link;
        }

        static MAVLinkInterface Connect(int port)
        {
            // An empty key gives an unencrypted link, sending to the vehicle's port on 127.0.0.1.
            var link = new MAVLinkInterface { BaseStream = new CommUdp(new byte[0]) { DestIP = "127.0.0.1", DestPort = port.ToString() } };
            link.Open(false);
            return link;
        }

        public void Dispose()
        {
            _link.Close();
            _vehicle.Stop();
            Directory.Delete(_logs, true);
            MainView.MavInterface = new MAVLinkInterface();
        }

        /// <summary>
        /// Builds an item whose id is the command number, in the frame whose altitude is relative
        /// to home. p1 is the command's first parameter: below it is a loiter time of 60 seconds
        /// and an exclusion circle's radius of 50.
        /// </summary>
        static Locationwp Wp(MAV_CMD cmd, double lat, double lng, float alt, float p1 = 0) =>
            new Locationwp { id = (ushort)cmd, lat = lat, lng = lng, alt = alt, p1 = p1, frame = (byte)MAV_FRAME.GLOBAL_RELATIVE_ALT };

        [Fact]
        public void Mission_UploadedIsReadBackByDownload()
        {
            var mission = new Mission();
            mission.AddWP(Wp(MAV_CMD.VTOL_TAKEOFF, 50.98, 11.03, 40));
            mission.AddWP(Wp(MAV_CMD.WAYPOINT, 50.985, 11.04, 80));
            mission.AddWP(Wp(MAV_CMD.LOITER_TIME, 50.99, 11.05, 90, 60));
            // A fence built from one point and 300, with a polygon-vertex waypoint; after download
            // it comes back as four vertices.
            mission.AddFence(new GeoFence(new PointLatLngAlt(50.98, 11.03), 300) { Waypoint = Wp(MAV_CMD.FENCE_POLYGON_VERTEX_INCLUSION, 50.98, 11.03, 0) });
            mission.AddFence(Wp(MAV_CMD.FENCE_CIRCLE_EXCLUSION, 50.982, 11.035, 0, 50));
            mission.AddRally(Wp(MAV_CMD.RALLY_POINT, 50.975, 11.02, 0));
            mission.AddRally(Wp(MAV_CMD.RALLY_POINT, 50.976, 11.025, 0));
            // Taken before upload, as the expected sequence of ids, latitudes and altitudes.
            var sent = mission.GeneratePlainMission();

            mission.UploadWPS(new ProgressBar());
            // A successful upload clears IsDirty.
            Assert.False(mission.IsDirty);
            var back = new Mission();
            back.DownloadWPS(new ProgressBar());

            var got = back.GetWaypoints().Select(w => w.Waypoint).ToList();
            Assert.Equal(sent.Select(w => w.id), got.Select(w => w.id));
            // Latitudes are compared to 6 decimals, not exactly.
            Assert.Equal(sent.Select(w => Math.Round(w.lat, 6)), got.Select(w => Math.Round(w.lat, 6)));
            Assert.Equal(sent.Select(w => w.alt), got.Select(w => w.alt));
            Assert.Equal(60, got[2].p1);
            Assert.Equal(2, back.GetGeoFences().Count);
            Assert.Equal(4, back.GetGeoFences()[0].Bounds.Count);
            Assert.Equal(50, back.GetGeoFences()[1].Waypoint.p1);
            Assert.Equal(new[] { 50.975, 50.976 }, back.GetRallyPoints().Select(r => Math.Round(r.Waypoint.lat, 6)));
        }

        [Fact]
        public void Parameter_IsReadAndWritten()
        {
            _link.RequestParam("NAV_LOITER_RAD");
            Assert.Equal(80, _link.MAV.param["NAV_LOITER_RAD"].GetValue());
            _link.RequestParam("COM_LOW_BAT_ACT");
            Assert.Equal(2, (int)_link.MAV.param["COM_LOW_BAT_ACT"]);

            // setParam gives true once the vehicle took the value. The vehicle side is then
            // checked with GetParam, and the local cache through MAV.param.
            Assert.True(_link.setParam("NAV_LOITER_RAD", 120, false));
            Assert.True(_link.setParam("COM_LOW_BAT_ACT", 3, false));
            Assert.Equal(120, _vehicle.GetParam("NAV_LOITER_RAD"));
            Assert.Equal(3, (int)_link.MAV.param["COM_LOW_BAT_ACT"]);
            // A name not fetched beforehand is not set, and the call gives false.
            Assert.False(_link.setParam("NOT_READ_BEFORE", 1, false));
        }

        [Fact]
        public void Command_AcceptedAndRefused()
        {
            Assert.True(_link.doCommand(MAV_CMD.DO_CHANGE_SPEED, 0, 20, -1, 0, 0, 0, 0, true));
            Assert.False(_link.doCommand(MAV_CMD.DO_CHANGE_SPEED, 0, -5, -1, 0, 0, 0, 0, true));
        }

        [Fact]
        public void NobodyAnswering_TimesOut()
        {
            // A free port with nothing listening, so every request goes unanswered.
            var silent = Connect(ProgramFixture.FreePort());
            try
            {
                // With no answer, each call ends differently: doCommand gives false,
                // getWaypointCount throws TimeoutException, and RequestParam leaves the parameter
                // null.
                Assert.False(silent.doCommand(MAV_CMD.DO_CHANGE_SPEED, 0, 20, -1, 0, 0, 0, 0, true));
                Assert.Throws<TimeoutException>(() => silent.getWaypointCount(0));
                silent.RequestParam("NAV_LOITER_RAD");
                Assert.Null(silent.MAV.param["NAV_LOITER_RAD"]);
                // Nothing received since the link was made counts as telemetry lost.
                silent.MAV.cs.UpdateCurrentState(true, silent, silent.MAV);
                Assert.InRange(silent.MAV.cs.telemetryLostSeconds, 3, 120);
            }
            finally
            {
                silent.Close();
            }
        }
    
        [Fact]
        public void ModeChange_IsConfirmedByTheHeartbeatOrNot()
        {
            // Each call gives true only once a heartbeat shows the requested mode.
            Assert.True(_link.setFlightModeAndValidate("RETURN"));
            Assert.True(_link.setFlightModeAndValidate("LOITER"));
            // Without a mission the vehicle stays out of MISSION.
            Assert.False(_link.setFlightModeAndValidate("MISSION"));
        }

        /// <summary>
        /// A reporter that ignores status text and raises Aborted only when Abort is called.
        /// </summary>
        class Progress : IProgressReporterDialog
        {
            public event EventHandler Aborted;
            public void UpdateStatus(string status) { }
            public void Abort() => Aborted?.Invoke(this, EventArgs.Empty);
        }

        [Fact]
        public void LogDownload_GivesTheFileTheVehicleServed()
        {
            string target = Path.Combine(Path.GetTempPath(), "downloaded-" + Guid.NewGuid() + ".bin");
            bool done = false;
            // The main loop's part: reading what arrives while the download waits for it.
            var reader = new Thread(() => { while (!done) if (_link.BaseStream.BytesToRead > 0) _link.ReadPacket(); else Thread.Sleep(5); });
            reader.Start();
            try
            {
                // Asks for log 1, passing 1000, which is the size of the file written in the
                // constructor.
                new LogDownloadController(_link).DownloadToFile(new Progress(), 1, target, 1000);
            }
            finally
            {
                // The reader is stopped and joined before the file is checked and before Dispose
                // closes the link.
                done = true;
                reader.Join();
            }
            Assert.Equal(File.ReadAllBytes(Path.Combine(_logs, "flight1.ulg")), File.ReadAllBytes(target));
            File.Delete(target);
        }
    }
}
