/*
 * Runs a stepwise torque-calibration procedure for motion axis "A". Step names are read from an
 * XML test-item file onto up to seven buttons, which are unlocked one after another, and the last
 * clicked step is saved in a history XML config. A clicked button's caption goes through
 * Comply_Test, which either acts at once or starts one of five worker threads that send speed and
 * motor commands and start oscilloscope collections through PlanA.instance. The workers advance by
 * polling shared state: Parameter.TorqueTestStep, Parameter.Osci_data[3], and the Recstat, Tagstat
 * and MotorStat copies that the loop started by Connect refreshes every 800 ms. Connect must run
 * before any step that moves the motor, because it is the only place that creates
 * m_MotionGeneralServices.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanleRia;
using BelviVo;
using System.Windows.Threading;
using VelraZo;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Media.Imaging;
using OscilloscopeLibrary;


namespace CyleZo
{
    /// <summary>
    /// AssistPage6.xaml 的交互逻辑
    /// </summary>
    public partial class AssistPage6 : Window
    {
        //定义计数器
        int lockNum = 0;
        /// <summary>
        /// Toggle for Button_Click_2. At 0 the next click releases every step button; at 1 the next
        /// click locks them again to the saved step and resets the toggle to 0.
        /// </summary>
        int btnLockNum = 0;
        
        /// <summary>
        /// Ticks every 30 ms once Window_Loaded_1 has set it up. Save starts it and
        /// WaitCommand_6000 stops it. The lockNum counter above lets SaveTimer_Start arm only one
        /// confirmation timer per save, until WaitCommand_6066 clears it.
        /// </summary>
        DispatcherTimer Save_Timer = new DispatcherTimer();
        /// <summary>
        /// History config with two nodes under 负载界面 that the step logic relies on. 扭矩测试步骤 holds how
        /// many step buttons SetText showed. 步骤 holds the last clicked step, which readStep and
        /// Button_Click_2 read back.
        /// </summary>
        public string xmlpath2 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\history\\ConfigFile.xml");
        /// <summary>
        /// Each child node of this file becomes one step button, and the node name becomes its
        /// caption. Comply_Test picks the action by substring match on that caption, so node names
        /// must contain the expected keywords.
        /// </summary>
        string TestItemPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\QualityConfigFile\\负载界面管理\\扭矩标定测试.xml");
        /// <summary>
        /// Filled by bind with keys "btn1" to "btn7". Every loop looks buttons up as "btn" + i for
        /// i from 1 upward, so the keys must stay consecutive and start at 1.
        /// </summary>
        Hashtable hst;

        /// <summary>
        /// Created in Connect. StartUploadingData hands it the command list and the
        /// command-to-control map, so device values appear in txt_1 to txt_16.
        /// </summary>
        private BelviVo.DataControlsUploader m_DataControlsUploader;

        /// <summary>
        /// Each of these fields gets a new Thread every time its run starts. StopTestThread,
        /// stoptest and Window_Closing_1 abort only those whose btnTag flag is still set.
        /// </summary>
        private Thread fileThread;
        private Thread fileThread2;
        private Thread fileThread3;
        private Thread fileThread4;
        private Thread fileThread5;
        /// <summary>
        /// Running flags for the worker threads. Index 0 is the speed run (fileThread), 1 no-load
        /// (fileThread2), 2 loaded (fileThread3), 3 horizontal check (fileThread4), 4 parameter
        /// reset (fileThread5). A flag is set before its thread starts and cleared when the thread
        /// finishes or is aborted; while it is set, Comply_Test refuses to start that run again.
        /// </summary>
        private bool[] btnTag = new bool[5];

        /// <summary>
        /// Both the message list and the sender are replaced before every send in
        /// ContinuousRelative and setSpeed, so each batch holds only its own three commands.
        /// </summary>
        private List<string> m_MessagesList = new List<string>();
        private CommandListSender m_CommandListSender = new CommandListSender();

        /// <summary>
        /// Keeps the polling loop in Connect running. Window_Closing_1 clears it, and the loop ends
        /// after its current 800 ms sleep.
        /// </summary>
        bool tdStatus = false;
        /// <summary>
        /// Assigned only in Connect. Every motor command in this window goes through it for axis
        /// "A".
        /// </summary>
        private MotionGeneralServices m_MotionGeneralServices;

        private List<string> m_CommandsList;
        private Dictionary<string, Control> m_CommandStringToControl;

        /// <summary>
        /// Speeds for the current model, refilled by readXML or readXML2 from the values
        /// GetElements places in a dictionary. SpeedTest needs exactly seven: indexes 0 to 5 drive
        /// the six speed stages, and index 6 is used by autoTest5. The list is shared, so a reload
        /// while autoTest is waiting changes the speeds its later stages pick up.
        /// </summary>
        List<string> speedList = new List<string>();

        /// <summary>
        /// Starts as "first". Connect and Window_Loaded_1 set it to "", and Window_Closing_1 sets
        /// it to "Close".
        /// </summary>
        public string m_ONOFF = "first";

        /// <summary>
        /// Stores the window in the static instance field. It does not connect to the device; that
        /// happens in Connect.
        /// </summary>
        public AssistPage6()
        {
            InitializeComponent();
            instance = this;


        }
        /// <summary>
        /// Creates the motion services and the uploader, then builds the command map and starts
        /// uploading through GetInfo. It then starts a background loop that copies three shared
        /// status values into the static fields below.
        /// </summary>
        public void Connect()
        {
            m_ONOFF = "";
            m_MotionGeneralServices = new MotionGeneralServices();
            m_DataControlsUploader = new BelviVo.DataControlsUploader();
            tdStatus = true;
            GetInfo();

            Thread mark1 = new Thread(new ThreadStart(() =>
            {
                while (tdStatus)
                {
                    // Invoke is synchronous, so each copy runs on the UI thread and finishes
                    // before the 800 ms sleep. The worker threads read these copies, not Parameter
                    // directly.
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {

                        MotorStat = Parameter.motionStat;

                        Recstat = Parameter.m_RecStatString;
                        Tagstat = Parameter.drPageList[20];
                    }));
                    Thread.Sleep(800);
                }
            }));

            // A background thread, so this loop does not keep the process alive after the windows
            // close.
            mark1.IsBackground = true;
            mark1.Start();
        }

        /// <summary>
        /// Holds the most recently constructed window.
        /// </summary>
        public static AssistPage6 instance;
        /// <summary>
        /// Recording status. The stop paths treat "2" or "3" as recording in progress and call
        /// StopRec. autoTest4 waits for "2" or "3" and then for "4".
        /// </summary>
        private static string Recstat = "";
        /// <summary>
        /// Last clicked step number. buttonLock resets it to 0 once it reaches the saved step
        /// count.
        /// </summary>
        private static int step = 0;
        /// <summary>
        /// Copy of Parameter.drPageList[20]. After its relative move, autoTest4 waits for it to
        /// show "2" and then "4".
        /// </summary>
        private static string Tagstat = "";
        /// <summary>
        /// autoTest5 turns the motor off first when this reads "1".
        /// </summary>
        private static string MotorStat = "";
        public void showpic()
        {
            // Picks the picture for Parameter.m_Mode from Parameter.imagesPath2. "70", "70F" and
            // "70S" share index 0, the other five modes use indexes 1 to 5, and an unlisted mode
            // leaves the current image unchanged.
            switch (Parameter.m_Mode)
            {
                case "70":
                    this.I_mage.Source = new BitmapImage(new Uri(Parameter.imagesPath2[0]));
                    break;
                case "80":
                    this.I_mage.Source = new BitmapImage(new Uri(Parameter.imagesPath2[1]));
                    break;
                case "90":
                    this.I_mage.Source = new BitmapImage(new Uri(Parameter.imagesPath2[2]));
                    break;
                case "110":
                    this.I_mage.Source = new BitmapImage(new Uri(Parameter.imagesPath2[3]));
                    break;
                case "142":
                    this.I_mage.Source = new BitmapImage(new Uri(Parameter.imagesPath2[4]));
                    break;
                case "170":
                    this.I_mage.Source = new BitmapImage(new Uri(Parameter.imagesPath2[5]));
                    break;
                case "70F":
                    this.I_mage.Source = new BitmapImage(new Uri(Parameter.imagesPath2[0]));
                    break;
                case "70S":
                    this.I_mage.Source = new BitmapImage(new Uri(Parameter.imagesPath2[0]));
                    break;
                default:
                    break;
            }
        }
        public void GetInfo()
        {
            // The list and the map must exist before StartUploadingData, because the uploader
            // receives both of them.
            InitCommandList2(true, out m_CommandsList);
            InitCommandStringToControl2(true, out m_CommandStringToControl);
            StartUploadingData();


        }
        private void InitCommandList2(bool isWithJerk, out List<string> commandsList)
        {
            // Asks RetrieveData to append the command strings for Speed and TorqSenCalib[1] to
            // [15]. These are the same sixteen names that InitCommandStringToControl2 maps to text
            // boxes.
            commandsList = new List<string> { };


            RetrieveData.CommandsListVision("Speed", commandsList);

            RetrieveData.CommandsListVision("TorqSenCalib[1]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[2]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[3]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[4]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[5]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[6]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[7]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[8]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[9]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[10]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[11]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[12]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[13]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[14]", commandsList);
            RetrieveData.CommandsListVision("TorqSenCalib[15]", commandsList);
        }
        private void InitCommandStringToControl2(bool isWithJerk, out Dictionary<string, Control> commandStringToControl)
        {
            // Speed goes to txt_16, and TorqSenCalib[n] goes to txt_n for n from 1 to 15.
            commandStringToControl = new Dictionary<string, Control> { };
            RetrieveData.CommandsDictVision("Speed", txt_16, commandStringToControl);

            RetrieveData.CommandsDictVision("TorqSenCalib[1]", txt_1, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[2]", txt_2, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[3]", txt_3, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[4]", txt_4, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[5]", txt_5, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[6]", txt_6, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[7]", txt_7, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[8]", txt_8, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[9]", txt_9, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[10]", txt_10, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[11]", txt_11, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[12]", txt_12, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[13]", txt_13, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[14]", txt_14, commandStringToControl);
            RetrieveData.CommandsDictVision("TorqSenCalib[15]", txt_15, commandStringToControl);

        }
        #region 绑定按钮,写入文件按钮放大
        private void SetText()
        {
            // Hides all seven buttons, then reads the test items and writes their count to 扭矩测试步骤
            // so buttonLock and Button_Click_2 know how many steps exist. The first count buttons
            // are then shown with the node names as captions. bind must run first, since this
            // method reads hst.
            XmlNodeList nodelist;
            for (int i = 1; i <= hst.Count; i++)
            {
                Button btn = (Button)hst["btn" + i];
                btn.Visibility = Visibility.Collapsed;
            }
            XmlReader.AddTestitem(TestItemPath, out nodelist);
            XmlWriter.writeNodeValue(xmlpath2, @"负载界面//扭矩测试步骤", nodelist.Count.ToString());
            for (int i = 1; i <= nodelist.Count; i++)
            {
                Button btn = (Button)hst["btn" + i];
                // If the caption assignment throws, the exception is swallowed and the button is
                // still shown with its existing content.
                try
                {
                    btn.Content = nodelist[i - 1].Name;
                }
                catch
                {
                }

                btn.Visibility = Visibility.Visible;
            }
        }
        //绑定按钮
        private void bind()
        {
            // Rebuilds the lookup from scratch. Each key is "btn" plus a step number, matching how
            // SetText, buttonLock and buttonRelease build their keys.
            hst = new Hashtable();
            hst.Add("btn1", btn_step1);
            hst.Add("btn2", btn_step2);
            hst.Add("btn3", btn_step3);
            hst.Add("btn4", btn_step4);
            hst.Add("btn5", btn_step5);
            hst.Add("btn6", btn_step6);
            hst.Add("btn7", btn_step7);
        }

        /// <summary>
        /// 开始读取数据
        /// </summary>
        private void StartUploadingData()
        {
            // The uploader reads axis "A", the same axis every motion command in this window
            // targets.
            string axisArrayLetter = "A";
            if (axisArrayLetter == null || axisArrayLetter == "")
            {
                axisArrayLetter = "A";
            }

            m_DataControlsUploader.StartUploadingData(m_CommandsList, m_CommandStringToControl, axisArrayLetter);
        }
        #endregion
        /// <summary>
        /// 按键锁
        /// </summary>
        /// <param name="setpNum"></param>
        private void buttonLock(int setpNum)
        {
            // For a step n, buttons 1 to n turn green, button n + 1 is enabled, and later buttons
            // are disabled. Green buttons keep whatever IsEnabled state they already had. Example
            // with 5 saved steps and n = 2: btn1 and btn2 turn green, btn3 is enabled, btn4 to
            // btn7 are disabled.
            int k = 0;
            string categor = "";

            // Convert.ToInt32 returns 0 for a null string and throws FormatException for
            // non-numeric node text.
            k = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, @"负载界面//扭矩测试步骤", categor));


            // Reaching the last step counts as finished, so the sequence restarts from step 1 and
            // the static step is cleared too.
            if (setpNum == k)
            {
                setpNum = 0;
                step = 0;
            }

            for (int i = 1; i <= hst.Count; i++)//循环总步骤数量
            {
                // With n = 0 every button turns gray and is disabled, and btn_step1 is enabled
                // again on each pass. The net result is that only the first step can be clicked.
                if (setpNum == 0)
                {
                    Button btn = (Button)hst["btn" + i];
                    btn.Background = Brushes.LightGray;
                    btn.IsEnabled = false;
                    btn_step1.IsEnabled = true;
                }
                else if (i < (setpNum + 1))
                {
                    Button btn = (Button)hst["btn" + i];
                    btn.Background = Brushes.Green;
                }
                else if (i < (setpNum + 2))
                {
                    Button btn = (Button)hst["btn" + i];
                    btn.IsEnabled = true;
                }
                else
                {
                    Button btn = (Button)hst["btn" + i];
                    btn.IsEnabled = false;
                }

            }
        }
        /// <summary>
        /// 打开位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

            // Sets the shared view selector and starts a collection through PlanA, as the step
            // runs do. Unlike them, it changes neither TorqueTestStep nor picName.
            Parameter.ViewNum[ 0] = 43;
            PlanA.instance.Collect(6, 8, 1);



        }
        private void readStep()
        {
            // Restores the lock state from the saved step, so reopening the window continues where
            // the operator left off. A saved 0 leaves only step 1 clickable.
            int k = 0;
            string categor = "";

            k = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, @"负载界面//步骤", categor));

            this.buttonLock(k);
        }
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {

            // The order below matters. bind fills hst for SetText, and SetText writes the step
            // count that buttonLock, called from readStep, compares against.
            m_ONOFF = "";

            //加载完这个界面的步骤
            bind();
            SetText();//设定初始步骤
            readStep();
            showpic();
            //快读保存的时间

            Save_Timer.Interval = TimeSpan.FromMilliseconds(30);
            // The tick handler is attached here, so the Save progress display depends on this
            // window having loaded.
            Save_Timer.Tick += SaveTimer_Start;
        }

        //保存完成后弹窗提示
        private void SaveTimer_Start(object sender, EventArgs e)
        {

            // Each tick advances the bar. Once Parameter.Instance.m_IsSave is set elsewhere, the
            // flag is consumed, and when lockNum is 0 a one-shot timer is armed to show the
            // confirmation 5000 ms later.
            prog.Value++;

            if (Parameter.Instance.m_IsSave)
            {
                Parameter.Instance.m_IsSave = false;

                // lockNum stops a second save flag, arriving during the wait, from arming another
                // confirmation timer.
                if (lockNum == 0 && !Parameter.Instance.m_IsSave)
                {
                    // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
                    // WaitCommand_6000 marshals back through the Dispatcher.
                    System.Timers.Timer timerwhile = new System.Timers.Timer() { Interval = 5000 };
                    timerwhile.Elapsed += new ElapsedEventHandler(WaitCommand_6000);
                    timerwhile.AutoReset = false;
                    timerwhile.Enabled = true;
                    timerwhile.Start();
                    lockNum++;
                }
            }

        }
        //控制进度条5秒后弹框
        private void WaitCommand_6000(object sender, ElapsedEventArgs e)
        {
            // On the UI thread this fills the bar and stops the tick timer. It then shows the
            // message in Chinese or English depending on Parameter.comboboxStyle, and re-enables
            // the window that Save disabled.
            this.Dispatcher.Invoke(new Action(delegate//等待5000ms后弹出提示
            {
                prog.Value = 100;
                Save_Timer.Stop();
                if (!Parameter.comboboxStyle)
                {
                    MessageBox.Show("保存成功！", "提示");
                }
                else
                {
                    MessageBox.Show("Saved！", "Tips");
                }

                this.IsEnabled = true;
                prog.Visibility = Visibility.Collapsed;
                prog.Value = 0;

                // MessageBox.Show blocks until it is dismissed, so this 2 s timer starts only
                // after the operator closes the confirmation.
                System.Timers.Timer timerwhile = new System.Timers.Timer() { Interval = 2000 };
                timerwhile.Elapsed += new ElapsedEventHandler(WaitCommand_6066);
                timerwhile.AutoReset = false;
                timerwhile.Enabled = true;
                timerwhile.Start();

            }));
        }
        private void WaitCommand_6066(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread and only clears lockNum. After that, the next save flag
            // can arm a new confirmation.
            lockNum = 0;

        }
        public void StopTestThread()
        {
            // Aborts each worker whose flag is set and clears the flag. Unlike stoptest and
            // Window_Closing_1, it does not stop a running recording.
            if (btnTag[0])
            {
                fileThread.Abort();
                btnTag[0] = false;
            }
            if (btnTag[1])
            {
                fileThread2.Abort();
                btnTag[1] = false;
            }
            if (btnTag[2])
            {
                fileThread3.Abort();
                btnTag[2] = false;
            }
            if (btnTag[3])
            {
                fileThread4.Abort();
                btnTag[3] = false;
            }
            if (btnTag[4])
            {
                fileThread5.Abort();
                btnTag[4] = false;
            }
        }

        private void Window_Closing_1(object sender, EventArgs e)
        {
            // For each running worker, this aborts the thread and calls StopRec when Recstat shows
            // "2" or "3". Recstat changes only through the UI-thread poll, so it stays the same
            // for the whole handler.
            if (btnTag[0])
            {
                fileThread.Abort();
                if (Recstat == "2" || Recstat == "3")
                {
                    PlanA.instance.StopRec();
                }
                btnTag[0] = false;
            }
            if (btnTag[1])
            {
                fileThread2.Abort();
                if (Recstat == "2" || Recstat == "3")
                {
                    PlanA.instance.StopRec();
                }
                btnTag[1] = false;
            }
            if (btnTag[2])
            {
                fileThread3.Abort();
                if (Recstat == "2" || Recstat == "3")
                {
                    PlanA.instance.StopRec();
                }
                btnTag[2] = false;
            }
            if (btnTag[3])
            {
                fileThread4.Abort();
                if (Recstat == "2" || Recstat == "3")
                {
                    PlanA.instance.StopRec();
                }
                btnTag[3] = false;
            }
            if (btnTag[4])
            {
                fileThread5.Abort();
                if (Recstat == "2" || Recstat == "3")
                {
                    PlanA.instance.StopRec();
                }
                btnTag[4] = false;
            }
            // After the workers, the handler marks the window closed and ends the status loop.
            // RetrieveData is then notified that this window has closed.
            m_ONOFF = "Close";

            tdStatus = false;
            RetrieveData.AssistPage6Close();
        }
        public void stoptest()
        {
            // Same abort and stop-recording sequence as Window_Closing_1, but the status loop
            // keeps running and m_ONOFF is left unchanged.
            if (btnTag[0])
            {
                fileThread.Abort();
                if (Recstat == "2" || Recstat == "3")
                {
                    PlanA.instance.StopRec();
                }
                btnTag[0] = false;
            }
            if (btnTag[1])
            {
                fileThread2.Abort();
                if (Recstat == "2" || Recstat == "3")
                {
                    PlanA.instance.StopRec();
                }
                btnTag[1] = false;
            }
            if (btnTag[2])
            {
                fileThread3.Abort();
                if (Recstat == "2" || Recstat == "3")
                {
                    PlanA.instance.StopRec();
                }
                btnTag[2] = false;
            }
            if (btnTag[3])
            {
                fileThread4.Abort();
                if (Recstat == "2" || Recstat == "3")
                {
                    PlanA.instance.StopRec();
                }
                btnTag[3] = false;
            }
            if (btnTag[4])
            {
                fileThread5.Abort();
                if (Recstat == "2" || Recstat == "3")
                    PlanA.instance.StopRec();
                btnTag[4] = false;
            }

        }
        private void btn_step1_Click(object sender, RoutedEventArgs e)
        {
            // Locks the buttons and saves the step before running the caption's test. The step
            // therefore counts as reached even if Comply_Test refuses to start because a run is
            // busy.
            step = 1;
            this.buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, @"负载界面//步骤", step.ToString());
            this.Comply_Test(btn_step1.Content.ToString());
        }

        //测试样机phmi标定检查项
        private void Comply_Test(string testitem)
        {
            // Clears the PlanA text boxes and shows the chosen item. The branches below match
            // captions by substring in order, and the first match wins.
            PlanA.instance.ClearTbox(true, true, "", "");
            PlanA.instance.ShowText("扭矩标定: " + testitem);

            if (testitem.Contains("空载采集DoformMotor"))
            {
                // Each threaded run checks its own btnTag flag, so the same run cannot start twice
                // while its thread is alive. Different runs can overlap.
                if (btnTag[1])
                {
                    MessageBox.Show("测试正在进行中，请勿重复点击");
                    return;
                }
                PlanA.instance.CleanVList();
                NoloadTest();

               
            }
            else if (testitem.Contains("空载标定"))
            {
                if (btnTag[0])
                {
                    MessageBox.Show("测试正在进行中，请勿重复点击");
                    return;
                }
                PlanA.instance.CleanVList();
                // Holds the UI thread for one second after CleanVList, before SpeedTest reads the
                // speeds.
                System.Threading.Thread.Sleep(1000);
                SpeedTest();
            }
            else if (testitem.Contains("负载采集DoformMotor"))
            {
                if (btnTag[2])
                {
                    MessageBox.Show("测试正在进行中，请勿重复点击");
                    return;
                }
                PlanA.instance.CleanVList();
                this.LoadTest();
            }
            else if (testitem.Contains("负载标定"))
            {
                // Not threaded and not flag-guarded. It runs on the UI thread after the operator
                // dismisses the levelling prompt.
                PlanA.instance.CleanVList();
                MessageBox.Show("请检查模组是否已水平放置，确认后开始测试");
                this.LoadCalibration();
            }
            else if (testitem.Contains("开启功能"))
            {
                // Sends SetSpecialNum5 for axis "A" directly; no thread is started.
                m_MotionGeneralServices.SetSpecialNum5("A");
            }
            else if (testitem.Contains("水平检查"))
            {
                if (btnTag[3])
                {
                    MessageBox.Show("测试正在进行中，请勿重复点击");
                    return;
                }
                PlanA.instance.CleanVList();
                MessageBox.Show("请检查模组是否已水平放置，确认后开始测试");
                this.HorizontalTest();
            }
            else if (testitem.Contains("恢复出厂默认运动参数"))
            {
                this.ResetParameter();
            }
        }

        private void ResetParameter()
        {
            // Each start method sets its flag before starting the thread, so a click arriving
            // meanwhile already sees the run as busy. None of these threads is marked as
            // background, so a run still waiting keeps the process alive until it ends or is
            // aborted.
            btnTag[4] = true;
            fileThread5 = new Thread(autoTest5);
            fileThread5.Start();
        }

        private void HorizontalTest()
        {
            btnTag[3] = true;
            fileThread4 = new Thread(autoTest4);
            fileThread4.Start(); 
        }

        private void NoloadTest()
        {
            btnTag[1] = true;
            fileThread2 = new Thread(autoTest2);
            fileThread2.Start(); 
        }
        private void LoadTest()
        {
            btnTag[2] = true;
            fileThread3 = new Thread(autoTest3);
            fileThread3.Start();
        }
        //速度题目调试
        private void SpeedTest()
        {
            // Builds the config element name from the mode and gear strings. Example: m_Mode "80"
            // with m_Geration "reducer100" gives "模式80型号减速比100".
            string Reducer = Parameter.m_Geration.Replace("reducer", "减速比");
            string Modelnumber = "模式" + Parameter.m_Mode + "型号" + Reducer;
            readXML(Modelnumber);
            // Exactly seven speeds are required, even though this run uses six. When the count is
            // wrong no flag is set and no thread starts.
            if(speedList.Count!=7)
                {
                MessageBox.Show("获取速度异常");
                return ;
            }
            // Copies the six stage speeds into asp3Array slots 6 to 11. A non-numeric entry makes
            // Convert.ToInt32 throw FormatException here.
            Parameter.asp3Array[6] = Convert.ToInt32(speedList[0]);
            Parameter.asp3Array[7] = Convert.ToInt32(speedList[1]);
            Parameter.asp3Array[8] = Convert.ToInt32(speedList[2]);
            Parameter.asp3Array[9] = Convert.ToInt32(speedList[3]);
            Parameter.asp3Array[10] = Convert.ToInt32(speedList[4]);
            Parameter.asp3Array[11] = Convert.ToInt32(speedList[5]);
            btnTag[0] = true;
            fileThread = new Thread(autoTest);
            fileThread.Start();
        }

        private void LoadCalibration()
        {
            // TorqueTestStep is set before the speed lookup, so it changes even when the lookup
            // fails.
            Parameter.TorqueTestStep = "负载标定";
            string Reducer = Parameter.m_Geration.Replace("reducer", "减速比");
            string Modelnumber = "模式" + Parameter.m_Mode + "型号" + Reducer;
            this.readXML2(Modelnumber);
            // Only the first entry of the load-speed file is used. An empty first value skips the
            // whole sequence without a message.
            if (speedList.Count ==0)
            {
                MessageBox.Show("获取速度异常");
                return;
            }
            if (speedList[0] != "" )
            {
                Parameter.brake = true;
                Parameter.ViewNum[ 0] = 43;
                // Hands the speed to PlanA, sets the brake flag and picture name, starts the
                // collection, and only then enables the motor.
                PlanA.instance.Setvalue(speedList[0]);
                LanleRia.Parameter.picName = "负载标定";
                PlanA.instance.Collect(6, 12, 1);
                m_MotionGeneralServices.MotorOn("A");
            }
        }

        private void txt_Recstat_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void readXML(string category)
        {

            // Reloads 速度模式.xml on every call and collects the root's child elements named after
            // the model. XDocument.Load throws if the file is missing or is not valid XML.
            speedList.Clear();
            XDocument document = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\扭矩标定配置文件\\速度模式.xml"));
            Dictionary<string, string> m_listValues = new Dictionary<string, string>();
            
            MotionGeneralServices.GetElements(document.Root.Elements(category), m_listValues, "Left");
            foreach (KeyValuePair<string, string> kvp in m_listValues)
            {
                speedList.Add(kvp.Value);
            }
        }

        private void readXML2(string category)
        {

            // Same as readXML, but reads 负载测试速度模式.xml. Both methods overwrite the shared
            // speedList.
            speedList.Clear();
            XDocument document = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyleZoDriver\\configFile\\eRobs\\扭矩标定配置文件\\负载测试速度模式.xml"));
            Dictionary<string, string> m_listValues = new Dictionary<string, string>();
             
            MotionGeneralServices.GetElements(document.Root.Elements(category), m_listValues, "Left");
            foreach (KeyValuePair<string, string> kvp in m_listValues)
            {
                speedList.Add(kvp.Value);
            }
        }

        //连续速度运动
        public void ContinuousRelative(int Speed)
        {
            // Runs on the UI thread; when the caller is already on the UI thread, Invoke runs the
            // delegate inline. Speed is sent signed and used unsigned for the ramps: -5566 sends
            // "ASpeed=-5566", "AAccel=5566" and "ADecel=5566". The method then selects motion mode
            // 0, enables the motor, and arms a 1 s one-shot timer that starts the move.
            this.Dispatcher.Invoke((Action)(() =>
            {
                m_CommandListSender = new CommandListSender();
                m_MessagesList = new List<string>();
                m_MessagesList.Add("ASpeed=" + Speed.ToString() + "\r");
                m_MessagesList.Add("AAccel=" + Math.Abs(Speed) + "\r");
                m_MessagesList.Add("ADecel=" + Math.Abs(Speed) + "\r");
                m_CommandListSender.Send(m_MessagesList, true);
                m_MotionGeneralServices.GetMotionStat("A");
                m_MotionGeneralServices.SetMotionMode("A", 0);
                m_MotionGeneralServices.MotorOn("A");
                System.Timers.Timer timerwhile = new System.Timers.Timer() { Interval = 1000 };
                timerwhile.Elapsed += new ElapsedEventHandler(WaitCommand_1);
                timerwhile.AutoReset = false;
                timerwhile.Enabled = true;
                timerwhile.Start();
            }));

        }

        private void WaitCommand_1(object sender, ElapsedEventArgs e)
        {
           

            // Runs on a thread-pool thread, about one second after the motor was enabled, and
            // starts the continuous move.
            m_MotionGeneralServices.Begin("A");
        }
        #region
        public void Save()
        {
            // Saves the axis parameters, shows the progress bar and disables the whole window.
            // Only WaitCommand_6000 re-enables it, after SaveTimer_Start has seen
            // Parameter.Instance.m_IsSave set.
            this.Dispatcher.Invoke((Action)(() =>
            {
                //保存数据库
                m_MotionGeneralServices.Save("A");
                prog.Visibility = Visibility.Visible;
                Save_Timer.Start();
                this.IsEnabled = false;
            }));
        }
        #endregion
        //所有自动项目
        private void autoTest()
        {
            // Starts at stage 1 when TorqueTestStep is "速度1" or contains no "速度". Otherwise it
            // resumes at the stage named, "速度2" to "速度6", and skips the earlier ones. Each stage
            // sets the speed, waits 3 s for the motor to settle, and starts a collection on the UI
            // thread. It then polls every 200 ms until TorqueTestStep names the next stage, and
            // waits another 2 s.
            if (Parameter.TorqueTestStep == "速度1" || !Parameter.TorqueTestStep.Contains("速度"))
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    ContinuousRelative(Convert.ToInt32(speedList[0]));

                }));
                System.Threading.Thread.Sleep(3000);
                this.Dispatcher.Invoke((Action)(() =>
                {
                    // Stage 1 writes TorqueTestStep itself, so an entry from a non-speed value is
                    // recorded as "速度1". Unlike the later stages it always calls Collect and does
                    // not clear Osci_data[3].
                    Parameter.TorqueTestStep = "速度1";
                    Parameter.picName = "速度1";
                    if (Parameter.lockButton)
                    {
                        Parameter.ViewNum[ 0] = 43;
                    }
                    // SampTime is 524288 divided by the speed, rounded to the nearest integer.
                    // Example: speed 1000 gives quotient 524, remainder 288, not above 500, so
                    // "524". Speed 3000 gives 174, remainder 2288, above 1500, so "175". A speed
                    // of 0 throws DivideByZeroException.
                    if ((524288 % Convert.ToInt32(speedList[0])) > Convert.ToInt32(speedList[0]) / 2)
                    {
                        Parameter.SampTime = (524288 / Convert.ToInt32(speedList[0]) + 1).ToString();
                    }
                    else//余数不大于一半
                    {
                        Parameter.SampTime = (524288 / Convert.ToInt32(speedList[0])).ToString();
                    }
                    PlanA.instance.Collect(8, 10, 1);
                }));

                // There is no timeout. Only the step being advanced, by other code or through
                // Button_Click_3, or an abort ends this wait.
                while (true)
                {
                    if (Parameter.TorqueTestStep == "速度2")
                    {
                        break;
                    }

                    Thread.Sleep(200);
                }
                System.Threading.Thread.Sleep(2000);
            }

            if (Parameter.TorqueTestStep == "速度2")
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    ContinuousRelative(Convert.ToInt32(speedList[1]));



                }));
                System.Threading.Thread.Sleep(3000);
                this.Dispatcher.Invoke((Action)(() =>
                {
                    // Later stages clear the completion flag before starting a new capture. With
                    // lockButton set they call Collect; otherwise they switch the view with Change
                    // and call StartRecord.
                    Parameter.Osci_data[3] = false;
                    Parameter.picName = "速度2";
                    if (Parameter.lockButton)
                    {
                        Parameter.ViewNum[ 0] = 43;
                    }
                    if ((524288 % Convert.ToInt32(speedList[1])) > Convert.ToInt32(speedList[1]) / 2)
                    {
                        Parameter.SampTime = (524288 / Convert.ToInt32(speedList[1]) + 1).ToString();
                    }
                    else//余数不大于一半
                    {
                        Parameter.SampTime = (524288 / Convert.ToInt32(speedList[1])).ToString();
                    }
                    if (Parameter.lockButton == true)
                    {
                        PlanA.instance.Collect(7, 10, 1);
                    }
                    else
                    {
                        PlanA.instance.Change(7, 10);
                        PlanA.instance.StartRecord();
                    }

                }));

                while (true)
                {
                    if (Parameter.TorqueTestStep == "速度3")
                    {
                        break;
                    }

                    Thread.Sleep(200);
                }
                System.Threading.Thread.Sleep(2000);
            }

            if (Parameter.TorqueTestStep == "速度3")
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    ContinuousRelative(Convert.ToInt32(speedList[2]));
                }));
                System.Threading.Thread.Sleep(3000);

                this.Dispatcher.Invoke((Action)(() =>
                {
                    Parameter.Osci_data[3] = false;
                    Parameter.picName = "速度3";
                    if (Parameter.lockButton)
                    {
                        Parameter.ViewNum[ 0] = 43;
                    }
                    if ((524288 % Convert.ToInt32(speedList[2])) > Convert.ToInt32(speedList[2]) / 2)
                    {
                        Parameter.SampTime = (524288 / Convert.ToInt32(speedList[2]) + 1).ToString();
                    }
                    else//余数不大于一半
                    {
                        Parameter.SampTime = (524288 / Convert.ToInt32(speedList[2])).ToString();
                    }
                    if (Parameter.lockButton == true)
                    {
                        PlanA.instance.Collect(7, 10, 1);
                    }
                    else
                    {
                        PlanA.instance.Change(7, 10);
                        PlanA.instance.StartRecord();
                    }

                }));

                while (true)
                {
                    if (Parameter.TorqueTestStep == "速度4")
                    {
                        break;
                    }

                    Thread.Sleep(200);
                }
                System.Threading.Thread.Sleep(2000);
            }


            if (Parameter.TorqueTestStep == "速度4")
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    ContinuousRelative(Convert.ToInt32(speedList[3]));


                }));
                System.Threading.Thread.Sleep(3000);
                this.Dispatcher.Invoke((Action)(() =>
                {
                    Parameter.Osci_data[3] = false;
                    Parameter.picName = "速度4";
                    if (Parameter.lockButton)
                    {
                        Parameter.ViewNum[ 0] = 43;
                    }
                    if ((524288 % Convert.ToInt32(speedList[3])) > Convert.ToInt32(speedList[3]) / 2)
                    {
                        Parameter.SampTime = (524288 / Convert.ToInt32(speedList[3]) + 1).ToString();
                    }
                    else//余数不大于一半
                    {
                        Parameter.SampTime = (524288 / Convert.ToInt32(speedList[3])).ToString();
                    }
                    if (Parameter.lockButton == true)
                    {
                        PlanA.instance.Collect(7, 10, 1);
                    }
                    else
                    {
                        PlanA.instance.Change(7, 10);
                        PlanA.instance.StartRecord();
                    }

                }));

                while (true)
                {
                    if (Parameter.TorqueTestStep == "速度5")
                    {
                        break;
                    }

                    Thread.Sleep(200);
                }
                System.Threading.Thread.Sleep(2000);
            }
            if (Parameter.TorqueTestStep == "速度5")
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    ContinuousRelative(Convert.ToInt32(speedList[4]));

                }));
                System.Threading.Thread.Sleep(3000);
                this.Dispatcher.Invoke((Action)(() =>
                {
                    Parameter.Osci_data[3] = false;
                    Parameter.picName = "速度5";
                    if (Parameter.lockButton)
                    {
                        Parameter.ViewNum[ 0] = 43;
                    }
                    if ((524288 % Convert.ToInt32(speedList[4])) > Convert.ToInt32(speedList[4]) / 2)
                    {
                        Parameter.SampTime = (524288 / Convert.ToInt32(speedList[4]) + 1).ToString();
                    }
                    else//余数不大于一半
                    {
                        Parameter.SampTime = (524288 / Convert.ToInt32(speedList[4])).ToString();
                    }
                    if (Parameter.lockButton == true)
                    {
                        PlanA.instance.Collect(7, 10, 1);
                    }
                    else
                    {
                        PlanA.instance.Change(7, 10);
                        PlanA.instance.StartRecord();
                    }


                }));

                while (true)
                {
                    if (Parameter.TorqueTestStep == "速度6")
                    {
                        break;
                    }

                    Thread.Sleep(200);
                }
                System.Threading.Thread.Sleep(2000);
            }
            if (Parameter.TorqueTestStep == "速度6")
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    ContinuousRelative(Convert.ToInt32(speedList[5]));

                }));
                System.Threading.Thread.Sleep(3000);
                this.Dispatcher.Invoke((Action)(() =>
                {
                    Parameter.Osci_data[3] = false;
                    if (Parameter.lockButton)
                    {
                        Parameter.ViewNum[ 0] = 43;
                    }
                    Parameter.picName = "速度6";
                    if ((524288 % Convert.ToInt32(speedList[5])) > Convert.ToInt32(speedList[5]) / 2)
                    {
                        Parameter.SampTime = (524288 / Convert.ToInt32(speedList[5]) + 1).ToString();
                    }
                    else//余数不大于一半
                    {
                        Parameter.SampTime = (524288 / Convert.ToInt32(speedList[5])).ToString();
                    }
                    if (Parameter.lockButton == true)
                    {
                        PlanA.instance.Collect(7, 10, 1);
                    }
                    else
                    {
                        PlanA.instance.Change(7, 10);
                        PlanA.instance.StartRecord();
                    }
                }));
                // The flag is cleared right after the stage 6 capture starts; this run does not
                // wait for that capture to finish.
                btnTag[0] = false;
            }
        }

        //空载测试
        private void autoTest2()
        {
            // Three stages keyed by TorqueTestStep values beginning with "空载-": enable the motor
            // and capture, capture while turning forward, then capture while turning in reverse.
            // Any value without that prefix restarts at the first stage.
            if (Parameter.TorqueTestStep == "空载-使能采集DeformMotor" || !Parameter.TorqueTestStep.Contains("空载-"))
            {
                Parameter.TorqueTestStep = "空载-使能采集DeformMotor";
                Parameter.picName = "空载-使能采集DeformMotor";
                this.Dispatcher.Invoke((Action)(() =>
                {
                    m_MotionGeneralServices.MotorOn("A");
                }));
                // Waits 2 s after enabling the motor before the first capture. The stage then
                // holds until the step becomes the forward stage.
                System.Threading.Thread.Sleep(2000);
                this.Dispatcher.Invoke((Action)(() =>
                {
                    Parameter.ViewNum[ 0] = 43;
                    PlanA.instance.Collect(6, 12, 1);
                }));
                while (true)
                {
                    if (Parameter.TorqueTestStep == "空载-正转采集DeformMotor")
                    {
                        break;
                    }

                    Thread.Sleep(200);
                }
                System.Threading.Thread.Sleep(2000);
            }

            if (Parameter.TorqueTestStep == "空载-正转采集DeformMotor")
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    // The forward and reverse stages use the same magnitude with opposite signs,
                    // so the ramp values sent are equal.
                    ContinuousRelative(5566);
                }));
                System.Threading.Thread.Sleep(3000);
                this.Dispatcher.Invoke((Action)(() =>
                {
                    Parameter.picName = "空载-正转采集DeformMotor";
                    if (Parameter.lockButton)
                    {
                        Parameter.ViewNum[ 0] = 43;
                        PlanA.instance.Collect(8, 9, 1);
                    }
                    else
                    {
                        PlanA.instance.Change(8, 9);
                        PlanA.instance.StartRecord();
                    }
                }));
                while (true)
                {
                    if (Parameter.TorqueTestStep == "空载-反转采集DeformMotor")
                    {
                        break;
                    }

                    Thread.Sleep(200);
                }
                System.Threading.Thread.Sleep(2000);
            }

            if (Parameter.TorqueTestStep == "空载-反转采集DeformMotor")
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    ContinuousRelative(-5566);
                }));
                System.Threading.Thread.Sleep(3000);

                this.Dispatcher.Invoke((Action)(() =>
                {
                    Parameter.picName = "空载-反转采集DeformMotor";
                    if (Parameter.lockButton)
                    {
                        Parameter.ViewNum[ 0] = 43;
                        PlanA.instance.Collect(8, 9, 1);
                    }
                    else
                    {
                        PlanA.instance.Change(8, 9);
                        PlanA.instance.StartRecord();
                    }
                }));
                // Only the reverse stage waits for Osci_data[3] to signal a finished capture. It
                // then clears the signal and the busy flag.
                do
                {
                    Thread.Sleep(100);
                }
                while (Parameter.Osci_data[3] != true);//等到结束
                Parameter.Osci_data[3] = false;
                btnTag[1] = false;
            }
        }

        //负载测试
        private void autoTest3()
        {
            // Same three-stage sequence as autoTest2, keyed by values beginning with "负载-". It
            // waits 3 s after enabling and sets picName after that wait.
            if (Parameter.TorqueTestStep == "负载-使能采集DeformMotor" || !Parameter.TorqueTestStep.Contains("负载-"))
            {
                Parameter.TorqueTestStep = "负载-使能采集DeformMotor";
                this.Dispatcher.Invoke((Action)(() =>
                {
                    m_MotionGeneralServices.MotorOn("A");
                }));
                System.Threading.Thread.Sleep(3000);
                this.Dispatcher.Invoke((Action)(() =>
                {
                    Parameter.picName = "负载-使能采集DeformMotor";
                    Parameter.ViewNum[ 0] = 43;
                    PlanA.instance.Collect(6, 12, 1);

                }));
                while (true)
                {
                    if (Parameter.TorqueTestStep == "负载-正转采集DeformMotor")
                    {
                        break;
                    }

                    Thread.Sleep(200);
                }
                System.Threading.Thread.Sleep(2000);
            }

            if (Parameter.TorqueTestStep == "负载-正转采集DeformMotor")
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    ContinuousRelative(5566);
                }));
                System.Threading.Thread.Sleep(3000);
                this.Dispatcher.Invoke((Action)(() =>
                {
                    Parameter.picName = "负载-正转采集DeformMotor";
                    if (Parameter.lockButton)
                    {
                        Parameter.ViewNum[ 0] = 43;
                        PlanA.instance.Collect(8, 9, 1);
                    }
                    else
                    {
                        PlanA.instance.Change(8, 9);
                        PlanA.instance.StartRecord();
                    }
                }));
                while (true)
                {
                    if (Parameter.TorqueTestStep == "负载-反转采集DeformMotor")
                    {
                        break;
                    }

                    Thread.Sleep(200);
                }
                System.Threading.Thread.Sleep(2000);
            }

            if (Parameter.TorqueTestStep == "负载-反转采集DeformMotor")
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    ContinuousRelative(-5566);
                }));
                System.Threading.Thread.Sleep(3000);

                this.Dispatcher.Invoke((Action)(() =>
                {
                    Parameter.picName = "负载-反转采集DeformMotor";
                    if (Parameter.lockButton)
                    {
                        Parameter.ViewNum[ 0] = 43;
                        PlanA.instance.Collect(8, 9, 1);
                    }
                    else
                    {
                        PlanA.instance.Change(8, 9);
                        PlanA.instance.StartRecord();
                    }
                }));
            }
            // Unlike autoTest2, the final wait for the capture-finished signal sits outside the
            // last stage, so every path through this method ends here.
            do
            {
                Thread.Sleep(100);
            }
            while (Parameter.Osci_data[3] != true);//等到结束
            Parameter.Osci_data[3] = false;
            btnTag[2] = false;


        }

        //水平检查
        private void autoTest4()
        {
            // Measures at the first position: sets the brake flag and picture name, starts a
            // capture and enables the motor.
            this.Dispatcher.Invoke((Action)(() =>
            {
                Parameter.brake = true;
                Parameter.picName = "水平0°测试";
                Parameter.ViewNum[ 0] = 43;
                PlanA.instance.Collect(6, 12, 1);
                m_MotionGeneralServices.MotorOn("A");
            }));
            // These waits read the 800 ms copies made by the Connect loop. A status must therefore
            // last through at least one refresh to be seen, and Connect must be running or the
            // loops never end.
            do
            {
                Thread.Sleep(100);
            }
            while (Recstat != "2" && Recstat != "3");
            do
            {
                Thread.Sleep(100);
            }
            while (Recstat != "4" || Parameter.Osci_data[3] != true);//等到结束
            Parameter.Osci_data[3] = false;
            System.Threading.Thread.Sleep(2000);
            // A single relative move in mode 1, issued from this worker thread. The run then waits
            // for Tagstat to go through "2" to "4", plus 6 s, before the second measurement.
            this.Relative(262144,false);
            System.Threading.Thread.Sleep(2000);
            do
            {
                Thread.Sleep(100);
            }
            while (Tagstat != "2");
            do
            {
                Thread.Sleep(100);
            }
            while (Tagstat != "4");//等到结束
            System.Threading.Thread.Sleep(6000);
            this.Dispatcher.Invoke((Action)(() =>
            {
                // Second measurement, using Collect when lockButton is set and Change plus
                // StartRecord otherwise. The busy flag clears once Osci_data[3] signals the
                // capture is done.
                Parameter.picName = "水平180°测试";
                Parameter.brake = true;
                if (Parameter.lockButton)
                {
                    Parameter.ViewNum[ 0] = 43;
                    PlanA.instance.Collect(6, 12, 1);
                }
                else
                {
                    PlanA.instance.Change(6, 12);
                    PlanA.instance.StartRecord();
                }
                m_MotionGeneralServices.MotorOn("A");
            }));
            do
            {
                Thread.Sleep(100);
            }
            while (Parameter.Osci_data[3] != true);//等到结束
            Parameter.Osci_data[3] = false;
            btnTag[3] = false;




        }

        //恢复出厂默认参数
        private void autoTest5()
        {
            // Uses the status copy from the Connect loop. A running motor is switched off and
            // given 2 s before the speed is reset.
            if(MotorStat == "1")
            {
                m_MotionGeneralServices.MotorOff("A");
                Thread.Sleep(2000);
            }
            string Reducer = Parameter.m_Geration.Replace("reducer", "减速比");
            string Modelnumber = "模式" + Parameter.m_Mode + "型号" + Reducer;
            readXML(Modelnumber);
            // Returns without saving when the model is not in the speed file.
            if(speedList.Count==0)
            {
                MessageBox.Show("配置文件中不包含该型号速度，请核查！", "提示");
                return;
            }
                
            // The seventh speed becomes the default speed. Any exception in this block, such as
            // ArgumentOutOfRangeException when the model lists fewer than seven speeds, is
            // swallowed, and Save still runs.
            try
            {
   
                m_MotionGeneralServices.MotorOff("A");
                m_MotionGeneralServices.SetMotionMode("A", 0);
                Parameter.asp3Speed = Convert.ToInt32(speedList[6]);
                setSpeed(Parameter.asp3Speed.ToString());
       
            }
            catch (Exception)
            {
            }
            // Save marshals to the UI thread, so the progress bar and the disabled window appear
            // even though this runs on a worker.
            Save();
            btnTag[4] = false;

        }

        private void setSpeed(string num)
        {
            // Sends the same three commands as ContinuousRelative, with the ramps set to |num|,
            // but selects no mode and starts no move. num must parse as an integer or
            // Convert.ToInt32 throws.
            m_CommandListSender = new CommandListSender();
            m_MessagesList = new List<string>();
            m_MessagesList.Add("ASpeed=" + num.ToString() + "\r");
            m_MessagesList.Add("AAccel=" + Math.Abs(Convert.ToInt32(num)) + "\r");
            m_MessagesList.Add("ADecel=" + Math.Abs(Convert.ToInt32(num)) + "\r");
            m_CommandListSender.Send(m_MessagesList, true);
        }
        public void Relative(int direction, bool roundtrip)
        {
            
            // Sets the relative target, chooses mode 2 for a round trip or mode 1 for a single
            // move, enables the motor, and starts at once. Unlike ContinuousRelative, nothing here
            // is marshalled or delayed.
            m_MotionGeneralServices.SetRelTrgt("A", direction);
            if (roundtrip)
            {
                m_MotionGeneralServices.SetMotionMode("A", 2);
            }
            else
            {
                m_MotionGeneralServices.SetMotionMode("A", 1);
            }
            m_MotionGeneralServices.MotorOn("A");
            m_MotionGeneralServices.Begin("A");
        }

        private void btn_step2_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as btn_step1_Click, for step 2.
            step = 2;
            this.buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, @"负载界面//步骤", step.ToString());
            this.Comply_Test(btn_step2.Content.ToString());
        }

        private void btn_step3_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as btn_step1_Click, for step 3.
            step = 3;
            this.buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, @"负载界面//步骤", step.ToString());
            this.Comply_Test(btn_step3.Content.ToString());
        }

        private void btn_step4_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as btn_step1_Click, for step 4.
            step = 4;
            this.buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, @"负载界面//步骤", step.ToString());
            this.Comply_Test(btn_step4.Content.ToString());
        }

        private void btn_step5_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as btn_step1_Click, for step 5.
            step = 5;
            this.buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, @"负载界面//步骤", step.ToString());
            this.Comply_Test(btn_step5.Content.ToString());
        }

        private void btn_step6_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as btn_step1_Click, for step 6.
            step = 6;
            this.buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, @"负载界面//步骤", step.ToString());
            this.Comply_Test(btn_step6.Content.ToString());
        }

        private void btn_step7_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as btn_step1_Click, for step 7.
            step = 7;
            this.buttonLock(step);
            XmlWriter.writeNodeValue(xmlpath2, @"负载界面//步骤", step.ToString());
            this.Comply_Test(btn_step7.Content.ToString());
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Clearing TorqueTestStep makes the next threaded run start at its first stage.
            Parameter.TorqueTestStep = "";
            int k = 0;
            string categor = "";

            k = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, @"负载界面//扭矩测试步骤", categor));

            int p = Convert.ToInt32(XmlReader.readNodeValue(xmlpath2, @"负载界面//步骤", categor));
            // A saved step at or past the count is reset to 0 and saved. Example: 5 steps with
            // saved step 5 gives 0, so the locking click leaves only step 1 enabled.
            if (p >= k)
            {
                p = 0;
                XmlWriter.writeNodeValue(xmlpath2, @"负载界面//步骤", "0");
            }
            // Alternates between freeing every button and re-applying the lock for the saved step.
            if (btnLockNum == 0)
            {
                this.buttonRelease();
                btnLockNum++;
            }
            else
            {
                buttonLock(p);
                btnLockNum = 0;
            }
        }
        private void buttonRelease()
        {
            // Enables all seven buttons, including any that SetText collapsed; those stay hidden.
            for (int i = 1; i <= hst.Count; i++)//循环总步骤数量
            {
                Button btn = (Button)hst["btn" + i];
                btn.IsEnabled = true;
            }
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            // Lets the operator set the stage name by hand. Typing the name a worker is polling
            // for, such as "速度3", releases its wait. Typing it before starting the speed run makes
            // that run begin at stage 3.
            Parameter.TorqueTestStep = comstep.Text;
        }
    }



}
