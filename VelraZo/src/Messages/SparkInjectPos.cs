/*
 * Shows the message value divided by 65536 with three decimals, leaving the brush untouched.
 */
using System;
using System.Windows.Media;

namespace VelraZo.Messages
{
    class SparkInjectPos : MessageHandler
    {
        public SparkInjectPos(string messageName)
            : base(messageName)
        { 

        }
        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
        {
            Double val;
            Double.TryParse(message, out val);
            // Unparsable text shows 0.000; 32768 shows 0.500.
            textBoxData = (val/65536).ToString("F03");
        }
    }
}
