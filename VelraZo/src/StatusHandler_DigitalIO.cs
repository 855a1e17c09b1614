/*
 * Polls the controller's digital inputs and shows them on a row of LED images. The constructor
 * registers a callback with the shared communication service, and SendRequestForDigitalIOs sends
 * the DInPort request under the returned id. Each received reply is parsed as an unsigned bit
 * field that switches the LEDs in list order; error replies and unparsable replies raise
 * ErrorEvent instead. LedsList must be set before a reply arrives.
 */
using System;
using LanleRia;
using PriveVel;
using System.Collections.Generic;
using BelviVo;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Windows.Forms;

namespace VelraZo
{
    /// <summary>
    /// Handles the status of the digital IOs.
    /// </summary>
    public class StatusHandler_DigitalIO
    {
        /// <summary>
        /// an event fired after the digital IO values have been handled.
        /// </summary>
        public event SimpleEvent DigitalIOHandleEndedEvent;
        /// <summary>
        /// Raised with the raw reply when it holds "ERR" or is not an unsigned integer.
        /// </summary>
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Id returned by Register, sent with every request made by this handler.
        /// </summary>
        private ulong m_CommunicatorId;

        public StatusHandler_DigitalIO()
        {
            FenreRelCommunication.Instance.Register(FenreRelPcSuiteCommunicatorEvent, out m_CommunicatorId);
        }

        /// <summary>
        /// Send Request For Digital IO's
        /// </summary>
        public void SendRequestForDigitalIOs()
        {
            FenreRelCommHandler theConnection = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            // With no current connection the request is dropped and no event is raised.
            if (theConnection == null)
                return;
            // An unset or empty Axis falls back to "A", so the request becomes "ADInPort" followed
            // by a carriage return.
            string axis = "A";
            if (this.Axis == null || this.Axis == "")
            {
                axis = "A";
            }
            else
                axis = this.Axis; 


            string messageToSend = axis + "DInPort\r";
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, messageToSend, theConnection, 2000);

        }

        public string Axis { get; set; }

        public List<IOImage> LedsList { get; set; }

        /// <summary>
        /// Get the digital IO's values
        /// </summary>
        /// <param name="e">the CommunicationEvent object</param>
        private void GetDigitalIOsValues(CommunicatorEventArgs e)
        {
            string rxData = e.MessageFromController;
            if (rxData.Contains("ERR"))
            {
                Services errHandler = new Services();
                errHandler.HandlerErrorFromController(e, null);
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new PriveVel.FenreRelSimpleEventArgs(e.MessageFromController));
                }
                return;
            }
            // Leading and trailing '>' and carriage-return characters are stripped before parsing.
            rxData = rxData.Trim(new char[] { '>', '\r' });
            uint rxDataUint;
            if (!UInt32.TryParse(rxData, out rxDataUint))
            {
                // The invalid-value notice is in Chinese when Parameter.comboboxStyle is false and
                // in English otherwise. MessageBox.Show blocks this thread until the notice is
                // dismissed.
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("发送一个无效的IO值\\r\\n" + rxData, "提示");
                }
                else
                {
                    MessageBox.Show("Sent an invalid IO value\\r\\n" + rxData, "Tips");
                }
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new PriveVel.FenreRelSimpleEventArgs(e.MessageFromController));
                }
                return;
            }
            // Bit k drives the k-th LED, lowest bit first. A value of 5 (binary 101) lights the
            // first and third LEDs and turns the second off.
            byte k = 0; // bit offset in the RxData integer
            foreach (IOImage led in LedsList)
            {
                if ((rxDataUint >> k & 1) == 1)
                {
                    // Invoke runs the change synchronously on the LED's dispatcher thread, because
                    // WPF elements may only be changed there.
                    led.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        led.MyImageSource = LanleRia.Parameter.Instance.m_ImageSourceLightOn;
                        led.InvalidateVisual();
                    }));
                }
                else
                {
                    led.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        led.MyImageSource = LanleRia.Parameter.Instance.m_ImageSourceLightOff;
                        led.InvalidateVisual();
                    }));
                }
                k++;
            }


            // Fired only after every LED in the list has been set.
            if (DigitalIOHandleEndedEvent != null)
                DigitalIOHandleEndedEvent(this, new PriveVel.FenreRelSimpleEventArgs());
        }

        /// <summary>
        ///  PC Suite Communicator Event
        /// </summary>
        /// <param name="sender">the object who fires the event</param>
        /// <param name="e">the event parameters</param>
        void FenreRelPcSuiteCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            if (e.TheEventType == CommunicatorEventArgs.EventType.MessageReceived)
            {
                GetDigitalIOsValues(e);
            }
        }

    }
}
