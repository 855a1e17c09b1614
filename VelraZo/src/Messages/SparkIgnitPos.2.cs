/*
 * Shows the received value divided by 65536, printed with three decimals.
 */
using System.Windows.Media;

namespace VelraZo.Messages {
    class SparkIgnitPos : MessageHandler {

        public SparkIgnitPos(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            double value;
            double.TryParse(message, out value);
            // Example: 98304 / 65536 = 1.5, shown as "1.500". Unparsable text shows "0.000".
            textBoxData = (value/65536).ToString("F03");
        }
    }
}
