/*
 * Shows a digital input reading as an unsigned 16-bit decimal number.
 */
using System.Windows.Media;

namespace VelraZo.Messages {
    public class DInPort : MessageHandler {

        public DInPort(string messageName) : base(messageName) { }

        public override void HandleMessage(string message, MessageHandlerFunInputs messageHandlerFunInputs, ref string textBoxData, ref Brush forground) {
            
            int value;
            int.TryParse(message, out value);

            // Convert to unsigned 16-bit value

            uint unsignedValue = (uint)(value & ushort.MaxValue);
            // Masking keeps only the low 16 bits: -1 becomes 65535 and 70000 becomes 4464. An
            // unparsable message shows 0.
            System.Globalization.CultureInfo enUsCulture = new System.Globalization.CultureInfo("en-US");
            textBoxData = unsignedValue.ToString(enUsCulture);
        }
    }
}
