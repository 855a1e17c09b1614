/*
 * Turns a position count into an angle in degrees, printed with three decimals.
 */
using System.Windows.Media;

namespace VelraZo.Messages {
    class ComtAng : MessageHandler {

        public ComtAng(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            double value;
            double.TryParse(message, out value);

            double angleDegree = 0;
            if (messageHandlerFunInputs.EncRes != 0 && messageHandlerFunInputs.PolePrs != 0) {
                // One full 360-degree turn spans EncRes / PolePrs counts. For example, 4096 / 4 =
                // 1024, so a value of 256 gives 90.000. If either input is 0, the angle stays 0
                // and no division happens.
                angleDegree = value/(messageHandlerFunInputs.EncRes / messageHandlerFunInputs.PolePrs) * 360;
            }
            textBoxData = angleDegree.ToString("F03");
        }

    }
}
