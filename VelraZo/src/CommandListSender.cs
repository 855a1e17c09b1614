/*
 * Sends a list of command strings to the servo one at a time over the current connection, sending
 * each command only after the previous one has been answered. Send registers a callback, resets
 * the index and sends the first command. Each reply goes through MessageReceived, which raises
 * ReplyReceivedEvent, moves the index on and calls SendNextCommand again. The chain ends with
 * SendEndedEvent after the last reply, or with ErrorEvent on an ERR reply when error handling is
 * on, and it halts once Stop sets the flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using PriveVel;
using LanleRia;
using BelviVo;

namespace VelraZo
{
    public class CommandListSender
    {
        #region Fileds --------------------------------------------------

        private ulong m_CommunicatorId;
        private List<string> m_CommandsList;
        private int m_CommandsIndex;
        private bool m_IsStopped;
        private bool m_IsHandleErrorMessages;
        #endregion

        #region Events --------------------------------------------------

        public event SimpleEvent ErrorEvent;
        public event SimpleEvent SendEndedEvent;
        public event CommunicatorEvent ReplyReceivedEvent;
        #endregion

        #region Public -------------------------------------------------
        public void Send(List<string> commandsList, bool isHandleErrorMessages = true)
        {
            m_IsStopped = false;
            m_IsHandleErrorMessages = isHandleErrorMessages;
            // Each Send call registers again and overwrites m_CommunicatorId, the id that
            // SendNextCommand uses to tag every outgoing command.
            FenreRelCommunication.Instance.Register(FenreRelCommunicatorEvent, out m_CommunicatorId);
            m_CommandsList = commandsList;
            m_CommandsIndex = 0;
            SendNextCommand();
        }
        #endregion

        #region Private ---------------------------------------------------

        private void SendNextCommand()
        {
            if (m_IsStopped)
                return;
            // Past the last command the run ends, so an empty list raises SendEndedEvent straight
            // from Send.
            if (m_CommandsIndex >= m_CommandsList.Count)
            {

                if (SendEndedEvent != null)
                    SendEndedEvent(this, new FenreRelSimpleEventArgs());
                return;
            }

            var connectionHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            // With no current connection nothing is sent and nothing drives the chain on, so the
            // run halts here without raising any event.
            if (connectionHandler == null)
                return;

            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, m_CommandsList[m_CommandsIndex], connectionHandler, 2000);
        }

        private void MessageReceived(CommunicatorEventArgs e)
        {
            if (m_IsStopped)
                return;

            // With error handling on, an ERR reply ends the run without moving the index on. With
            // it off, the reply counts as normal and the next command follows.
            if (e.MessageFromController.Contains("ERR") && m_IsHandleErrorMessages)
            {
                var err = new Services().HandlerErrorFromController(e, null);
                if (ErrorEvent != null)
                    ErrorEvent(this, new FenreRelSimpleEventArgs(err));
                return;
            }

            if (ReplyReceivedEvent != null)
            {
                ReplyReceivedEvent(this, e);
            }
            m_CommandsIndex++;
            SendNextCommand();
        }

        private void FenreRelCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    MessageReceived(e);
                    return;
            }
        }
        #endregion

        /// <summary>
        /// Only sets the flag: a later reply is ignored by MessageReceived, so no further command
        /// goes out.
        /// </summary>
        public void Stop()
        {
            m_IsStopped = true;
        }
    }
}
