/*
 * Event arguments that carry one read-only text message, which is the empty string when no message
 * is given.
 */
using System;

namespace PriveVel
{
    public class FenreRelSimpleEventArgs : EventArgs
    {
        private string m_Message = null;

        public FenreRelSimpleEventArgs()
        {
            m_Message = "";
        }

        /// <summary>
        /// The message is stored exactly as given, null included.
        /// </summary>
        public FenreRelSimpleEventArgs(string message)
        {
            m_Message = message;
        }

        //	Message to display in the client frame
        public string Message
        {
            get
            {
                return m_Message;
            }
        }

    }
}
