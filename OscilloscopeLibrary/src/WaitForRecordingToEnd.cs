/*
 * Polls the drive's recording state until the recording ends, keeping one request in flight at a
 * time. Start arms a one-shot timer and each elapse sends ARecStat. The reply callback then does
 * one of three things: it raises RecordingEndedEvent and stops polling, raises StateReceivedEvent
 * and re-arms the timer, or raises ErrorEvent. m_IsStopped gates both the timer handler and the
 * callback.
 */
using System;
using System.Timers;
using PriveVel;
using LanleRia;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Polls the drive's recording state (ARecStat) until it reports the recording has ended:
    /// 2 waits for the trigger, 3 records after it, 4 has ended.
    /// </summary>
    public class WaitForRecordingToEnd
    {
        UInt64 m_CommunicatorId;
        Timer m_PollTimer;
        bool m_IsStopped;

        public event SimpleEvent ErrorEvent;
        public event SimpleEvent NumberOfPointsSavedReceivedEvent;
        public event SimpleEvent StateReceivedEvent;
        public event SimpleEvent RecordingEndedEvent;

        public WaitForRecordingToEnd()
        {
            FenreRelCommunication.Instance.Register(FenreRelCommunicatorEvent, out m_CommunicatorId);
            // A 100 ms one-shot timer: the next poll is armed only after a reply, so a new request
            // waits for the previous one to be answered.
            m_PollTimer = new Timer(100);
            m_PollTimer.AutoReset = false;
            m_PollTimer.Elapsed += new ElapsedEventHandler(PollTimerElapsed);
        }

        public void Start()
        {
            m_IsStopped = false;
            m_PollTimer.Start();
        }

        public void Stop()
        {
            m_IsStopped = true;
            m_PollTimer.Stop();
            // Only Stop removes the registration; errors and the end state leave it in place.
            FenreRelCommunication.Instance.UnRegister(m_CommunicatorId);
        }

        private void PollTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (m_IsStopped)
            {
                return;
            }

            FenreRelCommHandler comm = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (comm == null)
            {
                RaiseError("No connection");
                return;
            }

            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ARecStat\r", comm, 2000d);
        }

        private void FenreRelCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            if (m_IsStopped)
            {
                return;
            }

            if (e.TheEventType == CommunicatorEventArgs.EventType.Timeout)
            {
                RaiseError("Timeout");
                return;
            }

            if (e.MessageFromController.Contains("ERR"))
            {
                RaiseError(e.MessageSend + "///" + e.MessageFromController);
                return;
            }

            // Strips prompt and carriage-return characters from both ends, so "3\r>" becomes "3".
            string state = e.MessageFromController.Trim(new char[] { '>', '\r' });

            // The timer is not re-armed here, so polling ends, though m_IsStopped stays false.
            if (state == "4")
            {
                if (RecordingEndedEvent != null)
                {
                    RecordingEndedEvent(this, new FenreRelSimpleEventArgs());
                }
                return;
            }

            if (StateReceivedEvent != null)
            {
                // States 2 and 3 are reported as "trigger" and "triggered"; any other state is
                // passed on as received.
                StateReceivedEvent(this, new FenreRelSimpleEventArgs(state == "2" ? "trigger" : (state == "3" ? "triggered" : state)));
            }

            // Re-armed after every non-final reply, including states other than 2 and 3.
            m_PollTimer.Start();
        }

        private void RaiseError(string message)
        {
            m_IsStopped = true;
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs(message));
            }
        }
    }
}
