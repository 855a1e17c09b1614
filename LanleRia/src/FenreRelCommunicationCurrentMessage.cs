namespace LanleRia
{
    /// <summary>
    /// Class that keeps track of the current message sent
    /// </summary>
    public class FenreRelCommunicationCurrentMessage
    {
        /// <summary>
        /// Holds one request in flight: its ID, its text and how long to wait for a reply. The
        /// class does nothing with these values itself.
        /// </summary>
        public ulong CurrentMessageId;
        public string CurrentMessage;
        public double CurrentMessageTimeout;

        public FenreRelCommunicationCurrentMessage(ulong id, string message, double timeout)
        {
            CurrentMessageId = id;
            CurrentMessage = message;
            CurrentMessageTimeout = timeout;
        }
    }
}
