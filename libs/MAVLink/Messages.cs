// MAVLink common messages that the program and its vehicle stand-in use, plus the program's own messages
// (99000-99003). Field order is the wire order: base fields sorted by type size, extensions last.
// CRC_EXTRA is computed from each message's name and base fields as the MAVLink specification describes.
using System;
using System.Runtime.InteropServices;

public partial class MAVLink
{
    /// <summary>
    /// The enum is based on uint because MAVLink 2 carries a 24-bit message id, so ids such as 264
    /// and the program's 99000-99003 cannot fit in a byte. A MAVLink 1 frame has a one-byte id and
    /// can carry only the members up to 255. Casting a received id to this enum gives a named
    /// member only for the ids listed here.
    /// </summary>
    public enum MAVLINK_MSG_ID : uint
    {
        HEARTBEAT = 0,
        SYS_STATUS = 1,
        SYSTEM_TIME = 2,
        PING = 4,
        SET_MODE = 11,
        PARAM_REQUEST_READ = 20,
        PARAM_REQUEST_LIST = 21,
        PARAM_VALUE = 22,
        PARAM_SET = 23,
        GPS_RAW_INT = 24,
        ATTITUDE = 30,
        LOCAL_POSITION_NED = 32,
        GLOBAL_POSITION_INT = 33,
        MISSION_WRITE_PARTIAL_LIST = 38,
        MISSION_REQUEST = 40,
        MISSION_SET_CURRENT = 41,
        MISSION_CURRENT = 42,
        MISSION_REQUEST_LIST = 43,
        MISSION_COUNT = 44,
        MISSION_ACK = 47,
        MISSION_REQUEST_INT = 51,
        NAV_CONTROLLER_OUTPUT = 62,
        RC_CHANNELS = 65,
        RC_CHANNELS_OVERRIDE = 70,
        MISSION_ITEM_INT = 73,
        VFR_HUD = 74,
        COMMAND_LONG = 76,
        COMMAND_ACK = 77,
        ATTITUDE_TARGET = 83,
        POSITION_TARGET_LOCAL_NED = 85,
        POSITION_TARGET_GLOBAL_INT = 87,
        HIGHRES_IMU = 105,
        RADIO_STATUS = 109,
        LOG_REQUEST_LIST = 117,
        LOG_ENTRY = 118,
        LOG_REQUEST_DATA = 119,
        LOG_DATA = 120,
        LOG_REQUEST_END = 122,
        GPS2_RAW = 124,
        DISTANCE_SENSOR = 132,
        ALTITUDE = 141,
        BATTERY_STATUS = 147,
        AUTOPILOT_VERSION = 148,
        WIND_COV = 231,
        HIGH_LATENCY2 = 235,
        VIBRATION = 241,
        HOME_POSITION = 242,
        EXTENDED_SYS_STATE = 245,
        ADSB_VEHICLE = 246,
        V2_EXTENSION = 248,
        NAMED_VALUE_FLOAT = 251,
        STATUSTEXT = 253,
        FLIGHT_INFORMATION = 264,
        MOUNT_ORIENTATION = 265,
        /// <summary>
        /// The program's own ids sit far above the common range. Each one needs a row with the same
        /// number as its first value in MAVLINK_MESSAGE_INFOS below; otherwise the struct and
        /// lengths for that id are not defined in this table.
        /// </summary>
        PAYLOAD_BATTERY_STATUS = 99000,
        RADIO_STATUS_LTE = 99001,
        NV_LOS_REPORT = 99002,
        NV_GND_CRS_REPORT = 99003,
    }

