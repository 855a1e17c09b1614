/*
 * Displays its message value divided by 1000, inheriting DevidedBy1000Messages' handling.
 */
namespace VelraZo.Messages
{
    public class Va : DevidedBy1000Messages
    {
        public Va(string messageName) : base(messageName)
        {
        }
    }
}
