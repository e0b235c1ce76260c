// Stand-in for the aircraft's autopilot: a point-mass VTOL aircraft behind a MAVLink 2 link. It keeps a parameter
// table, the mission, fence and rally lists, answers commands, serves log files from a folder, flies the stored
// mission (MISSION), circles (LOITER), goes home (RETURN) and descends (LAND), and streams the telemetry the ground
// station decodes, including the program's own reports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Communication;
using static MAVLink;

namespace Vehicle
{
    /// <summary>
    /// The aircraft here is a point mass flown in steps of 0.1 s, with fixed turn, climb and sink
    /// limits and no sensor noise, and the wind it reports never moves it; PX4 runs real estimators
    /// and controllers on measured data.
    /// </summary>
    public class Autopilot
    {
        // PX4 custom modes: main mode in bits 16-23, sub mode in bits 24-31.
        const uint MainAuto = 4, SubLoiter = 3, SubMission = 4, SubRtl = 5, SubLand = 6;
        const double EarthRadius = 6371000, CruiseSpeed = 18, ClimbRate = 3, SinkRate = 2, Step = 0.1;

        readonly ICommsSerial _link;
        readonly MavlinkParse _parser = new MavlinkParse();
        readonly object _sendLock = new object();
        readonly object _state = new object();
        readonly string _logFolder;
        readonly byte _sysid;
        /// <summary>
        /// Only the parameters added in the constructor exist, and they are held in memory alone;
        /// PX4 has many more parameters and keeps set values across reboots.
        /// </summary>
        readonly Dictionary<string, KeyValuePair<float, MAV_PARAM_TYPE>> _params = new Dictionary<string, KeyValuePair<float, MAV_PARAM_TYPE>>();
        readonly List<string> _paramOrder = new List<string>();
        readonly List<mavlink_mission_item_int_t>[] _lists = { new List<mavlink_mission_item_int_t>(), new List<mavlink_mission_item_int_t>(), new List<mavlink_mission_item_int_t>() };
        volatile bool _running;
        Thread _reader, _simulator;

        // Upload in progress
        int _uploadType = -1, _uploadCount, _uploadNext;
        List<mavlink_mission_item_int_t> _upload;
        DateTime _uploadAsked;

        // Flight state
        readonly double _homeLat, _homeLng;
        double _lat, _lng, _alt, _heading, _speed, _climb, _roll;
        bool _armed;
        uint _customMode = (MainAuto << 16) + (SubLoiter << 24);
        int _current;
        double _loiterLat, _loiterLng, _loiterAlt, _loiterRadius = 80;
        double _targetSpeed = CruiseSpeed;
        byte _vtolState = (byte)MAV_VTOL_STATE.MC;
        double _battery = 100;
        DateTime _armedAt, _silentUntil = DateTime.MinValue;
        uint _bootMs, _armedBootMs;
        int _tick;

        public Autopilot(ICommsSerial link, double homeLat, double homeLng, string logFolder = null, byte sysid = 1)
        {
            _link = link;
            _homeLat = _lat = _loiterLat = homeLat;
            _homeLng = _lng = _loiterLng = homeLng;
            _logFolder = logFolder;
            _sysid = sysid;
            // Failsafe and fence settings such as GF_ACTION, GF_MAX_HOR_DIST, COM_LOW_BAT_ACT and
            // NAV_DLL_ACT are only stored and reported here. No code acts on them, and the
            // uploaded fence and rally lists never affect the flight, whereas PX4 enforces them.
            foreach (var p in new[]
            {
                P("FW_AIRSPD_MIN", 15), P("FW_AIRSPD_MAX", 28), P("FW_AIRSPD_TRIM", 18), P("RTL_RETURN_ALT", 60), P("RTL_TYPE", 0, true),
                P("RTL_DESCEND_ALT", 30), P("BAT_CAPACITY", 10000), P("BAT1_CAPACITY", 10000), P("BAT_N_CELLS", 6, true), P("BAT1_N_CELLS", 6, true),
                P("BAT_LOW_THR", 0.15f), P("BAT_CRIT_THR", 0.07f), P("BAT_EMERGEN_THR", 0.05f), P("LND_FLIGHT_COUNT", 12, true),
                P("LND_FLIGHT_T_HI", 0, true), P("LND_FLIGHT_T_LO", 1800000000, true), P("NAV_LOITER_RAD", 80), P("COM_LOW_BAT_ACT", 2, true),
                P("NAV_RCL_ACT", 2, true), P("COM_RC_LOSS_T", 0.5f), P("NAV_DLL_ACT", 2, true), P("COM_DL_LOSS_T", 10, true),
                P("GF_ACTION", 1, true), P("GF_MAX_HOR_DIST", 1000), P("GF_MAX_VER_DIST", 120),
            })
            {
                _params[p.Key] = p.Value;
                _paramOrder.Add(p.Key);
            }
        }

