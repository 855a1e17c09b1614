/*
 * Colours a VBus reading by its margin above MinVBus. When the controller defines MaxVBusAbs, it
 * also colours by the margin below that value.
 */
using System.Windows.Media;
using PriveVel;

namespace VelraZo.Messages {
    public class VBus : MessageHandler {

        public VBus(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            double value;
            double.TryParse(message, out value);
            double tmpval = value -  messageHandlerFunInputs.MinVBus;

            // Example: with MinVBus 20000 and a reading of 40000, the margin is 20000, which gives
            // orange. A margin of 50000 or more keeps the colour, and under 15000 is red.
            if (tmpval >= 25000 && tmpval < 50000) {
            }                
            else if (tmpval >= 15000 && tmpval < 25000) {
                forground = Brushes.Orange;
            }
            else if (tmpval < 15000) {
                forground = Brushes.Red;
            }

            // This block runs second and overwrites the first. With MaxVBusAbs 48000 and a reading
            // of 45000, the margin is 3000, so the result is red whatever the low check chose.
            if (FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains("MaxVBusAbs".ToUpper())) {
                tmpval = messageHandlerFunInputs.MaxVBusAbs - value;
                if (tmpval < 10000) {
                    forground = Brushes.Red;
                }
                else if (tmpval < 25000) {
                    forground = Brushes.Orange;
                }
                else if (tmpval < 40000) {
                }
            }
        }
    }
}
