/*
 * A WPF window that shows a fixed set of controller parameters in text boxes and manages the
 * lifetime of the tests run from it. Connect checks that a current connection exists. It then has
 * Readfun build the shared command list and command-to-control map and start an upload that fills
 * the boxes. A background loop then copies error and status values from Parameter into the window
 * every second. A "MotorOn" query reply starts a download of the boxes to the controller. When
 * that download ends, a fresh upload reads the values back. Closing the window aborts any worker
 * thread flagged in btnTag and restores saved parameter sets from XML. When a TestItem flag is
 * set, the close is deferred through a one-second timer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using System.Threading;
using System.Windows.Media;
using System.IO;
using OscilloscopeLibrary;
using System.Net.Http;
using LanleRia;
using VelraZo;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using BelviVo;
using PriveVel;
using System.IO.Ports;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace CyleZo
{
    /// <summary>
    /// FixPage.xaml 的交互逻辑
    /// </summary>
    public partial class FixPage : Window
    {
        private int times = 0;
        private int Rec1 = 0;
        private int Rec2 = 0;
        /// <summary>
        /// Gate for the save confirmation: 0 lets SaveTimer_Start arm the five-second timer, 1
        /// blocks it until WaitCommand_6066 resets the value two seconds after the message.
        /// </summary>
        private int lockNum1 = 0;
        /// <summary>
        /// Keeps the one-second polling loop started in Connect alive; Disconnect and the close
        /// handler set it false, which ends that loop on its next pass.
        /// </summary>
        private bool Istrue = false;
        private bool Step6 = false;
        private bool fixpage_speed = false;
        private bool running;
        private List<int> m_list1 = new List<int>();
        private List<int> m_list2 = new List<int>();

        /// <summary>
        /// Goes false as soon as a text box is edited and back to true after an upload, download,
        /// error or disconnect, so it tracks whether on-screen values may differ from the
        /// controller.
        /// </summary>
        private bool m_IsCanExitTool;
        private bool m_IsConnected;
        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Built only in Readfun, so this list and the map below are null until Connect has
        /// succeeded; StartUploadingData, the downloader and Disconnect all pass them on as they
        /// are.
        /// </summary>
        private List<string> m_CommandsList;
        /// <summary>
        /// Pairs each command string with the text box that shows its value; the uploader,
        /// downloader and DataControlsClear all work from this one map.
        /// </summary>
        private Dictionary<string, Control> m_CommandStringToControl;
        private Dictionary<string, string> m_CommandStringToString;
        private List<string> m_MessagesList;
        private CommandListSender m_CommandListSender;
        public bool m_IsClose;
        private int setpNum;
        /// <summary>
        /// Each of these threads is paired with one btnTag flag, and the close handler aborts a
        /// thread only when its flag is set.
        /// </summary>
        private Thread fileThread;
        private Thread fileThread2;
        private Thread fileThread3;
        private Thread fileThread4;
        public int interval;
        public bool mst;
        public int defoffmotor;
        /// <summary>
        /// Set in the constructor, so the most recently created window is the one reachable through
        /// this static.
        /// </summary>
        public static FixPage instance;
        private int exeNum;
        private bool in_seventh_test;

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Stopped in WaitCommand_6000 once the save confirmation is shown.
        /// </summary>
        private DispatcherTimer Save_Timer = new DispatcherTimer();
        /// <summary>
        /// Index 0 makes a deferred close restore "关节校准参数恢复", and index 1 makes it restore
        /// "刹车临界值测试恢复参数"; only the first set flag is handled, and it is cleared before its timer
        /// starts.
        /// </summary>
        private bool[] TestItem = new bool[2];
        private List<Control> Tboxlist = new List<Control>();
        private string reportPath = "";
        /// <summary>
        /// Flags 0, 1 and 2 match fileThread, fileThread2 and fileThread3 in the close handler.
        /// </summary>
        private bool[] btnTag = new bool[3];
        private bool[] lockInfoS = new bool[4];
        private string User = "";
        private string DeviceType = "";
        private string eRobType = "";
        private string Reduction = "";
        /// <summary>
        /// Path of the XML file that GetXMLKV reads restore sections from, and that DeryptOrder2 is
        /// applied to first for most values of Parameter.Versions.
        /// </summary>
        private string s_path = "";
        private string original_maxvel = "";
        private string standard_maxvel = "262144";
        /// <summary>
        /// String-to-string lookup tables filled once in the constructor.
        /// </summary>
        private Dictionary<string, string> m_Dictionary = new Dictionary<string, string>();
        private Dictionary<string, string> s_Dictionary = new Dictionary<string, string>();
        private Dictionary<string, string> A_Dictionary = new Dictionary<string, string>();
        /// <summary>
        /// Field initializers run before the constructor body, so the oscilloscope is obtained
        /// before InitializeComponent.
        /// </summary>
        private Oscilloscope m_Oscilloscope = RetrieveData.Openosci();
        private bool controls_isEnabled = true;

        
        /// <summary>
        /// Subscribes the uploader and service events and then leaves the window disabled; only
        /// Connect, or an upload or download ending, enables it again.
        /// </summary>
        public FixPage()
        {
            InitializeComponent();
            m_IsCanExitTool = true;//加这个判断是为了防止程序运行期间弹出框

            m_DataControlsUploader = new DataControlsUploader();
            // Readfun later replaces this uploader with a new instance and subscribes again, so
            // the instance created here is only used until Connect has run.
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

            //先设为不能用，建立连接后再设置可用
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            // ServiceEndedEvent is what turns a "MotorOn" reply into a parameter download.
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_IsConnected = false;

            m_IsClose = false;
            // Reset so that a previous mode setting does not carry into this window.
            instance = this;

            Parameter.modeAdjust2 = false;

            // Keys are added with Add, so the constructor would throw if a key appeared twice.
            m_Dictionary.Add("2ndMotor", "5");
            m_Dictionary.Add("3ndMotor", "8");
            s_Dictionary.Add("70", "13762");
            s_Dictionary.Add("80", "13762");
            s_Dictionary.Add("90", "26214");
            s_Dictionary.Add("110", "26214");
            s_Dictionary.Add("142", "22281");
            s_Dictionary.Add("70F", "13762");
            s_Dictionary.Add("170", "22281");

            A_Dictionary.Add("50reducer", "51");
            A_Dictionary.Add("80reducer", "81");
            A_Dictionary.Add("100reducer", "101");
            A_Dictionary.Add("120reducer", "121");

            // Eight boxes, txt_100 through txt_107, stored in that order so that list index 0 is
            // txt_100.
            Tboxlist.Clear();
            Tboxlist.Add(txt_100);
            Tboxlist.Add(txt_101);
            Tboxlist.Add(txt_102);
            Tboxlist.Add(txt_103);
            Tboxlist.Add(txt_104);
            Tboxlist.Add(txt_105);
            Tboxlist.Add(txt_106);
            Tboxlist.Add(txt_107);

            // The field is static, so each new window replaces the shared instance.
            m_ParametersView = new ParametersView();
        }
        private static ParametersView m_ParametersView;//辅助参数界面
        private MotionGeneralServices m_MotionGeneralServices;

        private string m_Axis;
        /// <summary>
        /// Callers treat a null or empty Axis as "A" before they issue commands.
        /// </summary>
        public string Axis
        {
            get
            {
                return m_Axis;
            }
            set
            {
                m_Axis = value;
            }
        }


        /// <summary>
        /// Acts only on replies to a plain "MotorOn" query. A message holding "=" is an assignment
        /// and is ignored.
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                //连接后，disable界面，防止进行其他界面操作
                this.Dispatcher.Invoke(
                            System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
                            {
                                this.IsEnabled = false;
                                IMG_Exit.IsEnabled = false;
                            }));
                DataControlsDownloader downloader = new DataControlsDownloader();
                downloader.DownloadingEndedEvent += new SimpleEvent(DownloadEndedEventHandler);
                downloader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

                string axis = Axis;
                if (axis == null || axis == "")
                {
                    axis = "A";
                }

                // Either reply value starts the same download. A reply containing neither "0" nor
                // "1" starts nothing, and the window stays disabled.
                if (e.MessageFromController.Contains("0"))
                {
                    downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }

                else if (e.MessageFromController.Contains("1"))
                {
                    downloader.StartDownloading(m_CommandsList, m_CommandStringToControl, axis);
                }
            }
        }
        /// <summary>
        /// After a download the window is enabled and an upload starts at once. That upload
        /// disables the window again until UploadEndedEventHandler runs, so the boxes finish
        /// showing the values read back from the controller.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
                        {
                            this.IsEnabled = true;
                            IMG_Exit.IsEnabled = true;
                            StartUploadingData();
                        }));

            // Set after the Invoke returns; Invoke waits for the UI work, so the flag changes only
            // after the upload has been started.
            m_IsCanExitTool = true;

            if (DownloadEndedEvent != null)
            {
                DownloadEndedEvent(sender, e);
            }
        }
        /// <summary>
        /// Raised by the uploader; it re-enables the window, marks the values as in sync, and
        /// passes a new empty argument to listeners rather than the uploader's own.
        /// </summary>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
                        {
                            this.IsEnabled = true;
                            IMG_Exit.IsEnabled = true;
                        }));

            m_IsCanExitTool = true;

            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(this, new FenreRelSimpleEventArgs());
            }
        }
        /// <summary>
        /// Marks a box as edited by colouring it RoyalBlue, and records that the window now holds
        /// unsent changes.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Tab and left Shift only move focus, so they must not mark the box as edited.
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }

            Control control = sender as Control;
            if (control == null)
            {
                return;
            }

            control.Foreground = Brushes.RoyalBlue;
            m_IsCanExitTool = false;
        }
        /// <summary>
        /// Shared error handler for the uploader, the downloader and the motion services; it
        /// re-enables the window so the user is not left locked out.
        /// </summary>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                // A move error whose message has no "=" returns here, before the window is
                // re-enabled and before ErrorEvent is raised.
                int index = e.Message.IndexOf("=");
                if (index < 0)
                {
                    return;
                }

                string command = e.Message.Substring(1, index - 1);
                this.Dispatcher.Invoke(
                            System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
                            {
                            }));
            }

            // Invoke is used because errors may be raised off the UI thread.
            this.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
                        {
                            this.IsEnabled = true;
                            IMG_Exit.IsEnabled = true;
                        }));

            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// Calling again while connected does nothing. With no current connection the method
        /// returns with the window disabled and m_IsConnected false, so a later call tries again.
        /// </summary>
        public void Connect()
        {
            if (m_IsConnected)
                return;
            // Set before the connection check, so it is already true even when the method returns
            // early.
            Istrue = true;
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;

            if (LanleRia.FenreRelConnHandlerList.Instance.
                  GetConnection(LanleRia.FenreRelConnHandlerList.Instance.
                                          CurrentConnectionIndex) == null)
            {
                return;
            }

            this.IsEnabled = true;
            IMG_Exit.IsEnabled = true;
            m_IsConnected = true;

            // Readfun must run before the polling thread starts and before any download, because
            // it creates the command list and map they use.
            Readfun();

            // Once a second this loop copies Parameter.errCodeG and Parameter.drPageList[20] into
            // the window, and it runs nextFun when another part of the program sets
            // Parameter.nextFunTriger.
            Thread th = new Thread(() =>
            {
                while (Istrue)
                {
                    Thread.Sleep(1000);
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        txt_Errcode.Text = Parameter.errCodeG;
                        TargetStat = Parameter.drPageList[20];
                        if (Parameter.nextFunTriger)
                        {
                            // The trigger is cleared before nextFun runs, so one setting of the
                            // trigger gives exactly one call.
                            Parameter.nextFunTriger = false;
                            nextFun();
                        }
                    }));
                }

            });
            // A background thread does not keep the process running after the windows close.
            th.IsBackground = true;
            th.Start();
        }

        /// <summary>
        /// Builds the seventeen-command parameter list and its text-box map, then uploads them for
        /// axis "A" whatever Axis holds.
        /// </summary>
        private void Readfun()
        {
            InitCommandListPara(out m_CommandsList);
            InitCommandStringToControlPara(out m_CommandStringToControl);

            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, "A");
        }
        /// <summary>
        /// Clears the boxes, marks the window disconnected and stops the polling loop. If a test
        /// flag is set it turns the motor off and closes only after the one-second restore timer;
        /// otherwise it closes at once.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            // Uses m_CommandsList and m_CommandStringToControl, so it depends on Readfun having
            // run.
            DataControlsClear controlsAll = new DataControlsClear();
            controlsAll.StartClear(m_CommandsList, m_CommandStringToControl);

            m_IsCanExitTool = true;//退出工具标志
            this.IsEnabled = false;
            IMG_Exit.IsEnabled = false;
            m_IsConnected = false;
            m_DataControlsUploader.Disconnect();

            Istrue = false;

            if (TestItem[0])
            {
                TestItem[0] = false;
                m_MotionGeneralServices.MotorOff("A");
                // One-shot timer (AutoReset false): WaitCommand_12022 runs once, about a second
                // after MotorOff, on a timer thread.
                System.Timers.Timer time = new System.Timers.Timer(1000);
                time.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_12022);
                time.AutoReset = false;
                time.Enabled = true;
                time.Start();
            }
            else if (TestItem[1])
            {
                TestItem[1] = false;
                m_MotionGeneralServices.MotorOff("A");
                System.Timers.Timer time = new System.Timers.Timer(1000);
                time.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_12023);
                time.AutoReset = false;
                time.Enabled = true;
                time.Start();
            }
            else
            {
                // The immediate close path, also taken when no test flag is set.
                Close();
                if (Parameter.IsEnableToSave == false)
                    Parameter.IsEnableToSave = true;
                // m_ONOFF becomes "Close" here and in every other close path.
                m_ONOFF = "Close";
                RetrieveData.FixPageClose();
                m_IsClose = true;
            }
        }


        /// <summary>
        /// 下载主界面的主要数据
        /// </summary>
        private void StartUploadingData()//Read
        {
            // Disables the window until UploadEndedEventHandler or ErrorEventHandler re-enables
            // it, then reads every mapped command for the current axis into its box.
            this.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Normal, (System.Action)(() =>
                        {
                            this.IsEnabled = false;
                            IMG_Exit.IsEnabled = false;
                        }));

            string axis = Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }
        /// <summary>
        /// Builds a smaller list holding only "Speed" and "GearRatio"; InitCommandStringToControl
        /// maps the same two names.
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();


            RetrieveData.CommandsListVision("Speed", commandsList);
            RetrieveData.CommandsListVision("GearRatio", commandsList);
        }
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();

            RetrieveData.CommandsDictVision("Speed", TBOX_P8, commandStringToControl);
            RetrieveData.CommandsDictVision("GearRatio", TBOX_P3, commandStringToControl);
        }

        /// <summary>
        /// The order here matches the order of the map below; each name added here also needs a box
        /// in InitCommandStringToControlPara.
        /// </summary>
        private void InitCommandListPara(out List<string> commandsList)
        {
            commandsList = new List<string>();


            RetrieveData.CommandsListVision("Accel", commandsList);
            RetrieveData.CommandsListVision("Decel", commandsList);
            RetrieveData.CommandsListVision("Speed", commandsList);
            RetrieveData.CommandsListVision("RptWait", commandsList);
            RetrieveData.CommandsListVision("MaxVelErr", commandsList);
            RetrieveData.CommandsListVision("EmrgDec", commandsList);
            RetrieveData.CommandsListVision("MaxVel", commandsList);
            RetrieveData.CommandsListVision("PosGain[1]", commandsList);
            RetrieveData.CommandsListVision("BreakTimer", commandsList);
            RetrieveData.CommandsListVision("DualLoopOn", commandsList);
            RetrieveData.CommandsListVision("CustomArray[1]", commandsList);   //辅助参数
            RetrieveData.CommandsListVision("CustomArray[2]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[3]", commandsList);   //增益测试
            RetrieveData.CommandsListVision("GearRatio", commandsList);
            RetrieveData.CommandsListVision("CustomArray[4]", commandsList);
            RetrieveData.CommandsListVision("CustomArray[5]", commandsList);
            RetrieveData.CommandsListVision("PolePrs", commandsList);          //预紧电流设置
        }
        /// <summary>
        /// Each command shown in the window has exactly one box. "GearRatio" goes to TBOX_P3, whose
        /// change handler copies its text into Parameter.delayTime.
        /// </summary>
        private void InitCommandStringToControlPara(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();

            RetrieveData.CommandsDictVision("Accel", txt_1, commandStringToControl);
            RetrieveData.CommandsDictVision("Decel", txt_2, commandStringToControl);
            RetrieveData.CommandsDictVision("Speed", txt_3, commandStringToControl);
            RetrieveData.CommandsDictVision("RptWait", txt_4, commandStringToControl);
            RetrieveData.CommandsDictVision("MaxVelErr", txt_5, commandStringToControl);
            RetrieveData.CommandsDictVision("EmrgDec", txt_6, commandStringToControl);
            RetrieveData.CommandsDictVision("MaxVel", txt_7, commandStringToControl);
            RetrieveData.CommandsDictVision("PosGain[1]", txt_8, commandStringToControl);
            RetrieveData.CommandsDictVision("BreakTimer", txt_9, commandStringToControl);
            RetrieveData.CommandsDictVision("DualLoopOn", txt_10, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[1]", txt_12, commandStringToControl);    //辅助参数
            RetrieveData.CommandsDictVision("CustomArray[2]", txt_13, commandStringToControl);    //辅助参数
            RetrieveData.CommandsDictVision("CustomArray[3]", txt_14, commandStringToControl);    //增益测试
            RetrieveData.CommandsDictVision("GearRatio", TBOX_P3, commandStringToControl);
            RetrieveData.CommandsDictVision("CustomArray[4]", txt_15, commandStringToControl);    //速度
            RetrieveData.CommandsDictVision("CustomArray[5]", txt_16, commandStringToControl);    //速度
            RetrieveData.CommandsDictVision("PolePrs", txt_122, commandStringToControl);//预紧电流设置
        }

        /// <summary>
        /// Pairs with RSParameterTest: four deformation commands in the same order as their boxes
        /// TBOX_P2, TBOX_P4, TBOX_P6 and TBOX_P7.
        /// </summary>
        private void RDParameterTest(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("GEARDEFORM", commandsList);
            RetrieveData.CommandsListVision("DEFORMMOTOR", commandsList);
            RetrieveData.CommandsListVision("DEFOFFMOTOR", commandsList);
            RetrieveData.CommandsListVision("GEARDEFOFF", commandsList);
        }

        private void RSParameterTest(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("GEARDEFORM", TBOX_P2, commandStringToControl);
            RetrieveData.CommandsDictVision("DEFORMMOTOR", TBOX_P4, commandStringToControl);
            RetrieveData.CommandsDictVision("DEFOFFMOTOR", TBOX_P6, commandStringToControl);
            RetrieveData.CommandsDictVision("GEARDEFOFF", TBOX_P7, commandStringToControl);
        }
        private void TBOX_P2_Changed(object sender, TextChangedEventArgs e)
        { //传动比变形量
        }
        /// <summary>
        /// Runs on every text change, including changes made by an upload, so Parameter.delayTime
        /// always follows the gear ratio box.
        /// </summary>
        private void TBOX_P3_Changed(object sender, TextChangedEventArgs e)//传动比
        {
            Parameter.delayTime = TBOX_P3.Text;
        }
        private void TBOX_P4_Changed(object sender, TextChangedEventArgs e)//机芯变形量
        {
            TBOX_P4.Text = TBOX_P4.Text;

        }
        private void TBOX_P6_Changed(object sender, TextChangedEventArgs e)//机芯变形量
        {
            TBOX_P6.Text = TBOX_P6.Text;
        }
        private void TBOX_P7_Changed(object sender, TextChangedEventArgs e)//传动比变形量
        {
            TBOX_P7.Text = TBOX_P7.Text;
        }
        /// <summary>
        /// Sends the edited boxes to the controller through StartDownloading.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            StartDownloading();
        }

        /// <summary>
        /// Lets the user drag the window by pressing on this element.
        /// </summary>
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        //////////////////////////////////////Exit////////////////////////////////////////////////////////

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stops the polling loop first, then handles each running test whose btnTag flag is
            // set, and finally either closes or defers the close to a restore timer.
            Istrue = false;
            if (btnTag[0] == true)      //自动校准功能启动后强行关闭窗口
            {
                // Aborts the worker outright; the motor is then switched off and, if Recstat is
                // "3", recording and the oscilloscope window are closed.
                fileThread.Abort();
                Parameter.GetDevInfo = false;
                m_MotionGeneralServices.MotorOff("A");
                if (Recstat == "3")
                {
                    DataRecording.instance.StopRec();  // 停止录制
                    Oscilloscope.instance.CloseWindow();// 关闭录制
                }
                Parameter.IsEnableToSave = true;
                btnTag[0] = false;
            }
            if (btnTag[1] == true)  //回写关节校准参数
            {
                fileThread2.Abort();
                m_MotionGeneralServices.MotorOff("A");
                if (Recstat == "3")
                {
                    DataRecording.instance.StopRec();  // 停止录制
                    Oscilloscope.instance.CloseWindow();// 关闭录制
                }
                // For Parameter.Versions other than "Q", "L" and "C", s_path is passed to
                // DeryptOrder2 before GetXMLKV reads the named section from it.
                if (Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
                {
                    MainWindow.instance.DeryptOrder2(s_path, "");
                }
                XmlReader.GetXMLKV(s_path, "关节校准参数恢复");
                // Writes the restored values to the current Axis after they have been loaded from
                // the XML section.
                m_MotionGeneralServices.writeCommand(this.Axis, false);
                Parameter.IsEnableToSave = true;
                btnTag[1] = false;
            }

            if (btnTag[2] == true)  //估计刹车临界值临时记录测试文件数据
            {
                fileThread3.Abort();
                m_MotionGeneralServices.MotorOff("A");
                if (Recstat == "3")
                {
                    DataRecording.instance.StopRec();  // 停止录制
                    Oscilloscope.instance.CloseWindow();// 关闭录制
                }
                if (Parameter.Versions != "Q" && Parameter.Versions != "L" && Parameter.Versions != "C")
                {
                    MainWindow.instance.DeryptOrder2(s_path, "");
                }
                XmlReader.GetXMLKV(s_path, "刹车临界值测试恢复参数");
                m_MotionGeneralServices.writeCommand(this.Axis, false);
                Parameter.IsEnableToSave = true;
                btnTag[2] = false;
            }
            // Same deferred close as in Disconnect: the motor is turned off now, and the restore
            // and Close run a second later on the UI thread.
            if (TestItem[0])
            {
                TestItem[0] = false;
                m_MotionGeneralServices.MotorOff("A");
                System.Timers.Timer time = new System.Timers.Timer(1000);
                time.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_12022);
                time.AutoReset = false;
                time.Enabled = true;
                time.Start();
            }
            else if (TestItem[1])
            {
                TestItem[1] = false;
                m_MotionGeneralServices.MotorOff("A");
                System.Timers.Timer time = new System.Timers.Timer(1000);
                time.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_12023);
                time.AutoReset = false;
                time.Enabled = true;
                time.Start();
            }
            else
            {
                Close();
                m_ONOFF = "Close";
                RetrieveData.FixPageClose();
                m_IsClose = true;
            }
        }
        /// <summary>
        /// Runs on a timer thread, so all of its work is marshalled to the UI thread. It restores
        /// the "关节校准参数恢复" section to Axis, waits 200 ms on the UI thread, and then closes the
        /// window.
        /// </summary>
        private void WaitCommand_12022(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                XmlReader.GetXMLKV(s_path, "关节校准参数恢复");
                m_MotionGeneralServices.writeCommand(this.Axis, false);
                running = false;
                Thread.Sleep(200);
                Parameter.IsEnableToSave = true;
                Close();
                m_ONOFF = "Close";
                RetrieveData.FixPageClose();
                m_IsClose = true;
            }));
        }
        /// <summary>
        /// Same as WaitCommand_12022 but restores the "刹车临界值测试恢复参数" section.
        /// </summary>
        private void WaitCommand_12023(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                XmlReader.GetXMLKV(s_path, "刹车临界值测试恢复参数");
                m_MotionGeneralServices.writeCommand(this.Axis, false);
                running = false;
                Thread.Sleep(200);
                Parameter.IsEnableToSave = true;
                Close();
                m_ONOFF = "Close";
                RetrieveData.FixPageClose();
                m_IsClose = true;
            }));
        }
        /// <summary>
        /// Cancel discards edits by reading every value back from the controller.
        /// </summary>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }
        /// <summary>
        /// Each tick moves the progress bar one step. When a save is flagged, the flag is cleared
        /// and, if lockNum1 is 0, a single five-second timer is armed. Example: a flag seen at one
        /// tick sets lockNum1 to 1, so a second flag within the next seven seconds is cleared
        /// without arming another timer.
        /// </summary>
        private void SaveTimer_Start(object sender, EventArgs e)
        {
            Prog.Value++;
            if (Parameter.Instance.m_IsSave == true)
            {
                Parameter.Instance.m_IsSave = false;
                if (lockNum1 == 0)
                {
                    if (Parameter.Instance.m_IsSave == false)
                    {
                        System.Timers.Timer time = new System.Timers.Timer(5000);
                        time.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6000);
                        time.AutoReset = false;
                        time.Enabled = true;
                        time.Start();
                        lockNum1++;
                    }
                }
            }
        }
        /// <summary>
        /// Fills the bar to 100, stops Save_Timer, shows the saved message in Chinese or English
        /// depending on Parameter.comboboxStyle, hides and resets the bar, and then arms a
        /// two-second timer that clears lockNum1.
        /// </summary>
        private void WaitCommand_6000(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Prog.Value = 100;
                Save_Timer.Stop();
                string s = "保存成功";
                if (!Parameter.comboboxStyle)
                    MessageBox.Show(s, "提示");
                else
                    MessageBox.Show("Saved！", "Tips");
                this.IsEnabled = true;
                Prog.Visibility = Visibility.Hidden;
                Prog.Value = 0;//进度条计数清零
                System.Timers.Timer time = new System.Timers.Timer(2000);
                time.Elapsed += new System.Timers.ElapsedEventHandler(WaitCommand_6066);
                time.AutoReset = false;
                time.Enabled = true;
                time.Start();
            }));
        }
        /// <summary>
        /// Runs on a timer thread and touches only the integer gate, not the UI.
        /// </summary>
        private void WaitCommand_6066(object sender, System.Timers.ElapsedEventArgs e)
        {
            lockNum1 = 0;
        }
        /// <summary>
        /// All of these paths are built from the application base directory, so they move with the
        /// install folder.
        /// </summary>
        public string xmlpath = AppDomain.CurrentDomain.BaseDirectory + "CyleZoDriver\\configFile\\eRobs\\Historical_Memory_Profile\\Action_log_configuration_file.xml";
        public string Fixpath = AppDomain.CurrentDomain.BaseDirectory + "CyleZoDriver\\EstimateType.xml";
        public string xmlpath2 = AppDomain.CurrentDomain.BaseDirectory + "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\history\\ConfigFile.xml";
        /// <summary>
        /// Starts as "first" and becomes "Close" on every close path.
        /// </summary>
        public string m_ONOFF = "first";
        public bool Read = true;
        public string svPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs");
        /// <summary>
        /// DecodeXml and EncryptXml apply MainWindow's decrypt and encrypt calls to the history
        /// configuration file, both using the "Category" argument.
        /// </summary>
        private void DecodeXml()
        {
            MainWindow.instance.DeryptOrder2(xmlpath2, "Category");
        }
        private void EncryptXml()
        {
            MainWindow.instance.EncryptionOrder2(xmlpath2, "Category");
        }
    }
}
