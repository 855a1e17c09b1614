/*
 * Reads a list of controller commands one at a time and writes each reply into a matching WPF
 * control or, on the test path, into a string map. A start call stores the list and sends the
 * command at m_CurrentCommandIndex. The reply comes back through FenreRelCommunicatorEvent, and
 * HandleUploadedMessage writes it out, advances the index and sends the next, so commands go out
 * one per reply. Past the end of the list, the list is dropped, the index becomes -1 and
 * UploadingEndedEvent is raised. A reply containing "ERR", a timeout or a caught exception raises
 * ErrorEvent and sends nothing more.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using PriveVel;
using LanleRia;

namespace BelviVo
{
    public class DataControlsUploader
    {
        /// <summary>
        /// Key is the sent text with its first and last character removed, as rebuilt in
        /// HandleUploadedMessage; consulted only while m_CommandStringToString is null.
        /// </summary>
        Dictionary<string, Control> m_CommandStringToControl;
        /// <summary>
        /// When non-null, replies are stored here and m_CommandStringToControl is not consulted.
        /// </summary>
        Dictionary<string, string> m_CommandStringToString;
        /// <summary>
        /// Id returned by Register and passed with every send, so replies are routed back to this
        /// instance's handler.
        /// </summary>
        UInt64 m_CommunicatorId;
        List<string> m_CommandsList;
        /// <summary>
        /// Position in m_CommandsList of the command whose reply is awaited; -1 after the list ends
        /// or after Disconnect, and SendCommandToController sends nothing while it is negative.
        /// </summary>
        int m_CurrentCommandIndex;
        string m_Axis;
        bool m_IsDisconnected;
        /// <summary>
        /// Set when txt_StuckCurr is written and cleared when txt_ContCLCurr is written.
        /// </summary>
        bool m_bStuckCurrFlag = false;

        public event SimpleEvent UploadingEndedEvent;
        public event SimpleEvent ErrorEvent;

        public class DataControlsUploader_NoControlForCommand_Exception : Exception
        {
            public DataControlsUploader_NoControlForCommand_Exception(string message) : base(message) {}
        }

        public DataControlsUploader()
        {
            // Replies for this communicator id arrive through FenreRelCommunicatorEvent. The
            // instance starts disconnected, so nothing is sent before StartUploadingData.
            FenreRelCommunication.Instance.Register(FenreRelCommunicatorEvent, out m_CommunicatorId);
            m_IsDisconnected = true;
        }

        public void StartUploadingData(List<string> commandsList, Dictionary<string, Control> commandStringToControl, string axis)
        {
            // A null or empty list, or a null map, returns before any state changes, so nothing is
            // sent.
            if (commandsList == null || commandsList.Count == 0 || commandStringToControl == null)
            {
                return;
            }

            if (m_CommandsList == null)
            {
                m_CommandsList = commandsList;
            }
            else
            {
                m_CommandsList = commandsList;
            }

            // With an earlier map and an index from 0 up to that map's key count, the new map is
            // merged and the index is kept, so sending resumes at that position in the new list.
            // Concat puts the old entries first, so First() keeps the old control on a duplicate
            // key. Example: the old map has 5 keys and the index is 2, so the maps merge and
            // commandsList[2] is sent next. At -1 the new map replaces the old one and the upload
            // restarts at 0.
            if (m_CommandStringToControl != null)
            {
                if (m_CurrentCommandIndex >= 0 && m_CurrentCommandIndex < m_CommandStringToControl.Keys.Count)
                {
                    m_CommandStringToControl =
                        (from ele in m_CommandStringToControl.Concat(commandStringToControl)
                         group ele by ele.Key into tmp
                         select tmp).ToDictionary(ele => ele.Key, ele => ele.First().Value);
                }
                else
                {
                    m_CommandStringToControl = commandStringToControl; ;
                    m_CurrentCommandIndex = 0;
                }
            }
            else
            {
                m_CommandsList = commandsList;
                m_CommandStringToControl = commandStringToControl;
                m_CurrentCommandIndex = 0;
            }

            // A null string map makes HandleUploadedMessage write replies into controls.
            m_CommandStringToString = null;
            m_IsDisconnected = false;
            m_Axis = axis;
            // Sends only the first (or resumed) command; each later send is triggered by a reply.
            SendCommandToController();
        }

        /// <summary>
        /// Runs the same send chain with a command-to-string map, always restarting at the first
        /// command. Each answer, trimmed of '>' and '\r', is stored in the map under its command.
        /// </summary>
        public void StartUploadingDataTest(List<string> commandsList, Dictionary<string, string> commandStringToString, string axis)
        {
            if (commandsList == null || commandsList.Count == 0)
            {
                return;
            }

            m_IsDisconnected = false;
            m_CommandsList = commandsList;
            m_CommandStringToString = commandStringToString;
            // Nulling the control map makes the next StartUploadingData take the fresh-map branch
            // and start at index 0.
            m_CommandStringToControl = null;
            m_Axis = axis;
            m_CurrentCommandIndex = 0;
            SendCommandToController();
        }

        private void HandleUploadedMessage(CommunicatorEventArgs e)
        {
            try
            {
                // Returning without advancing the index ends the chain here, after the error is
                // passed to Services and ErrorEvent.
                if (e.MessageFromController.Contains("ERR"))
                {
                    Services services = new Services();
                    services.HandlerErrorFromController(e, null);

                    if (ErrorEvent != null)
                    {
                        ErrorEvent(this, new FenreRelSimpleEventArgs());
                    }

                    return;
                }

                // Drops the first and last character of the sent text. If MessageSend holds what
                // SendCommandToController passed, axis "A" with command "SP" gives "ASP\r", which
                // becomes "SP", the key used below.
                string sendMessage = e.MessageSend.Substring(1);
                sendMessage = sendMessage.Substring(0,sendMessage.Length -1);
                if (m_CommandStringToString != null)
                {
                    m_CommandStringToString[sendMessage] = e.MessageFromController.Trim(new char[] { '>', '\r' });
                    m_CurrentCommandIndex++;
                    SendCommandToController();
                    return;
                }
                // The thrown exception is caught at the end of this method and raised as
                // ErrorEvent with the command text as its message, so the chain stops.
                if (!m_CommandStringToControl.ContainsKey(sendMessage))
                {
                    throw new DataControlsUploader_NoControlForCommand_Exception(sendMessage);
                }
                Control control = m_CommandStringToControl[sendMessage];
                Type controlType = control.GetType();
                // Invoke runs synchronously on the control's UI thread, so the control is updated
                // before the index advances and the next command is sent.
                control.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (System.Threading.ThreadStart)(() =>
                {
                    char[] delimiterChars = { '>', '\r' };
                    double value;
                    // A reply that does not parse leaves value at 0, so it shows as 0, as an
                    // unchecked box or as combo index 0.
                    Double.TryParse(e.MessageFromController.Trim(delimiterChars), out value);

                    // for ToolTip
                    if (control.ToolTip == null)
                    {
                        control.ToolTip = sendMessage;
                    }
                    else
                    {
                        string toolTipStr = control.ToolTip as string;
                        if (toolTipStr!=null)
                        {
                            HandleToolTip(toolTipStr, sendMessage, ref control);
                        }
                    }

                    // Whatever the steps above put in the tooltip, it is cleared before the value
                    // is shown.
                    control.ToolTip = null;

                    // Matching is by the runtime type's simple name, so a control of any other
                    // type name changes nothing, but the chain still moves on.
                    if (controlType.Name == "TextBox")
                    {
                        string format = "";
                        if (((TextBox)control).DataContext is MessageHandlingInstructions)
                        {
                            MessageHandlingInstructions mhi = ((TextBox)control).DataContext as MessageHandlingInstructions;
                            format = mhi.Format;
                            // Multiply scales the reply, and Divide is skipped when the factor is
                            // 0, so the raw value is shown. Example: reply 2500 with Divide by
                            // 1000 shows 2.5. An empty format gives general formatting.
                            if (mhi.UploadFactorInstructions == MessageHandlingInstructionsFactorTypes.Multiply)
                            {
                                value *= mhi.UploadFactor;
                            }
                            else if (mhi.UploadFactorInstructions == MessageHandlingInstructionsFactorTypes.Divide)
                            {
                                if(mhi.UploadFactor != 0)
                                    value /= mhi.UploadFactor;
                            }

                        }

                        ((TextBox)control).Text = value.ToString(format);
                        control.Foreground = Brushes.Black;
                        if (control.Name == "txt_StuckCurr")
                        {
                            m_bStuckCurrFlag = true;
                        }
                        // UploadingEndedEvent is raised here, on the UI thread, apart from the
                        // end-of-list raise in SendCommandToController, so an upload containing
                        // this control raises it twice.
                        if (control.Name == "txt_ContCLCurr")
                        {
                            m_bStuckCurrFlag = false;
                            if (UploadingEndedEvent != null)
                            {
                                UploadingEndedEvent(this, new FenreRelSimpleEventArgs());
                            }

                        }
                    }
                    else if (controlType.Name == "DecimalUpDown")
                    {
                        string format = "";
                        if (((Xceed.Wpf.Toolkit.DecimalUpDown)control).DataContext is MessageHandlingInstructions)
                        {
                            MessageHandlingInstructions mhi = ((Xceed.Wpf.Toolkit.DecimalUpDown)control).DataContext as MessageHandlingInstructions;
                            format = mhi.Format;
                            if (mhi.UploadFactorInstructions == MessageHandlingInstructionsFactorTypes.Multiply)
                            {
                                value *= mhi.UploadFactor;
                            }
                            else if (mhi.UploadFactorInstructions == MessageHandlingInstructionsFactorTypes.Divide)
                            {
                                if (mhi.UploadFactor != 0)
                                    value /= mhi.UploadFactor;
                            }

                        }

                        ((Xceed.Wpf.Toolkit.DecimalUpDown)control).Text = value.ToString(format);
                        control.Foreground = Brushes.Black;
                    }
                    else if (controlType.Name == "ComboBox")
                    {
                        // Tag receives the parsed value before it is clamped to -1.
                        control.Tag = value;
                        if (value < -1)
                        {
                            value = -1;
                        }
                        control.DataContext = "Uploader";
                        // A combo with one item selects it whatever the value. Otherwise an
                        // in-range value selects (int)value, truncating 1.7 to 1. An out-of-range
                        // value clears the selection, except on com_CtrlSource, where a negative
                        // value selects 0, 16 selects 2 and any other value leaves the selection
                        // as it was. Example: 3 items and reply 5 give index -1.
                        if (((ComboBox)control).Items.Count == 1)
                        {
                            ((ComboBox)control).SelectedIndex = 0;
                        }
                        else if (value >= ((ComboBox)control).Items.Count || value < 0)
                        {
                            if (control.Name == "com_CtrlSource")
                            {
                                if (value < 0)
                                {   // CAN
                                    ((ComboBox)control).SelectedIndex = 0;
                                }
                                else if (value == 16)
                                {  // PWM
                                    ((ComboBox)control).SelectedIndex = 2;
                                }
                                else
                                {
                                    value = -1;
                                }
                            }
                            else
                            {
                                ((ComboBox)control).SelectedIndex = -1;
                            }
                        }
                        else
                        {
                            ((ComboBox)control).SelectedIndex = (int)value;
                        }
                        control.Foreground = Brushes.Black;
                    }
                    else if (controlType.Name == "CheckBox")
                    {
                        // Any nonzero value, negative ones included, checks the box.
                        if (value == 0)
                        {
                            ((CheckBox)control).IsChecked = false;
                        }
                        else
                        {
                            ((CheckBox)control).IsChecked = true;
                        }
                        control.Foreground = Brushes.Black;
                        control.Background = Brushes.White;
                    }
                }));

                // Advancing and sending here continues the chain, one send per handled reply.
                m_CurrentCommandIndex++;

                SendCommandToController();
            }
            catch (Exception exc)
            {
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs(exc.Message));
                }
            }
        }

        /// <summary>
        /// Merges the sent command into an existing string tooltip by comparing the parts before
        /// the first '['. If they differ and "cmd; " is not already present, the text up to the
        /// first ';' and the two characters after it is dropped, and "cmd; " is prepended. Example:
        /// tooltip "PX[1]; old" with sent "SP" becomes "SP; old". Equal base names leave the text
        /// unchanged.
        /// </summary>
        private void HandleToolTip(string toolTipStr, string sendMessage, ref Control control)
        {
            string sendStrNoBracket = null;
            string sendStrBracket = null;
            GetStrArrayBracket(sendMessage, out sendStrNoBracket, out sendStrBracket);

            string toolTipStrNoBracket = null;
            string toolTipStrBracket = null;
            GetStrArrayBracket(toolTipStr, out toolTipStrNoBracket, out toolTipStrBracket);

            if( sendStrNoBracket != toolTipStrNoBracket && !toolTipStr.Contains(sendMessage + "; ")) // appends tootip
            {
                int index = toolTipStr.IndexOf(";");
                if (index >= 0)
                {
                    toolTipStr = toolTipStr.Substring(index + 2); // remove response counter
                }
                control.ToolTip = sendStrNoBracket + sendStrBracket + "; " + toolTipStr;
            }
            else if (sendStrNoBracket == toolTipStrNoBracket)
            {
                control.ToolTip = toolTipStr;
            }
        }

        /// <summary>
        /// Splits at the first '[': "PX[1]" gives "PX" and "[1]", and text without a '[' gives
        /// itself and "".
        /// </summary>
        private void GetStrArrayBracket(string originalString, out string strNoBracket, out string strBracket)
        {
            strNoBracket = originalString;
            strBracket = "";
            int indexOfBrace = strNoBracket.IndexOf("[");
            if (indexOfBrace < 0)
            {
                return;
            }
            strNoBracket = originalString.Substring(0, indexOfBrace);
            strBracket = originalString.Substring(indexOfBrace);
        }

        private void SendCommandToController()
        {
            if (m_IsDisconnected)
            {
                return;
            }
            if (m_CurrentCommandIndex < 0)
            {
                return;
            }
            // The list is dropped and the index set to -1, so replies arriving later send nothing
            // and the next StartUploadingData restarts at 0.
            if (m_CurrentCommandIndex >= m_CommandsList.Count)
            {
                m_CommandsList = null;
                m_CurrentCommandIndex = -1;
                if (UploadingEndedEvent != null)
                {
                    UploadingEndedEvent(this, new FenreRelSimpleEventArgs());
                }

                return;
            }

            FenreRelCommHandler commHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            // Each send uses the connection current at that moment and prefixes the axis text.
            // 2000 fills the wait slot that ErrorLogReader fills with its timeToWaitForResponse.
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, m_Axis + m_CommandsList[m_CurrentCommandIndex] + "\r", commHandler, 2000);
        }

        private void FenreRelCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    HandleUploadedMessage(e);
                    break;
                // A timeout raises ErrorEvent but sends nothing, so the upload stops; event types
                // other than these two are ignored.
                case CommunicatorEventArgs.EventType.Timeout:
                    if (ErrorEvent != null)
                    {
                        ErrorEvent(this, new FenreRelSimpleEventArgs());
                    }
                    break;
            }
        }

        /// <summary>
        /// A reply still in flight is still written by HandleUploadedMessage, but its follow-up
        /// send returns early. The -1 index makes the next StartUploadingData restart at 0.
        /// </summary>
        public void Disconnect()
        {
            m_IsDisconnected = true;
            m_CurrentCommandIndex = -1;
        }
    }
}