        static KeyValuePair<string, KeyValuePair<float, MAV_PARAM_TYPE>> P(string name, float value, bool integer = false) =>
            new KeyValuePair<string, KeyValuePair<float, MAV_PARAM_TYPE>>(name, new KeyValuePair<float, MAV_PARAM_TYPE>(value, integer ? MAV_PARAM_TYPE.INT32 : MAV_PARAM_TYPE.REAL32));

        public double GetParam(string name) { lock (_state) return _params[name].Key; }

        public void Start()
        {
            _link.ReadTimeout = 100;
            if (!_link.IsOpen) _link.Open();
            _running = true;
            _reader = new Thread(ReadLoop) { IsBackground = true, Name = "Vehicle link" };
            _simulator = new Thread(SimulateLoop) { IsBackground = true, Name = "Vehicle simulation" };
            _reader.Start();
            _simulator.Start();
        }

        public void Stop()
        {
            _running = false;
            _reader?.Join(1000);
            _simulator?.Join(1000);
            _link.Close();
        }

        void Send(MAVLINK_MSG_ID id, object payload, byte compid = 1)
        {
            if (DateTime.Now < _silentUntil) return;
            byte[] frame = _parser.GenerateMAVLinkPacket20(id, payload, false, _sysid, compid);
            lock (_sendLock)
            {
                try { _link.Write(frame, 0, frame.Length); }
                catch (Exception) { /* nobody listening yet */ }
            }
        }

        void Text(MAV_SEVERITY severity, string text)
        {
            var bytes = new byte[50];
            Encoding.ASCII.GetBytes(text, 0, Math.Min(50, text.Length), bytes, 0);
            Send(MAVLINK_MSG_ID.STATUSTEXT, new mavlink_statustext_t { severity = (byte)severity, text = bytes });
        }

        void ReadLoop()
        {
            while (_running)
            {
                MAVLinkMessage packet;
                try
                {
                    packet = _parser.ReadPacket(_link.Read);
                }
                catch (Exception)
                {
                    Thread.Sleep(50);
                    continue;
                }
                if (packet == null) continue;
                try
                {
                    lock (_state) Handle(packet);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Vehicle: " + ex.Message);
                }
            }
        }

        #region Protocol

