/*
 * Turns a count into degrees over a span of EncRes/PolePrs counts, shown to three decimals.
 */
using System;using PriveVel;
using System.Windows;
using System.Windows.Media;
namespace VelraZo.Messages {
	internal class ComtAng : MessageHandler
	{
		public ComtAng(string messageName)
			: base(messageName)
		{

		}

		public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
		{
			double n;
			double.TryParse(message, out n);
			double angle = 0;
            // If either setting is 0, the division is skipped and "0.000" is shown. With EncRes
            // 4000 and PolePrs 4, a count of 250 gives 250/1000*360, shown as "90.000".
            if (messageHandlerFunInputs.EncRes != 0 && messageHandlerFunInputs.PolePrs!= 0)
            {
                angle = n / (messageHandlerFunInputs.EncRes/messageHandlerFunInputs.PolePrs) * 360;
            }
			textBoxData = angle.ToString("F03");
		}
	}
}
