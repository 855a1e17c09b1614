using System.Windows.Media;

namespace VelraZo.Messages 
{
	internal class AutoGStatus_22 : MessageHandler
	{

		public AutoGStatus_22(string messageName)
			: base(messageName)
		{
			
		}

		public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground)
		{
            int n;
            int.TryParse(message, out n);
            // Shows Time minus the reply, e.g. Time 100 and reply 30 give "70".
            int Nt = (int)messageHandlerFunInputs.Time - n;
            textBoxData = Nt.ToString();
		}
	}
}