        void Handle(MAVLinkMessage packet)
        {
            switch ((MAVLINK_MSG_ID)packet.msgid)
            {
                case MAVLINK_MSG_ID.PARAM_REQUEST_READ:
                    var read = packet.ToStructure<mavlink_param_request_read_t>();
                    string name = read.param_index >= 0 && read.param_index < _paramOrder.Count ? _paramOrder[read.param_index] : Name(read.param_id);
                    if (_params.ContainsKey(name)) SendParam(name);
                    break;
                case MAVLINK_MSG_ID.PARAM_REQUEST_LIST:
                    foreach (string n in _paramOrder) SendParam(n);
                    break;
                case MAVLINK_MSG_ID.PARAM_SET:
                    var set = packet.ToStructure<mavlink_param_set_t>();
                    string setName = Name(set.param_id);
                    if (_params.ContainsKey(setName))
                    {
                        var setType = _params[setName].Value;
                        // Integer parameters travel as the bytes of the integer in the float field.
                        float value = setType == MAV_PARAM_TYPE.INT32 ? BitConverter.ToInt32(BitConverter.GetBytes(set.param_value), 0) : set.param_value;
                        _params[setName] = new KeyValuePair<float, MAV_PARAM_TYPE>(value, setType);
                        SendParam(setName);
                    }
                    break;
                case MAVLINK_MSG_ID.COMMAND_LONG:
                    var cmd = packet.ToStructure<mavlink_command_long_t>();
                    var result = Command(cmd);
                    Send(MAVLINK_MSG_ID.COMMAND_ACK, new mavlink_command_ack_t { command = cmd.command, result = (byte)result, target_system = packet.sysid, target_component = packet.compid });
                    // A reboot goes silent once its ack is out.
                    if (cmd.command == (ushort)MAV_CMD.PREFLIGHT_REBOOT_SHUTDOWN && result == MAV_RESULT.ACCEPTED)
                        _silentUntil = DateTime.Now.AddSeconds(3);
                    break;
                case MAVLINK_MSG_ID.MISSION_REQUEST_LIST:
                    var list = packet.ToStructure<mavlink_mission_request_list_t>();
                    if (list.mission_type > 2) break;
                    Send(MAVLINK_MSG_ID.MISSION_COUNT, new mavlink_mission_count_t { count = (ushort)_lists[list.mission_type].Count, mission_type = list.mission_type, target_system = packet.sysid, target_component = packet.compid });
                    break;
                case MAVLINK_MSG_ID.MISSION_REQUEST_INT:
                case MAVLINK_MSG_ID.MISSION_REQUEST:
                    ushort seq = packet.msgid == (uint)MAVLINK_MSG_ID.MISSION_REQUEST_INT ? packet.ToStructure<mavlink_mission_request_int_t>().seq : packet.ToStructure<mavlink_mission_request_t>().seq;
                    byte type = packet.msgid == (uint)MAVLINK_MSG_ID.MISSION_REQUEST_INT ? packet.ToStructure<mavlink_mission_request_int_t>().mission_type : packet.ToStructure<mavlink_mission_request_t>().mission_type;
                    if (type <= 2 && seq < _lists[type].Count)
                    {
                        var item = _lists[type][seq];
                        item.target_system = packet.sysid;
                        item.target_component = packet.compid;
                        Send(MAVLINK_MSG_ID.MISSION_ITEM_INT, item);
                    }
                    break;
                case MAVLINK_MSG_ID.MISSION_COUNT:
                    var count = packet.ToStructure<mavlink_mission_count_t>();
                    if (count.mission_type > 2) break;
                    _uploadType = count.mission_type;
                    _uploadCount = count.count;
                    _uploadNext = 0;
                    _upload = new List<mavlink_mission_item_int_t>();
                    if (_uploadCount == 0) FinishUpload();
                    else AskForItem();
                    break;
                case MAVLINK_MSG_ID.MISSION_ITEM_INT:
                    var received = packet.ToStructure<mavlink_mission_item_int_t>();
                    if (received.mission_type != _uploadType || _upload == null) break;
                    if (received.seq != _uploadNext)
                    {
                        AskForItem();
                        break;
                    }
                    _upload.Add(received);
                    _uploadNext++;
                    if (_uploadNext == _uploadCount) FinishUpload();
                    else AskForItem();
                    break;
                case MAVLINK_MSG_ID.MISSION_WRITE_PARTIAL_LIST:
                    var partial = packet.ToStructure<mavlink_mission_write_partial_list_t>();
                    if (_upload != null && partial.start_index >= 0 && partial.start_index <= _uploadNext)
                    {
                        _uploadNext = partial.start_index;
                        _upload.RemoveRange(_uploadNext, _upload.Count - _uploadNext);
                        AskForItem();
                    }
                    break;
                case MAVLINK_MSG_ID.MISSION_SET_CURRENT:
                    var current = packet.ToStructure<mavlink_mission_set_current_t>();
                    if (current.seq < Math.Max(1, _lists[0].Count)) _current = current.seq;
                    Send(MAVLINK_MSG_ID.MISSION_CURRENT, new mavlink_mission_current_t { seq = (ushort)_current });
                    break;
                case MAVLINK_MSG_ID.PING:
                    var ping = packet.ToStructure<mavlink_ping_t>();
                    if (ping.target_system == 0)
                        Send(MAVLINK_MSG_ID.PING, new mavlink_ping_t { time_usec = ping.time_usec, seq = ping.seq, target_system = packet.sysid, target_component = packet.compid });
                    break;
                case MAVLINK_MSG_ID.LOG_REQUEST_LIST:
                    var logs = LogFiles();
                    if (logs.Length == 0)
                        Send(MAVLINK_MSG_ID.LOG_ENTRY, new mavlink_log_entry_t { num_logs = 0 });
                    for (int i = 0; i < logs.Length; i++)
                        Send(MAVLINK_MSG_ID.LOG_ENTRY, new mavlink_log_entry_t
                        {
                            id = (ushort)(i + 1), num_logs = (ushort)logs.Length, last_log_num = (ushort)logs.Length,
                            size = (uint)logs[i].Length, time_utc = (uint)(logs[i].LastWriteTimeUtc - new DateTime(1970, 1, 1)).TotalSeconds
                        });
                    break;
                case MAVLINK_MSG_ID.LOG_REQUEST_DATA:
                    var want = packet.ToStructure<mavlink_log_request_data_t>();
                    SendLogData(want.id, want.ofs, want.count);
                    break;
            }
        }

        static string Name(byte[] id) => Encoding.ASCII.GetString(id).Split('\0')[0];

        void SendParam(string name)
        {
            var id = new byte[16];
            Encoding.ASCII.GetBytes(name, 0, Math.Min(16, name.Length), id, 0);
            var p = _params[name];
            Send(MAVLINK_MSG_ID.PARAM_VALUE, new mavlink_param_value_t
            {
                param_id = id,
                param_value = p.Value == MAV_PARAM_TYPE.INT32 ? BitConverter.ToSingle(BitConverter.GetBytes((int)Math.Round(p.Key)), 0) : p.Key,
                param_type = (byte)p.Value,
                param_count = (ushort)_paramOrder.Count,
                param_index = (ushort)_paramOrder.IndexOf(name)
            });
        }

        void AskForItem()
        {
            _uploadAsked = DateTime.Now;
            // Requests, and the final ack, go to system 255, component 190, whoever sent
            // MISSION_COUNT; PX4 addresses the partner that started the upload.
            Send(MAVLINK_MSG_ID.MISSION_REQUEST_INT, new mavlink_mission_request_int_t { seq = (ushort)_uploadNext, mission_type = (byte)_uploadType, target_system = 255, target_component = 190 });
        }

