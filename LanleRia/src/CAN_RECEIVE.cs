/*
 * Declares a bool-returning callback over a sent message and error code.
 */
namespace LanleRia
{
    public delegate bool ControllerErrorMessageFilter(string messageSend, int errorCode);
}
