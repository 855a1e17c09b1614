using System;

namespace PriveVel
{
    public class TemperatureValuesConverter
    {
        private const double VALUE1 = 5000.0;
        private const double VALUE2 = 3435.0;
        private const double VALUE3 = 5110.0;

        /// <summary>
        /// Input must lie between 0 and 4096 exclusive: 4096 divides by zero, larger values give
        /// NaN.
        /// </summary>
        public static double ControllerSamplesToDegrees(double controllerSample)
        {
            double resistance = 1.0 - (controllerSample / 4096.0);

            double tempInKelvin = ((Math.Log((controllerSample / (4096.0 * resistance)) * VALUE3 / VALUE1) / VALUE2) + (1.0 / 298.0));

            double tempInDegree = (1.0 / tempInKelvin) - 273.0;

            return tempInDegree;

        }

        public static double DegreesToControllerSamples(double tempInDegree)
        {
            double VCCkOhm;

            double resistance = (VALUE1) * (Math.Exp(VALUE2 * ((1.0 / (tempInDegree + 273.0)) - (1.0 / 298.0))));

            VCCkOhm = ((3.3) * (resistance)) / (resistance + VALUE3);

            // At 25 degrees: 5000 / 10110 * 4096 ≈ 2025.7; the 3.3 cancels.
            return (VCCkOhm) / (3.3) * (4096);
        }
    }
}
