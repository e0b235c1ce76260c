/*
 * Maps PX4 custom flight modes to display names and classifies MAVLink mission command ids.
 * getAvailableModesList builds the mode table. GetModeByName and GetAvailableModes both read it:
 * the first turns a typed name into main and sub mode numbers, and the second lists the names
 * marked as settable. isNavigationCommand and isWaypointDrawable both begin by rejecting any
 * command that isUnknownCommand reports, then apply their own lists of MAV_CMD ids.
 * getWaypointFrame picks the frame a command is stored in. The methods are static and share no
 * state, and the table is rebuilt on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace torsaFen
{
    public class Common
    {
        /// <summary>
        /// Pairs a PX4 main mode number with a sub mode number and three flags; entries are built
        /// only in getAvailableModesList, where fixedWing and multiRotor are true for every row.
        /// </summary>
        public struct Modes2Name
        {
            /// <summary>
            /// main_mode holds a PX4_CUSTOM_MAIN_MODE value as uint; sub_mode holds a
            /// PX4_CUSTOM_SUB_MODE_AUTO value for the AUTO rows and 0 for all others.
            /// </summary>
            public uint main_mode;/*	Available mode arguments */
            public uint sub_mode;

            /// <summary>
            /// Only rows with canBeSet true reach GetAvailableModes; in the table these are LOITER,
            /// MISSION, RETURN and LAND.
            /// </summary>
            public bool canBeSet;
            public bool fixedWing;
            public bool multiRotor;

            public Modes2Name(uint main_mode, uint sub_mode, bool canBeSet, bool fixedWing, bool multiRotor)
            {
                this.main_mode = main_mode; this.sub_mode = sub_mode; this.canBeSet = canBeSet; this.fixedWing = fixedWing; this.multiRotor = multiRotor;
            }
        }

        /// <summary>
        /// Returns a new list on each call, so a caller that edits it changes no other caller's
        /// copy. Row order matters because GetModeByName takes the first row whose name contains
        /// the search text, so moving rows can change which mode a partial name selects.
        /// </summary>
        public static List<KeyValuePair<Modes2Name, string>> getAvailableModesList()
        {
            // Non-AUTO modes carry sub mode 0. Every AUTO row shares main mode 4 and differs only
            // in its sub mode, e.g. LOITER is (4, 3) and LAND is (4, 6).
            List<KeyValuePair<Modes2Name, string>> ModeToName = new List<KeyValuePair<Modes2Name, string>>()
            {
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_MANUAL,0,false	,true	,true ),"MANUAL"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_STABILIZED,0,false	,true	,true ),"STABILIZED"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_ACRO,0,false	,true	,true ),"ACRO"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_RATTITUDE,0,false	,true	,true ),"RATTITUDE"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_ALTCTL,0,false	,true	,true ),"ALTITUDE"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_POSCTL,0,false	,true	,true ),"POSITION"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_OFFBOARD,0,false	,true	,true ),"OFFBOARD"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO,(uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_LOITER,true	,true	,true ),"LOITER"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO,(uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_MISSION,true	,true	,true ),"MISSION"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO,(uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_RTL,true	,true	,true ),"RETURN"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO,(uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_FOLLOW_TARGET,false	,true	,true ),"FOLLOWME"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO,(uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_LAND,true	,true	,true ),"LAND"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO,(uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_PRECLAND,false	,true	,true ),"PRECLAND"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO,(uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_READY,false	,true	,true ),"READY"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO,(uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_RTGS,false	,true	,true ),"RTGS"),
                new KeyValuePair<Modes2Name, string>(new Modes2Name((uint)PX4_CUSTOM_MAIN_MODE.PX4_CUSTOM_MAIN_MODE_AUTO,(uint)PX4_CUSTOM_SUB_MODE_AUTO.PX4_CUSTOM_SUB_MODE_AUTO_TAKEOFF,false	,true	,true ),"TAKEOFF"),

            };

            return ModeToName;

        }

        /// <summary>
        /// Gets the mode by name.
        /// </summary>
        /// <param name="ModeName">Name of the mode.</param>
        /// <param name="mainMode">The main mode.</param>
        /// <param name="subMode">The sub mode.</param>
        public static void GetModeByName(string ModeName, out uint mainMode, out uint subMode)
        {
           
            // Both outputs stay 0 when nothing matches; 0 is not a PX4_CUSTOM_MAIN_MODE value,
            // since those start at 1, so a caller can test mainMode for 0 to detect an unknown
            // name.
            mainMode = 0;
            subMode = 0;

            List<KeyValuePair<Modes2Name, string>> ModeToName = getAvailableModesList();

            foreach (KeyValuePair<Modes2Name, string> modeToName in ModeToName)
            {               
                // A substring test against the upper-cased input, so case does not matter and
                // partial names work: "pos" becomes "POS" and selects POSITION (3, 0). "LAND" hits
                // the LAND row before PRECLAND because LAND is listed first. An empty name is
                // contained in every string and yields MANUAL (1, 0); a null name throws at
                // ToUpper.
                if (modeToName.Value.Contains(ModeName.ToUpper()))
                {
                    mainMode = modeToName.Key.main_mode;
                    subMode = modeToName.Key.sub_mode;
                    // Stopping at the first hit makes row order decide between several matches.
                    break;
                }
            }
        }

        /// <summary>
        /// Gets the available modes name.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAvailableModes()
        {
            List<string> availablemodes = new List<string>();

            List<KeyValuePair<Modes2Name, string>> ModeToName = getAvailableModesList();

            foreach (KeyValuePair<Modes2Name, string> modeToName in ModeToName)
            {        
                // Keeps table order, giving LOITER, MISSION, RETURN, LAND; each of these names,
                // fed back to GetModeByName, finds its own row because no earlier row contains it.
                if (modeToName.Key.canBeSet)
                    availablemodes.Add(modeToName.Value);
            }

            return availablemodes;

        }

        /// <summary>
        /// Members are numbered implicitly from 1 in declaration order (MANUAL 1, ALTCTL 2, POSCTL
        /// 3, AUTO 4, up to SIMPLE 9), and the mode table stores these numbers, so inserting or
        /// reordering members changes the numbers it produces.
        /// </summary>
        public enum PX4_CUSTOM_MAIN_MODE
        {
            PX4_CUSTOM_MAIN_MODE_MANUAL = 1,
            PX4_CUSTOM_MAIN_MODE_ALTCTL,
            PX4_CUSTOM_MAIN_MODE_POSCTL,
            PX4_CUSTOM_MAIN_MODE_AUTO,
            PX4_CUSTOM_MAIN_MODE_ACRO,
            PX4_CUSTOM_MAIN_MODE_OFFBOARD,
            PX4_CUSTOM_MAIN_MODE_STABILIZED,
            PX4_CUSTOM_MAIN_MODE_RATTITUDE,
            PX4_CUSTOM_MAIN_MODE_SIMPLE /* unused, but reserved for future use */
        };

        /// <summary>
        /// Also numbered implicitly from 1: READY 1, TAKEOFF 2, LOITER 3, MISSION 4, RTL 5, LAND 6,
        /// RTGS 7, FOLLOW_TARGET 8, PRECLAND 9; these are the sub modes paired with AUTO.
        /// </summary>
        public enum PX4_CUSTOM_SUB_MODE_AUTO
        {
            PX4_CUSTOM_SUB_MODE_AUTO_READY = 1,
            PX4_CUSTOM_SUB_MODE_AUTO_TAKEOFF,
            PX4_CUSTOM_SUB_MODE_AUTO_LOITER,
            PX4_CUSTOM_SUB_MODE_AUTO_MISSION,
            PX4_CUSTOM_SUB_MODE_AUTO_RTL,
            PX4_CUSTOM_SUB_MODE_AUTO_LAND,
            PX4_CUSTOM_SUB_MODE_AUTO_RTGS,
            PX4_CUSTOM_SUB_MODE_AUTO_FOLLOW_TARGET,
            PX4_CUSTOM_SUB_MODE_AUTO_PRECLAND
        };

        /// <summary>
        /// Classifies a waypoint by its id field, which is passed on as the MAV_CMD number.
        /// </summary>
        public static bool isNavigationCommand(Utilities.Locationwp waypoint)
        {
            return isNavigationCommand(waypoint.id);
        }

        /// <summary>
        /// Determines whether [is navigation command] [the specified command].
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        ///   <c>true</c> if [is navigation command] [the specified command]; otherwise, <c>false</c>.
        /// </returns>
        public static bool isNavigationCommand(ushort command)
        {
            // Unknown commands are never navigation, although they would otherwise fall to the
            // default branch and return true.
            if (isUnknownCommand(command)) return false;
               
            // Only the listed commands are excluded, and any other known command counts as
            // navigation. The list matches the MISSION, ROI and rally cases in getWaypointFrame,
            // so a change to one usually needs the other.
            switch (command)
            {
                case (ushort)MAVLink.MAV_CMD.RETURN_TO_LAUNCH:
                case (ushort)MAVLink.MAV_CMD.DELAY:
                case (ushort)MAVLink.MAV_CMD.DO_JUMP:
                case (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED:
                case (ushort)MAVLink.MAV_CMD.DO_LAND_START:
                case (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION:
                case (ushort)MAVLink.MAV_CMD.DO_DIGICAM_CONTROL:
                case (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST:
                case (ushort)MAVLink.MAV_CMD.SET_CAMERA_MODE:
                case (ushort)MAVLink.MAV_CMD.DO_VTOL_TRANSITION:
                case (ushort)MAVLink.MAV_CMD.RALLY_POINT:
                    return false;
                default:
                    return true;

            }

        }
   

        /// <summary>
        /// Determines whether [is unknown command] [the specified command].
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        ///   <c>true</c> if [is unknown command] [the specified command]; otherwise, <c>false</c>.
        /// </returns>
        public static bool isUnknownCommand(ushort command)
        {
            // Enum.GetName gives the MAV_CMD member name, or null when the number is not a member.
            string commandString = Enum.GetName(typeof(MAVLink.MAV_CMD), command);
            
            // A command counts as known only when an entry keyed by that name is found with a
            // non-empty value. Anything else makes it unknown, which in turn makes
            // isNavigationCommand and isWaypointDrawable return false.
            string commandUnknown = CytaTia.CmdParamName.GetValue()
                                    .FirstOrDefault(x => x.Key == commandString)
                                    .Value;

            if (string.IsNullOrEmpty(commandUnknown))
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether [is waypoint drawable] [the specified command].
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        ///   <c>true</c> if [is waypoint drawable] [the specified command]; otherwise, <c>false</c>.
        /// </returns>
        public static bool isWaypointDrawable(ushort command)
        {
            // Unknown commands are rejected before the range test, so even a number below
            // MAV_CMD.LAST is not drawable unless isUnknownCommand accepts it.
            if (isUnknownCommand(command)) return false;

            // Drawable means known and either below MAV_CMD.LAST, except CONTINUE_AND_CHANGE_ALT
            // and GUIDED_ENABLE, or one of the listed commands, the survey grid and corridor items included.
            if ((command < (ushort)MAVLink.MAV_CMD.LAST
                    && command != (ushort)MAVLink.MAV_CMD.CONTINUE_AND_CHANGE_ALT
                    && command != (ushort)MAVLink.MAV_CMD.GUIDED_ENABLE)
                    || command == (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED
                    || command == (ushort)MAVLink.MAV_CMD.RETURN_TO_LAUNCH
                    || command == (ushort)MAVLink.MAV_CMD.DELAY
                    || command == (ushort)MAVLink.MAV_CMD.DO_VTOL_TRANSITION
                    || command == (ushort)MAVLink.MAV_CMD.DO_LAND_START
                    || command == (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST
                    || command == (ushort)MAVLink.MAV_CMD.DO_DIGICAM_CONTROL
                    || command == (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION
                    || command == (ushort)MAVLink.MAV_CMD.DO_JUMP
                    || command == (ushort)MAVLink.MAV_CMD.DO_SET_ROI
                    || command == (ushort)MAVLink.MAV_CMD.SURVEY_BOX
                    || command == (ushort)MAVLink.MAV_CMD.CORRIDOR_SCAN)
                return true;
            return false;
        }

        /// <summary>
        /// Gets the waypoint frame.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="wp_defined_frame">The wp_defined_frame.</param>
        /// <returns></returns>
        public static MAVLink.MAV_FRAME getWaypointFrame(ushort command, MAVLink.MAV_FRAME wp_defined_frame)
        {
            // Commands in the first group are stored in the MISSION frame, and DO_SET_ROI_LOCATION
            // is forced to GLOBAL. Everything else, RALLY_POINT included, keeps the frame the
            // waypoint already had: DELAY given GLOBAL comes back as MISSION, while an unlisted
            // command comes back unchanged.
            switch (command)
            {
                case (ushort)MAVLink.MAV_CMD.RETURN_TO_LAUNCH:
                case (ushort)MAVLink.MAV_CMD.DELAY:
                case (ushort)MAVLink.MAV_CMD.DO_JUMP:
                case (ushort)MAVLink.MAV_CMD.DO_CHANGE_SPEED:
                case (ushort)MAVLink.MAV_CMD.DO_LAND_START:
                case (ushort)MAVLink.MAV_CMD.DO_DIGICAM_CONTROL:
                case (ushort)MAVLink.MAV_CMD.DO_SET_CAM_TRIGG_DIST:
                case (ushort)MAVLink.MAV_CMD.SET_CAMERA_MODE:
                case (ushort)MAVLink.MAV_CMD.DO_VTOL_TRANSITION:
                    return (MAVLink.MAV_FRAME.MISSION);

                case (ushort)MAVLink.MAV_CMD.DO_SET_ROI_LOCATION:
                    return (MAVLink.MAV_FRAME.GLOBAL);

                case (ushort)MAVLink.MAV_CMD.RALLY_POINT:
                    return wp_defined_frame;
                
                default:
                    return wp_defined_frame;
            }
        }
    }
}