    /// <summary>
    /// Each row pairs an id and name with three numbers and the struct that holds the payload. The
    /// last two numbers are the base payload length and the length including extensions, each the
    /// sum of the packed field sizes. For MISSION_REQUEST, seq (2) + target_system (1) +
    /// target_component (1) = 4, and the mission_type extension brings it to 5. Without extensions
    /// the two numbers match, as HEARTBEAT's 9 and 9 do. Changing a struct's fields means
    /// recomputing both lengths and its CRC_EXTRA value, or the result will no longer agree with a
    /// peer.
    /// </summary>
    public static readonly message_info[] MAVLINK_MESSAGE_INFOS = new message_info[]
    {
        new message_info(0, "HEARTBEAT", 50, 9, 9, typeof(mavlink_heartbeat_t)),
        new message_info(1, "SYS_STATUS", 124, 31, 31, typeof(mavlink_sys_status_t)),
        new message_info(2, "SYSTEM_TIME", 137, 12, 12, typeof(mavlink_system_time_t)),
        new message_info(4, "PING", 237, 14, 14, typeof(mavlink_ping_t)),
        new message_info(11, "SET_MODE", 89, 6, 6, typeof(mavlink_set_mode_t)),
        new message_info(20, "PARAM_REQUEST_READ", 214, 20, 20, typeof(mavlink_param_request_read_t)),
        new message_info(21, "PARAM_REQUEST_LIST", 159, 2, 2, typeof(mavlink_param_request_list_t)),
        new message_info(22, "PARAM_VALUE", 220, 25, 25, typeof(mavlink_param_value_t)),
        new message_info(23, "PARAM_SET", 168, 23, 23, typeof(mavlink_param_set_t)),
        new message_info(24, "GPS_RAW_INT", 24, 30, 30, typeof(mavlink_gps_raw_int_t)),
        new message_info(30, "ATTITUDE", 39, 28, 28, typeof(mavlink_attitude_t)),
        new message_info(32, "LOCAL_POSITION_NED", 185, 28, 28, typeof(mavlink_local_position_ned_t)),
        new message_info(33, "GLOBAL_POSITION_INT", 104, 28, 28, typeof(mavlink_global_position_int_t)),
        new message_info(38, "MISSION_WRITE_PARTIAL_LIST", 9, 6, 7, typeof(mavlink_mission_write_partial_list_t)),
        new message_info(40, "MISSION_REQUEST", 230, 4, 5, typeof(mavlink_mission_request_t)),
        new message_info(41, "MISSION_SET_CURRENT", 28, 4, 4, typeof(mavlink_mission_set_current_t)),
        new message_info(42, "MISSION_CURRENT", 28, 2, 2, typeof(mavlink_mission_current_t)),
        new message_info(43, "MISSION_REQUEST_LIST", 132, 2, 3, typeof(mavlink_mission_request_list_t)),
        new message_info(44, "MISSION_COUNT", 221, 4, 5, typeof(mavlink_mission_count_t)),
        new message_info(47, "MISSION_ACK", 153, 3, 4, typeof(mavlink_mission_ack_t)),
        new message_info(51, "MISSION_REQUEST_INT", 196, 4, 5, typeof(mavlink_mission_request_int_t)),
        new message_info(62, "NAV_CONTROLLER_OUTPUT", 183, 26, 26, typeof(mavlink_nav_controller_output_t)),
        new message_info(65, "RC_CHANNELS", 118, 42, 42, typeof(mavlink_rc_channels_t)),
        new message_info(70, "RC_CHANNELS_OVERRIDE", 124, 18, 38, typeof(mavlink_rc_channels_override_t)),
        new message_info(73, "MISSION_ITEM_INT", 38, 37, 38, typeof(mavlink_mission_item_int_t)),
        new message_info(74, "VFR_HUD", 20, 20, 20, typeof(mavlink_vfr_hud_t)),
        new message_info(76, "COMMAND_LONG", 152, 33, 33, typeof(mavlink_command_long_t)),
        new message_info(77, "COMMAND_ACK", 143, 3, 10, typeof(mavlink_command_ack_t)),
        new message_info(83, "ATTITUDE_TARGET", 22, 37, 37, typeof(mavlink_attitude_target_t)),
        new message_info(85, "POSITION_TARGET_LOCAL_NED", 140, 51, 51, typeof(mavlink_position_target_local_ned_t)),
        new message_info(87, "POSITION_TARGET_GLOBAL_INT", 150, 51, 51, typeof(mavlink_position_target_global_int_t)),
        new message_info(105, "HIGHRES_IMU", 93, 62, 62, typeof(mavlink_highres_imu_t)),
        new message_info(109, "RADIO_STATUS", 185, 9, 9, typeof(mavlink_radio_status_t)),
        new message_info(117, "LOG_REQUEST_LIST", 128, 6, 6, typeof(mavlink_log_request_list_t)),
        new message_info(118, "LOG_ENTRY", 56, 14, 14, typeof(mavlink_log_entry_t)),
        new message_info(119, "LOG_REQUEST_DATA", 116, 12, 12, typeof(mavlink_log_request_data_t)),
        new message_info(120, "LOG_DATA", 134, 97, 97, typeof(mavlink_log_data_t)),
        new message_info(122, "LOG_REQUEST_END", 203, 2, 2, typeof(mavlink_log_request_end_t)),
        new message_info(124, "GPS2_RAW", 87, 35, 35, typeof(mavlink_gps2_raw_t)),
        new message_info(132, "DISTANCE_SENSOR", 85, 14, 14, typeof(mavlink_distance_sensor_t)),
        new message_info(141, "ALTITUDE", 47, 32, 32, typeof(mavlink_altitude_t)),
        new message_info(147, "BATTERY_STATUS", 154, 36, 54, typeof(mavlink_battery_status_t)),
        new message_info(148, "AUTOPILOT_VERSION", 178, 60, 78, typeof(mavlink_autopilot_version_t)),
        new message_info(231, "WIND_COV", 105, 40, 40, typeof(mavlink_wind_cov_t)),
        new message_info(241, "VIBRATION", 90, 32, 32, typeof(mavlink_vibration_t)),
        new message_info(242, "HOME_POSITION", 104, 52, 60, typeof(mavlink_home_position_t)),
        new message_info(245, "EXTENDED_SYS_STATE", 130, 2, 2, typeof(mavlink_extended_sys_state_t)),
        new message_info(246, "ADSB_VEHICLE", 184, 38, 38, typeof(mavlink_adsb_vehicle_t)),
        new message_info(248, "V2_EXTENSION", 8, 254, 254, typeof(mavlink_v2_extension_t)),
        new message_info(251, "NAMED_VALUE_FLOAT", 170, 18, 18, typeof(mavlink_named_value_float_t)),
        new message_info(253, "STATUSTEXT", 83, 51, 54, typeof(mavlink_statustext_t)),
        new message_info(264, "FLIGHT_INFORMATION", 49, 28, 28, typeof(mavlink_flight_information_t)),
        new message_info(265, "MOUNT_ORIENTATION", 26, 16, 20, typeof(mavlink_mount_orientation_t)),
        new message_info(99000, "PAYLOAD_BATTERY_STATUS", 201, 36, 54, typeof(mavlink_payload_battery_status_t)),
        new message_info(99001, "RADIO_STATUS_LTE", 80, 9, 9, typeof(mavlink_radio_status_lte_t)),
        new message_info(99002, "NV_LOS_REPORT", 9, 42, 42, typeof(mavlink_nv_los_report_t)),
        new message_info(99003, "NV_GND_CRS_REPORT", 4, 10, 10, typeof(mavlink_nv_gnd_crs_report_t)),
    };

