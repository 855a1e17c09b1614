/*
 * Turns the numeric AutoGMode reading into a label. AutoGModeType selects the label set: 0 gives
 * long descriptive labels, and 1 gives the short labels Off, Full and Semi.
 */
using System.Windows.Media;

namespace VelraZo.Messages 
{
	internal class AutoGMode : MessageHandler
	{
		public AutoGMode(string messageName) : base(messageName)
		{
		}

		public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
		{
            int n;
            // Unparsable text leaves n at 0, so it is shown with the off label.
            int.TryParse(message, out n);
            // Codes outside 0 to 5 leave textBoxData as the caller passed it, and so does any
            // AutoGModeType other than 0 or 1.
            if (messageHandlerFunInputs.AutoGModeType == 0)//Mode[1]:1:全自动调试
            {
                // Each code maps to one fixed English label. Only the text is set here; the
                // foreground brush is never touched.
                switch (n)
                {
                    case 0:
                        textBoxData = "0 – Auto-tune off";
                        break;

                    case 1:
                        textBoxData = "1 – Full auto-tune";
                        break;

                    case 2:
                        textBoxData = "2 – Semi auto-tune";
                        break;

                    case 3:
                        textBoxData = "3 – Full auto-tune with user JRAT";
                        break;

                    case 4:
                        textBoxData = "4 - Semi auto-tune with user JRAT";
                        break;

                    case 5:
                        textBoxData = "5 – Calculate JRAT gain";
                        break;
                }
            }
            else if(messageHandlerFunInputs.AutoGModeType==1)//Mode[2]:2:半自动调试，惯量计算用到
            {
                // The short labels merge codes: 1, 3 and 5 all show "Full", and 2 and 4 show
                // "Semi".
                switch (n)
                {
                    case 0:
                        textBoxData = "Off";
                        break;

                    case 1:
                        textBoxData = "Full";
                        break;

                    case 2:
                        textBoxData = "Semi";
                        break;

                    case 3:
                        textBoxData = "Full";
                        break;

                    case 4:
                        textBoxData = "Semi";
                        break;

                    case 5:
                        textBoxData = "Full";
                        break;
                }
            }
		}
	}
}
