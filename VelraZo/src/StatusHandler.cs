/*
 * Polls a servo controller for status through a shared communication singleton and writes the
 * replies into WPF text boxes, LEDs and an error-log box. A cycle begins in the Start state. Each
 * command in m_CommandsList is sent in turn with an axis prefix. Each reply arrives through
 * FenreRelPcSuiteCommunicatorEvent, is parsed and shown, and then calls StateMachineHandler to
 * send the next command. After the list come optional stages for digital IO images, the error log,
 * spark LEDs, status-register LEDs and general LEDs; the state machine starts each one, and that
 * stage's completion or error event ends it. The TimerWait state arms m_Timer with the period, and
 * the timer's callback starts the next cycle; Pause, Resume and the controller reset events stop
 * and restart this loop, and Connect must be called before any polling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using LanleRia;
using PriveVel;
using BelviVo;
using System.Timers;
using System.Threading;

namespace VelraZo
{
    /// <summary>
    /// Callbacks arrive on communication, timer and helper threads, so every UI change goes through
    /// the control's Dispatcher.Invoke, which blocks until the UI thread has run it.
    /// </summary>
    public class StatusHandler
    {
        /// <summary>
        /// Fallback period in seconds, used by StartTimer when m_Period is 0.
        /// </summary>
        private const double DefaultPeriod = 0.25;

        /// <summary>
        /// Seconds between polling cycles, settable from outside. Zero switches
        /// StateMachine_CommandList into its stop or update-once behaviour, while StartTimer still
        /// waits DefaultPeriod.
        /// </summary>
        public double m_Period = DefaultPeriod;

        /// <summary>
        /// Command names in send order. This is the caller's own list, so UpdateCommandList and
        /// AddReadingOfOperationMode insert into it in place.
        /// </summary>
        private List<string> m_CommandsList;

        /// <summary>
        /// Maps an upper-case command name, without the axis prefix, to the TextBox or Led that
        /// shows its reply. This is also the caller's own instance.
        /// </summary>
        private Dictionary<string, Control> m_CommandStringToTextBox;

        /// <summary>
        /// Digital IO images, handed to m_DigitalIOHandler and read back after each IO stage. When
        /// null, the IO stage is skipped.
        /// </summary>
        private List<IOImage> m_LedsList;

        private TextBox TBOX_ErrorLog;

        /// <summary>
        /// Position in m_CommandsList of the command whose reply is awaited. It is reset to 0 at
        /// Start and advanced by the second switch of StateMachineHandler.
        /// </summary>
        private int m_CommandIndex;

        /// <summary>
        /// True until Connect succeeds, and true again after Disconnect or Close. While it is set,
        /// replies clear the display and the timer only idles at one second.
        /// </summary>
        private bool m_IsDisconnected;

        /// <summary>
        /// Id returned by Register, used to send messages and to unregister. Disconnect sets it to
        /// 0, and AxisSelectionChangedEvent registers again when it finds 0.
        /// </summary>
        private ulong m_CommunicatorId;

        private string m_SearchUpdateRateText;

        /// <summary>
        /// These service values are cached from replies by GetServiceDataFromReceivedMessage and
        /// passed to every message formatter; no text box shows them directly.
        /// </summary>
        public double PeakCL { get; set; }

        public double MinVBus { get; set; }

        public double EncRes { get; set; }

        public double PolePrs { get; set; }

        public double Time { get; set; }

        public double AutoGMinLen { get; set; }

        public double MaxPwrTemp { get; set; }

        public double MaxVBusAbs { get; set; }

        /// <summary>
        /// Set to -1 by AddReadingOfOperationMode when the controller data has no OPERATIONMODE
        /// mnemonic.
        /// </summary>
        public double OperationMode { get; set; }

        public double AutoGStatus_41 { get; set; }

        public int MotorType { get; set; }

        /// <summary>
        /// Raised after each handled reply with the reply text, on the thread that delivered the
        /// reply.
        /// </summary>
        public event PriveVel.SimpleEvent StatusUpdatedEvent;

        /// <summary>
        /// Used as a one-shot: every path stops it before acting and starts it again with a new
        /// Interval.
        /// </summary>
        private System.Timers.Timer m_Timer;

        /// <summary>
        /// True from construction or Connect until the first timer tick; this lets a zero-period
        /// update-once run finish its first full cycle.
        /// </summary>
        private bool m_IsFirstCommunication;

        public string Axis { get; set; }

        private StatusHandler_DigitalIO m_DigitalIOHandler;

        /// <summary>
        /// Applies only when m_Period is 0. False stops polling after the first reply and clears
        /// the display; true runs one full cycle, then stops and keeps the values.
        /// </summary>
        private bool m_DoUpdateOnceIfUpdatePeriod0;
        private SparkLedsHandler m_SparkLedsHandler;
        private List<GeneralLedsData> m_GeneralLeds;
        private List<GeneralLedsData> m_StatRegLeds;
        private GeneralLedsHandler m_GeneralLedsHandler;
        private StatRegLedsHandler m_StatRegLedsHandler;

        /// <summary>
        /// Passed unchanged to the message formatters through MessageHandlerFunInputs.
        /// </summary>
        private int m_AutoGModeType;

        /// <summary>
        /// Current stage of the polling cycle, read and written from timer, communication and
        /// helper-handler threads.
        /// </summary>
        private StatusHandlerStates m_State;
        /// <summary>
        /// Set when an update-once run stops, so that the None state leaves the displayed values in
        /// place. No code shown sets it back to false.
        /// </summary>
        private bool m_DontClearOnNone;

        /// <summary>
        /// Stores the display targets and the optional LED sources, adds the prerequisite commands,
        /// routes helper events into StateMachineHandler and creates the timer without starting it.
        /// Polling does not begin here, because m_IsDisconnected stays true until Connect.
        /// </summary>
        public StatusHandler(List<string> commandsList, Dictionary<string, Control> commandStringToTextBox,
                             List<IOImage> ledsList, TextBox errorLog, string searchUpdateRateText, 
                             List<GeneralLedsData> statRegLeds = null,
                             List<GeneralLedsData> generalLeds = null,
                             SparkLedsHandler sparkLedsHandler = null, 
                             bool doUpdateOnceIfUpdatePeriod0 = false, 
                             int autoGModeType = 0)
        {
            // These subscriptions are on the communication singleton. Close and Disconnect remove
            // them, and Connect adds them again.
            FenreRelCommunication.Instance.InResetProcessEvent += new PriveVel.SimpleEvent(InResetProcessEventHandler);
            FenreRelCommunication.Instance.ResetProcessEndedEvent += new PriveVel.SimpleEvent(ResetProcessEndedEventHandler);
            m_AutoGModeType = autoGModeType;

            m_IsDisconnected = true;

            m_DoUpdateOnceIfUpdatePeriod0 = doUpdateOnceIfUpdatePeriod0;

            m_LedsList = ledsList;
            TBOX_ErrorLog = errorLog;
            m_SearchUpdateRateText = searchUpdateRateText;

            m_SparkLedsHandler = sparkLedsHandler;

            m_StatRegLeds = statRegLeds;

            m_GeneralLeds = generalLeds;
            // Spark updates and spark errors both advance the state machine; errors first mark
            // failing text boxes through HandleErrorMessage.
            if (m_SparkLedsHandler != null)
            {
                m_SparkLedsHandler.SparkLedsUpdatedEvent += SparkLedsUpdatedEventHndler;
                m_SparkLedsHandler.SparkErrorEvent += SparkErrorEventHndler;
            }

            // Must run before AddReadingOfOperationMode so that OPERATIONMODE ends up first in the
            // list.
            UpdateCommandList(commandsList, commandStringToTextBox);

            m_CommandIndex = 0;
            m_IsFirstCommunication = true;

            // Each helper reports its end and its errors through separate events. Both lead back
            // into StateMachineHandler, so the cycle continues even after a helper fails.
            m_DigitalIOHandler = new StatusHandler_DigitalIO();
            m_DigitalIOHandler.DigitalIOHandleEndedEvent += DigitalIOHandleEndedEventHndler;
            m_DigitalIOHandler.ErrorEvent += DigitalIOHandleErrorEventHndler;

            m_GeneralLedsHandler = new GeneralLedsHandler();
            m_GeneralLedsHandler.GeneralLedsHandleEndedEvent += GeneralLedsHandleEndedEventHndler;
            m_GeneralLedsHandler.ErrorEvent += GeneralLedsHandleErrorEventHndler;

            // The status-register handler reuses the general-LED handlers, since both only need to
            // advance the state machine.
            m_StatRegLedsHandler = new StatRegLedsHandler();
            m_StatRegLedsHandler.GeneralLedsHandleEndedEvent += GeneralLedsHandleEndedEventHndler;
            m_StatRegLedsHandler.ErrorEvent += GeneralLedsHandleErrorEventHndler;

            m_DigitalIOHandler.LedsList = m_LedsList;

            m_Timer = new System.Timers.Timer();
            m_Timer.Elapsed += new ElapsedEventHandler(TimerCallback);
            // Idle tick until Connect; StartTimer replaces this interval with the period once
            // polling runs.
            m_Timer.Interval = 1000;

            // set tool tips 
            foreach (string command in commandStringToTextBox.Keys)
            {
                Control control = commandStringToTextBox[command];

                if (control.ToolTip == null)
                {
                    control.ToolTip = command;
                }
                else if (!((string)control.ToolTip).ToUpper().Contains(command))
                {
                    control.ToolTip = command + "; " + control.ToolTip.ToString();
                }
				control.ToolTip = null;
            }
            AddReadingOfOperationMode();
        }


        // for automated tests on stand alone tools project - read operations mode register to determine AutoG mode type
        private void AddReadingOfOperationMode()
        {
            // When the controller data knows OPERATIONMODE, it is read first in each cycle. A
            // TextBox that belongs to no window is registered for it so lookups by name succeed,
            // and its reply is caught as service data. Add throws if the caller's dictionary
            // already holds that key.
            if (FenreRelControllerDataContainer.Instance != null && 
                FenreRelControllerDataContainer.Instance.AllMessagesMnemonic != null &&
                FenreRelControllerDataContainer.Instance.AllMessagesMnemonic.Contains("OperationMode".ToUpper()))
            {
                m_CommandsList.Insert(0, "OperationMode".ToUpper());
                m_CommandStringToTextBox.Add("OperationMode".ToUpper(), new TextBox());
            }
            else
                OperationMode = -1;
        }


        /// <summary>
        /// Starts polling on the current connection. It does nothing when there is no connection or
        /// when it is already connected, so repeated calls do not register twice.
        /// </summary>
        public void Connect()
        {
            int currConnectionIndex = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;
            FenreRelCommHandler connectionInstance
                  = FenreRelConnHandlerList.Instance.GetConnection(currConnectionIndex);

            if (connectionInstance == null)
            {
                return;
            }


            if (!m_IsDisconnected)
            {
                return;
            }
            m_IsDisconnected = false;
            // Removing each reset handler before adding it keeps a single subscription, whether or
            // not the constructor's subscription is still present.
            FenreRelCommunication.Instance.InResetProcessEvent -= new PriveVel.SimpleEvent(InResetProcessEventHandler);
            FenreRelCommunication.Instance.ResetProcessEndedEvent -= new PriveVel.SimpleEvent(ResetProcessEndedEventHandler);
            FenreRelCommunication.Instance.InResetProcessEvent += new PriveVel.SimpleEvent(InResetProcessEventHandler);
            FenreRelCommunication.Instance.ResetProcessEndedEvent += new PriveVel.SimpleEvent(ResetProcessEndedEventHandler);
            // The callback receives every communicator event for this id. m_CommunicatorId
            // identifies this handler in later sends and in UnRegister.
            FenreRelCommunication.Instance.Register(FenreRelPcSuiteCommunicatorEvent, out m_CommunicatorId);

            m_IsFirstCommunication = true;
            m_State = StatusHandlerStates.Start;
            // Start sends the first command; replies drive the rest of the cycle.
            StateMachineHandler();
        }


        /// <summary>
        /// Stops polling and empties the display. The timer is left running; in TimerWait with
        /// m_IsDisconnected set, each tick only re-arms it for one second.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            // The next command should fail if no connection has been made, but nevertheless
            FenreRelCommunication.Instance.UnRegister(m_CommunicatorId);

            m_CommunicatorId = 0; // stop the status handler from doing anything
            FenreRelCommunication.Instance.InResetProcessEvent -= new PriveVel.SimpleEvent(InResetProcessEventHandler);
            FenreRelCommunication.Instance.ResetProcessEndedEvent -= new PriveVel.SimpleEvent(ResetProcessEndedEventHandler);
            m_IsDisconnected = true;
            m_State = StatusHandlerStates.TimerWait;
            Clear();
        }


        /// <summary>
        /// Removes the reset subscriptions even when already disconnected, then stops the timer and
        /// clears the display. Unlike Disconnect, it leaves the communicator registration and
        /// m_CommunicatorId as they are.
        /// </summary>
        public void Close()
        {
            FenreRelCommunication.Instance.InResetProcessEvent -= new PriveVel.SimpleEvent(InResetProcessEventHandler);
            FenreRelCommunication.Instance.ResetProcessEndedEvent -= new PriveVel.SimpleEvent(ResetProcessEndedEventHandler);
            if (m_IsDisconnected) return;
            m_IsDisconnected = true;

            if (m_Timer != null)
                m_Timer.Stop();

            Clear();
        }


        /// <summary>
        /// Sends the command at m_CommandIndex, prefixed with the axis and ended by a carriage
        /// return. For example, a null Axis and the command PEAKCL give APEAKCL followed by a
        /// carriage return. The reply comes back through FenreRelPcSuiteCommunicatorEvent.
        /// </summary>
        private void SendCurrentMessage()
        {
            FenreRelCommHandler connectionInstance
                  = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (connectionInstance == null)
            {
                return;
            }

            string axis = "A";
            if (Axis == null || Axis == "")
                axis = "A";
            else axis = Axis;

            string message = "";
            try
            {
                // If m_CommandIndex is outside the list, the indexer throws, the empty catch
                // swallows the exception and message stays empty.
                message = axis + m_CommandsList[m_CommandIndex] + "\r";
            }
            catch { }
            // assume if we use this to read tuning we can wait more...
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, message, connectionInstance, 4000);
        }


        /// <summary>
        /// Runs on a thread-pool thread and stops the timer first, so each tick is handled once.
        /// Clearing m_IsFirstCommunication ends the first cycle of an update-once run. In TimerWait
        /// it either idles at one second while disconnected or starts a new cycle. In Pause it
        /// re-arms at 500 ms, so the pause keeps ticking until Resume or the end of a reset changes
        /// the state. In any other state the timer stays stopped.
        /// </summary>
        private void TimerCallback(Object source, System.Timers.ElapsedEventArgs e)
        {
            m_Timer.Stop();
            m_IsFirstCommunication = false;

            if (m_State == StatusHandlerStates.TimerWait)
            {
                if (m_IsDisconnected)
                {
                    m_Timer.Interval = 1000;
                    m_Timer.Start();
                }
                else
                {
                    m_State = StatusHandlerStates.Start;
                    StateMachineHandler();
                }
            }
            else if (m_State == StatusHandlerStates.Pause)
            {
                m_Timer.Interval = 500;
                m_Timer.Start();
            }
        }


        /// <summary>
        /// Stores the reply in the matching cached service value and reports whether handledCommand
        /// was one of them. handledCommand must already be upper case and free of the axis prefix.
        /// A reply that does not parse stores 0, because TryParse leaves its output at 0, yet it
        /// still counts as found.
        /// </summary>
        private void GetServiceDataFromReceivedMessage(string receivedMessage, string handledCommand, out bool isServiceDataFound)
        {
            isServiceDataFound = false;
            double executingCommandResult = 0;
            Double.TryParse(receivedMessage, out executingCommandResult);

            if (handledCommand == "PeakCL".ToUpper())
            {
                this.PeakCL = executingCommandResult;
                isServiceDataFound = true;
                return;
            }
            if (handledCommand == "MinVBus".ToUpper())
            {
                this.MinVBus = executingCommandResult;
                isServiceDataFound = true;
                return;
            }
            if (handledCommand == "EncRes".ToUpper())
            {
                this.EncRes = executingCommandResult;
                isServiceDataFound = true;
                return;
            }
            if (handledCommand == "PolePrs".ToUpper())
            {
                this.PolePrs = executingCommandResult;
                isServiceDataFound = true;
                return;
            }
            if (handledCommand == "Time".ToUpper())
            {
                this.Time = executingCommandResult;
                isServiceDataFound = true;
                return;
            }
            if (handledCommand == "AutoGMinLen".ToUpper())
            {
                this.AutoGMinLen = executingCommandResult;
                isServiceDataFound = true;
                return;
            }
            if (handledCommand == "MaxPwrTemp".ToUpper())
            {
                this.MaxPwrTemp = executingCommandResult;
                isServiceDataFound = true;
                return;
            }
            if (handledCommand == "MaxVBusAbs".ToUpper())
            {
                this.MaxVBusAbs = executingCommandResult;
                isServiceDataFound = true;
                return;
            }
            if (handledCommand == "OperationMode".ToUpper())
            {
                this.OperationMode = executingCommandResult;
                isServiceDataFound = true;
                return;
            }
            if (handledCommand == "AutoGStatus[41]".ToUpper())
            {
                this.AutoGStatus_41 = executingCommandResult;
                isServiceDataFound = true;
                return;
            }
            if (handledCommand == "MotorType".ToUpper())
            {
                // The cast truncates toward zero, so 2.7 becomes 2.
                this.MotorType = (int)executingCommandResult;
                isServiceDataFound = true;
                return;
            }
        }

        /// <summary>
        /// Turns a numeric reply into display text, and a non-numeric reply into an empty string.
        /// Commands with no formatter from MessageClassFactory are shown as whole numbers with
        /// group separators in the current culture, so 1234567 shows as 1,234,567 in an English
        /// culture. A reply such as 12.5 fails Int32.TryParse and shows 0. Commands with a
        /// formatter receive all cached service values, and the formatter may change both the text
        /// and forground.
        /// </summary>
        private string GetDisplayMessageFromReceivedMessage(string receivedMessage, string handledCommand, ref Brush forground)
        {
            double executingCommandResult = 0;

            if (!double.TryParse(receivedMessage, out executingCommandResult))
            {
                return "";
            }

            try
            {
                string messageToDisplay = receivedMessage;

                VelraZo.Messages.MessageClassFactory messageClassFactory = new VelraZo.Messages.MessageClassFactory();
                VelraZo.Messages.MessageHandler messageHandler = messageClassFactory.GetMessage(handledCommand.ToUpper());
                
                if (messageHandler == null)
                {
                    int formatedMessage;
                    Int32.TryParse(receivedMessage, out formatedMessage);
                    messageToDisplay = formatedMessage.ToString("N0");
                }
                else
                {
                    VelraZo.Messages.MessageHandlerFunInputs MessageHandlerFunInputsInstans
                        = new VelraZo.Messages.MessageHandlerFunInputs(
                        this.PeakCL, this.MinVBus, this.EncRes, this.PolePrs, this.Time,
                        this.AutoGMinLen, this.MaxPwrTemp, this.MaxVBusAbs, this.OperationMode, 
                        this.AutoGStatus_41, m_AutoGModeType, this.MotorType);

                    messageHandler.HandleMessage(receivedMessage, MessageHandlerFunInputsInstans, ref messageToDisplay, ref forground);
                }
                return messageToDisplay;
            }
            catch (Exception ex)
            {
                // Parameter.comboboxStyle selects which of the two message-box texts is shown; the
                // method then returns an empty display string.
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.Forms.MessageBox.Show("显示接收到的信息时发生异常\r\n" + ex.Message
                        + "\r\n" + ex.Source, "提示");
                }
                else
                {                
                    System.Windows.Forms.MessageBox.Show("An exception occurred while displaying the received information\r\n" + ex.Message
                        + "\r\n" + ex.Source, "Tips");
                }
                return "";
            }
        }
        /// <summary>
        /// Entry point for this handler's communicator events. After a disconnect, any event moves
        /// to None, which clears the display unless an update-once run set m_DontClearOnNone, and
        /// the cycle stays stopped. Otherwise only MessageReceived events are processed and other
        /// event types are ignored.
        /// </summary>
        private void FenreRelPcSuiteCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            if (m_IsDisconnected)
            {
                m_State = StatusHandlerStates.None;
                StateMachineHandler();

                return;
            }

            CommunicatorEventArgs.EventType eventType = e.TheEventType;
            if (eventType == CommunicatorEventArgs.EventType.MessageReceived)
            {
                MessageReceived(e.MessageFromController, e.MessageSend);
            }
        }

        /// <summary>
        /// Turns an error reply into message-box text, or returns null when no box should be shown.
        /// A reply without ERR is returned unchanged, and a null reply gives an empty string. For
        /// the listed error codes, the failing command's text box is set to *** instead of showing
        /// a message. Any exception inside returns null.
        /// </summary>
        private string HandleErrorMessage(string messageFromController, string messageToController)
        {
            try
            {
                if (messageFromController == null) return "";
                if (!messageFromController.ToUpper().Contains("ERR"))
                    return messageFromController;

                // Both strings are trimmed of prompt and carriage-return characters at either end,
                // and the first character of the sent command is dropped. For example, APEAKCL
                // with a trailing carriage return becomes PEAKCL, which matches the dictionary
                // keys.
                char[] charsToTrim = { '>', '\r' };
                messageFromController = messageFromController.Trim(charsToTrim);
                messageToController = messageToController.Trim(charsToTrim);
                messageToController = messageToController.Substring(1);

                int errorCode = FenreRelControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(messageFromController);
                if ((errorCode == 7) ||
                    (errorCode == 13) ||
                    (errorCode == 14) ||
                    (errorCode == 20) ||
                    (errorCode == 24) ||
                    (errorCode == 25))
                {
                    if (m_CommandStringToTextBox.ContainsKey(messageToController.ToUpper()))
                    {
                        Control control = m_CommandStringToTextBox[messageToController.ToUpper()];
                        TextBox currTextBox = control as TextBox;
                        if (currTextBox != null)
                        {
                            currTextBox.Dispatcher.Invoke(DispatcherPriority.Normal,
                                new Action(
                                delegate()
                                {
                                    currTextBox.Text = "***";
                                }));
                        }
                    }
                    return null;
                }
                string errorMessage = "";
                try
                {
                    errorMessage = FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errorCode);
                }
                catch (System.FormatException) { errorMessage = null; }
                // Without a description, the text is the reply between line breaks; with one, it
                // is the reply and then the description. In both cases the command name comes
                // last, on its own line.
                if (errorMessage == null)
                    errorMessage = "\r\n" + messageFromController + "\r\n";
                else
                    errorMessage = messageFromController + "\r\n" + errorMessage + "\r\n";
                errorMessage += messageToController;

                return errorMessage;
            }
            catch (Exception)
            {
                return null;
            }

        }
        /// <summary>
        /// Handles one reply during the command-list stage. Service values are cached without being
        /// shown, and other replies go to the mapped TextBox or Led. Each normal path ends by
        /// calling StateMachineHandler, which sends the next command or moves to the next stage. An
        /// exception is shown in a message box, and the state machine is not advanced.
        /// </summary>
        private void MessageReceived(string messageFromController, string messageToController)
        {
            try
            {
                m_Timer.Stop();    // So that it won't overlap other commands like reset, which can go quicker
                
                // Only replies for the command list are handled; in any other state the reply is
                // ignored.
                if (m_State != StatusHandlerStates.CommandList)
                    return;

                bool isServiceDataFound;
                // An error reply still advances the cycle, so one failing command does not stop
                // the rest from being polled. The message box appears only when HandleErrorMessage
                // returns text, and it blocks this thread until it is dismissed.
                if (messageFromController.ToUpper().Contains("ERR"))
                {
                    string errorMessage = HandleErrorMessage(messageFromController, messageToController);
                    if (errorMessage != null)
                        System.Windows.Forms.MessageBox.Show(errorMessage, "Tips");

                    StateMachineHandler();
                    return;
                }


                char[] charsToTrim = { '>', '\r' };
                messageToController = messageToController.Trim(charsToTrim);
                messageFromController = messageFromController.Trim(charsToTrim);
                // Drops the one-character axis prefix added by SendCurrentMessage, so the name
                // matches the m_CommandsList entries.
                messageToController = messageToController.Substring(1);

                GetServiceDataFromReceivedMessage(messageFromController, messageToController, out isServiceDataFound);
                if (isServiceDataFound)
                {
                    if (StatusUpdatedEvent != null)
                        StatusUpdatedEvent.Invoke(this, new FenreRelSimpleEventArgs(messageFromController));
                    StateMachineHandler();
                    return;
                }

                // A command missing from the dictionary is still treated as handled: the event is
                // raised and the cycle moves on.
                if (m_CommandStringToTextBox.ContainsKey(messageToController))
                {
                    Control control = m_CommandStringToTextBox[messageToController];
                    TextBox currTextBox = control as TextBox;
                    if (currTextBox != null)
                    {
                        HandleMessageToTextBox(messageFromController, messageToController, currTextBox);
                    }
                    else
                    {
                        Led currentLed = control as Led;
                        if (currentLed != null)
                        {
                            HandleMessageToLed(messageFromController, messageToController, currentLed);
                        }
                    }
                }

                if (StatusUpdatedEvent != null)
                    StatusUpdatedEvent.Invoke(this, new FenreRelSimpleEventArgs(messageFromController));

                StateMachineHandler();
            }
            catch (Exception ex)
            {
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.Forms.MessageBox.Show("处理接收到的信息时发生异常\r\n" + ex.Message
                        + "\r\n" + ex.Source, "提示");
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("An exception occurred while processing the received information\r\n" + ex.Message
                        + "\r\n" + ex.Source, "Tips");
                }
            }
        }

        private void HandleMessageToLed(string messageFromController, string messageToController, Led led)
        {
            int state;
            // An unparsable reply leaves state at 0, so it turns the LED white, just as an
            // explicit 0 does.
            Int32.TryParse(messageFromController, out state);
            if (state == 0)
            {
                // Only 0 (off) and 1 (on) change the LED; other states leave its color as it is.
                // Dispatcher.Invoke is synchronous, so this thread waits for the UI thread.
                led.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(
                    delegate()
                    {
                        led.LedColor = Brushes.White;
                        led.InvalidateVisual();
                    }));
            }
            else if (state == 1)
            {
                led.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(
                    delegate()
                    {
                        led.LedColor = Brushes.Green;
                        led.InvalidateVisual();
                    }));
            }
        }

        /// <summary>
        /// The formatter may change forground. The text box gets that brush and the formatted text,
        /// or an empty string for a non-numeric reply.
        /// </summary>
        private void HandleMessageToTextBox(string messageFromController, string messageToController, TextBox currTextBox)
        {
            Brush forground = Brushes.DarkBlue;
            messageFromController = GetDisplayMessageFromReceivedMessage(messageFromController, messageToController, ref forground);
            currTextBox.Dispatcher.Invoke(DispatcherPriority.Normal,
            new Action(
            delegate()
            {
                currTextBox.Foreground = Brushes.DarkBlue;

                currTextBox.Foreground = forground;
                currTextBox.Text = messageFromController;
            }
            ));
        }


        /// <summary>
        /// Arms the next cycle after m_Period seconds, so 0.5 gives 500 ms; a period of 0 falls
        /// back to DefaultPeriod and gives 250 ms.
        /// </summary>
        private void StartTimer()
        {
            m_Timer.Interval = (m_Period == 0 ? DefaultPeriod : m_Period) * 1000.0;
            m_Timer.Start();
        }


        /// <summary>
        /// Starts reading the controller's error log on the current connection; ErrorLogReady or
        /// ErrorLogErrorEvent then moves the state machine out of ErrorLog. A new reader is created
        /// for each cycle.
        /// </summary>
        private void GetErrorLog()
        {
            FenreRelCommHandler connectionInstance =
                FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (connectionInstance == null)
            {
                return;
            }

            ErrorLogReader errorLogReader = new ErrorLogReader();
            errorLogReader.ErrorLogReadyEvent += ErrorLogReady;
            errorLogReader.ErrorEvent += ErrorLogErrorEvent;
            try
            {
                errorLogReader.Start(connectionInstance, 6000); // 2 seconds timeout is not enough
            }
            catch (Exception ex)
            {
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.Forms.MessageBox.Show("读取错误日志时发生错误 - " + ex.Message + "\r\n", "提示");
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("An error occurred while reading the error log - " + ex.Message + "\r\n", "Tips");
                }
            }
        }

        /// <summary>
        /// Shows the log text on the UI thread, then moves on to the spark or LED stages.
        /// </summary>
        private void ErrorLogReady(object sender, FenreRelSimpleEventArgs e)
        {
            TBOX_ErrorLog.Dispatcher.Invoke(DispatcherPriority.Normal,
               new Action(
               delegate()
               {
                   TBOX_ErrorLog.Text = e.Message;
               }));
            StateMachineHandler();
        }

        /// <summary>
        /// A failed read is reported but still advances the cycle.
        /// </summary>
        private void ErrorLogErrorEvent(object sender, FenreRelSimpleEventArgs e)
        {
            if (!Parameter.comboboxStyle)
            {
                System.Windows.Forms.MessageBox.Show("读取错误日志时发生错误 - " + e.Message + "\r\n", "提示");
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("An error occurred while reading the error log - " + e.Message + "\r\n", "Tips");
            }
            StateMachineHandler();
        }


        /// <summary>
        /// Takes back the LED list the IO helper worked on, then leaves the DigitalIO stage.
        /// </summary>
        private void DigitalIOHandleEndedEventHndler(object sender, FenreRelSimpleEventArgs e)
        {
            m_LedsList = m_DigitalIOHandler.LedsList;
            StateMachineHandler();
        }

        private void DigitalIOHandleErrorEventHndler(object sender, FenreRelSimpleEventArgs e)
        {
            StateMachineHandler();
        }

        private void GeneralLedsHandleEndedEventHndler(object sender, FenreRelSimpleEventArgs e)
        {
            StateMachineHandler();
        }

        private void GeneralLedsHandleErrorEventHndler(object sender, FenreRelSimpleEventArgs e)
        {
            StateMachineHandler();
        }

        private void SparkLedsUpdatedEventHndler(object sender, FenreRelSimpleEventArgs e)
        {
            StateMachineHandler();
        }

        /// <summary>
        /// e.Message must hold the controller reply and the sent command, separated by ';' or a
        /// carriage return; with fewer than two parts, indexing [1] throws. The returned text is
        /// discarded, so only the *** marking of a text box for the listed codes takes effect, and
        /// the cycle continues.
        /// </summary>
        private void SparkErrorEventHndler(object sender, FenreRelSimpleEventArgs e)
        {
            char[] splitter = {';', '\r' };
            string[] errorMessages = e.Message.Split(splitter);
            HandleErrorMessage(errorMessages[0], errorMessages[1]);
            StateMachineHandler();
        }

        /// <summary>
        /// Registers again only when the id is 0 while m_IsDisconnected is false, then calls
        /// StateMachineHandler in whatever state it is in.
        /// </summary>
        private void AxisSelectionChangedEvent(object sender, FenreRelSimpleEventArgs e)
        {
            if (m_CommunicatorId == 0 && !m_IsDisconnected)
            {
                FenreRelCommunication.Instance.Register(FenreRelPcSuiteCommunicatorEvent, out m_CommunicatorId);
                StateMachineHandler();
            }
        }


        /// <summary>
        /// Resets every display target. Command text boxes are emptied, command LEDs turn white and
        /// IO images get the light-off image. The error log is emptied, and the spark,
        /// status-register and general LED data are cleared. Each UI change waits on its control's
        /// dispatcher, so a caller on a worker thread blocks until the UI thread has applied it.
        /// </summary>
        private void Clear()
        {
            // Clean the text boxes
            if (m_CommandsList != null)
            {
                foreach (string command in m_CommandsList)
                {
                    if (m_CommandStringToTextBox.ContainsKey(command))
                    {
                        Control control = m_CommandStringToTextBox[command];
                        TextBox currTextBox = control as TextBox;
                        if (currTextBox != null)
                        {
                            currTextBox.Dispatcher.Invoke(DispatcherPriority.Normal,
               new Action(
               delegate()
               {
                   currTextBox.Text = "";
               }));
                        }
                        else
                        {
                            Led currentLed = control as Led;
                            if (currentLed != null)
                            {
                                currentLed.Dispatcher.Invoke(DispatcherPriority.Normal,
                                    new Action(
                                    delegate()
                                    {
                                        currentLed.LedColor = Brushes.White;
                                        currentLed.InvalidateVisual();
                                    }));
                            }
                        }
                    }
                }
            }

            // Clean the leds
            if (m_LedsList != null)
            {
                foreach (IOImage led in m_LedsList)
                {
                    led.Dispatcher.Invoke(DispatcherPriority.Normal,
                               new Action(
                               delegate()
                               {
                                   led.MyImageSource = Parameter.Instance.m_ImageSourceLightOff;
                                   led.InvalidateVisual();

                               }));
                }
            }

            // Clean the error log
            if (TBOX_ErrorLog != null)
            {
                TBOX_ErrorLog.Dispatcher.Invoke(DispatcherPriority.Normal,
                   new Action(
                   delegate()
                   {
                       TBOX_ErrorLog.Text = "";
                   }));
            }

            // Clear spark leds
            if (m_SparkLedsHandler != null)
            {
                m_SparkLedsHandler.Clear();
            }

            // Clear general leds
            if (m_GeneralLeds != null)
            {
                foreach (GeneralLedsData data in m_GeneralLeds)
                {
                    data.Clear();
                }
            }

            if (m_StatRegLeds != null)
            {
                foreach (GeneralLedsData data in m_StatRegLeds)
                {
                    data.Clear();
                }
            }
        }

        /// <summary>
        /// Replaces the command list and display map, then inserts the service commands that
        /// formatting depends on. Each insert goes to the front, so with every condition true the
        /// list starts TIME, AUTOGSTATUS[41], MINVBUS, PEAKCL, followed by the given commands.
        /// Their cached values are therefore read before the later replies in that cycle are
        /// formatted. The caller's list is changed in place.
        /// </summary>
        public void UpdateCommandList(List<string> commandsList, Dictionary<string, Control> commandStringToTextBox)
        {
            m_CommandsList = commandsList;
            m_CommandStringToTextBox = commandStringToTextBox;
            // Contains is case-sensitive, so these checks match only upper-case names in the
            // caller's list.
            if (m_CommandsList.Contains("MotorCurr".ToUpper()) && !m_CommandsList.Contains("PeakCL".ToUpper()))
            {
                m_CommandsList.Insert(0, "PeakCL".ToUpper());
            }

            if (m_CommandsList.Contains("VBus".ToUpper()) && !m_CommandsList.Contains("MinVBus".ToUpper()))
            {
                m_CommandsList.Insert(0, "MinVBus".ToUpper());
            }

            // These two inserts do not check for an existing entry, so calling this again on a
            // list that already holds them adds another copy.
            if (m_CommandsList.Contains("AutoGStatus[15]".ToUpper()) || m_CommandsList.Contains("AutoGOn".ToUpper()))
            {
                m_CommandsList.Insert(0, "AutoGStatus[41]".ToUpper());
            }
            if (m_CommandsList.Contains("AutoGStatus[22]".ToUpper()))
            {
                m_CommandsList.Insert(0, "Time".ToUpper());
            }

        }


        /// <summary>
        /// Halts the cycle at its next step. Replies are ignored outside CommandList, and helper
        /// completion events find no Pause case in StateMachineHandler, so they do nothing. A 500
        /// ms tick keeps running in Pause without sending anything.
        /// </summary>
        public void Pause()
        {
            m_Timer.Stop();

            m_State = StatusHandlerStates.Pause;

            m_Timer.Interval = 500;
            m_Timer.Start();
        }

        /// <summary>
        /// Starts a fresh cycle from the first command, whatever state was interrupted.
        /// </summary>
        public void Resume()
        {
            m_Timer.Stop();

            m_State = StatusHandlerStates.Start;
            StateMachineHandler();
        }

        /// <summary>
        /// Raised by the communication singleton when a controller reset begins. It acts like Pause
        /// and also stops the general-LED helper.
        /// </summary>
        public void InResetProcessEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            m_Timer.Stop();

            m_State = StatusHandlerStates.Pause;
            m_GeneralLedsHandler.Stop();

            m_Timer.Interval = 500;
            m_Timer.Start();
        }

        /// <summary>
        /// Restarts polling one second after a reset ends, but only from Pause, so it also ends a
        /// pause set by the Pause method. Thread.Sleep blocks the thread that raised the event for
        /// that second.
        /// </summary>
        public void ResetProcessEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (m_State != StatusHandlerStates.Pause)
                return;

            m_Timer.Stop();

            Thread.Sleep(1000);

            m_State = StatusHandlerStates.Start;

            StateMachineHandler();
        }

        /// <summary>
        /// Hands the whole list to a SendStatusMessageList instead of sending commands one reply at
        /// a time. Its events forward status updates and, when the upload ends, choose the next
        /// stage.
        /// </summary>
        private void StartSendingMessageCommand()
        {
            m_State = StatusHandlerStates.CommandList;
            m_CommandIndex = 0;

            SendStatusMessageList messageListSender = new SendStatusMessageList();

            messageListSender.ErrorEvent += MessageListSender_ErrorEventHandler;
            messageListSender.StatusUpdatedEvent += MessageListSender_StatusUpdatedEventHandler;
            messageListSender.UploadEndedEvent += MessageListSender_UploadEndedEventHandler;

            string axis = "A";
            if (Axis == null || Axis == "")
                axis = "A";
            else axis = Axis;

            messageListSender.Start(m_CommandsList, m_CommandStringToTextBox, axis);
        }

        private void MessageListSender_ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            StateMachineHandler();
        }

        /// <summary>
        /// Forwards the helper's event args unchanged, with this handler as the sender.
        /// </summary>
        private void MessageListSender_StatusUpdatedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (StatusUpdatedEvent != null)
                StatusUpdatedEvent.Invoke(this, e);
        }

        /// <summary>
        /// Chooses the stage after the uploaded list. With no IO images and no spark handler, the
        /// cycle ends in TimerWait; otherwise the order is IO images, then the error log, then the
        /// spark or LED stages.
        /// </summary>
        private void MessageListSender_UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if ((m_LedsList == null) && (m_SparkLedsHandler == null))
            {
                m_State = StatusHandlerStates.TimerWait;
                StateMachineHandler();
                return;
            }

            if (DefaultPeriod == 0)
            {
                if (m_DoUpdateOnceIfUpdatePeriod0)
                {
                    m_DontClearOnNone = true;
                }
                m_State = StatusHandlerStates.None;
                StateMachineHandler();
                return;
            }

            if (m_LedsList != null)
            {
                m_State = StatusHandlerStates.DigitalIO;
            }
            else
            {
                if (TBOX_ErrorLog == null)
                {
                    SetStateIfErrorNull();
                    return;
                }
                else
                {
                    m_State = StatusHandlerStates.ErrorLog;
                }
            }
            StateMachineHandler();
        }

        /// <summary>
        /// Picks the next LED stage from the current state: status-register LEDs first, then
        /// general LEDs, then TimerWait. With both lists set, the StatRegLeds case moves on to
        /// GeneralLeds, and the GeneralLeds case ends in TimerWait. With neither list set, it goes
        /// straight to TimerWait.
        /// </summary>
        private void SetLedsState()
        {
            if ((m_StatRegLeds != null) && (m_State != StatusHandlerStates.StatRegLeds))
            {
                m_State = StatusHandlerStates.StatRegLeds;
                return;
            }
            if ((m_GeneralLeds != null) && (m_State != StatusHandlerStates.GeneralLeds))
            {
                m_State = StatusHandlerStates.GeneralLeds;
                return;
            }
            m_State = StatusHandlerStates.TimerWait;
        }

        /// <summary>
        /// Used when there is no error-log box: goes to the spark stage if a spark handler exists,
        /// otherwise to the LED stages.
        /// </summary>
        private void SetStateIfErrorNull()
        {
            if (m_SparkLedsHandler == null)
            {
                SetLedsState();
            }
            else
            {
                m_State = StatusHandlerStates.Spark;
            }

        }

        /// <summary>
        /// Called after each finished step. The first switch decides the next state from the step
        /// that just ended; the second starts the work for the new state, and that work's
        /// completion event calls back here. Start returns early after sending the first command,
        /// so the second switch does not advance m_CommandIndex. Pause matches no case and does
        /// nothing. An exception shows a message box and leaves the state unchanged.
        /// </summary>
        private void StateMachineHandler()
        {
            try
            {
                switch (m_State)
                {
                    case StatusHandlerStates.None:
                        if (!m_DontClearOnNone)
                        {
                            this.Clear();
                        }
                        
                        break;

                    case StatusHandlerStates.Start:
                        // Stops any pending tick so it cannot start a second cycle alongside this
                        // one.
                        m_Timer.Stop();

                        m_State = StatusHandlerStates.CommandList;
                        m_CommandIndex = 0;
                        SendCurrentMessage();
                        return;

                    case StatusHandlerStates.CommandList:
                        StateMachine_CommandList();
                        break;

                    case StatusHandlerStates.ErrorLog:
                        if (m_SparkLedsHandler == null)
                        {
                            SetLedsState();
                        }
                        else
                        {
                            m_State = StatusHandlerStates.Spark;
                        }
                        break;

                    case StatusHandlerStates.DigitalIO:
                        StateMachine_DigitalIO();
                        break;

                    case StatusHandlerStates.StatRegLeds:
                        SetLedsState();
                        break;

                    case StatusHandlerStates.GeneralLeds:
                        m_State = StatusHandlerStates.TimerWait;
                        break;

                    case StatusHandlerStates.Spark:
                        m_State = StatusHandlerStates.TimerWait;
                        break;

                    case StatusHandlerStates.TimerWait:
                        break;
                }

                switch (m_State)
                {
                    case StatusHandlerStates.None:
                        if (!m_DontClearOnNone)
                        {
                            this.Clear();
                        }
                        break;

                    case StatusHandlerStates.CommandList:
                        // Advances, then sends. With three commands, the replies to indexes 0 and
                        // 1 lead to sending 1 and 2, and the reply to index 2 leaves the list.
                        m_CommandIndex++;
                        SendCurrentMessage();
                        break;

                    case StatusHandlerStates.ErrorLog:
                        GetErrorLog();
                        break;

                    case StatusHandlerStates.DigitalIO:
                        // The IO helper gets the current axis, which may change between cycles.
                        m_DigitalIOHandler.Axis = this.Axis;
                        m_DigitalIOHandler.SendRequestForDigitalIOs();
                        break;

                    case StatusHandlerStates.StatRegLeds:
                        m_StatRegLedsHandler.Start(m_StatRegLeds);
                        break;
                    case StatusHandlerStates.GeneralLeds:
                        m_GeneralLedsHandler.Start(m_GeneralLeds);
                        break;

                    case StatusHandlerStates.Spark:
                        m_SparkLedsHandler.Start();
                        break;

                    // Ends the cycle. While disconnected it arms a one-second idle tick; otherwise
                    // it waits the configured period before TimerCallback restarts from Start.
                    case StatusHandlerStates.TimerWait:
                        if (m_IsDisconnected)
                        {
                            m_Timer.Interval = 1000;
                            m_Timer.Start();
                        }
                        else
                        {
                            StartTimer();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.Forms.MessageBox.Show("状态监控处理时发生异常\r\n" + ex.Message + "\r\n", "提示");
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("An exception occurred during status monitoring\r\n" + ex.Message + "\r\n", "Tips");
                }
            }
        }

        /// <summary>
        /// Runs after each reply to decide whether the list continues. While commands remain it
        /// leaves the state at CommandList, so the second switch sends the next one. After the
        /// reply to the last index, such as index 2 of 3 commands, it moves to the DigitalIO,
        /// ErrorLog, spark or LED stage, depending on which targets exist.
        /// </summary>
        private void StateMachine_CommandList()
        {
            if (m_IsDisconnected)
            {
                m_State = StatusHandlerStates.TimerWait;
                return;
            }


            // When the index is past the list and there are neither IO images nor a spark handler,
            // the cycle ends here without the error-log and LED stages.
            if ((m_CommandsList.Count <= m_CommandIndex) && (m_LedsList == null) && (m_SparkLedsHandler == null))
            {
                m_State = StatusHandlerStates.TimerWait;
                return;
            }

            double updatePeriod = 0;
            try
            {
                updatePeriod = m_Period;
            }
            catch { }
            // A zero period without update-once stops after the first reply: None clears the
            // display and no timer is started.
            if (updatePeriod == 0)
            {
                if (!m_DoUpdateOnceIfUpdatePeriod0)
                {
                    m_State = StatusHandlerStates.None;
                    return;
                }
            }
            // In update-once mode, the first cycle after Connect runs fully. After the next tick
            // clears m_IsFirstCommunication, the first reply stops polling and the displayed
            // values are kept.
            if ((updatePeriod == 0) && (m_DoUpdateOnceIfUpdatePeriod0) && (!m_IsFirstCommunication))
            {
                m_DontClearOnNone = true;
                m_State = StatusHandlerStates.None;
                return;
            }

            if (m_CommandIndex >= m_CommandsList.Count - 1)
            {
                if (m_LedsList != null)
                {
                    m_State = StatusHandlerStates.DigitalIO;
                }
                else
                {
                    if (TBOX_ErrorLog == null)
                    {
                        SetStateIfErrorNull();
                    }
                    else
                    {
                        m_State = StatusHandlerStates.ErrorLog;
                    }
                }
                return;
            }
        }

        /// <summary>
        /// After the IO images, goes to the error log if a box exists, otherwise to the spark or
        /// LED stages.
        /// </summary>
        private void StateMachine_DigitalIO()
        {
            if (TBOX_ErrorLog == null)
            {
                SetStateIfErrorNull();
            }
            else
            {
                m_State = StatusHandlerStates.ErrorLog;
            }

        }
    }

}
