// Stand-in for the GMap.NET map library: coordinates, projection, providers and the cache.
using System;
using System.Collections.Generic;
using System.IO;
using GMap.NET.MapProviders;

namespace GMap.NET
{
    [Serializable]
    public struct PointLatLng
    {
        public static readonly PointLatLng Empty = new PointLatLng();

        public PointLatLng(double lat, double lng) { Lat = lat; Lng = lng; }

        public double Lat { get; }
        public double Lng { get; }
        /// <summary>
        /// In this stub any point at exactly 0,0 counts as empty, even one built with the
        /// constructor, unlike GMap.NET, where only a default-initialised point such as Empty is
        /// empty.
        /// </summary>
        public bool IsEmpty => Lat == 0 && Lng == 0;

        public static bool operator ==(PointLatLng a, PointLatLng b) => a.Lat == b.Lat && a.Lng == b.Lng;
        public static bool operator !=(PointLatLng a, PointLatLng b) => !(a == b);
        public override bool Equals(object obj) => obj is PointLatLng p && p == this;
        public override int GetHashCode() => Lat.GetHashCode() ^ (Lng.GetHashCode() * 397);
        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{{Lat={0}, Lng={1}}}", Lat, Lng);
    }

    [Serializable]
    public struct GPoint
    {
        public GPoint(long x, long y) { X = x; Y = y; }

        public long X { get; }
        public long Y { get; }

        public static GPoint operator +(GPoint a, GPoint b) => new GPoint(a.X + b.X, a.Y + b.Y);
        public static GPoint operator -(GPoint a, GPoint b) => new GPoint(a.X - b.X, a.Y - b.Y);
        public override string ToString() => "{X=" + X + ", Y=" + Y + "}";
    }

    public enum AccessMode { ServerOnly, ServerAndCache, CacheOnly }

    public enum MouseWheelZoomType { MousePositionAndCenter, MousePositionWithoutCenter, ViewCenter }

    /// <summary>Spherical Web Mercator with 256-pixel tiles.</summary>
    public class MercatorProjection
    {
        public const double EarthRadiusKm = 6378.137;
        const double MaxLatitude = 85.05112878;
        public static readonly MercatorProjection Instance = new MercatorProjection();

        /// <summary>Size of the whole world in pixels at a zoom level.</summary>
        public double WorldSize(double zoom) => 256.0 * Math.Pow(2, zoom);

        public void ToPixel(PointLatLng p, double zoom, out double x, out double y)
        {
            double size = WorldSize(zoom);
            double lat = Math.Max(-MaxLatitude, Math.Min(MaxLatitude, p.Lat));
            double sin = Math.Sin(lat * Math.PI / 180);
            x = (p.Lng + 180) / 360 * size;
            y = (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * size;
        }

        public PointLatLng FromPixel(double x, double y, double zoom)
        {
            double size = WorldSize(zoom);
            double lng = x / size * 360 - 180;
            double n = Math.PI - 2 * Math.PI * y / size;
            double lat = 180 / Math.PI * Math.Atan(Math.Sinh(n));
            return new PointLatLng(lat, lng);
        }

        /// <summary>Great-circle distance in kilometres.</summary>
        public double GetDistance(PointLatLng p1, PointLatLng p2)
        {
            double lat1 = p1.Lat * Math.PI / 180, lat2 = p2.Lat * Math.PI / 180;
            double dLat = lat2 - lat1, dLng = (p2.Lng - p1.Lng) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return EarthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }

    /// <summary>Tiles kept in memory; this stand-in loads none, so it only ever holds what was put in.</summary>
    public class MemoryCache
    {
        readonly Dictionary<string, byte[]> _tiles = new Dictionary<string, byte[]>();
        public int Count { get { lock (_tiles) return _tiles.Count; } }
        public void Clear() { lock (_tiles) _tiles.Clear(); }
    }

    /// <summary>The tile cache on disk, in the folder the map control's CacheLocation names.</summary>
    public class PrimaryCache
    {
        public string Location { get; set; }

        /// <summary>Deletes everything in the cache folder.</summary>
        public void CleanCache()
        {
            if (string.IsNullOrEmpty(Location) || !Directory.Exists(Location)) return;
            foreach (var file in Directory.GetFiles(Location))
                File.Delete(file);
            foreach (var dir in Directory.GetDirectories(Location))
                Directory.Delete(dir, true);
        }
    }

    public class GMaps
    {
        public static GMaps Instance { get; } = new GMaps();

        public AccessMode Mode { get; set; } = AccessMode.ServerAndCache;
        public PrimaryCache PrimaryCache { get; } = new PrimaryCache();
        public MemoryCache MemoryCache { get; } = new MemoryCache();
        public bool CacheOnIdleRead { get; set; }
        public bool BoostCacheEngine { get; set; }
    }
}

namespace GMap.NET.MapProviders
{
    /// <summary>A named tile source; tiles come from outside servers, so none are drawn here.</summary>
    public abstract class GMapProvider
    {
        protected GMapProvider(string name) { Name = name; }
        public string Name { get; }
        public MercatorProjection Projection => MercatorProjection.Instance;
        public override string ToString() => Name;
    }

    public class GoogleHybridMapProvider : GMapProvider
    {
        public static readonly GoogleHybridMapProvider Instance = new GoogleHybridMapProvider();
        GoogleHybridMapProvider() : base("GoogleHybridMap") { }
    }

    public class GoogleTerrainMapProvider : GMapProvider
    {
        public static readonly GoogleTerrainMapProvider Instance = new GoogleTerrainMapProvider();
        GoogleTerrainMapProvider() : base("GoogleTerrainMap") { }
    }

    public class OpenStreetMapProvider : GMapProvider
    {
        public static readonly OpenStreetMapProvider Instance = new OpenStreetMapProvider();
        OpenStreetMapProvider() : base("OpenStreetMap") { }
    }

    public class EmptyProvider : GMapProvider
    {
        public static readonly EmptyProvider Instance = new EmptyProvider();
        EmptyProvider() : base("None") { }
    }

    public class FileSystemMapProvider : GMapProvider
    {
        public FileSystemMapProvider(string folder) : base("FileSystem") { Folder = folder; }
        public string Folder { get; }
    }
}
