/*
 * Turns a distance in meters into a short label such as "1.5 km" or "250 ft". StringFromDistance
 * picks the unit from DistanceUnitSystem and the size of the value, and formats the number with
 * NumberFormat. When IncludePreposition is set, it puts the translated "at_x_distance_preposition"
 * text in front.
 */
using i18nNet;

namespace Mirivan.Mobile.Toolkit
{
    public class CVDistanceFormatter
    {
        /// <summary>
        /// A value other than Metric or Imperial leaves both parts null, so the result is only the
        /// separating space.
        /// </summary>
        public CVDistanceUnitSystem DistanceUnitSystem { get; set; }
        /// <summary>
        /// Passed to double.ToString, so rounding and the decimal separator follow the current
        /// culture; "0.#" keeps at most one decimal.
        /// </summary>
        public string NumberFormat { get; set; }
        public bool IncludePreposition { get; set; }

        static readonly double MetersToKilometersCoefficient = 1E-3;
        static readonly double MetersToFeetCoefficient = 3.28083990;
        static readonly double MetersToYardsCoefficient = 1.09361330;
        static readonly double MetersToMilesCoefficient = 0.000621371192;

        /// <summary>
        /// These instances are shared and their properties are settable, so changing one changes
        /// the output for every caller.
        /// </summary>
        public static readonly CVDistanceFormatter DefaultMetricFormatter = new CVDistanceFormatter (CVDistanceUnitSystem.Metric, "0.#", false);
        /// <summary>
        /// The constructor gets false and the object initializer then sets IncludePreposition to
        /// true.
        /// </summary>
        public static readonly CVDistanceFormatter DefaultMetricWithPrepositionFormatter = new CVDistanceFormatter (CVDistanceUnitSystem.Metric, "0.#", false) {
            IncludePreposition = true
        };

        public CVDistanceFormatter (CVDistanceUnitSystem unitSystem = CVDistanceUnitSystem.Metric,
                                   string numberFormat = "0.#", bool includePreposition = false)
        {
            DistanceUnitSystem = unitSystem;
            NumberFormat = numberFormat;
            IncludePreposition = includePreposition;
        }
        
        public string StringFromDistance (double distance)
        {
            string distanceString = null;
            string unitString = null;

            switch (DistanceUnitSystem) {
                case CVDistanceUnitSystem.Metric:
                    double currentMeters = distance;
                    double currentKilometers = distance * MetersToKilometersCoefficient;
                    // Kilometers start at 1000 m: 1500 m gives "1.5 km" with "0.#", while 999 m
                    // stays "999 m".
                    if (currentKilometers >= 1)
                    {
                        distanceString = currentKilometers.ToString (NumberFormat);
                        unitString = "km";
                    }
                    else
                    {
                        distanceString = currentMeters.ToString (NumberFormat);
                        unitString = "m";
                    }
                    break;
                case CVDistanceUnitSystem.Imperial:
                    double currentFeet = distance * MetersToFeetCoefficient;
                    double currentYards = distance * MetersToYardsCoefficient;
                    double currentMiles = distance * MetersToMilesCoefficient;

                    // Feet are used below 300 ft (about 91.4 m) and yards below 500 yd (about
                    // 457.2 m); anything longer is in miles. For example, 200 m is about 218.7 yd
                    // and prints as "218.7 yds".
                    if (currentFeet < 300)
                    {
                        distanceString = currentFeet.ToString (NumberFormat);
                        unitString = "ft";
                    }
                    else if (currentYards < 500)
                    {
                        distanceString = currentYards.ToString (NumberFormat);
                        unitString = "yds";
                    } 
                    else
                    {
                        distanceString = currentMiles.ToString (NumberFormat);
                        // The singular form is used only for values strictly between 1 and 1.1
                        // miles.
                        unitString = (currentMiles > 1 && currentMiles < 1.1) ? "mile" : "miles";
                    }
                    break;
            }

            string finalString = null;

            if (IncludePreposition) 
            {
                finalString = string.Format ("{0} {1} {2}", "at_x_distance_preposition".Translate (), distanceString, unitString);
            }
            else
            {
                finalString = string.Format ("{0} {1}", distanceString, unitString);
            }

            return finalString;
        }
    }
}
