/*
 * Asks the controller to save by sending one "ASave" message and reports the result: a reply
 * containing 'ERR' goes to Services and raises ErrorEvent, and any other reply raises
 * SaveEndedEvent.
 */
namespace BelviVo
{
    using System;
    using LanleRia;
    using PriveVel;
    public class DataControlsSaver
    {
        public event SimpleEvent ErrorEvent;
        public event SimpleEvent SaveEndedEvent;

        ulong m_CommunicatorId;

        public DataControlsSaver()
        {
            FenreRelCommunication.Instance.Register(this.CommunicatorEvent, out this.m_CommunicatorId);
        }

        /// <summary>
        /// Returns without sending anything or raising any event when there is no current
        /// connection.
        /// </summary>
        public void Save()
        {
            var communicatorHandler = FenreRelConnHandlerList.Instance.GetConnection(
                FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (communicatorHandler == null)
                return;

            FenreRelCommunication.Instance.SendMessageToServo(this.m_CommunicatorId, "ASave\r", communicatorHandler, 10000);
        }

        void CommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.Replay:
                    this.HandleReplayForSave(e);
                    break;
                // A communication error raises neither ErrorEvent nor SaveEndedEvent.
                case CommunicatorEventArgs.EventType.ErrorFromComm:

                    break;
            }
        }

        void HandleReplayForSave(CommunicatorEventArgs e)
        {
            if (e.MessageFromController.Contains("ERR"))
            {
                Services services = new Services();
                // Unlike the downloader, the error is handled with a null control and no
                // BeforeErrorHandlingEvent is raised.
                services.HandlerErrorFromController(e, null);
                if (this.ErrorEvent != null)
                    this.ErrorEvent(this, new FenreRelSimpleEventArgs());
                return;
            }

            if (this.SaveEndedEvent != null)
                this.SaveEndedEvent(this, new FenreRelSimpleEventArgs());
        }
    }
}
