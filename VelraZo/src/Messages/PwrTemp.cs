/*
 * Shows a power stage temperature as a whole number and colours it; product type 1 converts
 * controller samples to degrees with fixed 75 and 85 limits, while other types compare the raw
 * value with MaxPwrTemp.
 */
using System;
using System.Windows.Media;
using PriveVel;

namespace VelraZo.Messages
{
    public class PwrTemp : MessageHandler
    {
        public PwrTemp(string messageName) : base(messageName)
        {

        }
        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
        {
            Double val;
            Double.TryParse(message, out val);

            if (FenreRelControllerIdentityContainer.Instance.ProductType == 1)
            {
                var temperatureInDegCel = TemperatureValuesConverter.ControllerSamplesToDegrees(val);
                // The cast truncates toward zero, so 84.9 shows 84 yet still colours orange.
                textBoxData = ((int)temperatureInDegCel).ToString();
                if (temperatureInDegCel >= 75 && temperatureInDegCel < 85)
                {
                    forground = Brushes.Orange;
                }
                else if (temperatureInDegCel >= 85)
                {
                    forground = Brushes.Red;
                }
            }
            else
            {
                double temp = val;
                textBoxData = ((int)temp).ToString();
                // With MaxPwrTemp 100, over 95 is red and over 85 is orange; red is checked first
                // because its range lies inside the orange one.
                if (temp > (messageHandlerFunInputs.MaxPwrTemp - 5))
                {
                    forground = Brushes.Red;
                }
                else if (temp >( messageHandlerFunInputs.MaxPwrTemp - 15))
                {
                    forground = Brushes.Orange;
                }
            }
        }
    }
}
