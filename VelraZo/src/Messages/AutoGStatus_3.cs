/*
 * Shows "---" while AutoGStatus_41 is 0. Otherwise it keeps the caller's text and turns it red
 * when the integer reading is below AutoGMinLen.
 */
using System.Windows.Media;

namespace VelraZo.Messages 
{
	internal class AutoGStatus_3 : MessageHandler
	{

		public AutoGStatus_3(string messageName)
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
                // Unparsable text reads as 0, so it is flagged red whenever AutoGMinLen is
                // positive.
                int.TryParse(message, out n);
                if (n < messageHandlerFunInputs.AutoGMinLen)
                {
                    forground = Brushes.Red;
                }
            }
        }
	}
}
