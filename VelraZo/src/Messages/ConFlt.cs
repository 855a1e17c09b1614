/*
 * Looks up the description of a numeric fault code and shows it, in red unless it is the no-fault
 * text.
 */
using System;using PriveVel;
using System.Windows;
using System.Windows.Media;
namespace VelraZo.Messages {
	public class ConFlt : MessageHandler
	{
		public ConFlt(string messageName)
			: base(messageName)
		{

		}

		public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
		{
			int n;
			// Unparsable text is looked up as code 0.
			int.TryParse(message, out n);
			textBoxData = FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(n);
			if (textBoxData == "No error") //when the error is no error, show "No fault"
			{
				textBoxData = "No fault";
			}
			// Every description except "No fault" is shown in red.
			if (textBoxData != "No fault")
			{
				forground = Brushes.Red;
			}
		}
	}
}
