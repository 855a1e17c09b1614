/*
 * An empty Window subclass that adds no members or behaviour.
 */
using System.Windows;
namespace CyleZo
{
	public class zh_cn : Window
	{

	}
}
