using Newtonsoft.Json;
using static MAVLink;

namespace torsaFen.MissionStorage
{
    /// <summary>
    /// Derived camera and ground figures for a survey grid; GSD_CM is the GSD shown in the editor.
    /// </summary>
    public struct GroundResolution
    {
        public double Pix;          // amount of pixels in one bearing
        public double MP;           // one mp resolution in meters
        public double GSD;          // ground sampling distance
        public double GSD_CM;       // ground sampling distance, cm
        public double GroundResWidth;          // ground resolution
        public double GroundResHeight;          // ground resolution
        public double FootprintSquareMeter;          // 1 photoframe surface square
        public double ImageAngleAlpha;     // width view angle camera
        public double ImageAngleBeta;      // height view angle camera
        public double OverlapDistance;
        public double SidelapDistance;

        /// <summary>
        /// Derived trigger distance and lane spacing for the current camera settings.
        /// </summary>
        public double TriggerDistance;
        public double Spacing;
    }
}
