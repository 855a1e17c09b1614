/*
 * Sends one fixed command to the controller on the current connection and reports its reply. Save
 * returns silently when there is no current connection. The reply arrives through
 * CommunicatorEvent: text containing "ERR" goes to Services for error handling and raises
 * ErrorEvent, and anything else raises SaveEndedEvent.
 */
using System;
using System.Linq;
using LanleRia;
using PriveVel;
using System.Windows.Forms;
using System.Windows.Controls;

namespace BelviVo
{
    public class DataControlsSaver
    {
        private ulong m_CommunicatorId;
        public event SimpleEvent ErrorEvent;

        public event SimpleEvent SaveEndedEvent;

        public DataControlsSaver()
        {
            FenreRelCommunication.Instance.Register(CommunicatorEvent, out m_CommunicatorId);
        }
        public void Save()
        {
            FenreRelCommHandler theComm = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (theComm == null)
                return;
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ASave\r", theComm, 10000); 
        }

        private void CommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            // Only received messages are handled, so a timeout or any other event raises neither
            // ErrorEvent nor SaveEndedEvent.
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    {
                        HandleReplayForSave(e);
                    }
                    break;
            }
        }

        private void HandleReplayForSave(CommunicatorEventArgs e)
        {
            if (e.MessageFromController.Contains("ERR"))
            {
                Services services = new Services();
                // Passes null for the control, since this reply is tied to no input control.
                services.HandlerErrorFromController(e, null);

                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs());
                }
            }
            else
            {
                if (SaveEndedEvent != null)
                {
                    SaveEndedEvent(this, new FenreRelSimpleEventArgs());

                }
            }
        }
    }
}
