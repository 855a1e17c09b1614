/*
 * Inherits all handling from DevidedBy1000Messages and only forwards the message name.
 */
namespace VelraZo.Messages {    
    public class CurrRef : DevidedBy1000Messages {
        public CurrRef(string messageName) : base(messageName) { }
    }    
}
