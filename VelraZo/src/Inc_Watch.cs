/*
 * Two handlers query a servo controller through the shared FenreRelCommunication instance and show
 * the replies on LED indicators. SparkLedsHandler sends six spark queries one at a time. Start
 * resets the index and sends the first query, and each reply colours the LED at that index,
 * advances the index and sends the next query, until the list runs out and SparkLedsUpdatedEvent
 * fires. StatRegLedsHandler sends one status-register query for the selected axis and, when the
 * reply comes, drives each configured LED from bit fields of the returned number. Both register a
 * callback in their constructor and get replies only through it; error replies raise error events
 * instead of updating LEDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using LanleRia;
using PriveVel;
using BelviVo;

namespace VelraZo
{
    public class SparkLedsHandler
    {
        /// <summary>
        /// The LEDs are indexed in step with m_CommandsList: the reply to command i colours
        /// m_SparkLeds[i]. With fewer than six LEDs, the out-of-range access is caught in
        /// MessageReceived and reported through SparkErrorEvent.
        /// </summary>
        private List<Led> m_SparkLeds = null;
        private List<string> m_CommandsList = null;
        /// <summary>
        /// Index of the command whose reply is awaited. A value equal to the command count means
        /// the sequence has finished or was stopped by Clear.
        /// </summary>
        private int m_CommandsIndex = 0;

        /// <summary>
        /// Filled in by Register and passed with every SendMessageToServo call from this instance.
        /// </summary>
        private ulong m_CommunicatorId = 0;

        public event SimpleEvent SparkLedsUpdatedEvent;

        public event SimpleEvent SparkErrorEvent;

        public SparkLedsHandler(List<Led> sparkLeds)
        {
            m_SparkLeds = sparkLeds;

            m_CommandsList = new List<string>();
            m_CommandsList.Add("ASparkOn[1]\r");
            m_CommandsList.Add("ASparkOn[2]\r");
            m_CommandsList.Add("ASparkOn[3]\r");
            m_CommandsList.Add("ASparkOn[4]\r");
            m_CommandsList.Add("ASparkOn[5]\r");
            m_CommandsList.Add("ASparkOn[6]\r");

            FenreRelCommunication.Instance.Register(FenreRelPcSuiteCommunicatorEvent, out m_CommunicatorId);
        }

        public void Start()
        {
            m_CommandsIndex = 0;
            SendNextCommand();
        }

        private void SendNextCommand()
        {
            // Example: after the sixth reply MessageReceived raises the index to 6, which equals
            // Count, so the completion event fires instead of another send.
            if (m_CommandsIndex >= m_CommandsList.Count)
            {
                if (SparkLedsUpdatedEvent != null)
                {
                    SparkLedsUpdatedEvent(this, new PriveVel.FenreRelSimpleEventArgs());
                }

                return;
            }

            FenreRelCommHandler mCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            
            // With no current connection the chain stops here without raising any event, so
            // listeners waiting for SparkLedsUpdatedEvent are not notified.
            if (mCommHandler == null)
            {
                return;
            }

            // This only sends the command; the reply arrives later through
            // FenreRelPcSuiteCommunicatorEvent, which continues the chain.
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, m_CommandsList[m_CommandsIndex], mCommHandler, 4000d);
        }

        private void SetLedStatus(string message, Led led)
        {
            int value;
            // Strips carriage returns and prompt characters from both ends, so "1\r>" becomes "1".
            // If parsing fails, value stays 0 and the LED shows White, the same as a zero reply.
            message = message.Trim('\r', '>');
            int.TryParse(message, out value);

            // Invoke runs the change on the LED's dispatcher thread and blocks until it is done,
            // so the LED is updated before the next command goes out.
            led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                       delegate()
                                       {
                                           if (value == 0)
                                           {
                                               led.LedColor = Brushes.White;  //No spark fault for this axis
                                           }
                                           else
                                           {
                                               // Any nonzero reply, including a negative one, shows
                                               // Blue.
                                               led.LedColor = Brushes.Blue;
                                           }
                                           led.InvalidateVisual();
                                       }));
        }

        private void MessageReceived(string messageFromController, string messageToController)
        {
            try
            {
                // The check ignores case. An error reply ends the sequence without advancing the
                // index, so the remaining axes are not queried.
                if (messageFromController.ToUpper().Contains("ERR"))
                {
                    //error occurs. notify main function
                    if (SparkErrorEvent != null)
                    {
                        SparkErrorEvent(this, new FenreRelSimpleEventArgs(messageFromController + ";" + messageToController));
                    }

                    return;
                }

                // A reply that arrives after Clear set the index to Count lands here and only
                // raises the completion event; no LED is touched.
                if (m_CommandsIndex < 0 || m_CommandsIndex >= m_CommandsList.Count)
                {
                    //error index
                    if (SparkLedsUpdatedEvent != null)
                    {
                        SparkLedsUpdatedEvent(this, new PriveVel.FenreRelSimpleEventArgs());
                    }

                    return;
                }


                SetLedStatus(messageFromController, m_SparkLeds[m_CommandsIndex]);

                // The index is advanced before sending so that the next reply maps to the next
                // LED.
                m_CommandsIndex++;

                SendNextCommand();
            }
            catch (Exception ex)
            {
                // Any exception from colouring, indexing or sending is reported together with the
                // outgoing message, and the chain stops.
                if (SparkErrorEvent != null)
                {
                    SparkErrorEvent(this, new FenreRelSimpleEventArgs("Excetption: " + ex.Message + ";" + messageToController));
                }
            }
        }

        private void FenreRelPcSuiteCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    MessageReceived(e.MessageFromController, e.MessageSend);
                    break;
                default:
                    break;
            }
        }

        public void Clear()
        {
            if (m_SparkLeds == null)
            {
                return;
            }

            // Setting the index to Count makes any pending reply fall into the range guard in
            // MessageReceived, which ends the sequence.
            m_CommandsIndex = m_CommandsList.Count;

            foreach (var led in m_SparkLeds)
            {
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                       delegate()
                                       {
                                           led.LedColor = Brushes.White;
                                           led.InvalidateVisual();
                                       }));
            }
        }
    }

    public class StatRegLedsHandler
    {
        private ulong m_CommunicatorId = 0;

        /// <summary>
        /// Set by each Start call. A reply that arrives before the first Start only raises
        /// GeneralLedsHandleEndedEvent.
        /// </summary>
        private List<GeneralLedsData> m_GeneralLeds = null;

        public event SimpleEvent GeneralLedsHandleEndedEvent;
        public event SimpleEvent ErrorEvent;
		/// <summary>
		/// Optional. When it is null, or nothing is selected, axis "A" is queried.
		/// </summary>
		public AxisComboBox CBOX_SelectAxis { get ; set ;}

        public StatRegLedsHandler()
        {
            FenreRelCommunication.Instance.Register(FenreRelPcSuiteCommunicatorEvent, out m_CommunicatorId);
        }

        public void Start(List<GeneralLedsData> generalLeds)
        {
            m_GeneralLeds = generalLeds;

            FenreRelCommHandler mCommHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (mCommHandler == null)
            {
                return;
            }

            string axisLetter = "A";
            if (null != CBOX_SelectAxis)
            {
                // Invoke is synchronous, so axisLetter holds the combo box text before the command
                // is built.
                CBOX_SelectAxis.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                       delegate()
                                       {
                                           if (CBOX_SelectAxis.SelectedIndex < 0)
                                           {
                                               axisLetter = "A";
                                           }
                                           else
                                           {
                                               axisLetter = CBOX_SelectAxis.Text;
                                           }
                                       }));
            }


            // Example: with "B" selected the command is "BStatReg\r".
            string commandToSend = axisLetter + "StatReg" + "\r";

            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, commandToSend, mCommHandler, 2000d);
        }

        private void GetGeneralLedsValues(CommunicatorEventArgs e)
        {
            if (m_GeneralLeds == null)
            {
                if (GeneralLedsHandleEndedEvent != null)
                {
                    GeneralLedsHandleEndedEvent(this, new FenreRelSimpleEventArgs());
                }

                return;
            }

            String statReg = e.MessageFromController;

            // Unlike the spark handler, this check is case-sensitive.
            if (statReg.Contains("ERR"))
            {
                Services services = new Services();
                services.HandlerErrorFromController(e, (System.Windows.Controls.Control)null);

                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs(e.MessageFromController));
                }

                return;
            }

            // Example: ">1234\r" becomes "1234" before parsing.
            statReg = statReg.Trim('>', '\r');
            uint value = 0;
            // On a parse failure the user is warned, the indicators keep their state and
            // ErrorEvent is raised.
            if (!uint.TryParse(statReg, out value))
            {
                // Parameter.comboboxStyle chooses between the Chinese and English text of the same
                // warning.
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.Forms.MessageBox.Show("发送一个无效的IO值\\r\\n" + statReg, "提示");
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Sent an invalid IO value\\r\\n" + statReg, "Tips");
                }
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs(e.MessageFromController));
                }
                return;
            }

            HandleReplayForStatReg(value);              
        }

        private void HandleReplayForStatReg(uint valueFromController)     
        {
            foreach (var item in m_GeneralLeds)
            {
                int bitIndex = item.TheBit;

                // Example: with value 13 (binary 1101) and bit 2, the shift gives 3. A two-bit
                // type then loads 3 & 3 = 3 and a single-bit type loads 3 & 1 = 1. For a uint, C#
                // uses only the low five bits of the shift count.
                uint tempValue = valueFromController >> bitIndex;

                uint loadValue = 0;

                if (item.TheType == GeneralLedsData.GeneralLedsTypes.WhiteYellowOrengeRed)
                {
                    loadValue = tempValue & 0x03;
                }
                else
                {
                    loadValue = tempValue & 0x01;
                }

                LedsServices.Handle(item.TheType, loadValue, item.TheLed);
            }

            // Raised once, after every configured LED has been handled for this reply.
            if (GeneralLedsHandleEndedEvent != null)
            {
                GeneralLedsHandleEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        private void FenreRelPcSuiteCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    // Every received message is treated as a status-register reply; other event
                    // types are ignored.
                    GetGeneralLedsValues(e);
                    break;
                default:
                    break;
            }
        }
    }
}
