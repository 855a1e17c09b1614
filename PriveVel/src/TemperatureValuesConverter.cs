/*
 * Converts between a controller sample on a 0–4096 scale and degrees for an NTC thermistor (Beta
 * 3435, 5000 ohms at 25 degrees) read through a 5110-ohm divider; the two methods are exact
 * inverses, and both use 273 as the kelvin offset.
 */
using System;

namespace PriveVel
{
    public class TemperatureValuesConverter
    {
        private const double R1_OHMS = 5000.0;
        private const double NTC_BETA = 3435.0;
        private const double R2_OHMS = 5110.0;

        /// <summary>
        /// Input must lie between 0 and 4096 exclusive: 4096 divides by zero, larger values give
        /// NaN.
        /// </summary>
        public static double ControllerSamplesToDegrees(double controllerSample)
        {
            double remainder = 1.0 - (controllerSample / 4096.0);

            // Holds 1/T in kelvin: the sample gives a resistance of 5110*s/(4096-s); its log
            // against 5000, divided by Beta, plus 1/298 gives that value.
            double tempInKelvin = ((Math.Log((controllerSample / (4096.0 * remainder)) * R2_OHMS / R1_OHMS) / NTC_BETA) + (1.0 / 298.0));

            double tempInDegree = (1.0 / tempInKelvin) - 273.0;

            return tempInDegree;

        }

        public static double DegreesToControllerSamples(double tempInDegree)
        {
            double voltage;

            double resistance = (R1_OHMS) * (Math.Exp(NTC_BETA * ((1.0 / (tempInDegree + 273.0)) - (1.0 / 298.0))));

            voltage = ((3.3) * (resistance)) / (resistance + R2_OHMS);

            // At 25 degrees: 5000 / 10110 * 4096 ≈ 2025.7; the 3.3 cancels.
            return (voltage) / (3.3) * (4096);
        }
    }
}
