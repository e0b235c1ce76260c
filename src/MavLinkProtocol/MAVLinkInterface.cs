/*
 * Sends and receives MAVLink frames over BaseStream and keeps the vehicle's state in MAV. Every
 * received frame passes through Handle, which writes it to the tlog if one is set and picks target
 * ids from heartbeats. Handle also applies parameters, status texts and command acks, and keeps
 * protocol replies in _inbox for ten seconds. The blocking calls first Forget stale matches, send
 * their request, and then Take the matching reply, usually retrying up to three times. Take reads
 * the stream itself whenever the main loop is not holding the read lock. Writes to the stream and
 * to the tlog share one lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Communication;
using torsaFen;
using Utilities;
using static MAVLink;

namespace MavLinkProtocol
{
    /// <summary>
    /// The MAVLink link to the vehicle over BaseStream. The main loop calls ReadPacket; the calls that wait for a
    /// reply (parameters, commands, the mission protocol) find it among the packets ReadPacket has kept, and read
    /// themselves while no other thread is reading.
    /// </summary>
    public class MAVLinkInterface
    {
        /// <summary>
        /// These are this station's ids, placed in the header of every outgoing frame.
        /// </summary>
        const byte GcsSysid = 255;
        const byte GcsCompid = 190;
        /// <summary>
        /// This is the wait per attempt in milliseconds; several exchanges wait twice as long.
        /// </summary>
        const int ReplyTimeout = 1500;
        /// <summary>
        /// This is the number of sends per request/reply exchange before giving up.
        /// </summary>
        const int Retries = 3;

        /// <summary>
        /// Only these message types are kept for Take; every other packet goes to MAV alone.
        /// </summary>
        static readonly HashSet<uint> ProtocolMessages = new HashSet<uint>
        {
            (uint)MAVLINK_MSG_ID.PARAM_VALUE, (uint)MAVLINK_MSG_ID.COMMAND_ACK, (uint)MAVLINK_MSG_ID.MISSION_COUNT,
            (uint)MAVLINK_MSG_ID.MISSION_ITEM_INT, (uint)MAVLINK_MSG_ID.MISSION_REQUEST, (uint)MAVLINK_MSG_ID.MISSION_REQUEST_INT,
            (uint)MAVLINK_MSG_ID.MISSION_ACK, (uint)MAVLINK_MSG_ID.MISSION_CURRENT, (uint)MAVLINK_MSG_ID.HEARTBEAT,
        };

        readonly MavlinkParse _parser = new MavlinkParse();
        /// <summary>
        /// This lock is held while a frame is parsed, so only one thread reads the stream at a
        /// time.
        /// </summary>
        readonly object _readLock = new object();
        /// <summary>
        /// This lock serializes writes to the stream and to the tlog, so frames from different
        /// threads never interleave.
        /// </summary>
        readonly object _writeLock = new object();
        /// <summary>
        /// Each kept packet is paired with its arrival time, oldest first. Entries older than 10 s
        /// are pruned on every add.
        /// </summary>
        readonly List<KeyValuePair<DateTime, MAVLinkMessage>> _inbox = new List<KeyValuePair<DateTime, MAVLinkMessage>>();
        /// <summary>
        /// These are the commands whose refusal should be reported, keyed by command id. The first
        /// ack for a command removes its entry.
        /// </summary>
        readonly Dictionary<ushort, bool> _reportAck = new Dictionary<ushort, bool>();
        /// <summary>
        /// Set when the vehicle asks setWaypoint for an item other than the one being offered.
        /// </summary>
        int _requestedWPNo;

        public MAVLinkInterface()
        {
            BaseStream = new CommSerial();
            MAV = new MAVState();
        }

        public ICommsSerial BaseStream { get; set; }
        public MAVState MAV { get; }
        /// <summary>When set, every frame received is written to it in .tlog form (8-byte big-endian time in µs, then the frame).</summary>
        public Stream logfile { get; set; }
        /// <summary>The vehicle's system id, from the connection settings.</summary>
        public int sysidcurrent { get; set; } = 1;
        public int compidcurrent { get; set; } = 1;

        public void Open(bool getparams)
        {
            try
            {
                BaseStream.Open();
            }
            catch (Exception ex)
            {
                // If the open fails, the error is logged and the method returns before any ids are
                // set or parameters are requested.
                MainView.log.Error("Opening the link failed", ex);
                return;
            }
            // The target ids start from the connection settings, and later heartbeats may change
            // the component.
            MAV.sysid = (byte)sysidcurrent;
            MAV.compid = (byte)compidcurrent;
            if (getparams)
                generatePacket((int)MAVLINK_MSG_ID.PARAM_REQUEST_LIST, new mavlink_param_request_list_t { target_system = MAV.sysid, target_component = MAV.compid });
        }

        public void Close()
        {
            if (BaseStream.IsOpen) BaseStream.Close();
            lock (_writeLock)
            {
                // The flush happens under the write lock so it cannot cut into a frame that Handle
                // is writing.
                logfile?.Flush();
            }
        }

        /// <summary>Reads one frame, keeps it, and hands it on; null when none was complete.</summary>
        public MAVLinkMessage ReadPacket()
        {
            MAVLinkMessage packet;
            lock (_readLock)
            {
                if (!BaseStream.IsOpen) return null;
                // The parser pulls bytes through BaseStream.Read while the read lock is held.
                packet = _parser.ReadPacket(BaseStream.Read);
            }
            if (packet == null) return null;
            // Handle runs outside the read lock, so another thread may start reading while this
            // packet is processed.
            Handle(packet);
            return packet;
        }

        void Handle(MAVLinkMessage packet)
        {
            // A local copy is used so that logfile being set to null midway cannot break the two
            // writes below.
            var log = logfile;
            if (log != null)
            {
                // Ticks count 100 ns units, so dividing by 10 gives microseconds since the Unix
                // epoch.
                long usec = (DateTime.UtcNow - new DateTime(1970, 1, 1)).Ticks / 10;
                // BitConverter uses machine order, little-endian on x86/x64, so reversing yields
                // the big-endian stamp.
                byte[] stamp = BitConverter.GetBytes(usec).Reverse().ToArray();
                lock (_writeLock)
                {
                    log.Write(stamp, 0, stamp.Length);
                    log.Write(packet.buffer, 0, packet.buffer.Length);
                }
            }

            // Only a heartbeat from the configured system, and not from component 154, moves the
            // target component. From system 1, a heartbeat from 1/1 sets compid 1, while one from
            // 1/154 is ignored.
            if (packet.msgid == (uint)MAVLINK_MSG_ID.HEARTBEAT && packet.sysid == sysidcurrent && packet.compid != (byte)MAV_COMPONENT_GIMBAL)
            {
                MAV.sysid = packet.sysid;
                MAV.compid = packet.compid;
            }
            // Any packet at all refreshes the last-received time.
            MAV.cs.datetime = DateTime.Now;

            switch ((MAVLINK_MSG_ID)packet.msgid)
            {
                case MAVLINK_MSG_ID.PARAM_VALUE:
                    var pv = packet.ToStructure<mavlink_param_value_t>();
                    // param_id is null-padded, so the name ends at the first NUL.
                    string name = ParamName(pv.param_id);
                    var type = (MAV_PARAM_TYPE)pv.param_type;
                    // The decoded value and its type replace any earlier entry for the name.
                    // RequestParam and setParam read this entry after their Take succeeds.
                    MAV.param[name] = new MAVLinkParam(name, MAVLinkParam.Decode(pv.param_value, type), type);
                    break;
                case MAVLINK_MSG_ID.STATUSTEXT:
                    var st = packet.ToStructure<mavlink_statustext_t>();
                    // The text field is null-padded, so trailing NULs are trimmed.
                    string text = Encoding.ASCII.GetString(st.text).TrimEnd('\0');
                    var severity = (MAV_SEVERITY)st.severity;
                    MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[" + severity + "]:\t" + text);
                    // Lower severity numbers are more severe, so this catches EMERGENCY, ALERT and
                    // CRITICAL.
                    if (severity <= MAV_SEVERITY.CRITICAL)
                    {
                        MAV.cs.criticalMessage = text;
                        MAV.cs.criticalMessageTime = DateTime.Now;
                    }
                    break;
                case MAVLINK_MSG_ID.COMMAND_ACK:
                    var ack = packet.ToStructure<mavlink_command_ack_t>();
                    bool report;
                    lock (_reportAck)
                        if (_reportAck.TryGetValue(ack.command, out report)) _reportAck.Remove(ack.command);
                    // ACCEPTED and IN_PROGRESS are not refusals. An IN_PROGRESS ack still removes
                    // the entry, so a later final ack for that command is not examined.
                    if (report && ack.result != (byte)MAV_RESULT.ACCEPTED && ack.result != (byte)MAV_RESULT.IN_PROGRESS)
                        MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[WARN]:\tCommand " + (MAV_CMD)ack.command + " refused: " + (MAV_RESULT)ack.result);
                    break;
            }

            if (ProtocolMessages.Contains(packet.msgid))
                lock (_inbox)
                {
                    // Pruning on every add keeps unclaimed replies from piling up; a Take that
                    // comes more than 10 s later will not find them.
                    _inbox.RemoveAll(kv => kv.Key < DateTime.Now.AddSeconds(-10));
                    _inbox.Add(new KeyValuePair<DateTime, MAVLinkMessage>(DateTime.Now, packet));
                }

            // Every packet reaches MAV, whether or not it was also kept.
            MAV.AddPacket(packet);
        }

        const int MAV_COMPONENT_GIMBAL = 154;

        /// <summary>
        /// For example, bytes "RTL_ALT" followed by NULs give "RTL_ALT".
        /// </summary>
        static string ParamName(byte[] id) => Encoding.ASCII.GetString(id).Split('\0')[0];

        static byte[] ParamId(string name)
        {
            // The field holds 16 bytes with NUL padding. Longer names are cut to 16, and a name of
            // exactly 16 has no terminator.
            byte[] id = new byte[16];
            byte[] text = Encoding.ASCII.GetBytes(name);
            Array.Copy(text, id, Math.Min(16, text.Length));
            return id;
        }

        /// <summary>Removes and returns the oldest kept packet that matches, waiting up to timeout ms for it.</summary>
        MAVLinkMessage Take(Func<MAVLinkMessage, bool> match, int timeout)
        {
            var deadline = DateTime.Now.AddMilliseconds(timeout);
            while (true)
            {
                lock (_inbox)
                {
                    // The first match is the oldest, because packets are appended in arrival order
                    // and only PutBack inserts at the front.
                    int i = _inbox.FindIndex(kv => match(kv.Value));
                    if (i >= 0)
                    {
                        var found = _inbox[i].Value;
                        _inbox.RemoveAt(i);
                        return found;
                    }
                }
                // The deadline is checked only after a search, so a reply that is already kept is
                // returned even with a timeout of 0.
                if (DateTime.Now > deadline || !BaseStream.IsOpen) return null;
                // Read here unless another thread (the main loop) is reading already.
                if (BaseStream.BytesToRead > 0 && Monitor.TryEnter(_readLock))
                {
                    MAVLinkMessage packet;
                    try
                    {
                        packet = _parser.ReadPacket(BaseStream.Read);
                    }
                    finally
                    {
                        Monitor.Exit(_readLock);
                    }
                    // The packet is handled exactly as ReadPacket would handle it, so it may be
                    // kept and then found by the next search.
                    if (packet != null) Handle(packet);
                }
                else
                    Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Dropping old matches before a request keeps an earlier reply from being taken as the
        /// answer to the new one.
        /// </summary>
        void Forget(Func<MAVLinkMessage, bool> match)
        {
            lock (_inbox) _inbox.RemoveAll(kv => match(kv.Value));
        }

        /// <summary>Builds a MAVLink 2 frame from this station and sends it; sysid and compid name the vehicle it is for.</summary>
        public bool generatePacket(int messageType, object indata, int sysid = -1, int compid = -1)
        {
            if (!BaseStream.IsOpen) return false;
            // The sender ids in the header are always GcsSysid/GcsCompid; the target travels in
            // the message's own fields.
            byte[] frame = _parser.GenerateMAVLinkPacket20((MAVLINK_MSG_ID)messageType, indata, false, GcsSysid, GcsCompid);
            lock (_writeLock)
                BaseStream.Write(frame, 0, frame.Length);
            return true;
        }

        public void sendHeartBeat()
        {
            generatePacket((int)MAVLINK_MSG_ID.HEARTBEAT, new mavlink_heartbeat_t
            {
                type = (byte)MAV_TYPE.GCS,
                autopilot = (byte)MAV_AUTOPILOT.INVALID,
                system_status = (byte)MAV_STATE.ACTIVE,
                mavlink_version = 3
            });
        }

        /// <summary>Sends this station's clock as SYSTEM_TIME, from the given station ids.</summary>
        public bool sendSystemTime(int sysid, int compid)
        {
            var now = DateTime.UtcNow;
            return generatePacket((int)MAVLINK_MSG_ID.SYSTEM_TIME, new mavlink_system_time_t
            {
                time_unix_usec = (ulong)((now - new DateTime(1970, 1, 1)).Ticks / 10),
                time_boot_ms = (uint)Environment.TickCount
            }, sysid, compid);
        }

        #region Parameters

        /// <summary>Asks the vehicle for one parameter; the value lands in MAV.param. Null there means it never came.</summary>
        public void RequestParam(string name)
        {
            RequestParam(name, null);
        }

        public void RequestParam(string name, Action<MAVLinkParam> callback)
        {
            var isIt = ParamValueOf(name);
            // Old PARAM_VALUE messages for this name are removed, so only a reply sent after this
            // request counts.
            Forget(isIt);
            for (int attempt = 0; attempt < Retries; attempt++)
            {
                generatePacket((int)MAVLINK_MSG_ID.PARAM_REQUEST_READ, new mavlink_param_request_read_t
                {
                    target_system = MAV.sysid,
                    target_component = MAV.compid,
                    param_id = ParamId(name),
                    param_index = -1
                });
                // The value is read from MAV.param rather than from the taken packet, because
                // Handle already stored that same packet there.
                if (Take(isIt, ReplyTimeout) != null)
                {
                    // The callback runs only on success. After three unanswered requests the
                    // method returns silently.
                    callback?.Invoke(MAV.param[name]);
                    return;
                }
            }
        }

        static Func<MAVLinkMessage, bool> ParamValueOf(string name) =>
            p => p.msgid == (uint)MAVLINK_MSG_ID.PARAM_VALUE && ParamName(p.ToStructure<mavlink_param_value_t>().param_id) == name;

        /// <summary>
        /// Writes a parameter and returns whether the vehicle confirmed the new value. Without force only a
        /// parameter that was read before is written.
        /// </summary>
        public bool setParam(string name, double value, bool force)
        {
            var known = MAV.param[name];
            if (known == null && !force) return false;
            // An unknown parameter written with force is sent as REAL32.
            var type = known?.Type ?? MAV_PARAM_TYPE.REAL32;
            var isIt = ParamValueOf(name);
            Forget(isIt);
            for (int attempt = 0; attempt < Retries; attempt++)
            {
                generatePacket((int)MAVLINK_MSG_ID.PARAM_SET, new mavlink_param_set_t
                {
                    target_system = MAV.sysid,
                    target_component = MAV.compid,
                    param_id = ParamId(name),
                    param_value = MAVLinkParam.Encode(value, type),
                    param_type = (byte)type
                });
                if (Take(isIt, ReplyTimeout) != null)
                {
                    double now = MAV.param[name].GetValue();
                    // The tolerance is max(1e-4, |value|·1e-6). Setting 2 accepts 2.00005, and
                    // setting 1e6 accepts a difference up to 1. Integer types also accept the
                    // rounded value, so 2.6 read back as 3 counts as confirmed.
                    return Math.Abs(now - value) <= Math.Max(1e-4, Math.Abs(value) * 1e-6) ||
                           (type != MAV_PARAM_TYPE.REAL32 && now == Math.Round(value));
                }
            }
            return false;
        }

        /// <summary>Reads the vehicle's total flight time (LND_FLIGHT_T_HI/LO, µs) into the messages.</summary>
        public void getAPTotalFlightTime()
        {
            // Each RequestParam can wait up to three times 1.5 s.
            RequestParam("LND_FLIGHT_T_HI");
            RequestParam("LND_FLIGHT_T_LO");
            var hi = MAV.param["LND_FLIGHT_T_HI"];
            var lo = MAV.param["LND_FLIGHT_T_LO"];
            if (hi == null || lo == null) return;
            // hi supplies the upper 32 bits. lo goes through uint so a negative int adds its 32
            // bits without sign-extending into the upper half; hi 1 with lo -1 gives 0x1FFFFFFFF.
            long usec = ((long)(int)hi << 32) | (uint)(int)lo;
            // Multiplying microseconds by 10 gives ticks.
            var time = TimeSpan.FromTicks(usec * 10);
            MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\tAircraft total flight time: " +
                (int)time.TotalHours + " h " + time.Minutes + " min");
        }

        #endregion

        #region Commands

        /// <summary>Sends COMMAND_LONG; with requireack it waits for COMMAND_ACK and returns whether it was accepted.</summary>
        public bool doCommand(MAV_CMD actionid, float p1, float p2, float p3, float p4, float p5, float p6, float p7, bool requireack = true)
        {
            // This matches any ack for this command id, whatever its result.
            Func<MAVLinkMessage, bool> isAck = p => p.msgid == (uint)MAVLINK_MSG_ID.COMMAND_ACK && p.ToStructure<mavlink_command_ack_t>().command == (ushort)actionid;
            Forget(isAck);
            for (int attempt = 0; attempt < Retries; attempt++)
            {
                // The attempt number 0, 1 or 2 goes in the confirmation field, so the vehicle can
                // tell a resend from the first send.
                SendCommand(actionid, p1, p2, p3, p4, p5, p6, p7, (byte)attempt);
                if (!requireack) return true;
                // IN_PROGRESS acks are skipped and left in the inbox, and each attempt waits up to
                // 3 s for a final result.
                var ack = Take(p => isAck(p) && p.ToStructure<mavlink_command_ack_t>().result != (byte)MAV_RESULT.IN_PROGRESS, ReplyTimeout * 2);
                if (ack != null)
                    return ack.ToStructure<mavlink_command_ack_t>().result == (byte)MAV_RESULT.ACCEPTED;
            }
            return false;
        }

        /// <summary>
        /// Sends COMMAND_LONG and returns at once. With requireack a refusal that comes back later is written to the
        /// messages; with repeat the command is sent a second time (confirmation 1) for a lossy link.
        /// </summary>
        public void doCommandFast(MAV_CMD actionid, float p1, float p2, float p3, float p4, float p5, float p6, float p7, bool requireack = false, bool repeat = false)
        {
            if (requireack)
                lock (_reportAck) _reportAck[(ushort)actionid] = true;
            SendCommand(actionid, p1, p2, p3, p4, p5, p6, p7, 0);
            if (repeat)
                SendCommand(actionid, p1, p2, p3, p4, p5, p6, p7, 1);
        }

        void SendCommand(MAV_CMD actionid, float p1, float p2, float p3, float p4, float p5, float p6, float p7, byte confirmation)
        {
            // This throws rather than returning false, so doCommand and doCommandFast pass the
            // exception on to their callers when the link is closed.
            if (!BaseStream.IsOpen) throw new InvalidOperationException("Not connected");
            generatePacket((int)MAVLINK_MSG_ID.COMMAND_LONG, new mavlink_command_long_t
            {
                target_system = MAV.sysid,
                target_component = MAV.compid,
                command = (ushort)actionid,
                confirmation = confirmation,
                param1 = p1, param2 = p2, param3 = p3, param4 = p4, param5 = p5, param6 = p6, param7 = p7
            });
        }

        /// <summary>Arms or disarms; force skips the vehicle's pre-arm checks.</summary>
        public bool doARM(bool armit, bool force)
        {
            // param1 is 1 to arm and 0 to disarm. The result is true only when the vehicle
            // accepts.
            return doCommand(MAV_CMD.COMPONENT_ARM_DISARM, armit ? 1 : 0, force ? 21196 : 0, 0, 0, 0, 0, 0);
        }

        /// <summary>Asks for a flight mode of Common's table and returns whether the heartbeat then shows it.</summary>
        public bool setFlightModeAndValidate(string mode)
        {
            Common.GetModeByName(mode, out uint main, out uint sub);
            // A main mode of 0 is treated as an unknown name.
            if (main == 0) return false;
            // The main mode goes in bits 16–23 and the sub mode in bits 24–31, so main 4 with sub
            // 3 gives 0x03040000.
            uint customMode = (main << 16) + (sub << 24);
            Func<MAVLinkMessage, bool> showsMode = p => p.msgid == (uint)MAVLINK_MSG_ID.HEARTBEAT && p.sysid == MAV.sysid
                && p.ToStructure<mavlink_heartbeat_t>().custom_mode == customMode;
            // Kept heartbeats are dropped, so only one that arrives after the command can prove
            // the new mode.
            Forget(p => p.msgid == (uint)MAVLINK_MSG_ID.HEARTBEAT);
            if (!doCommand(MAV_CMD.DO_SET_MODE, (float)MAV_MODE_FLAG.CUSTOM_MODE_ENABLED, main, sub, 0, 0, 0, 0))
                return false;
            // This waits up to 3 s for a heartbeat from the vehicle's system that carries the
            // requested mode.
            return Take(showsMode, 3000) != null;
        }

        /// <summary>Makes a mission item (0-based) the current one; true when MISSION_CURRENT confirms it.</summary>
        public bool setWPCurrent(ushort index)
        {
            Func<MAVLinkMessage, bool> isIt = p => p.msgid == (uint)MAVLINK_MSG_ID.MISSION_CURRENT && p.ToStructure<mavlink_mission_current_t>().seq == index;
            // Earlier MISSION_CURRENT reports are dropped, so only one sent after the request can
            // confirm it.
            Forget(p => p.msgid == (uint)MAVLINK_MSG_ID.MISSION_CURRENT);
            for (int attempt = 0; attempt < Retries; attempt++)
            {
                generatePacket((int)MAVLINK_MSG_ID.MISSION_SET_CURRENT, new mavlink_mission_set_current_t
                {
                    target_system = MAV.sysid, target_component = MAV.compid, seq = index
                });
                if (Take(isIt, ReplyTimeout) != null) return true;
            }
            return false;
        }

        /// <summary>Asks the gimbal (Trip2) for its system, line-of-sight and ground-crosshair reports at these rates (Hz).</summary>
        public void setTrip2ReportFrequency(int sysReportHz, int losReportHz, int gndCrsReportHz)
        {
            var rates = new[]
            {
                new KeyValuePair<MAVLINK_MSG_ID, int>(MAVLINK_MSG_ID.V2_EXTENSION, sysReportHz),
                new KeyValuePair<MAVLINK_MSG_ID, int>(MAVLINK_MSG_ID.NV_LOS_REPORT, losReportHz),
                new KeyValuePair<MAVLINK_MSG_ID, int>(MAVLINK_MSG_ID.NV_GND_CRS_REPORT, gndCrsReportHz),
            };
            foreach (var rate in rates)
                doCommandFast(MAV_CMD.SET_MESSAGE_INTERVAL, (uint)rate.Key, rate.Value > 0 ? 1e6f / rate.Value : -1, 0, 0, 0, 0, 0, true);
        }

        #endregion

        #region Mission protocol (type 0 mission, 1 fence, 2 rally)

        /// <summary>
        /// Checking mission_type as well keeps fence or rally replies from being taken for mission
        /// ones.
        /// </summary>
        static bool IsMissionType(MAVLinkMessage p, MAVLINK_MSG_ID id, byte type)
        {
            if (p.msgid != (uint)id) return false;
            switch (id)
            {
                case MAVLINK_MSG_ID.MISSION_COUNT: return p.ToStructure<mavlink_mission_count_t>().mission_type == type;
                case MAVLINK_MSG_ID.MISSION_ITEM_INT: return p.ToStructure<mavlink_mission_item_int_t>().mission_type == type;
                case MAVLINK_MSG_ID.MISSION_REQUEST_INT: return p.ToStructure<mavlink_mission_request_int_t>().mission_type == type;
                case MAVLINK_MSG_ID.MISSION_REQUEST: return p.ToStructure<mavlink_mission_request_t>().mission_type == type;
                case MAVLINK_MSG_ID.MISSION_ACK: return p.ToStructure<mavlink_mission_ack_t>().mission_type == type;
                default: return false;
            }
        }

        /// <summary>
        /// Vehicles may ask with either request message; both carry seq.
        /// </summary>
        static ushort RequestedSeq(MAVLinkMessage p) =>
            p.msgid == (uint)MAVLINK_MSG_ID.MISSION_REQUEST_INT ? p.ToStructure<mavlink_mission_request_int_t>().seq : p.ToStructure<mavlink_mission_request_t>().seq;

        static bool IsRequest(MAVLinkMessage p, byte type) =>
            IsMissionType(p, MAVLINK_MSG_ID.MISSION_REQUEST_INT, type) || IsMissionType(p, MAVLINK_MSG_ID.MISSION_REQUEST, type);

        /// <summary>The number of items in a list on the vehicle; throws when it does not answer.</summary>
        public ushort getWaypointCount(byte type)
        {
            // A stale MISSION_COUNT of this type is dropped so that only an answer to this request
            // counts.
            Forget(p => IsMissionType(p, MAVLINK_MSG_ID.MISSION_COUNT, type));
            for (int attempt = 0; attempt < Retries; attempt++)
            {
                generatePacket((int)MAVLINK_MSG_ID.MISSION_REQUEST_LIST, new mavlink_mission_request_list_t
                {
                    target_system = MAV.sysid, target_component = MAV.compid, mission_type = type
                });
                var count = Take(p => IsMissionType(p, MAVLINK_MSG_ID.MISSION_COUNT, type), ReplyTimeout);
                if (count != null) return count.ToStructure<mavlink_mission_count_t>().count;
            }
            throw new TimeoutException("No mission count from the vehicle");
        }

        /// <summary>One item of a list on the vehicle; throws when it does not answer.</summary>
        public Locationwp getWaypoint(ushort index, byte type)
        {
            Func<MAVLinkMessage, bool> isIt = p => IsMissionType(p, MAVLINK_MSG_ID.MISSION_ITEM_INT, type) && p.ToStructure<mavlink_mission_item_int_t>().seq == index;
            for (int attempt = 0; attempt < Retries; attempt++)
            {
                generatePacket((int)MAVLINK_MSG_ID.MISSION_REQUEST_INT, new mavlink_mission_request_int_t
                {
                    target_system = MAV.sysid, target_component = MAV.compid, seq = index, mission_type = type
                });
                var item = Take(isIt, ReplyTimeout);
                // If no item arrives, the request is sent again, up to three times in total.
                if (item == null) continue;
                var wp = item.ToStructure<mavlink_mission_item_int_t>();
                return new Locationwp
                {
                    id = wp.command,
                    frame = wp.frame,
                    p1 = wp.param1, p2 = wp.param2, p3 = wp.param3, p4 = wp.param4,
                    lat = wp.x / 1e7,
                    lng = wp.y / 1e7,
                    alt = wp.z
                };
            }
            throw new TimeoutException("No mission item " + index + " from the vehicle");
        }

        public void sendMissionAck(byte type)
        {
            generatePacket((int)MAVLINK_MSG_ID.MISSION_ACK, new mavlink_mission_ack_t
            {
                target_system = MAV.sysid, target_component = MAV.compid, type = (byte)MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED, mission_type = type
            });
        }

        /// <summary>Starts the upload of a list: the vehicle then asks for each item in turn.</summary>
        public void setWaypointCount(ushort count, byte type)
        {
            // Stale requests and acks of this type are cleared before the count goes out, so
            // setWaypoint sees only replies to this upload.
            Forget(p => IsRequest(p, type) || IsMissionType(p, MAVLINK_MSG_ID.MISSION_ACK, type));
            generatePacket((int)MAVLINK_MSG_ID.MISSION_COUNT, new mavlink_mission_count_t
            {
                target_system = MAV.sysid, target_component = MAV.compid, count = count, mission_type = type
            });
        }

        /// <summary>Asks the vehicle to take a new copy of the items from start to end.</summary>
        public void setWPPartialUpdate(ushort startwp, ushort endwp)
        {
            generatePacket((int)MAVLINK_MSG_ID.MISSION_WRITE_PARTIAL_LIST, new mavlink_mission_write_partial_list_t
            {
                target_system = MAV.sysid, target_component = MAV.compid, start_index = (short)startwp, end_index = (short)endwp
            });
        }

        /// <summary>The item the vehicle asked for when setWaypoint answered MAV_MISSION_INVALID_SEQUENCE.</summary>
        public int getRequestedWPNo() => _requestedWPNo;

        /// <summary>
        /// Answers the vehicle's request for item index with wp. MAV_MISSION_ACCEPTED once it asks for another item
        /// or acknowledges the list, its refusal code, MAV_MISSION_INVALID_SEQUENCE when it asks for another item
        /// than this one, MAV_MISSION_ERROR when it stays silent.
        /// </summary>
        public MAV_MISSION_RESULT setWaypoint(Locationwp wp, ushort index, MAV_FRAME frame, byte current, byte autocontinue, byte type)
        {
            // This waits up to 3 s for the vehicle's request; it is normally left behind by the
            // previous call or by setWaypointCount.
            var request = Take(p => IsRequest(p, type), ReplyTimeout * 2);
            if (request == null) return MAV_MISSION_RESULT.MAV_MISSION_ERROR;
            for (int attempt = 0; attempt < Retries; attempt++)
            {
                ushort seq = RequestedSeq(request);
                // If the vehicle asks for a different item, its request is put back for the call
                // that offers that item, and getRequestedWPNo reports the number.
                if (seq != index)
                {
                    _requestedWPNo = seq;
                    PutBack(request);
                    return MAV_MISSION_RESULT.MAV_MISSION_INVALID_SEQUENCE;
                }
                generatePacket((int)MAVLINK_MSG_ID.MISSION_ITEM_INT, new mavlink_mission_item_int_t
                {
                    target_system = MAV.sysid,
                    target_component = MAV.compid,
                    seq = index,
                    frame = (byte)frame,
                    command = wp.id,
                    current = current,
                    autocontinue = autocontinue,
                    param1 = wp.p1, param2 = wp.p2, param3 = wp.p3, param4 = wp.p4,
                    x = (int)Math.Round(wp.lat * 1e7),
                    y = (int)Math.Round(wp.lng * 1e7),
                    z = wp.alt,
                    mission_type = type
                });
                // After the item is sent, the next reply is either a request for another item or
                // the final ack.
                var reply = Take(p => IsRequest(p, type) || IsMissionType(p, MAVLINK_MSG_ID.MISSION_ACK, type), ReplyTimeout * 2);
                if (reply == null) return MAV_MISSION_RESULT.MAV_MISSION_ERROR;
                if (reply.msgid == (uint)MAVLINK_MSG_ID.MISSION_ACK)
                    return (MAV_MISSION_RESULT)reply.ToStructure<mavlink_mission_ack_t>().type;
                // A request for another item means this one arrived. That request is put back so
                // the next setWaypoint finds it.
                if (RequestedSeq(reply) != index)
                {
                    PutBack(reply);
                    return MAV_MISSION_RESULT.MAV_MISSION_ACCEPTED;
                }
                // A second request for the same index means the item was lost, so the loop resends
                // it, with three sends in all.
                request = reply;
            }
            return MAV_MISSION_RESULT.MAV_MISSION_ERROR;
        }

        void PutBack(MAVLinkMessage packet)
        {
            // Inserting at the front makes the next Take find this packet first. The fresh time
            // keeps pruning from dropping it at once.
            lock (_inbox) _inbox.Insert(0, new KeyValuePair<DateTime, MAVLinkMessage>(DateTime.Now, packet));
        }

        #endregion
    }
}
