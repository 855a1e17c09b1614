/*
 * Declares a communicator whose Open, Write and Close do nothing and whose IsOpen always returns
 * false.
 */
using canlibCLSNET;

namespace LanleRia
{
    public class FenreRelBaseCommunicator
    {
        public virtual void Open(FenreRelConnectionData connData) { }
        public virtual void Write(string message) { }
        public virtual void Close() { }
        public virtual bool IsOpen() { return false; }
    }
}
