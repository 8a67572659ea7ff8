/*
 * A latitude and longitude pair in degrees that serializes to JSON as Lat and Lon and measures
 * great-circle distance to another point in nautical miles. The point 0,0 is also the empty value,
 * returned by Zero and by default(WorldPoint), and IsZero tests for it.
 */
using Newtonsoft.Json;
using System;

namespace BelnoBex.FlightSimulation.FsAtcChatter.Common
{
    [Serializable]
    public struct WorldPoint
    {
        private const double EARTH_RADIUS_NM = 3437.670013352;
        /// <summary>
        /// Multiplier that converts degrees to radians, used by DegreesToRadians.
        /// </summary>
        private const double PI_OVER_ONE_EIGHTY = 0.0174532925;

        public double Lat { get; set; }
        public double Lon { get; set; }

        /// <summary>
        /// Only exactly 0,0 counts as zero. Both flags are derived from Lat and Lon, so they are
        /// left out of JSON.
        /// </summary>
        [JsonIgnore]
        public bool IsNonZero { get { return Lat != 0 || Lon != 0; } }
        [JsonIgnore]
        public bool IsZero { get { return !IsNonZero; } }

        public static WorldPoint Zero { get { return new WorldPoint(); } }

        public WorldPoint(double lat, double lon) : this()
        {
            Lat = lat;
            Lon = lon;
        }

        public double GreatCircleDistanceTo(WorldPoint point)
        {
            // Passes longitude before latitude to match the private helper's parameter order.
            return GreatCircleDistance(Lon, Lat, point.Lon, point.Lat);
        }

        public override string ToString()
        {
            return $"{Lat}, {Lon}";
        }

        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            return ((WorldPoint)obj).Lat == this.Lat && ((WorldPoint)obj).Lon == this.Lon;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private static double GreatCircleDistance(double lon1, double lat1, double lon2, double lat2)
        {
            double lat1Rad = DegreesToRadians(lat1);
            double lon1Rad = DegreesToRadians(lon1);
            double lat2Rad = DegreesToRadians(lat2);
            double lon2Rad = DegreesToRadians(lon2);

            double lonDiff = lon2Rad - lon1Rad;
            double latDiff = lat2Rad - lat1Rad;

            // Haversine formula: a is the squared half-chord between the two points, and c is the
            // central angle in radians, so multiplying c by the radius in nautical miles gives the
            // distance. For example, one degree of latitude along a meridian gives c ≈ 0.01745, or
            // about 60 nm.
            double a = Math.Pow(Math.Sin(latDiff / 2), 2) + Math.Cos(lat1Rad) * Math.Cos(lat2Rad) * Math.Pow(Math.Sin(lonDiff / 2), 2);
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return EARTH_RADIUS_NM * c;
        }

        public static double DegreesToRadians(double degrees)
        {
            return degrees * PI_OVER_ONE_EIGHTY;
        }
    }
}
