/*
 * Defines the exceptions raised while turning typed commands into CAN frames; every type derives
 * from CanMessageHandler_Exception, so one catch of the base handles them all.
 */
using System;

namespace LanleRia
{
	public class CanMessageHandler_Exception : Exception
	{
        public CanMessageHandler_Exception(string message)
            : base(message)
        { }
	}

	public class CanMessageHandler_InvalidIndex_Exception : CanMessageHandler_Exception
	{
        /// <summary>
        /// Thrown by MessageToTokens when the text between '[' and ']' does not parse as a 16-bit
        /// integer.
        /// </summary>
        public CanMessageHandler_InvalidIndex_Exception(string message)
            : base(message)
        { }
	}

	public class CanMessageHandler_InvalidAssignmentValue_Exception : CanMessageHandler_Exception
	{
        /// <summary>
        /// Thrown when the value after '=' or ',' fails Int32 parsing; MessageToTokens rethrows it
        /// past its catch-all.
        /// </summary>
        public CanMessageHandler_InvalidAssignmentValue_Exception(string message)
            : base(message)
        { }
	}

	public class CanMessageHandler_InvalidMessage_Exception : CanMessageHandler_Exception
	{
        public CanMessageHandler_InvalidMessage_Exception(string message)
            : base(message)
				{ }
	}

	public class CanMessageHandler_UnknownMnemonic_Exception : CanMessageHandler_Exception
	{
        public CanMessageHandler_UnknownMnemonic_Exception(string message)
            : base(message)
		{}
	}
}