    /// <summary>
    /// Pack = 1 removes all padding, and sequential layout keeps declaration order, so the
    /// marshalled bytes line up with the payload one for one. Every struct below carries the same
    /// attribute. For the heartbeat that gives 4 + 5 × 1 = 9 bytes. Reordering fields changes the
    /// byte positions and breaks the match with the wire.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_heartbeat_t
    {
        /// <summary>
        /// custom_mode is the only 4-byte field, so it leads; the single-byte fields follow in
        /// definition order.
        /// </summary>
        public uint custom_mode;
        public byte type;
        public byte autopilot;
        public byte base_mode;
        public byte system_status;
        public byte mavlink_version;
    }

    /// <summary>
    /// Three 4-byte masks, nine 2-byte fields and one signed byte give 12 + 18 + 1 = 31, the length
    /// in the table.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_sys_status_t
    {
        public uint onboard_control_sensors_present;
        public uint onboard_control_sensors_enabled;
        public uint onboard_control_sensors_health;
        public ushort load;
        public ushort voltage_battery;
        public short current_battery;
        public ushort drop_rate_comm;
        public ushort errors_comm;
        public ushort errors_count1;
        public ushort errors_count2;
        public ushort errors_count3;
        public ushort errors_count4;
        /// <summary>
        /// A single byte sorts after the 4- and 2-byte fields. The signed type lets MAVLink send -1
        /// for an unknown remaining charge.
        /// </summary>
        public sbyte battery_remaining;
    }

