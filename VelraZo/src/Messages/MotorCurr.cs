/*
 * Colours a motor current reading by its magnitude against the peak current limit, leaving the
 * text unchanged.
 */
using System;
using System.Windows.Media;

namespace VelraZo.Messages
{
    public class MotorCurr : MessageHandler
    {
        public MotorCurr(string messageName) : base(messageName)
        {

        }
        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
        {
            Double val;
            Double.TryParse(message, out val);
            // Abs makes a negative current count the same as a positive one.
            var MotorCur = Math.Abs(val);
            // With PeakCL 200, orange starts above 150 and red above 170; at or below 150 the
            // brush is untouched.
            var orange_high = 75d*messageHandlerFunInputs.PeakCL / 100d;
            var red_high = 85d * messageHandlerFunInputs.PeakCL / 100d;
            if (MotorCur > orange_high && MotorCur <= red_high)
            {
                forground = Brushes.Orange;
            }
            else if (MotorCur > red_high)
            {
                forground = Brushes.Red;
            }
        }
    }
}
