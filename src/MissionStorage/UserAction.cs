/*
 * Records one user edit to a waypoint, pairing its state before and after the edit; the only
 * action type is a position change.
 */
using Newtonsoft.Json;
using Utilities;

namespace torsaFen.MissionStorage
{
    public enum USER_ACTION_TYPE
    {
        MODIFIED_POSITION,
    }
    public struct UserAction
    {
        public USER_ACTION_TYPE type;
        public int waypointID;
        public Locationwp prevWaypointState;
        public Locationwp newWaypointState;
    }
}
