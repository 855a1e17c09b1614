using System;
using System.Linq;

namespace PriveVel
{
	/// <summary>
	/// Converts between raw temperature sensor samples, on a 4096-count full scale, and degrees
	/// Celsius using the NTC Beta equation around 298 K.
	/// </summary>
	public class FenreRelTemperatureConverter
	{
		//	These values depend on the system as a whole, not on the controller.
		private const double R1_OHMS	 = 5000.0f;	// Resistor number 1 in Ohms (provides the bias current for the NTC)
		private const double NTC_BETA	 = 3435.0f;	// NTC's Beta coefficient
		private const double R2_OHMS	 = 5110.0f;	// Resistor number 2 in Ohms (provides the bias voltage for the ADC)

		// Conversion from controller sensor samples to Degrees.
		/// <summary>
		/// Convert the controller samples into the corresponding temperature in degrees Celsius from assuming a NTC
		/// sensor that has a Beta coefficient of 3435.  Only applicable to certain temperature ranges.
		/// </summary>
		/// <param name="controllerSample">Unsigned 32bit controller samples.</param>
		/// <returns>temperature in Celsius</returns>
		public static double ControllerSamplesToDegrees(double controllerSample)
		{
			double tempInDegree;

			// Example: sample 2048 gives scaleFactor 0.5, rsense 1.0 and logarithm ln(5110/5000),
			// so the result is about 24.4 °C. A sample of 4096 or more makes scaleFactor zero
			// or negative, and a sample of 0 takes the log of zero.
			double scaleFactor = (1 - (controllerSample / 4096.0f));
			double rsense = controllerSample / (4096 * scaleFactor);
			double logarithm = Math.Log(rsense * R2_OHMS / R1_OHMS);
			double tempInKelvin = (logarithm / NTC_BETA) + (1.0 / 298.0);
			tempInDegree = (1.0 / tempInKelvin) - 273.0f;

			return tempInDegree;
		}

		// Conversion from Degrees to controller samples.
		/// <summary>
		/// Convert a temperature in degrees Celsius into the corresponding controller samples for the system. Only valid in
		/// the range of approximately -50 | 70.
		/// The temperature is converted to the Kelvin scale then the controller sample that this corresponds to is calculated.
		/// </summary>
		/// <param name="tempInDegree">Temperature in degrees Celsius</param>
		/// <returns>returns the assoeciated controller samples</returns>
		public static double DegreesToControllerSamples(double tempInDegree)
		{
			//	Calculate conditioned NTC voltage.
			double output1 = R1_OHMS * Math.Exp(NTC_BETA * ((1 / (tempInDegree + 273.0f)) - (1 / (double)(298.0f))));

			//	Calculate ADC input voltage.
			double output2 = 3.3 * output1 / (output1 + R2_OHMS);

			//	Calculate controller samples out of this input voltage.
			return (output2 / 3.3) * 4096.0f;
		}
	
	}
}
