/*
 * Holds camera optics (focal length, sensor size, image size in pixels) and overlap percentages,
 * and turns them into ground-coverage figures for a given altitude. Setting CameraPresetName to a
 * new name copies the optics from the matching CameraPreset entry. The overlap percentages stay
 * unchanged by a preset. GetGroundResolution derives GSD, footprint size, view angles, and the
 * trigger distance and line spacing that survey grids use.
 */
using System;
using torsaFen.SeldaTra;

namespace torsaFen.MissionStorage
{
    public class PhotoCamera
    {
        private string _cameraPresetName = "";       

        public float focalLength = (float)55.0;
        public float sensorWidth = (float)35.9;
        public float sensorHeight = (float)24.0;
        public float imageWidth = (float)7360.0;
        public float imageHeight = (float)4912.0;
        public int Overlap = 70;
        public int Sidelap = 70;

        public string CameraPresetName
        {
            get
            {
                return _cameraPresetName;
            }
            set
            {
                // Setting the current name again skips the lookup. Because the name starts as "",
                // assigning "" first loads nothing.
                if (!CameraPresetName.Equals(value))
                {
                    _cameraPresetName = value;
                    CameraPresetData data = CameraPreset.GetInstance().GetPresetByName(_cameraPresetName);
                    focalLength = data.FocusLength;
                    sensorWidth = data.SensorWidth;
                    sensorHeight = data.SensorHeight;
                    imageWidth = data.ImageWidth;
                    imageHeight = data.ImageHeight;
                }
            }
        }

        public GroundResolution GetGroundResolution(double altitude)
        {
            // Only sensor width is passed. The ground height comes from image height times the
            // same per-pixel GSD.
            return GetGroundResolution(sensorWidth, focalLength, imageWidth, imageHeight, altitude); 
        }

        public GroundResolution GetGroundResolution(double senWidth, double focalLength, double imgWidth, double imgHeight, double altitude)
        {
            GroundResolution groundRes = new GroundResolution();

            groundRes.Pix = (senWidth / imgWidth) * 1000;
            groundRes.MP = (imgWidth * imgHeight) / 1000000;
            // With altitude in metres and sensor and focal length in millimetres, GSD comes out in
            // millimetres per pixel. Using the defaults at 100 m: 0.0359*10^7 / (0.055*7360) / 100
            // = 8.869 mm, which gives a GSD_CM of 0.887.
            groundRes.GSD = ((senWidth / 1000) * (altitude * 100000)) / ((focalLength / 1000) * imgWidth) / 100;
            groundRes.GSD_CM = ((senWidth / 1000) * (altitude * 100000)) / ((focalLength / 1000) * imgWidth) / 1000;
            // With the defaults at 100 m, the footprint is 8.869*7360/1000 = 65.27 m wide and
            // 8.869*4912/1000 = 43.56 m high.
            groundRes.GroundResWidth = (groundRes.GSD * imgWidth) / 1000;
            groundRes.GroundResHeight = (groundRes.GSD * imgHeight) / 1000;
            groundRes.FootprintSquareMeter = groundRes.GroundResWidth * groundRes.GroundResHeight;
            // This is the full view angle: twice the asin of the half width over the slant
            // distance. For a 65.27 m width at 100 m, that is 2*18.1 = 36.2°.
            groundRes.ImageAngleAlpha = (2 * Utilities.MathHelper.Degrees(Math.Asin(groundRes.GroundResWidth /2 / Math.Sqrt(Math.Pow(groundRes.GroundResWidth, 2) / 4 + Math.Pow(altitude, 2)))));
            groundRes.ImageAngleBeta = (2 * Utilities.MathHelper.Degrees(Math.Asin(groundRes.GroundResHeight /2 / Math.Sqrt(Math.Pow(groundRes.GroundResHeight, 2) / 4 + Math.Pow(altitude, 2)))));
            groundRes.SidelapDistance = Sidelap;
            groundRes.OverlapDistance = Overlap; 
            // Forward overlap is applied along the image height. At 70% with the defaults this
            // gives 0.3*43.56 = 13.07 m between triggers.
            groundRes.TriggerDistance = (1 - ((groundRes.OverlapDistance * 0.01))) * groundRes.GroundResHeight;
            // Sidelap is applied across the image width, giving 0.3*65.27 = 19.58 m between lines.
            groundRes.Spacing = (1 - ((groundRes.SidelapDistance * 0.01))) * groundRes.GroundResWidth;

            return groundRes;
        }
    }
}
