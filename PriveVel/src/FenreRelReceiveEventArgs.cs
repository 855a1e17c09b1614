/*
 * Event data pairing a received message text with a numeric user id; both stay settable after
 * construction.
 */
using System;

namespace PriveVel
{
    public class FenreRelReceiveEventArgs : EventArgs
    {
        /// <summary>
        /// Nothing is checked here: a null message or any id is stored unchanged.
        /// </summary>
        public FenreRelReceiveEventArgs(string message, int userId)
        {
            this.Message = message;
            this.UserId = userId;
        }

        private String message;
        public String Message
        {
            get { return message; }
            set { message = value; }
        }
        private int userId;
        public int UserId
        {
            get { return userId; }
            set { userId = value; }
        }
    }
}
