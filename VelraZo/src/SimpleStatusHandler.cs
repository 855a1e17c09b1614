/*
 * Polls a list of status commands over and over and shows each reply in its mapped text box or
 * LED. Start resets the index and sends the first command. Each reply updates its control and
 * triggers the next command; after the last one, StartTimer waits before TimerCallback restarts
 * from the first command. An error reply does not end the round: the control is marked and polling
 * goes on. Stop sets a flag that SendNextCommand checks, and it also stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using LanleRia;
using PriveVel;
using BelviVo;

namespace VelraZo
{
    public class SimpleStatusHandler
    {
        #region Fields ---------------------------------------------------------------------

        public string Axis { get; set; } 
        private List<string> m_CommandsList;
        private Dictionary<string, Control> m_CommandStringToControl;
        private int m_CommandsIndex;
        private ulong m_CommunicatorId;
        private System.Timers.Timer m_Timer;
        private string m_SearchUpdateRateText;
        private bool m_IsStoped;

        #endregion

        #region CTORS -------------------------------------------------
        public SimpleStatusHandler(string searchUpdateRateText)
        {
            m_SearchUpdateRateText = searchUpdateRateText;
            FenreRelCommunication.Instance.Register(FenreRelPcSuiteCommunicatorEvent, out m_CommunicatorId);
            m_IsStoped = false;
            // Elapsed fires on a thread-pool thread, so the rounds it starts do not run on the UI
            // thread; every control change therefore goes through the control's dispatcher.
            m_Timer = new System.Timers.Timer(1000);
            m_Timer.Elapsed += new ElapsedEventHandler(TimerCallback);
        }
        #endregion

        public void Start(List<string> commandsList, Dictionary<string, Control> commandStringToControl)
        {
            m_CommandsList = commandsList;
            m_CommandStringToControl = commandStringToControl;

            m_IsStoped = false;
            m_CommandsIndex = 0;
            SendNextCommand();
        }

        public void Stop()
        {
            m_IsStoped = true;
            m_Timer.Stop();
        }

        private void TimerCallback(Object source, ElapsedEventArgs e)
        {
            // The timer is stopped first so it cannot fire again while the next round runs.
            // StartTimer restarts it after that round's last reply.
            m_Timer.Stop();
            m_CommandsIndex = 0;
            SendNextCommand();
        }

        private void StartTimer()
        {
            double interval;
            try
            {
                // The pause between rounds is fixed at 0.25 seconds, so the timer is set to 250
                // ms. A zero value would fall back to 1 second.
                interval = 0.25;
            }
            catch (CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception)
            {
                interval = 1;
            }
            
            if(interval == 0)
                interval = 1;

            m_Timer.Interval = interval * 1000;
            m_Timer.Start();
        }

        private void SendNextCommand()
        {
            // A reply that arrives after Stop ends the chain here.
            if (m_IsStoped)
                return;
            // A full round ends by starting the timer, not by raising an event. With an empty
            // list, this simply re-arms every 250 ms.
            if (m_CommandsIndex >= m_CommandsList.Count)
            {
                StartTimer();
                return;
            }

            var connectionHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            // With no current connection the round ends without starting the timer, so polling
            // stays stopped until Start is called again.
            if (connectionHandler == null)
                return;

            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, Axis + m_CommandsList[m_CommandsIndex] + "\r", connectionHandler, 2000);
        }

        /// <summary>
        /// Builds the same reply, description, command text that SendStatusMessageList builds. If
        /// anything throws before the text is set, errDescription stays null and the reply is then
        /// treated as a normal value.
        /// </summary>
        private void GetErrorMessageAndCode(string messageFromController, string messageToController, out int errorCode, out string errDescription)
        {
            errorCode = -1;
            errDescription = null;
            try
            {
                messageToController = messageToController.Substring(1);
                errorCode = FenreRelControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(messageFromController);
                try
                {
                    errDescription = FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errorCode);
                }
                catch (FormatException)
                {
                    errDescription = null;
                }
                if (errDescription == null)
                    errDescription = "\r\n" + messageFromController + "\r\n";
                else
                    errDescription = messageFromController + "\r\n" + errDescription + "\r\n";

                errDescription = errDescription + messageToController;
            }
            catch (Exception)
            {
            }
        }

        private void MessageReceived(CommunicatorEventArgs e)
        {
            char[] charsToTrim = { '>', '\r' };
            var messageFromController = e.MessageFromController.Trim(charsToTrim);
            var messageToController = e.MessageSend.Trim(charsToTrim);
            // Drops the axis character; the upper-case form of the rest is the map key.
            messageToController = messageToController.Substring(1);
            int errorCode = -1;
            string errDescription = null;
            if (messageFromController.Contains("ERR"))
            {
                GetErrorMessageAndCode(messageFromController, messageToController, out errorCode, out errDescription);
            }
            TextBox textBox = null;
            Led led = null;
            // Unmapped commands, and controls that are neither TextBox nor Led, get no update, but
            // the round still moves on.
            if (m_CommandStringToControl.ContainsKey(messageToController.ToUpper()))
            {
                var currControl = m_CommandStringToControl[messageToController.ToUpper()];
                if (currControl is TextBox)
                {
                    textBox = currControl as TextBox;
                }
                else if (currControl is Led)
                {
                    led = currControl as Led;
                }
            }

            // errDescription is set only for ERR replies whose error text could be built. In that
            // case the round moves on without showing a value.
            if (errDescription != null)
            {
                if (textBox != null)
                {
                    // A text box shows "***" only for these listed codes; for any other code it
                    // keeps its last value.
                    if (errorCode == 7 || errorCode == 13 || errorCode == 14 ||
                     errorCode == 20 || errorCode == 24 || errorCode == 25)
                    if (textBox != null)
                    {
                        textBox.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                        delegate()
                        {
                            textBox.Text = "***";
                        }
                        ));
                    }
                }
                else if (led != null)
                {
                    // Any error on an LED command turns that LED red, whatever the code.
                    led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                    delegate()
                    {
                        led.LedColor = Brushes.Red;
                        led.InvalidateVisual();
                    }));
                }
                m_CommandsIndex++;
                SendNextCommand();
                return;
            }

            if (textBox != null)
            {
                textBox.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                  delegate()
                  {
                      int val;
                      // A reply that is not an integer shows as 0. en-US formatting gives plain
                      // digits with no group separators.
                      int.TryParse(messageFromController, out val);
                      var culture = new System.Globalization.CultureInfo("en-US");
                      textBox.Text = val.ToString(culture);
                      textBox.Foreground = Brushes.DarkBlue;
                  }));
            }
            else if (led != null)
            {
                led.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                   delegate()
                   {
                       // Only "0" and "1" change the colour; any other reply leaves the colour as
                       // it was, though the LED is still redrawn.
                       if (messageFromController == "0")
                       {
                         
                           led.LedColor = System.Windows.Media.Brushes.White;
                       }
                       else if (messageFromController == "1")
                       {
                         
                           led.LedColor = System.Windows.Media.Brushes.Green;
                       }
                       led.InvalidateVisual();
                   }));
            }
            // Each reply triggers the next command, so a round sends only one request at a time.
            m_CommandsIndex++;
            SendNextCommand();
        }

        private void FenreRelPcSuiteCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    MessageReceived(e);
                    return;
            }
        }
    }
}
