/*
 * Wraps a single location watcher that starts on the first GetInstance. Each read of GetLocation
 * returns its latest position, or PointLatLng.Empty while that position is unknown.
 */
using System.Device.Location;
using GMap.NET;

namespace torsaFen.Maps
{
    /// <summary>This computer's position from the machine's location service; Empty until it knows one.</summary>
    public class Geolocation
    {
        static Geolocation _instance;
        readonly GeoCoordinateWatcher _watcher = new GeoCoordinateWatcher();

        Geolocation()
        {
            _watcher.Start();
        }

        /// <summary>
        /// The instance is created lazily on the first call and reused after that.
        /// </summary>
        public static Geolocation GetInstance() => _instance ?? (_instance = new Geolocation());

        public PointLatLng GetLocation
        {
            get
            {
                var location = _watcher.Position.Location;
                return location.IsUnknown ? PointLatLng.Empty : new PointLatLng(location.Latitude, location.Longitude);
            }
        }
    }
}
