/*
 * Replaces a numeric fault code with its text from the controller's error interpreter and turns
 * every result other than "No fault" red.
 */
using System.Windows.Media;
using PriveVel;

namespace VelraZo.Messages {
    public class ConFlt : MessageHandler {

        public ConFlt(string messageName) : base(messageName) { }


        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            int value;
            int.TryParse(message, out value);            
            textBoxData = FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(value);            
            // The lookup's "No error" is shown as "No fault" and keeps its colour. An unparsable
            // message is looked up as code 0.
            if (textBoxData == "No error") {
                textBoxData = "No fault";
            }
            if (textBoxData != "No fault") {
                forground = Brushes.Red;
            }
        }

    }
}
