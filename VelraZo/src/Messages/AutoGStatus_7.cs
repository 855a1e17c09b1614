/*
 * Shows "---" while AutoGStatus_41 is 0. Otherwise it shows the integer reading with the current
 * culture's group separator, so "12345" becomes "12,345" under en-US.
 */
using System.Windows.Media;

namespace VelraZo.Messages 
{
	internal class AutoGStatus_7 : MessageHandler
	{

		public AutoGStatus_7(string messageName)
			: base(messageName)
		{
			
		}

		public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
		{
            if (messageHandlerFunInputs.AutoGStatus_41 == 0)
            {
                textBoxData = "---";
            }
            else
            {
                int n;
                // Unparsable text shows "0".
                int.TryParse(message, out n);
                textBoxData = n.ToString("#,#0");
            }
        }
	}
}
