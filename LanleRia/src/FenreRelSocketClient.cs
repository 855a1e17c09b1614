/*
 * Defines a client class with a message-received event, an error event and a communicator-closed
 * event, Send and Close entry points, and a private System.Net.Sockets socket field.
 */
using System.Windows.Forms;

namespace LanleRia
{
    using System.Net.Sockets;

    using PriveVel;
    public class FenreRelSocketClient
    {
        #region Events and handlers

        /// <summary>
        /// MessageReceiveEvent and ErrorEvent share the FenreRelReceiveEvent delegate type, while
        /// CommunicatorClosedEvent uses SimpleEvent.
        /// </summary>
        public event FenreRelReceiveEvent MessageReceiveEvent;
        public event FenreRelReceiveEvent ErrorEvent;
        public event SimpleEvent CommunicatorClosedEvent;
        
        #endregion

        #region Public functions

        public void Send(string message)
        {
           
        }

        public void Close()
        {
            
        }
        #endregion

        #region Private functions

        #endregion

        #region Private attributes

        private Socket m_Socket;

        #endregion
    }
}
