// Stand-in for System.Device.Location (the Windows location service), which Mono does not have. This machine has
// no location sensor: the watcher reports the position set in the environment variable GCS_LOCATION
// ("latitude,longitude", invariant culture) and Unknown without it.
using System.Globalization;

namespace System.Device.Location
{
    public class GeoCoordinate
    {
        public static readonly GeoCoordinate Unknown = new GeoCoordinate(double.NaN, double.NaN);

        /// <summary>
        /// Unlike System.Device, which throws ArgumentOutOfRangeException for a latitude outside
        /// ±90 or a longitude outside ±180, this stub stores any value.
        /// </summary>
        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
        public bool IsUnknown => double.IsNaN(Latitude) || double.IsNaN(Longitude);
    }

    public class GeoPosition<T>
    {
        public GeoPosition(DateTimeOffset timestamp, T location)
        {
            Timestamp = timestamp;
            Location = location;
        }

        public DateTimeOffset Timestamp { get; }
        public T Location { get; }
    }

    public enum GeoPositionStatus { Ready, Initializing, NoData, Disabled }

    public class GeoCoordinateWatcher : IDisposable
    {
        public GeoPositionStatus Status { get; private set; } = GeoPositionStatus.Disabled;

        public void Start()
        {
            Status = Read().IsUnknown ? GeoPositionStatus.NoData : GeoPositionStatus.Ready;
        }

        public void Stop()
        {
            Status = GeoPositionStatus.Disabled;
        }

        /// <summary>
        /// Each read parses GCS_LOCATION anew; unlike System.Device, this stub raises no
        /// PositionChanged or StatusChanged events.
        /// </summary>
        public GeoPosition<GeoCoordinate> Position =>
            new GeoPosition<GeoCoordinate>(DateTimeOffset.Now, Status == GeoPositionStatus.Disabled ? GeoCoordinate.Unknown : Read());

        static GeoCoordinate Read()
        {
            string[] parts = (Environment.GetEnvironmentVariable("GCS_LOCATION") ?? "").Split(',');
            double lat, lng;
            if (parts.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lng))
                return new GeoCoordinate(lat, lng);
            return GeoCoordinate.Unknown;
        }

        public void Dispose() => Stop();
    }
}
