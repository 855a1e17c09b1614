using System;

namespace PriveVel
{
   public class TemperatureValuesConverter
    {
       private const double VALUE1 = 5000.0;
       private const double VALUE2 = 3435.0;
       private const double VALUE3 = 5110.0;

       /// <summary>
       /// Inputs must lie strictly between 0 and 4096. At 4096 the remainder is zero and the ratio
       /// becomes infinite. At 0 or below, the log is infinite or NaN, so the result is not a
       /// temperature.
       /// </summary>
       public static double ControllerSamplesToDegrees(double controllerSample)
       {
           double ret;
           double remainder = 1.0 - controllerSample / 4096.0;
           double resistanceRatio = controllerSample / (4096.0 * remainder);
           double logRatio = Math.Log(resistanceRatio * VALUE3 / VALUE1);
           double inverseKelvin = logRatio / VALUE2 + 0.003355704697986577;
           ret = 1.0 / inverseKelvin - 273.0;

           return ret;
       }


       public static double DegreesToControllerSamples(double tempInDegree)
       {
           double ret;

           // Temperatures at or near -273 make the reciprocal blow up. Keep inputs well above it.
           double resistance = VALUE1 * Math.Exp(VALUE2 * (1.0 / (tempInDegree + 273.0) - 0.003355704697986577));
           double voltage = 3.3 * resistance / (resistance + VALUE3);
           // The 3.3 cancels out, so samples depend only on the divider ratio.
           double samples = voltage / 3.3 * 4096.0;
           ret = samples;
          
           return ret;
       }


    }
}
