/*
 * Turns the values of WPF input controls into controller commands and sends them one at a time
 * over the shared communication channel. StartDownloading reads each control on its dispatcher
 * thread and builds a message from the axis, the command key, '=' and an integer value.
 * SendCommandToController sends the entry at m_CurrentCommandIndex. Each reply goes through
 * CommunicatorEvent to HandleReplayForDownload, which marks the matching control and advances the
 * index to send the next entry. An 'ERR' reply or a communication error stops the chain, while
 * reaching the end of the list raises DownloadingEndedEvent and returns to idle.
 */
namespace BelviVo
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;
    using LanleRia;
    using PriveVel;
    public class DataControlsDownloader
    {
        public event SimpleEvent DownloadingEndedEvent;
        public event SimpleEvent ErrorEvent;
        public event SimpleEvent BeforeErrorHandlingEvent;

        /// <summary>
        /// Id returned when CommunicatorEvent was registered, passed with every message this
        /// instance sends.
        /// </summary>
        ulong m_CommunicatorId;
        /// <summary>
        /// Built messages waiting to go out, in the order of the original list; null before the
        /// first download and after one has finished.
        /// </summary>
        List<string> m_CommandsList;
        /// <summary>
        /// Command keys as the caller passed them; replies are matched back against these to find
        /// the control to mark.
        /// </summary>
        List<string> m_OriginalCommandsList;
        /// <summary>
        /// Position in m_CommandsList of the message currently awaiting its reply; set to -1 once
        /// the last reply has arrived.
        /// </summary>
        int m_CurrentCommandIndex;
        private string Axis;

        /// <summary>
        /// Maps each command key to the control whose value it carries; a key missing here makes
        /// that command fail in StartDownloading.
        /// </summary>
        Dictionary<string, Control> m_CommandStringToControl = null;

        public DataControlsDownloader()
        {
            this.m_FenreRelCommHandler_CAN = new FenreRelCommHandler_CAN(Parameter.Instance.m_ConnectionData);
            FenreRelCommunication.Instance.Register(this.CommunicatorEvent, out this.m_CommunicatorId);
        }

        FenreRelCommHandler_CAN m_FenreRelCommHandler_CAN;
        public void StartDownloading(List<string> commandsList, Dictionary<string, Control> commandStringToControl, string axis)
        {
            // An empty list ends at once: DownloadingEndedEvent is raised and no stored state
            // changes.
            if (commandsList.Count == 0)
            {
                if (null != this.DownloadingEndedEvent)
                    this.DownloadingEndedEvent(this, new FenreRelSimpleEventArgs());
                return;
            }

            this.Axis = axis;
            this.m_OriginalCommandsList = commandsList;
            this.m_CommandStringToControl = commandStringToControl;

            // Rebuilt on each start; controls of types other than the four handled below add
            // nothing, so this list can be shorter than the original.
            this.m_CommandsList = new List<string>();
            foreach (var command in this.m_OriginalCommandsList)
            {
                try
                {
                    var control = this.m_CommandStringToControl[command];
                    var controlType = control.GetType();
                    // Invoke runs synchronously on the control's UI thread, so the message is
                    // added before the loop moves on and list order is kept.
                    control.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        if (controlType.Name == "TextBox")
                        {
                            double d;
                            // If the text does not parse, d stays 0 and a value of 0 is sent.
                            var res = double.TryParse(((TextBox)control).Text, out d);
                            if (((TextBox)control).DataContext is MessageHandlingInstructions)
                            {
                                var mh_i = ((TextBox)control).DataContext as MessageHandlingInstructions;
                                // Scales by the control's factor, and a DividedBy factor of 0
                                // leaves the value unchanged; for example text 12.7 with Times 10
                                // gives 127, and 10 DividedBy 4 gives 2.5.
                                if (mh_i.DownloadFactorInstructions == MessageHandlingInstructionsFactorTypes.Times)
                                    d *= mh_i.DownloadFactor;
                                else if (mh_i.DownloadFactorInstructions == MessageHandlingInstructionsFactorTypes.DividedBy
                                    && mh_i.DownloadFactor != 0)
                                    d /= mh_i.DownloadFactor;
                            }
                            // The cast to int truncates toward zero, so 2.5 is sent as 2; with
                            // axis "A" and key "KP" the message reads "AKP=2" followed by a
                            // carriage return.
                            this.m_CommandsList.Add(axis + command + "=" + (int)d + "\r");
                        }
                        else if (controlType.Name == "DecimalUpDown")
                        {
                            double d;
                            // Same parsing and scaling as the TextBox branch, reading the
                            // control's Text.
                            var res = double.TryParse(((Xceed.Wpf.Toolkit.DecimalUpDown)control).Text, out d);
                            if (((Xceed.Wpf.Toolkit.DecimalUpDown)control).DataContext is MessageHandlingInstructions)
                            {
                                var mh_i = ((Xceed.Wpf.Toolkit.DecimalUpDown)control).DataContext as MessageHandlingInstructions;
                                if (mh_i.DownloadFactorInstructions == MessageHandlingInstructionsFactorTypes.Times)
                                    d *= mh_i.DownloadFactor;
                                else if (mh_i.DownloadFactorInstructions == MessageHandlingInstructionsFactorTypes.DividedBy
                                    && mh_i.DownloadFactor != 0)
                                    d /= mh_i.DownloadFactor;
                            }
                            this.m_CommandsList.Add(axis + command + "=" + (int)d + "\r");
                        }
                        else if (controlType.Name == "ComboBox")
                        {
                            int index = ((ComboBox)control).SelectedIndex;
                            // A Tag holding an int replaces the selected index; with no Tag the
                            // selected index is sent, and that is -1 when nothing is selected.
                            if (control.Tag != null)
                            {
                                try
                                {
                                    index = (int)control.Tag;
                                }
                                catch
                                {
                                    // Fallback for a Tag that is not an int; only on this path
                                    // does the control named com_CtrlSource map index 2 to 16.
                                    index = ((ComboBox)control).SelectedIndex;
                                    if (control.Name == "com_CtrlSource")
                                    {
                                        if (index == 2) index = 16;
                                    }
                                }
                            }
                            this.m_CommandsList.Add(axis + command + "=" + index.ToString() + "\r");
                        }
                        else if (controlType.Name == "CheckBox")
                        {
                            int index = 0;
                            // An unchecked or indeterminate (null) box sends 0.
                            if (((CheckBox)control).IsChecked == true)
                                index = 1;
                            else
                                index = 0;
                            this.m_CommandsList.Add(axis + command + "=" + index.ToString() + "\r");
                            control.Background = Brushes.White;
                        }
                    }));
                }
                catch (Exception e)
                {
                    // A missing key or an exception thrown inside the dispatcher call is reported
                    // with its message, and the loop goes on to the next command.
                    if (this.ErrorEvent != null)
                        this.ErrorEvent(this, new FenreRelSimpleEventArgs(e.Message));
                }
            }

            this.m_CurrentCommandIndex = 0;
            // Sends only the first message; each later one is sent from HandleReplayForDownload
            // after the previous reply.
            this.SendCommandToController();
        }

        /// <summary>
        /// Drops the first character of the sent message and everything from '=' on, so "AKP=2"
        /// becomes "KP", and compares the result with each original key.
        /// </summary>
        void HandleReplayForDownload(CommunicatorEventArgs e)
        {
            foreach (string command in this.m_OriginalCommandsList)
            {
                string m = e.MessageSend.Substring(1);
                int index = m.IndexOf("=");
                if (index >= 0)
                    m = m.Substring(0, index);
                if (m == command)
                {
                    var control = this.m_CommandStringToControl[command];
                    // An 'ERR' reply is handed to Services with the matching control. The method
                    // then returns without advancing the index, so the remaining commands are not
                    // sent and DownloadingEndedEvent is not raised.
                    if (e.MessageFromController.Contains("ERR"))
                    {
                        if (this.BeforeErrorHandlingEvent != null)
                            this.BeforeErrorHandlingEvent(this, new FenreRelSimpleEventArgs());

                        Services services = new Services();
                        services.HandlerErrorFromController(e, control);
                        if (this.ErrorEvent != null)
                            this.ErrorEvent(this, new FenreRelSimpleEventArgs());

                        return;
                    }
                    else
                    {
                        // A good reply turns the control's text black on its UI thread.
                        control.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            control.Foreground = Brushes.Black;
                        }));
                    }
                }
            }

            // The index advances even when the reply matched no key.
            this.m_CurrentCommandIndex += 1;
            this.SendCommandToController();
        }

        /// <summary>
        /// An index of -1 or a dropped list means idle. At the end it raises DownloadingEndedEvent,
        /// then clears the list and resets the index. If there is no connection, nothing is sent and
        /// no event is raised; an exception is reported through ErrorEvent.
        /// </summary>
        void SendCommandToController()
        {
            try
            {
                if (this.m_CurrentCommandIndex < 0 || this.m_CommandsList == null)
                    return;

                if (this.m_CurrentCommandIndex >= this.m_CommandsList.Count)
                {
                    if (this.DownloadingEndedEvent != null)
                        this.DownloadingEndedEvent(this, new FenreRelSimpleEventArgs());
                    this.m_CommandsList = null;
                    this.m_CurrentCommandIndex = -1;
                    return;
                }

                var communicatorHandler = FenreRelConnHandlerList.Instance.GetConnection(
                    FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

                if (communicatorHandler == null)
                    return;
                FenreRelCommunication.Instance.SendMessageToServo(this.m_CommunicatorId, this.m_CommandsList[this.m_CurrentCommandIndex], communicatorHandler, 2000);
            }
            catch (Exception e)
            {
                if (this.ErrorEvent != null)
                    this.ErrorEvent(this, new FenreRelSimpleEventArgs(e.Message));
            }
        }


        /// <summary>
        /// Replies continue the download. A communication error raises ErrorEvent without a message
        /// and leaves the index and list as they are, so nothing more is sent. Other event types
        /// are ignored.
        /// </summary>
        void CommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.Replay:
                    this.HandleReplayForDownload(e);
                    break;
                case CommunicatorEventArgs.EventType.ErrorFromComm:
                    if (this.ErrorEvent != null)
                        this.ErrorEvent(this, new FenreRelSimpleEventArgs());
                    break;
            }
        }
    }
}
