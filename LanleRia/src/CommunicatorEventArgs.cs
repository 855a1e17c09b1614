/*
 * Event data handed to a CommunicatorEvent callback when a reply arrives: the event kind, the
 * controller's reply text and the command that reply answers.
 */
using System;
using LanleRia;

namespace LanleRia
{
    public class CommunicatorEventArgs : EventArgs
    {
        public enum EventType
        {
            MessageReceived = 0,
            Timeout
        }

        public EventType TheEventType;
        public string MessageFromController;
        public string MessageSend;
        public CommunicatorEventArgs(EventType theEventType, string messageFromController, string messageSend)
        {
            TheEventType = theEventType;
            MessageFromController = messageFromController;
            MessageSend = messageSend;
        }
    }
}