        void FinishUpload()
        {
            _lists[_uploadType] = _upload;
            if (_uploadType == 0) _current = 0;
            Send(MAVLINK_MSG_ID.MISSION_ACK, new mavlink_mission_ack_t { type = (byte)MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED, mission_type = (byte)_uploadType, target_system = 255, target_component = 190 });
            Text(MAV_SEVERITY.INFO, new[] { "Mission", "Geofence", "Rally points" }[_uploadType] + " received: " + _upload.Count + " items");
            _upload = null;
            _uploadType = -1;
        }

        /// <summary>
        /// Log entries here are all the files in the given folder, in name order and numbered from
        /// 1; PX4 lists the flight logs it recorded itself.
        /// </summary>
        FileInfo[] LogFiles() =>
            _logFolder != null && Directory.Exists(_logFolder) ? new DirectoryInfo(_logFolder).GetFiles().OrderBy(f => f.Name).ToArray() : new FileInfo[0];

        /// <summary>LOG_DATA chunks of up to 90 bytes covering count bytes from ofs; a chunk shorter than 90 ends the log.</summary>
        void SendLogData(ushort id, uint ofs, uint count)
        {
            var logs = LogFiles();
            if (id < 1 || id > logs.Length) return;
            byte[] data = File.ReadAllBytes(logs[id - 1].FullName);
            uint end = Math.Min((uint)data.Length, ofs + count);
            do
            {
                uint n = Math.Min(90, end > ofs ? end - ofs : 0);
                var chunk = new byte[90];
                if (n > 0) Array.Copy(data, ofs, chunk, 0, n);
                // Log chunks go out as MAVLink 1 frames: never truncated, so every chunk is a whole 105-byte frame.
                byte[] frame = _parser.GenerateMAVLinkPacket10(MAVLINK_MSG_ID.LOG_DATA, new mavlink_log_data_t { id = id, ofs = ofs, count = (byte)n, data = chunk }, _sysid, 1);
                lock (_sendLock) _link.Write(frame, 0, frame.Length);
                ofs += n;
                if (n < 90) break;
            } while (ofs < end);
        }

        MAV_RESULT Command(mavlink_command_long_t cmd)
        {
            switch ((MAV_CMD)cmd.command)
            {
                case MAV_CMD.COMPONENT_ARM_DISARM:
                    if (cmd.param1 == 1)
                    {
                        if (_armed) return MAV_RESULT.ACCEPTED;
                        // Arming is refused here only for an empty mission in mission mode; PX4
                        // also runs its preflight checks and can deny arming for other reasons.
                        if (_customMode == (MainAuto << 16) + (SubMission << 24) && _lists[0].Count == 0)
                        {
                            Text(MAV_SEVERITY.CRITICAL, "Arming denied: no mission");
                            return MAV_RESULT.DENIED;
                        }
                        _armed = true;
                        _armedAt = DateTime.UtcNow;
                        _armedBootMs = _bootMs;
                        Text(MAV_SEVERITY.INFO, "Armed");
                        return MAV_RESULT.ACCEPTED;
                    }
                    if (_alt > 1 && cmd.param2 != 21196) return MAV_RESULT.DENIED;
                    Disarm();
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.DO_SET_MODE:
                    uint main = (uint)cmd.param2, sub = (uint)cmd.param3;
                    // Only the Auto sub-modes loiter, mission, return and land are accepted, and
                    // the base mode in param1 is ignored. PX4's manual, position and other modes
                    // get UNSUPPORTED here.
                    if (main != MainAuto || (sub != SubLoiter && sub != SubMission && sub != SubRtl && sub != SubLand))
                        return MAV_RESULT.UNSUPPORTED;
                    if (sub == SubMission && _lists[0].Count == 0) return MAV_RESULT.DENIED;
                    SetMode(sub);
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.DO_REPOSITION:
                    if (!_armed) return MAV_RESULT.DENIED;
                    if (!float.IsNaN(cmd.param5) && !float.IsNaN(cmd.param6)) { _loiterLat = cmd.param5; _loiterLng = cmd.param6; }
                    if (!float.IsNaN(cmd.param7)) _loiterAlt = cmd.param7 - HomeAltitudeAmsl;
                    if (!float.IsNaN(cmd.param3) && cmd.param3 != 0) _loiterRadius = cmd.param3;
                    _customMode = (MainAuto << 16) + (SubLoiter << 24);
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.DO_CHANGE_SPEED:
                    if (cmd.param2 <= 0) return MAV_RESULT.DENIED;
                    _targetSpeed = cmd.param2;
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.DO_VTOL_TRANSITION:
                    if (cmd.param1 != (float)MAV_VTOL_STATE.MC && cmd.param1 != (float)MAV_VTOL_STATE.FW) return MAV_RESULT.DENIED;
                    // The VTOL state switches at once in this stub; PX4 flies a transition phase
                    // first and reports TRANSITION_TO_FW or TRANSITION_TO_MC while it lasts.
                    _vtolState = (byte)cmd.param1;
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.DO_DIGICAM_CONTROL:
                    Text(MAV_SEVERITY.INFO, "Camera triggered");
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.DO_SET_ROI_LOCATION:
                // Both commands are acknowledged but ignored. Telemetry rates stay fixed and no
                // region of interest is set, unlike PX4, which applies them.
                case MAV_CMD.SET_MESSAGE_INTERVAL:
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.REQUEST_AUTOPILOT_CAPABILITIES:
                    SendVersion();
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.REQUEST_MESSAGE:
                    // Only these two message ids are served and any other gets UNSUPPORTED, while
                    // PX4 answers requests for many other messages.
                    if ((uint)cmd.param1 == (uint)MAVLINK_MSG_ID.FLIGHT_INFORMATION) SendFlightInformation();
                    else if ((uint)cmd.param1 == (uint)MAVLINK_MSG_ID.AUTOPILOT_VERSION) SendVersion();
                    else return MAV_RESULT.UNSUPPORTED;
                    return MAV_RESULT.ACCEPTED;
                case MAV_CMD.PREFLIGHT_REBOOT_SHUTDOWN:
                    if (_armed) return MAV_RESULT.DENIED;
                    Text(MAV_SEVERITY.NOTICE, "Rebooting");
                    return MAV_RESULT.ACCEPTED;
                default:
                    return MAV_RESULT.UNSUPPORTED;
            }
        }

