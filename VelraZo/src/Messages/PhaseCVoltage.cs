/*
 * Inherits all handling from DevidedBy1000Messages. The factory selects it for the exact name Vc.
 */
using VelraZo.Messages;

namespace VelraZo.Messages
{
    public class PhaseCVoltage : DevidedBy1000Messages
    {
        public PhaseCVoltage(string messageName) : base(messageName) { }
    }
}
