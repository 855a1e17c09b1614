/*
 * Carries event data: MsgReceivEventArgs holds raw text from a controller, and
 * CommunicatorEventArgs pairs a controller reply with the command it answers, tagged as a received
 * message or a timeout.
 */
using System;

namespace LanleRia
{
    public class MsgReceivEventArgs : EventArgs
    {
        public string message;
        public MsgReceivEventArgs()
        {
        }
    }

    public class CommunicatorEventArgs : EventArgs
    {
        public enum EventType { MessageReceived, Timeout};
        public EventType TheEventType = EventType.MessageReceived;

        public string MessageFromController = "";
        public string MessageSend = "";

        public CommunicatorEventArgs(EventType theEventType, string messageFromController, string messageSend)
        {
            this.TheEventType = theEventType;
            this.MessageFromController = messageFromController;
            this.MessageSend = messageSend;
        }
    }
}