        void SetMode(uint sub)
        {
            if (sub == SubLoiter) { _loiterLat = _lat; _loiterLng = _lng; _loiterAlt = Math.Max(_alt, 30); _loiterRadius = _params["NAV_LOITER_RAD"].Key; }
            _customMode = (MainAuto << 16) + (sub << 24);
        }

        void Disarm()
        {
            if (_armed)
            {
                var lo = _params["LND_FLIGHT_T_LO"];
                _params["LND_FLIGHT_T_LO"] = new KeyValuePair<float, MAV_PARAM_TYPE>(lo.Key + (float)(DateTime.UtcNow - _armedAt).TotalSeconds * 1e6f, lo.Value);
                var count = _params["LND_FLIGHT_COUNT"];
                _params["LND_FLIGHT_COUNT"] = new KeyValuePair<float, MAV_PARAM_TYPE>(count.Key + 1, count.Value);
                Text(MAV_SEVERITY.INFO, "Disarmed");
            }
            _armed = false;
            _speed = _climb = _roll = 0;
        }

        void SendVersion()
        {
            Send(MAVLINK_MSG_ID.AUTOPILOT_VERSION, new mavlink_autopilot_version_t
            {
                capabilities = (ulong)(MAV_PROTOCOL_CAPABILITY.MISSION_FLOAT | MAV_PROTOCOL_CAPABILITY.MISSION_INT),
                flight_sw_version = (1u << 24) | (14u << 16) | (2u << 8),
                flight_custom_version = new byte[] { 0x9a, 0x3c, 0x5e, 0x1d, 0x77, 0x21, 0x4b, 0xc3 }
            });
        }

        void SendFlightInformation()
        {
            // The arming time is given on the boot clock (ms), the clock ATTITUDE.time_boot_ms runs on.
            ulong armed = _armed ? _armedBootMs : 0;
            Send(MAVLINK_MSG_ID.FLIGHT_INFORMATION, new mavlink_flight_information_t { time_boot_ms = _bootMs, arming_time_utc = armed, takeoff_time_utc = armed });
        }

        #endregion

        #region Simulation

        const double HomeAltitudeAmsl = 300;

        void SimulateLoop()
        {
            var next = DateTime.Now;
            while (_running)
            {
                lock (_state)
                {
                    Fly();
                    if (_upload != null && (DateTime.Now - _uploadAsked).TotalSeconds > 1) AskForItem();
                    Stream();
                    _tick++;
                    _bootMs += (uint)(Step * 1000);
                }
                next = next.AddSeconds(Step);
                var wait = next - DateTime.Now;
                if (wait > TimeSpan.Zero) Thread.Sleep(wait);
            }
        }

        static double Distance(double lat1, double lng1, double lat2, double lng2)
        {
            double dy = (lat2 - lat1) * Math.PI / 180 * EarthRadius;
            double dx = (lng2 - lng1) * Math.PI / 180 * EarthRadius * Math.Cos(lat1 * Math.PI / 180);
            return Math.Sqrt(dx * dx + dy * dy);
        }

        static double Bearing(double lat1, double lng1, double lat2, double lng2)
        {
            double dy = (lat2 - lat1), dx = (lng2 - lng1) * Math.Cos(lat1 * Math.PI / 180);
            return (Math.Atan2(dx, dy) * 180 / Math.PI + 360) % 360;
        }

        /// <summary>Turns towards a bearing at most 15°/s and moves the aircraft one step forward.</summary>
        void MoveTowards(double bearing, double speed)
        {
            double turn = ((bearing - _heading + 540) % 360) - 180;
            double limited = Math.Max(-15 * Step, Math.Min(15 * Step, turn));
            _heading = (_heading + limited + 360) % 360;
            _roll = limited / Step * 2;
            _speed = speed;
            double d = speed * Step;
            _lat += d * Math.Cos(_heading * Math.PI / 180) / EarthRadius * 180 / Math.PI;
            _lng += d * Math.Sin(_heading * Math.PI / 180) / (EarthRadius * Math.Cos(_lat * Math.PI / 180)) * 180 / Math.PI;
        }

