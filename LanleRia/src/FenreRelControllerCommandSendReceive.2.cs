/*
 * Sends one text command through a comm handler and waits for its next received message or a
 * timeout. SendAndReceive stores the handler, attaches the reply handler and starts a timer. A
 * reply or the timer firing stops the timer, raises ReceivedMessageEvent or TimeoutOccuredEvent,
 * and detaches from the handler; Stop does the same without raising anything.
 */
using System;
using System.Linq;
using System.Timers;

using PriveVel;

namespace LanleRia
{
    public class FenreRelControllerCommandSendReceive
    {
        public SimpleEvent ReceivedMessageEvent;
        public SimpleEvent TimeoutOccuredEvent;

        private int m_WaitForReplayTimeout;
        private FenreRelCommHandler m_CommHandler;
        private Timer m_WaitForReplayTimer;

        public void SendAndReceive(FenreRelCommHandler commHandler, string command,
                                    int waitForReplayTimeout)
        {
            if (commHandler == null)
                return;

            m_CommHandler = commHandler;

            m_CommHandler.MessageReceivedEvent += new SimpleEvent(MsgReceivEventHandler);
           

            m_WaitForReplayTimeout = waitForReplayTimeout;

            m_WaitForReplayTimer = new Timer();
            // Interval is in milliseconds. The timer would repeat, but TimeoutHandler stops it on
            // the first Elapsed, which runs on a thread-pool thread.
            m_WaitForReplayTimer.Interval = m_WaitForReplayTimeout;
            m_WaitForReplayTimer.Elapsed += new ElapsedEventHandler(TimeoutHandler);
            m_WaitForReplayTimer.Enabled = true;
            // The reply handler and the timer are set up before the send, so a reply arriving
            // during SendString is already handled.
            m_CommHandler.SendString(command);
        }

        // deatach events handler from the comm handler
        private void TimeoutHandler(object sender, EventArgs e)
        {
            if (m_WaitForReplayTimer != null)
                m_WaitForReplayTimer.Stop();

            if (TimeoutOccuredEvent != null)
                TimeoutOccuredEvent(this, new FenreRelSimpleEventArgs("Timeout"));

            if (m_CommHandler != null)
            {
                // Removing a newly made delegate works because delegates to the same method on the
                // same object compare equal.
                m_CommHandler.MessageReceivedEvent -= new SimpleEvent(MsgReceivEventHandler);
                m_CommHandler = null;
            }
        }

        private void MsgReceivEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (m_WaitForReplayTimer != null)
                m_WaitForReplayTimer.Stop();

            if (ReceivedMessageEvent != null)
                ReceivedMessageEvent(this, new FenreRelSimpleEventArgs(e.Message));

            if (m_CommHandler != null)
            {
                m_CommHandler.MessageReceivedEvent -= new SimpleEvent(MsgReceivEventHandler);
                m_CommHandler = null;
            }
        }

        // call this - if reply no longer needed, for deatach event handler from the comm handler
        public void Stop()
        {
            if (m_WaitForReplayTimer != null)
                m_WaitForReplayTimer.Stop();

            if (m_CommHandler != null)
            {
                m_CommHandler.MessageReceivedEvent -= new SimpleEvent(MsgReceivEventHandler);
                m_CommHandler = null;
            }

      
        }


       
    }
}
