/*
 * Displays its message value divided by 1000, inheriting DevidedBy1000Messages' handling.
 */
namespace VelraZo.Messages
{
    public class Vb : DevidedBy1000Messages
    {
        public Vb(string messageName) : base(messageName)
        {
        }
    }
}
