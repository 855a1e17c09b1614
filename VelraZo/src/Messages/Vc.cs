/*
 * Displays its message value divided by 1000, inheriting DevidedBy1000Messages' handling.
 */
namespace VelraZo.Messages
{
    public class Vc : DevidedBy1000Messages
    {
        public Vc(string messageName) : base(messageName)
        {
        }
    }
}
