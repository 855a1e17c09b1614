/*
 * Four message kinds: opening, closing, data messages and timeouts.
 */
namespace LanleRia
{
    public enum MessageTypes
    {
        Open,
        Close,
        Message,
        Timeout
    }
}
