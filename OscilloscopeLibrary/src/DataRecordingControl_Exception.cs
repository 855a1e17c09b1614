/*
 * An exception that only passes its message on to Exception.
 */
using System;

namespace OscilloscopeLibrary
{
    public class DataRecordingControl_Exception : Exception
    {
        public DataRecordingControl_Exception(string message)
            : base(message)
        {
        }
    }
}
