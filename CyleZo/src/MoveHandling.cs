/*
 * Drives one axis through a fixed chain of servo commands on the current connection. Start sends
 * the motion mode, and each reply that reaches the callback registered in the constructor triggers
 * the next command: MotorOn=1, then Begin, with MotiondEndedEvent raised after the Begin reply.
 * Steps are matched on the text of the command that was sent, so they depend on m_Axis as set by
 * Start. GetMotionStat queries the status separately, and the trimmed answer is raised through
 * MotiondStatEvent. Any reply containing ERR stops the chain and raises the error events instead.
 */
using System;
using System.Linq;
using LanleRia;


namespace CyleZo
{
    public class MoveHandling
    {
        /// <summary>
        /// Identifier returned when the callback is registered; it is passed with every command
        /// this class sends.
        /// </summary>
        private ulong m_CommunicatorId;
        public MoveHandling()
        {
            FenreRelCommunication.Instance.Register(RegisterCommunicatorEvent, out m_CommunicatorId);
        }
        private string m_Axis;
        public void Start(string axis, int motionMode)
        {
            m_Axis = axis;
            // Uses the connection at the current index; if there is none, nothing is sent and no
            // event follows.
            FenreRelCommHandler temp = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (temp == null)
                return;
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, m_Axis + "MotionMode=" + motionMode.ToString() + "\r", temp, 2000);
        }

        public event PriveVel.SimpleEvent ErrorEvent;
        public event PriveVel.SimpleEvent MotiondEndedEvent;
        public event PriveVel.SimpleEvent MotiondStatEvent;
        public event PriveVel.SimpleEvent BeforeErrorHandlingEvent;
        public event PriveVel.SimpleEvent AfterErrorHandlingEvent;
        private void MessageReceived(CommunicatorEventArgs e)
        {
            // Error replies are checked before any step matching. The before event, the shared
            // controller error handler, the after event and the error event run in that order, and
            // the chain stops.
            if (e.MessageFromController.Contains("ERR"))
            {
                if (BeforeErrorHandlingEvent != null)
                    BeforeErrorHandlingEvent(this,
                        new PriveVel.FenreRelSimpleEventArgs());
                new BelviVo.Services().HandlerErrorFromController(e, null);
                if (AfterErrorHandlingEvent != null)
                    AfterErrorHandlingEvent(this,
                        new PriveVel.FenreRelSimpleEventArgs());
                if (ErrorEvent != null)
                    ErrorEvent(this,
                        new PriveVel.FenreRelSimpleEventArgs());
                return;
            }
            FenreRelCommHandler tempConnection = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (tempConnection == null) return;
            // Matching uses m_Axis from the last Start, so a GetMotionStat call for a different
            // axis is not recognized here. Trimming '>' and '\r' from both ends turns a reply such
            // as "0\r>" into "0".
            if (e.MessageSend.Contains(m_Axis + "MotionStat"))
            {
                char[] temp = new char[] { '>', '\r' };
                string k = e.MessageFromController.Trim(temp);
                if (MotiondStatEvent != null)
                    MotiondStatEvent(this,
                        new PriveVel.FenreRelSimpleEventArgs(k));
            }
            else if (e.MessageSend.Contains(m_Axis + "MotionMode="))
            {
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, m_Axis + "MotorOn=1\r", tempConnection, 2000);
            }
            else if (e.MessageSend == m_Axis + "MotorOn=1\r")
            {
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, m_Axis+"Begin\r", tempConnection, 2000);
            }
            else if (e.MessageSend == m_Axis + "Begin\r")
            {
                if (MotiondEndedEvent != null)
                    MotiondEndedEvent(this,
                        new PriveVel.FenreRelSimpleEventArgs());
            }
        }
        private void RegisterCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                // Only received-message events advance the chain; all other event types are
                // ignored.
                case CommunicatorEventArgs.EventType.MessageReceived: MessageReceived(e); break;
                default: break;
            }
        }
        public void GetMotionStat(string axis)
        {
            FenreRelCommHandler tempConnection = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (tempConnection == null) return;
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, axis + "MotionStat\r", tempConnection, 2000);
        }
    }
}
