/*
 * Drives a parameter-handling run against a servo connection and reflects it on a
 * ParametersHandlingStatus control. StartHandling picks the current connection, resets the
 * caller's flags and counters and records the start time. SendNextParameter then sends each
 * parameter line, and the reply reaches the caller's handler through the registered communicator
 * callback. HandleError counts a failure and either moves on to the next parameter or shows the
 * error. EndHandling hides the control and reports the summary with the elapsed time. The caller
 * owns the run state, passed in by ref, while this class keeps only the communicator id, the start
 * time and the current reply callback.
 */
namespace BelviVo
{
    #region Using directives

    using System;
    using System.Linq;
    using System.Windows;

    using PriveVel;
    using LanleRia;

    #endregion

    public class ParametersHandlingServices
    {
        #region events

        /// <summary>
        /// Set by SendNextParameter and raised from FenreRelCommunicatorEvent for each
        /// MessageReceived event.
        /// </summary>
        public event LanleRia.CommunicatorEvent MessageReceivedEvent;

        #endregion
        #region Private Data Members

        /// <summary>
        /// Id handed out by Register in the constructor and passed with every send made by this
        /// instance.
        /// </summary>
        private ulong m_CommunicatorId;
        /// <summary>
        /// Written by StartHandling and read by EndHandling, so the elapsed time is only meaningful
        /// after a StartHandling on this same instance.
        /// </summary>
        private DateTime m_StartTime;

        /// <summary>
        /// Category of the last error, compared in HandleError to decide whether a new error counts
        /// as similar: Controller for replies containing "ERR ", ParameterHandler for anything
        /// else.
        /// </summary>
        public enum ErrorType
        {
            ParameterHandler,
            Controller
        };


        #endregion

        #region Public interface

        public ParametersHandlingServices()
        {
            // Registration yields the id that every SendMessageToServo call below passes, and
            // routes communicator events to FenreRelCommunicatorEvent.
            FenreRelCommunication.Instance.Register(this.FenreRelCommunicatorEvent, out m_CommunicatorId);
        }

