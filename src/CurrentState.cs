/*
 * Keeps the latest telemetry for one vehicle and turns raw MAVLink messages into display-ready
 * values. UpdateCurrentState runs under the instance lock. It takes each cached packet from the
 * MAVState, copies it into a private message struct, and usually clears that packet. The public
 * properties then work out units, filters and formatted strings from those structs when they are
 * read. Several getters change state as they are read (battery integration, target smoothing, the
 * read-and-clear target flag), so how often and in what order they are read changes what they
 * return. Arming, flight mode, VTOL, ADS-B and telemetry-loss changes are announced through
 * events, and a state-update event fires at the end of every UpdateCurrentState call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Utilities;
using ProjNet;
using System.Runtime.InteropServices;
using static MAVLink;
using System.Device.Location;
using MavLinkProtocol;

namespace torsaFen
{
    /// <summary>
    /// Each message struct stays at its default, zeroed value until the matching packet is first
    /// parsed. Until then the derived properties compute from zeros: no voltage, no fix, a zero
    /// home position.
    /// </summary>
    public class CurrentState : ICloneable
    {
        /// <summary>
        /// Checked only for null in UpdateCurrentState. Telemetry-loss tracking runs only while it
        /// is set.
        /// </summary>
        public MAVState parent;
        private float _verticalspeed;
        private float _climbrate;
        /// <summary>
        /// Source of the armed bit, the flight mode bits and the system status. ResetState zeroes
        /// only its base_mode.
        /// </summary>
        private MAVLink.mavlink_heartbeat_t _heartBeat;
        /// <summary>
        /// Last armed value seen. Each new heartbeat is compared against it, so
        /// OnArmingStateChanged fires only on a transition.
        /// </summary>
        private bool _armedState;
        /// <summary>
        /// Last mode string reported. OnFlightModeChanged fires only when VehicleFlightMode differs
        /// from it.
        /// </summary>
        private string _flightMode;
        private mavlink_sys_status_t _sys_status;
        /// <summary>
        /// The vehicle and payload packs share the BATTERY_STATUS layout, but each is filled from
        /// its own message id.
        /// </summary>
        private mavlink_battery_status_t _battery_status_vehicle;
        private mavlink_battery_status_t _battery_status_payload;
        private mavlink_gps_raw_int_t _gps_raw_int;
        private mavlink_gps2_raw_t _gps2_raw;
        private mavlink_attitude_target_t _attitude_target;
        private mavlink_attitude_t _attitude;
        private mavlink_local_position_ned_t _local_position_ned;
        /// <summary>
        /// Public, unlike the other message structs, so callers can read the raw global position
        /// directly.
        /// </summary>
        public mavlink_global_position_int_t _global_position_int;
        private mavlink_mission_current_t _mission_current;
        private mavlink_nav_controller_output_t _nav_controller_output;
        /// <summary>
        /// _targetalt and _targetairspeed hold smoothed values. Their getters update them on every
        /// read.
        /// </summary>
        private float _targetalt;
        private float _targetairspeed;
        private mavlink_rc_channels_t _rc_channels;
        private uint _majorVersion;
        private uint _minorVersion;
        private uint _patchVersion;

        private mavlink_rc_channels_override_t _rc_channels_override;
        private mavlink_mission_item_int_t _mission_item_int;
        private mavlink_position_target_local_ned_t _position_target_local_ned;
        private mavlink_highres_imu_t _high_res_imu;
        private mavlink_vfr_hud_t _vfr_hud;
        private mavlink_altitude_t _altitude;
        private mavlink_home_position_t _home_position;
        private mavlink_extended_sys_state_t _extended_sys_state;
        /// <summary>
        /// ADS-B traffic with one entry per ICAO address. ResetInternals creates the list and
        /// HandleAdsbVehicle keeps it current.
        /// </summary>
        private List<mavlink_adsb_vehicle_t> _adsb_collection;
        private mavlink_wind_cov_t _wind_cov;
        //Navigatin Vision messages
        private mavlink_v2_extension_SysReport_t _sys_report;
        private mavlink_v2_extension_LosReport_t _los_report;
        private mavlink_v2_extension_GndCrsReport_t _gnd_report;
        private mavlink_v2_extension_SDCardReport_t _sd_card_report;
        private mavlink_v2_extension_OGLR_report_t _oglr_report;
        /// <summary>
        /// ResetInternals sets its angles to NaN, so NV_Pitch and NV_Roll fall back to the Nav
        /// Vision system report until a MOUNT_ORIENTATION message arrives.
        /// </summary>
        private mavlink_mount_orientation_t _mount_orientation;
        private mavlink_radio_status_t _radio_status;      
        /// <summary>
        /// The LTE link uses the radio status layout under its own message id.
        /// </summary>
        private mavlink_radio_status_t _radio_status_lte;
        private mavlink_flight_information_t _flight_information;

        /// <summary>
        /// Last computed time in air in seconds. timeInAir returns it unchanged while the vehicle
        /// is disarmed.
        /// </summary>
        private int _flightTimeSec;

        /// <summary>
        /// Vertical Speed
        /// </summary>
        [DisplayText("Vertical Speed", float.NaN, float.NaN, 2, MeasurementType.Speed)]

        public float VerticalSpeed
        {
            // A NaN is replaced by zero and stored. Without this, the setter's blend with the old
            // value would keep producing NaN.
            get
            {
                if (float.IsNaN(_verticalspeed))
                    _verticalspeed = 0;

                return _verticalspeed;
            }
            // Exponential smoothing, with 40% weight on the old value and 60% on the new sample.
            // With an old value of 1.0 and a sample of 2.0 the stored result is 0.4 + 1.2 = 1.6.
            set
            {
                _verticalspeed = (_verticalspeed * 0.4f) + (value * 0.6f);
            }
        }
        /// <summary>
        /// Unlike VerticalSpeed, climbrate stores the raw rate from the VehicleAltitude setter
        /// without smoothing.
        /// </summary>
        [DisplayText("ClimbRate", float.NaN, float.NaN, 2, MeasurementType.Speed)]
        public float climbrate
        {
            get { return _climbrate; }
            set { _climbrate = value; }
        }

        /// <summary>
        /// Accumulated in UpdateCurrentState once per second while armed, in the units returned by
        /// PointLatLngAlt.GetDistance.
        /// </summary>
        [DisplayText("Traveled Distance", float.NaN, float.NaN, 2, MeasurementType.Distance)]
        public float distTraveled { get; set; }
        /// <summary>
        /// Meters, converted from the DISTANCE_SENSOR centimeter reading.
        /// </summary>
        [DisplayText("Distance Sensor", float.NaN, float.NaN, 2, MeasurementType.Altitude)]
        public float dist_sensor { get; set; }

        /// <summary>
        /// Time-stamped, tab-separated status lines such as sensor health warnings. ResetInternals
        /// recreates the list empty.
        /// </summary>
        public List<string> messages { get; set; }
        public string criticalMessage { get; set; }


        /// <summary>
        /// Raised at the end of every UpdateCurrentState call, including calls skipped by the 50 ms
        /// gate.
        /// </summary>
        public event EventHandler OnStateUpdateCallBack;

        /// <summary>
        /// The delegate is copied to a local before the null check. A handler removed on another
        /// thread between the check and the call therefore cannot cause a null dereference. The
        /// other raise methods follow the same pattern.
        /// </summary>
        protected virtual void onStateUpdateCallBack(EventArgs e)
        {
            EventHandler handler = OnStateUpdateCallBack;
            if (handler != null) handler(this, e);
        }

        public event EventHandler<ArmingStateEventArgs> OnArmingStateChanged;

        protected virtual void onArmingStateChanged(ArmingStateEventArgs e)
        {
            EventHandler<ArmingStateEventArgs> handler = OnArmingStateChanged;
            if (handler != null) handler(this, e);
        }
        public event EventHandler OnFlightModeChanged;

        protected virtual void onFlightModeChanged(EventArgs e)
        {
            EventHandler handler = OnFlightModeChanged;
            if (handler != null) handler(this, e);
        }
        public class ArmingStateEventArgs : EventArgs
        {
            public bool isArmed { get; set; }
        }
        /// <summary>
        /// Protocol capability bits. ResetInternals sets this to MISSION_FLOAT alone.
        /// </summary>
        public uint Capabilities { get; set; }

        /// <summary>
        /// Decoded from the three SYS_STATUS bitmasks. A sensor is reported unhealthy only when it
        /// is also enabled and present.
        /// </summary>
        internal MAVLinkSensors sensors_enabled = new MAVLinkSensors();
        internal MAVLinkSensors sensors_health = new MAVLinkSensors();
        internal MAVLinkSensors sensors_present = new MAVLinkSensors();

        /// <summary>
        /// Time of the last full update pass. Passes less than 50 ms apart are skipped unless
        /// updatenow is set.
        /// </summary>
        DateTime lastupdate = DateTime.Now;
        /// <summary>
        /// Lets the distance-travelled step run once each time the second of datetime changes.
        /// </summary>
        DateTime lastsecondcounter = DateTime.Now;
        /// <summary>
        /// Position at the previous once-per-second step. A zero latitude or longitude means it has
        /// not been set yet, so no distance is added.
        /// </summary>
        PointLatLngAlt lastpos = new PointLatLngAlt();
        /// <summary>
        /// Time of the previous battery integration step. MinValue means there has been none yet,
        /// so the first read adds nothing.
        /// </summary>
        private DateTime _lastcurrent = DateTime.MinValue;
        /// <summary>
        /// lastalt and oldalt hold the time and relative altitude of the last climb-rate sample.
        /// </summary>
        private DateTime lastalt = DateTime.MinValue;
        /// <summary>
        /// True while GLOBAL_POSITION_INT supplies a nonzero position. While it is true,
        /// GPS_RAW_INT no longer writes the vehicle position.
        /// </summary>
        bool useLocation = false;
        float oldalt = 0;


        /// <summary>
        /// Raw relative altitude in meters. The VehicleAltitude getter subtracts altoffsethome from
        /// it.
        /// </summary>
        private float _alt = 0;
        /// <summary>
        /// Raised with the new vtol_state only when an EXTENDED_SYS_STATE packet changes it.
        /// </summary>
        public event EventHandler<uint> OnVtolStatusChanged;

        public CurrentState()
        {
            ResetInternals();
        }

        /// <summary>
        /// Clears per-connection bookkeeping while holding the same instance lock as
        /// UpdateCurrentState, so a reset cannot interleave with a parse pass. Message structs
        /// other than the mount orientation keep their values.
        /// </summary>
        public void ResetInternals()
        {
            lock (this)
            {
                messages = new List<string>();
                criticalMessage = "";
                useLocation = false;
                datetime = DateTime.MinValue;
                criticalMessageTime = DateTime.MinValue;
                VehicleBatteryUsed = 0;
                _lastcurrent = DateTime.MinValue;
                distTraveled = 0;
                Capabilities = (uint)MAVLink.MAV_PROTOCOL_CAPABILITY.MISSION_FLOAT;
                _telemetryLostSeconds = 0;
                // NaN means no mount orientation has been received yet.
                _mount_orientation = new MAVLink.mavlink_mount_orientation_t() { roll = float.NaN, pitch = float.NaN, yaw = float.NaN, yaw_absolute = float.NaN };
                _adsb_collection = new List<mavlink_adsb_vehicle_t>();
            }
        }
        /// <summary>
        /// Zeroing base_mode makes IsVehicleArmed false and VehicleFlightMode "Unknown" until the
        /// next heartbeat. ADS-B traffic is emptied without recreating the list.
        /// </summary>
        public void ResetState()
        {
            _heartBeat.base_mode = 0;
            if (_adsb_collection != null)
                _adsb_collection.Clear();
        }
        public DateTime datetime { get; set; }
        public DateTime criticalMessageTime { get; set; }

        public bool IsVehicleArmed
        {
            // Tests only the SAFETY_ARMED bit of base_mode and ignores all other bits.
            get { return (_heartBeat.base_mode & (byte)MAV_MODE_FLAG.SAFETY_ARMED) == (byte)MAV_MODE_FLAG.SAFETY_ARMED; }
        }

        public bool IsVehicleLandet
        {
            // True only for STANDBY. Every other status, including the zeroed value before any
            // heartbeat, reads as not landed.
            get { return _heartBeat.system_status == (byte)MAV_STATE.STANDBY; }
        }

        public bool IsVehicleFailsafe
        {
            // True only when the heartbeat reports CRITICAL status.
            get { return _heartBeat.system_status == (byte)MAV_STATE.CRITICAL; }
        }


        public string VehicleFlightMode
        {
            get
            {
                // custom_mode is interpreted only when the CUSTOM_MODE_ENABLED bit is set. Without
                // it the getter goes straight to "Unknown".
                if ((_heartBeat.base_mode & (byte)MAV_MODE_FLAG.CUSTOM_MODE_ENABLED) != 0)
                {
                    var modesList = Common.getAvailableModesList();
                    if (modesList != null)
                    {
                        foreach (KeyValuePair<Common.Modes2Name, string> Mode in modesList)
                        {
                            // The main mode sits in bits 16–23 and the sub mode in bits 24–31. For
                            // main 4 and sub 3 this is 4<<16 + 3<<24 = 262144 + 50331648 =
                            // 50593792, which must equal custom_mode exactly.
                            if (((Mode.Key.main_mode << 16) + (Mode.Key.sub_mode << 24)) == _heartBeat.custom_mode)
                            {
                                // Side effect on every read: if the matched mode is not LOITER and
                                // more than 2 seconds have passed since
                                // MainView.isGuidedModeSetTime, MainView.isGuidedModeSet is
                                // cleared.
                                if (!Mode.Value.ToString().Equals("LOITER")
                                    && MainView.isGuidedModeSetTime.AddSeconds(2) < DateTime.Now)
                                    MainView.isGuidedModeSet = false;

                                return Mode.Value.ToString();
                            }
                        }

                    }
                }

                // Also returned when the mode list is null or no main/sub pair matches.
                return "Unknown";
            }
        }

        [DisplayText("Battery Voltage (V)", 27.4f, float.NaN, 2, MeasurementType.None)]
        /// <summary>
        /// in Volt
        /// </summary>
        public double VehicleBateryVoltage
        {
            get
            {
                // voltage_battery is in millivolts, so 12600 becomes 12.6 V.
                double v = _sys_status.voltage_battery / 1000.0f;
                return v * 0.4f + (v) * 0.6f;    // a little filtering
            }
        }

        [DisplayText("Battery Percentage (%)", 15f, float.NaN, 2, MeasurementType.None)]
        public int VehicleBatteryRemaining
        {
            get
            {
                // Values outside 0–100 are clamped. A negative value, which MAVLink uses for "not
                // estimated", therefore shows as 0%.
                int batrem = _sys_status.battery_remaining;

                if (batrem < 0) batrem = 0;
                if (batrem > 100) batrem = 100;

                return batrem;
            }
        }

        [DisplayText("Battery Current (A)", float.NaN, float.NaN, 2, MeasurementType.None)]
        /// <summary>
        /// in A
        /// </summary>
        public float VehicleBatteryCurrent
        {
            get
            {
                try
                {
                    // current_battery is in centiamps, so 1530 becomes 15.3 A. The MAVLink "not
                    // measured" value of -1 becomes -0.01, which the check below catches.
                    float current = _sys_status.current_battery / 100.0f;


                    // The first read only anchors the timestamp, so the integration step below
                    // adds zero.
                    if (_lastcurrent == DateTime.MinValue) _lastcurrent = datetime;
                    if (current == -0.01f)

                    {
                        return 0;
                    }
                    // Integrates amps over hours into mAh. A current of 10 A held for 36 s (0.01
                    // h) adds 10 × 1000 × 0.01 = 100 mAh.
                    VehicleBatteryUsed += current * 1000.0 * (datetime - _lastcurrent).TotalHours;
                    _lastcurrent = datetime;
                    // Because the integration lives in this getter, VehicleBatteryUsed grows only
                    // while something reads VehicleBatteryCurrent. The step length depends on how
                    // often it is read.
                    return current;
                }
                catch
                {
                    return -1;
                }
            }
        }

        public double VehicleBatteryUsed { get; set; }

        [DisplayText("Battery Used (mAh)", float.NaN, float.NaN, 2, MeasurementType.None)]
        /// <summary>
        /// in mAh
        /// </summary>
        public int VehicleBatteryConsumed
        {
            // Taken straight from BATTERY_STATUS, independent of the VehicleBatteryUsed
            // integration.
            get { return _battery_status_vehicle.current_consumed; }
        }

        [DisplayText("Battery Watts", float.NaN, float.NaN, 2, MeasurementType.None)]
        /// <summary>
        /// in Watt
        /// </summary>
        public int VehicleBatteryWatts
        {
            // Centiamps are scaled to amps and multiplied by the SYS_STATUS voltage, then
            // truncated. 1500 cA at 12.0 V gives 180 W.
            get { return (int)(_battery_status_vehicle.current_battery * 0.01f * VehicleBateryVoltage); }
        }

        [DisplayText("Battery Remaining (H:M)", float.NaN, float.NaN, 2, MeasurementType.None)]
        public string VehicleBatteryTimeRemaining
        {
            get
            {
                // time_remaining is in seconds. TimeSpan.Hours only runs 0–23, so 5400 s shows as
                // 01:30 and anything from a full day up wraps.
                TimeSpan t = TimeSpan.FromSeconds(_battery_status_vehicle.time_remaining);
                string formattedTime = String.Format("{0:D2}:{1:D2}",
                                t.Hours,
                                t.Minutes);

                return formattedTime;
            }
        }

        [DisplayText("Payload Used (mAh)", float.NaN, float.NaN, 2, MeasurementType.None)]
        /// <summary>
        /// in mAh
        /// </summary>
        public int PayloadBatteryConsumed
        {
            get { return _battery_status_payload.current_consumed; }
        }

        [DisplayText("Payload Watts", float.NaN, float.NaN, 2, MeasurementType.None)]
        /// <summary>
        /// in Watt
        /// </summary>
        public int PayloadBatteryWatts
        {
            // The payload power also uses the vehicle's SYS_STATUS voltage, since no payload
            // voltage is read here.
            get { return (int)(_battery_status_payload.current_battery * 0.01f * VehicleBateryVoltage); }
        }


        [DisplayText("Payload Current (A)", float.NaN, float.NaN, 2, MeasurementType.None)]
        /// <summary>
        /// in A
        /// </summary>
        public float PayloadBatteryCurrent
        {
            // Centiamps to amps: 250 gives 2.5 A.
            get { return _battery_status_payload.current_battery * .01f; }
        }


        [DisplayText("GPS Status", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int VehicleGPS_Status
        {
            // Raw GPS fix_type value from GPS_RAW_INT.
            get { return _gps_raw_int.fix_type; }
        }

        public float VehicleGPS_HDOP
        {
            // eph is HDOP times 100, so 150 becomes 1.5. It is rounded to two decimals.
            get { return (float)Math.Round(_gps_raw_int.eph / 100.0, 2); }
        }

        [DisplayText("GPS Sat Count", 6f, float.NaN, 2, MeasurementType.None)]
        public int VehicleGPS_Count
        {
            // Raw satellite count from GPS_RAW_INT.
            get { return _gps_raw_int.satellites_visible; }
        }

        [DisplayText("Ground Course (deg)", float.NaN, float.NaN, 2, MeasurementType.None)]
        public float VehicleGroundCourse
        {
            // cog is in centidegrees, so 27000 becomes 270°. A negative result is shifted by 360
            // into the 0–360 range.
            get { float course = _gps_raw_int.cog * 0.01f; if (course < 0) { return (course + 360); } else { return course; } }
        }

        [DisplayText("Latitude", float.NaN, float.NaN, 5, MeasurementType.None)]
        public double VehicleLatitude { get; set; }
        [DisplayText("Longitude", float.NaN, float.NaN, 5, MeasurementType.None)]
        public double VehicleLongitude { get; set; }


        [DisplayText("Altitude ABS", float.NaN, float.NaN, 2, MeasurementType.Altitude)]
        /// <summary>
        /// in meters
        /// </summary>
        public double VehicleAltitudeAbs
        {
            // GPS altitude is in millimeters, so 123456 becomes 123.456 m.
            get { return _gps_raw_int.alt / 1000.0f; }
        }

        /// <summary>
        /// in meters
        /// </summary>
        [DisplayText("Altitude AGL", float.NaN, float.NaN, 2, MeasurementType.Altitude)]
        public double VehicleAltitudeAGL
        {
            get
            {
                // Terrain height comes from the srtm lookup at the current position and is
                // subtracted from the ASL altitude.
                return VehicleAltitudeASL - srtm.getAltitude(VehicleLatitude, VehicleLongitude).alt;
            }
        }

        public GMap.NET.PointLatLng VehiclePosition
        {
            get { return new GMap.NET.PointLatLng(VehicleLatitude, VehicleLongitude); }
        }

        /// <summary>
        /// in meters
        /// </summary>
        public double VehicleAltitudeAGLExpected
        {
            get
            {
                PointLatLngAlt fut = new PointLatLngAlt(VehicleLatitude, VehicleLongitude, 0);


                // Projects the position along the current yaw for 3 seconds of ground speed. At 20
                // m/s the terrain is sampled 60 m ahead.
                fut = fut.newpos(VehicleYaw, VehicleGroundSpeed * 3);

                var altdiff = VehicleAltitudeASL - srtm.getAltitude(fut.Lat, fut.Lng).alt;

                return altdiff;
            }
        }

        /// <summary>
        /// Subtracted from the raw altitude in the VehicleAltitude getter. It starts at zero.
        /// </summary>
        private float altoffsethome { get; set; }

        [DisplayText("Altitude Relative", float.NaN, float.NaN, 2, MeasurementType.Altitude)]
        /// <summary>
        /// relative alt
        /// </summary>
        public float VehicleAltitude
        {
            get
            {
                // Returns the raw relative altitude minus the home offset.
                return (_alt - altoffsethome);
            }
            set
            {
                _alt = value;

                // A new rate is computed when at least 0.2 s have passed since the last sample and
                // the altitude has changed, or when datetime has moved backwards. Going from 10 m
                // at t=0 to 12 m at t=0.5 s gives 2 / 0.5 = 4 m/s.
                if (((datetime - lastalt).TotalSeconds >= 0.2 && oldalt != VehicleAltitude) || lastalt > datetime)
                {
                    climbrate = (float)((VehicleAltitude - oldalt) / (datetime - lastalt).TotalSeconds);
                    VerticalSpeed = (float)((VehicleAltitude - oldalt) / (datetime - lastalt).TotalSeconds);


                    if (float.IsInfinity(_verticalspeed))
                        _verticalspeed = 0;

                    // The sample point only moves when a rate is computed. Small changes inside
                    // 0.2 s therefore add up into the next sample rather than being lost.
                    lastalt = datetime;
                    oldalt = VehicleAltitude;
                }
            }

        }

        #region GPS2

        [DisplayText("GPS2 Status", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int VehicleGPS2_Status
        {
            // Raw fix_type and satellite count from GPS2_RAW, in the same units as the primary
            // GPS.
            get { return _gps2_raw.fix_type; }
        }

        [DisplayText("GPS2 Sat Count", 6f, float.NaN, 2, MeasurementType.None)]
        public int VehicleGPS2_Count
        {
            get { return _gps2_raw.satellites_visible; }
        }

        #endregion

        [DisplayText("Roll (deg)", float.NaN, float.NaN, 2, MeasurementType.None)]
        /// <summary>
        /// in deg
        /// </summary>
        public float VehicleRoll
        {
            // Attitude angles arrive in radians and are converted to degrees.
            get { return (float)(_attitude.roll * MathHelper.rad2deg); }
        }

        [DisplayText("Pitch (deg)", float.NaN, float.NaN, 2, MeasurementType.None)]
        /// <summary>
        /// in deg
        /// </summary>
        public float VehiclePitch
        {
            get { return (float)(_attitude.pitch * MathHelper.rad2deg); }
        }

        [DisplayText("Yaw (deg)", float.NaN, float.NaN, 2, MeasurementType.None)]
        /// <summary>
        /// in deg
        /// </summary>
        public float VehicleYaw
        {
            // Yaw is shifted from −180..180 into 0..360, so −90° becomes 270°.
            get { float yaw = (float)(_attitude.yaw * MathHelper.rad2deg); if (yaw < 0) { return (yaw + 360); } else { return yaw; } }
        }

        /// <summary>
        /// in meters above sea level
        /// </summary>
        public double VehicleAltitudeASL { get; set; }

        [DisplayText("Next Waypoint", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int NextWaypoint { get { return _mission_current.seq + 1; } }

        public float NavRoll { get { return _nav_controller_output.nav_roll; } }

        public float NavPitch { get { return _nav_controller_output.nav_pitch; } }

        public float NavBearing { get { return _nav_controller_output.nav_bearing; } }

        public float NavBearingTarget { get { return _nav_controller_output.target_bearing; } }

        /// <summary>
        /// A plain difference with no wrapping, so the result can lie outside ±180. A target of 10°
        /// with a yaw of 350° gives −340.
        /// </summary>
        public float NavBearingError { get { return ((NavBearingTarget - VehicleYaw)); } }

        /// <summary>
        /// Raw wp_dist from NAV_CONTROLLER_OUTPUT.
        /// </summary>
        public float NavWaypointDistance { get { return _nav_controller_output.wp_dist; } }

        [DisplayText("Target Altitude", float.NaN, float.NaN, 2, MeasurementType.None)]
        public float NavTargetAltitude
        {
            get
            {
                // Every read moves the stored value halfway toward the rounded target. From 100,
                // with an altitude of 95 and alt_error 7.4, round(102.4) = 102 and the result is
                // 50 + 51 = 101.
                _targetalt = (_targetalt * 0.5f) + ((float)Math.Round((VehicleAltitude + _nav_controller_output.alt_error), 0) * 0.5f);
                return _targetalt;
            }
        }

        [DisplayText("Target Airspeed", float.NaN, float.NaN, 2, MeasurementType.None)]
        public float NavTargetAirspeed
        {
            get
            {
                // Same halfway smoothing as NavTargetAltitude, with airspeed plus aspd_error as
                // the target.
                _targetairspeed = (_targetairspeed * 0.5f) + ((float)Math.Round((VehicleAirSpeed + _nav_controller_output.aspd_error), 0) * 0.5f);
                return _targetairspeed;
            }
        }

        /// <summary>
        /// RC RSSI value in %
        /// </summary>
        [DisplayText("RC RSSI %", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int RcRssi
        {
            // The RC_CHANNELS rssi range of 0–254 is rescaled to 0–100 through MathHelper.map.
            get => MathHelper.map(_rc_channels.rssi, 0, 254, 0, 100);
        }
        
        /// <summary>
        /// Firmware Major Version
        /// </summary>
        /// <returns>Major version</returns>
        public uint FwMajorVersion
        {
            get => _majorVersion;
        }

        /// <summary>
        /// Firmware Minor Version
        /// </summary>
        /// <returns>Minor version</returns>
        public uint FwMinorVersion
        {
            get => _minorVersion;
        }

        /// <summary>
        /// Firmware Patch Version
        /// </summary>
        /// <returns>Patch version</returns>
        public uint FwPatchVersion
        {
            get => _patchVersion;
        }

        /// <summary>
        /// Firmware Version
        /// </summary>
        /// <returns>Firmware version dotted string</returns>
        public string FwVersion
        {
            // Joined with dots, so 1, 10, 2 gives "1.10.2".
            get => string.Format("{0}.{1}.{2}", _majorVersion, _minorVersion, _patchVersion);
        }

        /// <summary>
        /// This method checks if FW version is at least 1.9.0
        /// <summary>
        public bool IsLatestFirmware
        {
            // Reads the version from MainView.MavInterface.MAV.cs rather than from this instance.
            // Any major above 1, or major 1 with minor above 8, passes: 1.8.5 fails, 1.9.0 and
            // 2.0.0 pass.
            get => MainView.MavInterface.MAV.cs.FwMajorVersion > 1 || (MainView.MavInterface.MAV.cs.FwMajorVersion == 1 && MainView.MavInterface.MAV.cs.FwMinorVersion > 8);
        }

        /// <summary>
        /// Camera footprint corners from the Nav Vision LOS report. UpdateCurrentState rebuilds the
        /// list while holding a lock on the list itself, so readers should take the same lock.
        /// </summary>
        public List<GMap.NET.PointLatLng> gimbal_los_points = new List<GMap.NET.PointLatLng>();
        
        /// <summary>
        /// Change the position the vehicle is guiding to
        /// </summary>
        /// <param name="lat">Latitude (deg)</param>
        /// <param name="lng">Longitude (deg)</param>
        /// <param name="alt">Altitude (m)</param>
        /// <param name="radius">Turning Radius (m)</param>
        /// <param name="yaw">Heading (deg)</param>
        public void SetTargetGlobalInt(double lat, double lng, double alt, double radius, double yaw)
        {
            // Degrees are stored as integers scaled by 1e7, so 32.1234567 becomes 321234567.
            _position_target_global_int.lat_int = (int)(lat * 1e7);
            _position_target_global_int.lon_int = (int)(lng * 1e7);
            _position_target_global_int.alt = (int)alt;
            _position_target_global_int.yaw_rate = (float)radius; //we reuse this field to send turning radius
            // Heading is converted from degrees to radians before it is stored.
            _position_target_global_int.yaw = (float)(yaw * MathHelper.deg2rad); 
            // Sets the read-and-clear flag so the next TargetGlobalIntUpdated read reports the
            // change.
            _targetGlobalIntUpdated = true;
        }
        /// <summary>
        /// Change the turning radius of the vehicle
        /// </summary>
        /// <param name="radius">Turning Radius (m)</param>
        public void SetTargetGlobalInt(double radius, double yaw)
        {
            // The target position is left as it is; only the radius and heading change.
            _position_target_global_int.yaw_rate = (float)radius; //we reuse this field to send turning radius
            _position_target_global_int.yaw = (float)(yaw * MathHelper.deg2rad);
            _targetGlobalIntUpdated = true;
        }


        /// <summary>
        /// Starting target with no heading (NaN) and a 150 m radius in the reused yaw_rate field.
        /// Incoming POSITION_TARGET_GLOBAL_INT packets keep these unless their yaw_rate is nonzero.
        /// </summary>
        private mavlink_position_target_global_int_t _position_target_global_int = new mavlink_position_target_global_int_t()
        {
            yaw = float.NaN,
            yaw_rate = 150, // start with a tight circle
        };

        private bool _targetGlobalIntUpdated = false;
        public bool TargetGlobalIntUpdated
        {
            get
            {
                // Read-and-clear: only the first read after a change returns true, and later reads
                // return false until the next update.
                if (_targetGlobalIntUpdated)
                {
                    _targetGlobalIntUpdated = false;
                    return true;
                }
                return _targetGlobalIntUpdated;
            }
            set
            {
                _targetGlobalIntUpdated = value;
            }
        }
        /// <summary>
        /// Latitude currently being guided to by PID controller
        /// </summary>
        public double GuidedPositionLat
        {
            // Latitude and longitude are stored scaled by 1e7, so 321234567 reads back as
            // 32.1234567.
            get => _position_target_global_int.lat_int / 1e7;
        }
        public double GuidedPositionLon
        {
            get => _position_target_global_int.lon_int / 1e7;
        }
        public double GuidedPositionAlt
        {
            get => _position_target_global_int.alt;
        }
        public double GuidedPositionRelativeAlt
        {
            // Target altitude minus the home altitude in meters. A target of 150 with home at 100
            // m gives 50.
            get => _position_target_global_int.alt - VehicleHomeAltitude;
        }
        public double GuidedPositionYaw
        {
            get => _position_target_global_int.yaw * MathHelper.rad2deg;
        }
        public double GuidedPositionRadius
        {
            // The turning radius kept in the reused yaw_rate field.
            get => _position_target_global_int.yaw_rate;
        }
        [DisplayText("Estimated Distance", float.NaN, float.NaN, 2, MeasurementType.Distance)]
        public int ExpectedDistance
        {
            get
            {
                // Returns 0 when no remaining flight time is reported. Otherwise ground speed in
                // m/s times seconds remaining gives meters: 15 m/s over 600 s is 9000 m.
                int flytime = _battery_status_vehicle.time_remaining;

                if (flytime == 0)
                    return 0;

                float speed = VehicleGroundSpeed;

                return (int)Math.Floor(speed * flytime);
            }
        }

        [DisplayText("Air Speed", 16f, float.NaN, 2, MeasurementType.Speed)]
        /// <summary>
        /// air speed in m/s
        /// </summary>
        public float VehicleAirSpeed { get { return _vfr_hud.airspeed; } }

        [DisplayText("Ground Speed", float.NaN, float.NaN, 2, MeasurementType.Speed)]
        /// <summary>
        /// ground speed in m/s
        /// </summary>
        public float VehicleGroundSpeed { get { return _vfr_hud.groundspeed; } }

        [DisplayText("Throttle (%)", float.NaN, 98f, 2, MeasurementType.None)]
        /// <summary>
        ///  throttle 0 - 100
        /// </summary>
        public int VehicleThrottle { get { return _vfr_hud.throttle; } }
        public float VehicleAltitudeAMSL { get; set; }

        /// <summary>
        /// This method returns vehicle home position MSL Altitude in m, based on EKF3 AHRS
        /// </summary>
        public double VehicleHomeAltitude
        {
            // Home altitude arrives in millimeters, so 100000 becomes 100 m.
            get => _home_position.altitude / 1e3;
        }

        /// <summary>
        /// This method return vehicle home position latitude
        /// </summary>
        public double VehicleHomeLatitude
        {
            // Home latitude and longitude are stored scaled by 1e7.
            get => _home_position.latitude / 1e7;
        }

        /// <summary>
        /// This method returns vehicle home position longitude
        /// </summary>
        public double VehicleHomeLongitude
        {
            get => _home_position.longitude / 1e7;
        }

        /// <summary>
        /// This method returns vehicle home position WGS84 LatLon
        /// </summary>
        public GMap.NET.PointLatLng VehicleHomeLatLon
        {
            get => new GMap.NET.PointLatLng(VehicleHomeLatitude, VehicleHomeLongitude);
        }

    [DisplayText("Distance to Home", float.NaN, 30000f, 2, MeasurementType.Distance)]
    public int DistanceToHome
    {
        get
        {
            PointLatLngAlt home = new PointLatLngAlt(VehicleHomeLatLon);
            // Distance from home to the current position, rounded to the nearest meter. A zero
            // home position means the distance is measured from 0,0.
            return (int)Math.Round(home.GetDistance(new PointLatLngAlt(VehicleLatitude, VehicleLongitude, VehicleAltitude)));
        }
    }

    public uint VehicleVTOL_Status
    {
        // Raw vtol_state from EXTENDED_SYS_STATE.
        get { return _extended_sys_state.vtol_state; }
    }
    /// <summary>
    /// This method returns list with ADS-B vehicle info packets
    /// </summary>
    /// 
    public List<mavlink_adsb_vehicle_t> ADSB_Collection
    {
        // Returns the live list, not a copy. UpdateCurrentState changes it while holding the
        // instance lock.
        get => _adsb_collection;
    }
    public event EventHandler OnADSB_Update;

    protected virtual void onADSB_Update(EventArgs e)
    {
        EventHandler handler = OnADSB_Update;
        if (handler != null) handler(this, e);
    }

    /// <summary>
    /// This method handles ADS-B vehicle messages
    /// </summary>
    /// <param name="adsb_vehicle">ARDUPILOT ADS-B MAVLINK MESSAGE</param>
    private void HandleAdsbVehicle(mavlink_adsb_vehicle_t adsb_vehicle)
    {
        // Does nothing when the list is absent, for example before ResetInternals has created it.
        if (_adsb_collection == null)
                return;

            // An aircraft already in the list has its old entry removed and the new one appended.
            // Updated aircraft therefore move to the end, and there is never more than one entry
            // per ICAO address.
            if (_adsb_collection.Exists(x => x.ICAO_address == adsb_vehicle.ICAO_address))
            {
                mavlink_adsb_vehicle_t collectionItem = _adsb_collection.Find(x => x.ICAO_address == adsb_vehicle.ICAO_address);
                _adsb_collection.Remove(collectionItem);
            }

            _adsb_collection.Add(adsb_vehicle);

            // Raised for every ADS-B packet handled, whether the aircraft is new or updated.
            onADSB_Update(EventArgs.Empty);
        }
        #region NavigationVision

        [DisplayText("Wind Direction (Deg)", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int WindDirection { get; set; }

        [DisplayText("Wind Velocity", float.NaN, 9, 2, MeasurementType.Speed)]
        public double WindSpeed { get; set; }

        /// <summary>
        /// The NV_Get methods and NW_OGLRReport return copies of the last parsed report structs.
        /// </summary>
        public mavlink_v2_extension_SysReport_t NV_GetSysReport() => _sys_report;

        public mavlink_v2_extension_LosReport_t NV_GetLosReport() => _los_report;
        public mavlink_v2_extension_GndCrsReport_t NV_GetGndReport() => _gnd_report;
        public mavlink_v2_extension_SDCardReport_t NV_GetSDCardReport() => _sd_card_report;
        public mavlink_v2_extension_OGLR_report_t NW_OGLRReport() => _oglr_report;

        /// <summary>
        /// Copies a Nav Vision payload into a struct of type T. The payload starts 8 bytes in, or
        /// 12 bytes in when the first byte is 253; its length is byte 1 less those 2 skipped bytes.
        /// </summary>
        public void MavlinkParseNVMessage<T>(byte[] packet, ref T report)
        {
            // 8 skips the 6-byte MAVLink 1 header plus the 2 type bytes at the start of the
            // payload. 253 is the MAVLink 2 start marker.
            int offset = 8;
            if (packet[0] == 253)
                offset = 12; // MAVLink 2 header is 4 bytes longer

            if (packet.Length < 1)
                return;

            // The first 2 payload bytes (the message type) are skipped, so 2 fewer bytes belong to the report.
            int payloadSize = packet[1] - 2;
            // A packet shorter than its declared payload leaves report unchanged.
            if (packet.Length < offset + payloadSize)
                return;

            // Created as a boxed instance so ByteArrayToStructure can fill it by reference.
            // Marshal.SizeOf gives its unmanaged size.
            object reportObj = (T)Activator.CreateInstance(typeof(T));
            int structSize = Marshal.SizeOf(reportObj);

            // Copying is capped at the struct size. With a declared length of 40 the payload is 38
            // bytes, but a 30-byte struct takes only 30. A shorter payload fills only the leading
            // fields and leaves the rest at their defaults.
            if (payloadSize > structSize)
                payloadSize = structSize;

            MavlinkUtil.ByteArrayToStructure<object>(packet, ref reportObj, offset, payloadSize);
            report = (T)reportObj;
        }

        /// <summary>
        /// This method gets NV sd card total space
        /// <summary>
        public float NV_SD_TotalSpace
        {
            // SD card space values from the last SD card report, in the units of that report.
            get => _sd_card_report.totalSpace;
        }
        /// <summary>
        /// This methods gets SD card available space
        /// <summary>
        public float NV_SD_AvailableSpace
        {
            get => _sd_card_report.availableSpace;
        }

        /// <summary>
        /// This methods gets the LOS single yaw command
        /// <summary>
        public float LOS_SingleYaw
        { get => _sys_report.single_yaw_cmd; }

        /// <summary>
        /// This method gets asimuth from LOS report
        /// </summary>
        public float LOS_Asimuth
        {
            // Line-of-sight angles from the last LOS report.
            get => _los_report.losAzimuth;
        }

        /// <summary>
        /// This methods gets the LOS elevation from the LOS report
        /// </summary>
        public float LOS_Elevation
        {
            get => _los_report.losElevation;
        }

        public float NV_Pitch
        {
            get
            {
                // The MOUNT_ORIENTATION value takes precedence. The Nav Vision system report is
                // used only while the mount angle is NaN.
                if (!float.IsNaN(_mount_orientation.pitch))
                    return _mount_orientation.pitch;
                else return _sys_report.pitch;
            }
        }

        public float NV_Roll
        {
            get
            {
                if (!float.IsNaN(_mount_orientation.roll))
                    return _mount_orientation.roll;
                else return _sys_report.roll;
            }
        }

        public float NV_FOV
        {
            get
            {
                // Field of view from the last Nav Vision system report.
                return _sys_report.fov;
            }
        }

        /// <summary>
        /// Set from the system report's systemMode on every V2_EXTENSION packet.
        /// </summary>
        public int NV_Mode { get; set; }

        [DisplayText("TRIP Mode", float.NaN, float.NaN, 2, MeasurementType.None)]
        public string TripMode
        {
            get
            {
                // Maps modes 0–13 to their short labels. Any other value, including negatives,
                // shows "NONE".
                switch (NV_Mode)
                {
                    case 0:
                        return "STOW";
                    case 1:
                        return "PILOT";
                    case 2:
                        return "RETRACT";
                    case 3:
                        return "RETR.LOCK";
                    case 4:
                        return "OBS";
                    case 5:
                        return "GRR";
                    case 6:
                        return "HOLD";
                    case 7:
                        return "PTC";
                    case 8:
                        return "L.POS";
                    case 9:
                        return "G.POS";
                    case 10:
                        return "TRACK";
                    case 11:
                        return "EPR";
                    case 12:
                        return "BIT";
                    case 13:
                        return "Nadir";
                    default:
                        return "NONE";
                }
            }
        }

        /// <summary>
        /// Set from the system report's recordingStatus.
        /// </summary>
        public byte NV_RecState { get; set; }

        /// <summary>
        /// Contains the active sensor in a Nav Vision gimbal and its state {0= None, 1= EO, 2= IR, 3= Digital}
        /// <summary>
        public byte NV_SensorState { get; set; }

        /// <summary>
        /// Contains the gimbal tracker state { 0= Inactive, 1= Searching, 2= Initializing, 3= Locked}
        /// <summary>
        public byte NV_TrackerStatus { get; set; }

        /// <summary>
        /// Ground crossing point from the Nav Vision report. UpdateCurrentState treats 400 in
        /// latitude or longitude as "no point" and then leaves gndCrsAlt unchanged.
        /// </summary>
        public float gndCrsLat { get; set; }

        public float gndCrsLon { get; set; }

        public float gndCrsAlt { get; set; }

        /// <summary>
        /// Starts 10 s in the past so NV_Connected reads false until the first Nav Vision message.
        /// </summary>
        private DateTime NV_MessageSeen = DateTime.Now.AddSeconds(-10);

        /// <summary>
        /// This methods checks the connection state with the NAv Vision Gimbal
        /// </summary>
        public bool NV_Connected
        {
            get
            {
                // Connected means a Nav Vision message was parsed within the last 3 seconds.
                if (DateTime.Now > NV_MessageSeen.AddSeconds(3))
                {
                    return false;
                }
                return true;
            }
        }
        #endregion
        #region Radio
        [DisplayText("Radio RSSI", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int Radio_RSSI
        {
            // Radio and LTE fields are raw RADIO_STATUS values with no scaling.
            get { return _radio_status.rssi; }
        }

        [DisplayText("Radio Remote RSSI", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int Radio_RemRSSI
        {
            get { return _radio_status.remrssi; }
        }

        [DisplayText("Radio Noise", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int Radio_Noise
        {
            get { return _radio_status.noise; }
        }

        [DisplayText("Radio Remote Noise", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int Radio_RemNoise
        {
            get { return _radio_status.remnoise; }
        }

        [DisplayText("Radio RxErrors", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int Radio_RxErrors
        {
            get { return _radio_status.rxerrors; }
        }

        [DisplayText("LTE RSSI", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int LTE_RSSI
        {
            get { return _radio_status_lte.rssi; }
        }

        [DisplayText("LTE Remote RSSI", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int LTE_RemRSSI
        {
            get { return _radio_status_lte.remrssi; }
        }

        [DisplayText("LTE Noise", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int LTE_Noise
        {
            get { return _radio_status_lte.noise; }
        }

        [DisplayText("LTE Remote Noise", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int LTE_RemNoise
        {
            get { return _radio_status_lte.remnoise; }
        }

        [DisplayText("LTE RxErrors", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int LTE_RxErrors
        {
            get { return _radio_status_lte.rxerrors; }
        }
        #endregion
        #region PDB
        /// <summary>
        /// This attribute holds tempPDB value
        /// <summary>
        [DisplayText("PDB Temperature", float.NaN, 95, 2, MeasurementType.Temperature)]
        public double PDBTemperature { get; set; }
        #endregion
        #region Primary Estimated Values

        /// <summary>
        /// Calculate estimated flight time to home
        /// <summary>
        /// <returns>Expected flight time in seconds, This method may return NaN Values</returns>
        public static double ComputeFlightTimeToHome(double _UavAltitudeAbs, double _Airspeed, double _WindDirection, double _WindSpeed, double _BearingHome, double _DistanceHome)
        {
            // At sea level with a 20 m/s airspeed, a 5 m/s wind at direction 180 and a home
            // bearing of 0, the angle is 0 and there is no crosswind. Ground speed is then 20 − 5
            // = 15 m/s, so 3000 m takes 200 s.
            try
            {
                /// Ideal gas law
                double _temperature = 15 - 0.0065f * _UavAltitudeAbs;
                // Pressure from the standard-atmosphere lapse formula, divided by R·T. At 0 m this
                // is 101325 / (287 × 288) ≈ 1.226 kg/m³, close to the 1.225 reference.
                double _Air_Density = (1013.25 * Math.Pow(1 - ((6.5 * _UavAltitudeAbs) / 288150), 5.255) * 100) / (287 * (273 + _temperature));
                // Scales airspeed by √(1.225/ρ). At ρ = 1.0 the factor is about 1.107, so 20 m/s
                // becomes about 22.1 m/s.
                double _Airspeed_Apparent = _Airspeed * Math.Sqrt(1.225 / _Air_Density);

                // C# % keeps the sign of the left operand, so these angles can fall anywhere in
                // −360..360. The sin and cos calls below accept any such value.
                double _WindDirectionReverted = (_WindDirection - 180) % 360; // -180 to next 180 degrees reverting to home
                double _angleFromUAVtoWindReverted = (_WindDirectionReverted - _BearingHome) % 360; // relative we need subtract drone bearing
                // The part of the wind across the course. A 5 m/s wind at 90° to the course gives
                // the full 5 m/s.
                double _WindSpeedRelative = Math.Sin((_angleFromUAVtoWindReverted) * (Math.PI / 180)) * _WindSpeed; // wind speed on side of drone

                // If the crosswind is larger than the apparent airspeed, Asin returns NaN. That
                // NaN carries through to _timeHome, where the NaN check turns it into 0.
                double _trueAirspeedCorrectionAngle = Math.Asin(_WindSpeedRelative / _Airspeed_Apparent) * (180.0 / Math.PI); // get correction angle, may produce NaN
                // The speed along the course, airspeed less the headwind part. It equals the wind
                // triangle's sine rule, but stays defined with no crosswind or no wind at all.
                double _groundSpeed = _Airspeed_Apparent * Math.Cos(_trueAirspeedCorrectionAngle * (Math.PI / 180)) - _WindSpeed * Math.Cos(_angleFromUAVtoWindReverted * (Math.PI / 180)); // ground speed along the course
                
                // Meters divided by m/s gives seconds.
                double _timeHome = _DistanceHome / _groundSpeed;
                if (Double.IsNaN(_timeHome))
                    return 0;
                // A negative ground speed, meaning the headwind exceeds the airspeed, gives a
                // negative time, which is reported as 0.
                return _timeHome < 0 ? 0 : _timeHome;
            }
            catch
            {
                // Any exception is logged with all six inputs and reported as 0 seconds.
                MainView.log.Error($"ComputeFlightTimeToHome: One of the parameters is NaN: {_UavAltitudeAbs} {_Airspeed} {_WindDirection} {_WindSpeed} {_BearingHome} {_DistanceHome}");
                return 0 ;
            }
        }

        [DisplayText("Course to Home", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int CourseToHome
        {
            get
            {
                PointLatLngAlt _home = new PointLatLngAlt(VehicleHomeLatLon);
                PointLatLngAlt _uav = new PointLatLngAlt(VehicleLatitude, VehicleLongitude, VehicleAltitudeASL);
                // Both points are built first, but a disarmed vehicle always reports 0.
                if (!IsVehicleArmed)
                    return 0;
                // Bearing from the vehicle to home, rounded to whole degrees.
                return (int)Math.Round(_uav.GetBearing(_home));
            }
        }

        [DisplayText("Time to home (H:M:S)", float.NaN, float.NaN, 2, MeasurementType.None)]
        public string FlightTimeToHome
        {
            get
            {
                // Passes the course to home as the bearing and the rounded distance to home in
                // meters. While disarmed, the string is forced to zero regardless of the result.
                double flightTimeHome = ComputeFlightTimeToHome(VehicleAltitudeASL, VehicleAirSpeed, WindDirection, WindSpeed, CourseToHome, DistanceToHome);
                if (Double.IsNaN(flightTimeHome) || !IsVehicleArmed)
                    return "00:00:00";
                TimeSpan o = TimeSpan.FromSeconds(flightTimeHome);
                // TimeSpan.Hours wraps after 23, so times of a day or longer show only the
                // remainder.
                return string.Format("{0:D2}:{1:D2}:{2:D2}", o.Hours, o.Minutes, o.Seconds);
            }
        }

        #endregion

        #region Other
        private PointLatLngAlt _movingbase = new PointLatLngAlt();

        public PointLatLngAlt MovingBase
        {
            get
            {
                return _movingbase;
            }
            set
            {
                // Replaces the stored point only when latitude/longitude or altitude differ.
                // Otherwise the existing instance is kept.
                if (!(_movingbase.Lat == value.Lat && _movingbase.Lng == value.Lng) || !(_movingbase.Alt == value.Alt))
                    _movingbase = value;
            }
        }

        [DisplayText("Remaining time (sec):", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int missionTimeLeft
        {
            get;
            set;
        }

        [DisplayText("Remaining time (H:M:S):", float.NaN, float.NaN, 2, MeasurementType.None)]
        public string missionTimeLeftHMS
        {
            get
            {
                // Seconds formatted as H:M:S, for example 3725 becomes 01:02:05. Hours wrap past
                // 23.
                TimeSpan o = TimeSpan.FromSeconds(this.missionTimeLeft);
                return string.Format("{0:D2}:{1:D2}:{2:D2}", o.Hours, o.Minutes, o.Seconds);
            }
        }

        [DisplayText("Time in Air (sec)", float.NaN, float.NaN, 2, MeasurementType.None)]
        public int timeInAir
        {
            get
            {
                if (IsVehicleArmed)
                {
                    // Elapsed time is attitude time_boot_ms minus the FLIGHT_INFORMATION
                    // arming_time_utc, multiplied by 1e-3. The arming time comes from the request
                    // sent when arming is detected.
                    _flightTimeSec = (int)((_attitude.time_boot_ms - _flight_information.arming_time_utc) * 1e-3);
                    if (_flightTimeSec < 0)
                        _flightTimeSec = (int)((_attitude.time_boot_ms - (_flight_information.arming_time_utc * 1e-3)) * 1e-3);
                    return _flightTimeSec;
                }
                else
                    return _flightTimeSec;
            }
        }

        [DisplayText("Time in Air (H:M:S)", float.NaN, float.NaN, 2, MeasurementType.None)]
        public string timeInAirHMS
        {
            get
            {
                TimeSpan o = TimeSpan.FromSeconds(this.timeInAir);
                // Same H:M:S formatting as missionTimeLeftHMS, applied to timeInAir.
                return string.Format("{0:D2}:{1:D2}:{2:D2}", o.Hours, o.Minutes, o.Seconds);
            }
        }

        public event EventHandler OnTelemetryLost;

        protected virtual void onTelemetryLost(EventArgs e)
        {
            EventHandler handler = OnTelemetryLost;
            if (handler != null) handler(this, e);
        }

        public event EventHandler OnTelemetryRecover;

        protected virtual void onTelemetryRecover(EventArgs e)
        {
            EventHandler handler = OnTelemetryRecover;
            if (handler != null) handler(this, e);
        }

        int _telemetryLostSeconds;
        public int telemetryLostSeconds
        {
            get { return _telemetryLostSeconds; }
            set
            {
                // Recovery fires once, when the count drops from above 2 to 2 or below.
                if (_telemetryLostSeconds > 2 && value <= 2)
                    onTelemetryRecover(EventArgs.Empty);

                if (_telemetryLostSeconds != value)
                    _telemetryLostSeconds = value;

                // Loss fires on every set while the count is above 2, so handlers are called again
                // on each update pass during an outage, not only once.
                if (_telemetryLostSeconds > 2)
                    onTelemetryLost(EventArgs.Empty);
            }
        }
        
        #endregion
        
        #region mavlink handler

        /// <summary>
        /// Drains the MAVState packet cache into this object. updatenow bypasses the 50 ms rate
        /// gate. The MAVLinkInterface is consulted only for whether its stream is open.
        /// </summary>
        public void UpdateCurrentState(bool updatenow, MAVLinkInterface mavinterface, MAVState MAV) {
            lock (this)
            {
                // no point processing faster than displayed
                if ((DateTime.Now > lastupdate.AddMilliseconds(50) | updatenow))
                {
                    lastupdate = DateTime.Now;
                    
                    if (parent != null)
                    {
                        // set time since last pack receved on serialport
                        if ((DateTime.Now - MAV.lastvalidpacket).TotalSeconds > 2)
                        {
                            telemetryLostSeconds = (int)(DateTime.Now - MAV.lastvalidpacket).TotalSeconds;
                        }
                        else
                        {
                            telemetryLostSeconds = 0;
                        }
                    }

                    // Runs once each time datetime moves into a new second. The first armed step
                    // only records the position, and later steps add the distance moved since
                    // then.
                    if (datetime.Second != lastsecondcounter.Second)
                    {
                        lastsecondcounter = datetime;

                        // this is the code that makes a time/speed triangle
                        if (lastpos.Lat != 0 && lastpos.Lng != 0 && IsVehicleArmed)
                        {
                            // With the stream closed the total is reset, but the step below still
                            // adds the distance moved since the last recorded position.
                            if (!mavinterface.BaseStream.IsOpen)
                                distTraveled = 0;
                            distTraveled += (float)lastpos.GetDistance(new PointLatLngAlt(VehicleLatitude, VehicleLongitude));
                            lastpos = new PointLatLngAlt(VehicleLatitude, VehicleLongitude);
                        }
                        else
                        {
                            lastpos = new PointLatLngAlt(VehicleLatitude, VehicleLongitude);
                        }
                    }
                    
                    MAVLinkMessage packet = null;
                    // packets we extract data from
                    // 147
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.BATTERY_STATUS);
                    if (packet != null)
                    {
                        _battery_status_vehicle = packet.ToStructure<mavlink_battery_status_t>();
                    }
                    // 99000
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.PAYLOAD_BATTERY_STATUS);
                    if (packet != null)
                    {
                        _battery_status_payload = packet.ToStructure<mavlink_battery_status_t>();
                    }
                    // 99003
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.NV_GND_CRS_REPORT);
                    if (packet != null)
                    {
                        // A fresh struct is created before parsing, so a packet that is too short
                        // leaves zeros rather than the previous report.
                        _gnd_report = new mavlink_v2_extension_GndCrsReport_t();
                        MavlinkParseNVMessage<mavlink_v2_extension_GndCrsReport_t>(packet.buffer, ref _gnd_report);
                        gndCrsLat = _gnd_report.gndCrsLat;
                        gndCrsLon = _gnd_report.gndCrsLon;
                        // 400 in either coordinate marks no ground point. The terrain altitude is
                        // then left at its previous value.
                        if ((gndCrsLat != 400.0f) && (gndCrsLon != 400.0f))
                        {
                            gndCrsAlt = (float)srtm.getAltitude(gndCrsLat, gndCrsLon).alt;
                        }
                        NV_MessageSeen = DateTime.Now;
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.NV_GND_CRS_REPORT);
                    }
                    // 99002
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.NV_LOS_REPORT);
                    if (packet != null)
                    {
                        _los_report = new mavlink_v2_extension_LosReport_t();
                        MavlinkParseNVMessage<mavlink_v2_extension_LosReport_t>(packet.buffer, ref _los_report);
                        // Corners set to latitude 400 are skipped, so the list can hold fewer than
                        // four points.
                        lock (gimbal_los_points)
                        {
                            gimbal_los_points.Clear();
                            if (_los_report.upperLeftLat != 400.0f)
                                gimbal_los_points.Add(new PointLatLngAlt(_los_report.upperLeftLat, _los_report.upperLeftLon));
                            if (_los_report.upperRightLat != 400.0f)
                                gimbal_los_points.Add(new PointLatLngAlt(_los_report.upperRightLat, _los_report.upperRightLon));
                            if (_los_report.lowerRightLat != 400.0f)
                                gimbal_los_points.Add(new PointLatLngAlt(_los_report.lowerRightLat, _los_report.lowerRightLon));
                            if (_los_report.lowerLeftLat != 400.0f)
                                gimbal_los_points.Add(new PointLatLngAlt(_los_report.lowerLeftLat, _los_report.lowerLeftLon));
                        }
                        NV_MessageSeen = DateTime.Now;
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.NV_LOS_REPORT);
                    }
                    // 248
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.V2_EXTENSION);
                    // Every V2_EXTENSION packet is parsed as a Nav Vision system report.
                    if (packet != null)
                    {
                        _sys_report = new mavlink_v2_extension_SysReport_t();
                        MavlinkParseNVMessage<mavlink_v2_extension_SysReport_t>(packet.buffer, ref _sys_report);
                        NV_Mode = _sys_report.systemMode;
                        NV_RecState = _sys_report.recordingStatus;
                        NV_SensorState = _sys_report.activeSensor;
                        NV_TrackerStatus = _sys_report.trackerStatus;
                        NV_MessageSeen = DateTime.Now;
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.V2_EXTENSION);
                    }
                    // 265
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.MOUNT_ORIENTATION);
                    if (packet != null)
                    {
                        _mount_orientation = packet.ToStructure<mavlink_mount_orientation_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.MOUNT_ORIENTATION);
                    }
                    // set firmware version values
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.AUTOPILOT_VERSION);
                    if (packet != null)

                        
                    {
                        mavlink_autopilot_version_t ver = packet.ToStructure<mavlink_autopilot_version_t>();
                        byte[] myBytes = new byte[8];
                        // The eight custom-version bytes are reversed, written as 16 hex digits,
                        // and cut to the first 7 as the firmware hash.
                        for (int i = 7; i >= 0; i--)
						    myBytes[Math.Abs(i - 7)] = ver.flight_custom_version[i];
                        string Githash = "";
						System.Text.StringBuilder sb = new System.Text.StringBuilder();
						for (int i = 0; i < myBytes.Length; i++)
							sb.Append(myBytes[i].ToString("x2"));
						Githash = sb.ToString().Substring(0, 7);
						// The firmware lines go to the messages list of
						// MainView.MavInterface.MAV.cs, not necessarily this instance's.
						MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\t" + "Firmware hash: " + Githash);

                        // The top three bytes of flight_sw_version hold major, minor and patch.
                        // 0x010A0200 gives 1.10.2.
                        _majorVersion = ver.flight_sw_version >> 24 & 0xFF;
                        _minorVersion = ver.flight_sw_version >> 16 & 0xFF;
                        _patchVersion = ver.flight_sw_version >> 8 & 0xFF;
						MainView.MavInterface.MAV.cs.messages.Add(DateTime.Now.ToLongTimeString() + "\t[INFO]:\t" + "Firmware version " + _majorVersion.ToString() + "." + _minorVersion.ToString() + "." + _patchVersion.ToString());
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.AUTOPILOT_VERSION);
					}
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.HEARTBEAT);
                    if (packet != null)
                    {
                        _heartBeat = packet.ToStructure<mavlink_heartbeat_t>();


                        // Only a change in the armed bit raises OnArmingStateChanged. Repeated
                        // heartbeats with the same state raise nothing.
                        if (IsVehicleArmed != _armedState)
                        {
                            _armedState = IsVehicleArmed;

                            onArmingStateChanged(new ArmingStateEventArgs() { isArmed = _armedState });

                            if (_armedState)
                            {
                                // On arming, FLIGHT_INFORMATION is requested so timeInAir gets an
                                // arming time.
                                MainView.MavInterface.doCommandFast(MAV_CMD.REQUEST_MESSAGE, (float)(uint)MAVLINK_MSG_ID.FLIGHT_INFORMATION, 0, 0, 0, 0, 0, 0, false);

                            }
                        }

                        // VehicleFlightMode is evaluated twice here, and each evaluation can apply
                        // its guided-mode side effect.
                        if (VehicleFlightMode != _flightMode)
                        {
                            _flightMode = VehicleFlightMode;
                            onFlightModeChanged(EventArgs.Empty);
                        }
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.HEARTBEAT);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.SYS_STATUS);
                    if (packet != null)
                    {
                        _sys_status = packet.ToStructure<mavlink_sys_status_t>();

                        sensors_enabled.Value = _sys_status.onboard_control_sensors_enabled;
                        sensors_health.Value = _sys_status.onboard_control_sensors_health;
                        sensors_present.Value = _sys_status.onboard_control_sensors_present;

                        // The else-if chain reports at most one sensor per packet, checked in the
                        // order gyro, accelerometer, compass, barometer. The warning is added
                        // again for every SYS_STATUS packet while the fault lasts.
                        if (!sensors_health.gyro && sensors_enabled.gyro && sensors_present.gyro)
                        {
                            messages.Add(DateTime.Now.ToLongTimeString() + "\t[AP]:\tCHECK GYROSCOPE HEALTH");
                        }
                        else if (!sensors_health.accelerometer && sensors_enabled.accelerometer && sensors_present.accelerometer)
                        {
                            messages.Add(DateTime.Now.ToLongTimeString() + "\t[AP]:\tCHECK ACCELEROMETER HEALTH");
                        }
                        else if (!sensors_health.compass && sensors_enabled.compass && sensors_present.compass)
                        {
                            messages.Add(DateTime.Now.ToLongTimeString() + "\t[AP]:\tCHECK COMPASS HEALTH");
                        }
                        else if (!sensors_health.barometer && sensors_enabled.barometer && sensors_present.barometer)
                        {
                            messages.Add(DateTime.Now.ToLongTimeString() + "\t[AP]:\tCHECK BAROMETER HEALTH");
                        }
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.SYS_STATUS);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.PING);
                    if (packet != null)
                    {
                        mavlink_ping_t ping = packet.ToStructure<mavlink_ping_t>();

                        // The reply echoes the request's time_usec and seq and is addressed to the
                        // sender's system and component ids.
                        mavlink_ping_t reply = new mavlink_ping_t()
                        {
                            time_usec = ping.time_usec,
                            seq = ping.seq,
                            target_system = packet.sysid,
                            target_component = packet.compid
                        };
                        try
                        {
                            MainView.MavInterface.generatePacket((int)MAVLINK_MSG_ID.PING, reply, MainView.MavInterface.sysidcurrent, MainView.MavInterface.compidcurrent);
                        }
                        catch
                        {
                            MainView.log.Info("CurrentState: Send Ping failed.");
                        }
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.PING);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.GPS_RAW_INT);
                    if (packet != null)
                    {
                        _gps_raw_int = packet.ToStructure<mavlink_gps_raw_int_t>();

                        // GPS_RAW_INT sets the position only while no usable GLOBAL_POSITION_INT
                        // is present. GLOBAL_POSITION_INT is parsed later in the same pass and
                        // overwrites these values anyway.
                        if (!useLocation)
                        {
                            VehicleLatitude = (_gps_raw_int.lat / 10000000.0);
                            VehicleLongitude = (_gps_raw_int.lon / 10000000.0);
                            VehicleAltitudeASL = _gps_raw_int.alt / 1000.0f;
                        }
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.GPS_RAW_INT);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.GPS2_RAW);
                    if (packet != null)
                    {
                        _gps2_raw = packet.ToStructure<mavlink_gps2_raw_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.GPS2_RAW);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.ATTITUDE);
                    if (packet != null)
                    {
                        _attitude = packet.ToStructure<mavlink_attitude_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.ATTITUDE);
                    }

                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.LOCAL_POSITION_NED);
                    if (packet != null)
                    {
                        _local_position_ned = packet.ToStructure<mavlink_local_position_ned_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.LOCAL_POSITION_NED);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.GLOBAL_POSITION_INT);
                    if (packet != null)
                    {
                        _global_position_int = packet.ToStructure<mavlink_global_position_int_t>();
                        // relative_alt is in millimeters. Assigning through the VehicleAltitude
                        // setter also updates climb rate and vertical speed.
                        VehicleAltitude = _global_position_int.relative_alt / 1000.0f;
                        useLocation = true;
                        // check then use global alt
                        if (_global_position_int.lat == 0 && _global_position_int.lon == 0)
                        {
                            useLocation = false;
                        }
                        else
                        {
                            VehicleLatitude = (_global_position_int.lat / 10000000.0);
                            VehicleLongitude = (_global_position_int.lon / 10000000.0);
                            VehicleAltitudeASL = _global_position_int.alt / 1000.0f;
                        }
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.GLOBAL_POSITION_INT);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.MISSION_CURRENT);
                    if (packet != null)
                    {
                        _mission_current = packet.ToStructure<mavlink_mission_current_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.MISSION_CURRENT);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.NAV_CONTROLLER_OUTPUT);
                    if (packet != null)
                    {
                        _nav_controller_output = packet.ToStructure<mavlink_nav_controller_output_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.NAV_CONTROLLER_OUTPUT);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.RC_CHANNELS);
                    if (packet != null)
                    {
                        _rc_channels = packet.ToStructure<mavlink_rc_channels_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.RC_CHANNELS);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.RC_CHANNELS_OVERRIDE);
                    if (packet != null)
                    {
                        _rc_channels_override = packet.ToStructure<mavlink_rc_channels_override_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.RC_CHANNELS_OVERRIDE);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.MISSION_ITEM_INT);
                    if (packet != null)
                    {
                        _mission_item_int = packet.ToStructure<mavlink_mission_item_int_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.MISSION_ITEM_INT);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.VFR_HUD);
                    if (packet != null)
                    {
                        _vfr_hud = packet.ToStructure<mavlink_vfr_hud_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.VFR_HUD);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.ATTITUDE_TARGET);
                    if (packet != null)
                    {
                        _attitude_target = packet.ToStructure<mavlink_attitude_target_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.ATTITUDE_TARGET);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.POSITION_TARGET_LOCAL_NED);
                    if (packet != null)
                    {
                        _position_target_local_ned = packet.ToStructure<mavlink_position_target_local_ned_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.POSITION_TARGET_LOCAL_NED);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.POSITION_TARGET_GLOBAL_INT);
                    if (packet != null)
                    {

                        mavlink_position_target_global_int_t position_target_global_int = packet.ToStructure<mavlink_position_target_global_int_t>();

                        _position_target_global_int.lat_int = position_target_global_int.lat_int;
                        _position_target_global_int.lon_int = position_target_global_int.lon_int;
                        _position_target_global_int.alt = position_target_global_int.alt;
                        // Heading and radius are taken only when yaw_rate is nonzero. Otherwise
                        // the values set locally through SetTargetGlobalInt are kept.
                        if (position_target_global_int.yaw_rate != 0)
                        {
                            _position_target_global_int.yaw = position_target_global_int.yaw;
                            _position_target_global_int.yaw_rate = position_target_global_int.yaw_rate;
                        }
                        // Goes through the setter, so the next TargetGlobalIntUpdated read returns
                        // true.
                        TargetGlobalIntUpdated = true;
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.POSITION_TARGET_GLOBAL_INT);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.HIGHRES_IMU);
                    if (packet != null)
                    {
                        _high_res_imu = packet.ToStructure<mavlink_highres_imu_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.HIGHRES_IMU);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.ALTITUDE);
                    if (packet != null)
                    {
                        _altitude = packet.ToStructure<mavlink_altitude_t>();
                        // ALTITUDE is parsed after GLOBAL_POSITION_INT, so when both arrive in one
                        // pass its relative altitude is what VehicleAltitude keeps.
                        VehicleAltitude = _altitude.altitude_relative;
                        VehicleAltitudeAMSL = _altitude.altitude_amsl;
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.ALTITUDE);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.WIND_COV);
                    if (packet != null)
                    {
                        _wind_cov = packet.ToStructure<mavlink_wind_cov_t>();
                        // Atan2 of the y and x wind components gives −180..180, floored to whole
                        // degrees. Components x = −3, y = 4 give 126.87, stored as 126.
                        WindDirection = (int)Math.Floor(Math.Atan2(_wind_cov.wind_y, _wind_cov.wind_x) / (Math.PI / 180.0)); // rad to deg, calculated on device and mismatch in 180,-180 values
                        if (WindDirection < 0)
                            WindDirection += Math.Abs(WindDirection / 360 + 1) * 360;
                        while (WindDirection < 0)
                            WindDirection += 360;
                        // The magnitude of the horizontal wind vector: x = 3 and y = 4 give 5.
                        WindSpeed = Math.Sqrt(Math.Pow(_wind_cov.wind_x, 2) + Math.Pow(_wind_cov.wind_y, 2));
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.WIND_COV);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.VIBRATION);
                    if (packet != null)
                    {
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.VIBRATION);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.FLIGHT_INFORMATION);
                    if (packet != null)
                    {
                        _flight_information = packet.ToStructure<mavlink_flight_information_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.FLIGHT_INFORMATION);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.HOME_POSITION);
                    if (packet != null)
                    {
                        _home_position = packet.ToStructure<mavlink_home_position_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.HOME_POSITION);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.EXTENDED_SYS_STATE);
                    if (packet != null)
                    {
                        // The previous VTOL state is captured before the struct is overwritten so
                        // the change can be detected.
                        byte curVtolState = _extended_sys_state.vtol_state;
                        _extended_sys_state = packet.ToStructure<mavlink_extended_sys_state_t>();

                        if (curVtolState != _extended_sys_state.vtol_state && OnVtolStatusChanged != null)
                            OnVtolStatusChanged(this, _extended_sys_state.vtol_state);
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.EXTENDED_SYS_STATE);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.STATUSTEXT);
                    if (packet != null)
                    {
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.STATUSTEXT);
                    }

                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.DISTANCE_SENSOR);
                    if (packet != null)
                    {
                        mavlink_distance_sensor_t distance = packet.ToStructure<mavlink_distance_sensor_t>();
                        // current_distance is in centimeters, so 250 becomes 2.5 m.
                        dist_sensor = distance.current_distance * 0.01f;
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.DISTANCE_SENSOR);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.RADIO_STATUS);
                    if (packet != null)
                    {
                        _radio_status = packet.ToStructure<mavlink_radio_status_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.RADIO_STATUS);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.RADIO_STATUS_LTE);
                    if (packet != null)
                    {
                        _radio_status_lte = packet.ToStructure<mavlink_radio_status_t>();
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.RADIO_STATUS_LTE);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.ADSB_VEHICLE);
                    if (packet != null)
                    {
                        mavlink_adsb_vehicle_t adsb_vehicle = packet.ToStructure<mavlink_adsb_vehicle_t>();
                        HandleAdsbVehicle(adsb_vehicle);
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.ADSB_VEHICLE);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.HIGH_LATENCY2);
                    if (packet != null)
                    {
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.HIGH_LATENCY2);
                    }
                    packet = MAV.getPacket((uint)MAVLINK_MSG_ID.NAMED_VALUE_FLOAT);
                    if (packet != null)
                    {
                        mavlink_named_value_float_t namedFloat = packet.ToStructure<mavlink_named_value_float_t>();
                        try
                        {
                            // The whole name buffer is decoded, padding included. Contains rather
                            // than equality lets trailing padding bytes through.
                            string name = System.Text.Encoding.UTF8.GetString(namedFloat.name, 0, namedFloat.name.Length);
                            if (name.Contains("tempPDB"))
                            {
                                PDBTemperature = namedFloat.value;
                            }
                        }
                        catch
                        {
                            MainView.log.Warning("CurrentState: tempPDB parse failed.");
                        }
                        MAV.clearPacket((uint)MAVLINK_MSG_ID.NAMED_VALUE_FLOAT);
                    }
                }

                // Outside the rate gate, so subscribers are called on every call. Exceptions from
                // handlers are discarded.
                try
                {
                    if (OnStateUpdateCallBack != null)
                    onStateUpdateCallBack(EventArgs.Empty);
                }
                catch { }
            }
        }

        #endregion

        public object Clone()
        {
            // A shallow copy: the message structs are copied by value, while lists such as
            // messages, ADS-B traffic and the LOS points, and the event handlers, are shared with
            // the original.
            return this.MemberwiseClone();
        }
    }
}
