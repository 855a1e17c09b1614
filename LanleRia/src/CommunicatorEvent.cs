/*
 * Declares the handler signature for events that carry CommunicatorEventArgs.
 */
namespace LanleRia
{
    public delegate void CommunicatorEvent(object sender, CommunicatorEventArgs e);
}
