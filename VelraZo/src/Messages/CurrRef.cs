/*
 * Shows the CurrRef reading divided by 1000, to three decimal places.
 */
namespace VelraZo.Messages 
{
    /// <summary>
    ///继承DevidedBy1000Messages类获取数据
    /// </summary>
	public class CurrRef : DevidedBy1000Messages
	{
		public CurrRef(string messageName) : base(messageName)
		{
		}
	}
}
