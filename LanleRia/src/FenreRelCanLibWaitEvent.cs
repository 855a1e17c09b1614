/*
 * Wraps a native event handle, passed boxed as an IntPtr, in a WaitHandle so WaitAny can block on
 * it. The finalizer marks the handle invalid so it is not released.
 */
using System;

namespace LanleRia
{
    class FenreRelCanLibWaitEvent : System.Threading.WaitHandle
    {
        public FenreRelCanLibWaitEvent(object we)
        {
            Microsoft.Win32.SafeHandles.SafeWaitHandle swa =
                new Microsoft.Win32.SafeHandles.SafeWaitHandle(
                    (System.IntPtr)we,
                    true);
            this.SafeWaitHandle = swa;
        }

        ~FenreRelCanLibWaitEvent()
        {
            SafeWaitHandle.SetHandleAsInvalid();
        }
    }
}
