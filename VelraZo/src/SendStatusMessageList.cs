/*
 * Reads a list of status values from the controller one command at a time and writes each reply,
 * formatted for display, into the text box mapped to that command. The constructor registers the
 * reply callback once. Start stores the commands, the command-to-control map and the axis prefix,
 * then sends the first message. Each reply is either treated as an error, which shows a dialog and
 * ends the run with ErrorEvent, or formatted, shown, reported by StatusUpdatedEvent and followed
 * by the next command; after the last reply UploadEndedEvent is raised. Some replies are stored in
 * m_MessageHandlerFunInputs instead of being shown, and later formatting uses them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;

using LanleRia;
using PriveVel;
using VelraZo.Messages;

namespace VelraZo
{
    public class SendStatusMessageList
    {
        private ulong m_CommunicatorId;

        private List<string> m_CommandsList;
        /// <summary>
        /// Looked up by the sent message with its first character removed. The error path uses the
        /// upper-case form of that name; the normal path uses it exactly as sent.
        /// </summary>
        private Dictionary<string, System.Windows.Controls.Control> m_CommandStringToTextBox;
        private int m_CommandIndex;
        private string m_Axis;
        /// <summary>
        /// Gathers values from earlier replies, such as PeakCL or EncRes, that the message classes
        /// receive when formatting later replies. It lives as long as this object, so values from a
        /// previous Start stay until they are overwritten.
        /// </summary>
        private MessageHandlerFunInputs m_MessageHandlerFunInputs;

        //Events -------------------------------------------------
        public event SimpleEvent ErrorEvent;
        public event SimpleEvent StatusUpdatedEvent;
        public event SimpleEvent UploadEndedEvent;

        #region CTORS -------------------------------------------------
        public SendStatusMessageList()
        {
            // Registered once per instance, so repeated Start calls all reuse the same
            // communicator id.
            FenreRelCommunication.Instance.Register(FenreRelCommunicatorEvent, out m_CommunicatorId);
            m_MessageHandlerFunInputs = new MessageHandlerFunInputs();
        }
        #endregion

        //Methods ----------------------------------------------------------
        public void Start(List<string> commandsList, Dictionary<string, Control> commandStringToTextBox, string axis)
        {
            m_CommandsList = commandsList;
            m_CommandStringToTextBox = commandStringToTextBox;
            m_Axis = axis;

            m_CommandIndex = 0;

            SendNextMessage();
        }

        private void SendNextMessage()
        {
            // After the last reply the upload ends, so an empty list raises UploadEndedEvent
            // straight from Start.
            if (m_CommandIndex >= m_CommandsList.Count)
            {
                if (UploadEndedEvent != null)
                    UploadEndedEvent(this, new FenreRelSimpleEventArgs());
                return;
            }

            var connectionHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            // With no current connection nothing is sent and the run halts without raising any
            // event.
            if (connectionHandler == null)
                return;

            var messageToSend = m_Axis + m_CommandsList[m_CommandIndex] + "\r";

            // The axis letter comes first and a carriage return last. The wait value passed here
            // is 4000, where the other senders pass 2000.
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, messageToSend, connectionHandler, 4000);
        }

        /// <summary>
        /// Returns the text to show for an error reply. It returns null when the reply was handled
        /// by marking the mapped text box with "***", or when anything throws. A non-error reply
        /// comes back unchanged, and a null reply gives an empty string.
        /// </summary>
        private string HandleErrorMessage(string messageFromController, string messageToController)
        {
            try
            {
                if (messageFromController == null)
                    return "";
                // Error ------------------------------------------
                if (!messageFromController.ToUpper().Contains("ERR"))
                    return messageFromController;

                char[] charsToTrim = { '>', '\r' };
                messageFromController = messageFromController.Trim(charsToTrim);
                messageToController = messageToController.Trim(charsToTrim);
                // Drops the axis character so the remainder can match the map keys.
                messageToController = messageToController.Substring(1);

                var errorCode = FenreRelControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(messageFromController);
                // For these listed codes a mapped text box shows "***" instead of a dialog. A
                // command that is not in the map still falls through to the dialog text.
                if (errorCode == 7 || errorCode == 13 || errorCode == 14 ||
                    errorCode == 20 || errorCode == 24 || errorCode == 25)
                {
                    if (m_CommandStringToTextBox.ContainsKey(messageToController.ToUpper()))
                    {
                        var currTextBox = m_CommandStringToTextBox[messageToController.ToUpper()];
                        var currTextBoxAsTextBox = currTextBox as TextBox;
                        currTextBoxAsTextBox.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                        delegate()
                        {
                            currTextBoxAsTextBox.Text = "***";
                        }
                        ));
                        return null;
                    }
                }
                var err = "";
                try
                {
                    err = FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errorCode);
                }
                catch (FormatException)
                {
                    err = null;
                }
                // The result reads reply, description, then command. For example, reply R with
                // description D for command C gives R, a newline, D, a newline, C. Without a
                // description, the text starts with a blank line.
                if (err == null)
                    err = "\r\n" + messageFromController + "\r\n";
                else
                    err = messageFromController + "\r\n" + err + "\r\n";

                err = err + messageToController;

                return err;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void MessageReceived(string messageFromController, string messageToController)
        {
            try
            {
                // An error reply always ends the run: ErrorEvent is raised even when the "***"
                // case left nothing to show, and the index does not move on.
                if (messageFromController.ToUpper().Contains("ERR"))
                {
                    var err = HandleErrorMessage(messageFromController, messageToController);
                    if (err != null)
                    {
                        System.Windows.Forms.MessageBox.Show(err, "Tips");
                    }
                    if (ErrorEvent != null)
                        ErrorEvent(this, new FenreRelSimpleEventArgs());
                    return;
                }

                char[] charsToTrim = { '>', '\r' };
                messageToController = messageToController.Trim(charsToTrim);
                messageFromController = messageFromController.Trim(charsToTrim);
                // Removes the axis character, so "AEncRes" becomes "EncRes" for the map lookup and
                // the name checks below.
                messageToController = messageToController.Substring(1);

               Brush forground = Brushes.DarkBlue;

                // The formatter may change forground, which starts as DarkBlue.
                messageFromController = GetDisplayMessageFromReceivedMessage(messageFromController, messageToController, ref forground);

                // Commands missing from the map are still reported and still move the run on; they
                // are just not displayed.
                if (m_CommandStringToTextBox.ContainsKey(messageToController))
                {
                    var currTextBox = m_CommandStringToTextBox[messageToController];
                    var currTextBoxAsTextBox = currTextBox as TextBox;

                    currTextBoxAsTextBox.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                     delegate()
                     {
                         // The second assignment is the one that shows, so the colour chosen by
                         // the formatter wins.
                         currTextBoxAsTextBox.Foreground = Brushes.DarkBlue;
                         currTextBoxAsTextBox.Foreground = forground;
                         currTextBoxAsTextBox.Text = messageFromController;
                     }
                     ));
                }

                if (StatusUpdatedEvent != null)
                    StatusUpdatedEvent(this, new FenreRelSimpleEventArgs(messageFromController));

                // The next command goes out only after this reply has been shown. An exception
                // above skips this step, so the run stops after the exception dialog.
                m_CommandIndex++;
                SendNextMessage();
            }
            catch (Exception e)
            {
                if (!LanleRia.Parameter.comboboxStyle)
                    System.Windows.Forms.MessageBox.Show("处理接收到的信息时发生异常\r\n" + e.Message + "\r\n" + e.Source, "提示");
                else
                    System.Windows.Forms.MessageBox.Show("An exception occurred while processing the received information\r\n" + e.Message + "\r\n" + e.Source, "Tips");
            }
        }

        private string GetDisplayMessageFromReceivedMessage(string receivedMessage, string handledCommand, ref Brush forground)
        {
            try
            {
                var strToReturn = receivedMessage;

                double transData;
                // A non-numeric reply leaves transData at 0, and that 0 is what gets stored for
                // the names below.
                double.TryParse(receivedMessage, out transData);

                // Each check compares against the upper-case name, so only a command sent in upper
                // case, such as "PEAKCL", is captured here. A captured reply is stored as an input
                // and shows as empty text.
                if (handledCommand == "PeakCL".ToUpper())
                {
                    m_MessageHandlerFunInputs.PeakCL = transData;
                    return "";
                }

                if (handledCommand == "MinVBus".ToUpper())
                {
                    m_MessageHandlerFunInputs.MinVBus = transData;
                    return "";
                }

                if (handledCommand == "EncRes".ToUpper())
                {
                    m_MessageHandlerFunInputs.EncRes = transData;
                    return "";
                }

                if (handledCommand == "PolePrs".ToUpper())
                {
                    m_MessageHandlerFunInputs.PolePrs = transData;
                    return "";
                }


                if (handledCommand == "Time".ToUpper())
                {
                    m_MessageHandlerFunInputs.Time = transData;
                    return "";
                }

                if (handledCommand == "AutoGMinLen".ToUpper())
                {
                    m_MessageHandlerFunInputs.AutoGMinLen = transData;
                    return "";
                }

                if (handledCommand == "MaxPwrTemp".ToUpper())
                {
                    m_MessageHandlerFunInputs.MaxPwrTemp = transData;
                    return "";
                }

                if (handledCommand == "MaxVBusAbs".ToUpper())
                {
                    m_MessageHandlerFunInputs.MaxVBusAbs = transData;
                    return "";
                }

                if (handledCommand == "OperationMode".ToUpper())
                {
                    m_MessageHandlerFunInputs.OperationMode = transData;
                    return "";
                }
                
                var msgFactory = new MessageClassFactory();

                var msg = msgFactory.GetMessage(handledCommand.ToUpper());
                // Without a message class the reply is shown as a whole number with group
                // separators in the current culture. Under an English culture "12345" becomes
                // "12,345". A reply that is not an integer, such as "1.5", shows as 0.
                if (msg == null)
                {
                    int valInt;
                    int.TryParse(receivedMessage, out valInt);
                    strToReturn = valInt.ToString("N0");
                }
                else
                {
                    double val;
                    // Only numeric replies reach a message class; any other text shows as empty.
                    if (!double.TryParse(receivedMessage, out val))
                        return "";
                    msg.HandleMessage(receivedMessage, m_MessageHandlerFunInputs, ref strToReturn, ref forground);
                }
                return strToReturn;
            }
            catch (Exception e)
            {
                if (!LanleRia.Parameter.comboboxStyle)
                    System.Windows.Forms.MessageBox.Show("显示接收到的信息时发生异常\r\n" + e.Message + "\r\n" + e.Source, "提示");
                else
                    System.Windows.Forms.MessageBox.Show("An exception occurred while displaying the received information\r\n" + e.Message + "\r\n" + e.Source, "Tips");
                return "";
            }
        }

        private void FenreRelCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    // MessageSend gives the command this reply answers, which is how its control
                    // is found.
                    MessageReceived(e.MessageFromController, e.MessageSend);
                    return;
            }
        }
    }
}
