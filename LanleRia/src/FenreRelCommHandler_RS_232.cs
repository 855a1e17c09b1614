/*
 * RS-232 variant of the communication handler. It adds only port-name and baud-rate properties,
 * which read and write the shared connection data, and leaves all sending to the base class.
 */
using System.Net.Sockets;
using System.Windows;
using PriveVel;

namespace LanleRia
{
    public class FenreRelCommHandler_RS_232: FenreRelCommHandler
    {
        public FenreRelCommHandler_RS_232(FenreRelConnectionData connectionData)
            : base(connectionData)
        {
        }

        public string PortName
        {
            get { return m_ConnectionData.m_Rs232_PortName; }
            set { m_ConnectionData.m_Rs232_PortName = value; }
        }

        public int BaudRate
        {
            get { return m_ConnectionData.m_Rs232_BaudRate; }
            set { m_ConnectionData.m_Rs232_BaudRate = value; }
        }
    }
}
