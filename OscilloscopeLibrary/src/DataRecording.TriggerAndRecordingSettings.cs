/*
 * Runs the trigger and recording panel of an oscilloscope page. It reads and writes the trigger
 * fields (source, mask, value, position and type) and the recording period and gap, and it carries
 * out the exchange with the drive over the current connection. A start button sets mode flags and
 * calls StartRecording. StartRecording turns the period in seconds and the gap in milliseconds
 * into a sample count and a gap in loop ticks, queues "ARecLength=" and then "ARecGap=", and sends
 * them one at a time; each acknowledgement handled by HandleReplayForDownload sends the next.
 * ReceivedMessagHandler sorts the replies: a sent command with "=" is a download acknowledgement,
 * and a bare query, such as those from UploadData, is read back into the fields. m_IsCanExitPage
 * is false while a capture runs; once it is set, the later progress and state events return early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using LanleRia;
using PriveVel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.IO;
using ZedGraph;
namespace OscilloscopeLibrary
{
    /// <summary>
    /// Interaction logic for DataRecording.xaml
    /// </summary>
    public partial class DataRecording : UserControl
    {
        /// <summary>
        /// Copies the parameter now picked (ParameterData, AxisLetter and ArrayIndex) into the
        /// trigger source box. It goes in as text and as the ParameterData in the DataContext,
        /// which TriggerSource and TriggerIsCanExit read later.
        /// </summary>
        public void BTN_Select_Click(object sender, RoutedEventArgs e)
        {
            // Red flags are cleared from the type, position, mask, value and index boxes first.
            // The source box colour is set only below.
            CBOX_TriggerType.Foreground = Brushes.Black;
            TBOX_TriggerPosition.Foreground = Brushes.Black;
            TBOX_TriggerMask.Foreground = Brushes.Black;
            TBOX_TriggerValue.Foreground = Brushes.Black;
            TBOX_SelectIndex.Foreground = Brushes.Black;
            // With nothing picked, the boxes keep their content and only the colours were reset.
            if (ParameterData == null)
                return;
            ParameterData parameter = new ParameterData();
            // A CAN code of 0 stands for no parameter. The box gets an empty ParameterData with
            // code 0 and an empty mnemonic, so TriggerIsCanExit skips it.
            if (ParameterData.CANCode == 0)
            {
                parameter.ParameterFullData = new FenreRelControllerData();
                parameter.ParameterFullData.CANCode = 0;
                parameter.ParameterFullData.Mnemonic = "";
                TBOX_TriggerSource.DataContext = parameter;
                TBOX_TriggerSource.Text = "";
            }
            else
            {                
                parameter.ParameterFullData = ParameterData;
                parameter.ParameterAxis = AxisLetter;
                parameter.ParameterIndex = 0;

                // A negative ArrayIndex keeps index 0. For example, -1 gives index 0 and 3 gives
                // 3.
                if (ArrayIndex >= 0)
                    parameter.ParameterIndex = ArrayIndex;
                TBOX_TriggerSource.DataContext = parameter;
                TBOX_TriggerSource.Text = parameter.ToString();                
                // Royal blue marks a source picked on the page, as against the black of one loaded
                // by TriggerSetRecordingData.
                TBOX_TriggerSource.Foreground = Brushes.RoyalBlue;                
            }
        }
        
        
        /// <summary>
        /// Empties the trigger text boxes and deselects the type. Afterwards TriggerType,
        /// TriggerMask and TriggerPosition each read 0.
        /// </summary>
        public void TriggerClear()
        {
            SelectionClear();
            TBOX_TriggerSource.Text = "";
            TBOX_TriggerMask.Text = "";
            TBOX_TriggerValue.Text = "";
            TBOX_TriggerPosition.Text = "";
            CBOX_TriggerType.SelectedIndex = -1;            
        }
        /// <summary>
        /// True when no trigger field is flagged. Each check runs synchronously on its control's
        /// dispatcher, and any failing check clears the shared flag, so one bad field is enough to
        /// give false.
        /// </summary>
        public bool TriggerIsCanExit
        {
            get
            {
                bool isCanExit = true;
                TBOX_TriggerSource.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                    {
                        // The source is checked against the container of parameter definitions.
                        // Its CAN code is mapped to an index, and the entry there must still carry
                        // the same mnemonic; otherwise the box turns red.
                        ParameterData paData=(ParameterData)TBOX_TriggerSource.DataContext;
                        if (paData!=null&&paData.ParameterFullData.CANCode!=0)
                        {
                            int index = FenreRelControllerDataContainer.Instance.GetArrayIndexByCanID(paData.ParameterFullData.CANCode);
                            String mneomic = FenreRelControllerDataContainer.Instance.GetEntryByIndex(index).Mnemonic;
                           
                            if (mneomic != paData.ParameterFullData.Mnemonic)
                            {
                                TBOX_TriggerSource.Foreground = Brushes.Red;
                                isCanExit = false;
                            }
                            else
                                TBOX_TriggerSource.Foreground = Brushes.Black;
                        }
                       
                    }));
                TBOX_TriggerMask.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    // These fields are not parsed here. A field fails only if it has been coloured
                    // Brushes.Red, and the brush is compared by reference.
                    if (TBOX_TriggerMask.Foreground == Brushes.Red)
                    {
                        isCanExit = false;
                    }
                }));
                TBOX_TriggerValue.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    if (TBOX_TriggerValue.Foreground == Brushes.Red)
                    {
                        isCanExit = false;
                    }
                }));
                TBOX_TriggerPosition.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    if (TBOX_TriggerPosition.Foreground == Brushes.Red)
                    {
                        isCanExit = false;
                    }
                }));
                CBOX_TriggerType.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    if (CBOX_TriggerType.Foreground == Brushes.Red)
                    {
                        isCanExit = false;
                    }
                }));
                return isCanExit;
            }
        }
        /// <summary>
        /// Fills the trigger fields from a stored recording, each on its own control's dispatcher,
        /// and sets every field back to black.
        /// </summary>
        public void TriggerSetRecordingData(RcordingDataContainer data)
        {
            TBOX_TriggerSource.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                // The stored source is a CAN ID looked up in the parameter container. With no
                // entry, or an entry of code 0, the box is emptied and its DataContext cleared, so
                // TriggerSource reads 0.
                FenreRelControllerData tempParam = PriveVel.FenreRelControllerDataContainer.Instance.GetEntryByCanID(data.Trigger.Source);
                if (tempParam == null||tempParam.CANCode==0)
                {
                    TBOX_TriggerSource.Text = "";
                    TBOX_TriggerSource.DataContext = null;
                    // A stored source of 0 means no source and stays uncoloured. Any other ID that
                    // is not found is marked red.
                    if (data.Trigger.Source != 0)
                        TBOX_TriggerSource.Foreground = Brushes.Red;
                }
                else
                {
                    TBOX_TriggerSource.Foreground = Brushes.Black;
                    ParameterData temp = new ParameterData();
                    temp.ParameterFullData = tempParam;
                    // The axis and array index come from the stored trigger, so the text shown
                    // matches the saved selection.
                    temp.ParameterAxis = data.Trigger.Axis;
                    temp.ParameterIndex = data.Trigger.sourceIndex;
                    TBOX_TriggerSource.Text = temp.ToString();
                    TBOX_TriggerSource.DataContext = temp;
                }
            }));

            TBOX_TriggerMask.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                TBOX_TriggerMask.Text = data.Trigger.Mask.ToString();
                TBOX_TriggerMask.Foreground = Brushes.Black;
            }));

            TBOX_TriggerValue.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                TBOX_TriggerValue.Text = data.Trigger.Value.ToString();
                TBOX_TriggerValue.Foreground = Brushes.Black;
            }));

            TBOX_TriggerPosition.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                TBOX_TriggerPosition.Text = data.Trigger.Position.ToString();
                TBOX_TriggerPosition.Foreground = Brushes.Black;
            }));

            CBOX_TriggerType.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                // The stored type is used directly as the combo box index, so the type numbers and
                // the item order must agree.
                CBOX_TriggerType.SelectedIndex = data.Trigger.Type;
                CBOX_TriggerType.Foreground = Brushes.Black;
            }));
        }
        /// <summary>
        /// Returns the number to send as the trigger source, or 0 when the box has no DataContext.
        /// </summary>
        public int TriggerSource
        {
            get
            {
                int triggerSource=0;
                TBOX_TriggerSource.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    if (TBOX_TriggerSource.DataContext != null)
                    {
                        ParameterData paramData = (ParameterData)TBOX_TriggerSource.DataContext;
                        // When ParameterAddress differs from the CAN code, the address is sent.
                        // When they are equal, ParameterCanId is sent instead.
                        if (paramData.ParameterFullData.CANCode != paramData.ParameterAddress)
                        {
                            triggerSource = paramData.ParameterAddress;
                        }
                        else
                        {
                            triggerSource = paramData.ParameterCanId;                            
                        }
                    }
                }));
                return triggerSource;
            }
        }
        /// <summary>
        /// Reads the mask as an integer, and empty text gives 0. Other text must parse as an int,
        /// or int.Parse throws and Dispatcher.Invoke passes the exception on to the caller.
        /// </summary>
        public int TriggerMask
        {
            get
            {
                int triggerMask = 0;
 
                TBOX_TriggerMask.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    if (TBOX_TriggerMask.Text != "")
                    {
                        triggerMask = int.Parse(TBOX_TriggerMask.Text);
                    }
                }));
               return triggerMask; 
            }
        }
        /// <summary>
        /// The combo box index is the type. No selection (-1) reads as 0, so a cleared type is sent
        /// as the first type.
        /// </summary>
        public int TriggerType
        {
            get
            {
                int triggerType = 0;
                CBOX_TriggerType.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    if (CBOX_TriggerType.SelectedIndex >= 0)
                        triggerType = CBOX_TriggerType.SelectedIndex;
                }));
               return triggerType;
            }
        }

        /// <summary>
        /// Unlike the mask and the position, the value text is parsed with no check for empty text.
        /// </summary>
        public int TriggerValue
        {
            get
            {                
                int triggerValue = 0;
                TBOX_TriggerValue.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    triggerValue = int.Parse(TBOX_TriggerValue.Text);
                }));
                // A value of 0 is raised to 1, so 0 is never returned. For example, "0" gives 1,
                // "5" gives 5 and "-3" stays -3.
                if(triggerValue==0)
                {
                    triggerValue++;
                }
                return triggerValue;
            }
        }

        /// <summary>
        /// Empty text gives 0; any other text is parsed as an int.
        /// </summary>
        public int TriggerPosition
        {
            get
            {
                int triggerPosition = 0;
                TBOX_TriggerPosition.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    if (TBOX_TriggerPosition.Text != "")
                    {
                        triggerPosition = int.Parse(TBOX_TriggerPosition.Text);
                    }
                }));
                return triggerPosition;
            }
        
        }
        /// <summary>
        /// Start-recording and upload are enabled or disabled together. The start-and-show button
        /// is left as it is.
        /// </summary>
        public void SetButtonsIsReady(bool isEnable)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                BTN_StartRecording.IsEnabled = isEnable;
                BTN_Upload.IsEnabled = isEnable;
            }));
        }
        /// <summary>
        /// Only the progress bar is shown or hidden; the status text has its own method below.
        /// </summary>
        public void SetStatusVisibility(Visibility visibility)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                progressBar.Visibility = visibility;
            }));
        }
        /// <summary>
        /// Unlike the methods above, this method and the Status and SetProgressBarValue setters
        /// touch the control directly. They must be called on the UI thread, as StartRecording does
        /// by wrapping Status in Dispatcher.Invoke.
        /// </summary>
        public void SetStatusDescriptionVisibility(Visibility visibility)
        {
            TBOX_Status.Visibility = visibility;
        }
        public string Status 
        {
            set
            {
                TBOX_Status.Content = value;
            }
        }
        public double SetProgressBarValue
        {
            set
            {
                progressBar.Value = value;
            }
        }
        /// <summary>
        /// Hides the bar and disables all three start and upload buttons, unlike ProcessEnded,
        /// which enables two of them again. It touches the controls directly, so it must run on the
        /// UI thread.
        /// </summary>
        public void RecordingEnded()
        {
            progressBar.Visibility = Visibility.Hidden;
            BTN_StartRecordingAndShowGraph.IsEnabled = false;
            BTN_StartRecording.IsEnabled = false;
            BTN_Upload.IsEnabled = false;
        }
        /// <summary>
        /// Puts the panel back to idle: the bar is hidden and start-recording and upload are
        /// enabled. Both calls go through the dispatcher.
        /// </summary>
        public void ProcessEnded()
        {
            SetStatusVisibility(Visibility.Hidden);
            SetButtonsIsReady(true);
        }
        /// <summary>
        /// Ends the running process: later replies are ignored, the recording watcher stops and the
        /// buttons are ready again.
        /// </summary>
        private void EndProcess()
        {
            // Once this is set, StartRecording and the points-saved and state handlers return
            // early.
            m_IsCanExitPage = true;
            // The watcher is nulled after Stop, so a second EndProcess skips it.
            if (m_WaitForRecordingToEnd != null)
            {
                m_WaitForRecordingToEnd.Stop();
                m_WaitForRecordingToEnd = null;
            }
            ProcessEnded();
        }

        /// <summary>
        /// The panel is put into its busy state before the shared start path runs.
        /// StartRecordingPressedEventHandler then sets the same visibility and buttons again on the
        /// dispatcher.
        /// </summary>
        private void BTN_StartRecording_Click(object sender, RoutedEventArgs e)
        {
            SetStatusVisibility(Visibility.Visible);
            SetButtonsIsReady(false);
            progressBar.Value = 0;
            StartRecordingPressedEventHandler(this, new FenreRelSimpleEventArgs());
        }

        /// <summary>
        /// Only hands over to UploadRecordingPressedEventHandler, which sets the upload-only flags.
        /// </summary>
        private void BTN_Upload_Click(object sender, RoutedEventArgs e)
        {
            UploadRecordingPressedEventHandler(this, new FenreRelSimpleEventArgs());
        }

        public void BTN_ForceTrigger_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled until a "trigger" state from the drive enables it again.
            BTN_ForceTrigger.IsEnabled = false;
            ForceTriggerPressedEventHandler(this, new FenreRelSimpleEventArgs());
        }
        public void BTN_Stop_Click(object sender, RoutedEventArgs e)
        {
            // Stop is sent straight to the drive on the current connection; with no connection,
            // nothing happens.
            FenreRelCommHandler communicator = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (communicator == null)
                return;
            // "ARecStop\r" has no '=', so its reply goes to HandleUploadedMessage, which ignores
            // it because it is neither an ARecLength nor an ARecGap reply. The buttons are not
            // enabled here; StateReceivedEventHandler enables them on any state other than the
            // three it names.
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ARecStop\r", communicator, 2000);
            SetStatusVisibility(Visibility.Hidden);
        }

        /// <summary>
        /// Starts a capture that is uploaded and shown. It will not start until the parameter list
        /// holds at least one entry, and shows a message box instead.
        /// </summary>
        public void BTN_StartRecordingAndShowGraph_Click(object sender, RoutedEventArgs e)
        {
            if (ChartListContainer.CBOX_ParametersList.Items.Count < 1)
            {
                System.Windows.Forms.MessageBox.Show("选择需要观测的参数", "提示");
                return;
            }
            // A mask typed as exactly "0" is replaced by "-1" before the capture; any other text
            // is kept.
            if (TBOX_TriggerMask.Text == "0")
            {
                TBOX_TriggerMask.Text = "-1";
            }

            // The flag is worked out again on each start. It is true when any selected parameter
            // name contains "InfoMonitor" or "ActualTorque", and false otherwise.
            Parameter.sepcialTag = false;
            foreach (string tempParameter in Parameter.Instance.m_listStrParameter)
            {
                if (tempParameter.Contains("InfoMonitor") || tempParameter.Contains("ActualTorque"))
                {
                    Parameter.sepcialTag = true;
                }
            }
            // These Parameter values are set before BTN_Select_Click and the start handler run, so
            // they are in place when recording begins.
            Parameter.cNum = Parameter.Instance.m_OscilloscopeData;
            Parameter.Instance.m_IsStatusRun = false;
            Parameter.Instance.m_IsStatusRunLock = true;
            // Reads the current selection into the trigger source box again, so the capture uses
            // it and the field colours are reset.
            BTN_Select_Click(sender, e);
            // Continuous recording is switched off for this capture. The "oscilloscope" state
            // switches it back on.
            CHECK_ContinueRecording.IsChecked = false;
            SetStatusVisibility(Visibility.Visible);
            SetButtonsIsReady(false);
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                progressBar.Value = 0;
            }));
            StartRecordingAndShowGraphPressedEventHandler(this, new FenreRelSimpleEventArgs());
        }
        /// <summary>
        /// Returns at once if m_IsErrorOcured or m_IsCanExitPage is set, so the pressed handlers
        /// clear both before calling it.
        /// </summary>
        void StartRecording()
        {
            if (m_IsErrorOcured || m_IsCanExitPage)
                return;
            // A fresh summary and fresh start times are taken for each run, and m_StartTotalTime
            // starts equal to m_StartTime.
            m_TimeSummary = new RecordingSummary();
            m_StartTime = DateTime.Now;
            m_StartTotalTime = m_StartTime;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                Status = "采样参数下载至设备中";
            }));
            // The download runs on the dispatcher because StartSendingDataToController writes the
            // info table without one.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                    {
                        DownloadDataToController();
                    }));
        }
        /// <summary>
        /// Uses the same busy setup and start path as BTN_StartRecordingAndShowGraph_Click, but
        /// without its parameter check, mask rewrite or reading of the trigger source.
        /// </summary>
        public void Oscilloscope()
        {
            SetStatusVisibility(Visibility.Visible);
            SetButtonsIsReady(false);
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                progressBar.Value = 0;
            }));
            StartRecordingAndShowGraphPressedEventHandler(this, new FenreRelSimpleEventArgs());
        }
        /// <summary>
        /// A checked box gives true, and an unchecked or indeterminate (null) box gives false. The
        /// setter writes the box directly, so it must run on the UI thread.
        /// </summary>
        public bool IsAutoRecording
        {
            get
            {
                bool? isChecked =CHECK_ContinueRecording.IsChecked;
                return isChecked.GetValueOrDefault() && isChecked != null;
            }
            set
            {
                CHECK_ContinueRecording.IsChecked = value;
            }
        }
        /// <summary>
        /// Reads the freeze-axes box by the same rule as IsAutoRecording. Checking or unchecking
        /// the box raises the two handlers below.
        /// </summary>
        public bool IsFreezeAxesDataRecordingControl
        {
            get
            {
                bool? isChecked = CHECK_FreezeAxes.IsChecked;
                return isChecked.GetValueOrDefault() && isChecked != null;
            }
            set
            {
                CHECK_FreezeAxes.IsChecked = value;
            }
        }
        /// <summary>
        /// The new state is passed on as the text "True" or "False" rather than as a bool.
        /// </summary>
        private void CHECK_FreezeAxes_Checked(object sender, RoutedEventArgs e)
        {
            FreezAxesChangedEventHandler(this, new FenreRelSimpleEventArgs("True"));
        }

        private void CHECK_FreezeAxes_Unchecked(object sender, RoutedEventArgs e)
        {
            FreezAxesChangedEventHandler(this, new FenreRelSimpleEventArgs("False"));
        }
        #region Data Retrieval (Download and upload)
        /// <summary>
        /// Asks the drive for its length and its gap. The queries have no '=', so
        /// ReceivedMessagHandler sends both replies to HandleUploadedMessage.
        /// </summary>
        void UploadData()
        {
            FenreRelCommHandler communicator = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (communicator == null)
                return;
            // Length is queried first, because the gap reply turns the period built from the
            // length reply into seconds.
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ARecLength\r", communicator, 2000);
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ARecGap\r", communicator, 2000);
        }
        void HandleUploadedMessage(CommunicatorEventArgs e)
        {
            if (!m_IsConnected)
                return;
            // Leading and trailing '>' and carriage returns are stripped before parsing. A reply
            // that is not a number leaves number at 0.
            char[] trimChars = { '>', '\r' };
            string controllerResponse = e.MessageFromController.Trim(trimChars);
            double number;
            bool isConvert = double.TryParse(controllerResponse, out number);
            // Contains is used, so the sent text only needs to include the command name.
            if (e.MessageSend.Contains("ARecLength"))
            {
                TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    RecordingPriod = number;
                    // The info table holds the drive's length and gap, which 上传数据 reads back.
                    Node_RecordingLength_Value.Text = number.ToString();
                }));
            }
            else if (e.MessageSend.Contains("ARecGap"))
            {
                // Ticks are turned into milliseconds: 8 ticks at 4000 Hz give 8 / 4000 * 1000 = 2
                // ms.
                double timeGap = 0;
                
                
                TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    // The ARecGap reply is the gap in ticks; the field shows it in milliseconds.
                    timeGap = number / FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate * 1000;
                    RecordingGap = timeGap;
                }));
                // Continuing that example, a length of 500 becomes 500 * 2 / 1000 = 1 s.
                TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    // The period field still holds the length from the ARecLength reply. Length
                    // times the gap gives the period in seconds; at a gap of 0 ticks the length is
                    // the period, as StartSendingDataToController sends it.
                    if (number != 0)
                        RecordingPriod = RecordingPriod * timeGap / 1000;
                    // The info table keeps the gap in ticks, as StartSendingDataToController
                    // writes it.
                    Node_ElapsedTime_Value.Text = number.ToString();
                }));
            }
        }

        /// <summary>
        /// The entry to the download; the download itself runs only while connected.
        /// </summary>
        public void DownloadDataToController()
        {
            if (!m_IsConnected)
            {
                // Not connected: no capture starts, so it is no station's.
                m_IsTestItem = false;
                return;
            }
            StartSendingDataToController();
        }
        /// <summary>
        /// Builds the two commands and starts the send chain. Each later step runs from the drive's
        /// replies.
        /// </summary>
        void StartSendingDataToController()
        {
            // The error flag for this chain and the command index are reset, so an earlier
            // rejection does not block the new chain.
            m_IsErrorOccured = false;
            m_CurrentCommandIndex = 0;
            m_CommandsList = new List<string>();
            double period = 0;

            // Both fields are read through their dispatchers. Unreadable text gives -1 from the
            // property getters.
            TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                period = RecordingPriod;
            }));
            double gap = 0;
            TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                    gap = RecordingGap;
            }));
            // The gap in milliseconds becomes whole loop ticks, rounded half up: 2 ms at 4000 Hz
            // gives 8 + 0.5, truncated to 8.
            gap = (int)(gap / 1000 * FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate + 0.5);
            
            // With a gap of 0 ticks, the period is truncated and sent as the length. Otherwise the
            // length is the period divided by the gap in seconds, rounded: 1 s over 8 / 4000 s
            // gives 500.
            int length = (int)period;
            if (gap != 0)
                length = (int)(period / (gap / FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate) + 0.5);
            // Both settings go into an ordered list that is sent one command at a time. ARecLength
            // is always sent before ARecGap.
            // The info table holds the length and gap that the upload reads back.
            Node_RecordingLength_Value.Text = length.ToString();
            Node_ElapsedTime_Value.Text = gap.ToString();
            // With the numbers above, the list holds "ARecLength=500\r" and then "ARecGap=8\r".
            // The gap is a double holding a whole number, so it prints without decimals.
            string message = "ARecLength=" + length.ToString() + "\r";
            m_CommandsList.Add(message);
            message = "ARecGap=" + gap.ToString() + "\r";
            m_CommandsList.Add(message);
             
             // Sends only the first command; the rest follow from HandleReplayForDownload.
             SendMessageToController();
        }
        public int GetRecordingLength()
        {
            // The gap is rounded to whole ticks as StartSendingDataToController does, so the
            // length matches the one sent. For example, 2.1 ms at 4000 Hz gives 8 ticks.
            double timeGap = (int)(RecordingGap / 1000 * FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate + 0.5);
            int length = (int)RecordingPriod;
            if (timeGap != 0)
                length = (int)(RecordingPriod / (timeGap / FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate) + 0.5);
            return length;
        }
        /// <summary>
        /// Gives the gap in whole ticks, rounded as in the download. For example, 0.3 ms at 4000 Hz
        /// gives 1.2 + 0.5, truncated to 1 tick.
        /// </summary>
        public int GetRecordingGap()
        {
           return (int)(RecordingGap / 1000 * FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate + 0.5);
        }

        /// <summary>
        /// Runs once the command list is used up, which means the drive accepted every command. The
        /// parameters being recorded are then added to the recordings list.
        /// </summary>
        private void DownloadingEnded(List<ParameterData> parametersDataList)
        {
            if (!m_IsConnected)
                return;
            this.ChartListContainer.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                ChartListContainer.AddToRecordingsList(parametersDataList);
            }));
           
        }
 
      
        /// <summary>
        /// Errors from the list download are passed on unchanged through ErrorEventHandler.
        /// </summary>
        private void DownloadListError(object sender,FenreRelSimpleEventArgs e)
        {
            ErrorEventHandler(sender, e);
        }
        /// <summary>
        /// When the list download finishes, the panel reports that general data is done and clears
        /// all red flags. During a recording the trigger settings are downloaded next.
        /// </summary>
        private void DownloadListEnded(object sender, FenreRelSimpleEventArgs e)
        {
            DataDownloadEndedEventHandler(this, new FenreRelSimpleEventArgs("General Data"));
            SetAllControlsToBlack();
            if (!m_IsCanExitPage)
            {
                TriggerDownloadDataToController();
            }
        }
        /// <summary>
        /// One step of the send chain: it sends the command at m_CurrentCommandIndex, or ends the
        /// download once the index has passed the last command.
        /// </summary>
        void SendMessageToController()
        {
            if (m_CurrentCommandIndex >= m_CommandsList.Count)
            {
                DownloadingEnded(ParametersDataListRecording);                
            }
            else
            {
                FenreRelCommHandler communicator = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
                // Without a connection, nothing is sent and the index stays where it is.
                if (communicator == null)
                {
                    return;
                }
                FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, m_CommandsList[m_CurrentCommandIndex],communicator, 2000);
            }
        }
        void SendMessageToControllerTest()
        {
        }
        /// <summary>
        /// Handles the acknowledgement of a download command. On success it clears that field's red
        /// and advances the chain. After one rejection, every later reply is ignored until the next
        /// StartSendingDataToController.
        /// </summary>
        void HandleReplayForDownload(CommunicatorEventArgs e)
        {
            if (m_IsErrorOccured)
                return;
            // Any reply containing "ERR" counts as a rejection of the command that was sent.
            if (e.MessageFromController.Contains("ERR"))
            {
                m_IsErrorOccured = true;
                HandlerErrorFromController(e);
                return;
            }
            else
            {
                // "RecLength" and "RecGap" match the ARec commands above by substring.
                if (e.MessageSend.Contains("RecLength"))
                {
                    TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                    {
                        TBOX_RecordingPeriod.Foreground = Brushes.Black;
                    }));
                }
                else if (e.MessageSend.Contains("RecGap"))
                {
                    TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                    {
                        TBOX_RecordingGap.Foreground = Brushes.Black;
                    }));
                }
                // The index moves only on a good reply, so the commands go out strictly one after
                // another.
                m_CurrentCommandIndex++;
                SendMessageToController();
            }
        }
        /// <summary>
        /// Marks in red the field that the rejected command came from. It then reports the sent
        /// text and the reply, joined by "///", through ErrorEventHandler.
        /// </summary>
        void HandlerErrorFromController(CommunicatorEventArgs e)
        {
                if (e.MessageSend.Contains("RecLength"))
            {
                TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    TBOX_RecordingPeriod.Foreground = Brushes.Red;
                }));
                
            }
            else if (e.MessageSend.Contains("RecGap"))
            {
                TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    TBOX_RecordingGap.Foreground = Brushes.Red;
                }));
            }
            else if (e.MessageSend.Contains("RecParam"))
            {
                this.ChartListContainer.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    ChartListContainer.SetListRed();
                    

                }));
            }
                ErrorEventHandler(this, new FenreRelSimpleEventArgs(e.MessageSend + "///" + e.MessageFromController));
        }
        /// <summary>
        /// Routes every reply. A sent text without '=' is a query and goes to the upload handling;
        /// one with '=' is a setting and goes to the download chain. For example, "ARecGap\r" goes
        /// to HandleUploadedMessage and "ARecGap=8\r" goes to HandleReplayForDownload.
        /// </summary>
        private void ReceivedMessagHandler(CommunicatorEventArgs e)
        {
            if (!e.MessageSend.Contains("="))
            {
                HandleUploadedMessage(e);
                
            }
            else
            {
               
                HandleReplayForDownload(e);
            }            
        }

        #endregion
        
        /// <summary>
        /// The period in seconds as typed; text that is empty or not a number reads as -1. The
        /// setter writes the box directly, so it must run on the UI thread.
        /// </summary>
        public double RecordingPriod
        {
            get
            {

                double number = 0;
                bool ret = false;
                TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    ret = double.TryParse(TBOX_RecordingPeriod.Text, out number);
                }));
                if (!ret)
                    return -1;
                return number;
            }
            set
            {
                TBOX_RecordingPeriod.Text = value.ToString();

            }
        }
      

      
        /// <summary>
        /// The gap in milliseconds as typed, with the same -1 rule and UI-thread setter as
        /// RecordingPriod.
        /// </summary>
        public double RecordingGap
        {
            get
            {

                double number = 0;
                bool ret = false;
                TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    ret = double.TryParse(TBOX_RecordingGap.Text, out number);
                }));
                if (!ret)
                    return -1;
                return number;
            }
            set
            {
                TBOX_RecordingGap.Text = value.ToString();

            }
        }
      
        /// <summary>
        /// The gap in whole loop ticks, as from GetRecordingGap, except that unreadable text gives
        /// -1 instead of a converted value.
        /// </summary>
        public int ControllerRecordingGap
        {
            get
            {
                double number = 0;
                bool ret = false;
                TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    ret = double.TryParse(TBOX_RecordingGap.Text, out number);
                }));
                if (!ret)
                    return -1;
                return (int)(number / 1000 * FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate + 0.5);
            }
        }
        /// <summary>
        /// Asks the chart list for the parameters to record, on its dispatcher, each time the
        /// property is read.
        /// </summary>
        public List<ParameterData> ParametersDataListRecording
        {
            get
            {
                List<ParameterData> parametersDataList=null;
                ChartListContainer.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    parametersDataList = ChartListContainer.GetParametersToRecordList();
                }));
                return parametersDataList;
            }
        }

        /// <summary>
        /// Clears the red flags from the period, the gap and the parameter list, as after a
        /// successful list download.
        /// </summary>
        void SetAllControlsToBlack()
        {
            TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                TBOX_RecordingPeriod.Foreground = Brushes.Black;
            }));
            TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                TBOX_RecordingGap.Foreground = Brushes.Black;
            }));
            ChartListContainer.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                ChartListContainer.SetForgroundToBlack();
            }));
        }

        /// <summary>
        /// Appends the period and the gap as "label:,value" lines, then lets the chart list write
        /// its own part to the same writer.
        /// </summary>
        public void WriteDataToFile(ref StreamWriter fileWriter)
        {
            fileWriter.WriteLine("");
            fileWriter.WriteLine("Recording Period:," + RecordingPriod.ToString());
            fileWriter.WriteLine("Recording Gap:," + RecordingGap.ToString());

            // A ref parameter cannot be used inside an anonymous method, so a local copy is passed
            // by ref and then copied back. This keeps any writer that the list puts in its place.
            StreamWriter listFileWriter = fileWriter;
            this.ChartListContainer.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                ChartListContainer.WriteDataToFile(ref listFileWriter);
            }));
            fileWriter = listFileWriter;
        }

        /// <summary>
        /// Runs on the caller's thread without a dispatcher. The trigger fields are left as they
        /// are; TriggerClear handles those.
        /// </summary>
        public void Clear()
        {
            ChartListContainer.Clear();
            TBOX_RecordingPeriod.Text = "";
            TBOX_RecordingGap.Text = "";
        }
        /// <summary>
        /// Loads the period, gap and parameter list from a stored recording and sets both fields
        /// back to black. The trigger part is loaded by TriggerSetRecordingData.
        /// </summary>
        public void SetRecordingDataGeneral(RcordingDataContainer data)
        {
            TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                TBOX_RecordingPeriod.Text = data.Period.ToString();
                TBOX_RecordingPeriod.Foreground = Brushes.Black;
            }));

            TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                TBOX_RecordingGap.Text = data.Gap.ToString();
                TBOX_RecordingGap.Foreground = Brushes.Black;
            }));
            this.ChartListContainer.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                ChartListContainer.SetRecordingDataList(data.RecordingDataList);
            }));
        }

        /// <summary>
        /// Adds counts new charts to the graph set at GraphParent, numbered from 1. Each has a
        /// white frame, a visible 5 by 5 grid and the set's first data source as its X axis. With
        /// no loaded graphs, nothing is added.
        /// </summary>
        void AddChartContainer(int counts)
        {

            if (LoadedGraphsData.Instance.Count == 0)
                return;
            for (int i = 0; i < counts;i++ )
            {
                ChartData chartData = new ChartData();
                chartData.ChartIndex = i + 1;
                chartData.ChartTitle = "New Chart " + (i + 1).ToString();
                chartData.FrameBackgroundColor = Colors.White;
                chartData.GridLinesColor = Color.FromRgb(111, 111, 111);
                chartData.GridLines_NumOfHorizontalLines = 5;
                chartData.GridLines_NumOfVerticalLines = 5;
                chartData.GridLines_IsVisible = true;
                // DataSourceList must hold at least one entry, or indexing [0] throws.
                chartData.ChartXAxis = LoadedGraphsData.Instance[GraphParent].DataSourceList[0];
                LoadedGraphsData.Instance[GraphParent].ChartDataList.Add(chartData);
            }

           
        }
        /// <summary>
        /// Decides whether the page may close. A running capture, or list changes not saved to the
        /// drive, each need a Yes from the user.
        /// </summary>
        public bool IsCanExitPage()
        {
            // A capture is running: on Yes the page is marked as exiting, stop is raised and the
            // page may close at once.
            if (!m_IsCanExitPage)
            {
                System.Windows.Forms.DialogResult selection = System.Windows.Forms.MessageBox.Show("是否取消数据采集", "提示", System.Windows.Forms.MessageBoxButtons.YesNo);
                if (selection == System.Windows.Forms.DialogResult.No)
                {
                    return false;
                }
                else
                {
                    m_IsExiting = true;
                    StopPressedEventEventHandler(this, new FenreRelSimpleEventArgs());
                    return true;
                }
            }
            else
            {
                // Nothing is running, so the chart list reports whether its changes were saved to
                // the drive.
                bool dataRecordingIsCanExit = true;
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    dataRecordingIsCanExit = this.ChartListContainer.IsCanExit;
                }));
                if (!dataRecordingIsCanExit)
                {
                    System.Windows.Forms.DialogResult selection = System.Windows.Forms.MessageBox.Show("修改的数据未保存到设备中,是否继续关闭", "提示", System.Windows.Forms.MessageBoxButtons.YesNo);
                    if (selection == System.Windows.Forms.DialogResult.No)
                    {
                        return false;
                    }
                    // The user chose to close anyway, so the process is ended and the panel
                    // closed. m_IsCanExitPage is set again after Close, so the result is true.
                    EndProcess();
                    
                    Close();
                    m_IsCanExitPage = true;
                }
                return m_IsCanExitPage;
            }
        }
        /// <summary>
        /// True when the chart list reports unsaved changes. The value comes from its IsCanExit,
        /// read on the dispatcher, and replaces the starting value.
        /// </summary>
        public bool IsDataChanged()
        {
            bool isDataChanged= !m_IsCanExitPage;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                isDataChanged = !this.ChartListContainer.IsCanExit;
            }));
            return isDataChanged; 
        }
        private void ErrorEventEndProcessHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // A capture ended by an error or a timeout has no upload: it is no station's and no test file.
            m_IsTestItem = false;
            m_TestFileName = null;
            EndProcess();
        }
      
        /// <summary>
        /// Updates the bar from the drive's count of saved points while a capture runs. A count
        /// that does not parse is taken as 0.
        /// </summary>
        private void NumberOfPointsSavedReceivedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (m_IsErrorOcured || m_IsCanExitPage)
                return;
            double number;
            double.TryParse(e.Message, out number);

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                double period = 0;
                TBOX_RecordingPeriod.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    period = RecordingPriod;
                }));
                double gap = 0;
                TBOX_RecordingGap.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    gap = RecordingGap;
                }));
                // A gap of 0 is counted as 1 ms, which at 4000 Hz is 4 ticks.
                if (gap == 0)
                    gap = 1;
                gap = (gap) / 1000 * FenreRelControllerIdentityContainer.Instance.CurrentLoopSampleRate;
                int length = (int)period;
                number = number * gap;                
                // Progress is the number of points saved times the gap in ticks, as a percentage
                // of the period. For example, 250 points with a 2 ms gap at 4000 Hz gives 250*8 =
                // 2000; with a period of 4000 that is 50%. A period under 1 gives a length of 0,
                // and the bar is then left as it is, since the infinity or NaN of a division by
                // zero is rejected by the progress bar with an exception.
                if (length != 0)
                    progressBar.Value = number* 100/length;
            }));
        }
       
        /// <summary>
        /// Follows the drive's recording state while a capture runs. The text is lowered first, so
        /// the match ignores case.
        /// </summary>
        private void StateReceivedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (m_IsErrorOcured || m_IsCanExitPage)
                return;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                {
                    switch (e.Message.ToLower())
                    {
                        // Continuous oscilloscope mode: the gap and both checkboxes are hidden,
                        // auto recording is forced on and start-and-show is disabled.
                        case "oscilloscope":
                            BTN_StartRecordingAndShowGraph.IsEnabled = false;
                            LAB_RecordingGap.Visibility = Visibility.Hidden;
                            TBOX_RecordingGap.Visibility = Visibility.Hidden;
                            IsAutoRecording = true;
                            CHECK_ContinueRecording.Visibility = Visibility.Hidden;
                            CHECK_FreezeAxes.Visibility = Visibility.Hidden;

                            break;
                        // Waiting for a trigger: the hidden controls are shown again and a forced
                        // trigger is allowed.
                        case "trigger":
                            BTN_StartRecordingAndShowGraph.IsEnabled = true;
                            LAB_RecordingGap.Visibility = Visibility.Visible;
                            TBOX_RecordingGap.Visibility = Visibility.Visible;
                            CHECK_ContinueRecording.Visibility = Visibility.Visible;
                            CHECK_FreezeAxes.Visibility = Visibility.Visible;
                            BTN_ForceTrigger.IsEnabled = true;
                            break;
                        // The trigger has fired, so forcing one is no longer offered.
                        case "triggered":
                            BTN_ForceTrigger.IsEnabled = false;
                            break;
                        // Any other state ends the busy display: the bar is hidden and start and
                        // upload are ready again. m_IsCanExitPage is left unchanged.
                        default:
                            SetStatusVisibility(Visibility.Hidden);
                            SetButtonsIsReady(true);
                            break;
                    }
                }));

        }
        /// <summary>
        /// Start-and-show mode: m_IsUploadData is true and m_IsUploadDataOnly is false. All three
        /// pressed handlers clear m_IsCanExitPage and m_IsErrorOcured, so StartRecording's guard
        /// passes, and they drop m_ExternalChartDataList.
        /// </summary>
        private void StartRecordingAndShowGraphPressedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            m_IsCanExitPage = false;
            m_IsErrorOcured = false;
            m_IsUploadData = true;
            m_IsUploadDataOnly = false;
            m_ExternalChartDataList = null;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                SetStatusVisibility(Visibility.Visible);
                SetButtonsIsReady(false);
            }));
            StartRecording();
        }
        /// <summary>
        /// Record-only mode: the same reset as above, but with m_IsUploadData false.
        /// </summary>
        private void StartRecordingPressedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            m_IsCanExitPage = false;
            m_IsErrorOcured = false;
            m_IsUploadData = false;
            m_IsUploadDataOnly = false;
            m_ExternalChartDataList = null;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                SetStatusVisibility(Visibility.Visible);
                SetButtonsIsReady(false);
            }));
            StartRecording();
        }
        /// <summary>
        /// Upload-only mode: both upload flags are true, and StartUploading runs instead of
        /// StartRecording, so no settings are downloaded first.
        /// </summary>
        private void UploadRecordingPressedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            m_IsCanExitPage = false;
            m_IsErrorOcured = false;
            m_IsUploadData = true;
            m_IsUploadDataOnly = true;
            m_ExternalChartDataList = null;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
            {
                SetStatusVisibility(Visibility.Visible);
                SetButtonsIsReady(false);
            }));
            StartUploading();
        }
        
    }
}
