/*
 * Reads a list of settings from a servo controller one command at a time and shows each reply in a
 * WPF control or stores it in a string dictionary. A Start call stores the commands and sends the
 * first one. Each reply arrives through the registered communicator callback, is applied, and then
 * triggers the next send, so only one command is outstanding at once. The shared command list and
 * index carry progress between callbacks. Reaching the end raises UploadingEndedEvent; an error
 * reply, a timeout or an exception raises ErrorEvent and ends the chain, because no further
 * command is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;


using System.IO.IsolatedStorage;
using System.Xaml;
using System.Windows.Documents;



using System.Windows.Threading;

using LanleRia;
using PriveVel;




namespace BelviVo
{
    public class DataControlsUploader
    {
        /// <summary>
        /// Control mode map from command key to the control that displays its value. In string mode
        /// it is null, and the null check on the string map decides the mode.
        /// </summary>
        private Dictionary<string, System.Windows.Controls.Control> m_CommandStringToControl = null;
        /// <summary>
        /// String mode map that receives the raw trimmed replies. Each Start call sets one of the
        /// two maps and nulls the other.
        /// </summary>
        private Dictionary<string, string> m_CommandStringToString = null;

        /// <summary>
        /// Identifier handed out by the communicator at registration and passed with every send.
        /// </summary>
        private ulong m_CommunicatorId;

        // Uploading members
        private List<string> m_CommandsList;
        /// <summary>
        /// Position of the command awaiting a reply. -1 marks a finished or stopped upload and
        /// makes SendCommandToController return without sending.
        /// </summary>
        private int m_CurrentCommandIndex;

        /// <summary>
        /// Prefixed to every command text before it is sent.
        /// </summary>
        private string m_Axis;

        public event SimpleEvent UploadingEndedEvent;
        public event SimpleEvent ErrorEvent;

        private bool m_bStuckCurrFlag = false;

        /// <summary>
        /// While true, no command is sent. It starts true, so nothing goes out before a Start call.
        /// </summary>
        private bool m_IsDisconnected;


        public DataControlsUploader() 
        {
            // Registers the callback through which replies and timeouts for this instance arrive,
            // once per instance.
            FenreRelCommunication.Instance.Register(new CommunicatorEvent(FenreRelCommunicatorEvent), 
                out m_CommunicatorId);

            m_IsDisconnected = true;
        }


        /// <summary>
        /// A null or empty list returns before any field changes, so the previous settings stay in
        /// place.
        /// </summary>
        public void StartUploadingData(List<string> commandsList,
            Dictionary<string, System.Windows.Controls.Control> commandStringToControl, string axis)
        {
            if (commandsList == null)
                return;

            if (commandsList.Count == 0)
                return;

            m_IsDisconnected = false;

            // The list and map are kept by reference, so the caller's later changes to them are
            // seen during the upload.
            m_CommandsList = commandsList;
            m_CommandStringToControl = commandStringToControl;
            m_CommandStringToString = null;

            m_Axis = axis;
            m_CurrentCommandIndex = 0;

            SendCommandToController();
        }

        /// <summary>
        /// Same sequence as StartUploadingData, but replies are written as text into the caller's
        /// dictionary instead of into controls.
        /// </summary>
        public void StartUploadingDataTest(List<string> commandsList,
        Dictionary<string, string> commandStringToString, string axis)
        {
            if (commandsList == null)
                return;

            if (commandsList.Count == 0)
                return;

            m_IsDisconnected = false;

            m_CommandsList = commandsList;
            m_CommandStringToString = commandStringToString;
            m_CommandStringToControl = null;

            m_Axis = axis;
            m_CurrentCommandIndex = 0;

            SendCommandToController();
        }


        private void HandleUploadedMessage(CommunicatorEventArgs e)
        {
            try
            { 
                // this is called in the context of the message receiving thread.


                if (e.MessageFromController.Contains("ERR")) // there is an error message in the answer from controller
                {
                    Services serv = new Services();
                    serv.HandlerErrorFromController(e, null);

                    if (ErrorEvent != null)
                    {
                        ErrorEvent(this, new FenreRelSimpleEventArgs());
                    }
                    return;
                }

                // we sent the command with the "UPLOAD" only, without any argument
                string sendMessage = e.MessageSend.Substring(1);  // delete the firts "." from ".UPLOAD"
                sendMessage = sendMessage.Substring(0, sendMessage.Length - 1);  // delete "\r"

                if (m_CommandStringToString != null)
                {
                    // Trim strips '>' and '\r' from both ends, so "250\r>" becomes "250". The text
                    // is stored unparsed, and the indexer adds or overwrites the key.
                    m_CommandStringToString[sendMessage] = e.MessageFromController.Trim(new char[2] { '>', '\r' });
                    m_CurrentCommandIndex++;
                    SendCommandToController();
                    return;
                }

                // A command with no control throws here. The catch below turns this into
                // ErrorEvent carrying the command key, and the upload stops.
                if (!m_CommandStringToControl.ContainsKey(sendMessage))
                {
                    throw new DataControlsUploader_NoControlForCommand_Exception(sendMessage);
                }

                System.Windows.Controls.Control control = m_CommandStringToControl[sendMessage];
                Type controlType = control.GetType();

                // Dispatcher.Invoke runs the update synchronously on the control's thread, so the
                // next command is sent only after this control has been updated.
                control.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    // clean the answer from the redundant chars.
                    char[] removeCharArr = new char[2] { '>', '\r' };
                    string answerFromController = e.MessageFromController.Trim(removeCharArr);

                    double val;
                    // When parsing fails val is 0, so a non-numeric reply shows as 0, selects the
                    // first item of a non-empty combo box, and unchecks a checkbox.
                    bool DoubleParseOK = double.TryParse(answerFromController, out val);

                    // handle the Tooltip
                    if (control.ToolTip == null)
                    {
                        control.ToolTip = sendMessage;
                    }
                    else if (control.ToolTip is String)
                    {
                        HandleToolTip(control.ToolTip as String, sendMessage, ref control);
                    }
                    
                    control.ToolTip = null;
                    
                    // The match is on the runtime type's short name, so a subclass of these
                    // controls falls through every branch without being updated.
                    if (controlType.Name == "TextBox")
                    {
                        String sFormat = sFormat = "";
                        // Example: reply "1500" with divide, factor 1000 and format "0.00" gives
                        // "1.50". A zero divisor leaves the value unscaled. Without instructions
                        // the format is empty, which prints the default form.
                        if (((TextBox)control).DataContext is MessageHandlingInstructions)
                        {
                            MessageHandlingInstructions mhi = ((TextBox)control).DataContext as MessageHandlingInstructions;
                            sFormat = mhi.Format;
                            if (mhi.UploadFactorInstructions == MessageHandlingInstructionsFactorTypes.multiply)
                            {
                                val = val * mhi.UploadFactor;
                            }
                            else if (mhi.UploadFactorInstructions == MessageHandlingInstructionsFactorTypes.divide)
                            {
                                if (mhi.UploadFactor != 0)
                                {
                                    val = val / mhi.UploadFactor;
                                }
                            }
                        }
                        ((TextBox)control).Text = val.ToString(sFormat);

                        control.Foreground = Brushes.Black;

                        // txt_StuckCurr sets the flag. txt_ContCLCurr clears it and raises
                        // UploadingEndedEvent here on the UI thread, which is separate from the
                        // end-of-list event.
                        if (control.Name == "txt_StuckCurr")
                        {
                            m_bStuckCurrFlag = true;
                        }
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
                        // Applies the same format and factor rules as the text box, written to the
                        // DecimalUpDown's Text.
                        String sFormat = sFormat = "";
                        if (((Xceed.Wpf.Toolkit.DecimalUpDown)control).DataContext is MessageHandlingInstructions)
                        {
                            MessageHandlingInstructions mhi = ((Xceed.Wpf.Toolkit.DecimalUpDown)control).DataContext as MessageHandlingInstructions;
                            sFormat = mhi.Format;
                            if (mhi.UploadFactorInstructions == MessageHandlingInstructionsFactorTypes.multiply)
                            {
                                val = val * mhi.UploadFactor;
                            }
                            else if (mhi.UploadFactorInstructions == MessageHandlingInstructionsFactorTypes.divide)
                            {
                                if (mhi.UploadFactor != 0)
                                {
                                    val = val / mhi.UploadFactor;
                                }
                            }
                        }
                        ((Xceed.Wpf.Toolkit.DecimalUpDown)control).Text = val.ToString(sFormat);

                        control.Foreground = Brushes.Black;
                    }

                    else if (controlType.Name == "ComboBox")
                    {
                        // Tag keeps the raw parsed value, taken before the clamp below.
                        control.Tag = val;
                        if (val < -1)
                        {
                            val = -1;
                        }

                        // Replaces any earlier DataContext of the combo box, including a
                        // MessageHandlingInstructions object, with this string.
                        control.DataContext = "Uploader";

                        // With three items, 1 selects index 1, 1.7 truncates to 1, and 5 or -1
                        // clears the selection to -1. A combo box with one item always selects
                        // index 0.
                        if (((ComboBox)control).Items.Count == 1)
                        {
                            ((ComboBox)control).SelectedIndex = 0;
                        }
                        else if (val >= ((ComboBox)control).Items.Count || val < 0)
                        {
                            // For com_CtrlSource out of range, any negative value (already clamped
                            // to -1) selects index 0 and exactly 16 selects index 2. Any other
                            // value only changes the local val, so the current selection stays.
                            if (control.Name == "com_CtrlSource")  // special case for CtrlSource
                            {
                                if (val < 0) // means CW (0) or CCW (1) Limit switch
                                {
                                    ((ComboBox)control).SelectedIndex = 0; // CW
                                }
                                else if (val == 16) // This is the default Source (AI0)
                                {
                                    ((ComboBox)control).SelectedIndex = 2; // Analog
                                }
                                else
                                {
                                    val = -1; // This is a real Error !!!
                                }
                            }
                            else
                            {
                                ((ComboBox)control).SelectedIndex = -1;
                            }
                        }
                        else
                        {
                            ((ComboBox)control).SelectedIndex = (int)val;
                        }

                        control.Foreground = Brushes.Black;
                    }
                    else if (controlType.Name == "CheckBox")
                    {
                        // Any non-zero value checks the box, including negatives and fractions.
                        if (val == 0)
                        {
                            ((CheckBox)control).IsChecked = false;
                        }
                        else
                        {
                            ((CheckBox)control).IsChecked = true;
                        }

                        control.Foreground = Brushes.Black;
                        control.Background = System.Windows.Media.Brushes.White;
                    }


                }));

                // Advancing only after the update keeps replies and commands in step, because the
                // index also picks the next command.
                m_CurrentCommandIndex++;
                SendCommandToController();
            }
            catch (System.Exception e1)
            {
                // This also catches the no-control exception and any exception from the dispatcher
                // call. The index is not advanced, so the upload stops.
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs(e1.Message));
                }
            }
        }

        /// <summary>
        /// Example: sending "C[1]" against the tooltip "A; B" drops the text up to and including ";
        /// ", which gives "C[1]; B". Against "A" it gives "C[1]; A". When the base names match, the
        /// tooltip is kept as it is.
        /// </summary>
        private void HandleToolTip(String toolTipStr, String sendMessage, ref System.Windows.Controls.Control control)
        {
            String toolTipNoBracket;
            String toolTipBracket;
            GetStrArrayBracket(sendMessage, out toolTipNoBracket, out toolTipBracket);

            String destTooltipNoBracket;
            String destTooltipBracket;
            GetStrArrayBracket(toolTipStr, out destTooltipNoBracket, out destTooltipBracket);

            if (toolTipNoBracket != destTooltipNoBracket && !toolTipStr.Contains(sendMessage + "; "))
            {
                int loc = toolTipStr.IndexOf(";");
                if (loc >= 0)
                {
                    toolTipStr = toolTipStr.Substring(loc + 2);
                }
                control.ToolTip = toolTipNoBracket + toolTipBracket + "; " + toolTipStr;
            }
            else if (toolTipNoBracket == destTooltipNoBracket)
            {
                control.ToolTip = toolTipStr;
            }
        }

        /// <summary>
        /// Splits at the first "[": "GAIN[2]" gives "GAIN" and "[2]". Without a bracket it gives
        /// the whole string and "".
        /// </summary>
        private void GetStrArrayBracket(String originalString, out String strNoBracket, out String strBracket)
        {
            strNoBracket = originalString;
            strBracket = "";
            int bracketStartLoc = strNoBracket.IndexOf("[");

            if (bracketStartLoc < 0)
                return;

            strNoBracket = originalString.Substring(0, bracketStartLoc);
            strBracket = originalString.Substring(bracketStartLoc);
        }



        private void SendCommandToController()
        {
            // A reply handled after Disconnect or after the end still increments the index, but
            // these guards stop any further send.
            if (m_IsDisconnected)
                return;

            if (m_CurrentCommandIndex < 0)
                return;


            // Past the last command, the list is dropped, the index is set to -1, and completion
            // is reported.
            if (m_CurrentCommandIndex >= m_CommandsList.Count)
            {

                // this means, we reached the end of the command list
                 

                m_CommandsList = null;
                m_CurrentCommandIndex = -1;
                
                if (UploadingEndedEvent != null)
                {
                    UploadingEndedEvent(this, new FenreRelSimpleEventArgs());
                }
            }
            else
            {
                FenreRelCommHandler handler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
                // Sends the axis prefix, the command and '\r' on the current connection with a
                // 2000 timeout. A missed reply comes back as the TIMEOUT event.
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, m_Axis  + m_CommandsList[m_CurrentCommandIndex] + "\r", handler, 2000);
            }
        }


        /// <summary>
        /// Routes communicator events: replies go to the upload handler and timeouts become
        /// ErrorEvent. Other event types are ignored.
        /// </summary>
        private void FenreRelCommunicatorEvent(System.Object sender, CommunicatorEventArgs e)
        {


            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.RECEIVED:
                    {
                        HandleUploadedMessage(e);
                        break;
                    }
                // A timeout reports the error without sending anything, so the upload ends at this
                // command.
                case CommunicatorEventArgs.EventType.TIMEOUT:
                    {
                        if (ErrorEvent != null)
                        {
                            ErrorEvent(this, new FenreRelSimpleEventArgs());
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// A reply already in flight is still applied to its control, but no further command is
        /// sent until a Start call.
        /// </summary>
        public void Disconnect()
        {
            m_IsDisconnected = true;
            m_CurrentCommandIndex = -1;
        }

        /// <summary>
        /// Carries the command key that has no matching control as its message.
        /// </summary>
        public class DataControlsUploader_NoControlForCommand_Exception : System.Exception
        {
            public DataControlsUploader_NoControlForCommand_Exception(String message)
                : base(message)
            {
            }
        }


    }


}
