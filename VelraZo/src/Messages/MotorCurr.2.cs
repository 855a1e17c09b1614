/*
 * Colours a motor current reading by its magnitude as a share of PeakCL, leaving the text
 * unchanged.
 */
using System.Windows.Media;

namespace VelraZo.Messages {
    public class MotorCurr : MessageHandler {

        public MotorCurr(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            double value;
            double.TryParse(message, out value);

            double value2 = System.Math.Abs(value);

            // With PeakCL 10 the bounds are 5, 7.5 and 8.5. A reading of -8 gives orange, 9 gives
            // red, and anything up to 7.5 keeps its colour. With PeakCL 0, any nonzero reading is
            // red.
            double range50percentOfPeak = 50 * messageHandlerFunInputs.PeakCL / 100;
            double range75percentOfPeak = 75 * messageHandlerFunInputs.PeakCL / 100;
            double range85percentOfPeak = 85 * messageHandlerFunInputs.PeakCL / 100;

            if (value2 > range50percentOfPeak && value2 <= range75percentOfPeak ) {
            }
            else if (value2 > range75percentOfPeak && value2 <= range85percentOfPeak ) {
                forground = Brushes.Orange;
            }
            else if (value2 > range85percentOfPeak ) {
                forground = Brushes.Red;
            }
        }
    }
}
