/*
 * Shows the AutoGOn flag. 0 is shown as Disabled, and 1 as Enabled, or as Initializing while
 * AutoGStatus_41 is still 0.
 */
using System;using System.Windows.Media;

namespace VelraZo.Messages 
{
	internal class AutoGOn : MessageHandler
	{
		public AutoGOn(string messageName)
			: base(messageName)
		{
			
		}

		public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
		{
			int n;
			// Unparsable text reads as 0, so it shows Disabled. Values other than 0 and 1 leave
			// the text unchanged.
			int.TryParse(message, out n);
			if (n == 0)
			{
				textBoxData = "Disabled";
			}
			else if (n == 1 && messageHandlerFunInputs.AutoGStatus_41 != 0 )
			{
				textBoxData = "Enabled";
			}
			else if (n == 1 && messageHandlerFunInputs.AutoGStatus_41 == 0)
			{
				textBoxData = "Initializing";
			}		
		}
	}
}
