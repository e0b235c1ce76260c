/*
 * Converts between the units the autopilot uses and the units shown to the user, using one switch
 * between metric and imperial. In metric mode every multiplier is 1 and values pass through
 * unchanged. In imperial mode distance and altitude are shown in feet, speed in knots and
 * temperature in °F. Each ToDisplay method has a ToAp method that divides by the same multiplier,
 * except temperature, which converts only one way.
 */
namespace Utilities
{
    public enum UNITS_TYPE
    {
        METRIC,
        IMPERIAL
    }

    /// <summary>
    /// Converts between the autopilot's units (metres, m/s, °C) and the units shown to the user.
    /// </summary>
    public class UnitsConverter
    {
        /// <summary>
        /// In imperial mode, 100 m is shown as 328.08 ft.
        /// </summary>
        const double FeetPerMetre = 3.2808399;
        /// <summary>
        /// In imperial mode, 10 m/s is shown as about 19.44 kn.
        /// </summary>
        const double KnotsPerMps = 1.94384449;

        public UnitsConverter()
        {
            // A new converter starts in metric mode until Initialize is called with another type.
            Initialize(UNITS_TYPE.METRIC);
        }

        public void Initialize(UNITS_TYPE type)
        {
            GetUnitsType = type;
        }

        public UNITS_TYPE GetUnitsType { get; private set; }

        bool Imperial => GetUnitsType == UNITS_TYPE.IMPERIAL;

        /// <summary>Display units per metre of distance.</summary>
        public double GetDistanceMultiplier => Imperial ? FeetPerMetre : 1.0;
        double SpeedMultiplier => Imperial ? KnotsPerMps : 1.0;

        public string GetDistanceUnits => Imperial ? "ft" : "m";
        public string GetAltitudeUnits => Imperial ? "ft" : "m";
        public string GetSpeedUnits => Imperial ? "kn" : "m/s";
        public string GetTemperatureUnits => Imperial ? "°F" : "°C";

        public double DistanceToDisplayUnits(double metres) => metres * GetDistanceMultiplier;
        /// <summary>
        /// Dividing by the same multiplier undoes DistanceToDisplayUnits, so 328.08 ft gives back
        /// 100 m.
        /// </summary>
        public double DistanceToApUnits(double display) => display / GetDistanceMultiplier;
        public double AltitudeToDisplayUnits(double metres) => metres * GetDistanceMultiplier;
        public double AltitudeToApUnits(double display) => display / GetDistanceMultiplier;
        public double SpeedToDisplayUnits(double mps) => mps * SpeedMultiplier;
        public double SpeedToApUnits(double display) => display / SpeedMultiplier;
        /// <summary>
        /// The Fahrenheit formula includes an offset, so it is not a plain multiplier; for example,
        /// 100 °C gives 100 × 9 / 5 + 32 = 212 °F.
        /// </summary>
        public double TemperatureToDisplayUnits(double celsius) => Imperial ? celsius * 9 / 5 + 32 : celsius;
    }
}
