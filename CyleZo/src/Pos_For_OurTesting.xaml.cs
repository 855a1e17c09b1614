/*
 * Reads and writes motor-drive parameters through one shared pair of command list and control map,
 * and runs scripted motor tests as chains of one-shot timers. Each test step sets that pair,
 * starts an upload or download, moves the axis with Relative or ContinuousRelative, and arms the
 * next timer. The timer handlers then run their work on the dispatcher. Static count[] and
 * command[] slots let each handler act once per arming. Connect must run first: it builds the
 * pair, enables the window and starts a one-second RecStat read loop that also reassigns that
 * pair. Results go to TBOX_Test, Tbox_excel and static Parameter fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LanleRia;
using WForm = System.Windows.Forms;
using System.Linq.Expressions;
using PriveVel;
using System.IO.Ports;
using BelviVo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Windows.Threading;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Media;
using System.Windows.Input;
using System.Threading;
using System.Timers;
using System.Text.RegularExpressions;
using VelraZo;
using System.ComponentModel;
using WF = System.Windows.Forms;

namespace CyleZo
{
    /// <summary>
    /// Pos_For_OurTesting.xaml
    /// </summary>
    public partial class Pos_For_OurTesting : Window
    {
        #region Fields

        /// <summary>
        /// Re-raised from the handlers in the Event region. UploadEndedEvent and DownloadEndedEvent
        /// pass on the original sender and arguments. The two error-handling events are raised with
        /// this window as sender and new empty arguments.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        public event SimpleEvent BeforeErrorHandlingEvent;
        public event SimpleEvent AfterErrorHandlingEvent;

        /// <summary>
        /// Main command pair used by StartUploadingData and Disconnect. Connect fills it with the
        /// nine-name parameter set, but the RecStat loop and every test step overwrite it. It
        /// therefore holds whatever was assigned last.
        /// </summary>
        private List<string> m_CommandsList;
        private Dictionary<string, Control> m_CommandStringToControl;
        /// <summary>
        /// Built by Connect for the SetPosition command alone. btn_SetPosition_Click downloads it
        /// and Disconnect clears it; no test step reassigns it.
        /// </summary>
        private List<string> m_CommandsListSetPosition;
        private Dictionary<string, Control> m_CommandStringToControlSetPosition;
        private List<string> m_CommandsListGearation;
        private Dictionary<string, Control> m_CommandStringToControlGearation;
        /// <summary>
        /// Cleared by TextBox_KeyUp when a box is edited. Set again by a finished upload, by a
        /// download with no jog pending, by a motion start or by Disconnect. IsCanExitPage returns
        /// it.
        /// </summary>
        private bool m_IsCanExitTool = false;
        /// <summary>
        /// Uploader for the main pair; its end event re-enables the window. Window_Loaded_1
        /// replaces it with a second instance that has its own subscriptions.
        /// </summary>
        private DataControlsUploader m_DataControlsUploader;
        /// <summary>
        /// Motion and parameter service; its ServiceEndedEvent carries out the download that
        /// StartDownloading asks for. Several test steps replace it with a new instance that has
        /// only ErrorEvent and ServiceEndedEvent attached, and every later call goes to that
        /// instance.
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;
        /// <summary>
        /// Keeps Connect from repeating its setup. IsCanExitPage, ThisClose and Disconnect clear
        /// it, so the next Connect rebuilds everything.
        /// </summary>
        private bool m_IsConnected = false;
        /// <summary>
        /// Generation number of the RecStat loop. Each Connect increments it, and a running loop
        /// exits as soon as its captured number no longer matches.
        /// </summary>
        private int m_RecStatLoopId = 0;
        /// <summary>
        /// Backing field of Axis. The setter ignores null and empty values, so it stays null until
        /// a non-empty axis is assigned. Command strings built from it then start directly with the
        /// command name, because C# concatenates null as an empty string.
        /// </summary>
        private string m_Axis = null;
        /// <summary>
        /// Id returned by the communicator registration, first in the constructor and again in
        /// Window_Loaded_1.
        /// </summary>
        private ulong m_CommunicatorId;
        /// <summary>
        /// Jog flags read by DownloadEndedEventHandler to choose between starting a jog and raising
        /// DownloadEndedEvent. btn_SetPosition_Click and JoggingMoveEndedEventHandler clear them.
        /// </summary>
        private bool m_IsMoveForward = false;
        private bool m_IsMoveBackward = false;
        /// <summary>
        /// Created for each jog in DownloadEndedEventHandler. MotiondStatEventHandler starts it
        /// when the motion status reads 0.
        /// </summary>
        private MoveHandling m_JoggingMoveForward;

        /// <summary>
        /// Messages sent by Relative and ContinuousRelative. Each is axis + name + '=' + value +
        /// carriage return; for axis A and speed 131072 that is ASpeed=131072 followed by a
        /// carriage return.
        /// </summary>
        private List<string> m_MessagesList;
        private CommandListSender m_CommandListSender;

        /// <summary>
        /// Window state string. It is "first" until Window_Loaded_1 sets it empty, and "Close" once
        /// Window_Closing_1 runs. The RecStat loop stops when it reads "Close".
        /// </summary>
        public string m_ONOFF = "first";
        /// <summary>
        /// Last constructed window. The map-table read calls showProgress and clearProgress through
        /// it.
        /// </summary>
        public static Pos_For_OurTesting instance;

        /// <summary>
        /// Start position of the current load-test cycle, parsed from TBOX_Pos with commas removed.
        /// WaitCommand_68 subtracts it from the end position.
        /// </summary>
        private static int OrignalPos;
        /// <summary>
        /// Completed load-test cycles. Both load-test buttons reset it to 0 and WaitCommand_68 adds
        /// one per cycle.
        /// </summary>
        public int cyles;
        public int lockCount;
        #endregion

        #region Methods
        /// <summary>
        /// Subscribes the uploader and the motion service and registers for communicator messages.
        /// It leaves the window disabled and unconnected until Connect enables it. Window_Loaded_1
        /// repeats this same setup when the window loads.
        /// </summary>
        public Pos_For_OurTesting()
        {
            InitializeComponent();

            // 激活当页面时才能退出标志位
            m_IsCanExitTool = true;

            // 数据上传控制类
            m_DataControlsUploader = new DataControlsUploader();
            // A finished upload re-enables the window and allows leaving the page again.
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

            // 初始化开启无效
            this.IsEnabled = false;
            // 通讯连接注册
            FenreRelCommunication.Instance.Register(
                new CommunicatorEvent(RegisterCommunicatorEvent), out m_CommunicatorId);

            // Jogging相关变量初始化
            m_IsMoveForward = false;
            m_IsMoveBackward = false;

            // Motion service events: errors re-enable the window and can color a box red,
            // ServiceEndedEvent continues a StartDownloading request, and the before/after error
            // events are re-raised with this window as sender.
            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.BeforeErrorHandlingEvent += new SimpleEvent(BeforeErrorHandlingEventHandler);
            m_MotionGeneralServices.AfterErrorHandlingEvent += new SimpleEvent(AfterErrorHandlingEventHandler);

            m_IsConnected = false;
            // Set last, so the static instance points at the most recently constructed window.
            instance = this;
        }

        /// <summary>
        /// Returns at once when already connected. Without a live connection at the current index
        /// it only disconnects, and only if TBOX_Acceleration is enabled. A child control reports
        /// false there whenever the window itself is disabled, because WPF propagates IsEnabled
        /// from parent to child.
        /// </summary>
        public void Connect()
        {
            if (m_IsConnected)
            {
                return;
            }

            // GetConnection returning null for the current index is the "no link" case.
            if (FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex) == null)
            {
                if (this.TBOX_Acceleration.IsEnabled)
                {
                    Disconnect();
                }
                return;
            }
            // 获得指令代码及控件
            InitCommandList(out m_CommandsList);
            InitCommandStringToControl(out m_CommandStringToControl);
            InitCommandListSetPosition(out m_CommandsListSetPosition);
            InitCommandStringToControlSetPosition(out m_CommandStringToControlSetPosition);
            // The window is enabled only after both command pairs exist, so Disconnect and the
            // first upload have lists to work with.
            this.IsEnabled = true;
            this.m_IsConnected = true;

            //打开后马上上传电机参数
            StartUploadingData();

            // GetTestMotion is called right after the first upload has been started, without
            // waiting for it to end.
            RetrieveData.m_Status.GetTestMotion();

            // This loop runs until the window closes, also while it is hidden, and a later Connect
            // replaces it. Every second it points the shared command pair at RecStat and starts a
            // read. Any sequence that assigns other commands and then reads can therefore find the
            // pair swapped in between. While Parameter.OsciTriger is set it closes the window.
            int recStatLoopId = ++m_RecStatLoopId;
            Thread check_Load_Testing = new Thread(() =>
            {
                while (recStatLoopId == m_RecStatLoopId && m_ONOFF != "Close")
                {
                    // Dispatcher.Invoke blocks the loop thread until the UI thread has run the
                    // delegate. Each pass therefore lasts one second plus the time spent waiting
                    // for the UI.
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        updataRecStat();

                        if (Parameter.OsciTriger)
                        {
                            // Closing from here runs Window_Closing_1, which sets m_ONOFF to
                            // "Close", so the loop ends at its next check.
                            this.ThisClose();
                        }
                    }));

                    Thread.Sleep(1000);
                }
            });
            check_Load_Testing.Start();
            check_Load_Testing.IsBackground = true;

            // Parameter.buttonhiddent hides the same 16 test controls that the else branch shows.
            // The choice is made again on every Connect.
            if (Parameter.buttonhiddent == true)
            {
                btn_Test.Visibility = Visibility.Hidden;
                btn_LoadTesting.Visibility = Visibility.Hidden;
                TBOX_Test.Visibility = Visibility.Hidden;
                TBOX_Gearation.Visibility = Visibility.Hidden;
                BTN_Txt.Visibility = Visibility.Hidden;
                btn_ReducerTesting.Visibility = Visibility.Hidden;
                TBOX_MovePos.Visibility = Visibility.Hidden;
                labelMovePos.Visibility = Visibility.Hidden;
                labelGearation.Visibility = Visibility.Hidden;
                BTN_MovePAndRecord.Visibility = Visibility.Hidden;
                BTN_MoveFAndRecord.Visibility = Visibility.Hidden;
                BTN_TboxClear.Visibility = Visibility.Hidden;
                label1.Visibility = Visibility.Hidden;
                label2.Visibility = Visibility.Hidden;
                label3.Visibility = Visibility.Hidden;
                Btn_load_Testing.Visibility = Visibility.Hidden;
            }
            else 
            {
                btn_Test.Visibility = Visibility.Visible;
                btn_LoadTesting.Visibility = Visibility.Visible;
                TBOX_Test.Visibility = Visibility.Visible;
                TBOX_Gearation.Visibility = Visibility.Visible;
                BTN_Txt.Visibility = Visibility.Visible;
                btn_ReducerTesting.Visibility = Visibility.Visible;
                TBOX_MovePos.Visibility = Visibility.Visible;
                labelMovePos.Visibility = Visibility.Visible;
                labelGearation.Visibility = Visibility.Visible;
                BTN_MovePAndRecord.Visibility = Visibility.Visible;
                BTN_MoveFAndRecord.Visibility = Visibility.Visible;
                BTN_TboxClear.Visibility = Visibility.Visible;
                label1.Visibility = Visibility.Visible;
                label2.Visibility = Visibility.Visible;
                label3.Visibility = Visibility.Visible;
                Btn_load_Testing.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Clears the controls bound to the current main pair and to the SetPosition pair, disables
        /// the window, allows exit and disconnects the uploader. The RecStat loop and the tests
        /// reassign the main pair, so the first clear covers whichever commands it held last.
        /// </summary>
        public void Disconnect(bool isCommunicationError = false)
        {
            DataControlsClear dataControlsClear = new DataControlsClear();
            dataControlsClear.StartClear(this.m_CommandsList, this.m_CommandStringToControl);
            dataControlsClear.StartClear(this.m_CommandsListSetPosition, this.m_CommandStringToControlSetPosition);
            this.m_IsCanExitTool = true;
            this.IsEnabled = false;
            this.m_IsConnected = false;
            m_DataControlsUploader.Disconnect();
        }

        /// <summary>
        /// 切换页面时是否能关掉此页面
        /// </summary>
        /// <returns></returns>
        public bool IsCanExitPage()
        {
            // Asking also marks the page as disconnected, so the next Connect rebuilds the command
            // pairs and starts a new RecStat loop.
            m_IsConnected = false;
            return m_IsCanExitTool;
        }

        public void ThisClose()
        {
            // Clearing the flag first means a later Connect on this instance runs its full setup.
            // Closing raises Window_Closing_1.
            m_IsConnected = false;
            this.Close();
        }

        /// <summary>
        /// 获得指令代码
        /// </summary>
        /// <param name="commandsList"></param>
        private void InitCommandListSetPosition(out List<string> commandsList)
        {
            commandsList = new List<string>();

            // The list and the map built by its companion method always use the same command name.
            // This holds for every list/map pair in this window.
            RetrieveData.CommandsListVision("SetPosition", commandsList);
        }
        /// <summary>
        /// 获得指令控件及对应的指令代码
        /// </summary>
        /// <param name="commandStringToControl"></param>
        private void InitCommandStringToControlSetPosition(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();

            RetrieveData.CommandsDictVision("SetPosition", TBOX_SetPosition, commandStringToControl);
        }

        /// <summary>
        /// Builds the nine-name parameter list that Connect and ServiceEndedEvent use.
        /// InitCommandStringToControl maps the same nine names to their controls in the same order.
        /// </summary>
        private void InitCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();

            RetrieveData.CommandsListVision("Accel", commandsList);
            RetrieveData.CommandsListVision("Decel", commandsList);
            RetrieveData.CommandsListVision("Speed", commandsList);
            RetrieveData.CommandsListVision("RptWait", commandsList);
            RetrieveData.CommandsListVision("ControlBit", commandsList);
            RetrieveData.CommandsListVision("DualLoopOn", commandsList);
            RetrieveData.CommandsListVision("GearRatio", commandsList);
            RetrieveData.CommandsListVision("AuxPos", commandsList);
            RetrieveData.CommandsListVision("CANAddr", commandsList);
        }
        /// <summary>
        /// ControlBit is bound to the check_Runlimit check box. DualLoopOn and GearRatio fill
        /// TBOX_P1 and TBOX_P3, which btn_Test_Click checks before it starts a calibration.
        /// </summary>
        private void InitCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();

            RetrieveData.CommandsDictVision("Accel", TBOX_Acceleration, commandStringToControl);
            RetrieveData.CommandsDictVision("Decel", TBOX_Deceleration, commandStringToControl);
            RetrieveData.CommandsDictVision("Speed", TBOX_Speed, commandStringToControl);
            RetrieveData.CommandsDictVision("RptWait", TBOX_WaitBetweenRepetitions, commandStringToControl);
            RetrieveData.CommandsDictVision("ControlBit", check_Runlimit, commandStringToControl);
            RetrieveData.CommandsDictVision("DualLoopOn", TBOX_P1, commandStringToControl);
            RetrieveData.CommandsDictVision("GearRatio", TBOX_P3, commandStringToControl);
            RetrieveData.CommandsDictVision("AuxPos", TBOX_AuxPos, commandStringToControl);
            RetrieveData.CommandsDictVision("CANAddr", Tbox_CanID, commandStringToControl);
        }

        /// <summary>
        /// Pos/MotorOn pair used by getPos. TBOX_Pos receives the position that the load test and
        /// the reducer test parse.
        /// </summary>
        private void PosCommandList(out List<string> commandsList)
        {
            commandsList = new List<string>();

            RetrieveData.CommandsListVision("Pos", commandsList);
            RetrieveData.CommandsListVision("MotorOn", commandsList);
        }

        private void PosCommandStringToControl(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();

            RetrieveData.CommandsDictVision("Pos", TBOX_Pos, commandStringToControl);
            RetrieveData.CommandsDictVision("MotorOn", TBOX_MotorOn, commandStringToControl);
        }


        /// <summary>
        /// GEARDEFORM and DEFORMMOTOR are read into TBOX_P2 and TBOX_P4. The calibration steps
        /// parse those boxes after starting this read.
        /// </summary>
        private void RDParameterTest(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("GEARDEFORM", commandsList);
            RetrieveData.CommandsListVision("DEFORMMOTOR", commandsList);
        }
        private void RSParameterTest(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("GEARDEFORM", TBOX_P2, commandStringToControl);
            RetrieveData.CommandsDictVision("DEFORMMOTOR", TBOX_P4, commandStringToControl);
        }
        /// <summary>
        /// VEL[3] is read into TBOX_P5, whose change handler keeps polling until the value reaches
        /// 131072.
        /// </summary>
        private void RDRealVel(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("VEL[3]", commandsList);
        }
        private void RSRealVel(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("VEL[3]", TBOX_P5, commandStringToControl);
        }
        private void RDDualLoopOn(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("DualLoopOn", commandsList);
        }
        private void RSDualLoopOn(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("DualLoopOn", TBOX_P1, commandStringToControl);
        }

        /// <summary>
        /// Conflt is read into TBOX_Conflt for getErrCode.
        /// </summary>
        private void RDConflt(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("Conflt", commandsList);
        }

        private void RSConflt(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("Conflt", TBOX_Conflt, commandStringToControl);
        }

        /// <summary>
        /// RecStat is read into TBOX_RecStat, whose change handler copies it into
        /// Parameter.m_RecStatString.
        /// </summary>
        private void RDRecStat(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision("RecStat", commandsList);
        }

        private void RSRecStat(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision("RecStat", TBOX_RecStat, commandStringToControl);
        }

        /// <summary>
        /// Called on the UI thread by the RecStat loop once a second. It leaves the main pair set
        /// to RecStat until another step reassigns it.
        /// </summary>
        public void updataRecStat()
        {
            RDRecStat(out m_CommandsList);
            RSRecStat(out m_CommandStringToControl);
            StartUploadingData();
        }

        #region 双环行程磨损测试
        /// <summary>
        /// Calibration is allowed only with DualLoopOn at "0" and a non-empty GearRatio box. Timers
        /// 5 to 7 compute their delays from Parameter.delayTime, which TBOX_P3_Changed copies from
        /// that box. The run writes MAPTYPE, GEARDEFOFF and DEFOFFMOTOR as 0, starts a forward run
        /// at 131072 and a GEARDEFORM read, then arms seven one-shot timers at once.
        /// </summary>
        private void btn_Test_Click(object sender, RoutedEventArgs e)
        {
            TBOX_Test.Clear();
            // Re-enabled by WaitCommand_9 at the end of a run, or when the run cannot start or
            // fails the GEARDEFORM range check.
            btn_Test.IsEnabled = false;

            // Parameter.m_RecordingMode2 is set on every click, including clicks that are refused
            // below.
            Parameter.m_RecordingMode2 = true;

            if (TBOX_P1.Text == "0" && TBOX_P3.Text != "")
            {
                //设置为电机单环
                Parameter.pNameTest = "MAPTYPE";
                Parameter.pValueTest = "0";
                // Every parameter write here is preceded by setting Parameter.pNameTest and
                // pValueTest; WRParameter itself receives only the axis.
                m_MotionGeneralServices.WRParameter(Axis);
                TBOX_Test.AppendText("写入指令：MAPTYPE=0" + "\n");

                Parameter.pNameTest = "GEARDEFOFF";
                Parameter.pValueTest = "0";
                m_MotionGeneralServices.WRParameter(Axis);
                TBOX_Test.AppendText("写入指令：GEARDEFOFF=0" + "\n");

                Parameter.pNameTest = "DEFOFFMOTOR";
                Parameter.pValueTest = "0";
                m_MotionGeneralServices.WRParameter(Axis);
                TBOX_Test.AppendText("写入指令：DEFOFFMOTOR=0" + "\n");

                //设置电机单环正转运动
                TBOX_Speed.Text = "131072";
                // TBOX_Speed is set first so that the box shows the speed ContinuousRelative
                // sends. ContinuousRelative also sends the Accel, Decel and RptWait boxes.
                ContinuousRelative(int.Parse(TBOX_Speed.Text));
                TBOX_Test.AppendText("电机正转,速度1转/s(131072)" + "\n");

                //获取当前的GEARDEFORM值
                RDParameterTest(out m_CommandsList);
                RSParameterTest(out m_CommandStringToControl);
                // This read starts right after the run begins; WaitCommand_1 logs its result at 2
                // s.
                StartUploadingData();

                //设置定时器，2秒后停止运动
                count[0] = 1;
                // Timer pattern used throughout: set the step's slot to 1, then arm a one-shot
                // timer. An Elapsed handler is added on each arming and none is removed, so one
                // firing can call the handler several times. The first call sees 1, acts and
                // raises the slot to 2. The next sees 2, disables the timer and resets the slot to
                // 0. Any further calls see 0 and do nothing.
                timer1.Interval = 2000;
                timer1.Elapsed += WaitCommand_1;
                timer1.AutoReset = false;
                timer1.Enabled = true;

                //2秒后读取P2的当前值
                count[1] = 1;
                // timer1 and timer2 both wait 2000 ms, and nothing orders their handlers. Each one
                // reads TBOX_P2 independently when it runs.
                timer2.Interval = 2000;
                timer2.Elapsed += WaitCommand_2;
                timer2.AutoReset = false;
                timer2.Enabled = true;

                //3秒后读取参数
                count[2] = 1;
                timer3.Interval = 3000;
                timer3.Elapsed += WaitCommand_3;
                timer3.AutoReset = false;
                timer3.Enabled = true;


                //5秒后写入MAPTYPE=100
                count[3] = 1;
                timer4.Interval = 5000;
                timer4.Elapsed += WaitCommand_4;
                timer4.AutoReset = false;
                timer4.Enabled = true;


                //设置写入MAPTYPE=0
                count[4] = 1;
                // Delay (d + 15) s with d = Parameter.delayTime. For d = 50, timer5 fires 65000 ms
                // after the click, timer6 at 68000 ms and timer7 at 70000 ms, all counted from
                // this same start. int.Parse throws if the GearRatio text is not an integer.
                timer5.Interval = (int.Parse(Parameter.delayTime) + 15) * 1000;
                timer5.Elapsed += WaitCommand_5;
                timer5.AutoReset = false;
                timer5.Enabled = true;

                //设置写入MAPTYPE=10，并开始运动
                count[5] = 1;
                timer6.Interval = (int.Parse(Parameter.delayTime) + 15) * 1000 + 3000;
                timer6.Elapsed += WaitCommand_6;
                timer6.AutoReset = false;
                timer6.Enabled = true;

                //读取P2锁定值
                count[6] = 1;
                timer7.Interval = (int.Parse(Parameter.delayTime) + 15) * 1000 + 5000;
                timer7.Elapsed += WaitCommand_7;
                timer7.AutoReset = false;
                timer7.Enabled = true;
            }
            else 
            {
                // The button is re-enabled here because no timer was armed.
                btn_Test.IsEnabled = true;
                // Parameter.comboboxStyle false selects the Chinese message and true the English
                // one. The same choice recurs in the other message boxes of this window.
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.MessageBox.Show("请取消闭环控制，再启动一键校准！");
                }
                else
                {
                    System.Windows.MessageBox.Show("Please cancel closed loop control and start one key calibration again!");
                }
            }
        }

        /// <summary>
        /// At 2 s, logs the GEARDEFORM value TBOX_P2 holds at that moment, from the read the click
        /// started.
        /// </summary>
        private void WaitCommand_1(object sender, ElapsedEventArgs e)
        {
            if (count[0] > 1)
            {
                timer1.Enabled = false;
                count[0] = 0;
            }

            if (count[0] == 1)
            {
                // System.Timers callbacks run on pool threads, so UI access goes through
                // Dispatcher.Invoke. Invoke blocks the timer thread until the UI thread has run
                // the delegate.
                TBOX_P2.Dispatcher.Invoke((Action)(() =>
                {
                    TBOX_P2.IsEnabled = true;
                    TBOX_Test.AppendText("读取指令：GEARDEFORM=" + TBOX_P2.Text + "\n");
                }));
                count[0]++;
            }
        }

        /// <summary>
        /// At 2 s, writes GEARDEFOFF with the text of TBOX_P2 as it stands at that moment.
        /// </summary>
        private void WaitCommand_2(object sender, ElapsedEventArgs e)
        {
            if (count[1] > 1)
            {
                timer2.Enabled = false;
                count[1] = 0;
            }

            if (count[1] == 1)
            {
                TBOX_P2.Dispatcher.Invoke((Action)(() =>
                {
                    TBOX_P2.IsEnabled = true;
                    //设置锁定值
                    Parameter.pNameTest = "GEARDEFOFF";
                    // GEARDEFOFF takes the GEARDEFORM text unchanged: a box showing -35 is written
                    // as -35.
                    Parameter.pValueTest = (TBOX_P2.Text + "");
                    m_MotionGeneralServices.WRParameter(Axis);
                    TBOX_Test.AppendText("写入指令：GEARDEFOFF=" + TBOX_P2.Text + "\n");
                }));

                count[1]++;

            }
        }
        /// <summary>
        /// At 3 s, rereads GEARDEFORM and DEFORMMOTOR into TBOX_P2 and TBOX_P4, after the
        /// GEARDEFOFF write.
        /// </summary>
        private void WaitCommand_3(object sender, ElapsedEventArgs e)
        {
            if (count[2] > 1)
            {
                timer3.Enabled = false;
                count[2] = 0;
            }

            if (count[2] == 1)
            {
                TBOX_P2.Dispatcher.Invoke((Action)(() =>
                {
                    TBOX_P2.IsEnabled = true;
                    //读取defoffmotor值
                    RDParameterTest(out m_CommandsList);
                    RSParameterTest(out m_CommandStringToControl);
                    StartUploadingData();
                }));

                count[2]++;

            }
        }
        /// <summary>
        /// At 5 s, logs GEARDEFORM, writes MAPTYPE=100 and logs the planned duration and distance.
        /// With delayTime 50 that is 65 × 1000 = 65000 ms and 65 × 131072 = 8519680 counts, the
        /// distance a 131072-count-per-second run covers in that time.
        /// </summary>
        private void WaitCommand_4(object sender, ElapsedEventArgs e)
        {
            if (count[3] > 1)
            {
                timer4.Enabled = false;
                count[3] = 0;
            }

            if (count[3] == 1)
            {
                TBOX_P2.Dispatcher.Invoke((Action)(() =>
                {
                    TBOX_P2.IsEnabled = true;
                    TBOX_Test.AppendText("读取指令：GEARDEFORM=" + TBOX_P2.Text + "\n");
                    //设置电机开基座运动的模式
                    Parameter.pNameTest = "MAPTYPE";
                    Parameter.pValueTest = "100";
                    m_MotionGeneralServices.WRParameter(Axis);
                    TBOX_Test.AppendText("写入指令：MAPTYPE=100" + "\n");
                    TBOX_Test.AppendText("电机保持运动时长：" + ((int.Parse(Parameter.delayTime) + 15) * 1000).ToString() + "ms" + "\n");
                    TBOX_Test.AppendText("电机运动距离：" + ((int.Parse(Parameter.delayTime) + 15) * 131072).ToString() + "cnt" + "\n");
                }));


                count[3]++;

            }
        }

        /// <summary>
        /// At (delayTime + 15) s, writes MAPTYPE=0 and only then stops the axis.
        /// </summary>
        private void WaitCommand_5(object sender, ElapsedEventArgs e)
        {
            if (count[4] > 1)
            {
                timer5.Enabled = false;
                count[4] = 0;
            }

            if (count[4] == 1)
            {
                TBOX_P2.Dispatcher.Invoke((Action)(() =>
                {
                    TBOX_P2.IsEnabled = true;
                    //设置电机单环模式并停止
                    Parameter.pNameTest = "MAPTYPE";
                    Parameter.pValueTest = "0";
                    m_MotionGeneralServices.WRParameter(Axis);
                    TBOX_Test.AppendText("写入指令：MAPTYPE=0" + "\n");
                    m_MotionGeneralServices.Stop(Axis);
                    TBOX_Test.AppendText("电机停止，校准进行中，请勿操作！" + "\n");
                }));

                count[4]++;
            }
        }
        /// <summary>
        /// Three seconds after the stop, writes MAPTYPE=10, restarts the forward run at 131072 and
        /// arms timer1012 to read the real velocity 2 s later. That read reaches TBOX_P5_Changed,
        /// which rereads until VEL[3] reaches 131072 and then arms WaitCommand_7.
        /// </summary>
        private void WaitCommand_6(object sender, ElapsedEventArgs e)
        {
            if (count[5] > 1)
            {
                timer6.Enabled = false;
                count[5] = 0;
            }

            if (count[5] == 1)
            {
                TBOX_P2.Dispatcher.Invoke((Action)(() =>
                {
                    TBOX_P2.IsEnabled = true;
                    //设置电机回推模式
                    Parameter.pNameTest = "MAPTYPE";
                    Parameter.pValueTest = "10";
                    m_MotionGeneralServices.WRParameter(Axis);
                    TBOX_Test.AppendText("写入指令：MAPTYPE=10" + "\n");
                    //设置电机正转运动
                    TBOX_Speed.Text = "131072";
                    ContinuousRelative(int.Parse(TBOX_Speed.Text));
                    TBOX_Test.AppendText("电机正转,速度1转/s(131072)" + "\n");

                    //获取实时速度检测电机是否运动
                    command[11] = 1;
                    // command[] slots follow the same one-shot pattern as count[]; slot 11 belongs
                    // to timer1012.
                    timer1012.Interval = 2000;
                    timer1012.Elapsed += WaitCommand_1012;
                    timer1012.AutoReset = false;
                    timer1012.Enabled = true;
                }));

                count[5]++;
            }
        }

        /// <summary>
        /// Starts one VEL[3] read. Any further polling goes through TBOX_P5_Changed.
        /// </summary>
        private void WaitCommand_1012(object sender, ElapsedEventArgs e)
        {
            if (command[11] > 1)
            {
                timer1012.Enabled = false;
                command[11] = 0;
            }

            if (command[11] == 1)
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    RDRealVel(out m_CommandsList);
                    RSRealVel(out m_CommandStringToControl);
                    StartUploadingData();
                }));

                command[11]++;
            }
        }

        /// <summary>
        /// Follows the one-shot pattern on command[10]; the delegate it invokes is empty.
        /// </summary>
        private void WaitCommand_1011(object sender, ElapsedEventArgs e)
        {
            if (command[10] > 1)
            {
                timer1011.Enabled = false;
                command[10] = 0;
            }

            if (command[10] == 1)
            {
                TBOX_Test.Dispatcher.Invoke((Action)(() =>
                {
                }));

                command[10]++;
            }
        }

        /// <summary>
        /// Position difference of the last load-test cycle: end position minus OrignalPos. For
        /// example, 1000120 − 1000000 gives 120.
        /// </summary>
        private static int PosErr = 0;
        /// <summary>
        /// Takes one DEFORMMOTOR sample: starts a GEARDEFORM/DEFORMMOTOR read, then parses TBOX_P4
        /// as it stands and appends the value to Parameter.m_defoffmotor. It is armed by
        /// btn_Test_Click at (delayTime + 15) s + 5 s, and by TBOX_P5_Changed once the velocity
        /// reaches 131072. WaitCommand_1010 rearms it until ten samples exist.
        /// </summary>
        private void WaitCommand_7(object sender, ElapsedEventArgs e)
        {
            if (count[6] > 1)
            {
                timer7.Enabled = false;
                count[6] = 0;
            }

            if (count[6] == 1)
            {
                TBOX_P2.Dispatcher.Invoke((Action)(() =>
                {
                    TBOX_P2.IsEnabled = true;
                    //读取defoffmotor值
                    RDParameterTest(out m_CommandsList);
                    RSParameterTest(out m_CommandStringToControl);
                    StartUploadingData();
                    // int.Parse throws if TBOX_P4 is empty or not an integer. The delegate then
                    // stops here, so no sample is added and timer1010 is not armed.
                    Parameter.m_defoffmotor.Add(int.Parse(TBOX_P4.Text));
                    // defoffmotorCount is 1-based and is raised only after this delegate returns.
                    // m_defoffmotor[defoffmotorCount − 1] is therefore the sample just added,
                    // provided the list was empty when the run started.
                    TBOX_Test.AppendText("第" + defoffmotorCount.ToString() + "次采集Defoffmotor=" + Parameter.m_defoffmotor[defoffmotorCount - 1].ToString() + "\n");

                    command[9] = 1;
                    timer1010.Interval = 1000;
                    timer1010.Elapsed += WaitCommand_1010;
                    timer1010.AutoReset = false;
                    timer1010.Enabled = true;
                }));
                count[6]++;
                defoffmotorCount++;
            }
        }
        /// <summary>
        /// One second after each sample it checks the counter. While defoffmotorCount is below 11
        /// it rearms WaitCommand_7 at 1 s. The tenth sample raises the count to 11, so exactly ten
        /// samples are averaged.
        /// </summary>
        private void WaitCommand_1010(object sender, ElapsedEventArgs e)
        {
            if (command[9] > 1)
            {
                timer1010.Enabled = false;
                command[9] = 0;
            }

            if (command[9] == 1)
            {
                this.Dispatcher.Invoke((Action)(() => 
                {
                    if (defoffmotorCount < 11) 
                    {
                        count[6] = 1;
                        timer7.Interval = 1000;
                        timer7.Elapsed += WaitCommand_7;
                        timer7.AutoReset = false;
                        timer7.Enabled = true;
                    }
                    else 
                    {
                        // Averages the ten samples. The counter and the list are then reset, so
                        // the next run starts again at sample 1.
                        double temp = Parameter.m_defoffmotor.Average();
                        TBOX_Test.AppendText("Defoffmotor的平均值=" + temp.ToString() + "\n");
                        defoffmotorCount = 1;
                        Parameter.m_defoffmotor.Clear();
                        try
                        {
                            // Both branches write the rounded negation of the average. An average
                            // of −7.6 gives Round(7.6) = 8, and 12.4 gives Round(−12.4) = −12.
                            // Math.Round rounds halves to the even neighbour, so 2.5 becomes 2.
                            if (temp < 0)//负值
                            {
                                double temp2 = Math.Round(Math.Abs(temp));
                                string str = temp2.ToString();
                                //写入DEFOFFMOTOR
                                Parameter.pNameTest = "DEFOFFMOTOR";
                                Parameter.pValueTest = str;
                                m_MotionGeneralServices.WRParameter(Axis);
                                TBOX_Test.AppendText("写入负指令：DEFOFFMOTOR=" + str + "\n");
                            }
                            else//正值
                            {
                                double temp2 = Math.Round(temp * -1);
                                string str = temp2.ToString();
                                //写入DEFOFFMOTOR
                                Parameter.pNameTest = "DEFOFFMOTOR";
                                Parameter.pValueTest = str;
                                m_MotionGeneralServices.WRParameter(Axis);
                                TBOX_Test.AppendText("写入正指令：DEFOFFMOTOR=" + str + "\n");
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show(ex.ToString());
                        }
                        
                        // Whether or not the write threw, timer8 checks GEARDEFORM 1 s later.
                        count[7] = 1;
                        timer8.Interval = 1000;
                        timer8.Elapsed += WaitCommand_8;
                        timer8.AutoReset = false;
                        timer8.Enabled = true;
                    }
                }));
                command[9]++;
            }
        }
        /// <summary>
        /// Accepts the run when TBOX_P2 parses to a value strictly between −20 and 20, so 19 passes
        /// and 20 fails. On a pass it saves the parameters, restarts the forward run and arms
        /// timer10 at 5 s. On a fail it logs the range message, clears Parameter.autoOsciStatus and
        /// re-enables btn_Test.
        /// </summary>
        private void WaitCommand_8(object sender, ElapsedEventArgs e)
        {
            if (count[7] > 1)
            {
                timer8.Enabled = false;
                count[7] = 0;
            }

            if (count[7] == 1)
            {
                TBOX_P2.Dispatcher.Invoke((Action)(() =>
                {
                    if (int.Parse(TBOX_P2.Text) > -20 && int.Parse(TBOX_P2.Text) < 20)
                    {
                        TBOX_P2.IsEnabled = true;

                        TBOX_Test.AppendText("读取指令：GEARDEFORM=" + TBOX_P2.Text + "\n");
                        TBOX_Test.AppendText("读取指令：DEFOFFMOTOR=" + TBOX_P4.Text + "\n");

                        //保存参数
                        m_MotionGeneralServices.Save(m_Axis);

                        //电机正转运动
                        TBOX_Speed.Text = "131072";
                        ContinuousRelative(int.Parse(TBOX_Speed.Text));
                        TBOX_Test.AppendText("电机正转,速度1转/s(131072)" + "\n");

                        count[9] = 1;
                        timer10.Interval = 5000;
                        timer10.Elapsed += WaitCommand_10;
                        timer10.AutoReset = false;
                        timer10.Enabled = true;
                    }
                    else 
                    {
                        TBOX_P2.IsEnabled = true;
                        TBOX_Test.AppendText("读取指令：GEARDEFORM=" + TBOX_P2.Text + "\n");
                        TBOX_Test.AppendText("GearDeform值超范围，请重新校准！");
                        Parameter.autoOsciStatus = false;//关闭双环行程磨损测试弹窗
                        btn_Test.IsEnabled = true;
                    }
                }));

                count[7]++;
            }
        }
        /// <summary>
        /// End of a passing run, 130 s after WaitCommand_10: stops the axis and re-enables
        /// btn_Test.
        /// </summary>
        private void WaitCommand_9(object sender, ElapsedEventArgs e)
        {
            if (count[8] > 1)
            {
                timer9.Enabled = false;
                count[8] = 0;
            }

            if (count[8] == 1)
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    TBOX_P2.IsEnabled = true;
                    //设置电机马上停止
                    m_MotionGeneralServices.Stop(Axis);
                    TBOX_Test.AppendText("电机停止" + "\n");
                    TBOX_Test.AppendText("校准结束" + "\n");
                    btn_Test.IsEnabled = true;
                }));


                count[8]++;

            }
        }
        /// <summary>
        /// Sets Parameter.autoOsciStatus, opens the oscilloscope window through OpenOsci and arms
        /// the 130000 ms stop in WaitCommand_9.
        /// </summary>
        private void WaitCommand_10(object sender, ElapsedEventArgs e)
        {
            if (count[9] > 1)
            {
                timer10.Enabled = false;
                count[9] = 0;
            }

            if (count[9] == 1)
            {
                TBOX_P2.Dispatcher.Invoke((Action)(() =>
                {
                    Parameter.autoOsciStatus = true;//双环行程磨损测试正常走弹窗逻辑
                    OpenOsci();
                    count[8] = 1;
                    // 130000 ms gives 130 s of running before WaitCommand_9 stops the axis.
                    timer9.Interval = 130000;
                    timer9.Elapsed += WaitCommand_9;
                    timer9.AutoReset = false;
                    timer9.Enabled = true;
                }));

                count[9]++;
            }
        }


        /// <summary>
        /// Starts a read of the main pair and arms timer1015, which starts a continuous move at the
        /// TBOX_Speed value 2 s later. When the guard trips it clears Parameter.autoOsciSet[2] and
        /// leaves count[10] at its value.
        /// </summary>
        private void WaitCommand_11(object sender, ElapsedEventArgs e)
        {
            if (count[10] > 1)
            {
                timer11.Enabled = false;
                Parameter.autoOsciSet[2] = false;
            }

            if (count[10] == 1)
            {
                TBOX_P2.Dispatcher.Invoke((Action)(() =>
                {
                    StartUploadingData();

                    command[14] = 1;
                    timer1015.Interval = 2000;
                    timer1015.Elapsed += WaitCommand_1015;
                    timer1015.AutoReset = false;
                    timer1015.Enabled = true;
                }));

                count[10]++;
            }
        }

        /// <summary>
        /// Starts a continuous move at the speed in TBOX_Speed. When the guard trips it disables
        /// timer1015 and leaves command[14] at its value.
        /// </summary>
        private void WaitCommand_1015(object sender, ElapsedEventArgs e)
        {
            if (command[14] > 1)
            {
                timer1015.Enabled = false;
            }

            if (command[14] == 1)
            {
                TBOX_P2.Dispatcher.Invoke((Action)(() =>
                {
                    //设置电机开始运动
                    ContinuousRelative(int.Parse(TBOX_Speed.Text));
                }));

                command[14]++;
            }
        }

        /// <summary>
        /// This handler acts whenever count[11] is 0 or 1, and returns only once the slot exceeds
        /// 1, clearing Parameter.autoOsciSet[3]. The same holds for WaitCommand_13 to 16, 257 and
        /// 259, each with its own slot and autoOsciSet index.
        /// </summary>
        private void WaitCommand_12(object sender, ElapsedEventArgs e)
        {
            if (count[11] > 1)
            {
                timer12.Enabled = false;
                Parameter.autoOsciSet[3] = false;
                return;
            }

            TBOX_P2.Dispatcher.Invoke((Action)(() =>
            {
                // ContinuousRelative sends Accel and Decel from these boxes, and the download
                // queued by StartDownloading is built over the same controls. The boxes are
                // therefore filled first.
                TBOX_Acceleration.Text = "2621440";
                TBOX_Deceleration.Text = "2621440";
                TBOX_Speed.Text = "2621440";

                // StartDownloading only queries MotorOn. The write itself happens in
                // ServiceEndedEvent with the main command pair.
                StartDownloading();

                //设置电机开始运动
                ContinuousRelative(int.Parse(TBOX_Speed.Text));
            }));

            count[11]++;
        }


        /// <summary>
        /// Same step with 3932160 for all three values; clears autoOsciSet[4] when count[12]
        /// exceeds 1.
        /// </summary>
        private void WaitCommand_13(object sender, ElapsedEventArgs e)
        {
            if (count[12] > 1)
            {
                timer13.Enabled = false;
                Parameter.autoOsciSet[4] = false;
                return;
            }

            TBOX_P2.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_Acceleration.Text = "3932160";
                TBOX_Deceleration.Text = "3932160";
                TBOX_Speed.Text = "3932160";

                StartDownloading();

                //设置电机开始运动
                ContinuousRelative(int.Parse(TBOX_Speed.Text));
            }));

            count[12]++;
        }

        /// <summary>
        /// Same step with acceleration and deceleration 3932160 and speed 6553600; clears
        /// autoOsciSet[5] when count[13] exceeds 1.
        /// </summary>
        private void WaitCommand_14(object sender, ElapsedEventArgs e)
        {
            if (count[13] > 1)
            {
                timer14.Enabled = false;
                Parameter.autoOsciSet[5] = false;
                return;
            }

            TBOX_P2.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_Acceleration.Text = "3932160";
                TBOX_Deceleration.Text = "3932160";
                TBOX_Speed.Text = "6553600";

                StartDownloading();

                //设置电机开始运动
                ContinuousRelative(int.Parse(TBOX_Speed.Text));
            }));

            count[13]++;
        }

        /// <summary>
        /// Same step with 131072 for all three values; clears autoOsciSet[6] when count[14] exceeds
        /// 1.
        /// </summary>
        private void WaitCommand_15(object sender, ElapsedEventArgs e)
        {
            if (count[14] > 1)
            {
                timer15.Enabled = false;
                Parameter.autoOsciSet[6] = false;
                return;
            }

            TBOX_P2.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_Acceleration.Text = "131072";
                TBOX_Deceleration.Text = "131072";
                TBOX_Speed.Text = "131072";

                StartDownloading();

                //设置电机开始运动
                ContinuousRelative(int.Parse(TBOX_Speed.Text));
            }));

            count[14]++;
        }

        /// <summary>
        /// Sets 655360 but starts a read of the main pair instead of StartDownloading. The new
        /// Accel and Decel reach the drive only through the messages ContinuousRelative sends.
        /// </summary>
        private void WaitCommand_16(object sender, ElapsedEventArgs e)
        {
            if (count[15] > 1)
            {
                timer16.Enabled = false;
                Parameter.autoOsciSet[7] = false;
                return;
            }

            TBOX_P2.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_Acceleration.Text = "655360";
                TBOX_Deceleration.Text = "655360";
                TBOX_Speed.Text = "655360";

                StartUploadingData();


                //设置电机开始运动
                ContinuousRelative(int.Parse(TBOX_Speed.Text));
            }));

            count[15]++;
        }

        /// <summary>
        /// Sets 131072 for all three values, downloads and moves, then arms timer258 for 3 s.
        /// timer258 keeps the default AutoReset of true, so it fires every 3 s until
        /// WaitCommand_258 disables it on its second tick.
        /// </summary>
        private void WaitCommand_257(object sender, ElapsedEventArgs e)
        {
            if (count[71] > 1)
            {
                timer257.Enabled = false;
                Parameter.autoOsciSet[8] = false;
                return;
            }

            TBOX_P2.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_Acceleration.Text = "131072";
                TBOX_Deceleration.Text = "131072";
                TBOX_Speed.Text = "131072";

                StartDownloading();

                //设置电机开始运动
                ContinuousRelative(int.Parse(TBOX_Speed.Text));

                count[72] = 1;
                timer258.Interval = 3000;
                timer258.Elapsed += WaitCommand_258;
                timer258.Enabled = true;
            }));

            count[71]++;
        }

        /// <summary>
        /// On the first tick (count[72] = 1) it replaces the motion service with a new one and
        /// turns the motor off. The second tick sees 2, disables the repeating timer and returns,
        /// leaving the slot at 2.
        /// </summary>
        private void WaitCommand_258(object sender, ElapsedEventArgs e)
        {
            if (count[72] > 1)
            {
                timer258.Enabled = false;
                return;
            }

            this.Dispatcher.Invoke((Action)(() =>
            {
                //电机急停
                m_MotionGeneralServices = new MotionGeneralServices();
                m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                // MotorOff uses the fixed axis "A", not the Axis property. Every other MotorOff in
                // this window does the same.
                m_MotionGeneralServices.MotorOff("A");
            }));

            count[72]++;
        }

        /// <summary>
        /// Same as WaitCommand_257 with 655350 for all three values, followed by the 3 s MotorOff
        /// in WaitCommand_260.
        /// </summary>
        private void WaitCommand_259(object sender, ElapsedEventArgs e)
        {
            if (count[73] > 1)
            {
                timer259.Enabled = false;
                Parameter.autoOsciSet[9] = false;
                return;
            }

            TBOX_P2.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_Acceleration.Text = "655350";
                TBOX_Deceleration.Text = "655350";
                TBOX_Speed.Text = "655350";

                StartDownloading();

                //设置电机开始运动
                ContinuousRelative(int.Parse(TBOX_Speed.Text));

                count[74] = 1;
                timer260.Interval = 3000;
                timer260.Elapsed += WaitCommand_260;
                timer260.Enabled = true;
            }));

            count[73]++;
        }

        private void WaitCommand_260(object sender, ElapsedEventArgs e)
        {
            if (count[74] > 1)
            {
                timer260.Enabled = false;
                return;
            }

            this.Dispatcher.Invoke((Action)(() =>
            {
                //电机急停
                m_MotionGeneralServices = new MotionGeneralServices();
                m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                m_MotionGeneralServices.MotorOff("A");
            }));

            count[74]++;
        }


        /// <summary>
        /// 设置MAPTABLE各表位置
        /// </summary>
        private static int[] MapTableCommand = new int[2];
        /// <summary>
        /// One slot per timer step. Because the array is static, every instance of this window
        /// shares it. 1 arms a step, 2 means it has acted, 0 means idle. The steps here use slots
        /// between 0 and 74 of the 109.
        /// </summary>
        private static int[] count = new int[109];
        /// <summary>
        /// Second slot array with the same meaning, used by the timer100x and timer101x steps at
        /// indices up to 14.
        /// </summary>
        private static int[] command = new int[20];
        /// <summary>
        /// Returns once count[16] exceeds 1; otherwise it starts a read of the main pair.
        /// </summary>
        private void WaitCommand_17(object sender, ElapsedEventArgs e)
        {
            if (count[16] > 1)
            {
                timer17.Enabled = false;
                return;
            }

            this.Dispatcher.Invoke((Action)(() =>
            {
                StartUploadingData();
            }));

            count[16]++;
        }

        /// <summary>
        /// Only fills the three motion boxes with 1310720; no command is sent here.
        /// </summary>
        private void WaitCommand_18(object sender, ElapsedEventArgs e)
        {
            if (count[17] > 1)
            {
                timer18.Enabled = false;
                return;
            }

            this.Dispatcher.Invoke((Action)(() =>
            {
                //测试电机运动是否正常
                TBOX_Acceleration.Text = "1310720";
                TBOX_Deceleration.Text = "1310720";
                TBOX_Speed.Text = "1310720";
            }));


            count[17]++;
        }

        /// <summary>
        /// Last integer parsed from TBOX_P2, or 0 when that box is empty.
        /// </summary>
        private static int Geardeform = 0;


        /// <summary>
        /// Static timers shared by all instances of this window. Each arming adds a handler and
        /// none is removed, which is why every handler guards itself with its count or command
        /// slot. Each number matches the WaitCommand handler it drives.
        /// </summary>
        private static System.Timers.Timer timer1 = new System.Timers.Timer();
        private static System.Timers.Timer timer2 = new System.Timers.Timer();
        private static System.Timers.Timer timer3 = new System.Timers.Timer();
        private static System.Timers.Timer timer4 = new System.Timers.Timer();
        private static System.Timers.Timer timer5 = new System.Timers.Timer();
        private static System.Timers.Timer timer6 = new System.Timers.Timer();
        private static System.Timers.Timer timer7 = new System.Timers.Timer();
        private static System.Timers.Timer timer8 = new System.Timers.Timer();
        private static System.Timers.Timer timer9 = new System.Timers.Timer();
        private static System.Timers.Timer timer10 = new System.Timers.Timer();
        private static System.Timers.Timer timer11 = new System.Timers.Timer();
        private static System.Timers.Timer timer12 = new System.Timers.Timer();
        private static System.Timers.Timer timer13 = new System.Timers.Timer();
        private static System.Timers.Timer timer14 = new System.Timers.Timer();
        private static System.Timers.Timer timer15 = new System.Timers.Timer();
        private static System.Timers.Timer timer16 = new System.Timers.Timer();
        private static System.Timers.Timer timer17 = new System.Timers.Timer();
        private static System.Timers.Timer timer18 = new System.Timers.Timer();
        private static System.Timers.Timer timer19 = new System.Timers.Timer();
        private static System.Timers.Timer timer20 = new System.Timers.Timer();
        private static System.Timers.Timer timer21 = new System.Timers.Timer();
        private static System.Timers.Timer timer22 = new System.Timers.Timer();
        private static System.Timers.Timer timer23 = new System.Timers.Timer();
        private static System.Timers.Timer timer24 = new System.Timers.Timer();
        private static System.Timers.Timer timer25 = new System.Timers.Timer();
        private static System.Timers.Timer timer26 = new System.Timers.Timer();
        private static System.Timers.Timer timer27 = new System.Timers.Timer();
        private static System.Timers.Timer timer28 = new System.Timers.Timer();
        private static System.Timers.Timer timer29 = new System.Timers.Timer();
        private static System.Timers.Timer timer30 = new System.Timers.Timer();
        private static System.Timers.Timer timer31 = new System.Timers.Timer();
        private static System.Timers.Timer timer32 = new System.Timers.Timer();
        private static System.Timers.Timer timer33 = new System.Timers.Timer();
        private static System.Timers.Timer timer34 = new System.Timers.Timer();
        private static System.Timers.Timer timer35 = new System.Timers.Timer();
        private static System.Timers.Timer timer36 = new System.Timers.Timer();
        private static System.Timers.Timer timer37 = new System.Timers.Timer();
        private static System.Timers.Timer timer38 = new System.Timers.Timer();
        private static System.Timers.Timer timer39 = new System.Timers.Timer();
        private static System.Timers.Timer timer40 = new System.Timers.Timer();
        private static System.Timers.Timer timer41 = new System.Timers.Timer();
        private static System.Timers.Timer timer42 = new System.Timers.Timer();
        private static System.Timers.Timer timer43 = new System.Timers.Timer();
        private static System.Timers.Timer timer44 = new System.Timers.Timer();
        private static System.Timers.Timer timer45 = new System.Timers.Timer();
        private static System.Timers.Timer timer46 = new System.Timers.Timer();
        private static System.Timers.Timer timer47 = new System.Timers.Timer();
        private static System.Timers.Timer timer48 = new System.Timers.Timer();
        private static System.Timers.Timer timer49 = new System.Timers.Timer();
        private static System.Timers.Timer timer50 = new System.Timers.Timer();
        private static System.Timers.Timer timer51 = new System.Timers.Timer();
        private static System.Timers.Timer timer52 = new System.Timers.Timer();
        private static System.Timers.Timer timer53 = new System.Timers.Timer();
        private static System.Timers.Timer timer54 = new System.Timers.Timer();
        private static System.Timers.Timer timer55 = new System.Timers.Timer();
        private static System.Timers.Timer timer56 = new System.Timers.Timer();
        private static System.Timers.Timer timer57 = new System.Timers.Timer();
        private static System.Timers.Timer timer58 = new System.Timers.Timer();
        private static System.Timers.Timer timer59 = new System.Timers.Timer();
        private static System.Timers.Timer timer60 = new System.Timers.Timer();
        private static System.Timers.Timer timer61 = new System.Timers.Timer();
        private static System.Timers.Timer timer62 = new System.Timers.Timer();
        private static System.Timers.Timer timer63 = new System.Timers.Timer();
        private static System.Timers.Timer timer64 = new System.Timers.Timer();
        private static System.Timers.Timer timer65 = new System.Timers.Timer();
        private static System.Timers.Timer timer66 = new System.Timers.Timer();
        private static System.Timers.Timer timer67 = new System.Timers.Timer();
        private static System.Timers.Timer timer68 = new System.Timers.Timer();
        private static System.Timers.Timer timer69 = new System.Timers.Timer();
        private static System.Timers.Timer timer70 = new System.Timers.Timer();
        private static System.Timers.Timer timer71 = new System.Timers.Timer();

        private static System.Timers.Timer timer255 = new System.Timers.Timer();
        private static System.Timers.Timer timer256 = new System.Timers.Timer();
        private static System.Timers.Timer timer257 = new System.Timers.Timer();
        private static System.Timers.Timer timer258 = new System.Timers.Timer();
        private static System.Timers.Timer timer259 = new System.Timers.Timer();
        private static System.Timers.Timer timer260 = new System.Timers.Timer();

        private static System.Timers.Timer timer1001 = new System.Timers.Timer();
        private static System.Timers.Timer timer1002 = new System.Timers.Timer();
        private static System.Timers.Timer timer1003 = new System.Timers.Timer();
        private static System.Timers.Timer timer1004 = new System.Timers.Timer();
        private static System.Timers.Timer timer1005 = new System.Timers.Timer();
        private static System.Timers.Timer timer1006 = new System.Timers.Timer();
        private static System.Timers.Timer timer1007 = new System.Timers.Timer();
        private static System.Timers.Timer timer1008 = new System.Timers.Timer();
        private static System.Timers.Timer timer1009 = new System.Timers.Timer();
        private static System.Timers.Timer timer1010 = new System.Timers.Timer();
        private static System.Timers.Timer timer1011 = new System.Timers.Timer();
        private static System.Timers.Timer timer1012 = new System.Timers.Timer();
        private static System.Timers.Timer timer1013 = new System.Timers.Timer();
        private static System.Timers.Timer timer1014 = new System.Timers.Timer();
        private static System.Timers.Timer timer1015 = new System.Timers.Timer();
        private static System.Timers.Timer timer1016 = new System.Timers.Timer();
        /// <summary>
        /// 1-based index of the next MapTable or VbusRecord entry to read.
        /// </summary>
        private static int m_index = 1;

        /// <summary>
        /// 0-based index into Parameter.configCommandsList1 for the comparison run. Every
        /// StartUploadingData also shows it in label12.
        /// </summary>
        private static int s_index = 0;

        /// <summary>
        /// Set in Window_Loaded_1 and cleared in Window_Closing_1.
        /// </summary>
        public static bool m_OpenStatus = false;
        public static string m_Command = "";
        public static bool m_TestStatus = false;

        private void TBOX_TestChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Mirrors GEARDEFORM into the static Geardeform. int.Parse throws on text that is not a
        /// plain integer, such as a value containing commas.
        /// </summary>
        private void TBOX_P2_Changed(object sender, TextChangedEventArgs e)
        {
            if (TBOX_P2.Text == "")
            {
                Geardeform = 0;
                return;
            }
            Geardeform = int.Parse(TBOX_P2.Text);
        }

        /// <summary>
        /// Parameter.delayTime takes the GearRatio text unchanged. The calibration timers parse it
        /// later, so a non-integer here fails only when btn_Test_Click runs.
        /// </summary>
        private void TBOX_P3_Changed(object sender, TextChangedEventArgs e)
        {
            //get传动比，保存以备切换人型机和阶梯图使用
            Parameter.delayTime = TBOX_P3.Text;
            // TBOX_Gearation mirrors the GearRatio box.
            TBOX_Gearation.Text = TBOX_P3.Text;
        }

        private void TBOX_P4_Changed(object sender, TextChangedEventArgs e)
        {
            TBOX_P4.Text = TBOX_P4.Text;
        }

        /// <summary>
        /// Last velocity parsed from TBOX_P5 by its change handler.
        /// </summary>
        public int realvel;
        /// <summary>
        /// Drives the wait for speed after WaitCommand_6. Each VEL[3] value above 0 and below
        /// 131072 starts another read, whose reply changes the box again. A value of 131072 or more
        /// arms WaitCommand_7 after 2 s. Zero, negative and empty values end the polling without
        /// arming anything.
        /// </summary>
        private void TBOX_P5_Changed(object sender, TextChangedEventArgs e)
        {
            TBOX_P5.Text = TBOX_P5.Text;
            if (TBOX_P5.Text == "")
            {
                return;
            }
            else
            {
                realvel = int.Parse(TBOX_P5.Text);

                // 131072 is the speed the calibration run sends, so this branch is taken once the
                // run has reached that speed.
                if (realvel >= 131072)
                {
                    count[6] = 1;
                    timer7.Interval = 2000;
                    timer7.Elapsed += WaitCommand_7;
                    timer7.AutoReset = false;
                    timer7.Enabled = true;
                }
                if (realvel > 0 && realvel < 131072)
                {
                    RDRealVel(out m_CommandsList);
                    RSRealVel(out m_CommandStringToControl);
                    StartUploadingData();
                }
            }

        }

        #endregion


        #region Event

        /// <summary>
        /// 上传完成事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UploadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Re-enables the window on the UI thread; StartUploadingData disabled it for the
            // duration of the read.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                 new Action(delegate
                 {
                     this.IsEnabled = true;
                 }));
            this.m_IsCanExitTool = true;
            if (UploadEndedEvent != null)
            {
                UploadEndedEvent(sender, e);
            }
        }

        /// <summary>
        /// 下载完成事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // After a download, re-enables the window and starts a read of the current main pair,
            // so the controls show the values that were just written.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                 new Action(delegate
                 {
                     this.IsEnabled = true;
                     this.StartUploadingData();
                 }));
            // With a jog pending, it asks for the motion status instead of raising
            // DownloadEndedEvent. MotiondStatEventHandler starts the jog when the status is 0, and
            // JoggingMoveEndedEventHandler clears the flags. With no jog pending, leaving the page
            // is allowed again and DownloadEndedEvent is raised.
            if (m_IsMoveForward || m_IsMoveBackward)
            {
                // 检查马达状态
                m_JoggingMoveForward = new MoveHandling();
                m_JoggingMoveForward.MotiondEndedEvent += new SimpleEvent(JoggingMoveEndedEventHandler);
                m_JoggingMoveForward.ErrorEvent += new SimpleEvent(ErrorEventHandler);

                m_JoggingMoveForward.MotiondStatEvent +=new SimpleEvent(MotiondStatEventHandler);

                m_JoggingMoveForward.BeforeErrorHandlingEvent += new SimpleEvent(BeforeErrorHandlingEventHandler);
                m_JoggingMoveForward.AfterErrorHandlingEvent += new SimpleEvent(AfterErrorHandlingEventHandler);

                m_JoggingMoveForward.GetMotionStat(Axis);

            }
            else
            {
                this.m_IsCanExitTool = true;
                if (DownloadEndedEvent != null)
                {
                    DownloadEndedEvent(sender, e);
                }
            }
        }

        /// <summary>
        /// 错误事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ErrorEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Every error re-enables the window and is re-raised. For point-to-point moves the
            // message is split into a one-character prefix, a key and '='. For example,
            // ASpeed=70000000 has '=' at index 6, so Substring(1, 5) gives Speed and the Speed box
            // turns red. A message without '=' stops after the re-raise.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(delegate
                {
                    this.IsEnabled = true;
                }));
            if (ErrorEvent != null)
            {
                ErrorEvent(sender, e);

            }
            if (sender is Move_Ptp_Absolute || sender is Move_Ptp_Relative)
            {
                int index = e.Message.IndexOf("=");
                if (index < 0)
                {
                    return;
                }
                string errKey = e.Message.Substring(1, index - 1);
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(delegate
                {
                    switch (errKey)
                    {
                        case "Speed":
                            this.TBOX_Speed.Foreground = Brushes.Red;
                            break;
                        case "Accel":
                            this.TBOX_Acceleration.Foreground = Brushes.Red;
                            break;
                        case "Decel":
                            this.TBOX_Deceleration.Foreground = Brushes.Red;
                            break;
                        case "RptWait":
                            this.TBOX_WaitBetweenRepetitions.Foreground = Brushes.Red;
                            break;
                        case "TBOX_SetPosition":
                            this.TBOX_WaitBetweenRepetitions.Foreground = Brushes.Red;
                            break;
                        default:
                            break;
                    }
                }));
            }
        }

        /// <summary>
        /// 通讯错误页面退出事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BeforeErrorHandlingEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            // Re-raised with this window as sender and new empty arguments, not the original ones;
            // the After handler does the same.
            if (BeforeErrorHandlingEvent != null)
            {
                BeforeErrorHandlingEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        /// <summary>
        /// 通讯错误页面打开事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AfterErrorHandlingEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            if (AfterErrorHandlingEvent != null)
            {
                AfterErrorHandlingEvent(this, new FenreRelSimpleEventArgs());
            }
        }

        
        /// <summary>
        /// int.TryParse leaves 0 when the message is not a number, so an unparsable status also
        /// starts the continuous jog.
        /// </summary>
        private void MotiondStatEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            int Velocity_Status;
            int.TryParse(e.Message, out Velocity_Status);
            if (Velocity_Status == 0)
            {
                m_JoggingMoveForward.Start(Axis, MoveTypeEnum.Continuous);
            }
        }

        /// <summary>
        /// Carries out StartDownloading. Only the reply to a plain MotorOn query triggers it: the
        /// sent text contains MotorOn and no '='. It rebuilds the nine-name parameter pair in
        /// locals, separate from the shared pair, and downloads it for Axis or "A". A reply
        /// containing "0" or "1" starts the same download; a reply with neither digit starts
        /// nothing.
        /// </summary>
        private void ServiceEndedEvent(object sender, CommunicatorEventArgs e)
        {
            if (e.MessageSend.Contains("MotorOn") && !e.MessageSend.Contains("="))
            {
                List<string> downloadCommandsList = null;
                Dictionary<string, Control> downloadCommandStringToControl = null;
                // Invoke blocks until the UI thread has filled both locals, so they are set before
                // the download below uses them. The window stays disabled until
                // DownloadEndedEventHandler re-enables it.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(delegate
                {
                    this.IsEnabled = false;
                    InitCommandList(out downloadCommandsList);
                    InitCommandStringToControl(out downloadCommandStringToControl);
                }));

                DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
                dataControlsDownloader.DownloadingEndedEvent += new SimpleEvent(DownloadEndedEventHandler);
                dataControlsDownloader.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                // Axis is read on the calling thread; a null or empty axis becomes "A".
                string axis = Axis;
                if (axis == null || axis == "")
                {
                    axis = "A";
                }
                if (e.MessageFromController.Contains("0"))
                {
                    dataControlsDownloader.StartDownloading(downloadCommandsList, downloadCommandStringToControl, axis);
                }
                else if (e.MessageFromController.Contains("1"))
                {

                    dataControlsDownloader.StartDownloading(downloadCommandsList, downloadCommandStringToControl, axis);
                }
            }

        }

        /// <summary>
        /// Clears both jog flags, so the next download raises DownloadEndedEvent instead of
        /// starting a jog.
        /// </summary>
        private void JoggingMoveEndedEventHandler(object sender, FenreRelSimpleEventArgs e)
        {
            m_IsMoveForward = false;
            m_IsMoveBackward = false;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Axis prefix for the commands. Setting null or empty is ignored and the previous value
        /// stays. StartUploadingData, ServiceEndedEvent and btn_SetPosition_Click fall back to "A"
        /// when it is null or empty; the other calls pass it on unchanged.
        /// </summary>
        public string Axis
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
        #endregion


        #region General
        /// <summary>
        /// 上传当前页面数据
        /// </summary>
        private void StartUploadingData()
        {
            // Disables the window until UploadEndedEventHandler re-enables it, and shows s_index
            // in label12. The uploader then receives the pair these two fields hold when the call
            // runs, which may differ from the pair the caller built if the RecStat loop has run in
            // between.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new ThreadStart(delegate()
                {
                    this.IsEnabled = false;
                    label12.Content = s_index.ToString() ?? "";
                }));
            string axis = Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
        }

        /// <summary>
        /// 开始获取当前电机状态并下载数据
        /// </summary>
        private void StartDownloading()
        {
            // Only asks for MotorOn. ServiceEndedEvent performs the actual write with the main
            // command pair when the reply arrives, and DownloadEndedEventHandler then starts a
            // read of the shared pair.
            m_MotionGeneralServices.GetMotorOn(Axis);
        }

        /// <summary>
        /// Tab and LeftShift are ignored, so moving focus does not mark a box. Any other key turns
        /// the box royal blue as edited and blocks leaving the page until an upload, a download or
        /// a motion start completes. MotionStartEndedHandler turns the motion boxes black again.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || e.Key == Key.LeftShift)
            {
                return;
            }
            Control tBox = sender as Control;
            if (tBox == null)
            {
                return;
            }

            tBox.Foreground = Brushes.RoyalBlue;

            this.m_IsCanExitTool = false;
        }
        #endregion



        #region Button


        /// <summary>
        /// Apply按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            // Apply only queries MotorOn; the write happens when the reply reaches
            // ServiceEndedEvent. TBOX_P2 is emptied right after the query, before that write
            // finishes.
            StartDownloading();
            TBOX_P2.Text = "";
        }

        /// <summary>
        /// Read按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            StartUploadingData();
        }

        /// <summary>
        /// A controller reply containing "ERR" runs the controller error handling between the
        /// Before and After events and then raises ErrorEvent. Any other reply re-enables the
        /// window.
        /// </summary>
        private void MessageReceived(CommunicatorEventArgs e)
        {
            if (e.MessageFromController.Contains("ERR"))
            {
                if (BeforeErrorHandlingEvent != null)
                {
                    BeforeErrorHandlingEvent(this, new FenreRelSimpleEventArgs());
                }

                // HandlerErrorFromController receives the raw reply and null as its second
                // argument.
                new Services().HandlerErrorFromController(e, null);
                if (AfterErrorHandlingEvent != null)
                {
                    AfterErrorHandlingEvent(this, new FenreRelSimpleEventArgs());
                }
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs());
                }
            }
            else
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                 new Action(delegate
                 {
                     this.IsEnabled = true;
                 }));
            }
        }

        /// <summary>
        /// Only MessageReceived events are handled; all other communicator event types are ignored.
        /// </summary>
        private void RegisterCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:  // 接收到信息事件
                    this.MessageReceived(e);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// STOP按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BTN_Stop_Click(object sender, RoutedEventArgs e)
        {
            // Besides stopping the axis, sets the three flags the tests check. loadTestingStop
            // halts the timer chains at their next step, and m_LoadingTestType false ends the
            // repeating load test. Check_Load_Testing_Threading "off" makes the worker thread of
            // Btn_load_Testing_Click return at its next check.
            m_MotionGeneralServices.Stop(Axis);
            Parameter.loadTestingStop = true;
            Parameter.m_LoadingTestType = false;
            Parameter.Check_Load_Testing_Threading = "off";
        }

        /// <summary>
        /// MoveToTarget1按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BTN_MoveToTarget1_Click(object sender, RoutedEventArgs e)
        {
            // check_Target checked gives two repetitions, otherwise one. Unlike target 2, no Apply
            // runs first.
            bool isRepetitive;
            if (check_Target.IsChecked.GetValueOrDefault())
            {
                isRepetitive = true;
            }
            else
            {
                isRepetitive = false;
            }
            MoveAbsolute(1, isRepetitive);
        }

        /// <summary>
        /// MoveToTarget2按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BTN_MoveToTarget2_Click(object sender, RoutedEventArgs e)
        {
            // Runs Apply first, which only queues a MotorOn query. The move below starts without
            // waiting for that download.
            btn_Apply_Click(sender, e);
            bool isRepetitive;
            if (check_Target.IsChecked.GetValueOrDefault())
            {
                isRepetitive = true;
            }
            else
            {
                isRepetitive = false;
            }
            MoveAbsolute(2, isRepetitive);
        }

        /// <summary>
        /// 绝对位置正向运动
        /// </summary>
        /// <param name="targetNumber"></param>
        /// <param name="isRepetitive"></param>
        private void MoveAbsolute(int targetNumber, bool isRepetitive)
        {
            // Reads the target box through its dispatcher, converts target, acceleration,
            // deceleration, speed and wait with Services.GetIntNumber, and starts an absolute
            // point move. If any conversion throws, no move starts and nothing is shown here.
            // Errors from the move reach ErrorEventHandler, which colors the matching box;
            // MotionStartEndedHandler restores black.
            string absoluteTargetStr = "";
            if (targetNumber == 1)
            {
                TBOX_TargetPosition1.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                       new ThreadStart(delegate()
                                                       {
                                                           absoluteTargetStr = TBOX_TargetPosition1.Text;
                                                       }));

            }
            else if (targetNumber == 2)
            {
                TBOX_TargetPosition2.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                       new ThreadStart(delegate()
                                                       {
                                                           absoluteTargetStr = TBOX_TargetPosition2.Text;
                                                       }));
            }
            Move_Ptp_Absolute moveHandling = new Move_Ptp_Absolute();
            moveHandling.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            moveHandling.StartMotionEndedEvent += new SimpleEvent(MotionStartEndedHandler);

            // timeStamp stays 0 and is passed in two argument positions of Start.
            int absoluteTarget = 0, acceleration = 0, deceleration = 0, speed = 0, timeStamp = 0, waitBetweenRepetitions = 0;
            // repetitiveNum is 2 when check_Target is checked and 1 otherwise.
            int repetitiveNum = 1;
            if (isRepetitive)
            {
                repetitiveNum = 2;
            }
            try
            {
                absoluteTarget = Services.GetIntNumber(absoluteTargetStr, "Absolute target", true);
                acceleration = Services.GetIntNumber(TBOX_Acceleration.Text, "Acceleration", true);
                deceleration = Services.GetIntNumber(TBOX_Deceleration.Text, "Deceleration", true);
                speed = Services.GetIntNumber(TBOX_Speed.Text, "Speed", true);
                waitBetweenRepetitions = Services.GetIntNumber(TBOX_WaitBetweenRepetitions.Text, "Wait between repetitions", true);
            }
            catch
            {
                return;
            }
            moveHandling.Start(Axis, absoluteTarget, repetitiveNum, acceleration, deceleration, timeStamp, speed, timeStamp, waitBetweenRepetitions);

        }

        /// <summary>
        /// DragMove lets the window be dragged by this element while the left button is held.
        /// </summary>
        private void textMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void ClosePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ThisClose();
        }

        private void WindowsMinimized(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void MotionStartEndedHandler(object sender, FenreRelSimpleEventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                 new Action(delegate
                 {
                     // A successful motion start resets the colors set by TextBox_KeyUp and
                     // ErrorEventHandler and allows leaving the page again.
                     TBOX_Acceleration.Foreground = Brushes.Black;
                     TBOX_Deceleration.Foreground = Brushes.Black;
                     TBOX_Speed.Foreground = Brushes.Black;
                     TBOX_WaitBetweenRepetitions.Foreground = Brushes.Black;
                 }));
            m_IsCanExitTool = true;
        }

        #endregion


        /// <summary>
        /// Setting m_ONOFF to "Close" ends the RecStat loop within about a second. m_OpenStatus
        /// false records that the window is closed.
        /// </summary>
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_ONOFF = "Close";
            RetrieveData.Pos_For_OurTestingClose();
            m_OpenStatus = false;
        }

        /// <summary>
        /// Repeats the constructor's setup: calls InitializeComponent again, replaces the uploader
        /// and the motion service with newly subscribed instances, and registers with the
        /// communicator again, storing the new id in m_CommunicatorId. It then resets m_ONOFF from
        /// "first" to empty and sets m_OpenStatus.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            InitializeComponent();

            // 激活当页面时才能退出标志位
            m_IsCanExitTool = true;

            // 数据上传控制类
            m_DataControlsUploader = new DataControlsUploader();
            m_DataControlsUploader.UploadingEndedEvent += new SimpleEvent(UploadEndedEventHandler);
            m_DataControlsUploader.ErrorEvent += new SimpleEvent(ErrorEventHandler);

            // 初始化开启无效
            this.IsEnabled = false;
            // 通讯连接注册
            FenreRelCommunication.Instance.Register(
                new CommunicatorEvent(RegisterCommunicatorEvent), out m_CommunicatorId);

            // Jogging相关变量初始化
            m_IsMoveForward = false;
            m_IsMoveBackward = false;

            m_MotionGeneralServices = new MotionGeneralServices();
            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
            m_MotionGeneralServices.BeforeErrorHandlingEvent += new SimpleEvent(BeforeErrorHandlingEventHandler);
            m_MotionGeneralServices.AfterErrorHandlingEvent += new SimpleEvent(AfterErrorHandlingEventHandler);

            m_IsConnected = false;
            m_ONOFF = "";
            m_OpenStatus = true;
        }



        #region Jogging Jog

        /// <summary>
        /// Press-and-hold forward jog. Apply runs first, then every '-' is stripped from both ends
        /// of the speed, so -131072 becomes 131072, and a continuous move starts. Int32.Parse
        /// throws if the box is empty.
        /// </summary>
        private void BTN_AbsolutFwd_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btn_Apply_Click(sender, e);
            TBOX_Speed.Text = TBOX_Speed.Text.Trim(new char[] { '-' });
            ContinuousRelative(Int32.Parse(TBOX_Speed.Text));
        }
        private void BTN_AbsolutFwd_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // With check_Runhide checked, releasing the button leaves the axis running; otherwise
            // it stops.
            if (check_Runhide.IsChecked == true)
            {
            }
            else
            {
                m_MotionGeneralServices.Stop(Axis);
            }
        }
        /// <summary>
        /// Makes the speed negative before the continuous move: 131072 becomes -131072, and a value
        /// that is already negative is used as is. The sign stays in TBOX_Speed, so later steps
        /// that parse that box see the negative value.
        /// </summary>
        private void BTN_AbsolutBack_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btn_Apply_Click(sender, e);
            if (TBOX_Speed.Text.Contains("-"))
            {
                ContinuousRelative(Int32.Parse(TBOX_Speed.Text));
            }
            else
            {
                TBOX_Speed.Text = "-" + TBOX_Speed.Text;
                ContinuousRelative(Int32.Parse(TBOX_Speed.Text));
            }
        }
        private void BTN_AbsolutBack_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (check_Runhide.IsChecked == true)
            {
            }
            else
            {
                m_MotionGeneralServices.Stop(Axis);
            }
        }
        #endregion

        #region Relative
        /// <summary>
        /// Before和Rear运动
        /// </summary>
        /// <param name="roundtrip">是否强制回到原点</param>
        public void Relative(int direction, bool roundtrip)
        {
            // Sets the relative target to direction, which carries both distance and sign: −262144
            // is the backward leg the load test logs. It then sends Accel, Decel, Speed and
            // RptWait from the boxes, selects round-trip or profiled-relative mode, turns the
            // motor on and begins.
            m_CommandListSender = new CommandListSender();

            m_MotionGeneralServices.SetRelTrgt(m_Axis, direction);
            m_MessagesList = new List<string>();
            // Messages here go in the order Accel, Decel, Speed, RptWait; ContinuousRelative sends
            // Speed first.
            m_MessagesList.Add(m_Axis + "Accel" + "=" + TBOX_Acceleration.Text + "\r");
            m_MessagesList.Add(m_Axis + "Decel" + "=" + TBOX_Deceleration.Text + "\r");
            m_MessagesList.Add(m_Axis + "Speed" + "=" + TBOX_Speed.Text + "\r");
            m_MessagesList.Add(m_Axis + "RptWait" + "=" + TBOX_WaitBetweenRepetitions.Text + "\r");
            m_CommandListSender.Send(m_MessagesList, true);

            if (roundtrip)
            {
                m_MotionGeneralServices.SetMotionMode(m_Axis, MoveTypeEnum.RoundTrip);
            }
            else
            {
                m_MotionGeneralServices.SetMotionMode(m_Axis, MoveTypeEnum.ProfiledRelative);
            }
            m_MotionGeneralServices.MotorOn(m_Axis);
            m_MotionGeneralServices.Begin(m_Axis);
        }

        /// <summary>
        /// Sends Speed from the argument but Accel, Decel and RptWait from the boxes. It then
        /// queries the motion status, selects continuous mode, turns the motor on and begins. The
        /// callers in this window end these runs with Stop or MotorOff.
        /// </summary>
        public void ContinuousRelative(int Speed)
        {
            m_CommandListSender = new CommandListSender();

            m_MessagesList = new List<string>();
            m_MessagesList.Add(m_Axis + "Speed" + "=" + Speed.ToString() + "\r");
            m_MessagesList.Add(m_Axis + "Accel" + "=" + TBOX_Acceleration.Text + "\r");
            m_MessagesList.Add(m_Axis + "Decel" + "=" + TBOX_Deceleration.Text + "\r");
            m_MessagesList.Add(m_Axis + "RptWait" + "=" + TBOX_WaitBetweenRepetitions.Text + "\r");
            m_CommandListSender.Send(m_MessagesList, true);

            m_MotionGeneralServices.GetMotionStat(m_Axis);
            m_MotionGeneralServices.SetMotionMode(m_Axis, MoveTypeEnum.Continuous);
            m_MotionGeneralServices.MotorOn(m_Axis);
            m_MotionGeneralServices.Begin(m_Axis);
        }

        #endregion


        /// <summary>
        /// Apply runs here before the empty check, while btn_RelativeRear_Click runs it after its
        /// checks. Check_RelTrgt selects round-trip mode.
        /// </summary>
        private void btn_RelativeBefore_Click(object sender, RoutedEventArgs e)
        {
            //在运动前“Apply“
            btn_Apply_Click(sender, e);

            if (txt_RelTrgt.Text == "")
            {
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.MessageBox.Show("请输入相对位置");
                }
                else
                {
                    System.Windows.MessageBox.Show("Please enter the relative location");
                }
                return;
            }
            if (Check_RelTrgt.IsChecked.GetValueOrDefault())
            {
                Relative(Int32.Parse(txt_RelTrgt.Text), true);
            }
            else
            {
                Relative(Int32.Parse(txt_RelTrgt.Text), false);
            }
        }


        /// <summary>
        /// Negates the typed distance by putting '-' in front of it, so 1000 becomes −1000.
        /// </summary>
        private void btn_RelativeRear_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(txt_RelTrgt.Text))
            {
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.MessageBox.Show("请输入当前运动的位置");
                }
                else
                {
                    System.Windows.MessageBox.Show("Please enter the current motion position");
                }
                return;
            }
            if (int.Parse(txt_RelTrgt.Text) > int.MaxValue)
            {
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.MessageBox.Show("输入数字过大");
                }
                else
                {
                    System.Windows.MessageBox.Show("Input number too large");
                }
                return;
            }

            //在运动前“Apply”
            btn_Apply_Click(sender, e);

            if (Check_RelTrgt.IsChecked.GetValueOrDefault())
            {
                Relative(Int32.Parse("-" + txt_RelTrgt.Text), true);
            }
            else
            {
                Relative(Int32.Parse("-" + txt_RelTrgt.Text), false);
            }
        }


        /// <summary>
        /// Turning the motor on also clears Parameter.loadTestingStop.
        /// </summary>
        private void BTN_MoTorOn_Click(object sender, RoutedEventArgs e)
        {
            m_MotionGeneralServices.MotorOn(m_Axis);
            Parameter.loadTestingStop = false;
        }

        /// <summary>
        /// Downloads only the SetPosition command built by Connect, without the MotorOn query that
        /// StartDownloading uses. This downloader has no end or error handler attached. The jog
        /// flags are cleared first.
        /// </summary>
        private void btn_SetPosition_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(TBOX_SetPosition.Text))
            {
                if (!Parameter.comboboxStyle)
                {
                    System.Windows.MessageBox.Show("请输入重置的位置值");
                }
                else
                {
                    System.Windows.MessageBox.Show("Please enter the reset position value");
                }
                return;
            }
            m_IsMoveForward = false;
            m_IsMoveBackward = false;
            DataControlsDownloader dataControlsDownloader = new DataControlsDownloader();
            string axis = Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            dataControlsDownloader.StartDownloading(m_CommandsListSetPosition, m_CommandStringToControlSetPosition, axis);
        }

        /// <summary>
        /// Creates an Oscilloscope only to inspect its m_ONOFF. For "Close" or "first" it creates a
        /// second one, marks it as a startup window, shows it and connects it. For any other value
        /// it hides and reshows the inspected instance.
        /// </summary>
        public void OpenOsci()
        {
            Oscilloscope oscli = new Oscilloscope();
            if (oscli.m_ONOFF == "Close")
            {
                oscli = new Oscilloscope();
                oscli.m_startup = true;
                oscli.Show();
                oscli.Connect();
            }
            else if (oscli.m_ONOFF == "first")
            {
                oscli = new Oscilloscope();
                oscli.m_startup = true;
                oscli.Show();
                oscli.Connect();
            }
            else
            {
                oscli.Hide();
                oscli.Show();
            }
        }


        /// <summary>
        /// Undoes an insertion that leaves the box unparsable as a double and puts the caret at the
        /// insertion point. Typing a after 12 gives 12a, so the a is removed. Typing '-' into an
        /// empty box gives -, which does not parse either and is removed, while '-' in front of 5
        /// stays. Only the first change in the event is checked.
        /// </summary>
        private void TBOX_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            int offset = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(textBox.Text, out num))
                {
                    textBox.Text = textBox.Text.Remove(offset, change[0].AddedLength);
                    textBox.Select(offset, 0);
                }
            }
        }

        /// <summary>
        /// Rejects typed text containing any character other than digits, '.' and '-'. Text that
        /// passes can still be undone by TBOX_TextChanged.
        /// </summary>
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[^0-9.-]+");
            e.Handled = re.IsMatch(e.Text);
        }

        /// <summary>
        /// 按钮置灰方法
        /// </summary>
        private void ButtonShield()
        {
            if (Parameter.Shield)
            {
            }
        }

        /// <summary>
        /// Load-test chain. It records OrignalPos, moves +52428800 counts and arms WaitCommand_19
        /// for that move's time plus 2 s. The chain then goes back 52428800, forward 131072,
        /// through ten 262144 forward/back pairs with MotorOff after each leg, and back 131072. The
        /// moves sum to zero, so WaitCommand_68 reports drift as end position minus OrignalPos.
        /// Each step stays idle once Parameter.loadTestingStop is set.
        /// </summary>
        private void btn_LoadTesting_Click(object sender, RoutedEventArgs e)
        {
            btn_LoadTesting.IsEnabled = false;
            Parameter.loadTestingStop = false;
            TBOX_Test.Clear();
            cyles = 0;
            // Commas are removed before parsing, so 1,048,576 becomes 1048576.
            OrignalPos = int.Parse(TBOX_Pos.Text.Replace(",", ""));            
            TBOX_Test.AppendText("负载测试初始位置：" + OrignalPos.ToString() + "\n");

            // txt_RelTrgt is set so the box shows the distance; Relative receives the value parsed
            // back from it.
            txt_RelTrgt.Text = "52428800";
            Relative(Int32.Parse(txt_RelTrgt.Text), false);

            TBOX_Test.AppendText("向前运动52428800（100圈）磨合" + "\n");
            TBOX_Test.ScrollToEnd();

            count[18] = 1;
            // Move time in whole seconds by integer division, plus a margin. At speed 131072,
            // 52428800 / 131072 = 400, so the wait is 400000 + 2000 = 402000 ms. At 1000000 the
            // quotient truncates to 52, giving 54000 ms. A speed of 0 makes the division throw
            // DivideByZeroException.
            timer19.Interval = 52428800 / int.Parse(TBOX_Speed.Text) * 1000 + 2000;
            timer19.Elapsed += WaitCommand_19;
            timer19.AutoReset = false;
            timer19.Enabled = true;

            //打开running监听
            Parameter.MoveStatus[1] = true;
            // These Parameter flags mark a forward run: m_MoveDirection is 1 here, 2 on the
            // backward leg and 0 from WaitCommand_20 on. autoShowOscillscope then holds this
            // handler for up to 5 s while pumping UI messages.
            Parameter.m_RecordingStatus = true;
            Parameter.m_MoveDirection = 1;
            autoShowOscillscope(5000);
        }

        /// <summary>
        /// Same chain as btn_LoadTesting_Click, but sets Parameter.m_LoadingTestType, so
        /// WaitCommand_68 restarts the cycle through WaitCommand_71 after each one. This variant
        /// disables no button.
        /// </summary>
        private void btn_LoadTesting2_Click(object sender, RoutedEventArgs e)
        {
            Parameter.loadTestingStop = false;
            Parameter.m_LoadingTestType = true;
            TBOX_Test.Clear();
            cyles = 0;
            OrignalPos = int.Parse(TBOX_Pos.Text.Replace(",", ""));
            TBOX_Test.AppendText("负载测试初始位置：" + OrignalPos.ToString() + "\n");

            txt_RelTrgt.Text = "52428800";
            Relative(Int32.Parse(txt_RelTrgt.Text), false);


            TBOX_Test.AppendText("向前运动52428800（100圈）磨合" + "\n");
            TBOX_Test.ScrollToEnd();

            count[18] = 1;
            timer19.Interval = 52428800 / int.Parse(TBOX_Speed.Text) * 1000 + 2000;
            timer19.Elapsed += WaitCommand_19;
            timer19.AutoReset = false;
            timer19.Enabled = true;

            //打开running监听
            Parameter.MoveStatus[1] = true;
            Parameter.m_RecordingStatus = true;
            Parameter.m_MoveDirection = 1;
            autoShowOscillscope(5000);
        }
        /// <summary>
        /// After the forward 52428800 leg, runs the same distance back with a 5000 ms margin
        /// instead of 2000. When loadTestingStop is set, count[18] stays 1 and nothing is armed,
        /// which ends the chain.
        /// </summary>
        private void WaitCommand_19(object sender, ElapsedEventArgs e)
        {
            if (count[18] > 1)
            {
                timer19.Enabled = false;
                count[18] = 0;
            }

            if (count[18] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        txt_RelTrgt.Text = "52428800";
                        Relative(Int32.Parse("-" + txt_RelTrgt.Text), false);
                        TBOX_Test.AppendText("向后运动52428800（100圈）磨合" + "\n");

                        count[19] = 1;
                        // At 131072 counts per second this wait is 400000 + 5000 = 405000 ms.
                        timer20.Interval = 52428800 / int.Parse(TBOX_Speed.Text) * 1000 + 5000;
                        timer20.Elapsed += WaitCommand_20;
                        timer20.AutoReset = false;
                        timer20.Enabled = true;

                        //打开running监听
                        Parameter.MoveStatus[1] = true;
                        Parameter.m_RecordingStatus = true;
                        Parameter.m_MoveDirection = 2;
                        autoShowOscillscope(5000);
                    }));
                    count[18]++;
                }
            }

        }

        /// <summary>
        /// Forward 131072 counts; at speed 131072 the wait is 1000 + 5000 = 6000 ms.
        /// m_MoveDirection returns to 0 here.
        /// </summary>
        private void WaitCommand_20(object sender, ElapsedEventArgs e)
        {
            if (count[19] > 1)
            {
                timer20.Enabled = false;
                count[19] = 0;
            }

            if (count[19] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        Parameter.m_MoveDirection = 0;
                        txt_RelTrgt.Text = "131072";
                        Relative(Int32.Parse(txt_RelTrgt.Text), false);

                        TBOX_Test.AppendText("向前运动131072" + "\n");
                        count[20] = 1;
                        timer21.Interval = 131072 / int.Parse(TBOX_Speed.Text) * 1000 + 5000;
                        timer21.Elapsed += WaitCommand_21;
                        timer21.AutoReset = false;
                        timer21.Enabled = true;

                    }));
                    count[19]++;
                }
            }
        }

        /// <summary>
        /// 1-based number of the current 262144 forward/back pair, used in the log. WaitCommand_24
        /// raises it after each pair and brings it back to 1 after the tenth.
        /// </summary>
        public int horizontalMove = 1;
        /// <summary>
        /// 1-based number of the next DEFORMMOTOR sample; it is reset to 1 after ten samples are
        /// averaged.
        /// </summary>
        public int defoffmotorCount = 1;
        /// <summary>
        /// Forward leg of pair horizontalMove. The wait is 262144 / speed seconds plus 5 s, so 2 +
        /// 5 = 7 s at 131072.
        /// </summary>
        private void WaitCommand_21(object sender, ElapsedEventArgs e)
        {
            if (count[20] > 1)
            {
                timer21.Enabled = false;
                count[20] = 0;
            }

            if (count[20] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        txt_RelTrgt.Text = "262144";
                        Relative(Int32.Parse(txt_RelTrgt.Text), false);

                        TBOX_Test.AppendText("第" + horizontalMove.ToString() + "次向前运动262144" + "\n");
                        TBOX_Test.ScrollToEnd();

                        count[21] = 1;
                        timer22.Interval = 262144 / int.Parse(TBOX_Speed.Text) * 1000 + 5000;
                        timer22.Elapsed += WaitCommand_22;
                        timer22.AutoReset = false;
                        timer22.Enabled = true;
                    }));

                    count[20]++;

                }
            }

        }

        /// <summary>
        /// After the forward leg, turns the motor off through a new motion service and waits 5 s
        /// before the backward leg.
        /// </summary>
        private void WaitCommand_22(object sender, ElapsedEventArgs e)
        {
            if (count[21] > 1)
            {
                timer22.Enabled = false;
                count[21] = 0;
            }

            if (count[21] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        // A new motion service is created for each MotorOff, with only ErrorEvent
                        // and ServiceEndedEvent attached. m_MotionGeneralServices keeps pointing
                        // at it for all following steps.
                        m_MotionGeneralServices = new MotionGeneralServices();
                        m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                        m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                        m_MotionGeneralServices.MotorOff("A");

                        TBOX_Test.AppendText("马达急停" + "\n");
                        count[22] = 1;
                        timer23.Interval = 5000;
                        timer23.Elapsed += WaitCommand_23;
                        timer23.AutoReset = false;
                        timer23.Enabled = true;
                    }));

                    count[21]++;
                }
            }

        }

        /// <summary>
        /// Backward leg of the pair, with the same wait formula as the forward leg.
        /// </summary>
        private void WaitCommand_23(object sender, ElapsedEventArgs e)
        {
            if (count[22] > 1)
            {
                timer23.Enabled = false;
                count[22] = 0;
            }

            if (count[22] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        txt_RelTrgt.Text = "262144";
                        Relative(Int32.Parse("-" + txt_RelTrgt.Text), false);
                        TBOX_Test.AppendText("第" + horizontalMove.ToString() + "次向后运动262144" + "\n");
                        TBOX_Test.ScrollToEnd();

                        count[23] = 1;
                        timer24.Interval = 262144 / int.Parse(TBOX_Speed.Text) * 1000 + 5000;
                        timer24.Elapsed += WaitCommand_24;
                        timer24.AutoReset = false;
                        timer24.Enabled = true;
                    }));


                    count[22]++;
                }
            }

        }

        /// <summary>
        /// Ends a pair with MotorOff and picks the next step. The check sees horizontalMove 1 to 9
        /// and rearms WaitCommand_21 at 5 s. On the tenth pair it sees 10, arms WaitCommand_66 at 2
        /// s and sets 0, and the increment after the delegate makes it 1 for the next cycle. So ten
        /// pairs run per cycle.
        /// </summary>
        private void WaitCommand_24(object sender, ElapsedEventArgs e)
        {
            if (count[23] > 1)
            {
                timer24.Enabled = false;
                count[23] = 0;
            }

            if (count[23] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        m_MotionGeneralServices = new MotionGeneralServices();
                        m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                        m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                        m_MotionGeneralServices.MotorOff("A");

                        TBOX_Test.AppendText("马达急停" + "\n");

                        if (horizontalMove <= 9)
                        {
                            count[20] = 1;
                            timer21.Interval = 5000;
                            timer21.Elapsed += WaitCommand_21;
                            timer21.AutoReset = false;
                            timer21.Enabled = true;
                        }

                        if (horizontalMove > 9)
                        {
                            count[65] = 1;
                            timer66.Interval = 2000;
                            timer66.Elapsed += WaitCommand_66;
                            timer66.AutoReset = false;
                            timer66.Enabled = true;
                            horizontalMove = 0;
                        }
                    }));

                    count[23]++;
                    horizontalMove++;
                }
            }

        }
        /// <summary>
        /// Backward 131072, balancing the earlier forward 131072. The wait is 131072 / speed
        /// seconds plus 2 s.
        /// </summary>
        private void WaitCommand_66(object sender, ElapsedEventArgs e)
        {
            if (count[65] > 1)
            {
                timer66.Enabled = false;
                count[65] = 0;
            }

            if (count[65] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        txt_RelTrgt.Text = "131072";
                        Relative(Int32.Parse("-" + txt_RelTrgt.Text), false);

                        TBOX_Test.AppendText("向后运动131072" + "\n");
                        TBOX_Test.ScrollToEnd();
                        count[66] = 1;
                        timer67.Interval = 131072 / int.Parse(TBOX_Speed.Text) * 1000 + 2000;
                        timer67.Elapsed += WaitCommand_67;
                        timer67.AutoReset = false;
                        timer67.Enabled = true;
                    }));

                    count[65]++;

                }
            }

        }

        /// <summary>
        /// MotorOff after the last leg, then WaitCommand_68 in 2 s.
        /// </summary>
        private void WaitCommand_67(object sender, ElapsedEventArgs e)
        {
            if (count[66] > 1)
            {
                timer67.Enabled = false;
                count[66] = 0;
            }

            if (count[66] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        m_MotionGeneralServices = new MotionGeneralServices();
                        m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                        m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                        m_MotionGeneralServices.MotorOff("A");

                        TBOX_Test.AppendText("马达急停" + "\n");

                        TBOX_Test.ScrollToEnd();
                        count[67] = 1;
                        timer68.Interval = 2000;
                        timer68.Elapsed += WaitCommand_68;
                        timer68.AutoReset = false;
                        timer68.Enabled = true;

                    }));

                    count[66]++;
                }
            }

        }
        /// <summary>
        /// Measures the cycle: PosErr is the parsed TBOX_Pos minus OrignalPos. It logs start, end
        /// and difference, re-enables btn_LoadTesting and, in the repeating variant, arms
        /// WaitCommand_71 in 5 s.
        /// </summary>
        private void WaitCommand_68(object sender, ElapsedEventArgs e)
        {
            if (count[67] > 1)
            {
                timer68.Enabled = false;
                count[67] = 0;
            }

            if (count[67] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        string EPos = TBOX_Pos.Text.Replace(",", "");
                        PosErr = int.Parse(EPos) - OrignalPos;
                        cyles += 1;

                        TBOX_Test.AppendText("第" + cyles.ToString() + "次负载测试初始位置：" + OrignalPos.ToString() + "\n");
                        TBOX_Test.AppendText("第" + cyles.ToString() + "次负载测试结束位置：" + EPos + "\n");
                        TBOX_Test.AppendText("第" + cyles.ToString() + "次负载测试位置差：" + PosErr.ToString() + "\n");
                        TBOX_Test.AppendText("第" + cyles.ToString() + "次负载测试结束！" + "\n");
                        TBOX_Test.ScrollToEnd();
                        btn_LoadTesting.IsEnabled = true;

                        //双环行程磨损测试再读取一次
                        if (Parameter.m_LoadingTestType)
                        {
                            count[70] = 1;
                            timer71.Interval = 5000;
                            timer71.Elapsed += WaitCommand_71;
                            timer71.AutoReset = false;
                            timer71.Enabled = true;
                        }
                    }));

                    count[67]++;
                }
            }
        }

        /// <summary>
        /// Restarts the cycle with the current position as the new OrignalPos, using a 5000 ms
        /// margin on the first leg instead of 2000.
        /// </summary>
        private void WaitCommand_71(object sender, ElapsedEventArgs e)
        {
            if (count[70] > 1)
            {
                timer71.Enabled = false;
                count[70] = 0;
            }

            if (count[70] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        OrignalPos = int.Parse(TBOX_Pos.Text.Replace(",", ""));                
                        TBOX_Test.AppendText("负载测试初始位置：" + OrignalPos.ToString() + "\n");

                        txt_RelTrgt.Text = "52428800";
                        Relative(Int32.Parse(txt_RelTrgt.Text), false);

                        TBOX_Test.AppendText("向前运动52428800（100圈）磨合" + "\n");
                        TBOX_Test.ScrollToEnd();

                        count[18] = 1;
                        timer19.Interval = 52428800 / int.Parse(TBOX_Speed.Text) * 1000 + 5000;
                        timer19.Elapsed += WaitCommand_19;
                        timer19.AutoReset = false;
                        timer19.Enabled = true;

                        //打开running监听
                        Parameter.MoveStatus[1] = true;
                        Parameter.m_RecordingStatus = true;
                        Parameter.m_MoveDirection = 1;
                        autoShowOscillscope(5000);
                    }));

                    count[70]++;
                }

            }


        }

        private void TBOX_Conflt_Changed(object sender, TextChangedEventArgs e)
        {
            this.TBOX_Conflt.Text = TBOX_Conflt.Text;
        }



        #region 传动比补偿值及双环磨损娶量

        private void TBOX_AuxPosChanged(object sender, TextChangedEventArgs e)
        {
            this.TBOX_AuxPos.Text = TBOX_AuxPos.Text;

        }

        #endregion

        /// <summary>
        /// Same as StartUploadingData without the label update, then sets
        /// Parameter.LoadTestingStatus[0]. The flag is set as soon as the upload has been started.
        /// </summary>
        private void UploadingDataForLoadTesting()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new ThreadStart(delegate ()
                {
                    this.IsEnabled = false;
                }));
            string axis = Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
            Parameter.LoadTestingStatus[0] = true;
        }

        /// <summary>
        /// Same as UploadingDataForLoadTesting, but sets Parameter.LoadTestingStatus[1].
        /// </summary>
        private void UploadingDataForRunMode1()
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new ThreadStart(delegate ()
                {
                    this.IsEnabled = false;
                }));
            string axis = Axis;
            if (axis == null || axis == "")
            {
                axis = "A";
            }
            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axis);
            Parameter.LoadTestingStatus[1] = true;
        }
        /// <summary>
        /// Raises a button above its Canvas siblings: with sibling ZIndex values 0 and 3 it gets 4.
        /// Null buttons and buttons whose parent is not a Canvas are left alone. With no other
        /// children, Max gets an empty sequence and throws InvalidOperationException.
        /// </summary>
        public static void BringToFront(Button element)
        {
            // 检查父控件是否是 Canvas  
            if (element == null)
            {
                return;
            }
            Canvas canvas = element.Parent as Canvas;
            if (canvas == null)
            {
                return;
            }
            // 将这个控件的ZIndex设置为“——Canvas中所有【其他】 UIElement的 最大ZIndex 加1”  
            var maxZIndex = canvas.Children
                                  .OfType<UIElement>()
                                  .Where(x => x != element)    // 排除自己  
                                  .Max(x => Panel.GetZIndex(x));
            Panel.SetZIndex(element, maxZIndex + 1);
        }       


        /// <summary>
        /// Position parsed from TBOX_Pos at the start of each reducer-test move.
        /// </summary>
        public static int OPos = 0;
        public static int FPos = 0;
        public static int EPos = 0;
        


        /// <summary>
        /// Reducer test. It loads the allowed difference from posDifference.dlg, then alternates
        /// WaitCommand_1004/1001/1005 with 1002/1003/1006. Each is a relative move of TBOX_MovePos
        /// counts, a read, and a comparison of TBOX_AuxPos readings. MoveCyles counts moves from 1.
        /// </summary>
        private void btn_ReducerTesting_Click(object sender, RoutedEventArgs e)
        {
            btn_ReducerTesting.IsEnabled = false;
            Parameter.loadTestingStop = false;
            TBOX_Test.Clear();
            MoveCyles = 1;
            GetRecordingposDifferenceValue();

            command[3] = 1;
            timer1004.Interval = 2000;
            timer1004.Elapsed += WaitCommand_1004;
            timer1004.AutoReset = false;
            timer1004.Enabled = true;
        }

        #region 减速机测试流程
        /// <summary>
        /// Difference after odd-numbered moves: |AuxPos1 − position| on the first move and |AuxPos1
        /// − AuxPos2| afterwards.
        /// </summary>
        public static int EPosErr1 = 0;
        /// <summary>
        /// Difference after even-numbered moves: |AuxPos2 − AuxPos1|.
        /// </summary>
        public static int EPosErr2 = 0;
        public static int MoveCyles = 1;
        /// <summary>
        /// Compared with MoveCyles in WaitCommand_1006. While it is 2 or less, the test ends after
        /// the first two moves.
        /// </summary>
        public static int ReducerCyles = 0;
        public static int MovePos = 0;
        public static int AuxPos1 = 0;
        public static int AuxPos2 = 0;
        /// <summary>
        /// Reference subtracted from each difference before the threshold test; at 0 the difference
        /// itself is compared.
        /// </summary>
        public static int posStandard = 0;
        public static int posDifference = 0;
        public static int poscount = 0;
        public static double accuracy=0;
        
        /// <summary>
        /// Starts an odd-numbered move of TBOX_MovePos counts. The wait is |MovePos| / speed
        /// seconds plus 2 s, so 524288 at 131072 gives 4000 + 2000 = 6000 ms. A negative MovePos
        /// moves the other way with the same wait.
        /// </summary>
        private void WaitCommand_1004(object sender, ElapsedEventArgs e)//b、b阶段
        {
            if (command[3] > 1)
            {
                timer1004.Enabled = false;
                command[3] = 0;
            }

            if (command[3] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        OPos = int.Parse(TBOX_Pos.Text.Replace(",", ""));
                        MovePos = int.Parse(TBOX_MovePos.Text);
                        txt_RelTrgt.Text = MovePos.ToString();
                        Relative(Int32.Parse(txt_RelTrgt.Text), false);
                        TBOX_Test.AppendText("第" + MoveCyles.ToString() + "次运动" + MovePos.ToString() + "\n");
                        TBOX_Test.ScrollToEnd();

                        command[0] = 1;
                        timer1001.Interval = Math.Abs(MovePos) / int.Parse(TBOX_Speed.Text) * 1000 + 2000;
                        timer1001.Elapsed += WaitCommand_1001;
                        timer1001.AutoReset = false;
                        timer1001.Enabled = true;


                    }));

                    command[3]++;
                }
            }

        }
        /// <summary>
        /// Starts a read of the main pair, then compares 1 s later in WaitCommand_1005.
        /// </summary>
        private void WaitCommand_1001(object sender, ElapsedEventArgs e)//b阶段
        {
            if (command[0] > 1)
            {
                timer1001.Enabled = false;
                command[0] = 0;
            }

            if (command[0] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        StartUploadingData();

                        command[4] = 1;
                        timer1005.Interval = 1000;
                        timer1005.Elapsed += WaitCommand_1005;
                        timer1005.AutoReset = false;
                        timer1005.Enabled = true;
                    }));

                    command[0]++;
                }
            }

        }
        /// <summary>
        /// Compares after an odd move. From the second move on, a difference from posStandard above
        /// Parameter.m_RecordingPosDifference shows a message and ends the chain, because
        /// WaitCommand_1002 is armed only in the passing branch. The first move always takes the
        /// passing branch. Every difference is appended to Tbox_excel.
        /// </summary>
        private void WaitCommand_1005(object sender, ElapsedEventArgs e)//b阶段
        {
            if (command[4] > 1)
            {
                timer1005.Enabled = false;
                command[4] = 0;
            }

            if (command[4] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        string EPos = TBOX_Pos.Text.Replace(",", "");
                        // MoveCyles is below 2 only on the first move, when no AuxPos2 exists yet;
                        // TBOX_Pos then serves as the reference.
                        if (MoveCyles < 2)
                        {
                            AuxPos1 =int.Parse( TBOX_AuxPos.Text.Replace(",", ""));
                            EPosErr1 = Math.Abs(AuxPos1 - int.Parse(EPos));
                        }
                        else
                        {
                            AuxPos1 = int.Parse(TBOX_AuxPos.Text.Replace(",", ""));
                            EPosErr1 = Math.Abs(AuxPos1 - AuxPos2);
                        }

                        // With posStandard 0 and a threshold of 50, a difference of 130 fails and
                        // 40 passes.
                        posDifference = Math.Abs(EPosErr1 - posStandard);
                        if (MoveCyles > 1 && posDifference > Parameter.m_RecordingPosDifference)
                        {
                            TBOX_Test.AppendText("第" + MoveCyles.ToString() + "次运动结束位置差：" + EPosErr1.ToString() + "  位置误差超出标准！" + "\n");
                            TBOX_Test.ScrollToEnd();
                            System.Windows.MessageBox.Show("位置误差超出标准，立刻停止测试并联系机械工程师跟进确认！" ,"提示");
                        }
                        else
                        {
                            TBOX_Test.AppendText("第" + MoveCyles.ToString() + "次运动结束位置差：" + EPosErr1.ToString() + "  位置误差符合标准！" + "\n");
                            TBOX_Test.ScrollToEnd();

                            command[1] = 1;
                            timer1002.Interval = 2000;
                            timer1002.Elapsed += WaitCommand_1002;
                            timer1002.AutoReset = false;
                            timer1002.Enabled = true;
                        }

                        Tbox_excel.AppendText(EPosErr1.ToString() + "\n");

                    }));

                    command[4]++;
                    MoveCyles++;
                }
            }

        }

        /// <summary>
        /// Starts an even-numbered move with the same distance and wait formula as
        /// WaitCommand_1004.
        /// </summary>
        private void WaitCommand_1002(object sender, ElapsedEventArgs e)//c阶段
        {
            if (command[1] > 1)
            {
                timer1002.Enabled = false;
                command[1] = 0;
            }

            if (command[1] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        OPos = int.Parse(TBOX_Pos.Text.Replace(",", ""));
                        MovePos = int.Parse(TBOX_MovePos.Text);
                        txt_RelTrgt.Text = MovePos.ToString();
                        Relative(Int32.Parse(txt_RelTrgt.Text), false);
                        TBOX_Test.AppendText("第" + MoveCyles.ToString() + "次运动" + MovePos.ToString() + "\n");
                        TBOX_Test.ScrollToEnd();

                        command[2] = 1;
                        timer1003.Interval = Math.Abs(MovePos) / int.Parse(TBOX_Speed.Text) * 1000 + 2000;
                        timer1003.Elapsed += WaitCommand_1003;
                        timer1003.AutoReset = false;
                        timer1003.Enabled = true;
                    }));

                    command[1]++;
                }
            }

        }
        /// <summary>
        /// Starts a read, then compares 2 s later in WaitCommand_1006.
        /// </summary>
        private void WaitCommand_1003(object sender, ElapsedEventArgs e)//c阶段
        {
            if (command[2] > 1)
            {
                timer1003.Enabled = false;
                command[2] = 0;
            }

            if (command[2] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        StartUploadingData();

                        command[5] = 1;
                        timer1006.Interval = 2000;
                        timer1006.Elapsed += WaitCommand_1006;
                        timer1006.AutoReset = false;
                        timer1006.Enabled = true;
                    }));

                    command[2]++;
                }
            }

        }
        /// <summary>
        /// Compares after an even move. A failure here shows the message but the test continues.
        /// With ReducerCyles 6, the rounds check MoveCyles 2, 4 and 6, so the third round ends
        /// after six moves, re-enables the button and writes the CSV.
        /// </summary>
        private void WaitCommand_1006(object sender, ElapsedEventArgs e)//c阶段
        {
            if (command[5] > 1)
            {
                timer1006.Enabled = false;
                command[5] = 0;
            }

            if (command[5] == 1)
            {
                if (Parameter.loadTestingStop == false)
                {
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        AuxPos2 = int.Parse (TBOX_AuxPos.Text.Replace(",", ""));
                        EPosErr2 = Math.Abs(AuxPos2 - AuxPos1); //EPosErr1

                        posDifference = Math.Abs(EPosErr2 - posStandard);
                        if (MoveCyles > 1 && posDifference > Parameter.m_RecordingPosDifference)
                        {
                            TBOX_Test.AppendText("第" + MoveCyles.ToString() + "次运动结束位置差：" + EPosErr2.ToString() + "  位置误差超出标准！" + "\n");
                            TBOX_Test.ScrollToEnd();
                            System.Windows.MessageBox.Show("位置误差超出标准，立刻停止测试并联系机械工程师跟进确认！", "提示");
                        }
                        else
                        {
                            TBOX_Test.AppendText("第" + MoveCyles.ToString() + "次运动结束位置差：" + EPosErr2.ToString() + "  位置误差符合标准！" + "\n");
                            TBOX_Test.ScrollToEnd();
                        }

                        Tbox_excel.AppendText(EPosErr2.ToString() + "\n");
                        Tbox_excel.ScrollToEnd();

                        // MoveCyles rises twice per round, once in WaitCommand_1005 and once at
                        // the end of this handler.
                        if (MoveCyles < ReducerCyles)
                        {
                            command[3] = 1;
                            timer1004.Interval = 2000;
                            timer1004.Elapsed += WaitCommand_1004;
                            timer1004.AutoReset = false;
                            timer1004.Enabled = true;
                        }
                        else
                        {
                            btn_ReducerTesting.IsEnabled = true;
                            //输出测试数据档
                            outputexcel();
                            TBOX_Test.AppendText("测试结束。" + "\n");
                        }
                    }));

                    command[5]++;
                    MoveCyles++;
                }
            }

        }
        #endregion

        /// <summary>
        /// Writes Tbox_excel to ReducerTstingResult.csv in the chosen folder; StreamWriter replaces
        /// an existing file of that name.
        /// </summary>
        private void BTN_Txt_Click(object sender, RoutedEventArgs e)
        {
            WF.FolderBrowserDialog folder = new WF.FolderBrowserDialog();
            if (folder.ShowDialog() == WF.DialogResult.OK)
            {
                string filePath = folder.SelectedPath + "\\ReducerTstingResult.csv";
                using (StreamWriter sw = new StreamWriter(filePath))
                {
                    sw.Write(Tbox_excel.Text);
                }

                System.Windows.MessageBox.Show("导出成功", "提示");
            }
        }
        private void outputexcel()
        {
            WF.FolderBrowserDialog folder = new WF.FolderBrowserDialog();

            // A relative path resolves against the process's current directory, not the
            // AppDomain.BaseDirectory that the config loaders use. StreamWriter throws
            // DirectoryNotFoundException if CyleZoDriver\testData does not exist there.
            string dirPath = ".\\CyleZoDriver\\testData\\ReducerTstingResult.csv";

            // Each finished reducer test overwrites this file.
            using (StreamWriter sw = new StreamWriter(dirPath))
            {
                sw.Write(Tbox_excel.Text);
            }
            System.Windows.MessageBox.Show("测试数据已导出到" + dirPath, "提示");
        }

        #region b阶段录波数据补点

        /// <summary>
        /// Forward recording check. It saves the parameters, loads the position standard from
        /// PosErr.dlg, reads the main pair after 3 s and starts a +524288 relative move 2 s later.
        /// The button stays disabled until that move has been started.
        /// </summary>
        private void BTN_MovePAndRecord_Click(object sender, RoutedEventArgs e)
        {
            TBOX_Test.Clear();
            BTN_MovePAndRecord.IsEnabled = false;
            m_MotionGeneralServices.Save(Axis);

            TBOX_Test.AppendText("测试已开始，全程自动化，不要重复点击！" + "\n");

            Parameter.m_RecordingMode = true;
            GetRecordingPosValue();

            command[6] = 1;
            timer1007.Interval = 3000;
            timer1007.Elapsed += WaitCommand_1007;
            timer1007.AutoReset = false;
            timer1007.Enabled = true;

        }

        private void WaitCommand_1007(object sender, ElapsedEventArgs e)
        {
            if (command[6] > 1)
            {
                timer1007.Enabled = false;
                command[6] = 0;
            }

            if (command[6] == 1)
            {
                TBOX_Test.Dispatcher.Invoke((Action)(() =>
                {
                    StartUploadingData();
                    command[7] = 1;
                    timer1008.Interval = 2000;
                    timer1008.Elapsed += WaitCommand_1008;
                    timer1008.AutoReset = false;
                    timer1008.Enabled = true;
                }));

                command[6]++;
            }
        }

        /// <summary>
        /// autoShowOscillscope can keep this delegate on the UI thread for up to 2 s, pumping
        /// messages, before the button is re-enabled.
        /// </summary>
        private void WaitCommand_1008(object sender, ElapsedEventArgs e)//b1y阶段
        {
            if (command[7] > 1)
            {
                timer1008.Enabled = false;
                command[7] = 0;
            }

            if (command[7] == 1)
            {
                TBOX_Test.Dispatcher.Invoke((Action)(() =>
                {
                    TBOX_Test.AppendText("正转一圈并判断位置误差是否达标" + "\n");
                    Parameter.MoveStatus[0] = true; //Running检测执行
                    Relative(524288,false);
                    autoShowOscillscope(2000);
                    BTN_MovePAndRecord.IsEnabled = true;
                }));

                command[7]++;
            }
        }




        /// <summary>
        /// Backward counterpart using −524288, with a single 2 s delay and no upload; its button
        /// stays enabled.
        /// </summary>
        private void BTN_MoveFAndRecord_Click(object sender, RoutedEventArgs e)
        {
            TBOX_Test.Clear();
            m_MotionGeneralServices.Save(Axis);

            TBOX_Test.AppendText("测试已开始，全程自动化，不要重复点击！" + "\n");

            Parameter.m_RecordingMode = true;
            GetRecordingPosValue();

            command[8] = 1;
            timer1009.Interval = 2000;
            timer1009.Elapsed += WaitCommand_1009;
            timer1009.AutoReset = false;
            timer1009.Enabled = true;
        }

        private void WaitCommand_1009(object sender, ElapsedEventArgs e)
        {
            if (command[8] > 1)
            {
                timer1009.Enabled = false;
                command[8] = 0;
            }

            if (command[8] == 1)
            {
                TBOX_Test.Dispatcher.Invoke((Action)(() =>
                {
                    TBOX_Test.AppendText("反转一圈并判断位置误差是否达标" + "\n");
                    Parameter.MoveStatus[0] = true; //Running检测执行
                    Relative(-524288, false);
                    autoShowOscillscope(2000);
                }));

                command[8]++;
            }
        }

        /// <summary>
        /// Busy-waits up to milliSecond on Environment.TickCount, calling Application.DoEvents so
        /// the UI keeps updating. On the first pass it inspects a new Oscilloscope as OpenOsci
        /// does. It returns at once after opening a window for "Close" or "first"; otherwise it
        /// reshows the inspected instance and keeps pumping until the time is up.
        /// </summary>
        public void autoShowOscillscope(int milliSecond)
        {
            int i0 = 0;
            int start = System.Environment.TickCount;
            while ((Math.Abs(System.Environment.TickCount - start)) < milliSecond)
            {
                if (i0 == 0)
                {
                    Oscilloscope oscli = new Oscilloscope();
                    if (oscli.m_ONOFF == "Close")
                    {
                        oscli = new Oscilloscope();
                        oscli.m_startup = true;
                        oscli.Show();
                        oscli.Connect();
                        return;
                    }
                    else if (oscli.m_ONOFF == "first")
                    {
                        oscli = new Oscilloscope();
                        oscli.m_startup = true;
                        oscli.Show();
                        oscli.Connect();
                        return;
                    }
                    else
                    {
                        oscli.Hide();
                        oscli.Show();
                    }
                    // i0 becomes 1 after the first pass, so the oscilloscope check runs once per
                    // call.
                    i0++;
                }
                else if (i0 >= 1)
                {
                    i0 = 1;
                }
                System.Windows.Forms.Application.DoEvents();
            }
        }

        #endregion

        #region 快捷访问

        /// <summary>
        /// Picks the recording type from the CANAddr box: 1 or 2 gives 142, 3 gives 110, 4 to 6
        /// give 80, and the standard for that type is then loaded. Any other text leaves
        /// Parameter.m_RecordingTyoe and the standard unchanged.
        /// </summary>
        private void Tbox_CanIDChanged(object sender, TextChangedEventArgs e)
        {
            if (Tbox_CanID.Text == "1" || Tbox_CanID.Text == "2")
            {
                Parameter.m_RecordingTyoe = 142;

                GetRecordingValue();

            }
            if (Tbox_CanID.Text == "3")
            {
                Parameter.m_RecordingTyoe = 110;

                GetRecordingValue();
            }
            if (Tbox_CanID.Text == "4" || Tbox_CanID.Text == "5" || Tbox_CanID.Text == "6")
            {
                Parameter.m_RecordingTyoe = 80;

                GetRecordingValue();
            }
        }

        /// <summary>
        /// 获得标准值
        /// </summary>
        public void GetRecordingValue()
        {
            // Files are read from AppDomain.BaseDirectory\CyleZoDriver\configFile. A missing
            // file keeps the previous m_RecordingStandard. int.Parse accepts surrounding white
            // space such as a trailing newline. Any other content throws and is shown in a message
            // box.
            try
            {
                if (Parameter.m_RecordingTyoe == 80)
                {
                    string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\80.dlg");
                    if (System.IO.File.Exists(path))
                    {
                        string value = System.IO.File.ReadAllText(path);
                        Parameter.m_RecordingStandard = int.Parse(value);
                    }
                }
                if (Parameter.m_RecordingTyoe == 110)
                {
                    string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\110.dlg");
                    if (System.IO.File.Exists(path))
                    {
                        string value = System.IO.File.ReadAllText(path);
                        Parameter.m_RecordingStandard = int.Parse(value);
                    }
                }
                if (Parameter.m_RecordingTyoe == 142)
                {
                    string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\142.dlg");
                    if (System.IO.File.Exists(path))
                    {
                        string value = System.IO.File.ReadAllText(path);
                        Parameter.m_RecordingStandard = int.Parse(value);
                    }
                }
            }
            catch (Exception exception)
            {
                System.Windows.MessageBox.Show(exception.ToString(), "");
            }
        }

        /// <summary>
        /// Reads PosErr.dlg into Parameter.m_RecordingPosStandard only while m_RecordingMode is
        /// set; both record buttons set it first. A missing file keeps the old value, and content
        /// int.Parse rejects shows the exception.
        /// </summary>
        public void GetRecordingPosValue()
        {
            try
            {
                if (Parameter.m_RecordingMode)
                {
                    string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\PosErr.dlg");
                    if (System.IO.File.Exists(path))
                    {
                        string value = System.IO.File.ReadAllText(path);
                        Parameter.m_RecordingPosStandard = int.Parse(value);
                    }
                }
            }
            catch (Exception exception)
            {
                System.Windows.MessageBox.Show(exception.ToString(), "");
            }
        }

        /// <summary>
        /// Loads the reducer-test threshold from posDifference.dlg; a missing file keeps the
        /// previous m_RecordingPosDifference.
        /// </summary>
        public void GetRecordingposDifferenceValue()
        {
            try
            {
                string path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"CyleZoDriver\configFile\posDifference.dlg");
                if (System.IO.File.Exists(path))
                {
                    string value = System.IO.File.ReadAllText(path);
                    Parameter.m_RecordingPosDifference = int.Parse(value);
                }
            }
            catch (Exception exception)
            {
                System.Windows.MessageBox.Show(exception.ToString(), "");
            }
        }


        #endregion



        private void BTN_TboxClear_Click(object sender, RoutedEventArgs e)
        {
            TBOX_Test.Clear();
        }


        #region 总装伺服器驱动器工厂测试

        /// <summary>
        /// Turns the motor off on axis A through a new motion service.
        /// </summary>
        private void WaitCommand_1013(object sender, ElapsedEventArgs e)
        {
            if (command[12] > 1)
            {
                timer1013.Enabled = false;
                command[12] = 0;
            }


            if (command[12] == 1)
            {
                TBOX_Test.Dispatcher.Invoke((Action)(() =>
                {
                    m_MotionGeneralServices = new MotionGeneralServices();
                    m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                    m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                    m_MotionGeneralServices.MotorOff("A");
                }));

                command[12]++;
            }
        }

        #endregion

        #region 负载测试

        /// <summary>
        /// Runs the load sequence on its own thread, polling TBOX_Pos every 100 ms through the
        /// dispatcher instead of using timers. The legs are +52428800, −52428800, +131072, two
        /// pairs of +262144/−262144, then −131072. Each leg ends with MotorOff and a 1 s pause once
        /// its position condition holds. The catch here covers only creating and starting the
        /// thread.
        /// </summary>
        private void Btn_load_Testing_Click(object sender, RoutedEventArgs e)
        {
            Parameter.Check_Load_Testing_Threading = "on";
            try
            {
                Thread check_Load_Testing = new Thread(() =>
                {
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        TBOX_Test.Text = "";
                    }));

                    string Get_Pos1 = "";
                    TBOX_Pos.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                          new ThreadStart(delegate ()
                                                          {
                                                              Get_Pos1 = TBOX_Pos.Text;
                                                          }));
                    // Regex.Replace with "," removes the thousands separators, as String.Replace
                    // does elsewhere.
                    string Get_Pos1_splitComma = Regex.Replace(Get_Pos1, ",", "");
                    int num_Get_Pos_1;
                    try
                    {
                        // This parse has its own catch, which shows the exception and ends the
                        // thread.
                        num_Get_Pos_1 = int.Parse(Get_Pos1_splitComma);
                    }
                    catch (Exception ex)
                    {
                        TBOX_Test.Dispatcher.Invoke((Action)(() =>
                        {
                            System.Windows.MessageBox.Show(ex.ToString(), "");
                        }));
                        return;
                    }
                    // Target is the start position plus 52428800, so a start of 1000000 gives
                    // 53428800.
                    int num_Forward_Backward_1 = num_Get_Pos_1 + 52428800;
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        TBOX_Test.AppendText("开始向前转100圈" + "\n");
                        TBOX_Test.ScrollToEnd();
                    }));

                    // Relative reads the text boxes, so this worker thread calls it through the
                    // dispatcher.
                    txt_RelTrgt.Dispatcher.Invoke((Action)(() =>
                    {
                        txt_RelTrgt.Text = "52428800";
                        Relative(Int32.Parse(txt_RelTrgt.Text), false);
                    }));


                    //判断电机已运动到目标位置
                    int Judgment_Get_Pos1_End = 1;
                    while (Judgment_Get_Pos1_End == 1)
                    {
                        string Get_Pos1_now = "";
                        Thread.Sleep(100);
                        TBOX_Pos.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                              new ThreadStart(delegate ()
                                                              {
                                                                  Get_Pos1_now = TBOX_Pos.Text;
                                                              }));
                        string Get_Pos1_now_splitComma = Regex.Replace(Get_Pos1_now, ",", "");
                        int num_Get_Pos1_now = int.Parse(Get_Pos1_now_splitComma);

                        // The stop flag is checked after each position read, so the thread returns
                        // within about one poll of the Stop button.
                        if (Parameter.Check_Load_Testing_Threading == "off")
                        {
                            return;
                        }

                        // The three comparisons together hold as soon as the position reaches the
                        // target minus 500. For a target of 53428800 the wait ends at 53428300 or
                        // above.
                        if (num_Get_Pos1_now >= num_Forward_Backward_1 || num_Get_Pos1_now >= num_Forward_Backward_1 + 500 || num_Get_Pos1_now >= num_Forward_Backward_1 - 500)
                        {
                            m_MotionGeneralServices = new MotionGeneralServices();
                            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                            m_MotionGeneralServices.MotorOff("A");
                            Thread.Sleep(1000);

                            TBOX_Test.Dispatcher.Invoke((Action)(() =>
                            {
                                TBOX_Test.AppendText("开始时位置："+ num_Get_Pos_1.ToString() + "；\n预计运动后位置：" + num_Forward_Backward_1.ToString()+ "；\n实际运动后位置："+ num_Get_Pos1_now.ToString() + "\n");
                                TBOX_Test.AppendText("向前转100圈完成" + "\n");
                                TBOX_Test.ScrollToEnd();
                            }));
                            Judgment_Get_Pos1_End = 2;
                        }
                    }
                    string Get_Pos2 = "";
                    TBOX_Pos.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                          new ThreadStart(delegate ()
                                                          {
                                                              Get_Pos2 = TBOX_Pos.Text;
                                                          }));
                    string Get_Pos2_splitComma = Regex.Replace(Get_Pos2, ",", "");
                    int num_Get_Pos_2 = int.Parse(Get_Pos2_splitComma);
                    // This target is measured from the position read after the forward leg, not
                    // from the first start.
                    int num_After_Backward_100 = num_Get_Pos_2 - 52428800;
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        TBOX_Test.AppendText("开始向后转100圈" + "\n");
                        TBOX_Test.ScrollToEnd();
                    }));

                    txt_RelTrgt.Dispatcher.Invoke((Action)(() =>
                    {
                        txt_RelTrgt.Text = "-52428800";
                        Relative(Int32.Parse(txt_RelTrgt.Text), false);
                    }));

                    //判断电机已运动到目标位置
                    int Judgment_Get_Pos2_End = 1;
                    while (Judgment_Get_Pos2_End == 1)
                    {
                        string Get_Pos2_now = "";
                        Thread.Sleep(100);
                        TBOX_Pos.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                              new ThreadStart(delegate ()
                                                              {
                                                                  Get_Pos2_now = TBOX_Pos.Text;
                                                              }));
                        string Get_Pos2_now_splitComma = Regex.Replace(Get_Pos2_now, ",", "");
                        int num_Get_Pos2_now = int.Parse(Get_Pos2_now_splitComma);

                        if (Parameter.Check_Load_Testing_Threading == "off")
                        {
                            return;
                        }
                        // Here the comparisons hold once the position is at most the target plus
                        // 500.
                        if (num_Get_Pos2_now <= num_After_Backward_100 || num_Get_Pos2_now <= num_After_Backward_100 + 500 || num_Get_Pos2_now <= num_After_Backward_100 - 500)
                        {
                            m_MotionGeneralServices = new MotionGeneralServices();
                            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                            m_MotionGeneralServices.MotorOff("A");
                            Thread.Sleep(1000);

                            TBOX_Test.Dispatcher.Invoke((Action)(() =>
                            {
                                TBOX_Test.AppendText("开始时位置：" + num_Get_Pos_2.ToString() + "；\n预计运动后位置：" + num_After_Backward_100.ToString() + "；\n实际运动后位置：" + num_Get_Pos2_now.ToString() + "\n");
                                TBOX_Test.AppendText("向后转100圈完成" + "\n");
                                TBOX_Test.ScrollToEnd();
                            }));
                            Judgment_Get_Pos2_End = 2;
                        }
                    }

                    string Get_Pos3 = "";
                    TBOX_Pos.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                          new ThreadStart(delegate ()
                                                          {
                                                              Get_Pos3 = TBOX_Pos.Text;
                                                          }));
                    string Get_Pos3_splitComma = Regex.Replace(Get_Pos3, ",", "");
                    int num_Get_Pos_3 = int.Parse(Get_Pos3_splitComma);
                    int num_Forward_90 = num_Get_Pos_3 + 131072;
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        TBOX_Test.AppendText("开始向前转90°" + "\n");
                        TBOX_Test.ScrollToEnd();
                    }));

                    txt_RelTrgt.Dispatcher.Invoke((Action)(() =>
                    {
                        txt_RelTrgt.Text = "131072";
                        Relative(Int32.Parse(txt_RelTrgt.Text), false);
                    }));

                    //判断电机已运动到目标位置
                    int Judgment_Get_Pos3_End = 1;
                    while (Judgment_Get_Pos3_End == 1)
                    {
                        string Get_Pos3_now = "";
                        Thread.Sleep(100);
                        TBOX_Pos.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                              new ThreadStart(delegate ()
                                                              {
                                                                  Get_Pos3_now = TBOX_Pos.Text;
                                                              }));
                        string Get_Pos3_now_splitComma = Regex.Replace(Get_Pos3_now, ",", "");
                        int num_Get_Pos3_now = int.Parse(Get_Pos3_now_splitComma);

                        if (Parameter.Check_Load_Testing_Threading == "off")
                        {
                            return;
                        }
                        // As in the first leg, this holds once the position reaches the target
                        // minus 500.
                        if (num_Get_Pos3_now >= num_Forward_90 || num_Get_Pos3_now >= num_Forward_90- 500 || num_Get_Pos3_now >= num_Forward_90 + 500)
                        {
                            m_MotionGeneralServices = new MotionGeneralServices();
                            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                            m_MotionGeneralServices.MotorOff("A");
                            Thread.Sleep(1000);

                            TBOX_Test.Dispatcher.Invoke((Action)(() =>
                            {
                                TBOX_Test.AppendText("开始时位置：" + num_Get_Pos_3.ToString() + "；\n预计运动后位置：" + num_Forward_90.ToString() + "；\n实际运动后位置：" + num_Get_Pos3_now.ToString() + "\n");
                                TBOX_Test.AppendText("向前转90°完成" + "\n");
                                TBOX_Test.ScrollToEnd();
                            }));
                            Judgment_Get_Pos3_End = 2;
                        }
                    }

                    // Two forward/back pairs of 262144 counts, each measured from the position
                    // read just before its leg.
                    for (int i = 0; i < 2; i++)
                    {
                        string Get_Pos4 = "";
                        TBOX_Pos.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                              new ThreadStart(delegate ()
                                                              {
                                                                  Get_Pos4 = TBOX_Pos.Text;
                                                              }));
                        string Get_Pos4_splitComma = Regex.Replace(Get_Pos4, ",", "");
                        int num_Get_Pos_4 = int.Parse(Get_Pos4_splitComma);
                        int num_Forward_180_10 = num_Get_Pos_4 + 262144;

                        if (Parameter.Check_Load_Testing_Threading == "off")
                        {
                            return;
                        }
                        TBOX_Test.Dispatcher.Invoke((Action)(() =>
                        {
                            TBOX_Test.AppendText("开始向前转180°" + "\n");
                            TBOX_Test.ScrollToEnd();
                        }));

                        txt_RelTrgt.Dispatcher.Invoke((Action)(() =>
                        {
                            txt_RelTrgt.Text = "262144";
                            Relative(Int32.Parse(txt_RelTrgt.Text), false);
                        }));

                        //判断电机已运动到目标位置
                        int Judgment_Get_Pos4_End = 1;
                        while (Judgment_Get_Pos4_End == 1)
                        {
                            string Get_Pos4_now = "";
                            Thread.Sleep(100);
                            TBOX_Pos.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                                  new ThreadStart(delegate ()
                                                                  {
                                                                      Get_Pos4_now = TBOX_Pos.Text;
                                                                  }));
                            string Get_Pos4_now_splitComma = Regex.Replace(Get_Pos4_now, ",", "");
                            int num_Get_Pos4_now = int.Parse(Get_Pos4_now_splitComma);

                            if (Parameter.Check_Load_Testing_Threading == "off")
                            {
                                return;
                            }
                            if (num_Get_Pos4_now >= num_Forward_180_10 || num_Get_Pos4_now >= num_Forward_180_10 + 500 || num_Get_Pos4_now >= num_Forward_180_10 - 500)
                            {
                                m_MotionGeneralServices = new MotionGeneralServices();
                                m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                                m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                                m_MotionGeneralServices.MotorOff("A");
                                Thread.Sleep(1000);

                                TBOX_Test.Dispatcher.Invoke((Action)(() =>
                                {
                                    TBOX_Test.AppendText("开始时位置：" + num_Get_Pos_4.ToString() + "；\n预计运动后位置：" + num_Forward_180_10.ToString() + "；\n实际运动后位置：" + num_Get_Pos4_now.ToString() + "\n");
                                    TBOX_Test.AppendText("向前转180°完成" + "\n");
                                    TBOX_Test.ScrollToEnd();
                                }));
                                Judgment_Get_Pos4_End = 2;
                            }
                        }

                        string Get_Pos5 = "";
                        TBOX_Pos.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                              new ThreadStart(delegate ()
                                                              {
                                                                  Get_Pos5 = TBOX_Pos.Text;
                                                              }));
                        string Get_Pos5_splitComma = Regex.Replace(Get_Pos5, ",", "");
                        int num_Get_Pos_5 = int.Parse(Get_Pos5_splitComma);
                        int num_Backward_180_10 = num_Get_Pos_5 - 262144;
                        TBOX_Test.Dispatcher.Invoke((Action)(() =>
                        {
                            TBOX_Test.AppendText("开始向后转180°" + "\n");
                            TBOX_Test.ScrollToEnd();
                        }));

                        txt_RelTrgt.Dispatcher.Invoke((Action)(() =>
                        {
                            txt_RelTrgt.Text = "-262144";
                            Relative(Int32.Parse(txt_RelTrgt.Text), false);
                        }));

                        //判断电机已运动到目标位置
                        int Judgment_Get_Pos5_End = 1;
                        while (Judgment_Get_Pos5_End == 1)
                        {
                            string Get_Pos5_now = "";
                            Thread.Sleep(100);
                            TBOX_Pos.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                                  new ThreadStart(delegate ()
                                                                  {
                                                                      Get_Pos5_now = TBOX_Pos.Text;
                                                                  }));
                            string Get_Pos5_now_splitComma = Regex.Replace(Get_Pos5_now, ",", "");
                            int num_Get_Pos5_now = int.Parse(Get_Pos5_now_splitComma);

                            if (Parameter.Check_Load_Testing_Threading == "off")
                            {
                                return;
                            }
                            // Holds once the position is at most the target plus 500.
                            if (num_Get_Pos5_now <= num_Backward_180_10 || num_Get_Pos5_now <= num_Backward_180_10 - 500 || num_Get_Pos5_now <= num_Backward_180_10 + 500)
                            {
                                m_MotionGeneralServices = new MotionGeneralServices();
                                m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                                m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                                m_MotionGeneralServices.MotorOff("A");
                                Thread.Sleep(1000);

                                TBOX_Test.Dispatcher.Invoke((Action)(() =>
                                {
                                    TBOX_Test.AppendText("开始时位置：" + num_Get_Pos_5.ToString() + "；\n预计运动后位置：" + num_Backward_180_10.ToString() + "；\n实际运动后位置：" + num_Get_Pos5_now.ToString() + "\n");
                                    TBOX_Test.AppendText("向后转180°完成" + "\n");
                                    TBOX_Test.ScrollToEnd();
                                }));
                                Judgment_Get_Pos5_End = 2;
                            }
                        }
                    }

                    string Get_Pos6 = "";
                    TBOX_Pos.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                          new ThreadStart(delegate ()
                                                          {
                                                              Get_Pos6 = TBOX_Pos.Text;
                                                          }));
                    string Get_Pos6_splitComma = Regex.Replace(Get_Pos6, ",", "");
                    int num_Get_Pos_6 = int.Parse(Get_Pos6_splitComma);
                    int num_Backward_90 = num_Get_Pos_6 - 131072;
                    TBOX_Test.Dispatcher.Invoke((Action)(() =>
                    {
                        TBOX_Test.AppendText("开始向后转90°" + "\n");
                        TBOX_Test.ScrollToEnd();
                    }));

                    txt_RelTrgt.Dispatcher.Invoke((Action)(() =>
                    {
                        txt_RelTrgt.Text = "-131072";
                        Relative(Int32.Parse(txt_RelTrgt.Text), false);
                    }));

                    //判断电机已运动到目标位置
                    int Judgment_Get_Pos6_End = 1;
                    while (Judgment_Get_Pos6_End == 1)
                    {
                        string Get_Pos6_now = "";
                        Thread.Sleep(100);
                        TBOX_Pos.Dispatcher.Invoke(DispatcherPriority.Normal,
                                                              new ThreadStart(delegate ()
                                                              {
                                                                  Get_Pos6_now = TBOX_Pos.Text;
                                                              }));
                        string Get_Pos6_now_splitComma = Regex.Replace(Get_Pos6_now, ",", "");
                        int num_Get_Pos6_now = int.Parse(Get_Pos6_now_splitComma);

                        if (Parameter.Check_Load_Testing_Threading == "off")
                        {
                            return;
                        }
                        // Holds once the position is at most the target plus 500; this is the last
                        // leg of the sequence.
                        if (num_Get_Pos6_now <= num_Backward_90 || num_Get_Pos6_now <= num_Backward_90 + 500 || num_Get_Pos6_now <= num_Backward_90 - 500)
                        {
                            m_MotionGeneralServices = new MotionGeneralServices();
                            m_MotionGeneralServices.ErrorEvent += new SimpleEvent(ErrorEventHandler);
                            m_MotionGeneralServices.ServiceEndedEvent += new CommunicatorEvent(ServiceEndedEvent);
                            m_MotionGeneralServices.MotorOff("A");
                            Thread.Sleep(1000);

                            TBOX_Test.Dispatcher.Invoke((Action)(() =>
                            {
                                TBOX_Test.AppendText("开始时位置：" + num_Get_Pos_6.ToString() + "；\n预计运动后位置：" + num_Backward_90.ToString() + "；\n实际运动后位置：" + num_Get_Pos6_now.ToString() + "\n");
                                TBOX_Test.AppendText("向后转90°完成" + "\n负载测试结束");
                                TBOX_Test.ScrollToEnd();
                            }));
                            Judgment_Get_Pos6_End = 2;
                        }
                    }

                });
                check_Load_Testing.Start();
            }
            catch (Exception exception)
            {
                System.Windows.MessageBox.Show(exception.ToString(), "");
            }
        }

        #endregion




        #region MapTable获取数据

        /// <summary>
        /// Reads a table entry by entry. xAxisData gets 1 to 2048 when Parameter.MorV is set
        /// (MapTable[i]) and 1 to 2000 otherwise (VbusRecord[i]). A local timer starts the
        /// WaitCommand_2000/2001 loop after 1 s. At the end the texts go to yAxisData, the
        /// oscilloscope opens and this window closes.
        /// </summary>
        public void GetMapTable()
        {
            Parameter.xAxisData.Clear();
            Parameter.yAxisData.Clear();
            Parameter.dataConversion.Clear();

            if (Parameter.MorV)//模型机
            {
                // i runs from 1 to 2048 inclusive.
                for (int i = 1; i < 2049; i++)
                {
                    Parameter.xAxisData.Add(i);
                }
            }
            else
            {
                for (int i = 1; i < 2001; i++)
                {
                    Parameter.xAxisData.Add(i);
                }
            }
            Parameter.MapTableStatus = true;

            m_index = 1;

            // A local Timer that hides the static timer1 field; the handlers below do the same.
            System.Timers.Timer timer1 = new System.Timers.Timer();
            timer1.Interval = 1000;
            timer1.Elapsed += WaitCommand_2000;
            timer1.AutoReset = false;
            timer1.Enabled = true;
            timer1.Start();


        }


        //显示进度
        public void showProgress()
        {
            // Shows m_index over the total count, for example 5/2048.
            label3.Content = "正在读取" + m_index + "/" + Parameter.xAxisData.Count;
        }

        public void clearProgress()
        {
            label3.Content = "";
        }

        /// <summary>
        /// Points the main pair at entry m_index, starts its read and shows progress. It then
        /// appends the non-empty text of TBOX_MapTable and TBOX_VbusRecord to dataConversion; what
        /// those boxes hold then depends on whether this entry's reply has already arrived. m_index
        /// advances after the UI work and is copied to Parameter.matableNum.
        /// </summary>
        private void WaitCommand_2000(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    InitCommandListForLoop(out m_CommandsList);

                    InitCommandStringToControlForLoop(out m_CommandStringToControl);

                    StartUploadingData();
                    Pos_For_OurTesting.instance.showProgress();

                    if (TBOX_MapTable.Text != "")
                    {
                        Parameter.dataConversion.Add(TBOX_MapTable.Text);
                    }
                    if (TBOX_VbusRecord.Text != "")
                    {
                        Parameter.dataConversion.Add(TBOX_VbusRecord.Text);
                    }

                    System.Timers.Timer timer1 = new System.Timers.Timer();
                    timer1.Interval = 50;
                    timer1.Elapsed += WaitCommand_2001;
                    timer1.AutoReset = false;
                    timer1.Enabled = true;
                    timer1.Start();
                }));

                m_index += 1;
                Parameter.matableNum = m_index;
            }
            catch (Exception exception)
            {
                System.Windows.MessageBox.Show(exception.ToString());
            }
        }

        /// <summary>
        /// Continues after 50 ms while m_index is below 2049 (MorV) or 2001. After the last entry
        /// it appends TBOX_MapTable's text once more, parses every non-empty string into yAxisData,
        /// sets OscilloscopeStatus[5], opens the oscilloscope and closes this window. A non-numeric
        /// entry makes int.Parse throw, and the exception is shown.
        /// </summary>
        private void WaitCommand_2001(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    if (Parameter.MorV)//模型机
                    {
                        if (m_index < 2049)
                        {
                            System.Timers.Timer timer1 = new System.Timers.Timer();
                            timer1.Interval = 50;
                            timer1.Elapsed += WaitCommand_2000;
                            timer1.AutoReset = false;
                            timer1.Enabled = true;
                            timer1.Start();
                            return;
                        }

                        Parameter.dataConversion.Add(TBOX_MapTable.Text);

                        for (int k = 0; k < Parameter.dataConversion.Count; k++)
                        {
                            if (Parameter.dataConversion[k] != "")
                            {
                                Parameter.yAxisData.Add(int.Parse(Parameter.dataConversion[k]));
                            }
                        }

                        Pos_For_OurTesting.instance.clearProgress();
                        Parameter.OscilloscopeStatus[5] = true;//断点示波器
                        OpenOsci();

                        ThisClose();
                    }
                    else//现场机
                    {
                        if (m_index < 2001)
                        {
                            System.Timers.Timer timer1 = new System.Timers.Timer();
                            timer1.Interval = 50;
                            timer1.Elapsed += WaitCommand_2000;
                            timer1.AutoReset = false;
                            timer1.Enabled = true;
                            timer1.Start();
                            return;
                        }
                        Parameter.dataConversion.Add(TBOX_MapTable.Text);

                        for (int k = 0; k < Parameter.dataConversion.Count; k++)
                        {
                            if (Parameter.dataConversion[k] != "")
                            {
                                Parameter.yAxisData.Add(int.Parse(Parameter.dataConversion[k]));
                            }
                        }

                        Pos_For_OurTesting.instance.clearProgress();
                        Parameter.OscilloscopeStatus[5] = true;//断点示波器
                        OpenOsci();

                        ThisClose();
                    }

                }));

            }
            catch (Exception exception)
            {
                System.Windows.MessageBox.Show(exception.ToString());
            }
        }
        #endregion


        /// <summary>
        /// Builds a one-name list for entry m_index, such as MapTable[5] or VbusRecord[5]. The map
        /// below binds the same name to the matching box.
        /// </summary>
        private void InitCommandListForLoop(out List<string> commandsList)
        {
            commandsList = new List<string>();
            if (Parameter.MorV)
            {
                RetrieveData.CommandsListVision("MapTable[" + m_index.ToString() + "]", commandsList);
            }
            else
            {
                RetrieveData.CommandsListVision("VbusRecord[" + m_index.ToString() + "]", commandsList);
            }
        }

        private void InitCommandStringToControlForLoop(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            if (Parameter.MorV)
            {
                RetrieveData.CommandsDictVision("MapTable[" + m_index.ToString() + "]", TBOX_MapTable, commandStringToControl);
            }
            else
            {
                RetrieveData.CommandsDictVision("VbusRecord[" + m_index.ToString() + "]", TBOX_VbusRecord, commandStringToControl);
            }
        }

        /// <summary>
        /// Uses the name at s_index in configCommandsList1, bound to TBOX_ConfigParameter; s_index
        /// must stay below that list's count.
        /// </summary>
        private void CommandListForAutoComparison(out List<string> commandsList)
        {
            commandsList = new List<string>();
            RetrieveData.CommandsListVision(Parameter.configCommandsList1[s_index], commandsList);
        }

        private void CommandStringToControlAutoComparison(out Dictionary<string, Control> commandStringToControl)
        {
            commandStringToControl = new Dictionary<string, Control>();
            RetrieveData.CommandsDictVision(Parameter.configCommandsList1[s_index], TBOX_ConfigParameter, commandStringToControl);
        }


        private void TBOX_MapTableChanged(object sender, TextChangedEventArgs e)
        {
            this.TBOX_MapTable.Text = TBOX_MapTable.Text;
        }
        private void TBOX_VbusRecordChanged(object sender, TextChangedEventArgs e)
        {
            this.TBOX_VbusRecord.Text = TBOX_VbusRecord.Text;
        }

        private void TBOX_MotorOnChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Publishes the latest RecStat text to Parameter.m_RecStatString; the one-second loop
        /// keeps refreshing it.
        /// </summary>
        private void TBOX_RecStatChanged(object sender, TextChangedEventArgs e)
        {
            Parameter.m_RecStatString = TBOX_RecStat.Text;
        }



        #region 输出MapTable数据档

        /// <summary>
        /// Writes TBOX_Register to MaptableList.csv under CyleZoDriver\testData, relative to the
        /// current directory, replacing any earlier file.
        /// </summary>
        private void outputMapTableToExcel()
        {
            WF.FolderBrowserDialog folder = new WF.FolderBrowserDialog();

            string dirPath = ".\\CyleZoDriver\\testData\\MaptableList.csv";

            using (StreamWriter sw = new StreamWriter(dirPath))
            {
                sw.Write(TBOX_Register.Text);
            }
            System.Windows.MessageBox.Show("MapTable数据已导出到" + dirPath, "提示");
        }

        #endregion



        private void TBOX_ConfigParameterChanged(object sender, TextChangedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                TBOX_ConfigParameter.Text = TBOX_ConfigParameter.Text;
            }));
        }



        #region 出货前数据核对

        #region 出货前数据读取

        /// <summary>
        /// Factory check. It reads each name in configCommandsList1 into TBOX_ConfigParameter,
        /// collects the replies in configCommandsList2 and compares them with configCommandsList3.
        /// It starts at s_index 0 after 500 ms. WaitCommand_2002 reads, WaitCommand_2004 records
        /// and WaitCommand_2003 loops or compares, 150 ms per hop.
        /// </summary>
        public void getComparisonValue()
        {
            s_index = 0;
            Parameter.configCommandsList2.Clear();

            System.Timers.Timer timer1 = new System.Timers.Timer();
            timer1.Interval = 500;
            timer1.Elapsed += WaitCommand_2002;
            timer1.AutoReset = false;
            timer1.Enabled = true;
            timer1.Start();
        }

        /// <summary>
        /// Points the main pair at configCommandsList1[s_index], empties the box, starts the read
        /// and reports progress. The result is checked 150 ms later.
        /// </summary>
        private void WaitCommand_2002(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                CommandListForAutoComparison(out m_CommandsList);//实时读取对应的控件文本

                CommandStringToControlAutoComparison(out m_CommandStringToControl);//实时获取控件

                TBOX_ConfigParameter.Text = "";
                StartUploadingData();

                Parameter.compareProgress = s_index;

                if (!Parameter.compareMode)//单一核对
                {
                    // compareMode false sends progress to Quality's display, true to
                    // ParameterSet's.
                    Quality.instance.showProgress();
                }
                else
                {
                    ParameterSet.instance.showProgress();
                }

                System.Timers.Timer timer1 = new System.Timers.Timer();
                timer1.Interval = 150;
                timer1.Elapsed += WaitCommand_2004;
                timer1.AutoReset = false;
                timer1.Enabled = true;
                timer1.Start();
            }));
        }

        private void WaitCommand_2004(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                // The box is emptied before each read, so only a reply for s_index is recorded. A
                // blank box, also a reply later than 150 ms, stops the whole run with a message.
                if (!string.IsNullOrWhiteSpace(TBOX_ConfigParameter.Text))
                {
                    Parameter.configCommandsList2.Add(TBOX_ConfigParameter.Text);
                    Tbox_excel.Text += (TBOX_ConfigParameter.Text + "\n");

                    s_index++;
                    System.Timers.Timer timer1 = new System.Timers.Timer();
                    timer1.Interval = 150;
                    timer1.Elapsed += WaitCommand_2003;
                    timer1.AutoReset = false;
                    timer1.Enabled = true;
                    timer1.Start();
                }
                else
                {
                    System.Windows.MessageBox.Show("采集数据异常，请重启软件再采集！", "提示");
                }
            }));
        }



        /// <summary>
        /// Loops while s_index is below both Parameter.configCount and xmlDic.Count. Once it
        /// reaches xmlDic.Count while still below configCount, it compares the two lists entry by
        /// entry after trimming, so " 100" equals "100". Each mismatch adds a text to
        /// configCommandsList4, and the report follows 1 s later. When s_index is not below
        /// configCount, nothing more happens.
        /// </summary>
        private void WaitCommand_2003(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    if (s_index < Parameter.configCount)
                    {
                        if (s_index < Parameter.xmlDic.Count)
                        {
                            System.Timers.Timer timer1 = new System.Timers.Timer();
                            timer1.Interval = 150;
                            timer1.Elapsed += WaitCommand_2002;
                            timer1.AutoReset = false;
                            timer1.Enabled = true;
                            timer1.Start();
                            return;
                        }
                        else
                        {
                            //核对各参数是否相等
                            if (Parameter.configCommandsList2.Count == Parameter.configCommandsList3.Count)
                            {
                                // This comparison runs only when both lists have equal counts;
                                // otherwise the run stops with a message and no report.
                                for (int i = 0; i < Parameter.xmlDic.Count; i++)
                                {
                                    if (Parameter.configCommandsList2[i].Trim() != Parameter.configCommandsList3[i].Trim())
                                    {
                                        string instruction = "参数" + Parameter.configCommandsList1[i] + "=" + Parameter.configCommandsList2[i] + "与"
                                            + Parameter.configCommandsList1[i] + "标准值=" + Parameter.configCommandsList3[i] + "不匹配！" + "\r\n";

                                        Parameter.configCommandsList4.Add(instruction);
                                    }
                                }

                                System.Timers.Timer timer1 = new System.Timers.Timer();
                                timer1.Interval = 1000;
                                timer1.Elapsed += WaitCommand_2005;
                                timer1.AutoReset = false;
                                timer1.Enabled = true;
                                timer1.Start();
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("参数核对异常，请重启软件后再核对！", "提示");
                            }

                            return;
                        }
                    }
                }));
            }
            catch (Exception exception)
            {
                System.Windows.MessageBox.Show(exception.ToString());
            }
        }

        /// <summary>
        /// An empty configCommandsList4 means every value matched. Otherwise each mismatch text is
        /// appended to Parameter.txtGuide. Either way this window closes before
        /// Quality.instance.showDifference runs.
        /// </summary>
        private void WaitCommand_2005(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    //判断核对各参数是否相等
                    if (Parameter.configCommandsList4.Count < 1)
                    {
                        System.Windows.MessageBox.Show("出厂参数核对无误！", "提示");
                    }
                    else
                    {
                        foreach (string instruction in Parameter.configCommandsList4)
                        {
                            Parameter.txtGuide += instruction;
                        }
                        System.Windows.MessageBox.Show("出厂参数核对有误！", "提示");
                    }

                    this.ThisClose();
                    Quality.instance.showDifference();
                    return;
                }));
            }
            catch (Exception exception)
            {
                System.Windows.MessageBox.Show(exception.ToString());
            }
        }
        #endregion

        #region 导出文档
        /// <summary>
        /// Writes each collected reply on its own line to a CSV under CyleZoDriver\testData,
        /// relative to the current directory. sw.Close and the end of the using block both release
        /// the file.
        /// </summary>
        private void outputexcel2()
        {
            WF.FolderBrowserDialog folder = new WF.FolderBrowserDialog();

            using (StreamWriter sw = new StreamWriter(".\\CyleZoDriver\\testData\\读取值.csv"))
            {
                foreach (string commandList in Parameter.configCommandsList2)
                {
                    sw.Write(commandList + "\n");
                }
                sw.Close();
            }
        }
        #endregion

        #endregion

        #region 录波停止测试

        /// <summary>
        /// Starts the same comparison run as getComparisonValue.
        /// </summary>
        private void BTN_Test2_Click(object sender, RoutedEventArgs e)
        {
            s_index = 0;
            Parameter.configCommandsList2.Clear();

            System.Timers.Timer timer1 = new System.Timers.Timer();
            timer1.Interval = 500;
            timer1.Elapsed += WaitCommand_2002;
            timer1.AutoReset = false;
            timer1.Enabled = true;
            timer1.Start();
        }
        #endregion


        #region 参数获取

        /// <summary>
        /// Starts a Conflt read, then parses whatever TBOX_Conflt holds when the next lines run.
        /// Empty text gives 0, a number gives that number, and other text makes Convert.ToInt32
        /// throw.
        /// </summary>
        public void getErrCode()
        {
            RDConflt(out this.m_CommandsList);//获取错误类型代码的读取指令
            RSConflt( out this.m_CommandStringToControl);//根于读取指令获取对应的控件

            StartUploadingData();        //实时读取文本

            if (!TBOX_Conflt.Text.Equals(""))
            {
                Parameter.errCodeNumber = System.Convert.ToInt32(TBOX_Conflt.Text);
            }
            else
            {
                Parameter.errCodeNumber = 0;
            }
        }

        /// <summary>
        /// Points the main pair at Pos and MotorOn and starts the read; TBOX_PosChanged then copies
        /// the position to Parameter.realPos.
        /// </summary>
        public void getPos()
        {
            PosCommandList(out this.m_CommandsList);
            PosCommandStringToControl(out this.m_CommandStringToControl);
            StartUploadingData();
        }

        private void TBOX_PosChanged(object sender, TextChangedEventArgs e)
        {
            Parameter.realPos = TBOX_Pos.Text;
        }
        #endregion
        #endregion
    }
}
