/*
 * A base for communicators in which every virtual method does nothing, and IsOpen returns false
 * until a subclass overrides it.
 */
namespace LanleRia
{
    public class FenreRelBaseCommunicator
    {
        public virtual void Open(FenreRelConnectionData connData)
        { }
        public virtual void Write(string message)
        { }
        public virtual void Close()
        { }
        public virtual bool IsOpen()
        { return false; }
    }
}
