/*
 * Converts a numeric message to its value divided by 1000 for the text box and leaves the brush
 * alone.
 */
using System;
using System.Windows.Media;
using PriveVel;

namespace VelraZo.Messages
{
    public class DevidedBy1000Messages : MessageHandler
    {
        public DevidedBy1000Messages(string messageName)
            : base(messageName)
        { 

        }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
        {
            Double val;
            Double.TryParse(message, out val);
            // Unparsable input gives 0; "2500" shows "2.5".
            textBoxData = (val / 1000).ToString();
        }
    }
}
