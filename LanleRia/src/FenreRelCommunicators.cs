/*
 * Declares event delegates; FenreRelRs232Communicator raises MsgReceivEventHandler for each
 * controller reply.
 */
using System.Net.Sockets;
using System.Windows;
using System.Windows.Forms;
using PriveVel;

namespace LanleRia
{
	public delegate void MsgReceivEventHandler(object sender, MsgReceivEventArgs e);

	public delegate void CommunicatorEvent(object sender, CommunicatorEventArgs e);	
}
