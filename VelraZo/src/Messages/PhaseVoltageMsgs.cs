/*
 * Declares the Va and Vb handlers, both inheriting all behaviour from DevidedBy1000Messages
 * unchanged.
 */
namespace VelraZo.Messages {
    public class PhaseAVoltage : DevidedBy1000Messages {
        public PhaseAVoltage(string messageName) : base(messageName) { }
    }

    public class PhaseBVoltage : DevidedBy1000Messages {
        public PhaseBVoltage(string messageName) : base(messageName) { }
    }
}