        void ClimbTo(double alt)
        {
            double delta = alt - _alt;
            _climb = Math.Max(-SinkRate, Math.Min(ClimbRate, delta / Step));
            _alt += _climb * Step;
        }

        void Fly()
        {
            if (!_armed)
            {
                _alt = 0;
                return;
            }
            // The charge falls by a fixed 0.01 percent per 0.1 s step, so a full battery lasts
            // 10000 steps, about 17 minutes, whatever the load or BAT_CAPACITY. PX4 estimates it
            // from measured voltage and current.
            _battery = Math.Max(0, _battery - 0.01);
            uint sub = _customMode >> 24;
            if (sub == SubMission) FlyMission();
            else if (sub == SubRtl)
            {
                double rtlAlt = _params["RTL_RETURN_ALT"].Key;
                // Return mode here circles home at RTL_RETURN_ALT without end and ignores RTL_TYPE
                // and RTL_DESCEND_ALT; PX4 normally ends a return with a landing at home.
                _vtolState = (byte)MAV_VTOL_STATE.FW;
                if (Distance(_lat, _lng, _homeLat, _homeLng) > _loiterRadius)
                {
                    MoveTowards(Bearing(_lat, _lng, _homeLat, _homeLng), _targetSpeed);
                    ClimbTo(rtlAlt);
                }
                else
                {
                    _loiterLat = _homeLat; _loiterLng = _homeLng; _loiterAlt = rtlAlt;
                    Circle();
                }
            }
            else if (sub == SubLand)
            {
                _speed = 0;
                _roll = 0;
                _vtolState = (byte)MAV_VTOL_STATE.MC;
                ClimbTo(_alt - SinkRate * Step);
                // Touchdown disarms at once here; PX4 waits COM_DISARM_LAND seconds after it
                // detects the landing.
                if (_alt <= 0) { _alt = 0; Disarm(); Text(MAV_SEVERITY.INFO, "Landing complete"); }
            }
            else Circle();
        }

        /// <summary>Circles the loiter point at its radius (negative: counter-clockwise) and altitude.</summary>
        void Circle()
        {
            double radius = Math.Abs(_loiterRadius), d = Distance(_loiterLat, _loiterLng, _lat, _lng);
            if (_alt < 5 && _vtolState == (byte)MAV_VTOL_STATE.MC)
            {
                _speed = 0;
                ClimbTo(Math.Max(_loiterAlt, 30));
                return;
            }
            _vtolState = (byte)MAV_VTOL_STATE.FW;
            double toCentre = Bearing(_lat, _lng, _loiterLat, _loiterLng);
            double bearing = d > radius * 1.5 ? toCentre : (toCentre + (_loiterRadius >= 0 ? -90 : 90) + (d - radius) / radius * 45 + 360) % 360;
            MoveTowards(bearing, _targetSpeed);
            ClimbTo(_loiterAlt);
        }

        void FlyMission()
        {
            var mission = _lists[0];
            while (_current < mission.Count && !IsNavigation(mission[_current].command))
                _current++;
            if (_current >= mission.Count)
            {
                _loiterLat = _lat; _loiterLng = _lng; _loiterAlt = Math.Max(_alt, 30);
                _customMode = (MainAuto << 16) + (SubLoiter << 24);
                Text(MAV_SEVERITY.INFO, "Mission finished, loitering");
                return;
            }
            var item = mission[_current];
            double lat = item.x / 1e7, lng = item.y / 1e7, alt = item.z;
            switch ((MAV_CMD)item.command)
            {
                case MAV_CMD.TAKEOFF:
                case MAV_CMD.VTOL_TAKEOFF:
                    _vtolState = (byte)MAV_VTOL_STATE.MC;
                    _speed = 0;
                    ClimbTo(alt);
                    if (Math.Abs(_alt - alt) < 1) _current++;
                    return;
                case MAV_CMD.LAND:
                case MAV_CMD.VTOL_LAND:
                    if (Distance(_lat, _lng, lat, lng) > 20)
                    {
                        _vtolState = (byte)MAV_VTOL_STATE.FW;
                        MoveTowards(Bearing(_lat, _lng, lat, lng), _targetSpeed);
                        return;
                    }
                    _vtolState = (byte)MAV_VTOL_STATE.MC;
                    _speed = 0;
                    ClimbTo(_alt - SinkRate * Step);
                    if (_alt <= 0) { _alt = 0; _current = 0; Disarm(); Text(MAV_SEVERITY.INFO, "Landing complete"); }
                    return;
                case MAV_CMD.RETURN_TO_LAUNCH:
                    SetMode(SubRtl);
                    return;
                case MAV_CMD.LOITER_UNLIM:
                    _loiterLat = lat; _loiterLng = lng; _loiterAlt = alt; _loiterRadius = item.param3 == 0 ? _params["NAV_LOITER_RAD"].Key : item.param3;
                    Circle();
                    return;
            }
            _vtolState = (byte)MAV_VTOL_STATE.FW;
            MoveTowards(Bearing(_lat, _lng, lat, lng), _targetSpeed);
            ClimbTo(alt);
            if (Distance(_lat, _lng, lat, lng) < 30)
            {
                _current++;
                Send(MAVLINK_MSG_ID.MISSION_CURRENT, new mavlink_mission_current_t { seq = (ushort)_current });
            }
        }

