/*
 * Shows the error interpreter's text for a numeric status code, with no renaming and no colour
 * change.
 */
using System.Windows.Media;
using PriveVel;

namespace VelraZo.Messages {
    public class SparkStatus : MessageHandler {

        public SparkStatus(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            int value;
            int.TryParse(message, out value);
            // An unparsable message is looked up as code 0.
            textBoxData = FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode((int)value);            
        }
    }
}
