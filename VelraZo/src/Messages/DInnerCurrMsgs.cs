/*
 * Declares six handlers for the Ia and Ib readings, their errors and their references. Each only
 * forwards its name to DevidedBy1000Messages. The factory selects them by the exact names Ia, Ib,
 * IaErr, IbErr, IaRef and IbRef.
 */
namespace VelraZo.Messages {
    public class PhaseACurrent : DevidedBy1000Messages {
        public PhaseACurrent(string messageName) : base(messageName) { }
    }

    public class IaErr : DevidedBy1000Messages {
        public IaErr(string messageName) : base(messageName) { }
    }

    public class IaRef : DevidedBy1000Messages {
        public IaRef(string messageName) : base(messageName) { }
    }

    public class PhaseBCurrent : DevidedBy1000Messages {
        public PhaseBCurrent(string messageName) : base(messageName) { }
    }

    public class IbErr : DevidedBy1000Messages {
        public IbErr(string messageName) : base(messageName) { }
    }

    public class IbRef : DevidedBy1000Messages {
        public IbRef(string messageName) : base(messageName) { }
    }
}