        static bool IsNavigation(ushort command) => command < (ushort)MAV_CMD.LAST;

        #endregion

        #region Telemetry

        void Stream()
        {
            bool armed = _armed;
            // Telemetry rates are fixed: this group goes out once a second (every tenth step) and
            // the position group below at 5 Hz. GPS quality, radio levels and sensor flags are
            // constants rather than measured as on PX4.
            if (_tick % 10 == 0)
            {
                Send(MAVLINK_MSG_ID.HEARTBEAT, new mavlink_heartbeat_t
                {
                    type = (byte)MAV_TYPE.VTOL_QUADROTOR,
                    autopilot = (byte)MAV_AUTOPILOT.PX4,
                    base_mode = (byte)(MAV_MODE_FLAG.CUSTOM_MODE_ENABLED | (armed ? MAV_MODE_FLAG.SAFETY_ARMED : 0)),
                    custom_mode = _customMode,
                    system_status = (byte)(armed ? MAV_STATE.ACTIVE : MAV_STATE.STANDBY),
                    mavlink_version = 3
                });
                const uint sensors = 0x0000FFFF;
                Send(MAVLINK_MSG_ID.SYS_STATUS, new mavlink_sys_status_t
                {
                    onboard_control_sensors_present = sensors, onboard_control_sensors_enabled = sensors, onboard_control_sensors_health = sensors,
                    voltage_battery = (ushort)((21 + 4.2 * _battery / 100) * 1000), current_battery = (short)(armed ? 1500 : 50),
                    battery_remaining = (sbyte)_battery
                });
                var battery = new mavlink_battery_status_t
                {
                    current_consumed = (int)((100 - _battery) * _params["BAT_CAPACITY"].Key / 100), current_battery = (short)(armed ? 1500 : 50),
                    battery_remaining = (sbyte)_battery, time_remaining = (int)(_battery * 18), voltages = new ushort[10], voltages_ext = new ushort[4]
                };
                Send(MAVLINK_MSG_ID.BATTERY_STATUS, battery);
                battery.battery_remaining = 96;
                battery.current_battery = 200;
                Send(MAVLINK_MSG_ID.PAYLOAD_BATTERY_STATUS, battery);
                Send(MAVLINK_MSG_ID.HOME_POSITION, new mavlink_home_position_t { latitude = (int)(_homeLat * 1e7), longitude = (int)(_homeLng * 1e7), altitude = (int)(HomeAltitudeAmsl * 1000), q = new float[4] });
                Send(MAVLINK_MSG_ID.RADIO_STATUS, new mavlink_radio_status_t { rssi = 200, remrssi = 190, noise = 40, remnoise = 42 });
                Send(MAVLINK_MSG_ID.RADIO_STATUS_LTE, new mavlink_radio_status_t { rssi = 150, remrssi = 140, noise = 60, remnoise = 60 });
                Send(MAVLINK_MSG_ID.WIND_COV, new mavlink_wind_cov_t { wind_x = 2.6f, wind_y = 1.5f, wind_alt = (float)(_alt + HomeAltitudeAmsl) });
                Send(MAVLINK_MSG_ID.EXTENDED_SYS_STATE, new mavlink_extended_sys_state_t
                {
                    vtol_state = _vtolState,
                    landed_state = (byte)(!armed || _alt < 0.5 ? MAV_LANDED_STATE.ON_GROUND : MAV_LANDED_STATE.IN_AIR)
                });
                Send(MAVLINK_MSG_ID.MISSION_CURRENT, new mavlink_mission_current_t { seq = (ushort)_current });
                SendReports();
            }
            if (_tick % 2 == 0)
            {
                int lat = (int)(_lat * 1e7), lng = (int)(_lng * 1e7);
                Send(MAVLINK_MSG_ID.GPS_RAW_INT, new mavlink_gps_raw_int_t { fix_type = 3, lat = lat, lon = lng, alt = (int)((_alt + HomeAltitudeAmsl) * 1000), eph = 90, satellites_visible = 14, cog = (ushort)(_heading * 100) });
                Send(MAVLINK_MSG_ID.ATTITUDE, new mavlink_attitude_t { time_boot_ms = _bootMs, roll = (float)(_roll * Math.PI / 180), pitch = (float)(Math.Atan2(_climb, Math.Max(1, _speed)) ), yaw = (float)(_heading > 180 ? (_heading - 360) * Math.PI / 180 : _heading * Math.PI / 180) });
                Send(MAVLINK_MSG_ID.GLOBAL_POSITION_INT, new mavlink_global_position_int_t { time_boot_ms = _bootMs, lat = lat, lon = lng, alt = (int)((_alt + HomeAltitudeAmsl) * 1000), relative_alt = (int)(_alt * 1000), hdg = (ushort)(_heading * 100) });
                Send(MAVLINK_MSG_ID.ALTITUDE, new mavlink_altitude_t { altitude_relative = (float)_alt, altitude_amsl = (float)(_alt + HomeAltitudeAmsl) });
                Send(MAVLINK_MSG_ID.VFR_HUD, new mavlink_vfr_hud_t { airspeed = (float)_speed, groundspeed = (float)_speed, alt = (float)(_alt + HomeAltitudeAmsl), climb = (float)_climb, heading = (short)_heading, throttle = (ushort)(armed ? 55 : 0) });
                Send(MAVLINK_MSG_ID.NAV_CONTROLLER_OUTPUT, new mavlink_nav_controller_output_t { nav_bearing = (short)_heading, target_bearing = (short)_heading, wp_dist = (ushort)WaypointDistance() });
                if (_customMode >> 24 == SubLoiter && armed)
                    Send(MAVLINK_MSG_ID.POSITION_TARGET_GLOBAL_INT, new mavlink_position_target_global_int_t { lat_int = (int)(_loiterLat * 1e7), lon_int = (int)(_loiterLng * 1e7), alt = (float)(_loiterAlt + HomeAltitudeAmsl), yaw = float.NaN, yaw_rate = (float)_loiterRadius });
            }
        }

