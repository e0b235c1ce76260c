/*
 * Property-only classes that Newtonsoft.Json maps to and from a plan file. QGPlan is the root and
 * holds a geofence of polygons and circles, a mission and rally points. The mission holds a list
 * of items, and each item can also carry camera and grid settings. Property names are used as the
 * JSON keys, so renaming a property changes the key it reads and writes. The one exception is
 * QGMissionItem._params, whose key is set by an attribute. Coordinates and parameters are mostly
 * kept as strings or string lists, so those values pass through without numeric parsing here.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace torsaFen.CytaTia.MissionFile
{
    class QGPlan
    {
        public string fileType { get; set; }
        public QGGeofence geoFence { get; set; }
        public string groundStation { get; set; }
        public QGMission mission { get; set; }
        public int version { get; set; }
        public QGRallyPoints rallyPoints { get; set; }
    }

    class QGGeofence
    {
        public List<QGGeofencePolygon> polygons { get; set; }
        public List<QGGeofenceCircle> circles { get; set; } 
    }

    class QGGeofencePolygon
    {
        /// <summary>
        /// Each inner list is one polygon vertex, held as strings.
        /// </summary>
        public List<List<string>> polygon { get; set; }
        public bool exclusion { get; set; }
        public string name { get; set; }
    }

    class QGGeofenceCircle
    {
        public List<string> _params { get; set; }
        public bool exclusion { get; set; }
        public string name { get; set; }
    }

    class QGRallyPoints
    {
        public int version { get; set; } 
        public List<QGRallyPoint> points { get; set; }
    }

    class QGRallyPoint
    {
        public float[] point { get; set; }
    }

    class QGMission
    {
        public int cruiseSpeed { get; set; }
        public int firmwareType { get; set; }
        public int hoverSpeed { get; set; }
        public List<QGMissionItem> items { get; set; }
        public List<string> plannedHomePosition { get; set; }
        public int vehicleType { get; set; }
        public int version { get; set; }
    }

    internal class QGMissionItem
    {
        public bool autoContinue { get; set; }
        public int command { get; set; }
        public int doJumpId { get; set; }
        public int frame { get; set; }
        /// <summary>
        /// params is a C# keyword and can't be a plain identifier, so the property has a leading
        /// underscore and this attribute keeps its JSON key as "params".
        /// </summary>
        [JsonProperty(PropertyName = "params")]
        public List<string> _params { get; set; }
        public string type { get; set; }

        /// <summary>
        /// These members share one class with the simple-item fields above, so every JSON item
        /// deserializes into the same type whatever its kind. Members absent from the JSON keep
        /// their defaults: null, 0 or false.
        /// </summary>
        public QGCameraSetting camera { get; set; }
        public float cameraTriggerDistance { get; set; }
        public bool cameraTriggerInTurnaround { get; set; }
        public string complexItemType { get; set; }
        public bool fixedValueIsAltitude { get; set; }
        public QGGrid grid { get; set; }
        public bool hoverAndCapture { get; set; }
        public bool manualGrid { get; set; }
        public List<List<string>> polygon { get; set; }
        public bool refly90Degrees { get; set; }
        public int version { get; set; }
    }

    class QGCameraSetting
    {
        public int focalLength { get; set; }
        public int imageFrontalOverlap { get; set; }
        public int imageSideOverlap { get; set; }
        public string name { get; set; }
        public int resolutionHeight { get; set; }
        public int resolutionWidth { get; set; }
        public float sensorHeight { get; set; }
        public float sensorWidth { get; set; }
    }

    class QGGrid
    {
        public float altitude { get; set; }
        public float altitude2 { get; set; }
        public int angle { get; set; }
        public int entryLocation { get; set; }
        public bool relativeAltitude { get; set; }
        public float spacing { get; set; }
        public float width { get; set; }
        public int turnAroundDistance { get; set; }
        public bool isGrid { get; set; }
        public bool doCrossPattern { get; set; }
        public int laneSeparation { get; set; }
    }
}
