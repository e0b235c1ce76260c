// MAVLink enums with the numbers of the published common definitions, and the program's own values.
public partial class MAVLink
{
    /// <summary>
    /// The ushort backing matches MAVLink's 16-bit command field, so every value here must fit in 0
    /// to 65535.
    /// </summary>
    public enum MAV_CMD : ushort
    {
        WAYPOINT = 16,
        LOITER_UNLIM = 17,
        LOITER_TURNS = 18,
        LOITER_TIME = 19,
        RETURN_TO_LAUNCH = 20,
        LAND = 21,
        TAKEOFF = 22,
        CONTINUE_AND_CHANGE_ALT = 30,
        LOITER_TO_ALT = 31,
        VTOL_TAKEOFF = 84,
        VTOL_LAND = 85,
        GUIDED_ENABLE = 92,
        DELAY = 93,
        /// <summary>Upper bound of the navigation commands.</summary>
        LAST = 95,
        DO_SET_MODE = 176,
        DO_JUMP = 177,
        DO_CHANGE_SPEED = 178,
        DO_LAND_START = 189,
        DO_REPOSITION = 192,
        DO_SET_ROI_LOCATION = 195,
        DO_SET_ROI = 201,
        DO_DIGICAM_CONTROL = 203,
        DO_SET_CAM_TRIGG_DIST = 206,
        PREFLIGHT_REBOOT_SHUTDOWN = 246,
        COMPONENT_ARM_DISARM = 400,
        SET_MESSAGE_INTERVAL = 511,
        REQUEST_MESSAGE = 512,
        REQUEST_AUTOPILOT_CAPABILITIES = 520,
        SET_CAMERA_MODE = 530,
        DO_VTOL_TRANSITION = 3000,
        FENCE_POLYGON_VERTEX_INCLUSION = 5001,
        FENCE_POLYGON_VERTEX_EXCLUSION = 5002,
        FENCE_CIRCLE_INCLUSION = 5003,
        FENCE_CIRCLE_EXCLUSION = 5004,
        RALLY_POINT = 5100,
        // The program's survey grid and corridor items; both names of each stand for one number.
        SURVEY_BOX = 50000,
        /// <summary>
        /// DO_SURVEY and SURVEY_BOX share 50000, so ToString cannot tell them apart. A switch that
        /// lists both as case labels will not compile.
        /// </summary>
        DO_SURVEY = 50000,
        CORRIDOR_SCAN = 50001,
        DO_CORRIDOR = 50001,
    }

    /// <summary>
    /// Byte-sized to match the frame field of mission items. GLOBAL (0) gives altitude above mean
    /// sea level, GLOBAL_RELATIVE_ALT (3) gives altitude above home, and GLOBAL_TERRAIN_ALT (10)
    /// gives altitude above terrain.
    /// </summary>
    public enum MAV_FRAME : byte
    {
        GLOBAL = 0,
        LOCAL_NED = 1,
        MISSION = 2,
        GLOBAL_RELATIVE_ALT = 3,
        LOCAL_ENU = 4,
        GLOBAL_INT = 5,
        GLOBAL_RELATIVE_ALT_INT = 6,
        LOCAL_OFFSET_NED = 7,
        BODY_NED = 8,
        BODY_OFFSET_NED = 9,
        GLOBAL_TERRAIN_ALT = 10,
        GLOBAL_TERRAIN_ALT_INT = 11,
    }

    /// <summary>
    /// Only 0 means success. Values 6 to 12 are not named, so a cast from a received byte can hold
    /// an unnamed value.
    /// </summary>
    public enum MAV_MISSION_RESULT : byte
    {
        MAV_MISSION_ACCEPTED = 0,
        MAV_MISSION_ERROR = 1,
        MAV_MISSION_UNSUPPORTED_FRAME = 2,
        MAV_MISSION_UNSUPPORTED = 3,
        MAV_MISSION_NO_SPACE = 4,
        MAV_MISSION_INVALID = 5,
        MAV_MISSION_INVALID_SEQUENCE = 13,
        MAV_MISSION_DENIED = 14,
        MAV_MISSION_OPERATION_CANCELLED = 15,
    }

    /// <summary>
    /// Single-bit values combined in a heartbeat's base_mode byte and tested with a mask. For
    /// example, base_mode 0x81 has SAFETY_ARMED (128) and CUSTOM_MODE_ENABLED (1) set.
    /// </summary>
    public enum MAV_MODE_FLAG : byte
    {
        CUSTOM_MODE_ENABLED = 1,
        TEST_ENABLED = 2,
        AUTO_ENABLED = 4,
        GUIDED_ENABLED = 8,
        STABILIZE_ENABLED = 16,
        HIL_ENABLED = 32,
        MANUAL_INPUT_ENABLED = 64,
        SAFETY_ARMED = 128,
    }

    public enum MAV_STATE : byte
    {
        UNINIT = 0, BOOT = 1, CALIBRATING = 2, STANDBY = 3, ACTIVE = 4, CRITICAL = 5, EMERGENCY = 6, POWEROFF = 7, FLIGHT_TERMINATION = 8,
    }

    /// <summary>
    /// Powers of two, tested as bits. For example, capabilities 12 (binary 1100) holds MISSION_INT
    /// and COMMAND_INT but neither FLOAT flag.
    /// </summary>
    public enum MAV_PROTOCOL_CAPABILITY : uint
    {
        MISSION_FLOAT = 1, PARAM_FLOAT = 2, MISSION_INT = 4, COMMAND_INT = 8,
    }

    /// <summary>
    /// IN_PROGRESS (5) is not a final answer; a later result for the same command follows.
    /// </summary>
    public enum MAV_RESULT : byte
    {
        ACCEPTED = 0, TEMPORARILY_REJECTED = 1, DENIED = 2, UNSUPPORTED = 3, FAILED = 4, IN_PROGRESS = 5,
    }

    /// <summary>
    /// Only the types this program uses are named. Other heartbeat values survive a cast as unnamed
    /// numbers.
    /// </summary>
    public enum MAV_TYPE : byte { GENERIC = 0, FIXED_WING = 1, GCS = 6, VTOL_QUADROTOR = 20 }

    public enum MAV_AUTOPILOT : byte { GENERIC = 0, INVALID = 8, PX4 = 12 }

    public enum MAV_PARAM_TYPE : byte
    {
        UINT8 = 1, INT8 = 2, UINT16 = 3, INT16 = 4, UINT32 = 5, INT32 = 6, UINT64 = 7, INT64 = 8, REAL32 = 9, REAL64 = 10,
    }

    /// <summary>
    /// A lower number means more severe, so "severity &lt;= WARNING" selects warnings and anything
    /// worse.
    /// </summary>
    public enum MAV_SEVERITY : byte
    {
        EMERGENCY = 0, ALERT = 1, CRITICAL = 2, ERROR = 3, WARNING = 4, NOTICE = 5, INFO = 6, DEBUG = 7,
    }

    public enum MAV_VTOL_STATE : byte { UNDEFINED = 0, TRANSITION_TO_FW = 1, TRANSITION_TO_MC = 2, MC = 3, FW = 4 }

    public enum MAV_LANDED_STATE : byte { UNDEFINED = 0, ON_GROUND = 1, IN_AIR = 2, TAKEOFF = 3, LANDING = 4 }
}
