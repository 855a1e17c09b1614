/*
 * Reads a set of motor and brake parameters from a drive into this window, lets the user edit
 * them, writes them back, and runs the forced electrical-angle search. Connect builds a list of
 * command names and a map from each name to its control, then hands both to an uploader. Apply
 * only asks for the motor-on state. ServiceEndedEvent then starts a downloader from that reply,
 * and when the download ends a fresh upload runs. Force Zero sends its parameters and a start
 * command, and a 100 ms dispatcher timer then polls a status box. Static timers, a polling thread
 * and shared Parameter flags chain automated test steps, and some of these close the window.
 */
using LanleRia;
using PriveVel;
using BelviVo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;
using VelraZo;
using System.Xml.Linq;
using System.Windows.Threading;
using OscilloscopeLibrary;
using System.Text.RegularExpressions;
using System.IO;

namespace CyleZo
{
    public partial class MottorConfigure : Window
    {
        // access data
        private List<String> m_CommandsList;
        /// <summary>
        /// Maps each command name to the control that shows its value. It is built from the same
        /// twelve names as m_CommandsList, and the two are always passed together to the uploader,
        /// the downloader and the clearer.
        /// </summary>
        private Dictionary<String, Control> m_CommandStringToControl;

        // data uploader
        private bool m_IsCanExitTool;
        /// <summary>
        /// When this uploader reports the end of an upload, the window is re-enabled and the
        /// brake-voltage percent boxes are recomputed.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Several sending paths replace this with a new instance, and each new instance gets the
        /// same error and reply handlers. Sends that do not replace it, such as Apply's motor-on
        /// query, brake release and save, use whichever instance was set last.
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;

        // is connected
        private bool m_IsConnected;

        // axis
        private String m_Axis;

        /// <summary>
        /// Holds the mode index used by the last angle search. StartUploadingData, Progress_Start
        /// and WaitCommand_1 put it back into the mode box, and WaitCommand_1 also sends it again
        /// as the judgment mode.
        /// </summary>
        public int m_FindElectricalangelmode;
        /// <summary>
        /// Starts as "first". Window_Loaded_1 sets it to null and Window_Closing_1 sets it to
        /// "Close". While it is "Close", the time-box mirror in txt_ForcetoZeroTime_TextChanged
        /// stops updating.
        /// </summary>
        public String m_ONOFF = "first";

        /// <summary>
        /// All three events are raised on the thread that ran the matching handler, after its
        /// Dispatcher.Invoke has returned. UploadEndedEvent and ErrorEvent pass this window as the
        /// sender, and DownloadEndedEvent passes the downloader's sender and arguments on
        /// unchanged.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// Set false in Window_Loaded_1 and true in Window_Closing_1. The polling thread in Connect
        /// reads it to learn whether a close it requested went through before it clears the flag
        /// that asked for the close.
        /// </summary>
        public static bool closedStatus = false;
        /// <summary>
        /// Run counters for the timers: slot 1 for timer2, slot 2 for timer3, slot 3 for timer4 and
        /// slot 6 for timer7. Each handler acts on the tick where its slot is 1, then counts past
        /// it, and the next tick stops the timer. The array is static, so every instance of the
        /// window shares it.
        /// </summary>
        private static int[] count = new int[7];
        /// <summary>
        /// Connect starts these static timers when the matching autoOsciSet flags are set.
        /// AutoReset keeps its default of true, so each one fires repeatedly until its handler
        /// disables it.
        /// </summary>
        private static System.Timers.Timer timer2 = new System.Timers.Timer();
        private static System.Timers.Timer timer3 = new System.Timers.Timer();
        private static System.Timers.Timer timer4 = new System.Timers.Timer();
        private static System.Timers.Timer timer5 = new System.Timers.Timer();
        private static System.Timers.Timer timer7 = new System.Timers.Timer();
        /// <summary>
        /// Keeps the polling thread started by Connect running. Disconnect and the close image
        /// clear it, and the loop then ends within about a second.
        /// </summary>
        private static Boolean tdStatus = false;


        /// <summary>
        /// Window_Loaded_1 sets the interval to 100 ms and wires Progress_Start. Each tick advances
        /// the force-zero progress bar by one.
        /// </summary>
        DispatcherTimer Progress_Timer = new DispatcherTimer();

        /// <summary>
        /// Creates the uploader and the service object with their handlers. The window starts
        /// disabled and stays so until Connect finds a connection or an upload ends.
        /// </summary>
        public MottorConfigure()
        {
            InitializeComponent();
            m_IsCanExitTool = true;

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

            IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);

            m_IsConnected = false;
        }

