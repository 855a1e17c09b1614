using System;
using System.Globalization;

namespace VelraZo.Messages 
{
	public class DInPort : MessageHandler
	{
		public DInPort(string messageName)
			: base(messageName)
		{

		}

		public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref System.Windows.Media.Brush forground)
		{
			int n;
            
			int.TryParse(message, out n); // this message returns binary value 0000 XXXX YYYY YYYY

			// E.g. 74565 (0x12345) becomes 9029 (0x2345). Negative values also land in 0 to 65535.
			UInt32 lower16Bits = (UInt32)(n & 0xFFFF);//keep the lower 16 bits
			CultureInfo cultureInfo = new CultureInfo("en-US");
			textBoxData = lower16Bits.ToString(cultureInfo);
		}
	}
}
