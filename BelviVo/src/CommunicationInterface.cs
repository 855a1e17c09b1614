namespace BelviVo
{
    public interface CommunicationInterface
    {
        void Connect();
        /// <summary>
        /// Callers that omit isCommunicationError pass false, so only an explicit true marks a
        /// disconnect as caused by an error.
        /// </summary>
        void Disconnect(bool isCommunicationError = false);
    }
}
