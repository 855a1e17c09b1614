/*
 * Shows the Ib reading divided by 1000, to three decimal places.
 */
namespace VelraZo.Messages 
{
	public class Ib : DevidedBy1000Messages
	{
		public Ib(string messageName) : base(messageName)
		{
		}
	}
}