    /// <summary>
    /// The 8-byte Unix time comes before the 4-byte boot time because of size sorting, giving 8 + 4
    /// = 12 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_system_time_t
    {
        public ulong time_unix_usec;
        public uint time_boot_ms;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_ping_t
    {
        public ulong time_usec;
        public uint seq;
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_set_mode_t
    {
        public uint custom_mode;
        public byte target_system;
        public byte base_mode;
    }

    /// <summary>
    /// The request names its parameter either by index or by name, with 2 + 1 + 1 + 16 = 20 bytes
    /// in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_param_request_read_t
    {
        /// <summary>
        /// param_index is signed so that MAVLink's -1 can mean "look the parameter up by param_id
        /// instead".
        /// </summary>
        public short param_index;
        public byte target_system;
        public byte target_component;
        /// <summary>
        /// SizeConst makes the marshalled form an inline block of exactly 16 bytes rather than a
        /// reference. The name is fixed width, not length-prefixed.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] param_id;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_param_request_list_t
    {
        public byte target_system;
        public byte target_component;
    }

    /// <summary>
    /// Arrays sort by their element size, so the 16-byte name counts among the single-byte fields
    /// and keeps its definition-order place: 4 + 2 + 2 + 16 + 1 = 25.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_param_value_t
    {
        public float param_value;
        public ushort param_count;
        public ushort param_index;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] param_id;
        /// <summary>
        /// param_type follows the byte array because, among fields of equal element size,
        /// definition order decides.
        /// </summary>
        public byte param_type;
    }

    /// <summary>
    /// Same size sorting as PARAM_VALUE: 4 + 1 + 1 + 16 + 1 = 23 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_param_set_t
    {
        public float param_value;
        public byte target_system;
        public byte target_component;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] param_id;
        public byte param_type;
    }

    /// <summary>
    /// Sizes sum as 8 + 3 × 4 + 4 × 2 + 2 × 1 = 30 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_gps_raw_int_t
    {
        public ulong time_usec;
        public int lat;
        public int lon;
        public int alt;
        public ushort eph;
        public ushort epv;
        public ushort vel;
        public ushort cog;
        public byte fix_type;
        public byte satellites_visible;
    }

    /// <summary>
    /// Time plus six floats gives 4 + 6 × 4 = 28 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_attitude_t
    {
        public uint time_boot_ms;
        public float roll;
        public float pitch;
        public float yaw;
        public float rollspeed;
        public float pitchspeed;
        public float yawspeed;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_local_position_ned_t
    {
        public uint time_boot_ms;
        public float x;
        public float y;
        public float z;
        public float vx;
        public float vy;
        public float vz;
    }

    /// <summary>
    /// The integer fields make this message 4 + 4 × 4 + 4 × 2 = 28 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_global_position_int_t
    {
        public uint time_boot_ms;
        /// <summary>
        /// lat and lon are degrees scaled by 10^7 as integers, so 47.3977419° travels as 473977419;
        /// alt and relative_alt are millimetres.
        /// </summary>
        public int lat;
        public int lon;
        public int alt;
        public int relative_alt;
        public short vx;
        public short vy;
        public short vz;
        /// <summary>
        /// hdg is in centidegrees, so 123.45° is sent as 12345.
        /// </summary>
        public ushort hdg;
    }

    /// <summary>
    /// Base fields give 2 + 2 + 1 + 1 = 6 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_write_partial_list_t
    {
        public short start_index;
        public short end_index;
        public byte target_system;
        public byte target_component;
        /// <summary>
        /// mission_type is an extension, taking the full length from 6 to 7; a frame cut at the
        /// base length leaves it out.
        /// </summary>
        public byte mission_type;
    }

    /// <summary>
    /// The base is 2 + 1 + 1 = 4 bytes, and mission_type as an extension makes 5.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_request_t
    {
        public ushort seq;
        public byte target_system;
        public byte target_component;
        public byte mission_type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_set_current_t
    {
        public ushort seq;
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_current_t
    {
        public ushort seq;
    }

    /// <summary>
    /// The base is the two target bytes, and the mission_type extension makes 3.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_request_list_t
    {
        public byte target_system;
        public byte target_component;
        public byte mission_type;
    }

    /// <summary>
    /// count (2) plus two target bytes give 4; mission_type adds the extension byte for 5.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_count_t
    {
        public ushort count;
        public byte target_system;
        public byte target_component;
        public byte mission_type;
    }

    /// <summary>
    /// All fields are single bytes, so definition order stands unchanged.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_ack_t
    {
        public byte target_system;
        public byte target_component;
        /// <summary>
        /// type ends the 3-byte base; mission_type after it is the extension that makes 4.
        /// </summary>
        public byte type;
        public byte mission_type;
    }

    /// <summary>
    /// This has the same shape and sizes as MISSION_REQUEST (4 and 5) under a different id.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_request_int_t
    {
        public ushort seq;
        public byte target_system;
        public byte target_component;
        public byte mission_type;
    }

    /// <summary>
    /// Five floats, two shorts and a ushort give 20 + 6 = 26 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_nav_controller_output_t
    {
        public float nav_roll;
        public float nav_pitch;
        public float alt_error;
        public float aspd_error;
        public float xtrack_error;
        public short nav_bearing;
        public short target_bearing;
        public ushort wp_dist;
    }

    /// <summary>
    /// Sizes sum as 4 + 18 × 2 + 1 + 1 = 42 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_rc_channels_t
    {
        public uint time_boot_ms;
        public ushort chan1_raw;
        public ushort chan2_raw;
        public ushort chan3_raw;
        public ushort chan4_raw;
        public ushort chan5_raw;
        public ushort chan6_raw;
        public ushort chan7_raw;
        public ushort chan8_raw;
        public ushort chan9_raw;
        public ushort chan10_raw;
        public ushort chan11_raw;
        public ushort chan12_raw;
        public ushort chan13_raw;
        public ushort chan14_raw;
        public ushort chan15_raw;
        public ushort chan16_raw;
        public ushort chan17_raw;
        public ushort chan18_raw;
        public byte chancount;
        public byte rssi;
    }

    /// <summary>
    /// The eight base channels and two target bytes make 16 + 2 = 18.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_rc_channels_override_t
    {
        public ushort chan1_raw;
        public ushort chan2_raw;
        public ushort chan3_raw;
        public ushort chan4_raw;
        public ushort chan5_raw;
        public ushort chan6_raw;
        public ushort chan7_raw;
        public ushort chan8_raw;
        public byte target_system;
        public byte target_component;
        /// <summary>
        /// chan9_raw through chan18_raw are extensions, so they follow the target bytes despite
        /// being 2 bytes each. Extensions keep definition order instead of being size-sorted,
        /// adding 10 × 2 = 20 bytes for 38.
        /// </summary>
        public ushort chan9_raw;
        public ushort chan10_raw;
        public ushort chan11_raw;
        public ushort chan12_raw;
        public ushort chan13_raw;
        public ushort chan14_raw;
        public ushort chan15_raw;
        public ushort chan16_raw;
        public ushort chan17_raw;
        public ushort chan18_raw;
    }

    /// <summary>
    /// Sizes sum as 16 (param1-4) + 8 (x, y) + 4 (z) + 4 (seq, command) + 5 single bytes = 37.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mission_item_int_t
    {
        public float param1;
        public float param2;
        public float param3;
        public float param4;
        /// <summary>
        /// x and y are int here, holding degrees × 10^7 in global frames. z stays a float; all
        /// three are 4 bytes and keep definition order.
        /// </summary>
        public int x;
        public int y;
        public float z;
        public ushort seq;
        public ushort command;
        public byte target_system;
        public byte target_component;
        public byte frame;
        public byte current;
        public byte autocontinue;
        /// <summary>
        /// mission_type is the extension byte that makes the full length 38.
        /// </summary>
        public byte mission_type;
    }

    /// <summary>
    /// Four floats, then the 2-byte heading and throttle, give 16 + 4 = 20 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_vfr_hud_t
    {
        public float airspeed;
        public float groundspeed;
        public float alt;
        public float climb;
        public short heading;
        public ushort throttle;
    }

    /// <summary>
    /// Seven floats, the 2-byte command and three single bytes give 28 + 2 + 3 = 33 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_command_long_t
    {
        public float param1;
        public float param2;
        public float param3;
        public float param4;
        public float param5;
        public float param6;
        public float param7;
        public ushort command;
        public byte target_system;
        public byte target_component;
        public byte confirmation;
    }

    /// <summary>
    /// Only command and result form the 3-byte base.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_command_ack_t
    {
        public ushort command;
        public byte result;
        /// <summary>
        /// progress starts the extensions, and extension order is not size-sorted. That is why the
        /// 4-byte result_param2 sits between single bytes, which Pack = 1 allows without padding.
        /// The extensions add 1 + 4 + 1 + 1 = 7, for 10.
        /// </summary>
        public byte progress;
        public int result_param2;
        public byte target_system;
        public byte target_component;
    }

    /// <summary>
    /// Sizes sum as 4 + 16 + 4 × 4 + 1 = 37 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_attitude_target_t
    {
        public uint time_boot_ms;
        /// <summary>
        /// q is four floats laid inline, 16 bytes, sorted with the other 4-byte fields.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public float[] q;
        public float body_roll_rate;
        public float body_pitch_rate;
        public float body_yaw_rate;
        public float thrust;
        public byte type_mask;
    }

    /// <summary>
    /// Time plus eleven floats plus the mask and frame give 4 + 44 + 2 + 1 = 51 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_position_target_local_ned_t
    {
        public uint time_boot_ms;
        public float x;
        public float y;
        public float z;
        public float vx;
        public float vy;
        public float vz;
        public float afx;
        public float afy;
        public float afz;
        public float yaw;
        public float yaw_rate;
        public ushort type_mask;
        public byte coordinate_frame;
    }

    /// <summary>
    /// lat_int and lon_int are int, but being 4 bytes they sort with the floats. The total is 4 +
    /// 11 × 4 + 2 + 1 = 51, the same as the local-frame target.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_position_target_global_int_t
    {
        public uint time_boot_ms;
        public int lat_int;
        public int lon_int;
        public float alt;
        public float vx;
        public float vy;
        public float vz;
        public float afx;
        public float afy;
        public float afz;
        public float yaw;
        public float yaw_rate;
        public ushort type_mask;
        public byte coordinate_frame;
    }

    /// <summary>
    /// Sizes sum as 8 + 13 × 4 + 2 = 62 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_highres_imu_t
    {
        public ulong time_usec;
        public float xacc;
        public float yacc;
        public float zacc;
        public float xgyro;
        public float ygyro;
        public float zgyro;
        public float xmag;
        public float ymag;
        public float zmag;
        public float abs_pressure;
        public float diff_pressure;
        public float pressure_alt;
        public float temperature;
        public ushort fields_updated;
    }

    /// <summary>
    /// Two 2-byte counters and five single bytes give 4 + 5 = 9 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_radio_status_t
    {
        public ushort rxerrors;
        /// <summary>
        /// The @ lets the C# keyword serve as an identifier; the field's name is fixed.
        /// </summary>
        public ushort @fixed;
        public byte rssi;
        public byte remrssi;
        public byte txbuf;
        public byte noise;
        public byte remnoise;
    }

    /// <summary>
    /// Two 2-byte bounds and two target bytes give 6 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_log_request_list_t
    {
        public ushort start;
        public ushort end;
        public byte target_system;
        public byte target_component;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_log_entry_t
    {
        public uint time_utc;
        public uint size;
        public ushort id;
        public ushort num_logs;
        public ushort last_log_num;
    }

    /// <summary>
    /// Offset and count (4 each), id (2) and two target bytes give 12 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_log_request_data_t
    {
        public uint ofs;
        public uint count;
        public ushort id;
        public byte target_system;
        public byte target_component;
    }

    /// <summary>
    /// Sizes sum as 4 + 2 + 1 + 90 = 97 bytes. The data block is always 90 bytes, and count tells
    /// how many of them hold log content.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_log_data_t
    {
        public uint ofs;
        public ushort id;
        public byte count;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 90)]
        public byte[] data;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_log_request_end_t
    {
        public byte target_system;
        public byte target_component;
    }

    /// <summary>
    /// dgps_age, a uint, sorts with the 4-byte fields after alt: 8 + 12 + 4 + 8 + 3 = 35 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_gps2_raw_t
    {
        public ulong time_usec;
        public int lat;
        public int lon;
        public int alt;
        public uint dgps_age;
        public ushort eph;
        public ushort epv;
        public ushort vel;
        public ushort cog;
        public byte fix_type;
        public byte satellites_visible;
        public byte dgps_numch;
    }

    /// <summary>
    /// Sizes sum as 4 + 3 × 2 + 4 × 1 = 14 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_distance_sensor_t
    {
        public uint time_boot_ms;
        public ushort min_distance;
        public ushort max_distance;
        public ushort current_distance;
        public byte type;
        public byte id;
        public byte orientation;
        public byte covariance;
    }

    /// <summary>
    /// An 8-byte time and six floats give 8 + 24 = 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_altitude_t
    {
        public ulong time_usec;
        public float altitude_monotonic;
        public float altitude_amsl;
        public float altitude_local;
        public float altitude_relative;
        public float altitude_terrain;
        public float bottom_clearance;
    }

    /// <summary>
    /// The base is 4 + 4 + 2 + 10 × 2 + 2 + 4 × 1 = 36 bytes, ending at battery_remaining.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_battery_status_t
    {
        public int current_consumed;
        public int energy_consumed;
        public short temperature;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public ushort[] voltages;
        public short current_battery;
        public byte id;
        public byte battery_function;
        public byte type;
        public sbyte battery_remaining;
        /// <summary>
        /// time_remaining begins the extensions and, though 4 bytes, follows the sbyte because
        /// extensions are not sorted. The extensions add 4 + 1 + 8 + 1 + 4 = 18, for 54.
        /// </summary>
        public int time_remaining;
        public byte charge_state;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public ushort[] voltages_ext;
        public byte mode;
        public uint fault_bitmask;
    }

    /// <summary>
    /// The base is 8 + 8 + 16 + 2 + 2 + 3 × 8 = 60 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_autopilot_version_t
    {
        public ulong capabilities;
        public ulong uid;
        public uint flight_sw_version;
        public uint middleware_sw_version;
        public uint os_sw_version;
        public uint board_version;
        public ushort vendor_id;
        public ushort product_id;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] flight_custom_version;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] middleware_custom_version;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] os_custom_version;
        /// <summary>
        /// uid2 is the only extension, adding 18 bytes for the table's 78.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public byte[] uid2;
    }

    /// <summary>
    /// An 8-byte time and eight floats give 8 + 32 = 40 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_wind_cov_t
    {
        public ulong time_usec;
        public float wind_x;
        public float wind_y;
        public float wind_z;
        public float var_horiz;
        public float var_vert;
        public float wind_alt;
        public float horiz_accuracy;
        public float vert_accuracy;
    }

    /// <summary>
    /// Sizes sum as 8 + 3 × 4 + 3 × 4 = 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_vibration_t
    {
        public ulong time_usec;
        public float vibration_x;
        public float vibration_y;
        public float vibration_z;
        public uint clipping_0;
        public uint clipping_1;
        public uint clipping_2;
    }

    /// <summary>
    /// The base is 3 × 4 + 3 × 4 + 16 (q) + 3 × 4 = 52 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_home_position_t
    {
        public int latitude;
        public int longitude;
        public int altitude;
        public float x;
        public float y;
        public float z;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public float[] q;
        public float approach_x;
        public float approach_y;
        public float approach_z;
        /// <summary>
        /// time_usec comes last, though it is the largest field, because it is an extension; it
        /// brings the length to 60.
        /// </summary>
        public ulong time_usec;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_extended_sys_state_t
    {
        public byte vtol_state;
        public byte landed_state;
    }

    /// <summary>
    /// Sizes sum as 16 + 5 × 2 + 1 + 9 + 1 + 1 = 38 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_adsb_vehicle_t
    {
        public uint ICAO_address;
        public int lat;
        public int lon;
        public int altitude;
        public ushort heading;
        public ushort hor_velocity;
        public short ver_velocity;
        public ushort flags;
        public ushort squawk;
        public byte altitude_type;
        /// <summary>
        /// The 9-byte callsign counts among the single bytes and keeps its definition-order place
        /// between altitude_type and emitter_type.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public byte[] callsign;
        public byte emitter_type;
        public byte tslc;
    }

    /// <summary>
    /// Sizes sum as 2 + 3 + 249 = 254 bytes. The payload block is carried whole and left
    /// uninterpreted by this struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_v2_extension_t
    {
        public ushort message_type;
        public byte target_network;
        public byte target_system;
        public byte target_component;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 249)]
        public byte[] payload;
    }

