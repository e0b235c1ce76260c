using System;
using System.Windows.Forms;
using Utilities;

namespace torsaFen.Forms.CustomControls.MissionElementUi
{
    /// <summary>
    /// The altitude rows shared by the waypoint editors. The last control returned is the altitude row, holding
    /// the item's altitude in metres as the autopilot stores it; onChanged runs when the user edits it.
    /// </summary>
    public static class SingleRowAltitudeControl
    {
        public static Control[] GenerateControls(int[] waypointIds, Locationwp wp, Action onChanged)
        {
            string frame = wp.frame == (byte)MAVLink.MAV_FRAME.GLOBAL ? "AMSL" : "relative";
            var altitudeRow = new SingleRowTextBox("Altitude (m, " + frame + "):", wp.alt, -1000f, 20000f, 1f);
            altitudeRow.OnValueChanged += (sender, e) => onChanged();
            return new Control[] { altitudeRow };
        }
    }
}
