/*
 * Talks to a controller through a FenreRelSocketClient by sending text frames that begin with the
 * connection data's string form. Open sends ";Open;" and marks the handler open. Send wraps text
 * as ";Message;...>\r" but drops it silently while not open. TimeoutMessage and Disconnect send
 * their own frames and mark the handler closed. The socket client's receive, error and closed
 * events are passed on as this class's events. When the client is lost, it is recreated on demand,
 * and subclasses override SendString to reformat text before Send.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Windows;
using PriveVel;

namespace LanleRia
{
    public class FenreRelCommHandler
    {
        public enum CommTypes
        {
            RS_232,
            CAN,
            Unknown
        }

        /// <summary>
        /// Gates Send: while false, outgoing messages are dropped without error.
        /// </summary>
        protected bool m_IsOpen = false;
        /// <summary>
        /// Null means there is no client; Open and Send recreate it through OpenSocket.
        /// </summary>
        protected FenreRelSocketClient m_SocketClient = null;
        protected FenreRelConnectionData m_ConnectionData;

        public event SimpleEvent MessageReceivedEvent;
        public event SimpleEvent SocketErrorEvent;
        public event SimpleEvent CommunicatorClosedEvent;

        /// <summary>
        /// The socket client is created at once, but nothing is sent until Open.
        /// </summary>
        public FenreRelCommHandler(FenreRelConnectionData connectionData)
        {
            m_ConnectionData = connectionData;
            OpenSocket();
        }

        /// <summary>
        /// Builds a new client and hooks its three events. An earlier client is replaced, not
        /// closed, here.
        /// </summary>
        private void OpenSocket()
        {
            m_SocketClient = new FenreRelSocketClient();
            m_SocketClient.MessageReceiveEvent += SocketCallbackHandler;
            m_SocketClient.ErrorEvent += SocketErrorEventHandler;
            m_SocketClient.CommunicatorClosedEvent += CommunicatorClosedEventHandler;
        }

        public void ResetSocket()
        {
            m_SocketClient = null;
            OpenSocket();
        }

        public void Open()
        {
            if (m_SocketClient == null)
            {
                OpenSocket();
            }

            // With connection data rendering as "X", this sends "X;Open;>\r".
            string msg = GetOpenMessage();
            m_SocketClient.Send(msg);

            // Set only after Send returns, so if Send throws the handler stays closed.
            m_IsOpen = true;
        }

        protected string GetOpenMessage()
        {
            return m_ConnectionData.ToString() + ";Open;>\r";

        }

        public void TimeoutMessage()
        {
            if (m_SocketClient != null)
            {
				// A fresh client is made before the Timeout frame is sent, and any send error is
				// ignored.
				m_SocketClient = null;
				OpenSocket();

                string msg = m_ConnectionData.ToString() + ";Timeout;>\r";
                try
                {
                    m_SocketClient.Send(msg);
                }
                catch (Exception)
                {
                }
            }
            // Marked closed even when there was no client, so later Send calls are dropped until
            // Open.
            m_IsOpen = false;
        }

        /// <summary>
        /// Sends disconnect message
        /// </summary>
        public void Disconnect()
        {
            if (m_SocketClient != null)
            {
                string msg = m_ConnectionData.ToString() + ";Close;";
                try
                {
                    m_SocketClient.Send(msg);
                }
                catch (Exception)
                {
                }
            }
            m_IsOpen = false;
        }

        /// <summary>
        /// Closes socket connection and listener
        /// </summary>
        public void Close()
        {
            if (m_SocketClient != null)
            {
                // Closing also nulls the client, so a later Open builds a new one.
                m_SocketClient.Close();
                m_SocketClient = null;
            }
            m_IsOpen = false;
        }


        // Send string of data to controller
        public virtual void SendString(string message)
        {
            Send(message);
        }

        // Protected Send method
        protected void Send(string message)
        {
            // Not being open takes priority over a missing client, so no socket is recreated for a
            // closed handler.
            if (!IsOpen) // Bail out if not connected.
                return;
            // Recreate scoket if lost
            if (m_SocketClient == null)
            {
                OpenSocket();
                // Short pause after recreating the client before the first send.
                Thread.Sleep(10);
            }
            // Prepend socket ID for uniqueness
            string msg = m_ConnectionData.ToString() + ";Message;" + message + ">\r";
            // Send data over socket
            try
            {
                // Send errors are swallowed, so callers are never told that a message failed.
                m_SocketClient.Send(msg);
            }
            catch (Exception)
            {
            }
        }

        private void SocketErrorEventHandler(object sender, FenreRelReceiveEventArgs e)
        {
            if (SocketErrorEvent != null)
            {
                SocketErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        // Socket callback handler
        protected void SocketCallbackHandler(object sender, FenreRelReceiveEventArgs e)
        {
            if (MessageReceivedEvent == null)
                return;

            MsgReceivEventArgs msgReceivEventArgs = new MsgReceivEventArgs();
            msgReceivEventArgs.message = e.Message;

            if (MessageReceivedEvent != null)
            {
                // Only the received text is passed on to subscribers; the sender is this handler,
                // not the socket client.
                MessageReceivedEvent(this, new FenreRelSimpleEventArgs(msgReceivEventArgs.message));
            }
        }

        #region Access functions

        public bool IsOpen
        {
            get { return m_IsOpen; }
            set { m_IsOpen = value; }
        }

        public CommTypes CommType
        {
            get { return m_ConnectionData.m_CommType; }
            set { m_ConnectionData.m_CommType = value; }
        }

        public FenreRelConnectionData FenreRelConnectionData
        {
            get { return m_ConnectionData; }
            set { m_ConnectionData = value; }
        }

        /// <summary>
        /// Nulls the client and clears IsOpen, so Send drops messages until Open recreates the
        /// client and reopens.
        /// </summary>
        private void CommunicatorClosedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            m_SocketClient = null;
            IsOpen = false;
            if (CommunicatorClosedEvent != null)
                CommunicatorClosedEvent(sender, e);
        }

        #endregion

    }
}
