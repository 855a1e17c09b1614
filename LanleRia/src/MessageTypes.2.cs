/*
 * Message kinds numbered implicitly from Open = 0, so Timeout is 3.
 */
using System.Threading;
using System.Windows;
using System.Windows.Forms;

namespace LanleRia {
	public enum MessageTypes {
		Open = 0,
		Close,
		Message,
		Timeout,
	};
}
