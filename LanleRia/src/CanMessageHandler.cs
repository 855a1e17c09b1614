/*
 * Declares a base exception that carries a message, and four subtypes that add nothing but their
 * own type, so a handler can catch one case or all of them together.
 */
using System;

namespace LanleRia
{
    using PriveVel;

    #region Exceptions
    /// <summary>
    /// Catching this base type also catches all four subtypes declared below it.
    /// </summary>
    public class CanMessageHandler_Exception : Exception { public CanMessageHandler_Exception(string message) : base(message) { } }
    public class CanMessageHandler_InvalidIndex_Exception : CanMessageHandler_Exception { public CanMessageHandler_InvalidIndex_Exception(string message) : base(message) { } }
    public class CanMessageHandler_InvalidAssignmentValue_Exception : CanMessageHandler_Exception { public CanMessageHandler_InvalidAssignmentValue_Exception(string message) : base(message) { } }
    public class CanMessageHandler_InvalidMessage_Exception : CanMessageHandler_Exception { public CanMessageHandler_InvalidMessage_Exception(string message) : base(message) { } }
    public class CanMessageHandler_UnknownMnemonic_Exception : CanMessageHandler_Exception { public CanMessageHandler_UnknownMnemonic_Exception(string message) : base(message) { } } 
    #endregion
}