        double WaypointDistance()
        {
            var mission = _lists[0];
            if (_current >= mission.Count) return 0;
            return Distance(_lat, _lng, mission[_current].x / 1e7, mission[_current].y / 1e7);
        }

        /// <summary>The gimbal's own reports: system report (V2_EXTENSION), line of sight with footprint, ground crosshair.</summary>
        void SendReports()
        {
            var sys = new mavlink_v2_extension_SysReport_t { systemMode = 4, recordingStatus = 1, activeSensor = 1, trackerStatus = 0, pitch = -45, roll = 0, fov = 30, single_yaw_cmd = 0 };
            byte[] sysBytes = MavlinkUtil.StructureToByteArray(sys);
            var ext = new mavlink_v2_extension_t { message_type = 1, target_network = sysBytes[0], target_system = sysBytes[1], target_component = sysBytes[2], payload = new byte[249] };
            Array.Copy(sysBytes, 3, ext.payload, 0, sysBytes.Length - 3);
            Send(MAVLINK_MSG_ID.V2_EXTENSION, ext, 154);

            // The footprint: a square 60 m ahead of the aircraft, when airborne.
            var ahead = new[] { Offset(60, -20), Offset(60, 20), Offset(20, 20), Offset(20, -20) };
            var los = _alt > 5
                ? new mavlink_v2_extension_LosReport_t
                {
                    losAzimuth = (float)_heading, losElevation = -45,
                    upperLeftLat = ahead[0][0], upperLeftLon = ahead[0][1], upperRightLat = ahead[1][0], upperRightLon = ahead[1][1],
                    lowerRightLat = ahead[2][0], lowerRightLon = ahead[2][1], lowerLeftLat = ahead[3][0], lowerLeftLon = ahead[3][1]
                }
                : new mavlink_v2_extension_LosReport_t { upperLeftLat = 400, upperLeftLon = 400, upperRightLat = 400, upperRightLon = 400, lowerRightLat = 400, lowerRightLon = 400, lowerLeftLat = 400, lowerLeftLon = 400 };
            Send(MAVLINK_MSG_ID.NV_LOS_REPORT, new mavlink_nv_los_report_t { message_type = 2, report = MavlinkUtil.StructureToByteArray(los) }, 154);
            var crosshair = _alt > 5 ? Offset(40, 0) : new[] { 400f, 400f };
            Send(MAVLINK_MSG_ID.NV_GND_CRS_REPORT, new mavlink_nv_gnd_crs_report_t
            {
                message_type = 3,
                report = MavlinkUtil.StructureToByteArray(new mavlink_v2_extension_GndCrsReport_t { gndCrsLat = crosshair[0], gndCrsLon = crosshair[1] })
            }, 154);
        }

        /// <summary>The point forward metres ahead and right metres to the right of the aircraft.</summary>
        float[] Offset(double forward, double right)
        {
            double h = _heading * Math.PI / 180;
            double north = forward * Math.Cos(h) - right * Math.Sin(h), east = forward * Math.Sin(h) + right * Math.Cos(h);
            return new[]
            {
                (float)(_lat + north / EarthRadius * 180 / Math.PI),
                (float)(_lng + east / (EarthRadius * Math.Cos(_lat * Math.PI / 180)) * 180 / Math.PI)
            };
        }

        #endregion
    }
}