    /// <summary>
    /// Sizes sum as 4 + 4 + 10 = 18 bytes; name is a fixed 10-byte block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_named_value_float_t
    {
        public uint time_boot_ms;
        public float value;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] name;
    }

    /// <summary>
    /// severity and the 50-byte text form the 51-byte base.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_statustext_t
    {
        public byte severity;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        public byte[] text;
        /// <summary>
        /// id and chunk_seq are extensions, so the 2-byte id follows the byte array; they add 3 for
        /// 54.
        /// </summary>
        public ushort id;
        public byte chunk_seq;
    }

    /// <summary>
    /// Three 8-byte fields and one 4-byte field give 24 + 4 = 28 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_flight_information_t
    {
        public ulong arming_time_utc;
        public ulong takeoff_time_utc;
        public ulong flight_uuid;
        public uint time_boot_ms;
    }

    /// <summary>
    /// Four floats follow the time for a 16-byte base. yaw_absolute is the extension that makes 20.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_mount_orientation_t
    {
        public uint time_boot_ms;
        public float roll;
        public float pitch;
        public float yaw;
        public float yaw_absolute;
    }

    /// <summary>
    /// The layout matches BATTERY_STATUS field for field, so the lengths are the same 36 and 54.
    /// Only the id and the check value in the table differ, and a change to one struct is not
    /// carried to the other.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_payload_battery_status_t
    {
        public int current_consumed;
        public int energy_consumed;
        public short temperature;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public ushort[] voltages;
        public short current_battery;
        public byte id;
        public byte battery_function;
        public byte type;
        public sbyte battery_remaining;
        public int time_remaining;
        public byte charge_state;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public ushort[] voltages_ext;
        public byte mode;
        public uint fault_bitmask;
    }

    /// <summary>
    /// This is the same 9-byte layout as RADIO_STATUS, sent under id 99001.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_radio_status_lte_t
    {
        public ushort rxerrors;
        public ushort @fixed;
        public byte rssi;
        public byte remrssi;
        public byte txbuf;
        public byte noise;
        public byte remnoise;
    }

    /// <summary>
    /// A 2-byte message_type precedes an opaque 40-byte report, giving 42 bytes. This struct does
    /// not split the report into fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_nv_los_report_t
    {
        public ushort message_type;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] report;
    }

    /// <summary>
    /// This has the same shape with an 8-byte report: 2 + 8 = 10 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct mavlink_nv_gnd_crs_report_t
    {
        public ushort message_type;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] report;
    }
}