        /// <summary>
        /// Resets the caller's run state for a new pass. If GetConnection returns null, the user is
        /// told in Chinese or English depending on Parameter.comboboxStyle, and the method returns
        /// with commHandler null and every other ref argument unchanged.
        /// </summary>
        public void StartHandling(ParametersHandlingStatus parametersHandlingStatus, ref ParametersHandleSummary parametersHandleSummary,
            ref  FenreRelCommHandler commHandler, ref bool isCanExitPage, ref bool isCancelPressed, ref bool continueOnSimilarErrors,
            ref int currentParameterIndex, ref double progressBarValue)
        {
            commHandler = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (commHandler == null)
            {
                if (!Parameter.comboboxStyle)
                    System.Windows.MessageBox.Show("未选择连接", "错误");
                else
                    System.Windows.MessageBox.Show("Unselected connection", "Err");
                return;
            }

            // Initialisations
            parametersHandlingStatus.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate
                {
                    parametersHandlingStatus.ErrorButtonsVisibility(Visibility.Hidden);
                }));
            parametersHandlingStatus.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate
                {
                    parametersHandlingStatus.SetProgressBarValue(0.0);
                }));
            parametersHandlingStatus.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate
                {
                    parametersHandlingStatus.Visibility = Visibility.Visible;
                }));

            isCanExitPage = false;
            isCancelPressed = false;
            continueOnSimilarErrors = false;
            parametersHandlingStatus.Visibility = Visibility.Visible;
            parametersHandlingStatus.ErrorButtonsVisibility(Visibility.Hidden);

            currentParameterIndex = 0;
            progressBarValue = 0.0;

            // Start of the timed run that EndHandling reports.
            m_StartTime = DateTime.Now;
        }

        /// <summary>
        /// Hides and resets the status control and, when a summary exists, shows its description
        /// with the elapsed seconds; isCanExitPage becomes true even when no summary is given.
        /// </summary>
        public void EndHandling(ParametersHandlingStatus parametersHandlingStatus, ParametersHandleSummary parametersHandleSummary,
                                 bool isCancelPressed, string handlingType, string saveDescription, ref bool isCanExitPage)
        {
            DateTime endTime = DateTime.Now;
            parametersHandlingStatus.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate
                {
                    parametersHandlingStatus.Visibility = Visibility.Hidden;
                }));
            parametersHandlingStatus.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate
                {
                    parametersHandlingStatus.SetProgressBarValue(0.0);
                }));
            if (parametersHandleSummary != null)
            {
                // saveDescription is a by-value parameter, so this combined text stays local to
                // the message box.
                saveDescription = parametersHandleSummary.GetSummaryDescription(handlingType, isCancelPressed) + saveDescription + "\r\n";
                // Example: 3.25 seconds between StartHandling and here prints as "3.2500 secs",
                // since F04 keeps four decimals.
                TimeSpan TotalTime = endTime - m_StartTime;
                if (!Parameter.comboboxStyle)
                    System.Windows.MessageBox.Show(saveDescription + "用时：" + TotalTime.TotalSeconds.ToString("F04") + " secs", "提示");
                else
                    System.Windows.MessageBox.Show(saveDescription + "Time consuming：" + TotalTime.TotalSeconds.ToString("F04") + " secs", "Tips");
            }
            isCanExitPage = true;
        }

        /// <summary>
        /// Shows the parameter line as the current status and sends it with a trailing carriage
        /// return; the reply arrives later through MsgReceivEvent, not as a return value.
        /// </summary>
        public void SendNextParameter(ParametersHandlingStatus parametersHandlingStatus,
                                      string message,
                                      FenreRelCommHandler commHandler, CommunicatorEvent MsgReceivEvent, SimpleEvent HandleErrorEvent)
        {
            // Only one callback is kept; each call replaces the previous one, so only the latest
            // caller gets MessageReceived.
            this.MessageReceivedEvent = MsgReceivEvent;

            parametersHandlingStatus.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate
                {
                    parametersHandlingStatus.Status = message + "...";
                }));
            parametersHandlingStatus.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate
                {
                    parametersHandlingStatus.ErrorButtonsVisibility(Visibility.Hidden);
                }));
            // The last argument is the send timeout value; Save passes a larger one.
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, message + "\r", commHandler, 2000.0);
        }

        /// <summary>
        /// Records one error in the summary, then either moves on or stops and shows it. It moves
        /// on when a next message exists and the error matches the recorded type (and, for
        /// controller errors, the number): the error buttons are hidden, currentParameterIndex is
        /// advanced and nextMessage is sent. Otherwise the error text is appended to the status and
        /// the error buttons are shown. An empty nextMessage marks the last parameter, so the error
        /// is always shown then.
        /// </summary>
        public void HandleError(string incommingErrorMessage, string nextMessage, ParametersHandlingStatus parametersHandlingStatus,
            FenreRelCommHandler commHandler, CommunicatorEvent MsgReceivEvent, SimpleEvent HandleErrorEvent, 
            ref ParametersHandleSummary parametersHandleSummary, ref bool continueOnSimilarErrors, 
            ref ErrorType continueOnErrorType, ref int continueOnErrorNumber, ref int currentParameterIndex)
        {
            continueOnSimilarErrors = true;
            parametersHandleSummary.NumberOfErrors++;
            parametersHandlingStatus.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate
                {
                    parametersHandlingStatus.ErrorButtonsVisibility(Visibility.Visible);
                }));            

            // A reply containing "ERR " is treated as a controller error; any other text is
            // treated as a parameter-handler error.
            bool isControllerError = incommingErrorMessage.Contains("ERR ");
            String errorMessage = "";
            if (isControllerError)
            {
                int firstIndex = incommingErrorMessage.IndexOf("ERR ");
                int secondIndex = "ERR ".Length;
                // Everything after the first "ERR " is taken as the number text; for "ERR 12",
                // firstIndex is 0, secondIndex is 4 and strNumber is "12".
                string strNumber = incommingErrorMessage.Substring(secondIndex + firstIndex);
                int errorNumber;
                // If the text is not an integer, errorNumber stays 0 and no description is looked
                // up below, though strNumber is still shown.
                bool isTryConvertSucceed = int.TryParse(strNumber, out errorNumber);
                continueOnErrorType = ErrorType.Controller;
                continueOnErrorNumber = errorNumber;

                if (!continueOnSimilarErrors)
                {
                    continueOnErrorType = ErrorType.Controller;
                    continueOnErrorNumber = errorNumber;
                }
                else
                {
                    if (nextMessage != "")       // Not last message
                    {
                        if (continueOnErrorType == ErrorType.Controller &&
                            continueOnErrorNumber == errorNumber)		// Continue on simillar error
                        {
                            parametersHandlingStatus.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                delegate
                                {
                                    parametersHandlingStatus.ErrorButtonsVisibility(Visibility.Hidden);
                                }));
                            currentParameterIndex = currentParameterIndex + 1;
                            this.SendNextParameter(parametersHandlingStatus, nextMessage, commHandler, MsgReceivEvent, HandleErrorEvent);
                            return;
                        }
                    }
                }
                // The number text is shown as received, followed by the interpreter's description
                // when parsing succeeded.
                errorMessage += "\r\nError number " + strNumber + " received\r\n";
                string errorDescription = "";
                if (isTryConvertSucceed)
                    errorDescription = FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errorNumber);
                errorMessage += errorDescription;
            }
            else // Handler Error
            {
                if (!continueOnSimilarErrors)
                {
                    continueOnErrorType = ErrorType.ParameterHandler;
                }
                else
                {
                    if (nextMessage != "")  // Not last message
                    {
                        if (continueOnErrorType == ErrorType.ParameterHandler)	// Continue on simillar error
                        {
                            parametersHandlingStatus.ErrorButtonsVisibility(Visibility.Hidden);
                            currentParameterIndex = currentParameterIndex + 1;
                            this.SendNextParameter(parametersHandlingStatus, nextMessage, commHandler, MsgReceivEvent, HandleErrorEvent);
                            return;
                        }
                    }
                }
                // Handler errors replace errorMessage rather than append to it, showing the
                // incoming text as is.
                errorMessage = "\r\n" + incommingErrorMessage;
            }
            // The status text keeps what was already there, so the error appears beneath the
            // parameter line set by SendNextParameter.
            parametersHandlingStatus.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                delegate
                {
                    parametersHandlingStatus.Status += errorMessage;
                    parametersHandlingStatus.ErrorButtonsVisibility(Visibility.Visible);
                }));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only MessageReceived is forwarded; all other event types are dropped.
        /// </summary>
        void FenreRelCommunicatorEvent(object sender, LanleRia.CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case LanleRia.CommunicatorEventArgs.EventType.MessageReceived:
                    // With no callback set yet, received messages are dropped.
                    if (this.MessageReceivedEvent != null)
                    {
                        this.MessageReceivedEvent(sender, e);
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion

        #region Layout Memebers

        /// <summary>
        /// Sends the save command with a 5000.0 timeout, larger than the 2000.0 used for parameter
        /// lines and filter calculation; it uses the same communicator id, so its reply also goes
        /// to MessageReceivedEvent.
        /// </summary>
        public void Save(FenreRelCommHandler commHandler)
        {
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ASave\r", commHandler, 5000.0);
        }

        /// <summary>
        /// Like Save, this leaves MessageReceivedEvent as it is, so the reply goes to whichever
        /// callback SendNextParameter last set.
        /// </summary>
        public void CalcFilter(FenreRelCommHandler commHandler)
        {
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ACalcFilters\r", commHandler, 2000.0);
        }

        #endregion
    }
}
