/*
 * Shows a numeric reading divided by 1000 with three decimals. "1500" becomes "1.500", and
 * unparsable text shows "0.000".
 */
using System.Windows.Media;

namespace VelraZo.Messages 
{
	public class DevidedBy1000Messages : MessageHandler
	{
		public DevidedBy1000Messages(string messageName) : base(messageName)
		{
		}

		public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
		{
			double n;
			double.TryParse(message, out n);
			textBoxData = (n / 1000.0).ToString("F03");
		}
	}
}
