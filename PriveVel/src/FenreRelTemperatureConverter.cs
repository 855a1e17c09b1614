using System;

namespace PriveVel
{
    public class FenreRelTemperatureConverter
    {
        private const double R1_OHMS = 5000;

        private const double NTC_BETA = 3435;

        private const double R2_OHMS = 5110;

        /// <summary>
        /// Converts from Controller Samples to temperature in Degrees.
        /// </summary>
        /// <param name="controllerSample">Number in controller samples to be
        /// converted to degrees</param>
        /// <returns>Temperature in degrees</returns>
        public static double ControllerSamplesToDegrees( double controllerSample )
        {
            // Input must lie strictly between 0 and 4096, otherwise the result is -273 or NaN.
            // Example: 2048 makes vr 0.5 and the log ln(5110 / 5000), giving about 24.4.
            double vr = 1 - controllerSample / 4096;
            double vl = Math.Log(controllerSample / (4096 * vr) * R2_OHMS / R1_OHMS) / NTC_BETA + 1.0 / (25+273);
            return (1 / vl) - 273;
        }

        /// <summary>
        /// Converts from Temperature in Degrees to Controller Samples.
        /// </summary>
        /// <param name="tempInDegree">Temperature in degrees to be
        /// converted to controller samples</param>
        /// <returns>Temperature in controller samples</returns>
        public static double DegreesToControllerSamples( double tempInDegree )
        {
            // Example: 25 makes the exponent 0, so res is 5000 and the result is 5000/10110*4096,
            // about 2026.
            double res = R1_OHMS * Math.Exp(NTC_BETA * ((1 / (tempInDegree + 273))- 1.0/(25 + 273)));
            return 3.3 * res / (res + R2_OHMS) / 3.3 * 4096;
        }
    }
}
