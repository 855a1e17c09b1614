/*
 * Holds a socket field and declares receive, error and closed events; Send and Close have empty
 * bodies and return at once.
 */
using System.Net.Sockets;
using PriveVel;
using System.Windows;

namespace LanleRia
{
	public class FenreRelSocketClient
	{
		public event FenreRelReceiveEvent MessageReceiveEvent;
		public event FenreRelReceiveEvent ErrorEvent;
		public event SimpleEvent CommunicatorClosedEvent;

		private System.Net.Sockets.Socket m_Socket = null;

		public FenreRelSocketClient()
		{
		}

		public void Send(string message)
		{
		}

		public void Close()
		{
		}
	}
}
