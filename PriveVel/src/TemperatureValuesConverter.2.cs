/*
 * Converts between 12-bit controller sample counts (0–4096) and degrees with a Beta-equation
 * thermistor model. The reference is 298 K, and 0.003355704697986577 equals 1/298. Both methods
 * use 273, so each is the exact algebraic inverse of the other.
 */
using System;

namespace PriveVel
{
   public class TemperatureValuesConverter
    {
       private const double R1_OHMS = 5000.0;
       private const double NTC_BETA = 3435.0;
       private const double R2_OHMS = 5110.0;

       public static double ControllerSamplesToDegrees(double controllerSample)
       {
           double remainder = 1.0 - controllerSample / 4096.0;
           // Simplifies to s/(4096 - s), the thermistor-to-R2 resistance ratio. For 2048 it is 1,
           // which gives log(5110/5000) and about 24.4 degrees.
           double resistanceRatio = controllerSample / (4096.0 * remainder);
           double logRatio = Math.Log(resistanceRatio * R2_OHMS / R1_OHMS);
           double inverseKelvin = logRatio / NTC_BETA + 0.003355704697986577;
           return 1.0 / inverseKelvin - 273.0;
       }


       public static double DegreesToControllerSamples(double tempInDegree)
       {
           double resistance = R1_OHMS * Math.Exp(NTC_BETA * (1.0 / (tempInDegree + 273.0) - 0.003355704697986577));
           double voltage = 3.3 * resistance / (resistance + R2_OHMS);
           double samples = voltage / 3.3 * 4096.0;
           return samples;
       }


    }
}
