/*
 * Blanks the reading to "---" while AutoGStatus_41 is 0. Otherwise textBoxData and the brush stay
 * exactly as the caller passed them.
 */
using System.Windows.Media;

namespace VelraZo.Messages 
{
	internal class AutoGStatus_35 : MessageHandler
	{

		public AutoGStatus_35(string messageName)
			: base(messageName)
		{
			
		}

		public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
		{
            if (messageHandlerFunInputs.AutoGStatus_41 == 0)
            {
                textBoxData = "---";
            }
        }
	}
}
