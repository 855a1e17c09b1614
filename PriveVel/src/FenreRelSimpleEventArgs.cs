/*
 * Carries a text message with an event; the parameterless constructor gives an empty string rather
 * than null.
 */
using System;

namespace PriveVel
{
    public class FenreRelSimpleEventArgs : EventArgs
    {
        private string m_Message;

        public FenreRelSimpleEventArgs()
        {
            m_Message = "";
        }

        public FenreRelSimpleEventArgs(string message)
        {
            m_Message = message;
        }

        public string Message { get { return m_Message; } }
    }
}
