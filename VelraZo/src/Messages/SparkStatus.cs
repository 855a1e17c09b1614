/*
 * Replaces a numeric status code with the description that the controller error interpreter
 * singleton returns for it.
 */
using System;
using System.Windows.Media;
using PriveVel;

namespace VelraZo.Messages
{
    public class SparkStatus : MessageHandler
    {
        public SparkStatus(string messageName)
            : base(messageName)
        { 

        }
        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
        {
            Int32 val;
            // Unparsable text is looked up as code 0.
            Int32.TryParse(message, out val);
            textBoxData = FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(val); 
        }
    }
}
