/*
 * Shows a temperature reading as a whole number of degrees and colours it. The rule used depends
 * on the controller's product type.
 */
using System.Windows.Media;
using PriveVel;

namespace VelraZo.Messages {
    public class PwrTemp : MessageHandler {

        public PwrTemp(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            double value;
            double.TryParse(message, out value);
            // For product type 1, the value goes through ControllerSamplesToDegrees and fixed
            // bounds apply: from 75 orange, from 85 red, and below 75 unchanged.
            if (FenreRelControllerIdentityContainer.Instance.ProductType == 1) {
                double tempInCelsius = TemperatureValuesConverter.ControllerSamplesToDegrees(value);
                // The int cast drops the fraction toward zero, so 84.9 shows "84" while the colour
                // is still judged on 84.9.
                textBoxData = ((int)tempInCelsius).ToString();

                if (tempInCelsius >= 60 && tempInCelsius < 75) {
                }
                else if (tempInCelsius >= 75 && tempInCelsius < 85) {
                    forground = Brushes.Orange;
                }
                else if (tempInCelsius >= 85) {
                    forground = Brushes.Red;
                }
            }
            else {
                double tempInCelsius = value;
                textBoxData = ((int)tempInCelsius).ToString();
                // Other products send degrees directly, and the bounds follow MaxPwrTemp. With a
                // MaxPwrTemp of 100, above 95 is red, above 85 is orange, and 85 or less is
                // unchanged.
                if (tempInCelsius > messageHandlerFunInputs.MaxPwrTemp - 5) {
                    forground = Brushes.Red;
                }
                else if (tempInCelsius > messageHandlerFunInputs.MaxPwrTemp - 15 ) {
                    forground = Brushes.Orange;
                }
                else if (tempInCelsius > messageHandlerFunInputs.MaxPwrTemp - 25 ) {
                }
            }
        }
    }
}
