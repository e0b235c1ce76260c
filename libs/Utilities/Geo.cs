using System;
using System.Globalization;
using GMap.NET;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace Utilities
{
    /// <summary>A position with altitude (metres). Equality is by reference.</summary>
    public class PointLatLngAlt
    {
        const double EarthRadius = 6371000.0;

        public static PointLatLngAlt Zero => new PointLatLngAlt();

        public PointLatLngAlt() { }

        public PointLatLngAlt(double lat, double lng, double alt = 0)
        {
            Lat = lat;
            Lng = lng;
            Alt = alt;
        }

        public PointLatLngAlt(PointLatLng point) : this(point.Lat, point.Lng) { }

        public PointLatLngAlt(Locationwp wp) : this(wp.lat, wp.lng, wp.alt) { }

        public double Lat { get; set; }
        public double Lng { get; set; }
        public double Alt { get; set; }
        /// <summary>The role of a grid point: "S" start, "M" middle, "E" end, "SM"/"ME" around the turns.</summary>
        public string Tag { get; set; }

        public static implicit operator PointLatLng(PointLatLngAlt p) => new PointLatLng(p.Lat, p.Lng);
        public static implicit operator PointLatLngAlt(PointLatLng p) => new PointLatLngAlt(p);

        public PointLatLng ToPointLatLng() => this;

        /// <summary>Great-circle distance in metres.</summary>
        public double GetDistance(PointLatLngAlt p2)
        {
            double lat1 = Lat * MathHelper.deg2rad, lat2 = p2.Lat * MathHelper.deg2rad;
            double dLat = lat2 - lat1, dLng = (p2.Lng - Lng) * MathHelper.deg2rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return EarthRadius * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>Initial bearing to p2 in degrees, 0 to 360.</summary>
        public double GetBearing(PointLatLngAlt p2)
        {
            double lat1 = Lat * MathHelper.deg2rad, lat2 = p2.Lat * MathHelper.deg2rad;
            double dLng = (p2.Lng - Lng) * MathHelper.deg2rad;
            double y = Math.Sin(dLng) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLng);
            return (Math.Atan2(y, x) * MathHelper.rad2deg + 360) % 360;
        }

        /// <summary>The point at a distance (metres) along a bearing (degrees), at this altitude.</summary>
        public PointLatLngAlt newpos(double bearing, double distance)
        {
            double lat1 = Lat * MathHelper.deg2rad, lng1 = Lng * MathHelper.deg2rad;
            double brng = bearing * MathHelper.deg2rad, d = distance / EarthRadius;
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(d) + Math.Cos(lat1) * Math.Sin(d) * Math.Cos(brng));
            double lng2 = lng1 + Math.Atan2(Math.Sin(brng) * Math.Sin(d) * Math.Cos(lat1), Math.Cos(d) - Math.Sin(lat1) * Math.Sin(lat2));
            return new PointLatLngAlt(lat2 * MathHelper.rad2deg, (lng2 * MathHelper.rad2deg + 540) % 360 - 180, Alt);
        }

        /// <summary>The point offset by metres to the east and to the north.</summary>
        public PointLatLngAlt gps_offset(double east, double north)
        {
            double dLat = north / EarthRadius;
            double dLng = east / (EarthRadius * Math.Cos(Lat * MathHelper.deg2rad));
            return new PointLatLngAlt(Lat + dLat * MathHelper.rad2deg, Lng + dLng * MathHelper.rad2deg, Alt);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", Lat, Lng, Alt);
    }

    /// <summary>One mission item as the autopilot stores it.</summary>
    public struct Locationwp
    {
        public ushort id;
        public byte frame;
        public float p1;
        public float p2;
        public float p3;
        public float p4;
        public double lat;
        public double lng;
        public float alt;

        /// <summary>Sets the position, command and frame and returns the result as a new value.</summary>
        public Locationwp Set(double lat, double lng, double alt, ushort id, byte frame = 0)
        {
            this.lat = lat;
            this.lng = lng;
            this.alt = (float)alt;
            this.id = id;
            this.frame = frame;
            return this;
        }

        public PointLatLngAlt toLatLonAlt() => new PointLatLngAlt(lat, lng, alt);
    }

    /// <summary>A UTM position; a negative zone is on the southern hemisphere.</summary>
    public class utmpos
    {
        public utmpos(double x, double y, int zone)
        {
            this.x = x;
            this.y = y;
            this.zone = zone;
        }

        public double x;
        public double y;
        public int zone;

        public PointLatLngAlt ToLLA()
        {
            var utm = ProjectedCoordinateSystem.WGS84_UTM(Math.Abs(zone), zone >= 0);
            var trans = new CoordinateTransformationFactory().CreateFromCoordinateSystems(utm, GeographicCoordinateSystem.WGS84);
            double[] lla = trans.MathTransform.Transform(new[] { x, y });
            return new PointLatLngAlt(lla[1], lla[0]);
        }
    }
}
