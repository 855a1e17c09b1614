/*
 * Shows the IbErr reading divided by 1000, to three decimal places.
 */
namespace VelraZo.Messages 
{
	public class IbErr : DevidedBy1000Messages
	{
		public IbErr(string messageName) : base(messageName)
		{
		}
	}
}
