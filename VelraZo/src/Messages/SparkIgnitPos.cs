/*
 * Shows the message value divided by 65536 with three decimals, leaving the brush untouched.
 */
using System;
using System.Windows.Media;

namespace VelraZo.Messages
{
    class SparkIgnitPos : MessageHandler
    {
        public SparkIgnitPos(string messageName)
            : base(messageName)
        { 

        }
        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
        {
            Double val;
            Double.TryParse(message, out val);
            // For example, 98304 shows 1.500.
            textBoxData = (val / 65536d).ToString("F03");
        }
    }
}