        /// <summary>
        /// Builds the command tables, enables the window only when the current connection exists,
        /// applies the product lockout, starts an upload and then arms the automated steps chosen
        /// by the Parameter flags. It returns at once if already connected. With no connection it
        /// returns with the window disabled and m_IsConnected still false, so a later call tries
        /// again.
        /// </summary>
        public void Connect()
        {
            if (m_IsConnected)
            {
                return;
            }

            // Rebuilt on every connect, so the list and the map both exist before any upload,
            // download or clear uses them.
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            // Disabled again here so that the window stays locked if the connection check below
            // fails.
            IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            // Only a null check is made on the connection at the list's current index. Nothing
            // else here uses the connection object.
            Int32 index = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;
            FenreRelCommHandler conn = FenreRelConnHandlerList.Instance.GetConnection(index);
            if (conn == null)
            {
                return;
            }

            IsEnabled = true;
            IMG_Exit.IsEnabled = true;
            m_IsConnected = true;

            ButtonShield();

            StartUploadingData();

            // Automated sequence. After 8 s, timer2 runs one force-zero search in mode 4. After 20
            // s, timer4 selects mode 2 and sends all parameters through the motor-on query. Each
            // timer does its work on its first tick only and disables itself on the second, at 16
            // s and 40 s.
            if (Parameter.autoOsciSet[1])
            {
                count[1] = 1;
                timer2.Interval = 8000;
                timer2.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_2);
                timer2.Enabled = true;

                //强制零位判断并且保存
                count[3] = 1;
                timer4.Interval = 20000;
                timer4.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_4);
                timer4.Enabled = true;
            }
            // Brake preset. After 1 s, timer3 selects brake type 1, sets the brake timer to 1000
            // and the low voltage to 0, then sends all parameters. Its second tick disables it and
            // clears autoOsciSet[6].
            if (Parameter.autoOsciSet[6] || Parameter.autoOsciSet[7])
            {
                count[2] = 1;
                timer3.Interval = 1000;
                timer3.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_3);
                timer3.Enabled = true;
            }

            // Oscilloscope run on a pool thread. After 10 s it force-triggers recording, sets
            // forceOrder[2], selects mode 4 and starts a search. After another 10 s it clears
            // forceOrder[2] and closes the window. The sleeps stay off the UI thread, and every UI
            // step goes through Dispatcher.Invoke.
            if (Parameter.OscilloscopeStatus[0])
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(10000);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        DataRecording.instance.forceTrigger();
                        Parameter.forceOrder[2] = true;
                        com_FindElectricalangelmode.SelectedIndex = 4;
                        btn_ForceZero_Click(null, null);
                    }));
                    System.Threading.Thread.Sleep(10000);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        Parameter.forceOrder[2] = false;
                        autoClosed();
                    }));
                });
            }

            //外编码器初次上电
            if (Parameter.encoderAdjust[0])
            {
                // The flag is cleared before the timer is armed, so a later Connect does not arm
                // this step again.
                Parameter.encoderAdjust[0] = false;
                //重新配置编码器参数
                System.Timers.Timer timer21 = new System.Timers.Timer() { Interval = 1000 };
                // One-shot chain. After 1 s, WaitCommand_500 may select mode 6. About 1 s later,
                // WaitCommand_501 starts a search and shows the step tip. On the external-encoder
                // calibration step, WaitCommand_502 then closes the window 12 s after the tip is
                // dismissed.
                timer21.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_500);
                timer21.AutoReset = false;
                timer21.Enabled = true;
                timer21.Start();

            }
            if (Parameter.encoderAdjust[2])
            {
                Parameter.encoderAdjust[2] = false;
                //重新外置编码器电角度判相
                System.Timers.Timer timer23 = new System.Timers.Timer() { Interval = 2000 };
                // After 2 s, one force-zero search starts with whatever mode the box holds at that
                // moment.
                timer23.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_505);//重新外置编码器电角度判相
                timer23.AutoReset = false;
                timer23.Enabled = true;
                timer23.Start();
            }


            // Polling loop that runs once a second. It closes the window when autoTestingStatus[1]
            // or [20] is set, and turns autoTestingStatus[19] into the save-test chain. A close
            // flag is cleared only after closedStatus shows the window has closed, so a close that
            // has not happened is requested again on the next pass.
            tdStatus = true;
            Thread thread = new Thread(() =>
            {
                while (tdStatus)
                {
                    //收集自整定成功信息并关闭
                    if (Parameter.autoTestingStatus[1])
                    {
                        // autoClosed waits for the UI thread, so Window_Closing_1 has normally
                        // already set closedStatus by the time the next line checks it.
                        autoClosed();
                        if (closedStatus)
                        {
                            Parameter.autoTestingStatus[1] = false;
                        }
                    }
                    //收集连续测试信息自动点击保存测试参数
                    if (Parameter.autoTestingStatus[19])
                    {
                        // Cleared first so the chain starts only once. After 2 s, WaitCommand_4000
                        // runs a search. 2 s later, WaitCommand_4001 writes the status file. 6 s
                        // after that, WaitCommand_4002 sets autoTestingStatus[20], which this loop
                        // turns into a close.
                        Parameter.autoTestingStatus[19] = false;

                        // This local timer4 hides the static field of the same name inside the
                        // loop, so the static timer4 is not touched here.
                        System.Timers.Timer timer4 = new System.Timers.Timer() { Interval = 2000 };
                        timer4.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_4000);
                        timer4.AutoReset = false;
                        timer4.Enabled = true;
                        timer4.Start();
                    }
                    //强制判相关闭窗口
                    if (Parameter.autoTestingStatus[20])
                    {
                        autoClosed();
                        if (closedStatus)
                        {
                            Parameter.autoTestingStatus[20] = false;
                            // autoTestingStatus[21] is set only after the window has actually
                            // closed.
                            Parameter.autoTestingStatus[21] = true;
                        }
                    }
                    Thread.Sleep(1000);
                }

            });

            // A background thread does not keep the process alive. The loop ends when tdStatus is
            // cleared.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Passes twelve command names, in a fixed order, to RetrieveData.CommandsListVision
        /// together with the new list. InitCommandStringToControl pairs the same names with
        /// controls, and ErrorEventHandler switches on them.
        /// </summary>
        private void InitCommandList(out List<String> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("MotorType", commandsList);
            RetrieveData.CommandsListVision("PolePrs", commandsList);
            RetrieveData.CommandsListVision("ComtMode[1]", commandsList);
            RetrieveData.CommandsListVision("ComtMode[4]", commandsList);
            RetrieveData.CommandsListVision("ComtMode[3]", commandsList);
            RetrieveData.CommandsListVision("ComtMode[2]", commandsList);
            RetrieveData.CommandsListVision("DynBrakeOn", commandsList);
            RetrieveData.CommandsListVision("RateTorque", commandsList);
            RetrieveData.CommandsListVision("MechBreakType", commandsList);
            RetrieveData.CommandsListVision("BreakVoltH", commandsList);
            RetrieveData.CommandsListVision("BreakTimer", commandsList);
            RetrieveData.CommandsListVision("BreakVoltL", commandsList);
        }

        /// <summary>
        /// Pairs each of the twelve names with the control that shows its value. ComtMode[3] maps
        /// to txt_ForcetoZeroTime, so the drive's time value passes through that box, and
        /// txt_ForcetoZeroTimetentimes only mirrors it at ten times the value.
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<String, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<String, Control>();

            RetrieveData.CommandsDictVision("MotorType", com_MotorType, commandStringToControl);
            RetrieveData.CommandsDictVision("PolePrs", txt_PolePairs, commandStringToControl);
            RetrieveData.CommandsDictVision("ComtMode[1]", com_FindElectricalangelmode, commandStringToControl);
            RetrieveData.CommandsDictVision("ComtMode[4]", txtElectricalangleoffset, commandStringToControl);
            RetrieveData.CommandsDictVision("ComtMode[3]", txt_ForcetoZeroTime, commandStringToControl);
            RetrieveData.CommandsDictVision("ComtMode[2]", txt_ForcetoZeroPower, commandStringToControl);
            RetrieveData.CommandsDictVision("DynBrakeOn", Checkb_DynBrakeOn, commandStringToControl);
            RetrieveData.CommandsDictVision("RateTorque", txt_RateTorque, commandStringToControl);
            RetrieveData.CommandsDictVision("MechBreakType", comboBoxMechBreakType, commandStringToControl);
            RetrieveData.CommandsDictVision("BreakVoltH", textBoxBreakVoltH, commandStringToControl);
            RetrieveData.CommandsDictVision("BreakTimer", textBoxBreakTimer, commandStringToControl);
            RetrieveData.CommandsDictVision("BreakVoltL", textBoxBreakVoltL, commandStringToControl);
        }

        /// <summary>
        /// Clears every mapped control, marks the window exitable and disconnected, disconnects the
        /// uploader, clears autoOsciSet[1] and ends the polling thread. The clear uses the list and
        /// map built by Connect or Window_Loaded_1.
        /// </summary>
        public void Disconnect(Boolean isCommunicationError = false)
        {

            DataControlsClear dataControlsClear = new DataControlsClear();
            dataControlsClear.StartClear(m_CommandsList, m_CommandStringToControl);

            m_IsCanExitTool = true;
            IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;

            m_DataControlsUploader.Disconnect();
            Parameter.autoOsciSet[1] = false;
            tdStatus = false;
        }

        /// <summary>
        /// The result is false while an edit is pending: TextBox_KeyUp clears the flag, and the end
        /// of an upload or download sets it again. The call also marks the window disconnected, so
        /// the next Connect runs in full.
        /// </summary>
        public Boolean IsCanExitPage()
        {

            m_IsConnected = false;
            return m_IsCanExitTool;
        }

        public void ThisClose()
        {
            m_IsConnected = false;

            Close();
        }

        private void UploadEndedEventHandler(Object sender, FenreRelSimpleEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
                IMG_Exit.IsEnabled = true;

                Double Htests = 0;
                Htests = (Convert.ToDouble(textBoxBreakVoltH.Text) / 65535) * 100;

                // The "f2" round trip rounds to two decimals. Double.ToString then drops trailing
                // zeros, so 50.00 shows as 50.
                Htests = Double.Parse(Htests.ToString("f2"));
                textBoxPercentBreakVoltH.Text = Htests.ToString();

                Double HLtests = 0;
                HLtests = (Convert.ToDouble(textBoxBreakVoltL.Text) / 65535) * 100;

                HLtests = Double.Parse(HLtests.ToString("f2"));
                textBoxPercentBreakVoltL.Text = HLtests.ToString();
            }
                )
            );
            m_IsCanExitTool = true;

            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Runs when a downloader finishes. It re-enables the window and starts a fresh upload, so
        /// the boxes end up showing what the drive now holds rather than what was typed.
        /// </summary>
        private void DownloadEndedEventHandler(Object sender, FenreRelSimpleEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
                IMG_Exit.IsEnabled = true;


                StartUploadingData();

            }
                )
            );
            m_IsCanExitTool = true;

            if (DownloadEndedEvent != null)
            {
                DownloadEndedEvent(sender, e);
            }
        }

        /// <summary>
        /// For errors from the two move commands, the message holds one leading character, then a
        /// command name, then "=". The name is cut out and its control turns red. A message from
        /// those senders with no "=" returns early, so the window is not re-enabled and ErrorEvent
        /// is not raised. Every other error re-enables the window and raises ErrorEvent with empty
        /// arguments.
        /// </summary>
        private void ErrorEventHandler(Object sender, FenreRelSimpleEventArgs e)
        {
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                Int32 foo = e.Message.IndexOf("=");
                if (foo < 0)
                {
                    return;
                }
                else
                {
                    // Example: for ":PolePrs=4", IndexOf gives 8, and Substring(1, 7) yields
                    // "PolePrs".
                    String commandName = e.Message.Substring(1, foo - 1);
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        //对应标签根据e.Message的字符串参数的不同而变化
                        switch (commandName)
                        {
                            // RateTorque and any unknown name have no case here, so no control
                            // changes colour for them.
                            case "MotorType":
                                com_MotorType.Foreground = Brushes.Red;
                                break;
                            case "PolePrs":
                                txt_PolePairs.Foreground = Brushes.Red;
                                break;
                            case "ComtMode[1]":
                                com_FindElectricalangelmode.Foreground = Brushes.Red;
                                break;
                            case "ComtMode[4]":
                                txtElectricalangleoffset.Foreground = Brushes.Red;
                                break;
                            case "ComtMode[3]":
                                txt_ForcetoZeroTime.Foreground = Brushes.Red;
                                break;
                            case "ComtMode[2]":
                                txt_ForcetoZeroPower.Foreground = Brushes.Red;
                                break;
                            case "DynBrakeOn":
                                Checkb_DynBrakeOn.Foreground = Brushes.Red;
                                break;
                            case "MechBreakType":
                                comboBoxMechBreakType.Foreground = Brushes.Red;
                                break;
                            // Both the raw box and its percent view are marked, since they show
                            // the same value.
                            case "BreakVoltH":
                                textBoxBreakVoltH.Foreground = Brushes.Red;
                                textBoxPercentBreakVoltH.Foreground = Brushes.Red;
                                break;
                            case "BreakTimer":
                                textBoxBreakTimer.Foreground = Brushes.Red;
                                break;
                            case "BreakVoltL":
                                textBoxBreakVoltL.Foreground = Brushes.Red;
                                textBoxPercentBreakVoltL.Foreground = Brushes.Red;
                                break;

                        }
                    }
                    )
                    );
                }
            }

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = true;
                IMG_Exit.IsEnabled = true;
            }
                )
            );

            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }
        //通信返回判断
        private void ServiceEndedEvent(Object sender, CommunicatorEventArgs e)
        {
            // Handles replies from the service object, and only a motor-on query (the sent text
            // contains MotorOn and no "=") leads to any action. The window is disabled, and if the
            // drive's reply contains a 0 or a 1, a new downloader writes every mapped control to
            // the axis. Its end runs DownloadEndedEventHandler, which re-enables the window. Any
            // other reply leaves the window disabled.
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    //防止断电重启出现意外
                    IsEnabled = false;
                    IMG_Exit.IsEnabled = false;
                }
                    )
                );

                DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
                dataControlsDownloader.DownloadingEndedEvent += new SimpleEvent(DownloadEndedEventHandler);
                dataControlsDownloader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

                // Uses the same fallback to axis A as StartUploadingData when no axis is set.
                String axis = Axis;
                if (axis == null || axis == "")
                {
                    axis = "A";
                }

                // Contains matches the digit anywhere in the reply, so "10" passes as well as "1".
                if ((e.MessageFromController).Contains("0") || (e.MessageFromController).Contains("1"))
                {
                    dataControlsDownloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }
            }
        }

        /// <summary>
        /// Marks an edited control in royal blue and blocks exit until the next upload or download
        /// ends. Key-ups of Tab and LeftShift are ignored, so moving focus between boxes does not
        /// mark them.
        /// </summary>
        private void TextBox_KeyUp(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.LeftShift) // 发生过滤点击Tab键或者LeftShift键的bug，属粗暴处理，但已解决
            {
                return;
            }

            Control textBox = sender as Control;
            if (textBox == null)
            {
                return;
            }

            textBox.Foreground = Brushes.RoyalBlue;

            m_IsCanExitTool = false;
        }
        /// <summary>
        /// 驱动器往cs里上传数据
        /// </summary>
        private void StartUploadingData()
        {
            // Resets the colour of the visible time box, disables the window until
            // UploadEndedEventHandler re-enables it, and starts the upload for Axis, or for A if
            // none is set. The mode box is set from m_FindElectricalangelmode right after the
            // upload is started.
            txt_ForcetoZeroTimetentimes.Foreground = Brushes.Black;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = false;
                IMG_Exit.IsEnabled = false;
            }
                    )
                );

            String axis = Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }

            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);

            com_FindElectricalangelmode.SelectedIndex = m_FindElectricalangelmode;
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ThisClose();
            // Clearing tdStatus after the close ends the polling thread, so no pending
            // autoTestingStatus flag is acted on afterwards.
            tdStatus = false;
        }
        /// <summary>
        /// 执行down 并判断
        /// </summary>
        private void StartDownloading()
        {
            // Only asks for the motor-on state. The actual write happens in ServiceEndedEvent when
            // the reply arrives, and is received by whichever service instance is current.
            m_MotionGeneralServices.GetMotorOn(Axis);
        }

        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Tells the user that a box holds text that is not a number of the kind it needs.
        /// </summary>
        private void ShowInputError()
        {
            if (!Parameter.comboboxStyle)
            {
                MessageBox.Show("输入有误，请重新输入", "提示");
            }
            else
            {
                MessageBox.Show("Input error, please re-enter", "Tips");
            }
        }

        /// <summary>
        /// Writes the drive value, a tenth of the visible box, to the hidden force-zero time box.
        /// Text that is not an integer (empty, or e.g. 12.5) shows the input-error message and
        /// gives false, so the caller stops before anything is sent.
        /// </summary>
        private bool SetForceToZeroTime()
        {
            int forceToZeroTime;
            if (!int.TryParse(txt_ForcetoZeroTimetentimes.Text, out forceToZeroTime))
            {
                ShowInputError();
                return false;
            }
            txt_ForcetoZeroTime.Text = (forceToZeroTime / 10).ToString();
            return true;
        }

        /// <summary>
        /// Converts both percent boxes back to raw values, sets the drive time from the visible
        /// box, then starts the motor-on query that leads to the download. Example: 50 percent
        /// gives 50 / 100 * 65535 = 32767.5, which is written into the raw box with its fractional
        /// part.
        /// </summary>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            Double Htests = 0;
            // A percent box that is empty or holds no number stops Apply after the message.
            if (!Double.TryParse(textBoxPercentBreakVoltH.Text, out Htests))
            {
                ShowInputError();
                return;
            }
            Htests = Double.Parse(Htests.ToString("f2"));
            Htests = Htests / 100 * 65535;
            textBoxBreakVoltH.Text = Htests.ToString();

            Double HLtests = 0;
            if (!Double.TryParse(textBoxPercentBreakVoltL.Text, out HLtests))
            {
                ShowInputError();
                return;
            }
            HLtests = Double.Parse(HLtests.ToString("f2"));
            HLtests = HLtests / 100 * 65535;
            textBoxBreakVoltL.Text = HLtests.ToString();

            // The visible box shows ten times the drive value. Integer division drops the
            // remainder, so 125 is sent as 12. The TextChanged mirror then rewrites the visible
            // box to 120. A visible box that is empty or holds no integer (e.g. 12.5) stops Apply
            // after the message, before anything is sent.
            if (!SetForceToZeroTime())
                return;
            txt_ForcetoZeroTimetentimes.Foreground = Brushes.Black;
            StartDownloading();

            // The warning appears after the query has already been sent. Nothing here stops the
            // send when enableStatus is set.
            if (Parameter.enableStatus)
            {
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.Forms.MessageBox.Show("CANCode22 描述：电机使能后，参数分配或功能调用无效", "提示", System.Windows.Forms.MessageBoxButtons.OK);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("CANCode22 ：After the motor is enabled, parameter allocation or function call is invalid", "提示", System.Windows.Forms.MessageBoxButtons.OK);
                }
            }

        }

        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            // A re-read overwrites any edits that have not been sent.
            StartUploadingData();
        }

        /// <summary>
        /// Starts one electrical-angle search. It sends the motor type index, pole pairs, time and
        /// power, then the judgment mode and the start command, each through a fresh service
        /// instance. It disables the three buttons while Progress_Timer polls TBOX_StatReg.
        /// Progress_Start ends early only if the status box is changed to the found text.
        /// </summary>
        private void btn_ForceZero_Click(object sender, RoutedEventArgs e)
        {
            // Time text that is not an integer stops here after the message, before anything is
            // sent or a button is disabled.
            if (!SetForceToZeroTime())
                return;
            txt_ForcetoZeroTimetentimes.Foreground = Brushes.Black;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);

            String motorType = com_MotorType.SelectedIndex.ToString();
            String polePairs = txt_PolePairs.Text;
            String forceTotZeroTime = txt_ForcetoZeroTime.Text;
            String forceToZeroPower = txt_ForcetoZeroPower.Text;
            m_MotionGeneralServices.IssuedMotorType("A", motorType);
            m_MotionGeneralServices.IssuedPolePrs("A", polePairs);
            m_MotionGeneralServices.IssuedComtMode3("A", forceTotZeroTime);
            m_MotionGeneralServices.IssuedComtMode2("A", forceToZeroPower);
            // The stored mode is put back into the box below, and again by Progress_Start and
            // WaitCommand_1 after the search.
            if (Parameter.forceOrder[2])
            {
                m_FindElectricalangelmode = 4;
            }
            else
            {
                m_FindElectricalangelmode = com_FindElectricalangelmode.SelectedIndex;
            }
            // Modes 0 and 4 to 8 are sent as selected, and any other index is sent as 0. While
            // forceOrder[2] is set, mode 4 is sent in place of modes 0 and 4 to 8.
            if (com_FindElectricalangelmode.SelectedIndex == 0 || com_FindElectricalangelmode.SelectedIndex == 4 || com_FindElectricalangelmode.SelectedIndex == 5 || com_FindElectricalangelmode.SelectedIndex == 6 || com_FindElectricalangelmode.SelectedIndex == 7 || com_FindElectricalangelmode.SelectedIndex == 8)
            {
                if (Parameter.forceOrder[2])
                {
                    m_MotionGeneralServices = new MotionGeneralServices();
                    m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                    m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                    m_MotionGeneralServices.ForceZerojudgment("A", "4");
                }
                else
                {
                    m_MotionGeneralServices = new MotionGeneralServices();
                    m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                    m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                    m_MotionGeneralServices.ForceZerojudgment("A", com_FindElectricalangelmode.SelectedIndex.ToString());
                }

            }
            else
            {
                m_MotionGeneralServices = new MotionGeneralServices();
                m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                m_MotionGeneralServices.ForceZerojudgment("A", "0");
            }

            // The start command always targets axis A, like the parameter sends above, whatever
            // Axis holds.
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.ForceZero("A");

            // Ticks run on this UI thread, so none can run before this handler returns and the
            // buttons are disabled.
            Progress_Timer.Start();

            com_FindElectricalangelmode.SelectedIndex = m_FindElectricalangelmode;
            btn_Apply.IsEnabled = false;
            btn_ForceZero.IsEnabled = false;
            btn_Read.IsEnabled = false;
            Prog_ForceZero.Visibility = Visibility.Visible;
            Prog_ForceZero.Value = 0;
            // Resets the status text to the not-found value, so Progress_Start waits either for
            // the found text or for the bar to reach 100.
            TBOX_StatReg.Text = "未找到电角度";

        }

        /// <summary>
        /// Each tick adds one to the bar. On the found text, or at 100 with the not-found text, it
        /// stops the timer, re-enables the buttons, re-uploads, hides the bar and opens a modal
        /// Process window. 2 s after that dialog closes, WaitCommand_1 restores and resends the
        /// mode. Example: with no found text, the 100th tick ends it, about 10 s after the start.
        /// Any other status text leaves the timer running.
        /// </summary>
        private void Progress_Start(object sender, EventArgs e)
        {
            Prog_ForceZero.Value++;
            if (TBOX_StatReg.Text == "找到电角度")
            {
                Prog_ForceZero.Value = 100;
                Progress_Timer.Stop();
                btn_Apply.IsEnabled = true;
                btn_ForceZero.IsEnabled = true;
                btn_Read.IsEnabled = true;
                StartUploadingData();
                Prog_ForceZero.Visibility = Visibility.Collapsed;

            }
            else if (Prog_ForceZero.Value == 100 && TBOX_StatReg.Text == "未找到电角度")
            {
                Progress_Timer.Stop();
                btn_Apply.IsEnabled = true;
                btn_ForceZero.IsEnabled = true;
                btn_Read.IsEnabled = true;
                StartUploadingData();
                Prog_ForceZero.Visibility = Visibility.Collapsed;
                com_FindElectricalangelmode.SelectedIndex = m_FindElectricalangelmode;

            }
            if (TBOX_StatReg.Text == "找到电角度" || (Prog_ForceZero.Value == 100 && TBOX_StatReg.Text == "未找到电角度"))
            {
                // Already on the UI thread, so Invoke runs the dialog at once. ShowDialog blocks
                // here, and timer11 is armed only after the dialog closes.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    Process processWindow = new Process();
                    processWindow.ShowDialog();

                    System.Timers.Timer timer11 = new System.Timers.Timer() { Interval = 2000 };
                    timer11.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_1);
                    timer11.Enabled = true;
                    timer11.AutoReset = false;
                }
                ));
            }

        }

        /// <summary>
        /// Mirrors the drive time into the visible box at ten times its value, so 12 becomes 120.
        /// Nothing happens while the window is closing or when the text is not an integer.
        /// </summary>
        private void txt_ForcetoZeroTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            int forceToZeroTime;
            if (m_ONOFF != "Close" && int.TryParse(txt_ForcetoZeroTime.Text, out forceToZeroTime))
            {
                txt_ForcetoZeroTimetentimes.Text = (forceToZeroTime * 10).ToString();
            }
        }

        /// <summary>
        /// Marks the changed combo box in royal blue. It then sets Parameter.zeroLock from the mode
        /// box, true for 6, 7 or 8 and false otherwise, whichever combo box changed. A box with
        /// exactly one item returns before either step.
        /// </summary>
        private void ComboBox_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            Control comboBox = sender as Control;
            if (comboBox == null)
            {
                return;
            }

            if ((comboBox is ComboBox) && ((ComboBox)comboBox).Items.Count == 1)
            {
                return;
            }

            comboBox.Foreground = Brushes.RoyalBlue;

            // While zeroLock is set, WaitCommand_1 does not show its save reminder.
            if (com_FindElectricalangelmode.SelectedIndex == 6 || com_FindElectricalangelmode.SelectedIndex == 7 || com_FindElectricalangelmode.SelectedIndex == 8)
            {
                Parameter.zeroLock = true;
            }
            else
            {
                Parameter.zeroLock = false;
            }
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            InitializeComponent();
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            m_IsCanExitTool = true;

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

            IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);

            m_IsConnected = false;

            m_ONOFF = null;
            Progress_Timer.Interval = TimeSpan.FromMilliseconds(100);
            Progress_Timer.Tick += new EventHandler(Progress_Start);

            closedStatus = false;
            //此处逻辑保留等待后续商业提出的需求
            if (Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C" && Parameter.Versions != "I" && Parameter.Versions != "a")
            {
                btn_ForceZero.IsEnabled = false;
            }
            if (Parameter.ForceZero)
            {
                btn_ForceZero.IsEnabled = true;
            }
            ComboBoxIni();
        }

        private void Window_Closing_1(Object sender, CancelEventArgs e)
        {
            // Stops the time-box mirror, tells RetrieveData this window is closing, and lets the
            // polling thread see that the close happened.
            m_ONOFF = "Close";
            RetrieveData.MottorConfigureClose();
            closedStatus = true;
        }

        /// <summary>
        /// Null or empty assignments are ignored, so the previous axis stays. Readers still fall
        /// back to A when no axis has ever been set.
        /// </summary>
        public String Axis
        {
            get
            {
                return m_Axis;
            }
            set
            {
                if (value == null || value == "")
                {
                    return;
                }

                m_Axis = value;
            }
        }
        /// <summary>
        /// 产品界面效果还原
        /// </summary>
        private void ButtonShield()
        {
            // For product 70 with Shield set and Versions other than a, disables every edit box,
            // drop-down and check box, plus Apply and Read. Force Zero and the brake buttons keep
            // their state.
            if (Parameter.ProductNumber == "70" && Parameter.Shield && (Parameter.Versions != "a"))
            {
                txt_PolePairs.IsEnabled = false;
                txtElectricalangleoffset.IsEnabled = false;
                txt_ForcetoZeroTimetentimes.IsEnabled = false;
                txt_ForcetoZeroPower.IsEnabled = false;
                txt_RateTorque.IsEnabled = false;
                TBOX_StatReg.IsEnabled = false;
                textBoxPercentBreakVoltH.IsEnabled = false;
                textBoxBreakTimer.IsEnabled = false;
                textBoxPercentBreakVoltL.IsEnabled = false;
                com_MotorType.IsEnabled = false;
                com_FindElectricalangelmode.IsEnabled = false;
                comboBoxMechBreakType.IsEnabled = false;
                btn_Apply.IsEnabled = false;
                btn_Read.IsEnabled = false;
                Checkb_DynBrakeOn.IsEnabled = false;

            }
        }

        /// <summary>
        /// Undoes the first change of an edit when the whole text then fails to parse as a Double,
        /// and puts the caret back at the offset of that change. Example: typing x after 12 gives
        /// 12x, so the x is removed. A lone "-" is removed too, since it does not parse. Deletions
        /// are never undone, so a box can become empty.
        /// </summary>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tBox = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            int count1 = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(tBox.Text, out num))
                {
                    tBox.Text = tBox.Text.Remove(count1, change[0].AddedLength);
                    tBox.Select(count1, 0);
                }
            }

        }

        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks typed text that holds any character other than digits, "." or "-". Pasted
            // text does not raise this event.
            Regex regex = new Regex("[^0-9.-]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        #region 抱闸按钮
        /// <summary>
        /// Releases the brake on Axis only after the user confirms the warning. It uses the current
        /// service instance without replacing it.
        /// </summary>
        private void btn_ReleaseBreak_Click(object sender, RoutedEventArgs e)
        {
            string msg = "";
            string msg2 = "";
            if (!Parameter.comboboxStyle)
            {
                msg = "提示";
                msg2 = "请确保负载已卸下或手扶负载后再点击确定释放刹车，以免造成负载掉落！";
            }
            else
            {
                msg = "Tip";
                msg2 = "Please ensure the load is either unloaded or manually secured before clicking OK to release the brake.";
            }
            if (MessageBox.Show(msg2, msg, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
            {
                m_MotionGeneralServices.ReleaseBreak(Axis);
            }

        }

        /// <summary>
        /// Sends MotorOff to axis A through a fresh service instance, with no confirmation.
        /// </summary>
        private void btn_UseBreak_Click(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.MotorOff("A");
        }

        #endregion
        /// <summary>
        /// Same sequence as btn_ForceZero_Click but without the forceOrder check. Modes 0, 4 and 5
        /// are sent as selected and every other mode as 0, so modes 6 to 8 go out as 0 here.
        /// WaitCommand_2 calls it.
        /// </summary>
        private void ForceToZero()
        {
            // Time text that is not an integer stops here after the message, before anything is
            // sent or a button is disabled.
            if (!SetForceToZeroTime())
                return;
            txt_ForcetoZeroTimetentimes.Foreground = Brushes.Black;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);

            String motorType = com_MotorType.SelectedIndex.ToString();
            String polePairs = txt_PolePairs.Text;
            String forceTotZeroTime = txt_ForcetoZeroTime.Text;
            String forceToZeroPower = txt_ForcetoZeroPower.Text;

            m_MotionGeneralServices.IssuedMotorType("A", motorType);
            m_MotionGeneralServices.IssuedPolePrs("A", polePairs);
            m_MotionGeneralServices.IssuedComtMode3("A", forceTotZeroTime);
            m_MotionGeneralServices.IssuedComtMode2("A", forceToZeroPower);
            m_FindElectricalangelmode = com_FindElectricalangelmode.SelectedIndex;
            if (com_FindElectricalangelmode.SelectedIndex != 0 && com_FindElectricalangelmode.SelectedIndex != 4 && com_FindElectricalangelmode.SelectedIndex != 5)
            {
                m_MotionGeneralServices = new MotionGeneralServices();
                m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                m_MotionGeneralServices.ForceZerojudgment("A", "0");
            }
            else
            {
                m_MotionGeneralServices = new MotionGeneralServices();
                m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                m_MotionGeneralServices.ForceZerojudgment("A", com_FindElectricalangelmode.SelectedIndex.ToString());
            }

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.ForceZero("A");


            Progress_Timer.Start();

            com_FindElectricalangelmode.SelectedIndex = m_FindElectricalangelmode;
            btn_Apply.IsEnabled = false;
            btn_ForceZero.IsEnabled = false;
            btn_Read.IsEnabled = false;
            Prog_ForceZero.Visibility = Visibility.Visible;
            Prog_ForceZero.Value = 0;
            TBOX_StatReg.Text = "未找到电角度";


        }

        /// <summary>
        /// Runs on a timer thread 2 s after the result dialog closes. It restores the stored mode,
        /// sends it again as the judgment mode for Axis, and reminds the user to save unless
        /// zeroLock or showStyle is set or operationSetp is 5, 6 or 7.
        /// </summary>
        private void WaitCommand_1(Object sender, System.Timers.ElapsedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                com_FindElectricalangelmode.SelectedIndex = m_FindElectricalangelmode;
                m_MotionGeneralServices.ForceZerojudgment(Axis, (m_FindElectricalangelmode).ToString());
                if (!Parameter.zeroLock && !Parameter.showStyle && Parameter.operationSetp != 5 && Parameter.operationSetp != 6 && Parameter.operationSetp != 7)
                {
                    if (!Parameter.comboboxStyle)
                    {
                        MessageBox.Show("请点击“保存”按钮，否则断电重启后电角度将丢失！", "提示");
                    }
                    else
                    {
                        MessageBox.Show("Please click save button, otherwise the electric Angle will be lost after power failure and restart！", "Tips");
                    }

                }

            }
            ));
        }

        private void WaitCommand_2(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // count[1] is 1 on the first tick. The increment after Invoke makes the next tick take
            // this stop branch, which also clears autoOsciSet[1].
            if (count[1] > 1)
            {
                timer2.Enabled = false;
                Parameter.autoOsciSet[1] = false;
                return;
            }

            Dispatcher.Invoke(new Action(() =>
            {

                com_FindElectricalangelmode.SelectedIndex = 4;
                ForceToZero();
            }
            ));
            count[1]++;
        }

        private void WaitCommand_3(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // Same act-once-then-stop pattern on count[2]. The stop branch clears autoOsciSet[6].
            if (count[2] > 1)
            {
                timer3.Enabled = false;
                Parameter.autoOsciSet[6] = false;
                return;
            }

            Dispatcher.Invoke(new Action(() =>
            {
                comboBoxMechBreakType.SelectedIndex = 1;
                textBoxBreakTimer.Text = "1000";
                textBoxBreakVoltL.Text = "0";
                StartDownloading();
            }
            ));
            count[2]++;
        }

        private void WaitCommand_4(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // Same pattern on count[3]. The stop branch leaves the autoOsciSet flags untouched.
            if (count[3] > 1)
            {
                timer4.Enabled = false;
                return;
            }

            Dispatcher.Invoke(new Action(() =>
            {
                Parameter.autoOsciSet[1] = false;
                com_FindElectricalangelmode.SelectedIndex = 2;
                StartDownloading();
            }
            ));
            count[3]++;
        }

        private void btn_SaveForTest_Click(object sender, RoutedEventArgs e)
        {
            // Sends the force-zero save and then the general save, both to Axis through the
            // current service instance.
            m_MotionGeneralServices.ForceZeroSave(Axis);
            m_MotionGeneralServices.Save(Axis);
        }
        /// <summary>
        /// 将按钮置于画布中其他元素之上
        /// </summary>
        /// <param name="element"></param>
        public static void BringToFront(Button element)
        {
            if (element == null)
                return;

            var canvas = element.Parent as Canvas;
            if (canvas == null)
                return;

            // Takes the highest ZIndex among the canvas's other children and puts the button one
            // above it. Max throws when the button is the only child.
            int maxIndex = canvas.Children.OfType<UIElement>().Where(x => x != element).Select(x => Panel.GetZIndex(x)).Max();
            Panel.SetZIndex(element, maxIndex + 1);
        }
        /// <summary>
        /// 最小化窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        //强制零位连续测试
        private void zero()
        {
            // Time text that is not an integer stops here after the message, before anything is
            // sent or a button is disabled.
            if (!SetForceToZeroTime())
                return;
            // Same sequence as ForceToZero, with modes 6 to 8 sent as 0. WaitCommand_6 calls it
            // after setting osiAutoStatus[0].
            txt_ForcetoZeroTimetentimes.Foreground = Brushes.Black;
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);

            String motorType = com_MotorType.SelectedIndex.ToString();
            String polePairs = txt_PolePairs.Text;
            String forceTotZeroTime = txt_ForcetoZeroTime.Text;
            String forceToZeroPower = txt_ForcetoZeroPower.Text;

            m_MotionGeneralServices.IssuedMotorType("A", motorType);
            m_MotionGeneralServices.IssuedPolePrs("A", polePairs);
            m_MotionGeneralServices.IssuedComtMode3("A", forceTotZeroTime);
            m_MotionGeneralServices.IssuedComtMode2("A", forceToZeroPower);
            m_FindElectricalangelmode = com_FindElectricalangelmode.SelectedIndex;
            if (com_FindElectricalangelmode.SelectedIndex != 0 && com_FindElectricalangelmode.SelectedIndex != 4 && com_FindElectricalangelmode.SelectedIndex != 5)
            {
                m_MotionGeneralServices = new MotionGeneralServices();
                m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                m_MotionGeneralServices.ForceZerojudgment("A", "0");
            }
            else
            {
                m_MotionGeneralServices = new MotionGeneralServices();
                m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                m_MotionGeneralServices.ForceZerojudgment("A", com_FindElectricalangelmode.SelectedIndex.ToString());
            }

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.ForceZero("A");


            Progress_Timer.Start();

            com_FindElectricalangelmode.SelectedIndex = m_FindElectricalangelmode;
            btn_Apply.IsEnabled = false;
            btn_ForceZero.IsEnabled = false;
            btn_Read.IsEnabled = false;
            Prog_ForceZero.Visibility = Visibility.Visible;
            Prog_ForceZero.Value = 0;
            TBOX_StatReg.Text = "未找到电角度";
        }

        private void WaitCommand_6(Object sender, System.Timers.ElapsedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                Parameter.osiAutoStatus[0] = true;
                zero();
            }
            ));
        }

        /// <summary>
        /// Clears forceOrder[2] and closes the window, like the second step of the oscilloscope run
        /// in Connect.
        /// </summary>
        private void WaitCommand_61(Object sender, System.Timers.ElapsedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                Parameter.forceOrder[2] = false;
                autoClosed();
            }
            ));
        }

        private void WaitCommand_7(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // Saves on the tick where count[6] is 1 and counts on. The next tick disables timer7
            // and resets the count to 0.
            if (count[6] > 1)
            {
                timer7.Enabled = false;
                count[6] = 0;
            }
            if (count[6] == 1)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    m_MotionGeneralServices.Save(m_Axis);

                }));
                count[6] = count[6] + 1;
            }

        }
        /// <summary>
        /// Marshals the close onto the UI thread and waits for it, so timer and polling threads can
        /// call it. m_IsConnected is cleared before Close.
        /// </summary>
        private void autoClosed()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {

                m_IsConnected = false;

                Close();
            }
            ));
        }
        /// <summary>
        /// Runs the search on the UI thread, then arms WaitCommand_4001 from this timer thread to
        /// fire 2 s later.
        /// </summary>
        private void WaitCommand_4000(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                btn_ForceZero_Click(null, null);
            }));
            System.Timers.Timer timer41 = new System.Timers.Timer() { Interval = 2000 };
            timer41.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_4001);
            timer41.AutoReset = false;
            timer41.Enabled = true;
            timer41.Start();
        }
        private void WaitCommand_4001(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // windowStatus is cleared before writeConfig reads it, so the cleared value replaces
            // the file's contents. WaitCommand_4002 is armed for 6 s later.
            Parameter.windowStatus = "";
            writeConfig();
            System.Timers.Timer timer421 = new System.Timers.Timer() { Interval = 6000 };
            timer421.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_4002);
            timer421.AutoReset = false;
            timer421.Enabled = true;
            timer421.Start();
        }
        private void WaitCommand_4002(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // Sets the flag that the polling thread in Connect turns into a close followed by
            // autoTestingStatus[21].
            Parameter.autoTestingStatus[20] = true;
        }

        private void WaitCommand_500(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // Mode 6 is chosen only for the external-encoder calibration step. Otherwise the
                // box keeps its current mode.
                if (Parameter.setpMark == "外编码器校准")
                {
                    com_FindElectricalangelmode.SelectedIndex = 6;
                }
            }));

            // Armed after the Invoke returns, so mode 6 is already in the box when WaitCommand_501
            // starts the search.
            System.Timers.Timer timer501 = new System.Timers.Timer() { Interval = 1000 };
            timer501.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_501);
            timer501.AutoReset = false;
            timer501.Enabled = true;
            timer501.Start();
        }
        private void WaitCommand_501(Object sender, System.Timers.ElapsedEventArgs e)
        {
            //无提示参数保存 但会修改电角度偏移
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                btn_ForceZero_Click(null, null);
            }));

            // MessageBox.Show blocks this timer thread, so the 12 s close timer below starts only
            // after the tip is dismissed.
            if (!Parameter.comboboxStyle)
            {
                MessageBox.Show(Parameter.setpTips, "提示");
            }
            else
            {
                MessageBox.Show(Parameter.setpTips, "Tips");
            }
            if (Parameter.setpMark == "外编码器校准")
            {
                System.Timers.Timer timer52 = new System.Timers.Timer() { Interval = 12000 };
                timer52.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_502);
                timer52.AutoReset = false;
                timer52.Enabled = true;
                timer52.Start();
            }
        }
        private void WaitCommand_502(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                autoClosed();
            }));

        }

        /// <summary>
        /// Saves axis A, then closes the window after 2 s, and after 3 s sets encoderAdjust[1] and
        /// opens the test-motion window. Both timers start together, so the open comes about 1 s
        /// after the close.
        /// </summary>
        private void WaitCommand_503(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                //电角度偏移保存
                m_MotionGeneralServices.Save("A");
            }
            ));

            System.Timers.Timer timer52 = new System.Timers.Timer() { Interval = 2000 };
            timer52.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_502);
            timer52.AutoReset = false;
            timer52.Enabled = true;
            timer52.Start();
            System.Timers.Timer timer53 = new System.Timers.Timer() { Interval = 3000 };
            timer53.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_504);
            timer53.AutoReset = false;
            timer53.Enabled = true;
            timer53.Start();
        }
        private void WaitCommand_504(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                Parameter.encoderAdjust[1] = true;
                OpenTestMotion();
            }));
        }
        private void WaitCommand_505(Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                btn_ForceZero_Click(null, null);
            }));
        }

        /// <summary>
        /// Shows the shared test-motion window from RetrieveData. When its marker is "Close" or
        /// "first", the window is shown, connected and given axis A, and in the "Close" case it is
        /// fetched a second time first. Otherwise it is only hidden and shown again.
        /// </summary>
        public void OpenTestMotion()
        {
            TestMotion testmottor = RetrieveData.GetTestMotion();
            if (testmottor.m_ONOFF == "Close")
            {
                testmottor = RetrieveData.GetTestMotion();
                testmottor.Show();
                testmottor.Connect();
                testmottor.Axis = "A";
            }
            else if (testmottor.m_ONOFF == "first")
            {
                testmottor.Show();
                testmottor.Connect();
                testmottor.Axis = "A";
            }
            else
            {
                testmottor.Hide();
                testmottor.Show();
            }
        }
        private void writeConfig()
        {
            string Status = Parameter.windowStatus;
            // A StreamWriter without an append flag replaces the file at autoTestingPath with the
            // status text.
            using (StreamWriter sw = new StreamWriter(Parameter.autoTestingPath))
            {
                sw.Write(Status);
            }
        }
        /// <summary>
        /// Item order defines the indexes. The motor type and mode values sent to the drive, and
        /// the checks for modes 0 and 4 to 8, use SelectedIndex, so both language lists keep the
        /// same order.
        /// </summary>
        private void ComboBoxIni()
        {
            if (!Parameter.comboboxStyle)
            {
                List<String> dataType = new List<String>();
                dataType.Clear();
                dataType.Add("无效选项");
                dataType.Add("DC直流电机");
                dataType.Add("音圈电机");
                dataType.Add("直驱电机");
                dataType.Add("三相永磁同步电机");
                com_MotorType.ItemsSource = dataType;

                List<String> dataType1 = new List<String>();
                dataType1.Clear();
                dataType1.Add("强制跳零");
                dataType1.Add("无效");
                dataType1.Add("使用绝对位置");//绝对位置
                dataType1.Add("使用霍尔传感器");
                dataType1.Add("强制跳零并正转一电角度周期");
                dataType1.Add("强制微幅摆动");
                dataType1.Add("跳零并以速度1正转");
                dataType1.Add("跳零并以速度2正转");
                dataType1.Add("跳零并正转");
                com_FindElectricalangelmode.ItemsSource = dataType1;

                List<String> dataType2 = new List<String>();
                dataType2.Clear();
                dataType2.Add("不使用");
                dataType2.Add("电磁摩擦式");
                dataType2.Add("电磁顶针式");
                comboBoxMechBreakType.ItemsSource = dataType2;
            }
            else
            {
                List<String> dataType = new List<String>();
                dataType.Clear();
                dataType.Add("Invalid");
                dataType.Add("DC Motor");
                dataType.Add("VC Motor");
                dataType.Add("DD Motor");
                dataType.Add("Three Phase PMSM");
                com_MotorType.ItemsSource = dataType;

                List<String> dataType1 = new List<String>();
                dataType1.Clear();
                dataType1.Add("Force Jump To Zero");
                dataType1.Add("Invalid");
                dataType1.Add("Abs Position");//绝对位置
                dataType1.Add("Hall Sensor");
                dataType1.Add("Force Jump To Zero And Corotation One Electrical Angle Period");
                dataType1.Add("Force Slight Swing");
                dataType1.Add("Jump To Zero And Corotation At Speed1");
                dataType1.Add("Jump To Zero And Corotation At Speed2");
                dataType1.Add("Jump To Zero And Corotation");
                com_FindElectricalangelmode.ItemsSource = dataType1;

                List<String> dataType2 = new List<String>();
                dataType2.Clear();
                dataType2.Add("None");
                dataType2.Add("Electromagnetic Brake(Friction)");
                dataType2.Add("Electromagnetic Brake(Thimble)");
                comboBoxMechBreakType.ItemsSource = dataType2;
            }

        }

        private void txtElectricalangleoffset_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Toggles forceOrder[2], which btn_ForceZero_Click reads when choosing the mode to
            // send.
            if (Parameter.forceOrder[2])
            {
                Parameter.forceOrder[2] = false;
            }
            else
            {
                Parameter.forceOrder[2] = true;
            }
        }
    }
}
