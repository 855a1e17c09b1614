namespace LanleRia
{
    public class MessageData
    {
        public string m_ConnectionDataDescription;
        // Flag indicating whether it relates to incoming reply and stops the timeout thread,
        // or it relates to outgoing message so the system starts the timeout thread.
        public MessageTypes m_MessageTypes;
        public string m_MessageData;

        /// <summary>
        /// Example: "COM1 - Incoming - OK" for description, type and data, each joined with " - ".
        /// </summary>
        public override string ToString()
        {
            return m_ConnectionDataDescription + " - " + m_MessageTypes.ToString() + " - " + m_MessageData;
        }
    }
}
