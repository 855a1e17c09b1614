/*
 * Marks a motion reason code red unless it is 0 to 3 or 8, and leaves the text as received.
 */
using System;
using System.Windows.Media;

namespace VelraZo.Messages
{
    public class MotionReason :MessageHandler
    {
        public MotionReason(string messageName): base(messageName)
        { 
        }
        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
        {
            Int32 val;
            Int32.TryParse(message, out val);
            // Unparsable text reads as 0 and keeps the colour.
            if (val < 0 || val > 3)
            {
                if (val != 8)
                    forground = Brushes.Red;
            }
        }
    }
}
