/*
 * Sends tuning and position commands to the servo on the current connection and turns controller
 * replies into events. The constructor registers a callback with FenreRelCommunication, and the id
 * it gets back is passed with every send. Each command method looks up the current connection and
 * returns silently if there is none. Otherwise it sends the axis prefix, a command and "\r", with
 * 2000 as the last argument. A reply containing "ERR" runs BeforeErrorHandlingEvent, then Services
 * error handling, then AfterErrorHandlingEvent, then ErrorEvent. Any other reply raises
 * ServiceEndedEvent.
 */
using System;
using System.Linq;
using System.Windows;


using PriveVel;
using LanleRia;
using BelviVo;
using CyleZo;


namespace CyleZo
{
	public class FenreRelPIDTuningGeneralServices
    {
        #region "Ctor"

        public FenreRelPIDTuningGeneralServices()
        {
            // The returned id is stored in m_CommunicatorId and passed with each
            // SendMessageToServo call.
            FenreRelCommunication.Instance.Register(FenreRelCommunicatorEvent, out m_CommunicatorId);

        }

        #endregion

        #region "Public"

		public event SimpleEvent ErrorEvent;
		public event CommunicatorEvent ServiceEndedEvent;
		public event SimpleEvent BeforeErrorHandlingEvent;
		public event SimpleEvent AfterErrorHandlingEvent;

        #endregion

		#region "Private"

        private void MessageReceived(CommunicatorEventArgs e)
        {

			// A case-sensitive substring test, so "ERR" anywhere in the reply counts as an error.
			if(e.MessageFromController.Contains("ERR"))
			{
				if(null != BeforeErrorHandlingEvent)
				{
					BeforeErrorHandlingEvent(this,new FenreRelSimpleEventArgs());
				}
				Services service = new Services();
				service.HandlerErrorFromController(e, null);

				if (null != AfterErrorHandlingEvent)
				{
					AfterErrorHandlingEvent(this, new FenreRelSimpleEventArgs());
				}	

				// Raised last, after the controller error has been handled, and carries the raw
				// reply text.
				if(null != ErrorEvent)
				{
					ErrorEvent(this,new FenreRelSimpleEventArgs(e.MessageFromController));
				}
			}
			else
			{
				// Every reply without "ERR" lands here, including replies to queries such as
				// PosRef or ComtMode[4], so handlers must read the message itself.
				if(null != ServiceEndedEvent)
				{
					ServiceEndedEvent(this,e);
				}
			}


		}

        private void FenreRelCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            // Only MessageReceived is handled; all other event types are ignored.
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
					MessageReceived(e);
                    break;

           }
        }

		public void InjectType(string axis,int value)
		{
			// The connection is resolved on each call, so changing CurrentConnectionIndex
			// redirects later commands.
			FenreRelCommHandler commHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
			if (null == commHandler)
			{
				return;
			}
			// With axis "A" and value 5, the text sent is "AInjectType=5\r".
			FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId,axis + "InjectType=" + value.ToString() + "\r",commHandler,2000);
		}
		
		public void GainOn(string axis,int value)
		{
			FenreRelCommHandler commHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
			if (null == commHandler)
			{
				return;
			}
			FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId,axis + "AutoGOn=" + value.ToString() + "\r",commHandler,2000);
		}
		
		public void GetComtMode4(string axis)
		{
			FenreRelCommHandler commHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
			if (null == commHandler)
			{
				return;
			}
			FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId,axis + "ComtMode[4]\r",commHandler,2000);
		}
		
		public void SetAutoGCopy(string axis)
		{
			FenreRelCommHandler commHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
			if (null == commHandler)
			{
				return;
			}
			FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId,axis + "AutoGCopy\r",commHandler,2000);
		}
		public void CalcFilters(string axis)
		{
			FenreRelCommHandler commHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
			if (null == commHandler)
			{
				return;
			}
			FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId,axis + "CalcFilters\r",commHandler,2000);
		}
		public void GetPosRef(string axis)
		{
			FenreRelCommHandler commHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
			if (null == commHandler)
			{
				return;
			}
			FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId,axis + "PosRef\r",commHandler,2000);
		}
		public void ZeroPosition(string axis)
		{
			FenreRelCommHandler commHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
			if (null == commHandler)
			{
				return;
			}
			// Sends "SetPosition,0" for the axis, for example "ASetPosition,0\r".
			FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId,axis + "SetPosition,0\r",commHandler,2000);
		}

        /// <summary>
        /// Stays 0 until Register sets it in the constructor.
        /// </summary>
        private ulong m_CommunicatorId;
		
		#endregion
	}
}
