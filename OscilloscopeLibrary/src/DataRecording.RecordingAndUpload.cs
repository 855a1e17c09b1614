/*
 * Drives a capture on the servo controller from arming to post-processing for the DataRecording
 * control. Replies from the communicator arrive in FenreRelCommunicatorEvent, and an acknowledged
 * "ARecStart" starts a WaitForRecordingToEnd watcher. When the recording ends, StartUploading
 * fetches the data through DataUploading while a timer counts a progress bar down.
 * UploadingEndedEventHandler then hands the data to PostHandling on the UI thread, which writes
 * the graphic file, fills the shared Parameter lists and statistics, saves a pending test file,
 * raises station flags and may schedule the next automatic recording. The flags m_IsErrorOcured
 * and m_IsCanExitPage cut this chain short at each stage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using OscilloscopeLibrary;
using Microsoft.Win32;
using System.Windows.Forms;
using LanleRia;
using static PriveVel.CyleZoXmlHandler;
using PriveVel;
using BelviVo;
using System.Windows.Threading;

using ST = System.Timers;

namespace OscilloscopeLibrary
{
    public partial class DataRecording : System.Windows.Controls.UserControl
	{
        #region Event Handling

		private void StopPressedEventEventHandler(object sender, FenreRelSimpleEventArgs e)
		{
            // The auto-recording timer is stopped and the file and external chart list are cleared
            // before the connection check, so a stop cancels a pending automatic restart even when
            // no connection exists.
            m_AutoRecordingTimer.Stop();
            m_AutoRecordingFile = null;
            m_ExternalChartDataList = null;

			FenreRelCommHandler comm = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (comm == null)
            {
                return;
            }

            // Only one stage is torn down: the recording watcher if present, otherwise the
            // uploader. Nulling the fields lets later handlers see that no stage is active.
            if (m_WaitForRecordingToEnd != null)
            {
                m_WaitForRecordingToEnd.Stop();
                m_WaitForRecordingToEnd = null;
            }
            else if (m_DataUploading != null)
            {
                m_DataUploading.Stop();
                m_DataUploading = null;
            }

            Thread.Sleep(100);

            // The stop command is sent with a 2000 ms timeout, and its reply returns through
            // FenreRelCommunicatorEvent. There an "ARecStop" acknowledgement either ends the
            // process or uploads a recording that has a test file name.
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ARecStop\r", comm, 2000d);

            // Status and buttons are UI elements, so they are reset through the Dispatcher
            // whatever the device answers.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate
                {
                    SetStatusVisibility(Visibility.Hidden);
                    SetButtonsIsReady(true);
                }));
        }

        private void FreezAxesChangedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            bool isFreezAxes;

            // TryParse leaves isFreezAxes false on a null or unparsable message, so anything other
            // than a case-insensitive "true" unfreezes the axes.
            bool.TryParse(e.Message, out isFreezAxes);

            ChartListContainer.IsFreezAxes = isFreezAxes;
        }

        private void ForceTriggerPressedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            FenreRelCommHandler comm = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);

            if (comm == null)
            {
                return;
            }
            // No result is handled here; the reply passes through FenreRelCommunicatorEvent like
            // any other.
            LanleRia.FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ARecTrigForce\r", comm, 2000d);
        }

        #endregion

        #region Start Recording

        /// <summary>
        /// Resets the timing summary, so every later summary entry of this capture belongs to this
        /// upload.
        /// </summary>
        private void StartUploading()
        {
            m_TimeSummary = new RecordingSummary();
            m_StartTime = DateTime.Now;
            // m_StartTotalTime keeps this moment for PostHandling's "Total recording time", while
            // m_StartTime is reset several more times along the way.
            m_StartTotalTime = m_StartTime;

            double recordingLength = 0;

            // The text box belongs to the UI thread, so it is read through Dispatcher.Invoke,
            // which blocks until the delegate has run and recordingLength is set. double.Parse
            // throws on non-numeric text.
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(
                    delegate
                    {
                        recordingLength = double.Parse(Node_RecordingLength_Value.Text);
                    }));

            m_UploadingProgressBarValue = 100;
            // Decrement per tick: a recording length of 500 gives 100 / 500 * 10 = 2, so the bar
            // falls from 100 by 2 and reaches 0 after 50 ticks.
            m_UploadingProgressBarSteps = 100 / recordingLength * 10;
            // Update progress bar
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
            delegate
            {
                SetStatusVisibility(Visibility.Visible);
                SetProgressBarValue = m_UploadingProgressBarValue;
            }));

            m_UploadingProgressBarTimer = new ST.Timer();
            m_UploadingProgressBarTimer.Elapsed += new ST.ElapsedEventHandler(TimerCallback);
            // The Interval is in milliseconds, so ticks are requested every half millisecond.
            // TimerCallback runs off the UI thread and marshals each bar update.
            m_UploadingProgressBarTimer.Interval = 0.5;
            m_UploadingProgressBarTimer.Start();

            // Update description
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate
                {
                    SetStatusDescriptionVisibility(Visibility.Visible);
                    Status = "数据采集中......";
                }));

            // A new uploader is created for each upload. Its ErrorEvent ends the process, and
            // UploadingEndedEvent delivers the data to UploadingEndedEventHandler.
            m_DataUploading = new DataUploading();
            m_DataUploading.ErrorEvent += new SimpleEvent(ErrorEventEndProcessHandler);
            m_DataUploading.UploadingEndedEvent += new DataUploading.DataSourceEvent(UploadingEndedEventHandler);

            int timeGap = 0;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate
                {
                    timeGap = int.Parse(Node_ElapsedTime_Value.Text);
                }));
            // m_StartTime is reset just before Start, so "Uploading time" measures only the
            // transfer.
            m_StartTime = DateTime.Now;
            m_DataUploading.Start(timeGap);
        }

        private void StartCheckingRecording()
        {
            // Start checking the recording values
            // until a message has been received that the recording is done

            if (m_IsErrorOcured || m_IsCanExitPage)
            {
                return;
            }

            // After an error or page exit no watcher is started. The watcher's RecordingEndedEvent
            // leads to RecordingEndedEventHandler, which stops it and moves on to uploading.
            m_WaitForRecordingToEnd = new WaitForRecordingToEnd();
            m_WaitForRecordingToEnd.ErrorEvent += new SimpleEvent(ErrorEventEndProcessHandler);
            m_WaitForRecordingToEnd.NumberOfPointsSavedReceivedEvent += new SimpleEvent(NumberOfPointsSavedReceivedEventHandler);
            m_WaitForRecordingToEnd.StateReceivedEvent += new SimpleEvent(StateReceivedEventHandler);
            m_WaitForRecordingToEnd.RecordingEndedEvent += new SimpleEvent(RecordingEndedEventHandler);
            m_WaitForRecordingToEnd.Start();
        }

        #endregion

        #region Upload Data

        private void UploadingEndedEventHandler(object sender, DataUploading.DataSourceEvent_EventArgs e)
        {
            // The progress timer is stopped before the flag check, so it halts even on the error
            // or exit path.
            m_UploadingProgressBarTimer.Stop();
            m_UploadingProgressBarTimer = null;//请求数据结束后停止timer

            TimeSpan dt0 = DateTime.Now - m_StartTime;
            // The upload time is logged before the early return, so the summary has it even when
            // processing stops here.
            m_TimeSummary.Add("Uploading time", dt0.TotalMilliseconds.ToString("F03") + "ms");

            if (m_IsErrorOcured || m_IsCanExitPage)
            {
                return;
            }

            EndProcess();
            DateTime dt1 = DateTime.Now;

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate
                {
                    // PostHandling runs when the fft filter is off. With the filter on, it runs
                    // only while Parameter.m_Status[0] (the move-test mode) is set; otherwise the
                    // uploaded data is not processed.
                    if (!Parameter.fftFilter)
                    {
                        PostHandling(e.DataSourceList, e.UploadedDataHeader);
                    }
                    else if (Parameter.m_Status[0])
                    {
                        PostHandling(e.DataSourceList, e.UploadedDataHeader);
                    }
                }));
            
            TimeSpan dt = DateTime.Now - dt1;
            
            // Clearing the reference tells StopPressedEventEventHandler there is no upload left to
            // stop.
            m_DataUploading = null;
        }

        private void TimerCallback(Object source, System.Timers.ElapsedEventArgs e)
        {
            // With a step of 2 the value goes 100, 98, … 0; the next tick makes it -2, which is
            // outside 0..100. From then on the bar keeps its last value and only the timer is
            // restarted.
            m_UploadingProgressBarValue -= m_UploadingProgressBarSteps;
            
            if (m_UploadingProgressBarValue < 0 || m_UploadingProgressBarValue > 100)
            {
                // UploadingEndedEventHandler sets this field to null, and Start is only called
                // while it still holds a timer.
                if (m_UploadingProgressBarTimer != null)
                {
                    m_UploadingProgressBarTimer.Start();
                }
                return;
            }

            this.Dispatcher.Invoke(DispatcherPriority.Normal,
            new Action(
                delegate
                {
                    SetProgressBarValue = m_UploadingProgressBarValue;
                }
            ));

            if (m_UploadingProgressBarTimer != null)
            {
                m_UploadingProgressBarTimer.Start();
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Reached from the watcher's end event, or directly from HandleReceivedMessage when a
        /// stopped recording has a test file name pending.
        /// </summary>
        private void RecordingEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            TimeSpan dt = DateTime.Now - m_StartTime;
            m_TimeSummary.Add("Recording time", dt.TotalMilliseconds.ToString("F03") + "ms");
            
            if (m_IsErrorOcured || m_IsCanExitPage)
            {
                return;
            }

            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(
                    delegate
                    {
                        RecordingEnded();
                        Status = "数据采集中......";
                    }
                ));

            // The watcher is nulled after the UI update, so a later "ARecStop" reply is no longer
            // routed back here by HandleReceivedMessage.
            if (m_WaitForRecordingToEnd != null)
            {
                m_WaitForRecordingToEnd.Stop();
                m_WaitForRecordingToEnd = null;
            }
            m_IsRecording = false;

            // When upload is enabled, the data is fetched next. Otherwise the process ends here,
            // without an upload: it is no station's capture and no test file.
            if (m_IsUploadData)
            {
                StartUploading();
            }
            else
            {
                m_IsTestItem = false;
                m_TestFileName = null;
                EndProcess();
            }
        }

        private void HandleError(string errorMessage, string sentMessage)
        {
            // Prompt '>' and carriage-return characters are trimmed from both ends before the
            // error code is parsed.
            errorMessage = errorMessage.Trim(new char[]{'>', '\r'});
            // If the message was sent here to the device, a message from the control sowftware is displayed
            string finalMessage = "";

            // The command-error prefix is added only when the failing command was a start or stop.
            if (sentMessage.Contains("ARecStart") || sentMessage.Contains("ARecStop"))
            {
                finalMessage = "数据采集指令错误" + "\r\n";
            }

            int errorCode = FenreRelControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(errorMessage);
            // The reply text is blanked once its code is taken, so the shown message consists of
            // the description plus line breaks around an empty string.
            errorMessage = "";

            try
            {
                finalMessage += FenreRelControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errorCode);
            }
            catch (System.FormatException)
            {
                // A FormatException discards the prefix as well, so the box then shows only two
                // line breaks.
                finalMessage = null;
            }

            if (finalMessage == null)
            {
                finalMessage = "\r\n" + errorMessage + "\r\n";
            }
            else
            {
                finalMessage = errorMessage + "\r\n" + finalMessage;
            }

            // The message box is modal and blocks this thread until dismissed; only then does the
            // process end.
            System.Windows.Forms.MessageBox.Show(finalMessage, "提示");

            // End process
            ErrorEventEndProcessHandler(this, new FenreRelSimpleEventArgs());
        }

        private void HandleReceivedMessage(CommunicatorEventArgs e)
        {
            // An error reply takes precedence over which command was sent: any reply containing
            // "ERR " goes to HandleError.
            if (e.MessageFromController.Contains("ERR "))
            {
                HandleError(e.MessageFromController, e.MessageSend);
            }
            else if (e.MessageSend.Contains("ARecStart\r"))
            {
                // The capture is armed: the stations that then start a move or a force zero go on,
                // for a station's test item or QualityTesting's zero-jump capture (OscilloscopeStatus[0]),
                // and AssistPage4's PCBA zero-jump (PCBAFZero[0]).
                if (m_IsTestItem || Parameter.OscilloscopeStatus[0])
                    Parameter.PCBAFZero[6] = true;
                if (Parameter.PCBAFZero[0])
                    Parameter.PCBAFZero[1] = true;
                // The station flags are set before the watcher starts, so waiting stations go on
                // as soon as the capture is armed.
                StartCheckingRecording();    
            }
            else if (e.MessageSend.Contains("ARecStop\r"))
            {
                m_IsRecording = false;
                // A recording stopped to be saved (StopSaveTestFile) is uploaded as one that ended;
                // one not being watched (settings still downloading, or uploading) runs on to its
                // upload. Any other stop ends it without an upload: it is no station's capture.
                if (m_TestFileName == null)
                {
                    m_IsTestItem = false;
                    EndProcess();
                }
                else if (m_WaitForRecordingToEnd != null)
                    RecordingEndedEventHandler(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Every event first reaches ReceivedMessagHandler or, on timeout, ErrorEventHandler, even
        /// after an error or page exit. Only the second switch is gated by those flags.
        /// </summary>
        private void FenreRelCommunicatorEvent(Object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    ReceivedMessagHandler(e);
                    break;
                case CommunicatorEventArgs.EventType.Timeout:
                    ErrorEventHandler(this, new FenreRelSimpleEventArgs("Timeout"));
                    break;
            }

            if (m_IsErrorOcured || m_IsCanExitPage)
            {
                return;
            }

            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    // Is there any error message in the stream?
                    HandleReceivedMessage(e);
                    break;
                case CommunicatorEventArgs.EventType.Timeout:
                    // A timeout also ends the process, after ErrorEventHandler has already been
                    // called for it.
                    ErrorEventEndProcessHandler(this, new FenreRelSimpleEventArgs());
                    break;
                default:
                    break;
            }
        }
        
        #endregion

        #region Post data handling

        /// <summary>
        /// Called inside UploadingEndedEventHandler's Dispatcher.Invoke, so it runs on the UI
        /// thread and its own Invoke calls run inline.
        /// </summary>
        private void PostHandling(List<ChartDataSource> recordedDataSourceList, FenreRelUploadedDataHeader uploadedDataHeader)
        {
            m_StartTime = DateTime.Now;
            DateTime dtTemp = DateTime.Now;
            TimeSpan dt;
            DateTime dt2 = DateTime.Now;

            try
            {
                string filePath = "";
                bool isSaved = false;

                // Wrire graphic file.

                Action action = null;

                try
                {
                    // isSaved later decides whether the next automatic recording starts. A throw
                    // here skips all of the data handling below.
                    WrtieGraphicFile(recordedDataSourceList, uploadedDataHeader, out filePath, out isSaved);

                    this.Dispatcher.Invoke(action ?? (action = () =>
                    {
                        // Order matters: handleDataToMutiYAxis fills m_RecordingValue and
                        // yAxisDataOrignal, which handleDataToMoveTest and handleDataToNormal
                        // read.
                        handleDataToMutiYAxis();
                        handleDataToMoveTest();
                    }));
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("创建图形文件失败" + "\r\n" + ex.Message, "提示");
                    // AssistPage3's torque step (Parameter.LoadTest) learns that its data failed.
                    if (Parameter.LoadTest)
                        Parameter.GetError = true;
                    // After this early return the finally block still clears the test item and
                    // file name, and no automatic recording is scheduled.
                    return;
                }

                dt2 = DateTime.Now;
                dt = dt2 - dtTemp;
                m_TimeSummary.Add("Write to file time", dt.TotalMilliseconds.ToString("F03") + "ms");
                dtTemp = DateTime.Now;

                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(
                        delegate
                        {
                            // The header values go into the text boxes that the next
                            // StartUploading parses.
                            InsertValuesToInfoTable(uploadedDataHeader);
                            handleDataToNormal();
                        }
                     )
                );
                // A recording StopSaveTestFile stopped is saved as its test file.
                if (m_TestFileName != null)
                {
                    // The test file is saved before RaiseCaptureFlags, and its name is cleared so
                    // only this capture is saved under it.
                    Save(m_TestFileName);
                    m_TestFileName = null;
                }
                RaiseCaptureFlags();

                dt2 = DateTime.Now;
                dt = dt2 - dtTemp;
                m_TimeSummary.Add("Chart loading time", dt.TotalMilliseconds.ToString("F03") + "ms");
                dtTemp = DateTime.Now;

                // dtTemp and dt2 are taken back to back, so this entry records close to zero.
                dt2 = DateTime.Now;
                dt = dt2 - dtTemp;
                m_TimeSummary.Add("Time to end of WriteToFile", dt.TotalMilliseconds.ToString("F03") + "ms");

                DateTime dt3 = DateTime.Now;
                TimeSpan dt4 = dt3 - m_StartTime;
                m_TimeSummary.Add("Handle file time", dt4.TotalMilliseconds.ToString("F03") + "ms");
                dt4 = dt3 - m_StartTotalTime;
                m_TimeSummary.Add("Total recording time", dt4.TotalMilliseconds.ToString("F03") + "ms");

                // The next automatic recording is scheduled only when not in upload-only mode, the
                // file was saved and the connection is up.
                if (!m_IsUploadDataOnly && isSaved && IsConnected)
                {
                    double waitSeconds;

                    try
                    {
                        waitSeconds = SettingsHandler.Instance.GetDoubleSettingsData("WaitTimeBetweenAutoRecordings");
                    }
                    catch (FenreRelXmlHandler_TagNotFound_Exception)
                    {
                        // A missing setting counts as no wait, so the next recording starts at
                        // once.
                        waitSeconds = 0d;
                    }

                    if (waitSeconds != 0)
                    {
                        // Seconds are converted to milliseconds: 2.5 gives 2500 ms.
                        // AutoRecordingTime then stops the timer and calls Oscilloscope.
                        m_AutoRecordingTimer.Interval = waitSeconds * 1000;
                        m_AutoRecordingTimer.Start();
                    }
                    else
                    {
                        Oscilloscope();
                    }
                }
                else
                {
                    // Without a further recording the external chart list is dropped.
                    m_ExternalChartDataList = null;
                }
            }
            catch (Exception ex)
            {
                // Failures outside the file write are logged, shown, and reported to AssistPage3's
                // torque step like the inner failure.
                ErrLog.WriteError(ex.Message);
                System.Windows.Forms.MessageBox.Show("创建图形文件失败" + "\r\n" + ex.Message, "提示");
                if (Parameter.LoadTest)
                    Parameter.GetError = true;
            }
            finally
            {
                // Handed out or failed, this upload's capture is done: it leaves no station's mark
                // and no test file name for a later recording.
                m_IsTestItem = false;
                m_TestFileName = null;
            }
        }

        /// <summary>
        /// Tells the station that waits for this capture that its data is uploaded and its
        /// statistics computed; each flag only in the mode its reader set up before the capture.
        /// </summary>
        private void RaiseCaptureFlags()
        {
            // A station's test item (StartRecord, AddTestitem): LoadTest, PlanA, AssistPage6, FixPage, Fault.
            if (m_IsTestItem)
            {
                // m_IsTestItem is cleared first, so each test-item capture raises these flags
                // once.
                m_IsTestItem = false;
                Parameter.Osci_data[3] = true;
                // LoadTest's and PlanA's joint calibration (JointStat 1 -> 2 -> 3) and gearbox backlash
                // (GearStat 1 -> 2 -> 0) wait for each of their two captures.
                if (Parameter.JointStat == 1 || Parameter.JointStat == 2)
                    Parameter.JointStat++;
                // GearStat moves 1 to 2, then 2 to 0; JointStat moves 1 to 2 to 3; all other
                // values are left unchanged.
                if (Parameter.GearStat == 2)
                    Parameter.GearStat = 0;
                else if (Parameter.GearStat == 1)
                    Parameter.GearStat = 2;
            }
            // LoadTest and PlanA, while their recorder is connected, run EndRec on each new upload.
            if (Parameter.tdStatus[0])
                Parameter.NewParameter = true;
            // The auto-oscilloscope capture (WaitCommand_3003): QualityTesting and FixPage go on.
            if (Parameter.osiAutoStatus[3])
            {
                Parameter.osiAutoStatus[3] = false;
                Parameter.nextFunTriger = true;
            }
            // The DeformMotor drift check (DefCheck) of WriteParameters_test and QualityTesting.
            if (Parameter.DefCheck)
                Parameter.Static_flag = true;
            // ServiceDevice's test (Paramt[0]) stops the motor once its capture is in.
            if (Parameter.Paramt[0])
            {
                Parameter.Paramt[0] = false;
                Parameter.Paramt[1] = true;
            }
            // AssistPage3's torque steps (Parameter.LoadTest) show the statistics.
            if (Parameter.LoadTest)
                Parameter.ShowValue = true;
        }
        #endregion

        private void handlBackUp()
        {

        }

        /// <summary>
        /// The timer is stopped before recording, so each automatic recording is started once per
        /// wait.
        /// </summary>
        private void AutoRecordingTime(object sender, ST.ElapsedEventArgs e)
        {
            m_AutoRecordingTimer.Stop();
            Oscilloscope();
        }

        private void GetGraphData(object sender, FenreRelSimpleEventArgs e)
        {
            // The event arguments are unused; only the chart list properties are saved.
            ChartListPropertiesHandler.Save();
        }

        private void InsertValuesToInfoTable(FenreRelUploadedDataHeader uploadedDataHeader)
        {
            // Writing the actual length and gap back means the next StartUploading parses these
            // values and not the requested ones.
            Node_RecordingLength_Value.Text = uploadedDataHeader.ActualLengthOfRecordedData.ToString();
            Node_ElapsedTime_Value.Text = uploadedDataHeader.RecordingGep.ToString();
        }

        #region 数据处理方法
        /// <summary>
        /// Hands the loaded recording to the multi-Y-axis panes (all recorded parameters one after
        /// another in chartDataMutiY, their names in m_ParaList), the first recorded parameter
        /// to the analysis lists and the statistics of each later one to cMax, cMin, cPeak, cAvg.
        /// </summary>
        private void handleDataToMutiYAxis()
        {
            List<ChartDataSource> dataSourceList = LoadedGraphsData.Instance[GraphParent].DataSourceList;
            Parameter.xAxisDataOrignal.Clear();
            Parameter.yAxisDataOrignal.Clear();
            Parameter.m_RecordingValue.Clear();
            Parameter.chartDataMutiY.Clear();
            Parameter.m_ParaList.Clear();
            // Source 0 is the x axis, so every parameter starts at index 1. An empty list throws
            // on this index.
            Parameter.xAxisDataOrignal.AddRange(dataSourceList[0].Data);
            for (int i = 1; i < dataSourceList.Count; i++)
            {
                Parameter.chartDataMutiY.AddRange(dataSourceList[i].Data);
                Parameter.m_ParaList.Add(dataSourceList[i].Title);
            }
            if (dataSourceList.Count > 1)
            {
                Parameter.yAxisDataOrignal.AddRange(dataSourceList[1].Data);
                // The (int) cast truncates: 3.7 becomes 3 here.
                Parameter.m_RecordingValue.AddRange(dataSourceList[1].Data.Select(value => (int)value));
            }
            // Each recorded parameter after the first (m_ParaList[i]) gets the statistics
            // handleDataToNormal gives the first; an index with no recorded parameter reads 0.
            for (int i = 1; i < Parameter.cMax.Length; i++)
            {
                // Example with 3 sources and cMax of length 4: i=1 reads source 2, while i=2 and
                // i=3 read an empty list. DefaultIfEmpty turns that into a single 0, so Max, Min
                // and Average give 0 instead of throwing. Convert.ToInt32 rounds, so 3.7 becomes
                // 4, unlike the truncating cast above.
                List<int> recording = (i + 1 < dataSourceList.Count ? dataSourceList[i + 1].Data : new List<double>()).Select(value => Convert.ToInt32(value)).DefaultIfEmpty().ToList();
                Parameter.cMax[i] = recording.Max();
                Parameter.cMin[i] = recording.Min();
                Parameter.cPeak[i] = Math.Abs(Parameter.cMax[i] - Parameter.cMin[i]);
                Parameter.cAvg[i] = recording.Average();
            }
        }

        //运动测试结果写入文件
        private void outputData()
        {
            // The whole moveList is rewritten to MoveTest.txt on each call, replacing the file.
            File.WriteAllLines(Path.Combine(GetRecordingFilesDirectory(), "MoveTest.txt"), Parameter.moveList);
        }

        private void handleDataToNormal()
        {
            //loop数据处理
            if (!Parameter.osciInput && !Parameter.m_Status[0])
            {
                // Runs only when neither osciInput nor the move-test mode is set.
                Parameter.m_Recording.Clear();
                for (int i = 0; i < Parameter.m_RecordingValue.Count; i++)
                {
                    // It copies as many values as m_RecordingValue holds, but from
                    // yAxisDataOrignal with rounding; so 3.7 gives 4 here, whereas
                    // m_RecordingValue holds 3.
                    Parameter.m_Recording.Add(Convert.ToInt32(Parameter.yAxisDataOrignal[i]));
                }

                Parameter.cMax[0] = Parameter.m_Recording.Max();
                Parameter.cMin[0] = Parameter.m_Recording.Min();
                Parameter.cPeak[0] = Math.Abs(Parameter.cMax[0] - Parameter.cMin[0]);
                Parameter.cAvg[0] = Parameter.m_Recording.Average();

                // AVGList grows by one average per recording and is not cleared here.
                Parameter.AVGList.Add(Parameter.cAvg[0]);

                Parameter.autoSetFun[2] = true;
            }
        }

        private void handleDataToMoveTest()
        {
            if (Parameter.m_Status[0])
            {
                // Example: values 98, 100, 103 give max 103, min 98, peak 5. The average 100.33
                // rounds to 100, so errPeakP is 3 and errPeakN is 2.
                Parameter.cMax[0] = Parameter.m_RecordingValue.Max();
                Parameter.cMin[0] = Parameter.m_RecordingValue.Min();
                Parameter.cPeak[0] = Math.Abs(Parameter.cMax[0] - Parameter.cMin[0]);
                Parameter.cAvg[0] = Math.Round(Parameter.m_RecordingValue.Average());
                double errPeakP = Math.Abs(Parameter.cMax[0] - Parameter.cAvg[0]);
                double errPeakN = Math.Abs(Parameter.cMin[0] - Parameter.cAvg[0]);

                // moveNum is compared but not incremented here. Each run below the limit appends
                // one line and rewrites the file.
                if (Parameter.moveNum < Parameter.setMoveNum)
                {
                    // Both errors must be strictly below errLimit: with errLimit 5, errors of 3
                    // and 2 pass, while an error of 5 fails and sets m_Status[5].
                    if (errPeakP < Parameter.errLimit && errPeakN < Parameter.errLimit)
                    {
                        Parameter.m_Status[6] = false;
                        String display = "第" + Parameter.moveNum + "次运动  正误差：" + errPeakP + "  负误差：" + errPeakN + "  目标值：" + Parameter.cAvg[0] + "\n";
                        Parameter.moveList.Add(display);
                        outputData();
                    }
                    else
                    {
                        Parameter.m_Status[6] = true;
                        String display = "第" + Parameter.moveNum + "次运动  正误差：" + errPeakP + "  负误差：" + errPeakN + "  目标值：" + Parameter.cAvg[0] + "误差超范围！" + "\n";
                        Parameter.moveList.Add(display);
                        outputData();
                        Parameter.m_Status[5] = true;
                    }
                    // m_Status[3] is raised only in auto mode after a passing move; a failure or
                    // manual mode clears it.
                    if (Parameter.autoMode && !Parameter.m_Status[6])
                    {
                        Parameter.m_Status[3] = true;

                    }
                    else
                    {
                        Parameter.m_Status[3] = false;
                    }
                }
                else
                {
                    // Once moveNum reaches setMoveNum, the file is written a last time, the mode
                    // is left and the counter and list are reset for the next series.
                    outputData();
                    Parameter.zeroLock2 = false;
                    Parameter.markOperation = false;
                    Parameter.m_Status[0] = false;
                    Parameter.m_Status[4] = true;
                    Parameter.moveNum = 0;
                    Parameter.moveList.Clear();
                }
            }
        }
        #endregion
    }
}
