/*
 * Shows the Ia reading divided by 1000, to three decimal places.
 */
namespace VelraZo.Messages 
{
	public class Ia : DevidedBy1000Messages
	{
		public Ia(string messageName) : base(messageName)
		{
		}
	}
}
