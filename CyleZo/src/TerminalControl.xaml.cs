/*
 * Runs a password-gated terminal window that sends typed commands to a servo controller through
 * FenreRelCommunication and prints each reply in the TBOX_Terminal text box. Key presses go to a
 * TermincalKeyPressedHandler, which raises events back into SendMessage, tab completion or user
 * shortcuts. SendMessage either sends one command or expands it into a sequence: one command per
 * axis, or one per array index, kept in m_AllAxisMessage or m_AllArrayItems. Each reply reaching
 * MsgReceivEventHandler then sends the next command, until the list is used up or an ERR reply
 * stops it. Shortcut lists advance the same way, one step per reply. m_IsInProcess blocks keys and
 * buttons while a reply is awaited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LanleRia;
using PriveVel;
using System.Windows.Threading;
using System.IO;
using System.Threading;

namespace CyleZo
{
    public partial class TerminalControl : Window
    {

        /// <summary>
        /// Raised by SendMessage just before sending, when the command text equals "reset\r"
        /// ignoring case and at least one handler is attached.
        /// </summary>
        public event SimpleEvent ResetRequested;
        /// <summary>
        /// Raised from RegisterCommunicatorEvent after a reply has been handled, when the command
        /// that reply answers contains RESET in any case.
        /// </summary>
        public event SimpleEvent ResetAnswered;
        /// <summary>
        /// Holds "first" from construction, null once Window_Loaded_1 runs, and "Close" once the
        /// window starts closing.
        /// </summary>
        public string m_ONOFF = "first";

        #region Members

        #region Arrays Handle Members

        /// <summary>
        /// Expanded commands for one multi-index array request, such as "AArr[1]\r", "AArr[2]\r".
        /// While it is non-null, replies go to HandleAllArrayItems instead of straight to the text
        /// box, and SendMessage does not log the expanded commands.
        /// </summary>
        List<string> m_AllArrayItems;
        /// <summary>
        /// Position in m_AllArrayItems of the command whose reply is awaited; HandleAllArrayItems
        /// increments it before using it.
        /// </summary>
        int m_AllArrayItemsIndex;

        #endregion


        #region All Axes Handle Members

        /// <summary>
        /// One command per axis letter, starting at 'A', for a '*'- or 'z'-prefixed command. While
        /// it is non-null, replies are routed to HandleAllAxisMessage.
        /// </summary>
        List<string> m_AllAxisMessage;
        /// <summary>
        /// Position in m_AllAxisMessage of the command whose reply is awaited; it is incremented
        /// before the next command is picked.
        /// </summary>
        int m_AllAxisMessageIndex;
        /// <summary>
        /// A leading '*' makes SendMessage expand the command across all axes.
        /// </summary>
        const char ALL_AXES_MARKER = '*';
        /// <summary>
        /// A leading '?' is replaced by the Axis property, or by "A" when Axis is null, before
        /// sending.
        /// </summary>
        const char CURRENT_AXIS_MARKER = '?';

        #endregion

        /// <summary>
        /// Only loads the XAML; handlers, state and the communication registration are set up in
        /// Window_Loaded_1.
        /// </summary>
        public TerminalControl()
        {
            InitializeComponent();
        }


        #region User Shortcut Members

        /// <summary>
        /// Set when a shortcut step contains '%' and the terminal is waiting for the user to type
        /// the value; the key handler then sends Return to UserShortcutUserInputReceived.
        /// </summary>
        bool m_IsWaitingForUserInput;
        #endregion

        #region Communication Handling Members

        /// <summary>
        /// Set by every SendMessage call and cleared once a complete reply arrives; replies that
        /// arrive while it is false are ignored.
        /// </summary>
        bool m_MessageWasSend;

        /// <summary>
        /// Connection whose CommType selects how replies and long commands are treated. Connect
        /// sets it and Disconnect clears it; while it is null, every reply is dropped.
        /// </summary>
        private FenreRelCommHandler m_CommHandler;

        #endregion

        #region Error Handler


        const int MAX_ERROR_LOG = 10;

        #endregion

        #region Terminal Members

        /// <summary>
        /// Filled by FenreRelCommunication.Register in Window_Loaded_1 and passed with every send.
        /// </summary>
        ulong m_CommunicatorId;
        /// <summary>
        /// True from SendMessage until a reply, a timeout, an error message or Disconnect clears
        /// it. While true, the key handler swallows every key and the button methods refuse to
        /// send.
        /// </summary>
        bool m_IsInProcess;
        /// <summary>
        /// Tab-completion state (typed text, last completed mnemonic, axis letter), passed by ref
        /// to TabHandler. Cleared on each send and on any key other than Tab, Up or Down.
        /// </summary>
        string m_RightArrow_EnteredText;
        string m_RightArrow_LastFoundMnemonic;
        char m_RightArrow_AxisLetter;
        /// <summary>
        /// True while a user shortcut's command list is being stepped through, one command per
        /// completed reply.
        /// </summary>
        bool m_IsUserShortcutInUse;

        #region User Shortcut Members

        /// <summary>
        /// Shortcut commands, each trimmed and ending in "\r"; m_UserShortcutCommandsIndex points
        /// at the one last sent.
        /// </summary>
        private List<string> m_UserShortcutCommandsList;
        private int m_UserShortcutCommandsIndex;


        #endregion

        /// <summary>
        /// When false, SetSeperateLine draws nothing; the context-menu toggle flips it.
        /// </summary>
        bool m_DoDrawSeparateLine = true;
        #endregion

        #endregion
        /// <summary>
        /// When not empty, the next reply without ERR is shown as this text instead, and the field
        /// is reset to empty.
        /// </summary>
        private string m_WriteOnReplay = "";


        /// <summary>
        /// Replaces the terminal's context menu; Window_Loaded_1 calls it once.
        /// </summary>
        private void CreateContextMenu()
        {
            TBOX_Terminal.ContextMenu = new ContextMenu();

            MenuItem clear = new MenuItem();
            clear.Header = "清除";
            clear.Click += ContextMenu_Clear;

            TBOX_Terminal.ContextMenu.Items.Add(clear);


            MenuItem separateLine = new MenuItem();
            separateLine.Click += ContextMenu_ToggelSeparateLine;
            separateLine.IsChecked = true;

            TBOX_Terminal.ContextMenu.Items.Add(new Separator());

            MenuItem saveAs = new MenuItem();
            saveAs.Header = "另存为...";
            saveAs.Click += ContextMenu_SaveAs;

            TBOX_Terminal.ContextMenu.Items.Add(saveAs);
        }

        /// <summary>
        /// Clears the stored terminal text as well as the text box; otherwise Refresh, Connect and
        /// Disconnect would bring the old text back from TerminalDataHandler.
        /// </summary>
        private void ContextMenu_Clear(object sender, RoutedEventArgs e)
        {
            TBOX_Terminal.Text = "";
            TerminalDataHandler.Instance.Clear();
        }

        /// <summary>
        /// Flips the menu check mark and the flag together so that the mark matches whether
        /// separator lines are drawn.
        /// </summary>
        private void ContextMenu_ToggelSeparateLine(object sender, RoutedEventArgs e)
        {
            ((MenuItem)sender).IsChecked = !((MenuItem)sender).IsChecked;
            m_DoDrawSeparateLine = !m_DoDrawSeparateLine;
        }

        /// <summary>
        /// Asks for a .txt target in a WinForms save dialog and writes the stored terminal text to
        /// it. The chosen folder is saved in the settings for the next time the dialog opens.
        /// </summary>
        private void ContextMenu_SaveAs(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "Text file|*.txt";

            try
            {
                // When the settings have no such tag, the exception is swallowed and the dialog
                // opens at its default folder.
                saveFileDialog.InitialDirectory = SettingsHandler.Instance.GetSettingsData("TerminalControl_SaveAs_StartDirectory");
            }
            catch (PriveVel.CyleZoXmlHandler.FenreRelXmlHandler_TagNotFound_Exception) { }

            System.Windows.Forms.DialogResult result = saveFileDialog.ShowDialog();
            // Cancel or close leaves both the settings and the disk untouched.
            if (result != System.Windows.Forms.DialogResult.OK)
                return;

            // Only the folder is remembered, not the file name.
            string startDirectory = Path.GetDirectoryName(saveFileDialog.FileName);

            SettingsHandler.Instance.SetSettingsData("TerminalControl_SaveAs_StartDirectory", startDirectory);

            string filename = saveFileDialog.FileName;
            SaveToFile(filename);

        }

        /// <summary>
        /// Returns true if the index inside square brackets selects several array items
        /// </summary>
        private bool IsGetAllArrayItems(string message)
        {
            // For example "AArr[1-3]\r" gives "1-3" and true, "AArr[*]" gives true, "AArr[2]"
            // gives false, and text without both brackets gives null and false.
            string indexStr = GetIndexOutOfMessage(message);
            if (indexStr == null)
                return false;

            if (indexStr == "*")
                return true;

            if (indexStr.Contains("-") == true || indexStr.Contains(",") == true)
                return true;
            else
                return false;

        }
        /// <summary>
        /// Expands a bracketed multi-index command into one command per index and sends the first
        /// one; HandleAllArrayItems sends each later one as the previous reply arrives. Example:
        /// "AArr[1-3]\r" becomes "AArr[1]\r", "AArr[2]\r", "AArr[3]\r", and "AArr[1,2]=5\r" becomes
        /// "AArr[1]=5\r", "AArr[2]=5\r".
        /// </summary>
        private void StartGetAllArrayItems(string message)
        {

            m_AllArrayItems = new List<string>();

            int openBracketIndex = message.IndexOf('[');
            // The mnemonic lies between the first character and the first '['; that first
            // character is kept and put back in front of every expanded command.
            string mnemonicStr = message.Substring(1, openBracketIndex - 1);
            // Moves the labels and values onto a new line when the typed command line has not yet
            // been ended.
            if (!(IsLastCharsCR()))
                SetText("\r\n");

            // An unknown mnemonic stops the request before anything is sent. m_IsInProcess is
            // cleared because SendMessage had already set it.
            if (!FenreRelControllerDataContainer.Instance.MnemonicToData.ContainsKey(mnemonicStr.ToUpper()))
            {
                SetText("提示： " + mnemonicStr + " 未找到\r\n");
                SetSeperateLine();
                TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                TBOX_Terminal.ScrollToEnd();
                m_IsInProcess = false;
                m_AllArrayItems = null;
                m_AllAxisMessage = null;
                return;
            }

            FenreRelControllerData mnemonicData = FenreRelControllerDataContainer.Instance.MnemonicToData[mnemonicStr.ToUpper()];
            // Only mnemonics that the controller data marks as arrays can be expanded.
            if (mnemonicData.IsArray == FenreRelControllerData.BoolData.False)
            {
                SetText("提示：" + mnemonicStr + " is not an array\r\n");
                SetSeperateLine();
                TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                TBOX_Terminal.ScrollToEnd();
                m_IsInProcess = false;
                m_AllArrayItems = null;
                m_AllAxisMessage = null;
                return;
            }

            string allIndexesStr = GetIndexOutOfMessage(message);
            List<int> allIndexesInt = null;

            // "*" selects every index from 1 to MaxArrayIndex; with a maximum of 4 this gives 1,
            // 2, 3, 4.
            if (allIndexesStr.Contains("*"))
            {
                allIndexesInt = new List<int>();
                for (int i = 1; i <= mnemonicData.MaxArrayIndex; i++)
                    allIndexesInt.Add(i);
            }
            else
                allIndexesInt = GetListOfIndexesOutOfString(allIndexesStr);

            string toAdd = null;
            // The part from '=' on, such as "=5\r", is copied onto every index. Read commands have
            // no '=' and get "\r" instead.
            int equalsIndex = message.IndexOf('=');
            if (equalsIndex >= 0)
                toAdd = message.Substring(equalsIndex);

            for (int i = 0; i < allIndexesInt.Count; i++)
            {
                string toSend = message[0] + mnemonicStr + "[" + allIndexesInt[i] + "]";
                if (toAdd != null)
                    toSend += toAdd;
                else
                    toSend += "\r";

                m_AllArrayItems.Add(toSend);
            }

            m_AllArrayItemsIndex = 0;
            // For a read, "1: " is printed first so the reply lands beside its index; writes get
            // no label.
            if (!m_AllArrayItems[m_AllArrayItemsIndex].Contains("="))
            {
                string indexStr = GetIndexOutOfMessage(m_AllArrayItems[m_AllArrayItemsIndex]);
                SetText(indexStr + ": ");
            }
            SendMessage(m_AllArrayItems[m_AllArrayItemsIndex]);
        }
        /// <summary>
        /// Splits on ',' and expands each "a-b" part, so "1,3-5" gives 1, 3, 4, 5. Order and
        /// duplicates are kept, and a part that does not parse adds 0, because TryParse leaves its
        /// output at 0 on failure.
        /// </summary>
        private List<int> GetListOfIndexesOutOfString(string allIndexesStr)
        {
            List<int> allIndexesInt = new List<int>();

            char[] delimiter = { ',' };
            string[] allIndexesStrArr = allIndexesStr.Split(delimiter);

            foreach (string str in allIndexesStrArr)
            {
                if (str.Contains("-"))
                {
                    GetListOfNumbersRange(str, ref allIndexesInt);
                }
                else
                {
                    int number;
                    Int32.TryParse(str, out number);
                    allIndexesInt.Add(number);
                }
            }

            return allIndexesInt;

        }
        /// <summary>
        /// "3-5" adds 3, 4, 5; when the first number is greater than the second, nothing is added.
        /// Text after a second '-' is ignored.
        /// </summary>
        private void GetListOfNumbersRange(string indexesStr, ref List<int> indexesList)
        {
            char[] delimiter = { '-' };
            string[] indexesArr = indexesStr.Split(delimiter);
            int minNumber;
            Int32.TryParse(indexesArr[0], out minNumber);

            int maxNumber;
            Int32.TryParse(indexesArr[1], out maxNumber);

            for (int i = minNumber; i <= maxNumber; i++)
                indexesList.Add(i);
        }
        /// <summary>
        /// Returns the text between the first '[' and the first ']', so "X[2-4]=1" gives "2-4";
        /// returns null when either bracket is missing.
        /// </summary>
        private string GetIndexOutOfMessage(string message)
        {
            if (message.Contains("[") && message.Contains("]"))
            {
                int openBracketIndex = message.IndexOf('[');
                int closeBracketIndex = message.IndexOf(']');

                openBracketIndex++;
                string index = message.Substring(openBracketIndex, closeBracketIndex - openBracketIndex);

                return index;
            }
            else
                return null;
        }

        /// <summary>
        /// Ends both sequences first, so that later replies go straight to the text box. Then it
        /// prints the error with a separator and scrolls to it.
        /// </summary>
        private void HandleError(string message)
        {
            m_AllArrayItems = null;
            m_AllAxisMessage = null;

            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                {
                    SetText(message);
                    SetSeperateLine();
                }
                    ));

            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
            new Action(() =>
            {
                TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                TBOX_Terminal.ScrollToEnd();
            }
                ));
        }

        /// <summary>
        /// Runs after the reply to the last array command. When the array request was itself one
        /// axis step of an all-axes command, the reply is printed and the axis sequence is resumed.
        /// Otherwise the reply is printed as a plain reply, and any user shortcut moves on one
        /// step.
        /// </summary>
        private void HandleEnd(string message)
        {
            m_AllArrayItems = null;
            if (m_AllAxisMessage != null)
            {
                TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                           new Action(() =>
                           {
                               SetText(message);
                           }
                                ));
                TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                {
                    TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                    TBOX_Terminal.ScrollToEnd();
                }
                ));
                // "" contains no ERR, so HandleAllAxisMessage moves on to the next axis or
                // finishes the axis sequence.
                HandleAllAxisMessage("");
                return;
            }

            // Replies containing "OK>" are printed through SetReceivedMessageToTextBox, which also
            // makes sure they start on a new line.
            if (message.Contains("OK>"))
            {
                SetReceivedMessageToTextBox(message);
            }
            else
            {
                TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                           new Action(() =>
                           {
                               SetText(message);
                               SetSeperateLine();
                           }
                                ));
                TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() =>
                         {
                             TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                             TBOX_Terminal.ScrollToEnd();
                         }
                           ));
            }
            // A shortcut step that expanded into an array request counts as done only here, after
            // its last item. MsgReceivEventHandler does not advance the shortcut while
            // m_AllArrayItems is set.
            if (m_IsUserShortcutInUse == true)
            {
                m_UserShortcutCommandsIndex = m_UserShortcutCommandsIndex + 1;
                if (m_UserShortcutCommandsIndex < m_UserShortcutCommandsList.Count)
                {
                    SendNexCommand();
                }
                else
                {
                    m_IsUserShortcutInUse = false;
                    m_UserShortcutCommandsList = null;
                    m_UserShortcutCommandsIndex = 0;
                }

            }
        }


        /// <summary>
        /// Handles each reply during an array request. An ERR reply aborts the whole request.
        /// Otherwise the index moves on, and the reply is printed with the next label before the
        /// next command is sent. With indexes 1..3, the terminal builds "1: v1; 2: v2; 3: " and
        /// HandleEnd prints the last value.
        /// </summary>
        private void HandleAllArrayItems(string message)
        {
            if (message.ToUpper().Contains("ERR"))
            {
                HandleError(message);
            }
            else
            {
                m_AllArrayItemsIndex++;
                if (m_AllArrayItemsIndex >= m_AllArrayItems.Count)
                {
                    HandleEnd(message);
                }
                else
                {
                    if (!m_AllArrayItems[m_AllArrayItemsIndex].Contains("="))
                    {
                        char[] trimChar = { '\r', '\n' };
                        // CR and LF are trimmed so that all values stay on one line, separated by
                        // "; ".
                        message = message.Trim(trimChar);

                        string indexStr = GetIndexOutOfMessage(m_AllArrayItems[m_AllArrayItemsIndex]);
                        TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                                 {
                                     SetText(message);
                                 }
                                   ));
                        TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() =>
                                 {
                                     SetText("; " + indexStr + ": ");
                                     TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                                     TBOX_Terminal.ScrollToEnd();
                                 }
                                   ));
                    }
                    SendMessage(m_AllArrayItems[m_AllArrayItemsIndex]);
                }
            }
        }

        /// <summary>
        /// Returns "" for null and returns replies without ERR unchanged. Otherwise it trims '&gt;'
        /// and '\r' from both ends and adds a "提示: " description line from
        /// FenreRelControllerErrorInterpreter. When the lookup throws FormatException, it returns
        /// only the trimmed reply, framed by line breaks. Any other exception gives null.
        /// </summary>
        private string HandleErrorMessage(string message)
        {
            try
            {

                if (message == null)
                    return "";

                if (!(message.ToUpper().Contains("ERR")))
                    return message;

                char[] trimChars = { '>', '\r' };
                message = message.Trim(trimChars);


                int errorCode = FenreRelControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(message);

                string errorDescription = "";
                try
                {
                    errorDescription = "提示: " + FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errorCode);
                }
                catch (FormatException)
                {
                    errorDescription = null;
                }
                if (errorDescription == null)
                    errorDescription = "\r\n" + message + "\r\n";
                else
                    errorDescription = message + "\r\n" + errorDescription + "\r\n";

                return errorDescription;

            }
            catch (Exception)
            {
                return null;
            }
        }

        #region MsgReceivEventHandler

        /// <summary>
        /// Entry point for every controller reply. It gates on a pending send and a live
        /// connection, then decorates errors and detects the end of the reply. Plain replies are
        /// printed here; during a sequence the reply is passed to the axis or array handler, or the
        /// next shortcut step is sent.
        /// </summary>
        private void MsgReceivEventHandler(string message)
        {
            if (!m_MessageWasSend)
                return;

            if (m_CommHandler == null)
                return;

            // Cleared on every reply that passes the gates, even on RS-232 pieces that do not hold
            // '>', so keys are accepted again.
            m_IsInProcess = false;

            message = HandleErrorMessage(message);

            // The check on the result of HandleErrorMessage means error replies are always shown
            // as received.
            if (m_WriteOnReplay != "" && !message.ToUpper().Contains("ERR"))
            {
                message = m_WriteOnReplay;
                m_WriteOnReplay = "";

            }

            // Over RS-232 a reply can arrive in pieces, and only the piece holding the '>' prompt
            // ends the exchange. Pieces before it pass the m_MessageWasSend gate again. Over CAN
            // each reply is taken as complete.
            if (m_CommHandler.CommType == FenreRelCommHandler.CommTypes.RS_232)
            {

                if (message.IndexOf('>') >= 0)
                {
                    m_MessageWasSend = false;
                    message += "\r\n";
                }

            }
            else if (m_CommHandler.CommType == FenreRelCommHandler.CommTypes.CAN)
            {
                m_MessageWasSend = false;
            }


            // Outside any sequence the reply is printed here; during a sequence, the axis and
            // array handlers print it themselves along with their labels.
            if (m_AllAxisMessage == null && m_AllArrayItems == null)
            {
                SetReceivedMessageToTextBox(message);
            }

            #region Handle User Shortcut

            // A shortcut step made of a plain command finishes with this reply, so the next step
            // is sent at once. The return keeps the sequence checks below from running.
            if (m_IsUserShortcutInUse == true && m_AllAxisMessage == null && m_AllArrayItems == null)
            {
                m_UserShortcutCommandsIndex = m_UserShortcutCommandsIndex + 1;

                if (m_UserShortcutCommandsIndex < m_UserShortcutCommandsList.Count)
                {
                    SendNexCommand();
                }
                else
                {
                    m_IsUserShortcutInUse = false;
                    m_UserShortcutCommandsList = null;
                    m_UserShortcutCommandsIndex = 0;
                }
                return;
            }
            #endregion

            // The array check is excluded because a running array request always takes the reply
            // first, even when it is nested in an axis step.
            if (m_AllAxisMessage != null && m_AllArrayItems == null)
            {
                HandleAllAxisMessage(message);
            }
            if (m_AllArrayItems != null)
                HandleAllArrayItems(message);

        }

        /// <summary>
        /// Adds a line break first when the text does not already end in "\r\n" or '\r'; text
        /// shorter than two characters gets none. Then it prints the reply, a separator, and moves
        /// the caret to the end.
        /// </summary>
        private void SetReceivedMessageToTextBox(string message)
        {
            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                {
                    // With "...x" at the end, a break is added; with "...\r" or "...\r\n", none is
                    // added.
                    if (TBOX_Terminal.Text.Length >= 2 && TBOX_Terminal.Text.Substring(TBOX_Terminal.Text.Length - 2) != "\r\n" && TBOX_Terminal.Text[TBOX_Terminal.Text.Length - 1] != '\r')
                        TBOX_Terminal.Text += "\r\n";

                    SetText(message);
                    SetSeperateLine();
                }
                    ));

            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                   {
                       TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                       TBOX_Terminal.ScrollToEnd();
                   }
                    ));
        }

        /// <summary>
        /// The index is moved on first, so the reply belongs to the previous axis. With three axes
        /// "AX", "BX", "CX": StartAllAxesMessage prints "A: ". The reply for A prints its value and
        /// "B: ", then sends "BX". The reply for C makes the index 3, which ends the sequence.
        /// </summary>
        private void HandleAllAxisMessage(string message)
        {
            m_AllAxisMessageIndex++;
            // An ERR reply ends the sequence early; axes after the failing one are not sent.
            if (m_AllAxisMessageIndex >= m_AllAxisMessage.Count || message.ToUpper().Contains("ERR"))
            {
                if (message.Contains("OK>"))
                    SetReceivedMessageToTextBox(message);
                else
                {
                    TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                           new Action(() =>
                           {
                               SetText(message);
                               SetSeperateLine();
                           }
                                ));
                    TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                        new Action(() =>
                         {
                             TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                             TBOX_Terminal.ScrollToEnd();
                         }
                           ));
                }
                // After this, MsgReceivEventHandler prints later replies directly again.
                m_AllAxisMessage = null;
                // A shortcut step that expanded across axes counts as done only when the last axis
                // has replied or one has failed.
                if (m_IsUserShortcutInUse == true)
                {
                    m_UserShortcutCommandsIndex = m_UserShortcutCommandsIndex + 1;
                    if (m_UserShortcutCommandsIndex < m_UserShortcutCommandsList.Count)
                    {
                        SendNexCommand();
                    }
                    else
                    {
                        m_IsUserShortcutInUse = false;
                        m_UserShortcutCommandsList = null;
                        m_UserShortcutCommandsIndex = 0;
                    }

                }

            }
            else
            {
                // Write commands get no "B: " style label, only the reply text printed before the
                // next send.
                if (!m_AllAxisMessage[m_AllAxisMessageIndex].Contains("="))
                {
                    TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                        new Action(() =>
                        {
                            SetText(message);
                            // The label is the first character of the next command, which is its
                            // axis letter.
                            SetText(m_AllAxisMessage[m_AllAxisMessageIndex][0] + ": ");
                            TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                            TBOX_Terminal.ScrollToEnd();
                        }
                            ));
                }
                SendMessage(m_AllAxisMessage[m_AllAxisMessageIndex]);
            }
        }
        #endregion

        #region SendEventHandler

        /// <summary>
        /// Every send goes through here: typed lines, buttons, shortcut steps and each expanded
        /// sequence item. Commands that start an axis or array expansion return after starting it.
        /// Otherwise the command is adjusted for long CAN replies, reset notification and axis
        /// substitution, then handed to FenreRelCommunication.
        /// </summary>
        void SendMessage(string message)
        {
            // Any send ends the current tab-completion cycle.
            m_RightArrow_EnteredText = "";
            m_RightArrow_LastFoundMnemonic = "";
            m_MessageWasSend = true;
            m_IsInProcess = true;


            try
            {
                char[] newLineToTrim = { '\n' };
                // Only '\n' is stripped, so the trailing '\r' command terminator stays.
                message = message.Trim(newLineToTrim);

                // Only top-level commands are stored and added to the history; expanded items sent
                // while a sequence runs are not.
                if (m_AllAxisMessage == null && m_AllArrayItems == null)
                {
                    TerminalDataHandler.Instance.AddTerminalTextList(message);
                    // A bare "\r" (an empty line) is kept out of the command history.
                    if (TerminalDataHandler.Instance.Last100Commands != null && message != "\r")
                        TerminalDataHandler.Instance.AddLast100Commands(message);
                }

                bool isReturn = false;
                TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() =>
                           {
                               // Commands starting with '*', 'z' or 'Z' are expanded across all
                               // axes. The expanded items start with 'A', 'B', and so on, so they
                               // do not expand again when they come back through here.
                               if (message[0] == ALL_AXES_MARKER || message[0] == 'z' || message[0] == 'Z')
                               {
                                   StartAllAxesMessage(message);
                                   isReturn = true;
                               }
                           }
                            ));
                // isReturn carries the result of the check out of the dispatcher call.
                if (isReturn)
                    return;

                isReturn = false;
                TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() =>
                           {
                               // Bracketed indexes with '*', '-' or ',' start an array expansion.
                               // Expanded items have a single index and pass through to the send
                               // below.
                               if (IsGetAllArrayItems(message))
                               {
                                   StartGetAllArrayItems(message);
                                   isReturn = true;
                               }
                           }
                            ));
                if (isReturn)
                    return;

                // The default reply timeout is 3000 ms. Over CAN, ABOUT and RECUPLOAD replies are
                // long, so they get the "@#Continuous:" prefix and a 65000 ms timeout.
                int waitTime = 3000;
                if ((message.ToUpper().Contains("ABOUT")) || (message.ToUpper().Contains("RECUPLOAD")))
                {
                    if (m_CommHandler.CommType == FenreRelCommHandler.CommTypes.CAN)
                    {
                        message = "@#Continuous:" + message;
                        waitTime = 65000;
                    }
                }
                // Exact comparison, so "Reset\r" matches but "AReset\r" from the Reset button does
                // not.
                if (message.ToLower() == "reset\r" && ResetRequested != null)
                    ResetRequested(this, new FenreRelSimpleEventArgs());

                // A leading '*' has already been diverted above, so this rewrites a leading '?'.
                // "?Pos\r" becomes "BPos\r" when Axis is "B", or "APos\r" when Axis is null.
                if (message[0] == ALL_AXES_MARKER || message[0] == CURRENT_AXIS_MARKER)
                {
                    if (Axis != null)
                    {
                        message = message.Substring(1);
                        message = Axis.ToString() + message;
                    }

                    else
                    {
                        message = message.Substring(1);
                        message = "A" + message;
                    }
                }
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, message, m_CommHandler, waitTime);

            }
            catch (Exception)
            {
                // Prints "Invalid message" in place of a reply; nothing was handed to the
                // controller.
                ShowPcSuiteMessage("Invalid message");
            }
        }

        /// <summary>
        /// Builds and starts the per-axis sequence for a '*' or 'z' command; "*Pos\r" trims to the
        /// mnemonic "Pos". A known mnemonic that is not axis-related is sent once, to axis A.
        /// Anything else becomes one command per axis; the first is sent here and
        /// HandleAllAxisMessage sends the others.
        /// </summary>
        private void StartAllAxesMessage(string message)
        {
            // Brackets, spaces and '\r' are trimmed from both ends only, and the first character
            // is then dropped to leave the bare mnemonic for the lookup.
            char[] charsToTrim = { '[', ']', ' ', '\r' };
            string mnemonic = message.Trim(charsToTrim);
            mnemonic = mnemonic.Substring(1);
            if (FenreRelControllerDataContainer.Instance.MnemonicToData.ContainsKey(mnemonic.ToUpper())
                && FenreRelControllerDataContainer.Instance.MnemonicToData[mnemonic.ToUpper()].IsAxisRelated
                == FenreRelControllerData.BoolData.False)
            {
                m_IsInProcess = false;
                message = message.Substring(1);
                // The marker is replaced by "A", so the command goes through SendMessage as a
                // normal single command.
                SendMessage("A" + message);
                return;
            }

            m_AllAxisMessage = new List<string>();
            message = message.Substring(1);
            char axisLetter = 'A';
            // With NumberOfAxes 3, "*Pos\r" gives "APos\r", "BPos\r", "CPos\r"; the letters count
            // up from 'A'.
            for (int i = 0; i < FenreRelControllerIdentityContainer.Instance.NumberOfAxes; i++)
            {
                m_AllAxisMessage.Add(axisLetter + message);
                axisLetter++;
            }
            m_AllAxisMessageIndex = 0;

            // For reads, "A: " is printed on a fresh line so the first reply lands after it.
            if (!m_AllAxisMessage[m_AllAxisMessageIndex].Contains("="))
            {
                TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                       new Action(() =>
                       {

                           if (!(IsLastCharsCR()))
                               SetText("\r\n");
                           SetText(m_AllAxisMessage[m_AllAxisMessageIndex][0] + ": ");
                           TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                           TBOX_Terminal.ScrollToEnd();
                       }
                            ));
            }
            SendMessage(m_AllAxisMessage[m_AllAxisMessageIndex]);
        }
        #endregion

        #region User Shortcut Handling

        /// <summary>
        /// Sends the shortcut step at the current index. A step holding '%' is not sent; its text
        /// up to '%' is shown on the last line, followed by "[insert value]", and the terminal
        /// waits for typed input. "APos=%\r" shows "APos=[insert value]" with the caret after
        /// "APos=".
        /// </summary>
        private void SendNexCommand()
        {
            string message = m_UserShortcutCommandsList[m_UserShortcutCommandsIndex];
            if (message.Contains("%"))
            {
                int indexOfCommandsEnd;
                m_IsWaitingForUserInput = true;
                indexOfCommandsEnd = message.IndexOf("%");
                string subCommand = message.Substring(0, indexOfCommandsEnd);
                subCommand += "[insert value]";
                TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() =>
                           {
                               // Whatever was typed after the last "\r\n" is dropped, so the
                               // prompt replaces the current line.
                               indexOfCommandsEnd = TBOX_Terminal.Text.LastIndexOf("\r\n");
                               if (indexOfCommandsEnd < TBOX_Terminal.Text.Length - "\r\n".Length)
                                   TBOX_Terminal.Text = TBOX_Terminal.Text.Substring(0, indexOfCommandsEnd + "\r\n".Length);
                               TBOX_Terminal.Text = TBOX_Terminal.Text + subCommand;
                               // The caret is placed just before the placeholder, where the value
                               // is to be typed.
                               TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length - "[insert value]".Length;
                           }
                            ));
            }
            else
                HandleButtonMessage(message);
        }

        /// <summary>
        /// Sends the completed step after Return. Everything after the last "\r\n" is taken as the
        /// command, with '\r' appended, and is echoed and sent through HandleButtonMessage. The key
        /// handler has already removed the placeholder by this point.
        /// </summary>
        private void UserShortcutUserInputReceived()
        {
            m_IsWaitingForUserInput = false;
            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                       {
                           int indexOfCommandsEnd = TBOX_Terminal.Text.LastIndexOf("\r\n");

                           string userInsertMessage = TBOX_Terminal.Text.Substring(indexOfCommandsEnd + "\r\n".Length);
                           userInsertMessage += "\r";

                           HandleButtonMessage(userInsertMessage);

                       }
                        ));
        }
        #endregion


        #region User Control Events
        #region GUI Events

        #region Context Menu Events

        #endregion

        #region Terminal Key Pressed Manaage
        void SendMessageEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            SendMessage(e.Message);
        }

        void TabHandleEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            HandlerTab();
        }

        /// <summary>
        /// Turns a ';'-separated shortcut into its command list and sends the first step.
        /// "AMotorOn=1; ABegin ;" gives "AMotorOn=1\r" and "ABegin\r"; empty pieces are skipped,
        /// and spaces and tabs are trimmed.
        /// </summary>
        void UserShortCutHandler(object sender, FenreRelSimpleEventArgs e)
        {
            m_IsUserShortcutInUse = true;
            m_UserShortcutCommandsList = new List<string>();
            m_UserShortcutCommandsIndex = 0;

            char[] separatorChars = { ';' };
            foreach (string subCommand in e.Message.Split(separatorChars))
            {
                if (subCommand != "")
                {
                    char[] trimChars = { ' ', '\t' };
                    string command = subCommand.Trim(trimChars);

                    m_UserShortcutCommandsList.Add(command + "\r");
                }
            }

            // When no command is left, the shortcut mode is undone and nothing is sent.
            if (m_UserShortcutCommandsList.Count <= 0)
            {
                m_IsUserShortcutInUse = false;
                m_UserShortcutCommandsList = null;
                return;
            }
            SendNexCommand();
        }

        void InsertNewTextToRowEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            InsertNewTextToRow(e.Message);
        }
        /// <summary>
        /// A fresh TabHandler is made on each Tab press; its state lives in the ref fields, so
        /// repeated presses can continue the same completion.
        /// </summary>
        void HandlerTab()
        {
            TabHandler tabHandler = new TabHandler();
            tabHandler.InsertNewTextToRowEvent += InsertNewTextToRowEventHandler;
            tabHandler.TabHandle(ref m_RightArrow_AxisLetter, ref m_RightArrow_EnteredText, ref m_RightArrow_LastFoundMnemonic, ref TBOX_Terminal);
        }

        /// <summary>
        /// Replaces the text after the last "\r\n" with the axis letter plus the completed
        /// mnemonic, and records the mnemonic for the next Tab press. When the text has no "\r\n",
        /// it becomes the typed text followed by "\r\n".
        /// </summary>
        void InsertNewTextToRow(string newText)
        {

            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                       {
                           int tempNumberIndex = TBOX_Terminal.Text.LastIndexOf("\r\n");
                           if (tempNumberIndex < 0)
                           {
                               TBOX_Terminal.Text = m_RightArrow_EnteredText + "\r\n";
                               return;
                           }
                           TBOX_Terminal.Text = TBOX_Terminal.Text.Substring(0, tempNumberIndex);
                           TBOX_Terminal.Text += "\r\n" + m_RightArrow_AxisLetter + newText;
                           m_RightArrow_LastFoundMnemonic = newText;
                           TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                           TBOX_Terminal.ScrollToEnd();
                       }
                        ));
        }


        /// <summary>
        /// Keeps the text up to and including the last "\r\n", dropping the line being typed, but
        /// only when that line is not empty.
        /// </summary>
        void NeedToClearLastText(object sender, FenreRelSimpleEventArgs e)
        {
            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                       {
                           int lastCommandIndex = TBOX_Terminal.Text.LastIndexOf("\r\n");
                           if (lastCommandIndex < TBOX_Terminal.Text.Length - "\r\n".Length)
                               TBOX_Terminal.Text = TBOX_Terminal.Text.Substring(0, lastCommandIndex + "\r\n".Length);
                       }
                        ));
        }

        #endregion
        #region Terminal Control Events

        /// <summary>
        /// Handles every key in the terminal. It ignores keys while disabled and swallows them
        /// while a reply is awaited. Tab, Up and Down keep the completion state. A pending shortcut
        /// prompt takes the key. All other keys go to a new TermincalKeyPressedHandler.
        /// </summary>
        private void TBOX_Terminal_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!TBOX_Terminal.IsEnabled)
                return;

            if (m_IsInProcess)
            {
                e.Handled = true;
                return;
            }

            // Tab continues completion and Up/Down move through history; any other key restarts
            // completion from scratch.
            if (!e.Key.Equals(Key.Tab) && !e.Key.Equals(Key.Up) && !e.Key.Equals(Key.Down))
            {
                m_RightArrow_EnteredText = "";
                m_RightArrow_LastFoundMnemonic = "";
            }

            // While a shortcut prompt waits, the first key removes "[insert value]" and only
            // Return is handled here. Other keys reach the text box as normal typing.
            if (m_IsWaitingForUserInput && m_IsUserShortcutInUse)
            {
                TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() =>
                           {
                               int indexOfInsertValue = TBOX_Terminal.Text.LastIndexOf("[insert value]");
                               if (indexOfInsertValue >= 0)
                               {
                                   TBOX_Terminal.Text = TBOX_Terminal.Text.Remove(indexOfInsertValue, "[insert value]".Length);
                                   TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                               }
                           }
                            ));

                if (e.Key.Equals(Key.Return))
                {
                    e.Handled = true;
                    UserShortcutUserInputReceived();
                }

                return;
            }

            // A new handler is made and wired up on each key press, so no handler state carries
            // over between presses.
            TermincalKeyPressedHandler terminalkeyPressHandler = new TermincalKeyPressedHandler();

            terminalkeyPressHandler.ContextMenu_Clear += ContextMenu_Clear;
            terminalkeyPressHandler.SendMessageEvent += SendMessageEventHandler;
            terminalkeyPressHandler.TabHandleEvent += TabHandleEventHandler;
            terminalkeyPressHandler.UserShortCut += UserShortCutHandler;
            terminalkeyPressHandler.NeedToClearLastTextEvent += NeedToClearLastText;

            // The sequence lists are passed so the handler can tell whether a sequence is running.
            terminalkeyPressHandler.KeyDown(m_AllAxisMessage, m_AllArrayItems, ref m_RightArrow_EnteredText, ref e, ref TBOX_Terminal);
        }
        #endregion

        #endregion


        #region Terminal Properties and Methods

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// Reads and writes go through the text box's dispatcher. The setter appends the value
        /// between two separator lines and does not replace the existing text.
        /// </summary>
        public string Text
        {
            get
            {
                string text = "";
                TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() =>
                       {
                           text = TBOX_Terminal.Text;
                       }
                        ));
                return text;
            }
            set
            {
                TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() =>
                        {
                            SetText("////////////////////////");
                            SetText(value);
                            SetText("////////////////////////");
                            TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                            TBOX_Terminal.ScrollToEnd();
                        }
                         ));
            }
        }

        /// <summary>
        /// Clicks on the text area are swallowed, and the caret jumps to the end, so typing always
        /// happens on the last line. Clicks on other parts, such as the scroll bar, pass through.
        /// </summary>
        private void TBOX_Terminal_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!TBOX_Terminal.IsEnabled)
                return;

            if (e.OriginalSource.GetType().FullName == "System.Windows.Controls.TextBoxView")
            {
                e.Handled = true;

                TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() =>
                      {
                          TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                          TBOX_Terminal.ScrollToEnd();
                          TBOX_Terminal.Focus();
                      }
                       ));

            }
        }

        /// <summary>
        /// Prints a "提示: 出错" header, the log from the event, and a separator, then scrolls to the
        /// end.
        /// </summary>
        private void ErrorLogReady(object sender, FenreRelSimpleEventArgs e)
        {
            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                      {
                          SetText("\r\n 提示: 出错\r\n\r\n");
                          SetText(e.Message + "\r\n");
                          SetSeperateLine();
                          TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                          TBOX_Terminal.ScrollToEnd();
                      }
                       ));
        }


        /// <summary>
        /// Prints a notice line between separators in place of a reply. It first clears the busy
        /// flag and both sequences, so the next reply is printed as plain text.
        /// </summary>
        private void ShowPcSuiteMessage(string message)
        {
            m_IsInProcess = false;
            m_AllAxisMessage = null;
            m_AllArrayItems = null;

            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                       {
                           SetText("\r\n");
                           SetSeperateLine();
                           SetText("提示: " + message + "------------------------");
                           SetText("\r\n");
                           SetSeperateLine();
                           TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                           TBOX_Terminal.ScrollToEnd();
                       }
                        ));
        }

        /// <summary>
        /// Writes the text held by TerminalDataHandler, not the text box's contents, and replaces
        /// any existing file at that path.
        /// </summary>
        public void SaveToFile(string filePath)
        {
            StreamWriter streamWriter = new StreamWriter(filePath);
            streamWriter.Write(TerminalDataHandler.Instance.GetTerminalText(100));

            streamWriter.Close();

        }
        #region Actions From User Actions
        /// <summary>
        /// Reply events run the reply handler and then the reset notification. A timeout only
        /// clears m_IsInProcess; m_MessageWasSend and any running sequence stay as they were.
        /// </summary>
        private void RegisterCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    MsgReceivEventHandler(e.MessageFromController);
                    if (e.MessageSend.ToUpper().Contains("RESET"))
                    {

                        if (ResetAnswered != null)
                            ResetAnswered(this, new FenreRelSimpleEventArgs());
                    }
                    break;
                case CommunicatorEventArgs.EventType.Timeout:
                    m_IsInProcess = false;
                    break;
                default:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Draws the dash separator, when separators are turned on, and makes sure the text then
        /// ends with "\r\n".
        /// </summary>
        void SetSeperateLine()
        {
            if (m_DoDrawSeparateLine)
            {
                SetText("////////////////////////");
                if ((TBOX_Terminal.Text.Substring(TBOX_Terminal.Text.Length - 2) != "\r\n"))
                    TBOX_Terminal.Text += "\r\n";
            }
        }

        /// <summary>
        /// Every piece of text is stored in TerminalDataHandler, so Refresh and Connect can rebuild
        /// the box from it. The marker string "////////////////////////" is never shown itself; a
        /// dash line as wide as GetSeparatingLineNumber is drawn in its place.
        /// </summary>
        void SetText(string text)
        {
            try
            {
                TerminalDataHandler.Instance.AddTerminalTextList(text);

                TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() =>
                          {
                              if (text == "////////////////////////")
                              {
                                  int lastAxisSeperateLineIndex = TBOX_Terminal.Text.LastIndexOf(new string('-', GetSeparatingLineNumber()));
                                  TBOX_Terminal.Text += new string('-', GetSeparatingLineNumber());
                                  // A line break follows the dash line when no earlier dash line
                                  // of the same width is in the text, and normally also when one
                                  // is.
                                  if (lastAxisSeperateLineIndex < 0)
                                      TBOX_Terminal.Text += "\r\n";
                                  else
                                  {
                                      // Over CAN, when the text since the previous dash line holds
                                      // "ERR ", no line break is added after the new dash line.
                                      if (!(TBOX_Terminal.Text.Substring(lastAxisSeperateLineIndex).Contains("ERR ") && m_CommHandler.CommType == FenreRelCommHandler.CommTypes.CAN))
                                          TBOX_Terminal.Text += "\r\n";
                                  }
                              }
                              else
                                  TBOX_Terminal.AppendText(text);
                              // Past 20000 characters, only as many leading characters as the dash
                              // width (for example 80) are cut per call, so the text shrinks
                              // slowly, not all at once.
                              if (TBOX_Terminal.Text.Length > 20000)
                              {
                                  TBOX_Terminal.Text = TBOX_Terminal.Text.Substring(GetSeparatingLineNumber());
                                  TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length - 1;
                              }
                          }
                           ));
            }
            catch (OutOfMemoryException)
            {
                // On OutOfMemoryException both sequences are dropped. The two message boxes are in
                // Chinese when comboboxStyle is false and in English otherwise.
                if (Parameter.comboboxStyle == false)
                {
                    System.Windows.MessageBox.Show("请输入重置的位置值");
                    System.Windows.MessageBox.Show("清除指令行");
                }
                else
                {
                    System.Windows.MessageBox.Show("Please enter the reset position value");
                    System.Windows.MessageBox.Show("Clear command line");
                }

                m_AllArrayItems = null;
                m_AllAxisMessage = null;
            }
        }


        /// <summary>
        /// Works out how many dashes fit in the control: ControlWidth divided by the width of one
        /// "-" in the text box font, minus 20% truncated. A width of 700 with a 7-unit dash gives
        /// 100 - 20 = 80. Without a width (0 or less) it gives 70.
        /// </summary>
        private int GetSeparatingLineNumber()
        {
            double tempContolWidth = ControlWidth;
            if (tempContolWidth <= 0)
                return 70;

            FormattedText ft=null;
            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                      {
                          ft = new FormattedText("-", System.Globalization.CultureInfo.CurrentCulture, TBOX_Terminal.FlowDirection, new Typeface(TBOX_Terminal.FontFamily, TBOX_Terminal.FontStyle, TBOX_Terminal.FontWeight, TBOX_Terminal.FontStretch), TBOX_Terminal.FontSize, System.Windows.Media.Brushes.Black);
                      }
                       ));
            

            int returnValue = (int)((tempContolWidth / ft.Width));
            return returnValue - (int)(returnValue * 0.2);
        }

        /// <summary>
        /// Set from outside; it stays 0 until then, and GetSeparatingLineNumber falls back to 70
        /// dashes.
        /// </summary>
        public int ControlWidth { get; set; }

        #region Button Events

        /// <summary>
        /// Refuses while a reply is awaited, with the notice in Chinese when comboboxStyle is false
        /// and in English otherwise. Otherwise it echoes and sends "ASave\r" to axis A.
        /// </summary>
        public void SaveToFlashPressedEvent()
        {
            if (m_IsInProcess)
            {
                if (Parameter.comboboxStyle == false)
                {
                    System.Windows.MessageBox.Show("当前有正在执行的指令");
                    return;

                }
                else
                {
                    System.Windows.MessageBox.Show("There are currently executing commands");
                    return;
                }
            }
            string message = "ASave\r";
            HandleButtonMessage(message);
        }

        /// <summary>
        /// Same busy check as SaveToFlashPressedEvent, then sends "ALoad\r".
        /// </summary>
        public void LoadFromFlashPressedEvent()
        {
            if (m_IsInProcess)
            {
                if (Parameter.comboboxStyle == false)
                {
                    System.Windows.MessageBox.Show("当前有正在执行的指令");
                    return;
                }
                else
                {
                    System.Windows.MessageBox.Show("There are currently executing commands");
                    return;
                }
            }
            string message = "ALoad\r";
            HandleButtonMessage(message);
        }

        /// <summary>
        /// Same busy check, then sends "AReset\r". SendMessage's exact "reset\r" test does not
        /// match it, so ResetRequested is not raised; ResetAnswered still is when the reply
        /// arrives.
        /// </summary>
        public void ResetPressedEvent()
        {
            if (m_IsInProcess)
            {
                if (Parameter.comboboxStyle == false)
                {
                    System.Windows.MessageBox.Show("当前有正在执行的指令");
                    return;
                }
                else
                {
                    System.Windows.MessageBox.Show("There are currently executing commands");
                    return;
                }
            }
            string message = "AReset\r";
            HandleButtonMessage(message);
        }

        /// <summary>
        /// The axis string is put in front of the command, so "B" gives "BBegin\r"; the same busy
        /// check applies.
        /// </summary>
        public void BeginMotionEvent(string axis)
        {
            if (m_IsInProcess)
            {
                if (Parameter.comboboxStyle == false)
                {
                    System.Windows.MessageBox.Show("当前有正在执行的指令");
                    return;
                }
                else
                {
                    System.Windows.MessageBox.Show("There are currently executing commands");
                    return;
                }
            }
            string message = axis + "Begin\r";

            HandleButtonMessage(message);
        }

        /// <summary>
        /// Same pattern as BeginMotionEvent; "B" gives "BStop\r".
        /// </summary>
        public void StopMotionEvent(string axis)
        {
            if (m_IsInProcess)
            {
                if (Parameter.comboboxStyle == false)
                {
                    System.Windows.MessageBox.Show("当前有正在执行的指令");
                    return;
                }
                else
                {
                    System.Windows.MessageBox.Show("There are currently executing commands");
                    return;
                }
            }
            string message = axis + "Stop\r";
            HandleButtonMessage(message);
        }


        /// <summary>
        /// Same pattern; "B" gives "BStopRep\r".
        /// </summary>
        public void StopRepetitiveEvent(string axis)
        {
            if (m_IsInProcess)
            {
                if (Parameter.comboboxStyle == false)
                {
                    System.Windows.MessageBox.Show("当前有正在执行的指令");
                    return;
                }
                else
                {
                    System.Windows.MessageBox.Show("There are currently executing commands");
                    return;
                }
            }
            string message = axis + "StopRep\r";
            HandleButtonMessage(message);
        }

        /// <summary>
        /// Same pattern; "B" gives "BMotorOn=0\r".
        /// </summary>
        public void DisableDriveEvent(string axis)
        {
            if (m_IsInProcess)
            {
                if (Parameter.comboboxStyle == false)
                {
                    System.Windows.MessageBox.Show("当前有正在执行的指令");
                    return;
                }
                else
                {
                    System.Windows.MessageBox.Show("There are currently executing commands");
                    return;
                }
            }
            string message = axis + "MotorOn=0\r";
            HandleButtonMessage(message);
        }

        /// <summary>
        /// Same pattern; "B" gives "BMotorOn=1\r".
        /// </summary>
        public void EnableDriveEvent(string axis)
        {
            if (m_IsInProcess)
            {
                if (Parameter.comboboxStyle == false)
                {
                    System.Windows.MessageBox.Show("当前有正在执行的指令");
                    return;
                }
                else
                {
                    System.Windows.MessageBox.Show("There are currently executing commands");
                    return;
                }
            }
                string message = axis + "MotorOn=1\r";
            HandleButtonMessage(message);
        }
        /// <summary>
        /// Shows a command as if it had been typed. Any text after the last "\r\n" is replaced by
        /// the command, the caret is set before its final character, and the command is sent from
        /// inside the same dispatcher call.
        /// </summary>
        private void HandleButtonMessage(string message)
        {
            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
              new Action(() =>
                     {
                         int indexOfCommandsEnd = TBOX_Terminal.Text.LastIndexOf("\r\n");
                         if (indexOfCommandsEnd < TBOX_Terminal.Text.Length - "\r\n".Length)
                             TBOX_Terminal.Text = TBOX_Terminal.Text.Substring(0, indexOfCommandsEnd + "\r\n".Length);
                         TBOX_Terminal.Text = TBOX_Terminal.Text + message;
                         TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length - 1;
                         SendMessage(message);
                     }
                      ));
        }

        #endregion
        /// <summary>
        /// Empty text is skipped because the caret would otherwise be set to -1.
        /// </summary>
        public void ScrolToEnd()
        {
            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                     {
                         if (TBOX_Terminal.Text.Length == 0)
                             return;
                         TBOX_Terminal.ScrollToEnd();
                         TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length - 1;
                     }
                    ));
        }

        /// <summary>
        /// Axis letter used when a command starts with '?'; when it is null, "A" is used.
        /// </summary>
        public string Axis
        {
            get;
            set;
        }
        /// <summary>
        /// Rebuilds the visible text from the stored terminal text, passing the current separator
        /// width.
        /// </summary>
        public void Refresh()
        {
            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                     {
                         TBOX_Terminal.Text = TerminalDataHandler.Instance.GetTerminalText(GetSeparatingLineNumber());
                     }
         ));
        }
        #endregion

        #region Communication Events


        #region Connect Disconnect

        /// <summary>
        /// Attaches the terminal to the connection selected in FenreRelConnHandlerList. When no
        /// connection is selected it returns without changing anything. Otherwise it reloads the
        /// stored text, stores the handler so that replies are accepted, and enables and focuses
        /// the text box.
        /// </summary>
        public void Connect()
        {

            int currentIndex = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;
            FenreRelCommHandler tempCommHandler = FenreRelConnHandlerList.Instance.GetConnection(currentIndex);

            if (tempCommHandler == null)
            {
                return;
            }

            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                    {
                        TBOX_Terminal.Text = TerminalDataHandler.Instance.GetTerminalText(GetSeparatingLineNumber());
                        m_CommHandler = tempCommHandler;
                        TBOX_Terminal.IsEnabled = true;
                        TBOX_Terminal.Focus();
                        TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                        TBOX_Terminal.ScrollToEnd();
                    }
                     ));
        }

        /// <summary>
        /// Reloads the stored text, clears the busy flag, disables the box, and drops
        /// m_CommHandler, so that MsgReceivEventHandler ignores any later replies.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {

            int currentIndex = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;

            // Returns early only when a connection is selected and TerminalDataHandler reports it
            // not connected. IsConnected is never cleared, so the terminal is disabled and
            // detached from the connection.
            if (FenreRelConnHandlerList.Instance.GetConnection(currentIndex) != null)
                if (!TerminalDataHandler.Instance.IsConnected)
                    return;

            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                      {
                          TBOX_Terminal.Text = TerminalDataHandler.Instance.GetTerminalText(GetSeparatingLineNumber());
                          m_IsInProcess = false;
                          TBOX_Terminal.Focus();
                          TBOX_Terminal.IsEnabled = false;
                          TBOX_Terminal.CaretIndex = TBOX_Terminal.Text.Length;
                          m_CommHandler = null;
                          TBOX_Terminal.ScrollToEnd();

                      }
                       )
                );
        }
        #endregion

        #endregion

        /// <summary>
        /// True when the text ends with "\r\n" or with a lone '\r'; the dispatcher call returns the
        /// result to the caller.
        /// </summary>
        private bool IsLastCharsCR()
        {
            bool isLastCharsCR = false;
            TBOX_Terminal.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                {
                    if (TBOX_Terminal.Text.Substring(TBOX_Terminal.Text.Length - ("\r\n").Length) == "\r\n"
                    || TBOX_Terminal.Text[TBOX_Terminal.Text.Length - 1] == '\r')
                        isLastCharsCR = true;
                }
                 ));
            return isLastCharsCR;
        }


        #region From MainPage
        #region Save load back forward up down left right

        #endregion

        #endregion
        #endregion

        #region 开关和密码

        /// <summary>
        /// Records in m_ONOFF that the window is closing.
        /// </summary>
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_ONOFF = "Close";
        }

        /// <summary>
        /// Registers for communication events, resets all terminal and sequence state, and calls
        /// Disconnect. The window then shows with the terminal disabled and the password box
        /// focused; only Connect enables the terminal again.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            m_ONOFF = null;
            #region GUI Events Handlers
            #region Context Menu Events
            CreateContextMenu();
            #endregion

            #region Communication Events Handlers
            FenreRelCommunication.Instance.Register(RegisterCommunicatorEvent, out m_CommunicatorId);
            #endregion
            #endregion

            #region Terminal Data Memberns
            m_IsInProcess = false;
            m_RightArrow_EnteredText = "";
            m_RightArrow_LastFoundMnemonic = "";
            Disconnect();
            #endregion

            #region User Shortcut Handling

            m_IsUserShortcutInUse = false;

            #endregion

            #region All Axes Members

            m_AllAxisMessage = null;

            #endregion

            #region Arrays Members

            m_AllArrayItems = null;

            #endregion

            #region Users Shortcut Members

            m_IsWaitingForUserInput = false;

            #endregion
            TBOX_Terminal.IsEnabled = false;
            TBOX_PassWrod.Focus();
        }

        /// <summary>
        /// Lets the user drag the window by the element this handler is attached to.
        /// </summary>
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// On Return, the typed password must match one of eleven accepted entries. A wrong entry
        /// clears Parameter.sfStatus, shows an error in the current language and empties the box.
        /// Each accepted entry either shows the terminal, sets a Parameter flag, or runs MainWindow
        /// routines, and all but the terminal entry close the window. Every Return path returns
        /// early, so Parameter.buttonhiddent is reset only by other keys.
        /// </summary>
        private void TBOX_PassWrod_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Return))
            {
                if (!(TBOX_PassWrod.Password.Equals("PASSWORD_TERMINAL"))
                    && !(TBOX_PassWrod.Password.Equals("PASSWORD_SPC"))
                    && !(TBOX_PassWrod.Password.Equals("PASSWORD_RESET_PARAMETER"))
                    && !(TBOX_PassWrod.Password.Equals("PASSWORD_UNFREEZE"))
                    && !(TBOX_PassWrod.Password.Equals("PASSWORD_UNFREEZE2"))
                    && !(TBOX_PassWrod.Password.Equals("PASSWORD_UNFREEZE3"))
                    && !(TBOX_PassWrod.Password.Equals("PASSWORD_SEMI_CLOSED_LOOP_ON"))
                    && !(TBOX_PassWrod.Password.Equals("PASSWORD_SEMI_CLOSED_LOOP_OFF"))
                    && !(TBOX_PassWrod.Password.Equals("PASSWORD_DECRYPT"))
                    && !(TBOX_PassWrod.Password.Equals("PASSWORD_ENCRYPT"))
                    && !(TBOX_PassWrod.Password.Equals("PASSWORD_OPEN_OPTIONS")))
                {
                    Parameter.sfStatus = false;
                    if (Parameter.comboboxStyle == false)
                    {
                        System.Windows.MessageBox.Show("密码错误！！！", "错误");
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("The password is incorrect！！！", "Error");
                    }

                    TBOX_PassWrod.Clear();
                    return;
                }
                // The terminal entry sets ForceZero and sfStatus, clears Shield, flips lockButton
                // each time it is used, and swaps the password box for the terminal.
                if (TBOX_PassWrod.Password.Equals("PASSWORD_TERMINAL"))
                {
                    Parameter.ForceZero = true;
                    Parameter.sfStatus = true;
                    Parameter.Shield = false;
                    if (Parameter.lockButton == false)
                    {
                        Parameter.lockButton = true;
                    }
                    else
                    {
                        Parameter.lockButton = false;
                    }
                    TBOX_PassWrod.Visibility = Visibility.Hidden;
                    TBOX_Terminal.Visibility = Visibility.Visible;
                    TBOX_Terminal.Focus();
                    return;
                }
                if (TBOX_PassWrod.Password.Equals("PASSWORD_RESET_PARAMETER"))
                {
                    Parameter.reset_parameter = true;
                    this.Close();
                    return;
                }
                if (TBOX_PassWrod.Password.Equals("PASSWORD_SPC"))
                {
                    Parameter.Spc = true;
                    this.Close();
                    return;
                }
                if (TBOX_PassWrod.Password.Equals("PASSWORD_UNFREEZE"))
                {
                    Parameter.unfreeze = true;
                    this.Close();
                    return;
                }
                if (TBOX_PassWrod.Password.Equals("PASSWORD_UNFREEZE2"))
                {
                    Parameter.unfreeze2 = true;
                    this.Close();
                    return;
                }
                if (TBOX_PassWrod.Password.Equals("PASSWORD_UNFREEZE3"))
                {
                    Parameter.unfreeze3 = true;
                    this.Close();
                    return;
                }
                if (TBOX_PassWrod.Password.Equals("PASSWORD_SEMI_CLOSED_LOOP_ON"))
                {
                    // Opens the config file with DeryptOrder2, sets the "初测界面//半闭环" node to "1",
                    // and seals the file again with EncryptionOrder2 before the window closes.
                    string xmlPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\history\\ConfigFile.xml");
                    MainWindow.instance.DeryptOrder2(xmlPath, "");
                    XmlWriter.writeNodeValue(xmlPath, "初测界面//半闭环", "1");
                    MainWindow.instance.EncryptionOrder2(xmlPath, "Category");
                    this.Close();
                    return;
                }
                if (TBOX_PassWrod.Password.Equals("PASSWORD_SEMI_CLOSED_LOOP_OFF"))
                {
                    // The same steps as above, but the node is set to "0".
                    string xmlPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\history\\ConfigFile.xml");
                    MainWindow.instance.DeryptOrder2(xmlPath, "");
                    XmlWriter.writeNodeValue(xmlPath, "初测界面//半闭环", "0");
                    MainWindow.instance.EncryptionOrder2(xmlPath, "Category");
                    this.Close();
                    return;
                }
                // Runs the three MainWindow encryption routines one after another, then closes.
                if (TBOX_PassWrod.Password.Equals("PASSWORD_ENCRYPT"))
                {
                    MainWindow.instance.EncryptXml();
                    MainWindow.instance.EncryptionOrder();
                    MainWindow.instance.EncryptionOrder2();
                    this.Close();
                    return;
                }

                // Runs the three MainWindow decoding routines one after another, then closes.
                if (TBOX_PassWrod.Password.Equals("PASSWORD_DECRYPT"))
                {
                    MainWindow.instance.DecodeXml();
                    MainWindow.instance.DeryptOrder();
                    MainWindow.instance.DeryptOrder2();
                    this.Close();
                    return;
                }
                if (TBOX_PassWrod.Password.Equals("PASSWORD_OPEN_OPTIONS"))
                {
                    Parameter.Open_Options = true;
                    this.Close();
                    return;
                }
            }
            // Runs for every key other than Return.
            Parameter.buttonhiddent = false;
        }
        #endregion

        /// <summary>
        /// Puts a button above its Canvas siblings by giving it the siblings' highest ZIndex plus
        /// one; with siblings at 0 and 3, the button gets 4. It does nothing for null or for a
        /// parent that is not a Canvas.
        /// </summary>
        public static void BringToFront(Button element)
        {
            if (element == null) return;

            var canvas = (element.Parent as Canvas);
            if (canvas == null) return;

            var zIndex = (from UIElement x in canvas.Children.OfType<UIElement>() where x != element select Panel.GetZIndex(x)).Max();
            Panel.SetZIndex(element, zIndex + 1);
        }

        /// <summary>
        /// Minimizes the window on the mouse event this handler is attached to.
        /// </summary>
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
    }
}
