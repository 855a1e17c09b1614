/*
 * Shows the Id reading divided by 1000, to three decimal places.
 */
namespace VelraZo.Messages 
{
	public class Id : DevidedBy1000Messages
	{
		public Id(string messageName) : base(messageName)
		{
		}
	}
}
