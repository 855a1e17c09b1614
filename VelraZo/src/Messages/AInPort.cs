/*
 * Shows the AInPort reading divided by 1000, to three decimal places.
 */
namespace VelraZo.Messages 
{
    /// <summary>
    /// 调用DevidedBy1000Messages类获取数据
    /// </summary>
	public class AInPort : DevidedBy1000Messages
	{
		public AInPort(string messageName) : base(messageName)
		{
		}
	}
}
