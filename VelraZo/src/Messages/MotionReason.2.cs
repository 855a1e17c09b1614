/*
 * Turns a motion reason code red when it falls outside the accepted set, leaving the text
 * unchanged.
 */
using System.Windows.Media;

namespace VelraZo.Messages {
    public class MotionReason : MessageHandler {

        public MotionReason(string messageName) : base(messageName) { }
        
        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
        {
            int intValue;
            int.TryParse(message, out intValue);

            // Bump up to red
            if ((intValue < 0 || intValue > 3) && intValue != 8) {
                // Codes 0 to 3 and 8 keep their colour. Codes such as -1, 4 or 9 turn red, and
                // unparsable text counts as 0.
                forground = Brushes.Red;
            }
        }       
    }
}
