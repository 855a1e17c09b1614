/*
 * Sends one command through a communication handler and reports the first reply or a timeout,
 * whichever comes first. SendAndReceive hooks the handler's MessageReceivedEvent, starts a timer
 * and then sends. The reply handler and the timeout handler each stop the timer, raise their own
 * event and unhook the handler. Stop does the same cleanup without raising any event.
 */
using System;
using System.Threading;

namespace LanleRia
{
    using PriveVel;
    public class FenreRelControllerCommandSendReceive
    {
        #region Events and handlers

        /// <summary>
        /// These are plain public delegate fields rather than events, so assigning one with =
        /// replaces every earlier subscriber.
        /// </summary>
        public SimpleEvent ReceivedMessageEvent;
        public SimpleEvent TimeoutOccuredEvent;

        #endregion

        #region Public functions

        public void SendAndReceive(FenreRelCommHandler commHandler, string command, int waitForReplayTimeout)
        {
            m_CommHandler = commHandler;

            m_CommHandler.MessageReceivedEvent+= MsgReceivEventHandler;

            m_WaitForReplayTimeout = waitForReplayTimeout;
            // A new timer is made on each call. Interval is in milliseconds and must be positive.
            // AutoReset defaults to true, so the handlers below must stop the timer to avoid
            // repeated timeouts.
            m_WaitForReplayTimer = new System.Timers.Timer();
            m_WaitForReplayTimer.Interval = m_WaitForReplayTimeout;
            m_WaitForReplayTimer.Elapsed += TimeoutHandler;
            
            // Enable the timer.
            m_WaitForReplayTimer.Enabled = true;
            m_CommHandler.SendString(command);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so TimeoutOccuredEvent
        /// subscribers run off the caller's thread.
        /// </summary>
        private void TimeoutHandler(object sender, EventArgs e)
        {
            if (m_WaitForReplayTimer != null)
            {
                m_WaitForReplayTimer.Stop();
            }

            if (TimeoutOccuredEvent != null)
            {
                TimeoutOccuredEvent(this, new FenreRelSimpleEventArgs("Timeout"));
            }

            if (m_CommHandler != null)
            {
                m_CommHandler.MessageReceivedEvent -= MsgReceivEventHandler;
                m_CommHandler = null;
            }
        }

        private void MsgReceivEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (m_WaitForReplayTimer != null)
            {
                m_WaitForReplayTimer.Stop();
            }

            if (ReceivedMessageEvent != null)
            {
                ReceivedMessageEvent(this, new FenreRelSimpleEventArgs(e.Message));
            }

            if (m_CommHandler != null)
            {
                m_CommHandler.MessageReceivedEvent -= MsgReceivEventHandler;
                m_CommHandler = null;
            }
        }

        public void Stop()
        {
            if (m_WaitForReplayTimer != null)
            {
                m_WaitForReplayTimer.Stop();
            }

            if (m_CommHandler != null)
            {
                m_CommHandler.MessageReceivedEvent -= MsgReceivEventHandler;
                m_CommHandler = null;
            }
        }
        #endregion

        #region Private attributes

        private int m_WaitForReplayTimeout;
        private FenreRelCommHandler m_CommHandler;
        private System.Timers.Timer m_WaitForReplayTimer;
        #endregion
    }
}
